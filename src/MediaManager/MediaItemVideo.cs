/*
 * Models a video entry in the media library: it gathers metadata and thumbnails for a video either
 * from a local file through MetadataReader or from a portable device through WPD properties,
 * writes that metadata back to the file or the device, and estimates the encoded size. ImportFile
 * runs first, registering the file, its size and timestamp, and any companion .thm or .jpg
 * thumbnail. GetMetadataAndThumbImages then fills in titles, stream counts, frame geometry and the
 * transcode flag, and builds Name. The thumbnail getters share m_thumbFile, the thumb image fields
 * and ArePropertiesUpToDate: until properties are marked current they hand out placeholder images,
 * and afterwards they may open the file to pull a frame.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using log4net;

using MediaManager.GUI;
using MediaManager.Interfaces;
using MediaManager.Utils;
using MediaManager.WpdApi;

using PortableDeviceApiLib;
using PortableDeviceTypesLib;


namespace MediaManager
{
    /// <summary>
    /// Serialized under the XML root element name MediaItemVideo; members marked XmlIgnore are
    /// computed from other state and are not persisted.
    /// </summary>
    [XmlRootAttribute("MediaItemVideo")]
    public class MediaItemVideo : MediaItem
    {
        /// <summary>
        /// One logger shared by every instance; the catch blocks below log through it and do not
        /// rethrow, except in ImportFile.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(MediaItemVideo));

        /// <summary>
        /// The BMP file header is 14 bytes. SaveThumbnailFile skips that many bytes of an in-memory
        /// BMP, so the buffer it passes on starts at the bitmap info header, which is the DIB
        /// layout.
        /// </summary>
        public const int BITMAPFILEHEADER_SIZE = 14;
        /// <summary>
        /// Static cache shared by all video items. Zero means "not yet queried", so the transcoder
        /// lookup in HighestVideoQualityBitrate runs again until it returns a nonzero bitrate.
        /// </summary>
        private static int m_highestVideoQualityBitrate = 0;

        /// <summary>
        /// Read by the codec properties below. GetMetadataAndThumbImages sets it from
        /// MetadataReader, and GetMetadataFromWPDObject clears it directly without calling
        /// Modify().
        /// </summary>
        protected bool m_isH264;
        protected int m_frameWidth;
        protected int m_frameHeight;
        private double m_fps;

        /// <summary>
        /// Each new instance reports itself as video. The MediaType override below is a plain
        /// pass-through to m_mediaType, so this assignment is the only place the kind is fixed.
        /// </summary>
        public MediaItemVideo()
        {
            MediaType = EMediaType.EMediaType_Video;
        }

        /// <summary>
        /// Gives a real answer only when the default media file's extension is .mp4, compared after
        /// ToLower(). For any other container the getter returns false even if m_isH264 is set.
        /// </summary>
        public bool MPEG4_H264
        {
            get
            {
                if (!MediaFiles.Default.FileExtension.ToLower().Equals(".mp4"))
                    return false;

                return m_isH264;
            }
            set
            {
                m_isH264 = value;
                Modify();
            }
        }
      
        /// <summary>
        /// Derived rather than stored: for an .mp4, any codec not flagged as H.264 is reported as
        /// H.263. For other extensions both this and MPEG4_H264 are false.
        /// </summary>
        public bool MPEG4_H263
        {
            get
            {
                if (!MediaFiles.Default.FileExtension.ToLower().Equals(".mp4"))
                    return false;

                return !m_isH264;
            }
        }

        /// <summary>
        /// The frame size setters all call Modify(). Code that needs that side effect must assign
        /// through these properties, not through the m_ fields.
        /// </summary>
        public int FrameWidth
        {
            get { return m_frameWidth; }
            set
            {
                m_frameWidth = value;
                Modify();
            }
        }

        public int FrameHeight
        {
            get { return m_frameHeight; }
            set
            {
                m_frameHeight = value;
                Modify();
            }
        }

        public double FPS
        {
            get { return m_fps; }
            set
            {
                m_fps = value;
                Modify();
            }
        }

        /// <summary>
        /// Lets callers set both dimensions with a single Modify() call, where setting FrameWidth
        /// and FrameHeight separately calls it twice.
        /// </summary>
        public Size FrameSize
        {
            get { return new Size(m_frameWidth, m_frameHeight); }
            set
            {
                m_frameWidth = value.Width;
                m_frameHeight = value.Height;
                Modify();
            }
        }

        public override EMediaType MediaType
        {
            get { return m_mediaType; }
            set { m_mediaType = value; }
        }
        /// <summary>
        /// Stored in the base field m_seriesAlbum. Unlike the frame properties, this setter does
        /// not call Modify().
        /// </summary>
        public string SeriesTitle
        {
            get { return m_seriesAlbum; }
            set 
            { 
                m_seriesAlbum = value; 
                String.Intern(m_seriesAlbum); 
            }
        }
        /// <summary>
        /// Stored in the base field m_episodeTrack. A value of 0 or less is treated as "no episode"
        /// by EpisodeNumberString and is still written as the Track number by ExportMetadataToFile.
        /// </summary>
        public short EpisodeNumber
        {
            get { return m_episodeTrack; }
            set { m_episodeTrack = value; }
        }

        [XmlIgnore]
        public string EpisodeNumberString
        {
            // Returns null instead of "0" for unnumbered items. For example, 3 gives "3", while 0
            // or -1 gives null.
            get { return (EpisodeNumber > 0) ? EpisodeNumber.ToString() : null; }
        }

#region presentation

        /// <summary>
        /// Has three outcomes: an empty string when no media file is attached, the base text when
        /// width and height are both still 0 (metadata not read yet), and otherwise the localized
        /// format filled with type, runtime, width and height.
        /// </summary>
        public override String InfoString()
        {
            if (MediaFiles.Count < 1)
                return String.Empty;

            if (FrameWidth == 0 && FrameHeight == 0)
                return base.InfoString();

            return string.Format(ResourceMgr.Main.Localized("Type_0_Length_1_Dimensions_2_x_3"), SrcFileType, RuntimeString, FrameWidth, FrameHeight);
        }

        [XmlIgnore]
        public override System.Drawing.Image ThumbImageSmall
        {
        
            get
            {
                // A placeholder returned here is not cached. Because of that, once
                // ArePropertiesUpToDate turns true, a later call falls through to the base image,
                // and a null base result leads to another attempt on the next call.
                if (m_thumbImageSmall == null)
                {
                    if (!this.ArePropertiesUpToDate)
                        return Properties.Resources.ThumbnailVideoPlaceholder_small;
                    
                    m_thumbImageSmall = base.ThumbImageSmall;
                }

                return (m_thumbImageSmall == null) ? Properties.Resources.ThumbnailVideoPlaceholder_small : m_thumbImageSmall;
            }

            set { m_thumbImageSmall = value; }
        }

        public override System.Drawing.Image ThumbImageLarge
        {
            get
            {
                // Same gating as the small thumbnail: no frame extraction is attempted until the
                // properties have been marked current.
                if (m_thumbImageLarge == null)
                {
                    if (!this.ArePropertiesUpToDate)
                        return Properties.Resources.ThumbnailVideoPlaceholder;

                    m_thumbImageLarge = base.ThumbImageLarge;
                }

                // Protection against Zune DRM'd video, Windows Media Player (WMA-V8) compression (DRM'd PlaysForSure),
                // and MBox MPEG-2 protection (PlaysForSure), which are all currently unable to extract a frame
                //

                if ((m_thumbImageLarge == null) 
                    && File.Exists(SrcFilePath) 
                    && !Path.GetExtension(SrcFilePath).ToLower().Equals(".zip"))
                {
                    // this should be the only place the video metadata library is constructed
                    //
                    MetadataReader metaReader = null;
                    // Frame extraction runs inside the getter, on every call that still finds no
                    // large thumbnail, for an existing file that is not a .zip. As side effects,
                    // reading this property can change FrameWidth, FrameHeight and FPS and calls
                    // Modify().
                    Image imageFirstFrame = null;

                    try
                    {
                        // The reader is opened on the default media file's source path. The
                        // File.Exists check above tests SrcFilePath instead.
                        metaReader = new MetadataReader(MediaFiles.Default.SrcFilePath);

                        if (metaReader != null && metaReader.OpenForReading(MediaFiles.Default.SrcFilePath))
                        {
                            this.FrameWidth = metaReader.FrameWidth;
                            this.FrameHeight = metaReader.FrameHeight;
                            this.FPS = metaReader.FPS;

                            // A zero width, height or frame rate means the reader could not
                            // describe the video stream, so no frame is requested and the
                            // placeholder is returned.
                            if (this.FrameWidth != 0 && this.FrameHeight != 0 && this.FPS != 0)
                            {
                                imageFirstFrame = metaReader.ReadThumbnail(this.FrameWidth, this.FrameHeight, false);
                                if (imageFirstFrame != null)
                                {
                                    // The frame is scaled to the configured large thumbnail size,
                                    // and an encoded byte array is kept in m_thumbImageLargeArray
                                    // alongside the Image. The full-size frame is disposed once
                                    // the scaled copy exists.
                                    m_thumbImageLarge = ImageTools.ScaleToSize(imageFirstFrame, AppState.State.ThumbnailWidthLarge, AppState.State.ThumbnailHeightLarge, true, InterpolationMode.HighQualityBilinear);
                                    m_thumbImageLargeArray = CreateStreamByteArrayFromImage(m_thumbImageLarge);
                                    imageFirstFrame.Dispose();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m_log.Error("cannot get thumbnail frame for " + MediaFiles.Default, ex);
                        // Clearing the field on failure makes the getter return the placeholder
                        // now and try extraction again on the next read.
                        m_thumbImageLarge = null;
                    }
                    finally
                    {
                        // The finally block closes the reader and calls Modify() whether
                        // extraction succeeded, failed or was skipped, because the frame
                        // properties may already have been updated.
                        if (metaReader != null)
                            metaReader.CloseForReading();
                        this.Modify();
                    }
                }

                return (m_thumbImageLarge == null) ? Properties.Resources.ThumbnailVideoPlaceholder : m_thumbImageLarge;
            }

            set { m_thumbImageLarge = value; }
        }

        #endregion
#region properties

        /// <summary>
        /// Built only when both dimensions are positive. For example, 1280 and 720 give "1280x720",
        /// and a zero in either gives null.
        /// </summary>
        [XmlIgnore]
        public string DimensionsString
        {
            get { return (FrameHeight > 0 && FrameWidth > 0) ? FrameWidth.ToString() + "x" + FrameHeight.ToString() : null; }
        }

        /// <summary>
        /// Gets the video bitrate of the highest profile defined in transcoding.xml.
        /// </summary>
        /// <value>The bitrate of the most compressed profile.</value>
        private int HighestVideoQualityBitrate
        {
            // Asks the transcode manager for a job converting .avi to the configured video
            // encoding extension and selects the last template (index TemplateCount - 1). That
            // template's bitrate is cached in the static field for all items.
            get
            {
                if (m_highestVideoQualityBitrate == 0)
                {
                    // The using block disposes the transcoder job once its bitrate has been read.
                    // This needs MainForm.Current and its TranscodeMgr to exist the first time the
                    // property is read.
                    using (ITranscode transcoder = MainForm.Current.TranscodeMgr.CreateJobByFileExt(".avi", AppState.State.VideoEncodingFileExt))
                    {
                        transcoder.SetTemplate(transcoder.TemplateCount - 1);
                        m_highestVideoQualityBitrate = transcoder.GetBitrate();
                    }
                }

                return m_highestVideoQualityBitrate;
            }
        }

        /// <summary>
        /// Returns 0 when the item has no media files. A target bitrate of 0 means "use the cached
        /// bitrate of the last transcode template" for items that need transcoding.
        /// </summary>
        public override long EstimateEncodedSize(int targetBitRate)
        {
            long size = 0;

            if (MediaFiles.Count > 0)
            {
                if (RequiresTranscode && targetBitRate == 0)
                    targetBitRate = HighestVideoQualityBitrate;

                // The formula applies only with a positive bitrate, a positive runtime and a
                // non-opaque item. Integer division comes first: a targetBitRate of 1,000,000
                // gives 125,000, times Runtime 60 gives 7,500,000, and times 1.0125 gives
                // 7,593,750. A bitrate below 8 divides to 0, which yields 0.
                if (targetBitRate > 0 && Runtime > 0 && !Opaque)
                {
                    // estimate combined length of video/audio streams plus 1.25% for container and format overhead
                    //

                    size = (long)((Runtime * (targetBitRate / 8)) * 1.0125);
                }
                else
                {
                    // else this is not a transcodable media (mp3, jpg, etc), so use the source file as the encodedSize
                    // can also use the actual file length if the transcode size cannot be estimated

                    foreach (MediaFile file in MediaFiles)
                        size += file.Size;
                }
            }

            // For the fallback branch the result is the sum of every attached MediaFile's Size, so
            // a companion thumbnail added by ImportFile is counted too.
            return size;
        }

        /// <summary>
        /// Pushes this item's metadata to the matching object on the current portable device. It
        /// returns false when no portable device is active or the path does not resolve to an
        /// object ID, true once the property batch has been sent, and false if any WPD call throws.
        /// </summary>
        protected override bool SetMetadataOfWPDObject(string filePath)
        {
            bool retVal = false;

            MobilePortableDevice dev = MainForm.CurrentDevice as MobilePortableDevice;
            if (dev == null)
                return false;

            string objectId = dev.WPDevice.FindObjectByPath(filePath);
            if (!string.IsNullOrEmpty(objectId))
            {
                try
                {
                    // check if supports properties
                    //
                    bool bSupported = true;
                    // An unspecified content type disables only the WPD_OBJECT_NAME write below.
                    // All other properties are still written whenever the device lists them as
                    // writable.
                    PropVariant propVariant = dev.WPDevice.GetProperty(objectId, PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE);
                    if (propVariant.Guid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_UNSPECIFIED))
                        bSupported = false;

                    // Changes are collected in this values set and sent in one SetAllProperties
                    // call at the end, not written one property at a time.
                    IPortableDeviceValues propertyValues = (IPortableDeviceValues)new PortableDeviceValuesClass();

                    // Every write is checked against this list, so properties the device does not
                    // accept for this object are silently skipped.
                    List<_tagpropertykey> writableProps = dev.WPDevice.GetWritablePropertyKeys(objectId);
                    MediaFile mf = MediaFiles.Default;

                    if (!string.IsNullOrEmpty(this.Title))
                    {
                        if (bSupported && writableProps.Contains(PortableDevicePKeys.WPD_OBJECT_NAME))
                            propertyValues.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_NAME, this.Title);
                    }

                    // This mapping mirrors GetMetadataFromWPDObject. With a series title, the
                    // series goes to WPD_MEDIA_TITLE and the episode Title goes to
                    // WPD_MEDIA_SUB_TITLE; without one, Title goes to WPD_MEDIA_TITLE.
                    if (!string.IsNullOrEmpty(this.SeriesTitle))
                    {
                        if(!string.IsNullOrEmpty(this.SeriesTitle))
                        {
                            if(writableProps.Contains(PortableDevicePKeys.WPD_MEDIA_TITLE))
                                propertyValues.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_TITLE, this.SeriesTitle);
                        }
                        if(!string.IsNullOrEmpty(this.Title))
                        {
                            if(writableProps.Contains(PortableDevicePKeys.WPD_MEDIA_SUB_TITLE))
                                propertyValues.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_SUB_TITLE, this.Title);

                        }
                    }
                    else if(!string.IsNullOrEmpty(this.Title))
                    {
                        if(writableProps.Contains(PortableDevicePKeys.WPD_MEDIA_TITLE))
                            propertyValues.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_TITLE, this.Title);
                    }
                    if (!string.IsNullOrEmpty(this.Description))
                    {
                        if (writableProps.Contains(PortableDevicePKeys.WPD_MEDIA_DESCRIPTION))
                            propertyValues.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_DESCRIPTION, this.Description);
                    }
                    if (!string.IsNullOrEmpty(this.Genre))
                    {
                        if (writableProps.Contains(PortableDevicePKeys.WPD_MEDIA_GENRE))
                            propertyValues.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_GENRE, this.Genre);
                    }
                    if (!string.IsNullOrEmpty(this.Artist))
                    {
                        if (writableProps.Contains(PortableDevicePKeys.WPD_MEDIA_ARTIST))
                            propertyValues.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_ARTIST, this.Artist);
                    }

                    // The device duration is in thousandths of the Duration unit, rounded. For
                    // example, a Duration of 12.3456 is sent as 12346, and the read path divides
                    // by 1000 again.
                    if (writableProps.Contains(PortableDevicePKeys.WPD_MEDIA_DURATION))
                        propertyValues.SetUnsignedLargeIntegerValue(ref PortableDevicePKeys.WPD_MEDIA_DURATION, (ulong)Math.Round((this.Duration * 1000)));
                    if (writableProps.Contains(PortableDevicePKeys.WPD_MEDIA_WIDTH))
                        propertyValues.SetSignedIntegerValue(ref PortableDevicePKeys.WPD_MEDIA_WIDTH, this.FrameWidth);
                    if (writableProps.Contains(PortableDevicePKeys.WPD_MEDIA_HEIGHT))
                        propertyValues.SetSignedIntegerValue(ref PortableDevicePKeys.WPD_MEDIA_HEIGHT, this.FrameHeight);
                    if (writableProps.Contains(PortableDevicePKeys.WPD_MEDIA_TOTAL_BITRATE))
                        propertyValues.SetUnsignedIntegerValue(ref PortableDevicePKeys.WPD_MEDIA_TOTAL_BITRATE, (uint)mf.Bitrate);
                    // The frame rate is truncated to an integer, so 29.97 is written as 29.
                    if (writableProps.Contains(PortableDevicePKeys.WPD_VIDEO_FRAMERATE))
                        propertyValues.SetSignedIntegerValue(ref PortableDevicePKeys.WPD_VIDEO_FRAMERATE, (int)this.FPS);
                    if (writableProps.Contains(PortableDevicePKeys.WPD_OBJECT_IS_DRM_PROTECTED))
                        propertyValues.SetBoolValue(ref PortableDevicePKeys.WPD_OBJECT_IS_DRM_PROTECTED, IsDRMProtected ? 1 : 0);

                    // The large thumbnail is saved first, so the m_thumbFile check below can find
                    // an image file to copy as the device object's thumbnail resource.
                    if (m_thumbImageLarge != null)
                        ThumbImageLargeSave(m_thumbImageLarge, null);

                    if (!string.IsNullOrEmpty(m_thumbFile) && File.Exists(m_thumbFile))
                    {
                        dev.WPDevice.CopyResourceFileToDevice(objectId, ref PortableDevicePKeys.WPD_RESOURCE_THUMBNAIL, m_thumbFile);
                    }

                    uint propCount = 0;
                    // An empty set is not sent at all, yet the method still returns true, so true
                    // means "no error" rather than "something was written".
                    propertyValues.GetCount(ref propCount);
                    if (propCount > 0)
                        dev.WPDevice.SetAllProperties(objectId, ref propertyValues);

                    retVal = true;
                }
                catch (Exception ex)
                {
                    m_log.Warn(ex.Message, ex);
                    retVal = false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Refreshes this item from the properties of the matching WPD object, then tries to get a
        /// thumbnail from the device. It returns true only when the object was found and reported
        /// at least one property, and false on any exception, including a number that fails to
        /// parse.
        /// </summary>
        protected override bool GetMetadataFromWPDObject(string filePath)
        {
            bool retVal = false;

            MobilePortableDevice dev = MainForm.CurrentDevice as MobilePortableDevice;
            if (dev == null)
                return false;

            // per MTP specification, only update database on newer formats (.3gp/.mp4) within MTP device VIDEO folder
            //
            if (Path.GetExtension(filePath).Equals(".mp4", StringComparison.OrdinalIgnoreCase) ||
                Path.GetExtension(filePath).Equals(".3gp", StringComparison.OrdinalIgnoreCase))
            {
                // Only .mp4 and .3gp files are held to the folder rule. They count only under a
                // VIDEO, MP_ROOT or DCIM segment, matched case-insensitively anywhere in the path.
                // Other extensions skip this check.
                if (filePath.IndexOf("\\VIDEO", StringComparison.OrdinalIgnoreCase) == -1 &&
                   filePath.IndexOf("\\MP_ROOT", StringComparison.OrdinalIgnoreCase) == -1 &&
                   filePath.IndexOf("\\DCIM", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    return false;
                }
            }

            string objectId = dev.WPDevice.FindObjectByPath(filePath);
            if (!string.IsNullOrEmpty(objectId))
            {
                try
                {
                    Dictionary<string, string> props;
                    dev.WPDevice.GetAllProperties(objectId, out props);

                    MediaFile mf = MediaFiles.Default;

                    // Title has layered precedence. A non-empty object name is taken first, a
                    // media title replaces it even if empty, and when a subtitle exists the title
                    // read so far is moved to SeriesTitle and the subtitle becomes Title.
                    if (props.ContainsKey("WPD_OBJECT_NAME") && !string.IsNullOrEmpty(props["WPD_OBJECT_NAME"]))
                        this.Title = props["WPD_OBJECT_NAME"];
                    if (props.ContainsKey("WPD_MEDIA_TITLE"))
                        this.Title = props["WPD_MEDIA_TITLE"];
                    if (props.ContainsKey("WPD_MEDIA_SUB_TITLE"))
                    {
                        this.SeriesTitle = this.Title;
                        this.Title = props["WPD_MEDIA_SUB_TITLE"];
                    }
                    if (props.ContainsKey("WPD_MEDIA_DESCRIPTION"))
                        this.Description = props["WPD_MEDIA_DESCRIPTION"];
                    if (props.ContainsKey("WPD_MEDIA_GENRE"))
                        this.Genre = props["WPD_MEDIA_GENRE"];
                    if (props.ContainsKey("WPD_MEDIA_ARTIST"))
                        this.Artist = props["WPD_MEDIA_ARTIST"];
                    if (props.ContainsKey("WPD_MEDIA_DURATION"))
                    {
                        // The device value is converted back to the Duration unit. For example,
                        // 90500 becomes 90.5, and values of UInt32.MaxValue or more are ignored.
                        ulong duration = ulong.Parse(props["WPD_MEDIA_DURATION"]);
                        if (duration >= 0 && duration < UInt32.MaxValue)
                            this.Duration = (float)duration / 1000.0f;
                    }
                    if (props.ContainsKey("WPD_MEDIA_TOTAL_BITRATE"))
                        mf.Bitrate = int.Parse(props["WPD_MEDIA_TOTAL_BITRATE"]);
                    // When both are present, the video bitrate replaces the total bitrate, because
                    // it is assigned second.
                    if (props.ContainsKey("WPD_VIDEO_BITRATE"))
                        mf.Bitrate = int.Parse(props["WPD_VIDEO_BITRATE"]);
                    if (props.ContainsKey("WPD_MEDIA_WIDTH"))
                        this.FrameWidth = int.Parse(props["WPD_MEDIA_WIDTH"]);
                    if (props.ContainsKey("WPD_MEDIA_HEIGHT"))
                        this.FrameHeight = int.Parse(props["WPD_MEDIA_HEIGHT"]);
                    // The frame rate is parsed as an integer. A fractional string such as "29.97"
                    // throws here and the method returns false.
                    if (props.ContainsKey("WPD_VIDEO_FRAMERATE"))
                        this.FPS = int.Parse(props["WPD_VIDEO_FRAMERATE"]);

                    // A device item is always treated as non-H.264 with one video stream and one
                    // audio stream. The device properties are not checked for these.
                    m_isH264 = false;
                    VideoStreamCount = 1;
                    AudioStreamCount = 1;

                    // Verify whether on WPD metadata, or fell backto video directory scan
                    // MTP devices should always be time invariant in regards to the modify time
                    // and should already have accurate price and duration, as set in the ImportFile()
                    //
                    if (this.Duration <= 0 && this.FPS <= 0)
                    {
                        // is a shadow copy, attempt to get metadata how primary MediaItem
                        //
                        MediaItemVideo refVideo = MediaItem.Library.FindByDstFilePath(SrcFilePath) as MediaItemVideo;
                        if (refVideo != null)
                        {
                            // get metadata from primary item for this shadow path, to get around having to get
                            // values from thumbnail metadata (e.g. JPG or Zune THM). Particularly important with
                            // MTP devices, especially ephemeral purchases (which do not maintain database metadata
                            // such as PlayCount, Rating, etc), since they're ephemeral in regards to the device path name
                            //
                            this.Title = refVideo.Title;
                            this.SeriesTitle = refVideo.SeriesTitle;
                            this.Name = refVideo.Name;
                            this.Description = refVideo.Description;
                            this.Artist = refVideo.Artist;
                            this.Genre = refVideo.Genre;
                            this.Duration = refVideo.Duration;
                            this.VideoStreamCount = refVideo.VideoStreamCount;
                            this.AudioStreamCount = refVideo.AudioStreamCount;

                            // The cached thumbnail bytes are cloned, so the two items never share
                            // an array.
                            if (refVideo.m_thumbImageLargeArray != null)
                                m_thumbImageLargeArray = (byte[])refVideo.m_thumbImageLargeArray.Clone();
                            if (refVideo.m_thumbImageSmallArray != null)
                                m_thumbImageSmallArray = (byte[])refVideo.m_thumbImageSmallArray.Clone();

                            if (!string.IsNullOrEmpty(refVideo.ThumbFile) && File.Exists(refVideo.ThumbFile))
                                this.ThumbFile = refVideo.ThumbFile;
                        }
                    }

                    // A thumbnail is downloaded only if none is set yet. It goes to the cache
                    // folder under the hex form of the ID's hash code; for example, a hash of 255
                    // gives "FF.jpg".
                    if (string.IsNullOrEmpty(m_thumbFile))
                    {
                        ThumbFile = Path.Combine(AppConsts.ThumbnailImageCachePath, ID.GetHashCode().ToString("X") + ".jpg");
                        if (false == dev.WPDevice.CopyDeviceContentToFile(objectId, ref PortableDevicePKeys.WPD_RESOURCE_THUMBNAIL, m_thumbFile))
                        {
                            m_thumbFile = string.Empty;
                            m_thumbImageSmall = Properties.Resources.ThumbnailVideoPlaceholder_small;
                        }
                        else
                        {
                            // Image.FromFile keeps the file open until the image is disposed,
                            // which is why thumbImg is disposed below in both branches.
                            Image thumbImg = Image.FromFile(m_thumbFile);
                            // A downloaded image is rejected only when it is smaller than the
                            // large thumbnail size in both width and height; an image short in
                            // just one dimension is kept. On rejection the file name is cleared
                            // and the small placeholder is set.
                            if (thumbImg != null &&
                                thumbImg.Width < AppState.State.ThumbnailWidthLarge &&
                                thumbImg.Height < AppState.State.ThumbnailHeightLarge)
                            {
                                // too small to be of good quality, don't use it
                                m_thumbFile = string.Empty;
                                m_thumbImageSmall = Properties.Resources.ThumbnailVideoPlaceholder_small;
                            }

                            if (thumbImg != null)
                                thumbImg.Dispose();
                        }
                    }

                    retVal = props.Count > 0;
                }
                catch (Exception ex)
                {
                    m_log.Warn(ex.Message, ex);
                    retVal = false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Main metadata refresh. It classifies the item as opaque or not, reads either the local
        /// file through MetadataReader or the device object through WPD, decides whether
        /// transcoding is needed, sets ArePropertiesUpToDate, composes Name, and indexes local
        /// items for full-text search.
        /// </summary>
        public override bool GetMetadataAndThumbImages()
        {
            // Nothing is attempted without an attached, available media file, and this early
            // return skips the closing Modify() call.
            if (MediaFiles.Count < 1 || !AnyMediaAvailable)
                return false;

            MediaFile mf = MediaFiles.Default;

            // this is true if the media has been imported into the library.  If it is an "external file" that has been referenced for playback
            // but NOT imported, this will be false
            //
            bool retVal = mf.Available;

            if (retVal)
            {
                // The item starts as opaque and is cleared only when the extension is in
                // MediaFile.VideoExtensions. Opaque items are marked current without being read,
                // and EstimateEncodedSize falls back to file sizes for them.
                this.m_opaque = true;

                // test if MPEG and therefore not opaque
                string videoExt = Path.GetExtension(SrcFilePath).ToLower();
                if (Array.IndexOf(MediaFile.VideoExtensions, videoExt, 0, MediaFile.VideoExtensions.Length) >= 0)
                    m_opaque = false;

                if (m_opaque)
                {
                    // nothing to do for an "opaque" movie png e.g. pictures frames ...
                    // set fields to default to skip property updates
                    //
                    ArePropertiesUpToDate = true;

                    return retVal;
                }

                MobilePortableDevice dev = MainForm.CurrentDevice as MobilePortableDevice;

                // A local file is read directly. Otherwise a path on the active portable device
                // goes through WPD, and any other path leaves only retVal and the final Modify()
                // in effect.
                if (File.Exists(SrcFilePath))
                {
                    // continue even if not readable, so that the generic file node is created
                    // with the filename but missing metadata like thumbnail, etc
                    if (!MediaFiles.Default.Readable)
                        return true;

                    // this should be the only place the video metadata library is constructed
                    //
                    MetadataReader metaReader = null;

                    try
                    {
                        // Cached images are dropped only when there is no external thumbnail file,
                        // so that a frame is extracted again below. A file found by ImportFile
                        // keeps priority.
                        if(string.IsNullOrEmpty(m_thumbFile) )
                        {
                            m_thumbImageLarge = null;
                            m_thumbImageSmall = null;
                        }

                        metaReader = new MetadataReader(mf.SrcFilePath);

                        if (metaReader != null && metaReader.OpenForReading(mf.SrcFilePath))
                        {
                            string title = metaReader.Title.Trim();
                            string subtitle = metaReader.SubTitle.Trim();

                            // remove any newlines
                            title = title.Replace("\n", "");
                            subtitle = subtitle.Replace("\n", "");

                            // in PlaysForSure metadata, subtitle is episode name (e.g. "Title",  "Episode"), set title to series unless one of them is empty
                            if (!string.IsNullOrEmpty(subtitle) && !string.IsNullOrEmpty(title))
                            {
                                this.SeriesTitle = title;
                                this.Title = subtitle;
                            }
                            else if (!String.IsNullOrEmpty(title))
                            {
                                this.Title = title;
                            }

                            // do not double set the Name/Title field if no metadata exists
                            this.VideoStreamCount = (short)metaReader.VideoStreams;

                            // protected video has no streams, thus remains default name of non-extesnison file name
                            if (this.VideoStreamCount > 0)
                            {
                                this.Description = metaReader.Description.Trim();
                                this.Rating = metaReader.Rating;
                                this.Artist = metaReader.Artist.Trim();
                                this.Genre = metaReader.Genre.Trim();
                                this.EpisodeNumber = (short)metaReader.Track;
                                // The field is assigned directly, so this step alone does not call
                                // Modify(); the frame setters that follow do.
                                this.m_isH264 = metaReader.H264;
                                this.Duration = metaReader.Duration;
                                mf.Bitrate = metaReader.Bitrate;
                                this.AudioStreamCount = (short)metaReader.AudioStreams;
                                this.FrameWidth = metaReader.FrameWidth;
                                this.FrameHeight = metaReader.FrameHeight;
                                this.FPS = metaReader.FPS;

                                // attempt to get first available frame as a thumbnail
                                if (String.IsNullOrEmpty(m_thumbFile))
                                {
                                    if (FrameWidth != 0 && FrameHeight != 0 && FPS != 0)
                                    {
                                        Image imageFirstFrame = metaReader.ReadThumbnail(FrameWidth, FrameHeight, false);
                                        if (imageFirstFrame != null)
                                        {
                                            m_thumbImageLarge = ImageTools.ScaleToSize(imageFirstFrame, AppState.State.ThumbnailWidthLarge, AppState.State.ThumbnailHeightLarge, true, InterpolationMode.High);
                                            // The small thumbnail is made from the scaled large
                                            // one, not from the raw frame, and both images are set
                                            // together.
                                            m_thumbImageSmall = ImageTools.CreateThumbnail(m_thumbImageLarge, AppConsts.ThumbnailWidthSmall, AppConsts.ThumbnailHeightSmall, ImageTools.ThumbnailAlignment.Large);

                                            imageFirstFrame.Dispose();
                                        }
                                    }
                                    else
                                    {
                                        m_log.Error("cannot get thumbnail frame for " + mf.SrcFilePath);
                                    }
                                }
                            }
                        }

                        // if the file was successfully opened as metadata, then validate the video is a standard format
                        if (this.VideoStreamCount > 0)
                        {
                            // Windows Media Center, Windows Media Player 11 only supports these extensions, even via WMP SDK; all others
                            // need to be converted (ZUNE supports TS and MOD)
                            if (Array.IndexOf(AppState.State.VideoViewableExtensions, videoExt, 0, AppState.State.VideoViewableExtensions.Length) < 0 ||
                                0 > PmmkKernel.CheckVideoFileCompatibilityStandard(this.SrcFilePath, AppState.State.DeviceFileCompatibilityFlags))
                            {
                                m_requiresTranscode = true;
                            }
                            else
                            {
                                m_requiresTranscode = false;
                            }
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        m_log.Error(ex.Message, ex);
                        retVal = false;
                    }
                    finally
                    {
                        if (metaReader != null)
                            metaReader.CloseForReading();
                    }

                    // nothing extracted from this file...
                    retVal = (this.VideoStreamCount >= 1);

                    ArePropertiesUpToDate = retVal;

                    // status provides visual feedback
                    retVal = (ThumbImageLarge == null || ThumbImageSmall == null) ? false : retVal;
                }
                else if(dev != null && dev.IsDevicePath(SrcFilePath))
                {
                    // For device paths the transcode flag is forced off, whatever the WPD read
                    // returns.
                    retVal = GetMetadataFromWPDObject(SrcFilePath);
                    m_requiresTranscode = false;

                    ArePropertiesUpToDate = retVal;

                    // status provides visual feedback
                    retVal = (ThumbImageLarge == null || ThumbImageSmall == null) ? false : retVal;
                }

                // Name is composed only after a successful read. With both titles it becomes
                // "Series - Title", for example "Show - Pilot"; with one, it is that one alone;
                // with neither, it is the file name without its extension.
                if (retVal)
                {
                    if (String.IsNullOrEmpty(this.Title) && String.IsNullOrEmpty(this.SeriesTitle))
                    {
                        Name = Path.GetFileNameWithoutExtension(mf.SrcFilePath);

                        if (m_log.IsWarnEnabled)
                            m_log.Warn("providing default name for video " + mf.SrcFilePath);
                    }
                    else if (String.IsNullOrEmpty(this.SeriesTitle))
                    {
                        Name = this.Title;
                    }
                    else if (String.IsNullOrEmpty(this.Title))
                    {
                        Name = this.SeriesTitle;
                    }
                    else
                    {
                        Name = string.Format("{0} - {1}", this.SeriesTitle, this.Title);
                    }

                    // Only items whose source is neither on the device nor a shadow path are added
                    // to the library's full-text index.
                    if (MediaItem.Library != null && !MainForm.CurrentDevice.IsDevicePath(SrcFilePath) && !MainForm.CurrentDevice.IsShadowPath(SrcFilePath))
                    {
                        MediaItem.Library.AddToFullTextSearchIndex(this);
                    }
                }
            }

            // Modify() runs on every path that gets past the availability check, except the opaque
            // and unreadable early returns.
            Modify();

            return retVal;
        }

        #endregion
#region methods

        /// <summary>
        /// Attaches a file from the current device to this item and resets titles and property
        /// status, so that GetMetadataAndThumbImages reads everything again. It returns false for a
        /// missing path, a zero-length file or a null ID after SetMediaFile, and true otherwise.
        /// </summary>
        public override bool ImportFile(String filePath)
        {
            this.Title = String.Empty;
            this.SeriesTitle = String.Empty;
            this.ArePropertiesUpToDate = false;

            MobileDevice dev = MainForm.CurrentDevice;
            bool pathExists = dev.FileExists(filePath);

            // The small placeholder is set before anything is read, so the item has an image even
            // if the import fails.
            m_thumbImageSmall = Properties.Resources.ThumbnailVideoPlaceholder_small;

            if (pathExists)
            {
                try
                {
                    MediaFile mediafile = new MediaFile(filePath);
                    // Timestamp and size come from the device abstraction rather than File, so the
                    // same code works for local and portable-device paths.
                    mediafile.LastWriteDateTimeUtc = dev.GetFileLastWriteTime(filePath).ToUniversalTime();
                    mediafile.Size = dev.GetFileLength(filePath);
                    SetMediaFile(mediafile);

                    this.LastModifyDateUtc = mediafile.LastWriteDateTimeUtc;

                    // The import counts as successful only if SetMediaFile produced an ID. The
                    // thumbnail cache name below is also derived from that ID.
                    pathExists = this.ID != null;
                    
                    // don't import empty files
                    if (mediafile.Size == 0)
                        return false;

                    Name = Path.GetFileNameWithoutExtension(filePath);

                    // A companion thumbnail with the same base name is looked for, trying .thm
                    // first and .jpg only when no .thm exists.
                    string filePathExtThumb = Path.ChangeExtension(filePath, ".thm");
                    if(!dev.FileExists(filePathExtThumb))
                        filePathExtThumb = Path.ChangeExtension(filePath, ".jpg");
                    
                    if (dev.FileExists(filePathExtThumb))
                    {
                        m_log.Info("found external thumb for video " + filePathExtThumb);

                        // A thumbnail readable on the local disk is used in place. A device-only
                        // one is copied into the cache folder, named from the ID hash plus its
                        // original extension.
                        if (File.Exists(filePathExtThumb))
                        {
                            ThumbFile = filePathExtThumb;
                        }
                        else
                        {
                            // first method attempted, get from WPD properties
                            MobilePortableDevice mpd = dev as MobilePortableDevice;
                            if (mpd != null)
                            {
                                ThumbFile = Path.Combine(AppConsts.ThumbnailImageCachePath, ID.GetHashCode().ToString("X") + Path.GetExtension(filePathExtThumb));
                                mpd.FileCopy(filePathExtThumb, m_thumbFile);
                            }
                        }

                        // The companion is attached as an extra MediaFile after the video, so
                        // MediaFiles.Default remains the video, and the thumbnail's size is added
                        // into EstimateEncodedSize's fallback sum.
                        mediafile = new MediaFile(filePathExtThumb);
                        mediafile.LastWriteDateTimeUtc = dev.GetFileLastWriteTime(filePathExtThumb).ToUniversalTime();
                        mediafile.Size = dev.GetFileLength(filePathExtThumb);
                        MediaFiles.Add(mediafile);
                    }
                }
                catch (Exception exc)
                {
                    m_log.Error(exc.Message, exc);
                    // Unlike the other methods, this one rethrows: the caller gets a new exception
                    // with a localized message naming the path and the original error text.
                    throw new Exception(String.Format(ResourceMgr.Main.Localized("UnableToAdd_0_1"), filePath, exc.Message));
                }
            }

            return pathExists;
        }

        /// <summary>
        /// Exports all metadata to another format source, writing the metadata directly within the file.
        /// </summary>
        /// <param name="filePath">Destination path to write metadata to.</param>
        public override void ExportMetadataToFile(string filePath)
        {
            // A null or empty target path means "write back to the source file".
            if (filePath == null || filePath.Length < 1)
                filePath = SrcFilePath;

            try
            {
                // A path not present on the local file system is handed to the WPD writer; its
                // result is not checked.
                if (!File.Exists(filePath))
                {
                    SetMetadataOfWPDObject(filePath);
                    return;
                }

                // Seven entries are written in a fixed order. Each text field is copied into a
                // 260-character buffer and truncated, so a 300-character description writes its
                // first 260 characters with textCount 260.
                MetadataItem[] metadataItem = new MetadataItem[7];

                metadataItem[0].MetadataID = MetadataEnum.Title;
                metadataItem[0].textData = new Char[260];
                // Name, not Title, is exported as the title, so a series item writes "Series -
                // Title". A null Description, Artist or Genre makes ToCharArray throw, which lands
                // in the catch below, and nothing is written.
                Array.Copy(Name.ToCharArray(), metadataItem[0].textData, Math.Min(Name.Length, metadataItem[0].textData.Length));
                metadataItem[0].textCount = Math.Min(Name.Length, metadataItem[0].textData.Length);

                metadataItem[1].MetadataID = MetadataEnum.Year;
                metadataItem[1].textData = new Char[260];
                // Year is sent as an empty text item with textCount 0.
                metadataItem[1].textCount = 0;

                metadataItem[2].MetadataID = MetadataEnum.Description;
                metadataItem[2].textData = new Char[260];
                Array.Copy(this.Description.ToCharArray(), metadataItem[2].textData, Math.Min(this.Description.Length, metadataItem[2].textData.Length));
                metadataItem[2].textCount = Math.Min(this.Description.Length, metadataItem[2].textData.Length);

                // Rating is exported as the localized string looked up by the rating's ToString()
                // name, not as a number.
                String ratingString = ResourceMgr.Main.Localized(Rating.ToString());

                metadataItem[3].MetadataID = MetadataEnum.Rating;
                metadataItem[3].textData = new Char[260];
                Array.Copy(ratingString.ToCharArray(), metadataItem[3].textData, Math.Min(ratingString.Length, metadataItem[3].textData.Length));
                metadataItem[3].textCount = Math.Min(ratingString.Length, metadataItem[3].textData.Length);

                metadataItem[4].MetadataID = MetadataEnum.Artist;
                metadataItem[4].textData = new Char[260];
                Array.Copy(this.Artist.ToCharArray(), metadataItem[4].textData, Math.Min(this.Artist.Length, metadataItem[4].textData.Length));
                metadataItem[4].textCount = Math.Min(this.Artist.Length, metadataItem[4].textData.Length);

                metadataItem[5].MetadataID = MetadataEnum.Genre;
                metadataItem[5].textData = new Char[260];
                Array.Copy(this.Genre.ToCharArray(), metadataItem[5].textData, Math.Min(this.Genre.Length, metadataItem[5].textData.Length));
                metadataItem[5].textCount = Math.Min(this.Genre.Length, metadataItem[5].textData.Length);

                metadataItem[6].MetadataID = MetadataEnum.Track;
                // Track is the one numeric entry; EpisodeNumber is written as it is, including 0.
                metadataItem[6].numericData = EpisodeNumber;

                PmmkKernel.WriteMetadataForFile(filePath, metadataItem, metadataItem.Length);
                // The file's write time is reset to the item's stored modify time, so rewriting
                // metadata does not make the file look newer than the library entry.
                File.SetLastWriteTimeUtc(filePath, this.LastModifyDateUtc);  // only set this when we know metadata has been updated
            }
            catch (Exception exc)
            {
                // Failures are logged and swallowed, so the caller cannot tell whether the file
                // was updated.
                m_log.Error("Could not update metadata in " + filePath, exc);
            }
        }

        /// <summary>
        /// Builds an EXIF-style timestamp: year, colon, two-digit month, colon, two-digit day, a
        /// space, then two-digit hour, minute and second separated by colons.
        /// </summary>
        private string GetDateTimeExifString(DateTime dt)
        {
            string retVal;
            string format = "{0}:{1:0#}:{2:0#} {3:0#}:{4:0#}:{5:0#}";
            retVal = String.Format(format, dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);

            return retVal;
        }

        /// <summary>
        /// Writes the large thumbnail as an external thumbnail file next to filePath, with the
        /// extension changed to .jpg, and creates the folder if needed. It returns the written
        /// path, or null when there is no image or the buffer allocation fails.
        /// </summary>
        public string SaveThumbnailFile(string filePath)
        {
            if (null != this.ThumbImageLarge)
            {
                // The image is scaled to 160 by 120 with centered alignment, independent of the
                // configured thumbnail sizes.
                Image scaled = ImageTools.CreateThumbnail(this.ThumbImageLarge, 160, 120, ImageTools.ThumbnailAlignment.Center);
                string newName = Path.ChangeExtension(filePath, ".jpg");

                String parent = Path.GetDirectoryName(newName);
                if (!Directory.Exists(parent))
                    Directory.CreateDirectory(parent);

                m_log.Info("creating external thumb (JPG) for video " + newName);

                System.IO.MemoryStream imageStreamSource = new System.IO.MemoryStream();
                // The image is encoded as BMP in memory only to get raw DIB data. For example, a
                // 1,000-byte stream yields a 986-byte buffer once the 14-byte file header is
                // skipped.
                scaled.Save(imageStreamSource, System.Drawing.Imaging.ImageFormat.Bmp);
                IntPtr pData = Marshal.AllocCoTaskMem((int)imageStreamSource.Length - BITMAPFILEHEADER_SIZE);
                if (pData != IntPtr.Zero)
                {
                    Marshal.Copy(imageStreamSource.ToArray(), BITMAPFILEHEADER_SIZE, pData, (int)imageStreamSource.Length - BITMAPFILEHEADER_SIZE);
                    // The DIB is passed along with the application's company and product names and
                    // the item's modify time, formatted twice as an EXIF string. The unmanaged
                    // buffer is freed right after the call.
                    PmmkKernel.SaveDiskTHMDib(newName, Application.CompanyName, Application.ProductName, Application.ProductName, GetDateTimeExifString(this.LastModifyDateUtc), GetDateTimeExifString(this.LastModifyDateUtc), pData);
                    Marshal.FreeCoTaskMem(pData);

                    return newName;
                }

                scaled.Dispose();
            }
            return null;
        }

        #endregion
    }
}
