/*
 * Wraps one Image opened from a file and turns selected EXIF property items into display text;
 * static helpers read, embed and copy property items on images the caller owns. Find returns null
 * for any tag the image lacks, and each getter turns that into empty text. Raw values are decoded
 * with BitConverter in the machine's byte order: Rational divides two 32-bit halves, and Short
 * chooses a 32-bit or 16-bit read from the item type. Write failures under libgdiplus are caught,
 * so images without property support keep no EXIF data.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;

namespace MediaManager
{
    /// <summary>
    /// EXIF fields of a photo, read and written through the GDI+ property items of the image.
    /// Every getter returns empty text when the photo has no such field.
    /// </summary>
    public class ExifMetadata : IDisposable
    {
        /// <summary>
        /// Tag ids are looked up in PropertyIdList; the two thumbnail ids are used both to read and
        /// to write.
        /// </summary>
        private const int TagExposureTime = 0x829A;
        private const int TagFNumber = 0x829D;
        private const int TagExposureProgram = 0x8822;
        private const int TagISOSpeed = 0x8827;
        private const int TagDateTimeOriginal = 0x9003;
        private const int TagExposureBias = 0x9204;
        private const int TagFlash = 0x9209;
        private const int TagExposureMode = 0xA402;
        private const int TagThumbnailFormat = 0x5012;
        private const int TagThumbnailData = 0x501B;

        private Image m_image;

        /// <summary>
        /// The file stays open until Dispose (GDI+ reads the EXIF block from the file itself).
        /// </summary>
        public ExifMetadata(string filePath)
        {
            m_image = Image.FromFile(filePath);
        }

        /// <summary>
        /// Checking PropertyIdList first avoids the exception GetPropertyItem throws for a missing
        /// id, so callers get null instead; a null image counts as having no tags.
        /// </summary>
        private static PropertyItem Find(Image img, int id)
        {
            if (img == null || Array.IndexOf(img.PropertyIdList, id) < 0)
            {
                return null;
            }
            return img.GetPropertyItem(id);
        }

        private static uint UInt(byte[] b, int offset)
        {
            return BitConverter.ToUInt32(b, offset);
        }

        private static int Short(PropertyItem pi)
        {
            // Types 4 and 9 are read as four-byte signed integers and every other type as a
            // two-byte unsigned value from the start of the bytes.
            return pi.Type == 4 || pi.Type == 9 ? BitConverter.ToInt32(pi.Value, 0) : BitConverter.ToUInt16(pi.Value, 0);
        }

        private double Rational(PropertyItem pi)
        {
            // Type 10 reads both halves as signed and any other type as unsigned. Halves of 28 and
            // 10 give 2.8, and a denominator of 0 gives 0 instead of infinity or NaN.
            double num = pi.Type == 10 ? BitConverter.ToInt32(pi.Value, 0) : (double)UInt(pi.Value, 0);
            double den = pi.Type == 10 ? BitConverter.ToInt32(pi.Value, 4) : (double)UInt(pi.Value, 4);
            return den == 0 ? 0 : num / den;
        }

        public string GetDatePictureTaken()
        {
            PropertyItem pi = Find(m_image, TagDateTimeOriginal);
            if (pi == null)
            {
                return string.Empty;
            }
            // The value is ASCII padded with NULs or spaces. When it parses in the colon-separated
            // EXIF layout it is reformatted in the current culture; otherwise the raw text is
            // returned.
            string text = System.Text.Encoding.ASCII.GetString(pi.Value).TrimEnd('\0', ' ');
            DateTime date;
            if (DateTime.TryParseExact(text, "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return date.ToString();
            }
            return text;
        }

        public string GetFNumber()
        {
            PropertyItem pi = Find(m_image, TagFNumber);
            // At least one and at most two decimals: 2.8 prints f/2.8 and 4 prints f/4.0.
            return pi == null ? string.Empty : "f/" + Rational(pi).ToString("0.0#");
        }

        public string GetISOSpeed()
        {
            PropertyItem pi = Find(m_image, TagISOSpeed);
            return pi == null ? string.Empty : "ISO-" + Short(pi);
        }

        public string GetExposureTime()
        {
            PropertyItem pi = Find(m_image, TagExposureTime);
            if (pi == null)
            {
                return string.Empty;
            }
            double seconds = Rational(pi);
            // Times under a second print as a reciprocal, e.g. 0.008 gives 1/125 sec. A second or
            // more, or 0, prints as a number such as 2 sec.
            if (seconds > 0 && seconds < 1)
            {
                return "1/" + Math.Round(1 / seconds) + " sec.";
            }
            return seconds.ToString("0.##") + " sec.";
        }

        public string GetExposureMode()
        {
            // The exposure mode tag is tried first, and an unlisted value there falls through to
            // the exposure program tag. Unlisted values in both give empty text.
            PropertyItem pi = Find(m_image, TagExposureMode);
            if (pi != null)
            {
                switch (Short(pi))
                {
                    case 0: return "Auto";
                    case 1: return "Manual";
                    case 2: return "Auto bracket";
                }
            }
            pi = Find(m_image, TagExposureProgram);
            if (pi != null)
            {
                switch (Short(pi))
                {
                    case 1: return "Manual";
                    case 2: return "Normal program";
                    case 3: return "Aperture priority";
                    case 4: return "Shutter priority";
                    case 5: return "Creative program";
                    case 6: return "Action program";
                    case 7: return "Portrait mode";
                    case 8: return "Landscape mode";
                }
            }
            return string.Empty;
        }

        public string GetFlashMode()
        {
            PropertyItem pi = Find(m_image, TagFlash);
            if (pi == null)
            {
                return string.Empty;
            }
            // Only the lowest bit of the flash value is tested, so any odd value reports the flash
            // as fired.
            return (Short(pi) & 1) != 0 ? "Flash fired" : "No flash";
        }

        public string GetExposureCompensation()
        {
            PropertyItem pi = Find(m_image, TagExposureBias);
            // Nonzero values get a sign and zero prints plain: 0.3 gives +0.3 EV, -1 gives -1.0
            // EV, 0 gives 0 EV.
            return pi == null ? string.Empty : Rational(pi).ToString("+0.0#;-0.0#;0") + " EV";
        }

        /// <summary>
        /// True when the file carries an embedded EXIF thumbnail.
        /// </summary>
        public static bool HasThumbnail(string filePath)
        {
            // The file is opened just for this check, and the using block disposes the wrapper,
            // releasing the file before returning.
            using (ExifMetadata exif = new ExifMetadata(filePath))
            {
                return Find(exif.m_image, TagThumbnailData) != null;
            }
        }

        /// <summary>
        /// The embedded EXIF thumbnail of the image, or null when it has none.
        /// </summary>
        public static Image GetThumbnail(ref Image img)
        {
            PropertyItem pi = Find(img, TagThumbnailData);
            if (pi == null || pi.Value == null || pi.Len < 1)
            {
                return null;
            }
            try
            {
                // The bytes are decoded from memory and copied into a new Bitmap; bytes that
                // aren't an image raise ArgumentException and give null.
                return new Bitmap(Image.FromStream(new MemoryStream(pi.Value)));
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Embeds thumb as the JPEG EXIF thumbnail of target.
        /// </summary>
        public static void SetThumbnail(ref Image target, ref Image thumb)
        {
            if (target == null || thumb == null)
            {
                return;
            }
            // The thumbnail is encoded as JPEG first, then the format item is written before the
            // data item.
            MemoryStream ms = new MemoryStream();
            thumb.Save(ms, ImageFormat.Jpeg);
            try
            {
                SetProperty(target, TagThumbnailFormat, 4, BitConverter.GetBytes(6));
                SetProperty(target, TagThumbnailData, 7, ms.ToArray());
            }
            catch (NotSupportedException)
            {
                // Mono's libgdiplus sets no property items: the image is saved without the EXIF thumbnail
            }
        }

        /// <summary>
        /// Copies every property item of src onto dst.
        /// </summary>
        public static void Copy(ref Image src, ref Image dst)
        {
            if (src == null || dst == null)
            {
                return;
            }
            // Items are set one at a time, so one rejected item doesn't stop the rest.
            foreach (PropertyItem pi in src.PropertyItems)
            {
                try
                {
                    dst.SetPropertyItem(pi);
                }
                catch (ArgumentException)
                {
                    // a property the target format can't hold is left out
                }
                catch (NotSupportedException)
                {
                    // nor can an image that takes no properties (a memory bitmap under libgdiplus)
                }
            }
        }

        private static void SetProperty(Image img, int id, short type, byte[] value)
        {
            // PropertyItem has no public constructor, so an uninitialized instance is created and
            // every field set by hand, with Len equal to the value's length.
            PropertyItem pi = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
            pi.Id = id;
            pi.Type = type;
            pi.Len = value.Length;
            pi.Value = value;
            try
            {
                img.SetPropertyItem(pi);
            }
            catch (NotSupportedException)
            {
                // an image that takes no properties (a memory bitmap under libgdiplus) keeps none
            }
        }

        /// <summary>
        /// Releases the image and with it the file. Nulling the field makes a second Dispose do
        /// nothing, and getters called afterwards return empty text because Find treats a null
        /// image as having no tags.
        /// </summary>
        public void Dispose()
        {
            if (m_image != null)
            {
                m_image.Dispose();
                m_image = null;
            }
        }
    }
}
