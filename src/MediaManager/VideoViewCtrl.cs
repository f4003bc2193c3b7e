/*
 * A Windows Forms view for browsing video folders and sending selected videos to a device
 * destination. It builds a tree of root folders, made of user-added paths plus the VIDEO_TS folder
 * of any optical drive found during a full refresh, and lists the video items of the selected
 * folder. The chosen encoding template sets a bit rate, and that bit rate feeds the size estimates
 * shown in the list and used when planning a transfer. Setting RootFolderPaths makes the first
 * path the browse source and registers watchers on the rest. m_rootFolderPaths and m_rootNodes are
 * parallel arrays indexed together by tree rebuilds and root removal. Template changes are written
 * into the shared AppState, marked as a GUI change and refreshed into the list and buttons.
 */
namespace MediaManager
{
	#region Namespaces
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;
	using Sony.MediaSoftware.Audio;
	using Sony.MediaSoftware.Kernel;
	using Sony.MediaSoftware.Tools;
	using MediaManager.Dialogs;
	using MediaManager.GUI;
	using MediaManager.Zoomer;
	#endregion

	/// <summary>
    /// Provides video folder ui and logic.
	/// </summary>
	public class VideoViewCtrl : ViewCtrl, IPointToItemMapper
	{
        /// <summary>
        /// Used only by SetSrcPath, which logs the messages of exceptions it catches and then
        /// carries on.
        /// </summary>
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(VideoViewCtrl));

        #region Members, Properties & Events

        /// <summary>
        /// Parallel to m_rootNodes: the node at index i shows the path at index i.
        /// RemoveShortcutButton_Click finds the selected node's index in m_rootNodes and removes
        /// the path at that same index.
        /// </summary>
        private string[] m_rootFolderPaths = null;   // array of root folder paths
        /// <summary>
        /// Slots stay null for paths whose folder does not exist, so this array can hold more
        /// entries than the tree has root nodes.
        /// </summary>
        private TreeNode[] m_rootNodes = null;       // array of root treenodes
        /// <summary>
        /// Bit rate of the current template, or 0 in Automatic mode; it is passed to every
        /// EstimateEncodedSize call in this class except the one that goes through TemplateBitRate,
        /// which returns this same value.
        /// </summary>
        private int m_encBitRate = 0;
        [Browsable(true)]
        [Description("The array of paths for media sources.")]
        [Category("Misc")]
        [DefaultValue(null)]
        public string[] RootFolderPaths
        {
            get { return m_rootFolderPaths; }

            set
            {
                // The value is stored even in design mode; only the side effects below are skipped
                // there.
                m_rootFolderPaths = value;
                if (this.DesignMode)
                    return;

                if (null != m_rootFolderPaths && m_rootFolderPaths.Length > 0)
                {
                    // Every assignment allocates a fresh all-null node array, so UpdateTreeView
                    // creates new TreeNode objects after each reassignment instead of reusing old
                    // ones.
                    m_rootNodes = new TreeNode[m_rootFolderPaths.Length];

                    // remember the first path as the root for browsing
                    SourcePath = m_rootFolderPaths[0];

                    // add the rest of the paths as the watch folders
                    for (int i = 1; i < m_rootFolderPaths.Length; i++)
                        AddWatcher(m_rootFolderPaths[i]);
                }
                else
                {
                    // An empty array rather than null, so code that loops over m_rootNodes sees
                    // zero entries.
                    m_rootNodes = new TreeNode[0];
                }
            }
        }

        /// <summary>
        /// -1 selects Automatic; a value of 0 or more is a template index in the transcoder's
        /// template list.
        /// </summary>
        private int m_encTemplateIndex = -1;
        /// <summary>
        /// Sets or gets the encoding template index. Valid indices start at 0. Default(-1) means use "Automatic" settings.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(-1)]
        [Description("Encoding template index.")]
        [Category("Misc")]
        public int TemplateIndex
        {
            get { return m_encTemplateIndex; }
            set 
            {
                m_encTemplateIndex = value;

                if (DesignMode)
                    return;

                // A non-negative index only takes effect in the full feature set. For example,
                // setting 2 outside it stores 2 in m_encTemplateIndex, but the ID becomes null,
                // the name becomes Automatic and the bit rate 0.
                if (0 <= m_encTemplateIndex && AppState.State.IsFullFeatureSet)
                {
                    // A temporary transcoder is created only to read template data and is disposed
                    // right after; SetTemplate must come before the three getters.
                    ITranscode xcode = CreateVideoTranscoder();

                    xcode.SetTemplate(m_encTemplateIndex);
                    // The ID, not the index, is what AppState keeps; the TemplateID setter turns a
                    // stored ID back into an index.
                    AppState.State.VideoEncodingTemplateID = xcode.GetTemplateID(m_encTemplateIndex);
                    m_encTemplateName = xcode.GetTemplateName(m_encTemplateIndex);
                    m_encBitRate = xcode.GetTemplateBitrate(m_encTemplateIndex);

                    xcode.Dispose();
                }
                else
                {
                    // "auto" means no template
                    AppState.State.VideoEncodingTemplateID = null;
                    m_encTemplateName = ResourceMgr.Main.Localized("Automatic");
                    m_encBitRate = 0;
                }

                // mark the state as dirty 
                OnChanged(new GUIChangeEventArgs(false));

                // While hidden, neither the list nor the buttons are refreshed; UpdateButtonStates
                // later copies m_encTemplateName onto the button.
                if (this.Visible)
                {
                    // update the item list and button states
                    UpdateListView();
                    UpdateButtonStates();
                }
            }
        }

