/*
 * Checks import, the library database, bookmarks, playback and playlists against files built byte
 * by byte in a per-test temp folder. Each test opens its own library database and installs it as
 * MediaItem.LibraryDB. The MediaItemLibrary collection keeps the classes that share that static
 * apart, and Dispose closes the database and swaps in an unopened one. JpegWithExif, BootPackage
 * and Wave assemble minimal files in memory, so imports have known fields to read back. Searches
 * run a SearchWorker and wait for its completion through an event.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using MediaManager;
using MediaManager.Playback;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// The media library as the views use it: import of files into media items, the library
    /// database with its full-text index, and the playlist files. As in the program, the library
    /// database is open throughout.
    /// </summary>
    [Collection("MediaItemLibrary")]
    public class MediaTests : IDisposable
    {
        private readonly string m_dir;
        private readonly string m_dbPath;
        /// <summary>
        /// Not readonly, because the reopen test replaces it with a second instance.
        /// </summary>
        private MediaItemLibraryDB m_db;

        public MediaTests()
        {
            m_dir = Path.Combine(Path.GetTempPath(), "mm-media-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_dir);
            m_dbPath = Path.Combine(m_dir, "cache", "library.db");
            m_db = new MediaItemLibraryDB();
            m_db.Open(m_dbPath);
            MediaItem.LibraryDB = m_db;
        }

        public void Dispose()
        {
            m_db.Close();
            MediaItem.LibraryDB = new MediaItemLibraryDB();
            try
            {
                Directory.Delete(m_dir, true);
            }
            catch (IOException)
            {
            }
        }

        private string Write(string name, byte[] bytes)
        {
            string path = Path.Combine(m_dir, name);
            // Creates the parent folder first, so names may include subfolders.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            return path;
        }

        private string Write(string name, string text)
        {
            return Write(name, Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// A JPEG with an EXIF block holding DateTimeOriginal 2006:05:04 12:34:56 and FNumber 2.8.
        /// </summary>
        private static byte[] JpegWithExif()
        {
            // The JPEG saved by System.Drawing is the base into which the EXIF block built below
            // is spliced.
            MemoryStream jpeg = new MemoryStream();
            using (Bitmap bmp = new Bitmap(64, 48))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.Clear(Color.SteelBlue);
                bmp.Save(jpeg, ImageFormat.Jpeg);
            }
            byte[] j = jpeg.ToArray();

            MemoryStream tiff = new MemoryStream();
            // A little-endian TIFF header, then IFD0 at offset 8 with one entry: 2 + 12 + 4 = 18
            // bytes, ending at 26, which is the offset that entry holds.
            BinaryWriter w = new BinaryWriter(tiff);
            w.Write(Encoding.ASCII.GetBytes("II")); w.Write((ushort)42); w.Write(8u);
            w.Write((ushort)1); w.Write((ushort)0x8769); w.Write((ushort)4); w.Write(1u); w.Write(26u); w.Write(0u);
            // The second IFD at 26 has two entries, 2 + 2 × 12 + 4 = 30 bytes, so its data starts
            // at 56. The rational 28/10 (2.8) sits at 56 and, 8 bytes later, the 20-byte date
            // string at 64.
            w.Write((ushort)2);
            w.Write((ushort)0x829D); w.Write((ushort)5); w.Write(1u); w.Write(56u);
            w.Write((ushort)0x9003); w.Write((ushort)2); w.Write(20u); w.Write(64u);
            w.Write(0u);
            w.Write(28u); w.Write(10u);
            w.Write(Encoding.ASCII.GetBytes("2006:05:04 12:34:56\0"));
            byte[] t = tiff.ToArray();

            MemoryStream o = new MemoryStream();
            // The segment goes right after the two-byte start-of-image marker, ahead of the rest
            // of the original file.
            o.Write(j, 0, 2);
            // An APP1 segment's length counts its own two length bytes, the six-byte Exif header
            // and the TIFF data.
            int len = 2 + 6 + t.Length;
            o.Write(new byte[] { 0xFF, 0xE1, (byte)(len >> 8), (byte)len }, 0, 4);
            o.Write(Encoding.ASCII.GetBytes("Exif\0\0"), 0, 6);
            o.Write(t, 0, t.Length);
            o.Write(j, 2, j.Length - 2);
            return o.ToArray();
        }

        /// <summary>
        /// A game boot package: the header, then a param.sfo holding TITLE and PARENTAL_LEVEL.
        /// </summary>
        private static byte[] BootPackage(string title)
        {
            byte[] key1 = Encoding.ASCII.GetBytes("PARENTAL_LEVEL\0");
            byte[] key2 = Encoding.ASCII.GetBytes("TITLE\0");
            byte[] titleBytes = Encoding.UTF8.GetBytes(title + "\0");
            // A 20-byte header plus two 16-byte index entries puts the key table at 52. The keys
            // add 15 + 6 = 21 bytes, giving 73, which is rounded up to the next multiple of four,
            // 76, for the data table.
            int keyTable = 20 + 2 * 16;
            int dataTable = keyTable + key1.Length + key2.Length;
            dataTable += (4 - dataTable % 4) % 4;

            MemoryStream sfo = new MemoryStream();
            BinaryWriter w = new BinaryWriter(sfo);
            w.Write(Encoding.ASCII.GetBytes("\0PSF")); w.Write(0x101u);
            w.Write((uint)keyTable); w.Write((uint)dataTable); w.Write(2u);
            // The first index entry points to key offset 0 and a four-byte value at data offset 0.
            // The second points to key offset 15, gives the title's length with 128 bytes
            // reserved, and sets data offset 4.
            w.Write((ushort)0); w.Write((byte)4); w.Write((byte)4); w.Write(4u); w.Write(4u); w.Write(0u);
            w.Write((ushort)key1.Length); w.Write((byte)4); w.Write((byte)2); w.Write((uint)titleBytes.Length); w.Write(128u); w.Write(4u);
            w.Write(key1); w.Write(key2);
            while (sfo.Length < dataTable) w.Write((byte)0);
            // The four-byte value 5 under PARENTAL_LEVEL, which the import test expects to read as
            // PG-13, followed by the title.
            w.Write(5);
            w.Write(titleBytes);
            while (sfo.Length < dataTable + 4 + 128) w.Write((byte)0);
            byte[] s = sfo.ToArray();

            MemoryStream pbp = new MemoryStream();
            BinaryWriter p = new BinaryWriter(pbp);
            p.Write(Encoding.ASCII.GetBytes("\0PBP")); p.Write(0x10000u);
            // The package header is 40 bytes: magic, version and eight offsets. The first offset
            // puts the param.sfo at 40, and the other seven all equal its end, which leaves those
            // sections empty.
            uint end = (uint)(40 + s.Length);
            p.Write(40u);
            for (int i = 0; i < 7; i++) p.Write(end);
            p.Write(s);
            return pbp.ToArray();
        }

        [Fact]
        public void ImportPicksTheItemClassByExtensionAndReadsExifAndGameHeader()
        {
            string photo = Write("photo.jpg", JpegWithExif());
            string game = Write(Path.Combine("GAME", "EBOOT.PBP"), BootPackage("Space Race"));
            string playlist = Write("mix.m3u", "one.mp3\n");

            MediaItemPhoto photoItem = Assert.IsType<MediaItemPhoto>(MediaItem.Import(photo, true));
            // The expected value is formatted with DateTime.ToString in the current culture.
            Assert.Equal(new DateTime(2006, 5, 4, 12, 34, 56).ToString(), photoItem.ExifDateTaken);
            Assert.Equal("f/2.8", photoItem.ExifFNumber);

            MediaItemGame gameItem = Assert.IsType<MediaItemGame>(MediaItem.Import(game, true));
            Assert.Equal("Space Race", gameItem.Title);
            // The parental level 5 that BootPackage writes yields this rating.
            Assert.Equal(ERating.ERating_PG_13, gameItem.Rating);

            // The class follows the extension, and an unknown extension yields null.
            Assert.IsType<MediaItemPlaylist>(MediaItem.ImportNoLibrary(playlist));
            Assert.Null(MediaItem.ImportNoLibrary(Write("notes.xyz", "?")));
        }

        [Fact]
        public void LibraryDBKeepsItemsAcrossAReopen()
        {
            string game = Write(Path.Combine("GAME", "EBOOT.PBP"), BootPackage("Space Race"));
            Assert.NotNull(MediaItem.Import(game, true));
            // a folder item whose DRM state a view has read holds licence rights, stored with it
            string folder = Path.GetDirectoryName(game);
            Assert.False(MediaItem.Import(folder, true).IsDRMProtected);
            // The database is committed before Close, so the reopened one can be checked for what
            // was stored.
            m_db.Commit();
            m_db.Close();

            m_db = new MediaItemLibraryDB();
            m_db.Open(m_dbPath);
            MediaItem found = m_db.Library.FindBySrcFilePath(game);
            Assert.IsType<MediaItemGame>(found);
            Assert.Equal("Space Race", found.Title);
            Assert.IsType<MediaItemFolder>(m_db.Library.FindBySrcFilePath(folder));
            // Exactly the game and its folder were stored.
            Assert.Equal(2, m_db.Library.Cast<MediaItem>().Count());
        }

        [Fact]
        public void FullTextSearchFindsAnItemByAWordOfItsTitle()
        {
            string race = Write(Path.Combine("RACE", "EBOOT.PBP"), BootPackage("Space Race"));
            string chess = Write(Path.Combine("CHESS", "EBOOT.PBP"), BootPackage("Chess Club"));

            MediaItem.Import(race, true);
            MediaItem.Import(chess, true);

            // the search box's job: the matching items of the view's type land in its collection
            MediaItemCollection found = new MediaItemCollection();
            // Finds game items whose indexed words include Race; the match lands in found with its
            // lowercased path as ID.
            SearchWorker worker = new SearchWorker("Race", found, typeof(MediaItemGame));
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                worker.CompleteHandler += job => done.Set();
                worker.Start();
                Assert.True(done.WaitOne(30000));
            }
            Assert.Equal(EJobStatus.Completed, worker.Status);
            Assert.Equal(new[] { race.ToLowerInvariant() }, found.Cast<MediaItem>().Select(m => m.ID).ToArray());

            // No single title holds both words, and the search returns nothing.
            Assert.Empty(m_db.Library.FindByFullTextSearch("Space Chess"));

            // a removed item leaves the index too
            m_db.Library.Remove(m_db.Library.FindBySrcFilePath(race));
            Assert.Empty(m_db.Library.FindByFullTextSearch("race"));
        }

        [Fact]
        public void BookmarksFileReadsBackWhatItWrites()
        {
            // the device's text folder as the product sets it (the test host's product name
            // selects none)
            AppState.State.TextFolder = string.Empty;
            // ADD_DATE and LAST_MODIFIED hold 1146746096, which the assertion below expects to
            // read back as 2006-05-04 12:34:56 UTC.
            string bookmarks = Write("bookmarks.html",
                "<!DOCTYPE Bookmark-file-1>\n<TITLE>Bookmarks</TITLE>\n<DL><p>\n" +
                "    <DT><A HREF=\"http://example.org/news%20page\" ADD_DATE=\"1146746096\" LAST_MODIFIED=\"1146746096\">News &amp; more</A>\n" +
                "</DL><p>\n");
            MediaItemCollection items = new MediaItemCollection();
            MediaItemBookmark.ParseBookmarksHTML(bookmarks, ref items);

            MediaItemBookmark bookmark = Assert.IsType<MediaItemBookmark>(Assert.Single(items.Cast<MediaItem>()));
            // Parsing decodes the &amp; entity in the name and the %20 in the URL.
            Assert.Equal("News & more", bookmark.Name);
            Assert.Equal("http://example.org/news page", bookmark.URL);
            Assert.Equal(new DateTime(2006, 5, 4, 12, 34, 56, DateTimeKind.Utc), bookmark.LastModifyDateUtc);

            string saved = Path.Combine(m_dir, "saved", "bookmarks.html");
            // Saving writes the URL with %20 again, as the content check below shows, and the
            // reread item has the same ID.
            MediaItemBookmark.SaveBookmarksHTML(saved, ref items);
            MediaItemCollection reread = new MediaItemCollection();
            MediaItemBookmark.ParseBookmarksHTML(saved, ref reread);
            MediaItem again = Assert.Single(reread.Cast<MediaItem>());
            Assert.Equal(bookmark.ID, again.ID);
            Assert.Contains("HREF=\"http://example.org/news%20page\" ADD_DATE=\"1146746096\"", File.ReadAllText(saved));

            // A query's '+' and escaped '&', and a title's markup characters, read back unchanged.
            string query = Write("query.html",
                "<!DOCTYPE Bookmark-file-1>\n<TITLE>Bookmarks</TITLE>\n<DL><p>\n" +
                "    <DT><A HREF=\"http://example.org/find?q=a+b&amp;n=%26\" ADD_DATE=\"1146746096\" LAST_MODIFIED=\"1146746096\">Q &lt;1&gt;</A>\n" +
                "</DL><p>\n");
            items = new MediaItemCollection();
            MediaItemBookmark.ParseBookmarksHTML(query, ref items);
            bookmark = Assert.IsType<MediaItemBookmark>(Assert.Single(items.Cast<MediaItem>()));
            // The '+' and %26 stay as written; only &amp; becomes &.
            Assert.Equal("http://example.org/find?q=a+b&n=%26", bookmark.URL);
            MediaItemBookmark.SaveBookmarksHTML(saved, ref items);
            reread = new MediaItemCollection();
            MediaItemBookmark.ParseBookmarksHTML(saved, ref reread);
            again = Assert.Single(reread.Cast<MediaItem>());
            // The name's angle brackets survive the save and the reread.
            Assert.Equal("Q <1>", again.Name);
            Assert.Equal(bookmark.ID, again.ID);
        }

        /// <summary>
        /// A PCM wave file of the given length: 8 kHz, 16 bit, mono, silent.
        /// </summary>
        private static byte[] Wave(int seconds)
        {
            // Sound bytes: 8000 samples a second × 2 bytes each, so two seconds give 32000.
            int data = 8000 * 2 * seconds;
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            // The RIFF size counts everything after its own 8-byte header: "WAVE" (4), the fmt
            // chunk with its header (8 + 16) and the data chunk header (8), 36 in all, plus the
            // data.
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + data); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            // PCM format 1, one channel, 8000 Hz, 16000 bytes a second, 2-byte blocks and 16 bits
            // a sample.
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(data); w.Write(new byte[data]);
            return ms.ToArray();
        }

        [Fact]
        public void PlayerPlaysAWaveFileThroughTheBuiltInPlayer()
        {
            string wav = Write("tone.wav", Wave(2));
            using (PlayerCtrl player = new PlayerCtrl())
            {
                player.PlaylistClear();
                Assert.True(player.PlaylistAdd(wav));
                player.Play();
                IPlayer current = PlaybackMgr.Playback.Player;
                // A wave file plays through the built-in InternalPlayer.
                Assert.IsType<InternalPlayer>(current);
                Assert.Equal(EPlayerState.Playing, current.PlayerState);
                // The duration matches the two seconds written, to three decimal places.
                Assert.Equal(2f, current.Duration, 3);

                player.Pause();
                Assert.Equal(EPlayerState.Paused, current.PlayerState);
                float paused = current.Position;
                Thread.Sleep(200);
                // While paused, the position does not move over 200 ms.
                Assert.Equal(paused, current.Position);

                // Seeking to 1.5 s leaves half a second to play; after 700 ms playback has reached
                // the 2 s end and reports Finished.
                current.Position = 1.5f;
                player.Play();
                Thread.Sleep(700);
                Assert.Equal(2f, current.Position, 3);
                Assert.Equal(EPlayerState.Finished, current.PlayerState);
                player.Stop();
            }
        }

        [Fact]
        public void PlaylistFilesOpenAndExportSimpleM3UWritesOne()
        {
            string one = Path.Combine(m_dir, "songs", "one.mp3");
            string two = Path.Combine(m_dir, "two.mp3");

            // The relative entry resolves against the playlist's folder, the blank line is
            // skipped, and the absolute path is kept; #EXTINF supplies the first item's name.
            Playlist m3u = Playlist.IsFilePathAPlaylist(Write("mix.m3u", "#EXTM3U\n#EXTINF:10,One\nsongs/one.mp3\n\n" + two + "\n"));
            Assert.Equal(new[] { one, two }, m3u.Cast<PlaylistItem>().Select(i => i.FilePath).ToArray());
            Assert.Equal("One", m3u[0].Name);

            Playlist wpl = Playlist.IsFilePathAPlaylist(Write("mix.wpl",
                "<?wpl version=\"1.0\"?><smil><head><title>Road</title></head><body><seq><media src=\"songs/one.mp3\"/></seq></body></smil>"));
            // The WPL title comes from head/title, and its relative src resolves the same way as
            // the M3U entry.
            Assert.Equal("Road", wpl.Title);
            Assert.Equal(one, wpl[0].FilePath);

            string url = "file://localhost" + (one.StartsWith("/") ? "" : "/") + one.Replace('\\', '/').Replace(" ", "%20");
            // A property-list library file in which the Party playlist refers to track ID 42,
            // whose Location URL gives the file path.
            Playlist itunes = Playlist.IsFilePathAPlaylist(Write("party.xml",
                "<?xml version=\"1.0\"?><plist version=\"1.0\"><dict>" +
                "<key>Music Folder</key><string>file://localhost/music/</string>" +
                "<key>Tracks</key><dict><key>42</key><dict><key>Track ID</key><integer>42</integer><key>Name</key><string>One</string>" +
                "<key>Location</key><string>" + url + "</string></dict></dict>" +
                "<key>Playlists</key><array><dict><key>Name</key><string>Party</string><key>Playlist Items</key><array>" +
                "<dict><key>Track ID</key><integer>42</integer></dict></array></dict></array></dict></plist>"));
            Assert.Equal("Party", itunes.Title);
            Assert.Equal(one, itunes[0].FilePath);

            string exported = Path.Combine(m_dir, "out.m3u");
            // The export holds one absolute path per line, with no header or names, and it opens
            // again as a two-item playlist.
            Playlist.ExportSimpleM3U(exported, m3u);
            Assert.Equal(new[] { one, two }, File.ReadAllLines(exported));
            Assert.Equal(2, Playlist.IsFilePathAPlaylist(exported).Count);
        }
    }
}
