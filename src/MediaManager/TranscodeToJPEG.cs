/*
 * Converts a photo whose extension is in MediaFile.PhotoExtensions into a JPEG, as one
 * TranscodeBase implementation. A template index picks a target frame size (the device display
 * size times 1 to 4) and a JPEG quality, while NO_CHANGE keeps the source size at quality 100.
 * CanProcess gates which source and destination paths are accepted, and PreProcess creates the
 * destination folder. DoProcess decodes the source stream, scales it down only when it exceeds the
 * template frame, copies EXIF metadata, embeds a 160x120 thumbnail and writes the JPEG to the
 * destination stream. Size and byte estimates come from the same template tables.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using log4net;
using System.Diagnostics;
using System.ComponentModel;

namespace MediaManager
{
    [Serializable]
    public class TranscodeToJPEG : TranscodeBase
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(TranscodeToJPEG));

        /// <summary>
        /// Parallel to the first four ETemplate values: index i uses quality TemplateQuality[i] and
        /// frame DisplaySize times TemplateMultiplier[i], so PHOTO_JPEG_2X (index 1) on a 320x240
        /// display gives 640x480 at quality 85. NO_CHANGE (4) has no entry, and indexing these
        /// arrays with it would throw.
        /// </summary>
        private static long[] TemplateQuality = { 90, 85, 85, 80 };
        private static double[] TemplateMultiplier = { 1.0, 2.0, 3.0, 4.0 };

        public enum ETemplate
        {
            PHOTO_JPEG_1X = 0,
            PHOTO_JPEG_2X = 1,
            PHOTO_JPEG_3X = 2,
            PHOTO_JPEG_4X = 3,
            NO_CHANGE = 4
        }
        const ETemplate DEFAULT_TEMPLATE = ETemplate.NO_CHANGE;

        ETemplate m_template = ETemplate.NO_CHANGE;
        Size m_displaySize = new Size(0, 0);
        Size m_frameSize = new Size(0, 0);
        long m_quality = 100;
        bool m_interlaced = true;
        bool m_progressive = true;

        [CategoryAttribute("Encode"), DescriptionAttribute("Estimated size of target file in bytes.")]
        public int EstimatedSizeInBytes(System.Drawing.Size siz, long quality)
        {
            // Estimates three bytes per pixel scaled by the quality percent, so 640x480 at quality
            // 85 gives 640*480*3*85/100 = 783360. The last multiplication runs in long because
            // quality is long, and the result is narrowed back to int.
            int newvalue = (int)((siz.Width * siz.Height * 3 * quality) / 100L);
            return newvalue;
        }

        [CategoryAttribute("Encode"), DescriptionAttribute("device native display size")]
        public System.Drawing.Size DisplaySize
        {
            // A width of zero means not yet set, so the first read pulls the device display size
            // from AppState and caches it; a size assigned through the setter is kept as is.
            get { if ( m_displaySize.Width == 0 ) m_displaySize = AppState.State.DeviceDisplaySize; return m_displaySize; }
            set { m_displaySize = value; }
        }

        Size GetFrameSize(int templateIdx)
        {
            Size disp = DisplaySize;
            // Each scaled dimension is truncated toward zero when cast back to int; with the
            // whole-number multipliers in the table the sizes come out exact.
            return new Size((int)(disp.Width * TemplateMultiplier[templateIdx]), (int)(DisplaySize.Height * TemplateMultiplier[templateIdx]));
        }
        [CategoryAttribute("Encode"), DescriptionAttribute("target size of file.")]
        public System.Drawing.Size FrameSize
        {
            get
            {
                // The frame size is filled lazily only when none has been stored and a scaled
                // template is active; under NO_CHANGE it stays whatever was last stored, initially
                // 0x0.
                if (m_frameSize.Width < 1 && m_template != ETemplate.NO_CHANGE)
                {
                    m_frameSize = GetFrameSize((int)m_template);
                }
                return m_frameSize;
            }
        }
        [CategoryAttribute("Encode"), DescriptionAttribute("Quality of file.")]
        public long Quality
        {
            get { return m_quality; }
            // Clamped to 0..100, so 150 becomes 100 and -5 becomes 0.
            set { m_quality = Math.Max(0, Math.Min(100, value)); }
        }
        [CategoryAttribute("Encode"), DescriptionAttribute("Progressive or not?")]
        public bool Progressive
        {
            get { return m_progressive; }
            set { m_progressive = value; }
        }
        [CategoryAttribute("Encode"), DescriptionAttribute("Interlaced or not?")]
        public bool Interlaced
        {
            get { return m_interlaced; }
            set { m_interlaced = value; }
        }
        /// <summary>
        /// Counts only the four scaled templates, so NO_CHANGE is not offered as an index.
        /// </summary>
        public override int TemplateCount { get { return TemplateQuality.Length; } }
        public override string TemplateID
        {
            get { return m_template.ToString(); }
            set { SetTemplate(value); }
        }
        public override string GetTemplateID(int idx)
        {
            ETemplate temp = ETemplate.NO_CHANGE;
            try
            {
                temp = (ETemplate)idx;
            }
            catch
            {
            }
            return temp.ToString();
        }
        public override string GetTemplateName(int idx)
        {
            string loc = MediaManager.GUI.ResourceMgr.Main.Localized(GetTemplateID(idx));
            return loc;
        }
        public override int GetTemplateBitrate(int idx)
        {
            // Valid only for indices 0 to 3, since both GetFrameSize and TemplateQuality are
            // indexed by it.
            return EstimatedSizeInBytes(GetFrameSize(idx), TemplateQuality[idx]);
        }
        public override int GetTemplate()
        {
            return (int)m_template;
        }
        public override int GetBitrate()
        {
            return EstimatedSizeInBytes(FrameSize, Quality);
        }
        public override bool SetTemplate(int idx)
        {
            // The template is reset first so a rejected index leaves the encoder in NO_CHANGE
            // rather than on the previous template.
            m_template = ETemplate.NO_CHANGE;
            if (idx < 0)
            {
                // A negative index means no template: full quality, and DstSize then keeps the
                // source size.
                m_quality = 100;
                return false;
            }
            // In builds without the assert, an index of 4 or more skips the block below and
            // returns false, leaving quality and frame size at their previous values.
            Debug.Assert(idx < TemplateQuality.Length);
            if (idx >= 0 && idx < TemplateQuality.Length)
            {
                m_frameSize = GetFrameSize(idx);
                m_quality = TemplateQuality[idx];
                try
                {
                    m_template = (ETemplate)idx;
                }
                catch
                {
                }
                return true;
            }
            return false;
        }
        public override bool SetTemplate(string uniqueID)
        {
            // Reset before parsing so a null, empty or unknown ID ends in NO_CHANGE.
            m_template = ETemplate.NO_CHANGE;
            if (uniqueID == null || uniqueID.Length < 1)
            {
                m_quality = 100;
                return false;
            }
            bool ret = false;
            try
            {
                try
                {
                    // Enum.Parse matches the same member names that TemplateID and GetTemplateID
                    // return, so a stored ID round-trips; a name it cannot match throws and is
                    // logged below.
                    m_template = (ETemplate)Enum.Parse(typeof(ETemplate), uniqueID);
                    ret = true;
                }
                catch (Exception ex)
                {
                    m_log.Error("Failure selecting template! " + uniqueID, ex);

                    // unknown id? make sure to reflect that
                    m_template = ETemplate.NO_CHANGE;
                }
            }
            finally
            {
                // The finally block brings frame size and quality in line with whatever template
                // the parse left, on both the success and failure paths. NO_CHANGE, whether parsed
                // or fallen back to, gets quality 100.
                if (m_template != ETemplate.NO_CHANGE)
                {
                    m_frameSize = GetFrameSize((int)m_template);
                    m_quality = TemplateQuality[(int)m_template];
                }
                else
                {
                    m_quality = 100;
                }
            }
            return ret;
        }

        public TranscodeToJPEG()
        {
        }
        public TranscodeToJPEG(string id)
            : base(id)
        {
        }

        public override string TargetFileExt { get { return ".jpg"; } }

#region TranscodeBase overrides
        [Browsable(false)]
        public override bool CanProcess(string srcPath, string dstPath)
        {
            // Only the source extension is lower-cased, because it goes through an exact-match
            // lookup in PhotoExtensions; the destination is compared case-insensitively below.
            string srcExt = Path.GetExtension(srcPath).ToLowerInvariant();
            string dstExt = Path.GetExtension(dstPath);
            if (!string.IsNullOrEmpty(srcExt) && !string.IsNullOrEmpty(dstExt))
            {
                if (Array.IndexOf(MediaFile.PhotoExtensions, srcExt, 0, MediaFile.PhotoExtensions.Length) >= 0)
                {
                    if (dstExt.Equals(".jpg", StringComparison.OrdinalIgnoreCase)
                        || dstExt.Equals(".jpeg", StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        public static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                // An exact, case-sensitive MIME match; null comes back when no installed encoder
                // has that type.
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }
        private Size DstSize(Size srcSize)
        {
            // The source size is kept under NO_CHANGE or when the frame is at least as large in
            // both dimensions, so photos are never scaled up. Otherwise the frame size itself is
            // returned: a 4000x3000 photo with a 640x480 frame gets 640x480, and so does a 500x800
            // one, because its height exceeds the frame. This reads the field, not FrameSize, so
            // it depends on a template setter having filled it.
            bool bBigger = m_template == ETemplate.NO_CHANGE || (m_frameSize.Width >= srcSize.Width && m_frameSize.Height >= srcSize.Height);
            if (bBigger)
            {
                // continue onward, retaining existing original size
            }
            else
            {
                Size siz = new Size(m_frameSize.Width, m_frameSize.Height);
                return siz;
            }
            return srcSize;
        }

        public override void PreProcess()
        {
            if (!Processing) return;

            // GetDirectoryName returns null for a root path, and then there is no folder to
            // create.
            string dir = Path.GetDirectoryName(DestinationFilePath);
            if (dir != null)
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
        }
        public override void DoProcess()
        {
            if (!Processing) return;

            if (SourceStream != null && DestinationStream != null)
            {
                Image img = null;
                Image target = null;
                Image t = null;
                try
                {
                    // The whole source is decoded here, and both the EXIF data and the thumbnail
                    // are taken from this original rather than from the scaled copy.
                    img = Image.FromStream(SourceStream);

                    ImageCodecInfo ici = GetEncoderInfo("image/jpeg");
                    // Three slots, for quality, render method and scan method, filled after
                    // scaling.
                    EncoderParameters ps = new EncoderParameters(3);

                    Size sizeSrc = new Size(img.Width, img.Height);
                    Size sizeDst = DstSize(sizeSrc);

                    target = MediaManager.Utils.ImageTools.ScaleToSize(img
                        , sizeDst.Width
                        , sizeDst.Height
                        , true
                        , InterpolationMode.HighQualityBicubic);

                    // Quality is read from the field: the template's value, or 100 under
                    // NO_CHANGE, unless the Quality setter has changed it since.
                    ps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, m_quality);
                    ps.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.RenderMethod, Progressive ? (long)EncoderValue.RenderProgressive : (long)EncoderValue.RenderNonProgressive);
                    ps.Param[2] = new EncoderParameter(System.Drawing.Imaging.Encoder.ScanMethod, Interlaced ? (long)EncoderValue.ScanMethodInterlaced : (long)EncoderValue.ScanMethodNonInterlaced);

                    // Metadata is copied onto the scaled image and the thumbnail is set before
                    // Save, so both are part of what gets written.
                    ExifMetadata.Copy(ref img, ref target);

                    t = MediaManager.Utils.ImageTools.CreateThumbnail(img, 160, 120, 0);

                    {
                        ExifMetadata.SetThumbnail(ref target, ref t);
                    }

                    target.Save(DestinationStream, ici, ps);

                    // On success the work is marked complete by reporting every byte as processed.
                    BytesProcessed = TotalSizeInBytes;
                }
                catch (Exception ex)
                {
                    // set guess at total size
                    TotalSizeInBytes = GetBitrate();

                    // On failure the total is replaced with the template size estimate, the error
                    // is logged, and a localized message naming the destination file is stored in
                    // ErrorMessage instead of rethrowing.
                    m_log.Error("Photo Encoding failure " + SourceFilePath, ex);
                    ErrorMessage = string.Format(MediaManager.GUI.ResourceMgr.Main.Localized("ErrorEncodingPhoto_0"), Path.GetFileName(DestinationFilePath));
                }
                finally
                {
                    // The thumbnail, scaled image and decoded source are disposed in reverse order
                    // of creation whether or not encoding succeeded.
                    if (t != null) t.Dispose();
                    if (target != null) target.Dispose();
                    if (img != null) img.Dispose();
                }
            }
        }
#endregion

        ~TranscodeToJPEG()
        {
            // Calls Dispose with false, the finalizer branch of the dispose pattern.
            Dispose(false);
        }
    }
}
