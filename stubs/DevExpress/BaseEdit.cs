// Stands in for the editors of the DevExpress UI suite (DevExpress.XtraEditors.BaseEdit and its change event):
// a plain WinForms text box that asks EditValueChanging before it takes new text.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls
{
    public class ChangingEventArgs : CancelEventArgs
    {
        public object NewValue;

        public ChangingEventArgs(object newValue)
        {
            NewValue = newValue;
        }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
}

namespace DevExpress.XtraEditors
{
    using DevExpress.XtraEditors.Controls;

    public class BaseEdit : TextBox
    {
        private string m_value = string.Empty;
        private bool m_reverting;

        public event ChangingEventHandler EditValueChanging;

        // A cancelled change puts the previous text back.
        protected override void OnTextChanged(System.EventArgs e)
        {
            if (m_reverting)
            {
                return;
            }
            ChangingEventArgs args = new ChangingEventArgs(Text);
            if (EditValueChanging != null)
            {
                EditValueChanging(this, args);
            }
            if (args.Cancel)
            {
                m_reverting = true;
                Text = m_value;
                m_reverting = false;
                return;
            }
            m_value = Text;
            base.OnTextChanged(e);
        }
    }
}
