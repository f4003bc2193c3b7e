/*
 * Drives a real ProductMainForm through its settings tab, tray icon, help and store buttons and
 * its close and reopen cycle, and checks the effects on the shared AppState and on disk. Open
 * reloads AppState before each form is built, so a later LoadAppState or Open sees what an earlier
 * close saved. Get and Call use reflection to reach private fields and handlers, and
 * Application.DoEvents or Pump drains the message loop after each action. The GUI collection keeps
 * these tests from running in parallel with the other tests that share AppState and the message
 * loop.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MediaManager;
using MediaManager.Dialogs;
using MediaManager.GUI;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// The settings tab, the tray, help and store buttons and the shutdown/restart of the main form,
    /// started as the program's start does.
    /// </summary>
    [Collection("GUI")]
    public class SettingsShutdownTests
    {
        /// <summary>
        /// Binding flags that match members of any visibility, both static and instance, so Get and
        /// Call can reach private fields and handlers.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Walks from the runtime type up through its base types because GetField on a derived type
        /// does not return private fields declared by a base class. For example, a private MainForm
        /// field is found only once t has moved from ProductMainForm up to MainForm. If no type in
        /// the chain declares the name, MissingFieldException is thrown.
        /// </summary>
        private static object Get(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, Any);
                if (field != null) return field.GetValue(target);
            }
            throw new MissingFieldException(name);
        }

        private static void Call(object target, string name, params object[] args)
        {
            // The method is looked up only on MainForm, and the args are passed as the handler's
            // sender and EventArgs.
            typeof(MainForm).GetMethod(name, Any).Invoke(target, args);
        }

        private static ProductMainForm Open()
        {
            // Reloads the saved state so the form starts from what earlier closes persisted.
            // Clearing FirstRun keeps the first-run notice from appearing during Show.
            MainForm.LoadAppState(null);
            AppState.State.FirstRun = false;
            ProductMainForm form = new ProductMainForm(string.Empty);
            form.Show();
            // Lets the form's load and shown work and other queued messages run before the test
            // acts on it.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Switches modes by setting the header's SelectedTab to the named tab button, then lets
        /// the resulting layout and view work run.
        /// </summary>
        private static void SelectTab(MainForm form, string tabButton)
        {
            ((SNTabHeader)Get(form, "modeTabHeader")).SelectedTab = (ButtonBase)Get(form, tabButton);
            Application.DoEvents();
        }

        [Fact]
        public void SettingsEditRaisesChangedAndPersists()
        {
            ProductMainForm form = Open();
            try
            {
                SelectTab(form, "settingsTabButton");
                int changes = 0;
                form.SettingsCtrl.Changed += delegate { changes++; };
                CheckBox editor = null;
                // Each editor in the settings table carries, as its Tag, the PropertyInfo it
                // edits, and the tag is how the checkbox for OptimizeVideoEncodingForDevice is
                // picked out.
                foreach (Control c in ((Control)Get(form.SettingsCtrl, "settingsTable")).Controls)
                    if (c.Tag is PropertyInfo && ((PropertyInfo)c.Tag).Name == "OptimizeVideoEncodingForDevice")
                        editor = (CheckBox)c;
                // Negating the current value makes sure that setting Checked really changes the
                // box, so Changed fires exactly once.
                bool wanted = !AppState.State.OptimizeVideoEncodingForDevice;
                editor.Checked = wanted;

                Assert.Equal(1, changes);
                Assert.Equal(wanted, AppState.State.OptimizeVideoEncodingForDevice);
                // MainForm reacted: the views' templates follow AppState's
                Assert.Equal(AppState.State.VideoEncodingTemplateID, form.DeviceViewCtrl.VideoTemplateID);

                // Closing the form saves AppState, and the reload that follows proves the edited
                // value reached storage rather than only memory.
                form.Close();
                Application.DoEvents();
                MainForm.LoadAppState(null);
                Assert.Equal(wanted, AppState.State.OptimizeVideoEncodingForDevice);
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void ResetDeletesTheConfigurationAndSkipsTheSecondShutdown()
        {
            ProductMainForm form = Open();
            // m_resetConfig is static, read with a null target, so it outlives the form. It is
            // cleared in finally so that later tests do not shut down along the reset path.
            FieldInfo reset = typeof(MainForm).GetField("m_resetConfig", Any);
            try
            {
                // Setting the opposite of a fresh AppState's default lets the final check tell a
                // reset-to-default apart from a value that was saved.
                AppState.State.SyncOnConnect = !new AppState().SyncOnConnect;
                form.SettingsCtrl.OnResetAppState(EventArgs.Empty);

                // The reset sets the flag and removes the cache folder before the form is even
                // closed.
                Assert.True((bool)reset.GetValue(null));
                Assert.False(Directory.Exists(AppConsts.CacheFolder));
                form.Close();
                Application.DoEvents();
                // the state saved by the reset's shutdown is gone with the configuration
                reset.SetValue(null, false);
                MainForm.LoadAppState(null);
                Assert.Equal(new AppState().SyncOnConnect, AppState.State.SyncOnConnect);
            }
            finally
            {
                reset.SetValue(null, false);
                form.Dispose();
            }
        }

        [Fact]
        public void ShutdownSavesAndRestartRestoresTabAndWindow()
        {
            ProductMainForm form = Open();
            // The thumbnail is dated two days past MaxThumbnailAge so the shutdown's cache cleaner
            // treats it as stale.
            string thumb = Path.Combine(AppConsts.ThumbnailImageCachePath, "stale.jpg");
            Rectangle bounds = new Rectangle(40, 30, 1000, 760);
            try
            {
                SelectTab(form, "photoTabButton");
                // The window is put in the Normal state before Bounds is set, so the exact
                // rectangle is what close saves.
                form.WindowState = FormWindowState.Normal;
                form.Bounds = bounds;
                Application.DoEvents();
                Directory.CreateDirectory(AppConsts.ThumbnailImageCachePath);
                File.WriteAllText(thumb, "x");
                File.SetLastWriteTime(thumb, DateTime.Now.AddDays(-ThumbnailCacheCleaner.MaxThumbnailAge - 2));
                form.Close();
                Application.DoEvents();
            }
            finally
            {
                form.Dispose();
            }
            // This is checked after Dispose because the stale thumbnail is removed as part of the
            // close.
            Assert.False(File.Exists(thumb));

            // A second Open reloads what the first close saved, so the photo tab and the window
            // bounds must come back.
            form = Open();
            try
            {
                object header = Get(form, "modeTabHeader");
                Assert.Same(Get(form, "photoTabButton"), ((SNTabHeader)header).SelectedTab);
                Assert.Equal(bounds.Size, form.Size);
                Assert.Equal(bounds.Location, form.Location);
            }
            finally
            {
                form.Close();
                form.Dispose();
            }
        }

        [Fact]
        public void ShutdownWithJobsQueuedAsksFirst()
        {
            // A unique temporary folder keeps parallel or repeated runs from sharing job files.
            string dir = Path.Combine(Path.GetTempPath(), "mm-queued-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "a.bin"), "data");
            ProductMainForm form = Open();
            try
            {
                // Pausing keeps the job in the queue, so close finds pending work and asks before
                // exiting.
                form.TransferMgr.Pause();
                form.TransferMgr.Add(null, Path.Combine(dir, "a.bin"), Path.Combine(dir, "out", "a.bin"));

                // the default answer keeps the program open with its queue
                Ui.WhenShown<SNMessageBoxForm>(box => box.AcceptButton.PerformClick());
                form.Close();
                Application.DoEvents();
                Assert.False(form.IsDisposed);
                Assert.True(form.Visible);
                Assert.Single(form.TransferMgr.Items);

                // The explicit Yes button confirms the exit. The close then finishes through the
                // message loop, so Pump waits up to 20 seconds for the form to hide.
                Ui.WhenShown<SNMessageBoxForm>(box => ((Button)Ui.Find(box, "btnYes")).PerformClick());
                form.Close();
                Pump(() => !form.Visible, 20);
                Assert.False(form.Visible);
                // The destination was never written because the paused job was dropped, not run.
                Assert.False(File.Exists(Path.Combine(dir, "out", "a.bin")));
            }
            finally
            {
                form.Dispose();
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Runs the message loop in 20 ms steps until done returns true or the time runs out. For
        /// example, 15 seconds allows about 750 passes. It returns silently on timeout, so callers
        /// assert the condition afterwards.
        /// </summary>
        private static void Pump(Func<bool> done, int seconds)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !done() && DateTime.Now < end; )
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        [Fact]
        public void DeviceFolderComingAndGoingUpdatesTheGauge()
        {
            // MM_REMOVABLE_DRIVES points the program's drive list at a temporary folder, so
            // creating and deleting folders stands in for plugging in and pulling out a device. It
            // is cleared in finally so later tests see no such drive.
            string drive = Path.Combine(Path.GetTempPath(), "mm-drive-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MM_REMOVABLE_DRIVES", drive);
            ProductMainForm form = Open();
            try
            {
                GaugeCtrl gauge = (GaugeCtrl)Get(form, "gaugeCtrl");
                Assert.False(gauge.Device.IsConnected);

                // plugged in: the new device is named (declined here) and shown in the gauge
                Ui.WhenShown<RequestStringDlg>(dlg => dlg.DialogResult = DialogResult.Cancel);
                // A drive counts as a device once it holds the configured signature folder. The
                // name prompt for the new device is cancelled by the handler registered above.
                Directory.CreateDirectory(Path.Combine(drive, AppState.State.SignatureFolder));
                Pump(() => gauge.Device.IsConnected, 15);
                Assert.True(gauge.Device.IsConnected);
                Assert.StartsWith(drive, gauge.Device.RootPath);
                Pump(() => false, 2); // the shell's next look

                // pulled out: the gauge drops it
                Directory.Delete(drive, true);
                Pump(() => !gauge.Device.IsConnected, 15);
                Assert.False(gauge.Device.IsConnected);
            }
            finally
            {
                Environment.SetEnvironmentVariable("MM_REMOVABLE_DRIVES", null);
                form.Close();
                form.Dispose();
                if (Directory.Exists(drive))
                    Directory.Delete(drive, true);
            }
        }

        [Fact]
        public void TrayShowsAllDoneWhenJobsEndAndItsMenuOpensAndExits()
        {
            ProductMainForm form = Open();
            try
            {
                NotifyIcon icon = (NotifyIcon)Get(form, "notifyIcon");
                // in the tray as a minimize leaves it (Xvfb has no window manager to minimize)
                icon.Visible = true;
                form.Hide();
                Application.DoEvents();

                // background jobs have just ended while in the tray: the all done popup shows
                Timer timer = (Timer)Get(form, "backgroundTaskTimer");
                // The interval is moved off its default so the assert can show that the tick put
                // it back to BackgroundTaskTimerDefaultInterval.
                timer.Interval = 166;
                // The tick handler is invoked directly instead of waiting for the timer to fire.
                Call(form, "backgroundTaskTimer_Tick", form, EventArgs.Empty);
                TaskbarPopup popup = (TaskbarPopup)Get(form, "m_tasksCompletedPopup");
                Assert.NotNull(popup);
                Assert.True(popup.Visible);
                Assert.Equal(MainForm.BackgroundTaskTimerDefaultInterval, timer.Interval);

                ((MenuItem)Get(form, "openMenuItem")).PerformClick();
                Application.DoEvents();
                Assert.True(form.Visible);
                Assert.False(icon.Visible);
                Assert.Equal(FormWindowState.Normal, form.WindowState);

                ((MenuItem)Get(form, "exitMenuItem")).PerformClick();
                Application.DoEvents();
                // Either outcome counts, because exit may dispose the form or only hide it.
                Assert.True(form.IsDisposed || !form.Visible);
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void HelpAndStoreGoToTheirHosts()
        {
            // A fake xdg-open script is put first on PATH, and it appends each argument it gets to
            // opened.txt. This records what help and store asked the system to open without
            // opening anything. chmod makes the script executable.
            string bin = Path.Combine(Path.GetTempPath(), "mm-opener-" + Guid.NewGuid().ToString("N"));
            string record = Path.Combine(bin, "opened.txt");
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + record + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            // The help file is named after the running process's main module with a .chm extension
            // and sits beside the MainForm assembly. It is created empty so help finds a file to
            // open.
            string helpFile = Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location),
                Path.GetFileNameWithoutExtension(System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName) + ".chm");
            File.WriteAllText(helpFile, string.Empty);
            ProductMainForm form = Open();
            try
            {
                Call(form, "helpButton_Click", form, EventArgs.Empty);
                // Sending F1 to the form asks for help a second time, which is why helpFile is
                // expected twice.
                Sony.MediaSoftware.Tools.NativeWin32.SendMessage(form.Handle, 0x0100 /* WM_KEYDOWN */, new IntPtr((int)Keys.F1), IntPtr.Zero);
                AppState.State.StoreUrl = "http://127.0.0.1:1/store";
                Call(form, "storeButton_Click", form, EventArgs.Empty);
                // Waits up to 50 times 100 ms, which is 5 seconds, for the three openings to be
                // recorded.
                for (int i = 0; i < 50 && (!File.Exists(record) || File.ReadAllLines(record).Length < 3); i++)
                    System.Threading.Thread.Sleep(100);
                string[] opened = File.ReadAllLines(record);
                Array.Sort(opened, StringComparer.Ordinal); // the openers run at once
                Assert.Equal(new string[] { helpFile, helpFile, "http://127.0.0.1:1/store" }, opened);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                File.Delete(helpFile);
                Directory.Delete(bin, true);
                form.Close();
                form.Dispose();
            }
        }

        [Fact]
        public void GoProTabShowsTheUpgradeStoreWhichAnswersUnpaid()
        {
            // The memory appender captures log events so the test can look for the store's unpaid
            // message.
            log4net.Appender.MemoryAppender log = new log4net.Appender.MemoryAppender();
            log4net.Config.BasicConfigurator.Configure(log);
            ProductMainForm form = Open();
            try
            {
                SelectTab(form, "goProTabButton");
                Assert.Contains(log.GetEvents(), e => e.RenderedMessage == "Go Pro: the upgrade store ended unpaid");
                // An unpaid store visit must leave the lite feature set in place.
                Assert.True(AppState.State.IsLiteFeatureSet);
            }
            finally
            {
                // Resets the logging configuration so that later tests do not keep logging into
                // this appender.
                log4net.LogManager.GetRepository().ResetConfiguration();
                form.Close();
                form.Dispose();
            }
        }
    }
}