        private string m_encTemplateName = "";
        /// <summary>
        /// Gets or sets the encoding template identifier.
        /// </summary>
        [Category("Misc")]
        [Browsable(false)]
        [DefaultValue(null)]
        [Description("Encoding template ID.")]
        public string TemplateID
        {
            get 
            { 
                // Returns null when no application state exists yet, instead of throwing.
                return null == AppState.State ? 
                    null : 
                    AppState.State.VideoEncodingTemplateID; 
            }
            set 
            {
                if (null != AppState.State)
                {
                    // The raw ID is stored first, but the TemplateIndex assignment below writes
                    // the ID again from the resolved index, or writes null on the Automatic path.
                    AppState.State.VideoEncodingTemplateID = value;

                    ITranscode xcode = CreateVideoTranscoder();

                    // With an empty ID, SetTemplate is skipped and the index comes from whatever
                    // template the new transcoder reports by default.
                    if (false == string.IsNullOrEmpty(AppState.State.VideoEncodingTemplateID))
                    {
                        xcode.SetTemplate(AppState.State.VideoEncodingTemplateID);
                    }

                    TemplateIndex = xcode.GetTemplate();

                    xcode.Dispose();
                } 
                else 
                {
                    TemplateIndex = -1;
                }

                // mark the state as dirty 
                OnChanged(new GUIChangeEventArgs(false));

                // Visible controls get a list refresh; hidden ones get only a button-state update.
                // The TemplateIndex setter above has already run its own change notification and
                // refresh.
                if (this.Visible)
                {
                    // update the item list and button states
                    UpdateListView();
                }
                else
                {
                    UpdateButtonStates();
                }
            }
        }

