/*
 * Presents bookmark files from a list of root folders as a folder tree beside an item list,
 * building on ViewCtrl's shared state (m_mediaItems, m_mediaItemsSelected, the tree and list
 * controls). Assigning RootFolderPaths makes the first path the source path and puts watchers on
 * the rest. UpdateTreeView then builds one root node per existing folder, and SetSourceFolderPath
 * loads MediaItemBookmark items for a folder or for a search. The add and remove shortcut buttons
 * edit the root list and rebuild the tree. Drops and deletions expand folders into bookmark files
 * and hand the work to MainForm.DeviceShadowCtrl or a DeleteFilesWorker shown in a modal progress
 * dialog.
 */
namespace MediaManager
{
    //-------------------------------------------------------------------------

    public class BookmarkViewCtrl : ViewCtrl
    {
        /// <summary>
        /// Bookmark root folders. UpdateTreeView reads m_rootNodes at the same index as this array,
        /// so both are replaced together in the RootFolderPaths setter.
        /// </summary>
        private string[] m_rootFolderPaths;
        /// <summary>
        /// Tree nodes for the root folders, one slot per path. A slot stays null until
        /// UpdateTreeView finds the folder, and is set back to null when the folder is missing.
        /// </summary>
        private System.Windows.Forms.TreeNode[] m_rootNodes;
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(BookmarkViewCtrl));
        /// <summary>
        /// Image list index used for both the normal and the selected image of every root node.
        /// </summary>
        private static int GlyphIndex = 12;
        private MediaManager.GUI.SNTabButton addShortcutButton;
        private MediaManager.GUI.SNTabButton removeShortcutButton;

        #region Properties

