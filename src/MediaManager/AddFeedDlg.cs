using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using log4net;

using MediaManager;
using MediaManager.Utils;
using MediaManager.GUI;
using Sony.MediaSoftware.Tools;

namespace MediaManager
{
    public class AddFeedDlg : SNForm
    {
        /// <summary>
        /// Balloon tip anchored to this form's handle; ShowBalloonTip replaces it whenever the
        /// message text changes.
        /// </summary>
        protected BalloonToolTip m_balloonToolTip;
        /// <summary>
        /// Text of the balloon currently shown; null until the first error, and compared against
        /// each new message to decide whether the tip must be rebuilt.
        /// </summary>
        private String m_balloonToolTipString;
        private MediaManager.GUI.SNPanel gradientPanel;
        private MediaManager.GUI.SNLabel messageLabel;
        private MediaManager.GUI.SNTextBoxTranslucent textInputBox;
        private MediaManager.GUI.SNButtonExtender buttonExtender;
        private MediaManager.GUI.SNButton okButton;
        private MediaManager.GUI.SNButton cancelButton;
        private MediaManager.GUI.SNButtonExtender checkboxExtender;
        private MediaManager.GUI.SNCheckBox addToDirectoryCheckBox;
        private MediaManager.GUI.SNButton displayButton;
        private MediaManager.GUI.SNButtonExtender labelExtender;
        private System.ComponentModel.IContainer components;

        #region Properties

        public String TitleText
        {
            get { return Text; }
            set { Text = value; }
        }

        public String MessageText
        {
            get { return messageLabel.Text; }
            set { messageLabel.Text = value; }
        }

        public String TextInput
        {
            get { return textInputBox.Text; }
            set { textInputBox.Text = value; }
        }

        public Boolean AddToDirectory
        {
            get { return addToDirectoryCheckBox.Checked; }
            set { addToDirectoryCheckBox.Checked = value; }
        }

        #endregion

        #region Construction and Destruction