        /// <summary>
        /// Returns the name of the current template.
        /// </summary>
        [Description("Encoding template Name.")]
        [Category("Misc")]
        [DefaultValue("")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TemplateName { get { return m_encTemplateName; } }

        /// <summary>
        /// Gets or sets the template bit rate.
        /// </summary>
        [DefaultValue("")]
        [Category("Misc")]
        [Browsable(true)]
        [Description("Encoding template BitRate.")]
        public override int TemplateBitRate { get { return m_encBitRate; } }

        /// <summary>
        /// Called to create and return a video transcoder instance (should be .avi video).
        /// </summary>
        public static ITranscode CreateVideoTranscoder()
        {
            // Picks a transcoder by a source extension of ".avi" and the target extension held in
            // AppState; callers own the result and dispose it.
            return MainForm.Current.TranscodeMgr.CreateJobByFileExt(".avi", AppState.State.VideoEncodingFileExt);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public VideoViewCtrl()
            : base()
        {
            // Must run first: it creates the controls used below and gives extrasButtonExtender a
            // four-colour array from resources, which the next lines overwrite with skin colours.
            InitializeComponent();

            if (false == DesignMode)
            {
                extrasButtonExtender.TextColors[0] = Properties.Resources.Skin_Button_TextColor1;
                extrasButtonExtender.TextColors[1] = Properties.Resources.Skin_Button_TextColor2;
                extrasButtonExtender.TextColors[2] = Properties.Resources.Skin_Button_TextColor3;
                extrasButtonExtender.TextColors[3] = Properties.Resources.Skin_Button_TextColor4;
            }

            // The template button is hidden outside the full feature set, matching the
            // TemplateIndex setter, which only applies templates in that set.
            templateButton.Visible = AppState.State.IsFullFeatureSet;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets the path to the source root and starts watching it.
        /// </summary>
        protected override void SetSrcPath(string path)
        {
            // A null path (or design mode) resets the view: no source root, watch events off, both
            // item collections and the visible list emptied.
            if (null == path || DesignMode)
            {
                m_sourceRoot = null;
                SetWatchEventsEnabled(false);
                m_mediaItems.Clear();
                m_mediaItemsSelected.Clear();
                ListView.Items.Clear();
                Invalidate();
                return;
            }

            // A failure to create the folder is only logged; the watcher is still registered on
            // the path below.
            try
            {
                // create the source folder if it is missing
                if (false == Directory.Exists(path))
                    Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                m_log.Error(ex.Message);
            }

            try
            {
                // m_sourceRoot is assigned even when the folder could not be created.
                m_sourceRoot = path;
                AddWatcher(m_sourceRoot);
            }
            catch (Exception ex)
            {
                m_log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Called to cleanup member objects, etc.
        /// </summary>
        public override void Shutdown()
        {
            base.Shutdown();
        }

        /// <summary>
        /// Called to cleanup member objects, etc.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Forms Designer generated code
        /// <summary>
        /// Creates the four controls declared by this class and applies resource text, colours and
        /// tooltips to controls inherited from the base view. Each SetChildIndex(…, 0) call brings
        /// a control to the front, so the last one called ends up frontmost. Click handlers for the
        /// template, add, remove and grid/row buttons are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VideoViewCtrl));
            this.addShortcutButton = new MediaManager.GUI.SNTabButton();
            this.removeShortcutButton = new MediaManager.GUI.SNTabButton();
            this.showRowsButton = new MediaManager.GUI.SNButton();
            this.showGridButton = new MediaManager.GUI.SNButton();
            this.treeListPanel.SuspendLayout();
            this.listPanel.SuspendLayout();
            this.listGradientPanel.SuspendLayout();
            this.listviewButtonPanel.SuspendLayout();
            this.treePanel.SuspendLayout();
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
            // listView
            // 
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            // 
            // listGradientPanel
            // 
            this.listGradientPanel.Controls.Add(this.showRowsButton);
            this.listGradientPanel.Controls.Add(this.showGridButton);
            this.listGradientPanel.Controls.SetChildIndex(this.searchLabel, 0);
            this.listGradientPanel.Controls.SetChildIndex(this.searchTextBox, 0);
            this.listGradientPanel.Controls.SetChildIndex(this.showGridButton, 0);
            this.listGradientPanel.Controls.SetChildIndex(this.showRowsButton, 0);
            this.listGradientPanel.Controls.SetChildIndex(this.modeLabel, 0);
            this.listGradientPanel.Controls.SetChildIndex(this.listviewButtonPanel, 0);
            this.listGradientPanel.Controls.SetChildIndex(this.templateButton, 0);
            // 
            // transferButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.transferButton, true);
            this.extrasButtonExtender.SetDefaultBackdrop(this.transferButton, false);
            resources.ApplyResources(this.transferButton, "transferButton");
            this.transferButton.TextColors = new System.Drawing.Color[0];
            this.toolTip.SetToolTip(this.transferButton, resources.GetString("transferButton.ToolTip"));
            // 
            // deleteItemButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.deleteItemButton, true);
            this.extrasButtonExtender.SetDefaultBackdrop(this.deleteItemButton, false);
            this.deleteItemButton.TextColors = new System.Drawing.Color[0];
            // 
            // previewButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.previewButton, true);
            this.extrasButtonExtender.SetDefaultBackdrop(this.previewButton, false);
            this.previewButton.TextColors = new System.Drawing.Color[0];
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
            // treeView
            // 
            resources.ApplyResources(this.treeView, "treeView");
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
            this.treeviewButtonPanel.Controls.SetChildIndex(this.deleteFolderButton, 0);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.createFolderButton, 0);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.removeShortcutButton, 0);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.addShortcutButton, 0);
            this.actionButtonExtender.TextColors = new System.Drawing.Color[0];
            // 
            // deleteFolderButton
            // 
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
            // searchLabel
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.searchLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.searchLabel, false);
            this.searchLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("searchLabel.TextColors")))};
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
            this.extrasButtonExtender.ImageStrip = global::MediaManager.Properties.Resources.Button_Backgrounds_Dark;
            this.extrasButtonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("extrasButtonExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("extrasButtonExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("extrasButtonExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("extrasButtonExtender.TextColors3")))};
            // 
            // templateButton
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.templateButton, true);
            this.actionButtonExtender.SetDefaultBackdrop(this.templateButton, false);
            resources.ApplyResources(this.templateButton, "templateButton");
            this.templateButton.MenuStrip.Name = "";
            this.templateButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors3")))};
            this.templateButton.Click += new System.EventHandler(this.templateButton_Click);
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
            resources.ApplyResources(this.addShortcutButton, "addShortcutButton");
            this.addShortcutButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_AddVideo;
            this.addShortcutButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.addShortcutButton.Name = "addShortcutButton";
            this.addShortcutButton.TabPanel = null;
            this.addShortcutButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors7")))};
            this.toolTip.SetToolTip(this.addShortcutButton, resources.GetString("addShortcutButton.ToolTip"));
            this.addShortcutButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // removeShortcutButton
            // 
            this.removeShortcutButton.AutoCheck = false;
            this.removeShortcutButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.removeShortcutButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop(this.removeShortcutButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop(this.removeShortcutButton, false);
            resources.ApplyResources(this.removeShortcutButton, "removeShortcutButton");
            this.removeShortcutButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_RemoveVideo;
            this.removeShortcutButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.removeShortcutButton.Name = "removeShortcutButton";
            this.removeShortcutButton.TabPanel = null;
            this.removeShortcutButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("removeShortcutButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("removeShortcutButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("removeShortcutButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("removeShortcutButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("removeShortcutButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("removeShortcutButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("removeShortcutButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("removeShortcutButton.TextColors7")))};
            this.toolTip.SetToolTip(this.removeShortcutButton, resources.GetString("removeShortcutButton.ToolTip"));
            this.removeShortcutButton.Click += new System.EventHandler(this.RemoveShortcutButton_Click);
            // 
            // showRowsButton
            // 
            resources.ApplyResources(this.showRowsButton, "showRowsButton");
            this.showRowsButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.showRowsButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.extrasButtonExtender.SetDefaultBackdrop(this.showRowsButton, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.showRowsButton, false);
            this.showRowsButton.EdgeBottom = 12;
            this.showRowsButton.EdgeLeft = 6;
            this.showRowsButton.EdgeRight = 9;
            this.showRowsButton.EdgeTop = 8;
            this.showRowsButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_PhotoRow;
            this.showRowsButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.showRowsButton.Name = "showRowsButton";
            this.showRowsButton.PadBottom = 2;
            this.showRowsButton.PadRight = 2;
            this.showRowsButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("showRowsButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("showRowsButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("showRowsButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("showRowsButton.TextColors3")))};
            this.toolTip.SetToolTip(this.showRowsButton, resources.GetString("showRowsButton.ToolTip"));
            this.showRowsButton.UseVisualStyleBackColor = false;
            this.showRowsButton.WordWrap = false;
            this.showRowsButton.Click += new System.EventHandler(this.showRowsButton_Click);
            // 
            // showGridButton
            // 
            resources.ApplyResources(this.showGridButton, "showGridButton");
            this.showGridButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.showGridButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.extrasButtonExtender.SetDefaultBackdrop(this.showGridButton, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.showGridButton, false);
            this.showGridButton.EdgeBottom = 12;
            this.showGridButton.EdgeLeft = 6;
            this.showGridButton.EdgeRight = 9;
            this.showGridButton.EdgeTop = 8;
            this.showGridButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_PhotoGrid;
            this.showGridButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.showGridButton.Name = "showGridButton";
            this.showGridButton.PadBottom = 2;
            this.showGridButton.PadRight = 2;
            this.showGridButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("showGridButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("showGridButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("showGridButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("showGridButton.TextColors3")))};
            this.toolTip.SetToolTip(this.showGridButton, resources.GetString("showGridButton.ToolTip"));
            this.showGridButton.UseVisualStyleBackColor = false;
            this.showGridButton.WordWrap = false;
            this.showGridButton.Click += new System.EventHandler(this.showGridButton_Click);
            // 
            // VideoViewCtrl
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(82)))), ((int)(((byte)(204)))));
            resources.ApplyResources(this, "$this");
            this.Name = "VideoViewCtrl";
            this.Controls.SetChildIndex(this.treeListPanel, 0);
            this.treeListPanel.ResumeLayout(false);
            this.listPanel.ResumeLayout(false);
            this.listGradientPanel.ResumeLayout(false);
            this.listGradientPanel.PerformLayout();
            this.listviewButtonPanel.ResumeLayout(false);
            this.treePanel.ResumeLayout(false);
            this.treeGradientPanel.ResumeLayout(false);
            this.treeviewButtonPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.actionButtonExtender)).EndInit();
            this.infoPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.extrasButtonExtender)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion Windows.Forms Designer generated code

		#region MajorControls stuff

        /// <summary>
        /// Created and wired in InitializeComponent; UpdateButtonStates sets the enabled state of
        /// the two shortcut buttons, and the grid/row handlers switch the visibility of the other
        /// two.
        /// </summary>
        private SNTabButton addShortcutButton;
        private SNButton showRowsButton;
        private SNButton showGridButton;
        private SNTabButton removeShortcutButton;

		/// <summary>
		/// Image index shared by every root node, used for both its normal and its selected glyph.
		/// </summary>
		static int GlyphIndex = 7;

		/// <summary>
		/// The saved grid/row preference is applied once a handle exists. Only the toggle for the
		/// other mode is shown: in grid mode only showRowsButton is visible.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			if (DesignMode || null == AppState.State)
				return;

            ShowThumbsInGrid = AppState.State.VideoThumbGrid;

            showGridButton.Visible = !ShowThumbsInGrid;
            showRowsButton.Visible = ShowThumbsInGrid;
		}

		private void showGridButton_Click(object sender, EventArgs e)
		{
			if (DesignMode || null == AppState.State)
				return;

            // The choice is stored in AppState so it survives; the list is rebuilt because
            // UpdateColumns uses a different column set per mode.
            ShowThumbsInGrid = true;

			AppState.State.VideoThumbGrid = ShowThumbsInGrid;

			showGridButton.Visible = !ShowThumbsInGrid;
			showRowsButton.Visible = ShowThumbsInGrid;

            UpdateListView();

			// mark the state as dirty so app persists any changes
			OnChanged(new GUIChangeEventArgs(true));
		}

		private void showRowsButton_Click(object sender, EventArgs e)
		{
			if (DesignMode || null == AppState.State)
				return;

            // Mirror of the grid handler: row mode stores false, shows only showGridButton and
            // rebuilds the list with four columns.
            ShowThumbsInGrid = false;

			AppState.State.VideoThumbGrid = ShowThumbsInGrid;

			showGridButton.Visible = !ShowThumbsInGrid;
			showRowsButton.Visible = ShowThumbsInGrid;

			UpdateListView();

			// mark the state as dirty so app persists any changes
			OnChanged(new GUIChangeEventArgs(true));
		}

		/// <summary>
		/// Called to update our button states.
		/// </summary>
		protected override void UpdateButtonStates()
		{
			// The base runs first, and the assignments below then override what it set for these
			// buttons.
			base.UpdateButtonStates();

			if (DesignMode)
				return;

            // Shows the localized "Automatic" text when no template is applied.
            templateButton.Text = m_encTemplateName;

			bool itemsAreSelected = 0 < m_mediaItemsSelected.Count;

			if (itemsAreSelected || null != treeView.SelectedNode)
			{
				int deviceFileCount = 0;
				int mediaItemCount = 0;
				int folderCount = 0;

				// deviceFileCount drives transfer and mediaItemCount drives preview. Folders count
				// only if some media is available. An item whose type has its feature disabled
				// counts for preview but adds no device files. A DRM item adds its files only when
				// the device supports WMDRM and the license is acquired and allows copying.
				foreach (MediaItem mi in m_mediaItemsSelected)
				{
                    if (mi is MediaItemFolder)
                    {
                        folderCount += mi.AnyMediaAvailable ? 1 : 0;
                    }
                    else if (false == mi.RequiresTranscode || false == AppState.State.IsLiteFeatureSet)
                    {
                        // An item that is neither video nor music passes both checks. A music item
                        // with MusicFeaturesEnabled false makes isMusicAllowed false, so it lands
                        // in the preview-only branch.
                        bool isVideoAllowed = (false == (mi is MediaItemVideo) || AppState.State.VideoFeaturesEnabled);
                        bool isMusicAllowed = (false == (mi is MediaItemMusic) || AppState.State.MusicFeaturesEnabled);

                        if (false == (isVideoAllowed && isMusicAllowed))
                            mediaItemCount += mi.AnyMediaComplete ? 1 : 0;

                        else if (mi.LicenseInfo.IsDRMProtected)
                        {
                            if (MainForm.CurrentDevice.SupportsWMDRM() && mi.LicenseInfo.IsAcquired && mi.LicenseInfo.CopyToDeviceAllowed)
                                deviceFileCount += mi.MediaFiles.Count;

                            // An acquired but unplayable license skips the preview count; any
                            // device files were already added above.
                            if (mi.LicenseInfo.IsAcquired && false == mi.LicenseInfo.IsPlayable)
                                continue; // these cannot be previewed

                            mediaItemCount += mi.AnyMediaComplete ? 1 : 0;
                        }
                        else
                        {
                            deviceFileCount += mi.MediaFiles.Count;
                            mediaItemCount += mi.AnyMediaComplete ? 1 : 0;
                        }
                    }
                    else
                    {
                        // can count things for transfer, but not currently for preview
                        mediaItemCount += mi.AnyMediaComplete ? 1 : 0;
                    }
				}

				// Transfer is also possible when the current folder path is itself a file, even
				// with nothing countable selected.
				bool transferEnabled = (0 < deviceFileCount || 0 < folderCount || File.Exists(CurrentFolderPath));

				// The result is also stored in TransferEnabled, and it requires DestPath to name
				// an existing directory.
				transferButton.Enabled = (TransferEnabled = transferEnabled && 
					 false == string.IsNullOrEmpty(DestPath) && Directory.Exists(DestPath));
				previewButton.Enabled = (0 < m_mediaItemsSelected.Count && 0 < mediaItemCount);
				// Item deletion is blocked while the selected tree node is a playlist.
				deleteItemButton.Enabled = (0 < m_mediaItemsSelected.Count && false == IsTreeNodeAPlaylist(treeView.SelectedNode));
			}
			else
			{
				deleteItemButton.Enabled = false;
				previewButton.Enabled = false;
				transferButton.Enabled = (TransferEnabled = false);
			}

            // Adding a root folder is always possible, whatever the selection.
            addShortcutButton.Enabled = true;

            try
            {
                // Only top-level nodes whose folder exists can be removed. If the check throws,
                // the assignment never happens and the previous enabled state stays.
                removeShortcutButton.Enabled = null != treeView.SelectedNode && 
                    null == treeView.SelectedNode.Parent && SelectedTreeNodeFolderExists();
            }
            catch 
            { 
            }

			if (null != treeView.SelectedNode && SelectedTreeNodeFolderExists())
			{
				createFolderButton.Enabled = true;
	            // A removable root cannot also be deleted; deleting is offered for subfolders and
	            // for roots that are not removable.
	            deleteFolderButton.Enabled = (false == removeShortcutButton.Enabled);
			}
			else
			{
				createFolderButton.Enabled = false;
				deleteFolderButton.Enabled = false;
			}
		}
		/// <summary>
		/// Called to update our tree view.
		/// </summary>
		protected override void UpdateTreeView(bool fullupdate)
		{
			// Skipped entirely while the tree is disabled, so no selection restore happens either.
			if (DesignMode || !treeView.Enabled)
				return;

			treeView.SuspendLayout();
			// Detached so that clearing and adding nodes does not trigger folder loading part-way
			// through the rebuild; it is reattached below.
			treeView.AfterSelect -= new TreeViewEventHandler(treeView_AfterSelect);
			string priorPath = null;

			if (null != treeView.SelectedNode)
			{
				priorPath = treeView.SelectedNode.FullPath;
			}

			// A partial update rebuilds only when the tree is empty; otherwise it just restores
			// the selection.
			if (fullupdate || treeView.Nodes.Count < 1)
			{
				treeView.Nodes.Clear();

				// add all of the roots and their subfolders
				if (null != m_rootFolderPaths)
				{
					// Starts from the current roots and appends the VIDEO_TS folder of each
					// optical drive whose drive and folder both exist. Errors on a single drive
					// are ignored.
					ArrayList collectFolders = new ArrayList(RootFolderPaths);

					string[] driveLetters = Sony.MediaSoftware.Kernel.FileSystemUtils.FindCDDrives();

					foreach (string driveLetter in driveLetters)
					{
						try
						{
							string vts = Path.Combine(driveLetter, "VIDEO_TS");
            
							// ArrayList.Contains compares strings exactly, including case.
							if (false == collectFolders.Contains(vts) && Directory.Exists(driveLetter) && Directory.Exists(vts))
							{
								collectFolders.Add(vts);
							}
						}
						catch
						{
						}
					}

					// Goes through the property setter, so SourcePath is reset to the first path,
					// watchers are added for the rest, and m_rootNodes is reallocated as all
					// nulls.
					RootFolderPaths = (string[])collectFolders.ToArray(typeof(string));

                    // Keeps m_rootNodes[i] addressable for every path index used in the loop.
                    if (null == m_rootNodes || m_rootNodes.Length != RootFolderPaths.Length)
                        m_rootNodes = new TreeNode[RootFolderPaths.Length];

					for (int i = 0; i < RootFolderPaths.Length; i++)
					{
                        try
						{
                            // Missing folders get no node, so later nodes in the tree sit at lower
                            // positions than their array index.
                            if (Directory.Exists(m_rootFolderPaths[i]))
							{
                                if (null == m_rootNodes[i])
                                    m_rootNodes[i] = new TreeNode();

								TreeNode rootNode = m_rootNodes[i];

								rootNode.Text = GetRootNodeNameBasedOnPath(m_rootFolderPaths[i]);
								rootNode.Tag = m_rootFolderPaths[i];

								// use the default text color
								rootNode.ForeColor = treeView.ForeColor;

								// set the image indices
								rootNode.ImageIndex = GlyphIndex;
								rootNode.SelectedImageIndex = GlyphIndex;
								// The root's check mark mirrors the shuffle state.
								rootNode.Checked = ShuffleActive;

								// Guard against adding the same node object twice if it is reused.
								if (false == treeView.Nodes.Contains(rootNode))
									treeView.Nodes.Add(rootNode);

								// Fills in subfolders (and playlists when enabled) under the
								// root's path held in Tag.
								PopulateTreeViewBranch(treeView, rootNode, (string)rootNode.Tag, ShowPlaylistsInTreeView, fullupdate);
							}
                        }
						catch (DirectoryNotFoundException)
						{
                            // The folder vanished while it was being populated; the slot is
                            // cleared, though the node may already have been added to the tree.
                            m_rootNodes[i] = null;
						}
					}
				}
			}

			// restore the prior path
			if (fullupdate)
			{
				// On a full update the handler is attached before the old path is restored, so a
				// resulting selection runs treeView_AfterSelect and reloads the list; a partial
				// update restores the path first, without that handler.
				treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
				TreeNodePath = priorPath;
			}
			else
			{
				TreeNodePath = priorPath;
				treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
			}

			// default to the first node in the tree view
			if (string.IsNullOrEmpty(TreeNodePath) && null == treeView.SelectedNode && 0 < treeView.Nodes.Count)
            {
                // With nothing restored, the first root is selected; the handler is attached by
                // now, so this loads that folder.
                treeView.SelectedNode = treeView.Nodes[0];
            }

			treeView.EndUpdate();
			treeView.ResumeLayout();
			treeView.Invalidate();
		}

		/// <summary>
		/// Called to update our list view column layout.
		/// </summary>
		protected override void UpdateColumns()
		{
            // Columns are rebuilt only when the count differs from the target mode's count (1 for
            // grid, 4 for rows), so repeated calls keep the user's widths and sort.
            if (ShowThumbsInGrid && 1 != listView.Columns.Count)
			{
				listView.Columns.Clear();

				SNColumn name = new SNColumn();

				name.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
				name.CheckBoxes = false;
				name.ImageIndex = -1;
				name.Name = "Name";
				name.NumericSort = false;
				name.Text = ResourceMgr.Main.Localized("Title");
				name.TextAlignment = ContentAlignment.MiddleLeft;
				name.Width = 125;
                name.Comparer = new MediaItemNameCompare();

				listView.Columns.AddRange(new SNColumn[] { name });

				// Grid mode has no size column (-1), and progress is drawn in the name column.
				m_nameColumn = 0;
				m_sizeColumn = -1;
				m_progressColumn = 0;
			}
            else if (false == ShowThumbsInGrid && 4 != listView.Columns.Count)
			{
				listView.Columns.Clear();

				SNColumn name = new SNColumn();
				SNColumn costPerMinute = new SNColumn();
				SNColumn stars = new SNColumn();
				SNColumn writer = new SNColumn();

				// The four row-mode columns are Title, Length, Date and Size, each with its own
				// comparer for sorting.
				name.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
				name.CheckBoxes = false;
				name.ImageIndex = -1;
				name.Name = "Name";
				name.NumericSort = false;
				name.Text = ResourceMgr.Main.Localized("Title");
				name.TextAlignment = ContentAlignment.MiddleLeft;
				name.Width = 200;
                name.Comparer = new MediaItemNameCompare();

				costPerMinute.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
				costPerMinute.CheckBoxes = false;
				costPerMinute.ImageIndex = -1;
				costPerMinute.Name = "RuntimeString";
				costPerMinute.NumericSort = false;
				costPerMinute.Text = ResourceMgr.Main.Localized("Length");
				costPerMinute.TextAlignment = ContentAlignment.MiddleCenter;
				costPerMinute.Width = 80;
                costPerMinute.Comparer = new MediaItemRuntimeCompare();

				stars.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
				stars.CheckBoxes = false;
				stars.ImageIndex = -1;
				stars.Name = "LastModifyDateString";
				stars.NumericSort = false;
				stars.Text = ResourceMgr.Main.Localized("Date");
				stars.TextAlignment = ContentAlignment.MiddleCenter;
				stars.Width = 90;
                stars.Comparer = new MediaItemDateCompare();

				writer.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
				writer.CheckBoxes = false;
				writer.ImageIndex = -1;
				writer.Name = "SrcFileSize";
				writer.NumericSort = false;
				writer.Text = ResourceMgr.Main.Localized("Size");
				writer.TextAlignment = ContentAlignment.MiddleCenter;
				writer.Width = 80;
                writer.Comparer = new MediaItemEncodedSizeCompare();

				listView.Columns.AddRange(new SNColumn[] { name, costPerMinute, stars, writer });

				// Size and progress share the last column in row mode.
				m_nameColumn = 0;
				m_sizeColumn = 3;
				m_progressColumn = 3;
				PerformLayout(this, "Bounds");
			}
		}
		/// <summary>
		/// Called to refresh a single list view item.
		/// </summary>
		/// <param name="mi">Media item to refresh.</param>
        protected override void UpdateListViewItem(MediaItem mi, float percentComplete) 
        {
            // Forwards the current template bit rate so size estimates match the selected
            // encoding.
            UpdateListViewItem(mi, percentComplete, m_encBitRate);
        }

        /// <summary>
        /// Called to refresh our list items when estimates may/will have changed for overall size etc.
        /// </summary>
        public override void UpdateListViewItems()
        {
            // Same bit-rate forwarding for a refresh of all items.
            base.UpdateListViewItems(m_encBitRate);
        }

		/// <summary>
		/// Called to obtain a list of file paths to transfer.
		/// </summary>
		/// <param name="selectedOnly">True to get selected items only, false for all items.</param>
		/// <param name="maxTransferSize">Maximum byte size of media - or if 0, no limit.</param>
		/// <param name="totalTransferSize">Total byte size of media items to be transferred.</param>
		/// <param name="deselectItems">When true, will set item selection state to false after copy.</param>
		/// <returns>The file path list.</returns>
		protected override string[] GetFilePathsToTransfer(bool selectedOnly, long maxTransferSize, out long totalTransferSize, bool deselectItems)
		{
			// Returns only paths that fit; totalTransferSize counts every available item, whether
			// it fits or not, so the caller can compare what is needed with what is free.
			ArrayList list = new ArrayList();
            totalTransferSize = 0;
            long transferSize = 0;

			// if we are copying all items, there is no need to look at the selection state
			lock (m_mediaItems)
			{
				foreach (SNItem item in ListView.Items)
				{
					if (false == selectedOnly || item.Selected)
					{
						if (item.Tag is MediaItem mi)
						{
							long encodedSize = mi.EstimateEncodedSize(TemplateBitRate);

							// A folder item expands to every available video file found under it.
							// Their sizes go into the total but not into transferSize, and they
							// are never checked against the maximum.
							if (mi is MediaItemFolder)
							{
								List<string> files = new List<string>();
								CollectFiles(mi.SrcFilePath, files);

								foreach (string file in files)
								{
									if (MediaFile.IsVideoFile(file))
									{
										// only added video files to the list
										MediaItem miChild = MediaItem.Import(file, false);

										if (null != miChild && 0 < miChild.MediaFiles.Count && miChild.MediaFiles.Default.Available)
										{
											list.Add(miChild.SrcFilePath);
											totalTransferSize += miChild.EstimateEncodedSize(m_encBitRate);

											// we do not compare each file in a folder to the max as its possible to exceed the max
											// because we may not transfer it, plus its rare to have > 4GB of video content available offline
										}
									}
								}
							}
							else if (0 < mi.MediaFiles.Count && mi.MediaFiles.Default.Available)
							{
								// A maximum of 0 or less means no limit. Otherwise an item is
								// taken only if it fits strictly. For example, with max 1000 and
								// 700 already taken, a 300 item gives 1000, which is not below
								// 1000, so it is skipped; a later, smaller item can still fit.
								if (0 >= maxTransferSize || maxTransferSize > transferSize + encodedSize)
								{
									list.Add(mi.SrcFilePath);
									transferSize += encodedSize;
								}

								totalTransferSize += encodedSize;
							}

							// Items are deselected whether or not their path was included.
							if (deselectItems)
								item.Selected = false;
						}
					}
				}
			}

            // refresh the xcoded size labels
            UpdateListView();

            // return the subset that had room on the device, if constrained by device free space
            return (string[])list.ToArray(typeof(string));
		}
		/// <summary>
		/// Called to transfer all items or selected items.
		/// </summary>
		public override void TransferSelectedItems()
		{
			// Nothing happens without both a destination and a source.
			if (null == DestPath || null == SourcePath)
				return;

            // Uses the free space on the destination as the cap for the selected items.
            long totalTransferSize;

            // get free space available in bytes
            long maxTransferSize = (long)GetSpaceOnDest(DestPath);

			// get list of files to transfer (selected items only), with a limit to keep us from
            // sending more than will fit on the device
			string[] paths = GetFilePathsToTransfer(true, maxTransferSize, out totalTransferSize, true);
			
            // check for space needed, and prompt user to delete something if destintation is too crowded (removable only)
            if (false == CheckForSpaceOnDest(DestPath, totalTransferSize))
				return;

            // By this point the selection has already been cleared, and the space check has been
            // run on the full selected total rather than on the subset that fits.
            if (null == paths || 0 >= paths.Length)
                return;

            // call the helper method to securely transfer the files in a background thread
            MainForm.DeviceShadowCtrl.StartTransferOfFiles(paths, null, null, true);
		}
		#endregion MajorControls stuff

		#region Our own stuff
		/// <summary>
		/// Sets the path to the source.
		/// </summary>
		protected override void SetSourceFolderPath(string folderPath)
		{
            // stop any worker threads that may be enumerating vts or wvids folder contents
            HaltWorkers();

			// special case: search results requested
			if (string.IsNullOrEmpty(folderPath) == false && folderPath.Equals(ViewCtrl.SearchResultsTag))
			{
				// The search-results tag lists matches for the search box text instead of a
				// folder.
				m_mediaItems.Clear();
				CurrentFolderPath = string.Empty;
				SearchForMediaItems(searchTextBox.Text, typeof(MediaItemVideo));
				return;
			}

			// if the folder path is null, list all of my movies in mode 0
			m_mediaItems.Clear();

            // An empty path leaves an empty list with no current folder.
            if (string.IsNullOrEmpty(folderPath))
            {
                UpdateListView();
                CurrentFolderPath = "";
                UpdateButtonStates();
                return;
            }

			// remove any extra stuff on or beyond the end of the folder spec
			string[] paths = folderPath.Split(AppConsts.ConcatPathSepChar);

            // Only the first segment of the split path is checked; it may be a directory or a
            // file. All segments are passed on to AddMediaItems.
            if (false == (System.IO.Directory.Exists(paths[0]) || System.IO.File.Exists(paths[0])))
            {
                UpdateListView();
                CurrentFolderPath = "";
                UpdateButtonStates();
                return;
            }

			// folder path is the first one
			CurrentFolderPath = paths[0];
			// Buttons are updated before items are added, so a file path already enables transfer
			// through CurrentFolderPath.
			UpdateButtonStates();

            // clear the text box if visible (since we are selecting a new folder)
            searchTextBox.Text = string.Empty;

			// add the media items (possibly within the folder) to our collection as the second arg 
			AddMediaItems(paths, FileExtensions, typeof(MediaItemVideo), false);
		}

		/// <summary>
		/// Called by inheritors to check if a file is from the source of interest.
		/// </summary>
		protected override bool FileIsValidMediaType(string filePath
			                                       ) { return MediaFile.IsVideoFile(filePath); }
		/// <summary>
		/// Called to recreate a list of file paths for all files in the specified path.
		/// </summary>
		protected override void FindAllFilesInFolder(string folderPath, ref ArrayList paths, ref long totalSize)
		{
            // try to enum videos
			try
			{
				// Recursive; listing goes through the current device. Hidden and system entries
				// are skipped, and an entry whose attributes cannot be read is still processed.
				string[] files = MainForm.CurrentDevice.DirectoryGetFiles(folderPath);

				foreach (string file in files)
				{
                    try
                    {
                        FileAttributes fileAttributes = File.GetAttributes(file);

                        // let's not add hidden or system files...
                        if (0 != (fileAttributes & (FileAttributes.Hidden | FileAttributes.System)))
                        {
                            // skip
                            continue;
                        }
                    }
                    catch
                    {
                    }

					if (MediaFile.IsVideoFile(file))
					{
						MediaItem item = MediaItem.Import(file, true);

						// Only items that import as video are collected; their estimated size at
						// the current bit rate goes into totalSize.
						if (null != item && EMediaType.EMediaType_Video == item.MediaType)
						{
							paths.Add(file);
							totalSize += item.EstimateEncodedSize(m_encBitRate);
						}
					}
				}

				string[] folders = MainForm.CurrentDevice.DirectoryGetDirectories(folderPath);

				foreach (string path in folders)
				{
					try
					{
						FileAttributes fileAttributes = File.GetAttributes(path);

                        // let's not add hidden or system folders...
                        if (0 != (fileAttributes & (FileAttributes.Hidden | FileAttributes.System)))
						{
                            // skip 
                            continue;
						}
                    }
                    catch
                    {
                    }

                    // The outer catch stops the rest of a folder after any failure, keeping the
                    // paths gathered so far.
                    FindAllFilesInFolder(path, ref paths, ref totalSize);
				}
			}
			catch
			{
			}
		}

        /// <summary>
        /// The menu is rebuilt on each click from a new transcoder. Automatic sits at menu position
        /// 0, so template i appears at position i + 1.
        /// </summary>
        private void templateButton_Click(object sender, EventArgs e)
        {
            // revert back to the master transcoder so as to re-create the templates again
            ITranscode xcode = MainForm.Current.TranscodeMgr.CreateJobByFileExt(".avi", AppState.State.VideoEncodingFileExt);

            templateButton.MenuStrip.Items.Clear();

            // add the default "auto" item at the top of the list
            ToolStripMenuItem autoItem = new ToolStripMenuItem();
            autoItem.Text = ResourceMgr.Main.Localized("Automatic");
            // Automatic is checked when no template ID is stored.
            autoItem.Checked = string.Empty == TemplateID || null == TemplateID;
            autoItem.Font = new Font(autoItem.Font, FontStyle.Bold);
            autoItem.Click += new EventHandler(templateMenuItem_Click);
            templateButton.MenuStrip.Items.Add(autoItem);

            // add a menu item for each xcoder template returned
            for (int i = 0; i < xcode.TemplateCount; i++)
            {
                string name = xcode.GetTemplateName(i);
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Text = name;
                item.Checked = (i == TemplateIndex);
                item.Click += new EventHandler(templateMenuItem_Click);
                // Disabled templates stay listed but cannot be clicked.
                item.Enabled = xcode.IsTemplateEnabled(i);
                templateButton.MenuStrip.Items.Add(item);
            }

            xcode.Dispose();
        }

        private void templateMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            // Undoes the +1 offset: Automatic at position 0 gives -1, and the item at position 3
            // gives template index 2.
            TemplateIndex = templateButton.MenuStrip.Items.IndexOf(item) - 1;
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            string newFolder = null;
            ShellHelper shellHelper = new ShellHelper();
            // Opens a folder browser that starts at the Desktop.
            DialogResult result = shellHelper.BrowseForFolder(Handle, ResourceMgr.Main.Localized("SelectVideoFolder"), Environment.GetFolderPath(Environment.SpecialFolder.Desktop), true, out newFolder);

            if (DialogResult.Cancel != result)
            {
                MainForm.Current.Refresh();

                // see if this folder was already added
                bool alreadyExists = false;

                // Duplicates are found case-insensitively, by comparing lowercased paths.
                foreach (string path in m_rootFolderPaths)
                {
                    if (path.ToLower().Equals(newFolder.ToLower()))
                    {
                        alreadyExists = true;
                        break;
                    }
                }

                if (false == alreadyExists && Directory.Exists(newFolder))
                {
                    // The array is grown by one and assigned through the setter, so the new path
                    // also gets a watcher.
                    int count = RootFolderPaths.Length;
                    string[] dirs = new string[count + 1];

                    RootFolderPaths.CopyTo(dirs, 0);
                    dirs[count] = newFolder;

                    RootFolderPaths = dirs;

                    // A full rebuild creates the new root node before it is selected and its
                    // contents are shown.
                    UpdateTreeView(true);
                    SelectTreeNodeFromPath(newFolder);

                    // show the contents of the selected folder node
                    RefreshCurrentFolder(true);
                }
            }
        }

		protected override void RemoveShortcutButton_Click(object sender, System.EventArgs e)
		{
			// Background enumeration is stopped and awaited before a root is dropped.
			HaltWorkersAndWaitForCompletion();

            if (null != m_rootNodes)
			{
				if (null != treeView.SelectedNode)
				{
					string warning = string.Format(MediaManager.GUI.ResourceMgr.Main.Localized("AreYouSureYouNoLongerWishToViewThe_0_Folder"), treeView.SelectedNode.Text);

					// The confirmation defaults to the second button, so pressing Enter keeps the
					// folder.
					if (MediaManager.Dialogs.SNMessageBoxResult.Yes != MediaManager.Dialogs.SNMessageBox.Show(this, 
						warning, Application.ProductName, MediaManager.Dialogs.SNMessageBoxButtons.YesNo, 
						MediaManager.Dialogs.SNMessageBoxIcon.Question, MediaManager.Dialogs.SNMessageBoxDefaultButton.button2))
					{
						return;
					}

                    // The root is matched by node reference, and its index selects the path to
                    // remove.
                    for (int i = 0; i < m_rootNodes.Length; i++)
                    {
                        TreeNode node = m_rootNodes[i];

                        if (node == treeView.SelectedNode)
                        {
                            // A disc root is ejected using the path's first character as the
                            // drive. Without the eject, the full tree rebuild below would find its
                            // VIDEO_TS folder again and add it back.
                            if (-1 != m_rootFolderPaths[i].IndexOf("VIDEO_TS", StringComparison.OrdinalIgnoreCase))
                            {
                                CDDrive cd = new CDDrive();

                                cd.Open(m_rootFolderPaths[i][0]);
                                cd.EjectCD();
                                cd.Close();
                            }

                            // Edits the field directly, bypassing the property setter; the full
                            // tree update below reassigns RootFolderPaths and reallocates the node
                            // array.
                            RemoveRootFolderIndex(ref m_rootFolderPaths, i);

                            m_mediaItems.Clear();
                            ListView.Items.Clear();

                            UpdateTreeView(true);
                            UpdateListView();

                            return;
                        }
                    }
				}
			}

			// Plays the default sound when nothing was removed: no node array, no selection, or
			// the selection is not a root.
			Wave.PlaySoundEvent(".Default");
		}

        protected override void listView_DoubleClick(object sender, EventArgs e)
        {
            base.listView_DoubleClick(sender, e);
        }

        #endregion Our own stuff
    }
}
