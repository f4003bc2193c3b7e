/*
 * Thin wrappers over Excel COM automation for opening workbooks, reading and writing cells, and
 * printing. MyExcel.Print starts a hidden Excel through MyWorkBook, opens the file, prints it and
 * quits Excel even on failure. MyWorkBook owns the Application and Workbook objects, and Open or
 * CreateNewWorkBook must run before the other workbook calls because they set the workbook and
 * build its MySheet. MySheet and MyRange act as cursors: their indexers store the chosen sheet or
 * cell in the object and return that same instance. So wb.Sheets[1].Cells[2,3].Text addresses one
 * cell, and later calls act on whichever was indexed last.
 */
using System;
using Excel;
using System.Reflection;

namespace NPOIReport
{
    public class MyExcel
    {
        /// <summary>
        /// 打印指定的Excel
        /// </summary>
        /// <param name="excelFileName">Excel文件名</param>
        public static void Print(string excelFileName)
        {
            // Visible false keeps the Excel window hidden while printing.
            MyWorkBook wb = new MyWorkBook(false);
            try
            {
                wb.Open(excelFileName);
                // Prints one collated copy of the whole workbook on the current printer, without
                // preview.
                wb.Print();
            }
            finally
            {
                // Quit sits in finally so the Excel instance is closed even when Open or Print
                // throws.
                wb.Quit();
            }
            wb = null;
            // Dropping the reference and forcing a collection lets the runtime reclaim the COM
            // wrappers.
            GC.Collect();
        }

        /// <summary>
        /// 打印指定的Excel
        /// </summary>
        /// <param name="excelFileName">Excel文件名</param>
        /// <param name="printerName">打印机名称</param>
        public static void Print(string excelFileName, string printerName)
        {
            MyWorkBook wb = new MyWorkBook(false);
            try
            {
                wb.Open(excelFileName);
                // Same flow, but printerName is passed to PrintOut as ActivePrinter.
                wb.Print(printerName);
            }
            finally
            {
                wb.Quit();
            }
            wb = null;
            GC.Collect();
        }
    }


    //类的功能是处理Excel的WorkBooks
    public class MyWorkBook
    {
        //定义此类私有变量
        private Excel.Application myExcel = null;
        /// <summary>
        /// Null until Open or CreateNewWorkBook; Quit checks it, so quitting without a workbook
        /// still closes Excel.
        /// </summary>
        private Excel.Workbook myWorkBook = null;

        /// <summary>
        /// Replaced with a new MySheet on each Open or CreateNewWorkBook.
        /// </summary>
        public MySheet Sheets = null;

        //构造函数
        public MyWorkBook()
        {
            // Creating ApplicationClass starts an Excel instance, and this overload makes it
            // visible.
            myExcel =
            new Excel.ApplicationClass();
            ((Excel._Application)myExcel).Visible = true;
        }

        //构造函数
        public MyWorkBook(bool Visible)
        {
            myExcel =
            new Excel.ApplicationClass();
            ((Excel._Application)myExcel).Visible = Visible;
        }

        //建立新工作簿
        public void CreateNewWorkBook()
        {
            myWorkBook = ((Excel._Application)myExcel).Workbooks.Add(true);

            //给Sheets赋Excel的工作表对象值
            Sheets = new MySheet(myWorkBook);
        }

        //打开一个工作簿
        public void Open(string _ExcelFile)
        {
            // Type.Missing fills each optional COM argument so that Excel uses its defaults.
            object Missing = Type.Missing;
            myWorkBook = ((Excel._Application)myExcel).Workbooks.Open(_ExcelFile, Missing, Missing, Missing, Missing, Missing,
                Missing, Missing, Missing, Missing, Missing, Missing);
            //给Sheets赋Excel的工作表对象值
            Sheets = new MySheet(myWorkBook);
        }

        //增加一个工作表
        public void Add(string _SheetName)
        {
            // With Before and After both omitted, Excel inserts the new sheet before the active
            // one, and it is then renamed.
            Excel.Worksheet myWorkSheet = (Excel.Worksheet)
                ((Excel._Workbook)myWorkBook).Sheets.Add(Missing.Value, Missing.Value, Missing.Value,
                Missing.Value);
            ((Excel._Worksheet)myWorkSheet).Name = _SheetName;
        }

        //删除一个工作表
        public void Delete(int _SheetIndex)
        {
            // Sheet indexes are 1-based.
            Excel.Worksheet myWorkSheet = (Excel.Worksheet)((Excel._Workbook)myWorkBook).Sheets[_SheetIndex];
            ((Excel._Worksheet)myWorkSheet).Delete();
        }

