// Stands in for DevExpress.XtraEditors.XtraMessageBoxForm/XtraMessageBoxArgs of the DevExpress UI suite:
// a plain WinForms dialog with the icon, the text and one button per result; it returns the clicked result.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraMessageBoxArgs
    {
        public string Text = string.Empty;
        public string Caption = string.Empty;
        public DialogResult[] Buttons = new DialogResult[] { DialogResult.OK };
        public Icon Icon;
        public int DefaultButtonIndex;
    }

    public class XtraMessageBoxForm : Form
    {
        // Skins give the dialog a transparent background.
        public XtraMessageBoxForm()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public DialogResult ShowMessageBoxDialog(XtraMessageBoxArgs args)
        {
            Text = args.Caption;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(12);

            TableLayoutPanel layout = new TableLayoutPanel();
            layout.AutoSize = true;
            layout.ColumnCount = 2;
            layout.RowCount = 2;
            if (args.Icon != null)
            {
                PictureBox pic = new PictureBox();
                pic.Image = args.Icon.ToBitmap();
                pic.SizeMode = PictureBoxSizeMode.AutoSize;
                layout.Controls.Add(pic, 0, 0);
            }
            Label label = new Label();
            label.Text = args.Text;
            label.AutoSize = true;
            label.MaximumSize = new Size(480, 0);
            label.Margin = new Padding(8);
            layout.Controls.Add(label, 1, 0);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.AutoSize = true;
            buttons.WrapContents = false;
            buttons.Anchor = AnchorStyles.Right;
            for (int i = 0; i < args.Buttons.Length; i++)
            {
                Button button = new Button();
                button.Text = args.Buttons[i].ToString();
                button.DialogResult = args.Buttons[i];
                buttons.Controls.Add(button);
                if (i == args.DefaultButtonIndex)
                {
                    AcceptButton = button;
                    Shown += delegate { button.Select(); };
                }
            }
            layout.Controls.Add(buttons, 1, 1);
            Controls.Add(layout);

            return ShowDialog();
        }
    }
}
