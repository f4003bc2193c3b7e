/*
 * Runs a skinned dialog that shows a message, an optional icon and a text box, and hands back the
 * text typed there. The constructor builds the controls, applies skin colors from resources except
 * in design mode, and then creates a balloon tooltip tied to the window handle. Callers set the
 * title, message, image and starting text through the properties and switch TextValid to enable or
 * disable OK. ShowBalloonTip can show a hint under the text box. OK and Cancel carry DialogResult
 * OK and Cancel, and OK is also the AcceptButton.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using MediaManager.GUI;
using Sony.MediaSoftware.Tools;

#endregion

namespace MediaManager
{
	/// <summary>
	/// Dialog that asks the user to enter a line of text.
	/// </summary>
	public class RequestStringDlg : SNForm
	{
		protected MediaManager.GUI.SNPanel gradientPanel;
		protected SNLabel messageLabel;
		public  SNTextBoxTranslucent textInputBox;
		protected SNButtonExtender buttonExtender;
		protected SNButton okButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private SNLabel iconLabel;
		private SNButtonExtender labelExtender;
		protected SNButton cancelButton;

		protected Sony.MediaSoftware.Tools.BalloonToolTip m_balloonToolTip;
		/// <summary>
		/// Text the current tooltip object was created for; it is null until ShowBalloonTip first
		/// gets a non-empty string.
		/// </summary>
		private string m_balloonToolTipString;

		public string TitleText
		{
			get
			{
				return Text;
			}
			set
			{
				Text = value;
			}
		}

		public string MessageText
		{
			get
			{
				return messageLabel.Text;
			}
			set
			{
				messageLabel.Text = value;
			}
		}

		public Image MessageImage
		{
			get
			{
				return iconLabel.Image;
			}
			set
			{
				iconLabel.Image = value;
				// A null image hides the label, so the icon area shows only while an image is set.
				iconLabel.Visible = (value != null);
			}
		}

		public string TextInput
		{
			get
			{
				return textInputBox.Text;
			}
			set
			{
				textInputBox.Text = value;
			}
		}

		public bool TextValid
		{
			get
			{
				// TextValid holds no state of its own; it reads and writes the OK button's Enabled
				// flag.
				return okButton.Enabled;
			}
			set
			{
				okButton.Enabled = value;
			}
		}

		public RequestStringDlg()
		{
			InitializeComponent();

			// Skin colors are applied only at run time, so the designer shows the resource
			// defaults.
			if (!DesignMode)
			{
				BackColor = Properties.Resources.Skin_Dialog_BackColor;
				ForeColor = Properties.Resources.Skin_Dialog_TextColor;

				// The extender color arrays are created by InitializeComponent, with eight slots
				// for buttonExtender and four for labelExtender. That call must come first, or
				// these indexed writes would have no array to write into.
				buttonExtender.TextColors[0]     = Properties.Resources.Skin_Button_TextColor1;
				buttonExtender.TextColors[1]     = Properties.Resources.Skin_Button_TextColor2;
				buttonExtender.TextColors[2]     = Properties.Resources.Skin_Button_TextColor3;
				buttonExtender.TextColors[3]     = Properties.Resources.Skin_Button_TextColor4;
				buttonExtender.TextColors[4]     = Properties.Resources.Skin_Button_TextColor5;
				buttonExtender.TextColors[5]     = Properties.Resources.Skin_Button_TextColor6;
				buttonExtender.TextColors[6]     = Properties.Resources.Skin_Button_TextColor7;
				buttonExtender.TextColors[7]     = Properties.Resources.Skin_Button_TextColor8;
				labelExtender.TextColors[0]      = Properties.Resources.Skin_Dialog_TextColor;
				labelExtender.TextColors[1]      = Properties.Resources.Skin_Dialog_TextColor;
				labelExtender.TextColors[2]      = Properties.Resources.Skin_Dialog_TextColor;
				labelExtender.TextColors[3]      = Properties.Resources.Skin_Dialog_TextColor;

				// Caption colors are set only when the base form paints its own title bar. Slot 3
				// gets the inactive title color and the other slots get the active one.
				if(NonClientAreaPaint)
				{
					m_captionButton.ForeColor = Properties.Resources.Skin_TitleBar_TextColor;
					m_captionButton.TextColors[0] = Properties.Resources.Skin_TitleBar_TextColor;
					m_captionButton.TextColors[1] = Properties.Resources.Skin_TitleBar_TextColor;
					m_captionButton.TextColors[2] = Properties.Resources.Skin_TitleBar_TextColor;
					m_captionButton.TextColors[3] = Properties.Resources.Skin_Titlebar_InactiveTextColor;
				}
				iconLabel.Visible = false;
				iconLabel.BackColor = Properties.Resources.Skin_ProgressBar_BackColor;

				textInputBox.BackColor = Properties.Resources.Skin_Edit_BackColor;
				textInputBox.ForeColor = Properties.Resources.Skin_Edit_TextColor;
				textInputBox.SelectedBackColor = Properties.Resources.Skin_TreeView_SelectedBackColor;
				textInputBox.SelectedForeColor = Properties.Resources.Skin_TreeView_SelectedTextColor;
			}

			// Reading Handle here requires a window handle, which the tooltip is bound to.
			m_balloonToolTip = new BalloonToolTip(Handle);
			m_balloonToolTipString = null;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}

				// The constructor always creates the tooltip, so it is disposed without a null
				// check.
				m_balloonToolTip.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RequestStringDlg));
			this.gradientPanel = new MediaManager.GUI.SNPanel();
			this.okButton = new SNButton();
			this.textInputBox = new SNTextBoxTranslucent(this.components);
			this.messageLabel = new SNLabel();
			this.buttonExtender = new SNButtonExtender();
			this.iconLabel = new MediaManager.GUI.SNLabel();
			this.labelExtender = new SNButtonExtender();
			this.cancelButton = new SNButton();
			((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).BeginInit();
			this.m_titlePanel.SuspendLayout();
			this.gradientPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.labelExtender)).BeginInit();
			this.SuspendLayout();
			this.m_buttonExtender.TextColors = new Color[] {
                        ((System.Drawing.Color)(resources.GetObject("m_buttonExtender.TextColors")))};
			resources.ApplyResources(this.m_titlePanel, "m_titlePanel");
			resources.ApplyResources(this.m_captionButton, "m_captionButton");
			this.buttonExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.m_captionButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_captionButton, false);
			this.m_captionButton.TextColors = new Color[] {
                        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors"))),
                        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors1"))),
                        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors2"))),
                        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors3")))};
			resources.ApplyResources(this.m_gripperButton, "m_gripperButton");
			this.m_gripperButton.BackdropImageStrip = (System.Drawing.Image)(MediaManager.Properties.Resources.TitleBarGripper);
			this.buttonExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.m_gripperButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_gripperButton, false);
			this.m_gripperButton.EdgeLeft = 6;
			this.m_gripperButton.EdgeRight = 6;
			this.m_gripperButton.StretchBackdrop = false;
			this.m_gripperButton.TextColors = new Color[] {
                        ((System.Drawing.Color)(resources.GetObject("m_gripperButton.TextColors")))};
			resources.ApplyResources(this.m_borderPanel, "m_borderPanel");
			this.m_borderPanel.BackdropImage = (System.Drawing.Image)(MediaManager.Properties.Resources.App_WindowFrame);
			this.m_borderPanel.EdgeBottom = 2;
			this.m_borderPanel.EdgeLeft = 2;
			this.m_borderPanel.EdgeRight = 2;
			this.m_borderPanel.EdgeTop = 2;
			resources.ApplyResources(this.m_borderPanelInactive, "m_borderPanelInactive");
			this.m_borderPanelInactive.BackdropImage = (System.Drawing.Image)(MediaManager.Properties.Resources.App_WindowFrame_Inactive);
			this.m_borderPanelInactive.EdgeBottom = 2;
			this.m_borderPanelInactive.EdgeLeft = 2;
			this.m_borderPanelInactive.EdgeRight = 2;
			this.m_borderPanelInactive.EdgeTop = 2;
			resources.ApplyResources(this.m_closeButton, "m_closeButton");
			this.buttonExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.m_closeButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_closeButton, false);
			this.labelExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.m_closeButton, false);
			this.m_closeButton.ForegroundImageStrip = (System.Drawing.Image)(MediaManager.Properties.Resources.TitleBar_Close);
			this.m_closeButton.TextColors = new Color[] {
                        ((System.Drawing.Color)(resources.GetObject("m_closeButton.TextColors")))};
			this.buttonExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.m_minButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_minButton, false);
			this.labelExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.m_minButton, false);
			resources.ApplyResources(this.m_minButton, "m_minButton");
			this.m_minButton.TextColors = new Color[] {
                        ((System.Drawing.Color)(resources.GetObject("m_minButton.TextColors")))};
			resources.ApplyResources(this.m_maxButton, "m_maxButton");
			this.buttonExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.m_maxButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_maxButton, false);
			this.labelExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.m_maxButton, false);
			this.m_maxButton.TextColors = new Color[] {
                        ((System.Drawing.Color)(resources.GetObject("m_maxButton.TextColors")))};
			this.buttonExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.m_restoreButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_restoreButton, false);
			resources.ApplyResources(this.m_restoreButton, "m_restoreButton");
			this.m_restoreButton.TextColors = new Color[] {
                        ((System.Drawing.Color)(resources.GetObject("m_restoreButton.TextColors")))};
			resources.ApplyResources(this.m_helpButton, "m_helpButton");
			this.buttonExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.m_helpButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_helpButton, false);
			this.labelExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.m_helpButton, false);
			this.m_helpButton.TextColors = new Color[] {
                        ((System.Drawing.Color)(resources.GetObject("m_helpButton.TextColors")))};
			this.buttonExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.m_iconButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_iconButton, false);
			resources.ApplyResources(this.m_iconButton, "m_iconButton");
			this.m_iconButton.TextColors = new Color[] {
                        ((System.Drawing.Color)(resources.GetObject("m_iconButton.TextColors")))};
			this.gradientPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.gradientPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.gradientPanel.Controls.Add(this.cancelButton);
			this.gradientPanel.Controls.Add(this.okButton);
			this.gradientPanel.Controls.Add(this.textInputBox);
			this.gradientPanel.Controls.Add(this.messageLabel);
			resources.ApplyResources(this.gradientPanel, "gradientPanel");
			this.gradientPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.gradientPanel.Name = "gradientPanel";
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.okButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.buttonExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.okButton, true);
			this.m_buttonExtender.SetDefaultBackdrop(this.okButton, false);
			this.labelExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.okButton, false);
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.EdgeBottom = 12;
			this.okButton.EdgeLeft = 6;
			this.okButton.EdgeRight = 9;
			this.okButton.EdgeTop = 8;
			this.okButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.okButton.Name = "okButton";
			this.okButton.PadBottom = 2;
			this.okButton.PadRight = 2;
			this.okButton.TextColors = new Color[] {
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
			this.textInputBox.AllowDrop = true;
			resources.ApplyResources(this.textInputBox, "textInputBox");
			this.textInputBox.Name = "textInputBox";
			resources.ApplyResources(this.messageLabel, "messageLabel");
			this.messageLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.messageLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.buttonExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.messageLabel, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.messageLabel, false);
			this.labelExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.messageLabel, true);
			this.messageLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.TextColors = new Color[] {
                        ((System.Drawing.Color)(resources.GetObject("messageLabel.TextColors"))),
                        ((System.Drawing.Color)(resources.GetObject("messageLabel.TextColors1"))),
                        ((System.Drawing.Color)(resources.GetObject("messageLabel.TextColors2"))),
                        ((System.Drawing.Color)(resources.GetObject("messageLabel.TextColors3")))};
			this.messageLabel.UseVisualStyleBackColor = false;
			this.buttonExtender.EdgeBottom = 12;
			this.buttonExtender.EdgeLeft = 6;
			this.buttonExtender.EdgeRight = 9;
			this.buttonExtender.EdgeTop = 8;
			this.buttonExtender.ImageStrip = (System.Drawing.Image)(MediaManager.Properties.Resources.Button_Backgrounds);
			this.buttonExtender.TextColors = new Color[] {
                        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors"))),
                        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors1"))),
                        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors2"))),
                        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors3"))),
                        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors4"))),
                        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors5"))),
                        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors6"))),
                        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors7")))};
			this.iconLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.iconLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.buttonExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.iconLabel, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.iconLabel, false);
			this.labelExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.iconLabel, false);
			resources.ApplyResources(this.iconLabel, "iconLabel");
			this.iconLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.iconLabel.Name = "iconLabel";
			this.iconLabel.TextColors = new Color[] {
                        ((System.Drawing.Color)(resources.GetObject("iconLabel.TextColors")))};
			this.labelExtender.TextColors = new Color[] {
                        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors"))),
                        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors1"))),
                        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors2"))),
                        ((System.Drawing.Color)(resources.GetObject("labelExtender.TextColors3")))};
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.cancelButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.buttonExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.cancelButton, true);
			this.m_buttonExtender.SetDefaultBackdrop(this.cancelButton, false);
			this.labelExtender.SetDefaultBackdrop((System.Windows.Forms.Control)this.cancelButton, false);
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.EdgeBottom = 12;
			this.cancelButton.EdgeLeft = 6;
			this.cancelButton.EdgeRight = 9;
			this.cancelButton.EdgeTop = 8;
			this.cancelButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.cancelButton.Name = "okButton";
			this.cancelButton.PadBottom = 2;
			this.cancelButton.PadRight = 2;
			this.cancelButton.TextColors = new Color[] {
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
			this.AcceptButton = this.okButton;
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.gradientPanel);
			this.Controls.Add(this.iconLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.HelpButton = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RequestStringDlg";
			this.ShowIcon = false;
			((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).EndInit();
			this.m_titlePanel.ResumeLayout(false);
			this.gradientPanel.ResumeLayout(false);
			this.gradientPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.labelExtender)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public void ShowBalloonTip(string textTip)
		{
			// Null or empty text only deactivates the balloon; the tooltip object and stored
			// string are kept.
			if(textTip == null || textTip == String.Empty)
			{
				m_balloonToolTip.Active = false;
				return;
			}

			// A stored null compares unequal to any non-empty text, so the first call always
			// builds a new tooltip. Repeating the same text reuses the existing one.
			if(String.Compare(textTip, m_balloonToolTipString) != 0)
			{
				m_balloonToolTip.Dispose();
				m_balloonToolTip = new BalloonToolTip(Handle);
				m_balloonToolTipString = textTip;
			}
				
			// The anchor is moved by half the width and the full height; for example, a 200×20 box
			// adds (100, 20).
			Point p = PointToScreen(textInputBox.Location);
			p.Offset(textInputBox.Width / 2, textInputBox.Height);
			m_balloonToolTip.SetToolTip(textInputBox, p, null, textTip, BalloonToolTipIcon.None);
			m_balloonToolTip.Active = true;
		}

	}
}