        //按指定的文件名另存副本
        public void SaveAs(string _ExcelFile)
        {
            ((Excel._Workbook)myWorkBook).SaveCopyAs(_ExcelFile);
        }

        //打印预览
        public void PrintPreview()
        {
            ((Excel._Workbook)myWorkBook).PrintPreview(true);
        }

        //打印预览
        public void PrintPreview(bool EnabelChanges)
        {
            ((Excel._Workbook)myWorkBook).PrintPreview(EnabelChanges);
        }

        //打印
        public void Print()
        {
            ((Excel._Workbook)myWorkBook).PrintOut(Missing.Value, Missing.Value, 1, false,
                Missing.Value, Missing.Value, 1, Missing.Value);
        }

        //打印
        public void Print(string printerName)
        {
            ((Excel._Workbook)myWorkBook).PrintOut(Missing.Value, Missing.Value, 1, false,
                printerName, Missing.Value, 1, Missing.Value);
        }

        //退出
        public void Quit()
        {
            //不保存文件
            if (myWorkBook != null)
                ((Excel._Workbook)myWorkBook).Close(false, Missing.Value, Missing.Value);
            ((Excel._Application)myExcel).Quit();

            // Close(false) discarded unsaved changes; with the fields nulled, later calls on this
            // instance fail.
            myWorkBook = null;
            myExcel = null;
            GC.Collect();
        }
    }


    //类的功能处理MyWorkBooks内的Sheets
    public class MySheet
    {
        //定义此类私有变量
        private Excel.Workbook myWorkBook = null;
        private Excel.Worksheet myWorkSheet = null;

        //定义公共变量
        //Cells表示[1,1]~[n,m]的所有格子
        public MyRange Cells = null;

        //构造函数
        public MySheet(Excel.Workbook _myWorkBook)
        {
            myWorkBook = _myWorkBook;
        }

        //索引函数
        public MySheet this[int index]
        {
            get
            {
                // Valid indexes run from 1 to Sheets.Count, and anything else returns null, so a
                // chained call such as Sheets[0].Cells throws.
                if (index > 0 && index <= ((Excel._Workbook)myWorkBook).Sheets.Count)
                {
                    myWorkSheet = (Excel.Worksheet)((Excel._Workbook)myWorkBook).Sheets[index];
                    // Cells is rebuilt for the chosen sheet, while a MyRange taken earlier still
                    // points at the earlier sheet.
                    Cells = new MyRange(myWorkSheet);
                    // Returns this rather than a new object, so indexing another sheet retargets
                    // every holder of this instance.
                    return this;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Needs the indexer to have run first, since myWorkSheet is null before that.
        /// </summary>
        public void Activate()
        {
            ((Excel._Worksheet)myWorkSheet).Activate();
        }

    }


    //类的功能处理MySheets内的Cell对象
    public class MyRange
    {
        //定义此类私有变量
        private Excel.Worksheet mySheet = null;
        private Excel.Range myRange = null;

        //构造函数
        public MyRange(Excel.Worksheet _mySheet)
        {
            mySheet = _mySheet;
        }

        //cell索引函数
        public MyRange this[int row, int column]
        {
            get
            {
                // Only a lower bound is checked; row and column are 1-based, so [2,3] is cell C2.
                if (row > 0 && column > 0)
                {
                    myRange = (Excel.Range)((Excel._Worksheet)mySheet).Cells[row, column];
                    // The cell stays current for Select, Text and BackColorIndex until the next
                    // indexing.
                    return this;
                }
                else
                    return null;
            }
        }

        //选择Cell
        public void Select()
        {
            myRange.Select();
        }

        //文本
        public String Text
        {
            get
            {
                // Reads Range.Text, the displayed formatted text, so a date cell reads as shown
                // rather than as its serial number.
                return myRange.Text.ToString();
            }
            set
            {
                // Writes Value2, the raw value, so the getter can return Excel's formatted form
                // rather than this exact string.
                myRange.Value2 = value;
            }
        }

        public int BackColorIndex
        {
            get
            {
                // ColorIndex comes back as an object and is parsed through its string form;
                // int.Parse throws if that is not an integer.
                return int.Parse(myRange.Interior.ColorIndex.ToString());
            }
            set
            {
                myRange.Interior.ColorIndex = value;
            }
        }
    }
}
