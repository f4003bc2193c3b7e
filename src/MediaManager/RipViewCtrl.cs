/*
 * Lists the audio tracks of the CD in the selected drive, fills in disc and track details from the
 * CDDB control, and queues transcode jobs that rip each track's .cda file to a file under the rip
 * music root. SetSourceFolderPath and ImportCD read the table of contents (TOC) and compare it
 * with the last one seen; for a new disc, LookupCDByTOC starts an asynchronous lookup. The control
 * reports back through RipViewCtrl_CDDBCommandCompleted, which uses Invoke to run
 * SetupCDDBLanguage, ProcessCDDBLookup or ProcessCDDBDisc on the UI thread. ProcessCDDBDisc
 * rebuilds the MediaItemMusic list and signals m_cddbLookupDone; that event and
 * m_cddbLanguageListDone limit how long a new lookup waits for earlier ones. StartTransferOfFiles
 * queues the jobs, and the transcode manager callbacks show their progress and hand finished files
 * on to the device transfer. InitCDDB has to run before any call that uses m_cddbControl;
 * UpdateTreeView runs it the first time the view is updated while visible.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Text.RegularExpressions;
using Sony.MediaSoftware;
using Sony.MediaSoftware.Kernel;
using Sony.MediaSoftware.Tools;
using Sony.MediaSoftware.Audio;
using MediaManager;
using MediaManager.GUI;
using MediaManager.Dialogs;
using MediaManager.Utils;
using MediaManager.Properties;
using static MediaManager.PmmkKernel;
using log4net;
using System.Net;
using System.Net.Cache;
using CDDBCONTROLLibSMS;
using CDDBUICONTROLLibSMS;
using CDDBLINKLibSMS;

namespace MediaManager
{
	public partial class RipViewCtrl : ViewCtrl
	{
		/// <summary>
		/// Sets up the designer controls, hides the base view's back and forward buttons, applies
		/// skin text colors at run time, and puts the insert-disc prompt in the empty list.
		/// </summary>
		public RipViewCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// This view has no folder history to move through, so the base view's navigation
			// buttons stay hidden.
			forwardButton.Visible = false;
			backButton.Visible = false;

			if (!DesignMode)
			{
				// These four assignments replace the extras extender's text colors that
				// InitializeComponent loaded from the resx file. They run only outside design
				// mode, so the designer keeps the resx colors.
				extrasButtonExtender.TextColors[ 0 ] = Resources.Skin_Button_TextColor1;
				extrasButtonExtender.TextColors[ 1 ] = Resources.Skin_Button_TextColor2;
				extrasButtonExtender.TextColors[ 2 ] = Resources.Skin_Button_TextColor3;
				extrasButtonExtender.TextColors[ 3 ] = Resources.Skin_Button_TextColor4;
			}

			// The list shows this prompt while it has no rows; SetSrcPath and UpdateTreeView set
			// the same text again when the drive becomes empty.
			ListViewMessage = ResourceMgr.Main.Localized( "PleaseInsertCDAudioDisc" );
		}



		/// <summary>
		/// After the handle exists, turns off search and every thumbnail mode and shows the full
		/// info panel. The AppState.State check skips this when the control is created before
		/// application state exists.
		/// </summary>
		protected override void OnHandleCreated( EventArgs e )
		{
			base.OnHandleCreated( e );

			// The settings are applied only at run time with application state loaded, so
			// design-time creation leaves the base defaults alone.
			if ( !DesignMode && AppState.State != null )
			{
				ShowSearch = false;
				ShowThumbs = false;
				ShowThumbsInGrid = false;
				ShowThumbsInList = false;
				ShowFullInfoPanel = true;
			}
		}



		/// <summary>
		/// Shuts down the base view first and then each CDDB object. Each one is shut down only if
		/// it exists, because InitCDDB creates them lazily and may never have run.
		/// </summary>
		public override void Shutdown()
		{
			base.Shutdown();

			if ( m_cddbLinkMgr != null ) m_cddbLinkMgr.Shutdown();
			if ( m_cddbControl != null ) m_cddbControl.Shutdown();
			// The music-ID submit object is shut down only when the local flag is set and the
			// GracenoteMusicIDSubmit property returns an object.
			if ( m_cddbMusicIDSubmitActive && GracenoteMusicIDSubmit != null ) GracenoteMusicIDSubmit.Shutdown();
		}



		#region Microsoft Windows generated code.

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// No CDDB cleanup happens here; the CDDB objects are released in Shutdown, not during
			// disposal.
			base.Dispose( disposing );
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RipViewCtrl));
			this.cdInfoButton = new MediaManager.GUI.SNTabButton();
			this.lookupCDButton = new MediaManager.GUI.SNTabButton();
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
			// listView
			// 
			this.listView.AllowDrop = false;
			resources.ApplyResources(this.listView, "listView");
			this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
			// 
			// listviewButtonPanel
			// 
			resources.ApplyResources(this.listviewButtonPanel, "listviewButtonPanel");
			// 
			// transferButton
			// 
			this.actionButtonExtender.SetDefaultBackdrop(this.transferButton, true);
			this.extrasButtonExtender.SetDefaultBackdrop(this.transferButton, false);
			this.transferButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_Extract;
			resources.ApplyResources(this.transferButton, "transferButton");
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
			// 
			// deleteItemButton
			// 
			this.actionButtonExtender.SetDefaultBackdrop(this.deleteItemButton, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.deleteItemButton, false);
			resources.ApplyResources(this.deleteItemButton, "deleteItemButton");
			this.deleteItemButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("deleteItemButton.TextColors7")))};
			this.deleteItemButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
			// 
			// previewButton
			// 
			this.actionButtonExtender.SetDefaultBackdrop(this.previewButton, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.previewButton, false);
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
			this.previewButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
			// 
			// modeLabel
			// 
			this.extrasButtonExtender.SetDefaultBackdrop(this.modeLabel, false);
			this.actionButtonExtender.SetDefaultBackdrop(this.modeLabel, false);
			resources.ApplyResources(this.modeLabel, "modeLabel");
			this.modeLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("modeLabel.TextColors")))};
			// 
			// infoKeyLabel2
			// 
			this.extrasButtonExtender.SetDefaultBackdrop(this.infoKeyLabel2, false);
			this.actionButtonExtender.SetDefaultBackdrop(this.infoKeyLabel2, false);
			resources.ApplyResources(this.infoKeyLabel2, "infoKeyLabel2");
			this.infoKeyLabel2.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoKeyLabel2.TextColors")))};
			// 
			// treeViewScrollPanel
			// 
			// 
			// 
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
			this.treeViewScrollPanel.ScrollButtonExtender.EdgeBottom = 6;
			this.treeViewScrollPanel.ScrollButtonExtender.EdgeLeft = 6;
			this.treeViewScrollPanel.ScrollButtonExtender.EdgeRight = 6;
			this.treeViewScrollPanel.ScrollButtonExtender.EdgeTop = 6;
			this.treeViewScrollPanel.ScrollButtonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("resource.TextColors1")))};
			// 
			// 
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

			this.treeViewScrollPanel.Controls.SetChildIndex(this.treeView, 0);

			// 
			// treeView
			// 
			resources.ApplyResources(this.treeView, "treeView");
			// 
			// nameLabel
			// 
			this.extrasButtonExtender.SetDefaultBackdrop(this.nameLabel, false);
			this.actionButtonExtender.SetDefaultBackdrop(this.nameLabel, false);
			this.nameLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("nameLabel.TextColors")))};
			// 
			// treeviewButtonPanel
			// 
			this.treeviewButtonPanel.Controls.Add(this.lookupCDButton);
			this.treeviewButtonPanel.Controls.Add(this.cdInfoButton);
			this.treeviewButtonPanel.Controls.SetChildIndex( this.shuffleButton, 0 );
			this.treeviewButtonPanel.Controls.SetChildIndex( this.cdInfoButton, 0 );
			this.treeviewButtonPanel.Controls.SetChildIndex( this.deleteFolderButton, 0 );
			this.treeviewButtonPanel.Controls.SetChildIndex( this.createFolderButton, 0 );
			this.treeviewButtonPanel.Controls.SetChildIndex( this.lookupCDButton, 0 );
			this.actionButtonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("actionButtonExtender.TextColors")))};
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
			this.toolTip.SetToolTip(this.createFolderButton, resources.GetString("createFolderButton.ToolTip"));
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
			resources.ApplyResources(this.infoKeyLabel1, "infoKeyLabel1");
			this.infoKeyLabel1.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoKeyLabel1.TextColors")))};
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
			this.infoValueLabel3.Tag = "Genre";
			this.infoValueLabel3.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoValueLabel3.TextColors")))};
			resources.ApplyResources(this.infoValueLabel3, "infoValueLabel3");
			// 
			// infoValueLabel1
			// 
			this.extrasButtonExtender.SetDefaultBackdrop(this.infoValueLabel1, false);
			this.actionButtonExtender.SetDefaultBackdrop(this.infoValueLabel1, false);
			this.infoValueLabel1.Tag = "AlbumArtist";
			this.infoValueLabel1.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("infoValueLabel1.TextColors")))};
			resources.ApplyResources(this.infoValueLabel1, "infoValueLabel1");
			// 
			// infoValueLabel2
			// 
			this.extrasButtonExtender.SetDefaultBackdrop(this.infoValueLabel2, false);
			this.actionButtonExtender.SetDefaultBackdrop(this.infoValueLabel2, false);
			this.infoValueLabel2.Tag = "Album";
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
        ((System.Drawing.Color)(resources.GetObject("extrasButtonExtender.TextColors3")))};
			// 
			// templateButton
			// 
			this.extrasButtonExtender.SetDefaultBackdrop(this.templateButton, true);
			this.actionButtonExtender.SetDefaultBackdrop(this.templateButton, false);
			this.templateButton.MenuStrip.BackColor = System.Drawing.Color.White;
			this.templateButton.MenuStrip.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);

			this.templateButton.MenuStrip.Name = "";
			resources.ApplyResources(this.templateButton, "templateButton");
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
			// cdInfoButton
			// 
			this.cdInfoButton.AutoCheck = false;
			this.cdInfoButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.cdInfoButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default; 
			this.actionButtonExtender.SetDefaultBackdrop(this.cdInfoButton, true);
			this.extrasButtonExtender.SetDefaultBackdrop(this.cdInfoButton, false);
			resources.ApplyResources(this.cdInfoButton, "cdInfoButton");
			this.cdInfoButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_CDInfo;
			this.cdInfoButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.cdInfoButton.Name = "cdInfoButton";
			this.cdInfoButton.TabPanel = (MediaManager.GUI.SNTabPanel)null;
			this.cdInfoButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("cdInfoButton.TextColors")))};
			this.toolTip.SetToolTip(this.cdInfoButton, resources.GetString("cdInfoButton.ToolTip"));
			this.cdInfoButton.Click += new System.EventHandler(this.cdInfoButton_Click);
			this.cdInfoButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ViewCtrl_KeyDown);
			// 
			// lookupCDButton
			// 
			this.lookupCDButton.AutoCheck = false;
			this.lookupCDButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.lookupCDButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default; 
			this.actionButtonExtender.SetDefaultBackdrop(this.lookupCDButton, false);
			this.extrasButtonExtender.SetDefaultBackdrop(this.lookupCDButton, false);
			resources.ApplyResources(this.lookupCDButton, "lookupCDButton");
			this.lookupCDButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_CDLookup;
			this.lookupCDButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.lookupCDButton.Name = "cdInfoButton";
			this.lookupCDButton.TabPanel = (MediaManager.GUI.SNTabPanel)null;
			this.lookupCDButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("lookupCDButton.TextColors")))};
			this.toolTip.SetToolTip(this.lookupCDButton, resources.GetString("lookupCDButton.ToolTip"));
			this.lookupCDButton.Click += new System.EventHandler(this.lookupCDButton_Click);

			// 
			// RipViewCtrl
			// 
			this.BackColor = System.Drawing.Color.FromArgb( ( ( System.Byte )( 7 ) ), ( ( System.Byte )( 103 ) ), ( ( System.Byte )( 203 ) ) );
			this.Name = "RipViewCtrl";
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
		#endregion Microsoft Windows generated code.

		/// <summary>
		/// Created in InitializeComponent and added to the tree view's button panel. This button
		/// clears the remembered TOC and schedules a full update, which starts a new CDDB lookup
		/// for the disc.
		/// </summary>
		private MediaManager.GUI.SNTabButton lookupCDButton;
		/// <summary>
		/// Opens the CDDB disc-info dialog for the current disc and reprocesses the disc if the
		/// user submits changes.
		/// </summary>
		private MediaManager.GUI.SNTabButton cdInfoButton;


		/// <summary>
		/// Handles transcode progress events and ignores them while the view is hidden. A job
		/// counts only if its source .cda file is in the drive folder being shown and its progress
		/// is 0 to 99. The matching row's progress bar is then updated. When both the transfer and
		/// transcode queues are empty, a full state update is scheduled after 1000 ms.
		/// </summary>
		protected override void TranscodeMgrChanged( JobEventArgs te )
		{
			// While the view is hidden no rows are updated; the next visible update rebuilds them
			// from the live jobs in UpdateListView.
			if ( !Visible ) return;

			ITranscode tejob = te.Job as ITranscode;
			if ( tejob != null && tejob.SourceFilePath != null && tejob.ProgressPercentage >= 0 && tejob.ProgressPercentage < 100 )
			{
				string folderpath = Path.GetDirectoryName( tejob.SourceFilePath );
				// The source path is a .cda track on the disc, so its directory is the drive root;
				// the comparison ignores case, so "D:\" and "d:\" match.
				if ( CurrentFolderPath.Equals( folderpath, StringComparison.OrdinalIgnoreCase ) )
				{
					// Fast search
					for ( int i = 0; i < m_mediaItems.Count; i++ )
					{
						MediaItem mi = m_mediaItems[ i ];
						// A media item's SrcFilePath is the planned output file, not the .cda
						// track, so the job is matched through its destination path.
						if ( mi.SrcFilePath.Equals( tejob.DestinationFilePath, StringComparison.OrdinalIgnoreCase ) )
						{
							UpdateListViewItem( mi, (int)tejob.ProgressPercentage );
							break;
						}
					}
				}
			}

			// Last item being encoded
			if ( m_transferMgr.Items.Count < 1 && m_transcodeMgr.Items.Count < 1 ) UpdateStateTimeout( true, 1000 );
		}

		/// <summary>
		/// Handles finished transcodes. For a completed job from the disc being shown, finds the
		/// row by file name without extension, so a destination whose extension was changed still
		/// matches. It copies the encoder's SMFMF value onto the item, re-reads the real file size,
		/// writes the item's tags into the new file and marks the row 100%. Then it schedules a
		/// state update and, if the device has room, starts copying the new file to the device.
		/// </summary>
		protected override void TranscodeMgrCompleted( JobEventArgs te )
		{
			ITranscode tejob = te.Job as ITranscode;
			if ( tejob != null && tejob.Status == EJobStatus.Completed && tejob.SourceFilePath != null && tejob.DestinationFilePath != null )
			{

				bool update = false;
				MediaItemMusic mi = null;
				string folderpath = Path.GetDirectoryName( tejob.SourceFilePath );
				// If the user has moved to another drive or the disc was ejected, nothing is
				// updated and no device transfer starts.
				if ( !CurrentFolderPath.Equals( folderpath, StringComparison.OrdinalIgnoreCase ) ) return;

				// Fast search
				try
				{
					for ( int i = 0; i < m_mediaItems.Count; i++ )
					{
						// mi holds the last item examined; it is the matched item only when update
						// becomes true, which is the only case that later uses mi for the space
						// check.
						mi = m_mediaItems[i] as MediaItemMusic;
						if ( mi != null )
						{
							string s = Path.GetFileNameWithoutExtension( mi.SrcFilePath );
							string d = Path.GetFileNameWithoutExtension( tejob.DestinationFilePath );
							if ( s.Equals( d, StringComparison.OrdinalIgnoreCase ) )
							{
								if ( tejob is TranscodeWAVToFileIO && ( (TranscodeWAVToFileIO)tejob ).SMFMF != null )
								{
									mi.SMFMF = ( (TranscodeWAVToFileIO)tejob ).SMFMF;
								}
								// The size estimate is replaced by the actual length of the
								// generated file, which the space check below uses.
								mi.MediaFiles.Default.Size = mi.MediaFiles.Default.GetSrcFileLength(); // Update generated file size

								// Tags can be written only after the encoder has closed the output
								// file, which is why this happens in the completion handler.
								mi.ExportMetadataToFile( tejob.DestinationFilePath );

								UpdateListViewItem( mi, (int)100 );

								update = true;
								break;
							}
						}
					}
				}
				catch( Exception e )
				{
					// Any failure while updating the item is only logged; if it happens before
					// update is set, no device transfer starts for this job.
					m_log.Warn( e.Message );
				}

				// Update state and begin transferring completed items
				if ( update )
				{
					UpdateStateTimeout( false ); // last item done

					// The transfer starts only when free space is strictly greater than the file
					// size. With 5,000,000 bytes free and a 5,000,000-byte file, the file is not
					// copied.
					long spaceondest = (long)GetSpaceOnDest( MainForm.DeviceShadowCtrl.SourcePath );
					if ( spaceondest > mi.MediaFiles.Default.Size )
					{
						string[] srcpaths = { tejob.DestinationFilePath };
						// Only this one output file is handed to the device shadow control; the
						// two null arguments and true are passed through unchanged.
						MainForm.DeviceShadowCtrl.StartTransferOfFiles( srcpaths, null, null, true );
					}
				}

			}
		}



		/// <summary>
		/// Image index, in the tree view's image list, used for every drive root node in both its
		/// normal and selected state.
		/// </summary>
		private static int GlyphIndex = 3;

		/// <summary>
		/// Builds the four rip columns: title, artist, length and estimated size. It rebuilds them
		/// only when the column count is not 4, so repeated calls keep the existing columns and
		/// their sort state.
		/// </summary>
		protected override void UpdateColumns()
		{
			// Any other column count, including the base view's own columns, causes a full
			// rebuild.
			if ( listView.Columns.Count != 4 )
			{
				listView.Columns.Clear();

				SNColumn menameColumn = new SNColumn();
				SNColumn meArtistColumn = new SNColumn();
				SNColumn meRuntimeColumn = new SNColumn();
				SNColumn meSizeColumn = new SNColumn();

				//
				// meNameColumn
				//
				menameColumn.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
				menameColumn.CheckBoxes = false;
				menameColumn.ImageIndex = -1;
				// UpdateListViewItems uses each column's Name as the name of a MediaItemMusic
				// property to read by reflection, so these names must match property names
				// exactly.
				menameColumn.Name = "Name";
				menameColumn.NumericSort = false;
				menameColumn.Text = ResourceMgr.Main.Localized( "Title" );
				menameColumn.TextAlignment = ContentAlignment.MiddleLeft;
				menameColumn.Width = 200;
				menameColumn.Comparer = new MediaItemNameCompare();

				//
				// meArtistColumn
				//
				meArtistColumn.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
				meArtistColumn.CheckBoxes = false;
				meArtistColumn.ImageIndex = -1;
				meArtistColumn.Name = "Artist";
				meArtistColumn.NumericSort = false;
				meArtistColumn.Text = ResourceMgr.Main.Localized( "Artist" );
				meArtistColumn.TextAlignment = ContentAlignment.MiddleCenter;
				meArtistColumn.Width = 140;
				meArtistColumn.Comparer = new MediaItemArtistCompare();

				//
				// meRuntimeColumn
				//
				meRuntimeColumn.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
				meRuntimeColumn.CheckBoxes = false;
				meRuntimeColumn.ImageIndex = -1;
				meRuntimeColumn.Name = "RuntimeString";
				meRuntimeColumn.NumericSort = false;
				meRuntimeColumn.Text = ResourceMgr.Main.Localized( "Length" );
				meRuntimeColumn.TextAlignment = ContentAlignment.MiddleCenter;
				meRuntimeColumn.Width = 80;
				meRuntimeColumn.Comparer = new MediaItemRuntimeCompare();

				//
				// meSizeColumn
				//
				meSizeColumn.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
				meSizeColumn.CheckBoxes = false;
				meSizeColumn.ImageIndex = -1;
				meSizeColumn.Name = "SrcFileSize";
				meSizeColumn.NumericSort = false;
				meSizeColumn.Text = ResourceMgr.Main.Localized( "Size" );
				meSizeColumn.TextAlignment = ContentAlignment.MiddleCenter;
				meSizeColumn.Width = 80;
				meSizeColumn.Comparer = new MediaItemCDRipSizeCompare();

				listView.Columns.AddRange( new MediaManager.GUI.SNColumn[] { menameColumn, 
																			 meArtistColumn, 
																			 meRuntimeColumn, 
																			 meSizeColumn } );
				// These indexes must match the AddRange order. The size and progress columns are
				// both 3, so a progress bar takes the place of the size text while a track is
				// encoding.
				m_nameColumn = 0;
				m_sizeColumn = 3;
				m_progressColumn = 3;
				PerformLayout( this, "Bounds" );
			}
		}

		/// <summary>
		/// Enables buttons from the selection and the disc. Transfer needs a selection, preview
		/// needs a readable CD track with no pending job, and delete needs a selected item whose
		/// ripped file exists on disk. With nothing selected, transfer and preview are disabled.
		/// </summary>
		protected override void UpdateButtonStates()
		{
			if ( DesignMode ) return;

			templateButton.Text = m_encTemplateName;

			// Only allow deleting if all selected items exist
			deleteItemButton.Enabled = false;

			// CDDB lookup needs network, lookup enabled, a selected drive node and at least one
			// audio track. The info button below has the same rules except for network, so it can
			// open the dialog for a local submit disc.
			lookupCDButton.Enabled = AppState.State.NetworkDetected && AppState.State.EnableCDDBLookup && treeView.SelectedNode != null && m_sourceDrive.GetNumAudioTracks() >= 1;
			cdInfoButton.Enabled = AppState.State.EnableCDDBLookup && treeView.SelectedNode != null && m_sourceDrive.GetNumAudioTracks() >= 1;

			if ( m_mediaItemsSelected.Count > 0 )
			{
				int count = 0;
				int previewcount = 0;
				MediaItemMusic mimusic;
				foreach ( MediaItem mi in m_mediaItemsSelected )
				{
					if ( mi.MediaFiles != null )
					{
						mimusic = mi as MediaItemMusic;
						if ( mimusic != null )
						{
							// A row can be previewed when its CD track file exists and no
							// transcode job is keyed by its output path. Track - 1 indexes
							// m_CDAudioTrackPaths, which lists the audio tracks in order.
							if ( m_CDAudioTrackPaths != null && File.Exists( m_CDAudioTrackPaths[mimusic.Track - 1] ) && m_transcodeMgr.Items.FindByID( mi.SrcFilePath ) == -1 ) previewcount++;
							// Counts selected rows whose ripped output file already exists; only
							// those make the delete button enabled.
							if ( File.Exists( mi.MediaFiles.Default.SrcFilePath ) ) count++;
						}
					}
				}

				// The button itself is enabled for any selection, while TransferEnabled separately
				// records whether the destination folder exists.
				transferButton.Enabled = true;

				// TransferEnabled is true only when DestPath is non-empty and names an existing
				// directory.
				TransferEnabled = !String.IsNullOrEmpty( DestPath ) && Directory.Exists( DestPath );
				previewButton.Enabled = previewcount > 0;
				deleteItemButton.Enabled = count > 0;
				return;
			}

			// With nothing selected, the button and the flag are both cleared.
			transferButton.Enabled = TransferEnabled = false;
			previewButton.Enabled = false;
		}

		/// <summary>
		/// Shows album artist, album and genre in the info panel and always hides the "looking up"
		/// label. An empty or null album artist hides all three key/value pairs. It also resets the
		/// cached artist, album and genre fields to empty strings.
		/// </summary>
		private void UpdateCDInfoText( string albumArtist, string album, string genre )
		{
			mediaItemInfoLabel.Visible = false;

			// Clearing to "" matters: UnknownCD puts in the localized unknown-artist name only
			// when m_cddbArtist is null, so callers that need that name set the field to null
			// first.
			if ( String.IsNullOrEmpty( albumArtist ) )
			{
				thumbImage.Visible = thumbImage.Image != null;
				m_cddbArtist = "";
				m_cddbAlbum = "";
				m_cddbGenre = "";
				infoKeyLabel1.Visible = false;
				infoKeyLabel2.Visible = false;
				infoKeyLabel3.Visible = false;
				infoValueLabel1.Visible = false;
				infoValueLabel2.Visible = false;
				infoValueLabel3.Visible = false;
				return;
			}

			thumbImage.Visible = thumbImage.Image != null;
			infoValueLabel1.Text = albumArtist;
			infoValueLabel2.Text = album;
			// An empty genre is shown as "-" instead of a blank value.
			infoValueLabel3.Text = !String.IsNullOrEmpty( genre ) ? genre : "-";
			infoKeyLabel1.Visible = true;
			infoKeyLabel2.Visible = true;
			infoKeyLabel3.Visible = true;
			infoValueLabel1.Visible = true;
			infoValueLabel2.Visible = true;
			infoValueLabel3.Visible = true;
		}

		private static string m_cddbClientReg = "";

		/// <summary>
		/// Rebuilds the drive nodes and restores the previous selection. AfterSelect is detached
		/// while nodes change. On a full update it is reattached before the saved path is restored,
		/// so reselecting the drive fires AfterSelect and re-imports the disc. On a partial update
		/// the path is restored first, so no import happens.
		/// </summary>
		protected override void UpdateTreeView( bool fullupdate )
		{
			if ( DesignMode ) return;

			treeView.SuspendLayout();
			treeView.BeginUpdate();

			// Detaching first keeps Nodes.Clear and node changes from firing selection events in
			// the middle of the rebuild.
			treeView.AfterSelect -= new TreeViewEventHandler( treeView_AfterSelect );

			string selectedpath = null;
			if ( treeView.SelectedNode != null ) selectedpath = treeView.SelectedNode.FullPath;

			// The CDDB control is created the first time the tree is updated while visible; later
			// CDDB calls assume this has happened.
			if ( m_cddbControl == null && Visible ) InitCDDB();

			//
			// Add Root Nodes
			//
			if ( fullupdate || treeView.Nodes.Count < 1 )
			{
				treeView.Nodes.Clear();
				m_rootFolderPaths = FileSystemUtils.FindCDDrives();
				if ( m_rootFolderPaths != null )
				{
					// The node array is reallocated only when the drive count changes, so existing
					// TreeNode objects are reused and Nodes.Contains avoids adding a node twice.
					if ( m_rootNodes == null || m_rootNodes.Length != m_rootFolderPaths.Length ) m_rootNodes = new TreeNode[ m_rootFolderPaths.Length ];
					for ( int i = 0; i < m_rootFolderPaths.Length; i++ )
					{
						try
						{
							// A drive whose root directory cannot be found, such as one with no
							// disc, gets a null node and is left out of the tree.
							if ( Directory.Exists( m_rootFolderPaths[i] ) )
							{
								if ( m_rootNodes[i] == null ) m_rootNodes[i] = new TreeNode();
								m_rootNodes[i].Text = GetRootNodeNameBasedOnPath( m_rootFolderPaths[i] );
								m_rootNodes[i].Tag = m_rootFolderPaths[i];
								m_rootNodes[i].ForeColor = treeView.ForeColor;
								m_rootNodes[i].ImageIndex = GlyphIndex;
								m_rootNodes[i].SelectedImageIndex = GlyphIndex;
								m_rootNodes[i].Checked = ShuffleActive;
								if ( !treeView.Nodes.Contains( m_rootNodes[i] ) ) treeView.Nodes.Add( m_rootNodes[i] );
							}
							else m_rootNodes[i] = null;
						}
						catch ( DirectoryNotFoundException )
						{
							m_rootNodes[i] = null;
						}
					}
				}
			}

			// The two branches differ only in order: restoring the path with the handler attached
			// (full update) re-imports the disc, and restoring it detached (partial update) does
			// not.
			if ( fullupdate )
			{
				treeView.AfterSelect += new TreeViewEventHandler( treeView_AfterSelect );
				TreeNodePath = selectedpath;
			}
			else
			{
				TreeNodePath = selectedpath;
				treeView.AfterSelect += new TreeViewEventHandler( treeView_AfterSelect );
			}

			// Select something if not in design mode otherwise clear controls
			if ( Visible && selectedpath == null && treeView.SelectedNode == null )
			{
				// When the view is visible and no node was or is selected, the first drive is
				// selected; with the handler attached this starts the import.
				if ( treeView.Nodes.Count > 0 ) treeView.SelectedNode = treeView.Nodes[0];
			}
			else if ( treeView.SelectedNode == null )
			{
				// With no drive selected, the list and info panel are emptied and the insert-disc
				// prompt is shown again.
				m_mediaItems.Clear();
				UpdateListView();
				ListView.Invalidate();

				// Forgetting the last TOC makes the next disc, even the same one reinserted, count
				// as new and get a fresh lookup.
				m_cddbTocStrLast = "";
				thumbImage.Image = null;
				UpdateCDInfoText( "", "", "" );
				ListViewMessage = ResourceMgr.Main.Localized( "PleaseInsertCDAudioDisc" );
			}

			treeView.EndUpdate();
			treeView.ResumeLayout();
			treeView.Invalidate();
		}

		/// <summary>
		/// Refreshes the tree, cancels transcode jobs for a disc that has disappeared, then
		/// rebuilds the list and button states inside one layout suspension.
		/// </summary>
		public override void UpdateState( bool fullupdate )
		{
			if ( IsDisposed ) return;

			SuspendLayout();
			selectedItemsInfoLabel.Text = "";

			UpdateTreeView( fullupdate );

			// The disc counts as gone when the current folder is set but no longer exists while
			// transcode jobs are still queued.
			if ( !String.IsNullOrEmpty( CurrentFolderPath ) && !Directory.Exists( CurrentFolderPath ) && m_transcodeMgr.Items.Count > 0 )
			{
				// We've probably recently ejected the disc, we need do get rid of transcode jobs
				int cnt = 0;
				// Walks backwards so removing jobs does not skip entries. The prefix test
				// ignores case.
				for ( int i = ( m_transcodeMgr.Items.Count - 1 ); i >= 0; i-- )
				{
					ITranscode tjob = m_transcodeMgr.GetItem( i );
					if ( tjob.SourceFilePath.StartsWith( CurrentFolderPath, StringComparison.OrdinalIgnoreCase ) )
					{
						// Each job is told to halt before it is removed from the manager, so it
						// does not keep reading from the missing disc.
						tjob.RequestHalt();
						m_transcodeMgr.Remove( tjob );
						cnt++;
					}
				}
				// The error is shown only when at least one job was actually cancelled; the drive
				// path is put into the localized message.
				if ( cnt > 0 ) SNMessageBox.Show( this, String.Format( ResourceMgr.Main.Localized( "CDDrive_0_EjectedStoppingMusicEncoding" ), CurrentFolderPath ), Application.ProductName, SNMessageBoxButtons.OK, SNMessageBoxIcon.Error );

				// Clearing the current folder and the last TOC makes SetSourceFolderPath treat the
				// drive as new when a disc comes back.
				CurrentFolderPath = String.Empty;
				m_cddbTocStrLast = "";
			}

			UpdateListView();
			UpdateButtonStates();

			ResumeLayout();
		}

		/// <summary>
		/// Drive root nodes have no children here, so expanding one does nothing.
		/// </summary>
		protected override void treeView_AfterExpand( object sender, TreeViewEventArgs e )
		{
			// Do nothing
		}


		/// <summary>
		/// Creates the CDDB control and its link managers, hooks the control's completion event
		/// and applies the options, which also requests the language list.
		/// </summary>
		private void InitCDDB()
		{
			m_cddbControl = new CDDBSMSControl();
			m_cddbControl.CommandCompleted += RipViewCtrl_CDDBCommandCompleted;

			m_cddbLinkMgr = new CddbSMSLinkMgr();
			// This cast gives null if the link manager lacks the album-art interface;
			// ProcessCDDBDisc then skips the online album-art request.
			m_cddbLinkMgrAlbumArt = m_cddbLinkMgr as ICddbLinkMgr2_5;

			SetupCDDBOptions();
		}

		/// <summary>
		/// Centers the CDDB dialog over the tree scroll panel, then sets cache, proxy, language,
		/// progress and user mode on the control. Last, it resets m_cddbLanguageListDone and
		/// requests the language list. The completion callback runs SetupCDDBLanguage, which sets
		/// the event again.
		/// </summary>
		private void SetupCDDBOptions()
		{
			m_cddbUIOptions = new CddbUIOptionsClass();
			CDDBUIFlags flags = CDDBUIFlags.UIF_GENERALINFO;
			m_cddbUIOptions.GetCurrent( flags );

			// The dialog's parent is the tree scroll panel's window handle, passed as a 32-bit
			// integer.
			m_cddbUIOptions.ParentHWND = ( (Control)treeViewScrollPanel ).Handle.ToInt32();
			int x = m_cddbUIOptions.Right;
			int y = m_cddbUIOptions.Bottom;
			// The current Right and Bottom are used as the dialog's width and height. For a
			// 300x400 panel and a 200x100 dialog: Left = (300-200)/2 = 50, Top = (400-100)/2 =
			// 150, Right = 250, Bottom = 250.
			m_cddbUIOptions.Left = ( ( (Control)treeViewScrollPanel ).Size.Width - x ) / 2;
			m_cddbUIOptions.Top = ( ( (Control)treeViewScrollPanel ).Size.Height - y ) / 2;
			m_cddbUIOptions.Right = m_cddbUIOptions.Left + x;
			m_cddbUIOptions.Bottom = m_cddbUIOptions.Top + y;

			// Below settings appear to be overridden upon dialog creation
			m_cddbUIOptions.SetCurrent( flags );

			// The options are changed only if the control returns an options object; the language
			// list is requested either way.
			ICddbOptions opt = m_cddbControl.GetOptions();
			if ( opt != null )
			{
				opt.LocalCachePath = m_cddbCacheFolderPath;
				opt.LocalCacheFlags = (int)SetLocalCacheFlags.CDDB_LOCAL_CACHE_FULL;

				// Proxy settings are cleared first so a proxy from an earlier call does not remain
				// when neither branch below applies.
				opt.ProxyServer = "";
				opt.ProxyServerPort = 0;
				IWebProxy webproxy = WebRequest.DefaultWebProxy;
				// The manual override is used only when it is enabled and its host is longer than
				// one character; the host and port also build the WebProxy logged below.
				if ( AppState.State.UseProxyServerHostAndPortOverride && AppState.State.ProxyServerHostOverride != null && AppState.State.ProxyServerHostOverride.Length > 1 )
				{
					// Use special proxy override settings
					opt.ProxyServer = AppState.State.ProxyServerHostOverride;
					opt.ProxyServerPort = AppState.State.ProxyServerPortOverride;
					webproxy = new WebProxy( opt.ProxyServer, opt.ProxyServerPort );
					m_log.InfoFormat( "CDDB setup - Overriding web proxy host:{0} port:{1}", AppState.State.ProxyServerHostOverride, AppState.State.ProxyServerPortOverride );
				}
				else if ( !webproxy.IsBypassed( new Uri( "http://www.gracenote.com" ) ) )
				{
					// Use settings from system proxy selection 
					Uri proxyuri = webproxy.GetProxy( new Uri( "http://www.gracenote.com" ) );
					// Otherwise the system proxy that would be used for the lookup host is copied
					// into the control, but only when that host is not bypassed.
					opt.ProxyServer = proxyuri.Host;
					opt.ProxyServerPort = proxyuri.Port;

					m_log.InfoFormat( "CDDB setup - web proxy host:{0} port:{1}", proxyuri.Host, proxyuri.Port );

					// Proxy credentials for that proxy are copied only when the system proxy
					// supplies a credential for it.
					if ( webproxy.Credentials != null )
					{
						NetworkCredential proxycred = webproxy.Credentials.GetCredential( proxyuri, ResourceMgr.String( "Basic" ) );
						if ( proxycred != null )
						{
							opt.ProxyUserName = proxycred.UserName;
							opt.ProxyPassword = proxycred.Password;
						}
					}
				}

				// Set language: 1=English
				opt.Language = ResourceMgr.String( "1" );

				// Do not display user interface on first lookup or if no CDDB match is found
				opt.ProgressEvents = (int)CDDBProgressFlags.CDDB_PROGRESS;

				// Normal mode
				opt.TestSubmitMode = (int)CDDBUserMode.CDDB_USER_MODE_NORMAL;

				// The options have to be applied before the language list request below, which
				// uses this control.
				m_cddbControl.SetOptions( opt );
			}

			// From here until SetupCDDBLanguage runs, LookupCDByTOC waits at most 500 ms on this
			// event and then falls back to the unknown-disc listing.
			m_cddbLanguageListDone.Reset();
			m_cddbControl.GetLanguageList( (int)CDDBListFlags.CDDB_GET_SUPPORTED );
		}

		/// <summary>
		/// Makes a CDDB string usable as a folder or file name. Each character in the class ?, /,
		/// *, &lt;, &gt;, |, colon and period becomes a space; newlines are removed, double quotes
		/// become single quotes, and trailing spaces and periods are trimmed. For example, "Vol. 1:
		/// Best?" becomes "Vol  1  Best".
		/// </summary>
		private static string ValidateTag( string inStr )
		{
			char[] dirTrimChars = new char[] { ' ', '.' };
			// Inside the C# string "\\" gives the regex \/, an escaped slash, so the class holds
			// /, not a backslash.
			string str = Regex.Replace( inStr, "[?\\/*<>|:.]", " " );
			str = str.Replace( "\n", "" );
			str = str.Replace( "\"", "'" );
			str = str.Replace( "\"", "'" );
			// Trimming trailing spaces and periods also removes the spaces left by a trailing
			// replaced character, as in the example above.
			str = str.TrimEnd( dirTrimChars );
			return str;
		}

		/// <summary>
		/// Shortens a folder and a file path to the device length limits. When either is too long,
		/// the folder is cut to its limit. The file path is then rebuilt from that folder and the
		/// file name without its extension, cut so that adding the extension fits. The folder is
		/// passed by ref, so callers passing m_destFolder shorten it for every later track.
		/// </summary>
		protected static void ValidateFilePathLength( ref string dstFolder, ref string dstFilePath )
		{
			if ( dstFolder.Length > AppState.State.DeviceFolderPathMaxLength ||
				 dstFilePath.Length > AppState.State.DeviceFilePathMaxLength )
			{
				// A folder longer than the limit is cut to exactly DeviceFolderPathMaxLength
				// characters.
				if ( dstFolder.Length > AppState.State.DeviceFolderPathMaxLength ) dstFolder = dstFolder.Substring( 0, AppState.State.DeviceFolderPathMaxLength );

				string ext = Path.GetExtension( dstFilePath );
				dstFilePath = Path.GetFileNameWithoutExtension( dstFilePath );
				dstFilePath = Path.Combine( dstFolder, dstFilePath );
				// Room is kept for the extension. With a 20-character limit and ".mp3", the path
				// without extension is cut to 16 characters, and the extension brings it back to
				// 20.
				if ( dstFilePath.Length > ( AppState.State.DeviceFilePathMaxLength - ext.Length ) ) dstFilePath = dstFilePath.Substring( 0, AppState.State.DeviceFilePathMaxLength - ext.Length );
				dstFilePath = Path.ChangeExtension( dstFilePath, ext );
			}
		}

		/// <summary>
		/// Builds the output file name for one track from its title, or the localized track name
		/// when the title is empty. The name is cleaned with ValidateTag and given the rip
		/// extension. It has a track-number prefix when Track is above 0 and goes through
		/// FileSystemUtils.ValidateFilePath.
		/// </summary>
		private static string CreateMediaFileName( MediaItemMusic mi )
		{
			string mediafile = mi.Title;
			// The localized track format gets the track number, so a track with no title still has
			// a name.
			if ( String.IsNullOrEmpty( mediafile ) ) mediafile = String.Format( ResourceMgr.Main.Localized( "Track_0" ), mi.Track );
			mediafile = ValidateTag( mediafile );

			string path;
			// Track 0 or below gets no number prefix, only the cleaned title and the extension.
			if ( mi.Track > 0 )
			{
				path = FileSystemUtils.ValidateFilePath( String.Format( ResourceMgr.String( "{0:0#} {1}{2}" ), mi.Track, mediafile, AppState.State.CDRipEncodingFileExt ) );
			}
			else
			{
				path = FileSystemUtils.ValidateFilePath( String.Format( ResourceMgr.String( "{0}{1}" ), mediafile, AppState.State.CDRipEncodingFileExt ) );
			}

			return path;
		}

		/// <summary>
		/// Builds the track list from the drive's TOC alone, for discs with no CDDB data. It picks
		/// a numbered "unknown album" folder under the artist folder, builds the CD track paths,
		/// and creates one MediaItemMusic per audio track with its output path, name and runtime.
		/// Data tracks are only logged.
		/// </summary>
		private void UnknownCD()
		{
			m_cddbDisc = null;
			m_mediaItems.Clear();
			m_mediaItemsSelected.Clear();
			// A null artist means none is known, so the localized unknown artist is used; an
			// artist name set by the caller is kept.
			if ( m_cddbArtist == null ) m_cddbArtist = ResourceMgr.Main.Localized( "UnknownArtist" );
			m_cddbGenre = "";

			// Check for collisions
			int cntr = 0;
			// The counter starts at 0 and goes up until the folder does not exist or is empty. If
			// album 0 holds files from an earlier rip and album 1 does not exist, album 1 is used,
			// so earlier unknown discs are not overwritten.
			do
			{
				m_destFolder = FileSystemUtils.ValidateFilePath( Path.Combine( AppState.State.RipMusicRoot, m_cddbArtist ) );
				m_cddbAlbum = String.Format( ResourceMgr.Main.Localized( "UnknownAlbum_0" ), cntr );
				m_destFolder = FileSystemUtils.ValidateFilePath( Path.Combine( m_destFolder, m_cddbAlbum ) );
				cntr++;
			} while ( Directory.Exists( m_destFolder ) && Directory.GetFiles( m_destFolder ).Length != 0 && Directory.Exists( m_destFolder ) );

			// The CD track paths must exist before items are added, because preview and transfer
			// index them by Track - 1.
			m_CDAudioTrackPaths = CDAudioTrackPaths();

			// Drive track numbers start at 1 and include data tracks; each item's Track keeps the
			// drive's number.
			for ( int i = 1; i <= m_sourceDrive.GetNumTracks(); i++ )
			{
				if ( m_sourceDrive.IsAudioTrack( i ) )
				{
					MediaItemMusic mi = new MediaItemMusic();
					mi.Artist = m_cddbArtist;
					mi.AlbumArtist = mi.Artist;
					mi.Title = String.Format( ResourceMgr.Main.Localized( "Track_0" ), i );
					mi.Track = (short)i;
					mi.Album = m_cddbAlbum;
					// The track length is in milliseconds, the runtime in seconds.
					mi.Runtime = (int)m_sourceDrive.GetTrackLength( i ) / 1000;
					if ( m_log.IsInfoEnabled )
					{
						m_log.InfoFormat( "Audio Track:{0} start:{1} end:{2} len:{3} sec:{4}"
							,i
							,m_sourceDrive.GetStartSector(i)
							,m_sourceDrive.GetEndSector(i)
							,m_sourceDrive.GetTrackLength(i)
							,m_sourceDrive.GetSeconds(i)
							);
					}
					
					string mediafilename = CreateMediaFileName( mi );
					string mediafilepath = Path.Combine( m_destFolder, mediafilename );
					// May shorten m_destFolder itself, which then applies to all later tracks of
					// this disc.
					ValidateFilePathLength( ref m_destFolder, ref mediafilepath );

					// The item's ID and its only media file are both the planned output path;
					// progress matching and transfers find the item through this path.
					mi.ID = mediafilepath;

					MediaFile mediafile = new MediaFile( mediafilepath );
					mi.MediaFiles.Add( mediafile );

					if ( !String.IsNullOrEmpty( mi.Title ) && mi.Track > 0 )
					{
						// The list name pads the track number to two digits: track 7 titled "Song"
						// becomes "07 Song".
						mi.Name = String.Format( "{0:0#} {1}", mi.Track, mi.Title );
					}
					else if ( mi.Title.Length > 0 )
					{
						mi.Name = mi.Title;
					}

					m_mediaItems.Add( mi );
				}
				else if ( m_log.IsInfoEnabled )
				{
					m_log.InfoFormat( "Data  Track:{0} start:{1} end:{2} len:{3} sec:{4}"
						,i
						,m_sourceDrive.GetStartSector(i)
						,m_sourceDrive.GetEndSector(i)
						,m_sourceDrive.GetTrackLength(i)
						,m_sourceDrive.GetSeconds(i) );
				}
			}

			// Make first item show up highlighted
			if ( listView.FocusedItem == null && listView.Items.Count > 0 ) listView.FocusedItem = listView.Items[0];

			if ( m_log.IsInfoEnabled )
			{
				m_log.InfoFormat( "cddb toc:{0}\n{1}\n{2}", m_cddbTocStr, m_sourceDrive.GetCDDBDiskID(), m_sourceDrive.GetCDDBQuery() );
			}
		}

		/// <summary>
		/// Starts an online lookup for the current TOC. With lookup disabled or no network, it
		/// calls ProcessCDDBLookup at once with no match code, which builds the unknown listing.
		/// Otherwise it waits for the language list and for any earlier lookup. On either timeout
		/// it shows the unknown listing and returns. For a new disc it shows the unknown listing as
		/// a placeholder and then starts the asynchronous request.
		/// </summary>
		private void LookupCDByTOC()
		{
			m_needUpdateOnVisible = true;

			// Without an online lookup, CDDBMatchCodeNone tells ProcessCDDBLookup to show the
			// unknown-disc listing without the network error message, because that message needs
			// both lookup and network.
			if ( !AppState.State.EnableCDDBLookup || !AppState.State.NetworkDetected )
			{
				m_cddbMatchCode = CDDBMatchCodeNone;
				ProcessCDDBLookup();
				UpdateButtonStates();
				return;
			}

			// Waits at most 500 ms for SetupCDDBLanguage to set the event after the language list
			// arrives.
			if ( !m_cddbLanguageListDone.WaitOne( 500, true ) )
			{
				m_cddbArtist = null;
				m_cddbAlbum = null;
				UnknownCD();
				UpdateListView();
				UpdateButtonStates();
				UpdateCDInfoText( m_cddbArtist, m_cddbAlbum, m_cddbGenre  );
				m_log.Warn( "LookupCDByTOC m_cddbLanguageListDone timeout" );
				return;
			}

			// Waits up to m_cddbLookupTimeout (10,000 ms) for an earlier lookup to call
			// ProcessCDDBDisc, which sets this event.
			if ( !m_cddbLookupDone.WaitOne( m_cddbLookupTimeout, true ) )
			{
				m_cddbArtist = null;
				m_cddbAlbum = null;

				// The TOC is remembered even on timeout, so ImportCD does not start another lookup
				// for this disc until something clears m_cddbTocStrLast.
				m_cddbTocStrLast = m_cddbTocStr;

				// Put data from TOC ripped from CD
				UnknownCD();

				UpdateListView();
				UpdateButtonStates();
				UpdateCDInfoText( m_cddbArtist, m_cddbAlbum, m_cddbGenre );

				m_log.Warn( "LookupCDByTOC m_cddbLookupDone timeout" );
				return;
			}

			try
			{
				//
				// No CD-Text available, try to ask for CD Information
				//
				if ( m_cddbTocStr.Length > 0 )
				{
					m_cddbArtist = null;
					m_cddbAlbum = null;

					// The placeholder listing is built only for a disc whose TOC differs from the
					// last one; the same disc keeps its current rows.
					bool changeddisc = !m_cddbTocStrLast.Equals( m_cddbTocStr );

					m_cddbTocStrLast = m_cddbTocStr;

					if ( changeddisc ) UnknownCD();

					UpdateListView();

					ListView.Refresh();

					UpdateCDInfoText( m_cddbArtist, m_cddbAlbum, m_cddbGenre );
				}

				// The event is reset just before the request; the result handler in
				// ProcessCDDBDisc sets it again when the new listing is in place.
				m_cddbLookupDone.Reset();
				m_cddbMatchCode = CDDBMatchCodeNone;

				// Disable transfer button until action is completed
				transferButton.Enabled = TransferEnabled = false;

				// The result does not come back here; the control raises CommandCompleted, handled
				// by RipViewCtrl_CDDBCommandCompleted.
				m_cddbControl.LookupMediaByToc( m_cddbTocStr, (int)CDDBProgressFlags.CDDB_PROGRESS );
			}
			catch ( Exception ex )
			{
				m_cddbMatchCode = CDDBMatchCodeNone;
				m_log.Warn( "LookupCDByTOC", ex );
			}
		}


		/// <summary>
		/// Picks a localized UI resource DLL for the CDDB dialogs from the UI culture. Traditional
		/// Chinese maps to "zt" and Portuguese to "pt_br"; English needs no DLL. The upper-cased
		/// code goes into the file name, so German gives CddbLangDESMS.dll. The DLL is used only if
		/// it exists in the CDDB DLL folder; on any exception the UI language is reset.
		/// </summary>
		private static void SetupCDDBLanguageUI()
		{
			CddbUI2Class cddbui = new CddbUI2Class();
			CultureInfo culture = ResourceMgr.Main.Culture;
			string langname = culture.TwoLetterISOLanguageName;
			// Both Chinese cultures share "zh"; the Windows three-letter name CHT picks out
			// Traditional Chinese.
			if ( langname.Equals( "zh" ) && culture.ThreeLetterWindowsLanguageName.Equals( "CHT" ) ) langname = "zt";
			if ( langname.Equals( "pt" ) ) langname = "pt_br";
			if ( !langname.Equals( "en" ) )
			{
				// Attempt to set CtpControl language
				try
				{
					// For "pt_br" the name becomes CddbLangPT_BRSMS.dll, because the whole code is
					// upper-cased.
					string dllname = String.Format( "CddbLang{0}SMS.dll", langname.ToUpper() );
					if ( File.Exists( Path.Combine( AppState.State.CDDBPathToDlls, dllname ) ) ) cddbui.SetUILanguage( "", dllname );
				}
				catch
				{
					// Reset
					cddbui.SetUILanguage( "1", "" );
				}
			}
		}

		/// <summary>
		/// Try to set Gracenote CDDBSMSControl localization to match this application's locale
		/// </summary>
		private void SetupCDDBLanguage()
		{
			// Runs on the UI thread after the language list arrives. It chooses the control's
			// language from the list, applies it, sets up the dialog DLL, releases
			// m_cddbLanguageListDone, checks registration and refreshes the current folder.
			ICddbOptions opt = m_cddbControl.GetOptions();

			try
			{
				// See http://ctpcontrols.gracenote.com/wiki/Language_List for language names
				CultureInfo culture = ResourceMgr.Main.Culture;
				// The culture's English name is lower-cased so list names can be compared with it
				// as substrings, e.g. "chinese (traditional, taiwan)".
				string cfname = culture.EnglishName.ToLower();
				string cfthreeletter = culture.ThreeLetterWindowsLanguageName;
				for ( int i = 1; i <= m_cddbLangList.Count; i++ )
				{
					CddbLanguage clang = m_cddbLangList.GetLanguage( i );
					// The list is 1-based. Each name is lower-cased, split on spaces and stripped
					// of parentheses, so "Chinese (Simplified)" becomes ["chinese", "simplified"].
					string[] cnames = clang.Name.ToLower().Split( " ".ToCharArray() );
					for ( int n = 0; n < cnames.Length; n++ )
					{
						cnames[n] = cnames[n].Replace( "(", "" );
						cnames[n] = cnames[n].Replace( ")", "" );
					}

					// Every entry whose first word occurs in the culture name sets the language,
					// and the loop goes on looking for a better match. If none breaks the loop,
					// the last matching entry stays chosen.
					if ( cfname.IndexOf( cnames[0] ) >= 0 )
					{
						// Acceptable language match 
						opt.Language = clang.Id;
						// The loop stops on a single-word name, or on the Chinese entry whose
						// second word matches the culture's CHS or CHT variant. A CHT culture
						// passes "chinese simplified" and stops at "chinese traditional".
						if ( cnames.Length <= 1 ||
							 ( cfthreeletter.Equals( "CHS" ) && cnames[1].Equals( ResourceMgr.String( "simplified" ) ) ) ||
							 ( cfthreeletter.Equals( "CHT" ) && cnames[1].Equals( ResourceMgr.String( "traditional" ) ) ) )
						{
							// Language name match
							break;
						}
					}
				}

				m_cddbControl.SetOptions( opt );

				SetupCDDBLanguageUI();
			}
			catch ( Exception e )
			{
				m_log.Error( "CDDB control localization failure", e );
				SNMessageBox.Show( this, String.Format( ResourceMgr.Main.Localized( "ProblemWithGracenoteControlCannotSetupLocalization_0" ), e.Message ), Application.ProductName, SNMessageBoxButtons.OK, SNMessageBoxIcon.Error );
			}

			// The event is set even after a localization failure, so a LookupCDByTOC waiting on it
			// can go on.
			m_cddbLanguageListDone.Set();

			// An unregistered control gets default user info; the line after it disables lookups
			// unless registration now succeeds.
			if ( m_cddbControl.IsRegistered( 0 ) == 0 ) m_cddbControl.SetUserInfo( null );

			// Update the enable status now not that the dll has been loaded
			AppState.State.EnableCDDBLookup &= m_cddbControl.IsRegistered( 0 ) != 0;

			// Re-reads the current folder now that language and registration are settled, which
			// can start the disc lookup.
			RefreshCurrentFolder( true );
		}

		/// <summary>
		/// Receives CDDB completions on the control's callback thread and uses Invoke to run the
		/// matching handler on the UI thread. A failed disc search gets the unknown-disc listing
		/// and then a network error message. A match code goes to ProcessCDDBLookup, a language
		/// list to SetupCDDBLanguage, and full disc info or a handler-complete callback to
		/// ProcessCDDBDisc. A ThreadInterruptedException from Invoke is ignored.
		/// </summary>
		private void RipViewCtrl_CDDBCommandCompleted( int CommandCode, int CommandResult, ref object CommandData )
		{
			//
			// Interpret which command just completed
			//
			if ( CommandCode == (int)CDDBCommands.CDDB_CMD_FIND_DISC )
			{
				// No data for a disc search means the lookup failed. With m_cddbDisc cleared,
				// ProcessCDDBDisc builds the unknown-disc listing.
				if ( CommandData == null )
				{
					m_cddbDisc = null;
					try
					{
						Invoke( new ProcessCDDBDiscDelegate( ProcessCDDBDisc ) );
					}
					catch ( ThreadInterruptedException )
					{
					}
					// Invoke returns only after the handler has run, so the unknown listing is
					// already shown when this message appears.
					if ( AppState.State.EnableCDDBLookup && AppState.State.NetworkDetected ) SNMessageBox.Show( this, ResourceMgr.Main.Localized( "UnableToContactGracenoteCheckYourNetworkConnection" ), ResourceMgr.Main.Localized( "NetworkError" ), SNMessageBoxButtons.OK, SNMessageBoxIcon.Error );
				}
				else
				{
					//
					// Clean up interim "Searching..." display
					//
					m_cddbMatchCode = (CDDBMatchCode)CommandData;

					// The match code was stored above before the Invoke, so ProcessCDDBLookup sees
					// it on the UI thread.
					try
					{
						Invoke( new ProcessCDDBLookupDelegate( ProcessCDDBLookup ) );
					}
					catch ( ThreadInterruptedException )
					{
					}
				}
			}
			else if ( CommandCode == (int)CDDBCommands.CDDB_CMD_GET_LANGUAGE_LIST )
			{
				if ( CommandData != null )
				{
					// The list is stored before SetupCDDBLanguage runs, because that method reads
					// m_cddbLangList.
					m_cddbLangList = (CddbLanguageList)CommandData;
					try
					{
						Invoke( new SetupCDDBLanguageDelegate( SetupCDDBLanguage ) );
					}
					catch ( ThreadInterruptedException )
					{
					}
				}
			}
			else if ( CommandCode == (int)CommandCompletionCode.CCC_HANDLER_COMPLETE )
			{
				//
				// A callback from the CCC
				// Not a command response in the strictest sense, but since it's part of the
				// same callback, it all works out...
				//
				if ( CommandData != null )
				{
					try
					{
						Invoke( new ProcessCDDBDiscDelegate( ProcessCDDBDisc ) );
					}
					catch ( ThreadInterruptedException )
					{
					}
				}
			}
			else if ( CommandCode == (int)CDDBCommands.CDDB_CMD_GET_FULL_DISC_INFO )
			{
				if ( CommandData != null )
				{
					// The full disc info replaces the partial disc stored by ProcessCDDBLookup
					// before ProcessCDDBDisc rebuilds the items.
					m_cddbDisc = (ICddbDisc)CommandData;
					try
					{
						Invoke( new ProcessCDDBDiscDelegate( ProcessCDDBDisc ) );
					}
					catch ( ThreadInterruptedException )
					{
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the track list from m_cddbDisc. A null disc gives the unknown-disc listing with
		/// a placeholder cover. Otherwise it gets album art, builds the artist/album folder and
		/// creates one item per CDDB track with tags, genre, year, thumbnail cache name, output
		/// path and large thumbnail. All rows are selected, and m_cddbLookupDone is set at the end
		/// to release any waiting lookup.
		/// </summary>
		private void ProcessCDDBDisc()
		{
			UpdateInfoPanel( null );

			// The previous disc's art is disposed first, so a disc with no art does not keep the
			// old cover.
			if ( m_albumArt != null ) { m_albumArt.Dispose(); }
			m_albumArt = null;

			// Artist and album are set to null so UnknownCD puts in the localized unknown artist.
			if ( m_cddbDisc == null )
			{
				m_cddbArtist = null;
				m_cddbAlbum = null;

				thumbImage.Image = Resources.ThumbnailMusicPlaceholder_small;
				toolTip.SetToolTip( this.thumbImage, ResourceMgr.Main.Localized( "DropAlbumArtHere" ) );

				UnknownCD();

				UpdateListView();
				// Every row is selected, so transferring right away rips the whole disc.
				foreach ( SNItem item in (System.Collections.CollectionBase)ListView.Items )
				{
					item.Selected = true;
				}
				ListView.Refresh();
				UpdateSelectedStatus();

				UpdateCDInfoText( m_cddbArtist, m_cddbAlbum, m_cddbGenre );
			}
			else
			{
				// Track paths are rebuilt from the disc's track count, which is the array length
				// CDAudioTrackPaths uses when a disc is set.
				m_CDAudioTrackPaths = CDAudioTrackPaths();

				//
				// AlbumArt
				//
				// Get the album art from gracenote.
				//
				if ( m_cddbDisc != null && m_cddbLinkMgrAlbumArt != null )
				{
					try
					{
						int sizeID = 5;	// 160 x 160
						IntPtr albumArtHandle = IntPtr.Zero;
						int albumArtHandleSize = 0;

						// The larger size is tried first; any exception retries with the smaller
						// size. If that also fails, the outer catch logs it and m_albumArt stays
						// null.
						try
						{
							m_cddbLinkMgrAlbumArt.GetAlbumArtByDisc( m_cddbDisc, sizeID, ref albumArtHandle, ref albumArtHandleSize );
							if ( m_log.IsInfoEnabled ) m_log.InfoFormat( "Album art '{0}' - found", m_cddbDisc.Title );
						}
						catch ( Exception )
						{
							sizeID = 3;	// 75 x	75
							m_cddbLinkMgrAlbumArt.GetAlbumArtByDisc( m_cddbDisc, sizeID, ref albumArtHandle, ref albumArtHandleSize );
							if ( m_log.IsWarnEnabled ) m_log.WarnFormat( "Album art '{0}' - could only get thumbnail size", m_cddbDisc.Title );
						}

						// The native buffer is used only when a size and handle were returned; it
						// is copied into a managed array and freed with FreeHGlobal right away.
						if ( albumArtHandleSize > 0 && albumArtHandle != IntPtr.Zero )
						{
							byte[] albumartmemarray = new byte[albumArtHandleSize];
							Marshal.Copy( albumArtHandle, albumartmemarray, 0, albumArtHandleSize );
							Marshal.FreeHGlobal( albumArtHandle );

							// The stream is left open on purpose, because Image.FromStream needs
							// its stream for as long as the image exists.
							System.IO.MemoryStream mstrm = new MemoryStream( albumartmemarray );
							m_albumArt = Image.FromStream( mstrm );
						}
					}
					catch ( Exception e )
					{
						// Unknown format or file access issue
						if ( m_log.IsWarnEnabled ) m_log.WarnFormat( "Album art '{0}' failed: '{1}'", m_cddbDisc.Title, e.Message );
					}
				}

				// Artist and album become folder names, RipMusicRoot\artist\album, so they are
				// cleaned with ValidateTag first.
				m_cddbArtist = ValidateTag( m_cddbDisc.Artist );
				m_cddbAlbum = ValidateTag( m_cddbDisc.Title );
				m_destFolder = FileSystemUtils.ValidateFilePath( Path.Combine( AppState.State.RipMusicRoot, m_cddbArtist ) );
				m_destFolder = FileSystemUtils.ValidateFilePath( Path.Combine( m_destFolder, m_cddbAlbum ) );

				string extData = String.Empty;
				try
				{
					// The cast to the 2.5 disc interface can throw; the extended data then stays
					// empty and the tracks are still built.
					extData = ( (ICddbDisc2_5)m_cddbDisc ).ExtDataSerialized;
				}
				catch (Exception ex)
				{
					if ( m_log.IsWarnEnabled ) m_log.WarnFormat( "Cannot get ExtDataSerialized for this disc {0} {1}", m_cddbAlbum, ex.Message );
				}

				// Without online art, an AlbumArtSmall.jpg saved earlier in the output folder is
				// used; thumbImage_DragDrop writes that same file.
				if ( m_albumArt == null )
				{
					try
					{
						string imagefile = Path.Combine( m_destFolder, "AlbumArtSmall.jpg" );
						ValidateFilePathLength( ref m_destFolder, ref imagefile );

						if ( File.Exists( imagefile ) ) m_albumArt = Image.FromFile( imagefile );
					}
					catch ( Exception e )
					{
						// Unknown format or file access issue
						if ( m_log.IsWarnEnabled ) m_log.WarnFormat( "No album art found {0} {1}", m_cddbAlbum, e.Message );
					}
				}

				// The disc's genre name is looked up only when it has a genre id; tracks without
				// their own genre get this value.
				if ( !String.IsNullOrEmpty( m_cddbDisc.GenreId ) )
				{
					CddbGenre genreinfo = m_cddbControl.GetGenreInfo( m_cddbDisc.GenreId );
					m_cddbGenre = genreinfo.Name;
				}

				// Records the extension and root used for these paths; the TemplateID setter
				// compares them to decide whether the list must be rebuilt.
				m_lastEncodingFileExt = AppState.State.CDRipEncodingFileExt;
				m_lastRipMusicRoot = AppState.State.RipMusicRoot;

				m_mediaItems.Clear();
				m_mediaItemsSelected.Clear();
				MediaItemMusic lastMI = null;
				// m_cddbDisc.NumTracks == number of music tracks
				for ( int i = 1; i <= m_cddbDisc.NumTracks; i++ )
				{
					lastMI = new MediaItemMusic();
					// The cast gives null when the track does not have the ICddbTrack2 interface;
					// the item then gets no title or genre and uses the disc artist.
					ICddbTrack2 track = m_cddbDisc.GetTrack( i ) as ICddbTrack2;

					//
					// Find FileID
					//
					try
					{
						// A failure to get the per-track tag id is only logged; the item is still
						// added.
						lastMI.GracenoteFileID = m_cddbControl.GetDiscTagId(m_cddbDisc, i);
						lastMI.GracenoteExtendedData = extData;
					}
					catch (Exception ex)
					{
						if ( m_log.IsWarnEnabled ) m_log.WarnFormat( "Cannot get GetDiscTagId for this disc {0} {1}", m_cddbAlbum, ex.Message );
					}
					string trackartist = String.Empty;
					if ( track != null )
					{
						// The track artist is cleaned like the disc artist; when it is empty the
						// disc artist is used.
						trackartist = ValidateTag( track.Artist );
						lastMI.Title = track.Title;
						if ( m_log.IsInfoEnabled ) 
						{
							m_log.InfoFormat( "Album:'{0}' Artist:'{1}' Track:'{2}' Title:'{3}'", m_cddbDisc.Title, m_cddbDisc.Artist, i, track.Title );
							m_log.InfoFormat( "Gracenote TagId/FileID:'{0}' ExtData:'{1}'", lastMI.GracenoteFileID, extData );
						}
						
						if ( !String.IsNullOrEmpty( track.GenreId ) )
						{
							CddbGenre genreinfo = m_cddbControl.GetGenreInfo( track.GenreId );
							lastMI.Genre = genreinfo.Name;
						}
						else
						{
							lastMI.Genre = m_cddbGenre;
						}
					}

					// Track artist could be empty
					if ( !String.IsNullOrEmpty( trackartist ) ) lastMI.Artist = trackartist;
					else lastMI.Artist = m_cddbArtist;

					lastMI.Track = (short)i;
					lastMI.Album = m_cddbAlbum;
					// The cast binds before the division, so a 215,467 ms track length becomes 215
					// seconds.
					lastMI.Runtime = (int)m_sourceDrive.GetTrackLength( i ) / 1000;
					lastMI.ArePropertiesUpToDate = true;

					if ( m_log.IsInfoEnabled )
					{
						m_log.InfoFormat( "Track{0} start:{1} end:{2} len:{3} sec:{4}"
							,i
							,m_sourceDrive.GetStartSector(i)
							,m_sourceDrive.GetEndSector(i)
							,m_sourceDrive.GetTrackLength(i)
							,m_sourceDrive.GetSeconds(i) );
					}

					// Either way the album artist is the disc artist, differing only in case: "The
					// Band" on the disc with "the band" on the track gives "the band".
					if ( m_cddbArtist.Equals( trackartist, StringComparison.InvariantCultureIgnoreCase ) )
					{
						lastMI.AlbumArtist = trackartist;
					}
					else
					{
						lastMI.AlbumArtist = m_cddbArtist;
					}

					// The thumbnail cache name joins album artist (or artist) and album with "_",
					// each cleaned by ValidateFilePath. Its hash code in hex plus ".jpg" is the
					// file name in the thumbnail cache folder. Items without an album get no cache
					// file.
					lastMI.ThumbFile = null;
					if ( !String.IsNullOrEmpty( lastMI.Album ) )
					{
						if ( !String.IsNullOrEmpty( lastMI.AlbumArtist ) )
						{
							lastMI.ThumbFile = FileSystemUtils.ValidateFilePath( lastMI.AlbumArtist );
						}
						else if ( !String.IsNullOrEmpty( lastMI.Artist ) )
						{
							lastMI.ThumbFile = FileSystemUtils.ValidateFilePath( lastMI.Artist );
						}

						lastMI.ThumbFile = lastMI.ThumbFile + "_" + FileSystemUtils.ValidateFilePath(lastMI.Album);
						// The hex hash keeps the cache file name short and free of path characters
						// whatever the artist and album text holds.
						lastMI.ThumbFile = lastMI.ThumbFile.GetHashCode().ToString("X") + ".jpg";
						lastMI.ThumbFile = Path.Combine( AppConsts.ThumbnailImageCachePath, lastMI.ThumbFile );
					}

					// Year comes from the first four characters of the track year if they parse,
					// then from the disc year, else 0: "1999-05" gives 1999.
					int year = 0;
					if ( track != null && track.Year.Length > 3 && Int32.TryParse( track.Year.Substring( 0, 4 ), out year ) )
					{
						lastMI.Year = year;
					}
					else if ( m_cddbDisc.Year.Length > 3 && Int32.TryParse( m_cddbDisc.Year.Substring( 0, 4 ), out year ) )
					{
						lastMI.Year = year;
					}
					else
					{
						lastMI.Year = year;
					}

					// Each track's output path may shorten m_destFolder through the ref argument,
					// like in UnknownCD.
					string mediafilename = CreateMediaFileName( lastMI );
					string mediafilepath = Path.Combine( m_destFolder, mediafilename );
					ValidateFilePathLength( ref m_destFolder, ref mediafilepath );

					lastMI.ID = mediafilepath;

					MediaFile mediafile = new MediaFile( mediafilepath );
					lastMI.MediaFiles.Add( mediafile );

					if ( !String.IsNullOrEmpty( lastMI.Title ) && lastMI.Track > 0 )
					{
						lastMI.Name = String.Format( "{0:0#} {1}", lastMI.Track, lastMI.Title );
					}
					else if ( lastMI.Title.Length > 0 )
					{
						lastMI.Name = lastMI.Title;
					}

					// Each item gets its own large thumbnail scaled from the shared album art to
					// the configured large size.
					if ( m_albumArt != null )
					{
						lastMI.ThumbImageLarge = ImageTools.ScaleToSize( m_albumArt, AppState.State.ThumbnailWidthLarge, AppState.State.ThumbnailHeightLarge, true, System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear );
					}
					m_mediaItems.Add( lastMI );
					m_mediaItemsSelected.Add( lastMI );
				}

				// The panel shows the last item's small thumbnail, and only when album art was
				// found.
				if ( lastMI != null && lastMI.ThumbImageLarge != null )
				{
					thumbImage.Image = lastMI.ThumbImageSmall;

					toolTip.SetToolTip( thumbImage, m_cddbAlbum );
				}
			}

			// Make first item show up highlighted
			if ( listView.FocusedItem == null && listView.Items.Count > 0 ) listView.FocusedItem = listView.Items[0];

			// Rows are rebuilt and all selected for both the known and the unknown disc, followed
			// by a list refresh and a selection status update.
			UpdateListView();
			foreach ( SNItem item in (System.Collections.CollectionBase)ListView.Items )
			{
				item.Selected = true;
			}
			ListView.Refresh();
			UpdateSelectedStatus();

			// Make sure we are updated
			if ( m_mediaItems.Count > 0 )
			{
				UpdateCDInfoText( m_cddbArtist, m_cddbAlbum, m_cddbGenre );
			}
			else
			{
				UpdateCDInfoText( "", "", "" );
			}

			// The list shows this text only when it has no rows.
			ListViewMessage = ResourceMgr.Main.Localized( "NoAudioTracksFound" );
			// Setting this event releases a LookupCDByTOC waiting for this lookup and lets the
			// next one begin.
			m_cddbLookupDone.Set();
		}


		/// <summary>
		/// Re-reads the drive's track table, which the track counts and lengths used elsewhere
		/// depend on.
		/// </summary>
		private void RefreshSourceDriveTOC()
		{
			m_sourceDrive.Refresh();
		}


		/// <summary>
		/// Acts on a CDDB match code on the UI thread. Not found offers the submit dialog and the
		/// unknown listing, and no code builds the unknown listing directly. An exact match takes
		/// the matched disc. An ambiguous match requests full info for the first disc and returns
		/// to wait for the callback. An inexact match shows the fuzzy-match dialog. The other cases
		/// end in ProcessCDDBDisc.
		/// </summary>
		private void ProcessCDDBLookup()
		{
			m_cddbDisc = null;
			m_cddbAlbum = null;

			RefreshSourceDriveTOC();

			// Not found and no code both start with the no-information text; the rest of this
			// branch separates the two.
			if ( m_cddbMatchCode == CDDBMatchCode.CDDB_DISC_NOT_FOUND || m_cddbMatchCode == CDDBMatchCodeNone )
			{
				UpdateCDInfoText( ResourceMgr.Main.Localized( "NoCDInformationfound" ), "", "" );

				// Only a real not-found result offers to submit the disc; no code means no lookup
				// ran or it failed.
				if ( m_cddbMatchCode != CDDBMatchCodeNone )
				{
					m_cddbDisc = m_cddbControl.GetSubmitDisc( m_cddbTocStr, null, null );
					if ( m_cddbDisc != null )
					{
						CDDBUIFlags result = m_cddbControl.DisplayDiscInfo( m_cddbDisc, CDDBUIFlags.UIF_SUBMIT );
						// The disc is submitted only when the dialog result has both the
						// submit-match and the modal flag; then it is processed as a known disc.
						if ( ( result & ( CDDBUIFlags.UIF_SUBMIT_MATCH | CDDBUIFlags.UIF_MODAL ) ) == ( CDDBUIFlags.UIF_SUBMIT_MATCH | CDDBUIFlags.UIF_MODAL ) )
						{
							m_cddbControl.SubmitDisc( m_cddbDisc, (int)CDDBProgressFlags.CDDB_PROGRESS );  // added last parameter, default from tutorial
							ProcessCDDBDisc();
							return;
						}

						m_cddbDisc = null;
					}
				}
				else if ( AppState.State.EnableCDDBLookup && AppState.State.NetworkDetected )
				{
					SNMessageBox.Show( this, ResourceMgr.Main.Localized( "UnableToContactGracenoteCheckYourNetworkConnection" ), ResourceMgr.Main.Localized( "NetworkError" ), SNMessageBoxButtons.OK, SNMessageBoxIcon.Error );
				}

				//
				// Handle the case where the disc was not found
				//
				if ( m_cddbDisc == null || ( m_cddbDisc != null && m_cddbDisc.IsSubmit() == 0 ) )
				{
					// For the unknown listing the disc is dropped and the artist set to the
					// localized unknown name before ProcessCDDBDisc runs.
					m_cddbDisc = null;
					m_cddbArtist = ResourceMgr.Main.Localized( "UnknownArtist" );

					if ( m_cddbMatchCode == CDDBMatchCodeNone && AppState.State.EnableCDDBLookup )
					{
						UpdateCDInfoText( ResourceMgr.Main.Localized( "NoCDInformationFound." ), "", "" );
					}
					else
					{
						UpdateCDInfoText( "", "", "" );
					}

					ProcessCDDBDisc();
					m_cddbLookupDone.Set();
					return;
				}
			}

			// Don't continue with CDDB online lookups if this feature is disabled
			if ( !AppState.State.EnableCDDBLookup ) return;

			// Other results
			m_cddbArtist = ResourceMgr.Main.Localized( "UnknownArtist" );
			// The three match codes below are exact, ambiguous and inexact, as their trailing
			// comments say.
			if ( m_cddbMatchCode == CDDBMatchCode.CDDB_DISC_FOUND ) // exact
			{
				//
				// Get disc
				//
				m_cddbDisc = m_cddbControl.GetMatchedDisc();
			}
			else if ( m_cddbMatchCode == CDDBMatchCode.CDDB_DISC_AMBIG ) // ambiguous
			{
				//
				// List of matches. Show unique matched album.
				//
				CddbDiscs discs = m_cddbControl.GetMatchedDiscs();
				// The matched-disc collection is 1-based; only its first disc is used.
				m_cddbDisc = discs.GetDisc( 1 );
				if ( m_cddbDisc != null )
				{
					m_cddbDisc = m_cddbControl.GetFullDiscInfo( m_cddbDisc, 1 );
					// Callback generated upon completion - ProcessCDDBDisc() handles it
					return;
				}
			}
			else if ( m_cddbMatchCode == CDDBMatchCode.CDDB_DISCS_MATCHED ) // inexact
			{
				//
				// List of matches. Show fuzzy match window.
				//
				CddbDiscs discs = m_cddbControl.GetMatchedDiscs();
				// The user picks from the candidates; a null result (nothing picked) leaves the
				// no-information text and ProcessCDDBDisc builds the unknown listing.
				m_cddbDisc = m_cddbControl.InvokeFuzzyMatchDialog( discs );
				if ( m_cddbDisc != null && m_cddbDisc.IsSubmit() == 0 )
				{
					// Kick-off reload of disc info
					m_cddbDisc = m_cddbControl.GetFullDiscInfo( m_cddbDisc, 0 );
				}

				if ( m_cddbDisc == null ) UpdateCDInfoText( ResourceMgr.Main.Localized( "NoCDInformationfound" ), "", "" );
			}

			ProcessCDDBDisc();
		}


		/// <summary>
		/// Gets the drive's TOC string for CDDB by opening the drive as an MCI CD-audio device and
		/// passing its device id to the control. It returns a single space when the control does
		/// not exist or MCI cannot open the drive; ImportCD treats any TOC shorter than 2
		/// characters as missing.
		/// </summary>
		private string GetCDToc( string driveLetter )
		{
			// One space, not empty, is the failure value; ImportCD's length check below 2 catches
			// it.
			string toc = " ";
			if ( m_cddbControl == null ) return toc;

			// These are the Win32 MCI command and flag values named by the constants.
			const int MCI_OPEN = 0x0803;
			const int MCI_CLOSE = 0x0804;
			const int MCI_DEVTYPE_CD_AUDIO = 0x0204;
			const uint MCI_WAIT = 0x0002;
			const uint MCI_OPEN_SHAREABLE = 0x0100;
			const uint MCI_OPEN_ELEMENT = 0x0200;
			const uint MCI_OPEN_TYPE_ID = 0x1000;
			const uint MCI_OPEN_TYPE = 0x2000;

			uint dwReturn;
			// http://www.gracenote.com/ctp/sysdkmmp/mmpfunctions/gngetmediatoc.html explains that CDDBSMSControl has to be used as well as MCI to get TOC
			//
			Win32CD.MCI_OPEN_PARAMS mciStructOpenParams = new Win32CD.MCI_OPEN_PARAMS();
			// With MCI_OPEN_TYPE_ID set, the device type field holds the numeric CD-audio type
			// instead of a string pointer.
			mciStructOpenParams.lpstrDeviceType = new IntPtr( MCI_DEVTYPE_CD_AUDIO );
			mciStructOpenParams.lpstrElementName = driveLetter;
			// dwReturn is used here only as the flags argument: open by type id, with the drive as
			// element, shareable, and waiting for completion.
			dwReturn = MCI_OPEN_TYPE | MCI_OPEN_TYPE_ID | MCI_OPEN_ELEMENT | MCI_OPEN_SHAREABLE | MCI_WAIT;
			int result = Win32CD.mciSendCommandW( IntPtr.Zero, new IntPtr( MCI_OPEN ), dwReturn, ref mciStructOpenParams );

			if ( result == 0 )
			{
				int deviceid = (int)mciStructOpenParams.wDeviceID;

				// The TOC is read while the MCI device is open; the device is then closed with the
				// same id.
				toc = m_cddbControl.GetMediaToc( deviceid );

				Win32CD.mciSendCommandW( new IntPtr( (long)mciStructOpenParams.wDeviceID ), new IntPtr( MCI_CLOSE ), MCI_WAIT, ref mciStructOpenParams );
			}

			return toc;
		}


		/// <summary>
		/// Reads the disc at cdPath and decides whether it is new. An invalid path clears
		/// everything. Otherwise it reads the TOC, opens the drive and stops if there are no audio
		/// tracks. If the TOC differs from the last one seen, it clears the list, shows "looking
		/// up" and calls LookupCDByTOC; for the same disc it shows the cached info again.
		/// </summary>
		public void ImportCD( string cdPath )
		{
			// An empty or missing path clears the cover, info, disc and both item collections.
			if ( cdPath.Length < 1 || !Directory.Exists( cdPath ) )
			{
				thumbImage.Image = null;
				UpdateCDInfoText( "", "", "" );

				//
				// Clear existing MediaItem collection
				//
				m_cddbDisc = null;
				m_mediaItems.Clear();
				m_mediaItemsSelected.Clear();
				UpdateListView();

				return;
			}

			// SetSrcPath sets m_sourceRoot, whose first character is used as the drive letter
			// below.
			SetSrcPath( cdPath );

			//
			// Get CD TOC
			//
			if ( m_sourceDrive.IsOpened ) m_sourceDrive.Close();

			// We have to get the TOC string using CTP GetMediaToc because it uses additional MCI commands which CDDrive does not
			m_cddbTocStr = GetCDToc( m_sourceRoot.Substring(0,1) );

			// The drive is opened by the first character of cdPath, the drive letter.
			if ( m_sourceDrive.Open( cdPath[0] ) )
			{
				RefreshSourceDriveTOC();

				// If MCI gave no usable TOC (the one-space value), the drive's own CDDB query
				// string takes its place.
				if ( m_cddbTocStr.Length < 2 ) m_cddbTocStr = m_sourceDrive.GetCDDBQuery();

				// A disc with no audio tracks, such as a data-only disc, gets an empty list and
				// refreshed buttons, and no lookup.
				if ( m_sourceDrive.GetNumAudioTracks() < 1 )
				{
					thumbImage.Image = null;
					UpdateCDInfoText( "", "", "" );
					m_cddbDisc = null;
					m_mediaItems.Clear();
					m_mediaItemsSelected.Clear();
					UpdateListView();
					UpdateButtonStates();
					return;
				}

				Cursor savecursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;

				// Equal TOCs mean the same disc; m_cddbTocStrLast is cleared on eject, drive
				// change, lookup button and template/root changes, which forces this branch.
				if ( !m_cddbTocStrLast.Equals( m_cddbTocStr ) )
				{
					m_mediaItems.Clear();
					m_mediaItemsSelected.Clear();
					UpdateListView();
					UpdateButtonStates();

					thumbImage.Image = null;
					UpdateCDInfoText( "", "", "" );
					ListViewMessage = String.Empty;

					if ( AppState.State.EnableCDDBLookup )
					{
						// Immediate visual feedback
						mediaItemInfoLabel.Visible = true;
						mediaItemInfoLabel.Text = ResourceMgr.Main.Localized( "LookingUpCDPleaseWait" );
						// Update() paints the label now, because the lookup below can block the UI
						// thread for up to the wait timeouts.
						Update();
					}

					// Get Gracenote information about this CD
					LookupCDByTOC();
				}
				else if ( m_mediaItems.Count > 0 )
				{
					UpdateCDInfoText( m_cddbArtist, m_cddbAlbum, m_cddbGenre );
				}

				Cursor.Current = savecursor;
			}
		}

		/// <summary>
		/// Opens the CDDB disc-info dialog. If the network has just appeared, it first recreates
		/// the CDDB objects, flushes the local cache and runs a full update. A submit disc is built
		/// from the TOC when no disc is loaded. If the user submits, the changes are sent without
		/// progress UI and the disc is processed again. Any exception is ignored and the cursor is
		/// restored.
		/// </summary>
		private void cdInfoButton_Click( object sender, EventArgs e )
		{

			Cursor savecursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// We need network manager to check first to see if we have a new network connection
				if ( !AppState.State.NetworkDetected )
				{
					// Network state is checked again only when it was off; a newly found
					// connection recreates the CDDB objects.
					MainForm.CheckForNetwork();
					if ( AppState.State.NetworkDetected )
					{
						// InitCDDB creates new control and link manager objects each time,
						// replacing the earlier ones.
						InitCDDB();
						m_cddbControl.FlushLocalCache( CDDBFlushFlags.CDDB_RESET_LOC_CACHE );
						UpdateState( true );
					}
				}

				// Without a looked-up disc, a submit disc is created from the current TOC so the
				// dialog has something to edit.
				if ( m_cddbDisc == null )
				{
					m_cddbDisc = m_cddbControl.GetSubmitDisc( m_cddbTocStr, null, null );
				}

				if ( m_cddbDisc != null )
				{
					CDDBUIFlags result = m_cddbControl.DisplayDiscInfo( m_cddbDisc, CDDBUIFlags.UIF_SUBMIT );
					// As in ProcessCDDBLookup, only a result with both the submit-match and the
					// modal flag counts as submitted.
					if ( ( result & ( CDDBUIFlags.UIF_SUBMIT_MATCH | CDDBUIFlags.UIF_MODAL ) ) == ( CDDBUIFlags.UIF_SUBMIT_MATCH | CDDBUIFlags.UIF_MODAL ) )
					{
						// Reset before submitting; ProcessCDDBDisc sets it again once the edited
						// disc has been applied.
						m_cddbLookupDone.Reset();
						m_cddbControl.SubmitDisc( m_cddbDisc, (int)CDDBProgressFlags.CDDB_NO_PROGRESS );  // update values only

						ProcessCDDBDisc();
					}
				}

			}
			catch
			{
			}

			Cursor.Current = savecursor;
		}


		/// <summary>
		/// Opens an image search page in the default browser. The query is the quoted artist and
		/// album, URL-encoded: artist A and album B give %22A%22+%22B%22.
		/// </summary>
		protected override void thumbImage_Click( object sender, EventArgs e )
		{
			string key = string.Format( "\"{0}\" \"{1}\"", m_cddbArtist, m_cddbAlbum );
			// HttpUtility.UrlEncode turns spaces into + and quotes into %22, so the query can be
			// appended to the URL.
			key = System.Web.HttpUtility.UrlEncode( key );
			ShellHelper.ShellExecute( System.IntPtr.Zero, ShellHelper.ShellVerb.VERB_OPEN, "http://images.google.com/images?q=" + key, "", "" );
		}

		/// <summary>
		/// Accepts a drop on the cover only when there is a focused or selected row. A URL gives a
		/// link effect, and a file list gives copy if any file is a photo. The effect stays None
		/// otherwise.
		/// </summary>
		protected override void thumbImage_DragEnter( object sender, System.Windows.Forms.DragEventArgs e )
		{
			// default to none.
			e.Effect = DragDropEffects.None;
			MediaItem mi = FirstFocusedOrSelectedMediaItem();
			if ( mi == null ) return;

			// URLs are checked first, then Explorer file drops, then a plain string array.
			if ( e.Data.GetDataPresent( "UniformResourceLocator" ) ) // URL
			{
				e.Effect = DragDropEffects.Link;
			}
			else if ( e.Data.GetDataPresent( DataFormats.FileDrop ) ) // CF_FileDrop
			{
				string[] filenames = (string[])e.Data.GetData( DataFormats.FileDrop );
				for ( int n = 0; n < filenames.Length; n++ )
				{
					if ( MediaFile.IsPhotoFile( filenames[n] ) )
					{
						e.Effect = DragDropEffects.Copy;
						return;
					}
				}
			}
			else if ( e.Data.GetDataPresent( typeof( string[] ) ) ) // explorer file selection third way
			{
				string[] filenames = (string[])e.Data.GetData( typeof( string[] ) );
				for ( int n = 0; n < filenames.Length; n++ )
				{
					if ( MediaFile.IsPhotoFile( filenames[n] ) )
					{
						e.Effect = DragDropEffects.Copy;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Sets the album art from a dropped URL or photo file. The image is saved as
		/// AlbumArtSmall.jpg in the output folder, creating the folder if needed. Then every music
		/// item gets a new large thumbnail and the cover shows a small one. Errors are logged or
		/// ignored and the cursor is restored.
		/// </summary>
		protected override void thumbImage_DragDrop( object sender, System.Windows.Forms.DragEventArgs e )
		{
			// A drop is ignored when the list has no focused item and no rows.
			if ( listView.FocusedItem == null && listView.Items.Count < 1 ) return;
			MediaItem mi = FirstFocusedOrSelectedMediaItem();
			if ( mi == null ) return;

			Cursor saved = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			string destFilePath = null;
			try
			{
				string[] filenames = new string[0];

				//
				// Get drop data for image
				//
				if ( e.Data.GetDataPresent( "UniformResourceLocator" ) ) // URL
				{
					string str = e.Data.GetData( typeof( string ) ) as string;
					if ( String.IsNullOrEmpty( str ) ) return;

					//  e.g.  http://www.bellsouth.com/ate/wgnb/en_us/htdocs/img/pix/circle-bullet.gif  \n  <whitespace>
					char[] strSplitter = new char[] { '\\', '\n' };
					// Only the text before the first backslash or newline is used as the URL.
					string[] strPieces = str.Split( strSplitter );
					if ( strPieces.Length > 1 ) str = strPieces[0];
					try
					{
						using ( WebClient webclient = new WebClient() )
						{
							// Recache image
							webclient.CachePolicy = new System.Net.Cache.RequestCachePolicy( RequestCacheLevel.Revalidate );

							// Just download to a temp file
							string tempFilePath = Path.GetTempFileName();
							// The image is downloaded to a temp file first; the cache policy set
							// above makes the download check with the server instead of reusing a
							// cached copy.
							webclient.DownloadFile( str, tempFilePath );
							thumbImage.Image = null;
							if ( m_albumArt != null ) { m_albumArt.Dispose(); m_albumArt = null; }
							// Any earlier art is disposed before loading, so its file or memory is
							// released first.
							m_albumArt = Image.FromFile( tempFilePath );

							destFilePath = Path.Combine( m_destFolder, "AlbumArtSmall.jpg" );
							ValidateFilePathLength( ref m_destFolder, ref destFilePath );
							if ( !Directory.Exists( m_destFolder ) ) Directory.CreateDirectory( m_destFolder );
							m_albumArt.Save( destFilePath, ImageFormat.Jpeg );
							// The image is disposed and loaded again from the saved JPEG before
							// the temp file is deleted, because Image.FromFile keeps its source
							// file open.
							m_albumArt.Dispose();
							m_albumArt = Image.FromFile( destFilePath );

							File.Delete( tempFilePath );
						}
					}
					catch ( Exception ex )
					{
						m_log.Warn( ex.Message );
					}

				}
				else if ( e.Data.GetDataPresent( DataFormats.FileDrop ) ) // File Copy in Explorer for example
				{
					// URL drops leave filenames empty, so the loop below handles only file drops.
					filenames = (string[])e.Data.GetData( System.Windows.Forms.DataFormats.FileDrop );
				}
				else if ( e.Data.GetDataPresent( typeof( string[] ) ) ) // third way from explorer
				{
					filenames = (string[])e.Data.GetData( typeof( string[] ) );
				}

				//
				// Process a USER dragged images (but not URLs)
				//
				try
				{
					// Only the first photo file in the drop is used.
					for ( int n = 0; n < filenames.Length; n++ )
					{
						if ( MediaFile.IsPhotoFile( filenames[n] ) )
						{
							thumbImage.Image = null;
							if ( m_albumArt != null ) { m_albumArt.Dispose(); m_albumArt = null; }
							// The art is loaded straight from the dropped file, which stays open
							// while m_albumArt uses it.
							m_albumArt = Image.FromFile( filenames[n] );
							destFilePath = Path.Combine( m_destFolder, "AlbumArtSmall.jpg" );
							ValidateFilePathLength( ref m_destFolder, ref destFilePath );

							if ( !Directory.Exists( m_destFolder ) ) Directory.CreateDirectory( m_destFolder );
							m_albumArt.Save( destFilePath, ImageFormat.Jpeg );
							break;
						}
					}
				}
				catch ( Exception ex )
				{
					m_log.Warn( ex.Message );
				}

				//
				// Update AlbumArt mediaitems
				//
				if ( destFilePath != null && m_albumArt != null )
				{
					try
					{
						// Every music item's old thumbnails are disposed and replaced by one
						// scaled from the new art; the cover ends up showing the last item's small
						// thumbnail.
						foreach ( MediaItem mediaItem in m_mediaItems )
						{
							if ( mediaItem is MediaItemMusic )
							{
								mediaItem.DisposeOfThumbs();
								mediaItem.ThumbImageLarge = ImageTools.ScaleToSize( m_albumArt, AppState.State.ThumbnailWidthLarge, AppState.State.ThumbnailHeightLarge, true, System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear );
								thumbImage.Image = mediaItem.ThumbImageSmall;
							}
						}
					}
					catch
					{
					}
				}

				if ( thumbImage != null ) thumbImage.Refresh();
				toolTip.SetToolTip( this.thumbImage, m_cddbAlbum );
			}
			catch
			{
			}

			Cursor.Current = saved;
		}

		/// <summary>
		/// Deletion is disabled in this view.
		/// </summary>
		protected override void deleteItemButton_Click( object sender, EventArgs e )
		{
			// do nothing, not allowed
		}

		/// <summary>
		/// Double-clicking a row previews the selected rows.
		/// </summary>
		protected override void listView_DoubleClick( object sender, EventArgs e )
		{
			previewButton_Click( sender, e );
		}

		/// <summary>
		/// Passes the current template bitrate so the size column estimates follow the chosen
		/// encoding template.
		/// </summary>
		protected override void UpdateListViewItem( MediaItem mi, float percentComplete )
		{
			UpdateListViewItem( mi, percentComplete, m_encBitRate );
		}

		/// <summary>
		/// Rebuilds every row from m_mediaItems while holding a lock on it. Selection and
		/// unfinished progress bars are saved from the old rows and put back on the new ones.
		/// Column text comes from same-named MediaItemMusic properties, except the size column,
		/// which shows an estimated encoded size. Rows whose output file is not yet on disk are
		/// dimmed and get the offline icon.
		/// </summary>
		protected override void UpdateListViewItems( int encBitRate )
		{
			if ( m_mediaItems == null || ListView.Items == null || !Visible || DesignMode ) return;

			bool largethumbs = ShowThumbs && ( ShowThumbsInList || ShowThumbsInGrid );

			bool updateTextColumns = false;

			ListView.SuspendLayout();

			SNProgressBar[] pb;
			// The lock is the one GetFilePathsToTransfer and UpdateListView take on the same
			// collection.
			lock ( m_mediaItems )
			{
				// The array has one slot per old row; slot k holds the progress bar of
				// oldpbitems[k], so the two are matched by index.
				pb = new SNProgressBar[ListView.Items.Count];
				MediaItemCollection oldpbitems = new MediaItemCollection();

				// Save control state
				m_mediaItemsSelected.Clear();
				// Selection is read from the old rows before they are cleared, replacing whatever
				// m_mediaItemsSelected held before.
				for ( int i = 0; i < ListView.Items.Count; i++ )
				{
					SNItem item = ListView.Items[i];
					if ( item.Selected ) m_mediaItemsSelected.Add( (MediaItem)item.Tag );

					if ( item.SubItems[m_sizeColumn].Control is SNProgressBar )
					{
						pb[oldpbitems.Count] = (SNProgressBar)item.SubItems[m_sizeColumn].Control;
						oldpbitems.Add( (MediaItem)item.Tag );
					}
				}

				SNItemCollection items = ListView.Items;
				// Clearing the rows leaves the saved progress bars alive so they can be put on the
				// new rows.
				items.Clear();

				//
				// Setup column information
				//
				System.Type t = typeof( MediaItemMusic );
				PropertyInfo[] p = new PropertyInfo[ListView.Columns.Count];
				for ( int j = 0; j < ListView.Columns.Count; j++ )
				{
					// A column whose Name matches no property gives null here, and that column's
					// cells stay empty.
					p[j] = t.GetProperty( ListView.Columns[j].Name );
				}

				// The dimmed color keeps the list's RGB and halves its alpha: 255 becomes 127.
				Color dimcolor = Color.FromArgb( ListView.ForeColor.A / 2, ListView.ForeColor.R, ListView.ForeColor.G, ListView.ForeColor.B );

				//
				// Fill list
				//
				for ( int i = 0; i < m_mediaItems.Count; i++ )
				{
					bool isOffline = false;
					Image normalIcon = Resources.Status_Online;
					// This cast requires every item in m_mediaItems to be a MediaItemMusic.
					MediaItemMusic mi = (MediaItemMusic)m_mediaItems[i];
					SNItem item = new SNItem();

					item.ForeColor = ListView.ForeColor;

					// Restore state
					if ( m_mediaItemsSelected.Contains( mi ) ) item.Selected = true;

					MediaFile mediafile = mi.MediaFiles.Default;
					// The default media file is the planned output file; until the track is ripped
					// it does not exist and the row is shown as offline.
					if ( !File.Exists( mediafile.SrcFilePath ) )
					{
						item.ForeColor = dimcolor;
						normalIcon = Resources.Status_Offline;
						isOffline = true;
					}

					for ( int j = 0; j < ListView.Columns.Count; j++ )
					{
						SNSubItem subitem = new SNSubItem();
						subitem.ForeColor = item.ForeColor;

						if ( j == m_sizeColumn )
						{
							int oldpb_i = oldpbitems.IndexOf( mi );
							// A saved bar is reused only while its value is 0 to 99; at 100 it is
							// replaced by the size text.
							if ( ( oldpb_i >= 0 ) && ( pb[oldpb_i] != null ) && ( pb[oldpb_i].Value >= 0 ) && ( pb[oldpb_i].Value < 100 ) )
							{
								subitem.Control = pb[oldpb_i];
							}
							else
							{
								long modelsize = mi.EstimateEncodedSize( encBitRate );
								subitem.Text = MessageUtils.FileSizeString( modelsize );
								subitem.TextAlignment = ContentAlignment.MiddleRight;
							}
						}
						else if ( p[j] != null )
						{
							// Convert.ToString turns a null property value into an empty cell.
							subitem.Text = Convert.ToString( p[j].GetValue( mi, null ) );
						}

						item.SubItems.Add( subitem );
					}

					item.Tag = mi;
					try
					{
						// A thumbnail is shown only in large-thumbnail mode and only if the small
						// thumb is no wider than the small-thumbnail width; otherwise the status
						// icon is shown.
						if ( largethumbs && mi.ThumbImageSmall != null && mi.ThumbImageSmall.Width <= AppConsts.ThumbnailWidthSmall )
						{
							if ( !isOffline )
							{
								item.SubItems[m_nameColumn].Image = mi.ThumbImageSmall;
							}
							else
							{
								// An offline row shows its thumbnail at 0.3 opacity with the
								// status icon in the bottom-right corner.
								item.SubItems[m_nameColumn].Image = ImageTools.CreateTranslucentImageWithBugIcon( mi.ThumbImageSmall, mi.ThumbImageSmall.Width, mi.ThumbImageSmall.Height, 0.3f, normalIcon, ContentAlignment.BottomRight );
							}
							updateTextColumns = true;
						}
						else
						{
							item.SubItems[m_nameColumn].Image = normalIcon;
						}
					}
					catch
					{
						item.SubItems[m_nameColumn].Image = normalIcon;
					}

					items.Add( item );
				}
			}

			// Grid and list-thumbnail modes need other row heights only when at least one row got
			// a thumbnail; otherwise plain list rows are used.
			if ( updateTextColumns )
			{
				if ( ShowThumbsInGrid )
				{
					ListView.ListViewStyle = EListViewStyles.Grid;
					ListView.ItemHeight = NormalRowHeight;
				}
				else if ( ShowThumbsInList )
				{
					ListView.ListViewStyle = EListViewStyles.List;
					ListView.ItemHeight = ThumbnailRowHeight;
				}
				else
				{
					ListView.ListViewStyle = EListViewStyles.List;
					ListView.ItemHeight = NormalRowHeight;
				}
			}
			else
			{
				ListView.ItemHeight = NormalRowHeight;
				ListView.ListViewStyle = EListViewStyles.List;
			}

			ListView.ResumeLayout();
			// The list text is set to the current message, which the list shows when it has no
			// rows.
			ListView.Text = ListViewMessage;
			ListView.Invalidate();
		}

		public override void UpdateListViewItems()
		{
			UpdateListViewItems( m_encBitRate );
		}

		/// <summary>
		/// Sorts the items by the current sort column, rebuilds the rows and info text, and then
		/// sets each row's progress. A live transcode job keyed by the item's output path shows its
		/// percentage; items without a job show 100%.
		/// </summary>
		public override void UpdateListView()
		{
			if ( DesignMode ) return;

			//
			// Sync sort states
			//
			if ( listView.Columns.Count > m_listSortColumn )
			{
				// Sorting happens before the rebuild, so rows are added in sorted order.
				SortMediaItemArray( m_listSortColumn, ( listView.Columns[m_listSortColumn].LastSortState == ESortDirections.Ascending ) );
			}

			//
			// Update info panel
			//
			infoPanel.SuspendLayout();

			// Rows have to exist before UpdateSelectedStatus and the progress updates below act on
			// them.
			UpdateListViewItems();
			UpdateSelectedStatus();
			UpdateCDInfoText( m_cddbArtist, m_cddbAlbum, m_cddbGenre );

			infoPanel.ResumeLayout();
			infoPanel.Invalidate();

			//
			// Show encoding progress of items still being transcoded
			//
			lock ( m_mediaItems )
			{
				foreach ( MediaItem mi in m_mediaItems )
				{
					if ( mi.MediaFiles.Count > 0 )
					{
						// Jobs are keyed by output path, which is the item's SrcFilePath; a job
						// that is not a transcode job counts as none.
						ITranscode tjob = MainForm.Current.TranscodeMgr.Items[mi.SrcFilePath] as ITranscode;
						if ( tjob != null )
						{
							UpdateListViewItem( mi, (int)tjob.ProgressPercentage );
						}
						else
						{
							UpdateListViewItem( mi, 100f, m_encBitRate );
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the .cda paths of the audio tracks, in track order. The array length is the CDDB
		/// disc's track count when a disc is set, otherwise the drive's audio track count, and if
		/// that is below 1 the number of files in SourcePath. Entries past the audio tracks found
		/// stay null.
		/// </summary>
		private string[] CDAudioTrackPaths()
		{
			int tnumlen = 0;
			if ( m_cddbDisc != null ) tnumlen = m_cddbDisc.NumTracks;
			else 
			{
				tnumlen = m_sourceDrive.GetNumAudioTracks();
				// Falls back to counting the files in the source folder when the drive reports no
				// audio tracks.
				if ( tnumlen < 1 ) tnumlen = Directory.GetFiles( SourcePath ).Length;
			}
			string[] paths = new string[tnumlen];
			int cur = 0;
	
			// Every drive track, data ones included, is visited, but only audio tracks fill the
			// next slot; with data track 1 and audio tracks 2 to 4, paths[0] is Track02.cda.
			for ( int i = 1, ilen = m_sourceDrive.GetNumTracks(); i <= ilen; i++ )
			{
				if ( m_sourceDrive.IsAudioTrack( i ) && cur < tnumlen )
				{
					// The track number is padded to two digits, matching the TrackNN.cda names
					// Windows shows for audio CD tracks: track 5 gives Track05.cda.
					paths[cur] = Path.Combine( SourcePath, String.Format( "Track{0:0#}.cda", i ) );
					cur++;
				}
			}
			return paths;
		}

		/// <summary>
		/// Collects the .cda paths of the selected (or all) rows while their estimated encoded
		/// sizes, added up, stay below maxTransferSize. The output total counts every candidate
		/// row, including ones left out.
		/// </summary>
		protected override string[] GetFilePathsToTransfer( bool selectedOnly, long maxTransferSize, out long totalTransferSize, bool deselectItems )
		{
			ArrayList outpathlist = new ArrayList();
			totalTransferSize = 0;
			long currentsize = 0;

			lock ( m_mediaItems )
			{
				foreach ( SNItem item in (CollectionBase)listView.Items )
				{
					if ( item.Selected || !selectedOnly )
					{
						MediaItemMusic mi = item.Tag as MediaItemMusic;
						if ( mi != null )
						{
							long modelsize = mi.EstimateEncodedSize( TemplateBitRate );
							// The test is strict: with a 10 MB limit and three 4 MB rows, the
							// first two are taken (8 MB), the third would reach 12 MB and is
							// skipped, and the total still reports 12 MB.
							if ( maxTransferSize > ( currentsize + modelsize ) )
							{
								outpathlist.Add( m_CDAudioTrackPaths[mi.Track - 1] );
								currentsize += modelsize;
							}
							totalTransferSize += modelsize;
						}

						// Rows are deselected only when asked; the drag start passes false so the
						// selection stays.
						if ( deselectItems ) item.Selected = false;
					}
				}
			}

			string[] srcPaths = (string[])outpathlist.ToArray( typeof( string ) );
			return srcPaths;
		}

		/// <summary>
		/// Action files and create sets of source and destinations
		/// </summary>
		/// <param name="selectedOnly"></param>
		/// <param name="totalTransferSize"></param>
		/// <param name="srcPaths"></param>
		/// <param name="dstPaths"></param>
		/// <returns>number of files to be transferred</returns>
		protected int GetFilePathsToTransfer( bool selectedOnly, out long totalTransferSize, out string[] srcPaths, out string[] dstPaths )
		{
			// Pairs each selected (or each) row's .cda source with its planned output path, in
			// list order, and always deselects the rows it takes. The total uses the current
			// template bitrate; the list is rebuilt afterwards.
			ArrayList listsrcFilePaths = new ArrayList();
			ArrayList listdstFilePaths = new ArrayList();
			totalTransferSize = 0;

			lock ( m_mediaItems )
			{
				foreach ( SNItem item in (CollectionBase)ListView.Items )
				{
					if ( item.Selected || !selectedOnly )
					{
						MediaItemMusic mi = item.Tag as MediaItemMusic;
						if ( mi != null )
						{
							MediaFile mediafile = mi.MediaFiles.Default;

							listdstFilePaths.Add( mediafile.SrcFilePath );

							// The source is found by Track - 1 in the audio-track path array.
							listsrcFilePaths.Add( m_CDAudioTrackPaths[mi.Track - 1] );

							totalTransferSize += mi.EstimateEncodedSize( m_encBitRate );

							// Deselecting here means TransferSelectedItems leaves the rows
							// unselected even if the space check then stops the transfer.
							item.Selected = false;
						}
					}
				}
			}

			srcPaths = (string[])listsrcFilePaths.ToArray( typeof( string ) );
			dstPaths = (string[])listdstFilePaths.ToArray( typeof( string ) );

			// The rebuild saves the now-empty selection into m_mediaItemsSelected.
			UpdateListView();
			return srcPaths.Length;
		}


		/// <summary>
		/// Previews one item. Without Ctrl held it goes to the main player, using the ripped file
		/// if it exists or a temporary item pointing at the CD track. With Ctrl, or when the player
		/// declines, the ripped file is opened through the shell if it is available, and a failure
		/// shows a playback error.
		/// </summary>
		protected override bool PreviewItem( MediaItem mi )
		{
			if ( mi == null || mi.MediaFiles.Count < 1 ) return false;

			//
			// Preview through QtControl
			//
			bool playmediaitem = ( ( Control.ModifierKeys & Keys.Control ) == 0 );
			if ( playmediaitem )
			{
				MediaItemCollection newmic = new MediaItemCollection();
				// A track already ripped is played from its output file.
				if ( File.Exists( mi.SrcFilePath ) )
				{
					newmic.Add( mi );
				}
				else
				{
					// Otherwise a temporary item copies the display tags and points at the CD
					// track file, so nothing is ripped for the preview.
					MediaItemMusic cdmi = new MediaItemMusic();
					cdmi.Title = mi.Title;
					cdmi.Album = mi.Album;
					cdmi.Artist = mi.Artist;
					cdmi.ThumbImageLarge = mi.ThumbImageLarge;
					cdmi.SetMediaFile( new MediaFile( m_CDAudioTrackPaths[( (MediaItemMusic)mi ).Track - 1] ) );
					newmic.Add( cdmi );
				}
				playmediaitem = MainForm.Current.PlayMediaItems( newmic, false );
			}

			bool success = true;
			// The player returning false also leads to the shell path.
			if ( !playmediaitem )
			{
				string playpath = mi.SrcFilePath;

				// Fixed to send to player which should register, needs to be changed to use the default preview player through "open" verb registry
				if ( mi.MediaFiles.Default.Available )
				{
					// The file's own folder is passed as the working directory for the shell open.
					string playerdir = Path.GetDirectoryName( playpath );
					success = ShellHelper.ShellExecute( System.IntPtr.Zero, ShellHelper.ShellVerb.VERB_OPEN, playpath, "", playerdir );
					playpath = Path.GetFileName( playpath );
				}

				if ( !success )
				{
					SNMessageBox.Show( this, String.Format( ResourceMgr.Main.Localized( "CannotPreview_0" ), playpath ), ResourceMgr.Main.Localized( "PlaybackError" ), SNMessageBoxButtons.OK, SNMessageBoxIcon.Error, SNMessageBoxDefaultButton.button1 );
				}
			}

			return success;
		}

		/// <summary>
		/// Previews all selected rows at once through the main player, each from its ripped file or
		/// its CD track. With Ctrl held, or when the player declines, it tries the rows one at a
		/// time with PreviewItem and stops at the first success.
		/// </summary>
		protected override void previewButton_Click( object sender, EventArgs e )
		{
			if ( !previewButton.Enabled ) return;

			// Ctrl is read before anything else, so the key state at the click decides the path.
			bool playmediaitem = ( ( Control.ModifierKeys & Keys.Control ) == 0 );
			UpdateSelectedStatus();

			//
			// Preview through QtControl
			//
			MediaItemCollection newmic = new MediaItemCollection();
			foreach ( MediaItem mi in m_mediaItemsSelected )
			{
				if ( File.Exists( mi.SrcFilePath ) )
				{
					newmic.Add( mi );
				}
				else
				{
					MediaItemMusic cdmi = new MediaItemMusic();
					cdmi.Title = mi.Title;
					cdmi.Album = mi.Album;
					cdmi.Artist = mi.Artist;
					cdmi.Name = mi.Name;
					cdmi.ThumbImageLarge = mi.ThumbImageLarge;
					cdmi.SetMediaFile( new MediaFile( m_CDAudioTrackPaths[( (MediaItemMusic)mi ).Track - 1] ) );
					newmic.Add( cdmi );
				}
			}

			if ( playmediaitem )
			{
				playmediaitem = MainForm.Current.PlayMediaItems( newmic, false );
			}

			// PreviewItem reads Ctrl again itself, so with Ctrl held each row goes straight to the
			// shell open.
			if ( !playmediaitem )
			{
				for ( int i = 0; i < m_mediaItemsSelected.Count; i++ )
				{
					MediaItem mi = m_mediaItemsSelected[i];
					if ( PreviewItem( mi ) ) break;
				}
			}
		}

		/// <summary>
		/// Stops playback, then queues one below-normal-priority transcode job per
		/// source/destination pair, keyed by destination path, with the current template. For an
		/// unknown disc it first writes the TOC to TOC.TXT in the output folder. For WAV
		/// transcoders with music-ID submit enabled, the disc and track are attached to the job.
		/// The top jobs are then started.
		/// </summary>
		protected void StartTransferOfFiles( string[] srcFilePaths, string[] dstFilePaths )
		{
			MainForm.Current.StopPlayback();

			//
			// Start transcoding to filesystem
			//
			Cursor savecursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			//
			// First make .toc file with CD toc contents for ripping option where you burn to disk as the only available encoding option
			//
			try
			{
				// Only unknown discs get the TOC file; any failure writing it is ignored and the
				// rip goes on.
				if ( m_cddbDisc == null )
				{
					string tocPath = Path.Combine( m_destFolder, "TOC.TXT" );
					ValidateFilePathLength( ref m_destFolder, ref tocPath );

					if ( !Directory.Exists( m_destFolder ) ) Directory.CreateDirectory( m_destFolder );
					File.WriteAllText( tocPath, m_cddbTocStr );
				}
			}
			catch { }

			// srcFilePaths and dstFilePaths are read together by index, so they must have the same
			// length.
			for ( int i = 0; i < srcFilePaths.Length; i++ )
			{
				string srcfpath = srcFilePaths[i];
				string dstfpath = dstFilePaths[i];
				// Each destination is cleaned and length-limited separately, so the job key is the
				// adjusted path.
				dstfpath = FileSystemUtils.ValidateFilePath( dstfpath );

				//
				// Make sure the folder component of the file path does not exceed the maximum folder path length
				//
				string dstdir = Path.GetDirectoryName( dstfpath );
				// dstdir is a local copy here, so unlike other calls this does not shorten
				// m_destFolder.
				ValidateFilePathLength( ref dstdir, ref dstfpath );

				// Adding and configuring a job happen under the manager's sync root, so no other
				// thread sees the job before its template, name and priority are set.
				lock ( m_transcodeMgr.SyncRoot )
				{
					// Add might modify the exact destfpath you ask it to if in use
					int k = m_transcodeMgr.Add( dstfpath, srcfpath, dstfpath );
					// A negative result means the manager did not add the job, and it is not
					// configured.
					if ( k >= 0 )
					{
						IJob ijob = m_transcodeMgr.Items[dstfpath];
						( (ITranscode)ijob ).SetTemplate( TemplateIndex );
						( (ITranscode)ijob ).Name = Path.GetFileName( dstfpath );
						( (ITranscode)ijob ).Priority = System.Threading.ThreadPriority.BelowNormal;
						TranscodeWAVToFileIO tjob = ijob as TranscodeWAVToFileIO;
						// The CDDB disc and track go only to WAV transcoders, and only when
						// music-ID submit is on in application state.
						if ( tjob != null && AppState.State.CDDBMusicIDSubmitActive )
						{
							tjob.CddbDisc = m_cddbDisc;
							foreach ( MediaItem mi in m_mediaItems )
							{
								if ( mi.SrcFilePath.Equals( dstfpath ) )
								{
									tjob.CddbTrack = ( (MediaItemMusic)mi ).Track;
									break;
								}
							}
						}
					}
				}
			}

			// Jobs are queued first and started together once all of them exist.
			TranscodeMgr.StartTopJobs();

			Cursor.Current = savecursor;
		}

		/// <summary>
		/// Collects the selected pairs and their estimated total size, checks the destination root
		/// for that much space, and queues the rips only if the check passes.
		/// </summary>
		public override void TransferSelectedItems()
		{
			long numbytes;
			string[] srcFilePaths;
			string[] dstFilePaths;
			GetFilePathsToTransfer( true, out numbytes, out srcFilePaths, out dstFilePaths );

			// CheckForSpaceOnDest decides on the estimate; when it returns false nothing is
			// queued.
			if ( !CheckForSpaceOnDest( m_destRoot, numbytes ) ) return;

			StartTransferOfFiles( srcFilePaths, dstFilePaths );
		}

		/// <summary>
		/// Called when a drive is chosen. It ignores empty paths and rechecks the network,
		/// recreating CDDB and flushing its cache if the network has just appeared. A different
		/// folder becomes current with its last TOC cleared, so the disc counts as new; the same
		/// folder is imported again and ImportCD compares TOCs.
		/// </summary>
		protected override void SetSourceFolderPath( string folderPath )
		{
			if ( String.IsNullOrEmpty( folderPath ) ) return;

			// The network check runs only while the network was off.
			if ( !AppState.State.NetworkDetected )
			{
				// Refresh Network Mode
				MainForm.CheckForNetwork();
				if ( AppState.State.NetworkDetected )
				{
					InitCDDB();
					m_cddbControl.FlushLocalCache( CDDBFlushFlags.CDDB_RESET_LOC_CACHE );
					UpdateStateSync( true );
				}
			}

			// Case is ignored, so "D:\" and "d:\" count as the same drive.
			if ( !CurrentFolderPath.Equals( folderPath, StringComparison.OrdinalIgnoreCase ) )
			{
				CurrentFolderPath = folderPath;

				m_cddbTocStrLast = "";
				ImportCD( folderPath );
			}
			else
			{
				// Re-importing the same drive keeps the remembered TOC, so an unchanged disc is
				// not looked up again.
				ImportCD( folderPath );
			}
		}

		/// <summary>
		/// Sentinel match code made from -1, meaning no lookup result; LookupCDByTOC and
		/// ProcessCDDBLookup use it when no online answer exists.
		/// </summary>
		private const CDDBMatchCode CDDBMatchCodeNone = (CDDBMatchCode)( -1 );

		private static readonly ILog m_log = LogManager.GetLogger( typeof( RipViewCtrl ) );

		private string[] m_rootFolderPaths;
		private TreeNode[] m_rootNodes;
		private string m_destFolder;
		/// <summary>
		/// Cleared on the first visible change so the no-network warning and full update happen
		/// only once.
		/// </summary>
		private bool m_firstTimeViewed = true;

		/// <summary>
		/// Folder for the CDDB control's local cache, set in SetupCDDBOptions with full caching.
		/// </summary>
		private string m_cddbCacheFolderPath = Path.Combine( AppConsts.CacheFolder, ResourceMgr.String( "CDDB_Cache" ) );
		private int m_cddbLookupTimeout = 10000;  // 10 seconds

		// CDDB Lookup
		private Sony.MediaSoftware.Audio.CDDrive m_sourceDrive = new Sony.MediaSoftware.Audio.CDDrive();
		/// <summary>
		/// Both events start signaled, so a lookup does not wait before any CDDB request exists;
		/// SetupCDDBOptions and LookupCDByTOC reset them.
		/// </summary>
		private System.Threading.ManualResetEvent m_cddbLanguageListDone = new System.Threading.ManualResetEvent( true );
		/// <summary>
		/// TOC of the disc now in the drive; m_cddbTocStrLast holds the TOC last looked up, and
		/// equal values mean the same disc.
		/// </summary>
		private string m_cddbTocStr = "";
		private string m_cddbTocStrLast = "";
		/// <summary>
		/// Holds the match code from the last CommandCompleted, or the sentinel when there is none.
		/// </summary>
		private CDDBMatchCode m_cddbMatchCode = CDDBMatchCodeNone;
		private CDDBSMSControl m_cddbControl;
		private CddbSMSLinkMgr m_cddbLinkMgr;
		private ICddbLinkMgr2_5 m_cddbLinkMgrAlbumArt;
		private CddbLanguageList m_cddbLangList;
		private CddbUIOptionsClass m_cddbUIOptions;
		private ICddbDisc m_cddbDisc;
		private System.Threading.ManualResetEvent m_cddbLookupDone = new System.Threading.ManualResetEvent( true );
		/// <summary>
		/// Indexed by Track - 1 in preview, transfer and button-state code; built by
		/// CDAudioTrackPaths.
		/// </summary>
		private string[] m_CDAudioTrackPaths;
		/// <summary>
		/// Artist, album and genre of the current disc; they feed the info panel, folder names and
		/// the image search query.
		/// </summary>
		private string m_cddbArtist = "";
		private string m_cddbAlbum = "";
		private string m_cddbGenre = "";
		private string m_lastEncodingFileExt = String.Empty;
		private string m_lastRipMusicRoot = String.Empty;
		private bool m_cddbMusicIDSubmitActive = true;
		private Image m_albumArt;
		/// <summary>
		/// -1 means no template chosen yet; the TemplateIndex setter replaces it with the job's
		/// default. Name and bitrate are filled in by that setter.
		/// </summary>
		private int m_encTemplateIndex = -1;
		private string m_encTemplateName = "";
		private int m_encBitRate = 0;



		/// <summary>
		/// The first path becomes the base SourcePath and each later path gets a watcher. A null or
		/// empty array gives no nodes and a null source. UpdateTreeView overwrites this field with
		/// the drives it finds.
		/// </summary>
		[
		Browsable( true ),
		DefaultValue( null ),
		Description( "The array of paths for media sources." ),
		Category( "Misc" )
		]
		public string[] RootFolderPaths
		{
			get { return m_rootFolderPaths; }
			set
			{
				// The field is stored even in design mode; the source path and watchers are set
				// only at run time.
				m_rootFolderPaths = value;
				if ( base.DesignMode ) return;

				if ( m_rootFolderPaths != null && m_rootFolderPaths.Length > 0 )
				{
					m_rootNodes = new TreeNode[m_rootFolderPaths.Length];
					base.SourcePath = m_rootFolderPaths[0];

					// Watchers start at index 1 because index 0 is already the source path.
					for ( int i = 1; i < m_rootFolderPaths.Length; i++ )
					{
						AddWatcher( m_rootFolderPaths[i] );
					}
				}
				else
				{
					m_rootNodes = new TreeNode[0];
					base.SourcePath = null;
				}
			}
		}

		/// <summary>
		/// Setting the index builds a temporary .cda-to-extension transcode job to read that
		/// template's ID, name and bitrate, and stores the ID in application state. An index below
		/// 0 is replaced by the job's current template. A change is raised, and a visible view is
		/// refreshed so size estimates use the new bitrate.
		/// </summary>
		[
		Browsable( true ),
		DefaultValue( -1 ),
		Description( "Encoding template index." ),
		Category( "Misc" )
		]
		public int TemplateIndex
		{
			get
			{
				return m_encTemplateIndex;
			}
			set
			{
				m_encTemplateIndex = value;
				if ( DesignMode ) return;

				// The job is used only to query templates for the current encoding extension and
				// is disposed below.
				ITranscode job = MainForm.Current.TranscodeMgr.CreateJobByFileExt( ".cda", AppState.State.CDRipEncodingFileExt );
				// For a negative index the job's own current template becomes the index.
				if ( m_encTemplateIndex >= 0 ) job.SetTemplate( m_encTemplateIndex );
				else m_encTemplateIndex = job.GetTemplate();
				// The ID is stored so the choice survives; the TemplateID setter maps it back to
				// an index.
				AppState.State.CDRipEncodingTemplateID = job.GetTemplateID( m_encTemplateIndex );
				m_encTemplateName = job.GetTemplateName( m_encTemplateIndex );
				m_encBitRate = job.GetTemplateBitrate( m_encTemplateIndex );
				job.Dispose();
				OnChanged( new GUIChangeEventArgs( false ) );

				// Only a visible view is refreshed at once; the size column depends on
				// m_encBitRate.
				if ( Visible )
				{
					UpdateListView();
					UpdateButtonStates();
					UpdateCDInfoText( m_cddbArtist, m_cddbAlbum, m_cddbGenre );
				}
			}
		}

		/// <summary>
		/// Stores the template ID and maps it to an index through a temporary job, which runs the
		/// TemplateIndex setter. An empty or absent ID, or no application state, gives index -1. If
		/// the encoding extension or rip root changed since the last disc was processed, the
		/// remembered TOC is cleared and a full update scheduled, because output paths contain
		/// both.
		/// </summary>
		[
		Browsable( false ),
		DefaultValue( null ),
		Description( "Encoding template ID." ),
		Category( "Misc" )
		]
		public string TemplateID
		{
			get
			{
				if ( AppState.State == null ) return null;
				return AppState.State.CDRipEncodingTemplateID;
			}
			set
			{
				if ( AppState.State != null )
				{
					AppState.State.CDRipEncodingTemplateID = value;
					if ( AppState.State.CDRipEncodingTemplateID != null && AppState.State.CDRipEncodingTemplateID.Length > 0 )
					{
						// AppState.CDRipEncodingTemplateID could be the wrong bitrate ID for this encoded file type
						ITranscode job = MainForm.Current.TranscodeMgr.CreateJobByFileExt( ".cda", AppState.State.CDRipEncodingFileExt );
						// A null job leaves the index unchanged.
						if ( job != null )
						{
							job.SetTemplate( AppState.State.CDRipEncodingTemplateID );
							TemplateIndex = job.GetTemplate();
							job.Dispose();
						}
					}
					else
					{
						TemplateIndex = -1;
					}

					// The last values are empty until a disc has been processed, so no reset
					// happens before then.
					if ( (!String.IsNullOrEmpty(m_lastEncodingFileExt) && !m_lastEncodingFileExt.Equals( AppState.State.CDRipEncodingFileExt )) || 
						 (!String.IsNullOrEmpty(m_lastRipMusicRoot) && !m_lastRipMusicRoot.Equals( AppState.State.RipMusicRoot )) )
					{
						m_cddbTocStrLast = "";

						// Clearing the last TOC makes the scheduled update rebuild the items with
						// new paths; a hidden view defers this until it is shown.
						if ( Visible )
						{
							UpdateStateTimeoutSync( true, 250 );
						}
						else
						{
							// Flags the hidden view to update once it becomes visible again.
							m_needUpdateOnVisible = true;
						}
					}
				}
				else
				{
					TemplateIndex = -1;
				}

				if ( Visible )
				{
					UpdateListView();
				}
				else
				{
					UpdateButtonStates();
				}
			}
		}

		[
		Browsable( true ),
		DefaultValue( "" ),
		Description( "Encoding template Name." ),
		Category( "Misc" )
		]
		public string TemplateName
		{
			get { return m_encTemplateName; }
		}

		[
		Browsable( true ),
		DefaultValue( "" ),
		Description( "Encoding template BitRate." ),
		Category( "Misc" )
		]
		public override int TemplateBitRate
		{
			get { return m_encBitRate; }
		}


		/// <summary>
		/// Sets or clears the drive root. A null, missing or design-mode path disables the control,
		/// stops watch events and clears items, cover and info. A valid path enables the control
		/// and adds a watcher on the rip output root.
		/// </summary>
		protected override void SetSrcPath( string path )
		{
			// Design mode is handled like a missing path, so the designer shows an empty, disabled
			// view.
			if ( path == null || !Directory.Exists( path ) || DesignMode )
			{
				m_sourceRoot = null;
				SetWatchEventsEnabled( false );
				m_mediaItems.Clear();
				m_mediaItemsSelected.Clear();
				ListView.Items.Clear();
				thumbImage.Image = null;
				UpdateCDInfoText( "", "", "" );
				ListViewMessage = ResourceMgr.Main.Localized( "PleaseInsertCDAudioDisc" );
				Enabled = false;
				Invalidate();
				return;
			}

			m_sourceRoot = path;
			ListViewMessage = ResourceMgr.Main.Localized( "PleaseInsertCDAudioDisc" );
			Enabled = true;
			Invalidate();

			// The watcher is on the output root, not the CD, so ripped files appearing there can
			// be noticed.
			AddWatcher( AppState.State.RipMusicRoot );
		}

		/// <summary>
		/// Rebuilds the template menu from a temporary transcode job for the current encoding
		/// extension: one item per template, the current one checked and unavailable ones disabled.
		/// </summary>
		private void templateButton_Click( object sender, EventArgs e )
		{
			ITranscode job = MainForm.Current.TranscodeMgr.CreateJobByFileExt( ".cda", AppState.State.CDRipEncodingFileExt );

			templateButton.MenuStrip.Items.Clear();
			for ( int i = 0; i < job.TemplateCount; i++ )
			{
				string itemName = job.GetTemplateName( i );
				System.Windows.Forms.ToolStripMenuItem item = new ToolStripMenuItem();
				item.Text = itemName;
				// Menu position equals template index, which templateMenuItem_Click relies on.
				item.Checked = ( i == TemplateIndex );
				item.Click += new System.EventHandler( templateMenuItem_Click );
				item.Enabled = job.IsTemplateEnabled( i );

				templateButton.MenuStrip.Items.Add( item );
			}
		}

		private void templateMenuItem_Click( object sender, EventArgs e )
		{
			System.Windows.Forms.ToolStripMenuItem item = sender as ToolStripMenuItem;

			// The clicked item's position is the template index; setting it runs the TemplateIndex
			// setter.
			TemplateIndex = templateButton.MenuStrip.Items.IndexOf( item );
		}

		/// <summary>
		/// Starts a drag only with the left mouse button and a selection. It offers the selected
		/// rows' .cda track paths as a file drop with no size limit and leaves the rows selected.
		/// </summary>
		protected override void DoListViewDragStart()
		{
			if ( ( Control.MouseButtons & MouseButtons.Left ) == 0 ) return;
			if ( listView.SelectedItems.Count > 0 )
			{
				long numbytes;
				// Int64.MaxValue as the limit means every selected row is included.
				string[] srcFilePaths = GetFilePathsToTransfer( true, Int64.MaxValue, out numbytes, false );
				if ( srcFilePaths.Length > 0 )
				{
					DataObject dtObj = new DataObject( DataFormats.FileDrop, srcFilePaths );
					listView.DoDragDrop( dtObj, DragDropEffects.Copy );
				}
			}
		}

		/// <summary>
		/// Nothing can be dropped onto the rip view itself.
		/// </summary>
		protected override void ViewCtrl_DragEnter( object sender, System.Windows.Forms.DragEventArgs e )
		{
			// default to none.
			e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Refused during drag-over as well, so the cursor never shows a drop allowed.
		/// </summary>
		protected override void ViewCtrl_DragOver( object sender, System.Windows.Forms.DragEventArgs e )
		{
			// default to none.
			e.Effect = DragDropEffects.None;
		}


		/// <summary>
		/// Rechecks the network on every visibility change. The first time the view is shown it
		/// warns when there is no network and schedules a full update; later showings schedule a
		/// partial update. Then it raises a change.
		/// </summary>
		protected override void ViewCtrl_VisibleChanged( object sender, EventArgs e )
		{
			if ( DesignMode ) return;

			//
			// Refresh Network Mode
			//
			MainForm.CheckForNetwork();

			if ( Visible )
			{
				// Only the first showing gets the warning and the full update that builds the
				// drive tree.
				if ( m_firstTimeViewed )
				{
					m_firstTimeViewed = false;
					if ( !AppState.State.NetworkDetected ) SNMessageBox.Show( this, ResourceMgr.Main.Localized( "NoInternetConnectionDetectedCheckYourNetworkConnection" ), Application.ProductName, SNMessageBoxButtons.OK, SNMessageBoxIcon.Warning );
					UpdateStateTimeout( true );
				}
				else
				{
					UpdateStateTimeout( false );
				}

				OnChanged( new GUIChangeEventArgs( true ) );
			}
		}

		/// <summary>
		/// Prepares the row context menu: refreshes selection and info, stops any thumbnail zoom,
		/// and mirrors button states onto the menu items. Delete and license items are hidden, and
		/// select-all needs at least one row.
		/// </summary>
		protected override void listViewContextMenuStrip_Opened( object sender, EventArgs e )
		{
			UpdateSelectedStatus();
			UpdateCDInfoText( m_cddbArtist, m_cddbAlbum, m_cddbGenre );

			// Prevent managing preview from starting
			if ( m_thumbZoomManager != null )
			{
				m_thumbZoomManager.PreventManagingFromStarting = true;

				// Force cancel of preview
				m_thumbZoomManager.StopAnyZoomerActivity();
			}

			// Properties and show-folder follow the delete button, so they need a selected row
			// whose ripped file exists.
			propertiesDlgMenuItem.Enabled = showFolderMenuItem.Enabled = deleteItemButton.Enabled;
			previewMenuItem.Enabled = previewButton.Enabled;
			transferMenuItem.Enabled = transferButton.Enabled;

			deleteItemMenuItem.Visible = false;
			acquireLicenseMenuItem.Visible = false;

			selectAllMenuItem.Enabled = listView.Items.Count > 0;
		}

		/// <summary>
		/// Sort MediaItems in column specific way
		/// </summary>
		public class MediaItemCDRipSizeCompare : System.Collections.IComparer
		{
			/// <summary>
			/// Orders rows by estimated encoded size at the rip view's current template bitrate,
			/// reached through MainForm.Current.CdRipViewCtrl. Equal estimates are ordered by
			/// source file size.
			/// </summary>
			int System.Collections.IComparer.Compare( object x, object y )
			{
				// The same object compares equal without any size estimate.
				if ( x == y ) return 0;
				MediaItem mex = (MediaItem)x;
				MediaItem mey = (MediaItem)y;
				int bitrate = MainForm.Current.CdRipViewCtrl.TemplateBitRate;
				long mexsize = mex.EstimateEncodedSize( bitrate );
				long meysize = mey.EstimateEncodedSize( bitrate );

				int cmpval = mexsize.CompareTo( meysize );
				// Equal estimates fall back to comparing the items' source file sizes.
				if ( cmpval == 0 ) return mex.SrcFileSize.CompareTo( mey.SrcFileSize );
				if ( cmpval == 0 ) return mex.Runtime.CompareTo( mey.Runtime );
				if ( cmpval == 0 ) return mex.ID.CompareTo( mey.ID );
				return cmpval;
			}
		}

		/// <summary>
		/// Delegates
		/// </summary>
		private delegate void ProcessCDDBDiscDelegate();
		private delegate void ProcessCDDBLookupDelegate();
		private delegate void SetupCDDBLanguageDelegate();

		/// <summary>
		/// The cleared TOC makes the next update treat the disc as new and look it up again.
		/// </summary>
		private void lookupCDButton_Click( object sender, EventArgs e )
		{
			m_cddbTocStrLast = "";  // force requery of cddb

			// If the network was off and is now found, CDDB is recreated and its cache flushed
			// before the update; in every other case only the update is scheduled, after 250 ms.
			if ( !AppState.State.NetworkDetected )
			{
				// We need network manager to check first to see if we have a new network connection
				MainForm.CheckForNetwork();
				if ( AppState.State.NetworkDetected )
				{
					InitCDDB();
					m_cddbControl.FlushLocalCache( CDDBFlushFlags.CDDB_RESET_LOC_CACHE );
					UpdateStateTimeoutSync( true, 250 );
				}
			}
			else
			{
				UpdateStateTimeoutSync( true, 250 );
			}
		}
	}
}
