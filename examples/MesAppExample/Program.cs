using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ApServerProvider;
using Com.Garravik.MES.App;

namespace MesAppExample
{
    // Runs the library's jobs against an SQLite database it creates from mes.sql (the setting
    // ApServerDatabase names the file): the SelectedItems picker (driven by its own buttons), the
    // CommonListData lookups and GetOrderNo, StockUpdater moves, and a label print through the
    // label-program stand-in.
    class Program
    {
        [STAThread]
        static void Main()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string db = ConfigurationManager.AppSettings["ApServerDatabase"];
            File.Delete(db);
            RemotingProxy proxy = new RemotingProxy();
            List<string> schema = new List<string>(File.ReadAllText(Path.Combine(dir, "mes.sql")).Split(';'));
            List<Hashtable> none = schema.ConvertAll(s => new Hashtable());
            Console.WriteLine("Database " + db + " created: " + proxy.ExecuteSqlTransaction(schema, none));

            CommonListData lists = new CommonListData(proxy);
            DataTable parts = lists.GetPartNoData();

            // G1: the picker, driven through its buttons; OK closes it.
            SelectedItems picker = new SelectedItems(parts, "part_no");
            picker.Shown += (s, e) =>
            {
                ((ListBox)picker.Controls["lstSource"]).SetSelected(1, true);
                ((Button)picker.Controls["cmdSelectOne"]).PerformClick();
                ((Button)picker.Controls["cmdOK"]).PerformClick();
            };
            Console.WriteLine("Picker: " + picker.ShowDialog() + " " + picker.ItemsString);

            // G2: lookups and an order number.
            Console.WriteLine("Factories: " + Join(lists.GetFactoyData(), "factory_code"));
            Console.WriteLine("Processes: " + Join(lists.GetProcessData(), "process_name"));
            Console.WriteLine("Lines of factory 1: " + Join(lists.GetPDLineData(1), "pdline_name"));
            Console.WriteLine("Work order states: " + Join(lists.GetSysEnumData("wo_status"), "enum_desc"));
            Console.WriteLine("Warehouses: " + Join(lists.GetListData("warehouse_id", "warehouse_name", "sys_warehouse"), "warehouse_name"));
            Console.WriteLine("label_printer = " + lists.GetSysBase("label_printer"));
            Console.WriteLine("Order numbers: " + lists.GetOrderNo("WO", "WO") + ", " + lists.GetOrderNo("WO", "WO"));

            // G3: one unit of P-100 goes from waiting to finished.
            StockUpdater stock = new StockUpdater(proxy);
            int partID = stock.GetPartIDBySN("SN0001");
            Console.WriteLine("SN0001 is part " + partID + "; all of its work order in line: " + stock.IsAllPartInLine("SN0001"));
            Console.WriteLine("WaitToWip " + stock.WaitToWip(partID) + ", WipToTrans " + stock.WipToTrans("P-100") +
                ", TransToFinish " + stock.TransToFinish("P-100") + ", unknown part " + stock.TransToFinish("P-999"));
            DataTable counter = proxy.GetDataTable("select wait_qty, wip_qty, trans_qty, finish_qty from g_stock_counter where part_id=1");
            Console.WriteLine("P-100 wait/wip/trans/finish: " + string.Join("/", counter.Rows[0].ItemArray));

            // G4: the label data file, then the print through the label program.
            string label = Path.Combine(dir, "part.btw");
            BarTenderPrinter.WriteFile(label, "P-100;Frame 1.2m", Encoding.UTF8, false);
            Console.WriteLine("Label file holds: " + BarTenderPrinter.ReadFile(label, Encoding.UTF8).Trim());
            BarTenderPrinter.Print(Path.Combine(dir, "BarTender.exe"), label);
            string[] log = File.ReadAllLines(Path.Combine(dir, "BarTender.log"));
            Console.WriteLine("Label program was asked: " + log[log.Length - 1]);
        }

        static string Join(DataTable dt, string column)
        {
            List<string> values = new List<string>();
            foreach (DataRow row in dt.Rows) values.Add(row[column].ToString());
            return string.Join(", ", values);
        }
    }
}
