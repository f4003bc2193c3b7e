/*
 * Starts the main form the way the program does, either by building ProductMainForm directly or
 * through ProductMainForm.Run, where ViewTests.Answer handlers act on each window as it appears.
 * The tests check that every tab holds its view, that state survives a close, and how saved,
 * first-run and reset states shape the next start. Before each start, a test reloads, writes or
 * deletes the stored state so that it controls what the start loads.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MediaManager;
using MediaManager.Dialogs;
using MediaManager.Playback;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// Starts the main form as the program's start does and checks that every tab shows its view,
    /// then closes it and checks the state was saved.
    /// </summary>
    [Collection("GUI")]
    public class StartTests
    {
        /// <summary>
        /// Pairs each private MainForm panel field with the type name of the view expected among
        /// its children. backupPanel and devicePanel both expect DeviceViewCtrl.
        /// </summary>
        private static readonly string[,] TabViews =
        {
            { "musicPanel", "MusicViewCtrl" }, { "cdripPanel", "RipViewCtrl" }, { "photoPanel", "PhotoViewCtrl" },
            { "videoPanel", "VideoViewCtrl" }, { "feedPanel", "FeedViewCtrl" }, { "backupPanel", "DeviceViewCtrl" },
            { "bookmarkPanel", "BookmarkViewCtrl" }, { "textPanel", "TextViewCtrl" }, { "gamesavePanel", "GameSaveViewCtrl" },
            { "gamePanel", "GameViewCtrl" }, { "settingsPanel", "SettingsCtrl" }, { "devicePanel", "DeviceViewCtrl" },
        };

        [Fact]
        public void MainFormOpensWithEveryTabsViewAndSavesOnClose()
        {
            MainForm.LoadAppState(null);
            AppState.State.FirstRun = false;

            ProductMainForm form = new ProductMainForm(string.Empty);
            try
            {
                form.Show();
                Application.DoEvents();

                for (int i = 0; i < TabViews.GetLength(0); i++)
                {
                    // Only non-public instance flags are used, so each panel must be a private
                    // instance field declared on MainForm itself.
                    FieldInfo field = typeof(MainForm).GetField(TabViews[i, 0], BindingFlags.Instance | BindingFlags.NonPublic);
                    Control panel = (Control)field.GetValue(form);
                    bool found = false;
                    foreach (Control child in panel.Controls)
                        found |= child.GetType().Name == TabViews[i, 1];
                    Assert.True(found, TabViews[i, 0] + " lacks its " + TabViews[i, 1]);
                }

                // Toggling the value makes sure the saved value differs from what was loaded, so
                // the reload after close proves it was saved.
                AppState.State.SyncOnConnect = !AppState.State.SyncOnConnect;
                bool changed = AppState.State.SyncOnConnect;
                form.Close();
                Application.DoEvents();

                MainForm.LoadAppState(null);
                Assert.Equal(changed, AppState.State.SyncOnConnect);
            }
            finally
            {
                form.Dispose();
            }
        }

        /// <summary>Saves AppState where the next start loads it from.</summary>
        private static void SaveState()
        {
            // Save only fills the configuration manager. PushToPermanentStorage is what makes the
            // values reach the next LoadAppState.
            Sony.MediaSoftware.Kernel.IConfigMgr config = Sony.MediaSoftware.Kernel.ConfigMgrFactory.GetInstance(AppConsts.ConfigRepositoryID);
            AppState.State.Save(config);
            config.PushToPermanentStorage();
        }

        [Fact]
        public void SavedFullFeatureSetStartsLiteAndIsNotSavedBack()
        {
            MainForm.LoadAppState(null);
            AppState.State.FirstRun = false;
            AppState.State.SpikeFeatureSet = AppConsts.FullFeatureSet; // an older or copied state file
            SaveState();

            bool full = true;
            // The handler records the feature set the running form sees, then closes the form so
            // that Run returns.
            ViewTests.Answer<ProductMainForm>(form => { full = AppState.State.IsFullFeatureSet; form.Close(); });
            ProductMainForm.Run(new string[0]);

            Assert.False(full);
            // Reloading after Run shows that the lite set was what got saved on close, not the
            // full set written before the start.
            MainForm.LoadAppState(null);
            Assert.True(AppState.State.IsLiteFeatureSet);
        }

        [Fact]
        public void FirstStartListsTheMusicFolderOnceTheFirstRunNoticeIsAnswered()
        {
            MainForm.LoadAppState(null);
            // Deleting the user configuration, including permanent storage, makes the next start a
            // first run.
            Sony.MediaSoftware.Kernel.ConfigMgrFactory.GetInstance(AppConsts.ConfigRepositoryID)
                .DeleteConfigurationIncludingPermanentStorage(Sony.MediaSoftware.Kernel.ConfigAffinity.USER);
            string music = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
            Directory.CreateDirectory(music);
            // Two songs are made in the music folder, and their mmfirst- prefix picks them out
            // from whatever else the folder lists.
            string[] songs = { PlaybackTests.Song(music, "mmfirst-a.mp3", 440), PlaybackTests.Song(music, "mmfirst-b.mp3", 660) };

            int listed = 0;
            // the first-run notice, answered once the views' pending updates have come due behind it
            ViewTests.Answer<SNMessageBoxForm>(box =>
            {
                DateTime due = DateTime.Now.AddSeconds(1);
                ViewTests.Pump(() => DateTime.Now > due);
                box.DialogResult = DialogResult.OK;
                // This handler is registered inside the notice's handler so that it acts on the
                // main form shown after the notice is answered.
                ViewTests.Answer<ProductMainForm>(form =>
                {
                    MusicViewCtrl view = ViewTests.Find<MusicViewCtrl>(form);
                    Func<int> listedSongs = () => Array.FindAll(ViewTests.ListedNames(view),
                        name => name.StartsWith("mmfirst-", StringComparison.OrdinalIgnoreCase)).Length;
                    // The count is taken again after Pump, so a timeout shows up as a failed
                    // equality instead of a hang.
                    ViewTests.Pump(() => listedSongs() == songs.Length);
                    listed = listedSongs();
                    form.Close();
                });
            });
            ProductMainForm.Run(new string[0]);
            foreach (string song in songs)
                File.Delete(song);

            Assert.Equal(songs.Length, listed);
        }

        [Fact]
        public void ResetAfterPlaybackClosesCleanlyAndStartsAgainFresh()
        {
            MainForm.LoadAppState(null);
            AppState.State.FirstRun = false;
            SaveState();
            // A unique name in the temporary folder keeps runs from reusing one song file.
            string song = PlaybackTests.Song(Path.GetTempPath(), "mmstart-" + Guid.NewGuid().ToString("N") + ".mp3", 440);

            IPlayer player = null;
            bool fresh = false;
            ViewTests.Answer<ProductMainForm>(form =>
            {
                // Playing the song first makes sure a player exists when the reset shuts the
                // program down.
                form.PlayMediaItems(new MediaItemCollection { MediaItem.Import(song) }, false);
                player = PlaybackMgr.Playback.Player;
                ViewTests.Answer<SNMessageBoxForm>(box => box.AcceptButton.PerformClick()); // Yes
                // The reset button's Click handler is invoked through reflection, after the Yes
                // handler registered just before it.
                typeof(SettingsCtrl).GetMethod("resetButton_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form.SettingsCtrl, new object[] { form.SettingsCtrl, EventArgs.Empty });
                // the fresh start's first-run notice, then its main window
                ViewTests.Answer<SNMessageBoxForm>(box =>
                {
                    box.DialogResult = DialogResult.OK;
                    ViewTests.Answer<ProductMainForm>(second => { fresh = AppState.State.FirstRun; second.Close(); });
                });
            });
            // This Run covers the first start, the reset and the fresh start, each answered by the
            // nested handlers.
            ProductMainForm.Run(new string[0]);
            File.Delete(song);

            // The player captured before the reset must be a WMPlayerCtrl, and the fresh start
            // must report FirstRun.
            Assert.IsType<WMPlayerCtrl>(player);
            Assert.True(fresh);
        }
    }
}
