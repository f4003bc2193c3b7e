/*
 * Lets the user pick a Flickr feed type from a drop-down menu, enter tags and a user name, and
 * turns that input into an RSS feed URL and a display name when OK is pressed. Menu clicks and
 * edits of either text box call updateEnabledState, which enables or disables the inputs, Preview
 * and OK. OK and Preview both call getFlickrFeedUrl. It resolves a typed user name into an ID by
 * downloading a people search page and matching it with a regex, and caches the result in
 * m_currentFlickrId behind a dirty flag. Callers read the results through FeedUrl and FeedName
 * after the dialog closes.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using MediaManager.GUI;

using log4net;
using System.ComponentModel;

using Sony.MediaSoftware.Tools;
using Timer=System.Windows.Forms.Timer;


namespace MediaManager.Dialogs
{
	public partial class FlickrRssFeedDlg : SNForm, ICustomFeedDialog
	{
		/// <summary>
		/// The tags name includes its "=" and is appended right before the terms; the two user
		/// parameter names have none and are combined with the ID through a "{0}={1}" format.
		/// </summary>
		const string SearchParamString = "tags=";
		const string SpecificUserNameParamString = "user_id";
		const string PublicUserNameParamString = "id";

		static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(FlickrRssFeedDlg));

		/// <summary>
		/// Decides which query parameters getFlickrFeedUrl adds and whether a user name is
		/// required; no menu item is created with None.
		/// </summary>
		private enum FlickrFeedType
		{
			None = 0,
			Public,
			MyPhotos,
			RecentActivityOnMyPhotos,
			MyFriendsPhotos
		};

		#region FlickrFeedItem
		/// <summary>
		/// Menu entry that carries its feed page and feed type, so handlers can cast the
		/// drop-down's ItemClicked back to this type and read them.
		/// </summary>
		class FlickrFeedItem :ToolStripMenuItem
		{
			string m_strDisplayText;
			string m_strFeedPage;
			FlickrFeedType m_feedType;

			public FlickrFeedItem( string displayText, string feedPage, FlickrFeedType feedType )
			{
				m_strDisplayText = displayText;
				Text = displayText;
				m_strFeedPage = feedPage;
				m_feedType = feedType;
			}

			public string DisplayText
			{
				get
				{
					return m_strDisplayText;
				}
			}

			public string FeedPage
			{
				get
				{
					return m_strFeedPage;
				}
			}

			public FlickrFeedType FeedType
			{
				get
				{
					return m_feedType;
				}
			}

			/// <summary>
			/// Setting Text also updates m_strDisplayText, which keeps DisplayText and ToString in
			/// step with the shown text.
			/// </summary>
			public override string Text
			{
				get
				{
					return base.Text;
				}
				set
				{
					m_strDisplayText = value;
					base.Text = value;
				}
			}

			public override string ToString()
			{
				return DisplayText;
			}
		}
		#endregion FlickrFeedItem

		#region Private repository items.
		private System.ComponentModel.IContainer components;
		private SNButtonExtender buttonExtender;
		private SNButtonExtender checkboxExtender;
		private SNPanel gradientPanel;
		private SNButton cancelButton;
		private SNButton okButton;
		private SNLabel m_lblFlickrSearchTerm;

		private SNTextBoxTranslucent m_txtFlickrSearchTerms;
		private SNTextBoxTranslucent m_txtFlickrUserName;
		private SNLabel m_lblFlickrUserName;
		private SNLabel m_lblFlickerFeedType;
		private SNButton m_btnPreview;
		private SNPanel labelPanel;
		private SNPanel bottomButtonPanel;

		/// <summary>
		/// Set only by okButton_Click; stays empty when no URL could be built.
		/// </summary>
		private string m_theFeedUrl = string.Empty;
		private string m_feedName = string.Empty;

		/// <summary>
		/// ID from the last lookup, reused by getFlickrFeedUrl while m_flickrUserNameDirty is
		/// false, so the network lookup runs once per edit of the user name rather than on every
		/// Preview or OK.
		/// </summary>
		private string m_currentFlickrId = string.Empty;

		private SNPanel mainControlPanel;
		private System.Windows.Forms.ToolTip m_toolTip;
		private SNButtonDropDown m_feedTypeDropDown;
		private SNLabel m_flickerHomePageLink;
		private SNButtonExtender labelExtender;
		private bool m_flickrUserNameDirty;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Creates the controls, applies the localized resources and default backdrops, and wires
		/// the Click, TextChanged and Layout handlers; layout is suspended until every property is
		/// set, then resumed in one pass.
		/// </summary>
		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlickrRssFeedDlg));
			this.buttonExtender = new MediaManager.GUI.SNButtonExtender();
			this.cancelButton = new MediaManager.GUI.SNButton();
			this.okButton = new MediaManager.GUI.SNButton();
			this.m_lblFlickrSearchTerm = new MediaManager.GUI.SNLabel();
			this.m_lblFlickrUserName = new MediaManager.GUI.SNLabel();
			this.m_lblFlickerFeedType = new MediaManager.GUI.SNLabel();
			this.m_btnPreview = new MediaManager.GUI.SNButton();
			this.m_feedTypeDropDown = new MediaManager.GUI.SNButtonDropDown();
			this.m_flickerHomePageLink = new MediaManager.GUI.SNLabel();
			this.checkboxExtender = new MediaManager.GUI.SNButtonExtender();
			this.gradientPanel = new MediaManager.GUI.SNPanel();
			this.mainControlPanel = new MediaManager.GUI.SNPanel();
			this.m_txtFlickrSearchTerms = new MediaManager.GUI.SNTextBoxTranslucent( this.components );
			this.m_txtFlickrUserName = new MediaManager.GUI.SNTextBoxTranslucent( this.components );
			this.labelPanel = new MediaManager.GUI.SNPanel();
			this.bottomButtonPanel = new MediaManager.GUI.SNPanel();
			this.m_toolTip = new System.Windows.Forms.ToolTip( this.components );
			this.labelExtender = new MediaManager.GUI.SNButtonExtender();
			((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).BeginInit();
			this.m_titlePanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.checkboxExtender)).BeginInit();
			this.gradientPanel.SuspendLayout();
			this.mainControlPanel.SuspendLayout();
			this.labelPanel.SuspendLayout();
			this.bottomButtonPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.labelExtender)).BeginInit();
			this.SuspendLayout();
			// 
			// m_buttonExtender
			// 
			this.m_buttonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_buttonExtender.TextColors")))};
			// 
			// m_titlePanel
			// 
			resources.ApplyResources( this.m_titlePanel, "m_titlePanel" );
			// 
			// m_captionButton
			// 
			resources.ApplyResources( this.m_captionButton, "m_captionButton" );
			this.labelExtender.SetDefaultBackdrop( this.m_captionButton, false );
			this.m_buttonExtender.SetDefaultBackdrop( this.m_captionButton, false );
			this.checkboxExtender.SetDefaultBackdrop( this.m_captionButton, false );
			this.buttonExtender.SetDefaultBackdrop( this.m_captionButton, false );
			this.m_captionButton.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors3")))};
			// 
			// m_gripperButton
			// 
			resources.ApplyResources( this.m_gripperButton, "m_gripperButton" );
			((MediaManager.GUI.SNButton)(this.m_gripperButton)).BackdropImageStrip = global::MediaManager.Properties.Resources.TitleBarGripper;
			this.labelExtender.SetDefaultBackdrop( this.m_gripperButton, false );
			this.m_buttonExtender.SetDefaultBackdrop( this.m_gripperButton, false );
			this.checkboxExtender.SetDefaultBackdrop( this.m_gripperButton, false );
			this.buttonExtender.SetDefaultBackdrop( this.m_gripperButton, false );
			((MediaManager.GUI.SNButton)(this.m_gripperButton)).EdgeLeft = 6;
			((MediaManager.GUI.SNButton)(this.m_gripperButton)).EdgeRight = 6;
			((MediaManager.GUI.SNButton)(this.m_gripperButton)).StretchBackdrop = false;
			this.m_gripperButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_gripperButton.TextColors")))};
			// 
			// m_borderPanel
			// 
			resources.ApplyResources( this.m_borderPanel, "m_borderPanel" );
			this.m_borderPanel.BackdropImage = global::MediaManager.Properties.Resources.App_WindowFrame;
			this.m_borderPanel.EdgeBottom = 2;
			this.m_borderPanel.EdgeLeft = 2;
			this.m_borderPanel.EdgeRight = 2;
			this.m_borderPanel.EdgeTop = 2;
			resources.ApplyResources( this.m_borderPanelInactive, "m_borderPanelInactive" );
			this.m_borderPanelInactive.BackdropImage = global::MediaManager.Properties.Resources.App_WindowFrame_Inactive;
			this.m_borderPanelInactive.EdgeBottom = 2;
			this.m_borderPanelInactive.EdgeLeft = 2;
			this.m_borderPanelInactive.EdgeRight = 2;
			this.m_borderPanelInactive.EdgeTop = 2;
			// 
			// m_closeButton
			// 
			resources.ApplyResources( this.m_closeButton, "m_closeButton" );
			this.labelExtender.SetDefaultBackdrop( this.m_closeButton, false );
			this.m_buttonExtender.SetDefaultBackdrop( this.m_closeButton, false );
			this.checkboxExtender.SetDefaultBackdrop( this.m_closeButton, false );
			this.buttonExtender.SetDefaultBackdrop( this.m_closeButton, false );
			this.m_closeButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.TitleBar_Close;
			this.m_closeButton.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("m_closeButton.TextColors")))};
			// 
			// m_minButton
			// 
			this.labelExtender.SetDefaultBackdrop( this.m_minButton, false );
			this.m_buttonExtender.SetDefaultBackdrop( this.m_minButton, false );
			this.checkboxExtender.SetDefaultBackdrop( this.m_minButton, false );
			this.buttonExtender.SetDefaultBackdrop( this.m_minButton, false );
			this.m_minButton.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("m_minButton.TextColors")))};
			// 
			// m_maxButton
			// 
			resources.ApplyResources( this.m_maxButton, "m_maxButton" );
			this.labelExtender.SetDefaultBackdrop( this.m_maxButton, false );
			this.m_buttonExtender.SetDefaultBackdrop( this.m_maxButton, false );
			this.checkboxExtender.SetDefaultBackdrop( this.m_maxButton, false );
			this.buttonExtender.SetDefaultBackdrop( this.m_maxButton, false );
			this.m_maxButton.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("m_maxButton.TextColors")))};
			// 
			// m_restoreButton
			// 
			this.labelExtender.SetDefaultBackdrop( this.m_restoreButton, false );
			this.m_buttonExtender.SetDefaultBackdrop( this.m_restoreButton, false );
			this.checkboxExtender.SetDefaultBackdrop( this.m_restoreButton, false );
			this.buttonExtender.SetDefaultBackdrop( this.m_restoreButton, false );
			this.m_restoreButton.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("m_restoreButton.TextColors")))};
			// 
			// m_helpButton
			// 
			resources.ApplyResources( this.m_helpButton, "m_helpButton" );
			this.labelExtender.SetDefaultBackdrop( this.m_helpButton, false );
			this.m_buttonExtender.SetDefaultBackdrop( this.m_helpButton, false );
			this.checkboxExtender.SetDefaultBackdrop( this.m_helpButton, false );
			this.buttonExtender.SetDefaultBackdrop( this.m_helpButton, false );
			this.m_helpButton.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("m_helpButton.TextColors")))};
			// 
			// m_iconButton
			// 
			resources.ApplyResources( this.m_iconButton, "m_iconButton" );
			this.labelExtender.SetDefaultBackdrop( this.m_iconButton, false );
			this.m_buttonExtender.SetDefaultBackdrop( this.m_iconButton, false );
			this.checkboxExtender.SetDefaultBackdrop( this.m_iconButton, false );
			this.buttonExtender.SetDefaultBackdrop( this.m_iconButton, false );
			this.m_iconButton.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("m_iconButton.TextColors")))};
			this.m_iconButton.UseVisualStyleBackColor = false;
			// 
			// buttonExtender
			// 
			this.buttonExtender.EdgeBottom = 12;
			this.buttonExtender.EdgeLeft = 6;
			this.buttonExtender.EdgeRight = 9;
			this.buttonExtender.EdgeTop = 8;
			this.buttonExtender.ImageStrip = global::MediaManager.Properties.Resources.Button_Backgrounds;
			this.buttonExtender.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors7")))};
			// 
			// cancelButton
			// 
			resources.ApplyResources( this.cancelButton, "cancelButton" );
			this.cancelButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.cancelButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.labelExtender.SetDefaultBackdrop( this.cancelButton, false );
			this.m_buttonExtender.SetDefaultBackdrop( this.cancelButton, false );
			this.checkboxExtender.SetDefaultBackdrop( this.cancelButton, false );
			this.buttonExtender.SetDefaultBackdrop( this.cancelButton, true );
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.EdgeBottom = 12;
			this.cancelButton.EdgeLeft = 6;
			this.cancelButton.EdgeRight = 9;
			this.cancelButton.EdgeTop = 8;
			this.cancelButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.PadBottom = 2;
			this.cancelButton.PadRight = 2;
			this.cancelButton.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors7")))};
			this.m_toolTip.SetToolTip( this.cancelButton, resources.GetString("cancelButton.ToolTip") );
			this.cancelButton.UseVisualStyleBackColor = false;
			this.cancelButton.WordWrap = false;
			// 
			// okButton
			// 
			resources.ApplyResources( this.okButton, "okButton" );
			this.okButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.okButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.labelExtender.SetDefaultBackdrop( this.okButton, false );
			this.m_buttonExtender.SetDefaultBackdrop( this.okButton, false );
			this.checkboxExtender.SetDefaultBackdrop( this.okButton, false );
			this.buttonExtender.SetDefaultBackdrop( this.okButton, true );
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.EdgeBottom = 12;
			this.okButton.EdgeLeft = 6;
			this.okButton.EdgeRight = 9;
			this.okButton.EdgeTop = 8;
			this.okButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.okButton.Name = "okButton";
			this.okButton.PadBottom = 2;
			this.okButton.PadRight = 2;
			this.okButton.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("okButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors7")))};
			this.m_toolTip.SetToolTip( this.okButton, resources.GetString("okButton.ToolTip") );
			this.okButton.UseVisualStyleBackColor = false;
			this.okButton.WordWrap = false;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// m_lblFlickrSearchTerm
			// 
			resources.ApplyResources( this.m_lblFlickrSearchTerm, "m_lblFlickrSearchTerm" );
			this.m_lblFlickrSearchTerm.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.m_lblFlickrSearchTerm.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.labelExtender.SetDefaultBackdrop( this.m_lblFlickrSearchTerm, true );
			this.m_buttonExtender.SetDefaultBackdrop( this.m_lblFlickrSearchTerm, false );
			this.checkboxExtender.SetDefaultBackdrop( this.m_lblFlickrSearchTerm, false );
			this.buttonExtender.SetDefaultBackdrop( this.m_lblFlickrSearchTerm, false );
			this.m_lblFlickrSearchTerm.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.m_lblFlickrSearchTerm.Name = "m_lblFlickrSearchTerm";
			this.m_lblFlickrSearchTerm.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("m_lblFlickrSearchTerm.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblFlickrSearchTerm.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblFlickrSearchTerm.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblFlickrSearchTerm.TextColors3")))};
			this.m_lblFlickrSearchTerm.UseVisualStyleBackColor = false;
			this.m_lblFlickrSearchTerm.WordWrap = false;
			// 
			// m_lblFlickrUserName
			// 
			resources.ApplyResources( this.m_lblFlickrUserName, "m_lblFlickrUserName" );
			this.m_lblFlickrUserName.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.m_lblFlickrUserName.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.labelExtender.SetDefaultBackdrop( this.m_lblFlickrUserName, true );
			this.m_buttonExtender.SetDefaultBackdrop( this.m_lblFlickrUserName, false );
			this.checkboxExtender.SetDefaultBackdrop( this.m_lblFlickrUserName, false );
			this.buttonExtender.SetDefaultBackdrop( this.m_lblFlickrUserName, false );
			this.m_lblFlickrUserName.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.m_lblFlickrUserName.Name = "m_lblFlickrUserName";
			this.m_lblFlickrUserName.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("m_lblFlickrUserName.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblFlickrUserName.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblFlickrUserName.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblFlickrUserName.TextColors3")))};
			this.m_lblFlickrUserName.UseVisualStyleBackColor = false;
			this.m_lblFlickrUserName.WordWrap = false;
			// 
			// m_lblFlickerFeedType
			// 
			resources.ApplyResources( this.m_lblFlickerFeedType, "m_lblFlickerFeedType" );
			this.m_lblFlickerFeedType.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.m_lblFlickerFeedType.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.labelExtender.SetDefaultBackdrop( this.m_lblFlickerFeedType, true );
			this.m_buttonExtender.SetDefaultBackdrop( this.m_lblFlickerFeedType, false );
			this.checkboxExtender.SetDefaultBackdrop( this.m_lblFlickerFeedType, false );
			this.buttonExtender.SetDefaultBackdrop( this.m_lblFlickerFeedType, false );
			this.m_lblFlickerFeedType.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.m_lblFlickerFeedType.Name = "m_lblFlickerFeedType";
			this.m_lblFlickerFeedType.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("m_lblFlickerFeedType.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblFlickerFeedType.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblFlickerFeedType.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_lblFlickerFeedType.TextColors3")))};
			this.m_lblFlickerFeedType.UseVisualStyleBackColor = false;
			this.m_lblFlickerFeedType.WordWrap = false;
			// 
			// m_btnPreview
			// 
			resources.ApplyResources( this.m_btnPreview, "m_btnPreview" );
			this.m_btnPreview.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.m_btnPreview.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.labelExtender.SetDefaultBackdrop( this.m_btnPreview, false );
			this.m_buttonExtender.SetDefaultBackdrop( this.m_btnPreview, false );
			this.checkboxExtender.SetDefaultBackdrop( this.m_btnPreview, false );
			this.buttonExtender.SetDefaultBackdrop( this.m_btnPreview, true );
			this.m_btnPreview.EdgeBottom = 12;
			this.m_btnPreview.EdgeLeft = 6;
			this.m_btnPreview.EdgeRight = 9;
			this.m_btnPreview.EdgeTop = 8;
			this.m_btnPreview.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.m_btnPreview.Name = "m_btnPreview";
			this.m_btnPreview.PadBottom = 2;
			this.m_btnPreview.PadRight = 2;
			this.m_btnPreview.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors7")))};
			this.m_toolTip.SetToolTip( this.m_btnPreview, resources.GetString("m_btnPreview.ToolTip") );
			this.m_btnPreview.UseVisualStyleBackColor = false;
			this.m_btnPreview.WordWrap = false;
			this.m_btnPreview.Click += new System.EventHandler(this.m_btnPreview_Click);
			// 
			// m_feedTypeDropDown
			// 
			resources.ApplyResources( this.m_feedTypeDropDown, "m_feedTypeDropDown" );
			this.m_feedTypeDropDown.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.m_feedTypeDropDown.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.labelExtender.SetDefaultBackdrop( this.m_feedTypeDropDown, false );
			this.buttonExtender.SetDefaultBackdrop( this.m_feedTypeDropDown, true);
			this.m_buttonExtender.SetDefaultBackdrop( this.m_feedTypeDropDown, false );
			this.checkboxExtender.SetDefaultBackdrop( this.m_feedTypeDropDown, false );
			this.m_feedTypeDropDown.EdgeBottom = 12;
			this.m_feedTypeDropDown.EdgeLeft = 6;
			this.m_feedTypeDropDown.EdgeRight = 9;
			this.m_feedTypeDropDown.EdgeTop = 8;
			this.m_feedTypeDropDown.Image = global::MediaManager.Properties.Resources.ComboButton_Arrow;
			this.m_feedTypeDropDown.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.m_feedTypeDropDown.MenuStrip.Name = "";
			this.m_feedTypeDropDown.Name = "m_feedTypeDropDown";
			this.m_feedTypeDropDown.PadBottom = 2;
			this.m_feedTypeDropDown.PadLeft = 2;
			this.m_feedTypeDropDown.PadRight = 6;
			this.m_feedTypeDropDown.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("m_feedTypeDropDown.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_feedTypeDropDown.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_feedTypeDropDown.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_feedTypeDropDown.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("m_feedTypeDropDown.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("m_feedTypeDropDown.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("m_feedTypeDropDown.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("m_feedTypeDropDown.TextColors7")))};
			this.m_toolTip.SetToolTip( this.m_feedTypeDropDown, resources.GetString("m_feedTypeDropDown.ToolTip") );
			this.m_feedTypeDropDown.UseVisualStyleBackColor = false;
			this.m_feedTypeDropDown.WordWrap = false;
			// 
			// m_flickerHomePageLink
			// 
			resources.ApplyResources( this.m_flickerHomePageLink, "m_flickerHomePageLink" );
			this.m_flickerHomePageLink.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.m_flickerHomePageLink.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.m_flickerHomePageLink.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelExtender.SetDefaultBackdrop( this.m_flickerHomePageLink, true );
			this.m_buttonExtender.SetDefaultBackdrop( this.m_flickerHomePageLink, false );
			this.checkboxExtender.SetDefaultBackdrop( this.m_flickerHomePageLink, false );
			this.buttonExtender.SetDefaultBackdrop( this.m_flickerHomePageLink, false );
			this.m_flickerHomePageLink.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.m_flickerHomePageLink.Name = "m_flickerHomePageLink";
			this.m_flickerHomePageLink.Tag = "http://www.flickr.com";
			this.m_flickerHomePageLink.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("m_flickerHomePageLink.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_flickerHomePageLink.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_flickerHomePageLink.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_flickerHomePageLink.TextColors3")))};
			this.m_flickerHomePageLink.UseVisualStyleBackColor = false;
			this.m_flickerHomePageLink.Click += new System.EventHandler(this.flickrHomePage_Click);
			// 
			// checkboxExtender
			// 
			this.checkboxExtender.ImageStrip = global::MediaManager.Properties.Resources.CheckBoxBackground;
			this.checkboxExtender.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("checkboxExtender.TextColors")))};
			// 
			// gradientPanel
			// 
			this.gradientPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.gradientPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.gradientPanel.Controls.Add(this.mainControlPanel);
			this.gradientPanel.Controls.Add(this.labelPanel);
			this.gradientPanel.Controls.Add(this.bottomButtonPanel);
			resources.ApplyResources(this.gradientPanel, "gradientPanel");
			this.gradientPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.gradientPanel.Name = "gradientPanel";
			// 
			// mainControlPanel
			// 
			this.mainControlPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.mainControlPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.mainControlPanel.Controls.Add(this.m_feedTypeDropDown);
			this.mainControlPanel.Controls.Add(this.m_txtFlickrSearchTerms);
			this.mainControlPanel.Controls.Add(this.m_txtFlickrUserName);
			resources.ApplyResources(this.mainControlPanel, "mainControlPanel");
			this.mainControlPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.mainControlPanel.Name = "mainControlPanel";
			// 
			// m_txtFlickrSearchTerms
			// 
			resources.ApplyResources( this.m_txtFlickrSearchTerms, "m_txtFlickrSearchTerms" );
			this.m_txtFlickrSearchTerms.Name = "m_txtFlickrSearchTerms";
			this.m_toolTip.SetToolTip( this.m_txtFlickrSearchTerms, resources.GetString("m_txtFlickrSearchTerms.ToolTip") );
			this.m_txtFlickrSearchTerms.TextChanged += new System.EventHandler(this.m_txtFlickrSearchTerms_TextChanged);
			// 
			// m_txtFlickrUserName
			// 
			resources.ApplyResources( this.m_txtFlickrUserName, "m_txtFlickrUserName" );
			this.m_txtFlickrUserName.Name = "m_txtFlickrUserName";
			this.m_toolTip.SetToolTip( this.m_txtFlickrUserName, resources.GetString("m_txtFlickrUserName.ToolTip") );
			this.m_txtFlickrUserName.TextChanged += new System.EventHandler(this.m_txtFlickrUserName_TextChanged);
			// 
			// labelPanel
			// 
			resources.ApplyResources( this.labelPanel, "labelPanel" );
			this.labelPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.labelPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.labelPanel.Controls.Add(this.m_lblFlickerFeedType);
			this.labelPanel.Controls.Add(this.m_lblFlickrSearchTerm);
			this.labelPanel.Controls.Add(this.m_lblFlickrUserName);
			this.labelPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.labelPanel.Name = "labelPanel";
			this.labelPanel.Layout += new System.Windows.Forms.LayoutEventHandler(this.labelPanel_Layout);
			// 
			// bottomButtonPanel
			// 
			this.bottomButtonPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.bottomButtonPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.bottomButtonPanel.Controls.Add(this.m_flickerHomePageLink);
			this.bottomButtonPanel.Controls.Add(this.cancelButton);
			this.bottomButtonPanel.Controls.Add(this.m_btnPreview);
			this.bottomButtonPanel.Controls.Add(this.okButton);
			resources.ApplyResources(this.bottomButtonPanel, "bottomButtonPanel");
			this.bottomButtonPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.bottomButtonPanel.Name = "bottomButtonPanel";
			// 
			// labelExtender
			//
			this.labelExtender.TextColors = new System.Drawing.Color[] {((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors3")))};
			// 
			// FlickrRssFeedDlg
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.cancelButton;
			this.ControlBox = false;
			this.Controls.Add(this.gradientPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.HelpButton = false;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FlickrRssFeedDlg";
			this.ShowIcon = false;
			((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).EndInit();
			this.m_titlePanel.ResumeLayout( false );
			((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.checkboxExtender)).EndInit();
			this.gradientPanel.ResumeLayout(false);
			this.gradientPanel.PerformLayout();
			this.mainControlPanel.ResumeLayout(false);
			this.mainControlPanel.PerformLayout();
			this.labelPanel.ResumeLayout(false);
			this.labelPanel.PerformLayout();
			this.bottomButtonPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.labelExtender)).EndInit();
			this.ResumeLayout(false);

		}

		public string FeedUrl
		{
			get
			{
				return m_theFeedUrl;
			}
		}

		public string FeedName
		{
			get
			{
				return m_feedName;
			}
		}
#endregion

		/// <summary>
		/// Skin colors overwrite the resource colors only at run time. The drop-down is filled
		/// last, after OK, Preview and the labels are disabled.
		/// </summary>
		public FlickrRssFeedDlg()
		{
			InitializeComponent();

			if (DesignMode == false)
			{
				// Set the form.
				BackColor = Properties.Resources.Skin_Dialog_BackColor;
				ForeColor = Properties.Resources.Skin_Dialog_TextColor;

				// Set the button group.
				buttonExtender.TextColors[0] = Properties.Resources.Skin_Button_TextColor1;
				buttonExtender.TextColors[1] = Properties.Resources.Skin_Button_TextColor2;
				buttonExtender.TextColors[2] = Properties.Resources.Skin_Button_TextColor3;
				buttonExtender.TextColors[3] = Properties.Resources.Skin_Button_TextColor4;
				buttonExtender.TextColors[4] = Properties.Resources.Skin_Button_TextColor5;
				buttonExtender.TextColors[5] = Properties.Resources.Skin_Button_TextColor6;
				buttonExtender.TextColors[6] = Properties.Resources.Skin_Button_TextColor7;
				buttonExtender.TextColors[7] = Properties.Resources.Skin_Button_TextColor8;

				labelExtender.TextColors[0] = Properties.Resources.Skin_Dialog_TextColor;
				labelExtender.TextColors[1] = Properties.Resources.Skin_Dialog_TextColor;
				labelExtender.TextColors[2] = Properties.Resources.Skin_Dialog_TextColor;
				labelExtender.TextColors[3] = Properties.Resources.Skin_Dialog_TextColor;

				// Set the text boxes and the drop down menu strip.
				m_txtFlickrSearchTerms.ForeColor = Properties.Resources.Skin_Edit_TextColor;
				m_txtFlickrSearchTerms.BackColor = Properties.Resources.Skin_Edit_BackColor;
				m_txtFlickrSearchTerms.SelectedBackColor = Properties.Resources.Skin_TreeView_SelectedBackColor;
				m_txtFlickrSearchTerms.SelectedForeColor = Properties.Resources.Skin_TreeView_SelectedTextColor;

				m_txtFlickrUserName.ForeColor = Properties.Resources.Skin_Edit_TextColor;
				m_txtFlickrUserName.BackColor = Properties.Resources.Skin_Edit_BackColor;
				m_txtFlickrUserName.SelectedBackColor = Properties.Resources.Skin_TreeView_SelectedBackColor;
				m_txtFlickrUserName.SelectedForeColor = Properties.Resources.Skin_TreeView_SelectedTextColor;

				m_feedTypeDropDown.MenuStrip.ForeColor = Properties.Resources.Skin_ListView_TextColor;
				m_feedTypeDropDown.MenuStrip.BackColor = Properties.Resources.Skin_ListView_BackColor;

                if (NonClientAreaPaint)
                {
                    m_captionButton.ForeColor = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[0] = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[1] = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[2] = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[3] = Properties.Resources.Skin_Titlebar_InactiveTextColor;
                }


				// Disable ok until we have a target.
				okButton.Enabled = false;
				m_btnPreview.Enabled = false;
				m_lblFlickrSearchTerm.Enabled = false;
				m_lblFlickrUserName.Enabled = false;

				fillFlickrFeedItems();
			}
		}

		/// <summary>
		/// The click handler is attached before the items are added. Public and MyPhotos share the
		/// same feed page and differ only in whether a user name is required.
		/// </summary>
		private void fillFlickrFeedItems()
		{
			m_feedTypeDropDown.MenuItemClicked += new EventHandler( feedItem_Click );

			m_feedTypeDropDown.MenuStrip.Items.Add( new FlickrFeedItem( ResourceMgr.Main.Localized( Keys.FlickrFeedPublicPhotos ), "photos_public.gne", FlickrFeedType.Public ) );
			m_feedTypeDropDown.MenuStrip.Items.Add( new FlickrFeedItem( ResourceMgr.Main.Localized( Keys.FlickrFeedMyPhotos ), "photos_public.gne", FlickrFeedType.MyPhotos ) );
			m_feedTypeDropDown.MenuStrip.Items.Add( new FlickrFeedItem( ResourceMgr.Main.Localized( Keys.FlickrRecentActivityOnMyPhotos ), "activity.gne", FlickrFeedType.RecentActivityOnMyPhotos ) );
			m_feedTypeDropDown.MenuStrip.Items.Add( new FlickrFeedItem( ResourceMgr.Main.Localized( Keys.FlickrFeedMyFriendsPhotos ), "photos_friends.gne", FlickrFeedType.MyFriendsPhotos ) );
		}

		/// <summary>
		/// Shows the clicked item's text on the button and checks only that item. The loop casts
		/// every menu item to FlickrFeedItem, so it relies on the menu holding nothing else.
		/// </summary>
		private void feedItem_Click(object sender, EventArgs e)
		{
			FlickrFeedItem item = m_feedTypeDropDown.ItemClicked as FlickrFeedItem;
			if (item != null)
			{
				m_feedTypeDropDown.Text = item.DisplayText;

				updateEnabledState();
				foreach (FlickrFeedItem i in m_feedTypeDropDown.MenuStrip.Items)
				{
					i.Checked = (i == item);
				}
			}
		}

		/// <summary>
		/// Trims the input, builds the feed URL and name, and keeps the dialog open
		/// if no feed URL could be built.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void okButton_Click(object sender, EventArgs e)
		{
			// If trimming changes the user name, its TextChanged handler marks it dirty, so the ID
			// is looked up again below.
			m_txtFlickrSearchTerms.Text = m_txtFlickrSearchTerms.Text.Trim();
			m_txtFlickrUserName.Text = m_txtFlickrUserName.Text.Trim();

			m_theFeedUrl = getFlickrFeedUrl();
			if (m_log.IsDebugEnabled)
			{
				m_log.Debug("The Feed URL: " + m_theFeedUrl);
			}

			m_feedName = getFlickrFriendlyName();
			if (m_log.IsDebugEnabled)
			{
				m_log.Debug("The Feed Name: " + m_feedName);
			}

			// The OK button's DialogResult would close the form; resetting it to None keeps the
			// dialog open so the input can be corrected.
			if (string.IsNullOrEmpty(m_theFeedUrl))
			{
				DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// Example: Public, tags "red car", no user name, culture en-US gives the feed base plus
		/// "photos_public.gne?tags=red,car&amp;format=rss_200_enc&amp;lang=en-us". Returns empty
		/// when no menu item was clicked or a required user ID could not be found.
		/// </summary>
		private string getFlickrFeedUrl()
		{
			FlickrFeedItem item = m_feedTypeDropDown.ItemClicked as FlickrFeedItem;
			if (item != null)
			{
				StringBuilder urlBuilder = new StringBuilder("http://api.flickr.com/services/feeds/");
				urlBuilder.AppendFormat("{0}?", item.FeedPage);
				bool param = false;

				string searchStr;

				// Terms are ignored for the activity and friends feeds even if text remains;
				// updateEnabledState disables the box for those types.
				if (m_txtFlickrSearchTerms.Text.Length > 0)
				{
					if (item.FeedType == FlickrFeedType.Public || item.FeedType == FlickrFeedType.MyPhotos)
					{
						urlBuilder.Append(SearchParamString);

						// Replace spaces between multiple terms with commas.
						
						searchStr = m_txtFlickrSearchTerms.Text;
						
						if (searchStr.Contains(" "))
						{
							searchStr = searchStr.Replace(' ', ',');
						}

						// NOTE: The query format supports comma and/or space.
						//       http://www.flickr.com/services/api/misc.urlKit.html
						urlBuilder.Append(searchStr);
						param = true;
					}
				}

				if (m_txtFlickrUserName.Text.Length > 0)
				{
					if (m_flickrUserNameDirty)
					{
						m_currentFlickrId = getFlickrUserID(m_txtFlickrUserName.Text);
						m_flickrUserNameDirty = false;
					}

					// Set the user name.
					if (m_currentFlickrId.Length == 0)
					{
						if (item.FeedType != FlickrFeedType.Public)
						{
							if (m_log.IsWarnEnabled)
							{
								m_log.WarnFormat("No userID for {0} was found, but one is required to continue.", m_txtFlickrUserName.Text);
							}
							return string.Empty;
						}
					}

					if (m_currentFlickrId.Length > 0)
					{
						// param records whether a parameter already follows "?", which decides
						// whether the next one needs a leading "&".
						if (param)
						{
							urlBuilder.Append("&");
						}

						// Public and MyPhotos use "id", the friends and activity feeds use
						// "user_id", and the friends feed also adds display_all=1.
						switch (item.FeedType)
						{
							case FlickrFeedType.Public:
							case FlickrFeedType.MyPhotos:
								urlBuilder.AppendFormat("{0}={1}", PublicUserNameParamString, m_currentFlickrId);
								break;

							case FlickrFeedType.MyFriendsPhotos:
								urlBuilder.AppendFormat("{0}={1}&display_all=1", SpecificUserNameParamString, m_currentFlickrId);
								break;

							case FlickrFeedType.RecentActivityOnMyPhotos:
								urlBuilder.AppendFormat("{0}={1}", SpecificUserNameParamString, m_currentFlickrId);
								break;
						}

						param = true;
					}
				}

				// With no earlier parameter the URL ends
				// "...photos_public.gne?format=rss_200_enc".
				urlBuilder.Append(param ? "&format=rss_200_enc" : "format=rss_200_enc");

				// Get the lang.
				urlBuilder.Append("&lang=" + ResourceMgr.Main.Culture.ToString().ToLowerInvariant());

				string feedUrl = urlBuilder.ToString();
				// Escaping is applied only when the string is not already a well-formed absolute
				// URI, so a valid URL passes through unchanged.
				if (Uri.IsWellFormedUriString(feedUrl, UriKind.Absolute) == false)
				{
					feedUrl = Uri.EscapeUriString(feedUrl);
				}

				if (m_log.IsDebugEnabled)
				{
					m_log.Debug("Flickr Feed URL : " + feedUrl);
				}
				return feedUrl;
			}
			return string.Empty;
		}

		/// <summary>
		/// Fills the localized "FlickrFeed_0" format with the item text plus, for Public and
		/// MyPhotos, a space and the search terms, e.g. "Public Photos red car". With no clicked
		/// item the format gets an empty string.
		/// </summary>
		private string getFlickrFriendlyName()
		{
			StringBuilder builder = new StringBuilder();

			FlickrFeedItem item = m_feedTypeDropDown.ItemClicked as FlickrFeedItem;
			if (item != null)
			{
				builder.AppendFormat("{0}", item.DisplayText);

				if (m_txtFlickrSearchTerms.Text.Length > 0)
				{
					// Only used by public and My Photos.
					if (item.FeedType == FlickrFeedType.Public || item.FeedType == FlickrFeedType.MyPhotos)
					{
						builder.AppendFormat(" {0}", m_txtFlickrSearchTerms.Text);
					}
				}
			}
			return string.Format(ResourceMgr.Main.Localized("FlickrFeed_0"), builder);
		}

		/// <summary>
		/// Get the user's Flickr ID from the people search page.
		/// We assume that the first match of 8-12 digits followed by @N## is the ID.
		/// </summary>
		/// <param name="userName"></param>
		/// <returns></returns>
		private string getFlickrUserID(string userName)
		{
			// An empty name or a page without a match clears the cache, shows an error box and
			// returns empty. A failed download only logs and returns empty, with no message box.
			if (userName.Length > 0)
			{
				// The actual user name.
				string strBaseUrl = string.Format("http://www.flickr.com/search/people/?q={0}&m=names", userName);

				byte[] result = null;
				// The wait cursor is shown while DownloadData blocks the UI thread; finally
				// restores the saved cursor even when the download throws.
				Cursor savedCursor = Cursor.Current;
				
				try
				{
					Cursor = Cursors.WaitCursor;

					// Escape the uri. We may get space and other chars. 
					if (Uri.IsWellFormedUriString(strBaseUrl, UriKind.Absolute) == false)
					{
						strBaseUrl = Uri.EscapeUriString(strBaseUrl);
					}

					WebClient wc = new WebClient();
					result = wc.DownloadData(strBaseUrl);
				}
				catch (Exception ex)
				{
					if (m_log.IsWarnEnabled)
					{
						m_log.Warn("Unable to get user ID: ", ex);
					}
					return string.Empty;
				}
				finally
				{
					Cursor = savedCursor;
				}

                string everything = Encoding.UTF8.GetString(result);

				// The user's ID is 8 to 12 digits followed by @N##
				Regex expression = new Regex(@"\d{8,12}@N\d{2}?");
				Match matchResult = expression.Match(everything);

                if ((matchResult != null) && (matchResult.Success))
                {
					m_currentFlickrId = matchResult.Value;
                    return matchResult.Value;
                }
			}
			// If we fail, don't even attempt to pass a valid id. We must force the user to learn their name
			// and try again.
			m_currentFlickrId = string.Empty;

			SNMessageBox.Show( this, string.Format( ResourceMgr.Main.Localized( Keys.UnableToFindAUserWithName_0 ), m_txtFlickrUserName.Text ), Application.ProductName, SNMessageBoxButtons.OK, SNMessageBoxIcon.Error);

			return string.Empty;
		}

		/// <summary>
		/// Unlike OK, the input is not trimmed first. An empty URL opens nothing, and launch
		/// failures are only logged.
		/// </summary>
		private void m_btnPreview_Click(object sender, EventArgs e)
		{
			string feedUrl = getFlickrFeedUrl();

			// Validate the feed is not empty.
			if (feedUrl.Length > 0)
			{
				try
				{
					ShellHelper.ShellExecute( IntPtr.Zero, ShellHelper.ShellVerb.Open, feedUrl, "", "" );
				}
				catch (Exception ex)
				{
					if (m_log.IsWarnEnabled)
					{
						m_log.Warn( "Unable to preview feed: ", ex );
					}
				}
			}
		}

		private void m_txtFlickrUserName_TextChanged(object sender, EventArgs e)
		{
			m_flickrUserNameDirty = true;
			updateEnabledState();
		}

		/// <summary>
		/// Widens every label to the widest, e.g. widths 80, 95 and 60 all become 95; labels are
		/// never narrowed.
		/// </summary>
		private void labelPanel_Layout(object sender, LayoutEventArgs e)
		{
			// Force the controls to be the same size.
			int nMaxWidth = 0;
			foreach (Control lbl in labelPanel.Controls )
			{
				if (lbl.Width > nMaxWidth)
				{
					nMaxWidth = lbl.Width;
				}
			}

			// Resize each label to the max width.
			foreach (Control lbl in labelPanel.Controls)
			{
				if (lbl.Width < nMaxWidth)
				{
					lbl.Width = nMaxWidth;
				}
			}
		}

		private void m_txtFlickrSearchTerms_TextChanged(object sender, EventArgs e)
		{
			updateEnabledState();
		}

		/// <summary>
		/// Updates enabled status of certain controls based on user settings.
		/// Works directly from controls instead of a variable.
		/// </summary>
		private void updateEnabledState()
		{
			// With no feed type clicked the search box stays disabled and OK stays enabled;
			// okButton_Click then builds an empty URL and keeps the dialog open.
			m_txtFlickrUserName.Enabled = true; // In all cases, this is always true.
			m_lblFlickrUserName.Enabled = m_txtFlickrUserName.Enabled;

			FlickrFeedItem feedType = m_feedTypeDropDown.ItemClicked as FlickrFeedItem;
			m_txtFlickrSearchTerms.Enabled = (feedType != null && (feedType.FeedType == FlickrFeedType.Public || feedType.FeedType == FlickrFeedType.MyPhotos));

			m_lblFlickrSearchTerm.Enabled = m_txtFlickrSearchTerms.Enabled;

			// Enable OK for a public or unselected feed type, otherwise only when a user name is given.
			int nLen = m_txtFlickrUserName.Text.Length;
			if (feedType != null && feedType.FeedType != FlickrFeedType.Public)
			{
				m_btnPreview.Enabled = nLen > 0;
				okButton.Enabled = nLen > 0;
			}
			else
			{
				m_btnPreview.Enabled = true;
				okButton.Enabled = true;
			}
		}

		/// <summary>
		/// Opens the address held in the sender's Tag; a Tag that is not a string makes strUrl null
		/// and nothing is opened.
		/// </summary>
		private void flickrHomePage_Click(object sender, EventArgs e)
		{
			Control c = sender as Control;
			string strUrl = string.Empty;
			if (c != null)
			{
				strUrl = c.Tag as string;
			}

			if (strUrl != null)
			{
				ShellHelper.ShellExecute(IntPtr.Zero, ShellHelper.ShellVerb.Open, strUrl, string.Empty, string.Empty);
			}
		}

        /// <summary>
        /// Explicit interface members forward to Form.ShowDialog, so callers holding an
        /// ICustomFeedDialog get the modal dialog and can then read FeedUrl and FeedName.
        /// </summary>
        DialogResult ICustomFeedDialog.ShowDialog()
        {
            return this.ShowDialog();
        }

        DialogResult ICustomFeedDialog.ShowDialog( IWin32Window owner )
        {
            return this.ShowDialog( owner );
        }
    }
}
