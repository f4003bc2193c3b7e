/*
 * Shows DevExpress message boxes through static helpers that all go through ShowDialog. Two static
 * fields, set by the caller beforehand, shape every box: m_skin_name picks the form background and
 * m_language picks the title. Helpers that take no caption use the Chinese title when m_language
 * is empty or 简体中文, and "Attention" for any other value.
 */
using DevExpress.XtraEditors;
using System.Drawing;
using System.Windows.Forms;

namespace AppCommon.Dev
{
    public class DevMessageBox
    {
        /// <summary>
        /// Matched exactly and case-sensitively against the skin names in ShowDialog; any other
        /// value, including empty, gets the light blue default.
        /// </summary>
        public static string m_skin_name = "";
        public static string m_language = "";
        /// <summary>
        /// Makes the first button the default and returns whatever DialogResult
        /// ShowMessageBoxDialog reports.
        /// </summary>
        public static DialogResult ShowDialog(string text, string caption, DialogResult[] buttons, Icon icon)
        {
            XtraMessageBoxArgs args = new XtraMessageBoxArgs();
            args.Text = text;
            args.Caption = caption;
            args.Buttons = buttons;
            args.Icon = icon;
            args.DefaultButtonIndex = 0;

            

            DevExpress.XtraEditors.XtraMessageBoxForm frm = new DevExpress.XtraEditors.XtraMessageBoxForm();
            frm.FormBorderStyle = FormBorderStyle.FixedDialog;

            

            // Coffee uses the system control color, Money Twins and any unlisted skin use a light
            // blue, and the other listed skins get a transparent background.
            switch (m_skin_name)
            {
                case "Caramel":
                    frm.BackColor = Color.Transparent;
                    break;
                case "The Asphalt World":
                    frm.BackColor = Color.Transparent;
                    break;
                case "Liquid Sky":
                    frm.BackColor = Color.Transparent;
                    break;
                case "Coffee":
                    frm.BackColor = SystemColors.Control;
                    break;
                case "Stardust":
                    frm.BackColor = Color.Transparent;
                    break;
                case "Glass Oceans":
                    frm.BackColor = Color.Transparent;
                    break;
                case "Money Twins":
                    frm.BackColor = Color.FromArgb(227, 241, 254);
                    break;
                case "Office2003":
                    frm.BackColor = Color.Transparent;
                    break;
                case "Traditional":
                    frm.BackColor = Color.Transparent;
                    break;
                default:
                    frm.BackColor = Color.FromArgb(227, 241, 254);
                    break;
            }


    

            return frm.ShowMessageBoxDialog(args);
        }

        /// <summary>
        /// Shows a single OK button with the exclamation icon and discards the result.
        /// </summary>
        public static void Exclamation(string text)
        {
            #region 语言
            string strtitle = "请注意";
            //比较语言
            if (m_language != "简体中文" && m_language != "")
            {
                strtitle = "Attention";
            }
            #endregion
            ShowDialog(text, strtitle, new DialogResult[] { DialogResult.OK }, SystemIcons.Exclamation);
        }

        /// <summary>
        /// Yes comes first and is therefore the default; the question icon is used.
        /// </summary>
        public static DialogResult YesOrNo(string text)
        {
            #region 语言
            string strtitle = "请注意";
            //比较语言
            if (m_language != "简体中文" && m_language != "")
            {
                strtitle = "Attention";
            }
            #endregion

            return ShowDialog(text, strtitle, new DialogResult[] { DialogResult.Yes, DialogResult.No }, SystemIcons.Question);
        }

        /// <summary>
        /// Uses the given caption as is, without consulting m_language.
        /// </summary>
        public static DialogResult YesOrNo(string text,string caption)
        {
            return ShowDialog(text, caption, new DialogResult[] { DialogResult.Yes, DialogResult.No }, SystemIcons.Question);
        }

        /// <summary>
        /// OK comes first and is the default, followed by Cancel.
        /// </summary>
        public static DialogResult OKCancel(string text)
        {
            #region 语言
            string strtitle = "请注意";
            //比较语言
            if (m_language != "简体中文" && m_language != "")
            {
                strtitle = "Attention";
            }
            #endregion

            return ShowDialog(text, strtitle, new DialogResult[] { DialogResult.OK , DialogResult.Cancel}, SystemIcons.Question);
        }

        /// <summary>
        /// Like Exclamation, but with the error icon.
        /// </summary>
        public static void ShowError(string text)
        {
            #region 语言
            string strtitle = "请注意";
            //比较语言
            if (m_language != "简体中文" && m_language != "")
            {
                strtitle = "Attention";
            }
            #endregion

            ShowDialog(text, strtitle, new DialogResult[] { DialogResult.OK }, SystemIcons.Error);
        }

        /// <summary>
        /// Three buttons, Yes, No and Cancel, with Yes as the default.
        /// </summary>
        public static DialogResult YesNoCancel(string text)
        {
             #region 语言
            string strtitle = "请注意";
            //比较语言
            if (m_language != "简体中文" && m_language != "")
            {
                strtitle = "Attention";
            }
            #endregion

            return ShowDialog(text, strtitle, new DialogResult[] { DialogResult.Yes,DialogResult.No ,DialogResult.Cancel }, SystemIcons.Question);
        }
      
    }
}
