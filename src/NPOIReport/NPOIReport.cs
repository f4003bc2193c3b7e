/*
 * Fills an Excel .xls template and saves it as a new file, driven by an XML layout file stored
 * beside the template. Each GeneratorReport call reloads the template into a fresh HSSFWorkbook
 * and reads a list of ReportSchema entries from the template path plus ".xml". For each entry it
 * writes named values into single cells, then writes DataTable rows into a block of cells on the
 * sheet of that name. ReportSchema.GetPosition turns the layout's cell references into zero-based
 * column and row points for both steps. The workbook lives in a field between loading and
 * WriteToFile, so within one call those steps must run in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using System.IO;
using System.Data;
using NPOI.SS.UserModel;
using NPOI.POIFS.FileSystem;
using System.Drawing;
using System.Xml.Serialization;

/// <summary>
/// 读取模板，生成报表文件
/// </summary>
namespace NPOIReport
{
    /// <summary>
    /// Holds both paths and the workbook being filled; one instance can produce the report
    /// repeatedly, and each call overwrites the save file.
    /// </summary>
    public class NPOIReporter
    {
        /// <summary>
        /// Replaced on every InitializeWorkbook call, so values from an earlier report never carry
        /// into the next one.
        /// </summary>
        HSSFWorkbook _workbook;

        /// <summary>
        /// Also the base of the layout path: the schema is read from this name with ".xml"
        /// appended, so "t.xls" gives "t.xls.xml".
        /// </summary>
        string _templateFileName;

        string _saveFileName;

        /// <summary>
        /// Only stores the paths; no file is opened until a report is generated.
        /// </summary>
        public NPOIReporter(string templateFileName, string saveFileName)
        {
            _templateFileName = templateFileName;
            _saveFileName = saveFileName;
        }

        /// <summary>
        /// Loads the template and replaces its document summary properties. It must run before any
        /// style is created, because styles belong to the workbook that created them.
        /// </summary>
        private void InitializeWorkbook()
        {
            FileStream fs = new FileStream(_templateFileName, FileMode.Open, FileAccess.Read);
            _workbook = new HSSFWorkbook(fs);

            #region XLS Properties
            DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
            dsi.Company = "Telrilin";
            _workbook.DocumentSummaryInformation = dsi;

            SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
            si.Subject = "NPOI Report";
            _workbook.SummaryInformation = si;
            #endregion
        }

        private void WriteToFile()
        {
            // FileMode.Create truncates an existing file, so each report replaces the previous
            // output.
            FileStream file = new FileStream(_saveFileName, FileMode.Create);
            _workbook.Write(file);
            file.Close();
        }

        /// <summary>
        /// 开始生成报表
        /// </summary>
        public bool GeneratorReport(string sheetName, Hashtable values, DataTable data)
        {
            // Wraps the single table in a DataSet named after the sheet, because the data-area
            // step finds tables by sheet name. A copy is added so the caller's table is not
            // attached to this set. With null data the set stays empty and only single values are
            // written.
            DataSet dataSet = new DataSet();
            if (data != null)
            {
                data.TableName = sheetName;
                dataSet.Tables.Add(data.Copy());
            }
            // Goes to the overload without fill styles.
            return GeneratorReport(values, dataSet);
        }
        /// <summary>
        /// Follows the same flow as the two-argument overload, but also recolours variable cells
        /// whose key appears in FillStyles, using the same keys as values.
        /// </summary>
        public bool GeneratorReport(Hashtable values, Hashtable FillStyles, DataSet data)
        {
            InitializeWorkbook();


            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<ReportSchema>));
            List<ReportSchema> schemas = null;
            // One style is shared by all data-area cells: a thin bottom border with centred text.
            ICellStyle ics_Bottom = _workbook.CreateCellStyle();
            ics_Bottom.BorderBottom = BorderStyle.Thin;
            ics_Bottom.Alignment = HorizontalAlignment.Center;

            using (FileStream fs = File.Open(this._templateFileName + ".xml", FileMode.Open, FileAccess.Read))
            {
                schemas = serializer.Deserialize(fs) as List<ReportSchema>;
                fs.Close();
            }

            foreach (ReportSchema schema in schemas)
            {

                ISheet sheet = _workbook.GetSheet(schema.SheetName);
                #region 给单个输出项赋值

                // Each variable maps a key in values to one cell, and the cell is created if the
                // template lacks it. A missing key or an empty string leaves the template's cell
                // content unchanged.
                foreach (ReportVariable var in schema.Variables)
                {
                    Point pt = ReportSchema.GetPosition(var.Position);
                    string showValue = string.Empty;
                    if (values.ContainsKey(var.Value))
                    {
                        showValue = values[var.Value].ToString();
                    }

                    IRow rowTemp = sheet.GetRow(pt.Y);
                    if (rowTemp == null) { rowTemp = sheet.CreateRow(pt.Y); }
                    ICell cellTemp = rowTemp.GetCell(pt.X);
                    if (cellTemp == null) { cellTemp = rowTemp.CreateCell(pt.X); }
                    if (!string.IsNullOrEmpty(showValue))
                    {
                        cellTemp.SetCellValue(showValue);
                    }

                    #region 设置CELL背景色

                    // Colouring is applied only to variables whose key appears in FillStyles. The
                    // cell gets a style of its own, cloned from its own, so the cells that shared
                    // that style keep theirs.
                    if (FillStyles.ContainsKey(var.Value))
                    {
                        FillStyle fs = (FillStyle)FillStyles[var.Value];
                        ICellStyle ownStyle = _workbook.CreateCellStyle();
                        ownStyle.CloneStyleFrom(cellTemp.CellStyle);
                        cellTemp.CellStyle = ownStyle;
                        // The casts pass the numbers through unchanged as NPOI colour and pattern
                        // indices.
                        cellTemp.CellStyle.FillForegroundColor = (short)fs.ForeColor;
                        cellTemp.CellStyle.FillPattern = (NPOI.SS.UserModel.FillPattern)((short)fs.FillPattern);
                        cellTemp.CellStyle.FillBackgroundColor = (short)fs.BgColor;
                    }

                    #endregion
                }

                #endregion

                // Without a DataAreaPosition, the area starts at column 0, row 0.
                Point ptDataArea = ReportSchema.GetPosition(schema.DataAreaPosition);
                string[] columsName = null;
                if (schema.DataColumns != null)
                {
                    columsName = schema.DataColumns.Split(',');
                }
                // A sheet is given data rows only when its layout names data columns and the data
                // holds a table of its name, and DataColumns is split on commas.
                if (columsName != null && columsName.Length > 0 && data != null && data.Tables.Contains(schema.SheetName))
                {
                    int rowSkip = 0;
                    // Rows are written downward from the area start, one sheet row per DataRow,
                    // with columns left to right in DataColumns order. For example, area "B5" with
                    // columns "Name,Qty" puts the first row in B5 and C5 and the second in B6 and
                    // C6.
                    foreach (DataRow dr in data.Tables[schema.SheetName].Rows)
                    {
                        for (int colIndex = ptDataArea.X; colIndex < ptDataArea.X + columsName.Length; colIndex++)
                        {
                            IRow rowTemp = sheet.GetRow(ptDataArea.Y + rowSkip);
                            if (rowTemp == null) { rowTemp = sheet.CreateRow(ptDataArea.Y + rowSkip); }
                            ICell cellTemp = rowTemp.GetCell(colIndex);
                            if (cellTemp == null) { cellTemp = rowTemp.CreateCell(colIndex); }
                            // Every value is written as text via ToString, so DBNull becomes an
                            // empty string. A name that is missing from the table makes the
                            // DataRow indexer throw.
                            cellTemp.SetCellValue(dr[columsName[colIndex - ptDataArea.X]].ToString());
                            // Replaces any template formatting on the data cells.
                            cellTemp.CellStyle = ics_Bottom;
                        }
                        rowSkip++;
                    }
                }
            }
            WriteToFile();
            return true;
        }


        /// <summary>
        /// 开始生成报表
        /// </summary>
        public bool GeneratorReport(Hashtable values, DataSet data)
        {
            InitializeWorkbook();


            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<ReportSchema>));
            List<ReportSchema> schemas = null;
            ICellStyle ics_Bottom = _workbook.CreateCellStyle();
            ics_Bottom.BorderBottom = BorderStyle.Thin;
            ics_Bottom.Alignment = HorizontalAlignment.Center;

            using (FileStream fs = File.Open(this._templateFileName + ".xml", FileMode.Open, FileAccess.Read))
            {
                schemas = serializer.Deserialize(fs) as List<ReportSchema>;
                fs.Close();
            }

            foreach (ReportSchema schema in schemas)
            {

                ISheet sheet = _workbook.GetSheet(schema.SheetName);
                #region 给单个输出项赋值

                foreach (ReportVariable var in schema.Variables)
                {
                    Point pt = ReportSchema.GetPosition(var.Position);
                    string showValue = string.Empty;
                    if (values.ContainsKey(var.Value))
                    {
                        showValue = values[var.Value].ToString();
                    }

                    IRow rowTemp = sheet.GetRow(pt.Y);
                    if (rowTemp == null) { rowTemp = sheet.CreateRow(pt.Y); }
                    ICell cellTemp = rowTemp.GetCell(pt.X);
                    if (cellTemp == null) { cellTemp = rowTemp.CreateCell(pt.X); }
                    if (!string.IsNullOrEmpty(showValue))
                    {
                        cellTemp.SetCellValue(showValue);
                    }
                }

                #endregion

                Point ptDataArea = ReportSchema.GetPosition(schema.DataAreaPosition);
                string[] columsName = null;
                if (schema.DataColumns != null)
                {
                    columsName = schema.DataColumns.Split(',');
                }
                if (columsName != null && columsName.Length > 0 && data != null && data.Tables.Contains(schema.SheetName))
                {
                    int rowSkip = 0;
                    foreach (DataRow dr in data.Tables[schema.SheetName].Rows)
                    {
                        for (int colIndex = ptDataArea.X; colIndex < ptDataArea.X + columsName.Length; colIndex++)
                        {
                            IRow rowTemp = sheet.GetRow(ptDataArea.Y + rowSkip);
                            if (rowTemp == null) { rowTemp = sheet.CreateRow(ptDataArea.Y + rowSkip); }
                            ICell cellTemp = rowTemp.GetCell(colIndex);
                            if (cellTemp == null) { cellTemp = rowTemp.CreateCell(colIndex); }
                            cellTemp.SetCellValue(dr[columsName[colIndex - ptDataArea.X]].ToString());
                            cellTemp.CellStyle = ics_Bottom;
                        }
                        rowSkip++;
                    }
                }
            }
            WriteToFile();
            return true;
        }
    }


    /// <summary>
    /// 用于读取报表格式文件定义
    /// </summary>
    [System.Xml.Serialization.XmlRoot("Root")]
    public class ReportSchema
    {
        /// <summary>
        /// Names both the template sheet and the DataSet table used for the data area.
        /// </summary>
        [System.Xml.Serialization.XmlElement("SheetName")]
        public string SheetName;

        [System.Xml.Serialization.XmlElement("DataAreaPosition")]
        public string DataAreaPosition;

        /// <summary>
        /// Holds the comma-separated column names of the data table, in output order. Spaces are
        /// kept, so "Name, Qty" looks up " Qty".
        /// </summary>
        [System.Xml.Serialization.XmlElement("DataColumns")]
        public string DataColumns;

        /// <summary>
        /// XmlElement on a list makes each ReportVariable a repeated "Variables" element directly
        /// under the schema, with no wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Variables")]
        public List<ReportVariable> Variables { get; set; }

        /// <summary>
        /// Parses a reference like "B3" into a zero-based point: the first letter gives the column
        /// (B becomes 1) and the rest gives the row (3 becomes 2), so B3 yields (1, 2). Only one
        /// letter is read, and lowercase is accepted. Null, empty or one-character input yields (0,
        /// 0).
        /// </summary>
        public static Point GetPosition(string pos)
        {
            Point ret = new Point(0, 0);
            if (string.IsNullOrEmpty(pos)) { return ret; }
            if (pos.Length < 2) { return ret; }
            char xChar = pos.ToUpper().ToCharArray(0, 1)[0];
            int xValue = (int)xChar;
            // A first character below 'A', such as a digit, yields (0, 0).
            if (xValue < (int)'A') { return ret; }
            ret.X = xValue - (int)'A';

            int yValue;
            // If the rest is not an integer, TryParse leaves 0, so the row becomes -1.
            int.TryParse(pos.Substring(1, pos.Length - 1), out yValue);
            ret.Y = yValue - 1;
            return ret;
        }
    }
}
