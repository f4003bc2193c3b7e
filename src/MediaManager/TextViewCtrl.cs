/*
 * Provides a library browser control for text documents, built on ViewCtrl, that shows a tree of
 * user-chosen root folders and a list of the documents in the selected folder. Assigning
 * RootFolderPaths sends the first path through SourcePath into SetSrcPath and puts a watcher on
 * each other path. UpdateTreeView then builds one root node per folder that still exists and drops
 * the missing ones. Selecting a node reaches SetSourceFolderPath, which loads the list, and
 * UpdateButtonStates enables actions from the current selection. The encoding template is picked
 * from a sample .txt-to-.htm transcode job, and its ID is kept in AppState.State. A transfer
 * gathers file paths and size estimates and hands the paths to MainForm.DeviceShadowCtrl.
 */
using System;
using System.IO;
using System.Web;
using System.Drawing;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using Sony.MediaSoftware.Tools;
using Microsoft.Win32;
using log4net;
using MediaManager.GUI;
using MediaManager.Dialogs;
using MediaManager.Properties;

namespace MediaManager
{
	/// <summary>
	/// Provides library browsing UI for all the text media.
	/// </summary>
	public class TextViewCtrl : ViewCtrl
	{
        #region Properties

        /// <summary>
        /// Index into the sample job's template list, where -1 means "Automatic"; it matches the
        /// template menu position minus one.
        /// </summary>
        private int m_encTemplateIndex = -1;
        /// <summary>
        /// Text shown on templateButton; only the TemplateIndex setter assigns it.
        /// </summary>
        private string m_encTemplateName = "";
        /// <summary>
        /// Root folders shown in the tree, where element 0 also becomes SourcePath; indexes line up
        /// with m_rootNodes.
        /// </summary>
        private string[] m_rootFolderPaths = null;
        /// <summary>
        /// One tree node slot per root path; the RootFolderPaths setter allocates the array and
        /// UpdateTreeView fills the slots lazily, leaving a slot null when its folder throws
        /// DirectoryNotFoundException.
        /// </summary>
        private TreeNode[] m_rootNodes = null;
        /// <summary>
        /// Job used to enumerate templates and to map between template index, ID and name; it is
        /// created in the constructor or lazily where it is first needed.
        /// </summary>
        private ITranscode m_sampleTranscode;
        private MediaManager.GUI.SNTabButton addShortcutButton;
        private MediaManager.GUI.SNTabButton removeShortcutButton;
        private static readonly log4net.ILog m_log =
           log4net.LogManager.GetLogger(typeof(TextViewCtrl));

        [Browsable(true)]
	    [Description("The array of paths for media sources.")]    
        [Category("Misc")]
        [DefaultValue(null)]
        public string[] RootFolderPaths
        {
            get { return m_rootFolderPaths; }
            // The setter allocates a fresh m_rootNodes array, so existing nodes are discarded and
            // the next UpdateTreeView recreates them; it does not rebuild the tree itself, so
            // callers such as addButton_Click call UpdateTreeView(true) afterwards.
            set
            {
                m_rootFolderPaths = value;
                if (DesignMode)
                    return;

                //rebuilding the watchers for the new folders.
                if (m_rootFolderPaths != null && m_rootFolderPaths.Length > 0)
                {
                    m_rootNodes = new TreeNode[m_rootFolderPaths.Length];
                    // For paths [A, B, C], m_rootNodes gets length 3, A goes through SourcePath
                    // (and so to SetSrcPath), and B and C get watchers directly.
                    this.SourcePath = m_rootFolderPaths[0];
                    for (int i = 1; i < m_rootFolderPaths.Length; i++)
                    {
                        AddWatcher(m_rootFolderPaths[i]);
                    }
                }
                else
                    m_rootNodes = new TreeNode[0];
            }
        }
	    
        [Category("Misc")]
        [Description("Encoding template index.")]    
        [Browsable(true)]
        [DefaultValue(-1)]
        public int TemplateIndex
        { 
            get
            {
                return m_encTemplateIndex;
            }
            // A non-negative index selects that template on the sample job and copies its ID to
            // AppState and its name to m_encTemplateName. Any negative value clears the stored ID
            // and shows the localized "Automatic" name.
            set
            {
                m_encTemplateIndex = value;
                if (DesignMode)
                    return;

                if (m_encTemplateIndex >= 0)
                {
                    if(m_sampleTranscode == null && MainForm.Current != null && MainForm.Current.TranscodeMgr != null)
                        m_sampleTranscode = MainForm.Current.TranscodeMgr.CreateJobByFileExt(".txt", ".htm");

                    m_sampleTranscode.SetTemplate(m_encTemplateIndex);
                    AppState.State.TextEncodingTemplateID = m_sampleTranscode.GetTemplateID(m_encTemplateIndex);
                    m_encTemplateName = m_sampleTranscode.GetTemplateName(m_encTemplateIndex);
                }
                else
                {
                    AppState.State.TextEncodingTemplateID =  null;
                    m_encTemplateName = ResourceMgr.Main.Localized("Automatic");
                }

                OnChanged(new GUIChangeEventArgs(false));   //Notify container, Propagate changes to all listeners
                // While hidden, the control skips the list and button refresh here.
                if (this.Visible)
                {
                    UpdateListView();
                    UpdateButtonStates();
                }
            }
        }

