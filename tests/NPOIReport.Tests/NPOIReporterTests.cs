/*
 * Checks that NPOIReporter fills a copy of an .xls template according to the XML layout stored
 * beside it, at the template path plus ".xml". Named values go to the cells the layout lists, and
 * data-table rows start at the layout's data area, one column per listed field. The constructor
 * writes a fresh template and layout into a temporary folder for each test, and Dispose deletes
 * that folder along with the report. Each test runs the generator first, then reads the saved file
 * back by A1-style cell positions.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOIReport;
using Xunit;

namespace NPOIReport.Tests
{
    public class NPOIReporterTests : IDisposable
    {
        /// <summary>
        /// Each Variables entry names a key of the value table and the cell it goes to; part_no and
        /// qty fill columns B and C from row 6 down.
        /// </summary>
        const string Layout = @"<?xml version=""1.0"" encoding=""utf-8""?>
<ArrayOfReportSchema>
  <ReportSchema>
    <SheetName>Report</SheetName>
    <DataAreaPosition>B6</DataAreaPosition>
    <DataColumns>part_no,qty</DataColumns>
    <Variables Position=""C3"" ValueType=""Text"" Value=""date"" />
    <Variables Position=""C4"" ValueType=""Text"" Value=""operator"" />
    <Variables Position=""A1"" ValueType=""Text"" Value=""title"" />
  </ReportSchema>
</ArrayOfReportSchema>";

        readonly string _dir;
        readonly string _template;
        readonly string _report;

        public NPOIReporterTests()
        {
            // A separate folder per test keeps the tests' report files apart and lets Dispose
            // remove everything in one call.
            _dir = Path.Combine(Path.GetTempPath(), "npoireport-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            _template = Path.Combine(_dir, "t.xls");
            _report = Path.Combine(_dir, "r.xls");
            HSSFWorkbook wb = new HSSFWorkbook();
            wb.CreateSheet("Report").CreateRow(0).CreateCell(0).SetCellValue("Stock report");
            using (FileStream fs = new FileStream(_template, FileMode.Create)) wb.Write(fs);
            // The reporter finds the layout by appending .xml to the template path, so this file
            // name has to match.
            File.WriteAllText(_template + ".xml", Layout);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        static DataTable Parts()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("part_no");
            dt.Columns.Add("qty");
            dt.Rows.Add("P-1", "4");
            dt.Rows.Add("P-2", "9");
            return dt;
        }

        ISheet ReadReport()
        {
            using (FileStream fs = new FileStream(_report, FileMode.Open, FileAccess.Read))
            {
                return new HSSFWorkbook(fs).GetSheet("Report");
            }
        }

        static string Text(ISheet sheet, string position)
        {
            // X is the zero-based column and Y the zero-based row, as the GetRow and GetCell calls
            // below use them; C4 is therefore row 3, cell 2.
            System.Drawing.Point pt = ReportSchema.GetPosition(position);
            return sheet.GetRow(pt.Y).GetCell(pt.X).StringCellValue;
        }

        [Fact]
        public void GeneratorReport_PutsValuesWhereTheLayoutSaysAndDataRowsBelow()
        {
            Hashtable values = new Hashtable();
            values.Add("date", "2024-05-06");
            values.Add("operator", "Li");
            DataTable parts = Parts();

            Assert.True(new NPOIReporter(_template, _report).GeneratorReport("Report", values, parts));

            ISheet sheet = ReadReport();
            Assert.Equal("2024-05-06", Text(sheet, "C3"));
            Assert.Equal("Li", Text(sheet, "C4"));
            // No value for "title": the template's text stays.
            Assert.Equal("Stock report", Text(sheet, "A1"));
            // Data rows start at B6, the data area, with part_no in B and qty in C; the second
            // table row goes to row 7.
            Assert.Equal("P-1", Text(sheet, "B6"));
            Assert.Equal("4", Text(sheet, "C6"));
            Assert.Equal("P-2", Text(sheet, "B7"));
            Assert.Equal("9", Text(sheet, "C7"));
            // Row index 5 is sheet row 6, and cell 3 is column D, past the two listed data
            // columns, so nothing is written there.
            Assert.Null(sheet.GetRow(5).GetCell(3));
            // Row index 6, cell 2 is C7, a data cell, which is expected to have a thin bottom
            // border and centred text.
            ICellStyle style = sheet.GetRow(6).GetCell(2).CellStyle;
            Assert.Equal(BorderStyle.Thin, style.BorderBottom);
            Assert.Equal(HorizontalAlignment.Center, style.Alignment);
            // The table passed in is expected to be renamed to the sheet name it was written to.
            Assert.Equal("Report", parts.TableName);
        }

        [Fact]
        public void GeneratorReport_WithoutData_FillsTheValuesAndNoRows()
        {
            Hashtable values = new Hashtable();
            values.Add("operator", "Li");

            Assert.True(new NPOIReporter(_template, _report).GeneratorReport("Report", values, null));

            ISheet sheet = ReadReport();
            Assert.Equal("Li", Text(sheet, "C4"));
            // With null data, not even the first row of the data area is created.
            Assert.Null(sheet.GetRow(5));
        }

        [Fact]
        public void GeneratorReport_WithFillStyles_ColoursTheNamedCells()
        {
            Hashtable values = new Hashtable();
            values.Add("operator", "Li");
            Hashtable fills = new Hashtable();
            FillStyle red = new FillStyle();
            red.FillPattern = (int)FillPattern.SolidForeground;
            red.ForeColor = 10;
            red.BgColor = 64;
            // The fill entry uses the same key as the value it colours, so it applies to that
            // value's cell, C4.
            fills.Add("operator", red);
            DataSet data = new DataSet();
            DataTable parts = Parts();
            // The table is named after the sheet, and its rows are expected to show up on that
            // sheet.
            parts.TableName = "Report";
            data.Tables.Add(parts);

            Assert.True(new NPOIReporter(_template, _report).GeneratorReport(values, fills, data));

            ISheet sheet = ReadReport();
            Assert.Equal("Li", Text(sheet, "C4"));
            Assert.Equal("P-2", Text(sheet, "B7"));
            ICellStyle style = sheet.GetRow(3).GetCell(2).CellStyle;
            Assert.Equal(FillPattern.SolidForeground, style.FillPattern);
            // The cell keeps the foreground colour index given in the fill entry.
            Assert.Equal(10, style.FillForegroundColor);
            // A1 shared C4's style in the template: only C4 is coloured.
            Assert.Equal(FillPattern.NoFill, sheet.GetRow(0).GetCell(0).CellStyle.FillPattern);
        }

        [Fact]
        public void GeneratorReport_MissingTemplateOrLayout_Throws()
        {
            string missing = Path.Combine(_dir, "none.xls");
            Assert.Throws<FileNotFoundException>(() =>
                new NPOIReporter(missing, _report).GeneratorReport("Report", new Hashtable(), Parts()));
            // A run that throws must leave no report file behind.
            Assert.False(File.Exists(_report));

            // The template is present but its layout is gone, and the same exception is expected.
            File.Delete(_template + ".xml");
            Assert.Throws<FileNotFoundException>(() =>
                new NPOIReporter(_template, _report).GeneratorReport("Report", new Hashtable(), Parts()));
            Assert.False(File.Exists(_report));
        }
    }
}
