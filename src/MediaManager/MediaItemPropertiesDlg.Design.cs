namespace MediaManager {
    partial class MediaItemPropertiesDlg {
        /// <summary>
        /// Variables the designer automatically creates and manages for me.
        /// </summary>

        /// <summary>
        /// This is where the interface design is. These functions are tiresome.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MediaItemPropertiesDlg));
            this.gameSaveLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.gameSaveGameLabel = new MediaManager.GUI.SNLabel();
            this.gameSaveParentalControlLabel = new MediaManager.GUI.SNLabel();
            this.gameSaveSavedDataLabel = new MediaManager.GUI.SNLabel();
            this.gameSaveDetailsLabel = new MediaManager.GUI.SNLabel();
            this.gameSaveUpdatedLabel = new MediaManager.GUI.SNLabel();
            this.gameSaveSizeLabel = new MediaManager.GUI.SNLabel();
            this.gameSaveGameValue = new MediaManager.GUI.SNLabel();
            this.gameSaveParentalControlValue = new MediaManager.GUI.SNLabel();
            this.gameSaveSavedDataValue = new MediaManager.GUI.SNLabel();
            this.gameSaveDetailsValue = new MediaManager.GUI.SNLabel();
            this.gameSaveUpdatedValue = new MediaManager.GUI.SNLabel();
            this.gameSaveSizeValue = new MediaManager.GUI.SNLabel();
            this.unknownDateValue = new MediaManager.GUI.SNLabel();
            this.propertiesPanel = new MediaManager.GUI.SNPanel();
            this.musicLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.musicTitleLabel = new MediaManager.GUI.SNLabel();
            this.musicArtistLabel = new MediaManager.GUI.SNLabel();
            this.musicAlbumLabel = new MediaManager.GUI.SNLabel();
            this.musicTrackLabel = new MediaManager.GUI.SNLabel();
            this.musicYearLabel = new MediaManager.GUI.SNLabel();
            this.musicDateLabel = new MediaManager.GUI.SNLabel();
            this.musicGenreLabel = new MediaManager.GUI.SNLabel();
            this.musicParentalRatingLabel = new MediaManager.GUI.SNLabel();
            this.musicLengthLabel = new MediaManager.GUI.SNLabel();
            this.musicBitRateLabel = new MediaManager.GUI.SNLabel();
            this.musicFileTypeLabel = new MediaManager.GUI.SNLabel();
            this.musicFileSizeLabel = new MediaManager.GUI.SNLabel();
            this.musicFileNameLabel = new MediaManager.GUI.SNLabel();
            this.musicSensMeLabel = new MediaManager.GUI.SNLabel();
            this.musicFolderLabel = new MediaManager.GUI.SNLabel();
            this.musicProtectedLabel = new MediaManager.GUI.SNLabel();
            this.musicTransferLabel = new MediaManager.GUI.SNLabel();
            this.musicEmptyLabel = new MediaManager.GUI.SNLabel();
            this.musicTitleValue = new MediaManager.GUI.SNLabel();
            this.musicArtistValue = new MediaManager.GUI.SNLabel();
            this.musicAlbumValue = new MediaManager.GUI.SNLabel();
            this.musicTrackValue = new MediaManager.GUI.SNLabel();
            this.musicYearValue = new MediaManager.GUI.SNLabel();
            this.musicDateValue = new MediaManager.GUI.SNLabel();
            this.musicGenreValue = new MediaManager.GUI.SNLabel();
            this.musicParentalRatingValue = new MediaManager.GUI.SNLabel();
            this.musicLengthValue = new MediaManager.GUI.SNLabel();
            this.musicBitRateValue = new MediaManager.GUI.SNLabel();
            this.musicFileTypeValue = new MediaManager.GUI.SNLabel();
            this.musicFileSizeValue = new MediaManager.GUI.SNLabel();
            this.musicFileNameValue = new MediaManager.GUI.SNLabel();
            this.musicSensMeValue = new MediaManager.GUI.SNLabel();
            this.musicFolderValue = new MediaManager.GUI.SNLabel();
            this.musicProtectedValue = new MediaManager.GUI.SNLabel();
            this.musicTransferValue = new MediaManager.GUI.SNLabel();
            this.musicUpdateLicense = new MediaManager.GUI.SNLabel();
            this.videoLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.videoTitleLabel = new MediaManager.GUI.SNLabel();
            this.videoSeriesTitleLabel = new MediaManager.GUI.SNLabel();
            this.videoEpisodeTitleLabel = new MediaManager.GUI.SNLabel();
            this.videoEpisodeNumberLabel = new MediaManager.GUI.SNLabel();
            this.videoDescriptionLabel = new MediaManager.GUI.SNLabel();
            this.videoParentalRatingLabel = new MediaManager.GUI.SNLabel();
            this.videoLengthLabel = new MediaManager.GUI.SNLabel();
            this.videoBitRateLabel = new MediaManager.GUI.SNLabel();
            this.videoDimensionsLabel = new MediaManager.GUI.SNLabel();
            this.videoFileTypeLabel = new MediaManager.GUI.SNLabel();
            this.videoFileSizeLabel = new MediaManager.GUI.SNLabel();
            this.videoDateLabel = new MediaManager.GUI.SNLabel();
            this.videoFileNameLabel = new MediaManager.GUI.SNLabel();
            this.videoFolderLabel = new MediaManager.GUI.SNLabel();
            this.videoTitleValue = new MediaManager.GUI.SNLabel();
            this.videoSeriesTitleValue = new MediaManager.GUI.SNLabel();
            this.videoEpisodeTitleValue = new MediaManager.GUI.SNLabel();
            this.videoEpisodeNumberValue = new MediaManager.GUI.SNLabel();
            this.videoDescriptionValue = new MediaManager.GUI.SNLabel();
            this.videoParentalRatingValue = new MediaManager.GUI.SNLabel();
            this.videoLengthValue = new MediaManager.GUI.SNLabel();
            this.videoBitRateValue = new MediaManager.GUI.SNLabel();
            this.videoDimensionsValue = new MediaManager.GUI.SNLabel();
            this.videoFileTypeValue = new MediaManager.GUI.SNLabel();
            this.videoFileSizeValue = new MediaManager.GUI.SNLabel();
            this.videoDateValue = new MediaManager.GUI.SNLabel();
            this.videoFileNameValue = new MediaManager.GUI.SNLabel();
            this.videoFolderValue = new MediaManager.GUI.SNLabel();
            this.unknownLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.unknownTitleLabel = new MediaManager.GUI.SNLabel();
            this.unknownFileTypeLabel = new MediaManager.GUI.SNLabel();
            this.unknownFileSizeLabel = new MediaManager.GUI.SNLabel();
            this.unknownDateLabel = new MediaManager.GUI.SNLabel();
            this.unknownFileNameLabel = new MediaManager.GUI.SNLabel();
            this.unknownFolderLabel = new MediaManager.GUI.SNLabel();
            this.unknownTitleValue = new MediaManager.GUI.SNLabel();
            this.unknownFileTypeValue = new MediaManager.GUI.SNLabel();
            this.unknownFileSizeValue = new MediaManager.GUI.SNLabel();
            this.unknownFileNameValue = new MediaManager.GUI.SNLabel();
            this.unknownFolderValue = new MediaManager.GUI.SNLabel();
            this.bookmarkLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.bookmarkTitleLabel = new MediaManager.GUI.SNLabel();
            this.bookmarkDateLabel = new MediaManager.GUI.SNLabel();
            this.bookmarkURLLabel = new MediaManager.GUI.SNLabel();
            this.bookmarkTitleValue = new MediaManager.GUI.SNLabel();
            this.bookmarkDateValue = new MediaManager.GUI.SNLabel();
            this.bookmarkURLValue = new MediaManager.GUI.SNLabel();
            this.gameLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.gameTitleLabel = new MediaManager.GUI.SNLabel();
            this.gameParentalControlLabel = new MediaManager.GUI.SNLabel();
            this.gameUpdatedLabel = new MediaManager.GUI.SNLabel();
            this.gameSizeLabel = new MediaManager.GUI.SNLabel();
            this.gameTitleValue = new MediaManager.GUI.SNLabel();
            this.gameParentalControlValue = new MediaManager.GUI.SNLabel();
            this.gameUpdatedValue = new MediaManager.GUI.SNLabel();
            this.gameSizeValue = new MediaManager.GUI.SNLabel();
            this.photoLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.photoDimensionsLabel = new MediaManager.GUI.SNLabel();
            this.photoFileTypeLabel = new MediaManager.GUI.SNLabel();
            this.photoFileSizeLabel = new MediaManager.GUI.SNLabel();
            this.photoDateLabel = new MediaManager.GUI.SNLabel();
            this.photoDateTakenLabel = new MediaManager.GUI.SNLabel();
            this.photoFNumberLabel = new MediaManager.GUI.SNLabel();
            this.photoISOValueLabel = new MediaManager.GUI.SNLabel();
            this.photoExposureTimeLabel = new MediaManager.GUI.SNLabel();
            this.photoExposureModeLabel = new MediaManager.GUI.SNLabel();
            this.photoFlashModeLabel = new MediaManager.GUI.SNLabel();
            this.photoExposureCompensationLabel = new MediaManager.GUI.SNLabel();
            this.photoFileNameLabel = new MediaManager.GUI.SNLabel();
            this.photoFolderLabel = new MediaManager.GUI.SNLabel();
            this.photoDimensionsValue = new MediaManager.GUI.SNLabel();
            this.photoFileTypeValue = new MediaManager.GUI.SNLabel();
            this.photoFileSizeValue = new MediaManager.GUI.SNLabel();
            this.photoDateValue = new MediaManager.GUI.SNLabel();
            this.photoDateTakenValue = new MediaManager.GUI.SNLabel();
            this.photoFNumberValue = new MediaManager.GUI.SNLabel();
            this.photoISOValueValue = new MediaManager.GUI.SNLabel();
            this.photoExposureTimeValue = new MediaManager.GUI.SNLabel();
            this.photoExposureModeValue = new MediaManager.GUI.SNLabel();
            this.photoFlashModeValue = new MediaManager.GUI.SNLabel();
            this.photoExposureCompensationValue = new MediaManager.GUI.SNLabel();
            this.photoFileNameValue = new MediaManager.GUI.SNLabel();
            this.photoFolderValue = new MediaManager.GUI.SNLabel();
            this.textLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.textTitleLabel = new MediaManager.GUI.SNLabel();
            this.textFileTypeLabel = new MediaManager.GUI.SNLabel();
            this.textFileSizeLabel = new MediaManager.GUI.SNLabel();
            this.textDateLabel = new MediaManager.GUI.SNLabel();
            this.textFileNameLabel = new MediaManager.GUI.SNLabel();
            this.textFolderLabel = new MediaManager.GUI.SNLabel();
            this.textTitleValue = new MediaManager.GUI.SNLabel();
            this.textFileTypeValue = new MediaManager.GUI.SNLabel();
            this.textFileSizeValue = new MediaManager.GUI.SNLabel();
            this.textDateValue = new MediaManager.GUI.SNLabel();
            this.textFileNameValue = new MediaManager.GUI.SNLabel();
            this.textFolderValue = new MediaManager.GUI.SNLabel();
            this.buttonExtender = new MediaManager.GUI.SNButtonExtender();
            this.thumbnailButton = new MediaManager.GUI.SNButton();
            this.openFolderButton = new MediaManager.GUI.SNButton();
            this.okButton = new MediaManager.GUI.SNButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.buttonPanel = new MediaManager.GUI.SNPanel();
            this.upperPanel = new MediaManager.GUI.SNPanel();
            this.thumbnailPanel = new MediaManager.GUI.SNPanel();
            this.gradientPanel = new MediaManager.GUI.SNPanel();
            ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).BeginInit();
            this.m_titlePanel.SuspendLayout();
            this.gameSaveLayoutPanel.SuspendLayout();
            this.propertiesPanel.SuspendLayout();
            this.musicLayoutPanel.SuspendLayout();
            this.videoLayoutPanel.SuspendLayout();
            this.unknownLayoutPanel.SuspendLayout();
            this.bookmarkLayoutPanel.SuspendLayout();
            this.gameLayoutPanel.SuspendLayout();
            this.photoLayoutPanel.SuspendLayout();
            this.textLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).BeginInit();
            this.buttonPanel.SuspendLayout();
            this.upperPanel.SuspendLayout();
            this.thumbnailPanel.SuspendLayout();
            this.gradientPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_buttonExtender
            // 
            this.m_buttonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_buttonExtender.TextColors")))};
            // 
            // m_titlePanel
            // 
            resources.ApplyResources(this.m_titlePanel, "m_titlePanel");
            // 
            // m_captionButton
            // 
            resources.ApplyResources(this.m_captionButton, "m_captionButton");
            this.m_buttonExtender.SetDefaultBackdrop(this.m_captionButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_captionButton, false);
            ((MediaManager.GUI.SNButton)(this.m_captionButton)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors3")))};
            // 
            // m_gripperButton
            // 
            resources.ApplyResources(this.m_gripperButton, "m_gripperButton");
            ((MediaManager.GUI.SNButton)(this.m_gripperButton)).BackdropImageStrip = global::MediaManager.Properties.Resources.TitleBarGripper;
            this.m_buttonExtender.SetDefaultBackdrop(this.m_gripperButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_gripperButton, false);
            ((MediaManager.GUI.SNButton)(this.m_gripperButton)).EdgeLeft = 6;
            ((MediaManager.GUI.SNButton)(this.m_gripperButton)).EdgeRight = 6;
            ((MediaManager.GUI.SNButton)(this.m_gripperButton)).StretchBackdrop = false;
            ((MediaManager.GUI.SNButton)(this.m_gripperButton)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_gripperButton.TextColors")))};
            // 
            // m_borderPanel
            // 
            resources.ApplyResources(this.m_borderPanel, "m_borderPanel");
            this.m_borderPanel.BackdropImage = global::MediaManager.Properties.Resources.App_WindowFrame;
            this.m_borderPanel.EdgeBottom = 2;
            this.m_borderPanel.EdgeLeft = 2;
            this.m_borderPanel.EdgeRight = 2;
            this.m_borderPanel.EdgeTop = 2;
            // 
            // m_borderPanelInactive
            // 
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
            this.m_buttonExtender.SetDefaultBackdrop(this.m_closeButton, true);
            this.buttonExtender.SetDefaultBackdrop(this.m_closeButton, false);
            this.m_closeButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.TitleBar_Close;
            ((MediaManager.GUI.SNButton)(this.m_closeButton)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_closeButton.TextColors")))};
            // 
            // m_minButton
            // 
            this.m_buttonExtender.SetDefaultBackdrop(this.m_minButton, true);
            this.buttonExtender.SetDefaultBackdrop(this.m_minButton, false);
            resources.ApplyResources(this.m_minButton, "m_minButton");
            ((MediaManager.GUI.SNButton)(this.m_minButton)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_minButton.TextColors")))};
            // 
            // m_maxButton
            // 
            resources.ApplyResources(this.m_maxButton, "m_maxButton");
            this.m_buttonExtender.SetDefaultBackdrop(this.m_maxButton, true);
            this.buttonExtender.SetDefaultBackdrop(this.m_maxButton, false);
            ((MediaManager.GUI.SNButton)(this.m_maxButton)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_maxButton.TextColors")))};
            // 
            // m_restoreButton
            // 
            this.m_buttonExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            resources.ApplyResources(this.m_restoreButton, "m_restoreButton");
            ((MediaManager.GUI.SNButton)(this.m_restoreButton)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_restoreButton.TextColors")))};
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_buttonExtender.SetDefaultBackdrop(this.m_helpButton, true);
            this.buttonExtender.SetDefaultBackdrop(this.m_helpButton, false);
            ((MediaManager.GUI.SNButton)(this.m_helpButton)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_helpButton.TextColors")))};
            // 
            // m_iconButton
            // 
            this.m_buttonExtender.SetDefaultBackdrop(this.m_iconButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.m_iconButton, false);
            resources.ApplyResources(this.m_iconButton, "m_iconButton");
            ((MediaManager.GUI.SNButton)(this.m_iconButton)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_iconButton.TextColors")))};
            // 
            // gameSaveLayoutPanel
            // 
            resources.ApplyResources(this.gameSaveLayoutPanel, "gameSaveLayoutPanel");
            this.gameSaveLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.gameSaveLayoutPanel.Controls.Add(this.gameSaveGameLabel, 0, 0);
            this.gameSaveLayoutPanel.Controls.Add(this.gameSaveParentalControlLabel, 0, 1);
            this.gameSaveLayoutPanel.Controls.Add(this.gameSaveSavedDataLabel, 0, 2);
            this.gameSaveLayoutPanel.Controls.Add(this.gameSaveDetailsLabel, 0, 3);
            this.gameSaveLayoutPanel.Controls.Add(this.gameSaveUpdatedLabel, 0, 4);
            this.gameSaveLayoutPanel.Controls.Add(this.gameSaveSizeLabel, 0, 5);
            this.gameSaveLayoutPanel.Controls.Add(this.gameSaveGameValue, 1, 0);
            this.gameSaveLayoutPanel.Controls.Add(this.gameSaveParentalControlValue, 1, 1);
            this.gameSaveLayoutPanel.Controls.Add(this.gameSaveSavedDataValue, 1, 2);
            this.gameSaveLayoutPanel.Controls.Add(this.gameSaveDetailsValue, 1, 3);
            this.gameSaveLayoutPanel.Controls.Add(this.gameSaveUpdatedValue, 1, 4);
            this.gameSaveLayoutPanel.Controls.Add(this.gameSaveSizeValue, 1, 5);
            this.gameSaveLayoutPanel.Name = "gameSaveLayoutPanel";
            // 
            // gameSaveGameLabel
            // 
            resources.ApplyResources(this.gameSaveGameLabel, "gameSaveGameLabel");
            ((MediaManager.GUI.SNButton)(this.gameSaveGameLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameSaveGameLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameSaveGameLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameSaveGameLabel, false);
            ((MediaManager.GUI.SNButton)(this.gameSaveGameLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameSaveGameLabel.Name = "gameSaveGameLabel";
            ((MediaManager.GUI.SNButton)(this.gameSaveGameLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameSaveGameLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.gameSaveGameLabel)).WordWrap = false;
            // 
            // gameSaveParentalControlLabel
            // 
            resources.ApplyResources(this.gameSaveParentalControlLabel, "gameSaveParentalControlLabel");
            ((MediaManager.GUI.SNButton)(this.gameSaveParentalControlLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameSaveParentalControlLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameSaveParentalControlLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameSaveParentalControlLabel, false);
            ((MediaManager.GUI.SNButton)(this.gameSaveParentalControlLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameSaveParentalControlLabel.Name = "gameSaveParentalControlLabel";
            ((MediaManager.GUI.SNButton)(this.gameSaveParentalControlLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameSaveParentalControlLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.gameSaveParentalControlLabel)).WordWrap = false;
            // 
            // gameSaveSavedDataLabel
            // 
            resources.ApplyResources(this.gameSaveSavedDataLabel, "gameSaveSavedDataLabel");
            ((MediaManager.GUI.SNButton)(this.gameSaveSavedDataLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameSaveSavedDataLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameSaveSavedDataLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameSaveSavedDataLabel, false);
            ((MediaManager.GUI.SNButton)(this.gameSaveSavedDataLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameSaveSavedDataLabel.Name = "gameSaveSavedDataLabel";
            ((MediaManager.GUI.SNButton)(this.gameSaveSavedDataLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameSaveSavedDataLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.gameSaveSavedDataLabel)).WordWrap = false;
            // 
            // gameSaveDetailsLabel
            // 
            resources.ApplyResources(this.gameSaveDetailsLabel, "gameSaveDetailsLabel");
            ((MediaManager.GUI.SNButton)(this.gameSaveDetailsLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameSaveDetailsLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.gameSaveDetailsLabel, false);
            this.buttonExtender.SetDefaultBackdrop(this.gameSaveDetailsLabel, false);
            ((MediaManager.GUI.SNButton)(this.gameSaveDetailsLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameSaveDetailsLabel.Name = "gameSaveDetailsLabel";
            ((MediaManager.GUI.SNButton)(this.gameSaveDetailsLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameSaveDetailsLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.gameSaveDetailsLabel)).WordWrap = false;
            // 
            // gameSaveUpdatedLabel
            // 
            resources.ApplyResources(this.gameSaveUpdatedLabel, "gameSaveUpdatedLabel");
            ((MediaManager.GUI.SNButton)(this.gameSaveUpdatedLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameSaveUpdatedLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameSaveUpdatedLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameSaveUpdatedLabel, false);
            ((MediaManager.GUI.SNButton)(this.gameSaveUpdatedLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameSaveUpdatedLabel.Name = "gameSaveUpdatedLabel";
            ((MediaManager.GUI.SNButton)(this.gameSaveUpdatedLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameSaveUpdatedLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.gameSaveUpdatedLabel)).WordWrap = false;
            // 
            // gameSaveSizeLabel
            // 
            resources.ApplyResources(this.gameSaveSizeLabel, "gameSaveSizeLabel");
            ((MediaManager.GUI.SNButton)(this.gameSaveSizeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameSaveSizeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameSaveSizeLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameSaveSizeLabel, false);
            ((MediaManager.GUI.SNButton)(this.gameSaveSizeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameSaveSizeLabel.Name = "gameSizeLabel";
            ((MediaManager.GUI.SNButton)(this.gameSaveSizeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameSaveSizeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.gameSaveSizeLabel)).WordWrap = false;
            // 
            // gameSaveGameValue
            // 
            resources.ApplyResources(this.gameSaveGameValue, "gameSaveGameValue");
            ((MediaManager.GUI.SNButton)(this.gameSaveGameValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameSaveGameValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameSaveGameValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameSaveGameValue, false);
            ((MediaManager.GUI.SNButton)(this.gameSaveGameValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameSaveGameValue.Name = "gameSaveGameValue";
            this.gameSaveGameValue.Tag = "Title";
            ((MediaManager.GUI.SNButton)(this.gameSaveGameValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameSaveGameValue.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.gameSaveGameValue)).WordWrap = false;
            // 
            // gameSaveParentalControlValue
            // 
            resources.ApplyResources(this.gameSaveParentalControlValue, "gameSaveParentalControlValue");
            ((MediaManager.GUI.SNButton)(this.gameSaveParentalControlValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameSaveParentalControlValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameSaveParentalControlValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameSaveParentalControlValue, false);
            ((MediaManager.GUI.SNButton)(this.gameSaveParentalControlValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameSaveParentalControlValue.Name = "gameSaveParentalControlValue";
            this.gameSaveParentalControlValue.Tag = "ParentalControlString";
            ((MediaManager.GUI.SNButton)(this.gameSaveParentalControlValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameSaveParentalControlValue.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.gameSaveParentalControlValue)).WordWrap = false;
            // 
            // gameSaveSavedDataValue
            // 
            resources.ApplyResources(this.gameSaveSavedDataValue, "gameSaveSavedDataValue");
            ((MediaManager.GUI.SNButton)(this.gameSaveSavedDataValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameSaveSavedDataValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameSaveSavedDataValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameSaveSavedDataValue, false);
            ((MediaManager.GUI.SNButton)(this.gameSaveSavedDataValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameSaveSavedDataValue.Name = "gameSaveSavedDataValue";
            this.gameSaveSavedDataValue.Tag = "SavedDataTitle";
            ((MediaManager.GUI.SNButton)(this.gameSaveSavedDataValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameSaveSavedDataValue.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.gameSaveSavedDataValue)).WordWrap = false;
            // 
            // gameSaveDetailsValue
            // 
            resources.ApplyResources(this.gameSaveDetailsValue, "gameSaveDetailsValue");
            ((MediaManager.GUI.SNButton)(this.gameSaveDetailsValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameSaveDetailsValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameSaveDetailsValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameSaveDetailsValue, false);
            ((MediaManager.GUI.SNButton)(this.gameSaveDetailsValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameSaveDetailsValue.Name = "gameSaveDetailsValue";
            this.gameSaveDetailsValue.Tag = "Description";
            ((MediaManager.GUI.SNButton)(this.gameSaveDetailsValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameSaveDetailsValue.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.gameSaveDetailsValue)).WordWrap = false;
            // 
            // gameSaveUpdatedValue
            // 
            resources.ApplyResources(this.gameSaveUpdatedValue, "gameSaveUpdatedValue");
            ((MediaManager.GUI.SNButton)(this.gameSaveUpdatedValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameSaveUpdatedValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameSaveUpdatedValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameSaveUpdatedValue, false);
            ((MediaManager.GUI.SNButton)(this.gameSaveUpdatedValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameSaveUpdatedValue.Name = "gameSaveUpdatedValue";
            this.gameSaveUpdatedValue.Tag = "LastModifyDateString";
            ((MediaManager.GUI.SNButton)(this.gameSaveUpdatedValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameSaveUpdatedValue.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.gameSaveUpdatedValue)).WordWrap = false;
            // 
            // gameSaveSizeValue
            // 
            resources.ApplyResources(this.gameSaveSizeValue, "gameSaveSizeValue");
            ((MediaManager.GUI.SNButton)(this.gameSaveSizeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameSaveSizeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameSaveSizeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameSaveSizeValue, false);
            ((MediaManager.GUI.SNButton)(this.gameSaveSizeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameSaveSizeValue.Name = "gameSizeValue";
            this.gameSaveSizeValue.Tag = "SrcFileSizeString";
            ((MediaManager.GUI.SNButton)(this.gameSaveSizeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameSaveSizeValue.TextColors")))};
            // 
            // unknownDateValue
            // 
            resources.ApplyResources(this.unknownDateValue, "unknownDateValue");
            ((MediaManager.GUI.SNButton)(this.unknownDateValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.unknownDateValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.unknownDateValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.unknownDateValue, false);
            ((MediaManager.GUI.SNButton)(this.unknownDateValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.unknownDateValue.Name = "unknownDateValue";
            this.unknownDateValue.Tag = "LastModifyDateString";
            ((MediaManager.GUI.SNButton)(this.unknownDateValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("unknownDateValue.TextColors")))};
            // 
            // propertiesPanel
            // 
            resources.ApplyResources(this.propertiesPanel, "propertiesPanel");
            this.propertiesPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.propertiesPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.propertiesPanel.Controls.Add(this.musicLayoutPanel);
            this.propertiesPanel.Controls.Add(this.videoLayoutPanel);
            this.propertiesPanel.Controls.Add(this.unknownLayoutPanel);
            this.propertiesPanel.Controls.Add(this.bookmarkLayoutPanel);
            this.propertiesPanel.Controls.Add(this.gameLayoutPanel);
            this.propertiesPanel.Controls.Add(this.gameSaveLayoutPanel);
            this.propertiesPanel.Controls.Add(this.photoLayoutPanel);
            this.propertiesPanel.Controls.Add(this.textLayoutPanel);
            this.propertiesPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.propertiesPanel.MaximumSize = new System.Drawing.Size(1200, 600);
            this.propertiesPanel.Name = "propertiesPanel";
            // 
            // musicLayoutPanel
            // 
            resources.ApplyResources(this.musicLayoutPanel, "musicLayoutPanel");
            this.musicLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.musicLayoutPanel.Controls.Add(this.musicTitleLabel, 0, 0);
            this.musicLayoutPanel.Controls.Add(this.musicArtistLabel, 0, 1);
            this.musicLayoutPanel.Controls.Add(this.musicAlbumLabel, 0, 2);
            this.musicLayoutPanel.Controls.Add(this.musicTrackLabel, 0, 3);
            this.musicLayoutPanel.Controls.Add(this.musicYearLabel, 0, 4);
            this.musicLayoutPanel.Controls.Add(this.musicDateLabel, 0, 5);
            this.musicLayoutPanel.Controls.Add(this.musicGenreLabel, 0, 6);
            this.musicLayoutPanel.Controls.Add(this.musicParentalRatingLabel, 0, 7);
            this.musicLayoutPanel.Controls.Add(this.musicLengthLabel, 0, 8);
            this.musicLayoutPanel.Controls.Add(this.musicBitRateLabel, 0, 9);
            this.musicLayoutPanel.Controls.Add(this.musicFileTypeLabel, 0, 10);
            this.musicLayoutPanel.Controls.Add(this.musicFileSizeLabel, 0, 11);
            this.musicLayoutPanel.Controls.Add(this.musicFileNameLabel, 0, 12);
            this.musicLayoutPanel.Controls.Add(this.musicSensMeLabel, 0, 13);
            this.musicLayoutPanel.Controls.Add(this.musicFolderLabel, 0, 14);
            this.musicLayoutPanel.Controls.Add(this.musicProtectedLabel, 0, 15);
            this.musicLayoutPanel.Controls.Add(this.musicTransferLabel, 0, 16);
            this.musicLayoutPanel.Controls.Add(this.musicEmptyLabel, 0, 17);
            this.musicLayoutPanel.Controls.Add(this.musicTitleValue, 1, 0);
            this.musicLayoutPanel.Controls.Add(this.musicArtistValue, 1, 1);
            this.musicLayoutPanel.Controls.Add(this.musicAlbumValue, 1, 2);
            this.musicLayoutPanel.Controls.Add(this.musicTrackValue, 1, 3);
            this.musicLayoutPanel.Controls.Add(this.musicYearValue, 1, 4);
            this.musicLayoutPanel.Controls.Add(this.musicDateValue, 1, 5);
            this.musicLayoutPanel.Controls.Add(this.musicGenreValue, 1, 6);
            this.musicLayoutPanel.Controls.Add(this.musicParentalRatingValue, 1, 7);
            this.musicLayoutPanel.Controls.Add(this.musicLengthValue, 1, 8);
            this.musicLayoutPanel.Controls.Add(this.musicBitRateValue, 1, 9);
            this.musicLayoutPanel.Controls.Add(this.musicFileTypeValue, 1, 10);
            this.musicLayoutPanel.Controls.Add(this.musicFileSizeValue, 1, 11);
            this.musicLayoutPanel.Controls.Add(this.musicFileNameValue, 1, 12);
            this.musicLayoutPanel.Controls.Add(this.musicSensMeValue, 1, 13);
            this.musicLayoutPanel.Controls.Add(this.musicFolderValue, 1, 14);
            this.musicLayoutPanel.Controls.Add(this.musicProtectedValue, 1, 15);
            this.musicLayoutPanel.Controls.Add(this.musicTransferValue, 1, 16);
            this.musicLayoutPanel.Controls.Add(this.musicUpdateLicense, 1, 17);
            this.musicLayoutPanel.Name = "musicLayoutPanel";
            // 
            // musicTitleLabel
            // 
            resources.ApplyResources(this.musicTitleLabel, "musicTitleLabel");
            ((MediaManager.GUI.SNButton)(this.musicTitleLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicTitleLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicTitleLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicTitleLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicTitleLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicTitleLabel.Name = "musicTitleLabel";
            ((MediaManager.GUI.SNButton)(this.musicTitleLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicTitleLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicTitleLabel)).WordWrap = false;
            // 
            // musicArtistLabel
            // 
            resources.ApplyResources(this.musicArtistLabel, "musicArtistLabel");
            ((MediaManager.GUI.SNButton)(this.musicArtistLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicArtistLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicArtistLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicArtistLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicArtistLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicArtistLabel.Name = "musicArtistLabel";
            ((MediaManager.GUI.SNButton)(this.musicArtistLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicArtistLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicArtistLabel)).WordWrap = false;
            // 
            // musicAlbumLabel
            // 
            resources.ApplyResources(this.musicAlbumLabel, "musicAlbumLabel");
            ((MediaManager.GUI.SNButton)(this.musicAlbumLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicAlbumLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicAlbumLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicAlbumLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicAlbumLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicAlbumLabel.Name = "musicAlbumLabel";
            ((MediaManager.GUI.SNButton)(this.musicAlbumLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicAlbumLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicAlbumLabel)).WordWrap = false;
            // 
            // musicTrackLabel
            // 
            resources.ApplyResources(this.musicTrackLabel, "musicTrackLabel");
            ((MediaManager.GUI.SNButton)(this.musicTrackLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicTrackLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicTrackLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicTrackLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicTrackLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicTrackLabel.Name = "musicTrackLabel";
            ((MediaManager.GUI.SNButton)(this.musicTrackLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicTrackLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicTrackLabel)).WordWrap = false;
            // 
            // musicYearLabel
            // 
            resources.ApplyResources(this.musicYearLabel, "musicYearLabel");
            ((MediaManager.GUI.SNButton)(this.musicYearLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicYearLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicYearLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicYearLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicYearLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicYearLabel.Name = "musicYearLabel";
            ((MediaManager.GUI.SNButton)(this.musicYearLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicYearLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicYearLabel)).WordWrap = false;
            // 
            // musicDateLabel
            // 
            resources.ApplyResources(this.musicDateLabel, "musicDateLabel");
            ((MediaManager.GUI.SNButton)(this.musicDateLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicDateLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicDateLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicDateLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicDateLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicDateLabel.Name = "musicDateLabel";
            ((MediaManager.GUI.SNButton)(this.musicDateLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicDateLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicDateLabel)).WordWrap = false;
            // 
            // musicGenreLabel
            // 
            resources.ApplyResources(this.musicGenreLabel, "musicGenreLabel");
            ((MediaManager.GUI.SNButton)(this.musicGenreLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicGenreLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.musicGenreLabel, false);
            this.buttonExtender.SetDefaultBackdrop(this.musicGenreLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicGenreLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicGenreLabel.Name = "musicGenreLabel";
            ((MediaManager.GUI.SNButton)(this.musicGenreLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicGenreLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicGenreLabel)).WordWrap = false;
            // 
            // musicParentalRatingLabel
            // 
            resources.ApplyResources(this.musicParentalRatingLabel, "musicParentalRatingLabel");
            ((MediaManager.GUI.SNButton)(this.musicParentalRatingLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicParentalRatingLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicParentalRatingLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicParentalRatingLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicParentalRatingLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicParentalRatingLabel.Name = "musicParentalRatingLabel";
            ((MediaManager.GUI.SNButton)(this.musicParentalRatingLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicParentalRatingLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicParentalRatingLabel)).WordWrap = false;
            // 
            // musicLengthLabel
            // 
            resources.ApplyResources(this.musicLengthLabel, "musicLengthLabel");
            ((MediaManager.GUI.SNButton)(this.musicLengthLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicLengthLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicLengthLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicLengthLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicLengthLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicLengthLabel.Name = "musicLengthLabel";
            ((MediaManager.GUI.SNButton)(this.musicLengthLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicLengthLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicLengthLabel)).WordWrap = false;
            // 
            // musicBitRateLabel
            // 
            resources.ApplyResources(this.musicBitRateLabel, "musicBitRateLabel");
            ((MediaManager.GUI.SNButton)(this.musicBitRateLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicBitRateLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicBitRateLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicBitRateLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicBitRateLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicBitRateLabel.Name = "musicBitRateLabel";
            ((MediaManager.GUI.SNButton)(this.musicBitRateLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicBitRateLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicBitRateLabel)).WordWrap = false;
            // 
            // musicFileTypeLabel
            // 
            resources.ApplyResources(this.musicFileTypeLabel, "musicFileTypeLabel");
            ((MediaManager.GUI.SNButton)(this.musicFileTypeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicFileTypeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicFileTypeLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicFileTypeLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicFileTypeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicFileTypeLabel.Name = "musicFileTypeLabel";
            ((MediaManager.GUI.SNButton)(this.musicFileTypeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicFileTypeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicFileTypeLabel)).WordWrap = false;
            // 
            // musicFileSizeLabel
            // 
            resources.ApplyResources(this.musicFileSizeLabel, "musicFileSizeLabel");
            ((MediaManager.GUI.SNButton)(this.musicFileSizeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicFileSizeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicFileSizeLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicFileSizeLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicFileSizeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicFileSizeLabel.Name = "musicFileSizeLabel";
            ((MediaManager.GUI.SNButton)(this.musicFileSizeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicFileSizeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicFileSizeLabel)).WordWrap = false;
            // 
            // musicFileNameLabel
            // 
            resources.ApplyResources(this.musicFileNameLabel, "musicFileNameLabel");
            ((MediaManager.GUI.SNButton)(this.musicFileNameLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicFileNameLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.musicFileNameLabel, false);
            this.buttonExtender.SetDefaultBackdrop(this.musicFileNameLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicFileNameLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicFileNameLabel.Name = "musicFileNameLabel";
            ((MediaManager.GUI.SNButton)(this.musicFileNameLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicFileNameLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicFileNameLabel)).WordWrap = false;
            // 
            // musicSensMeLabel
            // 
            resources.ApplyResources(this.musicSensMeLabel, "musicSensMeLabel");
            ((MediaManager.GUI.SNButton)(this.musicSensMeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicSensMeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicSensMeLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicSensMeLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicSensMeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicSensMeLabel.Name = "musicSensMeLabel";
            ((MediaManager.GUI.SNButton)(this.musicSensMeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicSensMeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicSensMeLabel)).WordWrap = false;
            // 
            // musicFolderLabel
            // 
            resources.ApplyResources(this.musicFolderLabel, "musicFolderLabel");
            ((MediaManager.GUI.SNButton)(this.musicFolderLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicFolderLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.musicFolderLabel, false);
            this.buttonExtender.SetDefaultBackdrop(this.musicFolderLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicFolderLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicFolderLabel.Name = "musicFolderLabel";
            ((MediaManager.GUI.SNButton)(this.musicFolderLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicFolderLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicFolderLabel)).WordWrap = false;
            // 
            // musicProtectedLabel
            // 
            resources.ApplyResources(this.musicProtectedLabel, "musicProtectedLabel");
            ((MediaManager.GUI.SNButton)(this.musicProtectedLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicProtectedLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicProtectedLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicProtectedLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicProtectedLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicProtectedLabel.Name = "musicFolderLabel";
            ((MediaManager.GUI.SNButton)(this.musicProtectedLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicProtectedLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicProtectedLabel)).WordWrap = false;
            // 
            // musicTransferLabel
            // 
            resources.ApplyResources(this.musicTransferLabel, "musicTransferLabel");
            ((MediaManager.GUI.SNButton)(this.musicTransferLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicTransferLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicTransferLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicTransferLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicTransferLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicTransferLabel.Name = "musicFolderLabel";
            ((MediaManager.GUI.SNButton)(this.musicTransferLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicTransferLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.musicTransferLabel)).WordWrap = false;
            // 
            // musicEmptyLabel
            // 
            resources.ApplyResources(this.musicEmptyLabel, "musicEmptyLabel");
            ((MediaManager.GUI.SNButton)(this.musicEmptyLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicEmptyLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicEmptyLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicEmptyLabel, false);
            ((MediaManager.GUI.SNButton)(this.musicEmptyLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicEmptyLabel.Name = "musicFolderValue";
            this.musicEmptyLabel.Tag = "";
            ((MediaManager.GUI.SNButton)(this.musicEmptyLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicEmptyLabel.TextColors")))};
            // 
            // musicTitleValue
            // 
            resources.ApplyResources(this.musicTitleValue, "musicTitleValue");
            ((MediaManager.GUI.SNButton)(this.musicTitleValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicTitleValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.musicTitleValue, false);
            this.buttonExtender.SetDefaultBackdrop(this.musicTitleValue, false);
            ((MediaManager.GUI.SNButton)(this.musicTitleValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicTitleValue.Name = "musicTitleValue";
            this.musicTitleValue.Tag = "Title";
            ((MediaManager.GUI.SNButton)(this.musicTitleValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicTitleValue.TextColors")))};
            // 
            // musicArtistValue
            // 
            resources.ApplyResources(this.musicArtistValue, "musicArtistValue");
            ((MediaManager.GUI.SNButton)(this.musicArtistValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicArtistValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicArtistValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicArtistValue, false);
            ((MediaManager.GUI.SNButton)(this.musicArtistValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicArtistValue.Name = "musicArtistValue";
            this.musicArtistValue.Tag = "Artist";
            ((MediaManager.GUI.SNButton)(this.musicArtistValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicArtistValue.TextColors")))};
            // 
            // musicAlbumValue
            // 
            resources.ApplyResources(this.musicAlbumValue, "musicAlbumValue");
            ((MediaManager.GUI.SNButton)(this.musicAlbumValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicAlbumValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicAlbumValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicAlbumValue, false);
            ((MediaManager.GUI.SNButton)(this.musicAlbumValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicAlbumValue.Name = "musicAlbumValue";
            this.musicAlbumValue.Tag = "Album";
            ((MediaManager.GUI.SNButton)(this.musicAlbumValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicAlbumValue.TextColors")))};
            // 
            // musicTrackValue
            // 
            resources.ApplyResources(this.musicTrackValue, "musicTrackValue");
            ((MediaManager.GUI.SNButton)(this.musicTrackValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicTrackValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicTrackValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicTrackValue, false);
            ((MediaManager.GUI.SNButton)(this.musicTrackValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicTrackValue.Name = "musicTrackValue";
            this.musicTrackValue.Tag = "Track";
            ((MediaManager.GUI.SNButton)(this.musicTrackValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicTrackValue.TextColors")))};
            // 
            // musicYearValue
            // 
            resources.ApplyResources(this.musicYearValue, "musicYearValue");
            ((MediaManager.GUI.SNButton)(this.musicYearValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicYearValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicYearValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicYearValue, false);
            ((MediaManager.GUI.SNButton)(this.musicYearValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicYearValue.Name = "musicYearValue";
            this.musicYearValue.Tag = "YearString";
            ((MediaManager.GUI.SNButton)(this.musicYearValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicYearValue.TextColors")))};
            // 
            // musicDateValue
            // 
            resources.ApplyResources(this.musicDateValue, "musicDateValue");
            ((MediaManager.GUI.SNButton)(this.musicDateValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicDateValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicDateValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicDateValue, false);
            ((MediaManager.GUI.SNButton)(this.musicDateValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicDateValue.Name = "musicDateValue";
            this.musicDateValue.Tag = "LastModifyDateString";
            ((MediaManager.GUI.SNButton)(this.musicDateValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicDateValue.TextColors")))};
            // 
            // musicGenreValue
            // 
            resources.ApplyResources(this.musicGenreValue, "musicGenreValue");
            ((MediaManager.GUI.SNButton)(this.musicGenreValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicGenreValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicGenreValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicGenreValue, false);
            ((MediaManager.GUI.SNButton)(this.musicGenreValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicGenreValue.Name = "musicGenreValue";
            this.musicGenreValue.Tag = "Genre";
            ((MediaManager.GUI.SNButton)(this.musicGenreValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicGenreValue.TextColors")))};
            // 
            // musicParentalRatingValue
            // 
            resources.ApplyResources(this.musicParentalRatingValue, "musicParentalRatingValue");
            ((MediaManager.GUI.SNButton)(this.musicParentalRatingValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicParentalRatingValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicParentalRatingValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicParentalRatingValue, false);
            ((MediaManager.GUI.SNButton)(this.musicParentalRatingValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicParentalRatingValue.Name = "musicParentalRatingValue";
            this.musicParentalRatingValue.Tag = "ParentalRatingString";
            ((MediaManager.GUI.SNButton)(this.musicParentalRatingValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicParentalRatingValue.TextColors")))};
            // 
            // musicLengthValue
            // 
            resources.ApplyResources(this.musicLengthValue, "musicLengthValue");
            ((MediaManager.GUI.SNButton)(this.musicLengthValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicLengthValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicLengthValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicLengthValue, false);
            ((MediaManager.GUI.SNButton)(this.musicLengthValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicLengthValue.Name = "musicLengthValue";
            this.musicLengthValue.Tag = "RuntimeString";
            ((MediaManager.GUI.SNButton)(this.musicLengthValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicLengthValue.TextColors")))};
            // 
            // musicBitRateValue
            // 
            resources.ApplyResources(this.musicBitRateValue, "musicBitRateValue");
            ((MediaManager.GUI.SNButton)(this.musicBitRateValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicBitRateValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicBitRateValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicBitRateValue, false);
            ((MediaManager.GUI.SNButton)(this.musicBitRateValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicBitRateValue.Name = "musicBitRateValue";
            this.musicBitRateValue.Tag = "BitrateString";
            ((MediaManager.GUI.SNButton)(this.musicBitRateValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicBitRateValue.TextColors")))};
            // 
            // musicFileTypeValue
            // 
            resources.ApplyResources(this.musicFileTypeValue, "musicFileTypeValue");
            ((MediaManager.GUI.SNButton)(this.musicFileTypeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicFileTypeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicFileTypeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicFileTypeValue, false);
            ((MediaManager.GUI.SNButton)(this.musicFileTypeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicFileTypeValue.Name = "musicFileTypeValue";
            this.musicFileTypeValue.Tag = "SrcFileType";
            ((MediaManager.GUI.SNButton)(this.musicFileTypeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicFileTypeValue.TextColors")))};
            // 
            // musicFileSizeValue
            // 
            resources.ApplyResources(this.musicFileSizeValue, "musicFileSizeValue");
            ((MediaManager.GUI.SNButton)(this.musicFileSizeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicFileSizeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicFileSizeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicFileSizeValue, false);
            ((MediaManager.GUI.SNButton)(this.musicFileSizeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicFileSizeValue.Name = "musicFileSizeValue";
            this.musicFileSizeValue.Tag = "SrcFileSizeString";
            ((MediaManager.GUI.SNButton)(this.musicFileSizeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicFileSizeValue.TextColors")))};
            // 
            // musicFileNameValue
            // 
            resources.ApplyResources(this.musicFileNameValue, "musicFileNameValue");
            ((MediaManager.GUI.SNButton)(this.musicFileNameValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicFileNameValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicFileNameValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicFileNameValue, false);
            ((MediaManager.GUI.SNButton)(this.musicFileNameValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicFileNameValue.Name = "musicFileNameValue";
            this.musicFileNameValue.Tag = "SrcFileName";
            ((MediaManager.GUI.SNButton)(this.musicFileNameValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicFileNameValue.TextColors")))};
            // 
            // musicSensMeValue
            // 
            resources.ApplyResources(this.musicSensMeValue, "musicSensMeValue");
            ((MediaManager.GUI.SNButton)(this.musicSensMeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicSensMeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicSensMeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicSensMeValue, false);
            ((MediaManager.GUI.SNButton)(this.musicSensMeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicSensMeValue.Name = "musicSensMeValue";
            this.musicSensMeValue.Tag = "SensMeStatusString";
            ((MediaManager.GUI.SNButton)(this.musicSensMeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicSensMeValue.TextColors")))};
            // 
            // musicFolderValue
            // 
            resources.ApplyResources(this.musicFolderValue, "musicFolderValue");
            ((MediaManager.GUI.SNButton)(this.musicFolderValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicFolderValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicFolderValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicFolderValue, false);
            ((MediaManager.GUI.SNButton)(this.musicFolderValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicFolderValue.Name = "musicFolderValue";
            this.musicFolderValue.Tag = "SrcFileFolder";
            ((MediaManager.GUI.SNButton)(this.musicFolderValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicFolderValue.TextColors")))};
            // 
            // musicProtectedValue
            // 
            resources.ApplyResources(this.musicProtectedValue, "musicProtectedValue");
            ((MediaManager.GUI.SNButton)(this.musicProtectedValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicProtectedValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicProtectedValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicProtectedValue, false);
            ((MediaManager.GUI.SNButton)(this.musicProtectedValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicProtectedValue.Name = "musicFolderValue";
            this.musicProtectedValue.Tag = "ProtectedString";
            ((MediaManager.GUI.SNButton)(this.musicProtectedValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicProtectedValue.TextColors")))};
            // 
            // musicTransferValue
            // 
            resources.ApplyResources(this.musicTransferValue, "musicTransferValue");
            ((MediaManager.GUI.SNButton)(this.musicTransferValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicTransferValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.musicTransferValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.musicTransferValue, false);
            ((MediaManager.GUI.SNButton)(this.musicTransferValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicTransferValue.Name = "musicFolderValue";
            this.musicTransferValue.Tag = "TransferAllowedString";
            ((MediaManager.GUI.SNButton)(this.musicTransferValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicTransferValue.TextColors")))};
            // 
            // musicUpdateLicense
            // 
            resources.ApplyResources(this.musicUpdateLicense, "musicUpdateLicense");
            ((MediaManager.GUI.SNButton)(this.musicUpdateLicense)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.musicUpdateLicense)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.musicUpdateLicense.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_buttonExtender.SetDefaultBackdrop(this.musicUpdateLicense, false);
            this.buttonExtender.SetDefaultBackdrop(this.musicUpdateLicense, false);
            ((MediaManager.GUI.SNButton)(this.musicUpdateLicense)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.musicUpdateLicense.Name = "musicFolderValue";
            this.musicUpdateLicense.Tag = "LicenseUpdateString";
            ((MediaManager.GUI.SNButton)(this.musicUpdateLicense)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("musicUpdateLicense.TextColors")))};
            this.musicUpdateLicense.Click += new System.EventHandler(this.musicUpdateLicense_Click);
            // 
            // videoLayoutPanel
            // 
            resources.ApplyResources(this.videoLayoutPanel, "videoLayoutPanel");
            this.videoLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.videoLayoutPanel.Controls.Add(this.videoTitleLabel, 0, 0);
            this.videoLayoutPanel.Controls.Add(this.videoSeriesTitleLabel, 0, 1);
            this.videoLayoutPanel.Controls.Add(this.videoEpisodeTitleLabel, 0, 2);
            this.videoLayoutPanel.Controls.Add(this.videoEpisodeNumberLabel, 0, 3);
            this.videoLayoutPanel.Controls.Add(this.videoDescriptionLabel, 0, 4);
            this.videoLayoutPanel.Controls.Add(this.videoParentalRatingLabel, 0, 5);
            this.videoLayoutPanel.Controls.Add(this.videoLengthLabel, 0, 6);
            this.videoLayoutPanel.Controls.Add(this.videoBitRateLabel, 0, 7);
            this.videoLayoutPanel.Controls.Add(this.videoDimensionsLabel, 0, 8);
            this.videoLayoutPanel.Controls.Add(this.videoFileTypeLabel, 0, 9);
            this.videoLayoutPanel.Controls.Add(this.videoFileSizeLabel, 0, 10);
            this.videoLayoutPanel.Controls.Add(this.videoDateLabel, 0, 11);
            this.videoLayoutPanel.Controls.Add(this.videoFileNameLabel, 0, 12);
            this.videoLayoutPanel.Controls.Add(this.videoFolderLabel, 0, 13);
            this.videoLayoutPanel.Controls.Add(this.videoTitleValue, 1, 0);
            this.videoLayoutPanel.Controls.Add(this.videoSeriesTitleValue, 1, 1);
            this.videoLayoutPanel.Controls.Add(this.videoEpisodeTitleValue, 1, 2);
            this.videoLayoutPanel.Controls.Add(this.videoEpisodeNumberValue, 1, 3);
            this.videoLayoutPanel.Controls.Add(this.videoDescriptionValue, 1, 4);
            this.videoLayoutPanel.Controls.Add(this.videoParentalRatingValue, 1, 5);
            this.videoLayoutPanel.Controls.Add(this.videoLengthValue, 1, 6);
            this.videoLayoutPanel.Controls.Add(this.videoBitRateValue, 1, 7);
            this.videoLayoutPanel.Controls.Add(this.videoDimensionsValue, 1, 8);
            this.videoLayoutPanel.Controls.Add(this.videoFileTypeValue, 1, 9);
            this.videoLayoutPanel.Controls.Add(this.videoFileSizeValue, 1, 10);
            this.videoLayoutPanel.Controls.Add(this.videoDateValue, 1, 11);
            this.videoLayoutPanel.Controls.Add(this.videoFileNameValue, 1, 12);
            this.videoLayoutPanel.Controls.Add(this.videoFolderValue, 1, 13);
            this.videoLayoutPanel.Name = "videoLayoutPanel";
            // 
            // videoTitleLabel
            // 
            resources.ApplyResources(this.videoTitleLabel, "videoTitleLabel");
            ((MediaManager.GUI.SNButton)(this.videoTitleLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoTitleLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoTitleLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoTitleLabel, false);
            ((MediaManager.GUI.SNButton)(this.videoTitleLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoTitleLabel.Name = "videoTitleLabel";
            ((MediaManager.GUI.SNButton)(this.videoTitleLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoTitleLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.videoTitleLabel)).WordWrap = false;
            // 
            // videoSeriesTitleLabel
            // 
            resources.ApplyResources(this.videoSeriesTitleLabel, "videoSeriesTitleLabel");
            ((MediaManager.GUI.SNButton)(this.videoSeriesTitleLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoSeriesTitleLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.videoSeriesTitleLabel, false);
            this.buttonExtender.SetDefaultBackdrop(this.videoSeriesTitleLabel, false);
            ((MediaManager.GUI.SNButton)(this.videoSeriesTitleLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoSeriesTitleLabel.Name = "videoSeriesTitleLabel";
            ((MediaManager.GUI.SNButton)(this.videoSeriesTitleLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoSeriesTitleLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.videoSeriesTitleLabel)).WordWrap = false;
            // 
            // videoEpisodeTitleLabel
            // 
            resources.ApplyResources(this.videoEpisodeTitleLabel, "videoEpisodeTitleLabel");
            ((MediaManager.GUI.SNButton)(this.videoEpisodeTitleLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoEpisodeTitleLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoEpisodeTitleLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoEpisodeTitleLabel, false);
            ((MediaManager.GUI.SNButton)(this.videoEpisodeTitleLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoEpisodeTitleLabel.Name = "videoEpisodeTitleLabel";
            ((MediaManager.GUI.SNButton)(this.videoEpisodeTitleLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoEpisodeTitleLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.videoEpisodeTitleLabel)).WordWrap = false;
            // 
            // videoEpisodeNumberLabel
            // 
            resources.ApplyResources(this.videoEpisodeNumberLabel, "videoEpisodeNumberLabel");
            ((MediaManager.GUI.SNButton)(this.videoEpisodeNumberLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoEpisodeNumberLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoEpisodeNumberLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoEpisodeNumberLabel, false);
            ((MediaManager.GUI.SNButton)(this.videoEpisodeNumberLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoEpisodeNumberLabel.Name = "videoEpisodeNumberLabel";
            ((MediaManager.GUI.SNButton)(this.videoEpisodeNumberLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoEpisodeNumberLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.videoEpisodeNumberLabel)).WordWrap = false;
            // 
            // videoDescriptionLabel
            // 
            resources.ApplyResources(this.videoDescriptionLabel, "videoDescriptionLabel");
            ((MediaManager.GUI.SNButton)(this.videoDescriptionLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoDescriptionLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoDescriptionLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoDescriptionLabel, false);
            ((MediaManager.GUI.SNButton)(this.videoDescriptionLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoDescriptionLabel.Name = "videoDescriptionLabel";
            ((MediaManager.GUI.SNButton)(this.videoDescriptionLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoDescriptionLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.videoDescriptionLabel)).WordWrap = false;
            // 
            // videoParentalRatingLabel
            // 
            resources.ApplyResources(this.videoParentalRatingLabel, "videoParentalRatingLabel");
            ((MediaManager.GUI.SNButton)(this.videoParentalRatingLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoParentalRatingLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoParentalRatingLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoParentalRatingLabel, false);
            ((MediaManager.GUI.SNButton)(this.videoParentalRatingLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoParentalRatingLabel.Name = "videoParentalRatingLabel";
            ((MediaManager.GUI.SNButton)(this.videoParentalRatingLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoParentalRatingLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.videoParentalRatingLabel)).WordWrap = false;
            // 
            // videoLengthLabel
            // 
            resources.ApplyResources(this.videoLengthLabel, "videoLengthLabel");
            ((MediaManager.GUI.SNButton)(this.videoLengthLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoLengthLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoLengthLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoLengthLabel, false);
            ((MediaManager.GUI.SNButton)(this.videoLengthLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoLengthLabel.Name = "videoLengthLabel";
            ((MediaManager.GUI.SNButton)(this.videoLengthLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoLengthLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.videoLengthLabel)).WordWrap = false;
            // 
            // videoBitRateLabel
            // 
            resources.ApplyResources(this.videoBitRateLabel, "videoBitRateLabel");
            ((MediaManager.GUI.SNButton)(this.videoBitRateLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoBitRateLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoBitRateLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoBitRateLabel, false);
            ((MediaManager.GUI.SNButton)(this.videoBitRateLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoBitRateLabel.Name = "videoBitRateLabel";
            ((MediaManager.GUI.SNButton)(this.videoBitRateLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoBitRateLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.videoBitRateLabel)).WordWrap = false;
            // 
            // videoDimensionsLabel
            // 
            resources.ApplyResources(this.videoDimensionsLabel, "videoDimensionsLabel");
            ((MediaManager.GUI.SNButton)(this.videoDimensionsLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoDimensionsLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoDimensionsLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoDimensionsLabel, false);
            ((MediaManager.GUI.SNButton)(this.videoDimensionsLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoDimensionsLabel.Name = "videoDimensionsLabel";
            ((MediaManager.GUI.SNButton)(this.videoDimensionsLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoDimensionsLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.videoDimensionsLabel)).WordWrap = false;
            // 
            // videoFileTypeLabel
            // 
            resources.ApplyResources(this.videoFileTypeLabel, "videoFileTypeLabel");
            ((MediaManager.GUI.SNButton)(this.videoFileTypeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoFileTypeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoFileTypeLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoFileTypeLabel, false);
            ((MediaManager.GUI.SNButton)(this.videoFileTypeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoFileTypeLabel.Name = "videoFileTypeLabel";
            ((MediaManager.GUI.SNButton)(this.videoFileTypeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoFileTypeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.videoFileTypeLabel)).WordWrap = false;
            // 
            // videoFileSizeLabel
            // 
            resources.ApplyResources(this.videoFileSizeLabel, "videoFileSizeLabel");
            ((MediaManager.GUI.SNButton)(this.videoFileSizeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoFileSizeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.videoFileSizeLabel, false);
            this.buttonExtender.SetDefaultBackdrop(this.videoFileSizeLabel, false);
            ((MediaManager.GUI.SNButton)(this.videoFileSizeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoFileSizeLabel.Name = "videoFileSizeLabel";
            ((MediaManager.GUI.SNButton)(this.videoFileSizeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoFileSizeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.videoFileSizeLabel)).WordWrap = false;
            // 
            // videoDateLabel
            // 
            resources.ApplyResources(this.videoDateLabel, "videoDateLabel");
            ((MediaManager.GUI.SNButton)(this.videoDateLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoDateLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoDateLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoDateLabel, false);
            ((MediaManager.GUI.SNButton)(this.videoDateLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoDateLabel.Name = "videoDateLabel";
            ((MediaManager.GUI.SNButton)(this.videoDateLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoDateLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.videoDateLabel)).WordWrap = false;
            // 
            // videoFileNameLabel
            // 
            resources.ApplyResources(this.videoFileNameLabel, "videoFileNameLabel");
            ((MediaManager.GUI.SNButton)(this.videoFileNameLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoFileNameLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoFileNameLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoFileNameLabel, false);
            ((MediaManager.GUI.SNButton)(this.videoFileNameLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoFileNameLabel.Name = "videoFileNameLabel";
            ((MediaManager.GUI.SNButton)(this.videoFileNameLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoFileNameLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.videoFileNameLabel)).WordWrap = false;
            // 
            // videoFolderLabel
            // 
            resources.ApplyResources(this.videoFolderLabel, "videoFolderLabel");
            ((MediaManager.GUI.SNButton)(this.videoFolderLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoFolderLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoFolderLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoFolderLabel, false);
            ((MediaManager.GUI.SNButton)(this.videoFolderLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoFolderLabel.Name = "videoFolderLabel";
            ((MediaManager.GUI.SNButton)(this.videoFolderLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoFolderLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.videoFolderLabel)).WordWrap = false;
            // 
            // videoTitleValue
            // 
            resources.ApplyResources(this.videoTitleValue, "videoTitleValue");
            ((MediaManager.GUI.SNButton)(this.videoTitleValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoTitleValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoTitleValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoTitleValue, false);
            ((MediaManager.GUI.SNButton)(this.videoTitleValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoTitleValue.Name = "videoTitleValue";
            this.videoTitleValue.Tag = "Title";
            ((MediaManager.GUI.SNButton)(this.videoTitleValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoTitleValue.TextColors")))};
            // 
            // videoSeriesTitleValue
            // 
            resources.ApplyResources(this.videoSeriesTitleValue, "videoSeriesTitleValue");
            ((MediaManager.GUI.SNButton)(this.videoSeriesTitleValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoSeriesTitleValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoSeriesTitleValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoSeriesTitleValue, false);
            ((MediaManager.GUI.SNButton)(this.videoSeriesTitleValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoSeriesTitleValue.Name = "videoSeriesTitleValue";
            this.videoSeriesTitleValue.Tag = "SeriesTitle";
            ((MediaManager.GUI.SNButton)(this.videoSeriesTitleValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoSeriesTitleValue.TextColors")))};
            // 
            // videoEpisodeTitleValue
            // 
            resources.ApplyResources(this.videoEpisodeTitleValue, "videoEpisodeTitleValue");
            ((MediaManager.GUI.SNButton)(this.videoEpisodeTitleValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoEpisodeTitleValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoEpisodeTitleValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoEpisodeTitleValue, false);
            ((MediaManager.GUI.SNButton)(this.videoEpisodeTitleValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoEpisodeTitleValue.Name = "videoEpisodeTitleValue";
            this.videoEpisodeTitleValue.Tag = "Title";
            ((MediaManager.GUI.SNButton)(this.videoEpisodeTitleValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoEpisodeTitleValue.TextColors")))};
            // 
            // videoEpisodeNumberValue
            // 
            resources.ApplyResources(this.videoEpisodeNumberValue, "videoEpisodeNumberValue");
            ((MediaManager.GUI.SNButton)(this.videoEpisodeNumberValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoEpisodeNumberValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoEpisodeNumberValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoEpisodeNumberValue, false);
            ((MediaManager.GUI.SNButton)(this.videoEpisodeNumberValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoEpisodeNumberValue.Name = "videoEpisodeNumberValue";
            this.videoEpisodeNumberValue.Tag = "EpisodeNumberString";
            ((MediaManager.GUI.SNButton)(this.videoEpisodeNumberValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoEpisodeNumberValue.TextColors")))};
            // 
            // videoDescriptionValue
            // 
            resources.ApplyResources(this.videoDescriptionValue, "videoDescriptionValue");
            ((MediaManager.GUI.SNButton)(this.videoDescriptionValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoDescriptionValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoDescriptionValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoDescriptionValue, false);
            ((MediaManager.GUI.SNButton)(this.videoDescriptionValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoDescriptionValue.Name = "videoDescriptionValue";
            this.videoDescriptionValue.Tag = "Description";
            ((MediaManager.GUI.SNButton)(this.videoDescriptionValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoDescriptionValue.TextColors")))};
            // 
            // videoParentalRatingValue
            // 
            resources.ApplyResources(this.videoParentalRatingValue, "videoParentalRatingValue");
            ((MediaManager.GUI.SNButton)(this.videoParentalRatingValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoParentalRatingValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoParentalRatingValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoParentalRatingValue, false);
            ((MediaManager.GUI.SNButton)(this.videoParentalRatingValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoParentalRatingValue.Name = "videoParentalRatingValue";
            this.videoParentalRatingValue.Tag = "ParentalRatingString";
            ((MediaManager.GUI.SNButton)(this.videoParentalRatingValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoParentalRatingValue.TextColors")))};
            // 
            // videoLengthValue
            // 
            resources.ApplyResources(this.videoLengthValue, "videoLengthValue");
            ((MediaManager.GUI.SNButton)(this.videoLengthValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoLengthValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoLengthValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoLengthValue, false);
            ((MediaManager.GUI.SNButton)(this.videoLengthValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoLengthValue.Name = "videoLengthValue";
            this.videoLengthValue.Tag = "RuntimeString";
            ((MediaManager.GUI.SNButton)(this.videoLengthValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoLengthValue.TextColors")))};
            // 
            // videoBitRateValue
            // 
            resources.ApplyResources(this.videoBitRateValue, "videoBitRateValue");
            ((MediaManager.GUI.SNButton)(this.videoBitRateValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoBitRateValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoBitRateValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoBitRateValue, false);
            ((MediaManager.GUI.SNButton)(this.videoBitRateValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoBitRateValue.Name = "videoBitRateValue";
            this.videoBitRateValue.Tag = "BitrateString";
            ((MediaManager.GUI.SNButton)(this.videoBitRateValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoBitRateValue.TextColors")))};
            // 
            // videoDimensionsValue
            // 
            resources.ApplyResources(this.videoDimensionsValue, "videoDimensionsValue");
            ((MediaManager.GUI.SNButton)(this.videoDimensionsValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoDimensionsValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoDimensionsValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoDimensionsValue, false);
            ((MediaManager.GUI.SNButton)(this.videoDimensionsValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoDimensionsValue.Name = "videoDimensionsValue";
            this.videoDimensionsValue.Tag = "DimensionsString";
            ((MediaManager.GUI.SNButton)(this.videoDimensionsValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoDimensionsValue.TextColors")))};
            // 
            // videoFileTypeValue
            // 
            resources.ApplyResources(this.videoFileTypeValue, "videoFileTypeValue");
            ((MediaManager.GUI.SNButton)(this.videoFileTypeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoFileTypeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoFileTypeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoFileTypeValue, false);
            ((MediaManager.GUI.SNButton)(this.videoFileTypeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoFileTypeValue.Name = "videoFileTypeValue";
            this.videoFileTypeValue.Tag = "SrcFileType";
            ((MediaManager.GUI.SNButton)(this.videoFileTypeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoFileTypeValue.TextColors")))};
            // 
            // videoFileSizeValue
            // 
            resources.ApplyResources(this.videoFileSizeValue, "videoFileSizeValue");
            ((MediaManager.GUI.SNButton)(this.videoFileSizeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoFileSizeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoFileSizeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoFileSizeValue, false);
            ((MediaManager.GUI.SNButton)(this.videoFileSizeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoFileSizeValue.Name = "videoFileSizeValue";
            this.videoFileSizeValue.Tag = "SrcFileSizeString";
            ((MediaManager.GUI.SNButton)(this.videoFileSizeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoFileSizeValue.TextColors")))};
            // 
            // videoDateValue
            // 
            resources.ApplyResources(this.videoDateValue, "videoDateValue");
            ((MediaManager.GUI.SNButton)(this.videoDateValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoDateValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoDateValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoDateValue, false);
            ((MediaManager.GUI.SNButton)(this.videoDateValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoDateValue.Name = "videoDateValue";
            this.videoDateValue.Tag = "LastModifyDateString";
            ((MediaManager.GUI.SNButton)(this.videoDateValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoDateValue.TextColors")))};
            // 
            // videoFileNameValue
            // 
            resources.ApplyResources(this.videoFileNameValue, "videoFileNameValue");
            ((MediaManager.GUI.SNButton)(this.videoFileNameValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoFileNameValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoFileNameValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoFileNameValue, false);
            ((MediaManager.GUI.SNButton)(this.videoFileNameValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoFileNameValue.Name = "videoFileNameValue";
            this.videoFileNameValue.Tag = "SrcFileName";
            ((MediaManager.GUI.SNButton)(this.videoFileNameValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoFileNameValue.TextColors")))};
            // 
            // videoFolderValue
            // 
            resources.ApplyResources(this.videoFolderValue, "videoFolderValue");
            ((MediaManager.GUI.SNButton)(this.videoFolderValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.videoFolderValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.videoFolderValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.videoFolderValue, false);
            ((MediaManager.GUI.SNButton)(this.videoFolderValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.videoFolderValue.Name = "videoFolderValue";
            this.videoFolderValue.Tag = "SrcFileFolder";
            ((MediaManager.GUI.SNButton)(this.videoFolderValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("videoFolderValue.TextColors")))};
            // 
            // unknownLayoutPanel
            // 
            resources.ApplyResources(this.unknownLayoutPanel, "unknownLayoutPanel");
            this.unknownLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.unknownLayoutPanel.Controls.Add(this.unknownTitleLabel, 0, 0);
            this.unknownLayoutPanel.Controls.Add(this.unknownFileTypeLabel, 0, 1);
            this.unknownLayoutPanel.Controls.Add(this.unknownFileSizeLabel, 0, 2);
            this.unknownLayoutPanel.Controls.Add(this.unknownDateLabel, 0, 3);
            this.unknownLayoutPanel.Controls.Add(this.unknownFileNameLabel, 0, 4);
            this.unknownLayoutPanel.Controls.Add(this.unknownFolderLabel, 0, 5);
            this.unknownLayoutPanel.Controls.Add(this.unknownTitleValue, 1, 0);
            this.unknownLayoutPanel.Controls.Add(this.unknownFileTypeValue, 1, 1);
            this.unknownLayoutPanel.Controls.Add(this.unknownFileSizeValue, 1, 2);
            this.unknownLayoutPanel.Controls.Add(this.unknownDateValue, 1, 3);
            this.unknownLayoutPanel.Controls.Add(this.unknownFileNameValue, 1, 4);
            this.unknownLayoutPanel.Controls.Add(this.unknownFolderValue, 1, 5);
            this.unknownLayoutPanel.Name = "unknownLayoutPanel";
            // 
            // unknownTitleLabel
            // 
            resources.ApplyResources(this.unknownTitleLabel, "unknownTitleLabel");
            ((MediaManager.GUI.SNButton)(this.unknownTitleLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.unknownTitleLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.unknownTitleLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.unknownTitleLabel, false);
            ((MediaManager.GUI.SNButton)(this.unknownTitleLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.unknownTitleLabel.Name = "unknownTitleLabel";
            ((MediaManager.GUI.SNButton)(this.unknownTitleLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("unknownTitleLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.unknownTitleLabel)).WordWrap = false;
            // 
            // unknownFileTypeLabel
            // 
            resources.ApplyResources(this.unknownFileTypeLabel, "unknownFileTypeLabel");
            ((MediaManager.GUI.SNButton)(this.unknownFileTypeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.unknownFileTypeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.unknownFileTypeLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.unknownFileTypeLabel, false);
            ((MediaManager.GUI.SNButton)(this.unknownFileTypeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.unknownFileTypeLabel.Name = "unknownFileTypeLabel";
            ((MediaManager.GUI.SNButton)(this.unknownFileTypeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("unknownFileTypeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.unknownFileTypeLabel)).WordWrap = false;
            // 
            // unknownFileSizeLabel
            // 
            resources.ApplyResources(this.unknownFileSizeLabel, "unknownFileSizeLabel");
            ((MediaManager.GUI.SNButton)(this.unknownFileSizeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.unknownFileSizeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.unknownFileSizeLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.unknownFileSizeLabel, false);
            ((MediaManager.GUI.SNButton)(this.unknownFileSizeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.unknownFileSizeLabel.Name = "unknownFileSizeLabel";
            ((MediaManager.GUI.SNButton)(this.unknownFileSizeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("unknownFileSizeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.unknownFileSizeLabel)).WordWrap = false;
            // 
            // unknownDateLabel
            // 
            resources.ApplyResources(this.unknownDateLabel, "unknownDateLabel");
            ((MediaManager.GUI.SNButton)(this.unknownDateLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.unknownDateLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.unknownDateLabel, false);
            this.buttonExtender.SetDefaultBackdrop(this.unknownDateLabel, false);
            ((MediaManager.GUI.SNButton)(this.unknownDateLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.unknownDateLabel.Name = "unknownDateLabel";
            ((MediaManager.GUI.SNButton)(this.unknownDateLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("unknownDateLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.unknownDateLabel)).WordWrap = false;
            // 
            // unknownFileNameLabel
            // 
            resources.ApplyResources(this.unknownFileNameLabel, "unknownFileNameLabel");
            ((MediaManager.GUI.SNButton)(this.unknownFileNameLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.unknownFileNameLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.unknownFileNameLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.unknownFileNameLabel, false);
            ((MediaManager.GUI.SNButton)(this.unknownFileNameLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.unknownFileNameLabel.Name = "unknownFileNameLabel";
            ((MediaManager.GUI.SNButton)(this.unknownFileNameLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("unknownFileNameLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.unknownFileNameLabel)).WordWrap = false;
            // 
            // unknownFolderLabel
            // 
            resources.ApplyResources(this.unknownFolderLabel, "unknownFolderLabel");
            ((MediaManager.GUI.SNButton)(this.unknownFolderLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.unknownFolderLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.unknownFolderLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.unknownFolderLabel, false);
            ((MediaManager.GUI.SNButton)(this.unknownFolderLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.unknownFolderLabel.Name = "unknownFolderLabel";
            ((MediaManager.GUI.SNButton)(this.unknownFolderLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("unknownFolderLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.unknownFolderLabel)).WordWrap = false;
            // 
            // unknownTitleValue
            // 
            resources.ApplyResources(this.unknownTitleValue, "unknownTitleValue");
            ((MediaManager.GUI.SNButton)(this.unknownTitleValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.unknownTitleValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.unknownTitleValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.unknownTitleValue, false);
            ((MediaManager.GUI.SNButton)(this.unknownTitleValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.unknownTitleValue.Name = "unknownTitleValue";
            this.unknownTitleValue.Tag = "Title";
            ((MediaManager.GUI.SNButton)(this.unknownTitleValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("unknownTitleValue.TextColors")))};
            // 
            // unknownFileTypeValue
            // 
            resources.ApplyResources(this.unknownFileTypeValue, "unknownFileTypeValue");
            ((MediaManager.GUI.SNButton)(this.unknownFileTypeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.unknownFileTypeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.unknownFileTypeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.unknownFileTypeValue, false);
            ((MediaManager.GUI.SNButton)(this.unknownFileTypeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.unknownFileTypeValue.Name = "unknownFileTypeValue";
            this.unknownFileTypeValue.Tag = "SrcFileType";
            ((MediaManager.GUI.SNButton)(this.unknownFileTypeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("unknownFileTypeValue.TextColors")))};
            // 
            // unknownFileSizeValue
            // 
            resources.ApplyResources(this.unknownFileSizeValue, "unknownFileSizeValue");
            ((MediaManager.GUI.SNButton)(this.unknownFileSizeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.unknownFileSizeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.unknownFileSizeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.unknownFileSizeValue, false);
            ((MediaManager.GUI.SNButton)(this.unknownFileSizeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.unknownFileSizeValue.Name = "unknownFileSizeValue";
            this.unknownFileSizeValue.Tag = "SrcFileSizeString";
            ((MediaManager.GUI.SNButton)(this.unknownFileSizeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("unknownFileSizeValue.TextColors")))};
            // 
            // unknownFileNameValue
            // 
            resources.ApplyResources(this.unknownFileNameValue, "unknownFileNameValue");
            ((MediaManager.GUI.SNButton)(this.unknownFileNameValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.unknownFileNameValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.unknownFileNameValue, false);
            this.buttonExtender.SetDefaultBackdrop(this.unknownFileNameValue, false);
            ((MediaManager.GUI.SNButton)(this.unknownFileNameValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.unknownFileNameValue.Name = "unknownFileNameValue";
            this.unknownFileNameValue.Tag = "SrcFileName";
            ((MediaManager.GUI.SNButton)(this.unknownFileNameValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("unknownFileNameValue.TextColors")))};
            // 
            // unknownFolderValue
            // 
            resources.ApplyResources(this.unknownFolderValue, "unknownFolderValue");
            ((MediaManager.GUI.SNButton)(this.unknownFolderValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.unknownFolderValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.unknownFolderValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.unknownFolderValue, false);
            ((MediaManager.GUI.SNButton)(this.unknownFolderValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.unknownFolderValue.Name = "unknownFolderValue";
            this.unknownFolderValue.Tag = "SrcFileFolder";
            ((MediaManager.GUI.SNButton)(this.unknownFolderValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("unknownFolderValue.TextColors")))};
            // 
            // bookmarkLayoutPanel
            // 
            resources.ApplyResources(this.bookmarkLayoutPanel, "bookmarkLayoutPanel");
            this.bookmarkLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.bookmarkLayoutPanel.Controls.Add(this.bookmarkTitleLabel, 0, 0);
            this.bookmarkLayoutPanel.Controls.Add(this.bookmarkDateLabel, 0, 1);
            this.bookmarkLayoutPanel.Controls.Add(this.bookmarkURLLabel, 0, 2);
            this.bookmarkLayoutPanel.Controls.Add(this.bookmarkTitleValue, 1, 0);
            this.bookmarkLayoutPanel.Controls.Add(this.bookmarkDateValue, 1, 1);
            this.bookmarkLayoutPanel.Controls.Add(this.bookmarkURLValue, 1, 2);
            this.bookmarkLayoutPanel.Name = "bookmarkLayoutPanel";
            // 
            // bookmarkTitleLabel
            // 
            resources.ApplyResources(this.bookmarkTitleLabel, "bookmarkTitleLabel");
            ((MediaManager.GUI.SNButton)(this.bookmarkTitleLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.bookmarkTitleLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.bookmarkTitleLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.bookmarkTitleLabel, false);
            ((MediaManager.GUI.SNButton)(this.bookmarkTitleLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.bookmarkTitleLabel.Name = "bookmarkTitleLabel";
            ((MediaManager.GUI.SNButton)(this.bookmarkTitleLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("bookmarkTitleLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.bookmarkTitleLabel)).WordWrap = false;
            // 
            // bookmarkDateLabel
            // 
            resources.ApplyResources(this.bookmarkDateLabel, "bookmarkDateLabel");
            ((MediaManager.GUI.SNButton)(this.bookmarkDateLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.bookmarkDateLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.bookmarkDateLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.bookmarkDateLabel, false);
            ((MediaManager.GUI.SNButton)(this.bookmarkDateLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.bookmarkDateLabel.Name = "bookmarkDateLabel";
            ((MediaManager.GUI.SNButton)(this.bookmarkDateLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("bookmarkDateLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.bookmarkDateLabel)).WordWrap = false;
            // 
            // bookmarkURLLabel
            // 
            resources.ApplyResources(this.bookmarkURLLabel, "bookmarkURLLabel");
            ((MediaManager.GUI.SNButton)(this.bookmarkURLLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.bookmarkURLLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.bookmarkURLLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.bookmarkURLLabel, false);
            ((MediaManager.GUI.SNButton)(this.bookmarkURLLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.bookmarkURLLabel.Name = "bookmarkURLLabel";
            ((MediaManager.GUI.SNButton)(this.bookmarkURLLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("bookmarkURLLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.bookmarkURLLabel)).WordWrap = false;
            // 
            // bookmarkTitleValue
            // 
            resources.ApplyResources(this.bookmarkTitleValue, "bookmarkTitleValue");
            ((MediaManager.GUI.SNButton)(this.bookmarkTitleValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.bookmarkTitleValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.bookmarkTitleValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.bookmarkTitleValue, false);
            ((MediaManager.GUI.SNButton)(this.bookmarkTitleValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.bookmarkTitleValue.Name = "bookmarkTitleValue";
            this.bookmarkTitleValue.Tag = "Title";
            ((MediaManager.GUI.SNButton)(this.bookmarkTitleValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("bookmarkTitleValue.TextColors")))};
            // 
            // bookmarkDateValue
            // 
            resources.ApplyResources(this.bookmarkDateValue, "bookmarkDateValue");
            ((MediaManager.GUI.SNButton)(this.bookmarkDateValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.bookmarkDateValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.bookmarkDateValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.bookmarkDateValue, false);
            ((MediaManager.GUI.SNButton)(this.bookmarkDateValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.bookmarkDateValue.Name = "bookmarkDateValue";
            this.bookmarkDateValue.Tag = "LastModifyDateString";
            ((MediaManager.GUI.SNButton)(this.bookmarkDateValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("bookmarkDateValue.TextColors")))};
            // 
            // bookmarkURLValue
            // 
            resources.ApplyResources(this.bookmarkURLValue, "bookmarkURLValue");
            ((MediaManager.GUI.SNButton)(this.bookmarkURLValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.bookmarkURLValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.bookmarkURLValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.bookmarkURLValue, false);
            ((MediaManager.GUI.SNButton)(this.bookmarkURLValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.bookmarkURLValue.Name = "bookmarkURLValue";
            this.bookmarkURLValue.Tag = "URL";
            ((MediaManager.GUI.SNButton)(this.bookmarkURLValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("bookmarkURLValue.TextColors")))};
            // 
            // gameLayoutPanel
            // 
            resources.ApplyResources(this.gameLayoutPanel, "gameLayoutPanel");
            this.gameLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.gameLayoutPanel.Controls.Add(this.gameTitleLabel, 0, 0);
            this.gameLayoutPanel.Controls.Add(this.gameParentalControlLabel, 0, 1);
            this.gameLayoutPanel.Controls.Add(this.gameUpdatedLabel, 0, 2);
            this.gameLayoutPanel.Controls.Add(this.gameSizeLabel, 0, 3);
            this.gameLayoutPanel.Controls.Add(this.gameTitleValue, 1, 0);
            this.gameLayoutPanel.Controls.Add(this.gameParentalControlValue, 1, 1);
            this.gameLayoutPanel.Controls.Add(this.gameUpdatedValue, 1, 2);
            this.gameLayoutPanel.Controls.Add(this.gameSizeValue, 1, 3);
            this.gameLayoutPanel.Name = "gameLayoutPanel";
            // 
            // gameTitleLabel
            // 
            resources.ApplyResources(this.gameTitleLabel, "gameTitleLabel");
            ((MediaManager.GUI.SNButton)(this.gameTitleLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameTitleLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameTitleLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameTitleLabel, false);
            ((MediaManager.GUI.SNButton)(this.gameTitleLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameTitleLabel.Name = "gameTitleLabel";
            ((MediaManager.GUI.SNButton)(this.gameTitleLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameTitleLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.gameTitleLabel)).WordWrap = false;
            // 
            // gameParentalControlLabel
            // 
            resources.ApplyResources(this.gameParentalControlLabel, "gameParentalControlLabel");
            ((MediaManager.GUI.SNButton)(this.gameParentalControlLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameParentalControlLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameParentalControlLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameParentalControlLabel, false);
            ((MediaManager.GUI.SNButton)(this.gameParentalControlLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameParentalControlLabel.Name = "gameParentalControlLabel";
            ((MediaManager.GUI.SNButton)(this.gameParentalControlLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameParentalControlLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.gameParentalControlLabel)).WordWrap = false;
            // 
            // gameUpdatedLabel
            // 
            resources.ApplyResources(this.gameUpdatedLabel, "gameUpdatedLabel");
            ((MediaManager.GUI.SNButton)(this.gameUpdatedLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameUpdatedLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameUpdatedLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameUpdatedLabel, false);
            ((MediaManager.GUI.SNButton)(this.gameUpdatedLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameUpdatedLabel.Name = "gameUpdatedLabel";
            ((MediaManager.GUI.SNButton)(this.gameUpdatedLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameUpdatedLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.gameUpdatedLabel)).WordWrap = false;
            // 
            // gameSizeLabel
            // 
            resources.ApplyResources(this.gameSizeLabel, "gameSizeLabel");
            ((MediaManager.GUI.SNButton)(this.gameSizeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameSizeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameSizeLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameSizeLabel, false);
            ((MediaManager.GUI.SNButton)(this.gameSizeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameSizeLabel.Name = "gameSizeLabel";
            ((MediaManager.GUI.SNButton)(this.gameSizeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameSizeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.gameSizeLabel)).WordWrap = false;
            // 
            // gameTitleValue
            // 
            resources.ApplyResources(this.gameTitleValue, "gameTitleValue");
            ((MediaManager.GUI.SNButton)(this.gameTitleValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameTitleValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameTitleValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameTitleValue, false);
            ((MediaManager.GUI.SNButton)(this.gameTitleValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameTitleValue.Name = "gameTitleValue";
            this.gameTitleValue.Tag = "Title";
            ((MediaManager.GUI.SNButton)(this.gameTitleValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameTitleValue.TextColors")))};
            // 
            // gameParentalControlValue
            // 
            resources.ApplyResources(this.gameParentalControlValue, "gameParentalControlValue");
            ((MediaManager.GUI.SNButton)(this.gameParentalControlValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameParentalControlValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameParentalControlValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameParentalControlValue, false);
            ((MediaManager.GUI.SNButton)(this.gameParentalControlValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameParentalControlValue.Name = "gameParentalControlValue";
            this.gameParentalControlValue.Tag = "ParentalControlString";
            ((MediaManager.GUI.SNButton)(this.gameParentalControlValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameParentalControlValue.TextColors")))};
            // 
            // gameUpdatedValue
            // 
            resources.ApplyResources(this.gameUpdatedValue, "gameUpdatedValue");
            ((MediaManager.GUI.SNButton)(this.gameUpdatedValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameUpdatedValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameUpdatedValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameUpdatedValue, false);
            ((MediaManager.GUI.SNButton)(this.gameUpdatedValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameUpdatedValue.Name = "gameUpdatedValue";
            this.gameUpdatedValue.Tag = "LastModifyDateString";
            ((MediaManager.GUI.SNButton)(this.gameUpdatedValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameUpdatedValue.TextColors")))};
            // 
            // gameSizeValue
            // 
            resources.ApplyResources(this.gameSizeValue, "gameSizeValue");
            ((MediaManager.GUI.SNButton)(this.gameSizeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.gameSizeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.gameSizeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.gameSizeValue, false);
            ((MediaManager.GUI.SNButton)(this.gameSizeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gameSizeValue.Name = "gameSizeValue";
            this.gameSizeValue.Tag = "SrcFileSizeString";
            ((MediaManager.GUI.SNButton)(this.gameSizeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("gameSizeValue.TextColors")))};
            // 
            // photoLayoutPanel
            // 
            resources.ApplyResources(this.photoLayoutPanel, "photoLayoutPanel");
            this.photoLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.photoLayoutPanel.Controls.Add(this.photoDimensionsLabel, 0, 0);
            this.photoLayoutPanel.Controls.Add(this.photoFileTypeLabel, 0, 1);
            this.photoLayoutPanel.Controls.Add(this.photoFileSizeLabel, 0, 2);
            this.photoLayoutPanel.Controls.Add(this.photoDateLabel, 0, 3);
            this.photoLayoutPanel.Controls.Add(this.photoDateTakenLabel, 0, 4);
            this.photoLayoutPanel.Controls.Add(this.photoFNumberLabel, 0, 5);
            this.photoLayoutPanel.Controls.Add(this.photoISOValueLabel, 0, 6);
            this.photoLayoutPanel.Controls.Add(this.photoExposureTimeLabel, 0, 7);
            this.photoLayoutPanel.Controls.Add(this.photoExposureModeLabel, 0, 8);
            this.photoLayoutPanel.Controls.Add(this.photoFlashModeLabel, 0, 9);
            this.photoLayoutPanel.Controls.Add(this.photoExposureCompensationLabel, 0, 10);
            this.photoLayoutPanel.Controls.Add(this.photoFileNameLabel, 0, 11);
            this.photoLayoutPanel.Controls.Add(this.photoFolderLabel, 0, 12);
            this.photoLayoutPanel.Controls.Add(this.photoDimensionsValue, 1, 0);
            this.photoLayoutPanel.Controls.Add(this.photoFileTypeValue, 1, 1);
            this.photoLayoutPanel.Controls.Add(this.photoFileSizeValue, 1, 2);
            this.photoLayoutPanel.Controls.Add(this.photoDateValue, 1, 3);
            this.photoLayoutPanel.Controls.Add(this.photoDateTakenValue, 1, 4);
            this.photoLayoutPanel.Controls.Add(this.photoFNumberValue, 1, 5);
            this.photoLayoutPanel.Controls.Add(this.photoISOValueValue, 1, 6);
            this.photoLayoutPanel.Controls.Add(this.photoExposureTimeValue, 1, 7);
            this.photoLayoutPanel.Controls.Add(this.photoExposureModeValue, 1, 8);
            this.photoLayoutPanel.Controls.Add(this.photoFlashModeValue, 1, 9);
            this.photoLayoutPanel.Controls.Add(this.photoExposureCompensationValue, 1, 10);
            this.photoLayoutPanel.Controls.Add(this.photoFileNameValue, 1, 11);
            this.photoLayoutPanel.Controls.Add(this.photoFolderValue, 1, 12);
            this.photoLayoutPanel.Name = "photoLayoutPanel";
            // 
            // photoDimensionsLabel
            // 
            resources.ApplyResources(this.photoDimensionsLabel, "photoDimensionsLabel");
            ((MediaManager.GUI.SNButton)(this.photoDimensionsLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoDimensionsLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoDimensionsLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoDimensionsLabel, false);
            ((MediaManager.GUI.SNButton)(this.photoDimensionsLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoDimensionsLabel.Name = "photoDimensionsLabel";
            ((MediaManager.GUI.SNButton)(this.photoDimensionsLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoDimensionsLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.photoDimensionsLabel)).WordWrap = false;
            // 
            // photoFileTypeLabel
            // 
            resources.ApplyResources(this.photoFileTypeLabel, "photoFileTypeLabel");
            ((MediaManager.GUI.SNButton)(this.photoFileTypeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoFileTypeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoFileTypeLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoFileTypeLabel, false);
            ((MediaManager.GUI.SNButton)(this.photoFileTypeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoFileTypeLabel.Name = "photoFileTypeLabel";
            ((MediaManager.GUI.SNButton)(this.photoFileTypeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoFileTypeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.photoFileTypeLabel)).WordWrap = false;
            // 
            // photoFileSizeLabel
            // 
            resources.ApplyResources(this.photoFileSizeLabel, "photoFileSizeLabel");
            ((MediaManager.GUI.SNButton)(this.photoFileSizeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoFileSizeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoFileSizeLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoFileSizeLabel, false);
            ((MediaManager.GUI.SNButton)(this.photoFileSizeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoFileSizeLabel.Name = "photoFileSizeLabel";
            ((MediaManager.GUI.SNButton)(this.photoFileSizeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoFileSizeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.photoFileSizeLabel)).WordWrap = false;
            // 
            // photoDateLabel
            // 
            resources.ApplyResources(this.photoDateLabel, "photoDateLabel");
            ((MediaManager.GUI.SNButton)(this.photoDateLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoDateLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.photoDateLabel, false);
            this.buttonExtender.SetDefaultBackdrop(this.photoDateLabel, false);
            ((MediaManager.GUI.SNButton)(this.photoDateLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoDateLabel.Name = "photoDateLabel";
            ((MediaManager.GUI.SNButton)(this.photoDateLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoDateLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.photoDateLabel)).WordWrap = false;
            // 
            // photoDateTakenLabel
            // 
            resources.ApplyResources(this.photoDateTakenLabel, "photoDateTakenLabel");
            ((MediaManager.GUI.SNButton)(this.photoDateTakenLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoDateTakenLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoDateTakenLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoDateTakenLabel, false);
            ((MediaManager.GUI.SNButton)(this.photoDateTakenLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoDateTakenLabel.Name = "photoDateTakenLabel";
            ((MediaManager.GUI.SNButton)(this.photoDateTakenLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoDateTakenLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.photoDateTakenLabel)).WordWrap = false;
            // 
            // photoFNumberLabel
            // 
            resources.ApplyResources(this.photoFNumberLabel, "photoFNumberLabel");
            ((MediaManager.GUI.SNButton)(this.photoFNumberLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoFNumberLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoFNumberLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoFNumberLabel, false);
            ((MediaManager.GUI.SNButton)(this.photoFNumberLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoFNumberLabel.Name = "photoFNumberLabel";
            ((MediaManager.GUI.SNButton)(this.photoFNumberLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoFNumberLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.photoFNumberLabel)).WordWrap = false;
            // 
            // photoISOValueLabel
            // 
            resources.ApplyResources(this.photoISOValueLabel, "photoISOValueLabel");
            ((MediaManager.GUI.SNButton)(this.photoISOValueLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoISOValueLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoISOValueLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoISOValueLabel, false);
            ((MediaManager.GUI.SNButton)(this.photoISOValueLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoISOValueLabel.Name = "photoISOValueLabel";
            ((MediaManager.GUI.SNButton)(this.photoISOValueLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoISOValueLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.photoISOValueLabel)).WordWrap = false;
            // 
            // photoExposureTimeLabel
            // 
            resources.ApplyResources(this.photoExposureTimeLabel, "photoExposureTimeLabel");
            ((MediaManager.GUI.SNButton)(this.photoExposureTimeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoExposureTimeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoExposureTimeLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoExposureTimeLabel, false);
            ((MediaManager.GUI.SNButton)(this.photoExposureTimeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoExposureTimeLabel.Name = "photoExposureTimeLabel";
            ((MediaManager.GUI.SNButton)(this.photoExposureTimeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoExposureTimeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.photoExposureTimeLabel)).WordWrap = false;
            // 
            // photoExposureModeLabel
            // 
            resources.ApplyResources(this.photoExposureModeLabel, "photoExposureModeLabel");
            ((MediaManager.GUI.SNButton)(this.photoExposureModeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoExposureModeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoExposureModeLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoExposureModeLabel, false);
            ((MediaManager.GUI.SNButton)(this.photoExposureModeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoExposureModeLabel.Name = "photoExposureModeLabel";
            ((MediaManager.GUI.SNButton)(this.photoExposureModeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoExposureModeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.photoExposureModeLabel)).WordWrap = false;
            // 
            // photoFlashModeLabel
            // 
            resources.ApplyResources(this.photoFlashModeLabel, "photoFlashModeLabel");
            ((MediaManager.GUI.SNButton)(this.photoFlashModeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoFlashModeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoFlashModeLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoFlashModeLabel, false);
            ((MediaManager.GUI.SNButton)(this.photoFlashModeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoFlashModeLabel.Name = "photoFlashModeLabel";
            ((MediaManager.GUI.SNButton)(this.photoFlashModeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoFlashModeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.photoFlashModeLabel)).WordWrap = false;
            // 
            // photoExposureCompensationLabel
            // 
            resources.ApplyResources(this.photoExposureCompensationLabel, "photoExposureCompensationLabel");
            ((MediaManager.GUI.SNButton)(this.photoExposureCompensationLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoExposureCompensationLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoExposureCompensationLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoExposureCompensationLabel, false);
            ((MediaManager.GUI.SNButton)(this.photoExposureCompensationLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoExposureCompensationLabel.Name = "photoExposureCompensationLabel";
            ((MediaManager.GUI.SNButton)(this.photoExposureCompensationLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoExposureCompensationLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.photoExposureCompensationLabel)).WordWrap = false;
            // 
            // photoFileNameLabel
            // 
            resources.ApplyResources(this.photoFileNameLabel, "photoFileNameLabel");
            ((MediaManager.GUI.SNButton)(this.photoFileNameLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoFileNameLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoFileNameLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoFileNameLabel, false);
            ((MediaManager.GUI.SNButton)(this.photoFileNameLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoFileNameLabel.Name = "photoFileNameLabel";
            ((MediaManager.GUI.SNButton)(this.photoFileNameLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoFileNameLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.photoFileNameLabel)).WordWrap = false;
            // 
            // photoFolderLabel
            // 
            resources.ApplyResources(this.photoFolderLabel, "photoFolderLabel");
            ((MediaManager.GUI.SNButton)(this.photoFolderLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoFolderLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoFolderLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoFolderLabel, false);
            ((MediaManager.GUI.SNButton)(this.photoFolderLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoFolderLabel.Name = "photoFolderLabel";
            ((MediaManager.GUI.SNButton)(this.photoFolderLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoFolderLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.photoFolderLabel)).WordWrap = false;
            // 
            // photoDimensionsValue
            // 
            resources.ApplyResources(this.photoDimensionsValue, "photoDimensionsValue");
            ((MediaManager.GUI.SNButton)(this.photoDimensionsValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoDimensionsValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoDimensionsValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoDimensionsValue, false);
            ((MediaManager.GUI.SNButton)(this.photoDimensionsValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoDimensionsValue.Name = "photoDimensionsValue";
            this.photoDimensionsValue.Tag = "FrameSizeString";
            ((MediaManager.GUI.SNButton)(this.photoDimensionsValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoDimensionsValue.TextColors")))};
            // 
            // photoFileTypeValue
            // 
            resources.ApplyResources(this.photoFileTypeValue, "photoFileTypeValue");
            ((MediaManager.GUI.SNButton)(this.photoFileTypeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoFileTypeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoFileTypeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoFileTypeValue, false);
            ((MediaManager.GUI.SNButton)(this.photoFileTypeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoFileTypeValue.Name = "photoFileTypeValue";
            this.photoFileTypeValue.Tag = "SrcFileType";
            ((MediaManager.GUI.SNButton)(this.photoFileTypeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoFileTypeValue.TextColors")))};
            // 
            // photoFileSizeValue
            // 
            resources.ApplyResources(this.photoFileSizeValue, "photoFileSizeValue");
            ((MediaManager.GUI.SNButton)(this.photoFileSizeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoFileSizeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoFileSizeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoFileSizeValue, false);
            ((MediaManager.GUI.SNButton)(this.photoFileSizeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoFileSizeValue.Name = "photoFileSizeValue";
            this.photoFileSizeValue.Tag = "SrcFileSizeString";
            ((MediaManager.GUI.SNButton)(this.photoFileSizeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoFileSizeValue.TextColors")))};
            // 
            // photoDateValue
            // 
            resources.ApplyResources(this.photoDateValue, "photoDateValue");
            ((MediaManager.GUI.SNButton)(this.photoDateValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoDateValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoDateValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoDateValue, false);
            ((MediaManager.GUI.SNButton)(this.photoDateValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoDateValue.Name = "photoDateValue";
            this.photoDateValue.Tag = "LastModifyDateString";
            ((MediaManager.GUI.SNButton)(this.photoDateValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoDateValue.TextColors")))};
            // 
            // photoDateTakenValue
            // 
            resources.ApplyResources(this.photoDateTakenValue, "photoDateTakenValue");
            ((MediaManager.GUI.SNButton)(this.photoDateTakenValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoDateTakenValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoDateTakenValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoDateTakenValue, false);
            ((MediaManager.GUI.SNButton)(this.photoDateTakenValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoDateTakenValue.Name = "photoDateTakenValue";
            this.photoDateTakenValue.Tag = "ExifDateTaken";
            ((MediaManager.GUI.SNButton)(this.photoDateTakenValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoDateTakenValue.TextColors")))};
            // 
            // photoFNumberValue
            // 
            resources.ApplyResources(this.photoFNumberValue, "photoFNumberValue");
            ((MediaManager.GUI.SNButton)(this.photoFNumberValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoFNumberValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoFNumberValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoFNumberValue, false);
            ((MediaManager.GUI.SNButton)(this.photoFNumberValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoFNumberValue.Name = "photoFNumberValue";
            this.photoFNumberValue.Tag = "ExifFNumber";
            ((MediaManager.GUI.SNButton)(this.photoFNumberValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoFNumberValue.TextColors")))};
            // 
            // photoISOValueValue
            // 
            resources.ApplyResources(this.photoISOValueValue, "photoISOValueValue");
            ((MediaManager.GUI.SNButton)(this.photoISOValueValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoISOValueValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoISOValueValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoISOValueValue, false);
            ((MediaManager.GUI.SNButton)(this.photoISOValueValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoISOValueValue.Name = "photoISOValueValue";
            this.photoISOValueValue.Tag = "ExifISOSpeed";
            ((MediaManager.GUI.SNButton)(this.photoISOValueValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoISOValueValue.TextColors")))};
            // 
            // photoExposureTimeValue
            // 
            resources.ApplyResources(this.photoExposureTimeValue, "photoExposureTimeValue");
            ((MediaManager.GUI.SNButton)(this.photoExposureTimeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoExposureTimeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoExposureTimeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoExposureTimeValue, false);
            ((MediaManager.GUI.SNButton)(this.photoExposureTimeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoExposureTimeValue.Name = "photoExposureTimeValue";
            this.photoExposureTimeValue.Tag = "ExifExposureTime";
            ((MediaManager.GUI.SNButton)(this.photoExposureTimeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoExposureTimeValue.TextColors")))};
            // 
            // photoExposureModeValue
            // 
            resources.ApplyResources(this.photoExposureModeValue, "photoExposureModeValue");
            ((MediaManager.GUI.SNButton)(this.photoExposureModeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoExposureModeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoExposureModeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoExposureModeValue, false);
            ((MediaManager.GUI.SNButton)(this.photoExposureModeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoExposureModeValue.Name = "photoExposureModeValue";
            this.photoExposureModeValue.Tag = "ExifExposureMode";
            ((MediaManager.GUI.SNButton)(this.photoExposureModeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoExposureModeValue.TextColors")))};
            // 
            // photoFlashModeValue
            // 
            resources.ApplyResources(this.photoFlashModeValue, "photoFlashModeValue");
            ((MediaManager.GUI.SNButton)(this.photoFlashModeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoFlashModeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoFlashModeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoFlashModeValue, false);
            ((MediaManager.GUI.SNButton)(this.photoFlashModeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoFlashModeValue.Name = "photoFlashModeValue";
            this.photoFlashModeValue.Tag = "ExifFlashMode";
            ((MediaManager.GUI.SNButton)(this.photoFlashModeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoFlashModeValue.TextColors")))};
            // 
            // photoExposureCompensationValue
            // 
            resources.ApplyResources(this.photoExposureCompensationValue, "photoExposureCompensationValue");
            ((MediaManager.GUI.SNButton)(this.photoExposureCompensationValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoExposureCompensationValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoExposureCompensationValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoExposureCompensationValue, false);
            ((MediaManager.GUI.SNButton)(this.photoExposureCompensationValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoExposureCompensationValue.Name = "photoExposureCompensationValue";
            this.photoExposureCompensationValue.Tag = "ExifExposureCompensation";
            ((MediaManager.GUI.SNButton)(this.photoExposureCompensationValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoExposureCompensationValue.TextColors")))};
            // 
            // photoFileNameValue
            // 
            resources.ApplyResources(this.photoFileNameValue, "photoFileNameValue");
            ((MediaManager.GUI.SNButton)(this.photoFileNameValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoFileNameValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoFileNameValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoFileNameValue, false);
            ((MediaManager.GUI.SNButton)(this.photoFileNameValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoFileNameValue.Name = "photoFileNameValue";
            this.photoFileNameValue.Tag = "SrcFileName";
            ((MediaManager.GUI.SNButton)(this.photoFileNameValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoFileNameValue.TextColors")))};
            // 
            // photoFolderValue
            // 
            resources.ApplyResources(this.photoFolderValue, "photoFolderValue");
            ((MediaManager.GUI.SNButton)(this.photoFolderValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.photoFolderValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.photoFolderValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.photoFolderValue, false);
            ((MediaManager.GUI.SNButton)(this.photoFolderValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoFolderValue.Name = "photoFolderValue";
            this.photoFolderValue.Tag = "SrcFileFolder";
            ((MediaManager.GUI.SNButton)(this.photoFolderValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("photoFolderValue.TextColors")))};
            // 
            // textLayoutPanel
            // 
            resources.ApplyResources(this.textLayoutPanel, "textLayoutPanel");
            this.textLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.textLayoutPanel.Controls.Add(this.textTitleLabel, 0, 0);
            this.textLayoutPanel.Controls.Add(this.textFileTypeLabel, 0, 1);
            this.textLayoutPanel.Controls.Add(this.textFileSizeLabel, 0, 2);
            this.textLayoutPanel.Controls.Add(this.textDateLabel, 0, 3);
            this.textLayoutPanel.Controls.Add(this.textFileNameLabel, 0, 4);
            this.textLayoutPanel.Controls.Add(this.textFolderLabel, 0, 5);
            this.textLayoutPanel.Controls.Add(this.textTitleValue, 1, 0);
            this.textLayoutPanel.Controls.Add(this.textFileTypeValue, 1, 1);
            this.textLayoutPanel.Controls.Add(this.textFileSizeValue, 1, 2);
            this.textLayoutPanel.Controls.Add(this.textDateValue, 1, 3);
            this.textLayoutPanel.Controls.Add(this.textFileNameValue, 1, 4);
            this.textLayoutPanel.Controls.Add(this.textFolderValue, 1, 5);
            this.textLayoutPanel.Name = "textLayoutPanel";
            // 
            // textTitleLabel
            // 
            resources.ApplyResources(this.textTitleLabel, "textTitleLabel");
            ((MediaManager.GUI.SNButton)(this.textTitleLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.textTitleLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.textTitleLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.textTitleLabel, false);
            ((MediaManager.GUI.SNButton)(this.textTitleLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.textTitleLabel.Name = "textTitleLabel";
            ((MediaManager.GUI.SNButton)(this.textTitleLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("textTitleLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.textTitleLabel)).WordWrap = false;
            // 
            // textFileTypeLabel
            // 
            resources.ApplyResources(this.textFileTypeLabel, "textFileTypeLabel");
            ((MediaManager.GUI.SNButton)(this.textFileTypeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.textFileTypeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.textFileTypeLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.textFileTypeLabel, false);
            ((MediaManager.GUI.SNButton)(this.textFileTypeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.textFileTypeLabel.Name = "textFileTypeLabel";
            ((MediaManager.GUI.SNButton)(this.textFileTypeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("textFileTypeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.textFileTypeLabel)).WordWrap = false;
            // 
            // textFileSizeLabel
            // 
            resources.ApplyResources(this.textFileSizeLabel, "textFileSizeLabel");
            ((MediaManager.GUI.SNButton)(this.textFileSizeLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.textFileSizeLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.textFileSizeLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.textFileSizeLabel, false);
            ((MediaManager.GUI.SNButton)(this.textFileSizeLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.textFileSizeLabel.Name = "textFileSizeLabel";
            ((MediaManager.GUI.SNButton)(this.textFileSizeLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("textFileSizeLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.textFileSizeLabel)).WordWrap = false;
            // 
            // textDateLabel
            // 
            resources.ApplyResources(this.textDateLabel, "textDateLabel");
            ((MediaManager.GUI.SNButton)(this.textDateLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.textDateLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.textDateLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.textDateLabel, false);
            ((MediaManager.GUI.SNButton)(this.textDateLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.textDateLabel.Name = "textDateLabel";
            ((MediaManager.GUI.SNButton)(this.textDateLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("textDateLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.textDateLabel)).WordWrap = false;
            // 
            // textFileNameLabel
            // 
            resources.ApplyResources(this.textFileNameLabel, "textFileNameLabel");
            ((MediaManager.GUI.SNButton)(this.textFileNameLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.textFileNameLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.textFileNameLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.textFileNameLabel, false);
            ((MediaManager.GUI.SNButton)(this.textFileNameLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.textFileNameLabel.Name = "textFileNameLabel";
            ((MediaManager.GUI.SNButton)(this.textFileNameLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("textFileNameLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.textFileNameLabel)).WordWrap = false;
            // 
            // textFolderLabel
            // 
            resources.ApplyResources(this.textFolderLabel, "textFolderLabel");
            ((MediaManager.GUI.SNButton)(this.textFolderLabel)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.textFolderLabel)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.textFolderLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.textFolderLabel, false);
            ((MediaManager.GUI.SNButton)(this.textFolderLabel)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.textFolderLabel.Name = "textFolderLabel";
            ((MediaManager.GUI.SNButton)(this.textFolderLabel)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("textFolderLabel.TextColors")))};
            ((MediaManager.GUI.SNButton)(this.textFolderLabel)).WordWrap = false;
            // 
            // textTitleValue
            // 
            resources.ApplyResources(this.textTitleValue, "textTitleValue");
            ((MediaManager.GUI.SNButton)(this.textTitleValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.textTitleValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.textTitleValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.textTitleValue, false);
            ((MediaManager.GUI.SNButton)(this.textTitleValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.textTitleValue.Name = "textTitleValue";
            this.textTitleValue.Tag = "Title";
            ((MediaManager.GUI.SNButton)(this.textTitleValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("textTitleValue.TextColors")))};
            // 
            // textFileTypeValue
            // 
            resources.ApplyResources(this.textFileTypeValue, "textFileTypeValue");
            ((MediaManager.GUI.SNButton)(this.textFileTypeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.textFileTypeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.textFileTypeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.textFileTypeValue, false);
            ((MediaManager.GUI.SNButton)(this.textFileTypeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.textFileTypeValue.Name = "textFileTypeValue";
            this.textFileTypeValue.Tag = "SrcFileType";
            ((MediaManager.GUI.SNButton)(this.textFileTypeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("textFileTypeValue.TextColors")))};
            // 
            // textFileSizeValue
            // 
            resources.ApplyResources(this.textFileSizeValue, "textFileSizeValue");
            ((MediaManager.GUI.SNButton)(this.textFileSizeValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.textFileSizeValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.textFileSizeValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.textFileSizeValue, false);
            ((MediaManager.GUI.SNButton)(this.textFileSizeValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.textFileSizeValue.Name = "textFileSizeValue";
            this.textFileSizeValue.Tag = "SrcFileSizeString";
            ((MediaManager.GUI.SNButton)(this.textFileSizeValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("textFileSizeValue.TextColors")))};
            // 
            // textDateValue
            // 
            resources.ApplyResources(this.textDateValue, "textDateValue");
            ((MediaManager.GUI.SNButton)(this.textDateValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.textDateValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.textDateValue, false);
            this.buttonExtender.SetDefaultBackdrop(this.textDateValue, false);
            ((MediaManager.GUI.SNButton)(this.textDateValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.textDateValue.Name = "textDateValue";
            this.textDateValue.Tag = "LastModifyDateString";
            ((MediaManager.GUI.SNButton)(this.textDateValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("textDateValue.TextColors")))};
            // 
            // textFileNameValue
            // 
            resources.ApplyResources(this.textFileNameValue, "textFileNameValue");
            ((MediaManager.GUI.SNButton)(this.textFileNameValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.textFileNameValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.textFileNameValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.textFileNameValue, false);
            ((MediaManager.GUI.SNButton)(this.textFileNameValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.textFileNameValue.Name = "textFileNameValue";
            this.textFileNameValue.Tag = "SrcFileName";
            ((MediaManager.GUI.SNButton)(this.textFileNameValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("textFileNameValue.TextColors")))};
            // 
            // textFolderValue
            // 
            resources.ApplyResources(this.textFolderValue, "textFolderValue");
            ((MediaManager.GUI.SNButton)(this.textFolderValue)).CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            ((MediaManager.GUI.SNButton)(this.textFolderValue)).CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.textFolderValue, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.textFolderValue, false);
            ((MediaManager.GUI.SNButton)(this.textFolderValue)).InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.textFolderValue.Name = "textFolderValue";
            this.textFolderValue.Tag = "SrcFileFolder";
            ((MediaManager.GUI.SNButton)(this.textFolderValue)).TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("textFolderValue.TextColors")))};
            // 
            // buttonExtender
            // 
            this.buttonExtender.EdgeBottom = 12;
            this.buttonExtender.EdgeLeft = 6;
            this.buttonExtender.EdgeRight = 9;
            this.buttonExtender.EdgeTop = 8;
            this.buttonExtender.ImageStrip = global::MediaManager.Properties.Resources.Button_Backgrounds;
            this.buttonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors7")))};
            // 
            // thumbnailButton
            // 
            resources.ApplyResources(this.thumbnailButton, "thumbnailButton");
            this.thumbnailButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.thumbnailButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.thumbnailButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.thumbnailButton, false);
            ((System.Windows.Forms.ButtonBase)(this.thumbnailButton)).Image = global::MediaManager.Properties.Resources.ThumbnailPlaceholder;
            this.thumbnailButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.thumbnailButton.Name = "thumbnailButton";
            this.thumbnailButton.AllowDrop = true;
            this.thumbnailButton.Click += new System.EventHandler(this.thumbnailButton_Click);
            this.thumbnailButton.DragDrop += new System.Windows.Forms.DragEventHandler(this.thumbnailButton_DragDrop);
            this.thumbnailButton.DragEnter += new System.Windows.Forms.DragEventHandler(this.thumbnailButton_DragEnter);
            this.thumbnailButton.DragLeave += new System.EventHandler(this.thumbnailButton_DragLeave);
            this.thumbnailButton.DragOver += new System.Windows.Forms.DragEventHandler(this.thumbnailButton_DragOver);
            this.thumbnailButton.PadTop = 15;
            this.thumbnailButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("thumbnailButton.TextColors")))};
            // 
            // openFolderButton
            // 
            resources.ApplyResources(this.openFolderButton, "openFolderButton");
            this.openFolderButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.openFolderButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.openFolderButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.openFolderButton, true);
            this.openFolderButton.EdgeBottom = 12;
            this.openFolderButton.EdgeLeft = 6;
            this.openFolderButton.EdgeRight = 9;
            this.openFolderButton.EdgeTop = 8;
            this.openFolderButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.openFolderButton.Name = "openFolderButton";
            this.openFolderButton.TabStop = false;
            this.openFolderButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("openFolderButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("openFolderButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("openFolderButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("openFolderButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("openFolderButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("openFolderButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("openFolderButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("openFolderButton.TextColors7")))};
            this.openFolderButton.UseVisualStyleBackColor = true;
            this.openFolderButton.Click += new System.EventHandler(this.openFolderButton_Click);
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.okButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.okButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.okButton, true);
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.okButton.EdgeBottom = 12;
            this.okButton.EdgeLeft = 6;
            this.okButton.EdgeRight = 9;
            this.okButton.EdgeTop = 8;
            this.okButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.okButton.Name = "openFolderButton";
            this.okButton.TabStop = false;
            this.okButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors7")))};
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 7000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 100;
            // 
            // buttonPanel
            // 
            resources.ApplyResources(this.buttonPanel, "buttonPanel");
            this.buttonPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.buttonPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonPanel.Controls.Add(this.okButton);
            this.buttonPanel.Controls.Add(this.openFolderButton);
            this.buttonPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.buttonPanel.Name = "buttonPanel";
            // 
            // upperPanel
            // 
            resources.ApplyResources(this.upperPanel, "upperPanel");
            this.upperPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.upperPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.upperPanel.Controls.Add(this.propertiesPanel);
            this.upperPanel.Controls.Add(this.thumbnailPanel);
            this.upperPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.upperPanel.Name = "upperPanel";
            // 
            // thumbnailPanel
            // 
            resources.ApplyResources(this.thumbnailPanel, "thumbnailPanel");
            this.thumbnailPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.thumbnailPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.thumbnailPanel.Controls.Add(this.thumbnailButton);
            this.thumbnailPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.thumbnailPanel.Name = "thumbnailPanel";
            // 
            // gradientPanel
            // 
            resources.ApplyResources(this.gradientPanel, "gradientPanel");
            this.gradientPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.gradientPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.gradientPanel.Controls.Add(this.upperPanel);
            this.gradientPanel.Controls.Add(this.buttonPanel);
            this.gradientPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gradientPanel.Name = "gradientPanel";
            // 
            // MediaItemPropertiesDlg
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.okButton;
            this.ControlBox = false;
            this.Controls.Add(this.gradientPanel);
            this.DoubleBuffered = true;
            this.HelpButton = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MediaItemPropertiesDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).EndInit();
            this.m_titlePanel.ResumeLayout(false);
            this.gameSaveLayoutPanel.ResumeLayout(false);
            this.gameSaveLayoutPanel.PerformLayout();
            this.propertiesPanel.ResumeLayout(false);
            this.propertiesPanel.PerformLayout();
            this.musicLayoutPanel.ResumeLayout(false);
            this.musicLayoutPanel.PerformLayout();
            this.videoLayoutPanel.ResumeLayout(false);
            this.videoLayoutPanel.PerformLayout();
            this.unknownLayoutPanel.ResumeLayout(false);
            this.unknownLayoutPanel.PerformLayout();
            this.bookmarkLayoutPanel.ResumeLayout(false);
            this.bookmarkLayoutPanel.PerformLayout();
            this.gameLayoutPanel.ResumeLayout(false);
            this.gameLayoutPanel.PerformLayout();
            this.photoLayoutPanel.ResumeLayout(false);
            this.photoLayoutPanel.PerformLayout();
            this.textLayoutPanel.ResumeLayout(false);
            this.textLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).EndInit();
            this.buttonPanel.ResumeLayout(false);
            this.upperPanel.ResumeLayout(false);
            this.upperPanel.PerformLayout();
            this.thumbnailPanel.ResumeLayout(false);
            this.thumbnailPanel.PerformLayout();
            this.gradientPanel.ResumeLayout(false);
            this.gradientPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
