using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using MediaManager.GUI;
using MediaManager.Utils;
using MediaManager;
using System.Runtime.InteropServices;
using System.Threading;
using Sony.MediaSoftware.Kernel;
using MediaManager.Dialogs;

namespace MediaManager
{
    public class GaugeCtrl : UserControl
    {
        #region Constant Parameters
        private MobileDevice m_device = new MobileDevice();
        #endregion
        public event EventHandler GaugeChanged;
        #region Delegates
        private delegate void UpdateStateDelegate(bool fullUpdate);
        private delegate void UpdateStateTimeoutDelegate(bool fullUpdate, int timeOut);
        #endregion

        #region Fields
        /// <summary>
        /// Contains locations of the mobile devices or memory card readers.
        /// </summary>
        private List<string> m_drivePaths;

        /// <summary>
        /// Contains the friendly names of the mobile devices or memory card readers.
        /// </summary>
        private List<string> m_friendlyNames;

        /// <summary>
        /// Stores the amount of space that an operation will add to or remove from the
        /// space available on the mobile device.
        /// </summary>
        private long m_changeSize = 0;

        /// <summary>
        /// Caches the space available on the mobile device.
        /// </summary>
        private long m_freeSpace = -1;

        /// <summary>
        /// Initialized to the color of the update.
        /// </summary>
        private Color m_usedColor;

        /// <summary>
        /// Initialized to the color of what changes the update will cause.
        /// </summary>
        private Color m_changeColor;

        /// <summary>
        /// This color is used in the overflow case when usage+change is greater than
        /// the total space available on the device.
        /// </summary>
        private Color m_removeColor = Color.Red;

        private bool m_watchEventsEnabled;

        private bool m_fullUpdate = true;

        private FileSystemWatcher m_watcher = new System.IO.FileSystemWatcher();

        private RequestStringDlg m_requestStrDlg;
        #endregion

        #region Private static functions
        #region Logging
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(GaugeCtrl));
        #endregion
        #endregion

        #region Public properties
        /// <summary>
        /// Returns the amount of free space available on the thumb drive.
        /// </summary>
        [Description("Free space on removable drive in bytes."),
        DefaultValue(0), Browsable(true), Category("Misc")]
        public long FreeSpace
        {
            get
            {
                // -1 means "not read yet". Zero is a valid cached result, so it does not trigger
                // another device query.
                if (m_freeSpace < 0)
                {
                    m_freeSpace = Device.FreeSpace;
                }
                return m_freeSpace;
            }
        }
        /// <summary>
        /// Forces the free space to be read from the device on the next access.
        /// </summary>
        private void FreeSpaceNeedsUpdate()
        {
            // The next FreeSpace read goes to the device again. UpdateState reads the device
            // directly only when fullUpdate is true.
            m_freeSpace = -1;
        }
        /// <summary>
        /// Gets or sets the total space used by current operation.
        /// </summary>
        [DefaultValue(0), Browsable(true), Category("Misc"),
        Description("Space the application will use for current operations.")]
        public long ChangeSize
        {
            get
            {
                return m_changeSize;
            }
            set
            {
                // Update the used and removed labels and bar.
                long oldSchangeSize = m_changeSize;
                m_changeSize = value;
                // The gauge is redrawn only on a real change. This redraw uses the cached free
                // space and does not query the device.
                if (oldSchangeSize != m_changeSize)
                {
                    UpdateState(false);
                }
            }
        }
        public MobileDevice Device
        {
            get
            {
                return m_device;
            }
        }
        #endregion
        #region Public event invocator
        public virtual void OnGaugeChanged(EventArgs e)
        {
            if (GaugeChanged != null)
            {
                GaugeChanged(this, e);
            }
        }
        #endregion

        #region Additional non-public functions
        protected void updateTimer_Tick(object sender, EventArgs e)
        {
            if (!Created || IsDisposed || !Visible)
            {
                // Although the component had a tick event that was not stopped,
                // clearly the handle was released and dispose occurred without allowing
                // the component to process the now destroyed handle.  Under these
                // circumstances just return.
                return;
            }
            // Stopping first makes each request produce a single tick. The interval goes back to
            // 100 ms so a later start without a new interval fires quickly.
            updateTimer.Stop();
            updateTimer.Interval = 100;
            UpdateStateSync(m_fullUpdate);
            // This is cleared only after the synchronous update, so the full refresh requested by
            // any caller since the last tick is not lost.
            m_fullUpdate = false;
        }
        #endregion

