/*
 * Each test builds a new main form over its own temporary folder, hands it media items the way a
 * view does, and then checks the playback manager and the player control that drive playback. The
 * constructor loads app state, clears the first-run flag, then shows the form and pumps messages
 * once. Dispose stops playback before it closes the form. Photos are PNG files written during the
 * test. Songs are five-second sine tones made by ffmpeg, so the song test needs ffmpeg on the
 * path.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MediaManager;
using MediaManager.Playback;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// Previewing from a view as the started main form does it (MainForm.PlayMediaItems): photos
    /// as timed slides in the photo player, songs through the playback manager and its controls;
    /// and the text view's file types without Office.
    /// </summary>
    [Collection("GUI")]
    public class PlaybackTests : IDisposable
    {
        private readonly ProductMainForm m_form;
        private readonly string m_dir;

        public PlaybackTests()
        {
            // The GUID in the folder name keeps each test instance's files apart.
            m_dir = Path.Combine(Path.GetTempPath(), "mmplay-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_dir);
            MainForm.LoadAppState(null);
            AppState.State.FirstRun = false;
            m_form = new ProductMainForm(string.Empty);
            m_form.Show();
            // The condition is true at once, so this is a single round of message pumping after
            // Show.
            ViewTests.Pump(() => true);
        }

        public void Dispose()
        {
            // Stop runs before Close, so playback left running by a failed test ends while the
            // player control still exists.
            m_form.PlayerCtrl.Stop();
            m_form.Close();
            m_form.Dispose();
            // Deletion can fail while a file is still held open. The error is swallowed so
            // teardown does not replace the test's own result.
            try { Directory.Delete(m_dir, true); } catch { }
        }

        /// <summary>
        /// Imports each path in the order given, and that order becomes the playlist order. The
        /// photo test relies on this when it expects index 0 and then 1.
        /// </summary>
        private MediaItemCollection Items(params string[] paths)
        {
            MediaItemCollection items = new MediaItemCollection();
            foreach (string path in paths)
                items.Add(MediaItem.Import(path));
            return items;
        }

        /// <summary>
        /// Runs ffmpeg's lavfi sine source for 5 seconds at hz into dir/name, overwriting any file
        /// there (-y), and waits for it to exit. The exit code is not checked, so a failed run only
        /// shows up later, when the item is imported or played.
        /// </summary>
        internal static string Song(string dir, string name, int hz)
        {
            string path = Path.Combine(dir, name);
            Process p = Process.Start(new ProcessStartInfo("ffmpeg", "-loglevel error -y -f lavfi -i sine=frequency=" + hz + ":duration=5 \"" + path + "\"") { UseShellExecute = false });
            p.WaitForExit();
            return path;
        }

        [Fact]
        public void PreviewShowsPhotosAsTimedSlidesInThePhotoPlayer()
        {
            string[] photos = { Path.Combine(m_dir, "a.png"), Path.Combine(m_dir, "b.png") };
            foreach (string photo in photos)
                using (Bitmap bmp = new Bitmap(64, 48))
                    bmp.Save(photo, ImageFormat.Png);
            // The delay is app-wide state, so the old value is kept and put back in finally even
            // when an assertion fails.
            EPhotoSlideshowDelayValues delay = AppState.State.PreviewPhotoDelayInSec;
            // The fast delay keeps the wait for the second slide short.
            AppState.State.PreviewPhotoDelayInSec = EPhotoSlideshowDelayValues.EPhotoSlideshow_Fast;
            try
            {
                Assert.True(m_form.PlayMediaItems(Items(photos), false));
                PlaybackMgr mgr = PlaybackMgr.Playback;
                Assert.IsType<PhotoPlayerCtrl>(mgr.Player);
                Assert.Equal(0, mgr.CurrentPlaylistIndex);
                Assert.True(m_form.PlayerCtrl.Visible);

                // Waits for the slide timer to move on to the second photo. The Assert that
                // follows catches the case where the pump returns without that happening.
                ViewTests.Pump(() => mgr.CurrentPlaylistIndex == 1);
                Assert.Equal(1, mgr.CurrentPlaylistIndex);
                // Moving to the next slide leaves the photo player in the Playing state.
                Assert.Equal(EPlayerState.Playing, mgr.Player.PlayerState);
            }
            finally
            {
                AppState.State.PreviewPhotoDelayInSec = delay;
            }
        }

        [Fact]
        public void PreviewPlaysSongsAndThePlayerControlsDriveThePlayer()
        {
            // Two tones at different pitches make a two-item playlist.
            Assert.True(m_form.PlayMediaItems(Items(Song(m_dir, "one.wav", 440), Song(m_dir, "two.wav", 660)), false));
            PlaybackMgr mgr = PlaybackMgr.Playback;
            // The player is read once, and the pause check uses that same instance.
            IPlayer player = mgr.Player;
            Assert.IsType<InternalPlayer>(player);
            Assert.Equal(EPlayerState.Playing, player.PlayerState);

            m_form.PlayerCtrl.Pause();
            Assert.Equal(EPlayerState.Paused, player.PlayerState);
            // Next and Previous move the manager's index from 0 to 1 and back again.
            m_form.PlayerCtrl.Next();
            Assert.Equal(1, mgr.CurrentPlaylistIndex);
            m_form.PlayerCtrl.Previous();
            Assert.Equal(0, mgr.CurrentPlaylistIndex);

            // The position is set through the manager and read from the player to one decimal
            // place, which shows the manager passes it on.
            mgr.Position = 3f;
            Assert.Equal(3f, mgr.Player.Position, 1);
            // Volume and mute are checked on whichever player is current after Next and Previous.
            mgr.Volume = 30;
            mgr.Mute = true;
            Assert.Equal(30f, mgr.Player.Volume);
            Assert.True(mgr.Player.Mute);

            m_form.PlayerCtrl.Stop();
            Assert.Equal(EPlayerState.Stopped, mgr.Player.PlayerState);
        }

        [Fact]
        public void TextViewLeavesOutWordAndExcelFilesWithoutOffice()
        {
            // Opens the text tab and waits until the view is visible before reading its
            // extensions.
            TextViewCtrl view = ViewTests.Find<TextViewCtrl>(m_form);
            ViewTests.ClickTab(m_form, "textTabButton");
            ViewTests.Pump(() => view.Visible);

            Assert.Contains(".txt", view.FileExtensions);
            Assert.DoesNotContain(".doc", view.FileExtensions);
            Assert.DoesNotContain(".xls", view.FileExtensions);
            // MediaFile still lists .doc as a text type; only the view's list leaves it out.
            Assert.Contains(".doc", MediaFile.TextExtensions);
        }
    }
}
