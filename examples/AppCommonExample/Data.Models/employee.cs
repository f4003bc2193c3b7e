using System;
using System.Data;
using AppCommon.DataBase;

namespace Data.Models
{
    // One row of the employee table, as the host program's model classes hold it.
    public class employee : ModelBase
    {
        public employee()
        {
            _dt = new DataTable("employee");
            _dt.Columns.Add("emp_id", typeof(int));
            _dt.Columns.Add("emp_name", typeof(string));
            _dt.Columns.Add("hire_date", typeof(DateTime));
            _dt.Columns.Add("dept", typeof(string));
            _dt.PrimaryKey = new DataColumn[] { _dt.Columns["emp_id"] };
            _dr = _dt.NewRow();
        }

        public object this[string column]
        {
            set { _dr[column] = value; }
        }
    }
}
