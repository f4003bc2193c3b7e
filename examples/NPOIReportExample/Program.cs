/*
 * Runs the NPOI report path end to end and then checks the output with the workbook classes. The
 * report is built from a two-row parts table and a Hashtable of header values. The report path
 * comes from the first argument or defaults to report.xls beside the exe, and the marked copy
 * takes the same name with .checked.xls. Cells are addressed by 1-based row and column, so
 * Cells[4, 3] is C4 and Cells[6, 2] is B6.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using NPOIReport;

namespace NPOIReportExample
{
    // Fills StockReport.xls through its layout StockReport.xls.xml, saves the report, then opens the
    // report with MyWorkBook (Excel stand-in), reads cells back, marks one, saves a copy and prints
    // the copy with MyExcel.
    class Program
    {
        static void Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string template = Path.Combine(dir, "StockReport.xls");
            string report = args.Length > 0 ? args[0] : Path.Combine(dir, "report.xls");

            DataTable parts = new DataTable();
            parts.Columns.Add("part_no");
            parts.Columns.Add("part_name");
            parts.Columns.Add("qty", typeof(int));
            parts.Rows.Add("P-100", "Bolt M6", 40);
            parts.Rows.Add("P-200", "Nut M6", 75);

            Hashtable values = new Hashtable();
            values.Add("date", DateTime.Today.ToString("yyyy-MM-dd"));
            values.Add("operator", "Li Wei");

            // GeneratorReport gets the "Report" name, the header values keyed date and operator,
            // and the parts rows.
            new NPOIReporter(template, report).GeneratorReport("Report", values, parts);
            Console.WriteLine("Report saved: " + report);

            MyWorkBook book = new MyWorkBook(false);
            book.Open(report);
            MySheet sheet = book.Sheets[1];
            Console.WriteLine("C4 (operator): " + sheet.Cells[4, 3].Text);
            Console.WriteLine("B6..D6 (first row): " + sheet.Cells[6, 2].Text + " | " + sheet.Cells[6, 3].Text + " | " + sheet.Cells[6, 4].Text);
            sheet.Cells[8, 2].Text = "checked";
            sheet.Cells[8, 2].BackColorIndex = 6;
            string copy = Path.ChangeExtension(report, ".checked.xls");
            book.SaveAs(copy);
            // Quit comes after SaveAs, so the copy is written before the book closes; Print then
            // works on the saved file.
            book.Quit();
            Console.WriteLine("Marked copy saved: " + copy);
            MyExcel.Print(copy);
            // Each print request is recorded in Excel._Workbook.PrintLog and listed here.
            foreach (string job in Excel._Workbook.PrintLog)
            {
                Console.WriteLine("Print request: " + job);
            }
        }
    }
}
