/*
 * Tests of the feed library, through RssCacheMgr, RssChannel and OpmlDocument, run against a small
 * HTTP server on the loopback address. The constructor loads the server with a logo, a feed and a
 * page that is not a feed. It then points RssCacheMgr's proxy at the server, so requests for the
 * feed host reach it in absolute form and are answered with the file named by Alias. Each feed
 * address carries a new GUID, so no cached copy can answer for it. OPML tests read and write files
 * in a temporary folder. Dispose clears the proxy before stopping the server.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MediaManager;
using RSS;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// The feed library as the feed screen uses it: feeds through RssCacheMgr and the program's
    /// proxy setting, subscriptions in OPML files. The feed host is a small HTTP server on
    /// 127.0.0.1 that also answers as a proxy. In the GUI collection: the feed view's tests use
    /// the same RssCacheMgr and must not see this proxy.
    /// </summary>
    [Collection("GUI")]
    public class RssTests : IDisposable
    {
        /// <summary>
        /// {LOGO} is replaced by the server's logo address. The feed covers an escaped title, a
        /// CDATA description, a TTL, a channel rating and a +0000 date. The first item has an EDT
        /// date, an enclosure, an h:mm:ss duration, a media thumbnail and a media rating. The
        /// second item has no date, an author, explicit and block flags, and a duration in plain
        /// seconds.
        /// </summary>
        private const string Feed =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<rss version=\"2.0\" xmlns:itunes=\"http://www.itunes.com/dtds/podcast-1.0.dtd\"" +
            " xmlns:media=\"http://search.yahoo.com/mrss/\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">\n" +
            "<channel>\n" +
            " <title>Test &amp; Cast</title><link>http://feeds.test.invalid/</link>\n" +
            " <description><![CDATA[A <b>test</b> feed]]></description>\n" +
            " <managingEditor>editor@feeds.test.invalid</managingEditor><ttl>60</ttl><rating>TV-Y7</rating>\n" +
            " <language>en</language><atom:link xmlns:atom=\"http://www.w3.org/2005/Atom\" href=\"http://elsewhere.invalid/\" rel=\"self\"/>\n" +
            " <pubDate>Wed, 11 Jun 2003 09:30:00 +0000</pubDate>\n" +
            " <image><url>{LOGO}</url><title>Logo</title><link>http://feeds.test.invalid/home</link></image>\n" +
            " <item><title>First</title><dc:creator>Ann</dc:creator>\n" +
            "  <pubDate>Tue, 10 Jun 2003 04:00:00 EDT</pubDate>\n" +
            "  <enclosure url=\"http://feeds.test.invalid/a%20b.mp3\" length=\"12345\" type=\"audio/mpeg\"/>\n" +
            "  <itunes:duration>1:02:03</itunes:duration><media:thumbnail url=\"http://feeds.test.invalid/a.jpg\" width=\"75\"/>\n" +
            "  <media:rating scheme=\"urn:mpaa\">pg-13</media:rating></item>\n" +
            " <item><title>Second</title><author>bob@feeds.test.invalid</author><itunes:explicit>yes</itunes:explicit>\n" +
            "  <itunes:block>yes</itunes:block><itunes:duration>75</itunes:duration><category>x</category></item>\n" +
            "</channel></rss>\n";

        /// <summary>
        /// The field initializer starts listening before the constructor body runs.
        /// </summary>
        private readonly TestServer m_server = new TestServer();
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "RssTests-" + Guid.NewGuid().ToString("N"));

        public RssTests()
        {
            Directory.CreateDirectory(m_dir);
            using (Bitmap logo = new Bitmap(200, 100))
            using (MemoryStream png = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(logo))
                {
                    g.Clear(Color.Red);
                }
                logo.Save(png, ImageFormat.Png);
                // A 200x100 red PNG, used later to check scaling.
                m_server.Files["/logo.png"] = png.ToArray();
            }
            // The logo is fetched directly from 127.0.0.1; the feed through the proxy setting.
            m_server.Files["/feed.xml"] = Encoding.UTF8.GetBytes(Feed.Replace("{LOGO}", m_server.Root + "logo.png"));
            m_server.Files["/page.html"] = Encoding.UTF8.GetBytes("<html><body>no feed</body></html>");
            // Only the proxy setting sends the feed host's requests to the server.
            RssCacheMgr.Instance.WebProxy = new WebProxy(m_server.Root);
        }

        public void Dispose()
        {
            // The proxy is cleared first, so no request through this proxy is made after the
            // server stops.
            RssCacheMgr.Instance.WebProxy = null;
            m_server.Dispose();
            Directory.Delete(m_dir, true);
        }

        /// <summary>A feed address no earlier run has cached, served through the proxy.</summary>
        private static Uri FeedUri(string path)
        {
            // The GUID path segment makes each address new on every run.
            return new Uri("http://feeds.test.invalid/" + Guid.NewGuid().ToString("N") + path);
        }

        [Fact]
        public void GetFeed_DownloadsThroughProxy_ReadsItemsAndLogo_AndServesFromCacheWithinTtl()
        {
            // A proxied request receives this file whatever its target says.
            m_server.Alias = "/feed.xml";
            Uri uri = FeedUri("/feed.xml");

            RssChannel channel = (RssChannel)RssCacheMgr.Instance.GetFeed(uri, false, false);

            // The server recorded the full address, so the feed request came through the proxy in
            // absolute form.
            Assert.Equal(uri.AbsoluteUri, m_server.Requests[0]);
            Assert.Equal("Test & Cast", channel.Title);
            Assert.Equal("A <b>test</b> feed", channel.Description);
            Assert.Equal("http://feeds.test.invalid/", channel.Link);
            Assert.Equal("editor@feeds.test.invalid", channel.ManagingEditor);
            Assert.Equal(60, channel.TTL);
            Assert.Equal(ERating.ERating_TV_Y7, channel.RatingEnum);
            // The +0000 date is read as UTC.
            Assert.Equal(new DateTime(2003, 6, 11, 9, 30, 0, DateTimeKind.Utc), channel.PubDateTime);
            Assert.Equal(2, channel.Items.Count);

            RssItem first = channel.Items[0];
            Assert.Equal("First", first.Title);
            Assert.Equal("Ann", first.Creator);
            // 04:00 EDT is 4 hours behind UTC, so it becomes 08:00 UTC.
            Assert.Equal(new DateTime(2003, 6, 10, 8, 0, 0, DateTimeKind.Utc), first.PubDateTime);
            Assert.True(first.EnclosureSpecified);
            Assert.Equal("http://feeds.test.invalid/a%20b.mp3", first[0].Url);
            Assert.Equal(12345, first[0].Length);
            Assert.Equal("audio/mpeg", first[0].Type);
            // 1:02:03 is read as hours, minutes and seconds. The second item's plain 75 is read as
            // 75 seconds.
            Assert.Equal(new TimeSpan(1, 2, 3), first.Duration);
            Assert.Equal("http://feeds.test.invalid/a.jpg", first.Media_Thumbnail.Url);
            Assert.Equal(ERating.ERating_PG_13, first.RatingEnum);
            Assert.False(first.Blocked);

            RssItem second = channel.Items[1];
            Assert.Equal("bob@feeds.test.invalid", second.Author);
            Assert.False(second.EnclosureSpecified);
            Assert.True(second.Blocked);
            Assert.Equal(ERating.ERating_Explicit, second.RatingEnum);
            Assert.Equal(TimeSpan.FromSeconds(75), second.Duration);
            // An item without a pubDate gets DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, second.PubDateTime);

            // The 200x100 logo is saved in the cache and scaled into the 116x88 box.
            Assert.Equal("http://feeds.test.invalid/home", channel.Image.Link);
            Assert.True(File.Exists(channel.Image.ImageFilePath));
            // 200x100 must fit in 116x88. The width scale is 116/200 = 0.58 and the height scale
            // is 88/100 = 0.88. The smaller scale wins, which gives 116x58.
            Assert.Equal(new Size(116, 58), channel.Image.Image.Size);

            // Within the TTL the feed comes from the cache; forceDownload fetches it again.
            Assert.Same(channel, RssCacheMgr.Instance.GetFeed(uri, false, false));
            Assert.Equal(1, m_server.Requests.FindAll(r => r == uri.AbsoluteUri).Count);
            // forceDownload fetches again even within the TTL.
            RssChannel again = (RssChannel)RssCacheMgr.Instance.GetFeed(uri, true, false);
            Assert.Equal(2, m_server.Requests.FindAll(r => r == uri.AbsoluteUri).Count);
            Assert.Equal(2, again.Items.Count);
        }

        [Fact]
        public void CachedFeedFile_ReadsBackTheSameChannel()
        {
            m_server.Alias = "/feed.xml";
            Uri uri = FeedUri("/feed.xml");
            RssCacheMgr.Instance.GetFeed(uri, false, false);

            // The file a restarted program reads the feed from while its TTL lasts.
            string cacheFile = Path.Combine(RssCacheMgr.RssCachePathRoot, uri.GetHashCode().ToString("X") + ".xml");
            RssChannel cached = new RssChannel(cacheFile);

            Assert.Equal("Test & Cast", cached.Title);
            Assert.Equal("A <b>test</b> feed", cached.Description);
            Assert.Equal(60, cached.TTL);
            Assert.Equal(new DateTime(2003, 6, 11, 9, 30, 0, DateTimeKind.Utc), cached.PubDateTime);
            // The cached image keeps the logo address that was substituted into the feed.
            Assert.Equal(m_server.Root + "logo.png", cached.Image.Url);
            RssItem first = cached.Items[0];
            Assert.Equal("http://feeds.test.invalid/a%20b.mp3", first[0].Url);
            Assert.Equal(12345, first[0].Length);
            Assert.Equal("Ann", first.Creator);
            Assert.Equal(new DateTime(2003, 6, 10, 8, 0, 0, DateTimeKind.Utc), first.PubDateTime);
            Assert.Equal(new TimeSpan(1, 2, 3), first.Duration);
            Assert.Equal("http://feeds.test.invalid/a.jpg", first.Media_Thumbnail.Url);
            Assert.Equal(ERating.ERating_PG_13, first.RatingEnum);
            Assert.True(cached.Items[1].Blocked);
            Assert.Equal(ERating.ERating_Explicit, cached.Items[1].RatingEnum);
            // The channel rating is stored as its enum name.
            Assert.Equal("ERating_TV_Y7", cached.Rating);
        }

        [Fact]
        public void FailedFetch_GivesEmptyChannel_AndGetFeedNothingToCache()
        {
            // The server has no such file, so the proxied request gets a 404.
            m_server.Alias = "/missing.xml";
            Uri missing = FeedUri("/missing.xml");
            // A channel built from a failed fetch is empty rather than throwing.
            RssChannel channel = new RssChannel(missing, RssCacheMgr.Instance.WebProxy);
            Assert.Null(channel.Title);
            Assert.Null(channel.Description);
            Assert.Empty(channel.Items);
            // GetFeed gives null for that address and writes no cache file for it.
            Assert.Null(RssCacheMgr.Instance.GetFeed(missing, false, false));
            Assert.False(File.Exists(Path.Combine(RssCacheMgr.RssCachePathRoot, missing.GetHashCode().ToString("X") + ".xml")));

            // A page that is no feed reads as an empty channel too.
            m_server.Alias = "/page.html";
            // The page is served with 200, but since it is not a feed, GetFeed still gives null.
            Assert.Null(RssCacheMgr.Instance.GetFeed(FeedUri("/page.html"), false, false));
        }

        [Fact]
        public void Opml_NestedOutlinesLoadChangeSaveAndReloadTheSame()
        {
            string file = Path.Combine(m_dir, "MyFeeds.opml");
            // The outer outline and Alpha carry only a text attribute, while the second feed also
            // has a title. Alpha sets no keep, download or sync attributes. The folder holds a
            // link outline two levels down.
            File.WriteAllText(file,
                "<?xml version=\"1.0\"?>\n<opml version=\"1.1\"><head><title>Subscribed</title>" +
                "<dateCreated>Tue, 10 Jun 2003 04:00:00 GMT</dateCreated></head><body>\n" +
                " <outline text=\"My Feeds\" description=\"Mine\">\n" +
                "  <outline title=\"Zeta Cast\" type=\"rss\" xmlUrl=\"http://z.invalid/rss\" maxItemsToKeep=\"5\"/>\n" +
                "  <outline text=\"Alpha\" type=\"rss\" xmlUrl=\"http://a.invalid/rss\"/>\n" +
                "  <outline text=\"Folder\"><outline text=\"Deep\" type=\"link\" url=\"http://d.invalid/x.opml\"/></outline>\n" +
                " </outline></body></opml>");

            // Title falls back to the text attribute when there is no title attribute.
            OpmlDocument doc = new OpmlDocument(file);
            Assert.Equal("Subscribed", doc.Head.Title);
            OpmlOutline myFeeds = doc.Body.Items[0];
            Assert.Equal("My Feeds", myFeeds.Title);
            Assert.Null(myFeeds.Parent);
            Assert.Same(doc, myFeeds.Document);
            OpmlOutline zeta = myFeeds.Items[0];
            Assert.Equal("Zeta Cast", zeta.Title);
            Assert.Same(myFeeds, zeta.Parent);
            Assert.Same(doc, zeta.Document);
            // Keep is read from its attribute. Download and sync, absent from the file, read as 1
            // and true.
            Assert.Equal(5, zeta.MaxItemsToKeep);
            Assert.Equal(1, zeta.MaxItemsToDownload);
            Assert.True(zeta.AutomaticallySyncFreshContent);
            // Document is set on outlines at every depth.
            Assert.Same(doc, myFeeds.Items[2].Items[0].Document);

            // What the feed screen does: change a feed's settings, rename one, add one, sort by title.
            List<string> changed = new List<string>();
            // Changes to nested outlines are raised on the body, so one handler sees them all.
            doc.Body.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            DateTime refreshed = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            OpmlOutline alpha = myFeeds.Items[1];
            alpha.LastTimeRefreshed = refreshed;
            alpha.MaxItemsToDownload = 3;
            alpha.AutomaticallySyncFreshContent = false;
            // Setting Text also changes the title that sorting and reading use, so the outline
            // sorts as Omega.
            zeta.Text = "Omega";
            OpmlOutline added = new OpmlOutline();
            added.Text = "Beta";
            added.Type = "rss";
            added.XmlUrl = "http://b.invalid/rss";
            myFeeds.Items.Add(added);
            // Sorting by title gives Alpha, Beta, Folder, Omega.
            myFeeds.Items.Sort();
            Assert.Contains("LastTimeRefreshed", changed);
            Assert.Contains("Items", changed);
            Assert.Same(doc, added.Document);

            // An exported copy leaves the live outline where it is.
            OpmlOutline copy = (OpmlOutline)myFeeds.Clone();
            OpmlDocument export = new OpmlDocument();
            export.Body.Items.Add(copy);
            Assert.Same(doc, myFeeds.Document);
            Assert.Same(export, copy.Items[0].Document);

            string saved = Path.Combine(m_dir, "saved.opml");
            // Only the live document is saved. The export copy is never written.
            doc.Save(saved);
            OpmlDocument reloaded = new OpmlDocument(saved);

            Assert.Equal("Subscribed", reloaded.Head.Title);
            // The creation date is written back as the same text it was read from.
            Assert.Equal("Tue, 10 Jun 2003 04:00:00 GMT", reloaded.Head.DateCreated);
            OpmlOutline feeds = reloaded.Body.Items[0];
            Assert.Equal("Mine", feeds.Description);
            Assert.Equal(new[] { "Alpha", "Beta", "Folder", "Omega" },
                new[] { feeds.Items[0].Title, feeds.Items[1].Title, feeds.Items[2].Title, feeds.Items[3].Title });
            OpmlOutline alphaBack = feeds.Items[0];
            Assert.Equal("http://a.invalid/rss", alphaBack.XmlUrl);
            Assert.Equal("rss", alphaBack.Type);
            Assert.Equal(refreshed, alphaBack.LastTimeRefreshed);
            Assert.Equal(3, alphaBack.MaxItemsToDownload);
            Assert.False(alphaBack.AutomaticallySyncFreshContent);
            Assert.Equal(5, feeds.Items[3].MaxItemsToKeep);
            // The added outline was never refreshed, so it reads back as DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, feeds.Items[1].LastTimeRefreshed);
            Assert.Equal("http://d.invalid/x.opml", feeds.Items[2].Items[0].Url);
        }

        [Fact]
        public void Opml_UnreadableFileOrAddressThrows()
        {
            // The feed screen creates a fresh document, or reports the failure, when these throw.
            Assert.ThrowsAny<Exception>(() => new OpmlDocument(Path.Combine(m_dir, "none.opml")));
            // A 404 address, like a missing file, makes the constructor throw.
            m_server.Alias = "/missing.opml";
            Assert.ThrowsAny<Exception>(() => new OpmlDocument(FeedUri("/missing.opml"), RssCacheMgr.Instance.WebProxy));
            // An RSS file given as OPML throws too.
            string notOpml = Path.Combine(m_dir, "feed.opml");
            File.WriteAllBytes(notOpml, m_server.Files["/feed.xml"]);
            Assert.ThrowsAny<Exception>(() => new OpmlDocument(notOpml));
        }

        [Fact]
        public void RedirectFilePath_NamesEnclosureFromHeaderOrFinalUrl_NullWhenUnreachable()
        {
            // How UpdateFeedJob names an enclosure's file before downloading it.
            string query = "?" + Guid.NewGuid().ToString("N");
            // A fresh query string is added to each address. The server strips it before looking
            // up the file.
            m_server.Files["/media/final.mp3"] = new byte[] { 1, 2, 3 };
            m_server.Files["/redirect"] = new byte[0];
            // A Location header makes the server answer 302 to this path.
            m_server.Headers["/redirect"] = "Location: " + m_server.Root + "media/final.mp3";
            m_server.Files["/get"] = new byte[] { 1, 2, 3 };
            m_server.Headers["/get"] = "Content-Disposition: attachment; filename=\"episode-1.mp3\"";

            // The file name comes from the Content-Disposition header.
            Assert.Equal("episode-1.mp3", RssCacheMgr.Instance.GetRedirectFilePath(m_server.Root + "get" + query, false));
            string redirect = m_server.Root + "redirect" + query;
            // Without that header, the redirect is followed and the final address's file name is
            // used.
            Assert.Equal("final.mp3", Path.GetFileName(RssCacheMgr.Instance.GetRedirectFilePath(redirect, false)));
            Assert.Equal(m_server.Root + "media/final.mp3", RssCacheMgr.Instance.GetRedirectUrl(redirect, false));
            // A 404 gives null.
            Assert.Null(RssCacheMgr.Instance.GetRedirectFilePath(m_server.Root + "gone.mp3" + query, false));
        }

        /// <summary>
        /// An HTTP/1.0-style server on 127.0.0.1 that answers origin-form requests and, as a proxy,
        /// absolute-form ones. A proxied request is served the file named by Alias. A path's extra
        /// header is sent with it; a Location header makes the answer a redirect.
        /// </summary>
        private sealed class TestServer : IDisposable
        {
            /// <summary>
            /// Keyed by path without its query. A missing key gets a 404.
            /// </summary>
            public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
            /// <summary>
            /// At most one extra header line per path.
            /// </summary>
            public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
            /// <summary>
            /// Raw request targets in arrival order. The server thread adds to it while holding its
            /// lock.
            /// </summary>
            public readonly List<string> Requests = new List<string>();
            public string Alias;
            /// <summary>
            /// Port 0 lets the system choose a free port. Root reads it back.
            /// </summary>
            private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);

            public TestServer()
            {
                m_listener.Start();
                Thread thread = new Thread(Serve);
                // A background thread does not keep the test process alive.
                thread.IsBackground = true;
                thread.Start();
            }

            public string Root
            {
                get { return "http://127.0.0.1:" + ((IPEndPoint)m_listener.LocalEndpoint).Port + "/"; }
            }

            /// <summary>
            /// Handles one request per connection, one connection at a time, and closes each client
            /// afterwards.
            /// </summary>
            private void Serve()
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = m_listener.AcceptTcpClient();
                    }
                    catch (Exception)
                    {
                        // Stop makes the blocked accept throw, which ends this thread.
                        return; // the listener was stopped
                    }
                    try
                    {
                        Answer(client.GetStream());
                    }
                    catch (IOException)
                    {
                        // The client went away early.
                    }
                    finally
                    {
                        client.Close();
                    }
                }
            }

            private void Answer(NetworkStream stream)
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                // The request target is the second word of the request line.
                string target = reader.ReadLine().Split(' ')[1];
                // Header lines are read and discarded up to the blank line. Any request body is
                // never read.
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                lock (Requests)
                {
                    Requests.Add(target);
                }
                // Origin-form targets start with "/" and are looked up with the query removed.
                // Absolute-form targets are proxied and get the Alias file.
                string path = target.StartsWith("/") ? target.Split('?')[0] : Alias;
                byte[] body;
                string status = "200 OK";
                string header;
                if (!Files.TryGetValue(path, out body))
                {
                    status = "404 Not Found";
                    body = Encoding.ASCII.GetBytes("not found");
                }
                // A path's extra header is sent as it is, followed by its line break.
                header = Headers.TryGetValue(path, out header) ? header + "\r\n" : "";
                if (header.StartsWith("Location"))
                {
                    status = "302 Found";
                }
                // Every answer states its length and closes the connection.
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\n" + header +
                    "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }

            public void Dispose()
            {
                // Stopping the listener also ends the serving thread.
                m_listener.Stop();
            }
        }
    }
}
