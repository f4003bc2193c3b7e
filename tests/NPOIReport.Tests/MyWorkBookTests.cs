/*
 * Checks MyWorkBook's 1-based sheet and cell indexing against workbooks written directly with
 * NPOI's HSSF classes, and checks that MyExcel.Print records the print request. The first test
 * opens a file, edits a cell, adds a sheet, saves a copy and quits, then reads both files back. It
 * then reopens the copy to delete a sheet. Each test works in its own temporary folder, which
 * Dispose removes.
 */
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOIReport;
using Xunit;

namespace NPOIReport.Tests
{
    public class MyWorkBookTests : IDisposable
    {
        readonly string _dir;

        public MyWorkBookTests()
        {
            _dir = Path.Combine(Path.GetTempPath(), "myworkbook-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void OpenEditSaveAs_WritesTheEditsToTheCopy()
        {
            string file = Path.Combine(_dir, "in.xls");
            HSSFWorkbook wb = new HSSFWorkbook();
            wb.CreateSheet("Data").CreateRow(0).CreateCell(0).SetCellValue("old");
            using (FileStream fs = new FileStream(file, FileMode.Create)) wb.Write(fs);

            MyWorkBook book = new MyWorkBook(false);
            book.Open(file);
            // Cells[1,1] is the cell NPOI wrote at row 0, column 0, since indexes start at 1.
            Assert.Equal("old", book.Sheets[1].Cells[1, 1].Text);
            book.Sheets[1].Cells[2, 3].Text = "new";
            book.Sheets[1].Cells[2, 3].BackColorIndex = 3;
            // Add puts the new sheet first (saved sheet 0 is Extra), so the Data sheet moves from
            // Sheets[1] to Sheets[2].
            book.Add("Extra");
            Assert.Equal("new", book.Sheets[2].Cells[2, 3].Text);
            Assert.Equal(3, book.Sheets[2].Cells[2, 3].BackColorIndex);
            // Out-of-range indexes give null rather than throwing: the book has only two sheets,
            // and row 0 lies before the first row.
            Assert.Null(book.Sheets[3]);
            Assert.Null(book.Sheets[2].Cells[0, 1]);
            string copy = Path.Combine(_dir, "out.xls");
            book.SaveAs(copy);
            book.Quit();

            using (FileStream fs = new FileStream(copy, FileMode.Open, FileAccess.Read))
            {
                HSSFWorkbook saved = new HSSFWorkbook(fs);
                Assert.Equal("Extra", saved.GetSheetName(0));
                // Cells[2,3] was saved at row index 1, cell index 2, and BackColorIndex was saved
                // as a solid fill.
                ICell cell = saved.GetSheet("Data").GetRow(1).GetCell(2);
                Assert.Equal("new", cell.StringCellValue);
                Assert.Equal(FillPattern.SolidForeground, cell.CellStyle.FillPattern);
            }
            // Quit closes without saving: the opened file is unchanged.
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                Assert.Equal(1, new HSSFWorkbook(fs).NumberOfSheets);
            }

            book = new MyWorkBook(false);
            book.Open(copy);
            // Delete(1) removes the first sheet, Extra, so only one sheet is left.
            book.Delete(1);
            Assert.Null(book.Sheets[2]);
            book.Quit();
        }

        [Fact]
        public void Print_SendsTheWorkbookToThePrinter()
        {
            string file = Path.Combine(_dir, "print.xls");
            HSSFWorkbook wb = new HSSFWorkbook();
            wb.CreateSheet("Data");
            using (FileStream fs = new FileStream(file, FileMode.Create)) wb.Write(fs);

            MyExcel.Print(file, "Office");

            // The log entry must carry the file path, a single copy and the printer name passed
            // in.
            Assert.Contains("PrintOut " + file + " copies=1 printer=Office", Excel._Workbook.PrintLog);
        }
    }
}
