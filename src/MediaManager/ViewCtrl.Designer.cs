namespace MediaManager {
    public partial class ViewCtrl : System.Windows.Forms.UserControl, MediaManager.Zoomer.IPointToItemMapper {

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MediaManager.ViewCtrl));
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.transferButton = new MediaManager.GUI.SNTabButton();
			this.deleteItemButton = new MediaManager.GUI.SNTabButton();
			this.previewButton = new MediaManager.GUI.SNTabButton();
			this.deleteFolderButton = new MediaManager.GUI.SNTabButton();
			this.createFolderButton = new MediaManager.GUI.SNTabButton();
			this.searchTextBox = new MediaManager.GUI.SNTextBoxTranslucent(this.components);
			this.shuffleButton = new MediaManager.GUI.SNTabButton();
			this.templateButton = new MediaManager.GUI.SNButtonDropDown();
			this.forwardButton = new MediaManager.GUI.SNTabButton();
			this.backButton = new MediaManager.GUI.SNTabButton();
			this.treeListPanel = new MediaManager.GUI.SNPanel();
			this.vertSplitter = new MediaManager.GUI.SNSplitter(this.components);
			this.listPanel = new MediaManager.GUI.SNPanel();
			this.listView = new MediaManager.GUI.SNListView();
			this.listViewContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.previewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.transferMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.propertiesDlgMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.selectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.acquireLicenseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.infoPanel = new MediaManager.GUI.SNPanel();
			this.statusPanel = new MediaManager.GUI.SNPanel();
			this.selectedItemsInfoLabel = new MediaManager.GUI.SNLabel();
			this.infoValueLabel3 = new MediaManager.GUI.SNLabel();
			this.infoValueLabel1 = new MediaManager.GUI.SNLabel();
			this.infoValueLabel2 = new MediaManager.GUI.SNLabel();
			this.infoKeyLabel3 = new MediaManager.GUI.SNLabel();
			this.infoKeyLabel1 = new MediaManager.GUI.SNLabel();
			this.infoKeyLabel2 = new MediaManager.GUI.SNLabel();
			this.mediaItemInfoLabel = new MediaManager.GUI.SNLabel();
			this.thumbImage = new MediaManager.GUI.SNLabel();
			this.listGradientPanel = new MediaManager.GUI.SNPanel();
			this.listviewButtonPanel = new MediaManager.GUI.SNTabHeader();
			this.searchLabel = new MediaManager.GUI.SNLabel();
			this.modeLabel = new MediaManager.GUI.SNLabel();
			this.dragDropHereButton = new MediaManager.GUI.SNAnimButton();
			this.treePanel = new MediaManager.GUI.SNPanel();
			this.treeViewScrollPanel = new MediaManager.GUI.SNScrollablePanel();
			this.treeView = new MediaManager.GUI.SNTreeView();
			this.treeGradientPanel = new MediaManager.GUI.SNPanel();
			this.nameIconLabel = new MediaManager.GUI.SNButton();
			this.nameLabel = new MediaManager.GUI.SNLabel();
			this.treeviewButtonPanel = new MediaManager.GUI.SNTabHeader();
			this.updateTimer = new System.Windows.Forms.Timer(this.components);
			this.actionButtonExtender = new MediaManager.GUI.SNButtonExtender();
			this.shuffleMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.shuffleFillMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.shuffleHalfFillMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.shuffleOneHourMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.shuffleTwoHoursMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.shuffleFourHoursMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.extrasButtonExtender = new MediaManager.GUI.SNButtonExtender();
			this.treeListPanel.SuspendLayout();
			this.listPanel.SuspendLayout();
			this.listViewContextMenuStrip.SuspendLayout();
			this.infoPanel.SuspendLayout();
			this.statusPanel.SuspendLayout();
			this.listGradientPanel.SuspendLayout();
			this.listviewButtonPanel.SuspendLayout();
			this.treePanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.treeViewScrollPanel.ScrollButtonExtender)).BeginInit();
			this.treeViewScrollPanel.SuspendLayout();
			this.treeGradientPanel.SuspendLayout();
			this.treeviewButtonPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.actionButtonExtender)).BeginInit();
			this.shuffleMenuStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.extrasButtonExtender)).BeginInit();
			this.SuspendLayout();
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			// 
			// toolTip
			// 
			this.toolTip.AutoPopDelay = 7000;
			this.toolTip.InitialDelay = 500;
			this.toolTip.ReshowDelay = 100;
			this.toolTip.ShowAlways = true;
			// 
			// transferButton
			// 
			this.transferButton.AutoCheck = false;
			this.transferButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.transferButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.extrasButtonExtender.SetDefaultBackdrop(this.transferButton, false);
			this.actionButtonExtender.SetDefaultBackdrop(this.transferButton, false);
			resources.ApplyResources(this.transferButton, "transferButton");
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
			// deleteItemButton
			// 
			this.deleteItemButton.AutoCheck = false;
			this.deleteItemButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.deleteItemButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.extrasButtonExtender.SetDefaultBackdrop(this.deleteItemButton, false);
			this.actionButtonExtender.SetDefaultBackdrop(this.deleteItemButton, false);
			resources.ApplyResources(this.deleteItemButton, "deleteItemButton");
			this.deleteItemButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_DeleteFile;
			this.deleteItemButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.deleteItemButton.Name = "deleteItemButton";
			this.deleteItemButton.TabPanel = null;
			this.deleteItemButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors7")))};
			this.toolTip.SetToolTip(this.deleteItemButton, resources.GetString("deleteItemButton.ToolTip"));
			this.deleteItemButton.WordWrap = false;
			this.deleteItemButton.Click += new System.EventHandler(this.deleteItemButton_Click);
			// 
			// previewButton
			// 
			this.previewButton.AutoCheck = false;
			this.previewButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.previewButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.extrasButtonExtender.SetDefaultBackdrop(this.previewButton, false);
			this.actionButtonExtender.SetDefaultBackdrop(this.previewButton, false);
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
			this.previewButton.WordWrap = false;
			this.previewButton.Click += new System.EventHandler(this.previewButton_Click);
			// 
			// deleteFolderButton
			// 
			this.deleteFolderButton.AutoCheck = false;
			this.deleteFolderButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.deleteFolderButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.extrasButtonExtender.SetDefaultBackdrop(this.deleteFolderButton, false);
			this.actionButtonExtender.SetDefaultBackdrop(this.deleteFolderButton, false);
			resources.ApplyResources(this.deleteFolderButton, "deleteFolderButton");
			this.deleteFolderButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_DeleteFolder;
			this.deleteFolderButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.deleteFolderButton.Name = "deleteFolderButton";
			this.deleteFolderButton.TabPanel = null;
			this.deleteFolderButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors7")))};
			this.toolTip.SetToolTip(this.deleteFolderButton, resources.GetString("deleteFolderButton.ToolTip"));
			this.deleteFolderButton.WordWrap = false;
			this.deleteFolderButton.Click += new System.EventHandler(this.deleteFolderButton_Click);
			// 
			// createFolderButton
			// 
			this.createFolderButton.AutoCheck = false;
			this.createFolderButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.createFolderButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.extrasButtonExtender.SetDefaultBackdrop(this.createFolderButton, false);
			this.actionButtonExtender.SetDefaultBackdrop(this.createFolderButton, false);
			resources.ApplyResources(this.createFolderButton, "createFolderButton");
			this.createFolderButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_CreateFolder;
			this.createFolderButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.createFolderButton.Name = "createFolderButton";
			this.createFolderButton.TabPanel = null;
			this.createFolderButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors7")))};
			this.toolTip.SetToolTip(this.createFolderButton, resources.GetString("createFolderButton.ToolTip"));
			this.createFolderButton.WordWrap = false;
			this.createFolderButton.Click += new System.EventHandler(this.createFolderButton_Click);
			// 
			// searchTextBox
			// 
			this.searchTextBox.AllowDrop = true;
			resources.ApplyResources(this.searchTextBox, "searchTextBox");
			this.searchTextBox.Name = "searchTextBox";
			this.toolTip.SetToolTip(this.searchTextBox, resources.GetString("searchTextBox.ToolTip"));
			this.searchTextBox.TextChanged += new System.EventHandler(this.searchTextBox_TextChanged);
			// 
			// shuffleButton
			// 
			this.shuffleButton.AutoCheck = false;
			this.shuffleButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.shuffleButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.extrasButtonExtender.SetDefaultBackdrop(this.shuffleButton, false);
			this.actionButtonExtender.SetDefaultBackdrop(this.shuffleButton, false);
			resources.ApplyResources(this.shuffleButton, "shuffleButton");
			this.shuffleButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_Shuffle;
			this.shuffleButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.shuffleButton.Name = "shuffleButton";
			this.shuffleButton.TabPanel = null;
			this.shuffleButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors7")))};
			this.toolTip.SetToolTip(this.shuffleButton, resources.GetString("shuffleButton.ToolTip"));
			this.shuffleButton.WordWrap = false;
			this.shuffleButton.Click += new System.EventHandler(this.shuffleButton_Click);
			// 
			// templateButton
			// 
			resources.ApplyResources(this.templateButton, "templateButton");
			this.templateButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.templateButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.templateButton, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.templateButton, true);
			this.templateButton.EdgeBottom = 12;
			this.templateButton.EdgeLeft = 6;
			this.templateButton.EdgeRight = 9;
			this.templateButton.EdgeTop = 8;
			this.templateButton.Image = global::MediaManager.Properties.Resources.ComboButton_Arrow;
			this.templateButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			// 
			// templateButton.MenuStrip
			// 
			this.templateButton.MenuStrip.Name = "";
			this.templateButton.Name = "templateButton";
			this.templateButton.PadBottom = 2;
			this.templateButton.PadLeft = 2;
			this.templateButton.PadRight = 6;
			this.templateButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors7")))};
			this.toolTip.SetToolTip(this.templateButton, resources.GetString("templateButton.ToolTip"));
			this.templateButton.UseVisualStyleBackColor = false;
			this.templateButton.WordWrap = false;
			// 
			// forwardButton
			// 
			this.forwardButton.AutoCheck = false;
			this.forwardButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.forwardButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.extrasButtonExtender.SetDefaultBackdrop(this.forwardButton, false);
			this.actionButtonExtender.SetDefaultBackdrop(this.forwardButton, false);
			resources.ApplyResources(this.forwardButton, "forwardButton");
			this.forwardButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_Fore;
			this.forwardButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.forwardButton.Name = "previewButton";
			this.forwardButton.TabPanel = null;
			this.forwardButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors7")))};
			this.toolTip.SetToolTip(this.forwardButton, resources.GetString("forwardButton.ToolTip"));
			this.forwardButton.WordWrap = false;
			this.forwardButton.Click += new System.EventHandler(this.forwardButton_Click);
			// 
			// backButton
			// 
			this.backButton.AutoCheck = false;
			this.backButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.backButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.backButton, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.backButton, false);
			resources.ApplyResources(this.backButton, "backButton");
			this.backButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_Back;
			this.backButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.backButton.Name = "previewButton";
			this.backButton.TabPanel = null;
			this.backButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors7")))};
			this.toolTip.SetToolTip(this.backButton, resources.GetString("backButton.ToolTip"));
			this.backButton.WordWrap = false;
			this.backButton.Click += new System.EventHandler(this.backButton_Click);
			// 
			// treeListPanel
			// 
			this.treeListPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.treeListPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.treeListPanel.Controls.Add(this.vertSplitter);
			this.treeListPanel.Controls.Add(this.listPanel);
			this.treeListPanel.Controls.Add(this.treePanel);
			resources.ApplyResources(this.treeListPanel, "treeListPanel");
			this.treeListPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.treeListPanel.Name = "treeListPanel";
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
			// listPanel
			// 
			this.listPanel.AllowDrop = true;
			resources.ApplyResources(this.listPanel, "listPanel");
			this.listPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.listPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.listPanel.Controls.Add(this.listView);
			this.listPanel.Controls.Add(this.infoPanel);
			this.listPanel.Controls.Add(this.listGradientPanel);
			this.listPanel.Controls.Add(this.dragDropHereButton);
			this.listPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.listPanel.Name = "listPanel";
			this.listPanel.DragOver += new System.Windows.Forms.DragEventHandler(this.ViewCtrl_DragOver);
			this.listPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.ViewCtrl_DragDrop);
			this.listPanel.DragLeave += new System.EventHandler(this.ViewCtrl_DragLeave);
			this.listPanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.ViewCtrl_DragEnter);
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
			this.listView.ShowFocusRect = true;
			this.listView.SortType = MediaManager.GUI.ESortTypes.String;
			this.listView.ThumbnailGridSize = new System.Drawing.Size(125, 76);
			this.listView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView_ItemDrag);
			this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
			this.listView.VisibleChanged += new System.EventHandler(this.ListView_VisibleChanged);
			this.listView.Layout += new System.Windows.Forms.LayoutEventHandler(this.listView_Layout);
			this.listView.ColumnClickedEvent += new MediaManager.GUI.SNListView.ClickedEventHandler(this.listView_ColumnClickedEvent);
			this.listView.Resize += new System.EventHandler(this.listView_Resize);
			this.listView.Enter += new System.EventHandler(this.listView_Enter);
			this.listView.SelectedIndexChanged += new MediaManager.GUI.SNListView.ClickedEventHandler(this.listView_SelectedIndexChanged);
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
			this.transferMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.transferMenuItem.Name = "transferMenuItem";
			resources.ApplyResources(this.transferMenuItem, "transferMenuItem");
			this.transferMenuItem.Click += new System.EventHandler(this.transferMenuItem_Click);
			// 
			// deleteItemMenuItem
			// 
			this.deleteItemMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.deleteItemMenuItem.Name = "deleteItemMenuItem";
			resources.ApplyResources(this.deleteItemMenuItem, "deleteItemMenuItem");
			this.deleteItemMenuItem.Click += new System.EventHandler(this.deleteItemMenuItem_Click);
			// 
			// showFolderMenuItem
			// 
			this.showFolderMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.showFolderMenuItem.Name = "showFolderMenuItem";
			resources.ApplyResources(this.showFolderMenuItem, "showFolderMenuItem");
			this.showFolderMenuItem.Click += new System.EventHandler(this.showFolderMenuItem_Click);
			// 
			// propertiesDlgMenuItem
			// 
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
			// acquireLicenseMenuItem
			// 
			this.acquireLicenseMenuItem.AutoToolTip = true;
			resources.ApplyResources(this.acquireLicenseMenuItem, "acquireLicenseMenuItem");
			this.acquireLicenseMenuItem.Name = "acquireLicenseMenuItem";
			this.acquireLicenseMenuItem.Click += new System.EventHandler(this.acquireLicenseMenuItem_Click);
			// 
			// infoPanel
			// 
			resources.ApplyResources(this.infoPanel, "infoPanel");
			this.infoPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.infoPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.infoPanel.Controls.Add(this.statusPanel);
			this.infoPanel.Controls.Add(this.thumbImage);
			this.infoPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.infoPanel.Name = "infoPanel";
			// 
			// statusPanel
			// 
			resources.ApplyResources(this.statusPanel, "statusPanel");
			this.statusPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.statusPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.statusPanel.Controls.Add(this.selectedItemsInfoLabel);
			this.statusPanel.Controls.Add(this.infoValueLabel3);
			this.statusPanel.Controls.Add(this.infoValueLabel1);
			this.statusPanel.Controls.Add(this.infoValueLabel2);
			this.statusPanel.Controls.Add(this.infoKeyLabel3);
			this.statusPanel.Controls.Add(this.infoKeyLabel1);
			this.statusPanel.Controls.Add(this.infoKeyLabel2);
			this.statusPanel.Controls.Add(this.mediaItemInfoLabel);
			this.statusPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.statusPanel.Name = "statusPanel";
			// 
			// selectedItemsInfoLabel
			// 
			resources.ApplyResources(this.selectedItemsInfoLabel, "selectedItemsInfoLabel");
			this.selectedItemsInfoLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.selectedItemsInfoLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.selectedItemsInfoLabel, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.selectedItemsInfoLabel, false);
			this.selectedItemsInfoLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.selectedItemsInfoLabel.Name = "selectedItemsInfoLabel";
			this.selectedItemsInfoLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("selectedItemsInfoLabel.TextColors")))};
			this.selectedItemsInfoLabel.UseVisualStyleBackColor = false;
			this.selectedItemsInfoLabel.WordWrap = false;
			// 
			// infoValueLabel3
			// 
			resources.ApplyResources(this.infoValueLabel3, "infoValueLabel3");
			this.infoValueLabel3.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.infoValueLabel3.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.infoValueLabel3, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.infoValueLabel3, false);
			this.infoValueLabel3.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.infoValueLabel3.Name = "infoValueLabel3";
			this.infoValueLabel3.Tag = "BitrateString";
			this.infoValueLabel3.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoValueLabel3.TextColors")))};
			this.infoValueLabel3.UseVisualStyleBackColor = false;
			this.infoValueLabel3.WordWrap = false;
			// 
			// infoValueLabel1
			// 
			resources.ApplyResources(this.infoValueLabel1, "infoValueLabel1");
			this.infoValueLabel1.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.infoValueLabel1.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.infoValueLabel1, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.infoValueLabel1, false);
			this.infoValueLabel1.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.infoValueLabel1.Name = "infoValueLabel1";
			this.infoValueLabel1.Tag = "Title";
			this.infoValueLabel1.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoValueLabel1.TextColors")))};
			this.infoValueLabel1.UseVisualStyleBackColor = false;
			this.infoValueLabel1.WordWrap = false;
			// 
			// infoValueLabel2
			// 
			resources.ApplyResources(this.infoValueLabel2, "infoValueLabel2");
			this.infoValueLabel2.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.infoValueLabel2.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.infoValueLabel2, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.infoValueLabel2, false);
			this.infoValueLabel2.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.infoValueLabel2.Name = "infoValueLabel2";
			this.infoValueLabel2.Tag = "SrcFileType";
			this.infoValueLabel2.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoValueLabel2.TextColors")))};
			this.infoValueLabel2.UseVisualStyleBackColor = false;
			this.infoValueLabel2.WordWrap = false;
			// 
			// infoKeyLabel3
			// 
			resources.ApplyResources(this.infoKeyLabel3, "infoKeyLabel3");
			this.infoKeyLabel3.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.infoKeyLabel3.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.infoKeyLabel3, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.infoKeyLabel3, false);
			this.infoKeyLabel3.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.infoKeyLabel3.Name = "infoKeyLabel3";
			this.infoKeyLabel3.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoKeyLabel3.TextColors")))};
			this.infoKeyLabel3.UseVisualStyleBackColor = false;
			this.infoKeyLabel3.WordWrap = false;
			// 
			// infoKeyLabel1
			// 
			resources.ApplyResources(this.infoKeyLabel1, "infoKeyLabel1");
			this.infoKeyLabel1.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.infoKeyLabel1.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.infoKeyLabel1, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.infoKeyLabel1, false);
			this.infoKeyLabel1.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.infoKeyLabel1.Name = "infoKeyLabel1";
			this.infoKeyLabel1.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoKeyLabel1.TextColors")))};
			this.infoKeyLabel1.UseVisualStyleBackColor = false;
			this.infoKeyLabel1.WordWrap = false;
			// 
			// infoKeyLabel2
			// 
			resources.ApplyResources(this.infoKeyLabel2, "infoKeyLabel2");
			this.infoKeyLabel2.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.infoKeyLabel2.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.infoKeyLabel2, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.infoKeyLabel2, false);
			this.infoKeyLabel2.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.infoKeyLabel2.Name = "infoKeyLabel2";
			this.infoKeyLabel2.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoKeyLabel2.TextColors")))};
			this.infoKeyLabel2.UseVisualStyleBackColor = false;
			this.infoKeyLabel2.WordWrap = false;
			// 
			// mediaItemInfoLabel
			// 
			resources.ApplyResources(this.mediaItemInfoLabel, "mediaItemInfoLabel");
			this.mediaItemInfoLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.mediaItemInfoLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.mediaItemInfoLabel, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.mediaItemInfoLabel, false);
			this.mediaItemInfoLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.mediaItemInfoLabel.Name = "mediaItemInfoLabel";
			this.mediaItemInfoLabel.Tag = "InfoString";
			this.mediaItemInfoLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("mediaItemInfoLabel.TextColors")))};
			this.mediaItemInfoLabel.UseVisualStyleBackColor = false;
			this.mediaItemInfoLabel.WordWrap = false;
			// 
			// thumbImage
			// 
			this.thumbImage.AllowDrop = true;
			this.thumbImage.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.thumbImage.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.thumbImage, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.thumbImage, false);
			resources.ApplyResources(this.thumbImage, "thumbImage");
			this.thumbImage.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.thumbImage.Name = "thumbImage";
			this.thumbImage.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("thumbImage.TextColors")))};
			this.thumbImage.DragOver += new System.Windows.Forms.DragEventHandler(this.thumbImage_DragOver);
			this.thumbImage.Click += new System.EventHandler(this.thumbImage_Click);
			this.thumbImage.DragDrop += new System.Windows.Forms.DragEventHandler(this.thumbImage_DragDrop);
			this.thumbImage.DragEnter += new System.Windows.Forms.DragEventHandler(this.thumbImage_DragEnter);
			// 
			// listGradientPanel
			// 
			resources.ApplyResources(this.listGradientPanel, "listGradientPanel");
			this.listGradientPanel.BackdropImage = global::MediaManager.Properties.Resources.Tool_Bar_Gradient_2;
			this.listGradientPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.listGradientPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.listGradientPanel.Controls.Add(this.listviewButtonPanel);
			this.listGradientPanel.Controls.Add(this.searchTextBox);
			this.listGradientPanel.Controls.Add(this.searchLabel);
			this.listGradientPanel.Controls.Add(this.modeLabel);
			this.listGradientPanel.Controls.Add(this.templateButton);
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
			this.listviewButtonPanel.Controls.Add(this.backButton);
			this.listviewButtonPanel.Controls.Add(this.forwardButton);
			this.listviewButtonPanel.Controls.Add(this.transferButton);
			this.listviewButtonPanel.Controls.Add(this.deleteItemButton);
			this.listviewButtonPanel.Controls.Add(this.previewButton);
			this.listviewButtonPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.listviewButtonPanel.Name = "listviewButtonPanel";
			this.listviewButtonPanel.ScrollLeftButton = null;
			this.listviewButtonPanel.ScrollRightButton = null;
			this.listviewButtonPanel.SelectedTab = null;
			this.listviewButtonPanel.SelectedTabChanged += new System.EventHandler(this.listviewButtonPanel_SelectedTabChanged);
			// 
			// searchLabel
			// 
			resources.ApplyResources(this.searchLabel, "searchLabel");
			this.searchLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.searchLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.searchLabel, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.searchLabel, false);
			this.searchLabel.Image = global::MediaManager.Properties.Resources.SearchGlyph;
			this.searchLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.searchLabel.Name = "templateLabel";
			this.searchLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("searchLabel.TextColors")))};
			this.searchLabel.UseVisualStyleBackColor = false;
			this.searchLabel.WordWrap = false;
			// 
			// modeLabel
			// 
			resources.ApplyResources(this.modeLabel, "modeLabel");
			this.modeLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.modeLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.modeLabel, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.modeLabel, false);
			this.modeLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.modeLabel.Name = "modeLabel";
			this.modeLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("modeLabel.TextColors")))};
			this.modeLabel.UseVisualStyleBackColor = false;
			this.modeLabel.WordWrap = false;
			// 
			// dragDropHereButton
			// 
			resources.ApplyResources(this.dragDropHereButton, "dragDropHereButton");
			this.dragDropHereButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.dragDropHereButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.dragDropHereButton.CurrentFrame = 2;
			this.actionButtonExtender.SetDefaultBackdrop(this.dragDropHereButton, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.dragDropHereButton, false);
			this.dragDropHereButton.FrameCount = 5;
			this.dragDropHereButton.FrameRate = 3F;
			this.dragDropHereButton.Image = global::MediaManager.Properties.Resources.xfer_anim;
			this.dragDropHereButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.dragDropHereButton.Looping = true;
			this.dragDropHereButton.Name = "dragDropHereButton";
			this.dragDropHereButton.PadBottom = 24;
			this.dragDropHereButton.PadTop = 24;
			this.dragDropHereButton.PingPong = true;
			this.dragDropHereButton.Playing = true;
			this.dragDropHereButton.Reverse = true;
			this.dragDropHereButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("dragDropHereButton.TextColors")))};
			this.dragDropHereButton.UseVisualStyleBackColor = false;
			// 
			// treePanel
			// 
			this.treePanel.AllowDrop = true;
			this.treePanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.treePanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.treePanel.Controls.Add(this.treeViewScrollPanel);
			this.treePanel.Controls.Add(this.treeGradientPanel);
			resources.ApplyResources(this.treePanel, "treePanel");
			this.treePanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.treePanel.Name = "treePanel";
			this.treePanel.DragOver += new System.Windows.Forms.DragEventHandler(this.ViewCtrl_DragOver);
			this.treePanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.ViewCtrl_DragDrop);
			this.treePanel.DragLeave += new System.EventHandler(this.ViewCtrl_DragLeave);
			this.treePanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.ViewCtrl_DragEnter);
			// 
			// treeViewScrollPanel
			// 
			resources.ApplyResources(this.treeViewScrollPanel, "treeViewScrollPanel");
			this.treeViewScrollPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.treeViewScrollPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.treeViewScrollPanel.Controls.Add(this.treeView);
			// 
			// treeViewScrollPanel.HScrollBar
			// 
			this.treeViewScrollPanel.HScrollBar.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.treeViewScrollPanel.HScrollBar.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.treeViewScrollPanel.HScrollBar.EdgeBottom = 6;
			this.treeViewScrollPanel.HScrollBar.EdgeLeft = 6;
			this.treeViewScrollPanel.HScrollBar.EdgeRight = 6;
			this.treeViewScrollPanel.HScrollBar.EdgeTop = 6;
			this.treeViewScrollPanel.HScrollBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode")));
			this.treeViewScrollPanel.HScrollBar.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.treeViewScrollPanel.HScrollBar.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location")));
			this.treeViewScrollPanel.HScrollBar.Name = "m_hScrollBar";
			this.treeViewScrollPanel.HScrollBar.ScrollArrowsOpposite = true;
			this.treeViewScrollPanel.HScrollBar.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size")));
			this.treeViewScrollPanel.HScrollBar.StretchBackdrop = false;
			this.treeViewScrollPanel.HScrollBar.StretchImage = true;
			this.treeViewScrollPanel.HScrollBar.SupportsScrollTips = false;
			this.treeViewScrollPanel.HScrollBar.SupportsThumbTrack = true;
			this.treeViewScrollPanel.HScrollBar.TabIndex = ((int)(resources.GetObject("resource.TabIndex")));
			this.treeViewScrollPanel.HScrollBar.TabStop = false;
			this.treeViewScrollPanel.HScrollBar.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("resource.TextColors")))};
			this.treeViewScrollPanel.HScrollBar.Visible = ((bool)(resources.GetObject("resource.Visible")));
			this.treeViewScrollPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.treeViewScrollPanel.Name = "treeViewScrollPanel";
			this.treeViewScrollPanel.ScrollButtonExtender.EdgeBottom = 6;
			this.treeViewScrollPanel.ScrollButtonExtender.EdgeLeft = 6;
			this.treeViewScrollPanel.ScrollButtonExtender.EdgeRight = 6;
			this.treeViewScrollPanel.ScrollButtonExtender.EdgeTop = 6;
			this.treeViewScrollPanel.ScrollButtonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("resource.TextColors1")))};
			// 
			// treeViewScrollPanel.VScrollBar
			// 
			this.treeViewScrollPanel.VScrollBar.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.treeViewScrollPanel.VScrollBar.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.treeViewScrollPanel.VScrollBar.EdgeBottom = 6;
			this.treeViewScrollPanel.VScrollBar.EdgeLeft = 6;
			this.treeViewScrollPanel.VScrollBar.EdgeRight = 6;
			this.treeViewScrollPanel.VScrollBar.EdgeTop = 6;
			this.treeViewScrollPanel.VScrollBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("resource.ImeMode1")));
			this.treeViewScrollPanel.VScrollBar.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.treeViewScrollPanel.VScrollBar.Location = ((System.Drawing.Point)(resources.GetObject("resource.Location1")));
			this.treeViewScrollPanel.VScrollBar.Name = "m_vScrollBar";
			this.treeViewScrollPanel.VScrollBar.ScrollArrowsOpposite = true;
			this.treeViewScrollPanel.VScrollBar.ScrollButtonExtender = this.treeViewScrollPanel.ScrollButtonExtender;
			this.treeViewScrollPanel.VScrollBar.Size = ((System.Drawing.Size)(resources.GetObject("resource.Size1")));
			this.treeViewScrollPanel.VScrollBar.StretchBackdrop = false;
			this.treeViewScrollPanel.VScrollBar.StretchImage = true;
			this.treeViewScrollPanel.VScrollBar.SupportsScrollTips = false;
			this.treeViewScrollPanel.VScrollBar.SupportsThumbTrack = true;
			this.treeViewScrollPanel.VScrollBar.TabIndex = ((int)(resources.GetObject("resource.TabIndex1")));
			this.treeViewScrollPanel.VScrollBar.TabStop = false;
			this.treeViewScrollPanel.VScrollBar.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("resource.TextColors2")))};
			this.treeViewScrollPanel.VScrollBar.ThumbButtonExtender = this.treeViewScrollPanel.ScrollButtonExtender;
			this.treeViewScrollPanel.VScrollBar.Visible = ((bool)(resources.GetObject("resource.Visible1")));
			this.treeViewScrollPanel.DragOver += new System.Windows.Forms.DragEventHandler(this.ViewCtrl_DragOver);
			this.treeViewScrollPanel.Layout += new System.Windows.Forms.LayoutEventHandler(this.treeViewScrollPanel_Layout);
			this.treeViewScrollPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.ViewCtrl_DragDrop);
			this.treeViewScrollPanel.DragLeave += new System.EventHandler(this.ViewCtrl_DragLeave);
			this.treeViewScrollPanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.ViewCtrl_DragEnter);
			// 
			// treeView
			// 
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.treeView.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.treeView.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.treeView.CustomDraw = true;
			this.treeView.HideSelection = false;
			this.treeView.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.treeView.ItemHeight = 18;
			this.treeView.MinusImage = global::MediaManager.Properties.Resources.TVMinus;
			this.treeView.Name = "treeView";
			this.treeView.PlusImage = global::MediaManager.Properties.Resources.TVPlus;
			this.treeView.Scrollable = false;
			this.treeView.ShowLines = false;
			this.treeView.Sorted = true;
			this.treeView.SizeChanged += new System.EventHandler(this.treeView_SizeChanged);
			this.treeView.DragLeave += new System.EventHandler(this.ViewCtrl_DragLeave);
			this.treeView.Enter += new System.EventHandler(this.treeView_Enter);
			this.treeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.ViewCtrl_DragDrop);
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			this.treeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.ViewCtrl_DragEnter);
			this.treeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeView_KeyDown);
			this.treeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterExpand);
			this.treeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView_ItemDrag);
			this.treeView.DragOver += new System.Windows.Forms.DragEventHandler(this.ViewCtrl_DragOver);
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
			// nameIconLabel
			// 
			resources.ApplyResources(this.nameIconLabel, "nameIconLabel");
			this.nameIconLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.nameIconLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.nameIconLabel, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.nameIconLabel, false);
			this.nameIconLabel.Image = global::MediaManager.Properties.Resources.TB_PC;
			this.nameIconLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.nameIconLabel.Name = "nameIconLabel";
			this.nameIconLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("nameIconLabel.TextColors")))};
			this.nameIconLabel.UseVisualStyleBackColor = false;
			// 
			// nameLabel
			// 
			resources.ApplyResources(this.nameLabel, "nameLabel");
			this.nameLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.nameLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.nameLabel, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.nameLabel, false);
			this.nameLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("nameLabel.TextColors")))};
			this.nameLabel.UseVisualStyleBackColor = false;
			this.nameLabel.WordWrap = false;
			// 
			// treeviewButtonPanel
			// 
			resources.ApplyResources(this.treeviewButtonPanel, "treeviewButtonPanel");
			this.treeviewButtonPanel.ButtonPadding = 4;
			this.treeviewButtonPanel.ButtonScrollOffset = 0;
			this.treeviewButtonPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.treeviewButtonPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.treeviewButtonPanel.Controls.Add(this.createFolderButton);
			this.treeviewButtonPanel.Controls.Add(this.deleteFolderButton);
			this.treeviewButtonPanel.Controls.Add(this.shuffleButton);
			this.treeviewButtonPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.treeviewButtonPanel.Name = "treeviewButtonPanel";
			this.treeviewButtonPanel.ScrollLeftButton = null;
			this.treeviewButtonPanel.ScrollRightButton = null;
			this.treeviewButtonPanel.SelectedTab = null;
			this.treeviewButtonPanel.SelectedTabChanged += new System.EventHandler(this.treeviewButtonPanel_SelectedTabChanged);
			// 
			// updateTimer
			// 
			this.updateTimer.Tick += new System.EventHandler(this.updateTimer_Tick);
			// 
			// actionButtonExtender
			// 
			this.actionButtonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors")))};
			// 
			// shuffleMenuStrip
			// 
			resources.ApplyResources(this.shuffleMenuStrip, "shuffleMenuStrip");
			this.shuffleMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.shuffleFillMenuItem,
            this.shuffleHalfFillMenuItem,
            this.shuffleOneHourMenuItem,
            this.shuffleTwoHoursMenuItem,
            this.shuffleFourHoursMenuItem});
			this.shuffleMenuStrip.Name = "shuffleMenuStrip";
			this.shuffleMenuStrip.ShowImageMargin = false;
			// 
			// shuffleFillMenuItem
			// 
			this.shuffleFillMenuItem.AutoToolTip = true;
			this.shuffleFillMenuItem.CheckOnClick = true;
			this.shuffleFillMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.shuffleFillMenuItem.Name = "shuffleFillMenuItem";
			resources.ApplyResources(this.shuffleFillMenuItem, "shuffleFillMenuItem");
			this.shuffleFillMenuItem.Tag = "Fill";
			this.shuffleFillMenuItem.Click += new System.EventHandler(this.shuffleMenuItem_Click);
			// 
			// shuffleHalfFillMenuItem
			// 
			this.shuffleHalfFillMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.shuffleHalfFillMenuItem.Name = "shuffleHalfFillMenuItem";
			resources.ApplyResources(this.shuffleHalfFillMenuItem, "shuffleHalfFillMenuItem");
			this.shuffleHalfFillMenuItem.Tag = "HalfFill";
			this.shuffleHalfFillMenuItem.Click += new System.EventHandler(this.shuffleMenuItem_Click);
			// 
			// shuffleOneHourMenuItem
			// 
			this.shuffleOneHourMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.shuffleOneHourMenuItem.Name = "shuffleOneHourMenuItem";
			resources.ApplyResources(this.shuffleOneHourMenuItem, "shuffleOneHourMenuItem");
			this.shuffleOneHourMenuItem.Tag = "OneHour";
			this.shuffleOneHourMenuItem.Click += new System.EventHandler(this.shuffleMenuItem_Click);
			// 
			// shuffleTwoHoursMenuItem
			// 
			this.shuffleTwoHoursMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.shuffleTwoHoursMenuItem.Name = "shuffleTwoHoursMenuItem";
			resources.ApplyResources(this.shuffleTwoHoursMenuItem, "shuffleTwoHoursMenuItem");
			this.shuffleTwoHoursMenuItem.Tag = "TwoHours";
			this.shuffleTwoHoursMenuItem.Click += new System.EventHandler(this.shuffleMenuItem_Click);
			// 
			// shuffleFourHoursMenuItem
			// 
			this.shuffleFourHoursMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.shuffleFourHoursMenuItem.Name = "shuffleFourHoursMenuItem";
			resources.ApplyResources(this.shuffleFourHoursMenuItem, "shuffleFourHoursMenuItem");
			this.shuffleFourHoursMenuItem.Tag = "FourHours";
			this.shuffleFourHoursMenuItem.Click += new System.EventHandler(this.shuffleMenuItem_Click);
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
        ((System.Drawing.Color)(resources.GetObject("extrasButtonExtender.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("extrasButtonExtender.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("extrasButtonExtender.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("extrasButtonExtender.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("extrasButtonExtender.TextColors7")))};
			// 
			// ViewCtrl
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(82)))), ((int)(((byte)(204)))));
			this.Controls.Add(this.treeListPanel);
			resources.ApplyResources(this, "$this");
			this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(218)))), ((int)(((byte)(218)))));
			this.Name = "ViewCtrl";
			this.Load += new System.EventHandler(this.ViewCtrl_Load);
			this.VisibleChanged += new System.EventHandler(this.ViewCtrl_VisibleChanged);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ViewCtrl_Layout);
			this.Resize += new System.EventHandler(this.ViewCtrl_Resize);
			this.EnabledChanged += new System.EventHandler(this.ViewCtrl_EnabledChanged);
			this.SizeChanged += new System.EventHandler(this.ViewCtrl_SizeChanged);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
			this.treeListPanel.ResumeLayout(false);
			this.listPanel.ResumeLayout(false);
			this.listViewContextMenuStrip.ResumeLayout(false);
			this.infoPanel.ResumeLayout(false);
			this.statusPanel.ResumeLayout(false);
			this.listGradientPanel.ResumeLayout(false);
			this.listGradientPanel.PerformLayout();
			this.listviewButtonPanel.ResumeLayout(false);
			this.treePanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.treeViewScrollPanel.ScrollButtonExtender)).EndInit();
			this.treeViewScrollPanel.ResumeLayout(false);
			this.treeGradientPanel.ResumeLayout(false);
			this.treeviewButtonPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.actionButtonExtender)).EndInit();
			this.shuffleMenuStrip.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.extrasButtonExtender)).EndInit();
			this.ResumeLayout(false);

        }

        #endregion
    }
}
