using System;
using System.Data;
using AppCommon.DataBase;

namespace Data.Models
{
    // One row of the stock table; update_time tells an incremental sync which rows changed.
    public class stock : ModelBase
    {
        public stock()
        {
            _dt = new DataTable("stock");
            _dt.Columns.Add("item_code", typeof(string));
            _dt.Columns.Add("qty", typeof(int));
            _dt.Columns.Add("update_time", typeof(DateTime));
            _dt.PrimaryKey = new DataColumn[] { _dt.Columns["item_code"] };
            _dr = _dt.NewRow();
        }
    }
}
