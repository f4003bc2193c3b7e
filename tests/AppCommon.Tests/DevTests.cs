/*
 * Tests DevHelper.FillLookUpEdit's default row and drop-down cap. It also tests that
 * DevMessageBox.YesNoCancel returns the clicked button: a WinForms timer finds the open message
 * box and presses No on it.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AppCommon.Dev;
using DevExpress.XtraEditors;
using Xunit;

namespace AppCommon.Tests
{
    public class DevTests
    {
        [Fact]
        public void FillLookUpEditPutsTheDefaultFirstAndCapsTheRows()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("id", typeof(int));
            dt.Columns.Add("name", typeof(string));
            for (int i = 1; i <= 8; i++)
            {
                dt.Rows.Add(i, "n" + i);
            }
            LookUpEdit lue = new LookUpEdit();

            DevHelper.FillLookUpEdit(lue, dt, "name", "id", "none");
            DataTable shown = (DataTable)lue.Properties.DataSource;
            Assert.Equal(9, shown.Rows.Count);
            // The default row's id comes back as decimal -1, not int. So the shown table is a new
            // one built by FillLookUpEdit, with 8 rows plus "none" first.
            Assert.Equal(-1m, shown.Rows[0]["id"]);
            Assert.Equal("none", shown.Rows[0]["name"]);
            // Nine rows are shown, but the drop-down is capped at 7 visible rows.
            Assert.Equal(7, lue.Properties.DropDownRows);
            Assert.Equal("id", lue.Properties.ValueMember);

            // Null data leaves the earlier DataSource in place.
            DevHelper.FillLookUpEdit(lue, null, "name", "id");
            Assert.Same(shown, lue.Properties.DataSource);
        }

        [Fact]
        public void MessageBoxReturnsTheClickedButtonUnderItsCaption()
        {
            string caption = null;
            // The WinForms timer ticks on the UI thread while YesNoCancel's modal loop runs, which
            // is how the handler reaches the box.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                Form box = Application.OpenForms.OfType<XtraMessageBoxForm>().FirstOrDefault();
                // A form can be listed in OpenForms before it is shown, so the handler waits until
                // the box is Visible.
                if (box != null && box.Visible)
                {
                    timer.Stop();
                    caption = box.Text;
                    FindButton(box, DialogResult.No).PerformClick();
                }
            };
            timer.Start();

            // With English chosen, the caption is "Attention". The static language is reset
            // afterwards so later tests start from "".
            DevMessageBox.m_language = "English";
            DevMessageBox.m_skin_name = "Caramel";
            Assert.Equal(DialogResult.No, DevMessageBox.YesNoCancel("Save?"));
            Assert.Equal("Attention", caption);
            DevMessageBox.m_language = "";
        }

        /// <summary>
        /// Searches depth-first through nested containers and gives null when no button has that
        /// DialogResult.
        /// </summary>
        static Button FindButton(Control parent, DialogResult result)
        {
            foreach (Control c in parent.Controls)
            {
                Button b = c as Button;
                if (b != null && b.DialogResult == result)
                {
                    return b;
                }
                b = FindButton(c, result);
                if (b != null)
                {
                    return b;
                }
            }
            return null;
        }
    }
}
