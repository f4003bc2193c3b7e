using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using MediaManager.GUI;
using Sony.MediaSoftware.Tools;

namespace MediaManager
{
    /// <summary>
    /// The product's main form: creates the views MainForm leaves to a subclass (device, settings,
    /// game save, game, bookmark and text) in their panels, and holds the start sequence, which
    /// uses MainForm's protected statics.
    /// </summary>
    public class ProductMainForm : MainForm
    {
        private DeviceViewCtrl m_deviceViewCtrl;
        private SettingsCtrl m_settingsCtrl;
        private GameSaveViewCtrl m_gameSaveViewCtrl;
        private GameViewCtrl m_gameViewCtrl;
        private BookmarkViewCtrl m_bookmarkViewCtrl;
        private TextViewCtrl m_textViewCtrl;

        public ProductMainForm(string rssFileNamePath)
            : base(rssFileNamePath)
        {
            NotifyIconContextMenu.MenuItems.AddRange(new MenuItem[] { openMenuItem, exitMenuItem });
            openMenuItem.Click += new EventHandler(openMenuItem_Click);
            exitMenuItem.Click += new EventHandler(exitMenuItem_Click);
            notifyIcon.DoubleClick += new EventHandler(openMenuItem_Click);
            notifyIcon.Icon = Icon;
            modeTabHeader.SelectedTabChanged += new EventHandler(modeTabHeader_GoProSelected);
        }

        /// <summary>
        /// The Go Pro tab shows the upgrade store; unpaid, the program keeps its feature set.
        /// </summary>
        private void modeTabHeader_GoProSelected(object sender, EventArgs e)
        {
            if (modeTabHeader.SelectedTab == goProTabButton && !ShowUpsellMiniStore(Handle))
                log4net.LogManager.GetLogger(typeof(ProductMainForm)).Info("Go Pro: the upgrade store ended unpaid");
        }

        /// <summary>
        /// Minimized, the window goes to the tray: it leaves the screen and the tray icon shows.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (WindowState == FormWindowState.Minimized && Visible)
            {
                notifyIcon.Visible = true;
                Hide();
            }
        }

