/*
 * Each test builds a root temp folder holding a "dev" folder, which Start hands to the program as
 * the device, and a "pc" folder for local files. Start sets the matching environment variable and
 * AppState before creating and showing ProductMainForm. Tests then pump the UI loop through
 * ViewTests.Pump until a condition holds, asserting afterwards in case the wait ran out. Private
 * MainForm, DeviceViewCtrl and GaugeCtrl members are reached by reflection. Dispose closes the
 * form, clears both variables and deletes the folders.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MediaManager;
using MediaManager.Dialogs;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// The device jobs through the started main form: a folder plays the removable drive (or, through
    /// the portable-device stand-in, the MTP device); the gauge finds and loses it, transfers go to
    /// it and back, the backup tab backs it up and restores it, its state file survives a restart,
    /// the sync queue runs when it comes back, and a rename keeps it.
    /// </summary>
    [Collection("GUI")]
    public class DeviceTests : IDisposable
    {
        private readonly string m_root;
        private readonly string m_dev;
        private readonly string m_pc;
        private readonly string m_label;
        private ProductMainForm m_form;

        public DeviceTests()
        {
            m_root = Path.Combine(Path.GetTempPath(), "DeviceTests" + Guid.NewGuid().ToString("N"));
            m_dev = Path.Combine(m_root, "dev");
            m_pc = Path.Combine(m_root, "pc");
            // A random label gives each test's device its own name; the shadow folder follows the
            // name, as RenamedDriveKeepsItsStateUnderTheNewName shows.
            m_label = "D" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(Path.Combine(m_dev, "Other"));
            Directory.CreateDirectory(m_pc);
            // The program reads the friendly name from .volumelabel, checked against m_label in
            // the gauge test.
            File.WriteAllText(Path.Combine(m_dev, ".volumelabel"), m_label);
        }

        public void Dispose()
        {
            Close();
            // Clearing both variables keeps a later test from finding this test's device.
            Environment.SetEnvironmentVariable("MM_REMOVABLE_DRIVES", null);
            Environment.SetEnvironmentVariable("MM_WPD_DEVICE", null);
            try { Directory.Delete(m_root, true); } catch { }
        }

        private MobileDevice Device { get { return m_form.GaugeCtrl.Device; } }

        /// <summary>Starts the program with the drive folder (or the MTP folder) plugged in.</summary>
        private void Start(bool mtp)
        {
            Environment.SetEnvironmentVariable(mtp ? "MM_WPD_DEVICE" : "MM_REMOVABLE_DRIVES", m_dev);
            // LoadAppState runs first, and the lines below override the loaded settings so every
            // test starts the same way.
            MainForm.LoadAppState(null);
            AppState.State.FirstRun = false;
            AppState.State.DeviceUniqueID = string.Empty;
            AppState.State.SyncOnConnect = true; // a plugged-in drive is looked up again only then
            AppState.State.EnableWPD_MTP = mtp; // on in the profile of the products that take MTP devices
            // The handler closes a RequestStringDlg with OK, so a prompt during startup cannot
            // block the test.
            ViewTests.Answer<RequestStringDlg>(dlg => dlg.DialogResult = DialogResult.OK);
            m_form = new ProductMainForm(string.Empty);
            m_form.Show();
            ViewTests.Pump(() => Device.IsConnected);
            Assert.True(Device.IsConnected);
        }

        private void Close()
        {
            if (m_form == null) return;
            // Transfers are aborted and cleared before the form closes, so no job is still
            // touching folders Dispose is about to delete.
            m_form.TransferMgr.AbortAll();
            m_form.TransferMgr.Clear();
            m_form.Close();
            m_form.Dispose();
            m_form = null;
        }

        private string PcFile(string name, int size, DateTime time)
        {
            string path = Path.Combine(m_pc, name);
            byte[] data = new byte[size];
            // Seeding Random with the size makes the bytes repeatable for a given size.
            new Random(size).NextBytes(data);
            File.WriteAllBytes(path, data);
            File.SetLastWriteTimeUtc(path, time);
            return path;
        }

        private void Transfer(string src, string dst)
        {
            m_form.TransferMgr.Add(null, src, dst);
            m_form.TransferMgr.StartTopJobs();
            // Finished jobs leave the queue, so an empty queue means the copy has run.
            ViewTests.Pump(() => m_form.TransferMgr.Items.Count == 0);
        }

        private static void AssertSameFile(string expected, string actual)
        {
            Assert.True(File.Exists(actual), actual);
            Assert.Equal(File.ReadAllBytes(expected), File.ReadAllBytes(actual));
            // Transfers must keep the last-write time as well as the bytes.
            Assert.Equal(File.GetLastWriteTimeUtc(expected), File.GetLastWriteTimeUtc(actual));
        }

        private DeviceViewCtrl BackupView
        {
            // The private field backupViewCtrl is read by reflection. Renaming it breaks this
            // lookup only at run time.
            get { return (DeviceViewCtrl)typeof(MainForm).GetField("backupViewCtrl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_form); }
        }

        private bool BackupDone()
        {
            // A backup or restore counts as finished when the private m_backupWorker is null.
            return typeof(DeviceViewCtrl).GetField("m_backupWorker", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(BackupView) == null;
        }

        [Fact]
        public void GaugeFindsTheDriveShowsItsSpaceAndLosesItWhenUnplugged()
        {
            Start(false);
            Assert.Equal(m_dev, Device.RootPath);
            Assert.Equal(m_label, Device.FriendlyName);
            Assert.True(Device.TotalSpace > 0);
            Assert.True(m_form.GaugeCtrl.FreeSpace > 0 && m_form.GaugeCtrl.FreeSpace <= Device.TotalSpace);

            // Moving the folder away removes the device; moving it back brings it back.
            Directory.Move(m_dev, m_dev + ".off");
            ViewTests.Pump(() => !Device.IsConnected);
            Assert.False(Device.IsConnected);

            Directory.Move(m_dev + ".off", m_dev);
            ViewTests.Pump(() => Device.IsConnected);
            Assert.Equal(m_dev, Device.RootPath);
        }

        [Fact]
        public void FilesGoToTheDriveAndBackWithTheirBytesAndTimes()
        {
            Start(false);
            string src = PcFile("a.jpg", 70000, new DateTime(2020, 5, 6, 7, 8, 10, DateTimeKind.Utc));
            string onDevice = Path.Combine(m_dev, "PICTURE", "a.jpg");
            Transfer(src, onDevice);
            AssertSameFile(src, onDevice);

            string back = Path.Combine(m_pc, "back", "a.jpg");
            Transfer(onDevice, back);
            AssertSameFile(src, back);
        }

        [Fact]
        public void FilesGoToTheMtpDeviceAndBackWithTheirBytesAndTimes()
        {
            Start(true);
            Assert.IsType<MobilePortableDevice>(Device);
            string src = PcFile("b.jpg", 150000, new DateTime(2021, 1, 2, 3, 4, 6, DateTimeKind.Utc));
            // Device.RootPath is the MTP path, not m_dev. The copy therefore lands in m_dev and is
            // checked there.
            string onDevice = Path.Combine(Device.RootPath, "PICTURE", "b.jpg");
            Transfer(src, onDevice);
            AssertSameFile(src, Path.Combine(m_dev, "PICTURE", "b.jpg"));

            string back = Path.Combine(m_pc, "back", "b.jpg");
            Transfer(onDevice, back);
            AssertSameFile(src, back);

            // A device file gone after its copy is queued fails the copy instead of completing it.
            JobBase job = (JobBase)m_form.TransferMgr.Items[m_form.TransferMgr.Add(null, onDevice, Path.Combine(m_pc, "again.jpg"))];
            // The file is deleted after the job is queued but before the queue starts.
            File.Delete(Path.Combine(m_dev, "PICTURE", "b.jpg"));
            m_form.TransferMgr.StartTopJobs();
            ViewTests.Pump(() => m_form.TransferMgr.Items.Count == 0);
            Assert.Equal(EJobStatus.ErrorAbort, job.Status);
        }

        [Fact]
        public void BackupCopiesEveryDeviceFileAndRestorePutsThemBack()
        {
            Start(false);
            string song = Path.Combine(m_dev, "MUSIC", "s.mp3");
            Directory.CreateDirectory(Path.GetDirectoryName(song));
            File.WriteAllBytes(song, new byte[] { 1, 2, 3, 4 });
            File.SetLastWriteTimeUtc(song, new DateTime(2022, 3, 4, 5, 6, 8, DateTimeKind.Utc));

            BackupView.StartBackup();
            // The backup copy sits at BackupFolder/UniqueID/ followed by the same relative path as
            // on the device.
            string backup = Path.Combine(AppState.State.BackupFolder, Device.UniqueID, "MUSIC", "s.mp3");
            ViewTests.Pump(() => File.Exists(backup) && m_form.TransferMgr.Items.Count == 0);
            AssertSameFile(song, backup);

            File.Delete(song);
            // StartRestore is called only once the backup worker has gone.
            ViewTests.Pump(BackupDone);
            BackupView.StartRestore();
            ViewTests.Pump(() => File.Exists(song) && m_form.TransferMgr.Items.Count == 0);
            AssertSameFile(backup, song);
        }

        [Fact]
        public void RestoreThatDoesNotFitQueuesNothing()
        {
            Start(false);
            string song = Path.Combine(m_dev, "MUSIC", "s.mp3");
            Directory.CreateDirectory(Path.GetDirectoryName(song));
            File.WriteAllBytes(song, new byte[] { 1, 2, 3, 4 });
            BackupView.StartBackup();
            string backup = Path.Combine(AppState.State.BackupFolder, Device.UniqueID, "MUSIC", "s.mp3");
            ViewTests.Pump(() => File.Exists(backup) && m_form.TransferMgr.Items.Count == 0 && BackupDone());
            File.Delete(song);

            // all but a sliver of the device is kept back, so nothing fits
            AppState.State.DeviceStorageUsePercentage = 1;
            // The warning flag must be on for the not-enough-space message box to appear and be
            // answered.
            AppState.State.ShowNotEnoughSpaceWarning = true;
            string message = null;
            ViewTests.Answer<SNMessageBoxForm>(box => { message = box.Message; box.DialogResult = DialogResult.OK; });
            try
            {
                BackupView.StartRestore();
                ViewTests.Pump(() => BackupDone() && message != null);
            }
            finally { AppState.State.DeviceStorageUsePercentage = 100; }
            Assert.Equal(MediaManager.GUI.ResourceMgr.Main.Localized("NotEnoughSpaceOnDeviceFilesNotTransferred"), message);
            Assert.False(File.Exists(song));
        }

        [Fact]
        public void SyncStateSurvivesARestartAndItsQueueRunsWhenTheDeviceReturns()
        {
            Start(false);
            string onDevice = Path.Combine(m_dev, "PICTURE", "old.jpg");
            Directory.CreateDirectory(Path.GetDirectoryName(onDevice));
            File.WriteAllText(onDevice, "old");
            // The shadow path is read while the device is connected; the state file is edited
            // there after the form closes.
            string shadow = Device.ShadowPath;

            Directory.Move(m_dev, m_dev + ".off");
            ViewTests.Pump(() => !Device.IsConnected);
            Close();

            // work queued for the device while it is away, kept in its state file
            MobileDevice saved = null;
            string stateFile = Path.Combine(shadow, MobileDevice.SaveStateNameBinary);
            // LoadBinary reads the saved device state. Adding an entry marked Delete for the
            // shadow copy of old.jpg and saving it back queues a deletion for the next connection.
            MobileDevice.LoadBinary(stateFile, ref saved);
            MediaFile gone = new MediaFile(Path.Combine(shadow, "PICTURE", "old.jpg"));
            gone.SyncStatus = ESyncStatus.Delete;
            saved.MediaFileSyncQueue.Add(gone);
            MobileDevice.SaveBinary(stateFile, saved);

            Directory.Move(m_dev + ".off", m_dev);
            Start(false);
            // Start sets SyncOnConnect, so reconnecting runs the saved queue and removes the file
            // from the device.
            ViewTests.Pump(() => !File.Exists(onDevice));
            Assert.False(File.Exists(onDevice));
        }

        [Fact]
        public void SavesSentTogetherArriveWholeOnTheDevice()
        {
            Start(false);
            string saves = Path.Combine(m_pc, "saves");
            string[] names = { "ULUS10002SAVE01", "ULUS10002SAVE02" };
            foreach (string name in names)
                GameSave(Path.Combine(saves, name), name);
            // Both saves are sent in one transfer, and each must arrive with all three files
            // intact.
            Send<GameSaveViewCtrl>("gamesaveTabButton", saves, names.Length);

            foreach (string name in names)
            {
                // Saves land under AppState's GameSaveFolder on the device, one folder per save
                // name.
                string onDevice = Path.Combine(m_dev, AppState.State.GameSaveFolder, name);
                ViewTests.Pump(() => m_form.TransferMgr.Items.Count == 0 && File.Exists(Path.Combine(onDevice, "PARAM.SFO")));
                foreach (string file in new[] { "PARAM.SFO", "ICON0.PNG", "DATA.BIN" })
                    Assert.Equal(File.ReadAllBytes(Path.Combine(saves, name, file)), File.ReadAllBytes(Path.Combine(onDevice, file)));
            }
        }

        [Fact]
        public void DocumentsSentTogetherAreBothInTheDeviceIndex()
        {
            Start(false);
            string docs = Path.Combine(m_pc, "docs");
            Directory.CreateDirectory(docs);
            File.WriteAllText(Path.Combine(docs, "first.txt"), "one");
            File.WriteAllText(Path.Combine(docs, "second.txt"), "two");
            Send<TextViewCtrl>("textTabButton", docs, 2);

            string folder = Path.Combine(m_dev, AppState.State.TextFolder);
            string index = Path.Combine(folder, MediaItemText.IndexFileName);
            // Text files are converted to .htm before they are copied. The wait therefore covers
            // both queues and both outputs.
            ViewTests.Pump(() => m_form.TranscodeMgr.Items.Count == 0 && m_form.TransferMgr.Items.Count == 0
                && File.Exists(Path.Combine(folder, "first.htm")) && File.Exists(Path.Combine(folder, "second.htm")));
            Assert.True(File.Exists(Path.Combine(folder, "first.htm")));
            Assert.True(File.Exists(Path.Combine(folder, "second.htm")));
            string text = File.ReadAllText(index);
            // The index must link both documents by relative href, so the second send did not
            // replace the first entry.
            Assert.Contains("href=\"./first.htm\"", text);
            Assert.Contains("href=\"./second.htm\"", text);
        }

        /// <summary>
        /// Shows the library tab, lists the folder in its view, selects every item and sends them to
        /// the device with the main form's transfer button.
        /// </summary>
        private void Send<T>(string tabButton, string folder, int count) where T : ViewCtrl
        {
            T view = ViewTests.ShowView<T>(m_form, tabButton, folder);
            // The wait needs both the expected item count and the view to have settled before
            // items are selected.
            ViewTests.Pump(() => view.ListView.Items.Count == count && ViewTests.Settled(view));
            Assert.Equal(count, view.ListView.Items.Count);
            foreach (MediaManager.GUI.SNItem item in view.ListView.Items)
                item.Selected = true;
            // The click handler is called directly rather than through a button click.
            m_form.xferToDeviceButton_Click(this, EventArgs.Empty);
        }

        /// <summary>A save folder: its PARAM.SFO with a title, its ICON0.PNG and its DATA.BIN.</summary>
        private static void GameSave(string folder, string title)
        {
            Directory.CreateDirectory(folder);
            string[] keys = { "TITLE", "SAVEDATA_TITLE" };
            string[] values = { title, "Chapter" };
            MemoryStream keyTable = new MemoryStream();
            using (BinaryWriter sfo = new BinaryWriter(File.Create(Path.Combine(folder, "PARAM.SFO"))))
            {
                // Header is 20 bytes plus 16 per entry; with two keys the key table starts at 52.
                int header = 20 + 16 * keys.Length;
                byte[][] data = new byte[keys.Length][];
                for (int i = 0; i < keys.Length; i++)
                {
                    data[i] = System.Text.Encoding.UTF8.GetBytes(values[i] + "\0");
                    // Writing keys[i].Length + 1 bytes is right only because the keys are ASCII,
                    // where the byte count equals the char count.
                    keyTable.Write(System.Text.Encoding.UTF8.GetBytes(keys[i] + "\0"), 0, keys[i].Length + 1);
                }
                sfo.Write(new byte[] { 0, (byte)'P', (byte)'S', (byte)'F', 1, 1, 0, 0 });
                sfo.Write((uint)header);
                // The key table holds "TITLE\0SAVEDATA_TITLE\0", 21 bytes, so the data area starts
                // at 52 + 21 = 73.
                sfo.Write((uint)(header + keyTable.Length));
                sfo.Write((uint)keys.Length);
                int keyOffset = 0;
                for (int i = 0; i < keys.Length; i++)
                {
                    // Each 16-byte entry holds the key's offset in the key table (0, then 6), the
                    // value length, a 64-byte slot size and the value's offset in the data area
                    // (64 * i).
                    sfo.Write((ushort)keyOffset);
                    sfo.Write((byte)4);
                    sfo.Write((byte)2);
                    sfo.Write((uint)data[i].Length);
                    sfo.Write((uint)64);
                    sfo.Write((uint)(64 * i));
                    keyOffset += keys[i].Length + 1;
                }
                sfo.Write(keyTable.ToArray());
                for (int i = 0; i < keys.Length; i++)
                {
                    sfo.Write(data[i]);
                    // Each value is zero-padded to its 64-byte slot, so values must fit in 64
                    // bytes with the terminator. "ULUS10002SAVE01\0" is 16 bytes and takes 48
                    // bytes of padding.
                    sfo.Write(new byte[64 - data[i].Length]);
                }
            }
            // A blank 144x80 bitmap saved as PNG fills ICON0.PNG.
            using (System.Drawing.Bitmap icon = new System.Drawing.Bitmap(144, 80))
                icon.Save(Path.Combine(folder, "ICON0.PNG"), System.Drawing.Imaging.ImageFormat.Png);
            // DATA.BIN holds the title, so each save's bytes differ and the comparison catches
            // saves swapped between folders.
            File.WriteAllBytes(Path.Combine(folder, "DATA.BIN"), System.Text.Encoding.UTF8.GetBytes(title));
        }

        [Fact]
        public void RenamedDriveKeepsItsStateUnderTheNewName()
        {
            Start(false);
            string oldShadow = Device.ShadowPath;
            // An empty string means the rename succeeded. The label is written upper-cased to
            // .volumelabel, and the shadow folder moves to a new, existing path.
            Assert.Equal(string.Empty, Device.ChangeFriendlyName("R" + m_label.Substring(1)));
            Assert.Equal(("R" + m_label.Substring(1)).ToUpperInvariant(), File.ReadAllText(Path.Combine(m_dev, ".volumelabel")));
            Assert.NotEqual(oldShadow, Device.ShadowPath);
            Assert.True(Directory.Exists(Device.ShadowPath));
        }

        [Fact]
        public void ForgottenDeviceLeavesNoStateToLoadWhenPickedAgain()
        {
            Start(false);
            string shadow = Device.ShadowPath;
            // The private menu handler is invoked by reflection, as the gauge's remove-device
            // command would run it. It must delete the device's shadow folder.
            typeof(GaugeCtrl).GetMethod("removeDeviceMenuItem_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(m_form.GaugeCtrl, new object[] { m_form.GaugeCtrl, EventArgs.Empty });

            Assert.False(Directory.Exists(shadow));
        }
    }
}
