namespace MediaManager
{
  using System;
  using System.Drawing;
  using System.Data;
  using System.Windows.Forms;
  using System.Threading;

  using MediaManager.GUI;



  public partial class MainForm : MediaManager.GUI.SNForm
  {
    /// <summary>
    /// Builds the window while layout stays suspended, so panels size only once, after every child
    /// is added and resource settings are applied.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this.mainPanel = new MediaManager.GUI.SNPanel();
      this.modePanels = new MediaManager.GUI.SNPanel();
      this.videoPanel = new MediaManager.GUI.SNTabPanel();
      this.videoViewCtrl = new MediaManager.VideoViewCtrl();
      this.videoTabButton = new MediaManager.GUI.SNTabButton();
      this.backupPanel = new MediaManager.GUI.SNTabPanel();
      this.backupViewCtrl = new MediaManager.DeviceViewCtrl();
      this.backupTabButton = new MediaManager.GUI.SNTabButton();
      this.textPanel = new MediaManager.GUI.SNTabPanel();
      this.textTabButton = new MediaManager.GUI.SNTabButton();
      this.bookmarkPanel = new MediaManager.GUI.SNTabPanel();
      this.bookmarkTabButton = new MediaManager.GUI.SNTabButton();
      this.musicPanel = new MediaManager.GUI.SNTabPanel();
      this.musicViewCtrl = new MediaManager.MusicViewCtrl();
      this.musicTabButton = new MediaManager.GUI.SNTabButton();
      this.feedPanel = new MediaManager.GUI.SNTabPanel();
      this.feedViewCtrl = new MediaManager.FeedViewCtrl();
      this.feedsTabButton = new MediaManager.GUI.SNTabButton();
      this.cdripPanel = new MediaManager.GUI.SNTabPanel();
      this.cdRipViewCtrl = new MediaManager.RipViewCtrl();
      this.cdripTabButton = new MediaManager.GUI.SNTabButton();
      this.photoPanel = new MediaManager.GUI.SNTabPanel();
      this.photoViewCtrl = new MediaManager.PhotoViewCtrl();
      this.photoTabButton = new MediaManager.GUI.SNTabButton();
      this.gamesavePanel = new MediaManager.GUI.SNTabPanel();
      this.gamesaveTabButton = new MediaManager.GUI.SNTabButton();
      this.gamePanel = new MediaManager.GUI.SNTabPanel();
      this.gameTabButton = new MediaManager.GUI.SNTabButton();
      this.settingsPanel = new MediaManager.GUI.SNTabPanel();
      this.settingsTabButton = new MediaManager.GUI.SNTabButton();
      this.goProPanel = new MediaManager.GUI.SNTabPanel();
      this.goProTabButton = new MediaManager.GUI.SNTabButton();
      this.modeTabHeader = new MediaManager.GUI.SNTabHeader();
      this.storePanel = new MediaManager.GUI.SNPanel();
      this.storeButton = new MediaManager.GUI.SNButton();
      this.helpPanel = new MediaManager.GUI.SNPanel();
      this.helpButton = new MediaManager.GUI.SNButton();
      this.leftScrollButton = new MediaManager.GUI.SNButton();
      this.rightScrollButton = new MediaManager.GUI.SNButton();
      this.infoButton = new MediaManager.GUI.SNButton();
      this.horzSplitter = new MediaManager.GUI.SNSplitter(this.components);
      this.devicePanel = new MediaManager.GUI.SNPanel();
      this.xferPanel = new MediaManager.GUI.SNPanel();
      this.xferRightPanel = new MediaManager.GUI.SNPanel();
      this.jobQueueCtrl = new MediaManager.JobQueueCtrl();
      this.xferLeftPanel = new MediaManager.GUI.SNPanel();
      this.sepRight = new MediaManager.GUI.SNLabel();
      this.sepLeft = new MediaManager.GUI.SNLabel();
      this.xferToDeviceButton = new MediaManager.GUI.SNButton();
      this.xferToPCButton = new MediaManager.GUI.SNButton();
      this.gaugeCtrl = new MediaManager.GaugeCtrl();
      this.bannerHorzSplitter = new MediaManager.GUI.SNSplitter(this.components);
      this.bannerPanel = new MediaManager.GUI.SNPanel();
      this.bannerWebBrowseCtrl = new MediaManager.GUI.SNWebBrowseCtrl();
      this.modeExtender = new MediaManager.GUI.SNButtonExtender();
      this.delayedActionTimer = new System.Windows.Forms.Timer(this.components);
      this.treeViewImageList = new System.Windows.Forms.ImageList(this.components);
      this.listViewImageList = new System.Windows.Forms.ImageList(this.components);
      this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
      this.NotifyIconContextMenu = new System.Windows.Forms.ContextMenu();
      this.openMenuItem = new System.Windows.Forms.MenuItem();
      this.exitMenuItem = new System.Windows.Forms.MenuItem();
      this.backgroundTaskTimer = new System.Windows.Forms.Timer(this.components);
      this.restoreMenuItem = new System.Windows.Forms.MenuItem();
      this.moveMenuItem = new System.Windows.Forms.MenuItem();
      this.sizeMenuItem = new System.Windows.Forms.MenuItem();
      this.minimizeMenuItem = new System.Windows.Forms.MenuItem();
      this.maximizeMenuItem = new System.Windows.Forms.MenuItem();
      this.sepMenuItem = new System.Windows.Forms.MenuItem();
      this.closeMenuItem = new System.Windows.Forms.MenuItem();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.playerHideTimer = new System.Windows.Forms.Timer(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).BeginInit();
      this.m_titlePanel.SuspendLayout();
      this.mainPanel.SuspendLayout();
      this.modePanels.SuspendLayout();
      this.videoPanel.SuspendLayout();
      this.backupPanel.SuspendLayout();
      this.musicPanel.SuspendLayout();
      this.feedPanel.SuspendLayout();
      this.cdripPanel.SuspendLayout();
      this.photoPanel.SuspendLayout();
      this.modeTabHeader.SuspendLayout();
      this.storePanel.SuspendLayout();
      this.helpPanel.SuspendLayout();
      this.devicePanel.SuspendLayout();
      this.xferPanel.SuspendLayout();
      this.xferRightPanel.SuspendLayout();
      this.xferLeftPanel.SuspendLayout();
      this.bannerPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.modeExtender)).BeginInit();
      this.SuspendLayout();
      // 
      // m_buttonExtender
      // 
      this.m_buttonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_buttonExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_buttonExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_buttonExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_buttonExtender.TextColors3")))};
      // 
      // m_titlePanel
      // 
      resources.ApplyResources(this.m_titlePanel, "m_titlePanel");
      // 
      // m_captionButton
      // 
      resources.ApplyResources(this.m_captionButton, "m_captionButton");
      this.modeExtender.SetDefaultBackdrop(this.m_captionButton, false);
      this.m_buttonExtender.SetDefaultBackdrop(this.m_captionButton, false);
      this.m_captionButton.PadLeft = 2;
      this.m_captionButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors3")))};
      // 
      // m_gripperButton
      // 
      resources.ApplyResources(this.m_gripperButton, "m_gripperButton");
      this.m_gripperButton.BackdropImageStrip = global::MediaManager.Properties.Resources.TitleBarGripper;
      this.modeExtender.SetDefaultBackdrop(this.m_gripperButton, false);
      this.m_buttonExtender.SetDefaultBackdrop(this.m_gripperButton, false);
      this.m_gripperButton.EdgeLeft = 6;
      this.m_gripperButton.EdgeRight = 6;
      this.m_gripperButton.StretchBackdrop = false;
      this.m_gripperButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_gripperButton.TextColors")))};
      // 
      // m_borderPanel
      // 
      resources.ApplyResources(this.m_borderPanel, "m_borderPanel");
      this.m_borderPanel.BackdropImage = global::MediaManager.Properties.Resources.App_WindowFrame;
      this.m_borderPanel.EdgeBottom = 4;
      this.m_borderPanel.EdgeLeft = 4;
      this.m_borderPanel.EdgeRight = 4;
      this.m_borderPanel.EdgeTop = 6;
      // 
      // m_borderPanelInactive
      // 
      resources.ApplyResources(this.m_borderPanelInactive, "m_borderPanelInactive");
      this.m_borderPanelInactive.BackdropImage = global::MediaManager.Properties.Resources.App_WindowFrame_Inactive;
      this.m_borderPanelInactive.EdgeBottom = 4;
      this.m_borderPanelInactive.EdgeLeft = 4;
      this.m_borderPanelInactive.EdgeRight = 4;
      this.m_borderPanelInactive.EdgeTop = 6;
      // 
      // m_closeButton
      // 
      resources.ApplyResources(this.m_closeButton, "m_closeButton");
      this.modeExtender.SetDefaultBackdrop(this.m_closeButton, false);
      this.m_buttonExtender.SetDefaultBackdrop(this.m_closeButton, true);
      this.m_closeButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.TitleBar_Close;
      this.m_closeButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_closeButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_closeButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_closeButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_closeButton.TextColors3")))};
      // 
      // m_minButton
      // 
      resources.ApplyResources(this.m_minButton, "m_minButton");
      this.m_minButton.BackdropImageStrip = global::MediaManager.Properties.Resources.TitleBar_Minimize;
      this.modeExtender.SetDefaultBackdrop(this.m_minButton, false);
      this.m_buttonExtender.SetDefaultBackdrop(this.m_minButton, false);
      this.m_minButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_minButton.TextColors")))};
      // 
      // m_maxButton
      // 
      resources.ApplyResources(this.m_maxButton, "m_maxButton");
      this.m_maxButton.BackdropImageStrip = global::MediaManager.Properties.Resources.TitleBar_Maximize;
      this.modeExtender.SetDefaultBackdrop(this.m_maxButton, false);
      this.m_buttonExtender.SetDefaultBackdrop(this.m_maxButton, true);
      this.m_maxButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_maxButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_maxButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_maxButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_maxButton.TextColors3")))};
      // 
      // m_restoreButton
      // 
      resources.ApplyResources(this.m_restoreButton, "m_restoreButton");
      this.m_restoreButton.BackdropImageStrip = global::MediaManager.Properties.Resources.TitleBar_Restore;
      this.modeExtender.SetDefaultBackdrop(this.m_restoreButton, false);
      this.m_buttonExtender.SetDefaultBackdrop(this.m_restoreButton, false);
      this.m_restoreButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_restoreButton.TextColors")))};
      // 
      // m_helpButton
      // 
      resources.ApplyResources(this.m_helpButton, "m_helpButton");
      this.modeExtender.SetDefaultBackdrop(this.m_helpButton, false);
      this.m_buttonExtender.SetDefaultBackdrop(this.m_helpButton, true);
      this.m_helpButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.TitleBar_Help;
      this.m_helpButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_helpButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_helpButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_helpButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_helpButton.TextColors3")))};
      // 
      // m_iconButton
      // 
      resources.ApplyResources(this.m_iconButton, "m_iconButton");
      this.modeExtender.SetDefaultBackdrop(this.m_iconButton, false);
      this.m_buttonExtender.SetDefaultBackdrop(this.m_iconButton, false);
      this.m_iconButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_iconButton.TextColors")))};
      this.m_iconButton.UseVisualStyleBackColor = false;
      // 
      // mainPanel
      // 
      resources.ApplyResources(this.mainPanel, "mainPanel");
      this.mainPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.mainPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.mainPanel.Controls.Add(this.modePanels);
      this.mainPanel.Controls.Add(this.modeTabHeader);
      this.mainPanel.Controls.Add(this.infoButton);
      this.mainPanel.Controls.Add(this.horzSplitter);
      this.mainPanel.Controls.Add(this.devicePanel);
      this.mainPanel.Controls.Add(this.bannerHorzSplitter);
      this.mainPanel.Controls.Add(this.bannerPanel);
      this.mainPanel.EdgeBottom = 7;
      this.mainPanel.EdgeLeft = 7;
      this.mainPanel.EdgeRight = 7;
      this.mainPanel.EdgeTop = 7;
      this.mainPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.mainPanel.Name = "mainPanel";
      // 
      // modePanels
      // 
      resources.ApplyResources(this.modePanels, "modePanels");
      this.modePanels.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.modePanels.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modePanels.Controls.Add(this.videoPanel);
      this.modePanels.Controls.Add(this.backupPanel);
      this.modePanels.Controls.Add(this.textPanel);
      this.modePanels.Controls.Add(this.bookmarkPanel);
      this.modePanels.Controls.Add(this.musicPanel);
      this.modePanels.Controls.Add(this.feedPanel);
      this.modePanels.Controls.Add(this.cdripPanel);
      this.modePanels.Controls.Add(this.photoPanel);
      this.modePanels.Controls.Add(this.gamesavePanel);
      this.modePanels.Controls.Add(this.gamePanel);
      this.modePanels.Controls.Add(this.settingsPanel);
      this.modePanels.Controls.Add(this.goProPanel);
      this.modePanels.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.modePanels.Name = "modePanels";
      // 
      // videoPanel
      // 
      resources.ApplyResources(this.videoPanel, "videoPanel");
      this.videoPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.videoPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.videoPanel.Controls.Add(this.videoViewCtrl);
      this.videoPanel.HeaderButton = this.videoTabButton;
      this.videoPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.videoPanel.Name = "videoPanel";
      // 
      // videoViewCtrl
      // 
      this.videoViewCtrl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
      this.videoViewCtrl.CurrentFolderPath = "";
      resources.ApplyResources(this.videoViewCtrl, "videoViewCtrl");
      this.videoViewCtrl.FileExtensions = null;
      this.videoViewCtrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(218)))), ((int)(((byte)(218)))));
      this.videoViewCtrl.Name = "videoViewCtrl";
      this.videoViewCtrl.ShowFullInfoPanel = false;
      this.videoViewCtrl.ShowPlaylistsInTreeView = false;
      this.videoViewCtrl.ShowThumbsInGrid = false;
      this.videoViewCtrl.TransferEnabled = false;
      this.videoViewCtrl.VertSplitPosition = 200;
      // 
      // videoTabButton
      // 
      this.videoTabButton.AutoCheck = false;
      resources.ApplyResources(this.videoTabButton, "videoTabButton");
      this.videoTabButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.videoTabButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.videoTabButton, true);
      this.m_buttonExtender.SetDefaultBackdrop(this.videoTabButton, false);
      this.videoTabButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.XMB_Video_Glyph;
      this.videoTabButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.videoTabButton.Name = "videoTabButton";
      this.videoTabButton.TabPanel = null;
      this.videoTabButton.TabStop = false;
      this.videoTabButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoTabButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("videoTabButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("videoTabButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("videoTabButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("videoTabButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("videoTabButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("videoTabButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("videoTabButton.TextColors7")))};
      this.toolTip.SetToolTip(this.videoTabButton, resources.GetString("videoTabButton.ToolTip"));
      this.videoTabButton.UseVisualStyleBackColor = false;
      this.videoTabButton.WordWrap = false;
      // 
      // backupPanel
      // 
      resources.ApplyResources(this.backupPanel, "backupPanel");
      this.backupPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.backupPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.backupPanel.Controls.Add(this.backupViewCtrl);
      this.backupPanel.HeaderButton = this.backupTabButton;
      this.backupPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.backupPanel.Name = "backupPanel";
      // 
      // backupViewCtrl
      // 
      this.backupViewCtrl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
      this.backupViewCtrl.BackupMode = true;
      this.backupViewCtrl.BookmarkRootNode = null;
      this.backupViewCtrl.CurrentFolderPath = "";
      resources.ApplyResources(this.backupViewCtrl, "backupViewCtrl");
      this.backupViewCtrl.FileExtensions = null;
      this.backupViewCtrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(218)))), ((int)(((byte)(218)))));
      this.backupViewCtrl.GameRootNode = null;
      this.backupViewCtrl.GameSaveRootNode = null;
      this.backupViewCtrl.MusicRootNode = null;
      this.backupViewCtrl.Name = "backupViewCtrl";
      this.backupViewCtrl.PhotoRootNode = null;
      this.backupViewCtrl.ShowFullInfoPanel = false;
      this.backupViewCtrl.ShowPlaylistsInTreeView = true;
      this.backupViewCtrl.ShowThumbsInGrid = false;
      this.backupViewCtrl.TextRootNode = null;
      this.backupViewCtrl.TransferEnabled = false;
      this.backupViewCtrl.VertSplitPosition = 200;
      this.backupViewCtrl.VideoRootNode = null;
      // 
      // backupTabButton
      // 
      this.backupTabButton.AutoCheck = false;
      resources.ApplyResources(this.backupTabButton, "backupTabButton");
      this.backupTabButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.backupTabButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.backupTabButton, true);
      this.m_buttonExtender.SetDefaultBackdrop(this.backupTabButton, false);
      this.backupTabButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.XMB_Backup_Glyph;
      this.backupTabButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.backupTabButton.Name = "backupTabButton";
      this.backupTabButton.TabPanel = null;
      this.backupTabButton.TabStop = false;
      this.backupTabButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("backupTabButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("backupTabButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("backupTabButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("backupTabButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("backupTabButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("backupTabButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("backupTabButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("backupTabButton.TextColors7")))};
      this.toolTip.SetToolTip(this.backupTabButton, resources.GetString("backupTabButton.ToolTip"));
      this.backupTabButton.UseVisualStyleBackColor = false;
      this.backupTabButton.WordWrap = false;
      // 
      // textPanel
      // 
      resources.ApplyResources(this.textPanel, "textPanel");
      this.textPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.textPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.textPanel.HeaderButton = this.textTabButton;
      this.textPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.textPanel.Name = "textPanel";
      // 
      // textTabButton
      // 
      this.textTabButton.AutoCheck = false;
      resources.ApplyResources(this.textTabButton, "textTabButton");
      this.textTabButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.textTabButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.textTabButton, true);
      this.m_buttonExtender.SetDefaultBackdrop(this.textTabButton, false);
      this.textTabButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.XMB_Documents_Glyph;
      this.textTabButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.textTabButton.Name = "textTabButton";
      this.textTabButton.TabPanel = null;
      this.textTabButton.TabStop = false;
      this.textTabButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("textTabButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("textTabButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("textTabButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("textTabButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("textTabButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("textTabButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("textTabButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("textTabButton.TextColors7")))};
      this.toolTip.SetToolTip(this.textTabButton, resources.GetString("textTabButton.ToolTip"));
      this.textTabButton.UseVisualStyleBackColor = false;
      this.textTabButton.WordWrap = false;
      // 
      // bookmarkPanel
      // 
      resources.ApplyResources(this.bookmarkPanel, "bookmarkPanel");
      this.bookmarkPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.bookmarkPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.bookmarkPanel.HeaderButton = this.bookmarkTabButton;
      this.bookmarkPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.bookmarkPanel.Name = "bookmarkPanel";
      // 
      // bookmarkTabButton
      // 
      this.bookmarkTabButton.AutoCheck = false;
      resources.ApplyResources(this.bookmarkTabButton, "bookmarkTabButton");
      this.bookmarkTabButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.bookmarkTabButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.bookmarkTabButton, true);
      this.m_buttonExtender.SetDefaultBackdrop(this.bookmarkTabButton, false);
      this.bookmarkTabButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.XMB_Bookmarks_Glyph;
      this.bookmarkTabButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.bookmarkTabButton.Name = "bookmarkTabButton";
      this.bookmarkTabButton.TabPanel = null;
      this.bookmarkTabButton.TabStop = false;
      this.bookmarkTabButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("bookmarkTabButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("bookmarkTabButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("bookmarkTabButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("bookmarkTabButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("bookmarkTabButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("bookmarkTabButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("bookmarkTabButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("bookmarkTabButton.TextColors7")))};
      this.toolTip.SetToolTip(this.bookmarkTabButton, resources.GetString("bookmarkTabButton.ToolTip"));
      this.bookmarkTabButton.UseVisualStyleBackColor = false;
      this.bookmarkTabButton.WordWrap = false;
      // 
      // musicPanel
      // 
      resources.ApplyResources(this.musicPanel, "musicPanel");
      this.musicPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.musicPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.musicPanel.Controls.Add(this.musicViewCtrl);
      this.musicPanel.HeaderButton = this.musicTabButton;
      this.musicPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.musicPanel.Name = "musicPanel";
      // 
      // musicViewCtrl
      // 
      this.musicViewCtrl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
      this.musicViewCtrl.CurrentFolderPath = "";
      resources.ApplyResources(this.musicViewCtrl, "musicViewCtrl");
      this.musicViewCtrl.FileExtensions = null;
      this.musicViewCtrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(218)))), ((int)(((byte)(218)))));
      this.musicViewCtrl.Name = "musicViewCtrl";
      this.musicViewCtrl.ShowFullInfoPanel = false;
      this.musicViewCtrl.ShowPlaylistsInTreeView = true;
      this.musicViewCtrl.ShowThumbsInGrid = false;
      this.musicViewCtrl.ShowThumbsInList = false;
      this.musicViewCtrl.ShuffleActive = true;
      this.musicViewCtrl.TransferEnabled = false;
      this.musicViewCtrl.VertSplitPosition = 200;
      // 
      // musicTabButton
      // 
      this.musicTabButton.AutoCheck = false;
      resources.ApplyResources(this.musicTabButton, "musicTabButton");
      this.musicTabButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.musicTabButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.musicTabButton, true);
      this.m_buttonExtender.SetDefaultBackdrop(this.musicTabButton, false);
      this.musicTabButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.XMB_Music_Glyph;
      this.musicTabButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.musicTabButton.Name = "musicTabButton";
      this.musicTabButton.TabPanel = null;
      this.musicTabButton.TabStop = false;
      this.musicTabButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicTabButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("musicTabButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("musicTabButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("musicTabButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("musicTabButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("musicTabButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("musicTabButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("musicTabButton.TextColors7")))};
      this.toolTip.SetToolTip(this.musicTabButton, resources.GetString("musicTabButton.ToolTip"));
      this.musicTabButton.UseVisualStyleBackColor = false;
      this.musicTabButton.WordWrap = false;
      // 
      // feedPanel
      // 
      resources.ApplyResources(this.feedPanel, "feedPanel");
      this.feedPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.feedPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.feedPanel.Controls.Add(this.feedViewCtrl);
      this.feedPanel.HeaderButton = this.feedsTabButton;
      this.feedPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.feedPanel.Name = "feedPanel";
      // 
      // feedViewCtrl
      // 
      this.feedViewCtrl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
      this.feedViewCtrl.Cursor = System.Windows.Forms.Cursors.Default;
      resources.ApplyResources(this.feedViewCtrl, "feedViewCtrl");
      this.feedViewCtrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
      this.feedViewCtrl.ListViewMessage = "NoMediaItemsFound";
      this.feedViewCtrl.Name = "feedViewCtrl";
      this.feedViewCtrl.ShowThumbGrid = false;
      this.feedViewCtrl.TransferEnabled = false;
      this.feedViewCtrl.UpdateFeedMgr = null;
      this.feedViewCtrl.VertSplitPosition = 250;
      // 
      // feedsTabButton
      // 
      this.feedsTabButton.AutoCheck = false;
      resources.ApplyResources(this.feedsTabButton, "feedsTabButton");
      this.feedsTabButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.feedsTabButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.feedsTabButton, true);
      this.m_buttonExtender.SetDefaultBackdrop(this.feedsTabButton, false);
      this.feedsTabButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.XMB_Feeds_Glyph;
      this.feedsTabButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.feedsTabButton.Name = "feedsTabButton";
      this.feedsTabButton.TabPanel = null;
      this.feedsTabButton.TabStop = false;
      this.feedsTabButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("feedsTabButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("feedsTabButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("feedsTabButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("feedsTabButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("feedsTabButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("feedsTabButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("feedsTabButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("feedsTabButton.TextColors7")))};
      this.toolTip.SetToolTip(this.feedsTabButton, resources.GetString("feedsTabButton.ToolTip"));
      this.feedsTabButton.UseVisualStyleBackColor = false;
      this.feedsTabButton.WordWrap = false;
      // 
      // cdripPanel
      // 
      resources.ApplyResources(this.cdripPanel, "cdripPanel");
      this.cdripPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.cdripPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.cdripPanel.Controls.Add(this.cdRipViewCtrl);
      this.cdripPanel.HeaderButton = this.cdripTabButton;
      this.cdripPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.cdripPanel.Name = "cdripPanel";
      // 
      // cdRipViewCtrl
      // 
      this.cdRipViewCtrl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
      this.cdRipViewCtrl.CurrentFolderPath = "";
      resources.ApplyResources(this.cdRipViewCtrl, "cdRipViewCtrl");
      this.cdRipViewCtrl.FileExtensions = null;
      this.cdRipViewCtrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(218)))), ((int)(((byte)(218)))));
      this.cdRipViewCtrl.Name = "cdRipViewCtrl";
      this.cdRipViewCtrl.ShowFullInfoPanel = false;
      this.cdRipViewCtrl.ShowPlaylistsInTreeView = false;
      this.cdRipViewCtrl.ShowThumbsInGrid = false;
      this.cdRipViewCtrl.ShowThumbsInList = false;
      this.cdRipViewCtrl.TransferEnabled = false;
      this.cdRipViewCtrl.VertSplitPosition = 200;
      // 
      // cdripTabButton
      // 
      this.cdripTabButton.AutoCheck = false;
      resources.ApplyResources(this.cdripTabButton, "cdripTabButton");
      this.cdripTabButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.cdripTabButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.cdripTabButton, true);
      this.m_buttonExtender.SetDefaultBackdrop(this.cdripTabButton, false);
      this.cdripTabButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.XMB_CD_Glyph;
      this.cdripTabButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.cdripTabButton.Name = "cdripTabButton";
      this.cdripTabButton.TabPanel = null;
      this.cdripTabButton.TabStop = false;
      this.cdripTabButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("cdripTabButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("cdripTabButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("cdripTabButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("cdripTabButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("cdripTabButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("cdripTabButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("cdripTabButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("cdripTabButton.TextColors7")))};
      this.toolTip.SetToolTip(this.cdripTabButton, resources.GetString("cdripTabButton.ToolTip"));
      this.cdripTabButton.UseVisualStyleBackColor = false;
      this.cdripTabButton.WordWrap = false;
      // 
      // photoPanel
      // 
      resources.ApplyResources(this.photoPanel, "photoPanel");
      this.photoPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.photoPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.photoPanel.Controls.Add(this.photoViewCtrl);
      this.photoPanel.HeaderButton = this.photoTabButton;
      this.photoPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.photoPanel.Name = "photoPanel";
      // 
      // photoViewCtrl
      // 
      this.photoViewCtrl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(191)))), ((int)(((byte)(191)))));
      this.photoViewCtrl.CurrentFolderPath = "";
      resources.ApplyResources(this.photoViewCtrl, "photoViewCtrl");
      this.photoViewCtrl.FileExtensions = null;
      this.photoViewCtrl.ForeColor = System.Drawing.Color.White;
      this.photoViewCtrl.Name = "photoViewCtrl";
      this.photoViewCtrl.ShowFullInfoPanel = false;
      this.photoViewCtrl.ShowPlaylistsInTreeView = false;
      this.photoViewCtrl.ShowThumbsInGrid = false;
      this.photoViewCtrl.TransferEnabled = false;
      this.photoViewCtrl.VertSplitPosition = 200;
      // 
      // photoTabButton
      // 
      this.photoTabButton.AutoCheck = false;
      resources.ApplyResources(this.photoTabButton, "photoTabButton");
      this.photoTabButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.photoTabButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.photoTabButton, true);
      this.m_buttonExtender.SetDefaultBackdrop(this.photoTabButton, false);
      this.photoTabButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.XMB_Photo_Glyph;
      this.photoTabButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.photoTabButton.Name = "photoTabButton";
      this.photoTabButton.TabPanel = null;
      this.photoTabButton.TabStop = false;
      this.photoTabButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoTabButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("photoTabButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("photoTabButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("photoTabButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("photoTabButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("photoTabButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("photoTabButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("photoTabButton.TextColors7")))};
      this.toolTip.SetToolTip(this.photoTabButton, resources.GetString("photoTabButton.ToolTip"));
      this.photoTabButton.UseVisualStyleBackColor = false;
      this.photoTabButton.WordWrap = false;
      // 
      // gamesavePanel
      // 
      resources.ApplyResources(this.gamesavePanel, "gamesavePanel");
      this.gamesavePanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.gamesavePanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.gamesavePanel.HeaderButton = this.gamesaveTabButton;
      this.gamesavePanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.gamesavePanel.Name = "gamesavePanel";
      // 
      // gamesaveTabButton
      // 
      this.gamesaveTabButton.AutoCheck = false;
      resources.ApplyResources(this.gamesaveTabButton, "gamesaveTabButton");
      this.gamesaveTabButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.gamesaveTabButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.gamesaveTabButton, true);
      this.m_buttonExtender.SetDefaultBackdrop(this.gamesaveTabButton, false);
      this.gamesaveTabButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.XMB_GameSaves_Glyph;
      this.gamesaveTabButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.gamesaveTabButton.Name = "gamesaveTabButton";
      this.gamesaveTabButton.TabPanel = null;
      this.gamesaveTabButton.TabStop = false;
      this.gamesaveTabButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gamesaveTabButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("gamesaveTabButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("gamesaveTabButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("gamesaveTabButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("gamesaveTabButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("gamesaveTabButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("gamesaveTabButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("gamesaveTabButton.TextColors7")))};
      this.toolTip.SetToolTip(this.gamesaveTabButton, resources.GetString("gamesaveTabButton.ToolTip"));
      this.gamesaveTabButton.UseVisualStyleBackColor = false;
      this.gamesaveTabButton.WordWrap = false;
      // 
      // gamePanel
      // 
      resources.ApplyResources(this.gamePanel, "gamePanel");
      this.gamePanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.gamePanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.gamePanel.HeaderButton = this.gameTabButton;
      this.gamePanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.gamePanel.Name = "gamePanel";
      // 
      // gameTabButton
      // 
      this.gameTabButton.AutoCheck = false;
      resources.ApplyResources(this.gameTabButton, "gameTabButton");
      this.gameTabButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.gameTabButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.gameTabButton, true);
      this.m_buttonExtender.SetDefaultBackdrop(this.gameTabButton, false);
      this.gameTabButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.XMB_Games_Glyph;
      this.gameTabButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.gameTabButton.Name = "gamesaveTabButton";
      this.gameTabButton.TabPanel = null;
      this.gameTabButton.TabStop = false;
      this.gameTabButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameTabButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("gameTabButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("gameTabButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("gameTabButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("gameTabButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("gameTabButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("gameTabButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("gameTabButton.TextColors7")))};
      this.toolTip.SetToolTip(this.gameTabButton, resources.GetString("gameTabButton.ToolTip"));
      this.gameTabButton.UseVisualStyleBackColor = false;
      this.gameTabButton.WordWrap = false;
      // 
      // settingsPanel
      // 
      resources.ApplyResources(this.settingsPanel, "settingsPanel");
      this.settingsPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.settingsPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.settingsPanel.HeaderButton = this.settingsTabButton;
      this.settingsPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.settingsPanel.Name = "settingsPanel";
      // 
      // settingsTabButton
      // 
      this.settingsTabButton.AutoCheck = false;
      resources.ApplyResources(this.settingsTabButton, "settingsTabButton");
      this.settingsTabButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.settingsTabButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.settingsTabButton, true);
      this.m_buttonExtender.SetDefaultBackdrop(this.settingsTabButton, false);
      this.settingsTabButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.XMB_Settings_Glyph;
      this.settingsTabButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.settingsTabButton.Name = "settingsTabButton";
      this.settingsTabButton.TabPanel = null;
      this.settingsTabButton.TabStop = false;
      this.settingsTabButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("settingsTabButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("settingsTabButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("settingsTabButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("settingsTabButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("settingsTabButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("settingsTabButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("settingsTabButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("settingsTabButton.TextColors7")))};
      this.toolTip.SetToolTip(this.settingsTabButton, resources.GetString("settingsTabButton.ToolTip"));
      this.settingsTabButton.UseVisualStyleBackColor = false;
      this.settingsTabButton.WordWrap = false;
      // 
      // goProPanel
      // 
      this.goProPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.goProPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      resources.ApplyResources(this.goProPanel, "goProPanel");
      this.goProPanel.HeaderButton = this.goProTabButton;
      this.goProPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.goProPanel.Name = "goProPanel";
      // 
      // goProTabButton
      // 
      this.goProTabButton.AutoCheck = false;
      resources.ApplyResources(this.goProTabButton, "goProTabButton");
      this.goProTabButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.goProTabButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.goProTabButton, true);
      this.m_buttonExtender.SetDefaultBackdrop(this.goProTabButton, false);
      this.goProTabButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.XMB_GoPro_Glyph;
      this.goProTabButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.goProTabButton.Name = "settingsTabButton";
      this.goProTabButton.TabPanel = null;
      this.goProTabButton.TabStop = false;
      this.goProTabButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("goProTabButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("goProTabButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("goProTabButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("goProTabButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("goProTabButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("goProTabButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("goProTabButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("goProTabButton.TextColors7")))};
      this.toolTip.SetToolTip(this.goProTabButton, resources.GetString("goProTabButton.ToolTip"));
      this.goProTabButton.UseVisualStyleBackColor = false;
      this.goProTabButton.WordWrap = false;
      // 
      // modeTabHeader
      // 
      this.modeTabHeader.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
      resources.ApplyResources(this.modeTabHeader, "modeTabHeader");
      this.modeTabHeader.ButtonPadding = 3;
      this.modeTabHeader.ButtonScrollOffset = 0;
      this.modeTabHeader.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.modeTabHeader.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeTabHeader.Controls.Add(this.storePanel);
      this.modeTabHeader.Controls.Add(this.helpPanel);
      this.modeTabHeader.Controls.Add(this.leftScrollButton);
      this.modeTabHeader.Controls.Add(this.rightScrollButton);
      this.modeTabHeader.Controls.Add(this.musicTabButton);
      this.modeTabHeader.Controls.Add(this.cdripTabButton);
      this.modeTabHeader.Controls.Add(this.photoTabButton);
      this.modeTabHeader.Controls.Add(this.videoTabButton);
      this.modeTabHeader.Controls.Add(this.feedsTabButton);
      this.modeTabHeader.Controls.Add(this.backupTabButton);
      this.modeTabHeader.Controls.Add(this.bookmarkTabButton);
      this.modeTabHeader.Controls.Add(this.textTabButton);
      this.modeTabHeader.Controls.Add(this.gamesaveTabButton);
      this.modeTabHeader.Controls.Add(this.gameTabButton);
      this.modeTabHeader.Controls.Add(this.settingsTabButton);
      this.modeTabHeader.Controls.Add(this.goProTabButton);
      this.modeTabHeader.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.modeTabHeader.Name = "modeTabHeader";
      this.modeTabHeader.ScrollLeftButton = this.leftScrollButton;
      this.modeTabHeader.ScrollRightButton = this.rightScrollButton;
      this.modeTabHeader.SelectedTab = null;
      this.modeTabHeader.SelectedTabChanged += new System.EventHandler(this.modeTabHeader_SelectedTabChanged);
      // 
      // storePanel
      // 
      resources.ApplyResources(this.storePanel, "storePanel");
      this.storePanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.storePanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.storePanel.Controls.Add(this.storeButton);
      this.storePanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.storePanel.Name = "storePanel";
      // 
      // storeButton
      // 
      resources.ApplyResources(this.storeButton, "storeButton");
      this.storeButton.BackdropImageStrip = global::MediaManager.Properties.Resources.XMB_Circular_Button;
      this.storeButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.storeButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.m_buttonExtender.SetDefaultBackdrop(this.storeButton, false);
      this.modeExtender.SetDefaultBackdrop(this.storeButton, false);
      this.storeButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.storeButton.Name = "storeButton";
      this.storeButton.StretchBackdrop = false;
      this.storeButton.TabStop = false;
      this.storeButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("storeButton.TextColors")))};
      this.toolTip.SetToolTip(this.storeButton, resources.GetString("storeButton.ToolTip"));
      this.storeButton.UseVisualStyleBackColor = false;
      this.storeButton.Click += new System.EventHandler(this.storeButton_Click);
      // 
      // helpPanel
      // 
      resources.ApplyResources(this.helpPanel, "helpPanel");
      this.helpPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.helpPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.helpPanel.Controls.Add(this.helpButton);
      this.helpPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.helpPanel.Name = "helpPanel";
      // 
      // helpButton
      // 
      resources.ApplyResources(this.helpButton, "helpButton");
      this.helpButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.helpButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.helpButton, false);
      this.m_buttonExtender.SetDefaultBackdrop(this.helpButton, false);
      this.helpButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.XMB_Help;
      this.helpButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.helpButton.Name = "helpButton";
      this.helpButton.PadRight = 4;
      this.helpButton.TabStop = false;
      this.helpButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("helpButton.TextColors")))};
      this.toolTip.SetToolTip(this.helpButton, resources.GetString("helpButton.ToolTip"));
      this.helpButton.UseVisualStyleBackColor = false;
      this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
      // 
      // leftScrollButton
      // 
      resources.ApplyResources(this.leftScrollButton, "leftScrollButton");
      this.leftScrollButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.leftScrollButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.leftScrollButton, true);
      this.m_buttonExtender.SetDefaultBackdrop(this.leftScrollButton, false);
      this.leftScrollButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.XMB_ScrollButton_Left;
      this.leftScrollButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.leftScrollButton.Name = "leftScrollButton";
      this.leftScrollButton.PadBottom = 5;
      this.leftScrollButton.TabStop = false;
      this.leftScrollButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("leftScrollButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("leftScrollButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("leftScrollButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("leftScrollButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("leftScrollButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("leftScrollButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("leftScrollButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("leftScrollButton.TextColors7")))};
      this.leftScrollButton.UseVisualStyleBackColor = false;
      this.leftScrollButton.WordWrap = false;
      // 
      // rightScrollButton
      // 
      resources.ApplyResources(this.rightScrollButton, "rightScrollButton");
      this.rightScrollButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.rightScrollButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.rightScrollButton, true);
      this.m_buttonExtender.SetDefaultBackdrop(this.rightScrollButton, false);
      this.rightScrollButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.XMB_ScrollButton_Right;
      this.rightScrollButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.rightScrollButton.Name = "rightScrollButton";
      this.rightScrollButton.PadBottom = 5;
      this.rightScrollButton.TabStop = false;
      this.rightScrollButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("rightScrollButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("rightScrollButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("rightScrollButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("rightScrollButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("rightScrollButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("rightScrollButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("rightScrollButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("rightScrollButton.TextColors7")))};
      this.rightScrollButton.UseVisualStyleBackColor = false;
      this.rightScrollButton.WordWrap = false;
      // 
      // infoButton
      // 
      resources.ApplyResources(this.infoButton, "infoButton");
      this.infoButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.infoButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
      this.modeExtender.SetDefaultBackdrop(this.infoButton, false);
      this.m_buttonExtender.SetDefaultBackdrop(this.infoButton, false);
      this.infoButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
      this.infoButton.Name = "infoButton";
      this.infoButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoButton.TextColors")))};
      this.infoButton.UseVisualStyleBackColor = false;
      this.infoButton.Click += new System.EventHandler(this.infoButton_Click);
      // 
      // horzSplitter
      // 
      resources.ApplyResources(this.horzSplitter, "horzSplitter");
      this.horzSplitter.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.horzSplitter.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.horzSplitter.Image = global::MediaManager.Properties.Resources.Splitter_Horiz;
      this.horzSplitter.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.horzSplitter.Name = "horzSplitter";
      this.horzSplitter.StretchImage = true;
      this.horzSplitter.TabStop = false;
      // 
      // devicePanel
      // 
      resources.ApplyResources(this.devicePanel, "devicePanel");
      this.devicePanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.devicePanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.devicePanel.Controls.Add(this.xferPanel);
      this.devicePanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.devicePanel.Name = "devicePanel";
      // 
      // xferPanel
      // 
      resources.ApplyResources(this.xferPanel, "xferPanel");
      this.xferPanel.BackdropImage = global::MediaManager.Properties.Resources.Transfer_Bar_Gradient_2;
      this.xferPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.xferPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.xferPanel.Controls.Add(this.xferRightPanel);
      this.xferPanel.Controls.Add(this.xferLeftPanel);
      this.xferPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.xferPanel.Name = "xferPanel";
      // 
      // xferRightPanel
      // 
      resources.ApplyResources(this.xferRightPanel, "xferRightPanel");
      this.xferRightPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.xferRightPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.xferRightPanel.Controls.Add(this.jobQueueCtrl);
      this.xferRightPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.xferRightPanel.Name = "xferRightPanel";
      // 
      // jobQueueCtrl
      // 
      resources.ApplyResources(this.jobQueueCtrl, "jobQueueCtrl");
      this.jobQueueCtrl.BackColor = System.Drawing.Color.Transparent;
      this.jobQueueCtrl.DownloadMgr = null;
      this.jobQueueCtrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(218)))), ((int)(((byte)(218)))));
      this.jobQueueCtrl.JobCount = 0;
      this.jobQueueCtrl.Name = "jobQueueCtrl";
      this.jobQueueCtrl.StatusMessageText = "";
      this.jobQueueCtrl.TranscodeMgr = null;
      this.jobQueueCtrl.TransferMgr = null;
      // 
      // xferLeftPanel
      // 
      resources.ApplyResources(this.xferLeftPanel, "xferLeftPanel");
      this.xferLeftPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.xferLeftPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.xferLeftPanel.Controls.Add(this.sepRight);
      this.xferLeftPanel.Controls.Add(this.sepLeft);
      this.xferLeftPanel.Controls.Add(this.xferToDeviceButton);
      this.xferLeftPanel.Controls.Add(this.xferToPCButton);
      this.xferLeftPanel.Controls.Add(this.gaugeCtrl);
      this.xferLeftPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.xferLeftPanel.Name = "xferLeftPanel";
      // 
      // sepRight
      // 
      resources.ApplyResources(this.sepRight, "sepRight");
      this.sepRight.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.sepRight.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.sepRight, false);
      this.m_buttonExtender.SetDefaultBackdrop(this.sepRight, false);
      this.sepRight.Image = global::MediaManager.Properties.Resources.Transfer_Bar_Seperator;
      this.sepRight.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.sepRight.Name = "sepLeft";
      this.sepRight.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("sepRight.TextColors")))};
      this.sepRight.UseVisualStyleBackColor = false;
      // 
      // sepLeft
      // 
      resources.ApplyResources(this.sepLeft, "sepLeft");
      this.sepLeft.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.sepLeft.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.sepLeft, false);
      this.m_buttonExtender.SetDefaultBackdrop(this.sepLeft, false);
      this.sepLeft.Image = global::MediaManager.Properties.Resources.Transfer_Bar_Seperator;
      this.sepLeft.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.sepLeft.Name = "sepLeft";
      this.sepLeft.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("sepLeft.TextColors")))};
      this.sepLeft.UseVisualStyleBackColor = false;
      // 
      // xferToDeviceButton
      // 
      resources.ApplyResources(this.xferToDeviceButton, "xferToDeviceButton");
      this.xferToDeviceButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.xferToDeviceButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.xferToDeviceButton, false);
      this.m_buttonExtender.SetDefaultBackdrop(this.xferToDeviceButton, false);
      this.xferToDeviceButton.EdgeBottom = 8;
      this.xferToDeviceButton.EdgeLeft = 7;
      this.xferToDeviceButton.EdgeRight = 8;
      this.xferToDeviceButton.EdgeTop = 7;
      this.xferToDeviceButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Transfer_Button_Down;
      this.xferToDeviceButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.xferToDeviceButton.Name = "xferToDeviceButton";
      this.xferToDeviceButton.PadBottom = 2;
      this.xferToDeviceButton.PadRight = 2;
      this.xferToDeviceButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("xferToDeviceButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("xferToDeviceButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("xferToDeviceButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("xferToDeviceButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("xferToDeviceButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("xferToDeviceButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("xferToDeviceButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("xferToDeviceButton.TextColors7")))};
      this.toolTip.SetToolTip(this.xferToDeviceButton, resources.GetString("xferToDeviceButton.ToolTip"));
      this.xferToDeviceButton.UseVisualStyleBackColor = false;
      this.xferToDeviceButton.WordWrap = false;
      this.xferToDeviceButton.Click += new System.EventHandler(this.xferToDeviceButton_Click);
      // 
      // xferToPCButton
      // 
      resources.ApplyResources(this.xferToPCButton, "xferToPCButton");
      this.xferToPCButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.xferToPCButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.modeExtender.SetDefaultBackdrop(this.xferToPCButton, false);
      this.m_buttonExtender.SetDefaultBackdrop(this.xferToPCButton, false);
      this.xferToPCButton.EdgeBottom = 8;
      this.xferToPCButton.EdgeLeft = 7;
      this.xferToPCButton.EdgeRight = 8;
      this.xferToPCButton.EdgeTop = 7;
      this.xferToPCButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Transfer_Button_Up;
      this.xferToPCButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.xferToPCButton.Name = "xferToPCButton";
      this.xferToPCButton.PadBottom = 2;
      this.xferToPCButton.PadRight = 2;
      this.xferToPCButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("xferToPCButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("xferToPCButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("xferToPCButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("xferToPCButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("xferToPCButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("xferToPCButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("xferToPCButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("xferToPCButton.TextColors7")))};
      this.toolTip.SetToolTip(this.xferToPCButton, resources.GetString("xferToPCButton.ToolTip"));
      this.xferToPCButton.UseVisualStyleBackColor = false;
      this.xferToPCButton.WordWrap = false;
      this.xferToPCButton.Click += new System.EventHandler(this.xferToPCButton_Click);
      // 
      // gaugeCtrl
      // 
      this.gaugeCtrl.BackColor = System.Drawing.Color.Transparent;
      this.gaugeCtrl.ChangeSize = ((long)(0));
      resources.ApplyResources(this.gaugeCtrl, "gaugeCtrl");
      this.gaugeCtrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(218)))), ((int)(((byte)(218)))));
      this.gaugeCtrl.Name = "gaugeCtrl";
      // 
      // bannerHorzSplitter
      // 
      resources.ApplyResources(this.bannerHorzSplitter, "bannerHorzSplitter");
      this.bannerHorzSplitter.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.bannerHorzSplitter.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.bannerHorzSplitter.Image = global::MediaManager.Properties.Resources.Splitter_Horiz;
      this.bannerHorzSplitter.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.bannerHorzSplitter.Name = "bannerHorzSplitter";
      this.bannerHorzSplitter.StretchImage = true;
      this.bannerHorzSplitter.TabStop = false;
      // 
      // bannerPanel
      // 
      this.bannerPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
      this.bannerPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
      this.bannerPanel.Controls.Add(this.bannerWebBrowseCtrl);
      resources.ApplyResources(this.bannerPanel, "bannerPanel");
      this.bannerPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
      this.bannerPanel.Name = "bannerPanel";
      // 
      // bannerWebBrowseCtrl
      // 
      this.bannerWebBrowseCtrl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(228)))));
      resources.ApplyResources(this.bannerWebBrowseCtrl, "bannerWebBrowseCtrl");
      this.bannerWebBrowseCtrl.Name = "bannerWebBrowseCtrl";
      this.bannerWebBrowseCtrl.ShowNavigationButtons = false;
      // 
      // modeExtender
      // 
      this.modeExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("modeExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("modeExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("modeExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("modeExtender.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("modeExtender.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("modeExtender.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("modeExtender.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("modeExtender.TextColors7")))};
      // 
      // delayedActionTimer
      // 
      this.delayedActionTimer.Interval = 500;
      this.delayedActionTimer.Tick += new System.EventHandler(this.delayedActionTimer_Tick);
      // 
      // treeViewImageList
      // 
      this.treeViewImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      resources.ApplyResources(this.treeViewImageList, "treeViewImageList");
      this.treeViewImageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // listViewImageList
      // 
      this.listViewImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      resources.ApplyResources(this.listViewImageList, "listViewImageList");
      this.listViewImageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // notifyIcon
      // 
      this.notifyIcon.ContextMenu = this.NotifyIconContextMenu;
      resources.ApplyResources(this.notifyIcon, "notifyIcon");
      // 
      // openMenuItem
      // 
      this.openMenuItem.Index = -1;
      resources.ApplyResources(this.openMenuItem, "openMenuItem");
      // 
      // exitMenuItem
      // 
      this.exitMenuItem.Index = -1;
      resources.ApplyResources(this.exitMenuItem, "exitMenuItem");
      // 
      // backgroundTaskTimer
      // 
      this.backgroundTaskTimer.Tick += new System.EventHandler(this.backgroundTaskTimer_Tick);
      // 
      // restoreMenuItem
      // 
      this.restoreMenuItem.Index = -1;
      resources.ApplyResources(this.restoreMenuItem, "restoreMenuItem");
      // 
      // moveMenuItem
      // 
      this.moveMenuItem.Index = -1;
      resources.ApplyResources(this.moveMenuItem, "moveMenuItem");
      // 
      // sizeMenuItem
      // 
      this.sizeMenuItem.Index = -1;
      resources.ApplyResources(this.sizeMenuItem, "sizeMenuItem");
      // 
      // minimizeMenuItem
      // 
      this.minimizeMenuItem.Index = -1;
      resources.ApplyResources(this.minimizeMenuItem, "minimizeMenuItem");
      // 
      // maximizeMenuItem
      // 
      this.maximizeMenuItem.Index = -1;
      resources.ApplyResources(this.maximizeMenuItem, "maximizeMenuItem");
      // 
      // sepMenuItem
      // 
      this.sepMenuItem.Index = -1;
      resources.ApplyResources(this.sepMenuItem, "sepMenuItem");
      // 
      // closeMenuItem
      // 
      this.closeMenuItem.Index = -1;
      resources.ApplyResources(this.closeMenuItem, "closeMenuItem");
      // 
      // toolTip
      // 
      this.toolTip.AutoPopDelay = 7000;
      this.toolTip.InitialDelay = 500;
      this.toolTip.ReshowDelay = 100;
      this.toolTip.ShowAlways = true;
      // 
      // playerHideTimer
      // 
      this.playerHideTimer.Interval = 250;
      this.playerHideTimer.Tick += new System.EventHandler(this.playerHideTimer_Tick);
      // 
      // MainForm
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.mainPanel);
      this.HelpButton = false;
      this.KeyPreview = true;
      this.Name = "MainForm";
      this.Deactivate += new System.EventHandler(this.MainForm_Deactivate);
      this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.MainForm_HelpButtonClicked);
      this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
      this.Closed += new System.EventHandler(this.MainForm_Closed);
      this.Resize += new System.EventHandler(this.MainForm_Resize);
      this.Activated += new System.EventHandler(this.MainForm_Activated);
      this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.MainForm_HelpRequested);
      this.LocationChanged += new System.EventHandler(this.MainForm_LocationChanged);
      this.Load += new System.EventHandler(this.MainForm_Load);
      ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).EndInit();
      this.m_titlePanel.ResumeLayout(false);
      this.mainPanel.ResumeLayout(false);
      this.modePanels.ResumeLayout(false);
      this.videoPanel.ResumeLayout(false);
      this.backupPanel.ResumeLayout(false);
      this.musicPanel.ResumeLayout(false);
      this.feedPanel.ResumeLayout(false);
      this.cdripPanel.ResumeLayout(false);
      this.photoPanel.ResumeLayout(false);
      this.modeTabHeader.ResumeLayout(false);
      this.storePanel.ResumeLayout(false);
      this.helpPanel.ResumeLayout(false);
      this.devicePanel.ResumeLayout(false);
      this.xferPanel.ResumeLayout(false);
      this.xferRightPanel.ResumeLayout(false);
      this.xferLeftPanel.ResumeLayout(false);
      this.bannerPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.modeExtender)).EndInit();
      this.ResumeLayout(false);
    }
  }
}
