/*
 * Drives the rip view of a freshly shown main form against a disc made of files. The constructor
 * points MM_CD_DRIVES at a temporary folder and the rip music root at a Music folder beside it,
 * keeping both old values for Dispose. Each test writes the disc with MakeDisc, may arm
 * AnswerDiscInfo so a timer answers the disc info dialog, and then calls Open, which builds the
 * form, selects the rip tab and pumps messages until the test's condition holds. Rips are queued
 * in the form's TranscodeMgr and their output is checked with ffprobe. Dispose aborts and clears
 * those jobs before it restores the settings and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using MediaManager;
using MediaManager.Dialogs;
using MediaManager.GUI;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// CD ripping through the rip view of the started main form: the disc is a CD drive folder
    /// (MM_CD_DRIVES) of TrackNN.cda records with a short TrackNN.wav beside each; the CD database
    /// stand-in knows the 5 s + 6 s disc of its list and no other.
    /// </summary>
    [Collection("GUI")]
    public class RipTests : IDisposable
    {
        private readonly string m_dir;
        private readonly string m_disc;
        private readonly string m_music;
        private readonly string m_drives;
        private readonly string m_ripRoot;
        /// <summary>
        /// Open creates the form, not the constructor, so the disc files and the dialog answerer
        /// are in place before the view first reads the drive.
        /// </summary>
        private ProductMainForm m_form;
        private RipViewCtrl m_view;
        /// <summary>
        /// Set by AnswerDiscInfo and disposed in Dispose.
        /// </summary>
        private Timer m_answer;

        public RipTests()
        {
            m_dir = Path.Combine(Path.GetTempPath(), "RipTests" + Guid.NewGuid().ToString("N"));
            m_disc = Path.Combine(m_dir, "cd");
            m_music = Path.Combine(m_dir, "Music");
            Directory.CreateDirectory(m_disc);
            // The old value may be null. Setting null back in Dispose removes the variable again.
            m_drives = Environment.GetEnvironmentVariable("MM_CD_DRIVES");
            Environment.SetEnvironmentVariable("MM_CD_DRIVES", m_disc);
            MainForm.LoadAppState(null);
            AppState.State.FirstRun = false;
            // RipMusicRoot is app-wide state, so the old root is kept for Dispose to restore.
            m_ripRoot = AppState.State.RipMusicRoot;
            AppState.State.RipMusicRoot = m_music;
        }

        public void Dispose()
        {
            if (m_answer != null)
                m_answer.Dispose();
            if (m_form != null)
            {
                // Jobs are aborted and cleared before the form closes, so no encoder is still
                // writing into the folder that is deleted below.
                m_form.TranscodeMgr.AbortAll();
                m_form.TranscodeMgr.Clear();
                AppState.State.RipMusicRoot = m_ripRoot;
                m_form.Close();
                m_form.Dispose();
            }
            Environment.SetEnvironmentVariable("MM_CD_DRIVES", m_drives);
            try { Directory.Delete(m_dir, true); } catch { }
        }

        [Fact]
        public void UnknownDiscListsItsTracksUnderTheDefaultNames()
        {
            // One-second wavs under a 3 s + 4 s table of contents make a disc the CD database does
            // not know. Its dialog is offered and cancelled.
            MakeDisc(1, 3, 4);
            bool offered = false;
            AnswerDiscInfo(dlg => { offered = true; dlg.DialogResult = DialogResult.Cancel; });
            // The wait covers both the dialog being answered and both tracks being listed.
            Open(() => offered && Items().Length == 2);

            MediaItemMusic[] items = Items();
            Assert.True(offered);
            Assert.Equal(new short[] { 1, 2 }, new[] { items[0].Track, items[1].Track });
            // Runtime comes from the table of contents (3 and 4), not from the one-second wav
            // files.
            Assert.Equal(new[] { 3, 4 }, new[] { items[0].Runtime, items[1].Runtime });
            Assert.All(items, mi => Assert.Equal(ResourceMgr.Main.Localized("UnknownArtist"), mi.Artist));
        }

        [Fact]
        public void KnownDiscFillsArtistAlbumTitlesAndGenre()
        {
            // The 5 s + 6 s layout is the disc the CD database knows, so no dialog answer is
            // armed.
            MakeDisc(1, 5, 6);
            // Waiting on the album name, not only on the item count, makes sure the lookup has
            // filled in the tags.
            Open(() => Items().Length == 2 && Items()[0].Album == "Sine Waves");

            MediaItemMusic[] items = Items();
            Assert.Equal(new[] { "Four Forty", "Eight Eighty" }, new[] { items[0].Title, items[1].Title });
            Assert.All(items, mi => Assert.Equal("The Test Tones", mi.Artist));
            Assert.All(items, mi => Assert.Equal("Electronic", mi.Genre));
            Assert.All(items, mi => Assert.Equal(2006, mi.Year));
            // The target path is root, then artist, then album, then the two-digit track number
            // and title with the configured encoding extension.
            Assert.Equal(Path.Combine(m_music, "The Test Tones", "Sine Waves", "01 Four Forty" + AppState.State.CDRipEncodingFileExt), items[0].SrcFilePath);
        }

        [Fact]
        public void CdInfoButtonEditsTheDiscInfo()
        {
            MakeDisc(1, 5, 6);
            Open(() => Items().Length == 2 && Items()[0].Album == "Sine Waves");

            // Replaces the album name and gives one title per line in track order, then presses
            // OK.
            AnswerDiscInfo(dlg =>
            {
                dlg.Controls["Album"].Text = "Sine Waves Live";
                ((TextBox)dlg.Controls["Tracks"]).Lines = new[] { "A", "B" };
                dlg.DialogResult = DialogResult.OK;
            });
            // Calls the private click handler by reflection, as a click on the CD info button
            // would.
            Handler("cdInfoButton_Click");
            ViewTests.Pump(() => Items()[0].Album == "Sine Waves Live");

            MediaItemMusic[] items = Items();
            Assert.All(items, mi => Assert.Equal("Sine Waves Live", mi.Album));
            Assert.Equal(new[] { "A", "B" }, new[] { items[0].Title, items[1].Title });
        }

        [Fact]
        public void RipOfTwoTracksGivesTaggedFilesWithDroppedArtInArtistAlbumFolder()
        {
            MakeDisc(1, 5, 6);
            Open(() => Items().Length == 2 && Items()[0].Album == "Sine Waves");
            string art = Path.Combine(m_dir, "cover.jpg");
            using (Bitmap bmp = new Bitmap(64, 64)) bmp.Save(art, ImageFormat.Jpeg);
            DataObject data = new DataObject(DataFormats.FileDrop, new[] { art });
            // Drops the cover file on the thumbnail through the private drag-drop handler, as a
            // file drag would.
            typeof(RipViewCtrl).GetMethod("thumbImage_DragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(m_view, new object[] { m_view, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });

            // Queues the selected tracks in TranscodeMgr.
            m_view.TransferSelectedItems();
            string album = Path.Combine(m_music, "The Test Tones", "Sine Waves");
            string[] files = { Path.Combine(album, "01 Four Forty" + AppState.State.CDRipEncodingFileExt), Path.Combine(album, "02 Eight Eighty" + AppState.State.CDRipEncodingFileExt) };
            // Finished means the queue is empty and the last file already carries its title tag.
            // Probe returns an empty string while the file does not exist yet.
            ViewTests.Pump(() => m_form.TranscodeMgr.Items.Count == 0 && Probe(files[1]).Contains("TAG:title=Eight Eighty"));

            // The dropped cover is written into the album folder as AlbumArtSmall.jpg.
            Assert.True(File.Exists(Path.Combine(album, "AlbumArtSmall.jpg")));
            string[] titles = { "Four Forty", "Eight Eighty" };
            for (int i = 0; i < 2; i++)
            {
                string probe = Probe(files[i]);
                // mp3 is the audio stream. The mjpeg stream checked below is the embedded cover
                // picture.
                Assert.Contains("codec_name=mp3", probe);
                Assert.Contains("TAG:title=" + titles[i], probe);
                Assert.Contains("TAG:artist=The Test Tones", probe);
                Assert.Contains("TAG:album=Sine Waves", probe);
                Assert.Contains("TAG:genre=Electronic", probe);
                Assert.Contains("codec_name=mjpeg", probe);
            }
        }

        [Fact]
        public void DriveWithoutAudioTracksListsNothingAndRipsNothing()
        {
            // No MakeDisc here, so the drive folder is empty and the wait is only for the view to
            // show that folder.
            Open(() => m_view.Visible && m_view.CurrentFolderPath.Length > 0);

            Assert.Equal(m_disc, m_view.CurrentFolderPath);
            Assert.Empty(Items());
            // With no tracks listed there is nothing to queue.
            m_view.TransferSelectedItems();
            Assert.Empty(m_form.TranscodeMgr.Items);
        }

        [Fact]
        public void CancelledRipLeavesNoFiles()
        {
            // Two-minute wavs make the rips take long enough that they are still queued when they
            // are removed.
            MakeDisc(120, 3, 4);
            bool answered = false;
            AnswerDiscInfo(dlg => { answered = true; dlg.DialogResult = DialogResult.Cancel; });
            // Both rows must be selected, because TransferSelectedItems works only on the
            // selection.
            Open(() => answered && Items().Length == 2 && m_view.ListView.Items[0].Selected && m_view.ListView.Items[1].Selected);
            // The target paths are read before the rip so that their absence can be checked
            // afterwards.
            string[] files = { Items()[0].SrcFilePath, Items()[1].SrcFilePath };

            m_view.TransferSelectedItems();
            Assert.Equal(2, m_form.TranscodeMgr.Items.Count);
            // The job queue's cancel button.
            while (m_form.TranscodeMgr.Items.Count > 0) m_form.TranscodeMgr.Remove(m_form.TranscodeMgr.Items[0]);
            // Pumps for five seconds so the removed jobs have time to wind down before the files
            // are checked.
            DateTime ended = DateTime.Now.AddSeconds(5);
            ViewTests.Pump(() => DateTime.Now > ended);

            Assert.Empty(m_form.TranscodeMgr.Items);
            Assert.False(File.Exists(files[0]));
            Assert.False(File.Exists(files[1]));
        }

        [Fact]
        public void EjectedDiscStopsItsRipsAndSaysSo()
        {
            MakeDisc(120, 3, 4);
            bool answered = false;
            AnswerDiscInfo(dlg => { answered = true; dlg.DialogResult = DialogResult.Cancel; });
            Open(() => answered && Items().Length == 2 && m_view.ListView.Items[0].Selected && m_view.ListView.Items[1].Selected);
            m_view.TransferSelectedItems();
            Assert.Equal(2, m_form.TranscodeMgr.Items.Count);
            bool told = false;
            // The handler records that the message box appeared and closes it.
            ViewTests.Answer<SNMessageBoxForm>(box => { told = true; box.Close(); });
            // Deleting the drive folder acts as the eject. UpdateState(false) makes the view check
            // the drive right away.
            Directory.Delete(m_disc, true);
            m_view.UpdateState(false);
            Assert.True(told);
            Assert.Empty(m_form.TranscodeMgr.Items);
        }

        /// <summary>
        /// Writes the disc's TOC records (track lengths in seconds) and a wav of the given length beside each.
        /// </summary>
        private void MakeDisc(int wavSeconds, params int[] seconds)
        {
            int start = 0;
            for (int n = 1; n <= seconds.Length; n++)
            {
                // Lengths are written as seconds times 75. For 3 and 4 the counts are 225 and 300,
                // and the second track starts at 225.
                int count = seconds[n - 1] * 75;
                using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(m_disc, string.Format("Track{0:00}.cda", n)))))
                {
                    // The fixed header: size 36, the CDDAfmt tag, then a chunk size of 24.
                    w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36); w.Write(Encoding.ASCII.GetBytes("CDDAfmt ")); w.Write(24);
                    // Writes a short 1, the track number as a short, a fixed int, the start and
                    // the length counts, then two zero ints.
                    w.Write((short)1); w.Write((short)n); w.Write(0x1234); w.Write(start); w.Write(count); w.Write(0); w.Write(0);
                }
                // Each track is a sine at 440 Hz times the track number, 44.1 kHz stereo. Its
                // length is wavSeconds whatever the table of contents says.
                Run("ffmpeg", string.Format("-loglevel error -y -f lavfi -i sine=frequency={0}:duration={1} -ar 44100 -ac 2 \"{2}\"", 440 * n, wavSeconds, Path.Combine(m_disc, string.Format("Track{0:00}.wav", n))));
                start += count;
            }
        }

        private void Open(Func<bool> done)
        {
            m_form = new ProductMainForm(string.Empty);
            m_form.Show();
            // Pumps once after Show, before the view is looked up and its tab is clicked.
            ViewTests.Pump(() => true);
            m_view = ViewTests.Find<RipViewCtrl>(m_form);
            ViewTests.ClickTab(m_form, "cdripTabButton");
            ViewTests.Pump(done);
        }

        /// <summary>
        /// Reads the items from the rows' Tag and sorts them by track number, so the list's display
        /// order does not matter.
        /// </summary>
        private MediaItemMusic[] Items()
        {
            MediaItemMusic[] items = new MediaItemMusic[m_view.ListView.Items.Count];
            for (int i = 0; i < items.Length; i++) items[i] = (MediaItemMusic)m_view.ListView.Items[i].Tag;
            Array.Sort(items, (a, b) => a.Track.CompareTo(b.Track));
            return items;
        }

        private void Handler(string name)
        {
            // Private handlers are called with the view as sender and empty event args.
            typeof(RipViewCtrl).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_view, new object[] { m_view, EventArgs.Empty });
        }

        /// <summary>
        /// Answers the CD database's disc info dialog each time it shows until the test ends (the view
        /// may look the disc up again while the test runs).
        /// </summary>
        private void AnswerDiscInfo(Action<Form> answer)
        {
            // A WinForms timer ticks on the UI thread while the test pumps messages, so it can
            // reach a modal dialog that is blocking the view.
            m_answer = new Timer { Interval = 100 };
            m_answer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    // Only a visible dialog that has no result yet is answered, so a dialog that
                    // is already answered is not touched again while it closes.
                    if (f.Name == "CddbDiscInfo" && f.Visible && f.DialogResult == DialogResult.None)
                    {
                        answer(f);
                        // Answers at most one dialog per tick.
                        return;
                    }
                }
            };
            m_answer.Start();
        }

        private static string Probe(string file)
        {
            // Prints stream codec names and format tags as key=value lines such as TAG:title=...,
            // which the rip test searches.
            return File.Exists(file) ? Run("ffprobe", "-v error -show_entries stream=codec_name:format_tags -of default \"" + file + "\"") : string.Empty;
        }

        private static string Run(string program, string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo(program, args) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Output is read to the end before WaitForExit, so a full output pipe cannot stall
                // the child process.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }
    }
}
