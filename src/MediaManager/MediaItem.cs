using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Text;
using System.Xml.Serialization;
using System.Net;
using System.Drawing.Imaging;
using log4net;

using MediaManager.GUI;
using MediaManager.Utils;

using Lucene.Net.Documents;
using Lucene.Net.Analysis;
using Lucene.Net.Search;
using Lucene.Net.Index;
using Lucene.Net.Store;

using MediaManager.Properties;



namespace MediaManager
{
    /// <summary>
    /// Equality, hashing and default sort order all rest on the ID string rather than on the
    /// metadata, and cloning is a plain memberwise copy.
    /// </summary>
    [XmlRoot("MediaItem")]
    public class MediaItem : Perst.Persistent, ICloneable, IComparable, IDisposable
    {
        /// <summary>
        /// One logger is shared by all instances; it records thumbnail save and download failures
        /// as warnings.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(MediaItem));

        /// <summary>
        /// Splitting a genre or artist string breaks on any of these three characters, but
        /// CreateDelimitedString joins only with '/', so a split-then-join round trip turns
        /// "Rock;Pop" into "Rock/Pop".
        /// </summary>
        protected static string splitDelimiters = "/;|";

        /// <summary>
        /// The pixel size for small icons, exposed to callers; the icon dictionaries below are
        /// static, so every item reads and fills the same two caches.
        /// </summary>
        public static readonly int IconSize = 16;
        protected static Dictionary<string, Image> m_fileExtIconSmall = new Dictionary<string, Image>();
        protected static Dictionary<string, Image> m_fileExtIconLarge = new Dictionary<string, Image>();

        /// <summary>
        /// Kept in step with the collection's own membership by the Collection setter; assign
        /// through that property rather than this field.
        /// </summary>
        private MediaItemCollection m_collection;

        /// <summary>
        /// Created in the constructor; the Src* properties, ID, SyncStatus and BitrateString read
        /// its Default entry whenever Count is above zero.
        /// </summary>
        protected MediaFileCollection m_mediaFiles;

        /// <summary>
        /// Remote source for the large thumbnail, used only when no cached bytes exist and a
        /// network is detected.
        /// </summary>
        protected string m_thumbnailUrl = string.Empty;

        /// <summary>
        /// Local path of the full-size thumbnail; it may be set by ThumbImageLargeSave, by the
        /// download path in ThumbImageLarge, or by the ThumbFile setter.
        /// </summary>
        protected string m_thumbFile = null;

        /// <summary>
        /// Decoded small thumbnail; m_thumbImageSmallArray holds its PNG bytes so the image can be
        /// rebuilt without going back to the file or the network.
        /// </summary>
        [NonSerialized]
        protected Image m_thumbImageSmall = null;
        [NonSerialized]
        protected Image m_thumbImageLarge = null;
        /// <summary>
        /// PNG encodings of the two thumbnails, written by the getters and by the finalizer, and
        /// read before any file or URL lookup.
        /// </summary>
        protected byte[] m_thumbImageSmallArray = null;
        protected byte[] m_thumbImageLargeArray = null;

        /// <summary>
        /// Starts at construction time in UTC; the LastModifyDateUtc setter replaces any year up to
        /// 1800 with DateTime.MinValue.
        /// </summary>
        private DateTime m_lastModifyDateTimeUtc = DateTime.UtcNow;

        private string m_name = string.Empty;
        private string m_title = string.Empty;
        private string m_description = string.Empty;

        /// <summary>
        /// Length in seconds, shared by Duration (keeps the fraction) and Runtime (truncated to
        /// whole seconds).
        /// </summary>
        private float m_runtime;

        /// <summary>
        /// Null until the ID getter first derives it or a caller sets it; Equals and GetHashCode
        /// read this raw field and don't derive it.
        /// </summary>
        private string m_id = null;

        private string m_genre = string.Empty;
        protected EMediaType m_mediaType;

        private ERating m_rating = ERating.ERating_None;
        private EUserRating m_userRating;

        protected string m_actorsArtist = string.Empty;

        protected string m_seriesAlbum = string.Empty;
        protected short m_episodeTrack = 0;

        private short m_videoStreams = 0;
        private short m_audioStreams = 0;

        protected bool m_opaque = false;
        protected bool m_requiresTranscode = false;

        protected bool m_arePropertiesUpToDate = false;

        /// <summary>
        /// Created lazily by LicenseInfo or by the DRM flag setters.
        /// </summary>
        private LicenseInfo m_licenseInfo;

        // the static default instance of the library
        private static MediaItemLibraryDB m_libraryDB = new MediaItemLibraryDB();


        /// <summary>
        /// Creating the collection here lets every Count check in this class run without a null
        /// test.
        /// </summary>
        public MediaItem()
        {
            m_mediaFiles = new MediaFileCollection();
        }


