/*
 * Walks through the AppCommon library against a freshly built database. It deletes main.db,
 * creates and seeds the tables that the later calls read through DbaShort, then exercises each
 * area in turn under an A1 to A6 heading. Every setup statement goes through Run, which turns a
 * failed DbaShort.NoneQuery into an exception, so setup stops at the first bad statement. A
 * separate SqlServer.exe process is started on a free loopback port with its own database file.
 * SQLHelper and DataSync reach it through one connection string, and a finally block kills the
 * process whatever happens.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using AppCommon;
using AppCommon.DataBase;
using AppCommon.DataSync;
using AppCommon.Dev;
using AppCommon.Tools;
using Data.Models;
using DevExpress.XtraEditors;
using H2.DataBase.Dba;

namespace AppCommonExample
{
    static class Program
    {
        static void Main()
        {
            // The main database the program works on: made anew with the tables the calls below read.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "main.db"));
            // The employee and stock tables must exist here before A1 inserts into them and before
            // DataSync copies them. Run throws on the first statement that fails.
            Run("create table employee(emp_id integer primary key, emp_name text, hire_date text, dept text)");
            Run("create table dict_type(dict_type_id text)");
            Run("create table DICT_TABLE(DICT_TYPE_ID text, DICT_KEY integer, DICT_CODE text, ORDER_NO integer, DICT_VALUE text, DICT_DESC text, STATUS integer)");
            Run("create table SYS_ERROR_LOG(LOG_TIME text, MODULE_NAME text, OPERATE_IP text, OPERATOR text, ERROR_MSG text)");
            Run("create table sys_system_cfg(para_name text, para_value text)");
            Run("insert into dict_type values('sex'), ('dept')");
            // Seeds three sex codes and one dept code; the counts printed in A4 come from these
            // rows, and the third sex row is the only one with STATUS 2.
            Run("insert into DICT_TABLE values('sex', 1, 'M', 1, '男', 'male', 1), ('sex', 2, 'F', 2, '女', 'female', 1), ('sex', 3, 'X', 3, '未知', 'retired', 2), ('dept', 1, 'D1', 1, '生产部', 'production', 1)");
            // Parameter rows keyed by para_name, seeded before A6 prints what Ftp_Info.get()
            // returns.
            Run("insert into sys_system_cfg values('file_url', 'ftp://localhost/files'), ('ftp_user', 'mes'), ('ftp_pwd', 'secret')");
            Run("create table stock(item_code text primary key, qty integer, update_time text)");
            // Stock rows carry an update_time, which matters because A3 syncs stock with
            // IsSyncFully off, unlike employee.
            Run("insert into stock values('P-100', 10, '2024-01-02 09:00:00'), ('P-200', 4, '2024-01-02 09:00:00')");

            Console.WriteLine("A1 SQLBuilder");
            // The model is filled by column name through its indexer, with a name containing an
            // apostrophe and a DateTime, so the printed SQL shows how quotes and dates are
            // written.
            employee emp = new employee();
            emp["emp_id"] = 7;
            emp["emp_name"] = "O'Brien";
            emp["hire_date"] = new DateTime(2024, 3, 1, 8, 30, 0);
            SQLBuilder builder = new SQLBuilder();
            string insert = builder.CreateInsert(emp);
            Console.WriteLine("  " + insert);
            Console.WriteLine("  " + builder.CreateUpdate(emp));
            Console.WriteLine("  " + builder.CreateDelete(emp));
            // Only the INSERT is executed; the UPDATE and DELETE texts are printed, not run. Since
            // employee starts empty, Rows[0] on the next line is the row just inserted.
            Run(insert);
            // employees is kept for A5, which fills a lookup from this same table.
            DataTable employees = DbaShort.Select("select * from employee").dataset.Tables[0];
            Console.WriteLine("  stored: {0} {1} {2}", employees.Rows[0]["emp_id"], employees.Rows[0]["emp_name"], employees.Rows[0]["hire_date"]);

            // The local SQL Server: the stand-in beside the exe, on a free port, with its own SQLite file.
            string localDb = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "local.db");
            File.Delete(localDb);
            // Binding to port 0 lets the OS pick a free port, and the listener is stopped right
            // away so the server process can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The server gets the port and the quoted database path as arguments. Output is
            // redirected so the ReadLine below blocks until the server prints its first line.
            Process server = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlServer.exe"),
                port + " \"" + localDb + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            Console.WriteLine("  " + server.StandardOutput.ReadLine());
            // The host and port are separated by a comma, which is how a SqlClient Data Source
            // names a port.
            string link = "Data Source=127.0.0.1," + port + ";User ID=app;Password=app";
            try
            {
                Console.WriteLine("A2 SQLHelper");
                SQLHelper helper = new SQLHelper(link);
                helper.Open();
                // employee and stock get the same columns as in main.db, and sys_tab_sync is
                // created too; all of them must exist before InitData runs and before the dump at
                // the end reads them.
                helper.ExecuteNonQuery("create table visit(id integer primary key, who text, amount real)");
                helper.ExecuteNonQuery("create table employee(emp_id integer primary key, emp_name text, hire_date text, dept text)");
                helper.ExecuteNonQuery("create table stock(item_code text primary key, qty integer, update_time text)");
                helper.ExecuteNonQuery("create table sys_tab_sync(table_name text, sync_time text)");
                // The first transaction holds two inserted rows and one failing statement; it is
                // rolled back, and the count printed afterwards shows what the rollback left.
                helper.BeginTran();
                Console.WriteLine("  insert: {0} rows", helper.ExecuteNonQuery("insert into visit values(1, 'Ann', 12.5), (2, 'Bo', 3)"));
                Console.WriteLine("  count: {0}", helper.ExecuteScalar("select count(*) from visit"));
                foreach (DataRow row in helper.ExecuteDataTable("select * from visit").Rows)
                {
                    Console.WriteLine("  row: {0} {1} {2}", row["id"], row["who"], row["amount"]);
                }
                // Arguments are evaluated left to right, so Last_error is read after this failing
                // insert has run. Newlines are replaced to keep the message on one output line.
                Console.WriteLine("  failing insert: {0} rows, Last_error: {1}", helper.ExecuteNonQuery("insert into no_such_table values(1)"),
                    helper.Last_error.Replace("\n", " / "));
                helper.Rollback();
                Console.WriteLine("  after rollback: {0} rows", helper.ExecuteScalar("select count(*) from visit"));
                // A second transaction commits row 3, so visit holds committed data when the table
                // dump below runs.
                helper.BeginTran();
                helper.ExecuteNonQuery("insert into visit values(3, 'Cy', 7.25)");
                helper.Commit();
                helper.Close();

                Console.WriteLine("A3 DataSync");
                string error;
                // The returned result and the out error text are printed together on one line.
                Console.WriteLine("  InitData(employee, stock): {0} {1}",
                    AppCommon.DataSync.DataSync.InitData(new List<string> { "employee", "stock" }, link, out error), error);
                // These changes hit main.db after InitData: a new employee and a changed stock row
                // with a new update_time, giving the following FromServer call something to bring
                // over.
                Run("insert into employee values(8, 'Chen', '2024-05-06 00:00:00', 'D1')");
                Run("update stock set qty = 6, update_time = sysdate where item_code = 'P-100'");
                // employee keeps the default IsSyncFully while stock turns it off, so the one
                // FromServer call handles a table each way.
                List<SyncTableInfo> tables = new List<SyncTableInfo>
                {
                    new SyncTableInfo { TableName = "employee" },
                    new SyncTableInfo { TableName = "stock", IsSyncFully = false }
                };
                Console.WriteLine("  FromServer(employee full, stock since the last sync): {0} {1}",
                    AppCommon.DataSync.DataSync.FromServer(tables, link, out error), error);

                Console.WriteLine("  the local database holds:");
                // A fresh helper reads back every table, so the effect of A2 and A3 shows row by
                // row; ItemArray joins all columns without naming them.
                helper = new SQLHelper(link);
                helper.Open();
                foreach (string table in new string[] { "visit", "employee", "stock", "sys_tab_sync" })
                {
                    foreach (DataRow row in helper.ExecuteDataTable("select * from " + table).Rows)
                    {
                        Console.WriteLine("  {0}: {1}", table, string.Join(" | ", row.ItemArray));
                    }
                }
                helper.Close();
            }
            finally
            {
                // Kill runs even when a step above throws, so the server process is ended before
                // the program goes on.
                server.Kill();
            }

            Console.WriteLine("A4 Dicts");
            Dicts dicts = new Dicts();
            // The dictionaries are loaded once here, before any GetDict call below.
            dicts.LoadAllDict();
            Dict sex = dicts.GetDict("sex");
            // GetSubDict is called both with a code string and with an integer key, so one line
            // shows both lookups on the seeded sex rows.
            Console.WriteLine("  types: {0}; sex has {1} codes, dept {2}; F = {3}; key 1 = {4}", string.Join(",", dicts.Dict_Type_Ids),
                sex.dict_table.Rows.Count, dicts.GetDict("dept").dict_table.Rows.Count, sex.GetSubDict("F").dict_value, sex.GetSubDict(1).dict_code);
            LookUpEdit sexEdit = new LookUpEdit();
            // After filling, the editor's DataSource and first column are read back to show what
            // FillLookUpEdit put in it.
            sex.FillLookUpEdit(sexEdit, "请选择");
            Console.WriteLine("  lookup: {0} rows, first \"{1}\", shows {2}", ((DataTable)sexEdit.Properties.DataSource).Rows.Count,
                ((DataTable)sexEdit.Properties.DataSource).Rows[0]["DICT_VALUE"], sexEdit.Properties.Columns[0].FieldName);

            Console.WriteLine("A5 DevHelper");
            LookUpEdit empEdit = new LookUpEdit();
            // Fills a lookup from the employees table read in A1, showing emp_name, keyed by
            // emp_id, with "(none)" passed as the empty text. The first two rows, the key column's
            // type and DropDownRows are printed to show how the list was built.
            DevHelper.FillLookUpEdit(empEdit, employees, "emp_name", "emp_id", "(none)");
            DataTable shown = (DataTable)empEdit.Properties.DataSource;
            Console.WriteLine("  lookup: {0} rows, {1}={2} then {3}={4}, value type {5}, drop-down rows {6}",
                shown.Rows.Count, shown.Rows[0]["emp_id"], shown.Rows[0]["emp_name"], shown.Rows[1]["emp_id"], shown.Rows[1]["emp_name"],
                shown.Columns["emp_id"].DataType.Name, empEdit.Properties.DropDownRows);

            Console.WriteLine("A6 ErrorTool, Ftp_Info, GlobalInfo, start_info, MD5, Guid, PageValidate");
            // employee_id is set before WriteError so the logged row can carry an operator. The
            // message contains single quotes, and the row is then read back from SYS_ERROR_LOG
            // with all five columns.
            GlobalInfo.employee_id = "E007";
            new ErrorTool(typeof(Program)).WriteError("disk 'D:' full");
            DataRow log = DbaShort.Select("select * from SYS_ERROR_LOG").dataset.Tables[0].Rows[0];
            Console.WriteLine("  error row: {0} | {1} | {2} | {3} | {4}", log["LOG_TIME"], log["MODULE_NAME"], log["OPERATE_IP"], log["OPERATOR"], log["ERROR_MSG"]);
            Ftp_Info ftp = Ftp_Info.get();
            Console.WriteLine("  ftp: {0} {1} {2}", ftp.server, ftp.user_id, ftp.pwd);
            start_info info = new start_info();
            info.cur_zt = "zt01";
            info.local_login = "YES";
            // The filled object is stored with Set and read back with Get, and IsLocalLogin is
            // printed beside it.
            start_info.Set(info);
            Console.WriteLine("  start_info: cur_zt={0} local login={1}", start_info.Get().cur_zt, GlobalInfo.IsLocalLogin());
            Console.WriteLine("  md5(abc) = " + AppCommon.Security.MD5.GetMd5String("abc"));
            Console.WriteLine("  guid = " + AppCommon.Tools.Guid.get());
            PageValidate validate = new PageValidate();
            // The same mixed Latin and CJK text is checked against limits of 5 and 6, so the two
            // results show where its byte length falls.
            Console.WriteLine("  \"ab中文\" longer than 5 bytes: {0}; than 6: {1}", validate.IsLongerMaxLength("ab中文", 5), validate.IsLongerMaxLength("ab中文", 6));
        }

        /// <summary>
        /// Runs one statement on main.db and throws with the returned error text when ret is false,
        /// so setup never continues past a failed statement.
        /// </summary>
        static void Run(string sql)
        {
            DataResult result = DbaShort.NoneQuery(sql);
            if (!result.ret)
            {
                throw new Exception(result.error);
            }
        }
    }
}
