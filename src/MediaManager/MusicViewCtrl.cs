/*
 * Shows music folders as root nodes in a tree, fills the list with the music items of the selected
 * node, and collects file paths or a playlist to send to the device. Setting RootFolderPaths makes
 * the first path the source root and watches the rest. It also gives m_rootNodes one empty slot
 * per path, which UpdateTreeView fills at the same index. The encoding template chosen through
 * TemplateIndex or TemplateID sets m_encTemplateName and m_encBitRate. That bit rate then drives
 * every encoded-size estimate used for list display, space checks and transfer limits.
 * SetSourceFolderPath loads the list; UpdateButtonStates reads the selection it produces to decide
 * which actions are enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using log4net;
using Sony.MediaSoftware.Tools;
using MediaManager;
using MediaManager.Dialogs;
using MediaManager.GUI;

namespace MediaManager
{
	// Summary:
	//     Provides databound viewing and transfer of music.
    public class MusicViewCtrl : ViewCtrl
    {
        /// <summary>
        /// Sets the source root to the given path and starts watching it. If the path is not valid,
        /// the source root is cleared along with the media items and the list view.
        /// </summary>
        /// <param name="path">The path with which to assign <see cref="P:MediaManager.ViewCtrl.SourcePath"/>.</param>
        protected override void SetSrcPath(string path)
        {
            //If this isn't a valid path, set sourceRoot to null, clear everything and return.
            if (path == null || !Directory.Exists(path) || DesignMode)
            {
                // An invalid path, a missing folder or design mode all end here, so in the
                // designer the control never holds a source root.
                m_sourceRoot = null;
                // File-system notifications are switched off first, so no change event for the old
                // root can repopulate the lists after they are cleared below.
                SetWatchEventsEnabled(false);
                m_mediaItems.Clear();
                m_mediaItemsSelected.Clear();
                ListView.Items.Clear();
                // Repaints so the emptied view is drawn at once rather than at the next natural
                // paint.
                Invalidate();
                return;
            }

            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (System.Exception ex)
            {
                // A failure here is only logged; the source root is still assigned and watched
                // below.
                m_log.Error(ex.Message);
            }

            try
            {
                // The root is assigned before the watcher is added, so if AddWatcher throws,
                // m_sourceRoot still points at the new path.
                m_sourceRoot = path;
                AddWatcher(m_sourceRoot);
            }
            catch (System.Exception ex)
            {
                m_log.Error(ex.Message);
            }
        }

        #region Pub Props

        /// <summary>
        /// Setting the array rebuilds the root-node slots. The first path is assigned to SourcePath
        /// and every later path gets its own watcher. For three paths, m_rootNodes gets three empty
        /// slots, path 0 becomes the source and paths 1 and 2 are watched. A null or empty array
        /// leaves zero slots and does not change SourcePath.
        /// </summary>
        [Category("Misc")]     
        [DefaultValue(null)]
        [Browsable(true)]
        [Description("The array of paths for media sources.")]
		public string[] RootFolderPaths
		{
			get { return m_rootFolderPaths; }
			set
			{
				m_rootFolderPaths = value;
				if (DesignMode)
				{
					return;
				}

				if (m_rootFolderPaths != null && m_rootFolderPaths.Length > 0)
				{
					// A fresh array drops any earlier TreeNode objects; UpdateTreeView creates new
					// ones for each slot that is still null.
					m_rootNodes = new TreeNode[m_rootFolderPaths.Length];
					SourcePath = m_rootFolderPaths[0];
					for (int i = 1; i < m_rootFolderPaths.Length; ++i)
					{
						AddWatcher(m_rootFolderPaths[i]);
					}
				}
				else
				{
					m_rootNodes = new TreeNode[0];
				}
			}
		}

        /// <summary>
        /// Builds a transcode job from .wav to the extension configured in the application state.
        /// Each caller here wraps the result in using so it is disposed after the template query.
        /// </summary>
        public static ITranscode CreateMusicTranscoder()
        {
            return MainForm.Current.TranscodeMgr.CreateJobByFileExt(".wav", AppState.State.MusicEncodingFileExt);
        }

        /// <summary>
        /// Gets or sets the index of the encoding template to apply.
        /// Setting this also updates <see cref="P:MusicViewCtrl.TemplateID"/> and <see cref="P:MusicViewCtrl.TemplateName"/>.
        /// </summary>
        [Category("Misc")]
        [DefaultValue(-1)]
        [Browsable(true)]
        [Description("Encoding template index.")]
        public int TemplateIndex
        {
            // -1 stands for the "Automatic" choice and is also the starting value.
            get { return m_encTemplateIndex; }
            set
            {
                // The index is stored before the design-mode check, so the designer keeps the
                // value without touching the transcoder.
                m_encTemplateIndex = value;

                if (DesignMode)
                {
                    return;
                }
                
                // With music features turned off, even a non-negative index takes the automatic
                // branch, but m_encTemplateIndex keeps the value that was set.
                if (m_encTemplateIndex >= 0 && AppState.State.MusicFeaturesEnabled)
                {
                    // A temporary transcoder is asked for the template's ID, name and bit rate.
                    // For index 2, the stored ID, the button text and m_encBitRate all come from
                    // template 2.
                    using (ITranscode trans = CreateMusicTranscoder())
                    {
                        trans.SetTemplate(m_encTemplateIndex);
                        AppState.State.MusicEncodingTemplateID = trans.GetTemplateID(m_encTemplateIndex);
                        m_encTemplateName = trans.GetTemplateName(m_encTemplateIndex);
                        m_encBitRate = trans.GetTemplateBitrate(m_encTemplateIndex);
                    }
                }
                else
                {
                    // Automatic means no template ID and a bit rate of 0, which size estimates
                    // receive as the bit rate.
                    AppState.State.MusicEncodingTemplateID = null;
                    m_encTemplateName = ResourceMgr.Main.Localized("Automatic");
                    m_encBitRate = 0;
                }
                // Listeners are notified before the list refreshes; the refresh only happens when
                // visible, because the shown sizes depend on m_encBitRate.
                OnChanged(new GUIChangeEventArgs(false));
                if (Visible)
                {
                    UpdateListView();
                    UpdateButtonStates();
                }
            }
        }

        /// <summary>
        /// Gets or sets the encoding template ID. Setting this affects <see cref="P:MusicViewCtrl.TemplateIndex"/> and
        /// <see cref="P:MusicViewCtrl.TemplateName"/>.
        /// </summary>
        [Category("Misc")]
        [Browsable(false)]
        [DefaultValue(null)]
        [Description("Encoding template ID.")]
        public string TemplateID
        {
            // Yields null when no application state exists yet.
            get { return AppState.State == null ? null : AppState.State.MusicEncodingTemplateID; }
            set
            {
                if (AppState.State != null)
                {
                    // The raw value is stored first, then resolved to an index. Assigning
                    // TemplateIndex writes the ID back from the transcoder, so the stored ID ends
                    // up as the transcoder reports it, or null for the automatic case.
                    AppState.State.MusicEncodingTemplateID = value;
                    if (AppState.State.MusicEncodingTemplateID != null && AppState.State.MusicEncodingTemplateID.Length > 0)
                    {
                        using (ITranscode trans = CreateMusicTranscoder())
                        {
                            trans.SetTemplate(AppState.State.MusicEncodingTemplateID);
                            // Goes through the TemplateIndex setter, which also updates the name,
                            // the bit rate and the list; OnChanged is therefore raised once there
                            // and again below.
                            TemplateIndex = trans.GetTemplate();
                        }                        
                    }
                    else
                    {
                        // A null or empty ID maps to Automatic.
                        TemplateIndex = -1;
                    }
                }
                else
                {
                    TemplateIndex = -1;
                }
                OnChanged(new GUIChangeEventArgs(false));
                // When visible, the list is refreshed; otherwise only the button states are
                // updated.
                if (Visible)
                {
                    UpdateListView();
                }
                else
                {
                    UpdateButtonStates();
                }
            }
        }

        /// <summary>
        /// Gets the name of the current encoding template.
        /// </summary>
        [Category("Misc")]
        [Browsable(true)]
        [DefaultValue("")]
        [Description("Encoding template Name.")]
        public string TemplateName
        {
            // Set only through TemplateIndex; it holds the localized "Automatic" text once the
            // automatic branch has run.
            get { return m_encTemplateName; }
        }

        /// <summary>
        /// Gets the bit rate of the current encoding template.
        /// </summary>
        [Category("Misc")]
        [Browsable(true)]
        [DefaultValue("")]
        [Description("Encoding template BitRate.")]
        public override int TemplateBitRate
        {
            // 0 when Automatic is selected; this is the bit rate passed to EstimateEncodedSize in
            // GetFilePathsToTransfer.
            get { return m_encBitRate; }
        }

        #endregion //Pub Props

        #region Priv Vars

        /// <summary>
        /// Contains the root node paths.
        /// </summary>
        private string[] m_rootFolderPaths;
        /// <summary>
        /// -1 means Automatic; otherwise it is the transcoder's template index.
        /// </summary>
        private int m_encTemplateIndex = -1;
        private string m_encTemplateName = "";//Use an empty string so that the template button text is blank at start.
        /// <summary>
        /// Slot i holds the tree node for m_rootFolderPaths[i]; a slot is null until UpdateTreeView
        /// creates its node, or after that folder went missing.
        /// </summary>
        private TreeNode[] m_rootNodes;
		/// <summary>
		/// Bit rate of the chosen template, or 0 for Automatic; passed to every size estimate and
		/// list item update in this class.
		/// </summary>
		private int m_encBitRate;

        private SNTabButton addShortcutButton;
        private IContainer components;
        private SNTabButton removeShortcutButton;

        private static readonly ILog m_log = LogManager.GetLogger(typeof(MusicViewCtrl));
        /// <summary>
        /// Image index shared by the normal and selected image of each root folder node.
        /// </summary>
        private static int GlyphIndex = 5;

        #endregion //Priv Vars
		
        #region Priv Methods

        #region Pub Ctor

        /// <summary>
        /// Initializes a new instance of the music view control class.
        /// </summary>
        public MusicViewCtrl()
        {
            // InitializeComponent runs first, so the skin colours below replace the resource
            // colours it assigned to the extender.
            InitializeComponent();

            if (!DesignMode)
            {
                extrasButtonExtender.TextColors[0] = Properties.Resources.Skin_Button_TextColor1;
                extrasButtonExtender.TextColors[1] = Properties.Resources.Skin_Button_TextColor2;
                extrasButtonExtender.TextColors[2] = Properties.Resources.Skin_Button_TextColor3;
                extrasButtonExtender.TextColors[3] = Properties.Resources.Skin_Button_TextColor4;
            }
        }

        /// <summary>
        /// Disposes the component container when called from Dispose() and not from a finalizer,
        /// then lets the base release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the add and remove shortcut buttons and the analysis menu item, applies
        /// localized resources, and wires their click and key handlers. The two shortcut buttons
        /// are placed in the tree button panel. Layout stays suspended on every panel until the end
        /// so the many property changes cause one layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MusicViewCtrl));
            this.addShortcutButton = new MediaManager.GUI.SNTabButton();
            this.extrasButtonExtender = new MediaManager.GUI.SNButtonExtender();
            this.removeShortcutButton = new MediaManager.GUI.SNTabButton();
            this.musicAnalysisMenuItem = new System.Windows.Forms.ToolStripMenuItem();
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
            // musicAnalysisMenuItem
            // 
            this.musicAnalysisMenuItem.AutoToolTip = true;
            resources.ApplyResources(this.musicAnalysisMenuItem, "musicAnalysisMenuItem");
            this.musicAnalysisMenuItem.Name = "musicAnalysisMenuItem";
            this.musicAnalysisMenuItem.Click += new System.EventHandler(this.musicAnalysisMenuItem_Click);
            // 
            // listView
            // 
            this.listView.BackgroundAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // listGradientPanel
            // 
            this.listGradientPanel.Controls.SetChildIndex(this.searchLabel, 0);
            this.listGradientPanel.Controls.SetChildIndex(this.searchTextBox, 0);
            this.listGradientPanel.Controls.SetChildIndex(this.modeLabel, 0);
            this.listGradientPanel.Controls.SetChildIndex(this.listviewButtonPanel, 0);
            // 
            // transferButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.transferButton, false);
            resources.ApplyResources(this.transferButton, "transferButton");
            this.transferButton.TextColors = new System.Drawing.Color[0];
            this.toolTip.SetToolTip(this.transferButton, resources.GetString("transferButton.ToolTip"));
            this.transferButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
            // 
            // deleteItemButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.deleteItemButton, false);
            this.deleteItemButton.TextColors = new System.Drawing.Color[0];
            this.deleteItemButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
            // 
            // previewButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.previewButton, false);
            this.previewButton.TextColors = new System.Drawing.Color[0];
            this.previewButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
            // 
            // modeLabel
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.modeLabel, false);
            resources.ApplyResources(this.modeLabel, "modeLabel");
            this.modeLabel.TextColors = new System.Drawing.Color[0];
            // 
            // infoKeyLabel2
            // 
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
            // actionButtonExtender
            // 
            this.actionButtonExtender.TextColors = new System.Drawing.Color[0];
            // 
            // deleteFolderButton
            // 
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
            this.nameIconLabel.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("nameIconLabel.TextColors")))};
            // 
            // infoKeyLabel1
            // 
            this.infoKeyLabel1.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("infoKeyLabel1.TextColors")))};
            resources.ApplyResources(this.infoKeyLabel1, "infoKeyLabel1");
            // 
            // infoKeyLabel3
            // 
            this.infoKeyLabel3.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("infoKeyLabel3.TextColors")))};
            resources.ApplyResources(this.infoKeyLabel3, "infoKeyLabel3");
            // 
            // infoValueLabel3
            // 
            this.infoValueLabel3.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("infoValueLabel3.TextColors")))};
            resources.ApplyResources(this.infoValueLabel3, "infoValueLabel3");
            // 
            // infoValueLabel1
            // 
            this.infoValueLabel1.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("infoValueLabel1.TextColors")))};
            resources.ApplyResources(this.infoValueLabel1, "infoValueLabel1");
            // 
            // infoValueLabel2
            // 
            this.infoValueLabel2.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("infoValueLabel2.TextColors")))};
            resources.ApplyResources(this.infoValueLabel2, "infoValueLabel2");
            // 
            // mediaItemInfoLabel
            // 
            this.mediaItemInfoLabel.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("mediaItemInfoLabel.TextColors")))};
            // 
            // searchLabel
            // 
            resources.ApplyResources(this.searchLabel, "searchLabel");
            this.searchLabel.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("searchLabel.TextColors")))};
            // 
            // searchTextBox
            // 
            resources.ApplyResources(this.searchTextBox, "searchTextBox");
            // 
            // shuffleButton
            // 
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
            // addShortcutButton
            // 
            this.addShortcutButton.AutoCheck = false;
            this.addShortcutButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.addShortcutButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.extrasButtonExtender.SetDefaultBackdrop(this.addShortcutButton, false);
            resources.ApplyResources(this.addShortcutButton, "addShortcutButton");
            this.addShortcutButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_AddMusic;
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
            // templateButton
            // 
            this.extrasButtonExtender.SetDefaultBackdrop(this.templateButton, true);
            this.actionButtonExtender.SetDefaultBackdrop(this.templateButton, false);
            resources.ApplyResources(this.templateButton, "templateButton");
            this.templateButton.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors"))),
                ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors1"))),
                ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors2"))),
                ((System.Drawing.Color)(resources.GetObject("templateButton.TextColors3")))};
            this.templateButton.Click += new System.EventHandler(this.templateButton_Click);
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
            // removeShortcutButton
            // 
            this.removeShortcutButton.AutoCheck = false;
            this.removeShortcutButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.removeShortcutButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.extrasButtonExtender.SetDefaultBackdrop(this.removeShortcutButton, false);
            resources.ApplyResources(this.removeShortcutButton, "removeShortcutButton");
            this.removeShortcutButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_RemoveMusic;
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
            // MusicViewCtrl
            // 
            this.BackColor = System.Drawing.Color.Black;
            this.Name = "MusicViewCtrl";
            this.treeListPanel.ResumeLayout(false);
            this.listPanel.ResumeLayout(false);
            this.listGradientPanel.ResumeLayout(false);
            this.listGradientPanel.PerformLayout();
            this.listviewButtonPanel.ResumeLayout(false);
            this.treePanel.ResumeLayout(false);
            this.treeGradientPanel.ResumeLayout(false);
            this.treeviewButtonPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.actionButtonExtender)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.extrasButtonExtender)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Priv Overrides

        #region Priv Events

        /// <summary>
        /// Displays the music anallysis menu item.
        /// </summary>
        protected ToolStripMenuItem musicAnalysisMenuItem;

        #region Priv Event Handlers

        #region OnHandleCreated

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.HandleCreated"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // Base handling runs first, then music views switch off thumbnails in every view mode
            // and show the full info panel, unless in design mode or without application state.
            base.OnHandleCreated(e);
            
            if (!DesignMode && AppState.State != null)
            {
                ShowThumbs = false;
                ShowThumbsInGrid = false;
                ShowThumbsInList = false;
                ShowFullInfoPanel = true;
            }
        }

        #endregion

        #region musicAnalysisMenuItem_Click

        /// <summary>
        /// Performs an on-device anayslsis of the selected audio files.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void musicAnalysisMenuItem_Click(object sender, EventArgs e)
        {
            // Folders and single music files are gathered into separate lists because the analysis
            // job takes them as separate arguments.
            List<string> requiresMediaAnalysis = new List<string>();
            List<string> requiresFolderAnalysis = new List<string>();

            string folderPath;
            MediaItemMusic mim;

            foreach (MediaItem mi in m_mediaItemsSelected)
            {
                if (mi is MediaItemFolder)
                {
                    // A folder item is identified by its default media file's source path; an
                    // empty path is skipped.
                    folderPath = mi.MediaFiles.Default.SrcFilePath;
                    if (!String.IsNullOrEmpty(folderPath))
                    {
                        requiresFolderAnalysis.Add(folderPath);
                    }
                }
                else if ((mim = mi as MediaItemMusic) != null)
                {
                    // Note: Shift + Right click to force menu option even if maf file exists
                    if ((mim.SMFMF == null || (ModifierKeys & Keys.Shift) != 0)
                        && !mim.Opaque
                        && !mim.IsDRMProtected
                        && File.Exists(mim.SrcFilePath)
                        )
                    {
                        // A file qualifies when its SMFMF value is null, or Shift is held. It must
                        // also not be opaque or DRM protected, and must still exist on disk.
                        requiresMediaAnalysis.Add(mim.SrcFilePath);
                    }
                }
            }

            if (requiresFolderAnalysis.Count > 0 || requiresMediaAnalysis.Count > 0)
            {
                // A job starts only if at least one folder or file qualified; otherwise the click
                // does nothing.
                MainForm.Current.StartMusicAnalysisJob(requiresFolderAnalysis.ToArray(), requiresMediaAnalysis.ToArray(), MediaFile.MusicExtensions, true);
            }
        }

        #endregion

        #endregion

        #region listViewContextMenuStrip_Opened

        /// <summary>
        /// Shows or hides the <see cref="F:MediaManager.MusicViewCtrl.musicAnalysisMenuItem"/> menu item depending
        /// on what's selected in the list view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void listViewContextMenuStrip_Opened(object sender, EventArgs e)
        {
            // Base handling runs first so the menu already holds the shared items when the
            // analysis entry is added.
            base.listViewContextMenuStrip_Opened(sender, e);

            if (AppState.State.MusicAnalysisEnabledOnDevice)
            {
                // The Contains check keeps the entry from being added again every time the menu
                // opens.
                if (!listViewContextMenuStrip.Items.Contains(musicAnalysisMenuItem))
                {
                    listViewContextMenuStrip.Items.Add(musicAnalysisMenuItem);
                }

                if (m_mediaItemsSelected != null && m_mediaItemsSelected.Count > 0)
                {
                    // This uses the same test as the click handler, minus the file-existence
                    // check. For example, a selection holding a DRM-protected track and a folder
                    // enables the entry because of the folder.
                    bool selectionCanBeAnalyzed = false;
                    MediaItemMusic mim;

                    foreach (MediaItem mi in m_mediaItemsSelected) 
                    {
                        mim = mi as MediaItemMusic;

                        // Note: Shift + Right click to force menu option even if maf file exists
                        if (mi is MediaItemFolder ||
                            (mim != null && (mim.SMFMF == null || (ModifierKeys & Keys.Shift) != 0) && !mim.Opaque && !mim.IsDRMProtected))
                        {
                            selectionCanBeAnalyzed = true;
                            break;
                        }
                    }

                    musicAnalysisMenuItem.Enabled = selectionCanBeAnalyzed;
                }
                else
                {
                    // With nothing selected, the entry stays visible but disabled.
                    musicAnalysisMenuItem.Enabled = false;
                }
            }
        }

        #endregion
        #region UpdateButtonStates

        protected override void UpdateButtonStates()
        {
            // Base states are set first and then overridden for music views.
            base.UpdateButtonStates();
            if(DesignMode)
            {
                return;
            }
            templateButton.Text = m_encTemplateName;
            // Shuffle needs some free space on the device; zero or less disables it.
            shuffleButton.Enabled = MainForm.Current.DeviceFreeSpace > 0 ? true : false;


            // Three counters are built from the selection. numMediaFilesAvail counts files that
            // can be transferred and numMediaItemFoldersAvail counts folders with any media
            // available. numMediaItemsWithAnyAvail counts items that can be previewed.
            bool thereAreSelectedListItems = m_mediaItemsSelected.Count > 0;
            if (thereAreSelectedListItems || treeView.SelectedNode != null)
            {
                int numMediaFilesAvail = 0;
                int numMediaItemsWithAnyAvail = 0;
                int numMediaItemFoldersAvail = 0;

                foreach (MediaItem mi in m_mediaItemsSelected)
                {
                    if (mi is MediaItemFolder)
                    {
                        numMediaItemFoldersAvail += mi.AnyMediaAvailable ? 1 : 0;
                    }
                    else if (!(mi.RequiresTranscode && AppState.State.IsLiteFeatureSet)
                            && (!(mi is MediaItemVideo) || AppState.State.VideoFeaturesEnabled)
                            && (!(mi is MediaItemMusic) || AppState.State.MusicFeaturesEnabled)
                        )
                    {
                        // Protected files count for transfer only when the device supports WMDRM
                        // and the license is acquired and allows copying to a device.
                        if (mi.LicenseInfo.IsDRMProtected)
                        {
                            if (MainForm.CurrentDevice.SupportsWMDRM() &&
                                mi.LicenseInfo.IsAcquired &&
                                mi.LicenseInfo.CopyToDeviceAllowed)
                            {
                                numMediaFilesAvail += mi.MediaFiles.Count;
                            }

                            if (mi.LicenseInfo.IsAcquired && !mi.LicenseInfo.IsPlayable)
                            {
                                // An acquired license that cannot be played skips the item
                                // entirely, so it is not counted for preview either.
                                continue;
                            }
                            numMediaItemsWithAnyAvail += mi.AnyMediaComplete ? 1 : 0;
                        }
                        else
                        {
                            // Unprotected item: all its media files count for transfer. For
                            // example, one plain item with two files plus one folder with media
                            // gives 2 files and 1 folder.
                            numMediaFilesAvail += mi.MediaFiles.Count;
                            numMediaItemsWithAnyAvail += mi.AnyMediaComplete ? 1 : 0;
                        }
                    }
                    else
                    {
                        numMediaItemsWithAnyAvail += mi.AnyMediaComplete ? 1 : 0;
                    }
                }

                // CurrentFolderPath can name a file when SetSourceFolderPath was given a file
                // path; that file then counts as transferable by itself.
                bool currentFolderIsFile = File.Exists(CurrentFolderPath);
                bool thereAreListItemsToTransfer = numMediaFilesAvail > 0 || numMediaItemFoldersAvail > 0 || currentFolderIsFile;

                // The TransferEnabled property and the button are kept equal; transfer also needs
                // an existing destination folder.
                transferButton.Enabled = TransferEnabled = thereAreListItemsToTransfer && !String.IsNullOrEmpty(DestPath) && Directory.Exists(DestPath);
                previewButton.Enabled = m_mediaItemsSelected.Count > 0 && numMediaItemsWithAnyAvail > 0;
                // Items shown under a playlist node cannot be deleted from here.
                deleteItemButton.Enabled = m_mediaItemsSelected.Count > 0 && !IsTreeNodeAPlaylist(treeView.SelectedNode);
            }
            else
            {
                //Irregardless, it can't be played, and there are no 
                //files in the list view to transfer, so we disable the
                //transfer button.
                deleteItemButton.Enabled = false;
                // With no list selection and no tree node, preview and transfer are both off.
                previewButton.Enabled = false;
                transferButton.Enabled = TransferEnabled = false;
            }
            //In music views, the add button is for adding new sources
            //for transfer, an absolutely vital feature. It should never
            //be disabled.
            addShortcutButton.Enabled = true;


            //It should be accessible if there is a selected node that is a root node.
            //It is assumed that if it's a root node, it will exist.
            try
            {
                // Only a top-level node, with no parent, whose folder exists can be removed as a
                // shortcut. Any exception leaves the button's previous state.
                removeShortcutButton.Enabled = treeView.SelectedNode != null && treeView.SelectedNode.Parent == null && SelectedTreeNodeFolderExists();
            }
            catch //Just incase there are any threading exceptions...
            {
            }

            //The create and delete folder functions are NOT compatible with non-root nodes, since we can't easily keep track of
            //indices in dynamically generated tabs.
            if (treeView.SelectedNode != null && SelectedTreeNodeFolderExists())
            {
                // This step must come after the remove-shortcut step: delete folder is disabled
                // exactly when remove shortcut is enabled, so a root folder can only be removed,
                // never deleted.
                createFolderButton.Enabled = true;
                deleteFolderButton.Enabled = !removeShortcutButton.Enabled;
            }
            else
            {
                // No selected node, or its folder no longer exists, so no folder operations are
                // offered.
                createFolderButton.Enabled = false;
                deleteFolderButton.Enabled = false;
            }
        }

        #endregion

        #region UpdateTreeView

        /// <summary>
        /// Rebuilds root nodes when asked, or when the tree is empty. The selected node is kept by
        /// its full path and selected again afterwards.
        /// </summary>
        protected override void UpdateTreeView(bool fullupdate)
        {
            if (DesignMode)
            {
                return;
            }

            treeView.SuspendLayout();
            treeView.BeginUpdate();
            // The selection handler is detached so that clearing and rebuilding nodes does not
            // fire it; it is attached again below.
            treeView.AfterSelect -= new TreeViewEventHandler(treeView_AfterSelect);

            string currentSelectedNodePath = null;
            if (treeView.SelectedNode != null)
            {
                // FullPath is saved because the node objects may be replaced by the rebuild.
                currentSelectedNodePath = treeView.SelectedNode.FullPath;
            }

            // A partial update on a non-empty tree skips the rebuild and only restores the
            // selection.
            if (fullupdate || treeView.Nodes.Count < 1)
            {
                // A rebuild also clears the search text and the info panel, since the old search
                // and shown item no longer apply.
                treeView.Nodes.Clear();
                searchTextBox.Text = String.Empty;
                UpdateInfoPanel(null);
                if (m_rootFolderPaths != null)
                {
                    for (int i = 0; i < m_rootFolderPaths.Length; i++)
                    {
                        try
                        {
                            // A root folder that no longer exists gets no node but keeps its slot
                            // and its path.
                            if (Directory.Exists(m_rootFolderPaths[i]))
                            {
                                // An existing node in the slot is reused; a new one is made only
                                // for a null slot.
                                if (m_rootNodes[i] == null)
                                {
                                    m_rootNodes[i] = new TreeNode();
                                }
                                TreeNode t = m_rootNodes[i];
                                t.Text = GetRootNodeNameBasedOnPath(m_rootFolderPaths[i]);
                                // The tag holds the folder path, which PopulateTreeViewBranch
                                // receives as the branch root.
                                t.Tag = m_rootFolderPaths[i];
                                t.ForeColor = treeView.ForeColor;
                                t.ImageIndex = GlyphIndex;
                                t.SelectedImageIndex = GlyphIndex;
                                // Root nodes are checked to match whether shuffle is active.
                                t.Checked = ShuffleActive;

                                if (!treeView.Nodes.Contains(t))
                                {
                                    treeView.Nodes.Add(t);
                                }
                                PopulateTreeViewBranch(treeView, t, (string)t.Tag, ShowPlaylistsInTreeView, fullupdate);
                            }
                        }
                        catch (DirectoryNotFoundException)
                        {
                            // A folder that vanished during population loses its node; the next
                            // rebuild creates a new one if it returns.
                            m_rootNodes[i] = null;
                        }
                    }
                }
            }

            if (fullupdate)
            {
                // On a full update, the handler is attached before the old path is selected again,
                // so that selection goes through treeView_AfterSelect and reloads the list.
                treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
                TreeNodePath = currentSelectedNodePath;
            }
            else
            {
                // On a partial update, the path is selected again before the handler is attached,
                // so the list is not reloaded.
                TreeNodePath = currentSelectedNodePath;
                treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
            }

            // If no path could be restored, the first root node is selected.
            if (string.IsNullOrEmpty(TreeNodePath) && treeView.SelectedNode == null && treeView.Nodes.Count > 0)
            {
                treeView.SelectedNode = treeView.Nodes[0];
            }

            // Updates and layout are resumed in reverse order of suspension, then the tree is
            // repainted.
            treeView.EndUpdate();
            treeView.ResumeLayout();
            treeView.Invalidate();
        }

        #endregion

        #region UpdateColumns and UpdateListViewItems

        protected override void UpdateColumns()
        {
            // Columns are rebuilt only when the count is not five, so later calls keep the
            // existing music columns.
            if (listView.Columns.Count != 5)
            {
                listView.Columns.Clear();
                listView.Columns.AddRange(
                    new SNColumn[] {
                            new SNColumn{
								Name = "Name", Text = ResourceMgr.Main.Localized("Title"), Width = 200, CheckBoxes = false,
                                ImageIndex = -1, TextAlignment = ContentAlignment.MiddleLeft,
                                ActivatedEmbeddedType = EActivatedEmbeddedTypes.None,
                                Comparer = new MediaItemNameCompare(), NumericSort = false
                            },
                            new SNColumn{
                                Name = "Artist", Text = ResourceMgr.Main.Localized("Artist"), Width = 100, CheckBoxes = false, 
                                ImageIndex = -1, TextAlignment = ContentAlignment.MiddleCenter, 
                                ActivatedEmbeddedType = EActivatedEmbeddedTypes.None,
                                Comparer = new MediaItemArtistCompare(), NumericSort = false
                            },
                            new SNColumn{
                                Name = "Album", Text = ResourceMgr.Main.Localized("Album"), Width = 100, CheckBoxes = false,
                                ImageIndex = -1, TextAlignment = ContentAlignment.MiddleCenter,
                                ActivatedEmbeddedType = EActivatedEmbeddedTypes.None,
                                Comparer = new MediaItemAlbumCompare(), NumericSort = false
                            },
                            new SNColumn{
								Name = "RuntimeString", Text = ResourceMgr.Main.Localized("Length"), Width = 80, CheckBoxes = false, 
                                ImageIndex = -1, TextAlignment = ContentAlignment.MiddleCenter,
                                ActivatedEmbeddedType = EActivatedEmbeddedTypes.None,
                                Comparer = new MediaItemRuntimeCompare(), NumericSort = false
                            },
                            new SNColumn{
                                Name = "SrcFileSize", Text = ResourceMgr.Main.Localized("Size"), Width = 80, CheckBoxes = false,
                                ImageIndex = -1, TextAlignment = ContentAlignment.MiddleCenter,
                                ActivatedEmbeddedType = EActivatedEmbeddedTypes.None,
                                Comparer = new MediaItemEncodedSizeCompare(), NumericSort = false
                            }
                    }
                );
                // Name is column 0; size and progress share column 4, so transfer progress is
                // drawn in the Size column.
                m_nameColumn = 0;
                m_sizeColumn = 4;
                m_progressColumn = 4;
                // A layout pass is forced so the new column widths are applied to the current
                // bounds.
                PerformLayout(this, "Bounds");
            }
        }

		/// <summary>
		/// The current template bit rate is supplied so a single item's shown size matches the
		/// chosen encoding.
		/// </summary>
		protected override void UpdateListViewItem( MediaItem mi, float percentComplete )
		{
			UpdateListViewItem( mi, percentComplete, m_encBitRate );
		}

		/// <summary>
		/// The same bit rate is used when all items are refreshed.
		/// </summary>
		public override void UpdateListViewItems()
		{
			UpdateListViewItems( m_encBitRate );
		}

        #endregion

        #region GetFilePathsToTransfer

        /// <summary>
        /// Collects paths under a size limit: maxTransferSize of 0 or less means no limit.
        /// totalTransferSize receives the estimated size of every eligible item, including items
        /// left out because of the limit.
        /// </summary>
        protected override string[] GetFilePathsToTransfer(bool selectedOnly, long maxTransferSize, out long totalTransferSize, bool deselectItems)
        {
            ArrayList paths = new ArrayList();
            totalTransferSize = 0;

            long totalEstBitRate = 0;

			// A current folder path that is a file is always included first, outside the size
			// limit.
			if ( File.Exists( CurrentFolderPath ) )
			{
				paths.Add( CurrentFolderPath );
			}

			// The list is walked while m_mediaItems is locked, so the item set does not change
			// during the walk.
			lock ( m_mediaItems )
			{
				foreach ( MediaManager.GUI.SNItem item in ListView.Items )
				{
					if ( ( item.Selected || !selectedOnly ) && item.Tag is MediaItem )
					{
						MediaItem mediaItem = item.Tag as MediaItem;

						long estimatedEncodedSize = mediaItem.EstimateEncodedSize( TemplateBitRate );

						// Folders are expanded recursively; every available music file in them is
						// added without any size-limit check.
						if ( mediaItem is MediaItemFolder )
						{
							List<string> allFiles = new List<string>();
							CollectFiles( mediaItem.SrcFilePath, allFiles );
							foreach ( string file in allFiles )
							{
								if ( MediaFile.IsMusicFile( file ) )
								{
									MediaItem mi = MediaItem.Import( file, false );
									if ( mi != null )
									{
										if ( mi.MediaFiles.Count > 0 && mi.MediaFiles.Default.Available )
										{
											paths.Add( mi.SrcFilePath );
											totalTransferSize += mi.EstimateEncodedSize( m_encBitRate );
										}
									}
								}
							}
						}
						else if ( mediaItem.MediaFiles.Count > 0 && mediaItem.MediaFiles.Default.Available )
						{
							// Strict greater-than: with a limit of 100 and items of 60, 50 and 30,
							// 60 is taken (100 > 60), 50 is skipped (100 > 110 fails) and 30 is
							// taken (100 > 90). That gives 90 accepted and 140 reported in
							// totalTransferSize.
							if ( maxTransferSize <= 0 || maxTransferSize > (totalEstBitRate + estimatedEncodedSize) )
							{
								paths.Add( mediaItem.SrcFilePath );
								totalEstBitRate += estimatedEncodedSize;
							}
							totalTransferSize += estimatedEncodedSize;
						}

						if ( deselectItems )
						{
							// Items are deselected as they are processed when the caller asks, and
							// the list is refreshed below to show it.
							item.Selected = false;
						}
					}
				}
			}

            string[] filepaths = (string[])paths.ToArray(typeof(string));
            UpdateListView();

            return filepaths;
        }

        #endregion

        #region TransferSelectedItems

        public override void TransferSelectedItems()
        {
            // Without both a destination and a source nothing is transferred.
            if (DestPath == null || SourcePath == null)
            {
                return;
            }

            long transferSize;
            // The free space on the destination is the size limit for a shuffle or search
            // playlist.
            long devSpaceAvail = (long)GetSpaceOnDest(DestPath);

            string[] serialPaths = null;

            // Shuffle and search nodes are sent as one playlist built from the selected items, not
            // as separate files.
            if (treeView.SelectedNode == m_shuffleNode || treeView.SelectedNode == m_searchNode)
            {
                string playlistName;
                if (treeView.SelectedNode == m_shuffleNode)
                {
                    playlistName = m_shuffleTypeString;
                    lock (m_mediaItems)
                    {
                        // Shuffle items are sorted with MediaItemIDHashCompare before the playlist
                        // is created.
                        m_mediaItems.Sort(new MediaItemIDHashCompare());
                    }
                }
                else
                {
                    playlistName = String.Format(ResourceMgr.Main.Localized("SearchPlaylist_0"), m_searchString);
                }
                serialPaths = new string[] { CreatePlaylistFromSelectedItems(playlistName, true, true, devSpaceAvail, out transferSize) };
            }
            else
            {
                // A normal folder selection collects selected items with no size limit and
                // deselects them.
                serialPaths = GetFilePathsToTransfer(true, 0, out transferSize, true);
            }

            // The space check runs before the empty check and uses the estimated size reported
            // above.
            if (!CheckForSpaceOnDest(DestPath, transferSize))
            {
                return;
            }

            if (serialPaths == null || serialPaths.Length < 1)
            {
                return;
            }

            if (treeView.SelectedNode == m_shuffleNode || treeView.SelectedNode == m_searchNode)
            {
                //A few things to do before starting the transfer: since the user selected the Shuffle
                //or the Search while in the music service, we should select the ROOT
                //node, and remove the shuffle and search nodes.
                treeView.SelectedNode = (treeView.Nodes[0] as TreeNode);
                // The first root node is selected before the shuffle and search nodes are removed,
                // so the selection never rests on a removed node.
                if (m_searchNode != null)
                {
                    treeView.Nodes.Remove(m_searchNode);
                }
                if (m_shuffleNode != null)
                {
                    treeView.Nodes.Remove(m_shuffleNode);
                }
            }

			// The collected paths are handed to the device control to start the transfer.
			MainForm.DeviceShadowCtrl.StartTransferOfFiles( serialPaths, null, null, true );
        }

        #endregion

        #region SetSourceFolderPath, FileIsValidMediaType, FindAllFilesInFolder

        protected override void SetSourceFolderPath(string folderPath)
        {
            // Background work for the previous folder is halted before the item list is cleared
            // and refilled.
            HaltWorkers();

            if (!String.IsNullOrEmpty(folderPath))
            {
                // A search has no single folder, so the current path is cleared and the search
                // text fills the list with music items.
                if (folderPath.Equals(ViewCtrl.SearchResultsTag))
                {
                    //Since there is no single path which represents the search, we clear
                    //the CurrentFolderPath, and add the search results directly to
                    //the list view control.
                    m_mediaItems.Clear();
                    CurrentFolderPath = string.Empty;
                    SearchForMediaItems(searchTextBox.Text, typeof(MediaItemMusic));
                    return;
                }
                else if (folderPath.Equals(ViewCtrl.ShuffleResultsTag))
                {
                    //Same thing goes for the shuffle results. There is just too much paranoia
                    //to allow the list view to stay synchronized when files are deleted without
                    //cleanup operations.
                    CurrentFolderPath = string.Empty;
                    // Shuffle results are rebuilt from the stored seed and shuffle type, again
                    // with no current folder path.
                    ShuffleMediaItems(m_shuffleSeed, typeof(MediaItemMusic), m_shuffleType);
                    return;
                }
            }

            m_mediaItems.Clear();

            // An empty path leaves an empty list with no current folder.
            if (String.IsNullOrEmpty(folderPath))
            {
                UpdateListView();
                CurrentFolderPath = "";
                UpdateButtonStates();
                return;
            }

            //Could be a multi-file.
            string[] files = folderPath.Split(AppConsts.ConcatPathSepChar);
            // Only the first entry is checked. For a value holding "a.mp3" and "b.mp3" joined by
            // the separator, files[0] is "a.mp3" and becomes CurrentFolderPath.
            if (!Directory.Exists(files[0]) && !File.Exists(files[0]))
            {
                UpdateListView();
                CurrentFolderPath = "";
                UpdateButtonStates();
                return;
            }

            //We give the folder path to the current folder. This allows changes in sub folders
            //or the files in this folder to trigger an event.
            CurrentFolderPath = files[0];
            UpdateButtonStates();

            searchTextBox.Text = string.Empty;
            // The search text is cleared first, then every entry is added as music items filtered
            // by FileExtensions.
            AddMediaItems(files, FileExtensions, typeof(MediaItemMusic), false);
        }

        protected override bool FileIsValidMediaType(string filePath)
        {
            //Music views only accept music files.
            if (!MediaFile.IsMusicFile(filePath))
            {
                // Every non-music file is rejected; the only test is MediaFile.IsMusicFile.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks a folder tree through the device's directory calls and adds each music file to
        /// paths. Its size, estimated at the current template bit rate, is added to totalSize.
        /// </summary>
        protected override void FindAllFilesInFolder(string folderPath, ref ArrayList paths, ref long totalSize)
        {
            try
            {
                string[] filepaths = MainForm.CurrentDevice.DirectoryGetFiles(folderPath);

                foreach (string filepath in filepaths)
                {
                    try
                    {
                        // If the attributes cannot be read, the file is still considered, because
                        // the exception is swallowed and processing continues.
                        if ((File.GetAttributes(filepath) & (FileAttributes.Hidden | FileAttributes.System)) != 0)
                        {
                            continue; // Skip any system/hidden files (i.e. folder.jpg)
                        }
                    }
                    catch
                    {
                    }
                    if (MediaFile.IsMusicFile(filepath))
                    {
                        MediaItem mi = MediaItem.Import(filepath, true);
                        // A file is added only when import succeeds and yields a music item, so
                        // other media with a music extension are left out.
                        if (mi != null && mi.MediaType == EMediaType.EMediaType_Music)
                        {                            
                            paths.Add(filepath);
                            totalSize += mi.EstimateEncodedSize( m_encBitRate );
                        }
                    }
                }

                string[] dirpaths = MainForm.CurrentDevice.DirectoryGetDirectories(folderPath);
                foreach (string dirpath in dirpaths)
                {
                    try
                    {
                        if ((File.GetAttributes(dirpath) & (FileAttributes.Hidden | FileAttributes.System)) != 0)
                        {
                            continue; // Skip any system/hidden dirs (i.e. Incoming)
                        }
                    }
                    catch
                    {
                    }
                    // Subfolders are handled by recursion with the same lists and running total.
                    FindAllFilesInFolder(dirpath, ref paths, ref totalSize);
                }
            }
            catch
            {
                //Some exceptions are ok here, since GetFiles() and GetDirectories() on "System Volume Information"
                //is NOT allowed whatsoever, throws UnauthorizedAccessException. Device errors are ignored as well.
            }
        }

        #endregion

        #endregion //Overrides

        #endregion //Priv Event Handlers

        #endregion //Priv Methods

        #region Priv Event Handlers

        #region templateButton_Click and subitems

        private void templateButton_Click(object sender, EventArgs e)
        {
            // The menu is rebuilt on every click, so enabled states and the checked mark match the
            // transcoder and TemplateIndex at that moment.
            using (ITranscode transcoder = CreateMusicTranscoder())
            {
                templateButton.MenuStrip.Items.Clear();

                // Entry 0 is always Automatic, checked when TemplateIndex is -1.
                ToolStripMenuItem tmi = new ToolStripMenuItem();
                tmi.Text = ResourceMgr.Main.Localized("Automatic");
                tmi.Checked = (-1 == TemplateIndex);
                tmi.Click += new EventHandler(templateMenuItem_Click);
                templateButton.MenuStrip.Items.Add(tmi);

                // Template i becomes menu entry i + 1; disabled templates are listed but cannot be
                // chosen.
                for (int i = 0; i < transcoder.TemplateCount; ++i)
                {
                    string name = transcoder.GetTemplateName(i);
                    tmi = new ToolStripMenuItem();
                    tmi.Text = name;
                    tmi.Checked = (i == TemplateIndex);
                    tmi.Click += new EventHandler(templateMenuItem_Click);
                    tmi.Enabled = transcoder.IsTemplateEnabled(i);
                    templateButton.MenuStrip.Items.Add(tmi);
                }
            }
        }

        private void templateMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            // Subtracting one maps the menu back to the template index: entry 0 gives -1
            // (Automatic) and entry 3 gives template 2. This relies on the layout built in
            // templateButton_Click.
            TemplateIndex = templateButton.MenuStrip.Items.IndexOf(item) - 1;
        }

        #endregion

        #region addButton_Click

        private void addButton_Click(object sender, EventArgs e)
        {
            string dir;
            ShellHelper shell = new ShellHelper();
            // The folder browser opens at the desktop; any result other than Cancel is taken as a
            // chosen folder.
            DialogResult dr = shell.BrowseForFolder(Handle, ResourceMgr.Main.Localized("SelectMusicFolder"), Environment.GetFolderPath(Environment.SpecialFolder.Desktop), true, out dir);
            if (dr != DialogResult.Cancel)
            {
                // The main form is repainted after the dialog closes, before the slower tree work
                // below.
                MainForm.Current.Refresh();
                bool alreadyAdded = false;
                foreach (string addedDir in m_rootFolderPaths)
                {
                    // Duplicates are found by a case-insensitive comparison of whole paths.
                    if (addedDir.ToLower().Equals(dir.ToLower()))
                    {
                        alreadyAdded = true;
                        break;
                    }
                }
                if (!alreadyAdded && Directory.Exists(dir))
                {
                    int currentNumDirs = RootFolderPaths.Length;
                    string[] tmp = new string[currentNumDirs + 1];
                    RootFolderPaths.CopyTo(tmp, 0);
                    tmp[currentNumDirs] = dir;
                    // Assigning through the setter makes new root-node slots and assigns
                    // SourcePath again from the first path. The full tree update below then
                    // creates a node for every root, including the new one.
                    RootFolderPaths = tmp;
                    
                    UpdateTreeView(true);
                    SelectTreeNodeFromPath(dir);

                    RefreshCurrentFolder(true);

                    // An index job is started for the new folder only, with the view's file
                    // extensions.
                    MainForm.Current.StartSearchIndexJob(true, new string[] { dir }, FileExtensions, DateTime.MinValue.AddDays(1));
                }
            }
        }

        #endregion

        #region RemoveShortcutButton_Click

        protected override void RemoveShortcutButton_Click(object sender, EventArgs e)
        {
            // Workers are halted and awaited before the root list is changed, so none still reads
            // a folder being removed.
            HaltWorkersAndWaitForCompletion();

            if (m_rootNodes != null && treeView.SelectedNode != null)
            {
                string message = String.Format(ResourceMgr.Main.Localized("AreYouSureYouNoLongerWishToViewThe_0_Folder"), treeView.SelectedNode.Text);
                // The default button is No, so pressing Enter keeps the folder.
                if (SNMessageBoxResult.Yes != SNMessageBox.Show(this, message, Application.ProductName,
                    SNMessageBoxButtons.YesNo, SNMessageBoxIcon.Question, SNMessageBoxDefaultButton.button2))
                {
                    return;
                }
                for (int i = 0; i < m_rootNodes.Length; i++)
                {
                    TreeNode t = m_rootNodes[i];
                    // The selected node is matched by reference against the root slots; index i is
                    // the path removed from m_rootFolderPaths.
                    if (t == treeView.SelectedNode)
                    {
                        //Remove this root node path from then index.
                        RemoveRootFolderIndex(ref m_rootFolderPaths, i);
                        //It's really a shame to lose the root node, but, it can't be added
                        //to tabs more than once, and when we need to do a full update, such
                        //as when adding new folders, we really have no other way to recover
                        //the removed index, apart from some cumbersome scheme.

                        m_mediaItems.Clear();
                        ListView.Items.Clear();
                        // Items and list are cleared before a full tree rebuild, so nothing from
                        // the removed folder stays visible.
                        UpdateTreeView(true);
                        UpdateListView();

                        return;
                    }
                }
            }            

            // Reached when nothing is selected, m_rootNodes is null, or the selection is not a
            // root node; the default system sound is played. Answering No returns earlier without
            // sound.
            Sony.MediaSoftware.Audio.Wave.PlaySoundEvent(".Default");
        }

        #endregion

        #region ViewCtrl_KeyDown

        protected override void ViewCtrl_KeyDown(object sender, KeyEventArgs e)
        {
            // Hands the key event unchanged to the base handler; InitializeComponent wires this
            // method to the buttons' KeyDown events.
            base.ViewCtrl_KeyDown(sender, e);
        }

        #endregion

        #region listView_DoubleClick and OnKeyDown

        protected override void listView_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicks are handled entirely by the base view.
            base.listView_DoubleClick(sender, e);
        }

        #endregion

        #endregion //Priv Event Handlers
    }
}