        [System.ComponentModel.Description("The array of paths for media sources.")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Misc")]
        [System.ComponentModel.DefaultValue(null)]
        public string[] RootFolderPaths
        {
            // Returns the stored array itself, so callers that change its elements skip the
            // setter's node and watcher setup.
            get { return m_rootFolderPaths; }
            // Storing the value comes before the design-mode check, so the designer can hold a
            // value without touching folders or watchers.
            set
            {
                m_rootFolderPaths = value;
                if (this.DesignMode)
                    return;

                if (m_rootFolderPaths != null && m_rootFolderPaths.Length > 0) {
                    // Creates a fresh all-null node array sized to the paths. Earlier nodes are
                    // dropped, and UpdateTreeView recreates them on its next full pass.
                    m_rootNodes = new System.Windows.Forms.TreeNode[m_rootFolderPaths.Length];

                    // Only index 0 becomes SourcePath. Paths 1..n-1 get a watcher and nothing
                    // more. With three paths, the first is the source and the other two are
                    // watched.
                    SourcePath = m_rootFolderPaths[0];
                    for (int i = 1; i < m_rootFolderPaths.Length; ++i) {
                        AddWatcher(m_rootFolderPaths[i]);
                    }
                }
                else {
                    // A null or empty list still gets an empty node array, so later loops over
                    // m_rootNodes see zero entries.
                    m_rootNodes = new System.Windows.Forms.TreeNode[0];
                }
            }
        }
        /// <summary>
        /// Called with a new source path. A null path or design mode clears all source state and
        /// stops watching, so the view shows nothing.
        /// </summary>
        protected override void SetSrcPath(string path)
        {
            if (path == null || this.DesignMode) {
                m_sourceRoot = null;
                SetWatchEventsEnabled(false);
                m_mediaItems.Clear();
                m_mediaItemsSelected.Clear();
                this.ListView.Items.Clear();
                this.Invalidate();
                return;
            }
            // A missing folder is created first. If creation fails, only the message is logged,
            // and the path is still stored and watched below.
            try {
                if (!System.IO.Directory.Exists(path))
                    System.IO.Directory.CreateDirectory(path);
            }
            catch (System.Exception ex) {
                m_log.Error(ex.Message);
            }
            try {
                // Stores the root before AddWatcher. If AddWatcher throws, the root stays set and
                // only the error message is logged.
                m_sourceRoot = path;

                AddWatcher(m_sourceRoot);
            }
            catch (System.Exception ex) {
                m_log.Error(ex.Message);
            }
        }

        #endregion
        /// <summary>
        /// Rebuilds headers only when the column count does not fit the mode: 1 column in thumbnail
        /// grid mode, 2 in list mode. Repeated calls in the same mode therefore do nothing.
        /// </summary>
        protected override void UpdateColumns()
        {
            if (ShowThumbsInGrid && listView.Columns.Count != 1) {
                listView.Columns.Clear();

                MediaManager.GUI.SNColumn hdr0 = new MediaManager.GUI.SNColumn();
                hdr0.ActivatedEmbeddedType = 0;
                hdr0.CheckBoxes = false;
                hdr0.ImageIndex = -1;
                hdr0.Name = "Name";
                hdr0.NumericSort = false;
                hdr0.Text = MediaManager.GUI.ResourceMgr.Main.Localized("Title");
                hdr0.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                hdr0.Width = 125;
                hdr0.Comparer = new MediaItemNameCompare();

                listView.Columns.AddRange(new MediaManager.GUI.SNColumn[] { hdr0 });

                // Index fields for the base class. -1 marks that no size column exists, and
                // progress is drawn in the name column in grid mode.
                m_nameColumn = 0;
                m_sizeColumn = -1;
                m_progressColumn = 0;
            }
            else if (!ShowThumbsInGrid && listView.Columns.Count != 2) {
                listView.Columns.Clear();

                MediaManager.GUI.SNColumn hdr0 = new MediaManager.GUI.SNColumn();
                MediaManager.GUI.SNColumn hdr1 = new MediaManager.GUI.SNColumn();

                hdr0.ActivatedEmbeddedType = 0;
                hdr0.CheckBoxes = false;
                hdr0.ImageIndex = -1;
                hdr0.Name = "Name";
                hdr0.NumericSort = false;
                hdr0.Text = MediaManager.GUI.ResourceMgr.Main.Localized("Title");
                hdr0.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                hdr0.Width = 200;
                hdr0.Comparer = new MediaItemNameCompare();

                hdr1.ActivatedEmbeddedType = 0;
                hdr1.CheckBoxes = false;
                hdr1.ImageIndex = -1;
                // The column name is matched against the item property that fills it, and
                // MediaItemDateCompare sorts it.
                hdr1.Name = "LastModifyDateString";
                hdr1.NumericSort = false;
                hdr1.Text = MediaManager.GUI.ResourceMgr.Main.Localized("Date");
                hdr1.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                hdr1.Width = 100;
                hdr1.Comparer = new MediaItemDateCompare();

                listView.Columns.AddRange(new MediaManager.GUI.SNColumn[] {
                    hdr0,
                    hdr1});

                m_nameColumn = 0;
                m_sizeColumn = -1;
                // In list mode progress goes to the date column (index 1), not the name column.
                m_progressColumn = 1;

                // Only the list branch asks for a layout pass after the headers change.
                this.PerformLayout(this, "Bounds");
            }
        }
        /// <summary>
        /// ShowThumbs is forced off after the designer setup, so the control starts in its
        /// non-thumbnail state.
        /// </summary>
        public BookmarkViewCtrl()
        {
            InitializeComponent();

            this.ShowThumbs = false;
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose (disposing);
        }

        /// <summary>
        /// Sets up the inherited panels and buttons from the resource file and drops
        /// showFolderMenuItem from the list context menu. It adds the two shortcut buttons to
        /// treeviewButtonPanel and orders the panel children through SetChildIndex calls. It wires
        /// addButton_Click, RemoveShortcutButton_Click and the shared KeyDown handler, and hides
        /// templateButton. Layout is suspended on every panel during setup and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BookmarkViewCtrl));
            this.addShortcutButton = new MediaManager.GUI.SNTabButton();
            this.removeShortcutButton = new MediaManager.GUI.SNTabButton();
            this.treeListPanel.SuspendLayout();
            this.listPanel.SuspendLayout();
            this.listGradientPanel.SuspendLayout();
            this.listviewButtonPanel.SuspendLayout();
            this.treePanel.SuspendLayout();
            this.treeGradientPanel.SuspendLayout();
            this.treeviewButtonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.actionButtonExtender)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.extrasButtonExtender)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            // 
            // listGradientPanel
            // 
            resources.ApplyResources(this.listGradientPanel, "listGradientPanel");
            // 
            // listviewButtonPanel
            // 
            resources.ApplyResources(this.listviewButtonPanel, "listviewButtonPanel");
            // 
            // listViewContextMenuStrip
            // 
            this.listViewContextMenuStrip.Items.Remove(this.showFolderMenuItem);
            // 
            // actionButtonExtender
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.transferButton, true);
            // 
            // extrasButtonExtender
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.transferButton, false);
            // 
            // transferButton
            // 
            resources.ApplyResources(this.transferButton, "transferButton");
            this.transferButton.TextColors = new System.Drawing.Color[0];
            this.toolTip.SetToolTip(this.transferButton, resources.GetString("transferButton.ToolTip"));
            this.transferButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
            // 
            // actionButtonExtender
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.deleteItemButton, true);
            // 
            // extrasButtonExtender
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.deleteItemButton, false);
            // 
            // deleteItemButton
            // 
            resources.ApplyResources(this.deleteItemButton, "deleteItemButton");
            this.deleteItemButton.TextColors = new System.Drawing.Color[0];
            this.toolTip.SetToolTip(this.deleteItemButton, resources.GetString("deleteItemButton.ToolTip"));
            this.deleteItemButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
            // 
            // actionButtonExtender
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.previewButton, false);
            // 
            // extrasButtonExtender
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.previewButton, false);
            // 
            // previewButton
            // 
            this.previewButton.TextColors = new System.Drawing.Color[0];
            this.toolTip.SetToolTip(this.previewButton, resources.GetString("previewButton.ToolTip"));
            this.previewButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
            // 
            // actionButtonExtender
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.modeLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.modeLabel, false);
            // 
            // modeLabel
            // 
            resources.ApplyResources(this.modeLabel, "modeLabel");
            this.modeLabel.TextColors = new System.Drawing.Color[0];
            // 
            // actionButtonExtender
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.infoKeyLabel2, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.infoKeyLabel2, false);
            // 
            // infoKeyLabel2
            // 
            this.infoKeyLabel2.TextColors = new System.Drawing.Color[0];
            // 
            // actionButtonExtender
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.nameLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.nameLabel, false);
            // 
            // nameLabel
            // 
            this.nameLabel.TextColors = new System.Drawing.Color[0];
            this.treeviewButtonPanel.Controls.Add(this.addShortcutButton);
            this.treeviewButtonPanel.Controls.Add(this.removeShortcutButton);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.deleteFolderButton, 0);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.createFolderButton, 0);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.removeShortcutButton, 0);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.addShortcutButton, 0);
            // 
            // actionButtonExtender
            // 
            this.actionButtonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors3")))};
            this.actionButtonExtender.SetDefaultBackdrop(this.deleteFolderButton, false);
            // 
            // extrasButtonExtender
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.deleteFolderButton, false);
            // 
            // deleteFolderButton
            // 
            resources.ApplyResources(this.deleteFolderButton, "deleteFolderButton");
            this.deleteFolderButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors7")))};
            // 
            // actionButtonExtender
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.createFolderButton, false);
            // 
            // extrasButtonExtender
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.createFolderButton, false);
            // 
            // createFolderButton
            // 
            resources.ApplyResources(this.createFolderButton, "createFolderButton");
            this.createFolderButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors7")))};
            // 
            // actionButtonExtender
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.nameIconLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.nameIconLabel, false);
            // 
            // nameIconLabel
            // 
            this.nameIconLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("nameIconLabel.TextColors")))};
            // 
            // actionButtonExtender
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.selectedItemsInfoLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.selectedItemsInfoLabel, false);
            // 
            // selectedItemsInfoLabel
            // 
            this.selectedItemsInfoLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("selectedItemsInfoLabel.TextColors")))};
            // 
            // addShortcutButton
            // 
            this.addShortcutButton.AutoCheck = false;
            this.addShortcutButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.addShortcutButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            // 
            // actionButtonExtender
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.addShortcutButton, true);
            // 
            // extrasButtonExtender
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.addShortcutButton, false);
            // 
            // addShortcutButton
            // 
            resources.ApplyResources(this.addShortcutButton, "addShortcutButton");
            this.addShortcutButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_AddBkmrks;
            this.addShortcutButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.addShortcutButton.Name = "addShortcutButton";
            this.addShortcutButton.TabPanel = null;
            this.addShortcutButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors3")))};
            this.toolTip.SetToolTip(this.addShortcutButton, resources.GetString("addShortcutButton.ToolTip"));
            this.addShortcutButton.Click += new System.EventHandler(this.addButton_Click);
            this.addShortcutButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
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
            // removeShortcutButton
            // 
            this.removeShortcutButton.AutoCheck = false;
            this.removeShortcutButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.removeShortcutButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            // 
            // actionButtonExtender
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.removeShortcutButton, true);
            // 
            // extrasButtonExtender
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.removeShortcutButton, false);
            // 
            // removeShortcutButton
            // 
            resources.ApplyResources(this.removeShortcutButton, "removeShortcutButton");
            this.removeShortcutButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_RemoveBkmrks;
            this.removeShortcutButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.removeShortcutButton.Name = "removeShortcutButton";
            this.removeShortcutButton.TabPanel = null;
            this.removeShortcutButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("removeShortcutButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("removeShortcutButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("removeShortcutButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("removeShortcutButton.TextColors3")))};
            this.toolTip.SetToolTip(this.removeShortcutButton, resources.GetString("removeShortcutButton.ToolTip"));
            this.removeShortcutButton.Click += new System.EventHandler(this.RemoveShortcutButton_Click);
            this.removeShortcutButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
            // 
            // templateButton
            // 
            this.templateButton.Visible = false;
            // 
            // BookmarkViewCtrl
            // 
            this.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this, "$this");
            this.Name = "BookmarkViewCtrl";
            this.treeListPanel.ResumeLayout(false);
            this.listPanel.ResumeLayout(false);
            this.listGradientPanel.ResumeLayout(false);
            this.listviewButtonPanel.ResumeLayout(false);
            this.treePanel.ResumeLayout(false);
            this.treeGradientPanel.ResumeLayout(false);
            this.treeviewButtonPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.actionButtonExtender)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.extrasButtonExtender)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Runs the base logic first, then sets this view's buttons from the selection, the tree
        /// node and whether the destination folder exists.
        /// </summary>
        protected override void UpdateButtonStates()
        {
            base.UpdateButtonStates();

            if (this.DesignMode)
                return;

            // Tree and item selection share one branch. With a tree node selected but no items,
            // selectCount stays 0, so transfer, preview and delete are all disabled.
            bool haveSelection = m_mediaItemsSelected.Count > 0;
            if (haveSelection || this.treeView.SelectedNode != null) {
                long selectCount = 0;
                long selectBlockCount = 0;
                foreach (MediaItem mi in m_mediaItemsSelected) {
                    // Counts media files only for non-folder items that have a file collection.
                    // Two selected bookmarks with one file each give selectCount 2.
                    if (!(mi is MediaItemFolder) && mi.MediaFiles != null)
                        selectCount += mi.MediaFiles.Count;
                }

                // Transfer also needs DestPath set and present on disk. TransferEnabled is kept in
                // step with the button.
                this.transferButton.Enabled = TransferEnabled = ((selectCount > 0 || selectBlockCount > 0) && this.DestPath != null && System.IO.Directory.Exists(this.DestPath));
                this.previewButton.Enabled = selectCount > 0;
                this.deleteItemButton.Enabled = (selectCount > 0);
            }
            else {
                this.deleteItemButton.Enabled = false;
                this.previewButton.Enabled = false;
                this.transferButton.Enabled = TransferEnabled = false;
            }
            // Adding a bookmark folder is always possible, whatever the selection.
            this.addShortcutButton.Enabled = true;
            try {
                // Remove applies only to a top-level (root) node whose folder exists. If the check
                // throws, the button keeps its previous state.
                this.removeShortcutButton.Enabled = (treeView.SelectedNode != null && treeView.SelectedNode.Parent == null && SelectedTreeNodeFolderExists());
            }
            catch {
            }
            if (this.treeView.SelectedNode != null && SelectedTreeNodeFolderExists()) {
                this.createFolderButton.Enabled = true;
                // A root node enables remove and disables folder delete. A subfolder enables
                // delete and disables remove. So roots can be unbookmarked but not deleted here.
                this.deleteFolderButton.Enabled = !this.removeShortcutButton.Enabled;
            }
            else {
                this.createFolderButton.Enabled = false;
                this.deleteFolderButton.Enabled = false;
            }
        }
        /// <summary>
        /// Rebuilds the root nodes when fullupdate is set or the tree is empty, then restores the
        /// prior selection by full path.
        /// </summary>
        protected override void UpdateTreeView(bool fullupdate)
        {
            if (this.DesignMode)
                return;

            this.treeView.SuspendLayout();
            this.treeView.BeginUpdate();

            // Detaches the selection handler so that clearing and refilling nodes does not fire
            // treeView_AfterSelect part way through the rebuild.
            this.treeView.AfterSelect -= new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);

            string selectedTreeNodeFullPath = null;
            if (this.treeView.SelectedNode != null)
                selectedTreeNodeFullPath = this.treeView.SelectedNode.FullPath;

            if (fullupdate || this.treeView.Nodes.Count < 1) {
                this.treeView.Nodes.Clear();

                if (m_rootFolderPaths != null) {
                    for (int i = 0; i < m_rootFolderPaths.Length; ++i) {
                        try {
                            if (System.IO.Directory.Exists(m_rootFolderPaths[i])) {
                                // Root nodes are reused across rebuilds when the slot already
                                // holds one, and are only created when it is null.
                                if (m_rootNodes[i] == null)
                                    m_rootNodes[i] = new System.Windows.Forms.TreeNode();
                                m_rootNodes[i].Text = GetRootNodeNameBasedOnPath(m_rootFolderPaths[i]);
                                m_rootNodes[i].Tag = m_rootFolderPaths[i];
                                m_rootNodes[i].ForeColor = this.treeView.ForeColor;
                                m_rootNodes[i].ImageIndex = GlyphIndex;
                                m_rootNodes[i].SelectedImageIndex = GlyphIndex;
                                // Root node check state mirrors ShuffleActive.
                                m_rootNodes[i].Checked = ShuffleActive;
                                if (!this.treeView.Nodes.Contains(m_rootNodes[i]))
                                    this.treeView.Nodes.Add(m_rootNodes[i]);

                                PopulateTreeViewBranch(this.treeView, m_rootNodes[i], m_rootFolderPaths[i], ShowPlaylistsInTreeView, fullupdate);
                            }
                            else {
                                // A missing folder, or one that vanishes during population, nulls
                                // its slot and is left out of the tree. Other roots keep their
                                // indices.
                                m_rootNodes[i] = null;
                            }
                        }
                        catch (System.IO.DirectoryNotFoundException) {
                            m_rootNodes[i] = null;
                        }
                    }
                }
            }
            // Order differs by mode. In a full update the handler is reattached before
            // TreeNodePath is restored, so a selection made by that setter reaches
            // treeView_AfterSelect. In a partial update it is reattached after, so it does not.
            if (fullupdate) {
                this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
                this.TreeNodePath = selectedTreeNodeFullPath;
            }
            else {
                this.TreeNodePath = selectedTreeNodeFullPath;

                this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            }

            // With nothing selected and no path to restore, the first root is selected and
            // expanded. Then the node matching the SourcePath saved beforehand is sought.
            if (string.IsNullOrEmpty(TreeNodePath) && treeView.SelectedNode == null && treeView.Nodes.Count > 0) {
                string searchSourcePath = (string)this.SourcePath.Clone();
                this.treeView.SelectedNode = this.treeView.Nodes[0];
                this.treeView.SelectedNode.Expand();
                SelectTreeNodeFromPath(searchSourcePath);
            }

            this.treeView.EndUpdate();
            this.treeView.ResumeLayout();
            this.treeView.Invalidate();
        }
        /// <summary>
        /// Forwards to the three-argument overload with 0 as its third argument.
        /// </summary>
        protected override void UpdateListViewItem(MediaItem mi, float percentComplete)
        {
            UpdateListViewItem(mi, percentComplete, 0);
        }
        public override void UpdateListViewItems()
        {
            UpdateListViewItems(0);
        }
        /// <summary>
        /// Collects source file paths from list items (selected ones only, or all), but only while
        /// the running estimated size stays under maxTransferSize.
        /// </summary>
        protected override string[] GetFilePathsToTransfer(bool selectedOnly, long maxTransferSize, out long totalTransferSize, bool deselectItems)
        {
            System.Collections.ArrayList ai = new System.Collections.ArrayList();
            totalTransferSize = 0L;

            // Locks m_mediaItems while walking the list so that other users of that lock cannot
            // change items during the walk.
            lock (m_mediaItems) {
                foreach (MediaManager.GUI.SNItem item in this.ListView.Items) {
                    if (item.Selected || selectedOnly == false) {
                        MediaItem mi = item.Tag as MediaItem;
                        if (mi != null) {
                            // Items with no files, or whose default file is unavailable, add
                            // neither paths nor size.
                            if (mi.MediaFiles.Count > 0 && mi.MediaFiles.Default.Available) {
                                long esize = mi.EstimateEncodedSize(0);
                                // The total grows even for items that are skipped, so once the
                                // limit is passed every later item is skipped too. Example: max
                                // 100 with estimates 60, 50, 30 takes only the first item. The
                                // totals run 60, 110, 140.
                                if (maxTransferSize > totalTransferSize + esize) {
                                    foreach (MediaFile mf in mi.MediaFiles) {
                                        ai.Add(mf.SrcFilePath);
                                    }
                                }
                                totalTransferSize += esize;
                            }
                            // Deselection applies to every visited item that has a MediaItem tag,
                            // even ones that contributed no files.
                            if (deselectItems) {
                                item.Selected = false;
                            }
                        }
                    }
                }
            }

            string[] srcPaths = (string[])ai.ToArray(typeof(string));
            // Refreshes the list before returning, so deselections made above show at once.
            this.UpdateListView();
            return srcPaths;
        }

        /// <summary>
        /// Loads the list for a folder path. Workers are halted first so that none still fills
        /// m_mediaItems while it is cleared.
        /// </summary>
        protected override void SetSourceFolderPath(string folderPath)
        {
            HaltWorkers();

            // The search results tag takes priority. The list is rebuilt from a bookmark search on
            // the search box text, and there is no current folder.
            if (!string.IsNullOrEmpty(folderPath) && folderPath.Equals(ViewCtrl.SearchResultsTag)) {
                m_mediaItems.Clear();

                CurrentFolderPath = string.Empty;

                SearchForMediaItems(this.searchTextBox.Text, typeof(MediaItemBookmark));

                return;
            }

            m_mediaItems.Clear();

            if (string.IsNullOrEmpty(folderPath)) {
                UpdateListView();

                CurrentFolderPath = "";

                UpdateButtonStates();

                return;
            }

            // The path may join several segments. The first must exist as a directory or a file
            // and becomes the current folder, while all segments go to AddMediaItems.
            string[] paths = folderPath.Split(AppConsts.ConcatPathSepChar);

            if (!System.IO.Directory.Exists(paths[0]) && !System.IO.File.Exists(paths[0])) {
                UpdateListView();

                CurrentFolderPath = "";

                UpdateButtonStates();

                return;
            }

            CurrentFolderPath = paths[0];

            UpdateButtonStates();

            // Clears the search box when showing a real folder, so search text does not stay
            // around after leaving search results.
            this.searchTextBox.Text = string.Empty;

            AddMediaItems(paths, FileExtensions, typeof(MediaItemBookmark), false);
        }

        /// <summary>
        /// Adds to paths, recursively, every bookmark file under folderPath, and adds each file's
        /// estimated encoded size to totalSize.
        /// </summary>
        protected override void FindAllFilesInFolder(string folderPath, ref System.Collections.ArrayList paths, ref long totalSize)
        {
            try {
                string[] childFilePaths = MainForm.CurrentDevice.DirectoryGetFiles(folderPath);

                foreach (string childFilePath in childFilePaths) {
                    try {
                        // Hidden or system entries are skipped. If their attributes cannot be
                        // read, the entry is still processed.
                        if ((System.IO.File.GetAttributes(childFilePath) & (System.IO.FileAttributes.Hidden|System.IO.FileAttributes.System)) != 0)
                            continue;
                    }
                    catch {
                    }

                    // A file counts only if it passes the bookmark file test and also imports as
                    // an item of bookmark media type.
                    if (MediaFile.IsBookmarkFile(childFilePath)) {
                        MediaItem mi = MediaItem.Import(childFilePath, true);
                        if (mi != null && mi.MediaType == EMediaType.EMediaType_Bookmark) {
                            paths.Add(childFilePath);

                            totalSize += mi.EstimateEncodedSize(0);
                        }
                    }
                }

                string[] childFolderPaths = MainForm.CurrentDevice.DirectoryGetDirectories(folderPath);

                foreach (string childFolderPath in childFolderPaths) {
                    try {
                        if ((System.IO.File.GetAttributes(childFolderPath) & (System.IO.FileAttributes.Hidden|System.IO.FileAttributes.System)) != 0)
                            continue;
                    }
                    catch {
                    }

                    // Recursion goes depth first. Any failure listing a folder ends that folder's
                    // scan quietly, and entries already added stay in paths.
                    FindAllFilesInFolder(childFolderPath, ref paths, ref totalSize);
                }

            }
            catch {
            }
        }

        /// <summary>
        /// Lets the user pick a folder starting at the Desktop, then adds it as a new bookmark root
        /// unless it is already listed or does not exist.
        /// </summary>
        private void addButton_Click(object sender, System.EventArgs e)
        {
            string selection = null;
            Sony.MediaSoftware.Tools.ShellHelper browser = new Sony.MediaSoftware.Tools.ShellHelper();
            System.Windows.Forms.DialogResult result = browser.BrowseForFolder(this.Handle, MediaManager.GUI.ResourceMgr.Main.Localized("SelectBookmarkFolder"), System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), true, out selection);
            if (result != System.Windows.Forms.DialogResult.Cancel) {
                MainForm.Current.Refresh();

                bool bUnique = true;
                foreach (string rootPath in m_rootFolderPaths) {
                    // Duplicates are matched without regard to case, so "C:\Bm" and "c:\bm" count
                    // as the same root.
                    if (rootPath.Equals(selection, System.StringComparison.OrdinalIgnoreCase)) {
                        bUnique = false;
                        break;
                    }
                }

                if (bUnique && System.IO.Directory.Exists(selection)) {
                    int nLen = this.RootFolderPaths.Length;
                    string[] newFolderPaths = new string[nLen + 1];
                    this.RootFolderPaths.CopyTo(newFolderPaths, 0);
                    newFolderPaths[nLen] = selection;

                    // Going through the setter rebuilds the node array and watchers. The full tree
                    // update then shows the new root, which is selected and its folder refreshed.
                    this.RootFolderPaths = newFolderPaths;
                    UpdateTreeView(true);
                    SelectTreeNodeFromPath(selection);
                    this.RefreshCurrentFolder(true);
                }
            }
        }

        /// <summary>
        /// Deletes the selected items' files in a modal progress dialog. It returns early when
        /// DeleteSelectedMediaItems yields no paths.
        /// </summary>
        protected override void deleteItemButton_Click(object sender, System.EventArgs e)
        {
            HaltWorkers();

            string[] srcPaths = DeleteSelectedMediaItems();

            if (srcPaths.Length < 1)
                return;

            DeleteFilesWorker worker = new DeleteFilesWorker(this.Name, this, srcPaths, MainForm.Current.Handle);
            if (worker != null) {
                try {
                    bool bWatchEnabled = GetWatchEventsEnabled();

                    // Watch events are turned off during deletion so that the view does not react
                    // to its own removals. The earlier on/off state is put back afterwards rather
                    // than forced on.
                    SetWatchEventsEnabled(false);

                    m_modalProgressDlg = new JobProgressDlg(worker);
                    m_modalProgressDlg.TitleText = MediaManager.GUI.ResourceMgr.Main.Localized("DeleteFiles");
                    m_modalProgressDlg.MessageText = MediaManager.GUI.ResourceMgr.Main.Localized("DeletingFilesAndFolders");
                    m_modalProgressDlg.VisibleChanged += new System.EventHandler(m_modalProgressDlg_VisibleChanged);
                    m_modalProgressDlg.ShowDialog(MainForm.Current);
                    m_modalProgressDlg.Dispose();
                    m_modalProgressDlg = null;

                    worker.Dispose();

                    UpdateStateTimeout(false);

                    SetWatchEventsEnabled(bWatchEnabled);

                    // Marks the view to refresh the next time it becomes visible.
                    m_needUpdateOnVisible = true;

                    MainForm.Current.Update();
                }
                catch (System.IO.FileNotFoundException) {
                    // ignore
                }
            }
        }

        /// <summary>
        /// Asks for confirmation (No is the default), then removes the root path whose node is the
        /// selected tree node and clears and rebuilds the views.
        /// </summary>
        protected override void RemoveShortcutButton_Click(object sender, System.EventArgs e)
        {
            HaltWorkersAndWaitForCompletion();

            if (this.m_rootNodes != null && this.treeView.SelectedNode != null) {
                string prompt = string.Format(MediaManager.GUI.ResourceMgr.Main.Localized("NoLongerViewThe0Folder"), this.treeView.SelectedNode.Text);
                if (MediaManager.Dialogs.SNMessageBoxResult.Yes != MediaManager.Dialogs.SNMessageBox.Show(this, prompt, System.Windows.Forms.Application.ProductName, MediaManager.Dialogs.SNMessageBoxButtons.YesNo, MediaManager.Dialogs.SNMessageBoxIcon.Question, MediaManager.Dialogs.SNMessageBoxDefaultButton.button2)) {
                    return;
                }

                MainForm.Current.Update();

           
                for (int i = 0; i < m_rootNodes.Length; ++i) {
                    System.Windows.Forms.TreeNode rootNode = m_rootNodes[i];
                    // Matches by node reference, so only a top-level root node is found. A
                    // subfolder selection, or no selection, ends at the default sound below.
                    if (rootNode == this.treeView.SelectedNode) {
                        RemoveRootFolderIndex(ref m_rootFolderPaths, i);
                        m_mediaItems.Clear();
                        this.ListView.Items.Clear();
                        UpdateTreeView(true);
                        UpdateListView();
                        return;
                    }
                }
            }
            Sony.MediaSoftware.Audio.Wave.PlaySoundEvent(".Default");
        }

        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated (e);

            // Bookmark extensions become the file filter once a handle exists, outside design mode
            // and only if app state is loaded.
            if (!this.DesignMode && AppState.State != null)
                FileExtensions = MediaFile.BookmarkExtensions;
        }

        protected override void ViewCtrl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            base.ViewCtrl_KeyDown(sender, e);
        }

        /// <summary>
        /// Sets the drag effect and the highlight. Nothing is accepted unless a current folder is
        /// shown.
        /// </summary>
        protected override void ViewCtrl_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            string[] files = null;

            e.Effect = System.Windows.Forms.DragDropEffects.None;

            if (string.IsNullOrEmpty(CurrentFolderPath))
                return;

            if (e.Data.GetDataPresent("UniformResourceLocator")) {
                e.Effect = System.Windows.Forms.DragDropEffects.Link;
            }
            else if (e.Data.GetDataPresent(typeof(string[]))) {
                ViewCtrl_ShowDragColor(true);

                files = (string[])e.Data.GetData(typeof(string[]));
                // Files whose parent directory equals the current folder get no effect, so
                // dropping into their own folder is refused. For example, with current folder
                // C:\B, dragging C:\B\x.url gives None. Only the first file is checked, with
                // case-sensitive comparison.
                if (files.Length > 0 && !CurrentFolderPath.Equals(System.IO.Path.GetDirectoryName(files[0])))
                    e.Effect = System.Windows.Forms.DragDropEffects.Copy;
            }
            else if (e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop)) {
                ViewCtrl_ShowDragColor(true);

                files = (string[])e.Data.GetData(System.Windows.Forms.DataFormats.FileDrop);
                if (files.Length > 0 && !CurrentFolderPath.Equals(System.IO.Path.GetDirectoryName(files[0])))
                    e.Effect = System.Windows.Forms.DragDropEffects.Copy;
            }
            else {
                ViewCtrl_ShowDragColor(false);
            }
        }

        /// <summary>
        /// Reuses DragEnter to choose a base effect, then narrows it by modifier keys when the
        /// source allows that effect.
        /// </summary>
        protected override void ViewCtrl_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            ViewCtrl_DragEnter(sender, e);
            if (e.Effect == System.Windows.Forms.DragDropEffects.None) {
                return;
            }

            if ((e.KeyState & 40/*Ctrl+Alt*/) == 40 && (e.AllowedEffect & System.Windows.Forms.DragDropEffects.Link) == System.Windows.Forms.DragDropEffects.Link) {
                // The &= keeps only the chosen flag, and only if DragEnter's effect already had
                // it. Otherwise the effect becomes None.
                e.Effect &= System.Windows.Forms.DragDropEffects.Link;
            }
            else if ((e.KeyState & 32/*Alt*/) == 32 && (e.AllowedEffect & System.Windows.Forms.DragDropEffects.Link) == System.Windows.Forms.DragDropEffects.Link) {
                e.Effect &= System.Windows.Forms.DragDropEffects.Link;
            }
            else if ((e.KeyState & 4/*Shift*/) == 4 && (e.AllowedEffect & System.Windows.Forms.DragDropEffects.Move) == System.Windows.Forms.DragDropEffects.Move) {
                e.Effect &= System.Windows.Forms.DragDropEffects.Move;
            }
            else if ((e.KeyState & 8/*Ctrl*/) == 8 && (e.AllowedEffect & System.Windows.Forms.DragDropEffects.Copy) == System.Windows.Forms.DragDropEffects.Copy) {
                e.Effect &= System.Windows.Forms.DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Handles three payloads: a URL, dropped file paths, or dragged tree nodes whose Tag is a
        /// path.
        /// </summary>
        protected override void ViewCtrl_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            long totalTransferSize = 0L;
            ViewCtrl_ShowDragColor(false);
            string[] files = null;

            if ( e.Data.GetDataPresent("UniformResourceLocator")) {
                string url = e.Data.GetData(typeof(string)) as string;
                // Keeps only the text before the first backslash or newline as the URL, then
                // transfers it into SourcePath. Transfer errors are ignored.
                string[] justloc = url.Split(new char[] { '\\', '\n' });
                if(justloc.Length>1)
                    url = justloc[0];
                try
                {
                    MainForm.DeviceShadowCtrl.StartTransferOfFiles(new string[] { url }, this.SourcePath, this.SourcePath, true);
                }
                catch
                {
                    // ignore
                }
            }
            else if (e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop)) {
                // Folders are expanded into their bookmark files with estimated sizes. Plain files
                // are added with their length.
                files = (string[])e.Data.GetData(System.Windows.Forms.DataFormats.FileDrop);
                System.Collections.ArrayList paths = new System.Collections.ArrayList();
                totalTransferSize = 0L;
                foreach (string filePath in files) {
                    if (System.IO.Directory.Exists(filePath)) {
                        FindAllFilesInFolder(filePath, ref paths, ref totalTransferSize);
                    }
                    else {
                        paths.Add(filePath);
                        totalTransferSize += FileLength(filePath);
                    }
                }
                files = (string[])paths.ToArray(typeof(string));

                // The whole batch is refused if the destination lacks space for the summed size.
                if (!CheckForSpaceOnDest(this.SourcePath, totalTransferSize))
                    return;

                // Starts one transfer per file into the current folder. The last argument is true
                // only for a path equal to the batch's last path.
                foreach (string filePath in files)
                    MainForm.DeviceShadowCtrl.StartTransferOfFiles(new string[] { filePath }, System.IO.Path.GetDirectoryName(filePath), CurrentFolderPath, (filePath == files[files.Length-1]));
            }
            else if (e.Data.GetDataPresent(typeof(System.Windows.Forms.TreeNode[]))) {
                // Same flow as a file drop, but the paths come from node tags. Nodes without a
                // string tag are skipped.
                System.Collections.ArrayList paths = new System.Collections.ArrayList();
                System.Windows.Forms.TreeNode[] draggedNodes = (System.Windows.Forms.TreeNode[])e.Data.GetData(typeof(System.Windows.Forms.TreeNode[]));
                totalTransferSize = 0L;
                foreach (System.Windows.Forms.TreeNode draggedNode in draggedNodes) {
                    string filePath = draggedNode.Tag as string;
                    if (filePath != null) {
                        if (System.IO.Directory.Exists(filePath)) {
                            FindAllFilesInFolder(filePath, ref paths, ref totalTransferSize);
                        }
                        else {
                            paths.Add(filePath);
                            totalTransferSize += FileLength(filePath);
                        }
                    }
                }
                files = (string[])paths.ToArray(typeof(string));

                if (!CheckForSpaceOnDest(this.SourcePath, totalTransferSize))
                    return;

                foreach (string filePath in files)
                    MainForm.DeviceShadowCtrl.StartTransferOfFiles(new string[] { filePath }, System.IO.Path.GetDirectoryName(filePath), CurrentFolderPath, (filePath == files[files.Length-1]));
            }
        }

    }
}
