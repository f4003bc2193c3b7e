/*
 * Supplies and paints skin art for owner-drawn controls. SNPlaceholder looks up an image or colour
 * in a resource table. When the lookup yields nothing usable, it draws a grey strip of frames
 * sized by the resource name, so callers still get a bitmap of the expected layout. SNDraw cuts
 * such strips into square frames and picks one by a state number. It paints that frame either
 * centred at natural size or nine-sliced around fixed edges. Its Button and Preferred methods
 * paint and measure a control through ISNLook, and SNMouseState turns mouse events, Enabled and a
 * checked flag into the state index 0–7 that selects both frames and text colours.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

namespace MediaManager.GUI
{
    /// <summary>
    /// Skin art for Properties.Resources: what the resource table holds, else a blank
    /// placeholder drawn here (a plain frame per state, so the controls stay visible).
    /// </summary>
    public static class SNPlaceholder
    {
        /// <summary>
        /// A null manager, a missing entry or a resource that is not a Bitmap all give the
        /// placeholder, so for a non-null name the result is never null.
        /// </summary>
        public static Bitmap Image(ResourceManager rm, CultureInfo culture, string name)
        {
            Bitmap bmp = Get(rm, culture, name) as Bitmap;
            return bmp ?? Blank(name);
        }

        public static Color Color(ResourceManager rm, CultureInfo culture, string name)
        {
            object o = Get(rm, culture, name);
            // A missing entry, or one of another type, yields gray rather than Color.Empty.
            return o is Color ? (Color)o : System.Drawing.Color.Gray;
        }

        private static object Get(ResourceManager rm, CultureInfo culture, string name)
        {
            // Only a missing manifest becomes null; any other exception from the lookup reaches
            // the caller.
            try { return rm == null ? null : rm.GetObject(name, culture); }
            catch (MissingManifestResourceException) { return null; }
        }

        /// <summary>
        /// Button, check box, title bar and glyph art are strips of square frames, one per state
        /// (normal, mouse over, mouse down, disabled); check marks add four checked frames.
        /// </summary>
        private static Bitmap Blank(string name)
        {
            // The default is one 16-pixel square. The tests run in order, so CheckBoxChecks gets
            // its eight frames before the broader CheckBox prefix is reached. For example,
            // Button_Backgrounds yields a 96 by 24 strip of four 24-pixel frames. A Thumbnail name
            // ending in "mall" gets 32 pixels, any other 64.
            int size = 16, frames = 1;
            if (name.StartsWith("Button_Backgrounds")) { size = 24; frames = 4; }
            else if (name == "CheckBoxChecks") frames = 8;
            else if (name.StartsWith("XMB_")) { size = 32; frames = 4; }
            else if (name.StartsWith("Thumbnail")) size = name.EndsWith("mall") ? 32 : 64;
            else if (name.StartsWith("Action_Button_") || name.StartsWith("TitleBar") || name.StartsWith("Transport_")
                || name.StartsWith("Transfer_Button_") || name.StartsWith("Feeds_") || name.StartsWith("CheckBox")
                || name == "Mute" || name == "PlayFullScreen" || name == "xfer_anim")
                frames = 4;
            // Width is frames times size, so SNDraw.FrameCount reads the same frame count back: 4
            // frames of 16 give 64 by 16, counted as 4. A one-frame strip is square and counts as
            // 1.
            Bitmap bmp = new Bitmap(size * frames, size);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // Shades cycle by i % 4, so checked frames 4–7 repeat the grey of the normal,
                // over, down and disabled frames.
                int[] shade = { 72, 92, 52, 60 };
                for (int i = 0; i < frames; i++)
                {
                    // One pixel smaller than the frame because DrawRectangle's outline covers
                    // width + 1 pixels; a full-size rectangle would spill into the next frame.
                    Rectangle r = new Rectangle(i * size, 0, size - 1, size - 1);
                    // Window frame art gets an outline only, with no fill.
                    if (!name.StartsWith("App_WindowFrame"))
                        using (Brush b = new SolidBrush(System.Drawing.Color.FromArgb(shade[i % 4], shade[i % 4], shade[i % 4])))
                            g.FillRectangle(b, r);
                    // Names ending in _Inactive get the dimmer outline.
                    g.DrawRectangle(name.EndsWith("_Inactive") ? Pens.DimGray : Pens.Gray, r);
                    // Frames from index 4 on are the checked states and get a white tick; only the
                    // eight-frame CheckBoxChecks strip reaches them.
                    if (i >= 4)
                        g.DrawLines(Pens.White, new Point[] { new Point(r.X + 3, r.Y + 8), new Point(r.X + 6, r.Y + 11), new Point(r.X + 12, r.Y + 4) });
                }
            }
            return bmp;
        }
    }

    /// <summary>
    /// Drawing shared by the skinned controls: image strips of square frames, drawn whole or
    /// stretched around fixed edges, and text in the colour of the control's state.
    /// </summary>
    public static class SNDraw
    {
        /// <summary>
        /// A strip counts as width / height frames only when it is at least two frames wide and
        /// divides evenly. So 96 by 24 gives 4, while 24 by 24 or 100 by 24 gives 1 and is drawn
        /// whole. Null or zero height gives 0, which Frame treats as nothing to draw.
        /// </summary>
        public static int FrameCount(Image strip)
        {
            if (strip == null || strip.Height == 0)
                return 0;
            return (strip.Width >= 2 * strip.Height && strip.Width % strip.Height == 0) ? strip.Width / strip.Height : 1;
        }

        public static Rectangle FrameRect(Image strip, int frame, int frameCount)
        {
            // The divisor is at least 1. The frame index is clamped to 0..count-1 (to 0 when count
            // is 0), so state 5 on a four-frame strip shows frame 3 rather than reading past the
            // strip.
            int w = strip.Width / Math.Max(1, frameCount);
            return new Rectangle(Math.Max(0, Math.Min(frame, frameCount - 1)) * w, 0, w, strip.Height);
        }

        /// <summary>Draws one frame of a strip into dest, keeping the edges unscaled.</summary>
        public static void Frame(Graphics g, Image strip, int frame, Rectangle dest, uint l, uint t, uint r, uint b, bool stretch)
        {
            Frame(g, strip, frame, dest, l, t, r, b, stretch, true);
        }

        /// <summary>As above; without fill only the edges are drawn (a window frame around its content).</summary>
        public static void Frame(Graphics g, Image strip, int frame, Rectangle dest, uint l, uint t, uint r, uint b, bool stretch, bool fill)
        {
            int count = FrameCount(strip);
            if (count == 0 || dest.Width <= 0 || dest.Height <= 0)
                return;
            Rectangle src = FrameRect(strip, frame, count);
            // Unstretched, the frame keeps its natural size centred on dest, so it can extend past
            // a smaller dest.
            if (!stretch)
            {
                g.DrawImage(strip, new Rectangle(dest.X + (dest.Width - src.Width) / 2, dest.Y + (dest.Height - src.Height) / 2, src.Width, src.Height), src, GraphicsUnit.Pixel);
                return;
            }
            // Edge widths are capped at half the frame, so opposite source edges never overlap.
            // For example, a 24-pixel frame with left and right 4 drawn 100 wide gives source
            // columns 0, 4, 20, 24 and dest columns 0, 4, 96, 100, so only the 16-pixel middle is
            // stretched to 92.
            int el = (int)Math.Min(l, (uint)src.Width / 2), er = (int)Math.Min(r, (uint)src.Width / 2);
            int et = (int)Math.Min(t, (uint)src.Height / 2), eb = (int)Math.Min(b, (uint)src.Height / 2);
            int[] sx = { src.X, src.X + el, src.Right - er, src.Right };
            int[] sy = { src.Y, src.Y + et, src.Bottom - eb, src.Bottom };
            // Dest uses the same edge widths. When dest is narrower than both edges together, the
            // middle cell has no area and is skipped below, and the corner cells overlap.
            int[] dx = { dest.X, dest.X + el, dest.Right - er, dest.Right };
            int[] dy = { dest.Y, dest.Y + et, dest.Bottom - eb, dest.Bottom };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    Rectangle d = Rectangle.FromLTRB(dx[i], dy[j], dx[i + 1], dy[j + 1]);
                    Rectangle s = Rectangle.FromLTRB(sx[i], sy[j], sx[i + 1], sy[j + 1]);
                    // Without fill the centre cell (i = 1, j = 1) is left out, so whatever lies
                    // under it shows through.
                    if (d.Width > 0 && d.Height > 0 && s.Width > 0 && s.Height > 0 && (fill || i != 1 || j != 1))
                        Piece(g, strip, s, d);
                }
        }

        /// <summary>
        /// Per-image cache of cut-out pieces keyed by source rectangle; the weak table drops an
        /// image's entry once the image is collected, and does not itself keep the image alive.
        /// </summary>
        private static readonly ConditionalWeakTable<Image, Dictionary<Rectangle, Bitmap>> s_pieces = new ConditionalWeakTable<Image, Dictionary<Rectangle, Bitmap>>();

        /// <summary>
        /// Draws part of an image stretched: the part is copied to a bitmap of its own first, so
        /// the stretch samples that part only (mirrored at its edges), not its neighbours.
        /// </summary>
        private static void Piece(Graphics g, Image img, Rectangle src, Rectangle dest)
        {
            // A piece drawn at its own size needs no cut-out or cache.
            if (src.Size == dest.Size)
            {
                g.DrawImage(img, dest, src, GraphicsUnit.Pixel);
                return;
            }
            Dictionary<Rectangle, Bitmap> cache = s_pieces.GetOrCreateValue(img);
            Bitmap piece;
            // GetOrCreateValue is atomic but the Dictionary is not, so lookups and inserts for one
            // image are serialised on it.
            lock (cache)
                if (!cache.TryGetValue(src, out piece))
                {
                    piece = new Bitmap(src.Width, src.Height);
                    using (Graphics pg = Graphics.FromImage(piece))
                        pg.DrawImage(img, new Rectangle(Point.Empty, src.Size), src, GraphicsUnit.Pixel);
                    cache[src] = piece;
                }
            using (ImageAttributes mirror = new ImageAttributes())
            {
                // Stretching samples pixels just outside the source; mirroring the piece's own
                // edges keeps neighbouring frames or transparent border out of the blended edge
                // pixels.
                mirror.SetWrapMode(WrapMode.TileFlipXY);
                g.DrawImage(piece, dest, 0, 0, piece.Width, piece.Height, GraphicsUnit.Pixel, mirror);
            }
        }

        /// <summary>Colour for a state index (FLAG_* / MOUSE_* values), falling back to the unchecked state.</summary>
        public static Color TextColor(Color[] colors, int index, Color fallback)
        {
            // Checked states 4–7 without a colour of their own fall back to the matching unchecked
            // state. For example, index 5 (over, checked) with a four-entry array uses colors[1].
            // A null array, or an Empty entry below 4, ends at fallback.
            if (colors != null && index < colors.Length && colors[index] != Color.Empty)
                return colors[index];
            if (index >= 4)
                return TextColor(colors, index - 4, fallback);
            return fallback;
        }

        public static Rectangle Align(Rectangle box, Size size, ContentAlignment align)
        {
            int x = box.X, y = box.Y;
            // ContentAlignment values are one bit per cell, so column and row masks test the
            // horizontal and vertical parts separately; left and top keep box's origin. The result
            // keeps size and can extend outside box when size is larger.
            if ((align & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0) x += (box.Width - size.Width) / 2;
            else if ((align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0) x = box.Right - size.Width;
            if ((align & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0) y += (box.Height - size.Height) / 2;
            else if ((align & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0) y = box.Bottom - size.Height;
            return new Rectangle(new Point(x, y), size);
        }

        public static StringFormat Format(ContentAlignment align, bool wordWrap)
        {
            StringFormat sf = new StringFormat();
            int a = (int)align;
            // 0x444 is the right column (TopRight, MiddleRight, BottomRight), 0x222 the centre
            // column; 0x700 is the bottom row and 0x070 the middle row.
            sf.Alignment = (a & 0x444) != 0 ? StringAlignment.Far : (a & 0x222) != 0 ? StringAlignment.Center : StringAlignment.Near;
            sf.LineAlignment = (a & 0x700) != 0 ? StringAlignment.Far : (a & 0x070) != 0 ? StringAlignment.Center : StringAlignment.Near;
            sf.Trimming = StringTrimming.EllipsisCharacter;
            // An & in the text underlines the next character instead of being drawn.
            sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
            if (!wordWrap)
                sf.FormatFlags |= StringFormatFlags.NoWrap;
            return sf;
        }

        /// <summary>
        /// Paints a skinned button face: backdrop frame, foreground glyph frame, image, then text
        /// beside the image (or over it when both are centred).
        /// </summary>
        public static void Button(Graphics g, ISNLook c, Rectangle bounds, int state)
        {
            Button(g, c, bounds, state, true);
        }

        public static void Button(Graphics g, ISNLook c, Rectangle bounds, int state, bool backdropToo)
        {
            // Implementers must derive from Control, or this cast throws.
            Control ctl = (Control)c;
            SNButtonExtender ext = c.Extender;
            // The control's own backdrop wins; the extender's strip and edge widths are used only
            // when the control has none.
            Image backdrop = c.BackdropImageStrip ?? (ext != null ? ext.ImageStrip : null);
            uint[] e = c.BackdropImageStrip == null && ext != null ? new uint[] { ext.EdgeLeft, ext.EdgeTop, ext.EdgeRight, ext.EdgeBottom } : c.Edges;
            int frames = FrameCount(backdrop);
            // Strips of eight or more frames carry checked variants and take the full state.
            // Shorter strips drop the checked bit (state & 3), so a pressed checked button (6)
            // shows frame 2.
            if (backdrop != null && backdropToo)
                Frame(g, backdrop, frames >= 8 ? state : state & 3, bounds, e[0], e[1], e[2], e[3], c.StretchBackdrop);

            uint[] p = c.Pads;
            // The content box is the bounds minus the pads, less two more pixels on each side
            // horizontally; Preferred adds back the same 4.
            Rectangle box = Rectangle.FromLTRB(bounds.Left + (int)p[0] + 2, bounds.Top + (int)p[1], bounds.Right - (int)p[2] - 2, bounds.Bottom - (int)p[3]);
            Rectangle text = box;
            Image glyph = c.ForegroundImageStrip ?? c.FaceImage;
            if (glyph != null)
            {
                int gf = FrameCount(glyph);
                // For a strip, the glyph size is one frame; a plain face image uses its whole
                // size.
                Size gs = c.ForegroundImageStrip != null ? FrameRect(glyph, 0, gf).Size : glyph.Size;
                Rectangle ir = c.StretchImage ? box : Align(box, gs, c.FaceImageAlign);
                if (c.ForegroundImageStrip != null)
                    Frame(g, glyph, gf >= 8 ? state : state & 3, ir, 0, 0, 0, 0, true);
                else
                    g.DrawImage(glyph, ir);
                // Text moves beside a left- or right-aligned image with a 2-pixel gap, below a
                // TopCenter image, or above a BottomCenter one. With MiddleCenter, or a stretched
                // image, it keeps the full box and is drawn over the image.
                if (!c.StretchImage && ctl.Text.Length > 0)
                {
                    ContentAlignment a = c.FaceImageAlign;
                    if ((a & (ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft)) != 0) text = Rectangle.FromLTRB(ir.Right + 2, box.Top, box.Right, box.Bottom);
                    else if ((a & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0) text = Rectangle.FromLTRB(box.Left, box.Top, ir.Left - 2, box.Bottom);
                    else if (a == ContentAlignment.TopCenter) text = Rectangle.FromLTRB(box.Left, ir.Bottom, box.Right, box.Bottom);
                    else if (a == ContentAlignment.BottomCenter) text = Rectangle.FromLTRB(box.Left, box.Top, box.Right, ir.Top);
                }
            }
            if (ctl.Text.Length > 0)
            {
                // Whenever an extender is set its colours replace the control's, even when its
                // array is null, in which case ForeColor is used for every state.
                Color[] colors = ext != null ? ext.TextColors : c.TextColors;
                using (Brush b = new SolidBrush(TextColor(colors, state, ctl.ForeColor)))
                using (StringFormat sf = Format(c.FaceTextAlign, c.WordWrap))
                    g.DrawString(ctl.Text, ctl.Font, b, text, sf);
            }
        }

        /// <summary>Size that fits the text (wrapped at MaximumSize.Width when set), the image and the pads.</summary>
        public static Size Preferred(ISNLook c, int extraWidth, int extraHeight)
        {
            Control ctl = (Control)c;
            uint[] p = c.Pads;
            Image glyph = c.ForegroundImageStrip ?? c.FaceImage;
            Size gs = glyph == null ? Size.Empty : c.ForegroundImageStrip != null ? FrameRect(glyph, 0, FrameCount(glyph)).Size : glyph.Size;
            // The 4 matches the two pixels per side that Button takes inside the pads.
            int pad = (int)(p[0] + p[2]) + 4 + extraWidth;
            // Text wraps at the width MaximumSize leaves after pads and glyph; without a maximum
            // the limit is 10000, and the width measured is never below 10.
            int max = ctl.MaximumSize.Width > 0 ? ctl.MaximumSize.Width - pad - gs.Width : 10000;
            Size ts = Size.Empty;
            if (ctl.Text.Length > 0)
                using (Graphics g = ctl.CreateGraphics())
                using (StringFormat sf = Format(c.FaceTextAlign, c.WordWrap))
                    ts = Size.Ceiling(g.MeasureString(ctl.Text, ctl.Font, Math.Max(10, max), sf));
            // Glyph and text are sized side by side. With pads 4, 2, 4, 2, a 16 by 16 glyph and 40
            // by 13 text, the result is 68 by 20.
            return new Size(ts.Width + gs.Width + pad, Math.Max(ts.Height, gs.Height) + (int)(p[1] + p[3]) + extraHeight);
        }

        public static void Quality(Graphics g, CompositingMode cm, CompositingQuality cq, InterpolationMode im)
        {
            g.CompositingMode = cm;
            g.CompositingQuality = cq;
            // InterpolationMode.Invalid leaves the current interpolation mode unchanged.
            if (im != InterpolationMode.Invalid)
                g.InterpolationMode = im;
        }
    }

    /// <summary>What SNDraw needs of a skinned button-like control.</summary>
    public interface ISNLook
    {
        SNButtonExtender Extender { get; set; }
        Image BackdropImageStrip { get; }
        Image ForegroundImageStrip { get; }
        Image FaceImage { get; }
        ContentAlignment FaceImageAlign { get; }
        ContentAlignment FaceTextAlign { get; }
        /// <summary>
        /// Read as left, top, right, bottom; Button and Preferred index four entries directly.
        /// </summary>
        uint[] Edges { get; }
        uint[] Pads { get; }
        bool StretchBackdrop { get; }
        bool StretchImage { get; }
        bool WordWrap { get; }
        Color[] TextColors { get; }
        void Invalidate();
    }

    /// <summary>Tracks mouse over / down on a control for its state colours.</summary>
    public class SNMouseState
    {
        /// <summary>
        /// Set by the mouse handlers wired in the constructor; they ignore Enabled, which State
        /// applies.
        /// </summary>
        public bool Over, Down;

        public SNMouseState(Control c)
        {
            c.MouseEnter += delegate { Over = true; c.Invalidate(); };
            // Leaving clears Down as well as Over, so a press dragged off the control stops
            // showing pressed.
            c.MouseLeave += delegate { Over = false; Down = false; c.Invalidate(); };
            // Only the left button presses; the release of any button clears Down.
            c.MouseDown += delegate(object s, MouseEventArgs e) { if (e.Button == MouseButtons.Left) { Down = true; c.Invalidate(); } };
            c.MouseUp += delegate { Down = false; c.Invalidate(); };
        }

        /// <summary>0 out, 1 over, 2 down, 3 disabled; plus 4 when checked.</summary>
        public int State(Control c, bool isChecked)
        {
            // Disabled wins over pressed, and pressed over hover, in the frame order the strips
            // use. An enabled, hovered, checked control gives 1 + 4 = 5.
            int s = !c.Enabled ? 3 : Down ? 2 : Over ? 1 : 0;
            return isChecked ? s + 4 : s;
        }
    }
}
