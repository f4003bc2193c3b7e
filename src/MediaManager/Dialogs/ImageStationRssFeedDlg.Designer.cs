namespace MediaManager.Dialogs
{
	partial class ImageStationRssFeedDlg
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageStationRssFeedDlg));
            this.buttonExtender = new MediaManager.GUI.SNButtonExtender();
            this.cancelButton = new MediaManager.GUI.SNButton();
            this.okButton = new MediaManager.GUI.SNButton();
            this.m_lblImageStationUserName = new MediaManager.GUI.SNLabel();
            this.m_lblImageStationAlbums = new MediaManager.GUI.SNLabel();
            this.m_btnPreview = new MediaManager.GUI.SNButton();
            this.m_albumDropDown = new MediaManager.GUI.SNButtonDropDown();
            this.m_imageStationHomePage = new MediaManager.GUI.SNLabel();
            this.checkboxExtender = new MediaManager.GUI.SNButtonExtender();
            this.gradientPanel = new MediaManager.GUI.SNPanel();
            this.mainControlPanel = new MediaManager.GUI.SNPanel();
            this.m_txtImageStationUserName = new MediaManager.GUI.SNTextBoxTranslucent(this.components);
            this.labelPanel = new MediaManager.GUI.SNPanel();
            this.bottomButtonPanel = new MediaManager.GUI.SNPanel();
            this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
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
            MediaManager.GUI.SNButtonExtender snButtonExtender1 = this.m_buttonExtender;
            System.Drawing.Color[] colorArray1 = new System.Drawing.Color[1];
            colorArray1[0] = ((System.Drawing.Color)(resources.GetObject("m_buttonExtender.TextColors")));
            snButtonExtender1.TextColors = colorArray1;
            // 
            // m_titlePanel
            // 
            resources.ApplyResources(this.m_titlePanel, "m_titlePanel");
            // 
            // m_captionButton
            // 
            resources.ApplyResources(this.m_captionButton, "m_captionButton");
            this.labelExtender.SetDefaultBackdrop(this.m_captionButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_captionButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_captionButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_captionButton, false);
            MediaManager.GUI.SNLabel snLabel1 = this.m_captionButton;
            System.Drawing.Color[] colorArray2 = new System.Drawing.Color[4];
            colorArray2[0] = ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors")));
            colorArray2[1] = ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors1")));
            colorArray2[2] = ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors2")));
            colorArray2[3] = ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors3")));
            snLabel1.TextColors = colorArray2;
            resources.ApplyResources(this.m_gripperButton, "m_gripperButton");
            this.m_gripperButton.BackdropImageStrip = global::MediaManager.Properties.Resources.TitleBarGripper;
            this.labelExtender.SetDefaultBackdrop(this.m_gripperButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_gripperButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_gripperButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_gripperButton, false);
            this.m_gripperButton.EdgeLeft = 6;
            this.m_gripperButton.EdgeRight = 6;
            this.m_gripperButton.StretchBackdrop = false;
            MediaManager.GUI.SNLabel snLabel2 = this.m_gripperButton;
            System.Drawing.Color[] colorArray3 = new System.Drawing.Color[1];
            colorArray3[0] = ((System.Drawing.Color)(resources.GetObject("m_gripperButton.TextColors")));
            snLabel2.TextColors = colorArray3;
            // 
            // m_borderPanel
            // 
            resources.ApplyResources(this.m_borderPanel, "m_borderPanel");
            this.m_borderPanel.BackdropImage = global::MediaManager.Properties.Resources.App_WindowFrame;
            this.m_borderPanel.EdgeBottom = 2;
            this.m_borderPanel.EdgeLeft = 2;
            this.m_borderPanel.EdgeRight = 2;
            this.m_borderPanel.EdgeTop = 2;
            resources.ApplyResources(this.m_borderPanelInactive, "m_borderPanelInactive");
            this.m_borderPanelInactive.BackdropImage = global::MediaManager.Properties.Resources.App_WindowFrame_Inactive;
            this.m_borderPanelInactive.EdgeBottom = 2;
            this.m_borderPanelInactive.EdgeLeft = 2;
            this.m_borderPanelInactive.EdgeRight = 2;
            this.m_borderPanelInactive.EdgeTop = 2;
            // 
            // m_closeButton
            // 
            resources.ApplyResources(this.m_closeButton, "m_closeButton");
            this.labelExtender.SetDefaultBackdrop(this.m_closeButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_closeButton, true);
            this.checkboxExtender.SetDefaultBackdrop(this.m_closeButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_closeButton, false);
            this.m_closeButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.TitleBar_Close;
            MediaManager.GUI.SNButton snButton1 = this.m_closeButton;
            System.Drawing.Color[] colorArray4 = new System.Drawing.Color[1];
            colorArray4[0] = ((System.Drawing.Color)(resources.GetObject("m_closeButton.TextColors")));
            snButton1.TextColors = colorArray4;
            // 
            // m_minButton
            // 
            this.labelExtender.SetDefaultBackdrop(this.m_minButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_minButton, true);
            this.checkboxExtender.SetDefaultBackdrop(this.m_minButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_minButton, false);
            MediaManager.GUI.SNButton snButton2 = this.m_minButton;
            System.Drawing.Color[] colorArray5 = new System.Drawing.Color[1];
            colorArray5[0] = ((System.Drawing.Color)(resources.GetObject("m_minButton.TextColors")));
            snButton2.TextColors = colorArray5;
            resources.ApplyResources(this.m_minButton, "m_minButton");
            // 
            // m_maxButton
            // 
            resources.ApplyResources(this.m_maxButton, "m_maxButton");
            this.buttonExtender.SetDefaultBackdrop(this.m_maxButton, false);
            this.labelExtender.SetDefaultBackdrop(this.m_maxButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_maxButton, true);
            this.checkboxExtender.SetDefaultBackdrop(this.m_maxButton, false);
            MediaManager.GUI.SNButton snButton3 = this.m_maxButton;
            System.Drawing.Color[] colorArray6 = new System.Drawing.Color[1];
            colorArray6[0] = ((System.Drawing.Color)(resources.GetObject("m_maxButton.TextColors")));
            snButton3.TextColors = colorArray6;
            // 
            // m_restoreButton
            // 
            this.labelExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            MediaManager.GUI.SNButton snButton4 = this.m_restoreButton;
            System.Drawing.Color[] colorArray7 = new System.Drawing.Color[1];
            colorArray7[0] = ((System.Drawing.Color)(resources.GetObject("m_restoreButton.TextColors")));
            snButton4.TextColors = colorArray7;
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.labelExtender.SetDefaultBackdrop(this.m_helpButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_helpButton, true);
            this.checkboxExtender.SetDefaultBackdrop(this.m_helpButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_helpButton, false);
            MediaManager.GUI.SNButton snButton5 = this.m_helpButton;
            System.Drawing.Color[] colorArray8 = new System.Drawing.Color[1];
            colorArray8[0] = ((System.Drawing.Color)(resources.GetObject("m_helpButton.TextColors")));
            snButton5.TextColors = colorArray8;
            // 
            // m_iconButton
            // 
            resources.ApplyResources(this.m_iconButton, "m_iconButton");
            this.labelExtender.SetDefaultBackdrop(this.m_iconButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_iconButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_iconButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_iconButton, false);
            MediaManager.GUI.SNButton snButton6 = this.m_iconButton;
            System.Drawing.Color[] colorArray9 = new System.Drawing.Color[1];
            colorArray9[0] = ((System.Drawing.Color)(resources.GetObject("m_iconButton.TextColors")));
            snButton6.TextColors = colorArray9;
            this.m_iconButton.UseVisualStyleBackColor = false;
            // 
            // buttonExtender
            // 
            this.buttonExtender.EdgeBottom = 12;
            this.buttonExtender.EdgeLeft = 6;
            this.buttonExtender.EdgeRight = 9;
            this.buttonExtender.EdgeTop = 8;
            this.buttonExtender.ImageStrip = global::MediaManager.Properties.Resources.Button_Backgrounds;
            MediaManager.GUI.SNButtonExtender snButtonExtender2 = this.buttonExtender;
            System.Drawing.Color[] colorArray10 = new System.Drawing.Color[8];
            colorArray10[0] = ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors")));
            colorArray10[1] = ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors1")));
            colorArray10[2] = ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors2")));
            colorArray10[3] = ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors3")));
            colorArray10[4] = ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors4")));
            colorArray10[5] = ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors5")));
            colorArray10[6] = ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors6")));
            colorArray10[7] = ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors7")));
            snButtonExtender2.TextColors = colorArray10;
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.cancelButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.cancelButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.cancelButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.cancelButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.cancelButton, true);
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.EdgeBottom = 12;
            this.cancelButton.EdgeLeft = 6;
            this.cancelButton.EdgeRight = 9;
            this.cancelButton.EdgeTop = 8;
            this.cancelButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.PadBottom = 2;
            this.cancelButton.PadRight = 2;
            MediaManager.GUI.SNButton snButton7 = this.cancelButton;
            System.Drawing.Color[] colorArray11 = new System.Drawing.Color[8];
            colorArray11[0] = ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors")));
            colorArray11[1] = ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors1")));
            colorArray11[2] = ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors2")));
            colorArray11[3] = ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors3")));
            colorArray11[4] = ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors4")));
            colorArray11[5] = ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors5")));
            colorArray11[6] = ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors6")));
            colorArray11[7] = ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors7")));
            snButton7.TextColors = colorArray11;
            this.m_toolTip.SetToolTip(this.cancelButton, resources.GetString("cancelButton.ToolTip"));
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.WordWrap = false;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.okButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.okButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.okButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.okButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.okButton, true);
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.EdgeBottom = 12;
            this.okButton.EdgeLeft = 6;
            this.okButton.EdgeRight = 9;
            this.okButton.EdgeTop = 8;
            this.okButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.okButton.Name = "okButton";
            this.okButton.PadBottom = 2;
            this.okButton.PadRight = 2;
            MediaManager.GUI.SNButton snButton8 = this.okButton;
            System.Drawing.Color[] colorArray12 = new System.Drawing.Color[8];
            colorArray12[0] = ((System.Drawing.Color)(resources.GetObject("okButton.TextColors")));
            colorArray12[1] = ((System.Drawing.Color)(resources.GetObject("okButton.TextColors1")));
            colorArray12[2] = ((System.Drawing.Color)(resources.GetObject("okButton.TextColors2")));
            colorArray12[3] = ((System.Drawing.Color)(resources.GetObject("okButton.TextColors3")));
            colorArray12[4] = ((System.Drawing.Color)(resources.GetObject("okButton.TextColors4")));
            colorArray12[5] = ((System.Drawing.Color)(resources.GetObject("okButton.TextColors5")));
            colorArray12[6] = ((System.Drawing.Color)(resources.GetObject("okButton.TextColors6")));
            colorArray12[7] = ((System.Drawing.Color)(resources.GetObject("okButton.TextColors7")));
            snButton8.TextColors = colorArray12;
            this.m_toolTip.SetToolTip(this.okButton, resources.GetString("okButton.ToolTip"));
            this.okButton.UseVisualStyleBackColor = false;
            this.okButton.WordWrap = false;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // m_lblImageStationUserName
            // 
            resources.ApplyResources(this.m_lblImageStationUserName, "m_lblImageStationUserName");
            this.m_lblImageStationUserName.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.m_lblImageStationUserName.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.m_lblImageStationUserName, true);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_lblImageStationUserName, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_lblImageStationUserName, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_lblImageStationUserName, false);
            this.m_lblImageStationUserName.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.m_lblImageStationUserName.Name = "m_lblImageStationSearchTerm";
            this.m_lblImageStationUserName.TabStop = false;
            MediaManager.GUI.SNLabel snLabel3 = this.m_lblImageStationUserName;
            System.Drawing.Color[] colorArray13 = new System.Drawing.Color[4];
            colorArray13[0] = ((System.Drawing.Color)(resources.GetObject("m_lblImageStationUserName.TextColors")));
            colorArray13[1] = ((System.Drawing.Color)(resources.GetObject("m_lblImageStationUserName.TextColors1")));
            colorArray13[2] = ((System.Drawing.Color)(resources.GetObject("m_lblImageStationUserName.TextColors2")));
            colorArray13[3] = ((System.Drawing.Color)(resources.GetObject("m_lblImageStationUserName.TextColors3")));
            snLabel3.TextColors = colorArray13;
            this.m_lblImageStationUserName.UseVisualStyleBackColor = false;
            this.m_lblImageStationUserName.WordWrap = false;
            // 
            // m_lblImageStationAlbums
            // 
            resources.ApplyResources(this.m_lblImageStationAlbums, "m_lblImageStationAlbums");
            this.m_lblImageStationAlbums.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.m_lblImageStationAlbums.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.m_lblImageStationAlbums, true);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_lblImageStationAlbums, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_lblImageStationAlbums, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_lblImageStationAlbums, false);
            this.m_lblImageStationAlbums.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.m_lblImageStationAlbums.Name = "m_lblImageStationAlbums";
            this.m_lblImageStationAlbums.TabStop = false;
            MediaManager.GUI.SNLabel snLabel4 = this.m_lblImageStationAlbums;
            System.Drawing.Color[] colorArray14 = new System.Drawing.Color[4];
            colorArray14[0] = ((System.Drawing.Color)(resources.GetObject("m_lblImageStationAlbums.TextColors")));
            colorArray14[1] = ((System.Drawing.Color)(resources.GetObject("m_lblImageStationAlbums.TextColors1")));
            colorArray14[2] = ((System.Drawing.Color)(resources.GetObject("m_lblImageStationAlbums.TextColors2")));
            colorArray14[3] = ((System.Drawing.Color)(resources.GetObject("m_lblImageStationAlbums.TextColors3")));
            snLabel4.TextColors = colorArray14;
            this.m_lblImageStationAlbums.UseVisualStyleBackColor = false;
            this.m_lblImageStationAlbums.WordWrap = false;
            // 
            // m_btnPreview
            // 
            resources.ApplyResources(this.m_btnPreview, "m_btnPreview");
            this.m_btnPreview.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.m_btnPreview.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.m_btnPreview, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_btnPreview, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_btnPreview, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_btnPreview, true);
            this.m_btnPreview.EdgeBottom = 12;
            this.m_btnPreview.EdgeLeft = 6;
            this.m_btnPreview.EdgeRight = 9;
            this.m_btnPreview.EdgeTop = 8;
            this.m_btnPreview.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.m_btnPreview.Name = "m_btnPreview";
            this.m_btnPreview.PadBottom = 2;
            this.m_btnPreview.PadRight = 2;
            MediaManager.GUI.SNButton snButton9 = this.m_btnPreview;
            System.Drawing.Color[] colorArray15 = new System.Drawing.Color[8];
            colorArray15[0] = ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors")));
            colorArray15[1] = ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors1")));
            colorArray15[2] = ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors2")));
            colorArray15[3] = ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors3")));
            colorArray15[4] = ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors4")));
            colorArray15[5] = ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors5")));
            colorArray15[6] = ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors6")));
            colorArray15[7] = ((System.Drawing.Color)(resources.GetObject("m_btnPreview.TextColors7")));
            snButton9.TextColors = colorArray15;
            this.m_toolTip.SetToolTip(this.m_btnPreview, resources.GetString("m_btnPreview.ToolTip"));
            this.m_btnPreview.UseVisualStyleBackColor = false;
            this.m_btnPreview.WordWrap = false;
            this.m_btnPreview.Click += new System.EventHandler(this.m_btnPreview_Click);
            // 
            // m_albumDropDown
            // 
            resources.ApplyResources(this.m_albumDropDown, "m_albumDropDown");
            this.m_albumDropDown.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.m_albumDropDown.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelExtender.SetDefaultBackdrop(this.m_albumDropDown, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_albumDropDown, true);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_albumDropDown, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_albumDropDown, false);
            this.m_albumDropDown.EdgeBottom = 12;
            this.m_albumDropDown.EdgeLeft = 6;
            this.m_albumDropDown.EdgeRight = 9;
            this.m_albumDropDown.EdgeTop = 8;
            this.m_albumDropDown.Image = global::MediaManager.Properties.Resources.ComboButton_Arrow;
            this.m_albumDropDown.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.m_albumDropDown.MenuStrip.Name = "";
            this.m_albumDropDown.Name = "m_albumDropDown";
            this.m_albumDropDown.PadBottom = 2;
            this.m_albumDropDown.PadLeft = 2;
            this.m_albumDropDown.PadRight = 6;
            MediaManager.GUI.SNButton snButton10 = this.m_albumDropDown;
            System.Drawing.Color[] colorArray16 = new System.Drawing.Color[8];
            colorArray16[0] = ((System.Drawing.Color)(resources.GetObject("m_albumDropDown.TextColors")));
            colorArray16[1] = ((System.Drawing.Color)(resources.GetObject("m_albumDropDown.TextColors1")));
            colorArray16[2] = ((System.Drawing.Color)(resources.GetObject("m_albumDropDown.TextColors2")));
            colorArray16[3] = ((System.Drawing.Color)(resources.GetObject("m_albumDropDown.TextColors3")));
            colorArray16[4] = ((System.Drawing.Color)(resources.GetObject("m_albumDropDown.TextColors4")));
            colorArray16[5] = ((System.Drawing.Color)(resources.GetObject("m_albumDropDown.TextColors5")));
            colorArray16[6] = ((System.Drawing.Color)(resources.GetObject("m_albumDropDown.TextColors6")));
            colorArray16[7] = ((System.Drawing.Color)(resources.GetObject("m_albumDropDown.TextColors7")));
            snButton10.TextColors = colorArray16;
            this.m_toolTip.SetToolTip(this.m_albumDropDown, resources.GetString("m_albumDropDown.ToolTip"));
            this.m_albumDropDown.UseVisualStyleBackColor = false;
            this.m_albumDropDown.WordWrap = false;
            this.m_albumDropDown.Click += new System.EventHandler(this.albumDropDown_Clicked);
            this.m_albumDropDown.MenuItemClicked += new System.EventHandler(this.albumMenuItemClicked);
            // 
            // m_imageStationHomePage
            // 
            resources.ApplyResources(this.m_imageStationHomePage, "m_imageStationHomePage");
            this.m_imageStationHomePage.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.m_imageStationHomePage.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_imageStationHomePage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelExtender.SetDefaultBackdrop(this.m_imageStationHomePage, true);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_imageStationHomePage, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_imageStationHomePage, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_imageStationHomePage, false);
            this.m_imageStationHomePage.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.m_imageStationHomePage.Name = "m_imageStationHomePage";
            this.m_imageStationHomePage.Tag = "http://www.imagestation.com";
            MediaManager.GUI.SNLabel snLabel5 = this.m_imageStationHomePage;
            System.Drawing.Color[] colorArray17 = new System.Drawing.Color[4];
            colorArray17[0] = ((System.Drawing.Color)(resources.GetObject("m_imageStationHomePage.TextColors")));
            colorArray17[1] = ((System.Drawing.Color)(resources.GetObject("m_imageStationHomePage.TextColors1")));
            colorArray17[2] = ((System.Drawing.Color)(resources.GetObject("m_imageStationHomePage.TextColors2")));
            colorArray17[3] = ((System.Drawing.Color)(resources.GetObject("m_imageStationHomePage.TextColors3")));
            snLabel5.TextColors = colorArray17;
            this.m_imageStationHomePage.UseVisualStyleBackColor = false;
            this.m_imageStationHomePage.Click += new System.EventHandler(this.imageStationHomePage_Click);
            // 
            // checkboxExtender
            // 
            this.checkboxExtender.ImageStrip = global::MediaManager.Properties.Resources.CheckBoxBackground;
            MediaManager.GUI.SNButtonExtender snButtonExtender3 = this.checkboxExtender;
            System.Drawing.Color[] colorArray18 = new System.Drawing.Color[1];
            colorArray18[0] = ((System.Drawing.Color)(resources.GetObject("checkboxExtender.TextColors")));
            snButtonExtender3.TextColors = colorArray18;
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
            this.mainControlPanel.Controls.Add(this.m_albumDropDown);
            this.mainControlPanel.Controls.Add(this.m_txtImageStationUserName);
            resources.ApplyResources(this.mainControlPanel, "mainControlPanel");
            this.mainControlPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.mainControlPanel.Name = "mainControlPanel";
            // 
            // m_txtImageStationUserName
            // 
            resources.ApplyResources(this.m_txtImageStationUserName, "m_txtImageStationUserName");
            this.m_txtImageStationUserName.Name = "m_txtImageStationUserName";
            this.m_toolTip.SetToolTip(this.m_txtImageStationUserName, resources.GetString("m_txtImageStationUserName.ToolTip"));
            this.m_txtImageStationUserName.TextChanged += new System.EventHandler(this.m_txtImageStationUserName_TextChanged);
            // 
            // labelPanel
            // 
            resources.ApplyResources(this.labelPanel, "labelPanel");
            this.labelPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.labelPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelPanel.Controls.Add(this.m_lblImageStationUserName);
            this.labelPanel.Controls.Add(this.m_lblImageStationAlbums);
            this.labelPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.labelPanel.Name = "labelPanel";
            this.labelPanel.Layout += new System.Windows.Forms.LayoutEventHandler(this.labelPanel_Layout);
            // 
            // bottomButtonPanel
            // 
            this.bottomButtonPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.bottomButtonPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.bottomButtonPanel.Controls.Add(this.m_imageStationHomePage);
            this.bottomButtonPanel.Controls.Add(this.okButton);
            this.bottomButtonPanel.Controls.Add(this.m_btnPreview);
            this.bottomButtonPanel.Controls.Add(this.cancelButton);
            resources.ApplyResources(this.bottomButtonPanel, "bottomButtonPanel");
            this.bottomButtonPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.bottomButtonPanel.Name = "bottomButtonPanel";
            // 
            // labelExtender
            // 
            MediaManager.GUI.SNButtonExtender snButtonExtender4 = this.labelExtender;
            System.Drawing.Color[] colorArray19 = new System.Drawing.Color[4];
            colorArray19[0] = ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors")));
            colorArray19[1] = ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors1")));
            colorArray19[2] = ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors2")));
            colorArray19[3] = ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors3")));
            snButtonExtender4.TextColors = colorArray19;
            // 
            // ImageStationRssFeedDlg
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
            this.Name = "ImageStationRssFeedDlg";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).EndInit();
            this.m_titlePanel.ResumeLayout(false);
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

		#endregion

		private MediaManager.GUI.SNButtonExtender buttonExtender;
		private MediaManager.GUI.SNButtonExtender checkboxExtender;
		private MediaManager.GUI.SNPanel gradientPanel;
		private MediaManager.GUI.SNButton cancelButton;
		private MediaManager.GUI.SNButton okButton;
		private MediaManager.GUI.SNLabel m_lblImageStationUserName;
		private MediaManager.GUI.SNTextBoxTranslucent m_txtImageStationUserName;
		private MediaManager.GUI.SNLabel m_lblImageStationAlbums;
		private MediaManager.GUI.SNButton m_btnPreview;
		private MediaManager.GUI.SNPanel mainControlPanel;
		private MediaManager.GUI.SNPanel labelPanel;
		private MediaManager.GUI.SNPanel bottomButtonPanel;
		private MediaManager.GUI.SNButtonDropDown m_albumDropDown;
		private System.Windows.Forms.ToolTip m_toolTip;
		private MediaManager.GUI.SNLabel m_imageStationHomePage;
		private MediaManager.GUI.SNButtonExtender labelExtender;

	}
}
