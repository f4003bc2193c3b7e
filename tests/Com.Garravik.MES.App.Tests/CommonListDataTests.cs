/*
 * Tests CommonListData against a MesDatabase that is created fresh for each test instance and
 * deleted in Dispose. Column joins one column of every row, each value followed by ";", so a
 * single string checks the values, their order and the row count. The second test checks that
 * unknown keys and bad arguments give empty strings or invalid tables rather than exceptions.
 */
using System.Data;
using Xunit;

namespace Com.Garravik.MES.App.Tests
{
    public class CommonListDataTests : System.IDisposable
    {
        readonly MesDatabase _db = new MesDatabase();

        public void Dispose()
        {
            _db.Dispose();
        }

        static string Column(DataTable dt, int column)
        {
            string s = "";
            // An empty table gives "", and a DBNull cell adds nothing before its ";".
            foreach (DataRow row in dt.Rows) s += row[column] + ";";
            return s;
        }

        [Fact]
        public void Lookups_AndOrderNumbers_ComeFromTheServer()
        {
            CommonListData lists = new CommonListData(_db.Proxy);

            Assert.Equal("F01;", Column(lists.GetFactoyData(), 1));
            Assert.Equal("Frame weld;", Column(lists.GetProcessData(), 1));
            Assert.Equal("P-100;P-200;", Column(lists.GetPartNoData(), 1));
            Assert.Equal("Online;Offline;", Column(lists.GetOPTypeData(), 1));
            Assert.Equal("Line A;Line B;", Column(lists.GetPDLineData(1), 1));
            Assert.Equal("Standard;", Column(lists.GetRouteData(1), 1));
            Assert.Equal("Open;Closed;", Column(lists.GetSysEnumData("wo_status"), 1));
            Assert.Equal("Assembly;Quality;", Column(lists.GetListData("dept_id", "dept_name", "sys_dept"), 1));
            Assert.Equal("Zebra-1", lists.GetSysBase("label_printer"));

            // Numbers are six-digit and zero-padded. Two calls with "WO" give 000001 and then
            // 000002, while the "SO" arguments start their own count at 000001.
            Assert.Equal("WO000001", lists.GetOrderNo("WO", "WO"));
            Assert.Equal("WO000002", lists.GetOrderNo("WO", "WO"));
            Assert.Equal("SO000001", lists.GetOrderNo("SO", "SO"));
        }

        [Fact]
        public void MissingRowsAndFailedCalls_GiveEmptyResults()
        {
            CommonListData lists = new CommonListData(_db.Proxy);

            Assert.Equal("", lists.GetSysBase("no_such_param"));
            // A null first argument gives "" instead of a number.
            Assert.Equal("", lists.GetOrderNo(null, "WO"));
            // CheckDataValid is false for the table returned for an unknown enum type or an
            // unknown table name.
            Assert.False(CommonListData.CheckDataValid(lists.GetSysEnumData("no_such_type")));
            Assert.False(CommonListData.CheckDataValid(lists.GetListData("x_id", "x_name", "no_such_table")));
        }
    }
}
