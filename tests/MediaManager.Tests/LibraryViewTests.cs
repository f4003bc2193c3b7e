/*
 * Tests of the library views and their dialogs, run against files made in a fresh temporary root
 * for each test. The main form is started and shown in the constructor. Each test opens one view
 * tab on the root through ViewTests and pumps messages until the view lists and settles the files.
 * Private handlers are then invoked by reflection, and files, items and dialogs are checked. Modal
 * dialogs are answered through ViewTests.Answer, registered before the handler that opens them.
 * LibrarySearchTests opens its own library database and borrows the internal constructor only for
 * Mp3.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MediaManager;
using MediaManager.Dialogs;
using MediaManager.GUI;
using MediaManager.Interfaces;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// The library views' jobs on real files in the started main form: music import with its tags
    /// through the engine, tags written back, the properties dialog and its album art drop, search,
    /// shuffle, photo rotate through the job, delete to the trash, the new folder's name check.
    /// Media are made by ffmpeg at test time.
    /// </summary>
    [Collection("GUI")]
    public class LibraryViewTests : IDisposable
    {
        /// <summary>
        /// Stays null when the instance comes from the internal constructor.
        /// </summary>
        private readonly ProductMainForm m_form;
        private readonly string m_root;

        /// <summary>
        /// Only sets the root folder. No app state is loaded and no form is made, so only the
        /// file-making helpers apply.
        /// </summary>
        internal LibraryViewTests(string root)
        {
            m_root = root;
        }

        public LibraryViewTests()
        {
            m_root = Path.Combine(Path.GetTempPath(), "LibraryViewTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_root);
            // AppState.State is changed right after, so the load must come first.
            MainForm.LoadAppState(null);
            // not a first run: its QuickTime warning would wait for an answer
            AppState.State.FirstRun = false;
            // and no index rebuild in the background while a test indexes its own files
            AppState.State.LastSearchIndexRun = DateTime.Now;
            // The form is shown, and messages are pumped, before any test opens a view.
            m_form = new ProductMainForm(string.Empty);
            m_form.Show();
            ViewTests.Pump(() => true);
        }

        public void Dispose()
        {
            m_form.Close();
            m_form.Dispose();
            // The trash test points this variable at its own folder. Clearing it lets later tests
            // see the default again. The root is deleted only after the form has closed.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            if (Directory.Exists(m_root))
                Directory.Delete(m_root, true);
        }

        /// <summary>
        /// Makes a 3-second sine-tone MP3 with title, artist, album and track 3 tags. With cover
        /// set, a 64x64 JPEG is added as an attached picture.
        /// </summary>
        internal string Mp3(string name, string title, string artist, bool cover)
        {
            string path = Path.Combine(m_root, name);
            string coverArgs = "";
            if (cover)
            {
                string jpg = Path.Combine(m_root, "cover.jpg.tmp");
                using (Bitmap b = new Bitmap(64, 64))
                {
                    using (Graphics g = Graphics.FromImage(b))
                        g.Clear(Color.OrangeRed);
                    b.Save(jpg, ImageFormat.Jpeg);
                }
                // The two map options keep the audio of the first input and the picture of the
                // second. The picture is copied without re-encoding.
                coverArgs = "-f mjpeg -i \"" + jpg + "\" -map 0 -map 1 -c:v copy -disposition:v attached_pic ";
            }
            // Title and artist are placed inside quoted arguments unchanged, so callers pass text
            // that contains no double quote.
            Run("ffmpeg", "-v error -y -f lavfi -i sine=duration=3 " + coverArgs + "-c:a libmp3lame -metadata title=\"" + title +
                "\" -metadata artist=\"" + artist + "\" -metadata album=\"Night Songs\" -metadata track=3 \"" + path + "\"");
            // File.Delete does not throw on a missing file, so this also runs when no cover was
            // made.
            File.Delete(Path.Combine(m_root, "cover.jpg.tmp"));
            return path;
        }

        /// <summary>
        /// Runs the tool without a shell and waits for it. A nonzero exit code fails the test here,
        /// before any view reads the file.
        /// </summary>
        private static void Run(string exe, string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false }))
            {
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        /// <summary>
        /// A solid-colour JPEG of the given size. Wider-than-tall sizes give the landscape photos
        /// that the rotate test turns.
        /// </summary>
        private string Jpeg(string name, int width, int height)
        {
            string path = Path.Combine(m_root, name);
            using (Bitmap b = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(b))
                    g.Clear(Color.SteelBlue);
                b.Save(path, ImageFormat.Jpeg);
            }
            return path;
        }

        private T ShowView<T>(string tabField) where T : ViewCtrl
        {
            return ViewTests.ShowView<T>(m_form, tabField, m_root);
        }

        /// <summary>
        /// Each row's Tag holds the MediaItem that the row shows.
        /// </summary>
        private static MediaItem[] Listed(ViewCtrl view)
        {
            return view.ListView.Items.Cast<SNItem>().Select(i => (MediaItem)i.Tag).ToArray();
        }

        /// <summary>
        /// Private methods are looked up on the type that declares them, because a derived type's
        /// reflection does not return its base's private members. Handlers with no parameters get
        /// no arguments. All others get the view as sender and EventArgs.Empty.
        /// </summary>
        private static void Invoke(ViewCtrl view, Type declaring, string handler)
        {
            MethodInfo m = declaring.GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic);
            m.Invoke(view, m.GetParameters().Length == 0 ? null : new object[] { view, EventArgs.Empty });
            ViewTests.Pump(() => true);
        }

        [Fact]
        public void SearchHaltedWhileItsEndWaitsForTheWindowStopsWithoutAnError()
        {
            MusicViewCtrl view = ShowView<MusicViewCtrl>("musicTabButton");
            // Starts a search for music items directly, without typing into the search box.
            typeof(ViewCtrl).GetMethod("SearchForMediaItems", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { "moon", typeof(MediaItemMusic) });
            FieldInfo worker = typeof(ViewCtrl).GetField("m_searchWorker", BindingFlags.Instance | BindingFlags.NonPublic);
            // The search is done and its end handler waits for the window's messages.
            ((IJob)worker.GetValue(view)).WaitForCompletion();
            // The test thread owns the form and does not pump messages while it sleeps, so the
            // search's end handler stays queued.
            Thread.Sleep(200);

            // Halting the search at this point must not throw, and it must clear the worker field.
            typeof(ViewCtrl).GetMethod("HaltSearchWorker", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { true });
            Assert.Null(worker.GetValue(view));
        }

        [Fact]
        public void MusicViewListsTheTagsDurationAndCoverTheEngineReads()
        {
            Mp3("moon.mp3", "Blue Moon", "Anna Lark", true);
            MusicViewCtrl view = ShowView<MusicViewCtrl>("musicTabButton");
            MediaItem listed = null;
            // The condition also stores the single listed item for the asserts below. It holds
            // only once the artist column is filled and the large thumbnail is loaded.
            ViewTests.Pump(() => view.ListView.Items.Count == 1 && view.ListView.Items[0].SubItems.Cast<SNSubItem>().Any(s => s.Text == "Anna Lark")
                && (listed = Listed(view).Single()).ThumbImageLarge != null);

            MediaItemMusic item = Assert.IsType<MediaItemMusic>(listed);
            Assert.Equal("Blue Moon", item.Title);
            Assert.Equal("Anna Lark", item.Artist);
            Assert.Equal("Night Songs", item.Album);
            Assert.Equal(3, item.Track);
            // The tone is 3 seconds long. The range leaves room for encoder padding.
            Assert.InRange(item.Duration, 2.5f, 3.5f);
            Assert.NotNull(item.ThumbImageLarge);
        }

        [Fact]
        public void EditedTagsAreWrittenBackAndReadOnReimport()
        {
            string path = Mp3("sun.mp3", "Red Sun", "Bo Crane", false);
            // Imported without the library. GetMetadataAndThumbImages returns true only for a file
            // it could read.
            MediaItemMusic item = Assert.IsType<MediaItemMusic>(MediaItem.ImportNoLibrary(path));
            Assert.True(item.GetMetadataAndThumbImages());
            item.Title = "Red Sky";
            item.Artist = "Bo Crane & Band";
            item.ExportMetadataToFile(null);

            // A fresh reader reopens the file, so the values come from disk rather than from the
            // item. The album was not edited, so it must survive the rewrite.
            MetadataReader reader = new MetadataReader(path);
            Assert.True(reader.OpenForReading(path));
            Assert.Equal("Red Sky", reader.Title);
            Assert.Equal("Bo Crane & Band", reader.Artist);
            Assert.Equal("Night Songs", reader.Album);
            Assert.InRange(reader.Duration, 2.5f, 3.5f);
            reader.CloseForReading();
        }

        [Fact]
        public void UnreadableMusicFileIsRejected()
        {
            string path = Path.Combine(m_root, "broken.mp3");
            // Text saved with an .mp3 extension is refused by both the reader and the item.
            File.WriteAllText(path, "not audio at all");
            Assert.False(new MetadataReader(path).OpenForReading(path));
            MediaItemMusic item = Assert.IsType<MediaItemMusic>(MediaItem.ImportNoLibrary(path));
            Assert.False(item.GetMetadataAndThumbImages());
        }

        [Fact]
        public void PropertiesDialogShowsTheFieldsAndDroppedArtBecomesTheAlbumArt()
        {
            string path = Mp3("moon.mp3", "Blue Moon", "Anna Lark", false);
            // A 40x40 JPEG. Its size is how the test later recognises it as the album art.
            string art = Jpeg("art.png.jpg", 40, 40);
            MediaItemMusic item = Assert.IsType<MediaItemMusic>(MediaItem.ImportNoLibrary(path));
            Assert.True(item.GetMetadataAndThumbImages());

            using (MediaItemPropertiesDlg dlg = new MediaItemPropertiesDlg(item))
            {
                dlg.Show();
                ViewTests.Pump(() => dlg.Visible);
                // Fields are searched over all nested controls, and only visible ones count.
                Assert.Contains(AllControls(dlg), c => c.Visible && c.Text == "Anna Lark");
                Assert.Contains(AllControls(dlg), c => c.Visible && c.Text == "Blue Moon");

                // There is no real drag, so the drop handler is called directly with a file-drop
                // DataObject.
                DataObject drop = new DataObject(DataFormats.FileDrop, new string[] { art });
                typeof(MediaItemPropertiesDlg).GetMethod("thumbnailButton_DragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(dlg, new object[] { dlg, new DragEventArgs(drop, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
                dlg.Close();
            }
            // the folder art is taken into the album's thumbnail file
            Assert.Equal(new Size(40, 40), item.ThumbImageLarge.Size);
        }

        private static Control[] AllControls(Control parent)
        {
            // Depth-first, with each control listed before its children.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c))).ToArray();
        }

        [Fact]
        public void ShuffleFillPicksItemsThatFitTheSpace()
        {
            // Six files of 5000, 10000 and up to 30000 characters.
            for (int i = 1; i <= 6; i++)
                File.WriteAllText(Path.Combine(m_root, "doc" + i + ".txt"), new string('x', i * 5000));
            TextViewCtrl view = ShowView<TextViewCtrl>("textTabButton");
            ViewTests.Pump(() => Listed(view).Length == 6);

            // With 22000 bytes of space, for example 5000 + 15000 = 20000 fits, while the
            // 30000-character file alone never does.
            const long space = 22000;
            SNTreeView tree = (SNTreeView)typeof(ViewCtrl).GetField("treeView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
            MediaItemCollection picked = new MediaItemCollection();
            ShuffleWorker worker = new ShuffleWorker(7, view, ref tree, tree.SelectedNode, picked, typeof(MediaItemText), EShuffleType.Fill, space, 0);
            worker.Start();
            // Pumps until the worker has left NotStarted and Inprogress, whatever its end state.
            ViewTests.Pump(() => worker.Status != EJobStatus.Inprogress && worker.Status != EJobStatus.NotStarted);

            Assert.Equal(EJobStatus.Completed, worker.Status);
            Assert.NotEmpty(picked);
            // The picked items' estimated sizes must add up to at least 1 and no more than the
            // space.
            Assert.InRange(picked.Cast<MediaItem>().Sum(m => m.EstimateEncodedSize(0)), 1, space);
        }

        [Fact]
        public void RotatingSeveralPhotosRunsTheJobAndTurnsEachFile()
        {
            string[] photos = { Jpeg("a.jpg", 60, 40), Jpeg("b.jpg", 90, 30), Jpeg("c.jpg", 50, 20) };
            PhotoViewCtrl view = ShowView<PhotoViewCtrl>("photoTabButton");
            // All three photos must be listed and the view settled before rows are selected.
            ViewTests.Pump(() => Listed(view).Length == 3 && ViewTests.Settled(view));
            foreach (SNItem item in view.ListView.Items)
                item.Selected = true;
            // Rows are selected in code, so the selection status is updated by hand before the
            // rotate handler reads it.
            Invoke(view, typeof(ViewCtrl), "UpdateSelectedStatus");

            Invoke(view, typeof(PhotoViewCtrl), "rotateRightButton_Click");
            // The pump waits until every file reads as taller than wide.
            ViewTests.Pump(() => photos.All(Portrait));

            foreach (string photo in photos)
                Assert.True(Portrait(photo), photo);
        }

        private static bool Portrait(string photo)
        {
            try
            {
                // Disposing the image releases the file so that the rotate job can write it.
                using (Image img = Image.FromFile(photo))
                    return img.Height > img.Width;
            }
            catch (Exception)
            {
                return false; // still being written
            }
        }

        [Fact]
        public void DeletedItemsGoToTheTrashAfterConfirming()
        {
            // With XDG_DATA_HOME set, the freedesktop trash lives under share/Trash, and deleted
            // files land in its files folder.
            string trash = Path.Combine(m_root, "share");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", trash);
            string lib = Path.Combine(m_root, "lib");
            Directory.CreateDirectory(lib);
            File.WriteAllText(Path.Combine(lib, "gone.txt"), "bye");
            File.WriteAllText(Path.Combine(lib, "kept.txt"), "stay");
            TextViewCtrl view = ShowView<TextViewCtrl>("textTabButton");
            // Opens the lib folder in the tree, so the view lists only its two files.
            Assert.True(view.SelectTreeNodeFromPath(lib));
            ViewTests.Pump(() => Listed(view).Length == 2 && ViewTests.Settled(view));
            view.ListView.Items.Cast<SNItem>().Single(i => ((MediaItem)i.Tag).SrcFileName == "gone.txt").Selected = true;
            Invoke(view, typeof(ViewCtrl), "UpdateSelectedStatus");

            // Setting the box's private result and its DialogResult to Yes answers the
            // confirmation and closes the modal box.
            ViewTests.Answer<SNMessageBoxForm>(box =>
            {
                typeof(SNMessageBoxForm).GetField("m_result", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(box, SNMessageBoxResult.Yes);
                box.DialogResult = DialogResult.Yes;
            });
            Invoke(view, typeof(ViewCtrl), "deleteItemButton_Click");

            Assert.False(File.Exists(Path.Combine(lib, "gone.txt")));
            Assert.True(File.Exists(Path.Combine(lib, "kept.txt")));
            // The trashed file keeps its name and its text.
            Assert.Equal("bye", File.ReadAllText(Path.Combine(trash, "Trash", "files", "gone.txt")));
        }

        [Fact]
        public void NewFolderNameIsCheckedBeforeOkIsAllowed()
        {
            ShowView<TextViewCtrl>("textTabButton");
            bool[] valid = null;
            ViewTests.Answer<RequestStringDlg>(dlg =>
            {
                // Each name is entered and its validity read while the dialog is open. Only the
                // last of the four is valid.
                valid = new[] { "", ".hidden", "a/b", "Good Name" }.Select(name => { dlg.TextInput = name; return dlg.TextValid; }).ToArray();
                // Cancelling closes the dialog, so no folder is created.
                dlg.DialogResult = DialogResult.Cancel;
            });
            Invoke(ViewTests.Find<TextViewCtrl>(m_form), typeof(ViewCtrl), "createFolderButton_Click");

            Assert.Equal(new[] { false, false, false, true }, valid);
            Assert.Empty(Directory.GetDirectories(m_root));
        }
    }

    /// <summary>
    /// The search box's job over the library database (its own, as in the program only one is open):
    /// words of the artist or the file name find the music items, other words none.
    /// </summary>
    [Collection("MediaItemLibrary")]
    public class LibrarySearchTests : IDisposable
    {
        /// <summary>
        /// Each test's database and media live in their own temporary folder, removed in Dispose.
        /// </summary>
        private readonly string m_dir;
        private readonly MediaItemLibraryDB m_db;
        private readonly LibraryViewTests m_media;

        public LibrarySearchTests()
        {
            m_dir = Path.Combine(Path.GetTempPath(), "LibrarySearchTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_dir);
            m_db = new MediaItemLibraryDB();
            // The database file is opened in a cache folder under the test folder.
            m_db.Open(Path.Combine(m_dir, "cache", "library.db"));
            // LibraryDB is static. The MediaItemLibrary collection keeps tests that share it from
            // running in parallel.
            MediaItem.LibraryDB = m_db;
            // Used only to make MP3 files in this test's folder.
            m_media = new LibraryViewTests(m_dir);
        }

        public void Dispose()
        {
            m_db.Close();
            // The closed database is replaced by a new, unopened one, so later code does not reach
            // the closed one.
            MediaItem.LibraryDB = new MediaItemLibraryDB();
            Directory.Delete(m_dir, true);
        }

        [Fact]
        public void SearchFindsByArtistAndFileNameAndMissesOtherWords()
        {
            string moon = m_media.Mp3("moon.mp3", "Blue Moon", "Anna Lark", false);
            string sun = m_media.Mp3("sun.mp3", "Red Sun", "Bo Crane", false);
            // Both files are imported into the database that the search reads.
            MediaItem.Import(moon, true);
            MediaItem.Import(sun, true);

            // A found item's ID is its full path in lower case. The artist matches one file and
            // the file name matches the other.
            Assert.Equal(new[] { moon.ToLowerInvariant() }, Search("Lark"));
            Assert.Equal(new[] { sun.ToLowerInvariant() }, Search("sun"));
            Assert.Empty(Search("Zebra"));
        }

        private static string[] Search(string words)
        {
            MediaItemCollection found = new MediaItemCollection();
            // Looks only for music items and fills found.
            SearchWorker worker = new SearchWorker(words, found, typeof(MediaItemMusic));
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                // The handler is attached before Start, so a search that ends quickly is still
                // seen. The wait gives up after 30 seconds and fails the test.
                worker.CompleteHandler += job => done.Set();
                worker.Start();
                Assert.True(done.WaitOne(30000));
            }
            return found.Cast<MediaItem>().Select(m => m.ID).ToArray();
        }

    }
}
