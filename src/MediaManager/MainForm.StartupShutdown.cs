/*
 * Starts up and shuts down the main media window, and keeps its two transfer buttons in step with
 * the selected tab. The constructor loads the GUI skin, builds the designer controls and then
 * calls InitApp. InitApp checks disk space, opens or resets the media library database, restores
 * the window size and tab, loads the four job managers, registers shell and power notifications,
 * and creates the file-format kernel and the portable device manager. ShutdownApp undoes this
 * roughly in reverse, and persists state through AppState.State and m_configMgr, including a flag
 * that marks an interrupted database open so the next start resets it. UpdateButtonStates works
 * out both buttons from the selected tab, its view control, the device view and whether the player
 * is visible.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;


using PortableDeviceApiLib;
using IPortableDeviceManager = PortableDeviceApiLib.IPortableDeviceManager;

using MediaManager;
using MediaManager.GUI;
using MediaManager.WpdApi;
using MediaManager.Utils;
using MediaManager.Feeds;
using MediaManager.Properties;
using Win32=MediaManager.Utils.Win32;
using ResourceMgr=MediaManager.GUI.ResourceMgr;

using log4net;
using Microsoft.Win32;


using RssCacheMgr = RSS.RssCacheMgr;
using RssItem = RSS.RssItem;

using Sony.MediaSoftware.Kernel;

using MediaManager.Dialogs;

namespace MediaManager
{
    public partial class MainForm : SNForm
    {
        protected bool                    m_performNetnotify     = true;
        protected bool                    m_checkForQuicktime    = true;

        /// <summary>
        /// Path passed to the constructor; it stays empty when the form is built through the
        /// parameterless constructor or in the designer.
        /// </summary>
        protected string                  m_rssFileNamePath      = string.Empty;

        /// <summary>
        /// Shell change-notification helper; InitApp registers it against this form's window handle
        /// for drive add and remove, media insert and remove, folder rename and interrupt events.
        /// </summary>
        protected Shell32                 notifications          = new Shell32();

        protected string                  m_trayIconTag          = ResourceMgr.String("AnimLogo{0}");
        protected int                     m_trayIconInc          = 1;

        /// <summary>
        /// Tab index to restore, chosen by InitApp from the saved ModeTabIndex; it is -1 until
        /// then.
        /// </summary>
        protected int                     m_restoreTabIdx        = -1;

        protected bool                    m_runSearchIndex       = true;

#region Form Functions
        /// <summary>
        /// Chains to the main constructor with an empty RSS path.
        /// </summary>
        public MainForm() : this(string.Empty)
        {
        }

        /// <summary>
        /// Builds the form in a fixed order: the skin assembly first, then the designer controls,
        /// then InitApp and the setup that reads skin colors. In the designer, the skin and app
        /// startup steps are skipped, and only the controls and paint styles are set up.
        /// </summary>
        public MainForm(string rssFileNamePath)
        {
            // Set first, so the instance is reachable through Current for the rest of
            // construction.
            Current = this;

            // Startup timings are logged as the time elapsed since m_appTimer.
            m_log.InfoFormat("MainForm() - Start {0}", DateTime.Now - m_appTimer);


            // Raises the UI thread to the highest priority for the rest of its life; nothing here
            // lowers it again.
            System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Highest;

            // Only holding Ctrl while Caps Lock is on at launch turns on AllowFakeDevices; either
            // one alone has no effect.
            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {
                if (IsKeyLocked(Keys.Capital))
                {
                    AppState.State.AllowFakeDevices = true;
                }
            }

            if (!DesignMode)
            {
                SplashSetStatus(ResourceMgr.Main.Localized("LoadingGUIImages"));

                m_rssFileNamePath = rssFileNamePath;

                // Runs before InitializeComponent and before any Resources.Skin_ value below is
                // read, so those lookups resolve against the assembly InitAppSkin picks.
                InitAppSkin();
            }

            InitializeComponent();

            if (!DesignMode)
            {
                // Reads a skin color, which is why it comes after both InitAppSkin and
                // InitializeComponent.
                modeTabHeader.BackColor                           = Resources.Skin_ModeTabHeader_BackColor;


                // InitApp may call Close on low disk space and return early; the constructor still
                // goes on with the steps after it.
                InitApp();


                // RegisterWindowMessage returns a system-wide message number for the given name,
                // the same in every process that registers that name; the number is kept so
                // incoming messages can be matched against it.
                m_queryCancelAutoPlayMsgID = (int)Win32.RegisterWindowMessage(ResourceMgr.String("QueryCancelAutoPlay"));

                // The window caption and the tray icon tooltip both show ApplicationName.
                Text = ApplicationName;

                notifyIcon.Text                                   = ApplicationName;

                SetupSkinColorForToolStripMenus();

                // Turn off the panel info title and splitter for the banner ad on startup...
                bannerPanel.Visible                               = false;
                bannerHorzSplitter.Visible                        = false;

                // Hooks the banner browser's navigation-complete and navigation-error events to
                // this form's handlers.
                bannerWebBrowseCtrl.NavigateComplete2Handler     += new SNWebBrowseCtrl.NavigateComplete2(bannerWebBrowseCtrl_NavigateComplete2Handler);
                bannerWebBrowseCtrl.NavigateErrorHandler         += new SNWebBrowseCtrl.NavigateError(bannerWebBrowseCtrl_NavigateErrorHandler);

                SplashSetStatus(ResourceMgr.Main.Localized("CreatingWindows"));
            }

            // Paints the whole form in WM_PAINT with double buffering and no separate background
            // erase, which reduces flicker; UpdateStyles applies the new style bits to the window.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();

            m_log.InfoFormat("MainForm() - End {0}", DateTime.Now - m_appTimer);
        }
#endregion

        /// <summary>
        /// Does the startup work that needs the designer controls and the persisted AppState, and
        /// is called from the constructor after InitializeComponent. Apart from the low-disk exit,
        /// each step runs even when an earlier optional step failed and was logged.
        /// </summary>
        public void InitApp()
        {
            m_log.InfoFormat("InitApp - Start {0}", DateTime.Now - m_appTimer);

            ulong freeBytesAvailableToCaller = 0;
            ulong totalNumberOfBytes = 0;
            ulong totalNumberOfFreeBytes = 0;

            // If the query throws, the three values stay 0, so the check below treats the disk as
            // full.
            try
            {
                FileSystemUtils.GetDiskFreeSpaceEx(Path.GetPathRoot(AppState.State.ShadowRoot), 
                        out totalNumberOfFreeBytes, 
                        out totalNumberOfBytes, 
                        out freeBytesAvailableToCaller);
            }
            catch (Exception ex)
            {
                m_log.Warn(ex.Message);
            }

            // 10UL * 1024 * 1024 is 10,485,760 bytes; for example, with 9 MB free the user sees an
            // error and the form closes.
            if (totalNumberOfFreeBytes < (10UL * 1024 * 1024))
            {
                SNMessageBox.Show(this, ResourceMgr.Main.Localized("NotEnoughDiskSpaceAvailable"), Application.ProductName, SNMessageBoxButtons.OK, SNMessageBoxIcon.Error);
                // Close() does not return from InitApp by itself, so the rest of initialization
                // is skipped explicitly after the message box.
                Close();
                return;
            }

            m_log.InfoFormat("Open Perst DB - Start {0}", DateTime.Now - m_appTimer);

            // Updates resources needed at startup and opens MediaItem.Library
            if (AppState.State.UseMediaItemCache)
            {
                // A config reset, or a flag left set by an interrupted open on the last run, both
                // lead to a full Reset instead of an Open.
                if (m_resetConfig || AppState.State.MediaLibraryDBFlag)
                {
                    // Setting LastSearchIndexRun to DateTime.MinValue records the search index as
                    // never having run, alongside the database being rebuilt.
                    if (AppState.State.MediaLibraryDBFlag)
                    {
                        m_log.Warn("Last run could not open MediaLibraryDB, so resetting now.");
                        AppState.State.LastSearchIndexRun = DateTime.MinValue;
                        AppState.State.MediaLibraryDBFlag = false;
                    }
                    m_log.Info("Reset DB");
                    SplashSetStatus(ResourceMgr.Main.Localized("ResettingMediaCache"));
                    MediaItem.LibraryDB.Reset();
                }
                else
                {
                    SplashSetStatus(ResourceMgr.Main.Localized("OpeningMediaCache"));

                    try
                    {
                        // Set the flag because when Open() needs to delete an incompatible DB, Windows restart can leave file in a corrupt state, 
                        // and the next Open() then crashes hard.  So if the flag is still set the next time we run, we know to Reset() the DB to get rid of the bad file. 
                        AppState.State.MediaLibraryDBFlag = true;
                        // Save and PushToPermanentStorage must both finish before Open, so the
                        // flag is already in storage if the process dies inside Open.
                        AppState.State.Save(m_configMgr);
                        m_configMgr.PushToPermanentStorage();

                        // On success the flag is cleared in memory only; it reaches storage when
                        // AppState is next saved.
                        MediaItem.LibraryDB.Open("");

                        AppState.State.MediaLibraryDBFlag = false;
                    }
                    catch (Exception ex)
                    {
                        m_log.Error("Error on MediaItem.LibraryDB.Open " + ex.Message);
                        // Any failure to open falls back to Reset, so startup continues with an
                        // empty database instead of stopping.
                        MediaItem.LibraryDB.Reset();
                    }

                }
            }

            m_log.InfoFormat("Open Perst DB - End   {0}", DateTime.Now - m_appTimer);

            // Resize the window as specified by the saved user information
            m_restoreMaximizedWindow = (AppState.State.SaveWindowState == FormWindowState.Maximized);
            // For a maximized window only the state is kept; the saved rectangle is used only for
            // a normal window.
            if (m_restoreMaximizedWindow == false)
            {
                Rectangle workingArea;

                // A saved width of 200 or less, such as an empty rectangle of width 0, is treated
                // as no saved size.
                if (AppState.State.SaveWindowRect.Width > 200)
                {
                    m_restoreWindowRect = AppState.State.SaveWindowRect;
                }
                else
                {
                    // Auto-resize
                    workingArea = Screen.FromControl(this).WorkingArea;

                    // Clips the form's current bounds to its screen's working area. For example, a
                    // 1400-wide form on a 1280-wide working area with the same left edge is cut to
                    // 1280, so the window starts fully visible.
                    workingArea.Intersect(Bounds);

                    Bounds = workingArea;
                }

            }

            // Ok, this is a little tricksy, cause we don't want to overwrite the user selected tab, but we need to know
            // it even though the db data may be bad, so we store it in a seperate variable.
            if (AppState.State.ModeTabIndex >= 0 &&
                AppState.State.ModeTabIndex < (modeTabHeader.Controls.Count - 1))
            {
                // With 10 tab controls, saved indices 0 to 8 are restored as they are; 9, negative
                // values and larger values fall back to tab 2.
                m_restoreTabIdx = Math.Min(AppState.State.ModeTabIndex, modeTabHeader.Controls.Count - 1);
            }
            else
            {
                m_restoreTabIdx = 2;
            }

            m_log.InfoFormat("RSS CacheMgr - Start {0}", DateTime.Now - m_appTimer);
            // Takes the shared RSS cache instance, which a config reset below empties.
            m_rssCacheMgr = RssCacheMgr.Instance;
            m_log.InfoFormat("RSS CacheMgr - End   {0}", DateTime.Now - m_appTimer);

            m_log.InfoFormat("Load Job Managers - Start {0}", DateTime.Now - m_appTimer);
            // Load Job Managers
            if (m_resetConfig)
            {
                // On a config reset, the managers are loaded through the overloads that take an
                // empty first argument, and the RSS cache is cleared with them; otherwise the
                // overloads without that argument are used.
                TranscodeMgr.Load("", ref m_transcodeMgr, this);
                TransferMgr.Load("", ref m_transferMgr, this);
                DownloadMgr.Load("", ref m_downloadMgr, this);
                UpdateFeedMgr.Load("", ref m_updateFeedMgr, this);

                m_rssCacheMgr.Clear();
            }
            else
            {
                TranscodeMgr.Load(ref m_transcodeMgr, this);
                TransferMgr.Load(ref m_transferMgr, this);
                DownloadMgr.Load(ref m_downloadMgr, this);
                UpdateFeedMgr.Load(ref m_updateFeedMgr, this);
            }
            m_log.InfoFormat("Load Job Managers - End   {0}", DateTime.Now - m_appTimer);

            m_log.InfoFormat("Misc setup - Start {0}", DateTime.Now - m_appTimer);
            // The download concurrency limit comes from AppState and is set after DownloadMgr has
            // been loaded. Reading Handle in the registration below creates the window handle if
            // it does not exist yet.
            DownloadMgr.MaxActiveJobs                = AppState.State.MaxDownloadJobs;

            // Register for change notify
            notifications.RegisterChangeNotify(Handle, Shell32.CSIDL.NONE, Shell32.SHCNE.SHCNE_INTERRUPT | Shell32.SHCNE.SHCNE_RENAMEFOLDER | Shell32.SHCNE.SHCNE_DRIVEADD | Shell32.SHCNE.SHCNE_DRIVEREMOVED | Shell32.SHCNE.SHCNE_MEDIAREMOVED | Shell32.SHCNE.SHCNE_MEDIAINSERTED, true);

            // Load PMMK
            if (m_pmmk == null)
            {
                // The kernel is built only when none exists. If its constructor throws, the error
                // is logged and m_pmmk stays null, which ShutdownApp checks before disposing.
                SplashSetStatus(ResourceMgr.Main.Localized("InitializingFileFormatPlugins"));

                try 
                {
                    m_log.InfoFormat("PmmkKernel Load - Start {0}", DateTime.Now - m_appTimer);

                    m_pmmk = new PmmkKernel();
                    m_log.InfoFormat("PmmkKernel Load - End   {0}", DateTime.Now - m_appTimer);
                } 
                catch (Exception e)
                {
                    m_log.Error("Constructing PmmKernel", e);
                }
            }

            // Create app data thumbnail path
            if (!Directory.Exists(AppConsts.ThumbnailImageCachePath))
            {
                // CreateDirectory builds the whole path, including any missing parent folders.
                Directory.CreateDirectory(AppConsts.ThumbnailImageCachePath);
            }
            m_log.InfoFormat("Misc setup - End   {0}", DateTime.Now - m_appTimer);

            m_log.InfoFormat("Create portable device manager - Start {0}", DateTime.Now - m_appTimer);
            // Paired with ClosePortableDeviceManager in ShutdownApp.
            PortableDevice.CreatePortableDeviceManager();
            m_log.InfoFormat("Create portable device manager - End {0}", DateTime.Now - m_appTimer);

            // Removed at the start of ShutdownApp by a new delegate for the same method, which
            // matches this one because delegates compare by target and method.
            PowerModeChanged += new Microsoft.Win32.PowerModeChangedEventHandler(MainForm_PowerModeChanged);

            m_log.InfoFormat("InitApp - End   {0}", DateTime.Now - m_appTimer);
        }

        /// <summary>
        /// Pumps pending messages, then handles each of the four job managers in its own try block,
        /// so one failure does not stop the others, and skips any null manager. With saveState
        /// true, each manager is saved through JobMgr.Save; with false, its jobs are resumed,
        /// aborted, waited for and cleared, in that order.
        /// </summary>
        protected void ShutdownJobManagers(bool saveState)
        {
            Application.DoEvents();

            try
            {
                if (TranscodeMgr != null)
                {
                    if (saveState)
                        JobMgr.Save(TranscodeMgr);
                    else
                    {
                        // Clear comes after WaitForCompletion, so the job list is emptied only
                        // once the wait for the aborted jobs has returned; the other managers
                        // follow the same four steps.
                        TranscodeMgr.Resume();
                        TranscodeMgr.AbortAll();
                        TranscodeMgr.WaitForCompletion();
                        TranscodeMgr.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                m_log.Error("Exception occurred while trying to save transcodeMgr state.", e);
            }

            try
            {
                if (TransferMgr != null)
                {
                    if (saveState)
                        JobMgr.Save(TransferMgr);
                    else
                    {
                        TransferMgr.Resume();
                        TransferMgr.AbortAll();
                        TransferMgr.WaitForCompletion();
                        TransferMgr.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                m_log.Error("Exception occurred while trying to save transferMgr state.", e);
            }

            try
            {
                if (DownloadMgr != null)
                {
                    if (saveState)
                        JobMgr.Save(DownloadMgr);
                    else
                    {
                        DownloadMgr.Resume();
                        DownloadMgr.AbortAll();
                        DownloadMgr.WaitForCompletion();
                        DownloadMgr.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                m_log.Error("Exception occurred while trying to save downloadMgr state.", e);
            }

            try
            {
                if (UpdateFeedMgr != null)
                {
                    if (saveState)
                        JobMgr.Save(UpdateFeedMgr);
                    else
                    {
                        UpdateFeedMgr.Resume();
                        UpdateFeedMgr.AbortAll();
                        UpdateFeedMgr.WaitForCompletion();
                        UpdateFeedMgr.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                m_log.Error("Exception occurred while trying to save downloadMgr state.", e);
            }
        }

        /// <summary>
        /// Shuts down the music, video, photo, CD rip and feed views in a fixed order; it is
        /// virtual so a derived form can change these steps.
        /// </summary>
        protected virtual void ShutdownViewCtrls()
        {
            MusicViewCtrl.Shutdown();
            VideoViewCtrl.Shutdown();
            PhotoViewCtrl.Shutdown();
            CdRipViewCtrl.Shutdown();
            FeedViewCtrl.Shutdown();
        }


        /// <summary>
        /// Copies only the music, video and photo root folder lists into AppState; nothing reaches
        /// storage until AppState is saved.
        /// </summary>
        protected virtual void SaveViewCtrlStates()
        {
            // Save last selected folders for recall when user restarts app...
            AppState.State.MusicFolderPaths = MusicViewCtrl.RootFolderPaths;
            AppState.State.VideoFolderPaths = VideoViewCtrl.RootFolderPaths;
            AppState.State.PhotoFolderPaths = PhotoViewCtrl.RootFolderPaths;
        }

        /// <summary>
        /// Tears the application down in an order the later steps rely on: views and jobs stop
        /// before state is saved, the config is pushed to storage even when saveState is false, and
        /// the kernel is disposed last. saveState only decides whether window, view and tab state
        /// are written into AppState; here the job managers are always aborted and never saved.
        /// </summary>
        protected void ShutdownApp(bool saveState)
        {
            // Reset the time to be right before we start our shutdown, so we can measure length of shutdown process
            m_appTimer = DateTime.Now;

            PowerModeChanged -= new Microsoft.Win32.PowerModeChangedEventHandler(MainForm_PowerModeChanged);

            // Volume and mute are copied into AppState before the playlist is cleared.
            if (playerCtrl != null)
            {
                m_log.InfoFormat("Shutdown Player - Start {0}", DateTime.Now - m_appTimer);
                AppState.State.PlayerVolume = playerCtrl.Volume;
                AppState.State.PlayerMute = playerCtrl.Mute;
                PlayerCtrl.PlaylistClear();
                m_log.InfoFormat("Shutdown Player - End {0}", DateTime.Now - m_appTimer);
            }

            m_log.InfoFormat("Shutdown View Ctrls - Start {0}", DateTime.Now - m_appTimer);
            ShutdownViewCtrls();
            m_log.InfoFormat("Shutdown View Ctrls - End   {0}", DateTime.Now - m_appTimer);


            m_log.InfoFormat("Shutdown Job Managers - Start {0}", DateTime.Now - m_appTimer);
            // Always false here, so pending jobs are aborted and cleared instead of saved.
            ShutdownJobManagers(false);
            if (JobQueueCtrl != null)
            {
                // Detaches the job queue view from the managers it showed.
                JobQueueCtrl.TranscodeMgr = null;
                JobQueueCtrl.TransferMgr = null;
                JobQueueCtrl.DownloadMgr = null;
            }
            m_log.InfoFormat("Shutdown Job Managers - End   {0}", DateTime.Now - m_appTimer);

            if (m_searchIndexJob != null)
            {
                m_log.InfoFormat("searchIndex Wait for completion {0}", DateTime.Now - m_appTimer);
                // Stop our event from firing on completion
                m_searchIndexJob.CompleteHandler -= new JobCompleteHandler(SearchIndex_Completed);

                // RequestHalt only asks the job to stop; the wait happens below, after DoEvents
                // and the null check.
                m_searchIndexJob.RequestHalt();

                Application.DoEvents();
                // m_searchIndexJob could have been nulled out by one of our Application.DoEvents() calls above 
                if (m_searchIndexJob != null)
                {
                    m_searchIndexJob.WaitForCompletion();
                    m_searchIndexJob.Dispose();
                    m_searchIndexJob = null;
                }
            }


            // Follows the same unsubscribe, halt, pump, recheck, wait and dispose sequence as the
            // search index job.
            if (m_musicAnalysisJob != null)
            {
                m_log.InfoFormat("musicAnalysisJob Wait for completion {0}", DateTime.Now - m_appTimer);
                // Stop our event from firing on completion
                m_musicAnalysisJob.CompleteHandler -= new JobCompleteHandler(MusicAnalysis_Completed);

                m_musicAnalysisJob.RequestHalt();

                Application.DoEvents();
                // m_musicAnalysisJob could have been nulled out by one of our Application.DoEvents() calls above 
                if (m_musicAnalysisJob != null)
                {
                    m_musicAnalysisJob.WaitForCompletion();
                    m_musicAnalysisJob.Dispose();
                    m_musicAnalysisJob = null;
                }
            }

            m_log.InfoFormat("close down portable device manager {0}", DateTime.Now - m_appTimer);
            // Runs after the view and job shutdowns above.
            PortableDevice.ClosePortableDeviceManager();

            m_log.InfoFormat("Save AppState - Start {0}", DateTime.Now - m_appTimer);
            if (saveState)
            {
                // A maximized window updates only the state and keeps the last normal rectangle; a
                // form in the tray saves neither, so the previous values stay.
                if (WindowState == FormWindowState.Maximized)
                {
                    AppState.State.SaveWindowState = FormWindowState.Maximized;
                }
                else if (!InTray())
                {
                    AppState.State.SaveWindowRect  = new Rectangle(this.Location, this.Size);
                    AppState.State.SaveWindowState = FormWindowState.Normal;
                }

                SaveViewCtrlStates();

                // When the GoPro tab is selected, its control index minus one is stored, so index
                // 6 is saved as 5; any other tab is stored at its own index. InitApp later checks
                // the saved value against the control count.
                if (modeTabHeader.SelectedTab == goProTabButton)
                {
                    // subtract for the gopro index
                    AppState.State.ModeTabIndex = modeTabHeader.Controls.IndexOf(modeTabHeader.SelectedTab) - 1;

                }
                else
                {
                    AppState.State.ModeTabIndex = modeTabHeader.Controls.IndexOf(modeTabHeader.SelectedTab);
                }
                try
                {
                    // FirstRun is cleared only on a shutdown that saves state.
                    AppState.State.FirstRun = false;
                    AppState.State.Save(m_configMgr);
                }
                catch (Exception e)
                {
                    m_log.Error("Exception occurred while trying to save the application state.", e);
                }
            }

            try
            {
                // Runs whether or not saveState is set, so whatever was last written into
                // m_configMgr, including the database flag saved at startup, is flushed.
                m_configMgr.PushToPermanentStorage();
            }
            catch (Exception e)
            {
                m_log.Error("Exception occurred while trying to save config to permanent storage.", e);
            }
            m_log.InfoFormat("Save AppState - End   {0}", DateTime.Now - m_appTimer);

            m_log.InfoFormat("Save RSS Cache - Start {0}", DateTime.Now - m_appTimer);
            try
            {
                // A failed RSS flush is logged, and shutdown continues.
                m_rssCacheMgr.Flush();
            }
            catch (Exception e)
            {
                m_log.Error("Exception occurred while trying to save rss cache.", e);
            }
            // The views are shut down already: releasing the device must not refresh them.
            GaugeCtrl.GaugeChanged -= new EventHandler(gaugeCtrl_Changed);
            GaugeCtrl.SetPath(null);

            // Pumps the messages queued by the steps above before the database is closed.
            Application.DoEvents();
            m_log.InfoFormat("Save RSS Cache - End   {0}", DateTime.Now - m_appTimer);

            m_log.InfoFormat("Save Perst DB - Start {0}", DateTime.Now - m_appTimer);
            // The database is closed only when MediaItem.Library exists; a Close failure is logged
            // and does not stop the remaining steps.
            if (MediaItem.Library != null)
            {
                try
                {
                    MediaItem.LibraryDB.Close();
                }
                catch (Exception e)
                {
                    m_log.Error("Exception occurred while trying to save MediaItemCacheDB.", e);
                }
            }
            m_log.InfoFormat("Save Perst DB - End   {0}", DateTime.Now - m_appTimer);

            // m_netNotifyWorker might be null if there were no shadow transfers going off device
            m_log.InfoFormat("NetNotify Wait for completion {0}", DateTime.Now - m_appTimer);
            if (m_netNotifyWorker != null)
            {
                Application.DoEvents();
                // DoEvents runs first, so messages pending on the UI thread are handled before the
                // wait on the worker.
                m_netNotifyWorker.WaitForCompletion();
                m_netNotifyWorker.Dispose();
                m_netNotifyWorker = null;
            }

            // Kill our PMMK
            m_log.InfoFormat("Dispose of PMMK interface {0}", DateTime.Now - m_appTimer);
            // Disposed last, after the device manager and database are closed; the null check
            // covers a kernel that failed to construct.
            if (m_pmmk != null)
            {
                m_pmmk.Dispose();
                m_pmmk = null;
            }
        }

        /// <summary>
        /// Picks the assembly that supplies the skinned resources and points both resource managers
        /// at it. A non-empty GuiSkinName becomes a DLL path next to the executable, so "Blue" or
        /// "Blue.skin" becomes StartupPath\Blue.dll. If loading fails, or no name is set, the entry
        /// assembly is used. Returns the chosen assembly.
        /// </summary>
        protected static Assembly InitAppSkin()
        {
            Assembly  entryAssembly = Assembly.GetEntryAssembly();

            try
            {
                if (!String.IsNullOrEmpty(AppState.State.GuiSkinName))
                {
                    string guiSkinName = Path.Combine(Application.StartupPath, AppState.State.GuiSkinName);
                    guiSkinName = Path.ChangeExtension(guiSkinName, ".dll");

                    entryAssembly = Assembly.LoadFile(guiSkinName);
                }
            }
            catch (Exception ex)
            {
                m_log.Error(ex.Message);
                entryAssembly = Assembly.GetEntryAssembly();
            }

            if (entryAssembly == null)
            {
                // GetEntryAssembly returns null when the process was not started from a managed
                // executable, so the executing assembly is the last fallback.
                entryAssembly = Assembly.GetExecutingAssembly();
            }

            if (entryAssembly != null)
            {
                // Both managers read the same base name, MediaManager.Properties.Resources, from
                // the chosen assembly, so a skin DLL must carry its resources under that name.
                Properties.Resources.ResourceManager     = new System.Resources.ResourceManager("MediaManager.Properties.Resources", entryAssembly);
                GUI.Properties.Resources.ResourceManager = new System.Resources.ResourceManager("MediaManager.Properties.Resources", entryAssembly);
            }

            return entryAssembly;
        }

        /// <summary>
        /// Builds a color table from the current skin's resource colors and installs it as the
        /// application-wide tool strip renderer, so it must run after InitAppSkin has set the
        /// resource manager. Image margins, button highlights and selected items share the info
        /// panel color; check marks and item borders share the tree view selection color.
        /// </summary>
        protected void SetupSkinColorForToolStripMenus()
        {
            m_toolStripColorTable                           = new SNProfessionalColorTable();
            m_toolStripColorTable.m_imageMarginGradientBegin= Resources.Skin_InfoPanel_BackColor;
            m_toolStripColorTable.m_imageMarginGradientEnd  = Resources.Skin_InfoPanel_BackColor;
            m_toolStripColorTable.m_imageMarginGradientMiddle= Resources.Skin_InfoPanel_BackColor;
            m_toolStripColorTable.m_checkBackground         = Resources.Skin_TreeView_SelectedBackColor;
            m_toolStripColorTable.m_checkPressedBackground  = Resources.Skin_TreeView_SelectedBackColor;
            m_toolStripColorTable.m_checkSelectedBackground = Resources.Skin_TreeView_SelectedBackColor;
            m_toolStripColorTable.m_buttonSelectedHighlight = Resources.Skin_InfoPanel_BackColor;
            m_toolStripColorTable.m_buttonPressedHighlight  = Resources.Skin_Edit_BackColor;
            m_toolStripColorTable.m_menuBorder              = Resources.Skin_ListView_GridColor;
            m_toolStripColorTable.m_menuItemBorder          = Resources.Skin_TreeView_SelectedBackColor;
            m_toolStripColorTable.m_menuItemSelected        = Resources.Skin_InfoPanel_BackColor;

            // ToolStripManager.Renderer is global, so every tool strip whose RenderMode is
            // ManagerRenderMode picks up these colors.
            ToolStripManager.Renderer = new ToolStripProfessionalRenderer(ToolStripColorTable);
        }

        /// <summary>
        /// When called with disposing true, it also prunes the thumbnail cache folder, clears the
        /// playlist before disposing the player, and disposes the designer components; base.Dispose
        /// runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ThumbnailCacheCleaner.CleanCacheDirectory(AppConsts.ThumbnailImageCachePath);

                if (playerCtrl != null)
                {
                    PlayerCtrl.PlaylistClear();
                    playerCtrl.Dispose();
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Lists the full paths of the folders directly under ShadowRoot. Returns an empty array
        /// when ShadowRoot is null or when listing fails for any reason, such as a missing folder,
        /// since the catch discards every exception.
        /// </summary>
        public static string[] GetShadowPaths()
        {
            string[] shadowPaths = new string[0];

            try
            {
                if (AppState.State.ShadowRoot != null)
                {
                    shadowPaths = Directory.GetDirectories(AppState.State.ShadowRoot);
                }
            }
            catch
            {
            }

            return shadowPaths;
        }

        /// <summary>
        /// Both queries go straight to JobQueueCtrl with no null check.
        /// </summary>
        public bool BackgroundJobsExist()
        {
            return JobQueueCtrl.BackgroundJobsExist;
        } 

        public bool BackgroundDeviceTransfersExist()
        {
            return JobQueueCtrl.BackgroundDeviceTransfersExist;
        }

        /// <summary>
        /// Recomputes the two transfer buttons from the selected tab. To-device needs the tab's
        /// view to allow transfer and the player to be hidden. To-PC also needs the device view to
        /// allow transfer, the matching content type selected on the device, and a non-empty source
        /// path in the tab's view. A missing view control disables the buttons, and a tab not
        /// listed here leaves both unchanged.
        /// </summary>
        public void UpdateButtonStates()
        {
            bool playerVisible = playerCtrl != null && playerCtrl.Visible;

            // The settings and GoPro tabs never allow transfers in either direction.
            if       (modeTabHeader.SelectedTab == settingsTabButton)
            {
                xferToDeviceButton.Enabled = false;
                xferToPCButton.Enabled     = false;
            }
            else if  (modeTabHeader.SelectedTab == goProTabButton)
            {
                xferToDeviceButton.Enabled = false;
                xferToPCButton.Enabled     = false;
            }
            else if  (modeTabHeader.SelectedTab == cdripTabButton)
            {
                // The CD rip tab can only send to the device, and only while music features are
                // enabled.
                if (CdRipViewCtrl != null)
                    xferToDeviceButton.Enabled = CdRipViewCtrl.TransferEnabled && playerVisible == false && AppState.State.MusicFeaturesEnabled;
                else
                    xferToDeviceButton.Enabled = false;

                xferToPCButton.Enabled = false;
            }
            else if  (modeTabHeader.SelectedTab == feedsTabButton)
            {
                // The feeds tab also only sends to the device.
                if (FeedViewCtrl != null)
                    xferToDeviceButton.Enabled = FeedViewCtrl.TransferEnabled && playerVisible == false;
                else
                    xferToDeviceButton.Enabled = false;

                xferToPCButton.Enabled = false;
            }
            else if (modeTabHeader.SelectedTab == photoTabButton)
            {
                if (PhotoViewCtrl != null)
                {
                    xferToDeviceButton.Enabled = PhotoViewCtrl.TransferEnabled && playerVisible == false;

                    if (DeviceViewCtrl != null)
                    {
                        // Camera content counts as photo content: with Camera selected, device
                        // transfer on and a source path set, the button is enabled while the
                        // player is hidden.
                        xferToPCButton.Enabled = DeviceViewCtrl.TransferEnabled && 
                                                 (DeviceViewCtrl.PhotoSelected || DeviceViewCtrl.CameraSelected) &&
                                                 String.IsNullOrEmpty(PhotoViewCtrl.SourcePath) == false && 
                                                 playerVisible == false;
                    }
                    else
                    {
                        xferToPCButton.Enabled = false;
                    }
                }
                else
                {
                    xferToDeviceButton.Enabled = false;
                    xferToPCButton.Enabled     = false;
                }
            }
            else if (modeTabHeader.SelectedTab == musicTabButton)
            {
                if (MusicViewCtrl != null)
                {
                    xferToDeviceButton.Enabled = MusicViewCtrl.TransferEnabled && playerVisible == false;

                    if (DeviceViewCtrl != null)
                    {
                        // Music to PC also requires music features to be enabled, as on the CD rip
                        // tab.
                        xferToPCButton.Enabled = DeviceViewCtrl.TransferEnabled &&
                                                 DeviceViewCtrl.MusicSelected && AppState.State.MusicFeaturesEnabled &&
                                                 String.IsNullOrEmpty(MusicViewCtrl.SourcePath) == false &&
                                                 playerVisible == false;
                    }
                    else
                    {
                        xferToPCButton.Enabled = false;
                    }
                }
                else
                {
                    xferToDeviceButton.Enabled = false;
                    xferToPCButton.Enabled     = false;
                }
            }
            else if (modeTabHeader.SelectedTab == videoTabButton)
            {
                if (VideoViewCtrl != null)
                {
                    xferToDeviceButton.Enabled = VideoViewCtrl.TransferEnabled && playerVisible == false;

                    if (DeviceViewCtrl != null)
                    {
                        // Camera content also counts for video, as it does for photos.
                        xferToPCButton.Enabled = DeviceViewCtrl.TransferEnabled && 
                                                 (DeviceViewCtrl.VideoSelected || DeviceViewCtrl.CameraSelected) &&
                                                 String.IsNullOrEmpty(VideoViewCtrl.SourcePath) == false &&
                                                 playerVisible == false;
                    }
                    else
                    {
                        xferToPCButton.Enabled = false;
                    }
                }
                else
                {
                    xferToDeviceButton.Enabled = false;
                    xferToPCButton.Enabled     = false;
                }
            }
            else if (modeTabHeader.SelectedTab == gameTabButton)
            {
                if (GameViewCtrl != null)
                {
                    xferToDeviceButton.Enabled = GameViewCtrl.TransferEnabled && playerVisible == false;

                    if (DeviceViewCtrl != null)
                    {
                        // Game, text, bookmark and game-save tabs each require their own content
                        // type selected on the device.
                        xferToPCButton.Enabled = DeviceViewCtrl.TransferEnabled && DeviceViewCtrl.GameSelected &&
                                                 String.IsNullOrEmpty(GameViewCtrl.SourcePath) == false && 
                                                 playerVisible == false;
                    }
                    else
                    {
                        xferToPCButton.Enabled = false;
                    }
                }
                else
                {
                    xferToDeviceButton.Enabled = false;
                    xferToPCButton.Enabled     = false;
                }
            }
            else if (modeTabHeader.SelectedTab == bookmarkTabButton)
            {
                if (BookmarkViewCtrl != null)
                {
                    xferToDeviceButton.Enabled = BookmarkViewCtrl.TransferEnabled && playerVisible == false;

                    if (DeviceViewCtrl != null)
                    {
                        xferToPCButton.Enabled = DeviceViewCtrl.TransferEnabled && DeviceViewCtrl.BookmarkSelected &&
                                                 String.IsNullOrEmpty(BookmarkViewCtrl.SourcePath) == false && 
                                                 playerVisible == false;
                    }
                    else
                    {
                        xferToPCButton.Enabled = false;
                    }
                }
                else
                {
                    xferToDeviceButton.Enabled = false;
                    xferToPCButton.Enabled     = false;
                }
            }
            else if (modeTabHeader.SelectedTab == textTabButton)
            {
                if (TextViewCtrl != null)
                {
                    xferToDeviceButton.Enabled = TextViewCtrl.TransferEnabled && playerVisible == false;

                    if (DeviceViewCtrl != null)
                    {
                        xferToPCButton.Enabled = DeviceViewCtrl.TransferEnabled && DeviceViewCtrl.TextSelected &&
                                                 String.IsNullOrEmpty(TextViewCtrl.SourcePath) == false && 
                                                 playerVisible == false;
                    }
                    else
                    {
                        xferToPCButton.Enabled = false;
                    }
                }
                else
                {
                    xferToDeviceButton.Enabled = false;
                    xferToPCButton.Enabled     = false;
                }
            }
            else if (modeTabHeader.SelectedTab == gamesaveTabButton)
            {
                if (GameSaveViewCtrl != null)
                {
                    xferToDeviceButton.Enabled = GameSaveViewCtrl.TransferEnabled && playerVisible == false;

                    if (DeviceViewCtrl != null)
                    {
                        xferToPCButton.Enabled = DeviceViewCtrl.TransferEnabled && DeviceViewCtrl.GameSaveSelected &&
                                                 String.IsNullOrEmpty(GameSaveViewCtrl.SourcePath) == false && 
                                                 playerVisible == false;
                    }
                    else
                    {
                        xferToPCButton.Enabled = false;
                    }
                }
                else
                {
                    xferToDeviceButton.Enabled = false;
                    xferToPCButton.Enabled     = false;
                }
            }
            else if (modeTabHeader.SelectedTab == backupTabButton)
            {
                if (BackupViewCtrl != null)
                {
                    xferToDeviceButton.Enabled = BackupViewCtrl.TransferEnabled && playerVisible == false;

                    if (DeviceViewCtrl != null)
                    {
                        // Backup to PC needs only device transfer and a hidden player; no device
                        // content type or source path is checked.
                        xferToPCButton.Enabled = DeviceViewCtrl.TransferEnabled &&
                                                 playerVisible == false;
                    }
                    else
                    {
                        xferToPCButton.Enabled = false;
                    }
                }
                else
                {
                    xferToDeviceButton.Enabled = false;
                    xferToPCButton.Enabled     = false;
                }
            }
        }       
    }
}
