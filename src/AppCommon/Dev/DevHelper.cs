/*
 * Binds a DataTable to a DevExpress LookUpEdit through a copy, with an optional placeholder row on
 * top. The shorter overloads hide the header and footer, and add a placeholder only when given
 * text for it.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors;
using System.Data;

namespace AppCommon.Dev
{
    public class DevHelper
    {
        /// <summary>
        /// A null table returns without touching the editor. The caller's table is copied and never
        /// bound directly, so the placeholder row never appears in it.
        /// </summary>
        public static void FillLookUpEdit(LookUpEdit lue, DataTable dt, string display_member, string value_member, bool show_header, bool show_footer, string default_text)
        {
            if (dt == null)
            {
                return;
            }

            DataTable newdt = dt.Clone();
            // Int32 and Int64 value columns become decimal on the clone. A column's DataType can
            // only change while the table holds no rows, so this step comes before the copy.
            if (newdt.Columns[value_member].DataType == typeof(Int32) || newdt.Columns[value_member].DataType == typeof(Int64))
            {
                newdt.Columns[value_member].DataType = typeof(decimal);
            }

            foreach (DataRow dr in dt.Rows)
            {
                DataRow drn = newdt.NewRow();
                drn.ItemArray = dr.ItemArray;
                newdt.Rows.Add(drn);
            }

            if (default_text != null && default_text != "")
            {
                DataRow drd = newdt.NewRow();
                drd[display_member] = default_text;
                // The placeholder sits at index 0 with value -1.
                drd[value_member] = -1;
                newdt.Rows.InsertAt(drd, 0);
            }

            lue.Properties.ShowHeader = show_header;
            lue.Properties.ShowFooter = show_footer;
            // The drop-down shows at most 7 rows, placeholder included; 3 data rows plus the
            // placeholder gives 4.
            if (newdt.Rows.Count < 7)
            {
                lue.Properties.DropDownRows = newdt.Rows.Count;
            }
            else
            {
                lue.Properties.DropDownRows = 7;
            }

            

            lue.Properties.DataSource = newdt;
            lue.Properties.DisplayMember = display_member;
            lue.Properties.ValueMember = value_member;

        }

        public static void FillLookUpEdit(LookUpEdit lue, DataTable dt,string display_member, string value_member)
        {
            DevHelper.FillLookUpEdit(lue, dt, display_member, value_member,"");
        }

        public static void FillLookUpEdit(LookUpEdit lue, DataTable dt, string display_member, string value_member, string default_text)
        {
            DevHelper.FillLookUpEdit(lue, dt, display_member, value_member, false, false, default_text);
        }
    }
}
