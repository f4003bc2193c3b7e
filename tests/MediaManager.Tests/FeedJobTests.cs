using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MediaManager;
using MediaManager.Dialogs;
using MediaManager.Feeds;
using RSS;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// The feed screen's jobs as the started main form joins them, against feeds and enclosures
    /// served on 127.0.0.1: refresh with its download and keep limits, removing feeds with and
    /// without their files, and the errors the code reports.
    /// </summary>
    [Collection("GUI")]
    public class FeedJobTests : IDisposable
    {
        private readonly HttpListener m_http = new HttpListener();
        private readonly string m_root;
        private readonly string m_feedsRoot = Path.Combine(Path.GetTempPath(), "FeedJobTests-" + Guid.NewGuid().ToString("N"));
        private readonly DateTime m_start = DateTime.UtcNow.AddHours(-12);
        private readonly byte[] m_mp3;
        private readonly List<string> m_ranges = new List<string>();
        private int m_items = 3;
        private ProductMainForm m_form;
        private FeedViewCtrl m_view;

        public FeedJobTests()
        {
            int port = 20000 + new Random().Next(20000);
            m_root = "http://127.0.0.1:" + port + "/" + Guid.NewGuid().ToString("N") + "/";
            m_http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_http.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            m_mp3 = new byte[20000];
            new Random(1).NextBytes(m_mp3);

            MainForm.LoadAppState(null);
            AppState.State.NetworkDetected = true;
            AppState.State.FeedsRoot = m_feedsRoot;
            m_form = new ProductMainForm(string.Empty);
            m_form.Show();
            object tab = typeof(MainForm).GetField("feedsTabButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_form);
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tab, new object[] { EventArgs.Empty });
            m_view = ViewTests.Find<FeedViewCtrl>(m_form);
            ViewTests.Pump(() => m_view.Visible);
        }

        public void Dispose()
        {
            m_form.Close();
            m_form.Dispose();
            m_http.Stop();
            AppState.State.FeedsRoot = null;
            try { Directory.Delete(m_feedsRoot, true); } catch (IOException) { }
        }

        private void Serve()
        {
            while (m_http.IsListening)
            {
                try
                {
                    HttpListenerContext ctx = m_http.GetContext();
                    string name = ctx.Request.Url.AbsolutePath.Substring(ctx.Request.Url.AbsolutePath.LastIndexOf('/') + 1);
                    byte[] body;
                    string range = ctx.Request.Headers["Range"];
                    if (name.EndsWith(".mp3") && range != null)
                    {
                        // bytes=N-: the rest of the file from N.
                        m_ranges.Add(range);
                        int from = int.Parse(range.Substring(6, range.IndexOf('-') - 6));
                        body = new byte[m_mp3.Length - from];
                        Array.Copy(m_mp3, from, body, 0, body.Length);
                        ctx.Response.StatusCode = 206;
                        ctx.Response.AddHeader("Content-Range", "bytes " + from + "-" + (m_mp3.Length - 1) + "/" + m_mp3.Length);
                    }
                    else if (name.EndsWith(".mp3"))
                        body = m_mp3;
                    else if (name.StartsWith("feed") || name.StartsWith("rated"))
                        body = Encoding.UTF8.GetBytes(Feed(name));
                    else
                    {
                        ctx.Response.StatusCode = 404;
                        body = new byte[0];
                    }
                    ctx.Response.ContentLength64 = body.Length;
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
                catch (Exception) { }
            }
        }

        /// <summary>A feed of m_items hourly episodes, the newest first.</summary>
        private string Feed(string name)
        {
            StringBuilder s = new StringBuilder("<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>Cast " + name +
                "</title><link>http://127.0.0.1/</link><description>d</description>" + (name.StartsWith("rated") ? "<rating>TV-MA</rating>" : ""));
            for (int i = m_items; i > 0; i--)
            {
                s.Append("<item><title>Ep " + i + "</title><pubDate>" + m_start.AddHours(i).ToString("r") + "</pubDate><enclosure url=\"" +
                    m_root + name + "-ep" + i + ".mp3\" length=\"" + m_mp3.Length + "\" type=\"audio/mpeg\"/></item>");
            }
            return s.Append("</channel></rss>").ToString();
        }

        private TreeView Tree
        {
            get { return (TreeView)typeof(FeedViewCtrl).GetField("treeView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_view); }
        }

        private TreeNode Subscribe(string url)
        {
            ViewTests.Answer<AddFeedDlg>(dlg => { dlg.TextInput = url; dlg.DialogResult = DialogResult.OK; });
            Invoke("addFeedMenuItem_Click");
            TreeNode node = null;
            ViewTests.Pump(() => (node = FindNode(Tree.Nodes, url)) != null);
            return node;
        }

        private string[] Episodes()
        {
            if (!Directory.Exists(m_feedsRoot))
                return new string[0];
            List<string> names = new List<string>();
            foreach (string f in Directory.GetFiles(m_feedsRoot, "*.mp3", SearchOption.AllDirectories))
                names.Add(Path.GetFileName(f));
            names.Sort();
            return names.ToArray();
        }

        private static bool Same(string[] a, params string[] b)
        {
            return string.Join(",", a) == string.Join(",", b);
        }

        [Fact]
        public void RefreshDownloadsTheNewestFreshEnclosuresUpToTheLimitAndRecyclesBeyondTheKeepLimit()
        {
            TreeNode node = Subscribe(m_root + "feed.xml");
            // Subscribing downloads the newest episode (one by default).
            ViewTests.Pump(() => Same(Episodes(), "feed.xml-ep3.mp3"));
            Assert.Equal(new[] { "feed.xml-ep3.mp3" }, Episodes());
            Assert.Equal(m_mp3, File.ReadAllBytes(Directory.GetFiles(m_feedsRoot, "feed.xml-ep3.mp3", SearchOption.AllDirectories)[0]));

            OpmlOutline outline = (OpmlOutline)node.Tag;
            outline.MaxItemsToDownload = 2;
            m_items = 6;
            Invoke("refreshButton_Click");

            // Three fresh episodes: the two newest come down.
            ViewTests.Pump(() => Same(Episodes(), "feed.xml-ep3.mp3", "feed.xml-ep5.mp3", "feed.xml-ep6.mp3"));
            Assert.Equal(new[] { "feed.xml-ep3.mp3", "feed.xml-ep5.mp3", "feed.xml-ep6.mp3" }, Episodes());

            // With a keep limit of two, the next refresh of the feed recycles ep3, the oldest file.
            outline.MaxItemsToKeep = 2;
            Tree.SelectedNode = FindNode(Tree.Nodes, m_root + "feed.xml");
            Invoke("refreshButton_Click");
            ViewTests.Pump(() => Array.IndexOf(Episodes(), "feed.xml-ep3.mp3") < 0);
            Assert.DoesNotContain("feed.xml-ep3.mp3", Episodes());
            Assert.Contains("feed.xml-ep5.mp3", Episodes());
            Assert.Contains("feed.xml-ep6.mp3", Episodes());
        }

        [Fact]
        public void RemovingFeedsDropsThemAndDeletesTheirFilesOnlyWhenAsked()
        {
            Subscribe(m_root + "feedKeep.xml");
            Subscribe(m_root + "feedDrop.xml");
            ViewTests.Pump(() => Episodes().Length == 2);
            Assert.Equal(new[] { "feedDrop.xml-ep3.mp3", "feedKeep.xml-ep3.mp3" }, Episodes());

            Remove(m_root + "feedKeep.xml", false);
            Remove(m_root + "feedDrop.xml", true);

            Assert.Null(FindNode(Tree.Nodes, m_root + "feedKeep.xml"));
            Assert.Null(FindNode(Tree.Nodes, m_root + "feedDrop.xml"));
            Assert.Equal(new[] { "feedKeep.xml-ep3.mp3" }, Episodes());
        }

        private void Remove(string url, bool deleteFiles)
        {
            Tree.SelectedNode = FindNode(Tree.Nodes, url);
            ViewTests.Pump(() => true);
            ViewTests.Answer<RemoveFeedDlg>(dlg => { dlg.DeleteFiles = deleteFiles; dlg.DialogResult = DialogResult.OK; });
            Invoke("removeButton_Click");
            ViewTests.Pump(() => FindNode(Tree.Nodes, url) == null);
        }

        [Fact]
        public void SubscribingToAMissingOrOverRatedFeedIsRefusedWithTheCodesMessage()
        {
            foreach (string url in new[] { m_root + "gone.xml", m_root + "rated.xml" })
            {
                string shown = null;
                ViewTests.Answer<AddFeedDlg>(dlg => { dlg.TextInput = url; dlg.DialogResult = DialogResult.OK; });
                ViewTests.Answer<SNMessageBoxForm>(box => { shown = box.Message; box.Close(); });
                Invoke("addFeedMenuItem_Click");
                ViewTests.Pump(() => shown != null);

                Assert.Contains(url, shown);
                Assert.Null(FindNode(Tree.Nodes, url));
            }
        }

        [Fact]
        public void UpdateJobOnAFeedThatCannotBeFetchedEndsWithoutAChannel()
        {
            UpdateFeedJob job = new UpdateFeedJob("gone", null, m_root + "gone.xml", "Gone", null);
            job.ForceCacheUse = true;
            job.Start();
            ViewTests.Pump(() => job.Status == EJobStatus.Completed || job.Status == EJobStatus.ErrorAbort);

            Assert.Equal(EJobStatus.Completed, job.Status);
            Assert.Null(job.RssChannel);
        }

        [Fact]
        public void DownloadResumesFromTheBytesAlreadyOnDisk()
        {
            DownloadMgr downloads = m_view.DownloadMgr;
            string target = Path.Combine(m_feedsRoot, "resumed.mp3");
            IDownload download = (IDownload)downloads.Items[downloads.Add("resume", m_root + "cut.mp3", target)];
            // What a cut leaves: the first 5000 bytes in the download's temp file.
            string temp = (string)download.GetType().GetField("m_tempFilePath", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(download);
            byte[] part = new byte[5000];
            Array.Copy(m_mp3, part, part.Length);
            File.WriteAllBytes(temp, part);

            downloads.StartTopJobs();
            ViewTests.Pump(() => download.Status == EJobStatus.Completed || download.Status == EJobStatus.ErrorAbort);

            Assert.Equal(EJobStatus.Completed, download.Status);
            Assert.Equal(new[] { "bytes=4999-" + int.MaxValue }, m_ranges.ToArray());
            Assert.Equal(m_mp3, File.ReadAllBytes(target));
            Assert.False(File.Exists(temp));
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