        public AddFeedDlg()
        {
            InitializeComponent();
            // Skin resources and the balloon tip are set up only at run time, so in the designer
            // m_balloonToolTip stays null.
            if (!DesignMode)
            {
                this.BackColor = Properties.Resources.Skin_Dialog_BackColor;
                this.ForeColor = Properties.Resources.Skin_Dialog_TextColor;

                // Standard buttons
                buttonExtender.TextColors[0] = Properties.Resources.Skin_Button_TextColor1;
                buttonExtender.TextColors[1] = Properties.Resources.Skin_Button_TextColor2;
                buttonExtender.TextColors[2] = Properties.Resources.Skin_Button_TextColor3;
                buttonExtender.TextColors[3] = Properties.Resources.Skin_Button_TextColor4;
                buttonExtender.TextColors[4] = Properties.Resources.Skin_Button_TextColor5;
                buttonExtender.TextColors[5] = Properties.Resources.Skin_Button_TextColor6;
                buttonExtender.TextColors[6] = Properties.Resources.Skin_Button_TextColor7;
                buttonExtender.TextColors[7] = Properties.Resources.Skin_Button_TextColor8;

                // Static labels
                labelExtender.TextColors[0] = Properties.Resources.Skin_Dialog_TextColor;
                labelExtender.TextColors[1] = Properties.Resources.Skin_Dialog_TextColor;
                labelExtender.TextColors[2] = Properties.Resources.Skin_Dialog_TextColor;
                labelExtender.TextColors[3] = Properties.Resources.Skin_Dialog_TextColor;

                // Captioned window
                if (NonClientAreaPaint)
                {
                    // Only the fourth caption color (index 3) uses the inactive title-bar color;
                    // the first three share the active one.
                    m_captionButton.ForeColor = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[0] = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[1] = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[2] = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[3] = Properties.Resources.Skin_Titlebar_InactiveTextColor;
                }

                textInputBox.BackColor = Properties.Resources.Skin_Edit_BackColor;
                textInputBox.ForeColor = Properties.Resources.Skin_Edit_TextColor;
                textInputBox.SelectedBackColor = Properties.Resources.Skin_TreeView_SelectedBackColor;
                textInputBox.SelectedForeColor = Properties.Resources.Skin_TreeView_SelectedTextColor;

                // OK stays disabled until textInputBox_TextChanged parses a non-empty address, so
                // an untouched or emptied box can never be accepted.
                okButton.Enabled = (false);

                // Reading this.Handle forces the window handle to be created here, before the form
                // is shown.
                m_balloonToolTip = new BalloonToolTip(this.Handle);
                m_balloonToolTipString = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddFeedDlg));
            this.gradientPanel = new MediaManager.GUI.SNPanel();
            this.displayButton = new MediaManager.GUI.SNButton();
            this.cancelButton = new MediaManager.GUI.SNButton();
            this.okButton = new MediaManager.GUI.SNButton();
            this.textInputBox = new MediaManager.GUI.SNTextBoxTranslucent(this.components);
            this.messageLabel = new MediaManager.GUI.SNLabel();
            this.addToDirectoryCheckBox = new MediaManager.GUI.SNCheckBox();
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
            this.m_buttonExtender.TextColors = new Color[] {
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
            resources.ApplyResources(this.gradientPanel, "gradientPanel");
            this.gradientPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.gradientPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.gradientPanel.Controls.Add(this.displayButton);
            this.gradientPanel.Controls.Add(this.cancelButton);
            this.gradientPanel.Controls.Add(this.okButton);
            this.gradientPanel.Controls.Add(this.textInputBox);
            this.gradientPanel.Controls.Add(this.messageLabel);
            this.gradientPanel.Controls.Add(this.addToDirectoryCheckBox);
            this.gradientPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gradientPanel.Name = "gradientPanel";
            // 
            // displayButton
            // 
            resources.ApplyResources(this.displayButton, "displayButton");
            this.displayButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.displayButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.displayButton, true);
            this.labelExtender.SetDefaultBackdrop(this.displayButton, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.displayButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.displayButton, false);
            this.displayButton.EdgeBottom = 12;
            this.displayButton.EdgeLeft = 6;
            this.displayButton.EdgeRight = 9;
            this.displayButton.EdgeTop = 8;
            this.displayButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.displayButton.Name = "okButton";
            this.displayButton.PadBottom = 2;
            this.displayButton.PadRight = 2;
            this.displayButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("displayButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("displayButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("displayButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("displayButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("displayButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("displayButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("displayButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("displayButton.TextColors7")))};
            this.displayButton.UseVisualStyleBackColor = false;
            this.displayButton.WordWrap = false;
            this.displayButton.Click += new System.EventHandler(this.displayButton_Click);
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
            // textInputBox
            // 
            this.textInputBox.AllowDrop = true;
            resources.ApplyResources(this.textInputBox, "textInputBox");
            this.textInputBox.Name = "textInputBox";
            this.textInputBox.TextChanged += new System.EventHandler(this.textInputBox_TextChanged);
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
            // addToDirectoryCheckBox
            // 
            resources.ApplyResources(this.addToDirectoryCheckBox, "addToDirectoryCheckBox");
            this.addToDirectoryCheckBox.CheckImageStrip = global::MediaManager.Properties.Resources.CheckBoxChecks;
            this.addToDirectoryCheckBox.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.addToDirectoryCheckBox.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.buttonExtender.SetDefaultBackdrop(this.addToDirectoryCheckBox, false);
            this.labelExtender.SetDefaultBackdrop(this.addToDirectoryCheckBox, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.addToDirectoryCheckBox, false);
            this.checkboxExtender.SetDefaultBackdrop(this.addToDirectoryCheckBox, true);
            this.addToDirectoryCheckBox.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.addToDirectoryCheckBox.Name = "addToDirectoryCheckBox";
            this.addToDirectoryCheckBox.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("addToDirectoryCheckBox.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("addToDirectoryCheckBox.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("addToDirectoryCheckBox.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("addToDirectoryCheckBox.TextColors3")))};
            this.addToDirectoryCheckBox.UseVisualStyleBackColor = false;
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
            // AddFeedDlg
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cancelButton;
            this.ControlBox = false;
            this.Controls.Add(this.gradientPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.HelpButton = false;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddFeedDlg";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).EndInit();
            this.m_titlePanel.ResumeLayout(false);
            this.gradientPanel.ResumeLayout(false);
            this.gradientPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkboxExtender)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelExtender)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Control Event Handlers

        private void displayButton_Click(object sender, EventArgs e)
        {
            string url = TextInput;
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    if (!url.ToLower().StartsWith("http"))
                    {
                        url = "http://" + url;
                    }
                    Uri u = new Uri(url);
                    // open the url with an external program
                    if (u.Scheme == Uri.UriSchemeHttp || u.Scheme == Uri.UriSchemeHttps)
                    {
                        // Passes AbsoluteUri, the escaped canonical form, rather than the raw
                        // text.
                        ShellHelper.ShellExecute(
                            IntPtr.Zero,
                            ShellHelper.ShellVerb.Open,
                            u.AbsoluteUri,
                            "",
                            "");
                    }
                }
                catch (Exception ex)
                {
                    // Failures are swallowed; the user gets no message, only a warning in the log
                    // when that level is enabled.
                    if (m_log.IsWarnEnabled)
                    {
                        m_log.Warn("Unable to preview feed: ", ex);
                    }
                }
            }
        }

        /// <summary>
        /// A null or empty tip hides the balloon and returns. Otherwise the balloon points at the
        /// bottom centre of the control: for a 200x20 control the anchor is its converted Location
        /// offset by (100, 20).
        /// </summary>
        public void ShowBalloonTip(Control textCtrl, String textTip)
        {
            if (textTip == null || textTip == String.Empty)
            {
                m_balloonToolTip.Active = false;
                return;
            }

            // destroy and create a new tooltip ctrl if the tooltip string changes
            if (String.Compare(textTip, m_balloonToolTipString) != 0)
            {
                // The same message reuses the existing tip and only repositions it, which avoids
                // rebuilding it on every keystroke that yields the same error.
                m_balloonToolTip.Dispose();
                m_balloonToolTip = new BalloonToolTip(Handle);
                m_balloonToolTipString = textTip;
            }

            Point pt = PointToScreen(textCtrl.Location);
            pt.Offset(textCtrl.Width / 2, textCtrl.Height);
            m_balloonToolTip.SetToolTip(textCtrl, pt, (String)null, textTip, BalloonToolTipIcon.None);
            m_balloonToolTip.Active = true;
        }

        /// <summary>
        /// Re-validates on every edit and keeps both action buttons in step with the result. A
        /// successful parse passes an empty error, which hides any balloon shown earlier. An empty
        /// box disables the buttons without calling ShowBalloonTip.
        /// </summary>
        private void textInputBox_TextChanged(object sender, EventArgs e)
        {
            string url = TextInput;
            bool valid = true;
            if (!string.IsNullOrEmpty(url))
            {
                String strError = String.Empty;
                try
                {
                    if (!url.ToLower().StartsWith("http"))
                    {
                        url = "http://" + url;
                    }
                    // The Uri is built only so that a malformed address throws; the object itself
                    // is discarded.
                    Uri u = new Uri(url);
                }
                catch (Exception ex)
                {
                    // The exception's own message becomes the balloon text shown under the input
                    // box.
                    strError = ex.Message;
                    valid = false;
                }

                ShowBalloonTip(textInputBox, strError);
            }
            else
            {
                valid = false;
            }
            displayButton.Enabled = valid;
            okButton.Enabled = valid;
        }

        #endregion

        /// <summary>
        /// Shared by all dialog instances; written to only by the preview handler.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(AddFeedDlg));
    }
}
