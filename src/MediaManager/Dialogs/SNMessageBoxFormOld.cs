/*
 * Builds a skinned message-box dialog on SNForm, with a wrapped message, an optional checkbox, a
 * hidden details button and a row of 1 to 5 buttons built at run time. The constructor sets the
 * message, title and mode, builds the buttons, then InitPositions measures the text to size and
 * place every control once, against the primary screen. Each generated button shares one click
 * handler, which turns the button's Name into a result in m_result and closes the form; the
 * SNMessageBoxResult and Checked properties expose the outcome. The icon is looked up lazily and
 * drawn onto gradientPanel during its Paint event. SetDefaultButton and SetOptions adjust the form
 * after construction.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using MediaManager.GUI;

namespace MediaManager.Dialogs
{
    #region Constants

        /// <summary>
        /// Summary description for SNMessageBoxFormOld.
        /// </summary>
        internal class SNMessageBoxFormOld : SNForm
        {
            /// <summary>
            /// Margin between the client edge and the content; it places rectIcon at (8, 8), and is
            /// doubled for the two sides in the width and height sums of InitPositions.
            /// </summary>
            const int BORDER_HEIGHT = 8;
            const int BORDER_WIDTH = 8;

            /// <summary>
            /// VERT_SPACING separates the stacked rows (label, buttons, checkbox); HORZ_SPACING is
            /// the gap between icon and label, between buttons, and the leading margin counted
            /// before the first button.
            /// </summary>
            const int VERT_SPACING = 5;
            const int HORZ_SPACING = 8;

            /// <summary>
            /// Extra width added to the measured checkbox text when deciding whether the label must
            /// widen to fit the checkbox row.
            /// </summary>
            const int CHECKBOX_FUDGE = 20;

            /// <summary>
            /// Caps on form size as fractions of the primary screen when no details button is
            /// requested; on a 1920x1080 screen this gives 720 wide by 720 tall.
            /// </summary>
            const double MAX_NORM_VERT_RATIO = 0.6666666666666666;
            const double MAX_NORM_HORZ_RATIO = 0.375;

            /// <summary>
            /// Caps used when SNMessageBoxMode.DetailsButton is set; on a 1920x1080 screen the form
            /// is capped at 720 by 270, leaving less height for the message.
            /// </summary>
            const double MAX_DETAILS_VERT_RATIO = 0.25;
            const double MAX_DETAILS_HORZ_RATIO = 0.375;

            /// <summary>
            /// When the button row alone is wider than the normal cap, the form may grow up to this
            /// share of the screen width, e.g. 1440 px on a 1920-wide screen, before buttons are
            /// shrunk.
            /// </summary>
            const double MAX_SMALL_RES_BTN_HORZ_RATIO = 0.75;


            /// <summary>
            /// Names given to the generated buttons; myButton_Click switches on these exact strings
            /// to pick the result, so each must stay distinct and match a case there.
            /// </summary>
            const string btnAbort = "btnAbort";
            const string btnRetry = "btnRetry";
            const string btnIgnore = "btnIgnore";
            const string btnOK = "btnOK";
            const string btnYes = "btnYes";
            const string btnNo = "btnNo";
            const string btnCancel = "btnCancel";
            const string btnYesToAll = "btnYesToAll";
            const string btnNoToAll = "btnNoToAll";
            const string btnDelete = "btnDelete";
 
       
            #endregion 

        #region Data Members

            /// <summary>
            /// Starts as Cancel, so any close that does not go through a button click reports
            /// Cancel.
            /// </summary>
            private SNMessageBoxResult m_result = SNMessageBoxResult.Cancel;
            /// <summary>
            /// Generated buttons in display order; InitButtons fills it, InitPositions lays it out
            /// and SetDefaultButton indexes into it.
            /// </summary>
            private SNButton[] myButtons;

            /// <summary>
            /// Fixed 32x32 box at the top-left margin; the icon is drawn here and the message label
            /// is placed just right of it, at x = 40 + HORZ_SPACING = 48.
            /// </summary>
            private Rectangle rectIcon = new Rectangle(new Point(BORDER_WIDTH, BORDER_HEIGHT), new Size(32, 32));


            /// <summary>
            /// Bit flags tested with bitwise AND; DetailsButton changes the size caps and adds a
            /// button slot to the layout, ChkBoxOn shows the checkbox and reserves its row.
            /// </summary>
            private SNMessageBoxMode m_mode;
            /// <summary>
            /// m_mbci is the requested icon type; m_paintIcon caches the resolved Icon on the first
            /// paint that finds one, so later changes to m_mbci do not change what is drawn.
            /// </summary>
            private SNMessageBoxIcon m_mbci;
            private Icon m_paintIcon;

            /// <summary>
            /// Hosts the label, checkbox, details button and generated buttons; the icon is painted
            /// directly onto it.
            /// </summary>
            private SNPanel gradientPanel;
            /// <summary>
            /// Serves as the style template copied by CreateButtons; it is hidden by InitButtons,
            /// but its width still defines the button slots used for centering.
            /// </summary>
            private SNButton detailsButton;
            private SNLabel messageLabel;
            /// <summary>
            /// Extenders supply skinned backdrops and text colors; SkinColorSetup overwrites their
            /// color slots from the skin resources.
            /// </summary>
            private SNButtonExtender checkboxExtender;
            private SNButtonExtender buttonExtender;
            private SNCheckBox chkBox;
            private System.ComponentModel.Container components;
       
        #endregion

        #region Color Setup
        /// <summary>
        /// Replaces the colors loaded by InitializeComponent with skin colors, so it must run after
        /// InitializeComponent has created the eight-entry button and four-entry checkbox color
        /// arrays it indexes; it is skipped at design time.
        /// </summary>
        private void SkinColorSetup()
        {
            if (!DesignMode)
            {
                this.BackColor = MediaManager.Properties.Resources.Skin_Dialog_BackColor;
                this.ForeColor = MediaManager.Properties.Resources.Skin_Dialog_TextColor;
                this.messageLabel.ForeColor = MediaManager.Properties.Resources.Skin_Dialog_TextColor;

                this.buttonExtender.TextColors[0] = MediaManager.Properties.Resources.Skin_Button_TextColor1;
                this.buttonExtender.TextColors[1] = MediaManager.Properties.Resources.Skin_Button_TextColor2;
                this.buttonExtender.TextColors[2] = MediaManager.Properties.Resources.Skin_Button_TextColor3;
                this.buttonExtender.TextColors[3] = MediaManager.Properties.Resources.Skin_Button_TextColor4;
                this.buttonExtender.TextColors[4] = MediaManager.Properties.Resources.Skin_Button_TextColor5;
                this.buttonExtender.TextColors[5] = MediaManager.Properties.Resources.Skin_Button_TextColor6;
                this.buttonExtender.TextColors[6] = MediaManager.Properties.Resources.Skin_Button_TextColor7;
                this.buttonExtender.TextColors[7] = MediaManager.Properties.Resources.Skin_Button_TextColor8;

                this.checkboxExtender.TextColors[0] = MediaManager.Properties.Resources.Skin_Dialog_TextColor;
                this.checkboxExtender.TextColors[1] = MediaManager.Properties.Resources.Skin_Dialog_TextColor;
                this.checkboxExtender.TextColors[2] = MediaManager.Properties.Resources.Skin_Dialog_TextColor;
                this.checkboxExtender.TextColors[3] = MediaManager.Properties.Resources.Skin_Dialog_TextColor;


                // Caption text colors are themed only when the inherited form paints its own title
                // bar; slot 3 takes the inactive color, the others the active one.
                if (this.NonClientAreaPaint)
                {
                    this.m_captionButton.ForeColor = MediaManager.Properties.Resources.Skin_TitleBar_TextColor;

                    this.m_captionButton.TextColors[0] = MediaManager.Properties.Resources.Skin_TitleBar_TextColor;
                    this.m_captionButton.TextColors[1] = MediaManager.Properties.Resources.Skin_TitleBar_TextColor;
                    this.m_captionButton.TextColors[2] = MediaManager.Properties.Resources.Skin_TitleBar_TextColor;
                    this.m_captionButton.TextColors[3] = MediaManager.Properties.Resources.Skin_Titlebar_InactiveTextColor;
                }
            }
        }
        #endregion

        #region Constructors



        /// <summary>
        /// Order matters: controls must exist before coloring, m_mode must be set before
        /// InitCheckBox and InitPositions read it, and buttons and checkbox text must be in place
        /// before InitPositions measures them.
        /// </summary>
        public SNMessageBoxFormOld(string text, string title, string checkbox, SNMessageBoxButtons buttons, SNMessageBoxIcon icon, SNMessageBoxMode mode)
        {
            // Creates every control the later steps touch; all other constructor steps depend on
            // it.
            InitializeComponent();
            SkinColorSetup();
            this.Text = title;
            this.messageLabel.Text = text;
            m_mode = mode;
            // Copies detailsButton's designer styling into the new buttons, so it has to follow
            // InitializeComponent.
            InitButtons(buttons);
            InitCheckBox(checkbox);
            // Only the type is stored here; the Icon itself is resolved on first paint.
            this.m_mbci = icon;

            // Runs once; later changes to Message or the checkbox text do not resize the form.
            InitPositions();   

            //Add paint event for the icon
            this.gradientPanel.Paint += new PaintEventHandler(snPanel1_Paint);
        
  
        }

        #endregion
        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit Dispose releases the designer container; finalizer calls skip it
            // and go straight to the base.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Support Methods

        /// <summary>
        /// Looks the icon up on first paint and caches it; when GetIcon returns null for an
        /// unmapped type, nothing is drawn and the lookup repeats on the next paint.
        /// </summary>
        private void snPanel1_Paint(Object sender, PaintEventArgs e)
        {
            if (m_paintIcon == null)
            {
                m_paintIcon = GetIcon(m_mbci);
            }
            if (m_paintIcon != null)
            {
                // Draws at the icon's own size inside rectIcon, without scaling.
                e.Graphics.DrawIconUnstretched(m_paintIcon, rectIcon);
            }
        }


    #endregion


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
            {
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SNMessageBoxFormOld));
                this.gradientPanel = new MediaManager.GUI.SNPanel();
                this.chkBox = new MediaManager.GUI.SNCheckBox();
                this.detailsButton = new MediaManager.GUI.SNButton();
                this.messageLabel = new MediaManager.GUI.SNLabel();
                this.checkboxExtender = new MediaManager.GUI.SNButtonExtender();
                this.buttonExtender = new MediaManager.GUI.SNButtonExtender();
                ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).BeginInit();
                this.m_titlePanel.SuspendLayout();
                this.gradientPanel.SuspendLayout();
                ((System.ComponentModel.ISupportInitialize)(this.checkboxExtender)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).BeginInit();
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
                this.m_gripperButton.BackdropImageStrip = MediaManager.Properties.Resources.TitleBarGripper;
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
                this.m_borderPanel.BackdropImage = MediaManager.Properties.Resources.App_WindowFrame;
                this.m_borderPanel.EdgeBottom = 2;
                this.m_borderPanel.EdgeLeft = 2;
                this.m_borderPanel.EdgeRight = 2;
                this.m_borderPanel.EdgeTop = 2;
                // 
                // m_borderPanelInactive
                // 
                resources.ApplyResources(this.m_borderPanelInactive, "m_borderPanelInactive");
                this.m_borderPanelInactive.BackdropImage = MediaManager.Properties.Resources.App_WindowFrame_Inactive;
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
                this.checkboxExtender.SetDefaultBackdrop(this.m_closeButton, false);
                this.m_closeButton.ForegroundImageStrip = MediaManager.Properties.Resources.TitleBar_Close;
                this.m_closeButton.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("m_closeButton.TextColors")))};
                // 
                // m_minButton
                // 
                this.m_buttonExtender.SetDefaultBackdrop(this.m_minButton, true);
                this.buttonExtender.SetDefaultBackdrop(this.m_minButton, false);
                this.checkboxExtender.SetDefaultBackdrop(this.m_minButton, false);
                resources.ApplyResources(this.m_minButton, "m_minButton");
                this.m_minButton.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("m_minButton.TextColors")))};
                // 
                // m_maxButton
                // 
                resources.ApplyResources(this.m_maxButton, "m_maxButton");
                this.m_buttonExtender.SetDefaultBackdrop(this.m_maxButton, true);
                this.buttonExtender.SetDefaultBackdrop(this.m_maxButton, false);
                this.checkboxExtender.SetDefaultBackdrop(this.m_maxButton, false);
                this.m_maxButton.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("m_maxButton.TextColors")))};
                // 
                // m_restoreButton
                // 
                this.m_buttonExtender.SetDefaultBackdrop(this.m_restoreButton, false);
                this.checkboxExtender.SetDefaultBackdrop(this.m_restoreButton, false);
                resources.ApplyResources(this.m_restoreButton, "m_restoreButton");
                this.m_restoreButton.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("m_restoreButton.TextColors")))};
                // 
                // m_helpButton
                // 
                resources.ApplyResources(this.m_helpButton, "m_helpButton");
                this.m_buttonExtender.SetDefaultBackdrop(this.m_helpButton, true);
                this.buttonExtender.SetDefaultBackdrop(this.m_helpButton, false);
                this.checkboxExtender.SetDefaultBackdrop(this.m_helpButton, false);
                this.m_helpButton.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("m_helpButton.TextColors")))};
                // 
                // m_iconButton
                // 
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
                this.gradientPanel.Controls.Add(this.chkBox);
                this.gradientPanel.Controls.Add(this.detailsButton);
                this.gradientPanel.Controls.Add(this.messageLabel);
                resources.ApplyResources(this.gradientPanel, "gradientPanel");
                this.gradientPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
                this.gradientPanel.Name = "gradientPanel";
                // 
                // chkBox
                // 
                resources.ApplyResources(this.chkBox, "chkBox");
                this.chkBox.CheckImageStrip = MediaManager.Properties.Resources.CheckBoxChecks;
                this.chkBox.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
                this.chkBox.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
                this.checkboxExtender.SetDefaultBackdrop(this.chkBox, true);
                this.m_buttonExtender.SetDefaultBackdrop(this.chkBox, false);
                this.buttonExtender.SetDefaultBackdrop(this.chkBox, false);
                this.chkBox.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
                this.chkBox.Name = "chkBox";
                this.chkBox.TabStop = false;
                this.chkBox.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("chkBox.TextColors"))),
                ((System.Drawing.Color)(resources.GetObject("chkBox.TextColors1"))),
                ((System.Drawing.Color)(resources.GetObject("chkBox.TextColors2"))),
                ((System.Drawing.Color)(resources.GetObject("chkBox.TextColors3")))};
                this.chkBox.UseVisualStyleBackColor = false;
                // 
                // detailsButton
                // 
                resources.ApplyResources(this.detailsButton, "detailsButton");
                this.detailsButton.BackdropImageStrip = MediaManager.Properties.Resources.Button_Backgrounds;
                this.detailsButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
                this.detailsButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
                this.m_buttonExtender.SetDefaultBackdrop(this.detailsButton, false);
                this.buttonExtender.SetDefaultBackdrop(this.detailsButton, true);
                this.checkboxExtender.SetDefaultBackdrop(this.detailsButton, false);
                this.detailsButton.EdgeBottom = 12;
                this.detailsButton.EdgeLeft = 6;
                this.detailsButton.EdgeRight = 9;
                this.detailsButton.EdgeTop = 8;
                this.detailsButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
                this.detailsButton.Name = "detailsButton";
                this.detailsButton.PadBottom = 2;
                this.detailsButton.PadRight = 2;
                this.detailsButton.TabStop = false;
                this.detailsButton.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("detailsButton.TextColors"))),
                ((System.Drawing.Color)(resources.GetObject("detailsButton.TextColors1"))),
                ((System.Drawing.Color)(resources.GetObject("detailsButton.TextColors2"))),
                ((System.Drawing.Color)(resources.GetObject("detailsButton.TextColors3"))),
                ((System.Drawing.Color)(resources.GetObject("detailsButton.TextColors4"))),
                ((System.Drawing.Color)(resources.GetObject("detailsButton.TextColors5"))),
                ((System.Drawing.Color)(resources.GetObject("detailsButton.TextColors6"))),
                ((System.Drawing.Color)(resources.GetObject("detailsButton.TextColors7")))};
                this.detailsButton.UseVisualStyleBackColor = false;
                // 
                // messageLabel
                // 
                resources.ApplyResources(this.messageLabel, "messageLabel");
                this.messageLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
                this.messageLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
                this.m_buttonExtender.SetDefaultBackdrop(this.messageLabel, false);
                this.buttonExtender.SetDefaultBackdrop(this.messageLabel, false);
                this.checkboxExtender.SetDefaultBackdrop(this.messageLabel, false);
                this.messageLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
                this.messageLabel.Name = "messageLabel";
                this.messageLabel.TabStop = false;
                this.messageLabel.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("messageLabel.TextColors")))};
                this.messageLabel.UseVisualStyleBackColor = false;
                // 
                // checkboxExtender
                // 
                this.checkboxExtender.ImageStrip = MediaManager.Properties.Resources.CheckBoxBackground;
                this.checkboxExtender.TextColors = new System.Drawing.Color[] {
                ((System.Drawing.Color)(resources.GetObject("checkboxExtender.TextColors"))),
                ((System.Drawing.Color)(resources.GetObject("checkboxExtender.TextColors1"))),
                ((System.Drawing.Color)(resources.GetObject("checkboxExtender.TextColors2"))),
                ((System.Drawing.Color)(resources.GetObject("checkboxExtender.TextColors3")))};
                // 
                // buttonExtender
                // 
                this.buttonExtender.EdgeBottom = 12;
                this.buttonExtender.EdgeLeft = 6;
                this.buttonExtender.EdgeRight = 9;
                this.buttonExtender.EdgeTop = 8;
                this.buttonExtender.ImageStrip = MediaManager.Properties.Resources.Button_Backgrounds;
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
                // SNMessageBoxFormOld
                // 
                resources.ApplyResources(this, "$this");
                this.ControlBox = false;
                this.Controls.Add(this.gradientPanel);
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
                this.HelpButton = false;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = "SNMessageBoxFormOld";
                this.ShowIcon = false;
                this.TopMost = true;
                ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).EndInit();
                this.m_titlePanel.ResumeLayout(false);
                this.gradientPanel.ResumeLayout(false);
                ((System.ComponentModel.ISupportInitialize)(this.checkboxExtender)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).EndInit();
                this.ResumeLayout(false);

            }
        #endregion

        #region Properties
        /// <summary>
        /// Setting this after construction replaces the text but leaves the label size computed by
        /// InitPositions.
        /// </summary>
        public string Message
        {
            get
            {
                return this.messageLabel.Text;
            }
            set
            {
                this.messageLabel.Text = value;
            }
        }

        /// <summary>
        /// Changing this after the icon has been painted has no visible effect, because
        /// snPanel1_Paint keeps the cached m_paintIcon.
        /// </summary>
        public SNMessageBoxIcon SNMessageBoxIcon
        {
            get
            {
                return m_mbci;
            }
            set
            {
                m_mbci = value;
            }
        }

        /// <summary>
        /// Read-only; only myButton_Click changes it, so it stays Cancel until a recognised button
        /// is clicked.
        /// </summary>
        public SNMessageBoxResult SNMessageBoxResult
        {
            get
            {
                return this.m_result;
            }
        }

        /// <summary>
        /// Reads and writes the checkbox state even when the checkbox is hidden because ChkBoxOn
        /// was not set.
        /// </summary>
        public bool Checked
        {
            get
            {
                return this.chkBox.Checked;
            }
            set
            {
                this.chkBox.Checked = value;
            }
        }

        #endregion

        #region Message Box Methods
        /// <summary>
        /// Gets the SystemIcon from the passed in icon type.
        /// </summary>
        /// <param name="iconType">The SNMessageBoxIcon typed icon that is to be retrieved.</param>
        /// <returns>SystemIcon object that represents the icon from the SNMessageBoxIcon type.</returns>
        private Icon GetIcon(SNMessageBoxIcon iconType)
        {
            // Stays null for any icon type not listed below, which the paint handler treats as no
            // icon.
            Icon icon = null;

            switch (iconType)
            {
                case SNMessageBoxIcon.Asterisk:
                    icon = SystemIcons.Asterisk;
                    break;
                case SNMessageBoxIcon.Warning:
                    icon = SystemIcons.Warning;
                    break;
                case SNMessageBoxIcon.Exclamation:
                    icon = SystemIcons.Exclamation;
                    break;
                case SNMessageBoxIcon.Hand:
                    icon = SystemIcons.Hand;
                    break;
                case SNMessageBoxIcon.Question:
                    icon = SystemIcons.Question;
                    break;
                case SNMessageBoxIcon.Information:
                    icon = SystemIcons.Information;
                    break;
                case SNMessageBoxIcon.Error:
                    icon = SystemIcons.Error;
                    break;
            }

            return icon;
        }

        /// <summary>
        /// Does a logical arrangement of the form.
        /// </summary>
        private void InitPositions()
        {
            // Reading Handle forces the window handle to exist so Graphics.FromHwnd can measure
            // text against it before the form is shown.
            IntPtr hwnd = this.Handle;

            using (Graphics g = Graphics.FromHwnd(hwnd))
            {
                // Minimum client size; the label height and form width are raised to fit at least
                // this.
                Size defaultFormSize = new Size(462, 102);
                // Starts as just the two margins per axis (16x16); the label and bottom rows are
                // added to the height later, and the width is replaced outright.
                Size defaultBorderSize = new Size(BORDER_WIDTH * 2, BORDER_HEIGHT * 2);

                // Caps come from the primary screen, whatever screen the form later appears on.
                Rectangle primaryScreenSize = Screen.PrimaryScreen.Bounds;

                Size maxFormSize = new Size(primaryScreenSize.Width, Screen.PrimaryScreen.Bounds.Height);

                //Limit the maximum width of the form
                if ((m_mode & SNMessageBoxMode.DetailsButton) == SNMessageBoxMode.DetailsButton)
                {
                    // Adding 0.5 before the int cast rounds to nearest, e.g. 1366 * 0.375 = 512.25
                    // gives 512.
                    maxFormSize.Width = (int)(maxFormSize.Width * MAX_DETAILS_HORZ_RATIO + 0.5);
                    maxFormSize.Height = (int)(maxFormSize.Height * MAX_DETAILS_VERT_RATIO + 0.5);
                }
                else
                {
                    maxFormSize.Width = (int)(maxFormSize.Width * MAX_NORM_HORZ_RATIO + 0.5);
                    maxFormSize.Height = (int)(maxFormSize.Height * MAX_NORM_VERT_RATIO + 0.5);
                }

                //first size the message label
                int width = maxFormSize.Width
                            - BORDER_WIDTH * 2
                            - rectIcon.Width
                            - HORZ_SPACING;
                // Wraps the message to the width left after both margins, the icon and the gap;
                // with a 720 cap that is 720 - 16 - 32 - 8 = 664 px.
                SizeF messageSize = g.MeasureString(
                                           this.messageLabel.Text,
                                           this.messageLabel.Font,
                                           width);
                // ToSize truncates the fractional size, which the later one-pixel width bump
                // partly offsets.
                Size messageLabelSize = messageSize.ToSize();

                // get bottom controls position
                int bottomControlsHeight = this.detailsButton.Height + VERT_SPACING;
                // With the checkbox on, its row height is reserved and the label is widened so the
                // checkbox, which later takes the label's width, can show its text.
                if ((m_mode & SNMessageBoxMode.ChkBoxOn) == SNMessageBoxMode.ChkBoxOn)
                {
                    bottomControlsHeight += this.chkBox.Height + VERT_SPACING;
                    SizeF chkBoxSizeF = g.MeasureString(this.chkBox.Text,
                                                        this.chkBox.Font,
                                                        width);
                    Size chkBoxSize = chkBoxSizeF.ToSize();

                    // Example: checkbox text measuring 300 px against a 250 px label widens the
                    // label to 320 px.
                    if (chkBoxSize.Width + CHECKBOX_FUDGE > messageLabelSize.Width)
                    {
                        Size newSize = chkBoxSizeF.ToSize();
                        messageLabelSize.Width = newSize.Width
                                                    + CHECKBOX_FUDGE;
                    }
                }

                // fix up sizes if something is out of spec
                // add in a signle pixel width so we can have a few lines show up (Needs a bit more investigation why even without
                // monitoring the string size with width suplied the text doesn't fit properly some time).
                messageLabelSize.Width += 1;
                // The cap is applied first and the minimum second, so on a very small screen where
                // the two conflict the minimum wins; with 28 px of bottom rows the label is at
                // least 102 - 28 = 74 px tall.
                if (messageLabelSize.Height > maxFormSize.Height - bottomControlsHeight)
                    messageLabelSize.Height = maxFormSize.Height - bottomControlsHeight;
                if (messageLabelSize.Height < defaultFormSize.Height - bottomControlsHeight)
                    messageLabelSize.Height = defaultFormSize.Height - bottomControlsHeight;

                // position the label
                this.messageLabel.Location = new Point(rectIcon.Right + HORZ_SPACING, rectIcon.Top);
                // The label starts at the icon's top edge and sits HORZ_SPACING to the right of
                // it.
                this.messageLabel.Size = messageLabelSize;

                // fudge the height
                defaultBorderSize.Height += messageLabelSize.Height + bottomControlsHeight;


                // Counts a leading gap plus each button's width and trailing gap; three 75 px
                // buttons give 8 + 3 * 83 = 257 px.
                int buttonsTotalWidth = HORZ_SPACING;
                int numBtns = myButtons.Length;
                for (int i = 0; i < numBtns; i++)
                {
                    buttonsTotalWidth += myButtons[i].Width;
                    buttonsTotalWidth += HORZ_SPACING;
                }

                // The hidden details button still takes a slot in the width and in numBtns, so
                // centering leaves room for it.
                if ((m_mode & SNMessageBoxMode.DetailsButton) == SNMessageBoxMode.DetailsButton)
                {
                    buttonsTotalWidth += detailsButton.Width + HORZ_SPACING;
                    numBtns++;
                }

                //fudge the width
                if (buttonsTotalWidth < messageLabelSize.Width + BORDER_WIDTH * 2 + rectIcon.Width + HORZ_SPACING)
                {
                    // The message area needs label width plus both margins, icon and gap; the form
                    // takes whichever of that and the button row is wider.
                    defaultBorderSize.Width = messageLabelSize.Width + BORDER_WIDTH * 2 + rectIcon.Width + HORZ_SPACING;
                }
                else
                {
                    defaultBorderSize.Width = buttonsTotalWidth;
                }
                // Never narrower than the 462 px default.
                if (defaultBorderSize.Width < defaultFormSize.Width)
                    defaultBorderSize.Width = defaultFormSize.Width;
                // Over the cap: if the buttons cause it, the form may grow to 75% of the screen,
                // and past that each generated button loses reqWidth / numBtns + 1 px, but only
                // when that amount is less than the first button's width; e.g. 1500 - 1440 = 60
                // over with 5 slots shrinks each button by 13 px.
                if (defaultBorderSize.Width > maxFormSize.Width)
                {
                    if (buttonsTotalWidth > maxFormSize.Width)
                    {
                        int smallRes = (int)(Screen.PrimaryScreen.Bounds.Width
                                    * MAX_SMALL_RES_BTN_HORZ_RATIO + 0.5);
                        if (buttonsTotalWidth < smallRes)
                        {
                            defaultBorderSize.Width = buttonsTotalWidth;
                        }
                        else
                        {
                            defaultBorderSize.Width = smallRes;
                            int reqWidth = buttonsTotalWidth - smallRes;
                            if (reqWidth / numBtns + 1 < myButtons[0].Width)
                            {
                                for (int i = 0; i < myButtons.Length; i++)
                                {
                                    // Only the generated buttons shrink; the divisor still counts
                                    // the details slot when DetailsButton is set.
                                    myButtons[i].Width -= reqWidth / numBtns + 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The message set the width, so clamp to the cap; the label was already
                        // measured to fit inside it.
                        defaultBorderSize.Width = maxFormSize.Width;
                    }
                }

                // Set client size
                this.ClientSize = defaultBorderSize;

                // position controlls
                double left = ClientSize.Width / 2.0;
                // Centers numBtns slots of detailsButton width plus gap around the client
                // midpoint, with +0.5 for rounding; a 462 px form with three 75 px slots starts at
                // 231 - 1.5 * 83 + 0.5 = 107.
                left = left - (numBtns / 2.0 * (detailsButton.Width + HORZ_SPACING)) + 0.5;
                int buttonsLeft = (int)left;
                // The button row sits one gap below the label's bottom.
                int buttonTop = messageLabel.Bottom + VERT_SPACING;

                // Tab order continues from the label through the buttons and then the details
                // button.
                int tabIndex = this.messageLabel.TabIndex;

                for (int i = 0; i < myButtons.Length; i++)
                {
                    myButtons[i].Top = buttonTop;
                    // Steps by each button's own width, so shrunk buttons pack closer than the
                    // slot width used for centering.
                    myButtons[i].Left = buttonsLeft + i * (myButtons[i].Width + HORZ_SPACING);
                    tabIndex++;
                    myButtons[i].TabIndex = tabIndex;
                }

                // The details button follows the last generated button on the same row; with an
                // empty myButtons this index would be out of range.
                detailsButton.Top = buttonTop;
                detailsButton.Left = HORZ_SPACING + myButtons[myButtons.Length - 1].Right;
                detailsButton.TabIndex = ++tabIndex;


                #region checkBox
                // The checkbox row sits below the button row, using the details button's bottom,
                // which shares the row top.
                this.chkBox.Top = this.detailsButton.Bottom + VERT_SPACING;

                SizeF chkszSizeF = g.MeasureString(this.chkBox.Text,
                                                   this.chkBox.Font,
                                                   defaultBorderSize.Width);
                Size chkszSize = chkszSizeF.ToSize();

                this.chkBox.Width = chkszSize.Width + CHECKBOX_FUDGE;
                // Left-aligned with the message label.
                this.chkBox.Left = rectIcon.Right + HORZ_SPACING;

                // The final width is the label's, which the earlier step widened to at least the
                // checkbox text plus CHECKBOX_FUDGE when the checkbox is on.
                this.chkBox.Width = messageLabel.Width;
                #endregion checkBox
            }//end using
        }

        /// <summary>
        /// Text is set even when hidden, so InitPositions always has a string to measure.
        /// </summary>
        private void InitCheckBox(string checkbox)
        {
            this.chkBox.Text = checkbox;
            this.chkBox.Visible = ((m_mode & SNMessageBoxMode.ChkBoxOn) == SNMessageBoxMode.ChkBoxOn);
        }

        /// <summary>
        /// Initializes the Buttons on the form.
        /// </summary>
        /// <param name="buttons">The SNMessageBoxButtons flag to indicate which buttons will be on the form.</param>
        private void InitButtons(SNMessageBoxButtons buttons)
        {
            // Each case sizes myButtons, clones the template with CreateButtons, then sets each
            // button's Name, which drives the click result, and its localized text. The first
            // button becomes AcceptButton for Enter and a cancel-like button becomes CancelButton
            // for Esc; SetDefaultButton can later change the accept button.
            switch (buttons)
            {
                case SNMessageBoxButtons.AbortRetryIgnore:

                    this.myButtons = new SNButton[3];
                    CreateButtons();
                    myButtons[0].Name = btnAbort;
                    myButtons[0].Text = ResourceMgr.Main.Localized("Abort");
                    myButtons[1].Name = btnRetry;
                    myButtons[1].Text = ResourceMgr.Main.Localized("Retry");
                    myButtons[2].Name = btnIgnore;
                    myButtons[2].Text = ResourceMgr.Main.Localized("Ignore");

                    // Enter selects Abort and Esc selects Ignore; all three buttons are taken out
                    // of the tab order.
                    AcceptButton = myButtons[0];
                    CancelButton = myButtons[2];
                    myButtons[2].TabStop = false;
                    myButtons[1].TabStop = false;
                    myButtons[0].TabStop = false;
                    ControlBox = false;
                    break;

                case SNMessageBoxButtons.OK:

                    this.myButtons = new SNButton[1];
                    CreateButtons();
                    myButtons[0].Name = btnOK;
                    myButtons[0].Text = ResourceMgr.Main.Localized("OK");

                    AcceptButton = myButtons[0];
                    // The single OK button answers both Enter and Esc.
                    CancelButton = myButtons[0];
                    myButtons[0].TabStop = false;
                    ControlBox = false;
                    break;
 
                case SNMessageBoxButtons.OKCancel:

                    this.myButtons = new SNButton[2];
                    CreateButtons();
                    myButtons[0].Name = btnOK;
                    myButtons[0].Text = ResourceMgr.Main.Localized("OK");
                    myButtons[1].Name = btnCancel;
                    myButtons[1].Text = ResourceMgr.Main.Localized("Cancel");

                    CancelButton = myButtons[1];
                    AcceptButton = myButtons[0];
                    myButtons[1].TabStop = false;
                    myButtons[0].TabStop = false;
                    ControlBox = false;
                    break;

                case SNMessageBoxButtons.RetryCancel:

                    this.myButtons = new SNButton[2];
                    CreateButtons();
                    myButtons[0].Name = btnRetry;
                    myButtons[0].Text = ResourceMgr.Main.Localized("Retry");
                    myButtons[1].Name = btnCancel;
                    myButtons[1].Text = ResourceMgr.Main.Localized("Cancel");

                    CancelButton = myButtons[1];
                    AcceptButton = myButtons[0];
                    myButtons[1].TabStop = false;
                    myButtons[0].TabStop = false;
                    ControlBox = false;
                    break;

                case SNMessageBoxButtons.YesNo:
                    this.myButtons = new SNButton[2];
                    CreateButtons();
                    myButtons[0].Name = btnYes;
                    myButtons[0].Text = ResourceMgr.Main.Localized("Yes");
                    myButtons[1].Name = btnNo;
                    myButtons[1].Text = ResourceMgr.Main.Localized("No");

                    CancelButton = myButtons[1];
                    AcceptButton = myButtons[0];
                    myButtons[1].TabStop = false;
                    myButtons[0].TabStop = false;
                    ControlBox = false;
                    break;

                case SNMessageBoxButtons.YesNoCancel:

                    this.myButtons = new SNButton[3];
                    CreateButtons();
                    myButtons[0].Name = btnYes;
                    myButtons[0].Text = ResourceMgr.Main.Localized("Yes");
                    myButtons[1].Name = btnNo;
                    myButtons[1].Text = ResourceMgr.Main.Localized("No");
                    myButtons[2].Name = btnCancel;
                    myButtons[2].Text = ResourceMgr.Main.Localized("Cancel");

                    AcceptButton = myButtons[0];
                    CancelButton = myButtons[2];
                    myButtons[2].TabStop = false;
                    myButtons[1].TabStop = false;
                    myButtons[0].TabStop = false;
                    ControlBox = false;
                    break;

                case SNMessageBoxButtons.YesNoDelete:

                    this.myButtons = new SNButton[3];
                    CreateButtons();
                    myButtons[0].Name = btnYes;
                    myButtons[0].Text = ResourceMgr.Main.Localized("Yes");
                    myButtons[1].Name = btnNo;
                    myButtons[1].Text = ResourceMgr.Main.Localized("No");
                    myButtons[2].Name = btnDelete;
                    myButtons[2].Text = ResourceMgr.Main.Localized("Delete");

                    AcceptButton = myButtons[0];
                    // Esc maps to No rather than Delete, so Delete needs an explicit click.
                    CancelButton = myButtons[1];
                    myButtons[2].TabStop = false;
                    myButtons[1].TabStop = false;
                    myButtons[0].TabStop = false;
                    ControlBox = false;
                    break;

                case SNMessageBoxButtons.YesNoNoToAllCancel:

                    this.myButtons = new SNButton[4];
                    CreateButtons();
                    myButtons[0].Name = btnYes;
                    myButtons[0].Text = ResourceMgr.Main.Localized("Yes");
                    myButtons[1].Name = btnNo;
                    myButtons[1].Text = ResourceMgr.Main.Localized("No");
                    myButtons[2].Name = btnNoToAll;
                    myButtons[2].Text = ResourceMgr.Main.Localized("NoToAll");
                    myButtons[3].Name = btnCancel;
                    myButtons[3].Text = ResourceMgr.Main.Localized("Cancel");


                    AcceptButton = myButtons[0];
                    // Esc maps to Cancel, the last of the four buttons.
                    CancelButton = myButtons[3];
                    myButtons[3].TabStop = false;
                    myButtons[2].TabStop = false;
                    myButtons[1].TabStop = false;
                    myButtons[0].TabStop = false;
                    ControlBox = false;
                    break;

                case SNMessageBoxButtons.YesYesToAllNoCancel:

                    this.myButtons = new SNButton[4];
                    CreateButtons();
                    myButtons[0].Name = btnYes;
                    myButtons[0].Text = ResourceMgr.Main.Localized("Yes");
                    myButtons[1].Name = btnYesToAll;
                    myButtons[1].Text = ResourceMgr.Main.Localized("YesToAll");
                    myButtons[2].Name = btnNo;
                    myButtons[2].Text = ResourceMgr.Main.Localized("No");
                    myButtons[3].Name = btnCancel;
                    myButtons[3].Text = ResourceMgr.Main.Localized("Cancel");

                    AcceptButton = myButtons[0];
                    CancelButton = myButtons[3];
                    myButtons[3].TabStop = false;
                    myButtons[2].TabStop = false;
                    myButtons[1].TabStop = false;
                    myButtons[0].TabStop = false;
                    ControlBox = false;
                    break;

                case SNMessageBoxButtons.YesYesToAllNoNoToAllCancel:

                    this.myButtons = new SNButton[5];
                    CreateButtons();
                    myButtons[0].Name = btnYes;
                    myButtons[0].Text = ResourceMgr.Main.Localized("Yes");
                    myButtons[1].Name = btnYesToAll;
                    myButtons[1].Text = ResourceMgr.Main.Localized("YesToAll");
                    myButtons[2].Name = btnNo;
                    myButtons[2].Text = ResourceMgr.Main.Localized("No");
                    myButtons[3].Name = btnNoToAll;
                    myButtons[3].Text = ResourceMgr.Main.Localized("NoToAll");
                    myButtons[4].Name = btnCancel;
                    myButtons[4].Text = ResourceMgr.Main.Localized("Cancel");

                    AcceptButton = myButtons[0];
                    // Esc maps to Cancel, the fifth button.
                    CancelButton = myButtons[4];
                    myButtons[4].TabStop = false;
                    myButtons[3].TabStop = false;
                    myButtons[2].TabStop = false;
                    myButtons[1].TabStop = false;
                    myButtons[0].TabStop = false;
                    ControlBox = false;
                    break;
            }
            // The details button is hidden in every mode; the new buttons join gradientPanel only
            // after all their properties are set.
            detailsButton.Hide();
            gradientPanel.Controls.AddRange(myButtons);
        }


        /// <summary>
        /// Fills every slot of myButtons with a new button styled from the designer-configured
        /// detailsButton, so restyling detailsButton in the designer restyles all generated
        /// buttons; myButtons must already be allocated.
        /// </summary>
        private void CreateButtons()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SNMessageBoxFormOld));
            for (int i=0; i<myButtons.Length; i++)
            {
                myButtons[i] = new SNButton();
                myButtons[i].BackColor = detailsButton.BackColor;
                myButtons[i].BackdropImageStrip = this.detailsButton.BackdropImageStrip;
                myButtons[i].BackgroundImage = detailsButton.BackgroundImage;
                myButtons[i].EdgeBottom = detailsButton.EdgeBottom;
                myButtons[i].EdgeLeft = detailsButton.EdgeLeft;
                myButtons[i].EdgeRight = detailsButton.EdgeRight;
                myButtons[i].EdgeTop = detailsButton.EdgeTop;
                myButtons[i].FlatStyle = detailsButton.FlatStyle;
                myButtons[i].Font = detailsButton.Font;
                myButtons[i].ForeColor = detailsButton.ForeColor;
                myButtons[i].Image = detailsButton.Image;
                myButtons[i].ImageAlign = detailsButton.ImageAlign;
                myButtons[i].ImageIndex = detailsButton.ImageIndex;
                myButtons[i].ImeMode = detailsButton.ImeMode;
                // The copied location and size are placeholders that InitPositions overwrites.
                myButtons[i].Location = detailsButton.Location;
                myButtons[i].PadTop = this.detailsButton.PadTop;
                myButtons[i].PadBottom = this.detailsButton.PadBottom;
                myButtons[i].PadRight = this.detailsButton.PadRight;
                myButtons[i].PadLeft = this.detailsButton.PadLeft;
                myButtons[i].RightToLeft = detailsButton.RightToLeft;
                myButtons[i].Size = detailsButton.Size;
                myButtons[i].TextAlign = detailsButton.TextAlign;
                myButtons[i].TextColors = this.detailsButton.TextColors;
                // Word wrap is turned off so each label stays on one line, matching the fixed
                // button widths used by the layout.
                myButtons[i].WordWrap = false;
                myButtons[i].TextRenderingHint = this.detailsButton.TextRenderingHint;
                myButtons[i].Visible = true;
                // Every generated button shares one handler, which tells them apart by Name.
                myButtons[i].Click += new System.EventHandler(this.myButton_Click);
            }
        }

        /// <summary>
        /// Maps the clicked button's Name to a result; a name matching no case leaves m_result
        /// unchanged, and the form closes either way.
        /// </summary>
        private void myButton_Click(object sender, System.EventArgs e)
        {
            Button btn = (Button)sender;
            switch(btn.Name)
            {
                case btnAbort:
                    this.m_result = SNMessageBoxResult.Abort;
                    break;
                case btnRetry:
                    this.m_result = SNMessageBoxResult.Retry;
                    break;
                case btnIgnore:
                    this.m_result = SNMessageBoxResult.Ignore;
                    break;
                case btnOK:
                    this.m_result = SNMessageBoxResult.OK;
                    break;
                case btnYes:
                    this.m_result = SNMessageBoxResult.Yes;
                    break;
                case btnNo:
                    this.m_result = SNMessageBoxResult.No;
                    break;
                case btnCancel:
                    this.m_result = SNMessageBoxResult.Cancel;
                    break;
                case btnYesToAll:
                    this.m_result = SNMessageBoxResult.YesToAll;
                    break;
                case btnNoToAll:
                    this.m_result = SNMessageBoxResult.NoToAll;
                    break;
                case btnDelete:
                    this.m_result = SNMessageBoxResult.Delete;
                    break;
            }
            // Closing ends the dialog; the outcome remains readable through the SNMessageBoxResult
            // property.
            Close();
        }

        /// <summary>
        /// Sets the default button for the form.
        /// </summary>
        /// <param name="defaultButton">The SNMessageBoxDefaultButton which is to be the default button (button1, button2, button3).</param>
        public void SetDefaultButton(SNMessageBoxDefaultButton defaultButton)
        {
            // Starts from the hidden details button, so a requested index beyond the number of
            // buttons, such as button3 on OKCancel, leaves it as AcceptButton and does not move
            // focus.
            AcceptButton = detailsButton;
            switch (defaultButton)
            {
                case SNMessageBoxDefaultButton.button1:
                    if (myButtons.Length > 0)
                    {
                        AcceptButton = myButtons[0];
                        // Setting ActiveControl also gives the chosen button initial focus.
                        ActiveControl = myButtons[0];
                    }
                    break;
                case SNMessageBoxDefaultButton.button2:
                    if (myButtons.Length > 1)
                    {
                        AcceptButton = myButtons[1];
                        ActiveControl = myButtons[1];
                    }
                    break;
                case SNMessageBoxDefaultButton.button3:
                    if (myButtons.Length > 2)
                    {
                        AcceptButton = myButtons[2];
                        ActiveControl = myButtons[2];
                    }
                    break;
                case SNMessageBoxDefaultButton.button4:
                    if (myButtons.Length > 3)
                    {
                        AcceptButton = myButtons[3];
                        ActiveControl = myButtons[3];
                    }
                    break;
                case SNMessageBoxDefaultButton.button5:
                    if (myButtons.Length > 4)
                    {
                        AcceptButton = myButtons[4];
                        ActiveControl = myButtons[4];
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the appropriate options on the form from the passed in MessageBoxOptions.
        /// </summary>
        /// <param name="options">The MessageBoxOptions that are to be set on the form.</param>
        public void SetOptions(MessageBoxOptions options)
        {
            // Each option takes effect only when it is the whole value passed; a value combining
            // RightAlign and RtlReading matches neither comparison.
            if (options == MessageBoxOptions.RightAlign)
            {
                this.messageLabel.TextAlign = ContentAlignment.TopRight;
            }
            if (options == MessageBoxOptions.RtlReading)
            {
                this.messageLabel.RightToLeft = RightToLeft.Yes;
            }
        }

        private void detailsLabel_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C)
            {
            }
        }



        #endregion
    }
}
