/*
 * Holds one row of a table. ToDataRow hands out a detached copy of it, and FromData pulls values
 * in by column name.
 */
using System.Data;

namespace AppCommon.DataBase
{
    public class ModelBase
    {
        protected DataTable _dt;
        protected DataRow _dr;

        public DataRow ToDataRow()
        {
            DataRow ndr = _dt.NewRow();
            ndr.ItemArray = _dr.ItemArray;
            return ndr;
        }

        public void FromData(DataRow ndr)
        {
            foreach (DataColumn dc in _dt.Columns)
            {
                try
                {
                    // If the source lacks this column, or the value fails to set, the column keeps
                    // its old value.
                    _dr[dc] = ndr[dc.ColumnName];
                }
                catch { }
            }
        }
    }
}
