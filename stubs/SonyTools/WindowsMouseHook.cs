// Stands in for the maker's global mouse hook in Sony.MediaSoftware.Tools (WindowsMouseHook): while started it
// sees the mouse messages of this application's own windows (an IMessageFilter) and raises OnMove/OnDown with
// the screen position.
namespace Sony.MediaSoftware.Tools
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class WindowsMouseHook : IMessageFilter
    {
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_MBUTTONDOWN = 0x0207;

        public class MouseMoveEventArgs : EventArgs
        {
            public Point pt;
            public MouseMoveEventArgs(Point pt) { this.pt = pt; }
        }

        public class MouseDownEventArgs : EventArgs
        {
            public Point pt;
            public MouseDownEventArgs(Point pt) { this.pt = pt; }
        }

        public delegate void MouseMoveEventHandler(object sender, MouseMoveEventArgs e);
        public delegate void MouseDownEventHandler(object sender, MouseDownEventArgs e);

        public event MouseMoveEventHandler OnMove;
        public event MouseDownEventHandler OnDown;

        private bool m_started;

        public void Start()
        {
            if (m_started) return;
            m_started = true;
            Application.AddMessageFilter(this);
        }

        public void Stop()
        {
            if (!m_started) return;
            m_started = false;
            Application.RemoveMessageFilter(this);
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_MOUSEMOVE)
            {
                if (OnMove != null) OnMove(this, new MouseMoveEventArgs(Control.MousePosition));
            }
            else if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN || m.Msg == WM_MBUTTONDOWN)
            {
                if (OnDown != null) OnDown(this, new MouseDownEventArgs(Control.MousePosition));
            }
            return false;
        }
    }
}
