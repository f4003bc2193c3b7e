/*
 * Drives the SelectedItems picker through its named buttons inside a Shown handler, because
 * ShowDialog blocks until the form closes. Results are captured in locals and asserted after the
 * dialog returns. GetListItemString renders a list as a parenthesised, comma-separated run of
 * single-quoted values with embedded quotes doubled, as "O''Neil" shows.
 */
using System.Data;
using System.Windows.Forms;
using Xunit;

namespace Com.Garravik.MES.App.Tests
{
    public class SelectedItemsTests
    {
        static DataTable Parts(params string[] partNos)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("part_no");
            foreach (string partNo in partNos) dt.Rows.Add(partNo);
            return dt;
        }

        /// <summary>
        /// Finds the button by its Name among the form's top-level controls.
        /// </summary>
        static void Click(Form form, string button)
        {
            ((Button)form.Controls[button]).PerformClick();
        }

        [Fact]
        public void Buttons_MoveItemsBetweenTheLists_AndOkReturnsThem()
        {
            SelectedItems picker = new SelectedItems(Parts("A", "O'Neil", "C", "D"), "part_no");
            ListBox source = (ListBox)picker.Controls["lstSource"];
            ListBox chosen = (ListBox)picker.Controls["lstDesc"];
            string afterOne = null, afterBack = null, beforeOk = null;
            picker.Shown += (s, e) =>
            {
                // Indexes 1 and 2 are "O'Neil" and "C". cmdSelectOne moves only the selected
                // items, so A and D stay in the source.
                source.SetSelected(1, true);
                source.SetSelected(2, true);
                Click(picker, "cmdSelectOne");
                afterOne = SelectedItems.GetListItemString(chosen) + SelectedItems.GetListItemString(source);
                Click(picker, "cmdSelectAll");
                chosen.ClearSelected();
                // After select-all, the chosen list reads O'Neil, C, A, D, so index 2 is A. Moving
                // it back leaves ('A') in the source and O'Neil, C, D chosen.
                chosen.SetSelected(2, true);
                Click(picker, "cmdUnSelectOne");
                afterBack = SelectedItems.GetListItemString(source);
                // ItemsString is still empty here; Items and ItemsString are filled only when OK
                // is clicked.
                beforeOk = picker.ItemsString;
                Click(picker, "cmdOK");
            };

            Assert.Equal(DialogResult.OK, picker.ShowDialog());

            Assert.Equal("('O''Neil','C')('A','D')", afterOne);
            Assert.Equal("('A')", afterBack);
            Assert.Equal("", beforeOk);
            Assert.Equal(new[] { "O'Neil", "C", "D" }, picker.Items);
            Assert.Equal("('O''Neil','C','D')", picker.ItemsString);
        }

        [Fact]
        public void NoRowsOrColumn_OrClosedWithoutOk_GivesNothing()
        {
            // Null rows, or a column name missing from the table, give an empty source list rather
            // than an exception. A null list gives "".
            Assert.Empty(((ListBox)new SelectedItems(null, "part_no").Controls["lstSource"]).Items);
            Assert.Empty(((ListBox)new SelectedItems(Parts("A"), "part_name").Controls["lstSource"]).Items);
            Assert.Equal("", SelectedItems.GetListItemString(null));

            SelectedItems picker = new SelectedItems(Parts("A", "B"), "part_no");
            picker.Shown += (s, e) =>
            {
                Click(picker, "cmdSelectAll");
                Click(picker, "cmdUnSelectAll");
                Click(picker, "cmdSelectAll");
                // Closing without cmdOK returns Cancel and leaves Items and ItemsString empty,
                // even though every item was chosen.
                picker.Close();
            };
            Assert.Equal(DialogResult.Cancel, picker.ShowDialog());
            Assert.Empty(picker.Items);
            Assert.Equal("", picker.ItemsString);
        }
    }
}
