/*
 * Tests SQLHelper's statements, transactions and error text, then DataSync's full and incremental
 * copies from the main database (MainDb) into the local one. Each test creates its tables and
 * checks the local rows afterwards. Every test gets a new server process and database file, so
 * tests never share rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AppCommon.DataBase;
using AppCommon.DataSync;
using Xunit;

namespace AppCommon.Tests
{
    // The local database is the SQL Server stand-in (stubs/SqlServer) on a free port over its own SQLite file,
    // started for each test; the synced tables' models are the example's Data.Models.dll.
    public class DataSyncTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each test instance gives each test its own database file, which Dispose
        /// deletes.
        /// </summary>
        readonly string _db = Path.Combine(Path.GetTempPath(), "local-" + Guid.NewGuid().ToString("N") + ".db");
        readonly Process _server;
        readonly string _link;

        public DataSyncTests()
        {
            // Binding port 0 makes the OS choose a free loopback port. The probe is stopped again
            // so the server process can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The path is quoted so that a temp path with spaces still arrives as one argument
            // after the port.
            _server = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlServer.exe"),
                port + " \"" + _db + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // This blocks until the server writes its first line of output, so no test connects
            // before then.
            _server.StandardOutput.ReadLine();
            _link = "Data Source=127.0.0.1," + port + ";User ID=app;Password=app";
        }

        public void Dispose()
        {
            // The process is waited on after Kill so it has ended before its database file is
            // deleted.
            _server.Kill();
            _server.WaitForExit();
            File.Delete(_db);
        }

        [Fact]
        public void SQLHelperRunsStatementsInTransactionsAndKeepsTheLastError()
        {
            SQLHelper helper = new SQLHelper(_link);
            helper.Open();
            helper.ExecuteNonQuery("create table visit(id integer, who text, amount real)");
            helper.BeginTran();
            // The multi-row insert reports 2 affected rows, and inside the open transaction the
            // count already sees them. SQLite counts come back as long, hence 2L.
            Assert.Equal(2, helper.ExecuteNonQuery("insert into visit values(1, 'Ann', 12.5), (2, 'Bo', 3)"));
            Assert.Equal(2L, helper.ExecuteScalar("select count(*) from visit"));
            // A failing statement returns 0 instead of throwing, and the engine's message is kept
            // in Last_error.
            Assert.Equal(0, helper.ExecuteNonQuery("insert into no_such_table values(1)"));
            Assert.Contains("no such table: no_such_table", helper.Last_error);
            // The rollback discards rows 1 and 2, so only row 3, committed below, remains.
            helper.Rollback();
            helper.BeginTran();
            helper.ExecuteNonQuery("insert into visit values(3, 'Cy', 7.25)");
            helper.Commit();
            DataTable visits = helper.ExecuteDataTable("select * from visit");
            helper.Close();

            // The later successful calls leave Last_error empty, so the error from the bad insert
            // is not kept after them.
            Assert.Equal("", helper.Last_error);
            Assert.Equal(1, visits.Rows.Count);
            // SQLite's typing gives long for the integer column and double for the real column.
            Assert.Equal(new object[] { 3L, "Cy", 7.25 }, visits.Rows[0].ItemArray);
        }

        [Fact]
        public void SyncCopiesTablesFullyThenTheRowsChangedSinceTheLastSync()
        {
            // The main database holds employee 7 and two stock rows. The local tables below start
            // empty, and sys_tab_sync holds a table name and a sync time.
            MainDb.Create("create table employee(emp_id integer primary key, emp_name text, hire_date text, dept text)",
                "insert into employee values(7, 'Ann', '2024-03-01 08:30:00', 'D1')",
                "create table stock(item_code text primary key, qty integer, update_time text)",
                "insert into stock values('P-100', 10, '2024-01-02 09:00:00'), ('P-200', 4, '2024-01-02 09:00:00')");
            SQLHelper helper = new SQLHelper(_link);
            helper.Open();
            helper.ExecuteNonQuery("create table employee(emp_id integer primary key, emp_name text, hire_date text, dept text)");
            helper.ExecuteNonQuery("create table stock(item_code text primary key, qty integer, update_time text)");
            helper.ExecuteNonQuery("create table sys_tab_sync(table_name text, sync_time text)");
            helper.Close();
            string error;
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Fixing the culture keeps date text the same across the sync calls. The finally
            // restores the thread's culture even when an assert fails.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                Assert.True(AppCommon.DataSync.DataSync.InitData(new List<string> { "employee", "stock" }, _link, out error), error);
                MainDb.Run("insert into employee values(8, 'Chen', '2024-05-06 00:00:00', 'D2')",
                    "update stock set qty = 6, update_time = sysdate where item_code = 'P-100'");
                // Chen's hire_date is an old date, so employee row 8 can reach the local table
                // only through a full copy of employee. Stock is set to IsSyncFully false, so its
                // P-100 change must come through the update_time that sysdate set.
                List<SyncTableInfo> tables = new List<SyncTableInfo>
                {
                    new SyncTableInfo { TableName = "employee" },
                    new SyncTableInfo { TableName = "stock", IsSyncFully = false }
                };
                // a second on, so the sync time this sync records lies after the change
                Thread.Sleep(1100);
                // The second sync, of stock alone, has no change after this one's sync time and
                // must still succeed.
                Assert.True(AppCommon.DataSync.DataSync.FromServer(tables, _link, out error), error);

                // A later sync with no server row changed since succeeds too.
                Assert.True(AppCommon.DataSync.DataSync.FromServer(tables.GetRange(1, 1), _link, out error), error);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            helper.Open();
            DataTable employees = helper.ExecuteDataTable("select emp_id, emp_name, hire_date from employee order by emp_id");
            DataTable stock = helper.ExecuteDataTable("select item_code, qty from stock order by item_code");
            helper.Close();
            // The local rows match the main database after both syncs. Dates stay as text, P-100
            // carries the new quantity 6, and P-200 keeps 4.
            Assert.Equal(new object[] { 7L, "Ann", "2024-03-01 08:30:00" }, employees.Rows[0].ItemArray);
            Assert.Equal(new object[] { 8L, "Chen", "2024-05-06 00:00:00" }, employees.Rows[1].ItemArray);
            Assert.Equal(new object[] { "P-100", 6L }, stock.Rows[0].ItemArray);
            Assert.Equal(new object[] { "P-200", 4L }, stock.Rows[1].ItemArray);
        }
    }
}