        /// <summary>
        /// Shown again (tray menu, the all-done popup), the window leaves the tray.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
                notifyIcon.Visible = false;
        }

        /// <summary>
        /// F1 asks for help: Windows turns the key into WM_HELP (HelpRequested) itself, Mono does not.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.F1 && !e.Handled && Type.GetType("Mono.Runtime") != null)
            {
                OnHelpRequested(new HelpEventArgs(MousePosition));
                e.Handled = true;
            }
        }

        private void openMenuItem_Click(object sender, EventArgs e)
        {
            Show();
            WindowState = FormWindowState.Normal;
            Activate();
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            notifyIcon.Visible = false;
            Close();
        }

        /// <summary>
        /// Command line: /uninstall and /update clean up and end; /reset starts with a reset
        /// configuration; any other argument is a feed file to subscribe to. With the program
        /// running already, the running window takes the feed file (or only comes forward) and
        /// this start ends.
        /// </summary>
        public static int Run(string[] args)
        {
            string rssFile = String.Empty;
            foreach (string arg in args)
            {
                string a = arg.ToLowerInvariant();
                if (a == "/uninstall" || a == "-uninstall")
                {
                    UninstallCleanup();
                    return 0;
                }
                else if (a == "/update" || a == "-update")
                {
                    UpdateCleanup();
                    return 0;
                }
                else if (a == "/reset" || a == "-reset")
                    m_resetConfig = true;
                else
                    rssFile = arg;
            }

            IntPtr running = NativeWin32.FindWindow(typeof(ProductMainForm).FullName, null);
            if (running != IntPtr.Zero)
            {
                if (rssFile.Length == 0)
                    NativeWin32.SendMessage(running, NativeWin32.WM_SHOW, IntPtr.Zero, IntPtr.Zero);
                else
                    SendRssFile(running, Path.GetFullPath(rssFile));
                return 0;
            }

            do
            {
                RestartApp = false;
                if (Sony.MediaSoftware.Kernel.ConfigMgrFactory.HasRepositoryBeenInitialized(AppConsts.ConfigRepositoryID))
                    m_configMgr = Sony.MediaSoftware.Kernel.ConfigMgrFactory.GetInstance(AppConsts.ConfigRepositoryID);
                LoadAppState(null);
                CheckLicence();

                // closing the main form disposes it
                Application.Run(new ProductMainForm(rssFile));
                rssFile = String.Empty;
            }
            while (RestartApp);
            return 0;
        }

        /// <summary>
        /// Hands a feed file to the running window as WM_COPYDATA: the path null-terminated, in the
        /// characters the receiver's Marshal.PtrToStringAuto reads. The window may go on to ask the
        /// user whether to subscribe; this start doesn't wait for that answer.
        /// </summary>
        private static void SendRssFile(IntPtr hWnd, string rssFile)
        {
            byte[] data = (Marshal.SystemDefaultCharSize == 2 ? Encoding.Unicode : Encoding.UTF8).GetBytes(rssFile + "\0");
            NativeWin32.COPYDATASTRUCT cds = new NativeWin32.COPYDATASTRUCT();
            cds.cbData = data.Length;
            cds.lpData = Marshal.AllocHGlobal(data.Length);
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(cds));
            try
            {
                Marshal.Copy(data, 0, cds.lpData, data.Length);
                Marshal.StructureToPtr(cds, lParam, false);
                IntPtr result;
                NativeWin32.SendMessageTimeout(hWnd, NativeWin32.WM_COPYDATA, IntPtr.Zero, lParam, NativeWin32.SMTO_NORMAL, 3000, out result);
            }
            finally
            {
                Marshal.FreeHGlobal(lParam);
                Marshal.FreeHGlobal(cds.lpData);
            }
        }

        /// <summary>
        /// Asks the engine's licence check for the feature set on every start: the set the check
        /// accepts, else (refused or failed) the lite set, whatever the saved state held.
        /// </summary>
        private static void CheckLicence()
        {
            AppState.State.SpikeFeatureSet = AppConsts.LiteFeatureSet;
            try
            {
                int daysLeft = 0;
                int featureSet = 0;
                if (PmmkKernel.InitializeSpike(ESpikeProduct.MMM1, Application.ProductName, IntPtr.Zero, IntPtr.Zero, 0))
                {
                    ESpikeResults result = PmmkKernel.Spike_SecurityCheck(ref daysLeft, ref featureSet, ESpikeRequest.Fast);
                    if ((int)result >= 0)
                        AppState.State.SpikeFeatureSet = featureSet;
                    PmmkKernel.TerminateSpike();
                }
            }
            catch (Exception e)
            {
                LogError("Licence check", e);
            }
        }

        private static void LogError(string what, Exception e)
        {
            log4net.LogManager.GetLogger(typeof(ProductMainForm)).Error(what, e);
        }

        /// <summary>
        /// Creates a view docked in its tab panel.
        /// </summary>
        private static T CreateView<T>(Control panel) where T : Control, new()
        {
            T view = new T();
            view.Dock = DockStyle.Fill;
            panel.Controls.Add(view);
            return view;
        }

        public override DeviceViewCtrl DeviceViewCtrl
        {
            get
            {
                if (m_deviceViewCtrl == null)
                    m_deviceViewCtrl = CreateView<DeviceViewCtrl>(devicePanel);
                return m_deviceViewCtrl;
            }
        }

        protected override DeviceViewCtrl BackupViewCtrl
        {
            get { return backupViewCtrl; }
        }

        public override SettingsControlBase SettingsCtrl
        {
            get
            {
                if (m_settingsCtrl == null)
                    m_settingsCtrl = CreateView<SettingsCtrl>(settingsPanel);
                return m_settingsCtrl;
            }
        }

        protected override GameSaveViewCtrl GameSaveViewCtrl
        {
            get
            {
                if (m_gameSaveViewCtrl == null)
                    m_gameSaveViewCtrl = CreateView<GameSaveViewCtrl>(gamesavePanel);
                return m_gameSaveViewCtrl;
            }
        }

        protected override GameViewCtrl GameViewCtrl
        {
            get
            {
                if (m_gameViewCtrl == null)
                    m_gameViewCtrl = CreateView<GameViewCtrl>(gamePanel);
                return m_gameViewCtrl;
            }
        }

        protected override BookmarkViewCtrl BookmarkViewCtrl
        {
            get
            {
                if (m_bookmarkViewCtrl == null)
                    m_bookmarkViewCtrl = CreateView<BookmarkViewCtrl>(bookmarkPanel);
                return m_bookmarkViewCtrl;
            }
        }

        protected override TextViewCtrl TextViewCtrl
        {
            get
            {
                if (m_textViewCtrl == null)
                    m_textViewCtrl = CreateView<TextViewCtrl>(textPanel);
                return m_textViewCtrl;
            }
        }

        protected override void InitViewCtrls()
        {
            base.InitViewCtrls();
            GameSaveViewCtrl.RootFolderPaths = AppState.State.GameSaveFolderPaths;
            GameViewCtrl.RootFolderPaths = AppState.State.GameFolderPaths;
            BookmarkViewCtrl.RootFolderPaths = AppState.State.BookmarkPaths;
            // the product keeps no text folder by default (AppState.TextFolder is empty): the view starts with no root
            TextViewCtrl.RootFolderPaths = AppState.State.TextPaths ?? new string[0];
            TextViewCtrl.TemplateID = AppState.State.TextEncodingTemplateID;
        }

        protected override void InitViewCtrlImageLists()
        {
            base.InitViewCtrlImageLists();
            foreach (ViewCtrl view in new ViewCtrl[] { GameSaveViewCtrl, GameViewCtrl, BookmarkViewCtrl, TextViewCtrl })
            {
                view.ListViewImageList = listViewImageList;
                view.TreeViewImageList = treeViewImageList;
            }
        }

        protected override void SaveViewCtrlStates()
        {
            base.SaveViewCtrlStates();
            AppState.State.GameSaveFolderPaths = GameSaveViewCtrl.RootFolderPaths;
            AppState.State.GameFolderPaths = GameViewCtrl.RootFolderPaths;
            AppState.State.BookmarkPaths = BookmarkViewCtrl.RootFolderPaths;
            AppState.State.TextPaths = TextViewCtrl.RootFolderPaths;
        }

        protected override void ShutdownViewCtrls()
        {
            base.ShutdownViewCtrls();
            foreach (ViewCtrl view in new ViewCtrl[] { DeviceViewCtrl, BackupViewCtrl, GameSaveViewCtrl, GameViewCtrl, BookmarkViewCtrl, TextViewCtrl })
                view.Shutdown();
        }

        /// <summary>
        /// Any portable device the device list offers is taken as this product's device.
        /// </summary>
        public override bool IsCorrectTypeOfWPDDevice(string deviceIDString)
        {
            return true;
        }
    }
}