        /// <summary>
        /// Joins the parts with '/', for example ["Rock", "Pop"] gives "Rock/Pop". An empty array
        /// gives "", a null element adds nothing between its slashes, and a null array throws.
        /// </summary>
        protected string CreateDelimitedString(string[] strArray)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < strArray.Length; i++)
            {
                sb.Append(strArray[i]);
                if (i < strArray.Length - 1)
                {
                    sb.Append("/");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Plain stream counters; unlike most setters they don't call Modify.
        /// </summary>
        public short VideoStreamCount
        {
            get
            {
                return m_videoStreams;
            }
            set
            {
                m_videoStreams = value;
            }
        }
        public short AudioStreamCount
        {
            get
            {
                return m_audioStreams;
            }
            set
            {
                m_audioStreams = value;
            }
        }

        /// <summary>
        /// Moves the item between collections so that membership and this back-reference agree.
        /// </summary>
        [XmlIgnore]
        public MediaItemCollection Collection
        {
            get
            {
                return m_collection;
            }
            set
            {
                // Setting the current collection again does nothing; because m_collection is
                // assigned before Add, a re-entrant set of the same value from Add stops at this
                // check.
                if (m_collection != value)
                {
                    if (m_collection != null)
                    {
                        // Leaving the old collection first keeps the item from being listed in two
                        // collections at once.
                        m_collection.Remove(this);
                    }
                    m_collection = value;
                    if (m_collection != null)
                    {
                        m_collection.Add(this);
                    }
                }
            }
        }

        /// <summary>
        /// Derived lazily on first read and then fixed. The order is the default file's source
        /// path, then the default file's URL, then a hash of ToString().
        /// </summary>
        public string ID
        {
            get
            {
                if (m_id == null)
                {
                    // For example a source path of "C:\Music\Song.MP3" gives the ID
                    // "c:\music\song.mp3". A non-null empty path is also taken, giving an empty
                    // ID.
                    if (m_mediaFiles.Count > 0 && SrcFilePath != null)
                    {
                        m_id = SrcFilePath.ToLowerInvariant();
                    }
                    else if (m_mediaFiles.Count > 0 && MediaFiles.Default.URL != null)
                    {
                        m_id = MediaFiles.Default.URL.ToLowerInvariant();
                    }
                    else
                    {
                        // With no files, the ID becomes the hash of the full-text string, so its
                        // value depends on the metadata present at the moment of the first read.
                        m_id = this.ToString();
                        m_id = m_id.GetHashCode().ToString();
                    }
                    // The derived ID is cached in a persisted field, so even a plain read marks
                    // the object as modified.
                    Modify();
                }
                return m_id;
            }
            set
            {
                // A value set here is stored as given, without the lowercasing used for derived
                // IDs.
                m_id = value;
                Modify();
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
                Modify();
            }
        }

        /// <summary>
        /// Normalises casing: the whole value is lowercased, then the first character and each
        /// character after a separator or punctuation mark is uppercased.
        /// </summary>
        public string Genre
        {
            get
            {
                return m_genre;
            }
            set
            {
                // A null value throws here, so m_genre never becomes null through this setter.
                m_genre = value.ToLower();
                if (m_genre.Length > 0)
                {
                    StringBuilder genreSb = new StringBuilder();
                    bool doUppercase = true;
                    // Trace of "ROCK/hip-hop": it is lowercased to "rock/hip-hop"; 'r' is
                    // uppercased; '/' and '-' are punctuation, so 'h' and the second 'h' are
                    // uppercased, giving "Rock/Hip-Hop".
                    for (int pos = 0; pos < m_genre.Length; pos++)
                    {
                        char c = m_genre[pos];
                        // The flag is cleared after any character, so a digit after a space stays
                        // as it is and the letter after it is not uppercased.
                        if( doUppercase)
                        {
                            c = char.ToUpper(c);
                            doUppercase = false;
                        }
                        else if (Char.IsSeparator(c) || Char.IsPunctuation(c))
                        {
                            doUppercase = true;
                        }
                        genreSb.Append(c);
                    }
                    m_genre = genreSb.ToString();
                }
                Modify();
            }
        }

        /// <summary>
        /// Splits on any of the delimiters, for example "Rock;Pop" gives ["Rock", "Pop"]; an empty
        /// genre gives a one-element array holding "".
        /// </summary>
        [XmlIgnore]
        public string[] GenreArray
        {
            get
            {
                if (m_genre != null)
                {
                    return m_genre.Split(splitDelimiters.ToCharArray());
                }
                return null;
            }
            set
            {
                // Goes through Genre so the joined string is case-normalised as well.
                Genre = CreateDelimitedString(value);
                Modify();
            }
        }

        /// <summary>
        /// First split element, so an empty genre yields "" rather than an exception.
        /// </summary>
        [XmlIgnore]
        public string PrimaryGenre
        {
            get
            {
                return GenreArray[0];
            }
        }

        /// <summary>
        /// set/get the date that this item was last modified in UTC time
        /// </summary>
        public DateTime LastModifyDateUtc
        {
            get
            {
                return m_lastModifyDateTimeUtc;
            }
            // Any year up to 1800 is stored as DateTime.MinValue; for example a year-1601 value
            // becomes MinValue, and LastModifyDateString then shows an empty string.
            set
            {
                if (value.Year > 1800)
                {
                    m_lastModifyDateTimeUtc = value;
                }
                else
                {
                    m_lastModifyDateTimeUtc = DateTime.MinValue;
                }
                Modify();
            }
        }

        /// <summary>
        /// Local time in the culture's short "g" format, or empty when the date is MinValue.
        /// </summary>
        [XmlIgnore]
        public string LastModifyDateString
        {
            get
            {
                if (LastModifyDateUtc > DateTime.MinValue)
                {
                    return m_lastModifyDateTimeUtc.ToLocalTime().ToString("g");
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Has no MinValue check; ToString uses it in the full-text string.
        /// </summary>
        [XmlIgnore]
        public string LastModifyDateStringLong
        {
            get
            {
                return m_lastModifyDateTimeUtc.ToLocalTime().ToLongDateString();
            }
        }

        // this is a list of media representations of this one item.
        // the most common case would be to have a single file, but examples of usage for multiples
        // might include Locally and Online, Ripped and Compressed, Original and Thumbnail, etc.

        public MediaFileCollection MediaFiles
        {
            // The setter has no null check, and the Count reads elsewhere need a non-null
            // collection, so callers must pass one.
            get
            {
                return m_mediaFiles;
            }
            set
            {
                m_mediaFiles = value;
            }
        }

        /// <summary>
        /// Name and extension of the default file's source path; empty when there are no files.
        /// </summary>
        [XmlIgnore]
        public virtual string SrcFileName
        {
            get
            {
                if (MediaFiles.Count > 0)
                {
                    return System.IO.Path.GetFileName(m_mediaFiles.Default.SrcFilePath);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// helper function - file type of item in UpperCase - useful for display
        /// </summary>
        [XmlIgnore]
        public virtual string SrcFileType
        {
            get
            {
                if (MediaFiles.Count > 0)
                {
                    // A path with no extension gives an empty string, because GetExtension
                    // then returns an empty string.
                    return Path.GetExtension(m_mediaFiles.Default.SrcFilePath).TrimStart('.').ToUpperInvariant();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads and writes the default file's source path. The setter does nothing at all, not
        /// even Modify, when the item has no files.
        /// </summary>
        [XmlIgnore]
        public string SrcFilePath
        {
            get
            {
                if ( MediaFiles.Count > 0 )
                {
                    return m_mediaFiles.Default.SrcFilePath;
                }
                return string.Empty;
            }
            set
            {
                if (MediaFiles.Count > 0)
                {
                    m_mediaFiles.Default.SrcFilePath = value;
                    Modify();
                }
            }
        }

        /// <summary>
        /// Directory part of the default file's source path.
        /// </summary>
        [XmlIgnore]
        public string SrcFileFolder
        {
            get
            {
                if (MediaFiles.Count > 0)
                {
                    return System.IO.Path.GetDirectoryName(m_mediaFiles.Default.SrcFilePath);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Read-only here; m_opaque is protected, so only derived types change it. When true,
        /// EstimateEncodedSize skips its bitrate estimate.
        /// </summary>
        [XmlIgnore]
        public bool Opaque
        {
            get
            {
                return m_opaque;
            }
        }

        [XmlIgnore]
        public bool RequiresTranscode
        {
            get
            {
                return m_requiresTranscode;
            }
        }

        // file size of item
        [XmlIgnore]
        public virtual long SrcFileSize
        {
            get
            {
                if (MediaFiles.Count > 0)
                {
                    return m_mediaFiles.Default.Size;
                }
                return 0;
            }
        }

        // readable string version of file of item based on the size
        [XmlIgnore]
        public string SrcFileSizeString
        {
            get
            {
                // The byte count is passed as a float to MessageUtils for formatting.
                return MessageUtils.FileSizeString((float)SrcFileSize);
            }
        }

        /// <summary>
        /// Uses the stored bitrate or, when that is zero and Runtime is known, derives bits per
        /// second from file length times 8 over Runtime. For example 4,000,000 bytes over 200 s
        /// gives 160,000, shown as 160 through the localized Kbps pattern.
        /// </summary>
        [XmlIgnore]
        public virtual string BitrateString
        {
            get
            {
                if (MediaFiles.Count > 0)
                {
                    int bitrate = m_mediaFiles.Default.Bitrate;
                    if( bitrate == 0 && Runtime > 0 )
                    {
                        bitrate = (int)( m_mediaFiles.Default.GetSrcFileLength() * 8 / Runtime );
                    }
                    if (bitrate == 0)
                    {
                        return string.Empty;
                    }
                    // Integer division truncates, so 127,999 bits per second is shown as 127.
                    return string.Format(ResourceMgr.Main.Localized("_0_Kbps"), bitrate / 1000);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// True as soon as one file reports a positive size or is marked Available; false with no
        /// files.
        /// </summary>
        [XmlIgnore]
        public virtual bool AnyMediaAvailable
        {
            get
            {
                if (m_mediaFiles.Count < 1)
                {
                    return false;
                }
                foreach (MediaFile mediaFile in MediaFiles)
                {
                    if (mediaFile.Size > 0 || mediaFile.Available)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True if at least one file is marked Complete; false with no files.
        /// </summary>
        [XmlIgnore]
        public virtual bool AnyMediaComplete
        {
            get
            {

                if (m_mediaFiles.Count < 1)
                {
                    return false;
                }
                foreach (MediaFile mediaFile in MediaFiles)
                {
                    if (mediaFile.Complete)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        // has this object been sent to the device or copied since the media was
        // marked as new or from the last add-all-new operation of the Sync command
        [XmlIgnore]
        public ESyncStatus SyncStatus
        {
            // The default file's sync state; NoSync when there are no files. The setter is ignored
            // when there are no files.
            get
            {
                if (MediaFiles.Count > 0)
                {
                    return m_mediaFiles.Default.SyncStatus;
                }
                return ESyncStatus.NoSync;
            }
            set
            {
                if (MediaFiles.Count > 0)
                {
                    m_mediaFiles.Default.SyncStatus = value;
                    Modify();
                }
            }
        }

        /// <summary>
        /// True only for the Fresh state, which is also reported for the default file alone.
        /// </summary>
        [XmlIgnore]
        public bool FreshContent
        {
            get
            {
                return (SyncStatus == ESyncStatus.Fresh);
            }
        }

        /// <summary>
        /// The getter goes through LicenseInfo, which records the source path when it creates the
        /// object. The setters create a bare LicenseInfo, so if a setter runs first, that path is
        /// never filled in.
        /// </summary>
        [XmlIgnore]
        public bool IsDRMProtected
        {
            get
            {
                return LicenseInfo.IsDRMProtected;
            }
            set
            {
                if (m_licenseInfo == null)
                {
                    m_licenseInfo = new LicenseInfo();
                }
                m_licenseInfo.IsDRMProtected = value;
            }
        }

        [XmlIgnore]
        public bool IsDRMAcquired
        {
            get
            {
                return LicenseInfo.IsAcquired;
            }
            set
            {
                if (m_licenseInfo == null)
                {
                    m_licenseInfo = new LicenseInfo();
                }
                m_licenseInfo.IsAcquired = value;
            }
        }

        /// <summary>
        /// Picks a localized DRM label. Unprotected gives No; protected with a missing source file
        /// gives a bare Yes. Otherwise it reports a valid or invalid licence, naming the
        /// distributor when one is known.
        /// </summary>
        [XmlIgnore]
        public string ProtectedString
        {
            get
            {
                if (IsDRMProtected)
                {
                    // if the file is not online, it must be loaded.
                    if (!System.IO.File.Exists(SrcFilePath))
                    {
                        return ResourceMgr.Main.Localized("DRM_Yes");
                    }

                    if (!string.IsNullOrEmpty(LicenseInfo.ContentDistributor))
                    {
                        if (IsDRMAcquired)
                        {
                            return string.Format(ResourceMgr.Main.Localized("DRM_ValidLicense_0"), LicenseInfo.ContentDistributor);
                        }
                        return string.Format(ResourceMgr.Main.Localized("DRM_InvalidLicense_0"), LicenseInfo.ContentDistributor);
                    }
                    if (IsDRMAcquired)
                    {
                        return ResourceMgr.Main.Localized("DRM_ValidLicense");
                    }
                    return ResourceMgr.Main.Localized("DRM_InvalidLicense");
                }
                return ResourceMgr.Main.Localized("DRM_No");
            }
        }

        [XmlIgnore]
        public bool CopyToDeviceAllowed
        {
            get
            {
                return LicenseInfo.CopyToDeviceAllowed;
            }
        }

        /// <summary>
        /// Unprotected items, or items whose file is missing, report Yes. For protected files the
        /// label includes the copy count when it is positive and the end date when it is not
        /// MaxValue; for example 3 copies with a set end date use the "times until" form.
        /// </summary>
        [XmlIgnore]
        public string TransferAllowedString
        {
            get
            {
                if (IsDRMProtected && System.IO.File.Exists(SrcFilePath))
                {
                    if (CopyToDeviceAllowed)
                    {
                        if (LicenseInfo.CopyCount > 0 && LicenseInfo.CopyEndDateTime != DateTime.MaxValue)
                        {
                            return string.Format(ResourceMgr.Main.Localized("CopyToDeviceAllowed_Yes_0_times_until_1"), LicenseInfo.CopyCount, LicenseInfo.CopyEndDateTime.ToShortDateString());
                        }
                        if (LicenseInfo.CopyCount > 0)
                        {
                            return string.Format(ResourceMgr.Main.Localized("CopyToDeviceAllowed_Yes_0_times"), LicenseInfo.CopyCount);
                        }
                        if (LicenseInfo.CopyEndDateTime != DateTime.MaxValue)
                        {
                            return string.Format(ResourceMgr.Main.Localized("CopyToDeviceAllowed_Yes_until_0"), LicenseInfo.CopyEndDateTime.ToShortDateString());
                        }
                        return ResourceMgr.Main.Localized("CopyToDeviceAllowed_Yes");
                    }
                    return ResourceMgr.Main.Localized("CopyToDeviceAllowed_No");
                }
                return ResourceMgr.Main.Localized("CopyToDeviceAllowed_Yes");
            }
        }

        /// <summary>
        /// Offers the update prompt only for a protected, unacquired, existing file; otherwise it
        /// returns a single space rather than an empty string.
        /// </summary>
        [XmlIgnore]
        public string LicenseUpdateString
        {
            get
            {
                if (IsDRMProtected && !IsDRMAcquired && File.Exists(SrcFilePath))
                {
                    return ResourceMgr.Main.Localized("ClickHereToUpdateLicense");
                }
                return " ";
            }
        }

        //-----

        public MediaFile GetMediaFile(string extension, int bitrate)
        {
            foreach (MediaFile df in MediaFiles)
            {
                // The argument is lowercased but FileExtension is compared as stored, so a match
                // needs the stored extension in lowercase.
                if (extension == null || df.FileExtension == extension.ToLower())
                {
                    if (bitrate == 0 || df.Bitrate == bitrate)
                    {
                        return df;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces the first file with the same extension and bitrate, compared exactly and
        /// case-sensitively; otherwise it appends df.
        /// </summary>
        public void SetMediaFile(MediaFile df)
        {
            for (int i = 0; i < MediaFiles.Count; i++)
            {
                if (MediaFiles[i].FileExtension == df.FileExtension && MediaFiles[i].Bitrate == df.Bitrate)
                {
                    MediaFiles[i] = df;
                    return;
                }
            }
            MediaFiles.Add(df);
            Modify();
        }

        /// <summary>
        /// Estimate the size in bytes of the file once encoded at the given target bitrate,
        /// rounded up to the cluster size of the current device
        /// </summary>
        public virtual long EstimateEncodedSize(int targetBitRate)
        {
            // A zero cluster size would make both divisions below throw.
            long ClusterSize = MainForm.CurrentDevice.ClusterSize;
            long trgt = 0;

            if (MediaFiles.Count > 0)
            {
                if (targetBitRate > 0 && Runtime > 0 && ! Opaque)
                {
                    if (MediaFiles.Default.Bitrate == 0 || targetBitRate < MediaFiles.Default.Bitrate)
                    {
                        // targetBitRate / 8 is integer division. Trace at 128,000 bps for 200 s:
                        // 16,000 bytes per second times 200 is 3,200,000, times 1.0125 is
                        // 3,240,000; with 4096-byte clusters, 791 + 1 = 792 clusters give
                        // 3,244,032.
                        trgt = (long)(Runtime * (targetBitRate / 8) * 1.0125);
                        return (trgt / ClusterSize + 1) * ClusterSize;
                    }
               }
                foreach (MediaFile mediaFile in MediaFiles)
                {
                    trgt += mediaFile.Size;
                }
            }
            // One cluster is always added, even on an exact multiple: 8192 bytes with 4096-byte
            // clusters gives 12,288, and an item with no files gives one cluster.
            return (trgt / ClusterSize + 1) * ClusterSize;
        }

        /// <summary>
        /// Disposes the decoded thumbnails and clears their byte arrays, so the next read rebuilds
        /// them from the file or URL. An array whose image was never decoded is kept, and errors
        /// are swallowed.
        /// </summary>
        public void DisposeOfThumbs()
        {
            try
            {
                if (m_thumbImageSmall != null)
                {
                    m_thumbImageSmall.Dispose();
                    m_thumbImageSmall = null;
                    m_thumbImageSmallArray = null;
                }
                if (m_thumbImageLarge != null)
                {
                    m_thumbImageLarge.Dispose();
                    m_thumbImageLarge = null;
                    m_thumbImageLargeArray = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Setting a new path drops the cached images so the next thumbnail read loads from it.
        /// </summary>
        public string ThumbFile
        {
            get
            {
                return m_thumbFile;
            }
            set
            {
                m_thumbFile = value;
                DisposeOfThumbs();
            }
        }

        /// <summary>
        /// Encodes an image as PNG bytes for the array caches; a null image gives null.
        /// </summary>
        protected byte[] CreateStreamByteArrayFromImage(Image img)
        {
            if (img != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                   img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                   return ms.ToArray();
               }
            }
            return null;
        }

        /// <summary>
        /// Gets the small thumbnail image for this item
        /// </summary>
        [XmlIgnore]
        public virtual Image ThumbImageSmall
        {
            // Returns a placeholder while properties are stale. Otherwise it builds the small
            // image from the cached bytes, then from the thumbnail file when no large image is
            // loaded, then by scaling ThumbImageLarge. Any failure is swallowed and the current
            // field, possibly null, is returned.
            get
            {
                try
                {
                    if (m_thumbImageSmall == null)
                    {
                        if (!ArePropertiesUpToDate)
                        {
                            // The placeholder is returned without being cached, so a real
                            // thumbnail is built once properties become up to date.
                            return Resources.ThumbnailPlaceholder_small;
                        }

                        if (m_thumbImageSmallArray != null )
                        {
                            // The stream is left open because an Image created with FromStream
                            // needs its stream for the image's whole lifetime.
                            Stream s = new MemoryStream(m_thumbImageSmallArray);
                            m_thumbImageSmall = Image.FromStream(s);
                        }
                        else if (m_thumbImageLarge == null && m_thumbFile != null && File.Exists(m_thumbFile))
                        {
                            Image thumbImg = Image.FromFile(m_thumbFile);
                            m_thumbImageSmall = ImageTools.CreateThumbnail(thumbImg, AppConsts.ThumbnailWidthSmall, AppConsts.ThumbnailHeightSmall, 3);
                            m_thumbImageSmallArray = CreateStreamByteArrayFromImage(m_thumbImageSmall);
                            // Image.FromFile keeps the file locked until the image is disposed, so
                            // the source is released once the small copy exists.
                            thumbImg.Dispose();
                       }
                        else if (ThumbImageLarge != null)
                        {
                            m_thumbImageSmall = ImageTools.CreateThumbnail(ThumbImageLarge, AppConsts.ThumbnailWidthSmall, AppConsts.ThumbnailHeightSmall, 3);
                            m_thumbImageSmallArray = CreateStreamByteArrayFromImage(m_thumbImageSmall);
                        }
                        // Called even when no source was found, since the byte array may have
                        // changed.
                        Modify();
                    }
                }
                catch
                {
                }
                return m_thumbImageSmall;
            }
            set
            {
                m_thumbImageSmall = value;
            }
        }

        /// <summary>
        /// Save a given image as the thumb for this item.
        /// </summary>
        /// <param name="thumbImg"></param>
        /// <param name="newThumbPath"></param>
        public void ThumbImageLargeSave(Image thumbImg, string newThumbPath)
        {
            try
            {
                if (!string.IsNullOrEmpty(newThumbPath))
                {
                    // The path is recorded before the save, so it stays set even if encoding below
                    // fails.
                    m_thumbFile = newThumbPath;
                }
                else
                {
                    m_thumbFile = System.IO.Path.Combine(AppConsts.ThumbnailImageCachePath, ID.GetHashCode().ToString("X") + ".jpg");
                }
                // if no thumbnail specified, use the one in memmory
                if (thumbImg == null)
                {
                    thumbImg = m_thumbImageLarge;
                }

                // save the thumb
                try
                {
                    // delete previous thumbnail file if there is one.
                    if (File.Exists(m_thumbFile))
                    {
                        // The old file is removed first so the save below writes a fresh file.
                        File.Delete(m_thumbFile);
                    }

                    // Create an EncoderParameters object. 
                    EncoderParameters myEncoderParameters = new EncoderParameters(2);
                    System.Drawing.Imaging.ImageCodecInfo jpegEncoder = TranscodeToJPEG.GetEncoderInfo("image/jpeg");

                    myEncoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.RenderMethod, 12L);
                    myEncoderParameters.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.ScanMethod, 7L);

                    // put the small version in the EXIF thumbnail
                    Image thumb = ImageTools.CreateThumbnail(thumbImg, 160, 120, 0);
                    // Both images are passed by ref, so the image saved on the next line may be
                    // one replaced by SetThumbnail.
                    ExifMetadata.SetThumbnail(ref thumbImg, ref thumb);

                    thumbImg.Save(m_thumbFile, jpegEncoder, myEncoderParameters);
                }
                catch (Exception ee)
                {
                    // Save failures are only logged; Modify still runs and the cached images are
                    // left unchanged.
                    if (m_log.IsWarnEnabled)
                    {
                        m_log.Warn(ee.Message, ee);
                    }
                }
                Modify();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets the thumnail image for this item, as well as saving that thumbnail to a local file
        /// </summary>
        [XmlIgnore]
        public virtual Image ThumbImageLarge
        {
            // Returns a placeholder while properties are stale. Otherwise it decodes the cached
            // bytes, or, on a detected network, downloads ThumbnailUrl to the thumbnail file and
            // loads that file. Images larger than the configured size are scaled down; errors are
            // swallowed.
            get
            {
                try
                {
                    if (m_thumbImageLarge == null)
                    {
                        if (!ArePropertiesUpToDate)
                        {
                            return Resources.ThumbnailPlaceholder;
                        }

                        if (m_thumbImageLargeArray != null)
                        {
                            Stream s = new MemoryStream(m_thumbImageLargeArray);
                            m_thumbImageLarge = Image.FromStream(s);
                        }
                        else if (AppState.State.NetworkDetected)
                        {
                            // 2nd choice: download the thumbnail via the quicker HTTP url
                            // if the file path is not yet known, can download it only from the network
                            if (string.IsNullOrEmpty(m_thumbFile) || File.Exists(m_thumbFile))
                            {
                                if (!string.IsNullOrEmpty(ThumbnailUrl))
                                {
                                    try
                                    {
                                        Uri uri = new Uri(ThumbnailUrl);
                                        if (string.IsNullOrEmpty(m_thumbFile))
                                        {
                                            // The cache name takes the extension from the URL, so
                                            // a URL ending in "cover.png" gives "<hex hash>.png".
                                            m_thumbFile = System.IO.Path.Combine(AppConsts.ThumbnailImageCachePath, ID.GetHashCode().ToString("X") + System.IO.Path.GetExtension(uri.LocalPath));
                                        }
                                        using (WebClient client = new WebClient())
                                        {
                                            // Revalidate lets a cached copy be used only after it
                                            // has been checked against the server.
                                            client.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Revalidate);
                                            client.DownloadFile(uri, m_thumbFile);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // A failed download is logged and the method falls through
                                        // to load any file already on disk.
                                        m_log.Warn(e.Message, e);
                                    }
                                }
                            }
                        }

                        if (m_thumbFile != null && File.Exists(m_thumbFile))
                        {
                            Image img = Image.FromFile(m_thumbFile);
                            {
                                // An image within the configured bounds is re-created at its own
                                // size by CreateThumbnail rather than kept, because img is
                                // disposed below; larger ones are scaled to fit.
                                if (img.Width <= AppState.State.ThumbnailWidthLarge && img.Height <= AppState.State.ThumbnailHeightLarge)
                                {
                                    m_thumbImageLarge = ImageTools.CreateThumbnail(img, img.Width, img.Height, 0);
                                }
                                else
                                {
                                    m_thumbImageLarge = ImageTools.ScaleToSize(img, AppState.State.ThumbnailWidthLarge, AppState.State.ThumbnailHeightLarge, true, System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear);
                                }
                                m_thumbImageLargeArray = CreateStreamByteArrayFromImage(m_thumbImageLarge);
                                // Disposing the source releases the lock that Image.FromFile holds
                                // on the thumbnail file.
                                img.Dispose();
                            }
                            Modify();
                        }
                    }
                }
                catch (Exception)
                {
                }
                return m_thumbImageLarge;
            }
            set
            {
                m_thumbImageLarge = value;
            }
        }

        public string Title
        {
            get
            {
                return m_title;
            }
            set
            {
                m_title = value;
                Modify();
            }
        }

        /// <summary>
        /// The type of media this object represents
        /// </summary>
        public virtual EMediaType MediaType
        {
            get
            {
                return m_mediaType;
            }
            // Unlike most setters this doesn't call Modify.
            set
            {
                m_mediaType = value;
            }
        }

        /// <summary>
        /// User readable string for media items
        /// </summary>
        public string MediaTypeString
        {
            // The enum name is used directly as the resource key, so every EMediaType value needs
            // a matching localized entry.
            get
            {
                return ResourceMgr.Main.Localized(m_mediaType.ToString());
            }
        }

        /// <summary>
        /// Keeps fractional seconds; Runtime reads and writes the same field.
        /// </summary>
        public float Duration
        {
            get
            {
                return m_runtime;
            }
            set
            {
                m_runtime = value;
                Modify();
            }
        }

        public int Runtime
        {
            get
            {
                // Truncates, so 125.7 seconds reads as 125.
                return (int)m_runtime;
            }
            set
            {
                m_runtime = value;
                Modify();
            }
        }

        public int RuntimeMinutes
        {
            get
            {
                // The cast applies to m_runtime + 30 before integer division, rounding to the
                // nearest minute: 89 s gives 119 / 60 = 1, and 90 s gives 120 / 60 = 2.
                return (int)(m_runtime + 30) / 60;
            }
        }

        [XmlIgnore]
        public TimeSpan RuntimeSpan
        {
            get
            {
                return TimeSpan.FromSeconds(m_runtime);
            }
        }

        /// <summary>
        /// Under one second gives an empty string. Otherwise it uses the largest unit below which
        /// the value isn't less than one, passing the fractional total: 90 s gives 1.5 in the
        /// minutes pattern, and 5400 s gives 1.5 in the hours pattern.
        /// </summary>
        public static string CreateDurationString(float seconds)
        {
            if (seconds < 1)
            {
                return string.Empty;
            }
            string sRuntime = string.Empty;
            if (seconds > 0)
            {
                TimeSpan span = TimeSpan.FromSeconds((double)seconds);
                if (span.TotalMinutes < 1)
                {
                    sRuntime = string.Format(ResourceMgr.Main.Localized("_0_Seconds"), span.TotalSeconds);
                }
                else if (span.TotalHours < 1)
                {
                    sRuntime = string.Format(ResourceMgr.Main.Localized("_0_Minutes"), span.TotalMinutes);
                }
                else
                {
                    sRuntime = string.Format(ResourceMgr.Main.Localized("_0_Hours"), span.TotalHours);
                }
            }
            return sRuntime;
        }

        /// <summary>
        /// Gives m:ss under an hour, for example 125 s gives "2:05", and h:mm:ss at an hour or
        /// more, for example 3725 s gives "1:02:05"; under one second it is empty.
        /// </summary>
        [XmlIgnore]
        public virtual string RuntimeString
        {
            get
            {
                if (m_runtime < 1)
                {
                    return string.Empty;
                }
                string sRuntime = string.Empty;
                if (m_runtime > 0 || (MediaFiles.Count > 0 && MediaFiles.Default.Complete))
                {
                    TimeSpan span = TimeSpan.FromSeconds((double)m_runtime);
                    if (span.TotalHours < 1)
                    {
                        sRuntime = string.Format("{0:0}:{1:0#}", span.Minutes, span.Seconds);
                    }
                    else
                    {
                        sRuntime = string.Format("{0:##}:{1:0#}:{2:0#}", span.Hours, span.Minutes, span.Seconds);
                    }
                }
                return sRuntime;
            }
        }

        public EUserRating UserRating
        {
            get
            {
                return m_userRating;
            }
            set
            {
                m_userRating = value;
                Modify();
            }
        }

        public string UserRatingString
        {
            get
            {
                return ResourceMgr.Main.Localized(m_userRating.ToString());
            }
        }
        /// <summary>
        /// Returns InfoString in this class; derived types can override either.
        /// </summary>
        public virtual string StatusUpperString()
        {
            return InfoString();
        }

        /// <summary>
        /// Formats the name and upper-case file type through a localized pattern; empty when there
        /// are no files.
        /// </summary>
        public virtual string InfoString()
        {
            if (MediaFiles.Count < 1)
            {
                return string.Empty;
            }
            return string.Format(ResourceMgr.Main.Localized("_0_Type_1"), this.Name, this.SrcFileType);
        }

        /// <summary>
        /// Actors and the artist arrays share this field, so setting one changes all of them.
        /// </summary>
        public string Artist
        {
            get
            {
                return m_actorsArtist;
            }
            set
            {
                // One trailing period is removed, so "R.E.M." is stored as "R.E.M"; only the last
                // character is checked.
                if (!string.IsNullOrEmpty(value) && value[value.Length - 1] == '.')
                {
                    value = value.Substring(0, value.Length - 1);
                }
                m_actorsArtist = value;
                Modify();
            }
        }

        /// <summary>
        /// Drops a leading "The " for sorting, ignoring case, so "The Beatles" gives "Beatles";
        /// "Theatre" is unchanged because the space is part of the match.
        /// </summary>
        public string ArtistNoThe
        {
            get
            {
                if (m_actorsArtist.StartsWith("The ", StringComparison.CurrentCultureIgnoreCase))
                {
                    return m_actorsArtist.Substring(4);
                }
                return m_actorsArtist;
            }
        }

        /// <summary>
        /// Split and join work like GenreArray, but without the case normalisation or the
        /// trailing-period trim.
        /// </summary>
        [XmlIgnore]
        public string[] ArtistArray
        {
            get
            {
                if (m_actorsArtist != null)
                {
                    return m_actorsArtist.Split(splitDelimiters.ToCharArray());
                }
                return null;
            }
            set
            {
                m_actorsArtist = CreateDelimitedString(value);
                Modify();
            }
        }

        public string Actors
        {
            get
            {
                return m_actorsArtist;
            }
            // Stores the value as given, without the trailing-period trim that Artist applies.
            set
            {
                m_actorsArtist = value;
                Modify();
            }
        }

        [XmlIgnore]
        public string[] ActorArray
        {
            get
            {
                if (m_actorsArtist != null)
                {
                    return m_actorsArtist.Split(splitDelimiters.ToCharArray());
                }
                return null;
            }
            set
            {
                m_actorsArtist = CreateDelimitedString(value);
                Modify();
            }
        }

        public string Album
        {
            get
            {
                return m_seriesAlbum;
            }
            // Trims one trailing period, like Artist.
            set
            {
                if (!string.IsNullOrEmpty(value) && value[value.Length - 1] == '.')
                {
                    value = value.Substring(0, value.Length - 1);
                }
                m_seriesAlbum = value;
                Modify();
            }
        }

        /// <summary>
        /// Strips a leading "The " from the album title the same way ArtistNoThe does.
        /// </summary>
        public string AlbumNoThe
        {
            get
            {
                if (m_seriesAlbum.StartsWith("The ", StringComparison.CurrentCultureIgnoreCase))
                {
                    return m_seriesAlbum.Substring(4);
                }
                return m_seriesAlbum;
            }
        }

        /// <summary>
        /// Comes from the shared static LibraryDB, so replacing LibraryDB changes the library seen
        /// by every item and by Import.
        /// </summary>
        public static MediaItemLibrary Library
        {
            get
            {
                return LibraryDB.Library;
            }
        }

        [XmlIgnore]
        public static MediaItemLibraryDB LibraryDB
        {
            get
            {
                return m_libraryDB;
            }
            set
            {
                m_libraryDB = value;
            }
        }

        public string Description
        {
            get
            {
                return m_description;
            }
            set
            {
                m_description = value;
                Modify();
            }
        }

        public ERating Rating
        {
            get
            {
                return m_rating;
            }
            set
            {
                m_rating = value;
                Modify();
            }
        }
        /// <summary>
        /// "-" stands for no rating; other values are localized by enum name.
        /// </summary>
        public string ParentalRatingString
        {
            get
            {
                if (m_rating == ERating.ERating_None)
                {
                    return "-";
                }
                return ResourceMgr.Main.Localized(m_rating.ToString());
            }
        }

        /// <summary>
        /// Subclass metadata loading is expected to set this; Import skips fetching metadata when
        /// it is already true.
        /// </summary>
        public bool ArePropertiesUpToDate
        {
            get
            {
                return m_arePropertiesUpToDate;
            }
            set
            {
                m_arePropertiesUpToDate = value;
                Modify();
            }
        }

        /// <summary>
        /// Clears the cached thumbnails before storing the new URL so the next large-thumbnail read
        /// can fetch from it; it doesn't call Modify.
        /// </summary>
        public string ThumbnailUrl
        {
            get
            {
                return m_thumbnailUrl;
            }
            set
            {
                DisposeOfThumbs();
                m_thumbnailUrl = value;
            }
        }

        /// <summary>
        /// Created on first access; FilePath is filled only if the source file exists at that
        /// moment and is not looked up again later.
        /// </summary>
        public LicenseInfo LicenseInfo
        {
            get
            {
                if (m_licenseInfo == null)
                {
                    m_licenseInfo = new LicenseInfo();
                    if (System.IO.File.Exists(SrcFilePath))
                    {
                        m_licenseInfo.FilePath = SrcFilePath;
                    }

                }
                return m_licenseInfo;
            }
        }

        //------------

        /// <summary>
        /// create a long, fully populated data-string, useful for full-text match searches
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(Name);
            sb.Append(" ");
            sb.Append(SrcFileType);
            sb.Append(" ");
            sb.Append(Genre);
            sb.Append(" ");
            sb.Append(Artist);
            sb.Append(" ");
            sb.Append(Album);
            sb.Append(" ");
            sb.Append(Description);
            sb.Append(" ");
            sb.Append(SrcFilePath);
            sb.Append(" ");
            sb.Append(LastModifyDateStringLong);
            sb.Append(" ");
            return sb.ToString();
        }


        /// <summary>
        /// Create a lucene document of this object for indexing and full-text searching
        /// </summary>
        public virtual Document ToDocument()
        {
            // handle object removed and cache not reloaded yet, exception from perst
            if (!ArePropertiesUpToDate)
            {
                return null;
            }
            Document doc = new Document();
            if (!string.IsNullOrEmpty(this.Title))
            {
                doc.Add(new TextField("title", this.Title, Field.Store.NO));
            }
            if (!string.IsNullOrEmpty(this.Artist))
            {
                doc.Add(new TextField("artist", this.Artist, Field.Store.NO));
            }
            if (!string.IsNullOrEmpty(this.Album))
            {
                doc.Add(new TextField("album", this.Album, Field.Store.NO));
            }
            if (!string.IsNullOrEmpty(this.Genre))
            {
                doc.Add(new TextField("genre", this.Genre, Field.Store.NO));
            }
            // The date and full-text fields are added even when empty.
            doc.Add(new TextField("date", this.LastModifyDateString, Field.Store.NO));
            doc.Add(new TextField("fulltext", ToString(), Field.Store.NO));

            // opaque store, unique id
            doc.Add(new StringField("id", ID, Field.Store.YES));

            return doc;
        }

        /// <summary>
        /// Reads m_id without deriving it, so every item with a null ID hashes to 0. Read ID before
        /// putting items in hashed collections, because the first read changes the hash.
        /// </summary>
        public override int GetHashCode()
        {
            return m_id == null ? 0 : m_id.GetHashCode();
        }

        // from System.Object
        // Determines whether two Object instances are equal.
        public override bool Equals(object obj)
        {
            // Null and non-MediaItem arguments are never equal.
            MediaItem other = obj as MediaItem;
            if (other == null)
            {
                return false;
            }
            // Compares the raw m_id fields with ordinal string equality. An item whose ID has
            // never been read equals only itself.
            if (this.m_id == null)
            {
                return ReferenceEquals(this, other);
            }
            return (other.m_id == this.m_id);
        }

        /// <summary>
        /// Serialises with the runtime type so subclass members are included; XmlIgnore properties
        /// are left out.
        /// </summary>
        public static void SaveXML(Stream s, MediaItem mitem)
        {
            System.Type t = mitem.GetType();
            System.Xml.Serialization.XmlSerializer xmlSerial = new System.Xml.Serialization.XmlSerializer(t);
            xmlSerial.Serialize(s, mitem);
        }

        /// <summary>
        /// mitem must be non-null because its runtime type selects the serializer; the reference is
        /// replaced by the newly deserialized object.
        /// </summary>
        public static void LoadXML(Stream s, ref MediaItem mitem)
        {
            System.Type t = mitem.GetType();
            System.Xml.Serialization.XmlSerializer xmlSerial = new System.Xml.Serialization.XmlSerializer(t);

            mitem = (MediaItem)xmlSerial.Deserialize(s);
        }

        //--------
        // from ICloneable.Clone() - this happens after deserialization - supports only shallow copy currently
        // Creates a shallow copy of the Info instance used to clone the object
        public object Clone()
        {
            // Copies the fields of the current instance into a new object of the same runtime
            // type, so the clone shares the file collection, the Image objects, the byte arrays
            // and the licence. Disposing thumbnails through one copy disposes the Image objects
            // the other holds.
            MediaItem myObjectCopy = (MediaItem)this.MemberwiseClone();
            return myObjectCopy;
        }

        //--------
        // from IComparable.CompareTo() - for sorting
        // Determines the sort order between two Info instances.
        public int CompareTo(object obj)
        {
            // Better null than sorry
            MediaItem other = obj as MediaItem;
            // Anything that isn't a MediaItem sorts after this item.
            if (other == null)
            {
                return -1;
            }
            // sort by unique id by default
            return ID.CompareTo(other.ID);
        }

        /// <summary>
        /// Import the specified file or folder into the media item library
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static MediaItem Import(string filePath, bool getMetadata)
        {
            MediaItem mItem;
            bool retVal = true;
            if (Library != null)
            {
                mItem = Library.ImportFile(filePath);

                if (getMetadata && mItem != null && !mItem.ArePropertiesUpToDate)
                {
                    retVal = mItem.GetMetadataAndThumbImages();
                }
                if (!retVal)
                {
                    mItem = null;
                }
                return mItem;
            }
            // check file extension to see what category of media it is
            mItem = MediaItem.ImportNoLibrary(filePath);
            if (getMetadata && mItem != null)
            {
                retVal = mItem.GetMetadataAndThumbImages();
            }
            if (!retVal)
            {
                mItem = null;
            }
            return mItem;
        }

        /// <summary>
        /// Imports without fetching metadata.
        /// </summary>
        public static MediaItem Import(string filePath)
        {
            return Import(filePath, false);
        }

        /// <summary>
        /// Import the specified file or folder into a new media item
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static MediaItem ImportNoLibrary(string filePath)
        {
            MediaItem mItem;

            // check file extension to see what category of media it is
            string extension = Path.GetExtension(filePath);
            // HACK: problem - a .mp4 for Video can be mistaken as Music if not tested for Video first
            if (extension.Equals(".mp4", StringComparison.OrdinalIgnoreCase) || extension.Equals(".3gp", StringComparison.OrdinalIgnoreCase))
            {
                mItem = new MediaItemVideo();
                // .mp4 and .3gp run the video metadata fetch even when the caller asked for no
                // metadata; if the video import or fetch fails, the file is re-imported as music
                // without a fetch.
                if (!mItem.ImportFile(filePath) || !mItem.GetMetadataAndThumbImages())
                {
                    mItem = new MediaItemMusic();
                    // didn't work, try the music class
                    if (!mItem.ImportFile(filePath))
                    {
                        return null; // don't know how to handle this type
                    }
                }
                return mItem;
            }
            if (MediaFile.IsMusicFile(filePath))
            {
                mItem = new MediaItemMusic();
            }
            else if (MediaFile.IsPhotoFile(filePath))
            {
                mItem = new MediaItemPhoto();
            }
            else if (MediaFile.IsVideoFile(filePath))
            {
                mItem = new MediaItemVideo();
            }
            else if (MediaFile.IsBookmarkFile(filePath))
            {
                mItem = new MediaItemBookmark();
            }
            else if (MediaFile.IsTextFile(filePath))
            {
                mItem = new MediaItemText();
            }
            else if (MediaFile.IsGameSaveFile(filePath))
            {
                mItem = new MediaItemGameSave();
            }
            else if (MediaFile.IsGameFile(filePath))
            {
                mItem = new MediaItemGame();
            }
            else if (MediaFile.IsPlaylistFile(filePath))
            {
                mItem = new MediaItemPlaylist();
            }
            // non file items
            else if (MainForm.CurrentDevice.DirectoryExists(filePath))
            {
                mItem = new MediaItemFolder();
            }
            else
            {
                return null; // don't know how to handle this type
            }

            if (!mItem.ImportFile(filePath))
            {
                return null;
            }

            return mItem;
        }

        /// <summary>
        /// Hook for derived types; the base version reports failure.
        /// </summary>
        protected virtual bool GetMetadataFromWPDObject(string filePath)
        {
            return false;
        }

        /// <summary>
        /// The base version returns false, so Import with metadata requested returns null for an
        /// item whose class doesn't override it.
        /// </summary>
        public virtual bool GetMetadataAndThumbImages()
        {
            return false;
        }

        /// <summary>
        /// The base version returns false; ImportNoLibrary only creates derived types, whose
        /// overrides do the work.
        /// </summary>
        public virtual bool ImportFile(string filePath)
        {
            return false;
        }
        protected virtual bool SetMetadataOfWPDObject(string filePath)
        {
            return false;
        }

        /// <summary>
        /// Does nothing in this class.
        /// </summary>
        public virtual void ExportMetadataToFile(string filePath)
        {
        }

        #region IDispose Support

        /// <summary>
        /// Releases only the thumbnail images; the item stays usable and rebuilds them on demand.
        /// </summary>
        public void Dispose()
        {
            try
            {
                DisposeOfThumbs();
            }
            catch
            {
            }
        }

        /// <summary>
        /// For any image that is still decoded but has no byte array, encodes it to PNG into the
        /// array field; errors are swallowed.
        /// </summary>
        ~MediaItem()
        {
            try
            {
                if (m_thumbImageSmallArray == null && m_thumbImageSmall != null)
                {
                    m_thumbImageSmallArray = CreateStreamByteArrayFromImage(m_thumbImageSmall);
                }
                if (m_thumbImageLargeArray == null && m_thumbImageLarge != null)
                {
                    m_thumbImageLargeArray = CreateStreamByteArrayFromImage(m_thumbImageLarge);
                }
            }
            catch
            {
            }
        }

        #endregion IDispose Support
    }
}