        [Description("Encoding template ID.")]
        [Browsable(false)]
        [Category("Misc")]
        [DefaultValue(null)]
        public string TemplateID
        {
            get
            {
                if(AppState.State == null)
                    return null;

                return AppState.State.TextEncodingTemplateID;
            }
            // Resolves an ID to an index by setting it on the sample job and reading back
            // GetTemplate; a null or empty ID, or a missing AppState, maps to -1.
            set
            {
                if (AppState.State != null)
                {
                    AppState.State.TextEncodingTemplateID = value;
                    if (AppState.State.TextEncodingTemplateID != null && AppState.State.TextEncodingTemplateID.Length > 0)
                    {
                        if (m_sampleTranscode == null && MainForm.Current != null && MainForm.Current.TranscodeMgr != null)
                            m_sampleTranscode = MainForm.Current.TranscodeMgr.CreateJobByFileExt(".txt", ".htm");

                        m_sampleTranscode.SetTemplate(AppState.State.TextEncodingTemplateID);
                        // Assigning TemplateIndex re-runs its setter, which writes back the ID
                        // that GetTemplateID returns for that index and updates the displayed
                        // name.
                        TemplateIndex = m_sampleTranscode.GetTemplate();
                    }
                    else
                        TemplateIndex = -1;
                }
                else
                    TemplateIndex = -1;

                // This raises a second change notification after the one raised inside the
                // TemplateIndex setter; while visible only the list is refreshed, and while hidden
                // only the buttons.
                OnChanged(new GUIChangeEventArgs(false));
                if (this.Visible)
                    UpdateListView();
                else
                    UpdateButtonStates();
            }
        }

        [Browsable(true)]
        [Description("Encoding template Name.")]
        [Category("Misc")]
        [DefaultValue("")]
        public string TemplateName
        {
            get
            {
                return m_encTemplateName;
            }
        }

        [Category("Misc")]
        [DefaultValue("")]
        [Description("Encoding template BitRate.")]
        [Browsable(true)]
        public override int TemplateBitRate
        {
            // A constant 0 is what GetFilePathsToTransfer passes to EstimateEncodedSize for plain
            // items.
            get
            {
                return 0;
            }
        }

        protected override void SetSrcPath(string path)
        {
            // A missing or nonexistent path, or design mode, leaves the view empty: no source
            // root, watch events off, and items, selection and list rows cleared.
            if (path == null || !Directory.Exists(path) || DesignMode)
            {
                m_sourceRoot = null;
                SetWatchEventsEnabled(false);
                m_mediaItems.Clear();
                m_mediaItemsSelected.Clear();
                ListView.Items.Clear();
                Invalidate();
                return;
            }

            try
            {
                if(!Directory.Exists(path))
                    Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                m_log.Error(ex.Message);
            }

            try
			{
                // m_sourceRoot is assigned before AddWatcher, so it stays set even if adding the
                // watcher throws; the exception is only logged.
                m_sourceRoot = path;
                AddWatcher(m_sourceRoot);
            }
            catch (Exception ex)
			{
				m_log.Error(ex.Message);
			}
		}

        #endregion

