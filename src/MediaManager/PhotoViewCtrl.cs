/*
 * Displays photo folders in a tree and their photos in a list, and handles encoding template
 * choice, rotation and gathering of files to transfer. Assigning RootFolderPaths sets the first
 * path as SourcePath and adds watchers for the rest. UpdateTreeView then builds one root node per
 * existing folder, reusing m_rootNodes, which is kept index for index with m_rootFolderPaths.
 * TemplateIndex asks a short-lived transcode job for the template's ID, name and bitrate; that
 * bitrate drives the size estimates in the list and in transfers. Rotation runs either inline or
 * as a job with a progress dialog, with watch events off until it ends.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Text;

using log4net;

using MediaManager.GUI;
using MediaManager.Dialogs;
using Sony.MediaSoftware.Tools;

namespace MediaManager
{
	public class PhotoViewCtrl : MediaManager.ViewCtrl
	{
		// Logging
        private static readonly ILog m_log = LogManager.GetLogger(typeof(PhotoViewCtrl));
		/// <summary>
		/// Used as both ImageIndex and SelectedImageIndex of every root node that UpdateTreeView
		/// builds.
		/// </summary>
		private static int GlyphIndex = 6;
		#region Public Properties
		[   Description("The array of paths for media sources."),
		DefaultValue(null),
		Category("Misc"),
		Browsable(true)]
		public string[] RootFolderPaths
		{
			get{return m_rootFolderPaths;}
			// Outside design mode, every assignment makes a new m_rootNodes array of matching
			// length and drops any nodes built before, so UpdateTreeView creates fresh root nodes
			// on its next full rebuild. Null or an empty array gives a zero-length node array and
			// changes neither SourcePath nor watchers.
			set
			{
				m_rootFolderPaths = value;
				if(!DesignMode)
				{
					if(m_rootFolderPaths != null && m_rootFolderPaths.Length > 0)
					{
						m_rootNodes = new TreeNode[m_rootFolderPaths.Length];
						SourcePath = m_rootFolderPaths[0];
						// Wire up the file watch for all root nodes after the first one.
						// The first one is watched through the source path.
						for(int i = 1 ; i < m_rootFolderPaths.Length ; i++)
						{
							AddWatcher(m_rootFolderPaths[i]);
						}
						
					}
					else
						m_rootNodes = new TreeNode[0];
				}
			}
		}
		private string[] m_rootFolderPaths;
		/// <summary>
		/// Holds the root TreeNode for the folder at the same index in m_rootFolderPaths. A slot
		/// stays null until UpdateTreeView fills it, and is set back to null when populating that
		/// folder throws DirectoryNotFoundException.
		/// </summary>
		private TreeNode[] m_rootNodes;

		[	Description("Encoding template index."),
		Browsable(true),
		DefaultValue(-1),
		Category("Misc")]
		public int TemplateIndex
		{
			get{return m_encTemplateIndex;}
			// An index of -1 or less means automatic: the stored template ID is cleared, the name
			// becomes the localized "Automatic" and the bitrate is 0. Any other index is resolved
			// through a temporary ".bmp" transcode job, which is disposed afterwards. The change
			// is then announced with OnChanged, and the list is redrawn so sizes reflect the new
			// bitrate.
			set 
			{
				m_encTemplateIndex = value;
				if(!DesignMode)
				{
					if(m_encTemplateIndex >= 0)
					{
						ITranscode trxcode = MainForm.Current.TranscodeMgr.CreateJobByFileExt(".bmp", AppState.State.PhotoEncodingFileExt);
						trxcode.SetTemplate(m_encTemplateIndex);
						AppState.State.PhotoEncodingTemplateID = trxcode.GetTemplateID(m_encTemplateIndex);
						m_encTemplateName = trxcode.GetTemplateName(m_encTemplateIndex);
						m_encBitRate = trxcode.GetTemplateBitrate(m_encTemplateIndex);
						trxcode.Dispose();
					}
					else
					{
						AppState.State.PhotoEncodingTemplateID = null;
						m_encTemplateName = ResourceMgr.Main.Localized("Automatic");
						m_encBitRate = 0;
					}
				OnChanged(new GUIChangeEventArgs(false));
				if(Visible)
					{
					UpdateListView();
					UpdateButtonStates();
					}
				}
			}
		}
		/// <summary>
		/// Starts as automatic, but m_encTemplateName stays empty until TemplateIndex is first
		/// assigned.
		/// </summary>
		private int m_encTemplateIndex = -1;

		[	Description("Encoding template ID."), 
		Browsable(false),
		DefaultValue(null),
		Category("Misc")]
		public string TemplateID
		{
			get{return ((AppState.State == null) ? null : AppState.State.PhotoEncodingTemplateID);}
			// The ID is resolved to an index through a transcode job and then assigned to
			// TemplateIndex. That setter writes PhotoEncodingTemplateID again with the ID the job
			// reports for that index. Null, an empty string or a missing AppState all fall back to
			// -1, so OnChanged is raised both inside TemplateIndex and again here.
			set 
			{
				if(AppState.State != null)
				{
					AppState.State.PhotoEncodingTemplateID = value;
					if(AppState.State.PhotoEncodingTemplateID != null && AppState.State.PhotoEncodingTemplateID.Length > 0)
					{
						ITranscode trxcode = MainForm.Current.TranscodeMgr.CreateJobByFileExt(".bmp", AppState.State.PhotoEncodingFileExt);
						trxcode.SetTemplate(AppState.State.PhotoEncodingTemplateID);
						TemplateIndex = trxcode.GetTemplate();
						trxcode.Dispose();
					}
					else
					{
						TemplateIndex = -1;
					}
				}
				else
				{
					TemplateIndex = -1;
				}
				OnChanged(new GUIChangeEventArgs(false));
				if(Visible)
					UpdateListView();
				else
					UpdateButtonStates();
			}
		}

		[	Description("Encoding template Name."),
		Browsable(true),
		DefaultValue(""),
		Category("Misc")]
		public string TemplateName{ get { return m_encTemplateName; } }
		private string m_encTemplateName = "";

		[	Description("Encoding template BitRate."),
		Browsable(true),
		DefaultValue(""),
		Category("Misc")]
		public override int TemplateBitRate{ get { return m_encBitRate; } }
		private int m_encBitRate;
		#endregion

		#region Constructor/Destructors/Component Designer generated code
		/// <summary>
		/// Outside design mode, the first four extras-extender text colors are overwritten with
		/// skin colors. This replaces the resource colors that InitializeComponent loaded just
		/// before.
		/// </summary>
		public PhotoViewCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			if(!DesignMode)
			{
				extrasButtonExtender.TextColors[0] = Properties.Resources.Skin_Button_TextColor1;
				extrasButtonExtender.TextColors[1] = Properties.Resources.Skin_Button_TextColor2;
				extrasButtonExtender.TextColors[2] = Properties.Resources.Skin_Button_TextColor3;
				extrasButtonExtender.TextColors[3] = Properties.Resources.Skin_Button_TextColor4;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private MediaManager.GUI.SNButton rotateLeftButton;
		private MediaManager.GUI.SNButton rotateRightButton;
		private MediaManager.GUI.SNButton showGridButton;
		private MediaManager.GUI.SNTabButton addShortcutButton;
		private MediaManager.GUI.SNTabButton removeShortcutButton;
		private MediaManager.GUI.SNButton showRowsButton;
		/// <summary>
		/// Adds the four list-header buttons and the two shortcut buttons to inherited panels and
		/// wires their handlers. Each SetChildIndex(..., 0) moves a control to the front, so the
		/// last one moved ends up topmost.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PhotoViewCtrl));
			this.addShortcutButton = new MediaManager.GUI.SNTabButton();
			this.showRowsButton = new MediaManager.GUI.SNButton();
			this.showGridButton = new MediaManager.GUI.SNButton();
			this.rotateRightButton = new MediaManager.GUI.SNButton();
			this.rotateLeftButton = new MediaManager.GUI.SNButton();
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
			// listGradientPanel
			// 
			this.listGradientPanel.Controls.Add(this.rotateLeftButton);
			this.listGradientPanel.Controls.Add(this.rotateRightButton);
			this.listGradientPanel.Controls.Add(this.showRowsButton);
			this.listGradientPanel.Controls.Add(this.showGridButton);
			this.listGradientPanel.Controls.SetChildIndex(this.searchLabel, 0);
			this.listGradientPanel.Controls.SetChildIndex(this.searchTextBox, 0);
			this.listGradientPanel.Controls.SetChildIndex(this.showGridButton, 0);
			this.listGradientPanel.Controls.SetChildIndex(this.showRowsButton, 0);
			this.listGradientPanel.Controls.SetChildIndex(this.rotateRightButton, 0);
			this.listGradientPanel.Controls.SetChildIndex(this.rotateLeftButton, 0);
			this.listGradientPanel.Controls.SetChildIndex(this.templateButton, 0);
			this.listGradientPanel.Controls.SetChildIndex(this.modeLabel, 0);
			this.listGradientPanel.Controls.SetChildIndex(this.listviewButtonPanel, 0);
			// 
			// transferButton
			// 
			this.actionButtonExtender.SetDefaultBackdrop(this.transferButton, true);
			this.extrasButtonExtender.SetDefaultBackdrop(this.transferButton, false);
			resources.ApplyResources(this.transferButton, "transferButton");
			this.transferButton.TextColors = new System.Drawing.Color[0];
			this.toolTip.SetToolTip(this.transferButton, resources.GetString("transferButton.ToolTip"));
			this.transferButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
			// 
			// deleteItemButton
			// 
			this.actionButtonExtender.SetDefaultBackdrop(this.deleteItemButton, true);
			this.extrasButtonExtender.SetDefaultBackdrop(this.deleteItemButton, false);
			resources.ApplyResources(this.deleteItemButton, "deleteItemButton");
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
			// actionButtonExtender
			// 
			this.actionButtonExtender.TextColors = new System.Drawing.Color[] {
																				  ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors"))),
																				  ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors1"))),
																				  ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors2"))),
																				  ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors3")))};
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
			resources.ApplyResources(this.infoKeyLabel3, "infoKeyLabel3");
			this.infoKeyLabel3.TextColors = new System.Drawing.Color[] {
																		   ((System.Drawing.Color)(resources.GetObject("infoKeyLabel3.TextColors")))};
			// 
			// infoValueLabel3
			// 
			this.extrasButtonExtender.SetDefaultBackdrop(this.infoValueLabel3, false);
			this.actionButtonExtender.SetDefaultBackdrop(this.infoValueLabel3, false);
			this.infoValueLabel3.Tag = "FrameSizeString";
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
			this.addShortcutButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_AddPhoto;
			this.addShortcutButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.addShortcutButton.Name = "addShortcutButton";
			this.addShortcutButton.TabPanel = null;
			this.addShortcutButton.TextColors = new System.Drawing.Color[] {
																			   ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors"))),
																			   ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors1"))),
																			   ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors2"))),
																			   ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors3")))};
			this.toolTip.SetToolTip(this.addShortcutButton, resources.GetString("addShortcutButton.ToolTip"));
			this.addShortcutButton.Click += new System.EventHandler(this.AddShortcutButton_Click);
			this.addShortcutButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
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
																			((System.Drawing.Color)(resources.GetObject("showRowsButton.TextColors3"))),
																			((System.Drawing.Color)(resources.GetObject("showRowsButton.TextColors4"))),
																			((System.Drawing.Color)(resources.GetObject("showRowsButton.TextColors5"))),
																			((System.Drawing.Color)(resources.GetObject("showRowsButton.TextColors6"))),
																			((System.Drawing.Color)(resources.GetObject("showRowsButton.TextColors7")))};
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
																			((System.Drawing.Color)(resources.GetObject("showGridButton.TextColors3"))),
																			((System.Drawing.Color)(resources.GetObject("showGridButton.TextColors4"))),
																			((System.Drawing.Color)(resources.GetObject("showGridButton.TextColors5"))),
																			((System.Drawing.Color)(resources.GetObject("showGridButton.TextColors6"))),
																			((System.Drawing.Color)(resources.GetObject("showGridButton.TextColors7")))};
			this.toolTip.SetToolTip(this.showGridButton, resources.GetString("showGridButton.ToolTip"));
			this.showGridButton.UseVisualStyleBackColor = false;
			this.showGridButton.WordWrap = false;
			this.showGridButton.Click += new System.EventHandler(this.showGridButton_Click);
			// 
			// rotateRightButton
			// 
			resources.ApplyResources(this.rotateRightButton, "rotateRightButton");
			this.rotateRightButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.rotateRightButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.extrasButtonExtender.SetDefaultBackdrop(this.rotateRightButton, false);
			this.actionButtonExtender.SetDefaultBackdrop(this.rotateRightButton, false);
			this.rotateRightButton.EdgeBottom = 12;
			this.rotateRightButton.EdgeLeft = 6;
			this.rotateRightButton.EdgeRight = 9;
			this.rotateRightButton.EdgeTop = 8;
			this.rotateRightButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_RotateR;
			this.rotateRightButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.rotateRightButton.Name = "rotateRightButton";
			this.rotateRightButton.PadBottom = 2;
			this.rotateRightButton.PadRight = 2;
			this.rotateRightButton.TextColors = new System.Drawing.Color[] {
																			   ((System.Drawing.Color)(resources.GetObject("rotateRightButton.TextColors")))};
			this.toolTip.SetToolTip(this.rotateRightButton, resources.GetString("rotateRightButton.ToolTip"));
			this.rotateRightButton.UseVisualStyleBackColor = false;
			this.rotateRightButton.WordWrap = false;
			this.rotateRightButton.Click += new System.EventHandler(this.rotateRightButton_Click);
			// 
			// rotateLeftButton
			// 
			resources.ApplyResources(this.rotateLeftButton, "rotateLeftButton");
			this.rotateLeftButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.rotateLeftButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.extrasButtonExtender.SetDefaultBackdrop(this.rotateLeftButton, false);
			this.actionButtonExtender.SetDefaultBackdrop(this.rotateLeftButton, false);
			this.rotateLeftButton.EdgeBottom = 12;
			this.rotateLeftButton.EdgeLeft = 6;
			this.rotateLeftButton.EdgeRight = 9;
			this.rotateLeftButton.EdgeTop = 8;
			this.rotateLeftButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_RotateL;
			this.rotateLeftButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.rotateLeftButton.Name = "rotateLeftButton";
			this.rotateLeftButton.PadBottom = 2;
			this.rotateLeftButton.PadRight = 2;
			this.rotateLeftButton.TextColors = new System.Drawing.Color[] {
																			  ((System.Drawing.Color)(resources.GetObject("rotateLeftButton.TextColors")))};
			this.toolTip.SetToolTip(this.rotateLeftButton, resources.GetString("rotateLeftButton.ToolTip"));
			this.rotateLeftButton.UseVisualStyleBackColor = false;
			this.rotateLeftButton.WordWrap = false;
			this.rotateLeftButton.Click += new System.EventHandler(this.rotateLeftButton_Click);
			// 
			// removeShortcutButton
			// 
			this.removeShortcutButton.AutoCheck = false;
			this.removeShortcutButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.removeShortcutButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.actionButtonExtender.SetDefaultBackdrop(this.removeShortcutButton, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.removeShortcutButton, false);
			resources.ApplyResources(this.removeShortcutButton, "removeShortcutButton");
			this.removeShortcutButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_RemovePhoto;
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
			// PhotoViewCtrl
			// 
			this.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(this, "$this");
			this.Name = "PhotoViewCtrl";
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

		#region Protected/Virtual/Override
		/// <summary>
		/// A null path, or design mode, clears the source root, turns watch events off and empties
		/// both item collections and the list. Otherwise a missing directory is created. Failures
		/// are only logged, and the watcher is still attempted even if creation failed.
		/// </summary>
		protected override void SetSrcPath(string path)
		{
			if(path == null || DesignMode)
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
				try
				{
					if(!System.IO.Directory.Exists(path))
						System.IO.Directory.CreateDirectory(path);
				}
				catch(Exception ex)
				{
					m_log.Error(ex.Message);
				}
				try
				{
					m_sourceRoot = path;
					AddWatcher(m_sourceRoot);
				}
				catch(Exception ex)
				{
					m_log.Error(ex.Message);
				}
			}
		}

		/// <summary>
		/// The base update runs first, so the settings below override whatever it set for these
		/// buttons.
		/// </summary>
		protected override void UpdateButtonStates()
		{
			base.UpdateButtonStates();

			if(DesignMode)
				return;
			
			// Encoding template button
			templateButton.Text = m_encTemplateName;

			// Transfer button
			bool anySelected = (m_mediaItemsSelected.Count > 0);
			// count sums media files across selected non-folder items, and folderCount counts
			// selected folders that report available media. For example, two selected photos with
			// one file each plus one available folder give count 2 and folderCount 1. That enables
			// transfer, but only count enables preview and rotation, so a selection of folders
			// alone can be transferred but not rotated.
			if(anySelected || treeView.SelectedNode != null)
			{
				int count = 0;
				int filecount = 0;
				int folderCount = 0;
				foreach(MediaItem mi in m_mediaItemsSelected)
				{
					if(mi is MediaItemFolder)
					{
						folderCount += mi.AnyMediaAvailable ? 1 : 0;
					}
					else if(mi.MediaFiles != null)
					{
						count += mi.MediaFiles.Count;
						filecount += mi.AnyMediaComplete ? 1 : 0;
					}
				}
				// CurrentFolderPath can name a file, since SetSourceFolderPath accepts an existing
				// file as well as a directory. Transfer also needs DestPath to be a non-empty
				// existing directory.
				bool enabled = ((count > 0 || folderCount > 0) || File.Exists(CurrentFolderPath));
				transferButton.Enabled = TransferEnabled = enabled && !String.IsNullOrEmpty(DestPath) && Directory.Exists(DestPath);
				previewButton.Enabled = (count > 0);
				rotateLeftButton.Enabled = (count > 0);
				rotateRightButton.Enabled = (count > 0);
				deleteItemButton.Enabled = (m_mediaItemsSelected.Count > 0 && !IsTreeNodeAPlaylist(treeView.SelectedNode));
			}
			else
			{
				rotateLeftButton.Enabled = false;
				rotateRightButton.Enabled = false;
				deleteItemButton.Enabled = false;
				previewButton.Enabled = false;
				transferButton.Enabled = TransferEnabled = false;
			}

			// Left panel buttons
			addShortcutButton.Enabled = true;
			// Removing a shortcut is only offered for a top-level node whose folder exists. Any
			// exception is swallowed and leaves the button's previous state.
			try{ removeShortcutButton.Enabled = (treeView.SelectedNode != null) ? (treeView.SelectedNode.Parent == null && SelectedTreeNodeFolderExists()) : false;}
			catch{}
			if(treeView.SelectedNode != null && SelectedTreeNodeFolderExists())
			{
				createFolderButton.Enabled = true;
				// The two buttons exclude each other, so a root folder can be dropped from view
				// but not deleted from here.
				deleteFolderButton.Enabled = !removeShortcutButton.Enabled;
			}
			else
			{
				createFolderButton.Enabled = false;
				deleteFolderButton.Enabled = false;
			}
		}
	
		/// <summary>
		/// AfterSelect is unhooked while the tree is rebuilt, and the selected node's FullPath is
		/// saved so the selection can be restored afterwards. Removing a handler that is not
		/// subscribed does nothing, so the later += leaves exactly one subscription.
		/// </summary>
		protected override void UpdateTreeView(bool fullupdate)
		{
			if(DesignMode)
				return;
			
			treeView.SuspendLayout();
			treeView.BeginUpdate();
			treeView.AfterSelect -= new TreeViewEventHandler(this.treeView_AfterSelect);

			string newTreePath = null;
			if(treeView.SelectedNode != null)
				newTreePath = treeView.SelectedNode.FullPath;
			
			// The tree is only rebuilt on a full update or when it is empty. Folders that do not
			// exist are skipped, so the tree can hold fewer roots than m_rootFolderPaths.
			if(fullupdate || treeView.Nodes.Count < 1)
			{
				treeView.Nodes.Clear();
				if(m_rootFolderPaths != null)
				{
					for(int i = 0 ; i < m_rootFolderPaths.Length; i++)
					{
						try
						{
							if(Directory.Exists(m_rootFolderPaths[i]))
							{
								if(m_rootNodes[i] == null)
									m_rootNodes[i] = new TreeNode();
								TreeNode root = m_rootNodes[i];
								root.Text = GetRootNodeNameBasedOnPath(m_rootFolderPaths[i]);
								root.Tag = m_rootFolderPaths[i];
								root.ForeColor = treeView.ForeColor;
								root.ImageIndex = GlyphIndex;
								root.SelectedImageIndex = GlyphIndex;
								root.Checked = ShuffleActive;

								if(!treeView.Nodes.Contains(root))
									treeView.Nodes.Add(root);
								PopulateTreeViewBranch(treeView, root, (string)root.Tag, ShowPlaylistsInTreeView, fullupdate);
							}
						}
						catch(DirectoryNotFoundException){m_rootNodes[i] = null;} // This just means the root node doesn't exist.
					}
				}
			}
			
			// On a full update the handler is hooked again before the selection is restored, so
			// restoring it runs treeView_AfterSelect. On a partial update the selection is
			// restored while the handler is still off.
			if(fullupdate)
			{
				treeView.AfterSelect += new TreeViewEventHandler(this.treeView_AfterSelect);
				TreeNodePath = newTreePath;
			}
			else
			{
				TreeNodePath = newTreePath;
				treeView.AfterSelect += new TreeViewEventHandler(this.treeView_AfterSelect);
			}
			// When no path could be restored and nothing is selected, the first root is selected.
			if(string.IsNullOrEmpty(TreeNodePath) && treeView.SelectedNode == null && treeView.Nodes.Count > 0)
				treeView.SelectedNode = treeView.Nodes[0];
			
			treeView.EndUpdate();
			treeView.ResumeLayout();
			treeView.Invalidate();
		}
	
		/// <summary>
		/// The column count marks the current mode: one column for the thumbnail grid, three for
		/// rows. Columns are rebuilt only when the count does not match ShowThumbsInGrid, so
		/// repeated calls leave existing columns alone. In grid mode m_sizeColumn is -1 and
		/// progress shows in the name column.
		/// </summary>
		protected override void UpdateColumns()
		{
			if(ShowThumbsInGrid && ListView.Columns.Count != 1)
			{
				ListView.Columns.Clear();
			
				SNColumn nameCol = new SNColumn();
				nameCol.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
				nameCol.CheckBoxes = false;
				nameCol.ImageIndex = -1;
				nameCol.Name = "Name";
				nameCol.NumericSort = false;
				nameCol.Text = ResourceMgr.Main.Localized("Title");
				nameCol.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
				nameCol.Width = 125;
				nameCol.Comparer = new MediaItemNameCompare();
			
				ListView.Columns.AddRange(new SNColumn[]{nameCol});
			
				m_nameColumn = 0;
				m_sizeColumn = -1;
				m_progressColumn = 0;
			}
			else if(!ShowThumbsInGrid && ListView.Columns.Count != 3)
			{
				ListView.Columns.Clear();
			
				SNColumn nameCol = new SNColumn();
				SNColumn dateCol = new SNColumn();
				SNColumn sizeCol = new SNColumn();
				nameCol.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
				nameCol.CheckBoxes = false;
				nameCol.ImageIndex = -1;
				nameCol.Name = "Name";
				nameCol.NumericSort = false;
				nameCol.Text = ResourceMgr.Main.Localized("Title");
				nameCol.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
				nameCol.Width = 200;
				nameCol.Comparer = new MediaItemNameCompare();
				dateCol.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
				dateCol.CheckBoxes = false;
				dateCol.ImageIndex = -1;
				dateCol.Name = "LastModifyDateString";
				dateCol.NumericSort = false;
				dateCol.Text = ResourceMgr.Main.Localized("Date");
				dateCol.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
				dateCol.Width = 90;
				dateCol.Comparer = new MediaItemDateCompare();
				sizeCol.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
				sizeCol.CheckBoxes = false;
				sizeCol.ImageIndex = -1;
				sizeCol.Name = "SrcFileSize";
				sizeCol.NumericSort = false;
				sizeCol.Text = ResourceMgr.Main.Localized("Size");
				sizeCol.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
				sizeCol.Width = 80;
				sizeCol.Comparer = new MediaItemEncodedSizeCompare();
			
				ListView.Columns.AddRange(new SNColumn[]{nameCol, dateCol, sizeCol});
			
				m_nameColumn = 0;
				m_sizeColumn = 2;
				m_progressColumn = 2;

				PerformLayout(this, "Bounds");
			}
		}
		
		/// <summary>
		/// Passes m_encBitRate to the base overload so the item's size estimate matches the chosen
		/// template.
		/// </summary>
		protected override void UpdateListViewItem(MediaItem mi, float percentComplete)
		{
			base.UpdateListViewItem(mi, percentComplete, m_encBitRate);
		}
		public override void UpdateListViewItems()
		{
			this.UpdateListViewItems(m_encBitRate);
		}

		/// <summary>
		/// Walks every list item, or only selected ones when selectedOnly is set. Plain items add
		/// all their media file paths only while the cap allows, yet totalTransferSize counts every
		/// item, so the caller can tell how much did not fit. With a cap of 8 and items estimated
		/// at 4 and 4, the second is left out because 8 &gt; 8 is false, while the total still
		/// reaches 8. A cap of 0 or less means no limit.
		/// </summary>
		protected override string[] GetFilePathsToTransfer(bool selectedOnly, long maxTransferSize, out long totalTransferSize, bool deselectItems)
		{
			ArrayList paths = new ArrayList();
			totalTransferSize = 0;
			long mediaTransferSize = 0;
			
			lock(m_mediaItems)
			{
				foreach(SNItem slvi in ListView.Items)
				{
					if(!(slvi.Selected || !selectedOnly))
						continue;
				
					MediaItem mi = slvi.Tag as MediaItem;
					
					if(mi == null)
						continue;
					
					long miSize = mi.EstimateEncodedSize(TemplateBitRate);
					
					// If it's a folder, search it for all photos and add them to the path list
					if(mi is MediaItemFolder)
					{
						// Folder contents are gathered without applying maxTransferSize and are
						// sized with m_encBitRate, not with miSize. Unreadable folders are skipped.
						List<string> allfiles = new List<string>();
						CollectFiles(mi.SrcFilePath, allfiles);
						foreach(string path in allfiles)
						{
							if(MediaFile.IsPhotoFile(path))
							{
								MediaItem item = MediaItem.Import(path, false);
								if(item != null && item is MediaItemPhoto && item.MediaFiles.Count > 0 && item.MediaFiles.Default.Available)
								{
									paths.Add(item.SrcFilePath);
									totalTransferSize += item.EstimateEncodedSize(m_encBitRate);
								}
							}
						}
					}
					// Otherwise, just add the media item's file
					else if(mi.MediaFiles.Count > 0 && mi.MediaFiles.Default.Available)
					{
						if(maxTransferSize <= 0 || maxTransferSize > mediaTransferSize + miSize)
						{
							foreach(MediaFile mf in mi.MediaFiles)
								paths.Add(mf.SrcFilePath);
							mediaTransferSize += miSize;
						}
						totalTransferSize += miSize;
					}
				
					if(deselectItems)
						slvi.Selected = false;
				}
			}
			
			// The list is refreshed after the walk so that any deselection made above is shown.
			string[] arr = (string[])paths.ToArray(typeof(string));
			
			UpdateListView();
			
			return arr;
		}

		/// <summary>
		/// Background workers are halted before m_mediaItems is cleared. folderPath may hold
		/// several paths joined by AppConsts.ConcatPathSepChar. Only the first is checked for
		/// existence and becomes CurrentFolderPath, but all of them are passed to AddMediaItems.
		/// </summary>
		protected override void SetSourceFolderPath(string folderPath)
		{
			HaltWorkers();
			// The search-results tag replaces folder loading with a photo search on the current
			// search box text.
			if(!String.IsNullOrEmpty(folderPath) && folderPath.Equals(SearchResultsTag))
			{
				m_mediaItems.Clear();
				CurrentFolderPath = String.Empty;
				SearchForMediaItems(searchTextBox.Text, typeof(MediaItemPhoto));
			}
			else
			{
				m_mediaItems.Clear();
				if(String.IsNullOrEmpty(folderPath))
				{
					UpdateListView();
					CurrentFolderPath = "";
					UpdateButtonStates();
				}
				else
				{
					string[] folderPaths = folderPath.Split(AppConsts.ConcatPathSepChar);
					if(!Directory.Exists(folderPaths[0]) && !File.Exists(folderPaths[0]))
					{
						UpdateListView();
						CurrentFolderPath = "";
						UpdateButtonStates();
					}
					else
					{
						// Set the current folder path to the first path
						CurrentFolderPath = folderPaths[0];
						
						UpdateButtonStates();
						
						// Clear the search box
						searchTextBox.Text = String.Empty;
						
						// Populate the media items with the paths
						AddMediaItems(folderPaths, FileExtensions, typeof(MediaItemPhoto), false);
					}
				}
			}
		}

		/// <summary>
		/// Only the photo-file test from MediaFile decides validity here.
		/// </summary>
		protected override bool FileIsValidMediaType(string filePath)
		{
			if(!MediaFile.IsPhotoFile(filePath))
				return false;
			
			return true;
		}
			
		/// <summary>
		/// Recurses through the current device's file listing. Hidden or system files and folders
		/// are skipped, and an attribute read that fails counts as not hidden. A file is added only
		/// if it imports as a photo, sized with m_encBitRate. The outer catch drops the rest of a
		/// folder that fails partway but keeps paths added before the failure.
		/// </summary>
		protected override void FindAllFilesInFolder(string folderPath, ref ArrayList paths, ref long totalSize)
		{
			try
			{
				string[] filePaths = MainForm.CurrentDevice.DirectoryGetFiles(folderPath);
				foreach(string filePath in filePaths)
				{
					try
					{
						FileAttributes fa = File.GetAttributes(filePath);
						if((fa & (FileAttributes.Hidden | FileAttributes.System)) > 0)
							continue;
					}
					catch(Exception){}
				
					if(MediaFile.IsPhotoFile(filePath))
					{
						MediaItem mi = MediaItem.Import(filePath, true);
						if(mi != null && mi.MediaType == EMediaType.EMediaType_Photo)
						{
							paths.Add(filePath);
							totalSize += mi.EstimateEncodedSize(m_encBitRate);
						}
					}
				}
			
				// Search sub folders for files too
				string[] folderPaths = MainForm.CurrentDevice.DirectoryGetDirectories(folderPath);
				foreach(string path in folderPaths)
				{
					try
					{
						FileAttributes fa = File.GetAttributes(path);
						if((fa & (FileAttributes.Hidden | FileAttributes.System)) > 0)
							continue;
					}
					catch(Exception){}
				
					FindAllFilesInFolder(path, ref paths, ref totalSize);
				}
			}
			catch{}
		}
		#endregion

		#region Private members
		/// <summary>
		/// The menu is rebuilt on every click. Position 0 is Automatic, and template i sits at
		/// position i + 1.
		/// </summary>
		private void templateButton_Click(object sender, EventArgs e)
		{
			ITranscode trxcode = MainForm.Current.TranscodeMgr.CreateJobByFileExt(".bmp", AppState.State.PhotoEncodingFileExt);
			
			templateButton.MenuStrip.Items.Clear();

			ToolStripMenuItem item;
			item = new ToolStripMenuItem();
			item.Text = ResourceMgr.Main.Localized("Automatic");
			item.Checked = -1 == TemplateIndex;
			item.Click += new EventHandler(this.templateMenuItem_Click);
			templateButton.MenuStrip.Items.Add(item);
			
			// Can't make a frame larger than the device's max photo size, so iterate a finite amount of frame sizes
			int count = (int)Math.Min(AppState.State.DeviceMaxPhotoMultiplier, trxcode.TemplateCount);
			// Because width and height times (i + 1) only grow with i, the templates that pass
			// form a prefix. For example, with a 320x240 display, a 1280x960 maximum and count 5,
			// i = 0..3 pass and i = 4 fails at 1600. That prefix is what lets
			// templateMenuItem_Click map a menu position straight to a template index.
			for(int i = 0 ; i < count ; i++)
			{
				// Only offer this template if its frame size fits within the max photo frame size
				if(AppState.State.DeviceDisplaySize.Width * (i + 1) <= AppState.State.DeviceMaxPhotoFrameSize.Width && AppState.State.DeviceDisplaySize.Height * (i + 1) <= AppState.State.DeviceMaxPhotoFrameSize.Height)
				{
					string frameSizeInfo = trxcode.GetTemplateName(i);
					item = new ToolStripMenuItem();
					item.Text = frameSizeInfo;
					item.Checked = (i == TemplateIndex);
					item.Click += new EventHandler(this.templateMenuItem_Click);
					item.Enabled = trxcode.IsTemplateEnabled(i);
					templateButton.MenuStrip.Items.Add(item);
				}
			}
			trxcode.Dispose();
		}

		private void templateMenuItem_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item = sender as ToolStripMenuItem;
			// Subtracting 1 turns menu position 0 (Automatic) into -1 and position k into template
			// k - 1.
			TemplateIndex = templateButton.MenuStrip.Items.IndexOf(item) - 1;
		}

		/// <summary>
		/// Any dialog result other than Cancel continues. Duplicates are detected
		/// case-insensitively through ToLower. A new folder is appended and assigned through
		/// RootFolderPaths so the node array and watchers are set up again, then the tree is fully
		/// rebuilt, the new folder is selected and reloaded.
		/// </summary>
		private void AddShortcutButton_Click(object sender, System.EventArgs e)
		{
			string path;
			ShellHelper sh = new ShellHelper();
			DialogResult result = sh.BrowseForFolder(Handle, ResourceMgr.Main.Localized("SelectPhotoFolder"), System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop), true, out path);
			if(result != DialogResult.Cancel)
			{
				MainForm.Current.Refresh();
				bool exists = false;
				foreach(string str in m_rootFolderPaths)
				{
					if(str.ToLower().Equals(path.ToLower()))
					{
						exists = true;
						break;
					}
				}
				if(!exists && Directory.Exists(path))
				{
					int index = RootFolderPaths.Length;
					string[] paths = new string[index + 1];
					RootFolderPaths.CopyTo(paths, 0);
					paths[index] = path;
					RootFolderPaths = paths;
				
					UpdateTreeView(true);
					SelectTreeNodeFromPath(path);
					RefreshCurrentFolder(true);
				}
			}
		}

		/// <summary>
		/// Workers are stopped before asking, and the confirmation defaults to No. The selected
		/// node is matched by reference against m_rootNodes, so only a root node is removed. Only
		/// m_rootFolderPaths is passed to RemoveRootFolderIndex.
		/// </summary>
		protected override void RemoveShortcutButton_Click(System.Object sender, System.EventArgs e)
		{
			HaltWorkersAndWaitForCompletion();
			if(m_rootNodes != null && treeView.SelectedNode != null)
			{
				string msg = String.Format(ResourceMgr.Main.Localized("AreYouSureYouNoLongerWishToViewThe_0_Folder"), treeView.SelectedNode.Text);
				if(SNMessageBoxResult.Yes != SNMessageBox.Show(this, msg, Application.ProductName,
					SNMessageBoxButtons.YesNo, SNMessageBoxIcon.Question, SNMessageBoxDefaultButton.button2))
					return;

				for(int i = 0 ; i < m_rootNodes.Length ; i++)
				{
					TreeNode root = m_rootNodes[i];
					if(root == (TreeNode)treeView.SelectedNode)
					{
						RemoveRootFolderIndex(ref m_rootFolderPaths, i);
						m_mediaItems.Clear();
						ListView.Items.Clear();
						UpdateTreeView(true);
						UpdateListView();
						return;
					}
				}
			}
			
			// Reached when nothing is selected or the selected node is not a root. Declining the
			// confirmation returns earlier, without a sound.
			Sony.MediaSoftware.Audio.Wave.PlaySoundEvent(".Default");
		}
	
		#region Photo Rotation
		/// <summary>
		/// Non-null while a rotation job started with a progress dialog exists; RotateJob_Completed
		/// clears it.
		/// </summary>
		private MediaItemPhotoRotateJob m_rotateJob;
		protected void RotateJob_Progress(IJob job)
		{
			UpdateListView();
		}
		protected void RotateJob_Completed(IJob job)
		{
			m_rotateJob = null;
		}
		
		/// <summary>
		/// The selection is rebuilt from the list under the m_mediaItems lock, keeping only
		/// selected items that have media files. Watch events stay off until both rotation paths
		/// finish and are turned back on at the end.
		/// </summary>
		private void RotateSelectedPhotos(bool clockwise, bool showProgressDlg)
		{
            // wait for any previous rotate job to complete before rotating again.
            if (m_rotateJob != null) {
                m_rotateJob.WaitForCompletion();
            }

			// Save the value of the cursor
			//Capture the current cursor
			Cursor currentCursor = Cursor.Current;
			//Set the cursor as the hourglass
			Cursor.Current = Cursors.WaitCursor;

			SetWatchEventsEnabled(false);
			lock(m_mediaItems)
			{
				m_mediaItemsSelected.Clear();
				for(int i = 0 ; i < ListView.Items.Count ; i++)
				{
					SNItem item = ListView.Items[i];
					
					MediaItem mi = item.Tag as MediaItem;
					if(mi != null && mi.MediaFiles.Count > 0 && item.Selected)
						m_mediaItemsSelected.Add(mi);
				}
			}

			if(showProgressDlg)
			{
				m_rotateJob = new MediaItemPhotoRotateJob(Name, this, m_mediaItemsSelected, clockwise);
				// Delegate.Combine chains these handlers after any handlers the job already has,
				// so list refreshes happen on each progress report.
				m_rotateJob.ProgressHandler = (JobProgressHandler)Delegate.Combine(m_rotateJob.ProgressHandler, new JobProgressHandler(this.RotateJob_Progress));
				m_rotateJob.CompleteHandler = (JobCompleteHandler)Delegate.Combine(m_rotateJob.CompleteHandler, new JobCompleteHandler(this.RotateJob_Completed));
				//Return the cursor to normal
				Cursor.Current = currentCursor;
				m_rotateJob.ProgressTime = TimeSpan.FromSeconds(0.5);
				JobProgressDlg dlg = new JobProgressDlg(m_rotateJob);
				dlg.CancelText = ResourceMgr.Main.Localized("Stop");
				dlg.TitleText = ResourceMgr.Main.Localized("RotatingPhotos");
				dlg.MessageText = ResourceMgr.Main.Localized("RotatingYourPhotos");
				dlg.ShowDialog(this);
				dlg.Dispose();
				dlg = null;
			
				MainForm.Current.Update();
			}
			else
			{
				// Clockwise rotates 90 degrees and counter-clockwise 270. The first failure shows
				// a message and stops the remaining photos, while photos already rotated stay
				// rotated.
				foreach(MediaItem mi in m_mediaItemsSelected)
				{
					MediaItemPhoto photoItem = mi as MediaItemPhoto;
					if(photoItem != null)
					{
						try
						{
							if(clockwise) photoItem.RotateImage(RotateFlipType.Rotate90FlipNone);
							else photoItem.RotateImage(RotateFlipType.Rotate270FlipNone);
						}
						catch(Exception ex)
						{
							string msg = String.Format(ResourceMgr.Main.Localized("UnableToRotatePhoto_0_1"), photoItem.Name, ex.Message);
							SNMessageBox.Show(this, msg, Application.ProductName,
								SNMessageBoxButtons.OK, SNMessageBoxIcon.Error, SNMessageBoxDefaultButton.button1);

							break;
						}
					}
				}

				//Return the cursor to normal
				Cursor.Current = currentCursor;
			}
			
			SetWatchEventsEnabled(true);
			UpdateListView();
			Refresh();
		}

		private void rotateLeftButton_Click(object sender, System.EventArgs e)
		{
			// The count is taken before RotateSelectedPhotos rebuilds the selection. One or two
			// selected photos rotate inline, and three or more use the progress dialog.
			RotateSelectedPhotos(false, m_mediaItemsSelected.Count > 2);
		}

		private void rotateRightButton_Click(object sender, System.EventArgs e)
		{
			RotateSelectedPhotos(true, m_mediaItemsSelected.Count > 2);
		}
		#endregion
	
		/// <summary>
		/// Restores the saved grid or rows mode. Only the button for the other mode is shown, so
		/// the pair acts as a toggle.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
		
			if(!DesignMode && AppState.State != null)
			{
				ShowThumbsInGrid = AppState.State.PhotoThumbGrid;
				showGridButton.Visible = !ShowThumbsInGrid;
				showRowsButton.Visible = ShowThumbsInGrid;
			}
		}

		/// <summary>
		/// Saves grid mode in AppState, swaps the visible toggle button, redraws the list and
		/// raises OnChanged with true.
		/// </summary>
		private void showGridButton_Click(object sender, System.EventArgs e)
		{
			if(!DesignMode && AppState.State != null)
			{
				ShowThumbsInGrid = true;
				AppState.State.PhotoThumbGrid = ShowThumbsInGrid;
				showGridButton.Visible = !ShowThumbsInGrid;
				showRowsButton.Visible = ShowThumbsInGrid;
			
				UpdateListView();
				OnChanged(new GUIChangeEventArgs(true));
			}
		}

		/// <summary>
		/// Mirror of showGridButton_Click: it saves rows mode and swaps the toggle back.
		/// </summary>
		private void showRowsButton_Click(object sender, System.EventArgs e)
		{
			if(!DesignMode && AppState.State != null)
			{
				ShowThumbsInGrid = false;
				AppState.State.PhotoThumbGrid = ShowThumbsInGrid;
				showGridButton.Visible = !ShowThumbsInGrid;
				showRowsButton.Visible = ShowThumbsInGrid;
			
				UpdateListView();
				OnChanged(new GUIChangeEventArgs(true));
			}
		}

		protected override void ViewCtrl_KeyDown(object sender, KeyEventArgs e)
		{
			base.ViewCtrl_KeyDown(sender, e);
		}

		#endregion
	}
}
