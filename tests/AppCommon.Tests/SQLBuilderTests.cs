/*
 * Tests SQLBuilder's INSERT, UPDATE and DELETE text for a ModelBase row. The row covers quoting,
 * nulls, dates, bytes and the primary key, and the test checks that no key or no columns gives an
 * empty string.
 */
using System;
using System.Data;
using AppCommon.DataBase;
using Xunit;

namespace AppCommon.Tests
{
    public class SQLBuilderTests
    {
        /// <summary>
        /// Sets ModelBase's _dt and _dr directly. Note is left unset, so it stays DBNull.
        /// </summary>
        class Row : ModelBase
        {
            public Row(bool withKey)
            {
                _dt = new DataTable("orders");
                _dt.Columns.Add("plant", typeof(string));
                _dt.Columns.Add("order_no", typeof(int));
                _dt.Columns.Add("due", typeof(DateTime));
                _dt.Columns.Add("note", typeof(string));
                _dt.Columns.Add("sign", typeof(byte[]));
                if (withKey)
                {
                    _dt.PrimaryKey = new DataColumn[] { _dt.Columns["plant"], _dt.Columns["order_no"] };
                }
                _dr = _dt.NewRow();
                // The apostrophe in P'1 checks escaping, which doubles it to 'P''1'.
                _dr["plant"] = "P'1";
                _dr["order_no"] = 42;
                _dr["due"] = new DateTime(2024, 3, 1, 8, 30, 5);
                // The bytes 0x0A and 0xFF come out as the hex literal 0x0AFF.
                _dr["sign"] = new byte[] { 0x0A, 0xFF };
            }
        }

        [Fact]
        public void BuildsInsertUpdateDeleteFromTheRowAndItsKey()
        {
            SQLBuilder builder = new SQLBuilder();
            Row row = new Row(true);
            string due = "to_date('2024-03-01 08:30:05','YYYY-MM-DD HH24:MI:SS')";

            Assert.Equal("INSERT INTO orders(plant,order_no,due,note,sign) VALUES('P''1',42," + due + ",null,0x0AFF)", builder.CreateInsert(row));
            // With the key, plant and order_no move into WHERE, and the null note is left out of
            // SET.
            Assert.Equal("UPDATE orders SET due=" + due + ",sign=0x0AFF WHERE plant='P''1' AND order_no=42", builder.CreateUpdate(row));
            // Passing true and a condition keeps the null note as note=null. The given text
            // replaces the key as WHERE.
            Assert.Equal("UPDATE orders SET due=" + due + ",note=null,sign=0x0AFF WHERE order_no>0", builder.CreateUpdate(row, true, "order_no>0"));
            Assert.Equal("DELETE FROM orders WHERE plant='P''1' AND order_no=42", builder.CreateDelete(row));
        }

        [Fact]
        public void WithoutKeyOrColumnsNothingIsBuilt()
        {
            SQLBuilder builder = new SQLBuilder();
            // Without a primary key there is nothing to delete by, so an empty string comes back.
            Assert.Equal(string.Empty, builder.CreateDelete(new Row(false)));
            Assert.Equal(string.Empty, builder.CreateInsert(new Empty()));
        }

        class Empty : ModelBase
        {
            public Empty()
            {
                _dt = new DataTable("nothing");
                _dr = _dt.NewRow();
            }
        }
    }
}