        /// <summary>
        /// Grid mode shows a single title column, while list mode shows title, date and size. The
        /// column-count checks skip the rebuild when the layout already matches. m_nameColumn,
        /// m_sizeColumn and m_progressColumn are column indexes, and -1 for size means the grid has
        /// no size column.
        /// </summary>
        protected override void UpdateColumns()
        {
            if (ShowThumbsInGrid && listView.Columns.Count != 1)
            {
                listView.Columns.Clear();
                SNColumn titleColumn = new SNColumn();
                titleColumn.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
                titleColumn.CheckBoxes = false;
                titleColumn.ImageIndex = -1;
                titleColumn.Name = "Name";
                titleColumn.NumericSort = false;
                titleColumn.Text = ResourceMgr.Main.Localized("Title");
                titleColumn.TextAlignment = ContentAlignment.MiddleLeft;
                titleColumn.Width = 125;
                titleColumn.Comparer = new MediaItemNameCompare();
                listView.Columns.AddRange(new SNColumn[] { titleColumn });
                m_nameColumn = 0;
                m_sizeColumn = -1;
                // Progress shares the only column in grid mode, while in list mode it shares
                // column 2 with size.
                m_progressColumn = 0;
                return;
            }

            if (!ShowThumbsInGrid && listView.Columns.Count != 3)
            {
                listView.Columns.Clear();
                SNColumn titleColumn = new SNColumn();
                SNColumn dateColumn = new SNColumn();
                SNColumn sizeColumn = new SNColumn();

                titleColumn.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
                titleColumn.CheckBoxes = false;
                titleColumn.ImageIndex = -1;
                titleColumn.Name = "Name";
                titleColumn.NumericSort = false;
                titleColumn.Text = ResourceMgr.Main.Localized("Title");
                titleColumn.TextAlignment = ContentAlignment.MiddleLeft;
                titleColumn.Width = 200;
                titleColumn.Comparer = new MediaItemNameCompare();

                dateColumn.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
                dateColumn.CheckBoxes = false;
                dateColumn.ImageIndex = -1;
                dateColumn.Name = "LastModifyDateString";
                dateColumn.NumericSort = false;
                dateColumn.Text = ResourceMgr.Main.Localized("Date");
                dateColumn.TextAlignment = ContentAlignment.MiddleCenter;
                dateColumn.Width = 80;
                dateColumn.Comparer = new MediaItemDateCompare();

                sizeColumn.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
                sizeColumn.CheckBoxes = false;
                sizeColumn.ImageIndex = -1;
                sizeColumn.Name = "SrcFileSize";
                sizeColumn.NumericSort = false;
                sizeColumn.Text = ResourceMgr.Main.Localized("Size");
                sizeColumn.TextAlignment = ContentAlignment.MiddleCenter;
                sizeColumn.Width = 70;
                sizeColumn.Comparer = new MediaItemEncodedSizeCompare();

                listView.Columns.AddRange(new SNColumn[] { titleColumn, dateColumn, sizeColumn });
                m_nameColumn = 0;
                m_sizeColumn = 2;
                m_progressColumn = 2;
                // Only the list-mode branch forces a layout pass after its columns change.
                this.PerformLayout(this, "Bounds");
            }
        }

        #region Constructor/Destructor
	    /// <summary>
	    /// Outside design mode it applies the skin text colours, turns off thumbnails in grid and
	    /// list and the full info panel, and sizes rows to one icon plus padding on both sides;
	    /// with IconSize 32 and CellPaddingSize 3, for example, rows are 38 pixels high.
	    /// </summary>
	    public TextViewCtrl()
		{
		    // This call is required by the Windows.Forms Designer.
			InitializeComponent();
            if (!DesignMode)
            {
                extrasButtonExtender.TextColors[0] = Resources.Skin_Button_TextColor1;
                extrasButtonExtender.TextColors[1] = Resources.Skin_Button_TextColor2;
                extrasButtonExtender.TextColors[2] = Resources.Skin_Button_TextColor3;
                extrasButtonExtender.TextColors[3] = Resources.Skin_Button_TextColor4;

                this.ShowThumbsInGrid = false;
                this.ShowThumbsInList = false;
                this.ShowFullInfoPanel = false;
                this.ThumbnailRowHeight = MediaItem.IconSize + listView.CellPaddingSize * 2;
                // Encoding template
                if (MainForm.Current != null && MainForm.Current.TranscodeMgr != null)
                    m_sampleTranscode = MainForm.Current.TranscodeMgr.CreateJobByFileExt(".txt", ".htm");
            }
            // Set after the DesignMode check, so it applies in the designer too.
            this.ShowThumbs = true;
		}