        #region Public Interface
        #region Public Member Functions
        public void UpdateStateTimeout(bool fullUpdate, int timeOut)
        {
            // This function was called asynchronously before with ToInvoke
            // and it kept getting called again and again even for logic that had executed for
            // more than 20 seconds in the UpdateState function on the main UI thread.  This
            // must have been a result of posting multiple timer events.  In the end the logic
            // for handling the timer events led to more events being posted creating an
            // infinite loop.
            if (DesignMode)
            {
                return;
            }
            if (!Created || IsDisposed)
            {
                // Although the component had a tick event that was not stopped,
                // clearly the handle was released and dispose occurred without allowing
                // the component to process the now destroyed handle.  Under these
                // circumstances just return.
                return;
            }
            // Delay the stop procedure as much as possible to avoid a race
            // condition with the other threads.
            updateTimer.Stop();

            // Set the timer interval.
            updateTimer.Interval = timeOut;
            // OR-ing rather than assigning keeps a pending full update when a later request for a
            // partial one restarts the timer before it fires. The tick handler clears the flag
            // only after the update has run.
            m_fullUpdate |= fullUpdate;
            updateTimer.Start();
        }
        public void UpdateStateTimeout()
        {
            // Update the state to check if a device is connected or not.
            UpdateStateTimeout(false, 100);
        }
        public void UpdateStateTimeoutSync(bool fullUpdate, int timeOut)
        {
            if (DesignMode)
            {
                return;
            }
            if (!Created || IsDisposed)
            {
                // Although the component had a tick event that was not stopped,
                // clearly the handle was released and dispose occurred without allowing
                // the component to process the now destroyed handle.  Under these
                // circumstances just return.
                return;
            }
            try
            {
                // Update the list of drives visible on the computer
                // null, note: this.Created required for Invoke().
                UpdateStateTimeoutDelegate TimerUpdate = UpdateStateTimeout;
                // Invoke runs the timer restart on the UI thread. File watcher and device events
                // call this method from other threads, and the Forms timer must be touched on the
                // thread that owns the handle.
                this.Invoke(TimerUpdate, new object[] { fullUpdate, timeOut });
            }
            catch (System.Threading.ThreadInterruptedException)
            {
                // Caught when the application exits to avoid a crash.
                // Asynchronous call will never complete.
            }
        }
        public void UpdateStateSync(bool fullUpdate)
        {
            if (DesignMode)
            {
                return;
            }
            if (!Created || IsDisposed)
            {
                // Although the component had a tick event that was not stopped,
                // clearly the handle was released and dispose occurred without allowing
                // the component to process the now destroyed handle.  Under these
                // circumstances just return.
                return;
            }
            try
            {
                // Update the list of drives visible on the computer
                // null, note: this.Created required for Invoke().
                UpdateStateDelegate TimerUpdate = UpdateState;
                // Invoke blocks the calling thread until UpdateState finishes on the UI thread. It
                // needs a created handle, which the checks above require.
                this.Invoke(TimerUpdate, new object[] { fullUpdate });
            }
            catch (System.Threading.ThreadInterruptedException)
            {
                // Caught when the application exits to avoid a crash.
                // Asynchronous call will never complete.
            }
        }
        public void UpdateState(bool fullUpdate)
        {
            if (DesignMode)
            {
                // The static initializer was missing this function.  Instead when the software started
                // all the code below ran and tried to do various UI operations until finally attempting
                // to enumerate the COM devices on the computer.  This was a big problem when the device
                // drivers were not installed properly on a build machine and an exception was thrown
                // during enumeration by COM.  With this fix, the device enumeration is avoided until the
                // control is actually showing to the user.
                return; 
            }

            // Disable the drive name button before a device and Settings.Default.WriteBackMetadataOnReturnToDevice background write back operation is
            // in progress, so duplicate write backs won't conflict.
            bool transfersInProgress = MainForm.Current.BackgroundDeviceTransfersExist();
            // The device button is disabled whenever background transfers exist, whether or not
            // device updates are slow.
            removableDriveName.Enabled = !transfersInProgress;

            // Only continue updating the state display if the state updates are fast.  If they are
            // slow we will wait for the next one.
            transfersInProgress &= AppState.State.DeviceUpdateIsSlow;

            // Updating the free space will actually go and ask the device how much
            // space is available.  This is very slow and updating on every timer
            // interval would slow things down way too much.  We only refreshing the
            // data when necessary (Now) which should be frequently enough for the
            // gauge to be accurate.
            if (fullUpdate)
            {
                // Only a full update asks the device. Every other update shows the cached value.
                m_freeSpace = Device.FreeSpace;
            }

            SuspendLayout();
            if (Device.IsSetup)
            {
                removableDriveName.ContextMenuStrip = contextMenuStrip;
                if (Device.IsConnected)
                {
                    renameDeviceMenuItem.Enabled = true;
                    removableDriveName.Text = Device.FriendlyName;
                    removableDriveName.Invalidate();
                }
                else
                {
                    renameDeviceMenuItem.Enabled = false;
                }

                string fs = MessageUtils.FileSizeString(FreeSpace);
                string cs = MessageUtils.FileSizeString(m_changeSize);

                // Save the current values
                int[] oldValues = new int[2];
                Array.Copy(spaceUsageBar.Values, oldValues, 2);

                // Basic File Space Info
                if (FreeSpace > 0 &&
                    !transfersInProgress)
                {
                    driveSpaceLabel.Text = string.Format(ResourceMgr.Main.Localized("_0_Free"), fs);
                }
                else
                {
                    if (Device.TotalSpace > 0 && !transfersInProgress)
                    {
                        driveSpaceLabel.Text = ResourceMgr.Main.Localized("ZeroBytesFree");
                    }
                    else
                    {
                        driveSpaceLabel.Text = "";
                    }
                }

                // Space Remaining
                if (FreeSpace >= m_changeSize)
                {
                    spaceUsageBar.Colors[0] = m_usedColor;

                    // Visible label
                    if (overflowLabel.Visible)
                    {
                        overflowLabel.Visible = false;
                    }

                    // Add/Remove confirmation
                    if (m_changeSize > 0 && !transfersInProgress)
                    {
                        spaceUsageBar.Colors[1] = m_changeColor;
                        changeSizeLabel.Text = string.Format(ResourceMgr.Main.Localized("_0_Selected"), cs);
                    }
                    else if (m_changeSize < 0 && !transfersInProgress)
                    {
                        spaceUsageBar.Colors[1] = m_removeColor;
                        cs = MessageUtils.FileSizeString(-m_changeSize);
                        changeSizeLabel.Text = string.Format(ResourceMgr.Main.Localized("_0_Selected"), cs);
                    }
                    else
                    {
                        changeSizeLabel.Text = "";
                    }

                    // Space usage gauge
                    if (Device.TotalSpace > 0 && !transfersInProgress)
                    {
                        // Multiplying by 100 before dividing, in long arithmetic, keeps the
                        // percentage from truncating to zero. For example, total 1000 and free 250
                        // give (100*750)/1000 = 75.
                        spaceUsageBar.Values[0] = (int)(100 * (Device.TotalSpace - FreeSpace) / Device.TotalSpace);
                        // With total 1000 and change 100 this gives 10. A negative change gives a
                        // negative second value.
                        spaceUsageBar.Values[1] = (int)(100 * m_changeSize / Device.TotalSpace);
                        spaceUsageBar.Visible = true;
                    }
                    else
                    {
                        spaceUsageBar.Visible = false;
                    }
                }
                else if (Device.TotalSpace > 0)
                {
                    // Visible label
                    if (!overflowLabel.Visible)
                    {
                        overflowLabel.Visible = true;
                    }

                    // Remove Confirmation
                    string os = MessageUtils.FileSizeString(m_changeSize - FreeSpace); // about to go over by...
                    changeSizeLabel.Text = string.Format(ResourceMgr.Main.Localized("_0_1_Over"), cs, os);

                    // Space usage gauge
                    if (Device.TotalSpace > 0 && !transfersInProgress)
                    {
                        spaceUsageBar.Values[0] = (int)(100 * (Device.TotalSpace - FreeSpace) / Device.TotalSpace);
                        // The change segment fills the rest of the bar, so both segments sum to
                        // 100. For example, 75 used leaves 25.
                        spaceUsageBar.Values[1] = 100 - spaceUsageBar.Values[0];
                        spaceUsageBar.Visible = true;
                    }
                    else
                    {
                        spaceUsageBar.Visible = false;
                    }
                }
                else
                {
                    // Clear the space bar and labels.
                    spaceUsageBar.Values[0] = 0;
                    spaceUsageBar.Values[1] = 0;
                    driveSpaceLabel.Text = "";
                    changeSizeLabel.Text = "";
                    overflowLabel.Visible = false;
                }
                spaceUsageBar.Invalidate();


                // Show the removable drive button
                if (removableDriveName.Visible == false)
                {
                    removableDriveName.Visible = true;
                }
            }
            else
            {
                removableDriveName.ContextMenuStrip = null;

                // Clear the space bar.
                spaceUsageBar.Values[0] = 0;
                spaceUsageBar.Values[1] = 0;
                overflowLabel.Visible = false;

                // Only enumerate the USB/MTP devices and volumes during the first
                // initialization call, which is done asynchronously to avoid
                // COM/USB pauses at startup.
                if (m_drivePaths == null)
                {
                    // Get a list of known devices in the system.
                    MobileDevice.CreateDevicePathList(true, out m_drivePaths, out m_friendlyNames);
                }

                // Not Connected message
                driveSpaceLabel.Text = "";
                changeSizeLabel.Text = "";

                // If there is no Settings.Default.Destination yet, then show the no device connected prompt.
                if (m_drivePaths.Count < 1)
                {
                    removableDriveName.Text = ResourceMgr.Main.Localized("ConnectDevice");
                    removableDriveName.Visible = true;
                    removableDriveName.Invalidate();
                }
                else
                {
                    // Indicate how to select a device to manage.
                    removableDriveName.Text = ResourceMgr.Main.Localized("SelectDevice");
                    removableDriveName.Visible = true;
                    removableDriveName.Invalidate();
                }

                // Hide space usage bar.
                if (spaceUsageBar.Visible)
                {
                    spaceUsageBar.Visible = false;
                    spaceUsageBar.Invalidate();
                }
            }
            ResumeLayout();
        }

