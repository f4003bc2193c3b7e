namespace MediaManager
{
    partial class RemoveFeedDlg
    {
#region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoveFeedDlg));
            this.gradientPanel = new MediaManager.GUI.SNPanel();
            this.deleteFilesCheckBox = new MediaManager.GUI.SNCheckBox();
            this.cancelButton = new MediaManager.GUI.SNButton();
            this.okButton = new MediaManager.GUI.SNButton();
            this.messageLabel = new MediaManager.GUI.SNLabel();
            this.buttonExtender = new MediaManager.GUI.SNButtonExtender();
            this.checkboxExtender = new MediaManager.GUI.SNButtonExtender();
            this.labelExtender = new MediaManager.GUI.SNButtonExtender();

            ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).BeginInit();
            this.m_titlePanel.SuspendLayout();
            this.gradientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkboxExtender)).BeginInit();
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
            resources.ApplyResources(this.m_titlePanel, "m_titlePanel");
            // 
            // m_captionButton
            // 
            resources.ApplyResources(this.m_captionButton, "m_captionButton");
            this.buttonExtender.SetDefaultBackdrop(this.m_captionButton, false);
            this.labelExtender.SetDefaultBackdrop(this.m_captionButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_captionButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_captionButton, false);
            this.m_captionButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors3")))};
            // 
            // m_gripperButton
            // 
            resources.ApplyResources(this.m_gripperButton, "m_gripperButton");
            this.m_gripperButton.BackdropImageStrip = global::MediaManager.Properties.Resources.TitleBarGripper;
            this.buttonExtender.SetDefaultBackdrop(this.m_gripperButton, false);
            this.labelExtender.SetDefaultBackdrop(this.m_gripperButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_gripperButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_gripperButton, false);
            this.m_gripperButton.EdgeLeft = 6;
            this.m_gripperButton.EdgeRight = 6;
            this.m_gripperButton.StretchBackdrop = false;
            this.m_gripperButton.TextColors = new System.Drawing.Color[] {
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
            this.buttonExtender.SetDefaultBackdrop(this.m_closeButton, false);
            this.labelExtender.SetDefaultBackdrop(this.m_closeButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_closeButton, true);
            this.checkboxExtender.SetDefaultBackdrop(this.m_closeButton, false);
            this.m_closeButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.TitleBar_Close;
            this.m_closeButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_closeButton.TextColors")))};
            // 
            // m_minButton
            // 
            this.buttonExtender.SetDefaultBackdrop(this.m_minButton, false);
            this.labelExtender.SetDefaultBackdrop(this.m_minButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_minButton, true);
            this.checkboxExtender.SetDefaultBackdrop(this.m_minButton, false);
            resources.ApplyResources(this.m_minButton, "m_minButton");
            this.m_minButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_minButton.TextColors")))};
            // 
            // m_maxButton
            // 
            resources.ApplyResources(this.m_maxButton, "m_maxButton");
            this.buttonExtender.SetDefaultBackdrop(this.m_maxButton, false);
            this.labelExtender.SetDefaultBackdrop(this.m_maxButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_maxButton, true);
            this.checkboxExtender.SetDefaultBackdrop(this.m_maxButton, false);
            this.m_maxButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_maxButton.TextColors")))};
            // 
            // m_restoreButton
            // 
            this.buttonExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            this.labelExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            resources.ApplyResources(this.m_restoreButton, "m_restoreButton");
            this.m_restoreButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_restoreButton.TextColors")))};
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.buttonExtender.SetDefaultBackdrop(this.m_helpButton, false);
            this.labelExtender.SetDefaultBackdrop(this.m_helpButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_helpButton, true);
            this.checkboxExtender.SetDefaultBackdrop(this.m_helpButton, false);
            this.m_helpButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_helpButton.TextColors")))};
            // 
            // m_iconButton
            // 
            this.buttonExtender.SetDefaultBackdrop(this.m_iconButton, false);
            this.labelExtender.SetDefaultBackdrop(this.m_iconButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_iconButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_iconButton, false);
            resources.ApplyResources(this.m_iconButton, "m_iconButton");
            this.m_iconButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_iconButton.TextColors")))};
            // 
            // gradientPanel
            // 
            this.gradientPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.gradientPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.gradientPanel.Controls.Add(this.deleteFilesCheckBox);
            this.gradientPanel.Controls.Add(this.cancelButton);
            this.gradientPanel.Controls.Add(this.okButton);
            this.gradientPanel.Controls.Add(this.messageLabel);
            resources.ApplyResources(this.gradientPanel, "gradientPanel");
            this.gradientPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gradientPanel.Name = "gradientPanel";
            // 
            // deleteFilesCheckBox
            // 
            resources.ApplyResources(this.deleteFilesCheckBox, "deleteFilesCheckBox");
            this.deleteFilesCheckBox.CheckImageStrip = global::MediaManager.Properties.Resources.CheckBoxChecks;
            this.deleteFilesCheckBox.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.deleteFilesCheckBox.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.deleteFilesCheckBox, false);
            this.labelExtender.SetDefaultBackdrop(this.deleteFilesCheckBox, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.deleteFilesCheckBox, false);
            this.checkboxExtender.SetDefaultBackdrop(this.deleteFilesCheckBox, true);
            this.deleteFilesCheckBox.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.deleteFilesCheckBox.Name = "deleteFilesCheckBox";
            this.deleteFilesCheckBox.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("deleteFilesCheckBox.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFilesCheckBox.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFilesCheckBox.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFilesCheckBox.TextColors3")))};
            this.deleteFilesCheckBox.UseVisualStyleBackColor = false;
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.cancelButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.cancelButton, true);
            this.labelExtender.SetDefaultBackdrop(this.cancelButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.cancelButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.cancelButton, false);
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.EdgeBottom = 12;
            this.cancelButton.EdgeLeft = 6;
            this.cancelButton.EdgeRight = 9;
            this.cancelButton.EdgeTop = 8;
            this.cancelButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.PadBottom = 2;
            this.cancelButton.PadRight = 2;
            this.cancelButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("cancelButton.TextColors7")))};
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.WordWrap = false;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.okButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.okButton, true);
            this.labelExtender.SetDefaultBackdrop(this.okButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.okButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.okButton, false);
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.EdgeBottom = 12;
            this.okButton.EdgeLeft = 6;
            this.okButton.EdgeRight = 9;
            this.okButton.EdgeTop = 8;
            this.okButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.okButton.Name = "okButton";
            this.okButton.PadBottom = 2;
            this.okButton.PadRight = 2;
            this.okButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("okButton.TextColors7")))};
            this.okButton.UseVisualStyleBackColor = false;
            this.okButton.WordWrap = false;
            // 
            // messageLabel
            // 
            resources.ApplyResources(this.messageLabel, "messageLabel");
            this.messageLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.messageLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.messageLabel, false);
            this.labelExtender.SetDefaultBackdrop(this.messageLabel, true);
            this.m_buttonExtender.SetDefaultBackdrop(this.messageLabel, false);
            this.checkboxExtender.SetDefaultBackdrop(this.messageLabel, false);
            this.messageLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("messageLabel.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("messageLabel.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("messageLabel.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("messageLabel.TextColors3")))};
            this.messageLabel.UseVisualStyleBackColor = false;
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
            // checkboxExtender
            // 
            this.checkboxExtender.ImageStrip = global::MediaManager.Properties.Resources.CheckBoxBackground;
            this.checkboxExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("checkboxExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("checkboxExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("checkboxExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("checkboxExtender.TextColors3")))};
            // 
            // labelExtender
            // 
            this.labelExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors3")))};
            // 
            // RemoveFeedDlg
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cancelButton;
            this.ControlBox = false;
            this.Controls.Add(this.gradientPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.HelpButton = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RemoveFeedDlg";
            this.ShowIcon = false;

            ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).EndInit();
            this.m_titlePanel.ResumeLayout(false);
            this.gradientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkboxExtender)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelExtender)).EndInit();
            this.ResumeLayout(false);


        }

#endregion
    }
}
