/*
 * Builds a fresh ProductMainForm on the feeds tab for each test and drives FeedViewCtrl by
 * invoking its private handlers and reading its private fields through reflection. An HttpListener
 * on a random local port answers every request with the same one-episode RSS document, so m_url
 * always yields the feed titled Test Feed. Each dialog's handling is passed to ViewTests.Answer
 * before the handler that opens it is invoked, and the tests then wait on the tree's contents.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MediaManager;
using MediaManager.Dialogs;
using RSS;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// The feed view's jobs through the started main form: subscribing to a feed by its address
    /// (served on 127.0.0.1) or by a feed file a second start hands over, and changing its options.
    /// </summary>
    [Collection("GUI")]
    public class FeedViewTests : IDisposable
    {
        private readonly HttpListener m_http = new HttpListener();
        private readonly string m_url;
        private readonly ProductMainForm m_form;
        private readonly FeedViewCtrl m_view;

        public FeedViewTests()
        {
            // Ports 20000 to 39999. Unlike FeedJobTests there is no random path segment: the feed
            // is feed.xml at the port root.
            int port = 20000 + new Random().Next(20000);
            m_url = "http://127.0.0.1:" + port + "/feed.xml";
            m_http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_http.Start();
            new Thread(Serve) { IsBackground = true }.Start();

            MainForm.LoadAppState(null);
            AppState.State.FirstRun = false;
            AppState.State.NetworkDetected = true;
            m_form = new ProductMainForm(string.Empty);
            m_form.Show();
            ViewTests.ClickTab(m_form, "feedsTabButton");
            m_view = ViewTests.Find<FeedViewCtrl>(m_form);
            ViewTests.Pump(() => m_view.Visible);
        }

        public void Dispose()
        {
            m_form.Close();
            m_form.Dispose();
            m_http.Stop();
        }

        private void Serve()
        {
            // The body is built once and written for every request whatever its path, the ep1.mp3
            // enclosure address included.
            byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>Test Feed</title>" +
                "<link>http://127.0.0.1/</link><description>d</description><managingEditor>ed@example.org</managingEditor>" +
                "<item><title>Ep 1</title><enclosure url=\"" + m_url.Replace("feed.xml", "ep1.mp3") + "\" length=\"3\" type=\"audio/mpeg\"/>" +
                "</item></channel></rss>");
            while (m_http.IsListening)
            {
                try
                {
                    HttpListenerContext ctx = m_http.GetContext();
                    ctx.Response.ContentType = "application/rss+xml";
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
                catch (Exception) { }
            }
        }

        private TreeView Tree
        {
            get { return (TreeView)typeof(FeedViewCtrl).GetField("treeView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_view); }
        }

        private TreeNode Subscribe()
        {
            ViewTests.Answer<AddFeedDlg>(dlg => { dlg.TextInput = m_url; dlg.DialogResult = DialogResult.OK; });
            Invoke("addFeedMenuItem_Click");
            TreeView tree = Tree;
            TreeNode node = null;
            // The node is looked up by exact address, so the wait ends only when an outline with
            // XmlUrl equal to m_url is in the tree.
            ViewTests.Pump(() => (node = FindNode(tree.Nodes, m_url)) != null);
            return node;
        }

        [Fact]
        public void SubscribingByAddressAddsTheFeedToMyFeeds()
        {
            TreeNode node = Subscribe();

            Assert.NotNull(node);
            Assert.Equal("Test Feed", node.Text);
        }

        [Fact]
        public void FeedOptionsShowTheFeedAndKeepTheChanges()
        {
            TreeNode node = Subscribe();
            // the view's tree workers (started by the subscription and the tab) reselect a node when
            // they end: select the feed once they are done and the view follows it
            FieldInfo worker = typeof(FeedViewCtrl).GetField("m_updateOpmlTreeViewWorker", BindingFlags.Instance | BindingFlags.NonPublic);
            FieldInfo current = typeof(FeedViewCtrl).GetField("m_currentOutline", BindingFlags.Instance | BindingFlags.NonPublic);
            // the workers may have rebuilt the tree already, leaving node outside it
            TreeView tree = Tree;
            ViewTests.Pump(() =>
            {
                JobBase job = (JobBase)worker.GetValue(m_view);
                // While a worker is still in progress the wait goes on. After that, the feed node
                // is looked up afresh and selected if it isn't already, and the wait ends only
                // once m_currentOutline is that node's outline, so the options handler acts on
                // this feed.
                if (job != null && job.Status == EJobStatus.Inprogress)
                    return false;
                node = FindNode(tree.Nodes, m_url);
                if (node != null && tree.SelectedNode != node)
                    tree.SelectedNode = node;
                return node != null && current.GetValue(m_view) == node.Tag;
            });

            string shown = null;
            ViewTests.Answer<FeedOptionsDlg>(dlg =>
            {
                // The three values joined with spaces must be the channel title, m_url and the
                // channel's managingEditor value.
                shown = dlg.FeedTitle + " " + dlg.FeedUrl + " " + dlg.MailToUrl;
                dlg.MaxItemsToKeep = 5;
                dlg.FeedTitle = "Renamed";
                dlg.DialogResult = DialogResult.OK;
            });
            Invoke("optionsButton_Click");

            // node is the one found in the wait above, so its Tag is the outline the options
            // dialog changed.
            OpmlOutline outline = (OpmlOutline)node.Tag;
            Assert.Equal("Test Feed " + m_url + " ed@example.org", shown);
            Assert.Equal(5, outline.MaxItemsToKeep);
            Assert.Equal("Renamed", outline.Text);
        }

        [Fact]
        public void AddMenuOpensTheGoogleVideoAndImageStationDialogs()
        {
            ContextMenuStrip menu = (ContextMenuStrip)typeof(FeedViewCtrl).GetField("addFeedMenuStrip", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_view);
            bool google = false, imageStation = false;
            ViewTests.Answer<GoogleVideoRssFeedDlg>(dlg => { google = true; dlg.DialogResult = DialogResult.Cancel; });
            // PerformClick goes through the menu items' Click handlers. Each dialog is cancelled,
            // so nothing is subscribed.
            menu.Items["addGoogleVideoFeedMenuItem"].PerformClick();
            ViewTests.Answer<ImageStationRssFeedDlg>(dlg => { imageStation = true; dlg.DialogResult = DialogResult.Cancel; });
            menu.Items["addImageStationFeedMenuItem"].PerformClick();

            Assert.True(google);
            Assert.True(imageStation);
        }

        [Fact]
        public void ASecondStartHandsItsFeedFileToTheRunningWindow()
        {
            string file = Path.Combine(Path.GetTempPath(), "FeedViewTests-" + Guid.NewGuid().ToString("N") + ".xml");
            // A local RSS file whose atom self link points at m_url, so subscribing from this file
            // reaches the served feed.
            File.WriteAllText(file, "<?xml version=\"1.0\"?><rss version=\"2.0\" xmlns:atom=\"http://www.w3.org/2005/Atom\"><channel>" +
                "<title>Test Feed</title><atom:link rel=\"self\" href=\"" + m_url + "\"/></channel></rss>");
            // Switching to the music tab hides the feed view, so the later assert on Visible shows
            // that the hand-over brought it back.
            ViewTests.ClickTab(m_form, "musicTabButton");
            ViewTests.Pump(() => !m_view.Visible);
            ViewTests.Answer<SNMessageBoxForm>(box => box.AcceptButton.PerformClick()); // subscribe? yes

            // the second start, as another process would make it: it hands over and ends
            int code = -1;
            // Run is called on a background thread as the second start. The wait ends only when
            // that thread has finished and the feed appears in the running window's tree, and the
            // code must then be 0.
            Thread start = new Thread(() => code = ProductMainForm.Run(new[] { file })) { IsBackground = true };
            start.Start();
            TreeView tree = Tree;
            TreeNode node = null;
            ViewTests.Pump(() => !start.IsAlive && (node = FindNode(tree.Nodes, m_url)) != null);
            File.Delete(file);

            Assert.Equal(0, code);
            Assert.True(m_view.Visible);
            Assert.NotNull(node);
        }

        private void Invoke(string handler)
        {
            typeof(FeedViewCtrl).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(m_view, new object[] { m_view, EventArgs.Empty });
            ViewTests.Pump(() => true);
        }

        private static TreeNode FindNode(TreeNodeCollection nodes, string url)
        {
            foreach (TreeNode node in nodes)
            {
                OpmlOutline outline = node.Tag as OpmlOutline;
                // An exact match on XmlUrl, unlike the prefix match in FeedJobTests. Calling
                // Equals on url leaves a null XmlUrl unmatched without throwing.
                if (outline != null && url.Equals(outline.XmlUrl))
                    return node;
                TreeNode found = FindNode(node.Nodes, url);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