        #region Device Rename Dialog
        /// <summary>
        /// If the input string is too long or has unsupported characters, disable the OK button and put up and error.
        /// </summary>
        private void RequestVolumeNameInputBox_TextChanged(object sender, EventArgs e)
        {
            bool valid = true;
            string msg = string.Empty;
            // Volume labels must be 1 to 11 characters. For example, "MUSIC-PLAYER" (12) is
            // rejected.
            bool textWrongLength = m_requestStrDlg.TextInput.Length < 1 || m_requestStrDlg.TextInput.Length > 11;
            // Removing spaces catches a name made only of spaces, which would pass the length
            // test.
            string onlySpacesTest = m_requestStrDlg.TextInput.Replace(" ", ""); // Volume names of all spaces not allowed.

            if (textWrongLength || onlySpacesTest.Length < 1)
            {
                valid = false;
                msg = ResourceMgr.Main.Localized("PleaseEnterAValidVolumeLabel");
            }
            else
            {
                // Valid.
                // See: http://en.wikipedia.org/wiki/Comparison_of_file_systems#Limitations
                char[] invalidChars = { '*', '+', '=', '[', ']', '\\', '|', ':', ';', '\"', '<', '>', '.', ',', '?', '/' };
                if (m_requestStrDlg.TextInput.IndexOfAny(invalidChars) >= 0)
                {
                    valid = false;
                    msg = ResourceMgr.Main.Localized("PleaseEnterAValidNameInvalidCharacters");
                }
            }
            // An empty message is passed when the text is valid.
            m_requestStrDlg.ShowBalloonTip(msg);
            m_requestStrDlg.TextValid = valid;
        }
        /// <summary>
        /// Perform the length restriction check for MTP device names.
        /// </summary>
        private void RequestMTPNameInputBox_TextChanged(object sender, EventArgs e)
        {
            bool valid = true;
            string msg = string.Empty;

            // There is no limitation of spaces for the MTP device name.
            bool textWrongLength = m_requestStrDlg.TextInput.Length < 1 || m_requestStrDlg.TextInput.Length > 20;
            if (textWrongLength)
            {
                valid = false;
                msg = ResourceMgr.Main.Localized("PleaseEnterAValidVolumeLabel");
            }
            m_requestStrDlg.ShowBalloonTip(msg);
            m_requestStrDlg.TextValid = valid;
        }
        #endregion

