// Stands in for the maker's thumbnail zoom window in Sony.MediaSoftware.Tools (UIThumbnailZoom): a borderless
// window over the owner that grows from the thumbnail's size to the zoomed size around its centre, draws the
// image with its edge (selected colour when selected, greyed when offline, name when details are shown) and
// shrinks away when closing.
namespace Sony.MediaSoftware.Tools
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class UIThumbnailZoom : Form
    {
        private const int Steps = 5;

        private readonly Image m_image;
        private readonly object m_item;
        private readonly bool m_selected, m_showDetails, m_stretchImage, m_isOffline;
        private readonly Timer m_timer = new Timer();
        private Point m_center;
        private Size m_startSize;
        private int m_step;
        private bool m_closing;

        public Color SelectedColor = Color.Orange;
        public Color EdgeColor = Color.Gray;
        public Size ZoomedThumbSize;
        public string FilePath;

        public UIThumbnailZoom(Form owner, Image image, object item, bool selected, bool showDetails, bool stretchImage, bool isOffline)
        {
            Owner = owner;
            m_image = image;
            m_item = item;
            m_selected = selected;
            m_showDetails = showDetails;
            m_stretchImage = stretchImage;
            m_isOffline = isOffline;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            DoubleBuffered = true;
            m_timer.Interval = 20;
            m_timer.Tick += new EventHandler(Timer_Tick);
        }

        public object Item { get { return m_item; } }

        public void StartOpening(Point center, Size startSize)
        {
            m_center = center;
            m_startSize = startSize;
            m_step = 0;
            m_closing = false;
            Bounds = BoundsAt(0);
            Show();
            m_timer.Start();
        }

        public void StartClosing()
        {
            m_closing = true;
            m_timer.Start();
        }

        private Rectangle BoundsAt(int step)
        {
            int w = m_startSize.Width + (ZoomedThumbSize.Width - m_startSize.Width) * step / Steps;
            int h = m_startSize.Height + (ZoomedThumbSize.Height - m_startSize.Height) * step / Steps;
            return new Rectangle(m_center.X - w / 2, m_center.Y - h / 2, Math.Max(w, 1), Math.Max(h, 1));
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            m_step += m_closing ? -1 : 1;
            if (m_closing && m_step <= 0)
            {
                m_timer.Stop();
                Close();
                return;
            }
            if (!m_closing && m_step >= Steps)
            {
                m_step = Steps;
                m_timer.Stop();
            }
            Bounds = BoundsAt(m_step);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = ClientRectangle;
            e.Graphics.Clear(BackColor);
            if (m_image != null)
            {
                Rectangle dst = r;
                if (!m_stretchImage)
                {
                    float scale = Math.Min((float)r.Width / m_image.Width, (float)r.Height / m_image.Height);
                    Size s = new Size((int)(m_image.Width * scale), (int)(m_image.Height * scale));
                    dst = new Rectangle(r.X + (r.Width - s.Width) / 2, r.Y + (r.Height - s.Height) / 2, s.Width, s.Height);
                }
                if (m_isOffline)
                    ControlPaint.DrawImageDisabled(e.Graphics, new Bitmap(m_image, dst.Size), dst.X, dst.Y, BackColor);
                else
                    e.Graphics.DrawImage(m_image, dst);
            }
            if (m_showDetails && !string.IsNullOrEmpty(FilePath))
                TextRenderer.DrawText(e.Graphics, Path.GetFileName(FilePath), Font, r, ForeColor, TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
            using (Pen pen = new Pen(m_selected ? SelectedColor : EdgeColor, 2))
                e.Graphics.DrawRectangle(pen, 1, 1, r.Width - 2, r.Height - 2);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) m_timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