        public override void Shutdown()
        {
            // Release inherited resources.
            base.Shutdown();
			
        }
        protected override void Dispose( bool disposing )
		{
            // Release inherited resources.
            base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextViewCtrl));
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
            // updateTimer
            // 
            this.updateTimer.Enabled = true;
            // 
            // transferButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.transferButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop(this.transferButton, false);
            this.transferButton.TextColors = new System.Drawing.Color[0];
            this.toolTip.SetToolTip(this.transferButton, resources.GetString("transferButton.ToolTip"));
            this.transferButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
            // 
            // deleteItemButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.deleteItemButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop(this.deleteItemButton, false);
            this.deleteItemButton.TextColors = new System.Drawing.Color[0];
            this.deleteItemButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
            // 
            // previewButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.previewButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop(this.previewButton, false);
            this.previewButton.TextColors = new System.Drawing.Color[0];
            this.previewButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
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
            // searchLabel
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.searchLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop(this.searchLabel, false);
            this.searchLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("searchLabel.TextColors")))};
            resources.ApplyResources(this.searchLabel, "searchLabel");
            // 
            // searchTextBox
            // 
            resources.ApplyResources(this.searchTextBox, "searchTextBox");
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
            this.actionButtonExtender.SetDefaultBackdrop(this.addShortcutButton, true);
            this.extrasButtonExtender.SetDefaultBackdrop(this.addShortcutButton, false);
            resources.ApplyResources(this.addShortcutButton, "addShortcutButton");
            this.addShortcutButton.ForegroundImageStrip = ((System.Drawing.Image)(global::MediaManager.Properties.Resources.Action_Button_AddDocuments));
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
            this.addShortcutButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
            // 
            // removeShortcutButton
            // 
            this.removeShortcutButton.AutoCheck = false;
            this.removeShortcutButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.removeShortcutButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop(this.removeShortcutButton, true);
            this.extrasButtonExtender.SetDefaultBackdrop(this.removeShortcutButton, false);
            resources.ApplyResources(this.removeShortcutButton, "removeShortcutButton");
            this.removeShortcutButton.ForegroundImageStrip = ((System.Drawing.Image)(global::MediaManager.Properties.Resources.Action_Button_RemoveDocuments));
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
            this.removeShortcutButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
            // 
            // TextViewCtrl
            // 
            this.BackColor = System.Drawing.Color.Black;
            this.Name = "TextViewCtrl";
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
		#endregion
        #endregion

        #region Event Handlers

        /// <summary>
        /// Narrows FileExtensions to the formats that can be converted. ".xls" is kept only when
        /// excelTran.IsEnabled is true, and ".doc", ".rtf", ".wri", ".wpd" and ".wps" only when
        /// wordTran.IsEnabled is true. Every other extension is kept. Without AppState.State,
        /// FileExtensions is left unchanged.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!DesignMode)
            {
                if (AppState.State != null)
                {
                    try
                    {
                        ArrayList arrList = new ArrayList();
                        TranscodeExcelToHtml excelTran = new TranscodeExcelToHtml();
                        TranscodeWordToHtml wordTran = new TranscodeWordToHtml();

                        foreach (string ext in MediaFile.TextExtensions)
                        {
                            // Equals is case-sensitive, so an entry spelled ".XLS" would go to the
                            // final else and always be kept.
                            if (ext.Equals(".xls"))
                            {
                                if (excelTran.IsEnabled)
                                    arrList.Add(ext);
                            }
                            else if (ext.Equals(".doc") ||
                                ext.Equals(".rtf") ||
                                ext.Equals(".wri") ||
                                ext.Equals(".wpd") ||
                                ext.Equals(".wps"))
                            {
                                if (wordTran.IsEnabled)
                                    arrList.Add(ext);
                            }
                            else
                                arrList.Add(ext);
                        }
                        FileExtensions = (string[])(arrList.ToArray(typeof(string)));
                    }
                    catch (Exception ex)
                    {
                        m_log.Error(ex.Message, ex);
                        // Any failure while probing the converters falls back to the full,
                        // unfiltered extension list.
                        FileExtensions = MediaFile.TextExtensions;
                    }
                }
            }
        }

        protected override void UpdateButtonStates()
        {
            base.UpdateButtonStates();

            if (DesignMode)
                return;

            this.templateButton.Text = m_encTemplateName;

            bool selectedItemsExist = (m_mediaItemsSelected.Count > 0);
            if (selectedItemsExist || treeView.SelectedNode != null)
            {
                int mediaCount = 0;
                int readyForTransfer = 0;
                int readyFolders = 0;

                foreach (MediaItem mi in m_mediaItemsSelected)
                {
                    // A selected folder counts only when it reports available media, and its files
                    // are not added to mediaCount.
                    if (mi is MediaItemFolder)
                    {
                        readyFolders += mi.AnyMediaAvailable ? 1 : 0;
                        continue;
                    }

                    // Entries with no MediaFiles collection are skipped and contribute nothing.
                    if (mi.MediaFiles == null)
                        continue;
                    mediaCount += mi.MediaFiles.Count;
                    readyForTransfer += mi.AnyMediaComplete ? 1 : 0;
                }

                // Transfer needs something to send (files among the selected items, an available
                // folder, or a CurrentFolderPath that names an existing file) and a destination
                // directory that exists. For example, one available folder with DestPath pointing
                // at an existing directory enables it, while an empty DestPath disables it.
                TransferEnabled = (mediaCount > 0 || readyFolders > 0 || File.Exists(this.CurrentFolderPath)) &&
                    (!String.IsNullOrEmpty(this.DestPath) && Directory.Exists(this.DestPath));
				transferButton.Enabled = TransferEnabled;
				// Preview depends only on files from non-folder items, so selecting only folders
				// leaves it disabled.
				previewButton.Enabled = (mediaCount > 0);
				deleteItemButton.Enabled = (m_mediaItemsSelected.Count > 0);
			}
			else
			{
				deleteItemButton.Enabled = false;
                previewButton.Enabled = false;
                transferButton.Enabled = TransferEnabled = false;
			}

            addShortcutButton.Enabled = true;
            try
            {
                // Removing is offered only for a top-level node whose folder exists; if the check
                // throws, the button keeps its previous state.
                removeShortcutButton.Enabled = treeView.SelectedNode != null && treeView.SelectedNode.Parent == null && SelectedTreeNodeFolderExists();
            }
            catch { }

            if (treeView.SelectedNode != null && SelectedTreeNodeFolderExists())
            {
                createFolderButton.Enabled = true;
                // Delete is offered only where removing the shortcut is not, so a root folder can
                // be dropped from the view but not deleted from here.
                deleteFolderButton.Enabled = !removeShortcutButton.Enabled;
            }
            else
            {
                createFolderButton.Enabled = false;
                deleteFolderButton.Enabled = false;
            }
        }

        protected override void UpdateTreeView(bool fullupdate)
        {
            if (DesignMode)
                return;

            treeView.SuspendLayout();
            treeView.BeginUpdate();
            // AfterSelect is detached while nodes are cleared and rebuilt, so selection changes
            // during the rebuild do not load folders; the saved FullPath is used afterwards to
            // reselect.
            treeView.AfterSelect -= new TreeViewEventHandler(treeView_AfterSelect);

            // save off the selected path for later reselection.
            string selectedNodePath = null;
            if (treeView.SelectedNode != null)
                selectedNodePath = treeView.SelectedNode.FullPath;

            // An empty tree is rebuilt even on a partial update.
            if (fullupdate || treeView.Nodes.Count < 1)
            {
                // rebuild the tree nodes
                treeView.Nodes.Clear();
                if (m_rootFolderPaths != null)
                {
                    for (int i = 0; i < m_rootFolderPaths.Length; i++)
                    {
                        try
                        {
                            if (Directory.Exists(m_rootFolderPaths[i]))
                            {
                                // Existing node objects are reused; after a new RootFolderPaths
                                // assignment the slots are null, so new nodes are made.
                                if (m_rootNodes[i] == null)
                                    m_rootNodes[i] = new TreeNode();

                                m_rootNodes[i].Text = GetRootNodeNameBasedOnPath(m_rootFolderPaths[i]);
                                m_rootNodes[i].Tag = m_rootFolderPaths[i];
                                m_rootNodes[i].ForeColor = treeView.ForeColor;
                                m_rootNodes[i].ImageIndex = GlyphIndex;
                                m_rootNodes[i].SelectedImageIndex = GlyphIndex;
                                m_rootNodes[i].Checked = ShuffleActive;
                                if (!treeView.Nodes.Contains(m_rootNodes[i]))
                                    treeView.Nodes.Add(m_rootNodes[i]);

                                PopulateTreeViewBranch(treeView, m_rootNodes[i], m_rootFolderPaths[i],
                                    this.ShowPlaylistsInTreeView, false);
                            }
                            else
                            {
                                // Decrementing i makes the loop examine index i again, and the
                                // loop test re-reads m_rootFolderPaths.Length on each pass. For
                                // paths [A, B, C] with B missing, i goes back from 1 to 0 and then
                                // forward to 1 for the next remaining entry.
                                RemoveRootFolderIndex(ref m_rootFolderPaths, i);
                                i--;
                            }
                        }
                        catch (DirectoryNotFoundException)
                        {
                            // A folder that vanishes mid-build loses its node slot but keeps its
                            // path, so a later rebuild can try it again.
                            m_rootNodes[i] = null;
                        }
                    }
                }
            }

            if (fullupdate)  // if a full update, the current tree node has been cleared, so empty any text.
            {
                // With the handler attached first, reselecting fires AfterSelect and reloads the
                // list for the rebuilt nodes; the else branch attaches it afterwards so no event
                // fires.
                treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
                this.TreeNodePath = selectedNodePath;
            }
            else // if a less than full update, we should just reselect what was previously selected without firing events.
            {
                this.TreeNodePath = selectedNodePath;
                treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
            }

            // select first node
            if (String.IsNullOrEmpty(this.TreeNodePath) && treeView.SelectedNode == null)
            {
                // The first root is used only when nothing was reselected and the tree is not
                // empty; since the handler is attached by now, this selection loads that folder.
                if (treeView.Nodes.Count > 0)
                {
                    treeView.SelectedNode = treeView.Nodes[0];
                }
            }

            // These calls pair with SuspendLayout and BeginUpdate above; the design-mode return
            // happens before those, so they stay balanced.
            treeView.EndUpdate();
            treeView.ResumeLayout();
            treeView.Invalidate();
        }
        protected override void listView_DoubleClick(object sender, System.EventArgs e)
        {
            base.listView_DoubleClick(sender, e);
        }

        protected override void UpdateListViewItem(MediaItem mi, float percentComplete)
        {
            UpdateListViewItem(mi, percentComplete, 0);
        }

        public override void UpdateListViewItems()
        {
            UpdateListViewItems(0);
        }

		#endregion

        /// <summary>
        /// Walks the list rows under a lock on m_mediaItems, either the selected rows or all rows
        /// when selectedOnly is false. Folder rows are expanded through CollectFiles, and each
        /// available text file inside is added with no size limit. A plain row is added only if it
        /// still fits under maxTransferSize, but its estimate is always added to totalTransferSize,
        /// so the caller sees the full requested size.
        /// </summary>
        protected override string[] GetFilePathsToTransfer(bool selectedOnly, long maxTransferSize, out long totalTransferSize, bool deselectItems)
        {
            ArrayList filePaths = new ArrayList();
            totalTransferSize = 0;

            lock (m_mediaItems)
            {
                foreach (MediaManager.GUI.SNItem nItem in ListView.Items)
                {
                    if (nItem.Selected || !selectedOnly)
                    {
                        MediaItem mi = nItem.Tag as MediaItem;
                        if (mi == null)
                            continue;

                        // The estimate uses TemplateBitRate, which is always 0 here; files inside
                        // a folder row are estimated at 0 directly.
                        long estimatedSize = mi.EstimateEncodedSize(this.TemplateBitRate);

                        if (mi is MediaItemFolder)
                        {
                            System.Collections.Generic.List<string> srcFiles = new System.Collections.Generic.List<string>();
                            CollectFiles(mi.SrcFilePath, srcFiles);
                            foreach (string srcPath in srcFiles)
                            {
                                if (!MediaFile.IsTextFile(srcPath))
                                    continue;

                                MediaItem newmi = MediaItem.Import(srcPath, false);
                                // Each file is imported again, and only text items whose default
                                // media file is available are kept.
                                if (newmi != null && newmi is MediaItemText && newmi.MediaFiles.Count > 0 && newmi.MediaFiles.Default.Available)
                                {
                                    filePaths.Add(newmi.SrcFilePath);
                                    totalTransferSize += newmi.EstimateEncodedSize(0);
                                }
                            }
                        }
                        else if (mi.MediaFiles.Count > 0 && mi.MediaFiles.Default.Available)
                        {
                            // The comparison is strict. With a limit of 100, estimates of 60 then
                            // 50 add the first (100 > 60) and skip the second (100 > 110 fails),
                            // giving a total of 110. With a total of 40 and an estimate of 60, 100
                            // > 100 fails and an exact fit is skipped.
                            if (maxTransferSize > totalTransferSize + estimatedSize)
                                filePaths.Add(mi.SrcFilePath);
                            totalTransferSize += estimatedSize;
                        }

                        if (deselectItems)
                            nItem.Selected = false;
                    }
                }
            }
            string[] paths = (string[])(filePaths.ToArray(typeof(string)));
            // The list is refreshed so that rows deselected above show their new state.
            UpdateListView();
            return paths;
        }

        /// <summary>
        /// Needs both a destination and a source. Free space on the destination is the size limit,
        /// and the selected rows are deselected as they are gathered. The space check runs on the
        /// full requested total before the empty-list check, so a transfer that only partly fits
        /// can still be refused here.
        /// </summary>
        public override void TransferSelectedItems()
        {
            if(DestPath == null || SourcePath == null)
                return;

            long totalTransferSize;
            long freeSpace = (long)GetSpaceOnDest(DestPath);
            string[] files = GetFilePathsToTransfer(true, freeSpace, out totalTransferSize, true);

            if (!CheckForSpaceOnDest(DestPath, totalTransferSize))
			    return;

		    if (files.Length < 1)
			    return;

            MainForm.DeviceShadowCtrl.StartTransferOfFiles(files, null, null, true);
        }

        /// <summary>
        /// Running workers are halted before m_mediaItems is cleared. The search-results tag runs a
        /// search for text items using the search box text instead of loading a folder. An empty or
        /// nonexistent path leaves an empty list and no current folder.
        /// </summary>
        protected override void SetSourceFolderPath(string folderPath)
        {
            HaltWorkers();

            if (!String.IsNullOrEmpty(folderPath) && folderPath.Equals(ViewCtrl.SearchResultsTag))
            {
                this.m_mediaItems.Clear();
                this.CurrentFolderPath = String.Empty;
                SearchForMediaItems(searchTextBox.Text, typeof(MediaItemText));
                return;
            }

            m_mediaItems.Clear();

			if (string.IsNullOrEmpty(folderPath))
			{
				UpdateListView();
                this.CurrentFolderPath = "";
                UpdateButtonStates();
				return;
			}

			// A path may join several entries with AppConsts.ConcatPathSepChar; only the first
			// piece is checked and used as CurrentFolderPath, while the whole string is passed to
			// AddMediaItems.
			string[] splitPaths = folderPath.Split(AppConsts.ConcatPathSepChar);

			if (!Directory.Exists(splitPaths[0]) && !File.Exists(splitPaths[0]))
			{
				UpdateListView();
				this.CurrentFolderPath = "";
				UpdateButtonStates();
				return;
			}

            this.CurrentFolderPath = splitPaths[0];
            UpdateButtonStates();

            // Browsing a folder clears any search text.
            searchTextBox.Text = String.Empty;
            AddMediaItems(new string[] { folderPath }, this.FileExtensions, typeof(MediaItemText), false);
        }
        /// <summary>
        /// Text files and bookmark files are both accepted as media for this view.
        /// </summary>
        protected override bool FileIsValidMediaType(string filePath)
	    {
		    if (!MediaFile.IsTextFile(filePath) && !MediaFile.IsBookmarkFile(filePath))
			    return false;

		    return true;
	    }

        /// <summary>
        /// Recursively lists a folder through MainForm.CurrentDevice, skipping hidden or system
        /// files and subfolders. An entry whose attributes cannot be read is kept. A file is added
        /// only when MediaItem.Import returns an item, and its size is estimated at 0. Any listing
        /// failure is swallowed, so paths and totalSize keep whatever was gathered before it.
        /// </summary>
        protected override void FindAllFilesInFolder(string folderPath, ref ArrayList paths, ref long totalSize)
        {
            try
            {
                string[] foundPaths = MainForm.CurrentDevice.DirectoryGetFiles(folderPath);
                foreach (string searchPath in foundPaths)
                {
                    try
                    {
                        if ((File.GetAttributes(searchPath) & (FileAttributes.Hidden | FileAttributes.System)) != 0)
                            continue;
                    }
                    catch { }
                    if (MediaFile.IsTextFile(searchPath) || MediaFile.IsBookmarkFile(searchPath))
                    {
                        MediaItem newItem = MediaItem.Import(searchPath, true);
                        if (newItem != null)
                        {
                            paths.Add(searchPath);
                            totalSize += newItem.EstimateEncodedSize(0);
                        }
                    }
                }

                string[] foundPath2 = MainForm.CurrentDevice.DirectoryGetDirectories(folderPath);
                foreach (string searchPath in foundPath2)
                {
                    try
                    {
                        if ((File.GetAttributes(searchPath) & (FileAttributes.Hidden | FileAttributes.System)) != 0)
                            continue;
                    }
                    catch { }
                    // Recursion goes as deep as the folder nesting, and both accumulators are
                    // passed by ref so every level adds to the same list and total.
                    FindAllFilesInFolder(searchPath, ref paths, ref totalSize);
                }
            }
            catch { }
        }

        /// <summary>
        /// The menu is rebuilt on every click, with "Automatic" at position 0 and templates at
        /// positions 1 to TemplateCount, so a menu position minus one equals the template index;
        /// the check mark follows TemplateIndex.
        /// </summary>
        private void templateButton_Click(object sender, EventArgs e)
        {
            if (m_sampleTranscode == null && MainForm.Current != null && MainForm.Current.TranscodeMgr != null)
                m_sampleTranscode = MainForm.Current.TranscodeMgr.CreateJobByFileExt(".txt", ".htm");

            templateButton.MenuStrip.Items.Clear();
            ToolStripMenuItem menu_Item = new ToolStripMenuItem();
            menu_Item.Text = ResourceMgr.Main.Localized("Automatic");
            menu_Item.Checked = (-1 == TemplateIndex);
            menu_Item.Click += new EventHandler(templateMenuItem_Click);
            templateButton.MenuStrip.Items.Add(menu_Item);
            for (int i = 0; i < m_sampleTranscode.TemplateCount; i++)
            {
                string name = m_sampleTranscode.GetTemplateName(i);
                menu_Item = new ToolStripMenuItem();
                menu_Item.Text = name;
                menu_Item.Checked = (i == TemplateIndex);
                menu_Item.Click += new EventHandler(templateMenuItem_Click);
                templateButton.MenuStrip.Items.Add(menu_Item);
            }
        }

        void templateMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menu_Item = sender as ToolStripMenuItem;
            // Position 0 ("Automatic") gives -1, and position 3 gives template 2; the
            // TemplateIndex setter then stores the ID and refreshes.
            this.TemplateIndex = templateButton.MenuStrip.Items.IndexOf(menu_Item) - 1;
        }
        /// <summary>
        /// Image list index that UpdateTreeView gives root nodes for both the normal and the
        /// selected glyph.
        /// </summary>
        private static int GlyphIndex = 13;

        /// <summary>
        /// Opens a folder browser starting at the desktop. Unless it is cancelled, the chosen
        /// folder is compared case-insensitively with the existing roots, so choosing "c:\docs"
        /// when "C:\Docs" is listed adds nothing. A new existing folder is appended by growing the
        /// array by one and assigning it through RootFolderPaths.
        /// </summary>
        private void addButton_Click(object sender, System.EventArgs e)
        {
            string root = null;
            ShellHelper helper = new ShellHelper();
		    DialogResult result = helper.BrowseForFolder(this.Handle, ResourceMgr.Main.Localized("SelectTextDocumentFolder"),
			    Environment.GetFolderPath(Environment.SpecialFolder.Desktop), true, out root);
            if (result != DialogResult.Cancel)
            {
                MainForm.Current.Refresh();

                bool containsRoot = false;
                foreach (string path in this.m_rootFolderPaths)
                {
                    if (path.ToLower().Equals(root.ToLower()))
                    {
                        containsRoot = true;
                        break;
                    }
                }

                // add to the root folders.
                if (!containsRoot && Directory.Exists(root))
                {
                    int length = this.RootFolderPaths.Length;
                    string[] newList = new string[length + 1];
                    this.RootFolderPaths.CopyTo(newList, 0);
                    newList[length] = root;
                    // Going through the property re-runs its setter, which resets SourcePath to
                    // the first root, re-adds watchers for the others and allocates a fresh node
                    // array.
                    this.RootFolderPaths = newList;

                    // rebuild folder list
                    UpdateTreeView(true);

                    // select the new folder and files will be displayed when the nodes are selected.
                    SelectTreeNodeFromPath(root);
                
                    // force the new files to be refreshed.
                    this.RefreshCurrentFolder(true);
                }
            }
        }

        /// <summary>
        /// Waits for workers before anything is changed, then asks for confirmation with No as the
        /// default button. Only a node that is one of m_rootNodes, compared by reference, is
        /// removed, along with its path, the items and the list rows before the tree is rebuilt.
        /// </summary>
        protected override void RemoveShortcutButton_Click(object sender, EventArgs e)
        {
            HaltWorkersAndWaitForCompletion();
            if (m_rootNodes != null && treeView.SelectedNode != null)
            {

                string msg = String.Format(ResourceMgr.Main.Localized("AreYouSureYouNoLongerWishToViewThe_0_Folder"), treeView.SelectedNode.Text);
                if (SNMessageBoxResult.Yes != SNMessageBox.Show(this, msg, Application.ProductName,
                    SNMessageBoxButtons.YesNo, SNMessageBoxIcon.Question, SNMessageBoxDefaultButton.button2))
                    return;

                for (int i = 0; i < m_rootNodes.Length; i++)
                {
                    TreeNode curNode = m_rootNodes[i];
                    if (curNode == treeView.SelectedNode)
                    {
                        RemoveRootFolderIndex(ref m_rootFolderPaths, i);
                        this.m_mediaItems.Clear();
                        this.ListView.Items.Clear();
                        UpdateTreeView(true);
                        UpdateListView();
                        return;
                    }
                }
            }

            // The sound plays when there is no selection or the selected node is not a root node;
            // declining the confirmation returns earlier without it.
            Sony.MediaSoftware.Audio.Wave.PlaySoundEvent(".Default");
        }

        protected override void ViewCtrl_KeyDown(object sender, KeyEventArgs e)
        {
            base.ViewCtrl_KeyDown(sender, e);
        }
    }
}