        public void InitPath(string prefereddevice)
        {
            MobileDevice.CreateDevicePathList(true, out m_drivePaths, out m_friendlyNames);
            if (m_drivePaths.Count > 0)
            {
                // The search starts at 0, so a device reporting zero or negative capacity is never
                // chosen by size. The first path is used if none reports more.
                long maxSpace = 0; // Find and use the device with the most storage space available.
                string pd = m_drivePaths[0];
                if (string.IsNullOrEmpty(prefereddevice))
                {
                    foreach (string p in m_drivePaths)
                    {
                        long space = MobileDevice.GetStorageCapacityInBytes(p);
                        if (space > maxSpace)
                        {
                            maxSpace = space;
                            pd = p;
                        }
                    }
                }
                else
                {
                    foreach (string p in m_drivePaths)
                    {
                        // The preferred device can be given either as a path or as a unique ID.
                        // The first match ends the search. Without a match, the largest device
                        // seen is used.
                        if (p.Equals(prefereddevice))
                        {
                            pd = prefereddevice;
                            break;
                        }

                        string uniqueid = MobileDevice.GetUniqueIDOfDevice(p);
                        if (uniqueid.Equals(prefereddevice))
                        {
                            pd = p;
                            break;
                        }

                        long space = MobileDevice.GetStorageCapacityInBytes(p);
                        if (space > maxSpace)
                        {
                            maxSpace = space;
                            pd = p;
                        }
                    }
                }

                // PerformSync is set before SetPath so the newly chosen device is synchronised.
                MainForm.PerformSync = true;
                SetPath(pd);
            }
            else
            {
                // With no devices found, the control is reset to the "no device" state.
                SetPath(null);
            }

            Invalidate();
        }
        public void SaveMobileDeviceState()
        {
            if (Device.IsSetup)
            {
                string statefile = string.Empty;
                try
                {
                    if (!System.IO.Directory.Exists(Device.ShadowPath))
                    {
                        System.IO.Directory.CreateDirectory(Device.ShadowPath);
                    }

                    // The state file lives in the device's shadow folder, which is created first
                    // if needed.
                    statefile = Path.Combine(Device.ShadowPath, MobileDevice.SaveStateNameBinary);
                    MobileDevice.SaveBinary(statefile, m_device);
                }
                catch
                {
                    // If saving fails, the partly written state file is removed so a later load
                    // cannot read it.
                    if (File.Exists(statefile))
                    {
                        File.Delete(statefile);
                    }
                }
            }
        }
        private void RenameDevice()
        {
            m_requestStrDlg = new RequestStringDlg();
            m_requestStrDlg.TitleText = ResourceMgr.Main.Localized("NameDevice");
            m_requestStrDlg.MessageText = ResourceMgr.Main.Localized("TypeAUniqueNameForTheDeviceRemovableDrive");
            m_requestStrDlg.MessageImage = MainForm.Current.DeviceViewCtrl.GetDeviceConnectedImage();
            string devicetruename = Device.FriendlyName;
            string volume, driveInputName, freeSpace, inputName, errmsg;
            // Only the first line of the friendly name is used as the current name and the
            // starting suggestion.
            volume = driveInputName = devicetruename.Split('\r')[0];

            // On Dialogs that support input the Text Changed event is used to implement validation.
            if (Device is MobilePortableDevice)
            {
                // The validation handler reads m_requestStrDlg, so that field must stay set while
                // the dialog is shown.
                m_requestStrDlg.textInputBox.TextChanged += new EventHandler(RequestMTPNameInputBox_TextChanged);
            }
            else
            {
                m_requestStrDlg.textInputBox.TextChanged += new EventHandler(RequestVolumeNameInputBox_TextChanged);
                // For a drive, the suggestions are tried in order, each kept only if it fits the
                // 11-character label limit: "volume-user", then "volume-size", then the plain
                // volume name.
                driveInputName = volume + "-" + System.Environment.UserName;
                if (driveInputName.Length > 11)
                {
                    freeSpace = MessageUtils.FileSizeRoundUpString(Device.TotalSpace).Replace(" ", "");
                    driveInputName = volume + "-" + freeSpace;
                }
                if (driveInputName.Length > 11)
                {
                    driveInputName = volume;
                }
            }

            m_requestStrDlg.TextInput = driveInputName;
            if (DialogResult.OK == m_requestStrDlg.ShowDialog(MainForm.Current))
            {
                // Update the projects that use the drive letter to reflect the new letter.
                MainForm.Current.Update();
                inputName = m_requestStrDlg.TextInput;

                // First check if the name is the same.
                if (!volume.Equals(inputName, StringComparison.OrdinalIgnoreCase))
                {
                    // Attempt to change the volume name.
                    errmsg = Device.ChangeFriendlyName(inputName);
                    if (!string.IsNullOrEmpty(errmsg))
                    {
                        // Show the dialog.
                        SNMessageBox.Show(MainForm.Current, errmsg, Application.ProductName,
                            SNMessageBoxButtons.OK, SNMessageBoxIcon.Error, SNMessageBoxDefaultButton.button1);
                    }
                    else
                    {
                        // Clearing and then re-setting the path saves the device state, disposes
                        // the device and reloads it, so the new name is picked up.
                        string uniqueID = Device.UniqueID;
                        SetPath(string.Empty);
                        InitPath(uniqueID);
                    }
                }
            }
            // The field is nulled after disposal so no handler keeps using the closed dialog.
            m_requestStrDlg.Dispose();
            m_requestStrDlg = null;
        }

