/*
 * Tests the custom list view and the string table under xUnit. Window code runs through Ui.Run,
 * which starts a fresh STA thread for each test, waits up to a minute and rethrows anything the
 * action threw. The GUI collection keeps these tests from running side by side. The list view
 * tests host a subclass that feeds synthetic mouse down and up events, then read the sort order,
 * the selection and hit tests back. The string table test scans the source tree for literal keys
 * passed to Localized and fails on any key the resource table lacks.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using MediaManager;
using MediaManager.Dialogs;
using MediaManager.GUI;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>Runs window code on its own STA thread, one test at a time.</summary>
    [CollectionDefinition("GUI", DisableParallelization = true)]
    public class GuiCollection { }

    internal static class Ui
    {
        public static void Run(Action action)
        {
            Exception error = null;
            // Exceptions are caught inside the thread, because one escaping a worker thread would
            // end the process instead of failing the test; the caught exception is kept and
            // rethrown, wrapped, on the calling thread.
            Thread t = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
            // WinForms controls must be created and used on a single-threaded apartment thread.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            // A hung UI thread fails the test after 60 seconds instead of blocking the run.
            Assert.True(t.Join(60000), "UI thread hung");
            if (error != null)
                throw new Exception("UI thread failed", error);
        }

        /// <summary>Calls act with the first open form of type T once it is up, while it is modal.</summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            // A WinForms timer ticks through the message loop of the thread that created it,
            // including the nested loop a modal ShowDialog runs. The callback can therefore reach
            // a dialog that blocks the caller, so WhenShown must be called before the dialog
            // opens.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            int ticks = 0;
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                // Ticks count up to 100 at 50 ms each, so the search gives up after about five
                // seconds; act is then skipped rather than called with null.
                if (form == null && ++ticks < 100)
                    return;
                timer.Stop();
                timer.Dispose();
                if (form != null)
                    act(form);
            };
            timer.Start();
        }

        public static Control Find(Control root, string name)
        {
            // Searches all descendants and returns null when no control has that name.
            return root.Controls.Find(name, true).FirstOrDefault();
        }
    }

    [Collection("GUI")]
    public class SNListViewTests
    {
        /// <summary>
        /// Exposes the protected mouse handlers, so a test can click at a client point without real
        /// input.
        /// </summary>
        private class ClickableListView : SNListView
        {
            public void ClickAt(Point p)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            }
        }

        private static SNItem Item(string name, string size)
        {
            // The Tag is the name string, so a column Comparer, which receives Tags, sorts these
            // rows by name.
            SNItem item = new SNItem { Tag = name };
            item.SubItems.Add(new SNSubItem { Text = name });
            item.SubItems.Add(new SNSubItem { Text = size });
            return item;
        }

        private static string[] Names(SNListView lv)
        {
            return lv.Items.Cast<SNItem>().Select(i => i.SubItems[0].Text).ToArray();
        }

        [Fact]
        public void HeaderClick_SortsByThatColumn_AndReportsIt()
        {
            Ui.Run(() =>
            {
                // The host is shown so the list view gets a handle and a docked size before the
                // clicks are hit-tested.
                using (Form host = new Form { ClientSize = new Size(300, 200) })
                {
                    ClickableListView lv = new ClickableListView { Dock = DockStyle.Fill, SortType = ESortTypes.String, ItemHeight = 18 };
                    lv.Columns.AddRange(new SNColumn[] { new SNColumn { Name = "Name", Width = 150 }, new SNColumn { Name = "Size", Width = 100, NumericSort = true } });
                    lv.Items.AddRange(new SNItem[] { Item("beta", "10"), Item("alpha", "9"), Item("gamma", "100") });
                    host.Controls.Add(lv);
                    host.Show();
                    int clicked = -1;
                    lv.ColumnClickedEvent += (s, e) => clicked = e.ColumnIndex;

                    // y = 5 lies in the header row, and x = 20 falls inside the first column,
                    // which spans 0 to 150.
                    lv.ClickAt(new Point(20, 5));
                    Assert.Equal(0, clicked);
                    Assert.Equal(new[] { "alpha", "beta", "gamma" }, Names(lv));
                    // A second click on the same header reverses the order.
                    lv.ClickAt(new Point(20, 5));
                    Assert.Equal(new[] { "gamma", "beta", "alpha" }, Names(lv));

                    // The size column sorts by number, not by text ("9" before "10").
                    lv.ClickAt(new Point(160, 5));
                    Assert.Equal(1, clicked);
                    // As numbers the sizes 9, 10 and 100 give alpha, beta, gamma; as text the
                    // order "10" < "100" < "9" would have given beta, gamma, alpha.
                    Assert.Equal(new[] { "alpha", "beta", "gamma" }, Names(lv));

                    // A column's Comparer orders the items by their Tags.
                    lv.Columns[0].Comparer = new ByLength();
                    lv.ClickAt(new Point(20, 5));
                    // By length the tags give beta (4) first, then alpha and gamma (5 each), whose
                    // tie is broken by ordinal order.
                    Assert.Equal(new[] { "beta", "alpha", "gamma" }, Names(lv));
                }
            });
        }

        /// <summary>
        /// Orders strings by length, then ordinally, so equal lengths still get a fixed order. It
        /// casts both arguments to string, so it suits only string Tags.
        /// </summary>
        private class ByLength : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                int r = ((string)x).Length.CompareTo(((string)y).Length);
                return r != 0 ? r : string.CompareOrdinal((string)x, (string)y);
            }
        }

        [Fact]
        public void ItemClick_SelectsIt_AndReportsItemAndColumn()
        {
            Ui.Run(() =>
            {
                using (Form host = new Form { ClientSize = new Size(300, 200) })
                {
                    ClickableListView lv = new ClickableListView { Dock = DockStyle.Fill, ItemHeight = 18, AllowMultiselect = true };
                    lv.Columns.AddRange(new SNColumn[] { new SNColumn { Name = "Name", Width = 150 }, new SNColumn { Name = "Size", Width = 100 } });
                    lv.Items.AddRange(new SNItem[] { Item("alpha", "1"), Item("beta", "2"), Item("gamma", "3") });
                    host.Controls.Add(lv);
                    host.Show();
                    ClickEventArgs args = null;
                    lv.SelectedIndexChanged += (s, e) => args = e;

                    // Rows begin below the header at RowsInnerClientRect.Top. With ItemHeight 18,
                    // header + 18 + 5 lies inside the second row, and x = 170 falls past the first
                    // column's 150 pixels into column 1.
                    int header = lv.RowsInnerClientRect.Top;
                    lv.ClickAt(new Point(170, header + 18 + 5));
                    Assert.Equal(1, args.ItemIndex);
                    Assert.Equal(1, args.ColumnIndex);
                    Assert.Same(lv.Items[1], lv.FocusedItem);
                    Assert.Equal(new[] { "beta" }, lv.SelectedItems.Cast<SNItem>().Select(i => i.SubItems[0].Text).ToArray());

                    int item = -1, sub = -1;
                    // ScreenPointToItem takes screen coordinates, so the client point is converted
                    // first. header + 2 × 18 + 5 lands in the third row at x = 20, which is column
                    // 0; both indices come back through the ref arguments.
                    SNItem hit = lv.ScreenPointToItem(lv.PointToScreen(new Point(20, header + 2 * 18 + 5)), ref item, ref sub);
                    Assert.Same(lv.Items[2], hit);
                    Assert.Equal(2, item);
                    Assert.Equal(0, sub);

                    // Clearing the selected items deselects them.
                    lv.SelectedItems.Clear();
                    Assert.Empty(lv.SelectedItems);
                }
            });
        }
    }

    public class StringTableTests
    {
        [Fact]
        public void EveryKeyLookedUpByALiteralIsInTheStringTable()
        {
            // Walks up from the test binaries' folder until it reaches a folder that holds
            // src/MediaManager, the root of the source tree.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "src", "MediaManager")))
                dir = Path.GetDirectoryName(dir);
            // The table is the embedded MediaManager.GUI.Strings resource of the assembly that
            // holds ResourceMgr.
            ResourceManager table = new ResourceManager("MediaManager.GUI.Strings", typeof(ResourceMgr).Assembly);
            // The pattern captures only a string literal passed straight to Localized, allowing
            // whitespace inside the parentheses, so keys built at run time are not checked.
            // GetString returns null for a key absent from the table, and Distinct reports each
            // missing key once.
            string[] missing = Directory.GetFiles(Path.Combine(dir, "src"), "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"Localized\(\s*""([^""]*)""\s*\)").Cast<Match>())
                .Select(m => m.Groups[1].Value).Where(key => table.GetString(key) == null).Distinct().ToArray();
            Assert.Empty(missing);
        }
    }
}
