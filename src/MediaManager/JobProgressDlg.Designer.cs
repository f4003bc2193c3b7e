namespace MediaManager
{
    partial class JobProgressDlg
    {
        private System.ComponentModel.Container components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobProgressDlg));
            this.progressBar = new MediaManager.GUI.SNProgressBar();
            this.messageLabel = new MediaManager.GUI.SNLabel();
            this.cancelButton = new MediaManager.GUI.SNButton();
            this.gradientPanel = new MediaManager.GUI.SNPanel();
            this.extraMessageLabel = new MediaManager.GUI.SNLabel();
            this.buttonExtender = new MediaManager.GUI.SNButtonExtender();
            this.iconLabel = new MediaManager.GUI.SNLabel();
            this.labelExtender = new MediaManager.GUI.SNButtonExtender();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).BeginInit();
            this.m_titlePanel.SuspendLayout();
            this.gradientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelExtender)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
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
            this.m_buttonExtender.SetDefaultBackdrop(this.m_captionButton, false);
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
            this.m_buttonExtender.SetDefaultBackdrop(this.m_gripperButton, false);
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
            this.m_buttonExtender.SetDefaultBackdrop(this.m_closeButton, false);
            this.labelExtender.SetDefaultBackdrop(this.m_closeButton, false);
            this.m_closeButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.TitleBar_Close;
            this.m_closeButton.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("m_closeButton.TextColors")))};
            // 
            // m_minButton
            // 
            this.buttonExtender.SetDefaultBackdrop(this.m_minButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_minButton, false);
            this.labelExtender.SetDefaultBackdrop(this.m_minButton, false);
            resources.ApplyResources(this.m_minButton, "m_minButton");
            this.m_minButton.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("m_minButton.TextColors")))};
            // 
            // m_maxButton
            // 
            resources.ApplyResources(this.m_maxButton, "m_maxButton");
            this.buttonExtender.SetDefaultBackdrop(this.m_maxButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_maxButton, false);
            this.labelExtender.SetDefaultBackdrop(this.m_maxButton, false);
            this.m_maxButton.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("m_maxButton.TextColors")))};
            // 
            // m_restoreButton
            // 
            this.buttonExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_restoreButton, false);
            resources.ApplyResources(this.m_restoreButton, "m_restoreButton");
            this.m_restoreButton.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("m_restoreButton.TextColors")))};
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.buttonExtender.SetDefaultBackdrop(this.m_helpButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_helpButton, false);
            this.labelExtender.SetDefaultBackdrop(this.m_helpButton, false);
            this.m_helpButton.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("m_helpButton.TextColors")))};
            // 
            // m_iconButton
            // 
            this.buttonExtender.SetDefaultBackdrop(this.m_iconButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.m_iconButton, false);
            resources.ApplyResources(this.m_iconButton, "m_iconButton");
            this.m_iconButton.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("m_iconButton.TextColors")))};
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.progressBar.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.progressBar.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.progressBar.Name = "progressBar";
            this.progressBar.PreferredHeight = 8;
            this.progressBar.PreferredWidth = 288;
            this.progressBar.UseVisualStyleBackColor = false;
            this.progressBar.Value = 50;
            this.progressBar.Values = new int[] {
                50};
            // 
            // messageLabel
            // 
            resources.ApplyResources(this.messageLabel, "messageLabel");
            this.messageLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.messageLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.messageLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.messageLabel, false);
            this.labelExtender.SetDefaultBackdrop(this.messageLabel, true);
            this.messageLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("messageLabel.TextColors"))),
                ((System.Drawing.Color)(resources.GetObject("messageLabel.TextColors1"))),
                ((System.Drawing.Color)(resources.GetObject("messageLabel.TextColors2"))),
                ((System.Drawing.Color)(resources.GetObject("messageLabel.TextColors3")))};
            this.messageLabel.UseVisualStyleBackColor = false;
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.cancelButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.cancelButton, true);
            this.m_buttonExtender.SetDefaultBackdrop(this.cancelButton, false);
            this.labelExtender.SetDefaultBackdrop(this.cancelButton, false);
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
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // gradientPanel
            // 
            resources.ApplyResources(this.gradientPanel, "gradientPanel");
            this.gradientPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.gradientPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.gradientPanel.Controls.Add(this.tableLayoutPanel1);
            this.gradientPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gradientPanel.Name = "gradientPanel";
            // 
            // extraMessageLabel
            // 
            resources.ApplyResources(this.extraMessageLabel, "extraMessageLabel");
            this.extraMessageLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.extraMessageLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.extraMessageLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.extraMessageLabel, false);
            this.labelExtender.SetDefaultBackdrop(this.extraMessageLabel, true);
            this.extraMessageLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.extraMessageLabel.Name = "messageLabel";
            this.extraMessageLabel.StretchImage = true;
            this.extraMessageLabel.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("extraMessageLabel.TextColors"))),
                ((System.Drawing.Color)(resources.GetObject("extraMessageLabel.TextColors1"))),
                ((System.Drawing.Color)(resources.GetObject("extraMessageLabel.TextColors2"))),
                ((System.Drawing.Color)(resources.GetObject("extraMessageLabel.TextColors3")))};
            this.extraMessageLabel.UseVisualStyleBackColor = false;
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
            // iconLabel
            // 
            this.iconLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.iconLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.iconLabel, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.iconLabel, false);
            this.labelExtender.SetDefaultBackdrop(this.iconLabel, false);
            resources.ApplyResources(this.iconLabel, "iconLabel");
            this.iconLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.iconLabel.Name = "iconLabel";
            this.iconLabel.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("iconLabel.TextColors")))};
            // 
            // labelExtender
            // 
            this.labelExtender.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors"))),
                ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors1"))),
                ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors2"))),
                ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors3")))};
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.messageLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.progressBar, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.extraMessageLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.cancelButton, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // JobProgressDlg
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.gradientPanel);
            this.Controls.Add(this.iconLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.HelpButton = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "JobProgressDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.JobProgressDlg_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).EndInit();
            this.m_titlePanel.ResumeLayout(false);
            this.gradientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelExtender)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private MediaManager.GUI.SNProgressBar progressBar;
        private MediaManager.GUI.SNLabel messageLabel;
        private MediaManager.GUI.SNButton cancelButton;
        private MediaManager.GUI.SNPanel gradientPanel;
        private MediaManager.GUI.SNButtonExtender buttonExtender;
        private MediaManager.GUI.SNLabel iconLabel;
        private MediaManager.GUI.SNButtonExtender labelExtender;
        private MediaManager.GUI.SNLabel extraMessageLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
