/*
 * Tests StockUpdater's moves against a freshly seeded database. Counters reads a part's
 * g_stock_counter row as "wait/wip/trans/finish" text. Each move takes one unit from one counter
 * and adds it to the next. Parts are addressed by ID or by part number, and a failed statement
 * rolls back the whole move.
 */
using System.Data;
using Xunit;

namespace Com.Garravik.MES.App.Tests
{
    public class StockUpdaterTests : System.IDisposable
    {
        readonly MesDatabase _db = new MesDatabase();

        public void Dispose()
        {
            _db.Dispose();
        }

        string Counters(int partID)
        {
            // Gives "none" when the part has no counter row.
            DataTable dt = _db.Proxy.GetDataTable("select wait_qty, wip_qty, trans_qty, finish_qty from g_stock_counter where part_id=" + partID);
            return dt.Rows.Count == 0 ? "none" : string.Join("/", dt.Rows[0].ItemArray);
        }

        [Fact]
        public void Moves_ChangeTheCountersOfThePart()
        {
            StockUpdater stock = new StockUpdater(_db.Proxy);
            int partID = stock.GetPartIDBySN("SN0001");
            Assert.Equal(1, partID);

            // From the seeded 5/2/1/0, each call moves one unit along wait, wip, trans and finish:
            // 4/3/1/0, then 4/2/2/0, then 4/2/1/1.
            Assert.True(stock.WaitToWip(partID));
            Assert.Equal("4/3/1/0", Counters(1));
            Assert.True(stock.WipToTrans("P-100"));
            Assert.Equal("4/2/2/0", Counters(1));
            Assert.True(stock.TransToFinish("P-100"));
            Assert.Equal("4/2/1/1", Counters(1));

            // P-200 has no counter row yet: the first move creates it, stamped as a new row.
            Assert.True(stock.WaitToWip(2));
            // The created row starts at zero, so wait drops to -1; nothing holds it at zero.
            Assert.Equal("-1/1/0/0", Counters(2));
            DataTable row = _db.Proxy.GetDataTable("select create_userid, create_ymd, guid from g_stock_counter where part_id=2");
            // create_ymd is stored as yyyy-MM-dd text matching the server date, and guid is stored
            // as 36-character text.
            Assert.Equal(stock.GetServerTime().ToString("yyyy-MM-dd"), row.Rows[0]["create_ymd"]);
            Assert.Equal(36, row.Rows[0]["guid"].ToString().Length);
        }

        [Fact]
        public void UnknownPart_OrAFailedStatement_ChangesNothing()
        {
            StockUpdater stock = new StockUpdater(_db.Proxy);

            Assert.False(stock.TransToFinish("P-999"));
            Assert.False(stock.WipToTrans(""));
            Assert.False(stock.WaitToWip(0));
            Assert.Equal(0, stock.GetPartIDBySN("SN-NONE"));
            // Part ID 0 gives an empty result from UpdateStock, and the counters below are still
            // the seeded ones.
            Assert.Equal("", stock.UpdateStock(0, StockUpdater.StockStatus.WIP, 1));
            Assert.Equal("5/2/1/0", Counters(1));

            // The second statement fails, so the first is rolled back with it.
            _db.Run("create trigger finish_closed before update of finish_qty on g_stock_counter begin select raise(abort, 'closed'); end");
            Assert.False(stock.TransToFinish("P-100"));
            Assert.Equal("5/2/1/0", Counters(1));
        }

        [Fact]
        public void IsAllPartInLine_CountsSerialNumbersOfTheWorkOrderStillAtProcessZero()
        {
            StockUpdater stock = new StockUpdater(_db.Proxy);

            // While SN0002 is still at process 0 the check is false. Once it is set to process 1,
            // it turns true.
            Assert.False(stock.IsAllPartInLine("SN0001"));
            _db.Run("update g_sn_status set process_id=1 where serial_number='SN0002'");
            Assert.True(stock.IsAllPartInLine("SN0001"));
        }
    }
}
