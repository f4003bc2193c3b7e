namespace MediaManager
{
    partial class FeedViewCtrl
    {
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FeedViewCtrl));
            this.extrasButtonExtender = new MediaManager.GUI.SNButtonExtender();
            this.modeLabel = new MediaManager.GUI.SNLabel();
            this.removeButton = new MediaManager.GUI.SNTabButton();
            this.transferButton = new MediaManager.GUI.SNTabButton();
            this.exportButton = new MediaManager.GUI.SNTabButton();
            this.importButton = new MediaManager.GUI.SNTabButton();
            this.refreshButton = new MediaManager.GUI.SNTabButton();
            this.nameLabel = new MediaManager.GUI.SNLabel();
            this.addButton = new MediaManager.GUI.SNTabButton();
            this.selectedItemsInfoLabel = new MediaManager.GUI.SNLabel();
            this.deleteButton = new MediaManager.GUI.SNTabButton();
            this.previewButton = new MediaManager.GUI.SNTabButton();
            this.directoryButton = new MediaManager.GUI.SNTabButton();
            this.ratingLabel = new MediaManager.GUI.SNLabel();
            this.feedLastUpdateLabel = new MediaManager.GUI.SNLabel();
            this.feedTitleLabel = new MediaManager.GUI.SNLabel();
            this.optionsButton = new MediaManager.GUI.SNButton();
            this.subscribeButton = new MediaManager.GUI.SNButton();
            this.feedThumbButton = new MediaManager.GUI.SNButton();
            this.feedLinkButton = new MediaManager.GUI.SNButton();
            this.mediaItemInfoLabel = new MediaManager.GUI.SNLabel();
            this.nameIconLabel = new MediaManager.GUI.SNAnimButton();
            this.feedDescTextBox = new System.Windows.Forms.Label();
            this.directoryTreeViewScrollPanel = new MediaManager.GUI.SNScrollablePanel();
            this.directoryTreeView = new MediaManager.GUI.SNTreeView();
            this.treeviewButtonPanel = new MediaManager.GUI.SNTabHeader();
            this.treeView = new MediaManager.GUI.SNTreeView();
            this.treeListPanel = new MediaManager.GUI.SNPanel();
            this.listPanel = new MediaManager.GUI.SNPanel();
            this.feedInfoPanel = new MediaManager.GUI.SNPanel();
            this.feedDescPanel = new MediaManager.GUI.SNPanel();
            this.feedDescScrollablePanel = new MediaManager.GUI.SNScrollablePanel();
            this.feedThumbPanel = new MediaManager.GUI.SNPanel();
            this.listView = new MediaManager.GUI.SNListView();
            this.listViewContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.previewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.transferMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propertiesDlgMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.listGradientPanel = new MediaManager.GUI.SNPanel();
            this.listviewButtonPanel = new MediaManager.GUI.SNTabHeader();
            this.webDirectoryPanel = new MediaManager.GUI.SNPanel();
            this.webBrowser = new MediaManager.GUI.SNWebBrowseCtrl();
            this.directoryPanel = new MediaManager.GUI.SNPanel();
            this.vertSplitter = new MediaManager.GUI.SNSplitter(this.components);
            this.treePanel = new MediaManager.GUI.SNPanel();
            this.treeViewScrollPanel = new MediaManager.GUI.SNScrollablePanel();
            this.treeGradientPanel = new MediaManager.GUI.SNPanel();
            this.allPanel = new MediaManager.GUI.SNPanel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.addFeedMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addFeedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addFlickrFeedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addGoogleVideoFeedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addImageStationFeedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.actionButtonExtender = new MediaManager.GUI.SNButtonExtender();
            this.exportListDialog = new System.Windows.Forms.SaveFileDialog();
            this.importDialog = new System.Windows.Forms.OpenFileDialog();
            this.acquireLicenseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.extrasButtonExtender)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.directoryTreeViewScrollPanel.ScrollButtonExtender)).BeginInit();
            this.directoryTreeViewScrollPanel.SuspendLayout();
            this.treeviewButtonPanel.SuspendLayout();
            this.treeListPanel.SuspendLayout();
            this.listPanel.SuspendLayout();
            this.feedInfoPanel.SuspendLayout();
            this.feedDescPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.feedDescScrollablePanel.ScrollButtonExtender)).BeginInit();
            this.feedDescScrollablePanel.SuspendLayout();
            this.feedThumbPanel.SuspendLayout();
            this.listViewContextMenuStrip.SuspendLayout();
            this.listGradientPanel.SuspendLayout();
            this.listviewButtonPanel.SuspendLayout();
            this.webDirectoryPanel.SuspendLayout();
            this.directoryPanel.SuspendLayout();
            this.treePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeViewScrollPanel.ScrollButtonExtender)).BeginInit();
            this.treeViewScrollPanel.SuspendLayout();
            this.treeGradientPanel.SuspendLayout();
            this.allPanel.SuspendLayout();
            this.addFeedMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.actionButtonExtender)).BeginInit();
            this.SuspendLayout();
            // 
            // extrasButtonExtender
            // 
            this.extrasButtonExtender.EdgeBottom = 12;
            this.extrasButtonExtender.EdgeLeft = 6;
            this.extrasButtonExtender.EdgeRight = 9;
            this.extrasButtonExtender.EdgeTop = 8;
            this.extrasButtonExtender.ImageStrip = global::MediaManager.Properties.Resources.Button_Backgrounds_Dark;
            this.extrasButtonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("extrasButtonExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("extrasButtonExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("extrasButtonExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("extrasButtonExtender.TextColors3")))};
            // 
            // modeLabel
            // 
            resources.ApplyResources(this.modeLabel, "modeLabel");
            this.modeLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.modeLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.extrasButtonExtender.SetDefaultBackdrop(this.modeLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.modeLabel, false);
            this.modeLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.modeLabel.Name = "modeLabel";
            this.modeLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("modeLabel.TextColors")))};
            this.toolTip.SetToolTip(this.modeLabel, resources.GetString("modeLabel.ToolTip"));
            this.modeLabel.UseVisualStyleBackColor = false;
            this.modeLabel.WordWrap = false;
            // 
            // removeButton
            // 
            this.removeButton.AutoCheck = false;
            this.removeButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.removeButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop(this.removeButton, true);
            this.extrasButtonExtender.SetDefaultBackdrop(this.removeButton, false);
            resources.ApplyResources(this.removeButton, "removeButton");
            this.removeButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_RemoveFeed;
            this.removeButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.removeButton.Name = "removeButton";
            this.removeButton.TabPanel = null;
            this.removeButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("removeButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("removeButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("removeButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("removeButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("removeButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("removeButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("removeButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("removeButton.TextColors7")))};
            this.toolTip.SetToolTip(this.removeButton, resources.GetString("removeButton.ToolTip"));
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // transferButton
            // 
            this.transferButton.AutoCheck = false;
            this.transferButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.transferButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop(this.transferButton, true);
            this.extrasButtonExtender.SetDefaultBackdrop(this.transferButton, false);
            resources.ApplyResources(this.transferButton, "transferButton");
            this.transferButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_Restore;
            this.transferButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.transferButton.Name = "transferButton";
            this.transferButton.TabPanel = null;
            this.transferButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("transferButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("transferButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("transferButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("transferButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("transferButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("transferButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("transferButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("transferButton.TextColors7")))};
            this.toolTip.SetToolTip(this.transferButton, resources.GetString("transferButton.ToolTip"));
            this.transferButton.Click += new System.EventHandler(this.transferButton_Click);
            // 
            // exportButton
            // 
            this.exportButton.AutoCheck = false;
            this.exportButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.exportButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop(this.exportButton, true);
            this.extrasButtonExtender.SetDefaultBackdrop(this.exportButton, false);
            resources.ApplyResources(this.exportButton, "exportButton");
            this.exportButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_Export;
            this.exportButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.exportButton.Name = "exportButton";
            this.exportButton.TabPanel = null;
            this.exportButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("exportButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("exportButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("exportButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("exportButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("exportButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("exportButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("exportButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("exportButton.TextColors7")))};
            this.toolTip.SetToolTip(this.exportButton, resources.GetString("exportButton.ToolTip"));
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // importButton
            // 
            this.importButton.AutoCheck = false;
            this.importButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.importButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop(this.importButton, true);
            this.extrasButtonExtender.SetDefaultBackdrop(this.importButton, false);
            resources.ApplyResources(this.importButton, "importButton");
            this.importButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_Import;
            this.importButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.importButton.Name = "importButton";
            this.importButton.TabPanel = null;
            this.importButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("importButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("importButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("importButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("importButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("importButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("importButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("importButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("importButton.TextColors7")))};
            this.toolTip.SetToolTip(this.importButton, resources.GetString("importButton.ToolTip"));
            this.importButton.Click += new System.EventHandler(this.importButton_Click);
            // 
            // refreshButton
            // 
            this.refreshButton.AutoCheck = false;
            this.refreshButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.refreshButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop(this.refreshButton, true);
            this.extrasButtonExtender.SetDefaultBackdrop(this.refreshButton, false);
            resources.ApplyResources(this.refreshButton, "refreshButton");
            this.refreshButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_Refresh;
            this.refreshButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.TabPanel = null;
            this.refreshButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("refreshButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("refreshButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("refreshButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("refreshButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("refreshButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("refreshButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("refreshButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("refreshButton.TextColors7")))};
            this.toolTip.SetToolTip(this.refreshButton, resources.GetString("refreshButton.ToolTip"));
            this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.nameLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.extrasButtonExtender.SetDefaultBackdrop(this.nameLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.nameLabel, false);
            this.nameLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("nameLabel.TextColors")))};
            this.nameLabel.UseVisualStyleBackColor = false;
            this.nameLabel.WordWrap = false;
            // 
            // addButton
            // 
            this.addButton.AutoCheck = false;
            this.addButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.addButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop(this.addButton, true);
            this.extrasButtonExtender.SetDefaultBackdrop(this.addButton, false);
            resources.ApplyResources(this.addButton, "addButton");
            this.addButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_AddFeed;
            this.addButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.addButton.Name = "addButton";
            this.addButton.TabPanel = null;
            this.addButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("addButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("addButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("addButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("addButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("addButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("addButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("addButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("addButton.TextColors7")))};
            this.toolTip.SetToolTip(this.addButton, resources.GetString("addButton.ToolTip"));
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // selectedItemsInfoLabel
            // 
            resources.ApplyResources(this.selectedItemsInfoLabel, "selectedItemsInfoLabel");
            this.selectedItemsInfoLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.selectedItemsInfoLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.extrasButtonExtender.SetDefaultBackdrop(this.selectedItemsInfoLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.selectedItemsInfoLabel, false);
            this.selectedItemsInfoLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.selectedItemsInfoLabel.Name = "selectedItemsInfoLabel";
            this.selectedItemsInfoLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("selectedItemsInfoLabel.TextColors")))};
            this.selectedItemsInfoLabel.UseVisualStyleBackColor = false;
            this.selectedItemsInfoLabel.WordWrap = false;
            // 
            // deleteButton
            // 
            this.deleteButton.AutoCheck = false;
            this.deleteButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.deleteButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop(this.deleteButton, true);
            this.extrasButtonExtender.SetDefaultBackdrop(this.deleteButton, false);
            resources.ApplyResources(this.deleteButton, "deleteButton");
            this.deleteButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_DeleteFile;
            this.deleteButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.TabPanel = null;
            this.deleteButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("deleteButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("deleteButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("deleteButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("deleteButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("deleteButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("deleteButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("deleteButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("deleteButton.TextColors7")))};
            this.toolTip.SetToolTip(this.deleteButton, resources.GetString("deleteButton.ToolTip"));
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // previewButton
            // 
            this.previewButton.AutoCheck = false;
            this.previewButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.previewButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop(this.previewButton, true);
            this.extrasButtonExtender.SetDefaultBackdrop(this.previewButton, false);
            resources.ApplyResources(this.previewButton, "previewButton");
            this.previewButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_Preview;
            this.previewButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.previewButton.Name = "previewButton";
            this.previewButton.TabPanel = null;
            this.previewButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("previewButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("previewButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("previewButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("previewButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("previewButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("previewButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("previewButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("previewButton.TextColors7")))};
            this.toolTip.SetToolTip(this.previewButton, resources.GetString("previewButton.ToolTip"));
            this.previewButton.Click += new System.EventHandler(this.previewButton_Click);
            // 
            // directoryButton
            // 
            resources.ApplyResources(this.directoryButton, "directoryButton");
            this.directoryButton.AutoCheck = false;
            this.directoryButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.directoryButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop(this.directoryButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop(this.directoryButton, true);
            this.directoryButton.EdgeBottom = 12;
            this.directoryButton.EdgeLeft = 6;
            this.directoryButton.EdgeRight = 9;
            this.directoryButton.EdgeTop = 8;
            this.directoryButton.Image = global::MediaManager.Properties.Resources.SearchGlyph;
            this.directoryButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.directoryButton.Name = "directoryButton";
            this.directoryButton.PadLeft = 4;
            this.directoryButton.PadRight = 4;
            this.directoryButton.TabPanel = null;
            this.directoryButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("directoryButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("directoryButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("directoryButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("directoryButton.TextColors3")))};
            this.toolTip.SetToolTip(this.directoryButton, resources.GetString("directoryButton.ToolTip"));
            this.directoryButton.WordWrap = false;
            this.directoryButton.Click += new System.EventHandler(this.directoryButton_Click);
            this.directoryButton.CheckedChanged += new System.EventHandler(this.directoryButton_CheckedChanged);
            // 
            // ratingLabel
            // 
            resources.ApplyResources(this.ratingLabel, "ratingLabel");
            this.ratingLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.ratingLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.extrasButtonExtender.SetDefaultBackdrop(this.ratingLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.ratingLabel, false);
            this.ratingLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.ratingLabel.Name = "ratingLabel";
            this.ratingLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("ratingLabel.TextColors")))};
            this.ratingLabel.UseVisualStyleBackColor = false;
            this.ratingLabel.WordWrap = false;
            // 
            // feedLastUpdateLabel
            // 
            resources.ApplyResources(this.feedLastUpdateLabel, "feedLastUpdateLabel");
            this.feedLastUpdateLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.feedLastUpdateLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.extrasButtonExtender.SetDefaultBackdrop(this.feedLastUpdateLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.feedLastUpdateLabel, false);
            this.feedLastUpdateLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.feedLastUpdateLabel.Name = "feedLastUpdateLabel";
            this.feedLastUpdateLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("feedLastUpdateLabel.TextColors")))};
            this.toolTip.SetToolTip(this.feedLastUpdateLabel, resources.GetString("feedLastUpdateLabel.ToolTip"));
            this.feedLastUpdateLabel.UseVisualStyleBackColor = false;
            this.feedLastUpdateLabel.WordWrap = false;
            // 
            // feedTitleLabel
            // 
            resources.ApplyResources(this.feedTitleLabel, "feedTitleLabel");
            this.feedTitleLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.feedTitleLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.extrasButtonExtender.SetDefaultBackdrop(this.feedTitleLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.feedTitleLabel, false);
            this.feedTitleLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.feedTitleLabel.Name = "feedTitleLabel";
            this.feedTitleLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("feedTitleLabel.TextColors")))};
            this.feedTitleLabel.UseVisualStyleBackColor = false;
            this.feedTitleLabel.WordWrap = false;
            // 
            // optionsButton
            // 
            resources.ApplyResources(this.optionsButton, "optionsButton");
            this.optionsButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.optionsButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.extrasButtonExtender.SetDefaultBackdrop(this.optionsButton, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.optionsButton, false);
            this.optionsButton.EdgeBottom = 12;
            this.optionsButton.EdgeLeft = 6;
            this.optionsButton.EdgeRight = 9;
            this.optionsButton.EdgeTop = 8;
            this.optionsButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Feeds_Settings;
            this.optionsButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.optionsButton.Name = "optionsButton";
            this.optionsButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("optionsButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("optionsButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("optionsButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("optionsButton.TextColors3")))};
            this.toolTip.SetToolTip(this.optionsButton, resources.GetString("optionsButton.ToolTip"));
            this.optionsButton.Click += new System.EventHandler(this.optionsButton_Click);
            // 
            // subscribeButton
            // 
            resources.ApplyResources(this.subscribeButton, "subscribeButton");
            this.subscribeButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.subscribeButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.extrasButtonExtender.SetDefaultBackdrop(this.subscribeButton, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.subscribeButton, false);
            this.subscribeButton.EdgeBottom = 12;
            this.subscribeButton.EdgeLeft = 6;
            this.subscribeButton.EdgeRight = 9;
            this.subscribeButton.EdgeTop = 8;
            this.subscribeButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Feeds_Subscribe;
            this.subscribeButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.subscribeButton.Name = "subscribeButton";
            this.subscribeButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("subscribeButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("subscribeButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("subscribeButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("subscribeButton.TextColors3")))};
            this.toolTip.SetToolTip(this.subscribeButton, resources.GetString("subscribeButton.ToolTip"));
            this.subscribeButton.Click += new System.EventHandler(this.subscribeButton_Click);
            // 
            // feedThumbButton
            // 
            resources.ApplyResources(this.feedThumbButton, "feedThumbButton");
            this.feedThumbButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.feedThumbButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.feedThumbButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.extrasButtonExtender.SetDefaultBackdrop(this.feedThumbButton, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.feedThumbButton, false);
            this.feedThumbButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.feedThumbButton.Name = "feedThumbButton";
            this.feedThumbButton.StretchBackdrop = false;
            this.feedThumbButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("feedThumbButton.TextColors")))};
            this.feedThumbButton.UseVisualStyleBackColor = false;
            this.feedThumbButton.Click += new System.EventHandler(this.feedThumbButton_Click);
            // 
            // feedLinkButton
            // 
            resources.ApplyResources(this.feedLinkButton, "feedLinkButton");
            this.feedLinkButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.feedLinkButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.extrasButtonExtender.SetDefaultBackdrop(this.feedLinkButton, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.feedLinkButton, false);
            this.feedLinkButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Feeds_Link;
            this.feedLinkButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.feedLinkButton.Name = "feedLinkButton";
            this.feedLinkButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("feedLinkButton.TextColors")))};
            this.toolTip.SetToolTip(this.feedLinkButton, resources.GetString("feedLinkButton.ToolTip"));
            this.feedLinkButton.UseVisualStyleBackColor = false;
            this.feedLinkButton.Click += new System.EventHandler(this.FeedLinkButton_Clicked);
            // 
            // mediaItemInfoLabel
            // 
            resources.ApplyResources(this.mediaItemInfoLabel, "mediaItemInfoLabel");
            this.mediaItemInfoLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.mediaItemInfoLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.extrasButtonExtender.SetDefaultBackdrop(this.mediaItemInfoLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.mediaItemInfoLabel, false);
            this.mediaItemInfoLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.mediaItemInfoLabel.Name = "selectedItemsInfoLabel";
            this.mediaItemInfoLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("mediaItemInfoLabel.TextColors")))};
            this.mediaItemInfoLabel.UseVisualStyleBackColor = false;
            this.mediaItemInfoLabel.WordWrap = false;
            // 
            // nameIconLabel
            // 
            resources.ApplyResources(this.nameIconLabel, "nameIconLabel");
            this.nameIconLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.nameIconLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.nameIconLabel.CurrentFrame = 0;
            this.extrasButtonExtender.SetDefaultBackdrop(this.nameIconLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.nameIconLabel, false);
            this.nameIconLabel.FrameCount = 1;
            this.nameIconLabel.FrameRate = 10F;
            this.nameIconLabel.Image = global::MediaManager.Properties.Resources.TB_PC;
            this.nameIconLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.nameIconLabel.Looping = true;
            this.nameIconLabel.Name = "nameIconLabel";
            this.nameIconLabel.PingPong = false;
            this.nameIconLabel.Playing = false;
            this.nameIconLabel.Reverse = false;
            this.nameIconLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("nameIconLabel.TextColors")))};
            this.nameIconLabel.UseVisualStyleBackColor = false;
            // 
            // feedDescTextBox
            // 
            resources.ApplyResources(this.feedDescTextBox, "feedDescTextBox");
            this.feedDescTextBox.BackColor = System.Drawing.Color.Transparent;
            this.feedDescTextBox.Name = "feedDescTextBox";
            this.feedDescTextBox.SizeChanged += new System.EventHandler(this.feedDescTextBox_SizeChanged);
            // 
            // directoryTreeViewScrollPanel
            // 
            this.directoryTreeViewScrollPanel.AllowDrop = true;
            resources.ApplyResources(this.directoryTreeViewScrollPanel, "directoryTreeViewScrollPanel");
            this.directoryTreeViewScrollPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.directoryTreeViewScrollPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.directoryTreeViewScrollPanel.Controls.Add(this.directoryTreeView);
            // 
            // m_hScrollBar
            // 
            this.directoryTreeViewScrollPanel.HScrollBar.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.directoryTreeViewScrollPanel.HScrollBar.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.directoryTreeViewScrollPanel.HScrollBar.EdgeBottom = 6;
            this.directoryTreeViewScrollPanel.HScrollBar.EdgeLeft = 6;
            this.directoryTreeViewScrollPanel.HScrollBar.EdgeRight = 6;
            this.directoryTreeViewScrollPanel.HScrollBar.EdgeTop = 6;
            this.directoryTreeViewScrollPanel.HScrollBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
            this.directoryTreeViewScrollPanel.HScrollBar.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.directoryTreeViewScrollPanel.HScrollBar.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
            this.directoryTreeViewScrollPanel.HScrollBar.Name = "m_hScrollBar";
            this.directoryTreeViewScrollPanel.HScrollBar.ScrollArrowsOpposite = true;
            this.directoryTreeViewScrollPanel.HScrollBar.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
            this.directoryTreeViewScrollPanel.HScrollBar.StretchBackdrop = false;
            this.directoryTreeViewScrollPanel.HScrollBar.StretchImage = true;
            this.directoryTreeViewScrollPanel.HScrollBar.SupportsScrollTips = false;
            this.directoryTreeViewScrollPanel.HScrollBar.SupportsThumbTrack = true;
            this.directoryTreeViewScrollPanel.HScrollBar.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
            this.directoryTreeViewScrollPanel.HScrollBar.TabStop = false;
            this.directoryTreeViewScrollPanel.HScrollBar.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("resource.TextColors")))};
            this.directoryTreeViewScrollPanel.HScrollBar.Visible = ((bool)(resources.GetObject("resource.Visible")));
            this.directoryTreeViewScrollPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.directoryTreeViewScrollPanel.Name = "directoryTreeViewScrollPanel";
            this.directoryTreeViewScrollPanel.ScrollButtonExtender.EdgeBottom = 6;
            this.directoryTreeViewScrollPanel.ScrollButtonExtender.EdgeLeft = 6;
            this.directoryTreeViewScrollPanel.ScrollButtonExtender.EdgeRight = 6;
            this.directoryTreeViewScrollPanel.ScrollButtonExtender.EdgeTop = 6;
            this.directoryTreeViewScrollPanel.ScrollButtonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("resource.TextColors1")))};
            // 
            // m_vScrollBar
            // 
            this.directoryTreeViewScrollPanel.VScrollBar.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.directoryTreeViewScrollPanel.VScrollBar.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.directoryTreeViewScrollPanel.VScrollBar.EdgeBottom = 6;
            this.directoryTreeViewScrollPanel.VScrollBar.EdgeLeft = 6;
            this.directoryTreeViewScrollPanel.VScrollBar.EdgeRight = 6;
            this.directoryTreeViewScrollPanel.VScrollBar.EdgeTop = 6;
            this.directoryTreeViewScrollPanel.VScrollBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
            this.directoryTreeViewScrollPanel.VScrollBar.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.directoryTreeViewScrollPanel.VScrollBar.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
            this.directoryTreeViewScrollPanel.VScrollBar.Name = "m_vScrollBar";
            this.directoryTreeViewScrollPanel.VScrollBar.ScrollArrowsOpposite = true;
            this.directoryTreeViewScrollPanel.VScrollBar.ScrollButtonExtender = this.directoryTreeViewScrollPanel.ScrollButtonExtender;
            this.directoryTreeViewScrollPanel.VScrollBar.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
            this.directoryTreeViewScrollPanel.VScrollBar.StretchBackdrop = false;
            this.directoryTreeViewScrollPanel.VScrollBar.StretchImage = true;
            this.directoryTreeViewScrollPanel.VScrollBar.SupportsScrollTips = false;
            this.directoryTreeViewScrollPanel.VScrollBar.SupportsThumbTrack = true;
            this.directoryTreeViewScrollPanel.VScrollBar.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
            this.directoryTreeViewScrollPanel.VScrollBar.TabStop = false;
            this.directoryTreeViewScrollPanel.VScrollBar.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("resource.TextColors2")))};
            this.directoryTreeViewScrollPanel.VScrollBar.ThumbButtonExtender = this.directoryTreeViewScrollPanel.ScrollButtonExtender;
            this.directoryTreeViewScrollPanel.VScrollBar.Visible = ((bool)(resources.GetObject("resource.Visible1")));
            this.directoryTreeViewScrollPanel.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView_DragOver);
            this.directoryTreeViewScrollPanel.Layout += new System.Windows.Forms.LayoutEventHandler(this.directoryTreeViewScrollPanel_Layout);
            this.directoryTreeViewScrollPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView_DragDrop);
            this.directoryTreeViewScrollPanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView_DragEnter);
            // 
            // directoryTreeView
            // 
            this.directoryTreeView.AllowDrop = true;
            resources.ApplyResources(this.directoryTreeView, "directoryTreeView");
            this.directoryTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.directoryTreeView.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.directoryTreeView.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.directoryTreeView.CustomDraw = true;
            this.directoryTreeView.HideSelection = false;
            this.directoryTreeView.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.directoryTreeView.ItemHeight = NormalRowHeight;
            this.directoryTreeView.MinusImage = global::MediaManager.Properties.Resources.TVMinus;
            this.directoryTreeView.Name = "directoryTreeView";
            this.directoryTreeView.PlusImage = global::MediaManager.Properties.Resources.TVPlus;
            this.directoryTreeView.Scrollable = false;
            this.directoryTreeView.ShowLines = false;
            this.directoryTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView_DragDrop);
            this.directoryTreeView.SizeChanged += new System.EventHandler(this.directoryTreeView_SizeChanged);
            this.directoryTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView_DragOver);
            this.directoryTreeView.DoubleClick += new System.EventHandler(this.directoryTreeView_DoubleClick);
            this.directoryTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            this.directoryTreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView_DragEnter);
            this.directoryTreeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterExpand);
            this.directoryTreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView_ItemDrag);
            // 
            // treeviewButtonPanel
            // 
            this.treeviewButtonPanel.Autoswitch = false;
            resources.ApplyResources(this.treeviewButtonPanel, "treeviewButtonPanel");
            this.treeviewButtonPanel.ButtonPadding = 4;
            this.treeviewButtonPanel.ButtonScrollOffset = 0;
            this.treeviewButtonPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.treeviewButtonPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.treeviewButtonPanel.Controls.Add(this.refreshButton);
            this.treeviewButtonPanel.Controls.Add(this.addButton);
            this.treeviewButtonPanel.Controls.Add(this.removeButton);
            this.treeviewButtonPanel.Controls.Add(this.importButton);
            this.treeviewButtonPanel.Controls.Add(this.exportButton);
            this.treeviewButtonPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.treeviewButtonPanel.Name = "treeviewButtonPanel";
            this.treeviewButtonPanel.ScrollLeftButton = null;
            this.treeviewButtonPanel.ScrollRightButton = null;
            this.treeviewButtonPanel.SelectedTab = null;
            this.treeviewButtonPanel.SelectedTabChanged += new System.EventHandler(this.buttonTabPanel_SelectedTabChanged);
            // 
            // treeView
            // 
            this.treeView.AllowDrop = true;
            resources.ApplyResources(this.treeView, "treeView");
            this.treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.treeView.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.treeView.CustomDraw = true;
            this.treeView.HideSelection = false;
            this.treeView.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.treeView.ItemHeight = NormalRowHeight;
            this.treeView.MinusImage = global::MediaManager.Properties.Resources.TVMinus;
            this.treeView.Name = "treeView";
            this.treeView.PlusImage = global::MediaManager.Properties.Resources.TVPlus;
            this.treeView.Scrollable = false;
            this.treeView.ShowLines = false;
            this.treeView.Sorted = true;
            this.treeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView_DragDrop);
            this.treeView.SizeChanged += new System.EventHandler(this.treeView_SizeChanged);
            this.treeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeExpand);
            this.treeView.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView_DragOver);
            this.treeView.Enter += new System.EventHandler(this.treeView_Enter);
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            this.treeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView_DragEnter);
            this.treeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeView_KeyDown);
            // 
            // treeListPanel
            // 
            resources.ApplyResources(this.treeListPanel, "treeListPanel");
            this.treeListPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.treeListPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.treeListPanel.Controls.Add(this.listPanel);
            this.treeListPanel.Controls.Add(this.vertSplitter);
            this.treeListPanel.Controls.Add(this.treePanel);
            this.treeListPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.treeListPanel.Name = "treeListPanel";
            // 
            // listPanel
            // 
            resources.ApplyResources(this.listPanel, "listPanel");
            this.listPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.listPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.listPanel.Controls.Add(this.feedInfoPanel);
            this.listPanel.Controls.Add(this.listView);
            this.listPanel.Controls.Add(this.listGradientPanel);
            this.listPanel.Controls.Add(this.webDirectoryPanel);
            this.listPanel.Controls.Add(this.directoryPanel);
            this.listPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.listPanel.Name = "listPanel";
            // 
            // feedInfoPanel
            // 
            resources.ApplyResources(this.feedInfoPanel, "feedInfoPanel");
            this.feedInfoPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.feedInfoPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.feedInfoPanel.Controls.Add(this.feedDescPanel);
            this.feedInfoPanel.Controls.Add(this.feedThumbPanel);
            this.feedInfoPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.feedInfoPanel.Name = "feedInfoPanel";
            // 
            // feedDescPanel
            // 
            resources.ApplyResources(this.feedDescPanel, "feedDescPanel");
            this.feedDescPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.feedDescPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.feedDescPanel.Controls.Add(this.feedDescScrollablePanel);
            this.feedDescPanel.Controls.Add(this.selectedItemsInfoLabel);
            this.feedDescPanel.Controls.Add(this.mediaItemInfoLabel);
            this.feedDescPanel.Controls.Add(this.ratingLabel);
            this.feedDescPanel.Controls.Add(this.feedLastUpdateLabel);
            this.feedDescPanel.Controls.Add(this.feedTitleLabel);
            this.feedDescPanel.Controls.Add(this.feedLinkButton);
            this.feedDescPanel.Controls.Add(this.optionsButton);
            this.feedDescPanel.Controls.Add(this.subscribeButton);
            this.feedDescPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.feedDescPanel.Name = "feedDescPanel";
            // 
            // feedDescScrollablePanel
            // 
            resources.ApplyResources(this.feedDescScrollablePanel, "feedDescScrollablePanel");
            this.feedDescScrollablePanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.feedDescScrollablePanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.feedDescScrollablePanel.Controls.Add(this.feedDescTextBox);
            // 
            // m_hScrollBar
            // 
            this.feedDescScrollablePanel.HScrollBar.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.feedDescScrollablePanel.HScrollBar.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.feedDescScrollablePanel.HScrollBar.EdgeBottom = 6;
            this.feedDescScrollablePanel.HScrollBar.EdgeLeft = 6;
            this.feedDescScrollablePanel.HScrollBar.EdgeRight = 6;
            this.feedDescScrollablePanel.HScrollBar.EdgeTop = 6;
            this.feedDescScrollablePanel.HScrollBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode2")));
            this.feedDescScrollablePanel.HScrollBar.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.feedDescScrollablePanel.HScrollBar.LargeChange = 187;
            this.feedDescScrollablePanel.HScrollBar.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location2")));
            this.feedDescScrollablePanel.HScrollBar.Maximum = 200;
            this.feedDescScrollablePanel.HScrollBar.Name = "m_hScrollBar";
            this.feedDescScrollablePanel.HScrollBar.ScrollArrowsOpposite = true;
            this.feedDescScrollablePanel.HScrollBar.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size2")));
            this.feedDescScrollablePanel.HScrollBar.SmallChange = NormalRowHeight;
            this.feedDescScrollablePanel.HScrollBar.StretchBackdrop = false;
            this.feedDescScrollablePanel.HScrollBar.StretchImage = true;
            this.feedDescScrollablePanel.HScrollBar.SupportsScrollTips = false;
            this.feedDescScrollablePanel.HScrollBar.SupportsThumbTrack = true;
            this.feedDescScrollablePanel.HScrollBar.TabIndex = ((int)(resources.GetObject("resource.TabIndex2")));
            this.feedDescScrollablePanel.HScrollBar.TabStop = false;
            this.feedDescScrollablePanel.HScrollBar.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("resource.TextColors3")))};
            this.feedDescScrollablePanel.HScrollBar.Visible = ((bool)(resources.GetObject("resource.Visible2")));
            this.feedDescScrollablePanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.feedDescScrollablePanel.Name = "feedDescScrollablePanel";
            this.feedDescScrollablePanel.ScrollButtonExtender.EdgeBottom = 6;
            this.feedDescScrollablePanel.ScrollButtonExtender.EdgeLeft = 6;
            this.feedDescScrollablePanel.ScrollButtonExtender.EdgeRight = 6;
            this.feedDescScrollablePanel.ScrollButtonExtender.EdgeTop = 6;
            this.feedDescScrollablePanel.ScrollButtonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("resource.TextColors4")))};
            // 
            // m_vScrollBar
            // 
            this.feedDescScrollablePanel.VScrollBar.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.feedDescScrollablePanel.VScrollBar.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.feedDescScrollablePanel.VScrollBar.EdgeBottom = 6;
            this.feedDescScrollablePanel.VScrollBar.EdgeLeft = 6;
            this.feedDescScrollablePanel.VScrollBar.EdgeRight = 6;
            this.feedDescScrollablePanel.VScrollBar.EdgeTop = 6;
            this.feedDescScrollablePanel.VScrollBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode3")));
            this.feedDescScrollablePanel.VScrollBar.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.feedDescScrollablePanel.VScrollBar.LargeChange = 54;
            this.feedDescScrollablePanel.VScrollBar.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location3")));
            this.feedDescScrollablePanel.VScrollBar.Name = "m_vScrollBar";
            this.feedDescScrollablePanel.VScrollBar.ScrollArrowsOpposite = true;
            this.feedDescScrollablePanel.VScrollBar.ScrollButtonExtender = this.feedDescScrollablePanel.ScrollButtonExtender;
            this.feedDescScrollablePanel.VScrollBar.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size3")));
            this.feedDescScrollablePanel.VScrollBar.SmallChange = 5;
            this.feedDescScrollablePanel.VScrollBar.StretchBackdrop = false;
            this.feedDescScrollablePanel.VScrollBar.StretchImage = true;
            this.feedDescScrollablePanel.VScrollBar.SupportsScrollTips = false;
            this.feedDescScrollablePanel.VScrollBar.SupportsThumbTrack = true;
            this.feedDescScrollablePanel.VScrollBar.TabIndex = ((int)(resources.GetObject("resource.TabIndex3")));
            this.feedDescScrollablePanel.VScrollBar.TabStop = false;
            this.feedDescScrollablePanel.VScrollBar.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("resource.TextColors5")))};
            this.feedDescScrollablePanel.VScrollBar.ThumbButtonExtender = this.feedDescScrollablePanel.ScrollButtonExtender;
            this.feedDescScrollablePanel.Layout += new System.Windows.Forms.LayoutEventHandler(this.feedDescScrollablePanel_Layout);
            this.feedDescScrollablePanel.SizeChanged += new System.EventHandler(this.feedDescScrollablePanel_SizeChanged);
            // 
            // feedThumbPanel
            // 
            resources.ApplyResources(this.feedThumbPanel, "feedThumbPanel");
            this.feedThumbPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.feedThumbPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.feedThumbPanel.Controls.Add(this.feedThumbButton);
            this.feedThumbPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.feedThumbPanel.Name = "feedThumbPanel";
            // 
            // listView
            // 
            this.listView.AllowColumnResize = true;
            this.listView.AllowMultiselect = true;
            resources.ApplyResources(this.listView, "listView");
            this.listView.AutoHeight = false;
            this.listView.BackgroundAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.listView.BackgroundStretchToFit = false;
            this.listView.ContextMenuStrip = this.listViewContextMenuStrip;
            this.listView.FullRowSelect = true;
            this.listView.HeaderGradientColorBlend = null;
            this.listView.HeaderVisible = true;
            this.listView.HeaderWordWrap = false;
            this.listView.HotColumnTracking = false;
            this.listView.HotItemTracking = false;
            this.listView.HoverEvents = false;
            this.listView.HoverTime = 1;
            this.listView.ImageList = this.imageList;
            this.listView.ItemWordWrap = false;
            this.listView.Name = "listView";
            this.listView.Selectable = true;
            this.listView.ShowFocusRect = false;
            this.listView.SortType = MediaManager.GUI.ESortTypes.None;
            this.listView.ThumbnailGridSize = new System.Drawing.Size(125, 76);
            this.listView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView_ItemDrag);
            this.listView.Enter += new System.EventHandler(this.listView_Enter);
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            this.listView.Layout += new System.Windows.Forms.LayoutEventHandler(this.listView_Layout);
            this.listView.Click += new System.EventHandler(this.listView_Click);
            this.listView.ColumnClickedEvent += new MediaManager.GUI.SNListView.ClickedEventHandler(this.listView_ColumnClickedEvent);
            this.listView.SelectedIndexChanged += new MediaManager.GUI.SNListView.ClickedEventHandler(this.listView_SelectedIndexChanged);
            this.listView.SizeChanged += new System.EventHandler(this.listView_Resize);
            this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
            // 
            // listViewContextMenuStrip
            // 
            resources.ApplyResources(this.listViewContextMenuStrip, "listViewContextMenuStrip");
            this.listViewContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.previewMenuItem,
            this.transferMenuItem,
            this.deleteItemMenuItem,
            this.showFolderMenuItem,
            this.propertiesDlgMenuItem,
            this.selectAllMenuItem,
            this.acquireLicenseMenuItem});
            this.listViewContextMenuStrip.Name = "listViewContextMenuStrip";
            this.listViewContextMenuStrip.ShowImageMargin = false;
            this.listViewContextMenuStrip.Opened += new System.EventHandler(this.listViewContextMenuStrip_Opened);
            this.listViewContextMenuStrip.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.listViewContextMenuStrip_Closed);
            // 
            // previewMenuItem
            // 
            this.previewMenuItem.AutoToolTip = true;
            this.previewMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.previewMenuItem, "previewMenuItem");
            this.previewMenuItem.Name = "previewMenuItem";
            this.previewMenuItem.Click += new System.EventHandler(this.previewMenuItem_Click);
            // 
            // transferMenuItem
            // 
            this.transferMenuItem.AutoToolTip = true;
            this.transferMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.transferMenuItem.Name = "transferMenuItem";
            resources.ApplyResources(this.transferMenuItem, "transferMenuItem");
            this.transferMenuItem.Click += new System.EventHandler(this.transferMenuItem_Click);
            // 
            // deleteItemMenuItem
            // 
            this.deleteItemMenuItem.AutoToolTip = true;
            this.deleteItemMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.deleteItemMenuItem.Name = "deleteItemMenuItem";
            resources.ApplyResources(this.deleteItemMenuItem, "deleteItemMenuItem");
            this.deleteItemMenuItem.Click += new System.EventHandler(this.deleteItemMenuItem_Click);
            // 
            // showFolderMenuItem
            // 
            this.showFolderMenuItem.AutoToolTip = true;
            this.showFolderMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.showFolderMenuItem.Name = "showFolderMenuItem";
            resources.ApplyResources(this.showFolderMenuItem, "showFolderMenuItem");
            this.showFolderMenuItem.Click += new System.EventHandler(this.showFolderMenuItem_Click);
            // 
            // propertiesDlgMenuItem
            // 
            this.propertiesDlgMenuItem.AutoToolTip = true;
            this.propertiesDlgMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.propertiesDlgMenuItem.Name = "propertiesDlgMenuItem";
            resources.ApplyResources(this.propertiesDlgMenuItem, "propertiesDlgMenuItem");
            this.propertiesDlgMenuItem.Click += new System.EventHandler(this.propertiesDlgMenuItem_Click);
            // 
            // selectAllMenuItem
            // 
            this.selectAllMenuItem.AutoToolTip = true;
            this.selectAllMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.selectAllMenuItem.Name = "selectAllMenuItem";
            resources.ApplyResources(this.selectAllMenuItem, "selectAllMenuItem");
            this.selectAllMenuItem.Click += new System.EventHandler(this.selectAllMenuItem_Click);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            this.imageList.Images.SetKeyName(2, "");
            this.imageList.Images.SetKeyName(3, "");
            this.imageList.Images.SetKeyName(4, "");
            this.imageList.Images.SetKeyName(5, "");
            this.imageList.Images.SetKeyName(6, "");
            this.imageList.Images.SetKeyName(7, "");
            this.imageList.Images.SetKeyName(8, "");
            this.imageList.Images.SetKeyName(9, "");
            this.imageList.Images.SetKeyName(10, "");
            this.imageList.Images.SetKeyName(11, "");
            this.imageList.Images.SetKeyName(12, "");
            this.imageList.Images.SetKeyName(13, "");
            this.imageList.Images.SetKeyName(14, "");
            this.imageList.Images.SetKeyName(15, "");
            this.imageList.Images.SetKeyName(16, "");
            this.imageList.Images.SetKeyName(17, "");
            this.imageList.Images.SetKeyName(18, "");
            this.imageList.Images.SetKeyName(19, "");
            this.imageList.Images.SetKeyName(20, "");
            this.imageList.Images.SetKeyName(21, "");
            this.imageList.Images.SetKeyName(22, "");
            this.imageList.Images.SetKeyName(23, "");
            this.imageList.Images.SetKeyName(24, "");
            this.imageList.Images.SetKeyName(25, "");
            this.imageList.Images.SetKeyName(26, "");
            this.imageList.Images.SetKeyName(27, "");
            this.imageList.Images.SetKeyName(28, "");
            this.imageList.Images.SetKeyName(29, "");
            this.imageList.Images.SetKeyName(30, "");
            this.imageList.Images.SetKeyName(31, "");
            this.imageList.Images.SetKeyName(32, "");
            this.imageList.Images.SetKeyName(33, "");
            this.imageList.Images.SetKeyName(34, "");
            this.imageList.Images.SetKeyName(35, "");
            this.imageList.Images.SetKeyName(36, "");
            this.imageList.Images.SetKeyName(37, "");
            this.imageList.Images.SetKeyName(38, "");
            this.imageList.Images.SetKeyName(39, "");
            this.imageList.Images.SetKeyName(40, "");
            this.imageList.Images.SetKeyName(41, "");
            this.imageList.Images.SetKeyName(42, "");
            this.imageList.Images.SetKeyName(43, "");
            this.imageList.Images.SetKeyName(44, "");
            this.imageList.Images.SetKeyName(45, "");
            this.imageList.Images.SetKeyName(46, "");
            this.imageList.Images.SetKeyName(47, "");
            this.imageList.Images.SetKeyName(48, "");
            this.imageList.Images.SetKeyName(49, "");
            this.imageList.Images.SetKeyName(50, "");
            this.imageList.Images.SetKeyName(51, "");
            this.imageList.Images.SetKeyName(52, "");
            this.imageList.Images.SetKeyName(53, "");
            this.imageList.Images.SetKeyName(54, "");
            this.imageList.Images.SetKeyName(55, "");
            this.imageList.Images.SetKeyName(ThumbnailRowHeight, "");
            this.imageList.Images.SetKeyName(57, "");
            this.imageList.Images.SetKeyName(58, "");
            this.imageList.Images.SetKeyName(59, "");
            this.imageList.Images.SetKeyName(60, "");
            this.imageList.Images.SetKeyName(61, "");
            this.imageList.Images.SetKeyName(62, "");
            this.imageList.Images.SetKeyName(63, "");
            this.imageList.Images.SetKeyName(64, "");
            this.imageList.Images.SetKeyName(65, "");
            this.imageList.Images.SetKeyName(66, "");
            this.imageList.Images.SetKeyName(67, "");
            this.imageList.Images.SetKeyName(68, "");
            this.imageList.Images.SetKeyName(69, "");
            this.imageList.Images.SetKeyName(70, "");
            this.imageList.Images.SetKeyName(71, "");
            this.imageList.Images.SetKeyName(72, "");
            this.imageList.Images.SetKeyName(73, "");
            this.imageList.Images.SetKeyName(74, "");
            this.imageList.Images.SetKeyName(75, "");
            this.imageList.Images.SetKeyName(76, "");
            this.imageList.Images.SetKeyName(77, "");
            this.imageList.Images.SetKeyName(78, "");
            this.imageList.Images.SetKeyName(79, "");
            this.imageList.Images.SetKeyName(80, "");
            this.imageList.Images.SetKeyName(81, "");
            this.imageList.Images.SetKeyName(82, "");
            this.imageList.Images.SetKeyName(83, "");
            this.imageList.Images.SetKeyName(84, "");
            this.imageList.Images.SetKeyName(85, "");
            this.imageList.Images.SetKeyName(86, "");
            this.imageList.Images.SetKeyName(87, "");
            this.imageList.Images.SetKeyName(88, "");
            this.imageList.Images.SetKeyName(89, "");
            this.imageList.Images.SetKeyName(90, "");
            this.imageList.Images.SetKeyName(91, "");
            this.imageList.Images.SetKeyName(92, "");
            this.imageList.Images.SetKeyName(93, "");
            this.imageList.Images.SetKeyName(94, "");
            this.imageList.Images.SetKeyName(95, "");
            this.imageList.Images.SetKeyName(96, "");
            this.imageList.Images.SetKeyName(97, "");
            this.imageList.Images.SetKeyName(98, "");
            this.imageList.Images.SetKeyName(99, "");
            this.imageList.Images.SetKeyName(100, "");
            this.imageList.Images.SetKeyName(101, "");
            this.imageList.Images.SetKeyName(102, "");
            this.imageList.Images.SetKeyName(103, "");
            this.imageList.Images.SetKeyName(104, "");
            this.imageList.Images.SetKeyName(105, "");
            this.imageList.Images.SetKeyName(106, "");
            this.imageList.Images.SetKeyName(107, "");
            this.imageList.Images.SetKeyName(108, "");
            this.imageList.Images.SetKeyName(109, "");
            this.imageList.Images.SetKeyName(110, "");
            this.imageList.Images.SetKeyName(111, "");
            this.imageList.Images.SetKeyName(112, "");
            this.imageList.Images.SetKeyName(113, "");
            this.imageList.Images.SetKeyName(114, "");
            this.imageList.Images.SetKeyName(115, "");
            this.imageList.Images.SetKeyName(116, "");
            this.imageList.Images.SetKeyName(117, "");
            this.imageList.Images.SetKeyName(118, "");
            this.imageList.Images.SetKeyName(119, "");
            this.imageList.Images.SetKeyName(120, "");
            this.imageList.Images.SetKeyName(121, "");
            this.imageList.Images.SetKeyName(122, "");
            this.imageList.Images.SetKeyName(123, "");
            this.imageList.Images.SetKeyName(124, "");
            this.imageList.Images.SetKeyName(125, "");
            this.imageList.Images.SetKeyName(126, "");
            this.imageList.Images.SetKeyName(127, "");
            this.imageList.Images.SetKeyName(128, "");
            this.imageList.Images.SetKeyName(129, "");
            this.imageList.Images.SetKeyName(130, "");
            this.imageList.Images.SetKeyName(131, "");
            this.imageList.Images.SetKeyName(132, "");
            this.imageList.Images.SetKeyName(133, "");
            this.imageList.Images.SetKeyName(134, "");
            this.imageList.Images.SetKeyName(135, "");
            this.imageList.Images.SetKeyName(136, "");
            this.imageList.Images.SetKeyName(137, "");
            this.imageList.Images.SetKeyName(138, "");
            this.imageList.Images.SetKeyName(139, "");
            this.imageList.Images.SetKeyName(140, "");
            this.imageList.Images.SetKeyName(141, "");
            this.imageList.Images.SetKeyName(142, "");
            this.imageList.Images.SetKeyName(143, "");
            this.imageList.Images.SetKeyName(144, "");
            this.imageList.Images.SetKeyName(145, "");
            this.imageList.Images.SetKeyName(146, "");
            this.imageList.Images.SetKeyName(147, "");
            this.imageList.Images.SetKeyName(148, "");
            this.imageList.Images.SetKeyName(149, "");
            this.imageList.Images.SetKeyName(150, "");
            this.imageList.Images.SetKeyName(151, "");
            this.imageList.Images.SetKeyName(152, "");
            this.imageList.Images.SetKeyName(153, "");
            this.imageList.Images.SetKeyName(154, "");
            this.imageList.Images.SetKeyName(155, "");
            this.imageList.Images.SetKeyName(156, "");
            this.imageList.Images.SetKeyName(157, "");
            this.imageList.Images.SetKeyName(158, "");
            this.imageList.Images.SetKeyName(159, "");
            this.imageList.Images.SetKeyName(160, "");
            this.imageList.Images.SetKeyName(161, "");
            this.imageList.Images.SetKeyName(162, "");
            this.imageList.Images.SetKeyName(163, "");
            this.imageList.Images.SetKeyName(164, "");
            this.imageList.Images.SetKeyName(165, "");
            this.imageList.Images.SetKeyName(166, "");
            this.imageList.Images.SetKeyName(167, "");
            this.imageList.Images.SetKeyName(168, "");
            this.imageList.Images.SetKeyName(169, "");
            this.imageList.Images.SetKeyName(170, "");
            this.imageList.Images.SetKeyName(171, "");
            this.imageList.Images.SetKeyName(172, "");
            this.imageList.Images.SetKeyName(173, "");
            this.imageList.Images.SetKeyName(174, "");
            this.imageList.Images.SetKeyName(175, "");
            this.imageList.Images.SetKeyName(176, "");
            this.imageList.Images.SetKeyName(177, "");
            this.imageList.Images.SetKeyName(178, "");
            this.imageList.Images.SetKeyName(179, "");
            this.imageList.Images.SetKeyName(180, "");
            this.imageList.Images.SetKeyName(181, "");
            this.imageList.Images.SetKeyName(182, "");
            this.imageList.Images.SetKeyName(183, "");
            this.imageList.Images.SetKeyName(184, "");
            this.imageList.Images.SetKeyName(185, "");
            this.imageList.Images.SetKeyName(186, "");
            this.imageList.Images.SetKeyName(187, "");
            this.imageList.Images.SetKeyName(188, "");
            this.imageList.Images.SetKeyName(189, "");
            this.imageList.Images.SetKeyName(190, "");
            this.imageList.Images.SetKeyName(191, "");
            this.imageList.Images.SetKeyName(192, "");
            this.imageList.Images.SetKeyName(193, "");
            this.imageList.Images.SetKeyName(194, "");
            this.imageList.Images.SetKeyName(195, "");
            this.imageList.Images.SetKeyName(196, "");
            this.imageList.Images.SetKeyName(197, "");
            this.imageList.Images.SetKeyName(198, "");
            this.imageList.Images.SetKeyName(199, "");
            this.imageList.Images.SetKeyName(200, "");
            this.imageList.Images.SetKeyName(201, "");
            this.imageList.Images.SetKeyName(202, "");
            this.imageList.Images.SetKeyName(203, "");
            this.imageList.Images.SetKeyName(204, "");
            this.imageList.Images.SetKeyName(205, "");
            this.imageList.Images.SetKeyName(206, "");
            this.imageList.Images.SetKeyName(207, "");
            this.imageList.Images.SetKeyName(208, "");
            this.imageList.Images.SetKeyName(209, "");
            this.imageList.Images.SetKeyName(210, "");
            this.imageList.Images.SetKeyName(211, "");
            this.imageList.Images.SetKeyName(212, "");
            this.imageList.Images.SetKeyName(213, "");
            this.imageList.Images.SetKeyName(214, "");
            this.imageList.Images.SetKeyName(215, "");
            this.imageList.Images.SetKeyName(216, "");
            this.imageList.Images.SetKeyName(217, "");
            this.imageList.Images.SetKeyName(218, "");
            this.imageList.Images.SetKeyName(219, "");
            this.imageList.Images.SetKeyName(220, "");
            this.imageList.Images.SetKeyName(221, "");
            this.imageList.Images.SetKeyName(222, "");
            this.imageList.Images.SetKeyName(223, "");
            this.imageList.Images.SetKeyName(224, "");
            this.imageList.Images.SetKeyName(225, "");
            this.imageList.Images.SetKeyName(226, "");
            this.imageList.Images.SetKeyName(227, "");
            this.imageList.Images.SetKeyName(228, "");
            this.imageList.Images.SetKeyName(229, "");
            this.imageList.Images.SetKeyName(230, "");
            this.imageList.Images.SetKeyName(231, "");
            this.imageList.Images.SetKeyName(232, "");
            this.imageList.Images.SetKeyName(233, "");
            this.imageList.Images.SetKeyName(234, "");
            this.imageList.Images.SetKeyName(235, "");
            this.imageList.Images.SetKeyName(236, "");
            this.imageList.Images.SetKeyName(237, "");
            this.imageList.Images.SetKeyName(238, "");
            this.imageList.Images.SetKeyName(239, "");
            this.imageList.Images.SetKeyName(240, "");
            this.imageList.Images.SetKeyName(241, "");
            this.imageList.Images.SetKeyName(242, "");
            this.imageList.Images.SetKeyName(243, "");
            this.imageList.Images.SetKeyName(244, "");
            this.imageList.Images.SetKeyName(245, "");
            this.imageList.Images.SetKeyName(246, "");
            this.imageList.Images.SetKeyName(247, "");
            this.imageList.Images.SetKeyName(248, "");
            this.imageList.Images.SetKeyName(249, "");
            this.imageList.Images.SetKeyName(250, "");
            this.imageList.Images.SetKeyName(251, "");
            this.imageList.Images.SetKeyName(252, "");
            this.imageList.Images.SetKeyName(253, "");
            this.imageList.Images.SetKeyName(254, "");
            this.imageList.Images.SetKeyName(255, "");
            this.imageList.Images.SetKeyName(256, "");
            this.imageList.Images.SetKeyName(257, "");
            this.imageList.Images.SetKeyName(258, "");
            this.imageList.Images.SetKeyName(259, "");
            this.imageList.Images.SetKeyName(260, "");
            this.imageList.Images.SetKeyName(261, "");
            this.imageList.Images.SetKeyName(262, "");
            this.imageList.Images.SetKeyName(263, "");
            this.imageList.Images.SetKeyName(264, "");
            this.imageList.Images.SetKeyName(265, "");
            this.imageList.Images.SetKeyName(266, "");
            this.imageList.Images.SetKeyName(267, "");
            this.imageList.Images.SetKeyName(268, "");
            this.imageList.Images.SetKeyName(269, "");
            this.imageList.Images.SetKeyName(270, "");
            this.imageList.Images.SetKeyName(271, "");
            this.imageList.Images.SetKeyName(272, "");
            this.imageList.Images.SetKeyName(273, "");
            this.imageList.Images.SetKeyName(274, "");
            this.imageList.Images.SetKeyName(275, "");
            this.imageList.Images.SetKeyName(276, "");
            this.imageList.Images.SetKeyName(277, "");
            this.imageList.Images.SetKeyName(278, "");
            this.imageList.Images.SetKeyName(279, "");
            this.imageList.Images.SetKeyName(280, "");
            this.imageList.Images.SetKeyName(281, "");
            this.imageList.Images.SetKeyName(282, "");
            this.imageList.Images.SetKeyName(283, "");
            this.imageList.Images.SetKeyName(284, "");
            this.imageList.Images.SetKeyName(285, "");
            this.imageList.Images.SetKeyName(286, "");
            this.imageList.Images.SetKeyName(287, "");
            this.imageList.Images.SetKeyName(288, "");
            this.imageList.Images.SetKeyName(289, "");
            this.imageList.Images.SetKeyName(290, "");
            this.imageList.Images.SetKeyName(291, "");
            this.imageList.Images.SetKeyName(292, "");
            this.imageList.Images.SetKeyName(293, "");
            this.imageList.Images.SetKeyName(294, "");
            this.imageList.Images.SetKeyName(295, "");
            this.imageList.Images.SetKeyName(296, "");
            this.imageList.Images.SetKeyName(297, "");
            this.imageList.Images.SetKeyName(298, "");
            this.imageList.Images.SetKeyName(299, "");
            this.imageList.Images.SetKeyName(300, "");
            this.imageList.Images.SetKeyName(301, "");
            this.imageList.Images.SetKeyName(302, "");
            this.imageList.Images.SetKeyName(303, "");
            this.imageList.Images.SetKeyName(304, "");
            this.imageList.Images.SetKeyName(305, "");
            this.imageList.Images.SetKeyName(306, "");
            this.imageList.Images.SetKeyName(307, "");
            this.imageList.Images.SetKeyName(308, "");
            this.imageList.Images.SetKeyName(309, "");
            this.imageList.Images.SetKeyName(310, "");
            this.imageList.Images.SetKeyName(311, "");
            this.imageList.Images.SetKeyName(312, "");
            this.imageList.Images.SetKeyName(313, "");
            this.imageList.Images.SetKeyName(314, "");
            this.imageList.Images.SetKeyName(315, "");
            this.imageList.Images.SetKeyName(316, "");
            this.imageList.Images.SetKeyName(317, "");
            this.imageList.Images.SetKeyName(318, "");
            this.imageList.Images.SetKeyName(319, "");
            this.imageList.Images.SetKeyName(320, "");
            this.imageList.Images.SetKeyName(321, "");
            this.imageList.Images.SetKeyName(322, "");
            this.imageList.Images.SetKeyName(323, "");
            this.imageList.Images.SetKeyName(324, "");
            this.imageList.Images.SetKeyName(325, "");
            this.imageList.Images.SetKeyName(326, "");
            this.imageList.Images.SetKeyName(327, "");
            this.imageList.Images.SetKeyName(328, "");
            this.imageList.Images.SetKeyName(329, "");
            this.imageList.Images.SetKeyName(330, "");
            this.imageList.Images.SetKeyName(331, "");
            this.imageList.Images.SetKeyName(332, "");
            this.imageList.Images.SetKeyName(333, "");
            this.imageList.Images.SetKeyName(334, "");
            this.imageList.Images.SetKeyName(335, "");
            this.imageList.Images.SetKeyName(336, "");
            this.imageList.Images.SetKeyName(337, "");
            this.imageList.Images.SetKeyName(338, "");
            this.imageList.Images.SetKeyName(339, "");
            this.imageList.Images.SetKeyName(340, "");
            this.imageList.Images.SetKeyName(341, "");
            this.imageList.Images.SetKeyName(342, "");
            this.imageList.Images.SetKeyName(343, "");
            this.imageList.Images.SetKeyName(344, "");
            this.imageList.Images.SetKeyName(345, "");
            this.imageList.Images.SetKeyName(346, "");
            this.imageList.Images.SetKeyName(347, "");
            this.imageList.Images.SetKeyName(348, "");
            this.imageList.Images.SetKeyName(349, "");
            this.imageList.Images.SetKeyName(350, "");
            this.imageList.Images.SetKeyName(351, "");
            this.imageList.Images.SetKeyName(352, "");
            this.imageList.Images.SetKeyName(353, "");
            this.imageList.Images.SetKeyName(354, "");
            this.imageList.Images.SetKeyName(355, "");
            this.imageList.Images.SetKeyName(356, "");
            this.imageList.Images.SetKeyName(357, "");
            this.imageList.Images.SetKeyName(358, "");
            this.imageList.Images.SetKeyName(359, "");
            this.imageList.Images.SetKeyName(360, "");
            this.imageList.Images.SetKeyName(361, "");
            this.imageList.Images.SetKeyName(362, "");
            this.imageList.Images.SetKeyName(363, "");
            this.imageList.Images.SetKeyName(364, "");
            this.imageList.Images.SetKeyName(365, "");
            this.imageList.Images.SetKeyName(366, "");
            this.imageList.Images.SetKeyName(367, "");
            this.imageList.Images.SetKeyName(368, "");
            this.imageList.Images.SetKeyName(369, "");
            this.imageList.Images.SetKeyName(370, "");
            this.imageList.Images.SetKeyName(371, "");
            this.imageList.Images.SetKeyName(372, "");
            this.imageList.Images.SetKeyName(373, "");
            this.imageList.Images.SetKeyName(374, "");
            this.imageList.Images.SetKeyName(375, "");
            this.imageList.Images.SetKeyName(376, "");
            this.imageList.Images.SetKeyName(377, "");
            this.imageList.Images.SetKeyName(378, "");
            this.imageList.Images.SetKeyName(379, "");
            this.imageList.Images.SetKeyName(380, "");
            this.imageList.Images.SetKeyName(381, "");
            this.imageList.Images.SetKeyName(382, "");
            this.imageList.Images.SetKeyName(383, "");
            this.imageList.Images.SetKeyName(384, "");
            this.imageList.Images.SetKeyName(385, "");
            this.imageList.Images.SetKeyName(386, "");
            this.imageList.Images.SetKeyName(387, "");
            this.imageList.Images.SetKeyName(388, "");
            this.imageList.Images.SetKeyName(389, "");
            this.imageList.Images.SetKeyName(390, "");
            this.imageList.Images.SetKeyName(391, "");
            this.imageList.Images.SetKeyName(392, "");
            this.imageList.Images.SetKeyName(393, "");
            this.imageList.Images.SetKeyName(394, "");
            this.imageList.Images.SetKeyName(395, "");
            this.imageList.Images.SetKeyName(396, "");
            this.imageList.Images.SetKeyName(397, "");
            this.imageList.Images.SetKeyName(398, "");
            this.imageList.Images.SetKeyName(399, "");
            this.imageList.Images.SetKeyName(400, "");
            this.imageList.Images.SetKeyName(401, "");
            this.imageList.Images.SetKeyName(402, "");
            this.imageList.Images.SetKeyName(403, "");
            this.imageList.Images.SetKeyName(404, "");
            this.imageList.Images.SetKeyName(405, "");
            this.imageList.Images.SetKeyName(406, "");
            this.imageList.Images.SetKeyName(407, "");
            this.imageList.Images.SetKeyName(408, "");
            this.imageList.Images.SetKeyName(409, "");
            this.imageList.Images.SetKeyName(410, "");
            this.imageList.Images.SetKeyName(411, "");
            this.imageList.Images.SetKeyName(412, "");
            this.imageList.Images.SetKeyName(413, "");
            this.imageList.Images.SetKeyName(414, "");
            this.imageList.Images.SetKeyName(415, "");
            this.imageList.Images.SetKeyName(416, "");
            this.imageList.Images.SetKeyName(417, "");
            this.imageList.Images.SetKeyName(418, "");
            this.imageList.Images.SetKeyName(419, "");
            this.imageList.Images.SetKeyName(420, "");
            this.imageList.Images.SetKeyName(421, "");
            this.imageList.Images.SetKeyName(422, "");
            this.imageList.Images.SetKeyName(423, "");
            this.imageList.Images.SetKeyName(424, "");
            this.imageList.Images.SetKeyName(425, "");
            this.imageList.Images.SetKeyName(426, "");
            this.imageList.Images.SetKeyName(427, "");
            this.imageList.Images.SetKeyName(428, "");
            this.imageList.Images.SetKeyName(429, "");
            this.imageList.Images.SetKeyName(430, "");
            this.imageList.Images.SetKeyName(431, "");
            this.imageList.Images.SetKeyName(432, "");
            this.imageList.Images.SetKeyName(433, "");
            this.imageList.Images.SetKeyName(434, "");
            this.imageList.Images.SetKeyName(435, "");
            this.imageList.Images.SetKeyName(436, "");
            this.imageList.Images.SetKeyName(437, "");
            this.imageList.Images.SetKeyName(438, "");
            this.imageList.Images.SetKeyName(439, "");
            this.imageList.Images.SetKeyName(440, "");
            this.imageList.Images.SetKeyName(441, "");
            this.imageList.Images.SetKeyName(442, "");
            this.imageList.Images.SetKeyName(443, "");
            this.imageList.Images.SetKeyName(444, "");
            this.imageList.Images.SetKeyName(445, "");
            this.imageList.Images.SetKeyName(446, "");
            this.imageList.Images.SetKeyName(447, "");
            this.imageList.Images.SetKeyName(448, "");
            this.imageList.Images.SetKeyName(449, "");
            this.imageList.Images.SetKeyName(450, "");
            this.imageList.Images.SetKeyName(451, "");
            this.imageList.Images.SetKeyName(452, "");
            this.imageList.Images.SetKeyName(453, "");
            this.imageList.Images.SetKeyName(454, "");
            this.imageList.Images.SetKeyName(455, "");
            this.imageList.Images.SetKeyName(456, "");
            this.imageList.Images.SetKeyName(457, "");
            this.imageList.Images.SetKeyName(458, "");
            this.imageList.Images.SetKeyName(459, "");
            this.imageList.Images.SetKeyName(460, "");
            this.imageList.Images.SetKeyName(461, "");
            this.imageList.Images.SetKeyName(462, "");
            this.imageList.Images.SetKeyName(463, "");
            this.imageList.Images.SetKeyName(464, "");
            this.imageList.Images.SetKeyName(465, "");
            this.imageList.Images.SetKeyName(466, "");
            this.imageList.Images.SetKeyName(467, "");
            this.imageList.Images.SetKeyName(468, "");
            this.imageList.Images.SetKeyName(469, "");
            this.imageList.Images.SetKeyName(470, "");
            this.imageList.Images.SetKeyName(471, "");
            this.imageList.Images.SetKeyName(472, "");
            this.imageList.Images.SetKeyName(473, "");
            this.imageList.Images.SetKeyName(474, "");
            this.imageList.Images.SetKeyName(475, "");
            this.imageList.Images.SetKeyName(476, "");
            this.imageList.Images.SetKeyName(477, "");
            this.imageList.Images.SetKeyName(478, "");
            this.imageList.Images.SetKeyName(479, "");
            this.imageList.Images.SetKeyName(480, "");
            this.imageList.Images.SetKeyName(481, "");
            this.imageList.Images.SetKeyName(482, "");
            this.imageList.Images.SetKeyName(483, "");
            this.imageList.Images.SetKeyName(484, "");
            this.imageList.Images.SetKeyName(485, "");
            this.imageList.Images.SetKeyName(486, "");
            this.imageList.Images.SetKeyName(487, "");
            this.imageList.Images.SetKeyName(488, "");
            this.imageList.Images.SetKeyName(489, "");
            this.imageList.Images.SetKeyName(490, "");
            this.imageList.Images.SetKeyName(491, "");
            this.imageList.Images.SetKeyName(492, "");
            this.imageList.Images.SetKeyName(493, "");
            this.imageList.Images.SetKeyName(494, "");
            this.imageList.Images.SetKeyName(495, "");
            this.imageList.Images.SetKeyName(496, "");
            this.imageList.Images.SetKeyName(497, "");
            this.imageList.Images.SetKeyName(498, "");
            this.imageList.Images.SetKeyName(499, "");
            this.imageList.Images.SetKeyName(500, "");
            this.imageList.Images.SetKeyName(501, "");
            this.imageList.Images.SetKeyName(502, "");
            this.imageList.Images.SetKeyName(503, "");
            this.imageList.Images.SetKeyName(504, "");
            this.imageList.Images.SetKeyName(505, "");
            this.imageList.Images.SetKeyName(506, "");
            this.imageList.Images.SetKeyName(507, "");
            this.imageList.Images.SetKeyName(508, "");
            this.imageList.Images.SetKeyName(509, "");
            this.imageList.Images.SetKeyName(510, "");
            this.imageList.Images.SetKeyName(511, "");
            this.imageList.Images.SetKeyName(512, "");
            this.imageList.Images.SetKeyName(513, "");
            this.imageList.Images.SetKeyName(514, "");
            this.imageList.Images.SetKeyName(515, "");
            this.imageList.Images.SetKeyName(516, "");
            this.imageList.Images.SetKeyName(517, "");
            this.imageList.Images.SetKeyName(518, "");
            this.imageList.Images.SetKeyName(519, "");
            this.imageList.Images.SetKeyName(520, "");
            this.imageList.Images.SetKeyName(521, "");
            this.imageList.Images.SetKeyName(522, "");
            this.imageList.Images.SetKeyName(523, "");
            this.imageList.Images.SetKeyName(524, "");
            this.imageList.Images.SetKeyName(525, "");
            this.imageList.Images.SetKeyName(526, "");
            this.imageList.Images.SetKeyName(527, "");
            this.imageList.Images.SetKeyName(528, "");
            this.imageList.Images.SetKeyName(529, "");
            this.imageList.Images.SetKeyName(530, "");
            this.imageList.Images.SetKeyName(531, "");
            this.imageList.Images.SetKeyName(532, "");
            this.imageList.Images.SetKeyName(533, "");
            this.imageList.Images.SetKeyName(534, "");
            this.imageList.Images.SetKeyName(535, "");
            this.imageList.Images.SetKeyName(536, "");
            this.imageList.Images.SetKeyName(537, "");
            this.imageList.Images.SetKeyName(538, "");
            this.imageList.Images.SetKeyName(539, "");
            this.imageList.Images.SetKeyName(540, "");
            this.imageList.Images.SetKeyName(541, "");
            this.imageList.Images.SetKeyName(542, "");
            this.imageList.Images.SetKeyName(543, "");
            this.imageList.Images.SetKeyName(544, "");
            this.imageList.Images.SetKeyName(545, "");
            this.imageList.Images.SetKeyName(546, "");
            this.imageList.Images.SetKeyName(547, "");
            this.imageList.Images.SetKeyName(548, "");
            this.imageList.Images.SetKeyName(549, "");
            this.imageList.Images.SetKeyName(550, "");
            this.imageList.Images.SetKeyName(551, "");
            this.imageList.Images.SetKeyName(552, "");
            this.imageList.Images.SetKeyName(553, "");
            this.imageList.Images.SetKeyName(554, "");
            this.imageList.Images.SetKeyName(555, "");
            this.imageList.Images.SetKeyName(556, "");
            this.imageList.Images.SetKeyName(557, "");
            this.imageList.Images.SetKeyName(558, "");
            this.imageList.Images.SetKeyName(559, "");
            this.imageList.Images.SetKeyName(560, "");
            this.imageList.Images.SetKeyName(561, "");
            this.imageList.Images.SetKeyName(562, "");
            this.imageList.Images.SetKeyName(563, "");
            this.imageList.Images.SetKeyName(564, "");
            this.imageList.Images.SetKeyName(565, "");
            this.imageList.Images.SetKeyName(566, "");
            this.imageList.Images.SetKeyName(567, "");
            this.imageList.Images.SetKeyName(568, "");
            this.imageList.Images.SetKeyName(569, "");
            this.imageList.Images.SetKeyName(570, "");
            this.imageList.Images.SetKeyName(571, "");
            this.imageList.Images.SetKeyName(572, "");
            this.imageList.Images.SetKeyName(573, "");
            this.imageList.Images.SetKeyName(574, "");
            this.imageList.Images.SetKeyName(575, "");
            this.imageList.Images.SetKeyName(576, "");
            this.imageList.Images.SetKeyName(577, "");
            this.imageList.Images.SetKeyName(578, "");
            this.imageList.Images.SetKeyName(579, "");
            this.imageList.Images.SetKeyName(580, "");
            this.imageList.Images.SetKeyName(581, "");
            this.imageList.Images.SetKeyName(582, "");
            this.imageList.Images.SetKeyName(583, "");
            this.imageList.Images.SetKeyName(584, "");
            this.imageList.Images.SetKeyName(585, "");
            this.imageList.Images.SetKeyName(586, "");
            this.imageList.Images.SetKeyName(587, "");
            this.imageList.Images.SetKeyName(588, "");
            this.imageList.Images.SetKeyName(589, "");
            this.imageList.Images.SetKeyName(590, "");
            this.imageList.Images.SetKeyName(591, "");
            this.imageList.Images.SetKeyName(592, "");
            this.imageList.Images.SetKeyName(593, "");
            this.imageList.Images.SetKeyName(594, "");
            this.imageList.Images.SetKeyName(595, "");
            this.imageList.Images.SetKeyName(596, "");
            this.imageList.Images.SetKeyName(597, "");
            this.imageList.Images.SetKeyName(598, "");
            this.imageList.Images.SetKeyName(599, "");
            this.imageList.Images.SetKeyName(600, "");
            this.imageList.Images.SetKeyName(601, "");
            this.imageList.Images.SetKeyName(602, "");
            this.imageList.Images.SetKeyName(603, "");
            this.imageList.Images.SetKeyName(604, "");
            this.imageList.Images.SetKeyName(605, "");
            this.imageList.Images.SetKeyName(606, "");
            this.imageList.Images.SetKeyName(607, "");
            this.imageList.Images.SetKeyName(608, "");
            this.imageList.Images.SetKeyName(609, "");
            this.imageList.Images.SetKeyName(610, "");
            this.imageList.Images.SetKeyName(611, "");
            this.imageList.Images.SetKeyName(612, "");
            this.imageList.Images.SetKeyName(613, "");
            this.imageList.Images.SetKeyName(614, "");
            this.imageList.Images.SetKeyName(615, "");
            this.imageList.Images.SetKeyName(616, "");
            this.imageList.Images.SetKeyName(617, "");
            this.imageList.Images.SetKeyName(618, "");
            this.imageList.Images.SetKeyName(619, "");
            this.imageList.Images.SetKeyName(620, "");
            this.imageList.Images.SetKeyName(621, "");
            this.imageList.Images.SetKeyName(622, "");
            this.imageList.Images.SetKeyName(623, "");
            this.imageList.Images.SetKeyName(624, "");
            this.imageList.Images.SetKeyName(625, "");
            this.imageList.Images.SetKeyName(626, "");
            this.imageList.Images.SetKeyName(627, "");
            this.imageList.Images.SetKeyName(628, "");
            this.imageList.Images.SetKeyName(629, "");
            this.imageList.Images.SetKeyName(630, "");
            this.imageList.Images.SetKeyName(631, "");
            this.imageList.Images.SetKeyName(632, "");
            this.imageList.Images.SetKeyName(633, "");
            this.imageList.Images.SetKeyName(634, "");
            this.imageList.Images.SetKeyName(635, "");
            this.imageList.Images.SetKeyName(636, "");
            this.imageList.Images.SetKeyName(637, "");
            this.imageList.Images.SetKeyName(638, "");
            this.imageList.Images.SetKeyName(639, "");
            this.imageList.Images.SetKeyName(640, "");
            this.imageList.Images.SetKeyName(641, "");
            this.imageList.Images.SetKeyName(642, "");
            this.imageList.Images.SetKeyName(643, "");
            this.imageList.Images.SetKeyName(644, "");
            // 
            // listGradientPanel
            // 
            resources.ApplyResources(this.listGradientPanel, "listGradientPanel");
            this.listGradientPanel.BackdropImage = global::MediaManager.Properties.Resources.Tool_Bar_Gradient_2;
            this.listGradientPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.listGradientPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.listGradientPanel.Controls.Add(this.directoryButton);
            this.listGradientPanel.Controls.Add(this.listviewButtonPanel);
            this.listGradientPanel.Controls.Add(this.modeLabel);
            this.listGradientPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.listGradientPanel.Name = "listGradientPanel";
            // 
            // listviewButtonPanel
            // 
            resources.ApplyResources(this.listviewButtonPanel, "listviewButtonPanel");
            this.listviewButtonPanel.ButtonPadding = 4;
            this.listviewButtonPanel.ButtonScrollOffset = 0;
            this.listviewButtonPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.listviewButtonPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.listviewButtonPanel.Controls.Add(this.transferButton);
            this.listviewButtonPanel.Controls.Add(this.deleteButton);
            this.listviewButtonPanel.Controls.Add(this.previewButton);
            this.listviewButtonPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.listviewButtonPanel.Name = "listviewButtonPanel";
            this.listviewButtonPanel.ScrollLeftButton = null;
            this.listviewButtonPanel.ScrollRightButton = null;
            this.listviewButtonPanel.SelectedTab = null;
            // 
            // webDirectoryPanel
            // 
            resources.ApplyResources(this.webDirectoryPanel, "webDirectoryPanel");
            this.webDirectoryPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.webDirectoryPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.webDirectoryPanel.Controls.Add(this.webBrowser);
            this.webDirectoryPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.webDirectoryPanel.Name = "webDirectoryPanel";
            // 
            // webBrowser
            // 
            this.webBrowser.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.webBrowser, "webBrowser");
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScrollBarsEnabled = true;
            // 
            // directoryPanel
            // 
            resources.ApplyResources(this.directoryPanel, "directoryPanel");
            this.directoryPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.directoryPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.directoryPanel.Controls.Add(this.directoryTreeViewScrollPanel);
            this.directoryPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.directoryPanel.Name = "directoryPanel";
            // 
            // vertSplitter
            // 
            resources.ApplyResources(this.vertSplitter, "vertSplitter");
            this.vertSplitter.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.vertSplitter.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.vertSplitter.Image = global::MediaManager.Properties.Resources.Splitter_Vert;
            this.vertSplitter.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.vertSplitter.Name = "vertSplitter";
            this.vertSplitter.StretchImage = true;
            this.vertSplitter.TabStop = false;
            this.vertSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.vertSplitter_SplitterMoved);
            // 
            // treePanel
            // 
            this.treePanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.treePanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.treePanel.Controls.Add(this.treeViewScrollPanel);
            this.treePanel.Controls.Add(this.treeGradientPanel);
            resources.ApplyResources(this.treePanel, "treePanel");
            this.treePanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.treePanel.Name = "treePanel";
            // 
            // treeViewScrollPanel
            // 
            this.treeViewScrollPanel.AllowDrop = true;
            resources.ApplyResources(this.treeViewScrollPanel, "treeViewScrollPanel");
            this.treeViewScrollPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.treeViewScrollPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.treeViewScrollPanel.Controls.Add(this.treeView);
            // 
            // m_hScrollBar
            // 
            this.treeViewScrollPanel.HScrollBar.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.treeViewScrollPanel.HScrollBar.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.treeViewScrollPanel.HScrollBar.EdgeBottom = 6;
            this.treeViewScrollPanel.HScrollBar.EdgeLeft = 6;
            this.treeViewScrollPanel.HScrollBar.EdgeRight = 6;
            this.treeViewScrollPanel.HScrollBar.EdgeTop = 6;
            this.treeViewScrollPanel.HScrollBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode4")));
            this.treeViewScrollPanel.HScrollBar.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.treeViewScrollPanel.HScrollBar.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location4")));
            this.treeViewScrollPanel.HScrollBar.Name = "m_hScrollBar";
            this.treeViewScrollPanel.HScrollBar.ScrollArrowsOpposite = true;
            this.treeViewScrollPanel.HScrollBar.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size4")));
            this.treeViewScrollPanel.HScrollBar.StretchBackdrop = false;
            this.treeViewScrollPanel.HScrollBar.StretchImage = true;
            this.treeViewScrollPanel.HScrollBar.SupportsScrollTips = false;
            this.treeViewScrollPanel.HScrollBar.SupportsThumbTrack = true;
            this.treeViewScrollPanel.HScrollBar.TabIndex = ((int)(resources.GetObject("resource.TabIndex4")));
            this.treeViewScrollPanel.HScrollBar.TabStop = false;
            this.treeViewScrollPanel.HScrollBar.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("resource.TextColors6")))};
            this.treeViewScrollPanel.HScrollBar.Visible = ((bool)(resources.GetObject("resource.Visible3")));
            this.treeViewScrollPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.treeViewScrollPanel.Name = "treeViewScrollPanel";
            this.treeViewScrollPanel.ScrollButtonExtender.EdgeBottom = 6;
            this.treeViewScrollPanel.ScrollButtonExtender.EdgeLeft = 6;
            this.treeViewScrollPanel.ScrollButtonExtender.EdgeRight = 6;
            this.treeViewScrollPanel.ScrollButtonExtender.EdgeTop = 6;
            this.treeViewScrollPanel.ScrollButtonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("resource.TextColors7")))};
            // 
            // m_vScrollBar
            // 
            this.treeViewScrollPanel.VScrollBar.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.treeViewScrollPanel.VScrollBar.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.treeViewScrollPanel.VScrollBar.EdgeBottom = 6;
            this.treeViewScrollPanel.VScrollBar.EdgeLeft = 6;
            this.treeViewScrollPanel.VScrollBar.EdgeRight = 6;
            this.treeViewScrollPanel.VScrollBar.EdgeTop = 6;
            this.treeViewScrollPanel.VScrollBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode5")));
            this.treeViewScrollPanel.VScrollBar.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.treeViewScrollPanel.VScrollBar.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location5")));
            this.treeViewScrollPanel.VScrollBar.Name = "m_vScrollBar";
            this.treeViewScrollPanel.VScrollBar.ScrollArrowsOpposite = true;
            this.treeViewScrollPanel.VScrollBar.ScrollButtonExtender = this.treeViewScrollPanel.ScrollButtonExtender;
            this.treeViewScrollPanel.VScrollBar.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size5")));
            this.treeViewScrollPanel.VScrollBar.StretchBackdrop = false;
            this.treeViewScrollPanel.VScrollBar.StretchImage = true;
            this.treeViewScrollPanel.VScrollBar.SupportsScrollTips = false;
            this.treeViewScrollPanel.VScrollBar.SupportsThumbTrack = true;
            this.treeViewScrollPanel.VScrollBar.TabIndex = ((int)(resources.GetObject("resource.TabIndex5")));
            this.treeViewScrollPanel.VScrollBar.TabStop = false;
            this.treeViewScrollPanel.VScrollBar.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("resource.TextColors8")))};
            this.treeViewScrollPanel.VScrollBar.ThumbButtonExtender = this.treeViewScrollPanel.ScrollButtonExtender;
            this.treeViewScrollPanel.VScrollBar.Visible = ((bool)(resources.GetObject("resource.Visible4")));
            this.treeViewScrollPanel.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView_DragOver);
            this.treeViewScrollPanel.Layout += new System.Windows.Forms.LayoutEventHandler(this.treeViewScrollPanel_Layout);
            this.treeViewScrollPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView_DragDrop);
            this.treeViewScrollPanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView_DragEnter);
            // 
            // treeGradientPanel
            // 
            this.treeGradientPanel.BackdropImage = global::MediaManager.Properties.Resources.Tool_Bar_Gradient_2;
            this.treeGradientPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.treeGradientPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.treeGradientPanel.Controls.Add(this.nameIconLabel);
            this.treeGradientPanel.Controls.Add(this.nameLabel);
            this.treeGradientPanel.Controls.Add(this.treeviewButtonPanel);
            resources.ApplyResources(this.treeGradientPanel, "treeGradientPanel");
            this.treeGradientPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.treeGradientPanel.Name = "treeGradientPanel";
            // 
            // allPanel
            // 
            resources.ApplyResources(this.allPanel, "allPanel");
            this.allPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.allPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.allPanel.Controls.Add(this.treeListPanel);
            this.allPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.allPanel.Name = "allPanel";
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 7000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 100;
            this.toolTip.ShowAlways = true;
            // 
            // addFeedMenuStrip
            // 
            resources.ApplyResources(this.addFeedMenuStrip, "addFeedMenuStrip");
            this.addFeedMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addFeedMenuItem,
            this.addFlickrFeedMenuItem,
            this.addGoogleVideoFeedMenuItem,
            this.addImageStationFeedMenuItem});
            this.addFeedMenuStrip.Name = "addFeedMenuStrip";
            this.addFeedMenuStrip.ShowImageMargin = false;
            // 
            // addFeedMenuItem
            // 
            this.addFeedMenuItem.AutoToolTip = true;
            this.addFeedMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.addFeedMenuItem.Name = "addFeedMenuItem";
            resources.ApplyResources(this.addFeedMenuItem, "addFeedMenuItem");
            this.addFeedMenuItem.Click += new System.EventHandler(this.addFeedMenuItem_Click);
            // 
            // addFlickrFeedMenuItem
            // 
            this.addFlickrFeedMenuItem.AutoToolTip = true;
            this.addFlickrFeedMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.addFlickrFeedMenuItem.Name = "addFlickrFeedMenuItem";
            resources.ApplyResources(this.addFlickrFeedMenuItem, "addFlickrFeedMenuItem");
            this.addFlickrFeedMenuItem.Click += new System.EventHandler(this.addFlickrFeedMenuItem_Click);
            // 
            // addGoogleVideoFeedMenuItem
            // 
            this.addGoogleVideoFeedMenuItem.AutoToolTip = true;
            this.addGoogleVideoFeedMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.addGoogleVideoFeedMenuItem.Name = "addGoogleVideoFeedMenuItem";
            resources.ApplyResources(this.addGoogleVideoFeedMenuItem, "addGoogleVideoFeedMenuItem");
            this.addGoogleVideoFeedMenuItem.Click += new System.EventHandler(this.addGoogleVideoFeedMenuItem_Click);
            // 
            // addImageStationFeedMenuItem
            // 
            this.addImageStationFeedMenuItem.AutoToolTip = true;
            this.addImageStationFeedMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.addImageStationFeedMenuItem.Name = "addImageStationFeedMenuItem";
            resources.ApplyResources(this.addImageStationFeedMenuItem, "addImageStationFeedMenuItem");
            this.addImageStationFeedMenuItem.Click += new System.EventHandler(this.addImageStationFeedMenuItem_Click);
            // 
            // actionButtonExtender
            // 
            this.actionButtonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors7")))};
            // 
            // exportListDialog
            // 
            this.exportListDialog.DefaultExt = "opml";
            resources.ApplyResources(this.exportListDialog, "exportListDialog");
            this.exportListDialog.RestoreDirectory = true;
            // 
            // importDialog
            // 
            this.importDialog.AddExtension = false;
            this.importDialog.CheckFileExists = false;
            this.importDialog.CheckPathExists = false;
            resources.ApplyResources(this.importDialog, "importDialog");
            this.importDialog.RestoreDirectory = true;
            this.importDialog.ValidateNames = false;
            // 
            // acquireLicenseMenuItem
            // 
            this.acquireLicenseMenuItem.AutoToolTip = true;
            resources.ApplyResources(this.acquireLicenseMenuItem, "acquireLicenseMenuItem");
            this.acquireLicenseMenuItem.Name = "acquireLicenseMenuItem";
            this.acquireLicenseMenuItem.Click += new System.EventHandler(this.acquireLicenseMenuItem_Click);
            // 
            // FeedViewCtrl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.allPanel);
            resources.ApplyResources(this, "$this");
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.Name = "FeedViewCtrl";
            this.VisibleChanged += new System.EventHandler(this.FeedViewCtrl_VisibleChanged);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.FeedViewCtrl_Layout);
            this.Resize += new System.EventHandler(this.FeedViewCtrl_Resize);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FeedViewCtrl_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.extrasButtonExtender)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.directoryTreeViewScrollPanel.ScrollButtonExtender)).EndInit();
            this.directoryTreeViewScrollPanel.ResumeLayout(false);
            this.treeviewButtonPanel.ResumeLayout(false);
            this.treeListPanel.ResumeLayout(false);
            this.listPanel.ResumeLayout(false);
            this.feedInfoPanel.ResumeLayout(false);
            this.feedDescPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.feedDescScrollablePanel.ScrollButtonExtender)).EndInit();
            this.feedDescScrollablePanel.ResumeLayout(false);
            this.feedDescScrollablePanel.PerformLayout();
            this.feedThumbPanel.ResumeLayout(false);
            this.listViewContextMenuStrip.ResumeLayout(false);
            this.listGradientPanel.ResumeLayout(false);
            this.listviewButtonPanel.ResumeLayout(false);
            this.webDirectoryPanel.ResumeLayout(false);
            this.directoryPanel.ResumeLayout(false);
            this.treePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeViewScrollPanel.ScrollButtonExtender)).EndInit();
            this.treeViewScrollPanel.ResumeLayout(false);
            this.treeGradientPanel.ResumeLayout(false);
            this.allPanel.ResumeLayout(false);
            this.addFeedMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.actionButtonExtender)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
