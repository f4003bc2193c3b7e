/*
 * Shows a skinned dialog that confirms removing a feed, with a caption, a message and an option to
 * delete files, all exposed as properties that callers set before showing it and read after it
 * closes. The constructor builds the layout first and then, outside design mode, replaces the
 * extenders' resource colors with skin colors. It also recolors the caption button when non-client
 * painting is on. The OK and Cancel buttons close the dialog with the DialogResult assigned in the
 * layout.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Imaging;
using MediaManager.GUI;
using MediaManager.Properties;

namespace MediaManager {
    public partial class RemoveFeedDlg : SNForm
    {
        private SNPanel gradientPanel;
        private SNLabel messageLabel;
        private SNButtonExtender buttonExtender;
        private SNButton okButton;
        private SNButton cancelButton;
        private SNButtonExtender checkboxExtender;
        private SNButtonExtender labelExtender;
        private SNCheckBox deleteFilesCheckBox;

        /// <summary>
        /// Maps to the form's own Text, which is the window caption.
        /// </summary>
        public string TitleText
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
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

        /// <summary>
        /// Reads the checkbox live, so after the dialog closes it holds the user's choice; setting
        /// it before showing preselects the box.
        /// </summary>
        public bool DeleteFiles
        {
            get
            {
                return deleteFilesCheckBox.Checked;
            }
            set
            {
                deleteFilesCheckBox.Checked = value;
            }
        }
        public RemoveFeedDlg()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Skin colors are applied only outside design mode, so the layout keeps its resource
            // colors in the designer.
            if (!DesignMode)
            {
                //
                // Color settings
                //
                this.BackColor = Resources.Skin_Dialog_BackColor;
                this.ForeColor = Resources.Skin_Dialog_TextColor;

                // The layout fills buttonExtender.TextColors with eight entries, and slots 0 to 7
                // are overwritten here; a shorter array would make these lines throw
                // IndexOutOfRangeException.
                buttonExtender.TextColors[0] = Resources.Skin_Button_TextColor1;
                buttonExtender.TextColors[1] = Resources.Skin_Button_TextColor2;
                buttonExtender.TextColors[2] = Resources.Skin_Button_TextColor3;
                buttonExtender.TextColors[3] = Resources.Skin_Button_TextColor4;
                buttonExtender.TextColors[4] = Resources.Skin_Button_TextColor5;
                buttonExtender.TextColors[5] = Resources.Skin_Button_TextColor6;
                buttonExtender.TextColors[6] = Resources.Skin_Button_TextColor7;
                buttonExtender.TextColors[7] = Resources.Skin_Button_TextColor8;

                // Each of these arrays has four slots, and every slot gets the dialog text color
                // so that no state changes the text color.
                labelExtender.TextColors[0] = Resources.Skin_Dialog_TextColor;
                labelExtender.TextColors[1] = Resources.Skin_Dialog_TextColor;
                labelExtender.TextColors[2] = Resources.Skin_Dialog_TextColor;
                labelExtender.TextColors[3] = Resources.Skin_Dialog_TextColor;

                checkboxExtender.TextColors[0] = Resources.Skin_Dialog_TextColor;
                checkboxExtender.TextColors[1] = Resources.Skin_Dialog_TextColor;
                checkboxExtender.TextColors[2] = Resources.Skin_Dialog_TextColor;
                checkboxExtender.TextColors[3] = Resources.Skin_Dialog_TextColor;

                // Slots 0 to 2 get the active title color and slot 3 gets the inactive one.
                if (NonClientAreaPaint)
                {
                    m_captionButton.ForeColor = Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[0] = Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[1] = Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[2] = Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[3] = Resources.Skin_Titlebar_InactiveTextColor;
                }
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the base class cleanup runs, since the dialog releases nothing of its own.
            base.Dispose( disposing );
        }
    }
}
