using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace MediaManager.Utils
{
    /// <summary>
    /// Scaling, thumbnails and faded images for the program's lists and players. Every method
    /// returns a new image and leaves the one passed in as it is.
    /// </summary>
    public static class ImageTools
    {
        /// <summary>
        /// Pixel format of a thumbnail: 24 bit has no transparency and gets a white background.
        /// </summary>
        public enum ColorDepth
        {
            Depth24bit,
            Depth32bit
        }

        /// <summary>
        /// How a picture sits in a thumbnail: Center fits it whole, centered, with transparent
        /// bands; Large fills the thumbnail and crops what stands over, centered.
        /// </summary>
        public enum ThumbnailAlignment
        {
            Center,
            Large
        }

        /// <summary>
        /// The picture scaled to width x height or, with keepAspectRatio, to the largest size
        /// that fits in width x height with the picture's proportions.
        /// </summary>
        public static Image ScaleToSize(Image image, int width, int height, bool keepAspectRatio, InterpolationMode interpolationMode)
        {
            Size size = keepAspectRatio ? FitSize(image.Size, width, height) : new Size(Math.Max(1, width), Math.Max(1, height));
            return Draw(image, size, new Rectangle(Point.Empty, size), PixelFormat.Format32bppArgb, Color.Transparent, interpolationMode);
        }

        /// <summary>
        /// A width x height thumbnail with the picture fitted whole and centered inside a
        /// transparent border of the given pixels.
        /// </summary>
        public static Image CreateThumbnail(Image image, int width, int height, int border)
        {
            Size size = new Size(Math.Max(1, width), Math.Max(1, height));
            Size inner = FitSize(image.Size, size.Width - 2 * border, size.Height - 2 * border);
            return Draw(image, size, Centered(size, inner), PixelFormat.Format32bppArgb, Color.Transparent, InterpolationMode.HighQualityBicubic);
        }

        public static Image CreateThumbnail(Image image, int width, int height, ThumbnailAlignment alignment)
        {
            Size size = new Size(Math.Max(1, width), Math.Max(1, height));
            Size inner = FitSize(image.Size, size.Width, size.Height);
            if (alignment == ThumbnailAlignment.Large)
            {
                // Scales by the larger ratio so the picture covers the thumbnail.
                double scale = Math.Max((double)size.Width / image.Width, (double)size.Height / image.Height);
                inner = new Size((int)Math.Ceiling(image.Width * scale), (int)Math.Ceiling(image.Height * scale));
            }
            return Draw(image, size, Centered(size, inner), PixelFormat.Format32bppArgb, Color.Transparent, InterpolationMode.HighQualityBicubic);
        }

        public static Image CreateThumbnail(Image image, int width, int height, ColorDepth colorDepth)
        {
            Size size = new Size(Math.Max(1, width), Math.Max(1, height));
            Size inner = FitSize(image.Size, size.Width, size.Height);
            if (colorDepth == ColorDepth.Depth24bit)
            {
                return Draw(image, size, Centered(size, inner), PixelFormat.Format24bppRgb, Color.White, InterpolationMode.HighQualityBicubic);
            }
            return Draw(image, size, Centered(size, inner), PixelFormat.Format32bppArgb, Color.Transparent, InterpolationMode.HighQualityBicubic);
        }

        /// <summary>
        /// The picture stretched to width x height with its opacity multiplied by alpha (0 to 1).
        /// </summary>
        public static Image CreateTranslucentImage(Image image, int width, int height, float alpha)
        {
            Bitmap result = new Bitmap(Math.Max(1, width), Math.Max(1, height), PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(result))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                ColorMatrix matrix = new ColorMatrix();
                matrix.Matrix33 = alpha;
                attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, new Rectangle(0, 0, result.Width, result.Height),
                    0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
            return result;
        }

        /// <summary>
        /// CreateTranslucentImage with a small icon (a "bug") drawn fully opaque, at its own size,
        /// in the given corner or side.
        /// </summary>
        public static Image CreateTranslucentImageWithBugIcon(Image image, int width, int height, float alpha, Image bugIcon, ContentAlignment bugAlignment)
        {
            Image result = CreateTranslucentImage(image, width, height, alpha);
            if (bugIcon != null)
            {
                int bugWidth = Math.Min(bugIcon.Width, result.Width);
                int bugHeight = Math.Min(bugIcon.Height, result.Height);
                int x = 0;
                int y = 0;
                if ((bugAlignment & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
                {
                    x = (result.Width - bugWidth) / 2;
                }
                else if ((bugAlignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
                {
                    x = result.Width - bugWidth;
                }
                if ((bugAlignment & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
                {
                    y = (result.Height - bugHeight) / 2;
                }
                else if ((bugAlignment & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
                {
                    y = result.Height - bugHeight;
                }
                using (Graphics graphics = Graphics.FromImage(result))
                {
                    graphics.DrawImage(bugIcon, new Rectangle(x, y, bugWidth, bugHeight));
                }
            }
            return result;
        }

        /// <summary>
        /// The largest size with the proportions of source that fits in width x height; at
        /// least 1 x 1.
        /// </summary>
        private static Size FitSize(Size source, int width, int height)
        {
            double scale = Math.Min((double)width / Math.Max(1, source.Width), (double)height / Math.Max(1, source.Height));
            return new Size(Math.Max(1, (int)Math.Round(source.Width * scale)), Math.Max(1, (int)Math.Round(source.Height * scale)));
        }

        private static Rectangle Centered(Size outer, Size inner)
        {
            return new Rectangle((outer.Width - inner.Width) / 2, (outer.Height - inner.Height) / 2, inner.Width, inner.Height);
        }

        private static Image Draw(Image image, Size size, Rectangle destination, PixelFormat pixelFormat, Color background, InterpolationMode interpolationMode)
        {
            Bitmap result = new Bitmap(size.Width, size.Height, pixelFormat);
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.Clear(background);
                graphics.InterpolationMode = interpolationMode;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                graphics.DrawImage(image, destination);
            }
            return result;
        }
    }
}
