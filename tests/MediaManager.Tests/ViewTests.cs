using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MediaManager;
using MediaManager.Dialogs;
using MediaManager.GUI;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// The library view's jobs, run through the text view of the started main form: a root folder
    /// added and its files listed, sorting, creating and deleting a folder.
    /// </summary>
    [Collection("GUI")]
    public class ViewTests : IDisposable
    {
        private readonly ProductMainForm m_form;
        private readonly TextViewCtrl m_view;
        private readonly string m_root;

        public ViewTests()
        {
            m_root = Path.Combine(Path.GetTempPath(), "ViewTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_root);
            File.WriteAllText(Path.Combine(m_root, "b.txt"), "bb");
            File.WriteAllText(Path.Combine(m_root, "a.txt"), "a");
            File.WriteAllText(Path.Combine(m_root, "c.txt"), "ccc");

            MainForm.LoadAppState(null);
            AppState.State.FirstRun = false;
            m_form = new ProductMainForm(string.Empty);
            m_form.Show();
            Pump(() => true);
            m_view = Find<TextViewCtrl>(m_form);
            ClickTab(m_form, "textTabButton");
            Pump(() => m_view.Visible);
            m_view.RootFolderPaths = new string[] { m_root };
            m_view.UpdateState(true);
        }

        public void Dispose()
        {
            m_form.Close();
            m_form.Dispose();
            if (Directory.Exists(m_root))
                Directory.Delete(m_root, true);
        }

        [Fact]
        public void RootFolderShowsInTreeAndListsItsFiles()
        {
            Assert.Equal(new[] { "a", "b", "c" }, Sorted(ListRoot()));
        }

        [Fact]
        public void ColumnClickSortsAndSecondClickReverses()
        {
            ListRoot();
            string[] first = ClickColumn(0);
            string[] second = ClickColumn(0);

            Assert.True(first.SequenceEqual(Sorted(first)) || first.SequenceEqual(Reversed(Sorted(first))));
            Assert.Equal(Reversed(first), second);
        }

        [Fact]
        public void CreateFolderMakesTheNamedFolder()
        {
            ListRoot();
            Answer<RequestStringDlg>(dlg => { dlg.TextInput = "New Folder"; dlg.DialogResult = DialogResult.OK; });
            Invoke("createFolderButton_Click");

            Assert.True(Directory.Exists(Path.Combine(m_root, "New Folder")));
        }

        [Fact]
        public void DeleteFolderRemovesItAfterConfirming()
        {
            string sub = Path.Combine(m_root, "Old");
            Directory.CreateDirectory(sub);
            File.WriteAllText(Path.Combine(sub, "d.txt"), "d");
            m_view.UpdateState(true);
            Assert.True(m_view.SelectTreeNodeFromPath(sub));

            Answer<SNMessageBoxForm>(box =>
            {
                typeof(SNMessageBoxForm).GetField("m_result", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(box, SNMessageBoxResult.Yes);
                box.DialogResult = DialogResult.Yes;
            });
            Invoke("deleteFolderButton_Click");
            Pump(() => !Directory.Exists(sub));

            Assert.False(Directory.Exists(sub));
        }

        [Fact]
        public void PropertiesDialogShowsTheSelectedItem()
        {
            ListRoot();
            m_view.ListView.Items[0].Selected = true;
            MediaItem item = m_view.FirstFocusedOrSelectedMediaItem();

            string shown = null;
            Answer<MediaItemPropertiesDlg>(dlg => { shown = Texts(dlg); dlg.Close(); });
            Invoke("propertiesDlgMenuItem_Click");

            Assert.NotNull(shown);
            Assert.Contains("|" + Path.GetFileName(item.SrcFilePath) + "|", shown);
        }

        private static string Texts(Control c)
        {
            string s = "|" + c.Text + "|";
            foreach (Control child in c.Controls)
                if (child.Visible)
                    s += Texts(child);
            return s;
        }

        private string[] ListRoot()
        {
            Assert.True(m_view.SelectTreeNodeFromPath(m_root));
            return SettledNames();
        }

        /// <summary>
        /// The names listed once the three files are listed and the view has settled, read while the list
        /// is full: a refresh empties it and fills it again.
        /// </summary>
        private string[] SettledNames()
        {
            string[] names = null;
            Pump(() => m_view.ListView.Items.Count == 3 && Settled(m_view) && (names = ListedNames(m_view)) != null);
            return names;
        }

        /// <summary>
        /// No refresh of the view is pending (its folder watchers start one when files change) and its
        /// workers, which fill the list again when they end, are done.
        /// </summary>
        internal static bool Settled(ViewCtrl view)
        {
            System.Windows.Forms.Timer refresh = (System.Windows.Forms.Timer)typeof(ViewCtrl).GetField("updateTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
            return !refresh.Enabled && !(bool)typeof(ViewCtrl).GetProperty("WorkerRunning", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
        }

        /// <summary>The listed items' file names, without extension, in list order.</summary>
        internal static string[] ListedNames(ViewCtrl view)
        {
            string[] names = new string[view.ListView.Items.Count];
            for (int i = 0; i < names.Length; i++)
                names[i] = Path.GetFileNameWithoutExtension(((MediaItem)view.ListView.Items[i].Tag).SrcFilePath);
            return names;
        }

        private string[] ClickColumn(int column)
        {
            typeof(ViewCtrl).GetMethod("listView_ColumnClickedEvent", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(m_view, new object[] { m_view.ListView, new ClickEventArgs(column, -1) });
            return SettledNames();
        }

        private void Invoke(string handler)
        {
            typeof(ViewCtrl).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(m_view, new object[] { m_view, EventArgs.Empty });
            Pump(() => true);
        }

        /// <summary>Answers the next modal dialog of type T once it shows.</summary>
        internal static void Answer<T>(Action<T> answer) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f is T && f.Visible)
                    {
                        timer.Stop();
                        answer((T)f);
                        return;
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Handles window messages until done holds before and after one more round of them (20 s at
        /// most), and returns right after it is seen to hold, before a queued refresh can change it.
        /// </summary>
        internal static void Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            bool held = false;
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                bool holds = done();
                if (holds && held)
                    return;
                held = holds;
                Thread.Sleep(20);
            }
        }

        internal static T Find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T found = c as T ?? Find<T>(c);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Chooses a tab of the main form, as a click on its button does.</summary>
        internal static void ClickTab(MainForm form, string tabButton)
        {
            object tab = typeof(MainForm).GetField(tabButton, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tab, new object[] { EventArgs.Empty });
        }

        /// <summary>Shows a library view's tab and lists the folder in the view.</summary>
        internal static T ShowView<T>(MainForm form, string tabButton, string folder) where T : ViewCtrl
        {
            T view = Find<T>(form);
            ClickTab(form, tabButton);
            Pump(() => view.Visible);
            typeof(T).GetProperty("RootFolderPaths").SetValue(view, new string[] { folder });
            view.UpdateState(true);
            Assert.True(view.SelectTreeNodeFromPath(folder));
            return view;
        }

        private static string[] Sorted(string[] a)
        {
            string[] s = (string[])a.Clone();
            Array.Sort(s, StringComparer.Ordinal);
            return s;
        }

        private static string[] Reversed(string[] a)
        {
            string[] r = (string[])a.Clone();
            Array.Reverse(r);
            return r;
        }
    }
}
