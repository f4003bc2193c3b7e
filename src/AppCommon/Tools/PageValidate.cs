/*
 * Limits editor input by GB2312 byte length. SetMaxLength stores a limit under the editor's Name
 * and hooks EditValueChanging. The handler then cancels any edit whose new text would exceed that
 * limit.
 */
using System;
using System.Text;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace AppCommon.Tools
{
    public class PageValidate
    {
        private H2.Collections.DataList m_data_list = new H2.Collections.DataList();
        /// <summary>
        /// Counts bytes, not characters: two Chinese characters take 4 bytes, so a limit of 3
        /// rejects them. Null or empty text never exceeds the limit.
        /// </summary>
        public bool IsLongerMaxLength(string text, int maxLength)
        {
            if (text == null || text == string.Empty)
            {
                return false;
            }
            byte[] byte_str = Encoding.GetEncoding("GB2312").GetBytes(text);
            if (byte_str.Length > maxLength)
            {
                return true;
            }
            return false;
        }

        public void SetMaxLength(BaseEdit baseEdit, int maxLength)
        {
            if (baseEdit != null)
            {
                // Limits are keyed by Name, so editors that share a name share one limit.
                m_data_list.AddData(baseEdit.Name, maxLength);
                baseEdit.EditValueChanging += new ChangingEventHandler(baseEdit_EditValueChanging);
            }
        }

        private void baseEdit_EditValueChanging(object sender, ChangingEventArgs e)
        {
            BaseEdit b = sender as BaseEdit;
            int maxLength= Convert.ToInt32(m_data_list.GetData(b.Name));

            if(IsLongerMaxLength(Convert.ToString(e.NewValue),maxLength))
            {
                e.Cancel = true;
            }
        }

    }
}
