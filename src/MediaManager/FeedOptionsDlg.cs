/*
 * Lays out a fixed-size feed options dialog in code and exposes each control's value through a
 * property. Callers set the properties before showing it and read them back after an OK result.
 * Texts come from ResourceMgr.Main.Localized, and the skin colours are applied only outside design
 * mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using MediaManager.GUI;

namespace MediaManager
{
    /// <summary>
    /// Dialog for one feed's options: how many items to download and to keep, automatic sync of
    /// fresh content, the feed's title and address, and the feed's contact address.
    /// </summary>
    public class FeedOptionsDlg : SNForm
    {
        private SNLabel titleLabel;
        private TextBox titleTextBox;
        private SNLabel urlLabel;
        private TextBox urlTextBox;
        private SNLabel downloadLabel;
        private NumericUpDown downloadUpDown;
        private SNLabel keepLabel;
        private NumericUpDown keepUpDown;
        private SNCheckBox syncCheckBox;
        private SNLabel mailToLabel;
        private SNButton okButton;
        private SNButton cancelButton;

        #region Properties

        public int MaxItemsToDownload
        {
            get { return (int)downloadUpDown.Value; }
            // Values are clamped to the control's range instead of throwing: -5 becomes Minimum,
            // which NumericUpDown leaves at 0 unless changed.
            set { downloadUpDown.Value = Math.Max(downloadUpDown.Minimum, Math.Min(downloadUpDown.Maximum, value)); }
        }

        public int MaxItemsToKeep
        {
            get { return (int)keepUpDown.Value; }
            set { keepUpDown.Value = Math.Max(keepUpDown.Minimum, Math.Min(keepUpDown.Maximum, value)); }
        }

        public bool AutomaticallySyncFreshContent
        {
            get { return syncCheckBox.Checked; }
            set { syncCheckBox.Checked = value; }
        }

        public string FeedTitle
        {
            get { return titleTextBox.Text; }
            set { titleTextBox.Text = value; }
        }

        public string FeedUrl
        {
            get { return urlTextBox.Text; }
            set { urlTextBox.Text = value; }
        }

        /// <summary>
        /// The address is shown as plain label text and is not used for anything else here.
        /// </summary>
        public string MailToUrl
        {
            get { return mailToLabel.Text; }
            set { mailToLabel.Text = value; }
        }

        #endregion

        public FeedOptionsDlg()
        {
            InitializeComponent();
            if (!DesignMode)
            {
                this.BackColor = Properties.Resources.Skin_Dialog_BackColor;
                this.ForeColor = Properties.Resources.Skin_Dialog_TextColor;
            }
        }

        /// <summary>
        /// Both up-downs get Maximum int.MaxValue, so any int count fits and the (int) casts in the
        /// getters hold. OK and Cancel set DialogResult and serve as AcceptButton and CancelButton,
        /// so Enter and Escape close the dialog with that result.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleLabel = new SNLabel();
            this.titleTextBox = new TextBox();
            this.urlLabel = new SNLabel();
            this.urlTextBox = new TextBox();
            this.downloadLabel = new SNLabel();
            this.downloadUpDown = new NumericUpDown();
            this.keepLabel = new SNLabel();
            this.keepUpDown = new NumericUpDown();
            this.syncCheckBox = new SNCheckBox();
            this.mailToLabel = new SNLabel();
            this.okButton = new SNButton();
            this.cancelButton = new SNButton();
            this.SuspendLayout();

            this.titleLabel.Text = ResourceMgr.Main.Localized("FeedTitle");
            this.titleLabel.SetBounds(12, 40, 150, 20);
            this.titleTextBox.SetBounds(170, 40, 300, 20);
            this.urlLabel.Text = ResourceMgr.Main.Localized("FeedAddress");
            this.urlLabel.SetBounds(12, 68, 150, 20);
            this.urlTextBox.SetBounds(170, 68, 300, 20);
            this.downloadLabel.Text = ResourceMgr.Main.Localized("MaxItemsToDownload");
            this.downloadLabel.SetBounds(12, 96, 150, 20);
            this.downloadUpDown.SetBounds(170, 96, 60, 20);
            this.downloadUpDown.Maximum = int.MaxValue;
            this.keepLabel.Text = ResourceMgr.Main.Localized("MaxItemsToKeep");
            this.keepLabel.SetBounds(12, 124, 150, 20);
            this.keepUpDown.SetBounds(170, 124, 60, 20);
            this.keepUpDown.Maximum = int.MaxValue;
            this.syncCheckBox.Text = ResourceMgr.Main.Localized("AutomaticallySyncFreshContent");
            this.syncCheckBox.SetBounds(12, 152, 458, 20);
            this.mailToLabel.SetBounds(12, 180, 458, 20);
            this.okButton.Text = ResourceMgr.Main.Localized("OK");
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.SetBounds(290, 212, 85, 24);
            this.cancelButton.Text = ResourceMgr.Main.Localized("Cancel");
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.SetBounds(385, 212, 85, 24);

            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(484, 250);
            this.Controls.AddRange(new Control[] { this.titleLabel, this.titleTextBox, this.urlLabel, this.urlTextBox,
                this.downloadLabel, this.downloadUpDown, this.keepLabel, this.keepUpDown, this.syncCheckBox,
                this.mailToLabel, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = ResourceMgr.Main.Localized("FeedOptions");
            this.ResumeLayout(false);
        }
    }
}
