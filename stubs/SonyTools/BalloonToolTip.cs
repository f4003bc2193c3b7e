// Stands in for the maker's balloon tool tip in Sony.MediaSoftware.Tools (BalloonToolTip, BalloonToolTipIcon):
// a Windows Forms ToolTip shown as a balloon at a point of a control.
namespace Sony.MediaSoftware.Tools
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public enum BalloonToolTipIcon
    {
        None = 0,
    }

    public class BalloonToolTip : IDisposable
    {
        private ToolTip m_toolTip = new ToolTip();

        public BalloonToolTip(IntPtr parentHandle)
        {
            m_toolTip.IsBalloon = true;
        }

        public bool Active
        {
            get { return m_toolTip.Active; }
            set { m_toolTip.Active = value; }
        }

        public void SetToolTip(Control control, Point location, string title, string text, BalloonToolTipIcon icon)
        {
            m_toolTip.ToolTipTitle = title ?? string.Empty;
            m_toolTip.ToolTipIcon = (ToolTipIcon)icon;
            m_toolTip.Show(text, control, location);
        }

        public void Dispose()
        {
            m_toolTip.Dispose();
        }
    }
}
