using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MediaManager.GUI
{
    /// <summary>
    /// Skinned window frame. With NonClientAreaPaint the form draws its own frame: the
    /// m_borderPanel backdrop (m_borderPanelInactive while inactive) around the edges, and
    /// m_titlePanel on top holding the icon, the caption (drag it to move the window) and the
    /// help / minimize / maximize / restore / close buttons that the form's boxes allow. The
    /// gripper resizes a sizable form. Subclasses style these parts in InitializeComponent.
    /// </summary>
    public class SNForm : Form
    {
        protected SNPanel m_titlePanel;
        protected SNPanel m_borderPanel;
        protected SNPanel m_borderPanelInactive;
        protected SNLabel m_captionButton;
        protected SNLabel m_gripperButton;
        protected SNButton m_closeButton;
        protected SNButton m_minButton;
        protected SNButton m_maxButton;
        protected SNButton m_restoreButton;
        protected SNButton m_helpButton;
        protected SNButton m_iconButton;
        protected SNButtonExtender m_buttonExtender;

        private bool m_nonClientAreaPaint = true;
        private bool m_framed;
        private bool m_sizable;
        private bool m_active;
        private Point m_dragFrom;

        public SNForm()
        {
            m_buttonExtender = new SNButtonExtender();
            m_titlePanel = new SNPanel();
            m_borderPanel = new SNPanel();
            m_borderPanelInactive = new SNPanel();
            m_captionButton = new SNLabel();
            m_gripperButton = new SNLabel();
            m_closeButton = new SNButton();
            m_minButton = new SNButton();
            m_maxButton = new SNButton();
            m_restoreButton = new SNButton();
            m_helpButton = new SNButton();
            m_iconButton = new SNButton();

            m_titlePanel.Name = "m_titlePanel";
            m_titlePanel.Height = 24;
            m_captionButton.Name = "m_captionButton";
            m_captionButton.Dock = DockStyle.Fill;
            m_captionButton.TextAlign = ContentAlignment.MiddleLeft;
            m_captionButton.WordWrap = false;
            m_captionButton.TabStop = false;
            m_iconButton.Dock = DockStyle.Left;
            m_iconButton.ImageAlign = ContentAlignment.MiddleCenter;
            m_titlePanel.Controls.Add(m_captionButton);
            m_titlePanel.Controls.Add(m_iconButton);
            foreach (SNButton b in new SNButton[] { m_helpButton, m_minButton, m_maxButton, m_restoreButton, m_closeButton })
            {
                b.Dock = DockStyle.Right;
                b.TabStop = false;
                m_titlePanel.Controls.Add(b);
            }
            foreach (SNButton b in new SNButton[] { m_iconButton, m_helpButton, m_minButton, m_maxButton, m_restoreButton, m_closeButton })
                b.Width = 24;
            m_gripperButton.Size = new Size(16, 16);
            m_gripperButton.TabStop = false;

            m_closeButton.Click += delegate { Close(); };
            m_minButton.Click += delegate { WindowState = FormWindowState.Minimized; };
            m_maxButton.Click += delegate { WindowState = FormWindowState.Maximized; };
            m_restoreButton.Click += delegate { WindowState = FormWindowState.Normal; };
            m_helpButton.Click += delegate { OnHelpRequested(new HelpEventArgs(MousePosition)); };
            m_captionButton.MouseDown += delegate(object s, MouseEventArgs e) { m_dragFrom = e.Location; };
            m_captionButton.MouseMove += delegate(object s, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left && WindowState == FormWindowState.Normal)
                    Location = new Point(Left + e.X - m_dragFrom.X, Top + e.Y - m_dragFrom.Y);
            };
            m_captionButton.DoubleClick += delegate
            {
                if (MaximizeBox)
                    WindowState = WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
            };
            m_gripperButton.MouseDown += delegate(object s, MouseEventArgs e) { m_dragFrom = e.Location; };
            m_gripperButton.MouseMove += delegate(object s, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left && m_sizable)
                    Size = new Size(Math.Max(MinimumSize.Width, Width + e.X - m_dragFrom.X), Math.Max(MinimumSize.Height, Height + e.Y - m_dragFrom.Y));
            };

            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            Controls.Add(m_titlePanel);
        }

        /// <summary>Whether the form draws its own title bar and frame (true) or keeps the system's.</summary>
        public virtual bool NonClientAreaPaint
        {
            get { return m_nonClientAreaPaint; }
            set { m_nonClientAreaPaint = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (m_nonClientAreaPaint && !m_framed)
                ApplyFrame();
            else if (!m_nonClientAreaPaint)
                m_titlePanel.Visible = false;
            base.OnLoad(e);
        }

        /// <summary>
        /// Swaps the system frame for the skinned one: the client area grows by the title bar and
        /// the border edges (kept as Padding), so the subclass's layout keeps its size.
        /// </summary>
        private void ApplyFrame()
        {
            m_framed = true;
            m_sizable = FormBorderStyle == FormBorderStyle.Sizable || FormBorderStyle == FormBorderStyle.SizableToolWindow;
            SuspendLayout();
            Size client = ClientSize;
            Padding old = Padding;
            FormBorderStyle = FormBorderStyle.None;
            Padding = new Padding(old.Left + (int)m_borderPanel.EdgeLeft, old.Top + (int)m_borderPanel.EdgeTop + m_titlePanel.Height,
                                  old.Right + (int)m_borderPanel.EdgeRight, old.Bottom + (int)m_borderPanel.EdgeBottom);
            int dx = Padding.Left - old.Left, dy = Padding.Top - old.Top;
            // Controls placed by position move below the title bar; docked ones follow Padding.
            Control[] placed = new Control[Controls.Count];
            Rectangle[] bounds = new Rectangle[Controls.Count];
            for (int i = 0; i < Controls.Count; i++)
                if (Controls[i] != m_titlePanel && Controls[i].Dock == DockStyle.None)
                {
                    placed[i] = Controls[i];
                    bounds[i] = Controls[i].Bounds;
                }
            // An auto-sized form has its content size by now; it keeps it with the frame around.
            AutoSize = false;
            ClientSize = new Size(client.Width + Padding.Horizontal - old.Horizontal, client.Height + Padding.Vertical - old.Vertical);
            for (int i = 0; i < placed.Length; i++)
                if (placed[i] != null)
                    placed[i].Bounds = new Rectangle(bounds[i].X + dx, bounds[i].Y + dy, bounds[i].Width, bounds[i].Height);
            m_titlePanel.Dock = DockStyle.None;
            m_titlePanel.BringToFront();
            m_captionButton.Text = Text;
            m_iconButton.Visible = ShowIcon && Icon != null;
            if (m_iconButton.Visible && m_iconButton.Image == null)
                m_iconButton.Image = new Icon(Icon, 16, 16).ToBitmap();
            m_helpButton.Visible = HelpButton;
            m_minButton.Visible = MinimizeBox;
            UpdateMaxRestore();
            if (m_sizable)
            {
                Controls.Add(m_gripperButton);
                m_gripperButton.Location = new Point(ClientSize.Width - m_gripperButton.Width, ClientSize.Height - m_gripperButton.Height);
                m_gripperButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                m_gripperButton.BringToFront();
            }
            ResumeLayout(true);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (m_framed)
                m_titlePanel.Bounds = new Rectangle((int)m_borderPanel.EdgeLeft, (int)m_borderPanel.EdgeTop,
                    Math.Max(0, ClientSize.Width - (int)(m_borderPanel.EdgeLeft + m_borderPanel.EdgeRight)), m_titlePanel.Height);
        }

        private void UpdateMaxRestore()
        {
            m_maxButton.Visible = MaximizeBox && WindowState != FormWindowState.Maximized;
            m_restoreButton.Visible = MaximizeBox && WindowState == FormWindowState.Maximized;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            m_captionButton.Text = Text;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (m_framed)
                UpdateMaxRestore();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            SetActive(true);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            SetActive(false);
        }

        private void SetActive(bool active)
        {
            m_active = active;
            m_captionButton.StateOverride = active ? -1 : SNButtonExtender.FLAG_MOUSE_DISABLE;
            m_captionButton.Invalidate();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!m_framed)
                return;
            SNPanel frame = m_active || m_borderPanelInactive.BackdropImage == null ? m_borderPanel : m_borderPanelInactive;
            if (frame.BackdropImage != null)
                SNDraw.Frame(e.Graphics, frame.BackdropImage, 0, ClientRectangle, frame.EdgeLeft, frame.EdgeTop, frame.EdgeRight, frame.EdgeBottom, true, false);
            else
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, ForeColor, ButtonBorderStyle.Solid);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_buttonExtender.Dispose();
                m_borderPanel.Dispose();
                m_borderPanelInactive.Dispose();
                if (!Controls.Contains(m_gripperButton))
                    m_gripperButton.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
