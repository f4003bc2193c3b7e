/*
 * Shows a skinned message box with a title, a message, an optional icon, an optional checkbox and
 * up to five buttons, and records which button the user chose. Each constructor first builds the
 * controls in InitializeComponent, then SkinColorSetup replaces their colors from the resources,
 * then InitButtons gives the buttons their names, captions, grid cells and Accept/Cancel roles,
 * and InitCheckBox shows or hides the checkbox according to the mode. When a button is clicked,
 * myButton_Click maps the button's Name back to a result, stores it in m_result, sets DialogResult
 * and closes the form. SetDefaultButton and SetOptions are meant to be called after construction,
 * and the result and checkbox state can be read afterwards through the properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Web.UI;
using System.Xml.Serialization;

using MediaManager.Dialogs;
using MediaManager.GUI;
namespace MediaManager.Dialogs
{
    /// <summary>
    /// Builds on SNForm, whose members m_captionButton, m_buttonExtender, m_titlePanel and
    /// NonClientAreaPaint are used here without being declared in this class.
    /// </summary>
    public class SNMessageBoxForm : SNForm
    {
        #region fields

        /// <summary>
        /// These names are the link between InitButtons and myButton_Click: InitButtons writes one
        /// of them into a button's Name, and the click handler switches on that Name. They must
        /// stay const so they can be used as switch case labels.
        /// </summary>
        private const string btnAbort = "btnAbort";
        private const string btnRetry = "btnRetry";
        private const string btnIgnore = "btnIgnore";
        private const string btnOK = "btnOK";
        private const string btnYes = "btnYes";
        private const string btnNo = "btnNo";
        private const string btnCancel = "btnCancel";
        private const string btnYesToAll = "btnYesToAll";
        private const string btnNoToAll = "btnNoToAll";
        private const string btnDelete = "btnDelete";

        /// <summary>
        /// Starts as Cancel and is changed only by myButton_Click. It therefore stays Cancel if the
        /// form closes without one of the named buttons being clicked.
        /// </summary>
        private MediaManager.Dialogs.SNMessageBoxResult m_result = MediaManager.Dialogs.SNMessageBoxResult.Cancel;
        /// <summary>
        /// Only bit 0 is read, in InitCheckBox, so it must be assigned before InitCheckBox runs.
        /// </summary>
        private MediaManager.Dialogs.SNMessageBoxMode m_mode;
        /// <summary>
        /// Holds the icon enum given to the first constructor. The Image constructor never assigns
        /// it, so it keeps the enum's default value there.
        /// </summary>
        private MediaManager.Dialogs.SNMessageBoxIcon m_mbci;

        private SNPanel gradientPanel;
        private SNLabel messageLabel;
        /// <summary>
        /// Supplies the checkbox backdrop strip and its four text colors. SkinColorSetup overwrites
        /// entries 0 to 3.
        /// </summary>
        private GUI.SNButtonExtender checkboxExtender;
        /// <summary>
        /// Supplies the button backdrop strip, edges and eight text colors. SkinColorSetup
        /// overwrites entries 0 to 7.
        /// </summary>
        private GUI.SNButtonExtender buttonExtender;
        private GUI.SNCheckBox chkBox;
        private SNPanel upperPanel;
        private System.Windows.Forms.TableLayoutPanel messagePanel;
        private SNButton iconButton;
        private SNPanel lowerPanel;
        private System.Windows.Forms.TableLayoutPanel buttonPanel;
        /// <summary>
        /// The designer places the five button slots in columns 0 to 4 of buttonPanel. InitButtons
        /// reuses, renames and repositions them for the requested button set.
        /// </summary>
        private SNButton button1;
        private SNButton button2;
        private SNButton button3;
        private SNButton button4;
        private SNButton button5;
        private SNPanel iconPanel;
        private System.Windows.Forms.TableLayoutPanel checkboxPanel;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.TableLayoutPanel separationPanel;

        #endregion
        #region util
        /// <summary>
        /// Must run after InitializeComponent, because it writes into TextColors arrays that
        /// InitializeComponent allocates. It is skipped in DesignMode so the designer keeps its
        /// resource colors.
        /// </summary>
        private void SkinColorSetup()
        {
            if (!this.DesignMode)
            {
                this.BackColor = MediaManager.Properties.Resources.Skin_Dialog_BackColor;
                this.ForeColor = MediaManager.Properties.Resources.Skin_Dialog_TextColor;
                messageLabel.ForeColor = MediaManager.Properties.Resources.Skin_Dialog_TextColor;

                // Writes indices 0 to 7, which relies on the eight-entry array that
                // InitializeComponent assigns to buttonExtender. A shorter array would throw
                // IndexOutOfRangeException.
                buttonExtender.TextColors[0] = MediaManager.Properties.Resources.Skin_Button_TextColor1;
                buttonExtender.TextColors[1] = MediaManager.Properties.Resources.Skin_Button_TextColor2;
                buttonExtender.TextColors[2] = MediaManager.Properties.Resources.Skin_Button_TextColor3;
                buttonExtender.TextColors[3] = MediaManager.Properties.Resources.Skin_Button_TextColor4;
                buttonExtender.TextColors[4] = MediaManager.Properties.Resources.Skin_Button_TextColor5;
                buttonExtender.TextColors[5] = MediaManager.Properties.Resources.Skin_Button_TextColor6;
                buttonExtender.TextColors[6] = MediaManager.Properties.Resources.Skin_Button_TextColor7;
                buttonExtender.TextColors[7] = MediaManager.Properties.Resources.Skin_Button_TextColor8;


                // All four checkbox color entries receive the same dialog text color, so the
                // checkbox text uses one color in every slot.
                checkboxExtender.TextColors[0] = MediaManager.Properties.Resources.Skin_Dialog_TextColor;
                checkboxExtender.TextColors[1] = MediaManager.Properties.Resources.Skin_Dialog_TextColor;
                checkboxExtender.TextColors[2] = MediaManager.Properties.Resources.Skin_Dialog_TextColor;
                checkboxExtender.TextColors[3] = MediaManager.Properties.Resources.Skin_Dialog_TextColor;

                // The title bar colors are replaced only when NonClientAreaPaint is true. Slots 0
                // to 2 get the active title color and slot 3 gets the inactive one, matching the
                // four-entry array built in InitializeComponent.
                if (NonClientAreaPaint)
                {

                    this.m_captionButton.ForeColor = MediaManager.Properties.Resources.Skin_TitleBar_TextColor;
                    this.m_captionButton.TextColors[0] = MediaManager.Properties.Resources.Skin_TitleBar_TextColor;
                    this.m_captionButton.TextColors[1] = MediaManager.Properties.Resources.Skin_TitleBar_TextColor;
                    this.m_captionButton.TextColors[2] = MediaManager.Properties.Resources.Skin_TitleBar_TextColor;
                    this.m_captionButton.TextColors[3] = MediaManager.Properties.Resources.Skin_Titlebar_InactiveTextColor;
                }
            }
        }
        #endregion util

        #region creator
        /// <summary>
        /// Constructs the dialog from an icon enum. The order matters: controls must exist before
        /// skinning, and m_mode must be set before InitCheckBox reads it.
        /// </summary>
        public SNMessageBoxForm(string text, string title, string checkbox, SNMessageBoxButtons buttons, SNMessageBoxIcon icon, SNMessageBoxMode mode)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            this.SkinColorSetup();

            this.Text = title;
            this.messageLabel.Text = text;
            this.m_mode = mode;
            this.InitButtons(buttons);

            // GetIcon returns null for any enum value without a case. In that case the icon button
            // is hidden, but iconPanel itself stays in the layout.
            Icon messageIcon = GetIcon(icon);

            // For example, Question maps to SystemIcons.Question, which is turned into a bitmap
            // for the button image.
            if (messageIcon != null)
                this.iconButton.Image = messageIcon.ToBitmap();
            else
                this.iconButton.Visible = false;

            this.InitCheckBox(checkbox);
            m_mbci = icon;
        }

        /// <summary>
        /// Same setup as the other constructor, but the caller supplies the image directly and
        /// m_mbci is left unset.
        /// </summary>
        public SNMessageBoxForm(string text, string title, string checkbox, SNMessageBoxButtons buttons, Image icon, SNMessageBoxMode mode)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            this.SkinColorSetup();

            this.Text = title;
            this.messageLabel.Text = text;
            this.m_mode = mode;
            this.InitButtons(buttons);

             // A null image hides the icon button instead of keeping the designer's placeholder
             // image.
             if (icon != null)
                this.iconButton.Image = icon;
            else
                this.iconButton.Visible = false;

            this.InitCheckBox(checkbox);
        }
        #endregion creator

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal. base.Dispose runs in
            // both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SNMessageBoxForm));
            this.gradientPanel = new MediaManager.GUI.SNPanel();
            this.separationPanel = new System.Windows.Forms.TableLayoutPanel();
            this.upperPanel = new MediaManager.GUI.SNPanel();
            this.messagePanel = new System.Windows.Forms.TableLayoutPanel();
            this.iconPanel = new MediaManager.GUI.SNPanel();
            this.iconButton = new MediaManager.GUI.SNButton();
            this.messageLabel = new MediaManager.GUI.SNLabel();
            this.lowerPanel = new MediaManager.GUI.SNPanel();
            this.buttonPanel = new System.Windows.Forms.TableLayoutPanel();
            this.button1 = new MediaManager.GUI.SNButton();
            this.button2 = new MediaManager.GUI.SNButton();
            this.button3 = new MediaManager.GUI.SNButton();
            this.button4 = new MediaManager.GUI.SNButton();
            this.button5 = new MediaManager.GUI.SNButton();
            this.checkboxPanel = new System.Windows.Forms.TableLayoutPanel();
            this.chkBox = new MediaManager.GUI.SNCheckBox();
            this.checkboxExtender = new MediaManager.GUI.SNButtonExtender();
            this.buttonExtender = new MediaManager.GUI.SNButtonExtender();
            ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).BeginInit();
            this.m_titlePanel.SuspendLayout();
            this.gradientPanel.SuspendLayout();
            this.separationPanel.SuspendLayout();
            this.upperPanel.SuspendLayout();
            this.messagePanel.SuspendLayout();
            this.iconPanel.SuspendLayout();
            this.lowerPanel.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            this.checkboxPanel.SuspendLayout();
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
            this.m_gripperButton.BackdropImageStrip = global::MediaManager.Properties.Resources.TitleBarGripper;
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
            this.m_buttonExtender.SetDefaultBackdrop(this.m_closeButton, true);
            this.buttonExtender.SetDefaultBackdrop(this.m_closeButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.m_closeButton, false);
            this.m_closeButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.TitleBar_Close;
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
            resources.ApplyResources(this.gradientPanel, "gradientPanel");
            this.gradientPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.gradientPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.gradientPanel.Controls.Add(this.separationPanel);
            this.gradientPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.gradientPanel.Name = "gradientPanel";
            // 
            // separationPanel
            // 
            resources.ApplyResources(this.separationPanel, "separationPanel");
            this.separationPanel.Controls.Add(this.upperPanel, 0, 0);
            this.separationPanel.Controls.Add(this.lowerPanel, 0, 1);
            this.separationPanel.Name = "separationPanel";
            // 
            // upperPanel
            // 
            resources.ApplyResources(this.upperPanel, "upperPanel");
            this.upperPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.upperPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.upperPanel.Controls.Add(this.messagePanel);
            this.upperPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.upperPanel.MaximumSize = new System.Drawing.Size(800, 600);
            this.upperPanel.Name = "upperPanel";
            // 
            // messagePanel
            // 
            resources.ApplyResources(this.messagePanel, "messagePanel");
            this.messagePanel.Controls.Add(this.iconPanel, 0, 0);
            this.messagePanel.Controls.Add(this.messageLabel, 1, 0);
            this.messagePanel.Name = "messagePanel";
            // 
            // iconPanel
            // 
            resources.ApplyResources(this.iconPanel, "iconPanel");
            this.iconPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.iconPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.iconPanel.Controls.Add(this.iconButton);
            this.iconPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.iconPanel.Name = "iconPanel";
            // 
            // iconButton
            // 
            resources.ApplyResources(this.iconButton, "iconButton");
            this.iconButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.iconButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.iconButton, false);
            this.checkboxExtender.SetDefaultBackdrop(this.iconButton, false);
            this.buttonExtender.SetDefaultBackdrop(this.iconButton, false);
            this.iconButton.Image = global::MediaManager.Properties.Resources.Status_CannotXferToDevice;
            this.iconButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.iconButton.Name = "iconButton";
            this.iconButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("iconButton.TextColors")))};
            // 
            // messageLabel
            // 
            resources.ApplyResources(this.messageLabel, "messageLabel");
            this.messageLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.messageLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.messageLabel, false);
            this.checkboxExtender.SetDefaultBackdrop(this.messageLabel, false);
            this.buttonExtender.SetDefaultBackdrop(this.messageLabel, false);
            this.messageLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.messageLabel.MaximumSize = new System.Drawing.Size(450, 0);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.TabStop = false;
            this.messageLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("messageLabel.TextColors")))};
            this.messageLabel.UseVisualStyleBackColor = false;
            // 
            // lowerPanel
            // 
            resources.ApplyResources(this.lowerPanel, "lowerPanel");
            this.lowerPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.lowerPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.lowerPanel.Controls.Add(this.buttonPanel);
            this.lowerPanel.Controls.Add(this.checkboxPanel);
            this.lowerPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.lowerPanel.Name = "lowerPanel";
            // 
            // buttonPanel
            // 
            resources.ApplyResources(this.buttonPanel, "buttonPanel");
            this.buttonPanel.Controls.Add(this.button1, 0, 0);
            this.buttonPanel.Controls.Add(this.button2, 1, 0);
            this.buttonPanel.Controls.Add(this.button3, 2, 0);
            this.buttonPanel.Controls.Add(this.button4, 3, 0);
            this.buttonPanel.Controls.Add(this.button5, 4, 0);
            this.buttonPanel.Name = "buttonPanel";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.BackdropImageStrip = global::MediaManager.Properties.Resources.Button_Backgrounds;
            this.button1.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.button1.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.button1, false);
            this.buttonExtender.SetDefaultBackdrop(this.button1, true);
            this.checkboxExtender.SetDefaultBackdrop(this.button1, false);
            this.button1.EdgeBottom = 12;
            this.button1.EdgeLeft = 6;
            this.button1.EdgeRight = 9;
            this.button1.EdgeTop = 8;
            this.button1.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.button1.MaximumSize = new System.Drawing.Size(110, 0);
            this.button1.MinimumSize = new System.Drawing.Size(70, 0);
            this.button1.Name = "button1";
            this.button1.PadBottom = 2;
            this.button1.PadRight = 2;
            this.button1.TabStop = false;
            this.button1.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("button1.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("button1.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("button1.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("button1.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("button1.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("button1.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("button1.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("button1.TextColors7")))};
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.myButton_Click);
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.BackdropImageStrip = global::MediaManager.Properties.Resources.Button_Backgrounds;
            this.button2.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.button2.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.checkboxExtender.SetDefaultBackdrop(this.button2, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.button2, false);
            this.buttonExtender.SetDefaultBackdrop(this.button2, true);
            this.button2.EdgeBottom = 12;
            this.button2.EdgeLeft = 6;
            this.button2.EdgeRight = 9;
            this.button2.EdgeTop = 8;
            this.button2.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.button2.MaximumSize = new System.Drawing.Size(110, 0);
            this.button2.MinimumSize = new System.Drawing.Size(70, 0);
            this.button2.Name = "button2";
            this.button2.PadBottom = 2;
            this.button2.PadRight = 2;
            this.button2.TabStop = false;
            this.button2.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("button2.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("button2.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("button2.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("button2.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("button2.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("button2.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("button2.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("button2.TextColors7")))};
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Click += new System.EventHandler(this.myButton_Click);
            // 
            // button3
            // 
            resources.ApplyResources(this.button3, "button3");
            this.button3.BackdropImageStrip = global::MediaManager.Properties.Resources.Button_Backgrounds;
            this.button3.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.button3.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.checkboxExtender.SetDefaultBackdrop(this.button3, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.button3, false);
            this.buttonExtender.SetDefaultBackdrop(this.button3, true);
            this.button3.EdgeBottom = 12;
            this.button3.EdgeLeft = 6;
            this.button3.EdgeRight = 9;
            this.button3.EdgeTop = 8;
            this.button3.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.button3.MaximumSize = new System.Drawing.Size(110, 0);
            this.button3.MinimumSize = new System.Drawing.Size(70, 0);
            this.button3.Name = "button3";
            this.button3.PadBottom = 2;
            this.button3.PadRight = 2;
            this.button3.TabStop = false;
            this.button3.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("button3.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("button3.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("button3.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("button3.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("button3.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("button3.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("button3.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("button3.TextColors7")))};
            this.button3.UseVisualStyleBackColor = false;
            this.button3.Click += new System.EventHandler(this.myButton_Click);
            // 
            // button4
            // 
            resources.ApplyResources(this.button4, "button4");
            this.button4.BackdropImageStrip = global::MediaManager.Properties.Resources.Button_Backgrounds;
            this.button4.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.button4.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.checkboxExtender.SetDefaultBackdrop(this.button4, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.button4, false);
            this.buttonExtender.SetDefaultBackdrop(this.button4, true);
            this.button4.EdgeBottom = 12;
            this.button4.EdgeLeft = 6;
            this.button4.EdgeRight = 9;
            this.button4.EdgeTop = 8;
            this.button4.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.button4.MaximumSize = new System.Drawing.Size(110, 0);
            this.button4.MinimumSize = new System.Drawing.Size(70, 0);
            this.button4.Name = "button4";
            this.button4.PadBottom = 2;
            this.button4.PadRight = 2;
            this.button4.TabStop = false;
            this.button4.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("button4.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("button4.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("button4.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("button4.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("button4.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("button4.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("button4.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("button4.TextColors7")))};
            this.button4.UseVisualStyleBackColor = false;
            this.button4.Click += new System.EventHandler(this.myButton_Click);
            // 
            // button5
            // 
            resources.ApplyResources(this.button5, "button5");
            this.button5.BackdropImageStrip = global::MediaManager.Properties.Resources.Button_Backgrounds;
            this.button5.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.button5.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.checkboxExtender.SetDefaultBackdrop(this.button5, false);
            this.m_buttonExtender.SetDefaultBackdrop(this.button5, false);
            this.buttonExtender.SetDefaultBackdrop(this.button5, true);
            this.button5.EdgeBottom = 12;
            this.button5.EdgeLeft = 6;
            this.button5.EdgeRight = 9;
            this.button5.EdgeTop = 8;
            this.button5.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.button5.MaximumSize = new System.Drawing.Size(110, 0);
            this.button5.MinimumSize = new System.Drawing.Size(70, 0);
            this.button5.Name = "button5";
            this.button5.PadBottom = 2;
            this.button5.PadRight = 2;
            this.button5.TabStop = false;
            this.button5.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("button5.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("button5.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("button5.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("button5.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("button5.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("button5.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("button5.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("button5.TextColors7")))};
            this.button5.UseVisualStyleBackColor = false;
            this.button5.Click += new System.EventHandler(this.myButton_Click);
            // 
            // checkboxPanel
            // 
            resources.ApplyResources(this.checkboxPanel, "checkboxPanel");
            this.checkboxPanel.Controls.Add(this.chkBox, 1, 0);
            this.checkboxPanel.Name = "checkboxPanel";
            // 
            // chkBox
            // 
            resources.ApplyResources(this.chkBox, "chkBox");
            this.chkBox.CheckImageStrip = global::MediaManager.Properties.Resources.CheckBoxChecks;
            this.chkBox.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.chkBox.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.m_buttonExtender.SetDefaultBackdrop(this.chkBox, false);
            this.buttonExtender.SetDefaultBackdrop(this.chkBox, false);
            this.checkboxExtender.SetDefaultBackdrop(this.chkBox, true);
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
            // checkboxExtender
            // 
            this.checkboxExtender.ImageStrip = global::MediaManager.Properties.Resources.CheckBoxBackground;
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
            // SNMessageBoxForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.gradientPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.HelpButton = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SNMessageBoxForm";
            this.ShowIcon = false;
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).EndInit();
            this.m_titlePanel.ResumeLayout(false);
            this.gradientPanel.ResumeLayout(false);
            this.gradientPanel.PerformLayout();
            this.separationPanel.ResumeLayout(false);
            this.separationPanel.PerformLayout();
            this.upperPanel.ResumeLayout(false);
            this.upperPanel.PerformLayout();
            this.messagePanel.ResumeLayout(false);
            this.messagePanel.PerformLayout();
            this.iconPanel.ResumeLayout(false);
            this.iconPanel.PerformLayout();
            this.lowerPanel.ResumeLayout(false);
            this.lowerPanel.PerformLayout();
            this.buttonPanel.ResumeLayout(false);
            this.buttonPanel.PerformLayout();
            this.checkboxPanel.ResumeLayout(false);
            this.checkboxPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkboxExtender)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Reads and writes the label text directly, so it can be changed after construction. The
        /// designer caps the label's width at 450.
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
        /// The setter only stores the enum. It does not change the image shown on iconButton.
        /// </summary>
        public MediaManager.Dialogs.SNMessageBoxIcon SNMessageBoxIcon
        {
            get
            {
                return this.m_mbci;
            }
            set
            {
                this.m_mbci = value;
            }
        }

        /// <summary>
        /// Read-only. Meaningful after the form has closed, and Cancel if no named button was
        /// clicked.
        /// </summary>
        public MediaManager.Dialogs.SNMessageBoxResult SNMessageBoxResult
        {
            get
            {
                return m_result;
            }
        }

        /// <summary>
        /// Works even when the checkbox is hidden, because it reads and writes chkBox directly.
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

        #region methods

        /// <summary>
        /// map SNMessageBoxIcon to a system Icon using the table below
        /// 
        /// MediaManager.Dialogs.SNMessageBoxIcon        SystemIcons
        /// ------------------------------------------------------------
        /// SNMessageBoxIcon.Asterisk                    Asterisk
        /// SNMessageBoxIcon.Warning                     Warning
        /// SNMessageBoxIcon.Exclamation                 Exclamation
        /// SNMessageBoxIcon.Hand                        Hand
        /// SNMessageBoxIcon.Question                    Question
        /// SNMessageBoxIcon.Information                 Information
        /// SNMessageBoxIcon.Error                       Error
        /// </summary>
        /// <param name="iconType">SNMessageBoxIcon to map</param>
        /// <returns>Icon</returns>
        private Icon GetIcon(MediaManager.Dialogs.SNMessageBoxIcon iconType)
        {
            // Stays null for any value not listed below, and the caller treats null as "no icon".
            Icon icon = null;

            switch (iconType)
            {
                case MediaManager.Dialogs.SNMessageBoxIcon.Asterisk:
                    icon = SystemIcons.Asterisk;
                    break;
                case MediaManager.Dialogs.SNMessageBoxIcon.Warning:
                    icon = SystemIcons.Warning;
                    break;
                case MediaManager.Dialogs.SNMessageBoxIcon.Exclamation:
                    icon = SystemIcons.Exclamation;
                    break;
                case MediaManager.Dialogs.SNMessageBoxIcon.Hand:
                    icon = SystemIcons.Hand;
                    break;
                case MediaManager.Dialogs.SNMessageBoxIcon.Question:
                    icon = SystemIcons.Question;
                    break;
                case MediaManager.Dialogs.SNMessageBoxIcon.Information:
                    icon = SystemIcons.Information;
                    break;
                case MediaManager.Dialogs.SNMessageBoxIcon.Error:
                    icon = SystemIcons.Error;
                    break;
            }

            return icon;
        }

        /// <summary>
        /// Visibility comes from bit 0 of the mode: for example, a mode value of 1 or 3 shows the
        /// checkbox, while 0 or 2 hides it. The text is set even when the checkbox stays hidden.
        /// </summary>
        private void InitCheckBox(string checkbox)
        {
            chkBox.Text = checkbox;
            chkBox.Visible = ((short)m_mode & 1) == 1;
        }

        /// <summary>
        /// For each button set, renames and relabels the slots in use, removes the unused slots
        /// from the panel, moves the remaining ones into centred cells, and picks the Accept
        /// (Enter) and Cancel (Escape) buttons. An enum value with no case leaves the designer
        /// names in place, so clicks on those buttons match no result name.
        /// </summary>
        private void InitButtons(MediaManager.Dialogs.SNMessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MediaManager.Dialogs.SNMessageBoxButtons.AbortRetryIgnore:
                    button1.Name = btnAbort;
                    button1.Text = ResourceMgr.Main.Localized("Abort");

                    button2.Name = btnRetry;
                    button2.Text = ResourceMgr.Main.Localized("Retry");

                    button3.Name = btnIgnore;
                    button3.Text = ResourceMgr.Main.Localized("Ignore");

                    // Removal takes the buttons out of the panel only. The fields still reference
                    // them, so SetDefaultButton can still name them.
                    buttonPanel.Controls.Remove(button4);
                    buttonPanel.Controls.Remove(button5);

                    // With three buttons, columns 1 to 3 of the five columns are used, which
                    // leaves column 0 and column 4 empty around them.
                    buttonPanel.SetCellPosition(button1, new TableLayoutPanelCellPosition(1, 0));
                    buttonPanel.SetCellPosition(button2, new TableLayoutPanelCellPosition(2, 0));
                    buttonPanel.SetCellPosition(button3, new TableLayoutPanelCellPosition(3, 0));


                    this.AcceptButton = button1;
                    // Escape presses Ignore, so the result is Ignore rather than Cancel.
                    this.CancelButton = button3;
                    break;
                case MediaManager.Dialogs.SNMessageBoxButtons.OK:
                    button1.Name = btnOK;
                    button1.Text = ResourceMgr.Main.Localized("OK");

                    buttonPanel.Controls.Remove(button2);
                    buttonPanel.Controls.Remove(button3);
                    buttonPanel.Controls.Remove(button4);
                    buttonPanel.Controls.Remove(button5);

                    // With a single button, column 2 is the middle of columns 0 to 4.
                    buttonPanel.SetCellPosition(button1, new TableLayoutPanelCellPosition(2, 0));

                    this.AcceptButton = button1;
                    // OK is both the accept and the cancel button, so Enter and Escape both yield
                    // OK.
                    this.CancelButton = button1;
                    break;
                case MediaManager.Dialogs.SNMessageBoxButtons.OKCancel:
                    button1.Name = btnOK;
                    button1.Text = ResourceMgr.Main.Localized("OK");

                    button2.Name = btnCancel;
                    button2.Text = ResourceMgr.Main.Localized("Cancel");

                    buttonPanel.Controls.Remove(button3);
                    buttonPanel.Controls.Remove(button4);
                    buttonPanel.Controls.Remove(button5);

                    // With two buttons, the grid is cut to four columns and columns 1 and 2 are
                    // used, which leaves one empty column on each side.
                    buttonPanel.ColumnCount = 4;

                    buttonPanel.SetCellPosition(button1, new TableLayoutPanelCellPosition(1, 0));
                    buttonPanel.SetCellPosition(button2, new TableLayoutPanelCellPosition(2, 0));

                    this.AcceptButton = button1;
                    this.CancelButton = button2;
                    break;
                case MediaManager.Dialogs.SNMessageBoxButtons.RetryCancel:
                    button1.Name = btnRetry;
                    button1.Text = ResourceMgr.Main.Localized("Retry");

                    button2.Name = btnCancel;
                    button2.Text = ResourceMgr.Main.Localized("Cancel");

                    buttonPanel.Controls.Remove(button3);
                    buttonPanel.Controls.Remove(button4);
                    buttonPanel.Controls.Remove(button5);

                    buttonPanel.ColumnCount = 4;
                    
                    buttonPanel.SetCellPosition(button1, new TableLayoutPanelCellPosition(1, 0));
                    buttonPanel.SetCellPosition(button2, new TableLayoutPanelCellPosition(2, 0));

                    this.AcceptButton = button1;
                    this.CancelButton = button2;
                    break;
                case MediaManager.Dialogs.SNMessageBoxButtons.YesNo:
                    button1.Name = btnYes;
                    button1.Text = ResourceMgr.Main.Localized("Yes");

                    button2.Name = btnNo;
                    button2.Text = ResourceMgr.Main.Localized("No");

                    buttonPanel.Controls.Remove(button3);
                    buttonPanel.Controls.Remove(button4);
                    buttonPanel.Controls.Remove(button5);

                    buttonPanel.ColumnCount = 4;

                    buttonPanel.SetCellPosition(button1, new TableLayoutPanelCellPosition(1, 0));
                    buttonPanel.SetCellPosition(button2, new TableLayoutPanelCellPosition(2, 0));

                    // Escape answers No, because this set has no Cancel button.
                    this.CancelButton = button2;
                    this.AcceptButton = button1;
                    break;
                case MediaManager.Dialogs.SNMessageBoxButtons.YesNoCancel:
                    button1.Name = btnYes;
                    button1.Text = ResourceMgr.Main.Localized("Yes");

                    button2.Name = btnNo;
                    button2.Text = ResourceMgr.Main.Localized("No");

                    button3.Name = btnCancel;
                    button3.Text = ResourceMgr.Main.Localized("Cancel");

                    buttonPanel.Controls.Remove(button4);
                    buttonPanel.Controls.Remove(button5);

                    buttonPanel.SetCellPosition(button1, new TableLayoutPanelCellPosition(1, 0));
                    buttonPanel.SetCellPosition(button2, new TableLayoutPanelCellPosition(2, 0));
                    buttonPanel.SetCellPosition(button3, new TableLayoutPanelCellPosition(3, 0));


                    this.AcceptButton = button1;
                    this.CancelButton = button3;
                    break;
                case MediaManager.Dialogs.SNMessageBoxButtons.YesNoDelete:
                    button1.Name = btnYes;
                    button1.Text = ResourceMgr.Main.Localized("Yes");

                    button2.Name = btnNo;
                    button2.Text = ResourceMgr.Main.Localized("No");

                    button3.Name = btnDelete;
                    button3.Text = ResourceMgr.Main.Localized("Delete");

                    buttonPanel.Controls.Remove(button4);
                    buttonPanel.Controls.Remove(button5);

                    buttonPanel.SetCellPosition(button1, new TableLayoutPanelCellPosition(1, 0));
                    buttonPanel.SetCellPosition(button2, new TableLayoutPanelCellPosition(2, 0));
                    buttonPanel.SetCellPosition(button3, new TableLayoutPanelCellPosition(3, 0));

                    this.AcceptButton = button1;
                    // Escape maps to No (button2), not to Delete.
                    this.CancelButton = button2;
                    break;
                case MediaManager.Dialogs.SNMessageBoxButtons.YesNoNoToAllCancel:
                    button1.Name = btnYes;
                    button1.Text = ResourceMgr.Main.Localized("Yes");

                    button2.Name = btnNo;
                    button2.Text = ResourceMgr.Main.Localized("No");

                    button3.Name = btnNoToAll;
                    button3.Text = ResourceMgr.Main.Localized("NoToAll");

                    button4.Name = btnCancel;
                    button4.Text = ResourceMgr.Main.Localized("Cancel");

                    buttonPanel.Controls.Remove(button5);
                    // With four buttons, they fill all four remaining columns, 0 to 3.
                    buttonPanel.ColumnCount = 4;

                    buttonPanel.SetCellPosition(button1, new TableLayoutPanelCellPosition(0, 0));
                    buttonPanel.SetCellPosition(button2, new TableLayoutPanelCellPosition(1, 0));
                    buttonPanel.SetCellPosition(button3, new TableLayoutPanelCellPosition(2, 0));
                    buttonPanel.SetCellPosition(button4, new TableLayoutPanelCellPosition(3, 0));

                    this.AcceptButton = button1;
                    this.CancelButton = button4;
                    break;
                case MediaManager.Dialogs.SNMessageBoxButtons.YesYesToAllNoCancel:
                    button1.Name = btnYes;
                    button1.Text = ResourceMgr.Main.Localized("Yes");

                    button2.Name = btnYesToAll;
                    button2.Text = ResourceMgr.Main.Localized("YesToAll");

                    button3.Name = btnNo;
                    button3.Text = ResourceMgr.Main.Localized("No");

                    button4.Name = btnCancel;
                    button4.Text = ResourceMgr.Main.Localized("Cancel");

                    buttonPanel.Controls.Remove(button5);
                    buttonPanel.ColumnCount = 4;

                    buttonPanel.SetCellPosition(button1, new TableLayoutPanelCellPosition(0, 0));
                    buttonPanel.SetCellPosition(button2, new TableLayoutPanelCellPosition(1, 0));
                    buttonPanel.SetCellPosition(button3, new TableLayoutPanelCellPosition(2, 0));
                    buttonPanel.SetCellPosition(button4, new TableLayoutPanelCellPosition(3, 0));

                    this.AcceptButton = button1;
                    this.CancelButton = button4;
                    break;
                case MediaManager.Dialogs.SNMessageBoxButtons.YesYesToAllNoNoToAllCancel:
                    button1.Name = btnYes;
                    button1.Text = ResourceMgr.Main.Localized("Yes");

                    button2.Name = btnYesToAll;
                    button2.Text = ResourceMgr.Main.Localized("YesToAll");

                    button3.Name = btnNo;
                    button3.Text = ResourceMgr.Main.Localized("No");

                    button4.Name = btnNoToAll;
                    button4.Text = ResourceMgr.Main.Localized("NoToAll");

                    button5.Name = btnCancel;
                    button5.Text = ResourceMgr.Main.Localized("Cancel");

                    // With five buttons, nothing is removed or moved: the designer's columns 0 to
                    // 4 are kept as they are.
                    this.AcceptButton = button1;
                    this.CancelButton = button5;
                    break;
            }
        }

        #endregion

        #region event handler

        /// <summary>
        /// Handles clicks from all five buttons. The result is chosen from the button's current
        /// Name, not from which slot was clicked, so it depends on the names InitButtons assigned.
        /// </summary>
        private void myButton_Click(Object sender, EventArgs e)
        {
            // The cast throws if the sender is not a Button. The handler is wired only to button1
            // to button5.
            Button btn = (Button)sender;

            // A Name that matches no case leaves m_result unchanged, for example Cancel when the
            // form was built with an unlisted button set.
            switch (btn.Name)
            {
                case btnAbort:
                    m_result = MediaManager.Dialogs.SNMessageBoxResult.Abort;
                    break;
                case btnRetry:
                    m_result = MediaManager.Dialogs.SNMessageBoxResult.Retry;
                    break;
                case btnIgnore:
                    m_result = MediaManager.Dialogs.SNMessageBoxResult.Ignore;
                    break;
                case btnOK:
                    m_result = MediaManager.Dialogs.SNMessageBoxResult.OK;
                    break;
                case btnYes:
                    m_result = MediaManager.Dialogs.SNMessageBoxResult.Yes;
                    break;
                case btnNo:
                    m_result = MediaManager.Dialogs.SNMessageBoxResult.No;
                    break;
                case btnCancel:
                    m_result = MediaManager.Dialogs.SNMessageBoxResult.Cancel;
                    break;
                case btnYesToAll:
                    m_result = MediaManager.Dialogs.SNMessageBoxResult.YesToAll;
                    break;
                case btnNoToAll:
                    m_result = MediaManager.Dialogs.SNMessageBoxResult.NoToAll;
                    break;
                case btnDelete:
                    m_result = MediaManager.Dialogs.SNMessageBoxResult.Delete;
                    break;
            }

            // The full result stays available through SNMessageBoxResult, while DialogResult
            // carries the result converted by SNMessageBox.
            this.DialogResult = SNMessageBox.DialogResultFromSNMessageBoxResult(m_result);

            this.Close();
        }

        /// <summary>
        /// Overrides the AcceptButton chosen by InitButtons and also gives the selected button
        /// focus, so call it after construction.
        /// </summary>
        public void SetDefaultButton(SNMessageBoxDefaultButton defaultButton)
        {
            // Resets to button1 first, so a value with no case leaves button1 as the accept button
            // without moving focus.
            this.AcceptButton = button1;

            switch (defaultButton)
            {
                case SNMessageBoxDefaultButton.button1:
                    this.AcceptButton = button1;
                    this.ActiveControl = button1;
                    break;
                case SNMessageBoxDefaultButton.button2:
                    this.AcceptButton = button2;
                    this.ActiveControl = button2;
                    break;
                case SNMessageBoxDefaultButton.button3:
                    this.AcceptButton = button3;
                    this.ActiveControl = button3;
                    break;
                case SNMessageBoxDefaultButton.button4:
                    this.AcceptButton = button4;
                    this.ActiveControl = button4;
                    break;
                case SNMessageBoxDefaultButton.button5:
                    this.AcceptButton = button5;
                    this.ActiveControl = button5;
                    break;
            }
        }

        /// <summary>
        /// Compares the options for equality rather than testing flags. RightAlign alone aligns the
        /// text top-right and RtlReading alone sets right-to-left reading; a combined value matches
        /// neither test and changes nothing.
        /// </summary>
        public void SetOptions(System.Windows.Forms.MessageBoxOptions options)
        {
            if (options == MessageBoxOptions.RightAlign)
                this.messageLabel.TextAlign = ContentAlignment.TopRight;

            if (options == MessageBoxOptions.RtlReading)
                this.messageLabel.RightToLeft = RightToLeft.Yes;
        }

        #endregion
    }
}
