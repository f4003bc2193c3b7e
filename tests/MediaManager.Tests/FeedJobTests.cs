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
using MediaManager.GUI;
using RSS;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// The feed screen's jobs as the started main form joins them, against feeds and enclosures
    /// served on 127.0.0.1: refresh with its download limit, removing feeds with and
    /// without their files, OPML export and drops, a resumed download, and the errors the code
    /// reports.
    /// </summary>
    [Collection("GUI")]
    public class FeedJobTests : IDisposable
    {
        private readonly HttpListener m_http = new HttpListener();
        private readonly string m_root;
        /// <summary>
        /// A fresh folder under the temp path for each instance, so Episodes sees only files
        /// downloaded by the running test.
        /// </summary>
        private readonly string m_feedsRoot = Path.Combine(Path.GetTempPath(), "FeedJobTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Base of the episode dates: Feed dates episode i at m_start plus i hours, so with up to
        /// 11 items every date is still before the test began.
        /// </summary>
        private readonly DateTime m_start = DateTime.UtcNow.AddHours(-12);
        private readonly byte[] m_mp3;
        /// <summary>
        /// Range headers of the .mp3 requests in arrival order, written by the server thread and
        /// checked by the resume test.
        /// </summary>
        private readonly List<string> m_ranges = new List<string>();
        /// <summary>
        /// Number of episodes Feed lists; it is read on each request, so raising it makes the next
        /// fetch of a feed show newer episodes.
        /// </summary>
        private int m_items = 3;
        private ProductMainForm m_form;
        private FeedViewCtrl m_view;

        public FeedJobTests()
        {
            // A port from 20000 to 39999; the root adds a GUID segment, so this instance's feed
            // addresses are unique under the port-wide prefix.
            int port = 20000 + new Random().Next(20000);
            m_root = "http://127.0.0.1:" + port + "/" + Guid.NewGuid().ToString("N") + "/";
            m_http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_http.Start();
            // Background thread, so a loop blocked in GetContext doesn't keep the test process
            // alive.
            new Thread(Serve) { IsBackground = true }.Start();
            m_mp3 = new byte[20000];
            // Seed 1 gives the same 20,000 bytes every run, and downloaded files are compared
            // against them.
            new Random(1).NextBytes(m_mp3);

            // App state is loaded and set before the form is built, with the feeds folder pointed
            // at this instance's temp folder.
            MainForm.LoadAppState(null);
            AppState.State.FirstRun = false;
            AppState.State.NetworkDetected = true;
            AppState.State.FeedsRoot = m_feedsRoot;
            m_form = new ProductMainForm(string.Empty);
            m_form.Show();
            ViewTests.ClickTab(m_form, "feedsTabButton");
            m_view = ViewTests.Find<FeedViewCtrl>(m_form);
            ViewTests.Pump(() => m_view.Visible);
        }

        public void Dispose()
        {
            // The subscriptions made here leave My Feeds before it is saved on close.
            OpmlOutline myFeeds = (OpmlOutline)typeof(FeedViewCtrl).GetField("m_myFeedsOutline", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_view);
            // Walks backward so RemoveAt doesn't shift an entry that is still to be checked.
            for (int i = myFeeds.Items.Count - 1; i >= 0; i--)
                if (myFeeds.Items[i].XmlUrl != null && myFeeds.Items[i].XmlUrl.StartsWith(m_root))
                    myFeeds.Items.RemoveAt(i);
            m_form.Close();
            m_form.Dispose();
            // Stopping the listener makes IsListening false, so Serve leaves its loop after the
            // pending GetContext fails.
            m_http.Stop();
            AppState.State.FeedsRoot = null;
            // Recursive delete; an IOException leaves the folder behind rather than failing the
            // test.
            try { Directory.Delete(m_feedsRoot, true); } catch (IOException) { }
        }

        private void Serve()
        {
            while (m_http.IsListening)
            {
                try
                {
                    HttpListenerContext ctx = m_http.GetContext();
                    // Only the last path segment chooses the answer, so a feed such as feed.xml
                    // and its enclosure feed.xml-ep3.mp3 are told apart by name alone.
                    string name = ctx.Request.Url.AbsolutePath.Substring(ctx.Request.Url.AbsolutePath.LastIndexOf('/') + 1);
                    byte[] body;
                    string range = ctx.Request.Headers["Range"];
                    if (name.EndsWith(".mp3") && range != null)
                    {
                        // bytes=N-: the rest of the file from N.
                        m_ranges.Add(range);
                        // N is the text between the six characters of "bytes=" and the dash. For
                        // "bytes=4999-2147483647", from is 4999, the body is the last 15,001 bytes
                        // and Content-Range reads bytes 4999-19999/20000.
                        int from = int.Parse(range.Substring(6, range.IndexOf('-') - 6));
                        body = new byte[m_mp3.Length - from];
                        Array.Copy(m_mp3, from, body, 0, body.Length);
                        ctx.Response.StatusCode = 206;
                        ctx.Response.AddHeader("Content-Range", "bytes " + from + "-" + (m_mp3.Length - 1) + "/" + m_mp3.Length);
                    }
                    else if (name == "big.mp3")
                    {
                        // A file of 3,000,000,000 bytes whose connection drops after the first ones.
                        ctx.Response.ContentLength64 = 3000000000L;
                        // Announces 3,000,000,000 bytes, more than int.MaxValue, sends only the
                        // 20,000 on hand, then Abort cuts the connection; continue skips the
                        // normal Close below.
                        ctx.Response.OutputStream.Write(m_mp3, 0, m_mp3.Length);
                        ctx.Response.Abort();
                        continue;
                    }
                    else if (name.EndsWith(".mp3"))
                        body = m_mp3;
                    else if (name.StartsWith("feed") || name.StartsWith("rated"))
                        body = Encoding.UTF8.GetBytes(Feed(name));
                    else
                    {
                        // Any other name, such as gone.xml, gets an empty 404.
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
            // The channel title is "Cast " plus the name; names starting with rated also carry a
            // TV-MA rating element, which the refusal test relies on.
            StringBuilder s = new StringBuilder("<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>Cast " + name +
                "</title><link>http://127.0.0.1/</link><description>d</description>" + (name.StartsWith("rated") ? "<rating>TV-MA</rating>" : ""));
            // Counts down, so with m_items at 3 the items are Ep 3, Ep 2, Ep 1, the newest date
            // first.
            for (int i = m_items; i > 0; i--)
            {
                // Enclosure addresses are the feed name plus -ep and the number, e.g.
                // feed.xml-ep3.mp3, the file name the tests expect on disk. The stated length
                // matches the 20,000-byte body.
                s.Append("<item><title>Ep " + i + "</title><pubDate>" + m_start.AddHours(i).ToString("r") + "</pubDate><enclosure url=\"" +
                    m_root + name + "-ep" + i + ".mp3\" length=\"" + m_mp3.Length + "\" type=\"audio/mpeg\"/></item>");
            }
            return s.Append("</channel></rss>").ToString();
        }

        private TreeView Tree
        {
            // Read by reflection from the view's private treeView field on each access.
            get { return (TreeView)typeof(FeedViewCtrl).GetField("treeView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_view); }
        }

        private TreeNode Subscribe(string url)
        {
            // The answer fills in the address and accepts with OK; it is registered before the
            // handler is called.
            ViewTests.Answer<AddFeedDlg>(dlg => { dlg.TextInput = url; dlg.DialogResult = DialogResult.OK; });
            Invoke("addFeedMenuItem_Click");
            TreeNode node = null;
            // Waits until a node for the address turns up and keeps it for the caller.
            ViewTests.Pump(() => (node = FindNode(Tree.Nodes, url)) != null);
            return node;
        }

        private string[] Episodes()
        {
            // Before the first download the feeds folder may not exist, which counts as no files.
            if (!Directory.Exists(m_feedsRoot))
                return new string[0];
            List<string> names = new List<string>();
            foreach (string f in Directory.GetFiles(m_feedsRoot, "*.mp3", SearchOption.AllDirectories))
                names.Add(Path.GetFileName(f));
            // Sorted so tests compare against a fixed order, whatever order the downloads finished
            // in.
            names.Sort();
            return names.ToArray();
        }

        private static bool Same(string[] a, params string[] b)
        {
            // The comma-joined comparison yields a bool that a Pump condition can use, where
            // Assert.Equal would throw.
            return string.Join(",", a) == string.Join(",", b);
        }

        [Fact]
        public void RefreshDownloadsTheNewestFreshEnclosuresUpToTheLimit()
        {
            TreeNode node = Subscribe(m_root + "feed.xml");
            // Subscribing downloads the newest episode (one by default).
            ViewTests.Pump(() => Same(Episodes(), "feed.xml-ep3.mp3"));
            Assert.Equal(new[] { "feed.xml-ep3.mp3" }, Episodes());
            // The file is looked up at any depth below the feeds folder and must equal the served
            // bytes exactly.
            Assert.Equal(m_mp3, File.ReadAllBytes(Directory.GetFiles(m_feedsRoot, "feed.xml-ep3.mp3", SearchOption.AllDirectories)[0]));

            OpmlOutline outline = (OpmlOutline)node.Tag;
            // With a limit of 2 and six items, episodes 4 to 6 are new beside episode 3 on disk.
            // Only 5 and 6, the two newest, are expected, so 4 is never downloaded.
            outline.MaxItemsToDownload = 2;
            m_items = 6;
            Tree.SelectedNode = FindNode(Tree.Nodes, m_root + "feed.xml");
            Invoke("refreshButton_Click");

            // Three fresh episodes: the two newest come down.
            ViewTests.Pump(() => Same(Episodes(), "feed.xml-ep3.mp3", "feed.xml-ep5.mp3", "feed.xml-ep6.mp3"));
            Assert.Equal(new[] { "feed.xml-ep3.mp3", "feed.xml-ep5.mp3", "feed.xml-ep6.mp3" }, Episodes());

        }

        [Fact]
        public void RemovingFeedsDropsThemAndDeletesTheirFilesOnlyWhenAsked()
        {
            Subscribe(m_root + "feedKeep.xml");
            // the new feed is selected, which halts the job of the one before: let each download first
            ViewTests.Pump(() => Episodes().Length == 1);
            Subscribe(m_root + "feedDrop.xml");
            ViewTests.Pump(() => Episodes().Length == 2);
            Assert.Equal(new[] { "feedDrop.xml-ep3.mp3", "feedKeep.xml-ep3.mp3" }, Episodes());

            // feedKeep goes without its files and feedDrop with them, so only feedKeep's episode
            // is left.
            Remove(m_root + "feedKeep.xml", false);
            Remove(m_root + "feedDrop.xml", true);

            Assert.Null(FindNode(Tree.Nodes, m_root + "feedKeep.xml"));
            Assert.Null(FindNode(Tree.Nodes, m_root + "feedDrop.xml"));
            Assert.Equal(new[] { "feedKeep.xml-ep3.mp3" }, Episodes());

            // A title that cleans to no folder name (as an imported title "/" does) deletes no folder.
            TreeNode slash = Subscribe(m_root + "feedSlash.xml");
            ViewTests.Pump(() => Episodes().Length == 2);
            ((OpmlOutline)slash.Tag).Text = "/";
            Remove(m_root + "feedSlash.xml", true);
            Assert.Contains("feedKeep.xml-ep3.mp3", Episodes());
        }

        private void Remove(string url, bool deleteFiles)
        {
            // Selects the node and pumps before the removal dialog is answered and the handler
            // called.
            Tree.SelectedNode = FindNode(Tree.Nodes, url);
            ViewTests.Pump(() => true);
            ViewTests.Answer<RemoveFeedDlg>(dlg => { dlg.DeleteFiles = deleteFiles; dlg.DialogResult = DialogResult.OK; });
            Invoke("removeButton_Click");
            // Returns only once no node for the address remains.
            ViewTests.Pump(() => FindNode(Tree.Nodes, url) == null);
        }

        [Fact]
        public void SubscribingToAMissingOrOverRatedFeedIsRefusedWithTheCodesMessage()
        {
            // gone.xml gets the server's 404 and rated.xml a feed with a TV-MA rating; both must
            // be refused.
            foreach (string url in new[] { m_root + "gone.xml", m_root + "rated.xml" })
            {
                string shown = null;
                ViewTests.Answer<AddFeedDlg>(dlg => { dlg.TextInput = url; dlg.DialogResult = DialogResult.OK; });
                // Captures the message text and closes the box, so the pump below ends once a
                // message has been shown.
                ViewTests.Answer<SNMessageBoxForm>(box => { shown = box.Message; box.Close(); });
                Invoke("addFeedMenuItem_Click");
                ViewTests.Pump(() => shown != null);

                // The message names the address, and no node was added for it.
                Assert.Contains(url, shown);
                Assert.Null(FindNode(Tree.Nodes, url));
            }
        }

        [Fact]
        public void UpdateJobOnAFeedThatCannotBeFetchedEndsWithoutAChannel()
        {
            // Built directly, without the form, for an address the server answers with a 404.
            UpdateFeedJob job = new UpdateFeedJob("gone", null, m_root + "gone.xml", "Gone", null);
            job.ForceCacheUse = true;
            job.Start();
            ViewTests.Pump(() => job.Status == EJobStatus.Completed || job.Status == EJobStatus.ErrorAbort);

            // The failed fetch ends the job as Completed, not ErrorAbort, and leaves RssChannel
            // null.
            Assert.Equal(EJobStatus.Completed, job.Status);
            Assert.Null(job.RssChannel);
        }

        [Fact]
        public void ExportedOpmlDroppedBackAndADroppedUrlSubscribe()
        {
            string url = m_root + "feedOpml.xml";
            OpmlOutline feed = (OpmlOutline)Subscribe(url).Tag;
            // Set only here, so finding 5 after the round trip shows the OPML file carried it.
            feed.MaxItemsToKeep = 5;
            string file = Path.Combine(m_feedsRoot, "Exported.opml");
            // The folder may not exist yet if no episode has been written, and the export file
            // goes inside it.
            Directory.CreateDirectory(m_feedsRoot);
            typeof(FeedViewCtrl).GetMethod("ExportOpml", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_view, new object[] { feed, file });
            // Removed before the drop, so the node found afterwards can only come from the file.
            Remove(url, false);

            Drop(new DataObject(DataFormats.FileDrop, new[] { file }));
            TreeNode back = null;
            ViewTests.Pump(() => (back = FindNode(Tree.Nodes, url)) != null);
            Assert.Equal(5, ((OpmlOutline)back.Tag).MaxItemsToKeep);

            // A URL drop: the UniformResourceLocator format, plus the same address stored by
            // SetData under the string's own format.
            DataObject link = new DataObject("UniformResourceLocator", m_root + "feedLink.xml");
            link.SetData(m_root + "feedLink.xml");
            Drop(link);
            TreeNode dropped = null;
            ViewTests.Pump(() => (dropped = FindNode(Tree.Nodes, m_root + "feedLink.xml")) != null);
            // The node takes the channel title the server sends, "Cast " plus the feed name.
            Assert.Equal("Cast feedLink.xml", dropped.Text);
        }

        private void Drop(DataObject data)
        {
            string shown = null;
            ViewTests.Answer<SNMessageBoxForm>(box => { shown = box.Message; box.Close(); });
            // Calls the tree's drop handler directly, with a Copy drop at 0,0 and no keys held.
            typeof(FeedViewCtrl).GetMethod("treeView_DragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(m_view, new object[] { Tree, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
            ViewTests.Pump(() => true);
            // Any message box during the drop fails the test.
            Assert.Null(shown);
        }

        [Fact]
        public void FlickrGoogleVideoAndImageStationDialogsBuildTheirFeedAndSubscribeThroughTheProxySetting()
        {
            // The dialogs' fixed hosts are reached through the program's proxy setting, pointed here.
            Proxy proxy = new Proxy();
            // The people search page holds the link whose id the expected photo feed address
            // carries.
            proxy.Answers["/search/people/?q=alice"] = "<html><a href=\"/photos/12345678@N01/\">alice</a></html>";
            proxy.Answers["/services/feeds/photos_public.gne?id=12345678@N01"] = Feed("flickr");
            proxy.Answers["/videosearch?q=cats+dogs"] = Feed("google");
            // One album, id 77, which the image dialog's album list picks up and the expected feed
            // address uses.
            proxy.Answers["/getAlbums.xml?username=bob"] = "<response result=\"success\"><album id=\"77\"><name>Holiday</name></album></response>";
            proxy.Answers["/images.xml?album_id=77"] = Feed("imagestation");
            // The default proxy and the video setting are both static, so they are saved here and
            // restored in finally.
            IWebProxy oldProxy = WebRequest.DefaultWebProxy;
            bool oldVideo = AppState.State.VideoFeaturesEnabled;
            WebRequest.DefaultWebProxy = new WebProxy(proxy.Root);
            AppState.State.VideoFeaturesEnabled = true;
            try
            {
                ViewTests.Answer<FlickrRssFeedDlg>(dlg =>
                {
                    // Private controls are filled in by reflection, then the OK handler runs.
                    Field<Control>(dlg, "m_txtFlickrUserName").Text = "alice";
                    SNButtonDropDown type = Field<SNButtonDropDown>(dlg, "m_feedTypeDropDown");
                    // Picks the second feed type in the drop-down menu.
                    type.ItemClicked = type.MenuStrip.Items[1];
                    Click(dlg, "okButton_Click");
                });
                Invoke("addFlickrFeedMenuItem_Click");
                ViewTests.Answer<GoogleVideoRssFeedDlg>(dlg =>
                {
                    Field<Control>(dlg, "m_txtGoogleSearchTerms").Text = "cats dogs";
                    Click(dlg, "okButton_Click");
                });
                Invoke("addGoogleVideoFeedMenuItem_Click");
                ViewTests.Answer<ImageStationRssFeedDlg>(dlg =>
                {
                    Field<Control>(dlg, "m_txtImageStationUserName").Text = "bob";
                    // The album list is loaded first, so its first item is the album from the
                    // getAlbums answer.
                    Click(dlg, "albumDropDown_Clicked");
                    SNButtonDropDown albums = Field<SNButtonDropDown>(dlg, "m_albumDropDown");
                    albums.ItemClicked = albums.MenuStrip.Items[0];
                    Click(dlg, "okButton_Click");
                });
                Invoke("addImageStationFeedMenuItem_Click");

                // The addresses the dialogs should build; the search terms show up with the space
                // turned into '+'.
                string[] feeds =
                {
                    "http://api.flickr.com/services/feeds/photos_public.gne?id=12345678@N01&format=rss_200_enc&lang",
                    "http://video.google.com/videosearch?q=cats+dogs&output=rss",
                    "http://www.imagestation.com/services/rss/images.xml?album_id=77",
                };
                foreach (string feed in feeds)
                {
                    TreeNode node = null;
                    ViewTests.Pump(() => (node = FindNode(Tree.Nodes, feed)) != null);
                    Assert.NotNull(node);
                }
            }
            finally
            {
                WebRequest.DefaultWebProxy = oldProxy;
                AppState.State.VideoFeaturesEnabled = oldVideo;
                proxy.Dispose();
                // These feeds live on the fixed hosts, not under m_root, so Dispose's cleanup
                // would miss them; they are found by the "Cast " title every served feed shares.
                OpmlOutline myFeeds = (OpmlOutline)typeof(FeedViewCtrl).GetField("m_myFeedsOutline", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_view);
                for (int i = myFeeds.Items.Count - 1; i >= 0; i--)
                    if (myFeeds.Items[i].Text.StartsWith("Cast "))
                        myFeeds.Items.RemoveAt(i);
            }
        }

        private static T Field<T>(object owner, string name)
        {
            // Reads a private instance field by name from the object's runtime type.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static void Click(Form dlg, string handler)
        {
            dlg.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dlg, new object[] { dlg, EventArgs.Empty });
            // Sets OK after the handler, whatever the handler did, so a modal dialog closes as
            // accepted.
            dlg.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// A proxy on 127.0.0.1: answers each absolute-form request whose address ends with one
        /// of the keys; anything else gets a 404.
        /// </summary>
        private sealed class Proxy : IDisposable
        {
            public readonly Dictionary<string, string> Answers = new Dictionary<string, string>();
            /// <summary>
            /// Port 0 lets the system choose a free port; Root reads back the one it got.
            /// </summary>
            private readonly System.Net.Sockets.TcpListener m_listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);

            public Proxy()
            {
                m_listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public string Root
            {
                get { return "http://127.0.0.1:" + ((IPEndPoint)m_listener.LocalEndpoint).Port + "/"; }
            }

            private void Serve()
            {
                while (true)
                {
                    try
                    {
                        using (System.Net.Sockets.TcpClient client = m_listener.AcceptTcpClient())
                        {
                            Stream stream = client.GetStream();
                            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                            // The request line's second word is the target, which comes in
                            // absolute form, host and query included, when sent through a proxy.
                            string target = reader.ReadLine().Split(' ')[1];
                            // Skips the headers up to the blank line that ends them; no request
                            // body is read.
                            while (!string.IsNullOrEmpty(reader.ReadLine()))
                            {
                            }
                            string body = null;
                            // Only the text before the first '&' is compared, so a target ending
                            // "?q=cats+dogs&output=rss" matches the key ending "?q=cats+dogs".
                            foreach (KeyValuePair<string, string> answer in Answers)
                                if (target.Split('&')[0].EndsWith(answer.Key))
                                    body = answer.Value;
                            // With no match the reply is an empty 404; Connection: close and the
                            // using block end each exchange after one response.
                            byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + (body == null ? "404 Not Found" : "200 OK") +
                                "\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                            stream.Write(head, 0, head.Length);
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                    catch (IOException)
                    {
                    }
                    catch (Exception)
                    {
                        return; // the listener was stopped
                    }
                }
            }

            public void Dispose()
            {
                m_listener.Stop();
            }
        }

        [Fact]
        public void DownloadResumesFromTheBytesAlreadyOnDisk()
        {
            DownloadMgr downloads = m_view.DownloadMgr;
            string target = Path.Combine(m_feedsRoot, "resumed.mp3");
            // Add returns an index into Items.
            IDownload download = (IDownload)downloads.Items[downloads.Add("resume", m_root + "cut.mp3", target)];
            // What a cut leaves: the first 5000 bytes in the download's temp file.
            string temp = (string)download.GetType().GetField("m_tempFilePath", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(download);
            byte[] part = new byte[5000];
            Array.Copy(m_mp3, part, part.Length);
            File.WriteAllBytes(temp, part);

            downloads.StartTopJobs();
            ViewTests.Pump(() => download.Status == EJobStatus.Completed || download.Status == EJobStatus.ErrorAbort);

            Assert.Equal(EJobStatus.Completed, download.Status);
            // The one recorded Range starts at 4999 with int.MaxValue as its end, and the finished
            // file still equals all 20,000 served bytes.
            Assert.Equal(new[] { "bytes=4999-" + int.MaxValue }, m_ranges.ToArray());
            Assert.Equal(m_mp3, File.ReadAllBytes(target));
            // The temp file is gone once the download has completed.
            Assert.False(File.Exists(temp));
        }

        [Fact]
        public void DownloadOfAFileOverTwoGigabytesKeepsItsSizeAndACutOneIsNotComplete()
        {
            DownloadMgr downloads = m_view.DownloadMgr;
            string target = Path.Combine(m_feedsRoot, "big.mp3");
            IDownload download = (IDownload)downloads.Items[downloads.Add("big", m_root + "big.mp3", target)];

            downloads.StartTopJobs();
            ViewTests.Pump(() => download.Status == EJobStatus.Completed || !File.Exists(target));

            Assert.NotEqual(EJobStatus.Completed, download.Status);
            // 3,000,000,000 exceeds int.MaxValue, so this checks that the announced size survives
            // as a long.
            Assert.Equal(3000000000L, download.TotalSizeInBytes);
            // Only 20,000 of the announced bytes arrive before the cut, so the job must not
            // complete and must leave no target file.
            Assert.False(File.Exists(target));
        }

        private void Invoke(string handler)
        {
            // Handlers get the view as sender and empty event args.
            typeof(FeedViewCtrl).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(m_view, new object[] { m_view, EventArgs.Empty });
            ViewTests.Pump(() => true);
        }

        private static TreeNode FindNode(TreeNodeCollection nodes, string url)
        {
            foreach (TreeNode node in nodes)
            {
                OpmlOutline outline = node.Tag as OpmlOutline;
                // Prefix match: the given address need only start the stored one. Nodes without an
                // outline are skipped, but their children are still searched, depth first.
                if (outline != null && outline.XmlUrl != null && outline.XmlUrl.StartsWith(url))
                    return node;
                TreeNode found = FindNode(node.Nodes, url);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
