using System;
using System.Drawing;
using System.Windows.Forms;

namespace MediaManager.GUI
{
    /// <summary>
    /// Frame of the embedded web browser. The browser control is a host that this machine lacks,
    /// so nothing is loaded: the control shows the address it was given and raises no navigation
    /// event (no page ever completes, fails or asks to navigate).
    /// </summary>
    public class SNWebBrowseCtrl : UserControl
    {
        public delegate void BeforeNavigate2(object sender, AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2Event e);
        public delegate void NavigateComplete2(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e);
        public delegate void NavigateError(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateErrorEvent e);

        public event BeforeNavigate2 BeforeNavigate2Handler;
        public event NavigateComplete2 NavigateComplete2Handler;
        public event NavigateError NavigateErrorHandler;

        private string m_navigationURL = string.Empty;

        public SNWebBrowseCtrl()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public string HomeURL { get; set; }
        public bool ShowNavigationButtons { get; set; }
        public bool ScrollBarsEnabled { get; set; }

        public string NavigationURL
        {
            get { return m_navigationURL; }
            set { m_navigationURL = value ?? string.Empty; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Brush b = new SolidBrush(ForeColor))
            using (StringFormat sf = SNDraw.Format(ContentAlignment.MiddleCenter, true))
                e.Graphics.DrawString(m_navigationURL, Font, b, ClientRectangle, sf);
        }
    }
}