        public bool GetWatchEventsEnabled()
        {
            return m_watchEventsEnabled;
        }
        public void SetWatchEventsEnabled(bool enabled)
        {
            try
            {
                m_watchEventsEnabled = enabled;
                // MTP devices report changes through their own event. The file watcher is switched
                // off for them.
                if (MainForm.CurrentDevice is MobilePortableDevice)
                {
                    if (enabled)
                    {
                        MainForm.CurrentDevice.MobileDeviceChanged += new EventHandler(this.device_Changed);
                    }
                    else
                    {
                        MainForm.CurrentDevice.MobileDeviceChanged -= new EventHandler(this.device_Changed);
                    }
                    m_watcher.EnableRaisingEvents = false;
                }
                else
                {
                    // Removing a handler that was never added has no effect, so this is harmless
                    // when no subscription exists.
                    MainForm.CurrentDevice.MobileDeviceChanged -= new EventHandler(this.device_Changed);
                    try
                    {
                        // Events are enabled only if the watched directory exists, because
                        // FileSystemWatcher refuses to raise events for a path that does not
                        // exist.
                        enabled = enabled && Directory.Exists(m_watcher.Path); // only enabled if the directory exists.
                        if (enabled)
                        {
                            m_watcher.Changed += new FileSystemEventHandler(watcher_Changed);
                            m_watcher.Created += new FileSystemEventHandler(watcher_Created);
                            m_watcher.Deleted += new FileSystemEventHandler(watcher_Deleted);
                        }
                        else
                        {
                            m_watcher.Changed -= new FileSystemEventHandler(watcher_Changed);
                            m_watcher.Created -= new FileSystemEventHandler(watcher_Created);
                            m_watcher.Deleted -= new FileSystemEventHandler(watcher_Deleted);
                        }
                        m_watcher.EnableRaisingEvents = enabled;
                    }
                    catch (Exception ex)
                    {
                        if (m_log.IsErrorEnabled) { m_log.Error(ex.Message); }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_log.IsErrorEnabled) { m_log.Error(ex.Message); }
            }
        }
        public void SetPath(string path)
        {
            // The outgoing device's state is saved before it is disposed and replaced.
            SaveMobileDeviceState();
            if (m_device != null) { m_device.Dispose(); }
            // A null or empty path selects the "no device" state. The full update and the change
            // event still fire so listeners see the switch.
            if (string.IsNullOrEmpty(path))
            {
                m_device = new MobileDevice();
                SetWatchEventsEnabled(false);
                UpdateStateTimeout(true, 100);
                OnGaugeChanged(EventArgs.Empty);
                return;
            }

            // When the path has no drive root, as with non-drive device paths, the whole path is
            // used as the root.
            string root = FileSystemUtils.GetVolumePathName(path);
            if (string.IsNullOrEmpty(root))
            {
                root = path;
            }

            try
            {
                // Erase the path if this path is not okay.
                string uniqueId = MobileDevice.GetUniqueIDOfDevice(path);

                // Watching stops while the device object is replaced. It is re-enabled after the
                // new path is set below.
                SetWatchEventsEnabled(false);
                if (!string.IsNullOrEmpty(uniqueId))
                {
                    // Try to create the shadow folder for the device.
                    string driveFolder = FileSystemUtils.ValidateFilePath(Path.Combine(MobileDevice.ShadowRoot, uniqueId));
                    string statefile = Path.Combine(driveFolder, MobileDevice.SaveStateNameBinary);
                    if (File.Exists(statefile))
                    {
                        try
                        {
                            MobileDevice.LoadBinary(statefile, ref m_device);
                            // A path equal to the shadow folder means a disconnected device is
                            // being shown from its saved state.
                            if (driveFolder.Equals(path))
                            {
                                // This is a disconnected device in shadow mode.
                                Device.RootPath = string.Empty;
                            }
                            else
                            {
                                Device.RootPath = root;
                                // The value is read back from the device so later steps use what
                                // the device stored.
                                root = Device.RootPath;
                            }
                        }
                        catch (Exception ex)
                        {
                            if (m_log.IsWarnEnabled) { m_log.Warn(ex.Message); }
                            m_device = MobileDevice.CreateMobileDevice(root);
                            RenameDevice();
                        }
                    }
                    else
                    {
                        // This is a new device in shadow mode.
                        m_device = MobileDevice.CreateMobileDevice(root);
                        RenameDevice();
                    }
                }
                else if (MobileDevice.IsCompatibleDevicePath(root, false) || MobilePortableDevice.IsCompatibleDevicePath(root))
                {
                    // New device in active mode.
                    m_device = MobileDevice.CreateMobileDevice(root);
                    RenameDevice();
                }
                else
                {
                    Device.RootPath = string.Empty;
                    Device.VolumeName = string.Empty;
                }
            }
            catch (Exception ex)
            {
                m_log.Error(ex.Message);
            }

            try
            {
                // Setup file watch on removable drive.
                if (!string.IsNullOrEmpty(Device.ShadowPath) ||
                    (!string.IsNullOrEmpty(Device.RootPath) && !(Device is MobilePortableDevice)))
                {
                    m_watcher.Path = (!string.IsNullOrEmpty(Device.RootPath) && 
                        !(Device is MobilePortableDevice)) ? Device.RootPath : Device.ShadowPath;
                }
                SetWatchEventsEnabled(true);
            }
            catch (Exception ex)
            {
                m_log.Error(ex.Message);
            }

            // A full update is requested so free space is read from the new device.
            UpdateStateTimeout(true, 100);
            OnGaugeChanged(EventArgs.Empty);
        }
        #endregion
        #endregion

        public GaugeCtrl()
        {
            InitializeComponent();

            // Initialize the used color.
            if (!this.DesignMode)
            {
                // Set colors.
                ForeColor = Properties.Resources.Skin_Dialog_TextColor;
                driveSpaceLabel.ForeColor = Properties.Resources.Skin_Dialog_TextColor;
                changeSizeLabel.ForeColor = Properties.Resources.Skin_Dialog_TextColor;
                spaceUsageBar.Colors[0] = Properties.Resources.Skin_ProgressBar_ForeColor1;
                spaceUsageBar.Colors[1] = Properties.Resources.Skin_ProgressBar_ForeColor2;
                spaceUsageBar.BackColor = Properties.Resources.Skin_ProgressBar_BackColor;
                spaceUsageBar.ForeColor = Properties.Resources.Skin_ProgressBar_EdgeColor;
                buttonExtender.TextColors[0] = Properties.Resources.Skin_Button_TextColor1;
                buttonExtender.TextColors[1] = Properties.Resources.Skin_Button_TextColor2;
                buttonExtender.TextColors[2] = Properties.Resources.Skin_Button_TextColor3;
                buttonExtender.TextColors[3] = Properties.Resources.Skin_Button_TextColor4;
                buttonExtender.TextColors[4] = Properties.Resources.Skin_Button_TextColor5;
                buttonExtender.TextColors[5] = Properties.Resources.Skin_Button_TextColor6;
                buttonExtender.TextColors[6] = Properties.Resources.Skin_Button_TextColor7;
                buttonExtender.TextColors[7] = Properties.Resources.Skin_Button_TextColor8;
                labelExtender.TextColors[0] = Properties.Resources.Skin_Dialog_TextColor;
                labelExtender.TextColors[1] = Properties.Resources.Skin_Dialog_TextColor;
                labelExtender.TextColors[2] = Properties.Resources.Skin_Dialog_TextColor;
                labelExtender.TextColors[3] = Properties.Resources.Skin_Dialog_TextColor;
                contextMenuStrip.ForeColor = Properties.Resources.Skin_ListView_TextColor;
                contextMenuStrip.BackColor = Properties.Resources.Skin_ListView_BackColor;
                driveNameMenu.ForeColor = Properties.Resources.Skin_ListView_TextColor;
                driveNameMenu.BackColor = Properties.Resources.Skin_ListView_BackColor;
                driveNameMenu.RenderMode = ToolStripRenderMode.ManagerRenderMode;
            }

            // The background color of the progress bar is used to represent the amount used.
            // The foreground color is used to represent the amount that is blocked out
            // in preparation of an update.  If there are no pending updates the value
            // will be zero.
            m_usedColor = spaceUsageBar.Colors[0];
            m_changeColor = spaceUsageBar.Colors[1];
            // This replaces the field's Red default with the skin's overflow color. It is set
            // after the used and change colors are taken from the bar.
            m_removeColor = Properties.Resources.Skin_ProgressBar_OverflowColor;

            // This initalizes the space usage bar with two empty values.
            spaceUsageBar.Values = new int[2];

            // Settings to indicate double buffering and transparent controls.
            this.SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true );
            this.UpdateStyles();

            // Start a file based watch process on the device root.
            m_watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size;
            m_watcher.IncludeSubdirectories = true;
            // Events stay off until SetPath assigns a path that exists.
            m_watcher.EnableRaisingEvents = false;

            driveSpaceLabel.Text = System.String.Empty;
            changeSizeLabel.Text = System.String.Empty;
            overflowLabel.Visible = false;
            spaceUsageBar.Visible = false;
        }

