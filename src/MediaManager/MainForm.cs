/*
 * Holds the main window's shared state and the startup and maintenance steps around it. Static
 * accessors expose the single running form, the current device and that device's shadow and backup
 * folders. Static helpers load saved application state, apply a UI culture, check the network and
 * proxy settings, delete cached or per-user data and run the native image generator. At startup,
 * LoadAppState must finish before anything reads AppState.State. After that, LoadImageLists fills
 * two shared image lists, InitViewCtrlImageLists hands those same lists to each view control, and
 * InitViewCtrls pushes saved folder paths and encoding template IDs into the views. Instance
 * device properties such as DeviceFriendlyName, IsDeviceConnected and ShadowPath read through
 * GaugeCtrl.Device, and several view-control properties return null in this class, so the
 * initialisation methods that call into them need a form that supplies real controls.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Web;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using log4net;
using MediaManager;
using MediaManager.GUI;
using MediaManager.Playback;
using MediaManager.Utils;
using MediaManager.Properties;
using Microsoft.Win32;
namespace MediaManager
{
    #region MainForm Class

    public partial class MainForm : SNForm
    {
        #region MainForm Fields and Constants

        /// <summary>
        /// These are the standard Windows WM_DEVICECHANGE message number and its
        /// DBT_DEVNODES_CHANGED event code, which is sent when the set of device nodes in the
        /// system changes.
        /// </summary>
        const int WM_DEVICECHANGE = 0x0219;
        const int DBT_DEVNODES_CHANGED = 0x0007;

        public const int BackgroundTaskTimerDefaultInterval = 5000;
        protected const int WM_CUSTOM_RESTORE = 0x040A;
        protected const int WM_CUSTOM_QUIT = 0x040B;
        protected const int WM_CUSTOM_HELP = 0x040C;

        protected static RegistryAccess m_registryAccess;

        protected int m_queryCancelAutoPlayMsgID;
        protected TransferMgr m_transferMgr;
        protected TranscodeMgr m_transcodeMgr;
        protected DownloadMgr m_downloadMgr;
        protected MediaManager.Feeds.UpdateFeedMgr m_updateFeedMgr;
        protected RSS.RssCacheMgr m_rssCacheMgr;
        protected MoveFolderContentsWorker m_moveFolderContentsWorker;
        protected bool m_isResizing = false;
        protected PmmkKernel m_pmmk;
        protected int m_trayIconNum;
        protected MediaManager.GUI.TaskbarPopup m_tasksCompletedPopup;
        protected NetNotifyWorker m_netNotifyWorker;
        protected Rectangle m_restoreWindowRect;
        protected bool m_restoreMaximizedWindow;
        protected ViewCtrl m_upperViewCtrl;
        internal MediaItemSearchIndexJob m_searchIndexJob;
        internal MusicAnalysisJob m_musicAnalysisJob;
        protected JobProgressDlg m_modalProgressDlg;
        protected bool m_isActivated = false;
        protected SNProfessionalColorTable m_toolStripColorTable;

        #endregion


        #region MainForm Text Component Declarations

        private System.ComponentModel.IContainer components;
        protected SNPanel mainPanel;
        protected SNTabHeader modeTabHeader;
        protected SNPanel modePanels;
        private JobQueueCtrl jobQueueCtrl;
        protected SNTabButton settingsTabButton;
        protected SNTabButton cdripTabButton;
        protected SNTabButton feedsTabButton;
        protected SNTabButton videoTabButton;
        protected SNTabButton musicTabButton;
        protected SNTabButton photoTabButton;
        protected SNTabButton gamesaveTabButton;
        protected SNTabButton backupTabButton;
        protected SNTabButton textTabButton;
        protected SNTabButton bookmarkTabButton;
        protected SNTabPanel gamesavePanel;
        protected SNTabPanel gamePanel;
        protected SNTabPanel photoPanel;
        protected SNTabPanel musicPanel;
        protected SNTabPanel videoPanel;
        protected SNTabPanel feedPanel;
        protected SNTabPanel cdripPanel;
        protected SNTabPanel settingsPanel;
        protected SNTabPanel bookmarkPanel;
        protected SNTabPanel textPanel;
        protected SNTabPanel backupPanel;
        protected SNTabPanel goProPanel;
        protected SNPanel devicePanel;
        protected MusicViewCtrl musicViewCtrl;
        protected VideoViewCtrl videoViewCtrl;
        protected PhotoViewCtrl photoViewCtrl;
        protected RipViewCtrl cdRipViewCtrl;
        protected FeedViewCtrl feedViewCtrl;
        private PlayerCtrl playerCtrl;
        protected System.Windows.Forms.ImageList treeViewImageList;
        protected System.Windows.Forms.ImageList listViewImageList;
        protected SNSplitter bannerHorzSplitter;
        protected SNPanel xferPanel;
        protected System.Windows.Forms.Timer playerHideTimer;
        protected SNPanel helpPanel;
        protected SNButton helpButton;
        protected SNButton rightScrollButton;
        protected System.Windows.Forms.Timer delayedActionTimer;
        protected SNButton leftScrollButton;
        protected SNButtonExtender modeExtender;
        protected System.Windows.Forms.NotifyIcon notifyIcon;
        protected System.Windows.Forms.ContextMenu NotifyIconContextMenu;
        protected System.Windows.Forms.MenuItem exitMenuItem;
        protected System.Windows.Forms.MenuItem openMenuItem;
        protected System.Windows.Forms.Timer backgroundTaskTimer;
        protected System.Windows.Forms.ContextMenu SystemContextMenu;
        protected System.Windows.Forms.MenuItem restoreMenuItem;
        protected System.Windows.Forms.MenuItem moveMenuItem;
        protected System.Windows.Forms.MenuItem sizeMenuItem;
        protected System.Windows.Forms.MenuItem minimizeMenuItem;
        protected System.Windows.Forms.MenuItem maximizeMenuItem;
        protected System.Windows.Forms.MenuItem sepMenuItem;
        protected System.Windows.Forms.MenuItem closeMenuItem;
        protected SNButton infoButton;
        protected System.Windows.Forms.ToolTip toolTip;

        #endregion
        #region Transfer/Online store - components

        protected SNPanel storePanel;
        protected SNButton storeButton;
        protected DeviceViewCtrl backupViewCtrl;
        protected SNTabButton gameTabButton;

        #endregion

        #region PMMK Component Declarations
        protected SNTabButton goProTabButton;
        protected SNPanel xferLeftPanel;
        protected SNLabel sepRight;
        protected SNLabel sepLeft;
        protected SNButton xferToDeviceButton;
        protected SNButton xferToPCButton;
        #endregion

        private GaugeCtrl gaugeCtrl;
        private SNPanel xferRightPanel;
        protected SNSplitter horzSplitter;
        protected SNPanel bannerPanel;
        protected SNWebBrowseCtrl bannerWebBrowseCtrl;
        protected System.Windows.Forms.Timer resizeLayoutTimer;

        #region PMMK Properties

        /// <summary>
        /// The device shadow control for the current device.
        /// </summary>
        /// <remarks>
        /// This is equivalent to MainForm.Current.DeviceViewCtrl.
        /// </remarks>
        public static DeviceViewCtrl DeviceShadowCtrl
        {
            // This static shortcut goes through Current, so it throws if no MainForm has been
            // assigned to Current yet. It returns whatever the virtual DeviceViewCtrl property
            // yields, which is null in this class.
            get { return MainForm.Current.DeviceViewCtrl; }
        }

        /// <summary>
        /// The one and only running MainForm instance.
        /// </summary>
        public static MainForm Current
        {
            // The backing field m_mainForm is also read directly by CurrentDevice, so assigning
            // Current is what lets the static accessors reach the live form.
            get { return m_mainForm; }
            set { m_mainForm = value; }
        }

        /// <summary>
        /// The current device, or a dummy device if none is acive
        /// </summary>
        public static MobileDevice CurrentDevice
        {
            // Trace: if a form exists and has a gauge control, the gauge's device is returned. If
            // there is no form, or its gauge control is null, control falls through to the shared
            // fallback device.
            get
            {
                if (m_mainForm != null)
                {
                    // The empty statement makes a form without a gauge control fall through to the
                    // fallback device below instead of returning null.
                    if (m_mainForm.GaugeCtrl == null)
                        ;
                    else
                        return m_mainForm.GaugeCtrl.Device;
                }
                // The fallback device is created on first need and cached in a static field, so
                // every later caller without a live gauge gets that same MobileDevice instance.
                if (m_defaultDevice == null)
                {
                    m_defaultDevice = new MobileDevice();
                }
                return m_defaultDevice;
            }
        }

        public static SNProfessionalColorTable ToolStripColorTable
        {
            // Like DeviceShadowCtrl, this dereferences Current and so needs a form to have been
            // assigned first.
            get { return MainForm.Current.m_toolStripColorTable; }
        }

        public TransferMgr TransferMgr
        {
            get { return m_transferMgr; }
        }

        public TranscodeMgr TranscodeMgr
        {
            get { return m_transcodeMgr; }
        }

        public DownloadMgr DownloadMgr
        {
            get { return m_downloadMgr; }
        }

        public MediaManager.Feeds.UpdateFeedMgr UpdateFeedMgr
        {
            get { return m_updateFeedMgr; }
        }

        public virtual JobQueueCtrl JobQueueCtrl
        {
            get { return jobQueueCtrl; }
        }

        public bool IsActivated
        {
            get { return m_isActivated; }
            set { m_isActivated = value; }
        }

        public bool IsResizing
        {
            get { return m_isResizing; }
            set { m_isResizing = value; }
        }

        public string ShadowPath
        {
            set
            {
                // The setter stores the path in AppState first, because each later step reads it
                // back from there. It then creates the folder and pushes the path to the gauge's
                // device and to the device view. Last, it points the backup view at the per-device
                // backup folder.
                AppState.State.ShadowPath = value;

                // Create the shadow folder if it does not exist already
                if (!String.IsNullOrEmpty(AppState.State.ShadowPath) &&
                    !Directory.Exists(AppState.State.ShadowPath))
                {
                    Directory.CreateDirectory(AppState.State.ShadowPath);
                }
                // The device only receives the path when both the gauge control and its device
                // exist. The device view is likewise only updated when it is not null.
                if (this.GaugeCtrl != null && this.GaugeCtrl.Device != null)
                {
                    this.GaugeCtrl.Device.ShadowPath = AppState.State.ShadowPath;
                }

                if (this.DeviceViewCtrl != null)
                {
                    this.DeviceViewCtrl.SourcePath = AppState.State.ShadowPath;
                }
                // The backup view control should point to the *per device* backup
                // folder, while the DeviceView points to the *per device* shadow
                // folder
                if (!String.IsNullOrEmpty(AppState.State.ShadowPath))
                {
                    // The per-device folder is the backup root joined with the device's UniqueID.
                    // Example: a BackupFolder of D:\Backups and a UniqueID of ABC123 give
                    // D:\Backups\ABC123, which is created if missing. Backups are then browsed
                    // from that folder, with the shadow folder as their destination.
                    string per_device_backup_folder = Path.Combine(AppState.State.BackupFolder, this.GaugeCtrl.Device.UniqueID);
                    if (!Directory.Exists(per_device_backup_folder))
                    {
                        Directory.CreateDirectory(per_device_backup_folder);
                    }
                    BackupViewCtrl.SourcePath = per_device_backup_folder;
                    BackupViewCtrl.DestPath = AppState.State.ShadowPath;
                }
                else
                {
                    // With a null or empty shadow path the backup view loses its source folder,
                    // while its DestPath keeps its previous value.
                    BackupViewCtrl.SourcePath = null;
                }
            }
            get { return AppState.State.ShadowPath; }

        }

        public string DeviceFriendlyName
        {
            get { return this.GaugeCtrl.Device.FriendlyName; }
        }

        public string DevicePathRoot
        {
            get { return this.GaugeCtrl.Device.RootPath; }
        }

        /// <summary>
        /// Property accessor for whether or not the device is connected
        /// </summary>
        public bool IsDeviceConnected
        {
            get
            {
                return this.GaugeCtrl.Device.IsConnected;
            }
        }

        public virtual MediaFileCollection DeviceSyncQueue
        {
            get { return this.GaugeCtrl.Device.MediaFileSyncQueue; }
        }

        public Int64 DeviceFreeSpace
        {
            get
            {
                // This reports 0 bytes until the device is set up, so a zero here can mean either
                // an unset device or a full one.
                if (this.GaugeCtrl.Device.IsSetup)
                    return this.GaugeCtrl.FreeSpace;

                return 0;
            }
        }

        public static bool RestartApp
        {
            get { return m_restartApp; }
            set { m_restartApp = value; }
        }

        public static bool RestartSpike
        {
            get { return m_restartSpike; }
            set { m_restartSpike = value; }
        }

        #endregion


        #region View Ctrl Properties

        protected virtual MusicViewCtrl MusicViewCtrl
        {
            get { return musicViewCtrl; }
        }

        protected virtual VideoViewCtrl VideoViewCtrl
        {
            get { return videoViewCtrl; }
        }

        protected virtual PhotoViewCtrl PhotoViewCtrl
        {
            get { return photoViewCtrl; }
        }

        public virtual RipViewCtrl CdRipViewCtrl
        {
            get { return cdRipViewCtrl; }
        }

        public virtual FeedViewCtrl FeedViewCtrl
        {
            get { return feedViewCtrl; }
        }

        protected virtual GameSaveViewCtrl GameSaveViewCtrl
        {
            // This view and the ones below have no control in this class and return null. They are
            // virtual so a derived form can return a real control.
            get { return null; }
        }

        protected virtual GameViewCtrl GameViewCtrl
        {
            get { return null; }
        }

        protected virtual BookmarkViewCtrl BookmarkViewCtrl
        {
            get { return null; }
        }

        protected virtual TextViewCtrl TextViewCtrl
        {
            get { return null; }
        }

        public virtual SettingsControlBase SettingsCtrl
        {
            get { return null; }
        }

        /// <summary>
        /// The ShadowPath setter checks this property for null. InitViewCtrls and
        /// InitViewCtrlImageLists call members on it and on BackupViewCtrl directly, so those two
        /// methods require a form that overrides both.
        /// </summary>
        public virtual DeviceViewCtrl DeviceViewCtrl
        {
            get { return null; }
        }

        protected virtual DeviceViewCtrl BackupViewCtrl
        {
            get { return null; }
        }

        public PlayerCtrl PlayerCtrl
        {
            get
            {
                // The player control is created lazily on first access. CreatePlayerCtrl has to
                // assign playerCtrl, otherwise this getter returns null.
                if (playerCtrl == null)
                    CreatePlayerCtrl();
                return playerCtrl;
            }
        }

        public virtual GaugeCtrl GaugeCtrl
        {
            get { return gaugeCtrl; }
        }

        public static bool PerformSync
        {
            get { return m_performSync; }
            set { m_performSync = value; }
        }

        public static string ApplicationName
        {
            get { return m_applicationName; }
        }

        #endregion


        #region PMMK -  General helper methods

        /// <summary>
        /// Pass-through function to allow calling SetSplashStatus
        /// from static functions in MainForm
        /// </summary>
        /// <param name="statusMessage"></param>
        protected static void SplashSetStatus(string statusMessage)
        {
            // This routes through Current, so static startup code can only report splash progress
            // after Current is set. The base SetSplashStatus below does nothing with the message.
            Current.SetSplashStatus(statusMessage);
        }

        /// <summary>
        /// If no modifications to splash screen are made for a commercial version, a dummy version of this
        /// function must be a placeholder in MainForm.
        /// </summary>
        protected virtual void SetSplashStatus(string statusMessage) 
        { 
        }


        /// <summary>
        /// Show the upsell mini store for the current UI culture
        /// </summary>
        /// <param name="hwndParent"></param>
        /// <returns></returns>
        public static bool ShowUpsellMiniStore(IntPtr hwndParent)
        {
            // The helper is built from the per-user config folder and the thread's UI culture at
            // call time, so a culture applied by LoadAppState is honoured. The result is whatever
            // ShowUpsell reports.
            System.Globalization.CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
            SfMarketHelper storeHelper = new SfMarketHelper(AppConsts.ConfigDirPerUser, ci);
            return storeHelper.ShowUpsell(hwndParent, "pmmk.udat");
        }

        #endregion
        
        #region Static Event Declarations

        public static event Microsoft.Win32.PowerModeChangedEventHandler PowerModeChanged;

        #endregion

        protected void LoadImageLists()
        {
            // Image indices follow the order of the Add calls and are the same in both lists: 0
            // sort up, 1 sort down, 2 folder, 3 CD, 4 game save, 5 music, 6 photo, 7 video, 8 RSS
            // feed, 9 live feed list, 10 static feed list, 11 feed update, 12 bookmarks, 13
            // documents, 14 playlist, 15 camera, 16 game. Inserting, removing or reordering an Add
            // shifts every later index for each view that uses these lists.
            m_log.InfoFormat("Load Image Lists Start {0}", DateTime.Now - m_appTimer);

            Image image = MediaManager.Properties.Resources.SortArrowUp;
            treeViewImageList.Images.Add(image);
            image = MediaManager.Properties.Resources.SortArrowDown;
            treeViewImageList.Images.Add(image);

            image = MediaManager.Properties.Resources.TVFolder;
            treeViewImageList.Images.Add(image);
            // Each type-specific image from here on falls back to this folder image when its
            // resource is null. That keeps both lists at 17 entries with fixed indices even when a
            // type image is absent.
            Image folderImage = image;
            image = MediaManager.Properties.Resources.TVCD;
            treeViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.TVGameSave;
            treeViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.TVMusic;
            treeViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.TVPhoto;
            treeViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.TVVideo;
            treeViewImageList.Images.Add(image != null ? image : folderImage);

            image = MediaManager.Properties.Resources.TVRssFeed;
            treeViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.TVFeedListLive;
            treeViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.TVFeedListStatic;
            treeViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.TVFeedUpdate;
            treeViewImageList.Images.Add(image != null ? image : folderImage);

            image = MediaManager.Properties.Resources.TVBookmarks;
            treeViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.TVDocuments;
            treeViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.TVPlaylist;
            treeViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.TVCamera;
            treeViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.TVGame;
            treeViewImageList.Images.Add(image != null ? image : folderImage);

            // Images for List View - Note: This corresponds to the list in DeviceContentManager exactly
            image = MediaManager.Properties.Resources.SortArrowUp;
            // The list-view images follow the same order as the tree list, so one index names the
            // same type in both. The fallback for a null list-view resource is still the tree-view
            // folder image held in folderImage, not the LVFolder image.
            listViewImageList.Images.Add(image);
            image = MediaManager.Properties.Resources.SortArrowDown;
            listViewImageList.Images.Add(image);

            image = MediaManager.Properties.Resources.LVFolder;
            listViewImageList.Images.Add(image);
            image = MediaManager.Properties.Resources.LVCD;
            listViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.LVGameSave;
            listViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.LVMusic;
            listViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.LVPhoto;
            listViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.LVVideo;
            listViewImageList.Images.Add(image != null ? image : folderImage);

            image = MediaManager.Properties.Resources.LVRssFeed;
            listViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.LVFeedListLive;
            listViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.LVFeedListStatic;
            listViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.LVFeedUpdate;
            listViewImageList.Images.Add(image != null ? image : folderImage);

            image = MediaManager.Properties.Resources.LVBookmarks;
            listViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.LVDocuments;
            listViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.LVPlaylist;
            listViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.LVCamera;
            listViewImageList.Images.Add(image != null ? image : folderImage);
            image = MediaManager.Properties.Resources.LVGame;
            listViewImageList.Images.Add(image != null ? image : folderImage);
            m_log.InfoFormat("Load Image Lists End {0}", DateTime.Now - m_appTimer);
        }

        /// <summary>
        /// This will be called when the application or update thereof has been uninstalled.
        /// It removes all remnants we may have saved after the last uninstall
        /// </summary>
        public static void UninstallCleanup()
        {
            // Each folder is deleted inside its own try block. A failure on the cache folder is
            // therefore logged, and deleting the per-user config folder is still attempted.
            try
            {
                m_log.Info("Deleting all traces of our saved info in: " + AppConsts.CacheFolder);
                Sony.MediaSoftware.Kernel.FileSystemUtils.DeleteDirectoryAndContents(AppConsts.CacheFolder);
            }
            catch (Exception e)
            {
                m_log.Error(e.Message, e);
            }

            try
            {
                m_log.Info("Deleting all traces of our saved info in: " + AppConsts.ConfigDirPerUser);
                Sony.MediaSoftware.Kernel.FileSystemUtils.DeleteDirectoryAndContents(AppConsts.ConfigDirPerUser);
            }
            catch (Exception e)
            {
                m_log.Error(e.Message, e);
            }
        }

        /// <summary>
        /// This will be called after an update. It removes the cache folder, resets the
        /// library database and clears the time of the last search index run
        /// </summary>
        public static void UpdateCleanup()
        {
            try
            {
                m_log.Info("Deleting all traces of our saved info in: " + AppConsts.CacheFolder);
                // Unlike UninstallCleanup, this deletes the cache folder only when it exists, so a
                // missing cache does not produce a logged error.
                if (Directory.Exists(AppConsts.CacheFolder))
                {
                    Sony.MediaSoftware.Kernel.FileSystemUtils.DeleteDirectoryAndContents(AppConsts.CacheFolder);
                }
            }
            catch (Exception e)
            {
                m_log.Error(e.Message, e);
            }

            try
            {
                // The library database is reset before the config repository is touched. If the
                // reset throws, the catch also skips every AppState step below it.
                MediaItem.LibraryDB.Reset();

                // Make sure the configuration repository is set-up correctly
                // if necessary, return back
                if (!Sony.MediaSoftware.Kernel.ConfigMgrFactory.HasRepositoryBeenInitialized(AppConsts.ConfigRepositoryID))
                {
                    // The repository is initialised and m_configMgr fetched only when the
                    // repository has not been set up yet. Otherwise the existing m_configMgr is
                    // used as it stands.
                    Sony.MediaSoftware.Kernel.ConfigMgrFactory.InitializeRepository(AppConsts.ConfigRepositoryID, AppConsts.ConfigDirAllUsers, AppConsts.ConfigDirPerUser, false);
                    MainForm.m_configMgr = Sony.MediaSoftware.Kernel.ConfigMgrFactory.GetInstance(AppConsts.ConfigRepositoryID);
                }

                // Load the application state file
                MediaManager.AppState.Load(m_configMgr);
                m_configMgr.Flush();
                // DateTime.MinValue is the earliest representable time, so the last search index
                // run reads as older than any real run. Save followed by PushToPermanentStorage
                // writes that change out instead of leaving it only in memory.
                MediaManager.AppState.State.LastSearchIndexRun = DateTime.MinValue;
                AppState.State.Save(m_configMgr);
                m_configMgr.PushToPermanentStorage();
            }
            catch (Exception e)
            {
                m_log.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Return the proxy auto-configuration script URL from the
        /// Internet settings of the current user, or null if none is set.
        /// </summary>
        /// <returns></returns>
        public static string GetProxyScript()
        {
            string proxy = null;
            try
            {
                // This reads the AutoConfigURL value under the current user's Internet Settings
                // key.
                RegistryKey ie_options = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings");
                if (ie_options != null)
                    proxy = ie_options.GetValue("AutoConfigURL") as string;
                // The key is closed only when it was opened. A value that is not a string yields
                // null through the as cast, and any exception is swallowed, so the method returns
                // null in those cases.
                if (ie_options != null)
                    ie_options.Close();
            }
            catch { }
            return proxy;
        }

        /// <summary>
        /// Query the wininet inernet api to determine if we have a network connection.
        /// All we are interested in here is to determine if we can access the internet.
        /// The call of InternetGetConnectedState does some things under the covers to
        /// check ip addressing and possible connection via modem, lan or proxy
        /// so we dont have to.
        /// </summary>
        /// <returns></returns>
        public static bool CheckForNetwork()
        {
            // The connection flags written to states are not examined afterwards. Only the boolean
            // result of InternetGetConnectedState decides the answer.
            WinINet.ConnectionStates states = 0;
            if (!WinINet.InternetGetConnectedState(ref states, 0))
            {
                // AppState.State can still be null when this runs before LoadAppState. The flag is
                // therefore recorded only when state exists, and the return value is the same
                // either way.
                if (null != AppState.State)
                    AppState.State.NetworkDetected = false;
                return false;
            }
            if (null != AppState.State)
                AppState.State.NetworkDetected = true;
            return true;
        }
        /// <summary>
        /// Run ngen to install or uninstall the native image of the executable
        /// </summary>
        /// <param name="uninstall"></param>
        /// <param name="showOutput"></param>
        /// <returns></returns>
        protected static int RunNGen(bool uninstall, bool showOutput)
        {
            int errcode = 0;
            try
            {
                m_log.InfoFormat("Ngen - Start {0}", DateTime.Now - m_appTimer);
                // The assembly that defines System.Int32 lives in the running framework's
                // directory, which is where ngen.exe is looked for.
                string shellWindows = Path.GetDirectoryName(typeof(System.Int32).Assembly.Location);
                string ngen = Path.Combine(shellWindows, "ngen.exe");
                if (File.Exists(ngen))
                {
                    // ngen is given only the executable's file name, so WorkingDirectory is set to
                    // the startup folder for that name to resolve. Example: for an executable
                    // named MediaManager.exe the arguments are install MediaManager.exe, or
                    // uninstall MediaManager.exe when uninstall is true.
                    string parms = string.Format(@"install {0}", Path.GetFileName(Application.ExecutablePath));
                    if (uninstall)
                    {
                        m_log.Info("Ngen - REMOVING NATIVE CODE");
                        parms = string.Format(@"uninstall {0}", Path.GetFileName(Application.ExecutablePath));
                    }
                    ProcessStartInfo si = new System.Diagnostics.ProcessStartInfo();
                    si.FileName = ngen;
                    si.Arguments = parms;
                    si.WorkingDirectory = Application.StartupPath;
                    if (!showOutput)
                    {
                        si.UseShellExecute = false;	// Must be FALSE!  else redirected IO will always return empty strings
                        si.RedirectStandardOutput = true;
                        si.CreateNoWindow = true;
                    }
                    else
                    {
                        si.UseShellExecute = true;
                    }
                    using (Process p = Process.Start(si))
                    {
                        // Standard output is read to the end before waiting, and only when output
                        // was redirected and info logging is enabled.
                        if (!showOutput && m_log.IsInfoEnabled)
                        {
                            string stdOut = p.StandardOutput.ReadToEnd();
                            m_log.Info(stdOut);
                        }
                        // The wait is capped at 30000 ms, that is 30 seconds. If ngen is still
                        // running then, reading ExitCode throws, the catch logs it and 0 is
                        // returned. A missing ngen.exe also returns 0, as does any other
                        // exception.
                        p.WaitForExit(30000);
                        errcode = p.ExitCode;
                    }
                }
                else
                    m_log.ErrorFormat("NGen.exe not found!");
                m_log.InfoFormat("Ngen - End   {0} errcode:{1}", DateTime.Now - m_appTimer, errcode);
            }
            catch (Exception e)
            {
                m_log.Error("Cannot run Ngen - ", e);
            }
            return errcode;
        }

        /// <summary>
        /// Load our AppState file
        /// </summary>
        static public void LoadAppState(string cultureOverride)
        {
            m_log.InfoFormat("Load AppState - start {0}", DateTime.Now - m_appTimer);
            // With m_resetConfig set, the cache and per-user config folders are deleted first, so
            // the load below starts without any earlier per-user state.
            if (m_resetConfig)
            {
                UninstallCleanup();
            }
            // An explicit override is applied before loading. It sets both CurrentCulture and
            // CurrentUICulture on the thread and the culture of both resource managers. An unknown
            // culture name makes the CultureInfo constructor throw, which is only logged, and the
            // previous culture stays in place.
            if (!String.IsNullOrEmpty(cultureOverride))
            {
                try
                {
                    // Set our ui culture
                    System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(cultureOverride);
                    MediaManager.GUI.ResourceMgr.Main.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                    MediaManager.GUI.ResourceMgr.GUI.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                }
                catch (Exception e)
                {
                    m_log.Error(e.Message);
                }
            }
            try
            {
                // Make sure the configuration repository is set-up correctly
                // if necessary, return back
                if (!Sony.MediaSoftware.Kernel.ConfigMgrFactory.HasRepositoryBeenInitialized(AppConsts.ConfigRepositoryID))
                {
                    Sony.MediaSoftware.Kernel.ConfigMgrFactory.InitializeRepository(AppConsts.ConfigRepositoryID, AppConsts.ConfigDirAllUsers, AppConsts.ConfigDirPerUser, false);
                    MainForm.m_configMgr = Sony.MediaSoftware.Kernel.ConfigMgrFactory.GetInstance(AppConsts.ConfigRepositoryID);
                }

                // Load the application state file
                MediaManager.AppState.Load(m_configMgr);
                // Failures while initialising the repository or loading state are logged without
                // stopping startup. The lines below then read AppState.State as loaded.
                m_configMgr.Flush();
            }
            catch (Exception e)
            {
                m_log.Error(e.Message);
            }
            // The override is copied into the loaded state, and the block after it applies
            // whichever culture the state then holds. Example: with no argument and a saved de-DE,
            // the thread and both resource managers switch to de-DE. With an argument of fr-FR,
            // fr-FR replaces the saved value and is applied twice, once before loading and once
            // here.
            if (!String.IsNullOrEmpty(cultureOverride))
            {
                AppState.State.CultureOverride = cultureOverride;
            }
            if (!String.IsNullOrEmpty(AppState.State.CultureOverride))
            {
                try
                {
                    // Set our ui culture
                    System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(AppState.State.CultureOverride);
                    MediaManager.GUI.ResourceMgr.Main.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                    MediaManager.GUI.ResourceMgr.GUI.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                }
                catch (Exception e)
                {
                    m_log.Error(e.Message);
                }
            }
            m_log.InfoFormat("Load AppState - end   {0}", DateTime.Now - m_appTimer);
        }

        /// <summary>
        /// Initialize the view controls now that our listview & imagelists are ready
        /// </summary>
        protected virtual void InitViewCtrls()
        {
            // Load our stored scan folders
            this.MusicViewCtrl.RootFolderPaths = AppState.State.MusicFolderPaths;
            // Saved folder paths and encoding template IDs are copied from AppState into each
            // view, so AppState must already be loaded. The rip view gets only a template ID and
            // no folder paths.
            this.MusicViewCtrl.TemplateID = AppState.State.MusicEncodingTemplateID;

            this.CdRipViewCtrl.TemplateID = AppState.State.CDRipEncodingTemplateID;

            this.VideoViewCtrl.RootFolderPaths = AppState.State.VideoFolderPaths;
            this.VideoViewCtrl.TemplateID = AppState.State.VideoEncodingTemplateID;

            this.PhotoViewCtrl.RootFolderPaths = AppState.State.PhotoFolderPaths;
            this.PhotoViewCtrl.TemplateID = AppState.State.PhotoEncodingTemplateID;

            // The device label text comes from the main resource manager, so it follows the
            // culture chosen in LoadAppState.
            this.DeviceViewCtrl.SetNameLabel(MediaManager.GUI.ResourceMgr.Main.Localized("DeviceLabel"));
            this.DeviceViewCtrl.PhotoTemplateID = AppState.State.PhotoEncodingTemplateID;
            this.DeviceViewCtrl.MusicTemplateID = AppState.State.MusicEncodingTemplateID;
            // The device view holds one template ID per media type. After a configuration reset
            // the subscribed feeds are reloaded, because UninstallCleanup has already removed the
            // per-user config data.
            this.DeviceViewCtrl.VideoTemplateID = AppState.State.VideoEncodingTemplateID;
        
            // Reload the subscribed feeds after a configuration reset
            if (m_resetConfig)
                FeedViewCtrl.LoadSubscribedFeeds(true);
        }

        protected virtual void InitViewCtrlImageLists()
        {
            // Set-up our device shadow ctrl
            this.DeviceViewCtrl.ListViewImageList = this.listViewImageList;
            // Every view receives the same two ImageList instances. An index taken from the order
            // in LoadImageLists therefore shows the same image in each view, and images added to a
            // list later also appear in all of them.
            this.DeviceViewCtrl.TreeViewImageList = this.treeViewImageList;
            // Set-up our backup ctrl
            this.BackupViewCtrl.ListViewImageList = this.listViewImageList;
            this.BackupViewCtrl.TreeViewImageList = this.treeViewImageList;

            // Set-up our music view ctrl
            this.MusicViewCtrl.ListViewImageList = this.listViewImageList;
            this.MusicViewCtrl.TreeViewImageList = this.treeViewImageList;

            // Set-up our video view ctrl
            this.VideoViewCtrl.ListViewImageList = this.listViewImageList;
            this.VideoViewCtrl.TreeViewImageList = this.treeViewImageList;

            // Set-up our photo view ctrl
            this.PhotoViewCtrl.ListViewImageList = this.listViewImageList;
            this.PhotoViewCtrl.TreeViewImageList = this.treeViewImageList;

            // Set-up our CD rip view ctrl
            this.CdRipViewCtrl.ListViewImageList = listViewImageList;
            this.CdRipViewCtrl.TreeViewImageList = treeViewImageList;

            // Set-up our feed view ctrl
            this.FeedViewCtrl.ListViewImageList = this.listViewImageList;
            this.FeedViewCtrl.TreeViewImageList = this.treeViewImageList;
        }
    }
    #endregion
}
