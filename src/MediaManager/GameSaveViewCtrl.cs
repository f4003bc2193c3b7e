/*
 * Shows game save files in a folder tree and a list, and moves them by transfer or drag and drop.
 * Setting RootFolderPaths stores the root folders and sizes m_rootNodes to match, and
 * UpdateTreeView then builds one flat tree node per root folder that still exists.
 * SetSourceFolderPath fills the list from a chosen folder, or from a search, using the game save
 * item type. Outgoing files are gathered by GetFilePathsToTransfer, and dropped files or tree
 * nodes are collected and handed to MainForm.DeviceShadowCtrl. The add and remove shortcut buttons
 * edit the root folder list and then rebuild the tree.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using MediaManager.GUI;
using MediaManager.Dialogs;
using Sony.MediaSoftware.Audio;
using Sony.MediaSoftware.Tools;

namespace MediaManager
{
	/// <summary>
	/// View Control for Game Save.
	/// </summary>
	public class GameSaveViewCtrl : ViewCtrl
	{
		#region Member Variable
		//Log4net logger
		private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(GameSaveViewCtrl));
	
		/// <summary>
		/// Absolute root folders. Entry i belongs with the node in m_rootNodes[i], and
		/// UpdateTreeView drops entries whose folder no longer exists.
		/// </summary>
		private string[]						m_rootFolderPaths;
		
		#region IDesignTimeShortcutVisibility Members
		private MediaManager.GUI.SNTabButton addShortcutButton;
		private MediaManager.GUI.SNTabButton removeShortcutButton;

		#endregion
		
		/// <summary>
		/// Sized by the RootFolderPaths setter to the path count. Entries stay null until
		/// UpdateTreeView creates them, and RemoveShortcutButton_Click matches them against the
		/// selected node by reference.
		/// </summary>
		private TreeNode[]	m_rootNodes;
		
		//Glyph index Icon to use in listview
		private static int GlyphIndex = 4;

		#endregion Member Variable
        
		#region public property
		
		/// <summary>
		/// Specify the inital , "root", folders for nodes in the TreeView where the media soutrces are to be found.
		/// These must be absolute paths.
		/// </summary>
		[DefaultValue(null), 
			Category("Misc"), 
			Browsable(true), 
			Description("The array of paths for media sources.")] 
		public string[] RootFolderPaths
		{
			get
			{
				return m_rootFolderPaths;
			}
			set
			{
				m_rootFolderPaths = value;
				// In design mode only the field is stored; no node array is built and no watchers
				// are added.
				if (DesignMode) return;
				if (m_rootFolderPaths != null && m_rootFolderPaths.Length > 0)
				{
					// A fresh array drops any node objects built for the previous list.
					m_rootNodes = new TreeNode[m_rootFolderPaths.Length];
					// The first path becomes the source path and each later path only gets a
					// watcher. For example, {A, B, C} sets SourcePath to A and adds watchers for B
					// and C.
					SourcePath = m_rootFolderPaths[0];
					for (int pathIndex = 1; pathIndex < m_rootFolderPaths.Length; pathIndex++)
					{
						//Add the remaining paths to the list of watched folders
						AddWatcher(m_rootFolderPaths[pathIndex]);
					}
				}
				else
				{
					// A null or empty list gives a zero-length array, so loops over m_rootNodes
					// run no times.
					m_rootNodes = new TreeNode[0];
				}
			}
		}
		#endregion

		#region private property
		
		/// <summary>
		/// A null path, or design mode, clears the items, the selection and the list and turns off
		/// watch events. Otherwise the folder is created if it is missing before it is watched.
		/// </summary>
		protected override void SetSrcPath(string path)
		{
			//If the Source Path is set to NULL then disable the file watcher
			if (path == null || DesignMode)
			{
				m_sourceRoot = null;
				SetWatchEventsEnabled(false);
				m_mediaItems.Clear();
				m_mediaItemsSelected.Clear();

                ListView.Items.Clear();
                Invalidate();
			}
			else
			{
                // Ensure the shortcut path exists.
				try
				{
					if (!Directory.Exists(path))
					{
						Directory.CreateDirectory(path);
					}
				}
				catch (Exception e)
				{
                    m_log.Error(e.Message);
				}
				// This is a separate try, so the watcher is still attempted after a failed
				// directory creation.
				try
				{
					m_sourceRoot = path;
					AddWatcher(m_sourceRoot);
				}
				catch (Exception e)
				{
                    m_log.Error(e.Message);
				}
			}
		} 

		#endregion private property
        
		#region Constructor
		public GameSaveViewCtrl()
		{
			InitializeComponent();
			// Detaches the expand handler. Nodes built here never get children, and selection
			// clears any that appear.
			treeView.AfterExpand -= new TreeViewEventHandler(treeView_AfterExpand);
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose(disposing);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);

			// Runs only at run time and when app state exists. FileExtensions holds just the first
			// game save extension, which is also the list DragEnter matches against.
			if (!this.DesignMode && AppState.State!=null)
			{
				ShowThumbsInGrid = true;
				FileExtensions = new string[]{MediaFile.GameSaveExtensions[0]};
			}
		}
		#endregion Constructor

		#region Window Control Event Handler
        /// <summary>
        /// Adds the two shortcut buttons to the tree button panel and wires their Click handlers.
        /// It also removes the show-folder and preview entries from the list context menu.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GameSaveViewCtrl));
            this.addShortcutButton = new MediaManager.GUI.SNTabButton();
            this.removeShortcutButton = new MediaManager.GUI.SNTabButton();
            this.treeListPanel.SuspendLayout();
            this.listPanel.SuspendLayout();
            this.listGradientPanel.SuspendLayout();
            this.listviewButtonPanel.SuspendLayout();
            this.treePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeViewScrollPanel.ScrollButtonExtender)).BeginInit();
            this.treeViewScrollPanel.SuspendLayout();
            this.treeGradientPanel.SuspendLayout();
            this.treeviewButtonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.actionButtonExtender)).BeginInit();
            this.infoPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.extrasButtonExtender)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            // 
            // listviewButtonPanel
            // 
            resources.ApplyResources(this.listviewButtonPanel, "listviewButtonPanel");
            // 
            // transferButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.transferButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop(this.transferButton, false);
            this.transferButton.TextColors = new System.Drawing.Color[0];
            this.toolTip.SetToolTip(this.transferButton, resources.GetString("transferButton.ToolTip"));
            // 
            // deleteItemButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.deleteItemButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop(this.deleteItemButton, false);
            this.deleteItemButton.TextColors = new System.Drawing.Color[0];
            // 
            // previewButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.previewButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop(this.previewButton, false);
            this.previewButton.TextColors = new System.Drawing.Color[0];
            resources.ApplyResources(this.previewButton, "previewButton");
            // 
            // modeLabel
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.modeLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.modeLabel, false);
            resources.ApplyResources(this.modeLabel, "modeLabel");
            this.modeLabel.TextColors = new System.Drawing.Color[0];
            // 
            // infoKeyLabel2
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.infoKeyLabel2, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.infoKeyLabel2, false);
            this.infoKeyLabel2.TextColors = new System.Drawing.Color[0];
            resources.ApplyResources(this.infoKeyLabel2, "infoKeyLabel2");
            // 
            // treeViewScrollPanel
            // 
            // 
            // treeViewScrollPanel.m_hScrollBar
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
            // 
            // treeViewScrollPanel.ScrollButtonExtender
            // 
            this.treeViewScrollPanel.ScrollButtonExtender.EdgeBottom = 6;
            this.treeViewScrollPanel.ScrollButtonExtender.EdgeLeft = 6;
            this.treeViewScrollPanel.ScrollButtonExtender.EdgeRight = 6;
            this.treeViewScrollPanel.ScrollButtonExtender.EdgeTop = 6;
            this.treeViewScrollPanel.ScrollButtonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("resource.TextColors1")))};
            // 
            // treeViewScrollPanel.m_vScrollBar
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
        ((System.Drawing.Color)(resources.GetObject("resource.TextColors1")))};
            this.treeViewScrollPanel.VScrollBar.ThumbButtonExtender = this.treeViewScrollPanel.ScrollButtonExtender;
            this.treeViewScrollPanel.VScrollBar.Visible = ((bool)(resources.GetObject("resource.Visible1")));
            this.treeViewScrollPanel.Controls.SetChildIndex(this.treeView, 0);
            // 
            // nameLabel
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.nameLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.nameLabel, false);
            this.nameLabel.TextColors = new System.Drawing.Color[0];
            // 
            // treeviewButtonPanel
            // 
            this.treeviewButtonPanel.Controls.Add(this.addShortcutButton);
            this.treeviewButtonPanel.Controls.Add(this.removeShortcutButton);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.shuffleButton, 0);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.removeShortcutButton, 0);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.deleteFolderButton, 0);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.createFolderButton, 0);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.addShortcutButton, 0);
            // 
            // deleteFolderButton
            // 
            this.actionButtonExtender.TextColors = new System.Drawing.Color[0];
            this.actionButtonExtender.SetDefaultBackdrop(this.deleteFolderButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop(this.deleteFolderButton, false);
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
            // createFolderButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.createFolderButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop(this.createFolderButton, false);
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
            // nameIconLabel
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.nameIconLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.nameIconLabel, false);
            this.nameIconLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("nameIconLabel.TextColors")))};
            // 
            // selectedItemsInfoLabel
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.selectedItemsInfoLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.selectedItemsInfoLabel, false);
            resources.ApplyResources(this.selectedItemsInfoLabel, "selectedItemsInfoLabel");
            this.selectedItemsInfoLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("selectedItemsInfoLabel.TextColors")))};
            // 
            // thumbImage
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.thumbImage, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.thumbImage, false);
            resources.ApplyResources(this.thumbImage, "thumbImage");
            this.thumbImage.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("thumbImage.TextColors")))};
            // 
            // infoKeyLabel1
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.infoKeyLabel1, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.infoKeyLabel1, false);
            this.infoKeyLabel1.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoKeyLabel1.TextColors")))};
            resources.ApplyResources(this.infoKeyLabel1, "infoKeyLabel1");
            // 
            // infoKeyLabel3
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.infoKeyLabel3, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.infoKeyLabel3, false);
            this.infoKeyLabel3.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoKeyLabel3.TextColors")))};
            resources.ApplyResources(this.infoKeyLabel3, "infoKeyLabel3");
            // 
            // infoValueLabel3
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.infoValueLabel3, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.infoValueLabel3, false);
            this.infoValueLabel3.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoValueLabel3.TextColors")))};
            resources.ApplyResources(this.infoValueLabel3, "infoValueLabel3");
            // 
            // infoValueLabel1
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.infoValueLabel1, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.infoValueLabel1, false);
            this.infoValueLabel1.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoValueLabel1.TextColors")))};
            resources.ApplyResources(this.infoValueLabel1, "infoValueLabel1");
            // 
            // infoValueLabel2
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.infoValueLabel2, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.infoValueLabel2, false);
            this.infoValueLabel2.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoValueLabel2.TextColors")))};
            resources.ApplyResources(this.infoValueLabel2, "infoValueLabel2");
            // 
            // mediaItemInfoLabel
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.mediaItemInfoLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.mediaItemInfoLabel, false);
            this.mediaItemInfoLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("mediaItemInfoLabel.TextColors")))};
            // 
            // listViewContextMenuStrip
            // 
            this.listViewContextMenuStrip.Items.Remove(showFolderMenuItem);
            this.listViewContextMenuStrip.Items.Remove(previewMenuItem);
            // 
            // shuffleButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.shuffleButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop(this.shuffleButton, false);
            this.shuffleButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("shuffleButton.TextColors7")))};
            // 
            // extrasButtonExtender
            // 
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
            // templateButton
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.templateButton, true);
            this.actionButtonExtender.SetDefaultBackdrop(this.templateButton, false);
            this.templateButton.MenuStrip.Name = "";
            this.templateButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors7")))};
            resources.ApplyResources(this.templateButton, "templateButton");
            // 
            // forwardButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.forwardButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop(this.forwardButton, false);
            this.forwardButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("forwardButton.TextColors7")))};
            // 
            // backButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.backButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop(this.backButton, false);
            this.backButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("backButton.TextColors7")))};
            // 
            // addShortcutButton
            // 
            this.addShortcutButton.AutoCheck = false;
            this.addShortcutButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.addShortcutButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop(this.addShortcutButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop(this.addShortcutButton, false);
            this.addShortcutButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_AddGame;
            this.addShortcutButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            resources.ApplyResources(this.addShortcutButton, "addShortcutButton");
            this.addShortcutButton.Name = "addShortcutButton";
            this.addShortcutButton.TabPanel = null;
            this.addShortcutButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors")))};
            this.toolTip.SetToolTip(this.addShortcutButton, resources.GetString("addShortcutButton.ToolTip"));
            this.addShortcutButton.Click += new System.EventHandler(this.AddShortcutButton_Click);
            // 
            // removeShortcutButton
            // 
            this.removeShortcutButton.AutoCheck = false;
            this.removeShortcutButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.removeShortcutButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop(this.removeShortcutButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop(this.removeShortcutButton, false);
            this.removeShortcutButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_RemoveGame;
            this.removeShortcutButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            resources.ApplyResources(this.removeShortcutButton, "removeShortcutButton");
            this.removeShortcutButton.Name = "addShortcutButton";
            this.removeShortcutButton.TabPanel = null;
            this.removeShortcutButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("removeShortcutButton.TextColors")))};
            this.toolTip.SetToolTip(this.removeShortcutButton, resources.GetString("removeShortcutButton.ToolTip"));
            this.removeShortcutButton.Click += new System.EventHandler(this.RemoveShortcutButton_Click);
            // 
            // GameSaveViewCtrl
            // 
            this.BackColor = System.Drawing.Color.Black;
            this.Name = "GameSaveViewCtrl";
            this.Controls.SetChildIndex(this.treeListPanel, 0);
            this.treeListPanel.ResumeLayout(false);
            this.listPanel.ResumeLayout(false);
            this.listGradientPanel.ResumeLayout(false);
            this.listGradientPanel.PerformLayout();
            this.listviewButtonPanel.ResumeLayout(false);
            this.treePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeViewScrollPanel.ScrollButtonExtender)).EndInit();
            this.treeViewScrollPanel.ResumeLayout(false);
            this.treeGradientPanel.ResumeLayout(false);
            this.treeviewButtonPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.actionButtonExtender)).EndInit();
            this.infoPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.extrasButtonExtender)).EndInit();
            this.ResumeLayout(false);
        }
		#endregion Window Control Event Handler

		#region ViewCtrl Virtual Function
		
		protected override void UpdateButtonStates()
		{
			base.UpdateButtonStates ();

			if (DesignMode)
			{
				return;
			}

			// The preview button is taken out of the tree panel if present, and stays disabled.
			if (this.treeviewButtonPanel.Controls.Contains(previewButton))
			{
				this.treeviewButtonPanel.Controls.Remove(previewButton);
			}

			bool haveMediaSelected = (m_mediaItemsSelected.Count > 0);

			//Update transferButton button state
			previewButton.Enabled = false;
			if (haveMediaSelected || treeView.SelectedNode != null)
			{
				// Counts the files across the selected items. For example, two selected items with
				// 3 and 0 files give 3, which enables delete. Transfer also needs DestPath to be
				// an existing directory. A selected tree node with no selected items gives 0, so
				// both stay off.
				int selectedMediaCount = 0;
				foreach (MediaItem mediaItem in m_mediaItemsSelected)
				{
					if (mediaItem.MediaFiles != null) selectedMediaCount+=mediaItem.MediaFiles.Count;
				}
				transferButton.Enabled = TransferEnabled = ((selectedMediaCount > 0) && 
                    (DestPath != null && Directory.Exists(DestPath)));
				deleteItemButton.Enabled = (selectedMediaCount > 0);
				
			}
			else
			{
				deleteItemButton.Enabled = false;
				transferButton.Enabled = TransferEnabled = false;
			}
		

			if (treeView.SelectedNode != null && SelectedTreeNodeFolderExists())
			{
				createFolderButton.Enabled = true;
				//Allow folder delete only if the Remove Shortcut button is off
				deleteFolderButton.Enabled = !removeShortcutButton.Enabled;
			}
			else
			{
				createFolderButton.Enabled = false;
				deleteFolderButton.Enabled = false;
			}
		}

		//Determine if tn is .net, or other, folder group node
		protected override bool CanTreeViewNodeHaveChildren(TreeNode tn)
		{
			// No node is ever treated as able to hold child folders.
			return false;
		}
		
		/// <summary>
		/// AfterSelect is detached while nodes are rebuilt, so the rebuild itself does not reload
		/// the list. The selected node's FullPath is saved so it can be restored afterwards.
		/// </summary>
		protected override void UpdateTreeView(bool fullupdate)
		{
			if (DesignMode) return;
			treeView.SuspendLayout();
			treeView.BeginUpdate();
			treeView.AfterSelect -= new TreeViewEventHandler(treeView_AfterSelect);
		
			string path = null;
			if (treeView.SelectedNode != null) path = treeView.SelectedNode.FullPath;

			if (fullupdate || treeView.Nodes.Count < 1)
			{
				//Start clean; clear all existing root folders
				treeView.Nodes.Clear();
				#region Update RootFolder Nodes
				if (m_rootFolderPaths != null)
				{
					for (int i = 0; i < m_rootFolderPaths.Length; i++)
					{
						// A missing folder is removed from the path list in place, and i is
						// stepped back. For example, with {A, Missing, C}, removing index 1 leaves
						// {A, C}, and the loop checks C at index 1 next.
						if (Directory.Exists(m_rootFolderPaths[i]))
						{
							if (m_rootNodes[i] == null)
							{
								m_rootNodes[i] = new TreeNode();
							}

							m_rootNodes[i].Text = GetRootNodeNameBasedOnPath(m_rootFolderPaths[i]);
						
							m_rootNodes[i].Tag = m_rootFolderPaths[i];
							m_rootNodes[i].ForeColor = treeView.ForeColor;
							m_rootNodes[i].ImageIndex = GlyphIndex;
							m_rootNodes[i].SelectedImageIndex = GlyphIndex;
							// The checkbox mirrors whether shuffle is active.
							m_rootNodes[i].Checked = this.ShuffleActive;

							if (!treeView.Nodes.Contains(m_rootNodes[i]))
							{
								treeView.Nodes.Add(m_rootNodes[i]);
							}
						}
						else //m_rootFolderPaths[i] does not exist anymore
						{
							RemoveRootFolderIndex(ref m_rootFolderPaths, i);
							//Don't i++ since we reduced the length of the array...
							i--;
						}
					}//end-for m_rootFolderPaths

				}

				#endregion
			}

			// On a full update the handler is attached before TreeNodePath is restored, and on a
			// partial update after it. So if restoring changes the selection, only a full update
			// passes that change through treeView_AfterSelect.
			if (fullupdate)
			{
				treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
				TreeNodePath = path;
			}
			else
			{
				TreeNodePath = path;
				treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
			}

			// When no path was restored and nothing is selected, the first root is selected. The
			// handler is attached again by this point, so that selection goes through
			// treeView_AfterSelect.
			if (string.IsNullOrEmpty(TreeNodePath) && treeView.SelectedNode == null && treeView.Nodes.Count > 0)
			{
				treeView.SelectedNode = treeView.Nodes[0];
				treeView.SelectedNode.Nodes.Clear();
			}

			treeView.EndUpdate();
			treeView.ResumeLayout();

			treeView.Invalidate();
		}

		public override void UpdateListViewItems()
		{
			// The parameterless form always delegates with 0.
			UpdateListViewItems(0);
		}

		protected override void SetSourceFolderPath(string folderPath)
		{
			// Workers are halted before m_mediaItems is cleared and refilled.
			HaltWorkers();

			//Set current media source DIRECTORY
            if (!string.IsNullOrEmpty(folderPath) && folderPath.Equals(ViewCtrl.SearchResultsTag))
			{
				m_mediaItems.Clear();
				CurrentFolderPath = string.Empty;
				SearchForMediaItems(searchTextBox.Text, typeof(MediaItemGameSave));
                return;
			}

			m_mediaItems.Clear();
			if (string.IsNullOrEmpty(folderPath))
			{
				UpdateListView();
				CurrentFolderPath = "";
				UpdateButtonStates();
				return;
			}

			// Only the first element of the split must exist as a folder or file, and it becomes
			// CurrentFolderPath. The whole array is still passed to AddMediaItems.
			string[] filePaths = folderPath.Split(AppConsts.ConcatPathSepChar);
		
			if (! Directory.Exists(filePaths[0]) && !File.Exists(filePaths[0]))
			{
				UpdateListView();
				CurrentFolderPath = "";
				UpdateButtonStates();
				return;
			}
			CurrentFolderPath = filePaths[0];
		
			UpdateButtonStates();

			// Clears the search text so it does not stay next to a folder listing.
			searchTextBox.Text = string.Empty;

			//Directory, Files in directory sorted by name
			AddMediaItems(filePaths, FileExtensions, typeof(MediaItemGameSave), true);
		}

        protected override void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node != null)
            {
				// Clears any child nodes of the selected node before the base handler runs,
				// keeping the tree flat.
				e.Node.Nodes.Clear();
	        }
 			base.treeView_AfterSelect (sender, e);
		}

		protected override bool FileIsValidMediaType(string filePath)
		{
			if (! MediaFile.IsGameSaveFile(filePath))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Walks the folder recursively and skips hidden or system files and folders. It appends
		/// game save paths and adds their lengths to totalSize. An exception ends the scan of the
		/// current folder only, since each recursive call has its own catch. Paths already added
		/// are kept.
		/// </summary>
		protected override void FindAllFilesInFolder(string folderPath, ref ArrayList paths, ref long totalSize)
		{
			try
			{
				string[] filePaths = Directory.GetFiles(folderPath);
				foreach (string filePath in filePaths)
				{
					//Do not add Hidden or System files
					if ((File.GetAttributes(filePath) & (FileAttributes.Hidden | FileAttributes.System)) == 0)
					{
						if (MediaFile.IsGameSaveFile(filePath))
						{
							totalSize += FileLength(filePath);
							paths.Add(filePath);
						}
					}
				}
			
				//Check every directory in currentDir
				string[] folderPaths = Directory.GetDirectories(folderPath);
				foreach (string subdirPath in folderPaths)
				{
					//Do not search Hidden or System folders
					if ((File.GetAttributes(subdirPath) & ( FileAttributes.Hidden | FileAttributes.System)) == 0)
					{
						FindAllFilesInFolder(subdirPath, ref paths, ref totalSize);
					}
				}
			}
			catch
			{
				//Ignore and move on
			}
		}

		/// <summary>
		/// Get the file paths for the game save items for encoding/transfer.
		/// If selectedOnly is true, will only return game save item paths which are selected.
		/// If selectedOnly is false, no paths are returned and totalTransferSize is the
		/// total source size of all items.
		/// If maxTransferSize is greater than zero, we are using transfer up to size capability,
		/// and any media items beyond the sum of the size will be skipped.
		/// </summary>
		/// <param name="selectedOnly"></param>
		/// <param name="maxTransferSize"></param>
		/// <param name="totalTransferSize"></param>
		/// <returns></returns>
		protected override string[] GetFilePathsToTransfer(bool selectedOnly, long maxTransferSize, out long totalTransferSize, 
					bool deselectItems)
		{
			// With selectedOnly, selected game saves are added while the running sum stays
			// strictly below maxTransferSize, and smaller later items can still fit. For example,
			// a max of 100 with items of 60, 50 and 30 adds the 60 and the 30, with 50 skipped.
			// totalTransferSize still counts all three, giving 140. Without selectedOnly no paths
			// are added, and source sizes are summed instead.
			ArrayList filePaths = new ArrayList();
			totalTransferSize = 0;
			long encodingPossible = 0;
			// The lock on m_mediaItems is held while the list items are read and deselected.
			lock (m_mediaItems)
			{
				foreach (SNItem item in ListView.Items)
				{
					if (item.Selected || !selectedOnly)
					{
						MediaItem mediaItem = item.Tag as MediaItem;
						if (mediaItem != null)
						{
							long encodedSize = mediaItem.EstimateEncodedSize(0);

							if (selectedOnly)
							{
								if (mediaItem is MediaItemGameSave)
								{
									//Always add the first match
									if (maxTransferSize <= 0 || maxTransferSize > encodingPossible + encodedSize)
									{
										filePaths.Add(mediaItem.SrcFilePath);
										encodingPossible += encodedSize;
									}
									totalTransferSize += encodedSize;
								}
							}
							else
							{
								totalTransferSize += mediaItem.SrcFileSize;
							}
							if (deselectItems)
							{
								item.Selected = false;
							}
						}
					
					}
				}
			}

			string[] paths = (string[])filePaths.ToArray(typeof(string));
		
			//Force UI refresh
			UpdateListView();
		
			return paths;
		}

		protected override void ViewCtrl_DragEnter(object sender, DragEventArgs e)
		{
			// The drop effect stays None unless every check below passes.
			string[] dragItems = null;

			//Disable drag-n-drop by default
			e.Effect = DragDropEffects.None;

			//No current path to drop things, or we are searching
			if (string.IsNullOrEmpty(CurrentFolderPath))
			{
				return;
			}

			//Handle dragging in media paths from the NowPlaying or DesktopPlaylist Ctrl
			if (e.Data.GetDataPresent(typeof(string[])))
			{
				dragItems =  (string[])e.Data.GetData(typeof(string[]));
			}
			//Handle drop from Explorer
			else if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				dragItems = (string[])e.Data.GetData(DataFormats.FileDrop);	
			}
			//No other formats handled
			else
			{
				ViewCtrl_ShowDragColor(false);
				return;
			}

			// Only the first item is tested. Its extension must be in FileExtensions, and the
			// parent of its folder must differ from CurrentFolderPath, case-insensitively. For
			// example, a file in D:\Saves\Game1 is compared using D:\Saves. An empty array leaves
			// the effect None and the drag color unchanged.
			if (dragItems.Length > 0)
			{
				//Get subfolder name of OS file drag/drop selection
				string path = Path.GetDirectoryName(dragItems[0]);
                string extension = Path.GetExtension(dragItems[0]).ToLower();

				DirectoryInfo dir = new DirectoryInfo(path);
				path = (dir.Parent != null) ? dir.Parent.FullName : dir.FullName;
				//Only accept OS selected native folder or file path drops and only if not dragged from the 
				//MediaLibrary root path.
				if ((Array.IndexOf(FileExtensions, extension, 0, FileExtensions.Length) >= 0) && 
					(!path.Equals(CurrentFolderPath, StringComparison.OrdinalIgnoreCase)))
				{
					e.Effect = DragDropEffects.Copy;
					ViewCtrl_ShowDragColor(true);
				}
				else
				{
					ViewCtrl_ShowDragColor(false);
				}
			}	
		}

		protected override void ViewCtrl_DragDrop(object sender, DragEventArgs e)
		{
			ViewCtrl_ShowDragColor(false);
            long size = 0;

			// File drops keep only folders, which are scanned, and valid game save files. Tree
			// node drops add every file path from the node tags without a type check.
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				//Drop from OS file system
				string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);
				ArrayList fileArray = new ArrayList();
				size = 0;
				foreach (string filePath in paths)
				{
					if (Directory.Exists(filePath))
					{
						FindAllFilesInFolder(filePath, ref fileArray, ref size);
					}
					else if (FileIsValidMediaType(filePath))
					{
						fileArray.Add(filePath);
                        size += FileLength(filePath);
					}
				}
				paths = (string[])fileArray.ToArray(typeof(string));
				if (paths.Length == 0)
					return;

                // Check for space
                if (!CheckForSpaceOnDest(m_sourceRoot, size))
                    return;

				//Transfer the files to the current source root/subfolder using the correct
				//folder group. Assume we can create any folder from the OS.
				DirectoryInfo dirInfo = new DirectoryInfo(Path.GetDirectoryName(paths[0]));
				// The base folder is the parent of the first file's folder, and CurrentFolderPath
				// is the destination. For example, D:\Saves\Game1\x gives D:\Saves as the base.
				MainForm.DeviceShadowCtrl.StartTransferOfFiles(paths, (dirInfo.Parent != null) ? dirInfo.Parent.FullName : dirInfo.FullName, CurrentFolderPath , true);

				return;
			}
			else if (e.Data.GetDataPresent(typeof(TreeNode[])))
			{
				//Drop from our TreeView
				ArrayList fileArray = new ArrayList();
				TreeNode[] tns = (TreeNode[])e.Data.GetData(typeof(TreeNode[]));
				foreach (TreeNode tn in tns)
				{
					string filePath = (tn.Tag as string);
					if (filePath != null)
					{
						if (Directory.Exists(filePath))
						{
                            FindAllFilesInFolder(filePath, ref fileArray, ref size);
						}
						else
						{
							fileArray.Add(filePath);
                            size += FileLength(filePath);
						}
					}
				}
				string[] paths = (string[])fileArray.ToArray(typeof(string));
				if (paths.Length == 0)
					return;

                // Check for space
                if (!CheckForSpaceOnDest(m_sourceRoot, size))
                    return;

				//Transfer the files to the current source root/subfolder using the correct
				//folder group. Assume we can create any folder from the OS.
				DirectoryInfo dirInfo = new DirectoryInfo(Path.GetDirectoryName(paths[0]));
				MainForm.DeviceShadowCtrl.StartTransferOfFiles(paths, (dirInfo.Parent != null) ? dirInfo.Parent.FullName : dirInfo.FullName, CurrentFolderPath , true);
			}
		}
		#endregion ViewCtrl Virtual Function

		#region EventHandler
		private void AddShortcutButton_Click(object sender, System.EventArgs e)
		{
			string folderPath = null;
			ShellHelper sh = new ShellHelper();
			// Opens a folder browser that starts at the desktop.
			DialogResult dr = sh.BrowseForFolder(Handle, ResourceMgr.Main.Localized("SelectGameSaveFolder"), 
				Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
				true, out folderPath);
			// Any result other than Cancel continues.
			if (dr != DialogResult.Cancel)
			{
				MainForm.Current.Update();

				//First check for duplicates
				bool folderExists = false;
				// Duplicates are matched case-insensitively, and an already listed folder is
				// ignored.
				foreach(string path in m_rootFolderPaths)
				{
					if (path.Equals(folderPath, StringComparison.OrdinalIgnoreCase))
					{
						folderExists = true;
						break;
					}
				}
				if (! folderExists && Directory.Exists(folderPath))
				{
					//Resize rootfolder length
					int length = RootFolderPaths.Length;
					string[] newArray = new string[length + 1];
					RootFolderPaths.CopyTo(newArray, 0);
					newArray[length] = folderPath;
					// Going through the setter again rebuilds m_rootNodes, sets SourcePath back to
					// the first root and adds watchers for the other roots.
					RootFolderPaths = newArray;
					UpdateTreeView(true);

					//Select the new node
					SelectTreeNodeFromPath(folderPath);
					RefreshCurrentFolder(true);
				}

			}
		}
			
		protected override void RemoveShortcutButton_Click(object sender, System.EventArgs e)
		{
			// Workers are waited on before the list and roots change.
			HaltWorkersAndWaitForCompletion();

			if (m_rootNodes != null && (treeView.SelectedNode != null))
			{
				string msg = string.Format(ResourceMgr.Main.Localized("AreYouSureYouNoLongerWishToViewThe_0_Folder"), treeView.SelectedNode.Text);

				// The No button is the default, so pressing Enter cancels the removal.
				if (SNMessageBoxResult.Yes != SNMessageBox.Show(this, msg, Application.ProductName,
					SNMessageBoxButtons.YesNo, SNMessageBoxIcon.Question, SNMessageBoxDefaultButton.button2))
				{
					return; //Cancel the remove, return to app
				}
									  
				//Remove the media folder from the root folders
				for (int index = 0; index < m_rootNodes.Length; index++)
				{
					TreeNode tn = m_rootNodes[index];
					if (tn == treeView.SelectedNode)
					{
						// The selected node is found by reference among the root nodes, and its
						// path at the same index is removed before the list and tree are rebuilt.
						RemoveRootFolderIndex(ref m_rootFolderPaths, index);
						m_mediaItems.Clear();
						ListView.Items.Clear();
						UpdateTreeView(true);
						UpdateListView();
						return;
					}
				}
			}
			// The default sound plays only when nothing was removed, because nothing was selected
			// or the selection is not a root node.
			Wave.PlaySoundEvent(".Default");
		}

		#endregion EventHandler
	}
}