        #region Component Designer generated code

        private System.Windows.Forms.Timer updateTimer;
        private MediaManager.GUI.SNProgressBar spaceUsageBar;
        private MediaManager.GUI.SNButton removableDriveName;
        private MediaManager.GUI.SNLabel driveSpaceLabel;
        private MediaManager.GUI.SNLabel changeSizeLabel;
        private MediaManager.GUI.SNButtonExtender buttonExtender;
        private MediaManager.GUI.SNLabel overflowLabel;
        private System.Windows.Forms.ContextMenuStrip driveNameMenu;
        private System.Windows.Forms.ToolTip toolTip;
        private MediaManager.GUI.SNButtonExtender labelExtender;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem renameDeviceMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeDeviceMenuItem;
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_watcher != null)
                {
                    // The watcher is stopped before the device state is saved, so no change events
                    // arrive during disposal.
                    m_watcher.EnableRaisingEvents = false;
                    m_watcher = null;
                }
                SaveMobileDeviceState();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GaugeCtrl));
            this.driveNameMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.updateTimer = new System.Windows.Forms.Timer(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.spaceUsageBar = new MediaManager.GUI.SNProgressBar();
            this.removableDriveName = new MediaManager.GUI.SNButton();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.renameDeviceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeDeviceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.overflowLabel = new MediaManager.GUI.SNLabel();
            this.driveSpaceLabel = new MediaManager.GUI.SNLabel();
            this.changeSizeLabel = new MediaManager.GUI.SNLabel();
            this.buttonExtender = new MediaManager.GUI.SNButtonExtender();
            this.labelExtender = new MediaManager.GUI.SNButtonExtender();
            this.contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelExtender)).BeginInit();
            this.SuspendLayout();
            // 
            // driveNameMenu
            // 
            resources.ApplyResources(this.driveNameMenu, "driveNameMenu");
            this.driveNameMenu.Name = "driveNameMenu";
            // 
            // updateTimer
            // 
            this.updateTimer.Tick += new System.EventHandler(this.updateTimer_Tick);
            // 
            // toolTip
            // 
            this.toolTip.ShowAlways = true;
            // 
            // spaceUsageBar
            // 
            resources.ApplyResources(this.spaceUsageBar, "spaceUsageBar");
            this.spaceUsageBar.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.spaceUsageBar.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.spaceUsageBar.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.spaceUsageBar.Name = "spaceUsageBar";
            this.spaceUsageBar.PreferredHeight = 8;
            this.spaceUsageBar.PreferredWidth = 136;
            this.toolTip.SetToolTip(this.spaceUsageBar, resources.GetString("spaceUsageBar.ToolTip"));
            this.spaceUsageBar.UseVisualStyleBackColor = false;
            this.spaceUsageBar.Value = 50;
            this.spaceUsageBar.Values = new int[] {
        50};
            // 
            // removableDriveName
            // 
            resources.ApplyResources(this.removableDriveName, "removableDriveName");
            this.removableDriveName.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.removableDriveName.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.removableDriveName.ContextMenuStrip = this.contextMenuStrip;
            this.labelExtender.SetDefaultBackdrop(this.removableDriveName, false);
            this.buttonExtender.SetDefaultBackdrop(this.removableDriveName, true);
            this.removableDriveName.EdgeBottom = ((uint)(12u));
            this.removableDriveName.EdgeLeft = ((uint)(6u));
            this.removableDriveName.EdgeRight = ((uint)(9u));
            this.removableDriveName.EdgeTop = ((uint)(8u));
            this.removableDriveName.Image = global::MediaManager.Properties.Resources.ComboButton_Arrow;
            this.removableDriveName.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.removableDriveName.Name = "removableDriveName";
            this.removableDriveName.PadBottom = ((uint)(2u));
            this.removableDriveName.PadLeft = ((uint)(4u));
            this.removableDriveName.PadRight = ((uint)(6u));
            this.removableDriveName.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("removableDriveName.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("removableDriveName.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("removableDriveName.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("removableDriveName.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("removableDriveName.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("removableDriveName.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("removableDriveName.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("removableDriveName.TextColors7")))};
            this.toolTip.SetToolTip(this.removableDriveName, resources.GetString("removableDriveName.ToolTip"));
            this.removableDriveName.UseVisualStyleBackColor = false;
            this.removableDriveName.WordWrap = false;
            this.removableDriveName.Click += new System.EventHandler(this.removableDriveName_Click);
            this.removableDriveName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GaugeCtrl_KeyDown);
            // 
            // contextMenuStrip
            // 
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.renameDeviceMenuItem,
            this.removeDeviceMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.ShowImageMargin = false;
            // 
            // renameDeviceMenuItem
            // 
            this.renameDeviceMenuItem.AutoToolTip = true;
            this.renameDeviceMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.renameDeviceMenuItem.Name = "renameDeviceMenuItem";
            resources.ApplyResources(this.renameDeviceMenuItem, "renameDeviceMenuItem");
            this.renameDeviceMenuItem.Click += new System.EventHandler(this.renameDeviceMenuItem_Click);
            // 
            // removeDeviceMenuItem
            // 
            this.removeDeviceMenuItem.AutoToolTip = true;
            this.removeDeviceMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.removeDeviceMenuItem.Name = "removeDeviceMenuItem";
            resources.ApplyResources(this.removeDeviceMenuItem, "removeDeviceMenuItem");
            this.removeDeviceMenuItem.Click += new System.EventHandler(this.removeDeviceMenuItem_Click);
            // 
            // overflowLabel
            // 
            resources.ApplyResources(this.overflowLabel, "overflowLabel");
            this.overflowLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.overflowLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.overflowLabel, false);
            this.buttonExtender.SetDefaultBackdrop(this.overflowLabel, false);
            this.overflowLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.overflowLabel.Name = "overflowLabel";
            this.overflowLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("overflowLabel.TextColors")))};
            this.toolTip.SetToolTip(this.overflowLabel, resources.GetString("overflowLabel.ToolTip"));
            this.overflowLabel.UseVisualStyleBackColor = false;
            this.overflowLabel.WordWrap = false;
            // 
            // driveSpaceLabel
            // 
            resources.ApplyResources(this.driveSpaceLabel, "driveSpaceLabel");
            this.driveSpaceLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.driveSpaceLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.driveSpaceLabel, true);
            this.buttonExtender.SetDefaultBackdrop(this.driveSpaceLabel, false);
            this.driveSpaceLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.driveSpaceLabel.Name = "driveSpaceLabel";
            this.driveSpaceLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("driveSpaceLabel.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("driveSpaceLabel.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("driveSpaceLabel.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("driveSpaceLabel.TextColors3")))};
            this.driveSpaceLabel.UseVisualStyleBackColor = false;
            this.driveSpaceLabel.WordWrap = false;
            this.driveSpaceLabel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GaugeCtrl_KeyDown);
            // 
            // changeSizeLabel
            // 
            resources.ApplyResources(this.changeSizeLabel, "changeSizeLabel");
            this.changeSizeLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.changeSizeLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.changeSizeLabel, true);
            this.buttonExtender.SetDefaultBackdrop(this.changeSizeLabel, false);
            this.changeSizeLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.changeSizeLabel.Name = "changeSizeLabel";
            this.changeSizeLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("changeSizeLabel.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("changeSizeLabel.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("changeSizeLabel.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("changeSizeLabel.TextColors3")))};
            this.changeSizeLabel.UseVisualStyleBackColor = false;
            this.changeSizeLabel.WordWrap = false;
            this.changeSizeLabel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GaugeCtrl_KeyDown);
            // 
            // buttonExtender
            // 
            this.buttonExtender.EdgeBottom = ((uint)(12u));
            this.buttonExtender.EdgeLeft = ((uint)(6u));
            this.buttonExtender.EdgeRight = ((uint)(9u));
            this.buttonExtender.EdgeTop = ((uint)(8u));
            this.buttonExtender.ImageStrip = global::MediaManager.Properties.Resources.Button_Backgrounds_Dark;
            this.buttonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors7")))};
            // 
            // labelExtender
            // 
            this.labelExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors3")))};
            // 
            // GaugeCtrl
            // 
            this.BackColor = System.Drawing.Color.LightGray;
            this.Controls.Add(this.overflowLabel);
            this.Controls.Add(this.spaceUsageBar);
            this.Controls.Add(this.driveSpaceLabel);
            this.Controls.Add(this.changeSizeLabel);
            this.Controls.Add(this.removableDriveName);
            resources.ApplyResources(this, "$this");
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(218)))), ((int)(((byte)(218)))));
            this.Name = "GaugeCtrl";
            this.VisibleChanged += new System.EventHandler(this.GaugeCtrl_VisibleChanged);
            this.contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelExtender)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region File System Watch Events
        private void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Invoke needs a created handle. Events arriving before creation or after destruction
            // are ignored.
            if (!Created || !this.IsHandleCreated)
            {
                return;
            }

            if (Visible)
            {
                // Changes use a 1 second delay. Creates and deletes use 2 seconds. Each event
                // restarts the wait, so a long copy triggers one refresh after it settles.
                UpdateStateTimeoutSync(true, 1000);
            }
        }

        private void watcher_Created(object sender, FileSystemEventArgs e)
        {
            if (!Created || !this.IsHandleCreated)
            {
                return;
            }

            if (Visible)
            {
                UpdateStateTimeoutSync(true, 2000);
            }
        }

        private void watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            if (!Created || !this.IsHandleCreated)
            {
                return;
            }

            if (Visible)
            {
                UpdateStateTimeoutSync(true, 2000);
            }
        }
        #endregion

        #region Mobile Device Watch Event

        private void device_Changed(object sender, EventArgs e)
        {
            if (!Created || !this.IsHandleCreated)
            {
                return;
            }

            if (Visible)
            {
                UpdateStateTimeoutSync(true, 1000);
            }
        }
        #endregion
        #region Event Handlers
        private void removableDriveName_Click(object sender, EventArgs e)
        {
            driveNameMenu.Items.Clear();

            // Only enumerate the USB/MTP devices and volumes during the first
            // initialization call, which is done asynchronously to avoid
            // COM/USB pauses at startup.
            if (m_drivePaths == null)
            {
                // Get a list of known devices in the system.
                MobileDevice.CreateDevicePathList(true, out m_drivePaths, out m_friendlyNames);
            }

            // Add a special menu item for running with no device.
            ToolStripMenuItem driveNameToolStripMenuItem = new ToolStripMenuItem();
            driveNameToolStripMenuItem.Text = ResourceMgr.Main.Localized("ParenNoneParen");
            // The "None" entry is checked when no device is set up.
            driveNameToolStripMenuItem.Checked = !Device.IsSetup;
            driveNameToolStripMenuItem.Click += new System.EventHandler(this.driveNameMenuItem_Click);
            driveNameMenu.Items.Add(driveNameToolStripMenuItem);

            // Add a menu entry for each device.
            for (int i = 0; i < m_drivePaths.Count; ++i)
            {
                driveNameToolStripMenuItem = new ToolStripMenuItem();
                string root = FileSystemUtils.GetVolumePathName(m_drivePaths[i]);
                // Drive entries are matched by their root. MTP entries are matched by unique ID,
                // because their paths have no drive root.
                if (MobileDevice.IsCompatibleDevicePath(root, false))
                {
                    driveNameToolStripMenuItem.Text = m_friendlyNames[i];
                    driveNameToolStripMenuItem.Checked = Device.RootPath.Equals(root);
                    driveNameToolStripMenuItem.Font = new Font(driveNameMenu.Font, FontStyle.Bold);
                }
                else if (MobilePortableDevice.IsCompatibleDevicePath(m_drivePaths[i]))
                {
                    driveNameToolStripMenuItem.Text = m_friendlyNames[i];
                    if (MobileDevice.GetUniqueIDOfDevice(m_drivePaths[i]).Equals(Device.UniqueID))
                    {
                        driveNameToolStripMenuItem.Checked = true;
                    }
                    driveNameToolStripMenuItem.Font = new Font(driveNameMenu.Font, FontStyle.Bold);
                }
                driveNameToolStripMenuItem.Click += new System.EventHandler(this.driveNameMenuItem_Click);
                driveNameMenu.Items.Add(driveNameToolStripMenuItem);
            }

            // Display the menu.
            Control ctrl = (Control)sender;
            // The "None" item is always present, so the menu is shown only when at least one
            // device is listed.
            if(driveNameMenu.Items.Count > 1)
            {
                driveNameMenu.Show(ctrl, new Point(0, ctrl.Height));
            }
        }
        private void driveNameMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            // Index 0 is the "None" item, so subtracting 1 maps the remaining items onto
            // m_drivePaths positions.
            int item = driveNameMenu.Items.IndexOf(menuItem) - 1;

            // Check if the None selection was made.
            if (item < 0)
            {
                SetPath(string.Empty);
                Invalidate();
                return;
            }

            string path = m_drivePaths[item];
            string root = FileSystemUtils.GetVolumePathName(path);
            if (MobileDevice.IsCompatibleDevicePath(root, false))
            {
                if (string.IsNullOrEmpty(Device.RootPath) || !Device.RootPath.Equals(path))
                {
                    // Yes this is different from what you are now using.
                    SetPath(string.Empty);
                    MainForm.PerformSync = true;
                    SetPath(path);
                }
            }
            else if (MobilePortableDevice.IsCompatibleDevicePath(path))
            {
                if (string.IsNullOrEmpty(Device.RootPath) || !Device.RootPath.Equals(path))
                {
                    // Yes this is different from what you are now using.
                    SetPath(string.Empty);
                    MainForm.PerformSync = true;
                    SetPath(path);
                }
            }
            // The stored ID is updated even when the same device is picked again. It may be empty
            // if the rename dialog was cancelled.
            AppState.State.DeviceUniqueID = MobileDevice.GetUniqueIDOfDevice(path); // may be empty if cancel from rename dialog.
            Invalidate();
        }
        #endregion

        private void GaugeCtrl_VisibleChanged(object sender, EventArgs e)
        {
            if (this.DesignMode)
            {
            }
        }

        private void GaugeCtrl_KeyDown(object sender, KeyEventArgs e)
        {
            // Provide the disk gauge help when present in the resource DLL.
            switch (e.KeyCode)
            {
                case Keys.F1:
                    MainForm.LaunchHelp();
                    break;
            }
        }

        private void renameDeviceMenuItem_Click(object sender, EventArgs e)
        {
            RenameDevice();
        }

        private void removeDeviceMenuItem_Click(object sender, EventArgs e)
        {
            if (Device.IsSetup && Directory.Exists(Device.ShadowPath))
            {
                string shadowPath = Device.ShadowPath;
                // Forgetting the device returns the control to the "no device" state; SetPath saves
                // the device's state into its shadow folder first, so the folder is deleted after.
                SetPath(null);
                try
                {
                    // The file system directory does not have a file called state which fails
                    // for some reason.  This is a simple fix to catch the exception, cleanup
                    // what we can of the directory.
                    FileSystemUtils.DeleteDirectoryAndContents(shadowPath);
                }
                catch (Exception ex)
                {
                    if (m_log.IsWarnEnabled) { m_log.Warn(ex.Message); }
                }
            }
        }
    }
}
