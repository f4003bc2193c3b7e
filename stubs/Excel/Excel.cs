// Stand-in for the Excel COM interop namespace `Excel` (the Office program driven through COM).
// Only the members NPOIReport's MyExcel calls. The workbook itself is read, edited and written with
// NPOI; printing and preview have no printer or screen here, so they are only recorded in PrintLog.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Excel
{
    public class _Application
    {
        public bool Visible { get; set; }

        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit()
        {
            Workbooks.Items.Clear();
        }
    }

    public class Application : _Application { }

    public class ApplicationClass : Application { }

    public class Workbooks
    {
        internal readonly List<Workbook> Items = new List<Workbook>();

        // A new workbook has one empty sheet.
        public Workbook Add(object template)
        {
            HSSFWorkbook book = new HSSFWorkbook();
            book.CreateSheet("Sheet1");
            return Keep(new Workbook(book, null));
        }

        public Workbook Open(string fileName, object updateLinks, object readOnly, object format, object password,
            object writeResPassword, object ignoreReadOnlyRecommended, object origin, object delimiter,
            object editable, object notify, object converter)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                return Keep(new Workbook(WorkbookFactory.Create(fs), fileName));
            }
        }

        Workbook Keep(Workbook book)
        {
            Items.Add(book);
            return book;
        }
    }

    public class _Workbook
    {
        /// <summary>Print and preview requests, one line each, since nothing can be printed here.</summary>
        public static readonly List<string> PrintLog = new List<string>();

        internal IWorkbook Book;
        internal string FullName;

        internal _Workbook(IWorkbook book, string fullName)
        {
            Book = book;
            FullName = fullName;
        }

        public Sheets Sheets
        {
            get { return new Sheets(Book); }
        }

        public void SaveCopyAs(object fileName)
        {
            using (FileStream fs = new FileStream(fileName.ToString(), FileMode.Create))
            {
                Book.Write(fs);
            }
        }

        public void PrintPreview(object enableChanges)
        {
            PrintLog.Add("PrintPreview " + FullName);
        }

        public void PrintOut(object from, object to, object copies, object preview, object activePrinter,
            object printToFile, object collate, object prToFileName)
        {
            PrintLog.Add("PrintOut " + FullName + " copies=" + copies + " printer=" +
                (activePrinter == Type.Missing ? "" : activePrinter));
        }

        // Nothing is written back: the file changes only through SaveCopyAs.
        public void Close(object saveChanges, object fileName, object routeWorkbook)
        {
            Book = null;
        }
    }

    public class Workbook : _Workbook
    {
        internal Workbook(IWorkbook book, string fullName) : base(book, fullName) { }
    }

    public class Sheets
    {
        readonly IWorkbook _book;

        internal Sheets(IWorkbook book)
        {
            _book = book;
        }

        public int Count
        {
            get { return _book.NumberOfSheets; }
        }

        // Indexes are 1-based.
        public object this[object index]
        {
            get { return new Worksheet(_book, _book.GetSheetAt(Convert.ToInt32(index) - 1)); }
        }

        // As in Excel, with no position given the new sheet goes before the active one.
        public object Add(object before, object after, object count, object type)
        {
            int active = _book.ActiveSheetIndex;
            int n = _book.NumberOfSheets + 1;
            while (_book.GetSheet("Sheet" + n) != null) n++;
            ISheet sheet = _book.CreateSheet("Sheet" + n);
            _book.SetSheetOrder(sheet.SheetName, active);
            _book.SetActiveSheet(active);
            return new Worksheet(_book, sheet);
        }
    }

    public class _Worksheet
    {
        internal readonly IWorkbook Book;
        internal readonly ISheet Sheet;

        internal _Worksheet(IWorkbook book, ISheet sheet)
        {
            Book = book;
            Sheet = sheet;
        }

        public string Name
        {
            set { Book.SetSheetName(Book.GetSheetIndex(Sheet), value); }
        }

        public void Delete()
        {
            Book.RemoveSheetAt(Book.GetSheetIndex(Sheet));
        }

        public void Activate()
        {
            Book.SetActiveSheet(Book.GetSheetIndex(Sheet));
        }

        public Range Cells
        {
            get { return new Range(this, 0, 0); }
        }
    }

    public class Worksheet : _Worksheet
    {
        internal Worksheet(IWorkbook book, ISheet sheet) : base(book, sheet) { }
    }

    public class Range
    {
        // Excel's "no fill" colour index (xlColorIndexNone).
        const int ColorIndexNone = -4142;

        readonly _Worksheet _sheet;
        readonly int _row, _column;

        internal Range(_Worksheet sheet, int row, int column)
        {
            _sheet = sheet;
            _row = row;
            _column = column;
        }

        // Row and column are 1-based.
        public object this[object row, object column]
        {
            get { return new Range(_sheet, Convert.ToInt32(row) - 1, Convert.ToInt32(column) - 1); }
        }

        ICell Cell
        {
            get
            {
                IRow row = _sheet.Sheet.GetRow(_row) ?? _sheet.Sheet.CreateRow(_row);
                return row.GetCell(_column) ?? row.CreateCell(_column);
            }
        }

        public void Select()
        {
            Cell.SetAsActiveCell();
        }

        public object Text
        {
            get { return new DataFormatter().FormatCellValue(Cell); }
        }

        public object Value2
        {
            set
            {
                if (value is double) Cell.SetCellValue((double)value);
                else Cell.SetCellValue(value == null ? null : value.ToString());
            }
        }

        public Interior Interior
        {
            get { return new Interior(this); }
        }

        // Excel's colour index n is palette entry n + 7 of the .xls palette.
        internal object ColorIndex
        {
            get
            {
                ICellStyle style = Cell.CellStyle;
                if (style.FillPattern == FillPattern.NoFill) return ColorIndexNone;
                return style.FillForegroundColor - 7;
            }
            set
            {
                ICell cell = Cell;
                ICellStyle style = _sheet.Book.CreateCellStyle();
                style.CloneStyleFrom(cell.CellStyle);
                int index = Convert.ToInt32(value);
                if (index == ColorIndexNone)
                {
                    style.FillPattern = FillPattern.NoFill;
                }
                else
                {
                    style.FillForegroundColor = (short)(index + 7);
                    style.FillPattern = FillPattern.SolidForeground;
                }
                cell.CellStyle = style;
            }
        }
    }

    public class Interior
    {
        readonly Range _range;

        internal Interior(Range range)
        {
            _range = range;
        }

        public object ColorIndex
        {
            get { return _range.ColorIndex; }
            set { _range.ColorIndex = value; }
        }
    }
}
