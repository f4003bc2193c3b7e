/*
 * Describes one media file on disk or at a URL, classifies paths by extension, compares media
 * items for sorting, and caches DRM license details for a file. The MediaFile Is*File checks
 * lowercase a path's extension and look it up in a built-in table; music, video and photo lookups
 * then also try extra lists from AppState. MediaFile's ID, Name, size and availability come from
 * the current device in MainForm, and ID and Name are cached on first read. LicenseInfo fills its
 * fields only through UpdateLicenseInfo, which every reading property calls first while
 * LicenseInfoUpToDate is false. The three comparers order MediaItem objects by name, by source
 * file name or by the hash of their ID.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using MediaManager.GUI;

namespace MediaManager
{
    // holds information about a collection of media items (movie, music, photo, Game Save)
    [Serializable]
    public class MediaFile : ICloneable
    {
        #region file extensions
        /// <summary>
        /// Every entry is lowercase with a leading dot, because each lookup lowercases the path's
        /// extension and Array.IndexOf compares strings exactly. ".mp4" and ".3gp" are also in both
        /// video tables, so such a file passes both IsMusicFile and IsVideoFile.
        /// </summary>
        public static string[] MusicExtensions =
                    new string[] { ".mp3", ".wma", ".wav", ".pca", ".ogg",".mp2",
                                   ".m4a", ".m4b", ".aac", ".mp4", ".aa3",
                                   ".3gp", ".au", ".flac", ".mpa"};

        /// <summary>
        /// Holds the same entries as videoExtensions plus ".tivo", and is used only while TiVo
        /// support is allowed.
        /// </summary>
        private static string[] videoExtensionsTiVo = new string[] { ".mp4", ".avi", ".wmv", ".mov", ".qt",
                                          ".dv", ".mpg", ".mpeg", ".mpeg1",
                                          ".mpeg2", ".mmv", ".m1p", ".mp1",
                                          ".m2p", ".m2t", ".ifo", ".3gp", ".m4v",
                                          ".divx", ".dvr-ms", ".m2ts", ".mts", ".tivo"};

        private static string[] videoExtensions = new string[] { ".mp4", ".avi", ".wmv", ".mov", ".qt",
                                          ".dv", ".mpg", ".mpeg", ".mpeg1",
                                          ".mpeg2", ".mmv", ".m1p", ".mp1",
                                          ".m2p", ".m2t", ".ifo", ".3gp", ".m4v",
                                          ".divx", ".dvr-ms", ".m2ts", ".mts"};
                     
        public static string[] PhotoExtensions =
                    new string[] { ".jpg", ".jpeg", ".jpe", ".jfif", ".png",
                                   ".gif", ".bmp", ".dib", ".tiff", ".tif" };             

        public static string[] GameSaveExtensions =
                    new string[] { ".sfo"};
        public static string[] GameExtensions =
                    new string[] { ".pbp"};
        public static string[] BookmarkExtensions =
                    new string[] { ".url"};

        public static string[] TextExtensions =
                    new string[] { ".txt", ".rtf", ".doc", ".xls",  ".mht", ".htm", ".html", ".wri",".wpd", ".wps"};

        public static string[] PlaylistExtensions =
                    new string[] { ".m3u", ".wpl",".xml"};

        /// <summary>
        /// Reads AppState.State.AllowTiVo on every access, so changing that setting changes the
        /// result of IsVideoFile straight away, with no reload.
        /// </summary>
        public static string[] VideoExtensions
        {
            get
            {
                if (AppState.State.AllowTiVo)
                {
                    return videoExtensionsTiVo;
                }
                else
                {
                    return videoExtensions;
                }
            }
        }
        #endregion file extensions

        private string       m_id;
        private string       m_localPath;
        private string       m_Url;
        private string       m_name;
        private long         m_size;
        private int          m_bitrate;
        private ESyncStatus  m_syncStatus;

        //
        // ID for media file
        //
        public string ID
        {
            get 
            {
                // The ID is built once and then cached in m_id, so later changes to the file
                // length or URL don't change it until SrcFilePath is replaced with a different
                // path.
                if (string.IsNullOrEmpty(m_id))
                {
                    if (!string.IsNullOrEmpty(m_localPath))
                    {
                        // For example, a path ending in "Song.mp3" whose device reports length
                        // 1234 hashes the string "Song.mp31234"; the folder is left out, so the
                        // same file name and length in two folders gives the same ID.
                        string uid = Path.GetFileName(m_localPath) + GetSrcFileLength().ToString();

                        // result can change accross 32/64 bit modes, 
                        // so don't count on it for media item ID in databse
                        m_id = uid.GetHashCode().ToString();
                    }
                    else if (!string.IsNullOrEmpty(m_Url))
                    {
                        // result can change accross 32/64 bit modes, 
                        // so don't count on it for media item ID in databse
                        m_id = m_Url.GetHashCode().ToString();
                    }
                }
                // With neither a local path nor a URL, nothing is computed and m_id is returned as
                // it stands, which may be null or empty.
                return m_id; 
            }
            set { m_id = value; }
        }
        //
        // path to media file g
        //
        public string SrcFilePath
        {
            get { return m_localPath; }
            set 
            {
                // Replacing an existing path clears m_id so the getter rebuilds it from the new path.
                // The rebuilt value uses the name-plus-length formula, not the full-path hash that the
                // constructor assigns.
                if (!string.IsNullOrEmpty(m_localPath) && m_localPath != value)
                {
                    m_id = null;
                }
                // Setting a path when none was set before keeps any ID that is already stored.
                m_localPath = value;
            }
        }
        //
        // check if the filename is a valid music file
        //
        public static bool IsMusicFile(string filePath)
        {
            // The path must not be null: Path.GetExtension then returns null and ToLower throws. A
            // path with no extension gives an empty string, which matches no entry.
            string ext = Path.GetExtension(filePath).ToLower();
            if (Array.IndexOf(MusicExtensions,
                              ext,
                              0,
                              MusicExtensions.Length) >= 0)
            {
                return true;
            }
            // maybe we can play it with another tool
            if (Array.IndexOf(AppState.State.MusicPlayableExtensions, ext, 0, AppState.State.MusicPlayableExtensions.Length) >= 0)
            {
                return true;
            }           
            return false;
        }
        //
        // check if the filename is a valid movie file
        //
        public static bool IsVideoFile(string filePath)
        {
            string ext = Path.GetExtension(filePath).ToLower();
            if (Array.IndexOf(VideoExtensions,
                              ext,
                              0,
                              VideoExtensions.Length) >= 0)
            {
                return true;
            }
            // maybe we can play it with another tool
            if (Array.IndexOf(AppState.State.VideoViewableExtensions, ext, 0, AppState.State.VideoViewableExtensions.Length) >= 0)
            {
                return true;
            }
            return false;
        }
        //
        // check if the filename is a valid photo file
        //
        public static bool IsPhotoFile(string filePath)
        {
            string ext = Path.GetExtension(filePath).ToLower();
            if (Array.IndexOf(PhotoExtensions,
                              ext,
                              0,
                              PhotoExtensions.Length) >= 0)
            {
                return true;
            }
            // maybe we can play it with another tool
            if (Array.IndexOf(AppState.State.PhotoViewableExtensions, ext, 0, AppState.State.PhotoViewableExtensions.Length) >= 0)
            {
                return true;
            }
            return false;
        }

        //
        // check if the filename is a valid game save file
        //
        public static bool IsGameSaveFile(string filePath)
        {
            // Unlike the music, video and photo checks, game saves, games, playlists, bookmarks
            // and text files are matched against their built-in table only.
            string ext = Path.GetExtension(filePath).ToLower();
            if (Array.IndexOf(GameSaveExtensions,
                              ext,
                              0,
                              GameSaveExtensions.Length) >= 0)
            {
                return true;
            }
            return false;
        }
        //
        // check if the filename is valid game file
        //
        public static bool IsGameFile(string filePath)
        {
            string ext = Path.GetExtension(filePath).ToLower();
            if (Array.IndexOf(GameExtensions,
                              ext,
                              0,
                              GameExtensions.Length) >= 0)
            {
                return true;
            }
            return false;
        }
        //
        // check if the filename is a valid playlist file
        //
        public static bool IsPlaylistFile(string filePath)
        {
            string ext = Path.GetExtension(filePath).ToLower();
            // Because ".xml" is in the playlist table, any XML file counts as a playlist here,
            // whatever it contains.
            if (Array.IndexOf(PlaylistExtensions,
                              ext,
                              0,
                              PlaylistExtensions.Length) >= 0)
            {
                return true;
            }
            return false;
        }
        //
        // check if the filename is a valid bookmark file
        //
        public static bool IsBookmarkFile(string filePath)
        {
            string ext = Path.GetExtension(filePath).ToLower();
            if (Array.IndexOf(BookmarkExtensions, ext,0, BookmarkExtensions.Length) >= 0)
            {
                return true;
            }
            return false;
        }
        //
        // check if the filename is a valid text file
        //
        public static bool IsTextFile(string filePath)
        {
            string ext = Path.GetExtension(filePath).ToLower();
            if (Array.IndexOf(TextExtensions, ext, 0, TextExtensions.Length) >= 0)
            {
                return true;
            }
            return false;
        }
        //
        // return the file extension string
        //
        public string FileExtension
        {
            get 
            {
                // Returns null when the path has no extension; otherwise, for example, "Song.MP3"
                // gives ".mp3".
                if (!Path.HasExtension(this.m_localPath)) return null;
                return Path.GetExtension(this.m_localPath).ToLower();
            }
        }
        //
        // bitrate of media file
        //
        public int Bitrate
        {
            get { return m_bitrate; }
            set { m_bitrate = value; }
        }
        //
        // url of media file
        //
        public string URL
        {
            get { return m_Url; }
            set { m_Url = value; }
        }
        //
        // size of media file in bytes
        //
        public long Size
        {
            get { return m_size; }
            set { m_size = value; }
        }
        //
        // if true, media file cache is present and up to date for device
        //
        [XmlIgnore]
        public bool Available
        {
            get 
            {
                // Asks the current device, not the local file system, whether the source path
                // exists.
                if (MediaManager.MainForm.CurrentDevice.FileExists(this.SrcFilePath))
                {
                    return true;
                }
                return false;
            }
        }
        //
        // if true, media file cache is present and up to date for device
        //
        [XmlIgnore]
        public bool Complete
        {
            get 
            {
                // Size is the length recorded when the object was built, and the device length
                // must have reached it. For example, with Size 1000 a device length of 800 gives
                // false and 1000 gives true. A Size of 0 never counts as complete.
                if (Available  &&  Size > 0 && GetSrcFileLength() >= Size)
                {
                    return true;
                }
                return false;
            }
        }

        //
        // if true, have access to media file
        //
        [XmlIgnore]
        public bool Readable
        {
            get 
            {
                FileStream fileStream = null;
                Boolean rtn = false;
                try
                {
                    // Opening with FileShare.ReadWrite lets a file that another process has open
                    // for writing still count as readable. Any exception, such as a missing file
                    // or denied access, leaves the result false.
                    fileStream = new FileStream(this.SrcFilePath,
                                                       FileMode.Open,
                                                       FileAccess.Read,
                                                       FileShare.ReadWrite);
                    if (fileStream != null)
                    {
                        rtn = true;
                    }
                    fileStream.Close();
                }
                catch
                {
                }

                return rtn;
            }
        }

        //
        // if FreshContent is true, source file modified since last sync'd with CurrentDevice
        //
        [XmlIgnore]
        public bool FreshContent
        {
            // Derived only from SyncStatus and not stored, which is why it is excluded from XML.
            get { return SyncStatus == ESyncStatus.Fresh; }
        }

        public ESyncStatus SyncStatus
        {
            get { return m_syncStatus; }
            set { m_syncStatus = value; }
        }

        /// <summary>
        /// Defaults to the moment the object is created, and is used only when the file can't be
        /// found on disk.
        /// </summary>
        private DateTime m_lastWriteDateTimeUtc = DateTime.UtcNow;
        //
        // get the file's last write time, update if file was recreated since lass time we accessed it
        //
        public DateTime LastWriteDateTimeUtc
        {
            get
            {
                // The real write time of an existing local file always wins, so a value given to
                // the setter only shows while the file is missing.
                if (File.Exists(m_localPath))
                {
                    return File.GetLastWriteTimeUtc(m_localPath);
                }
                return m_lastWriteDateTimeUtc;
            }
            set
            {
                m_lastWriteDateTimeUtc = value;
            }
        }

        //
        // Default constructor
        //
        public MediaFile()
        {
        }
        //
        // construct from file path
        //
        public MediaFile(string path, string url)
        {
            Uri uri = null;
            // Only paths starting with "http" in any letter case are tried as URIs. A path that
            // fails to parse leaves uri null and is then handled as a local path.
            if (path.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    uri = new Uri(path);
                }
                catch
                {
                }
            }
            // if it an http url and no url assigned, just use it as media.URL
            if (uri != null && url == null)
            {
                // A web address with no separate url argument becomes URL-only: the local path and
                // size stay unset, and the ID is the hash of the whole address.
                if (uri.Scheme == Uri.UriSchemeHttp ||
                    uri.Scheme == Uri.UriSchemeHttps)
                {
                    this.URL = path;
                    this.ID = path.GetHashCode().ToString(); 
                    return;
                }
            }
            // For a local file, the size is taken from the current device once, here. The ID is
            // the hash of the full path, which differs from the name-plus-length formula the ID
            // getter uses after a path change.
            m_localPath = path;
            this.URL = url;
            m_size = GetSrcFileLength();

            // result can change accross 32/64 bit modes, 
            // so don't count on it for media item ID in databse
            this.ID = path.GetHashCode().ToString();
        }
        public MediaFile(string path)
        : this(path, null)
        {
        }
        public string Name
        {
            get {
                // The name is taken once from the file name without its extension, so
                // "C:\m\Song.mp3" gives "Song". A later path change does not refresh a name that
                // is already cached.
                if (string.IsNullOrEmpty(m_name) &&
                    !string.IsNullOrEmpty(this.SrcFilePath))
                {
                    m_name = Path.GetFileNameWithoutExtension(this.SrcFilePath); 
                } 
                return m_name; 
            }
            set { m_name = value; }
        }
        //
        // do a quick check to see if file exists and return file size
        // assumes file does not change over time
        //
        public Int64 GetSrcFileLength()
        {
            // Both the ID formula and the Complete check depend on this device lookup, so their
            // results follow whichever device is current in MainForm.
            return MainForm.CurrentDevice.GetFileLength(this.SrcFilePath);
        }
        //
        // clone
        //
        public object Clone()
        {
            // Each field is a string, a number, an enum or a DateTime, so the shallow copy shares
            // no mutable state with the original.
            return this.MemberwiseClone();
        }
    }
    //
    // List of MediaFiles
    //
    [Serializable()]
    public class MediaFileCollection 
        : System.Collections.CollectionBase
    {
        /// <summary>
        /// A typed wrapper over CollectionBase, so items come back as MediaFile with no cast at the
        /// call site.
        /// </summary>
        public MediaFile this[int i]
        {
            get { return (MediaFile)List[i]; }
            set {List[i] = value;}
        }
        /// <summary>
        /// Returns the first entry whose path matches with case ignored, or null when none matches.
        /// Entries without a local path, such as URL-only files, are skipped.
        /// </summary>
        public MediaFile FindBySrcFilePath(string srcPath)
        {
            foreach (MediaFile mediaFile in this)
            {
                if (mediaFile.SrcFilePath != null && mediaFile.SrcFilePath.Equals(srcPath, StringComparison.OrdinalIgnoreCase))
                {
                    return mediaFile;
                }
            }
            return null;
        }
        /// <summary>
        /// Works like FindBySrcFilePath, but matches the URL, and skips entries that have no URL.
        /// </summary>
        public MediaFile FindByUrl(string url)
        {
            foreach (MediaFile mediaFile in this)
            {
                if (mediaFile.URL != null && mediaFile.URL.Equals(url, StringComparison.OrdinalIgnoreCase))
                {
                    return mediaFile;
                }
            }
            return null;
        }
        //
        // return the first file specification
        //
        public MediaFile Default
        {
            // Index 0 must exist, so reading or writing Default on an empty collection throws an
            // ArgumentOutOfRangeException from the underlying list.
            get{ return this[0]; }
            set {this[0] = value;}
        }
        public MediaFileCollection()
        {
        }
        //
        // initially create and populate collection with dummy objects of specific size
        //
        public MediaFileCollection(int size)
        {
            // Fills the list with empty MediaFile objects, so Default and other indexes below size
            // can be used at once.
            for (int i = 0; i < size; i++)
            {
                List.Add(new MediaFile());
            }
        }
        public int Add(MediaFile value)
        {
            return(List.Add(value));
        }
        public int IndexOf(MediaFile  value) 
        {
            return(List.IndexOf(value));
        }
        public void Insert(int index, MediaFile value) 
        {
            List.Insert(index, value);
        }
        public void Remove(MediaFile value) 
        {
            List.Remove(value);
        }
        public bool Contains(MediaFile value) 
        {
            return(List.Contains(value));
        }
    }
    [Serializable]
    public class LicenseInfo : ICloneable
    {
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(
                                    typeof(LicenseInfo));

        /// <summary>
        /// Not serialized, so a deserialized object starts with the flag false, and its first
        /// property read reloads the license data.
        /// </summary>
        [NonSerialized]
        private bool m_licenseInfoUpToDate;

        private string m_filePath = string.Empty;
        private bool m_isDRMProtected = false;
        private bool m_isAcquired = false;
        private MediaManager.Interfaces.LicenseRights m_licenseRights;
        private string m_contentDistributor = String.Empty;
        /// <summary>
        /// The begin and end defaults give open play and copy windows that every current time falls
        /// inside; UpdateLicenseInfo narrows them only when the license gives a positive date.
        /// </summary>
        private DateTime m_playBeginDateTime = DateTime.MinValue; 
        private DateTime m_playEndDateTime   = DateTime.MaxValue;
        private DateTime m_copyBeginDateTime = DateTime.MinValue; 
        private DateTime m_copyEndDateTime   = DateTime.MaxValue;

        //
        // Update information about MediaFile DRM license
        //
        public void UpdateLicenseInfo()
        {
            // License details can only be read when the license manager exists and the file is on
            // disk; otherwise the fallback branch below grants everything.
            if (MediaManager.WpdApi.PortableDevice.WMLicenseManager != null && File.Exists(m_filePath))
            {
                MediaManager.Interfaces.DRM_Result res =
                    MediaManager.WpdApi.PortableDevice.WMLicenseManager.IsDRMProtected(m_filePath,
                                                         out m_isDRMProtected);

                // The KID and distributor calls each get a 512-character buffer, passed together
                // with its size by reference.
                int buffSize = 512;
                StringBuilder sb = new StringBuilder(buffSize);
                res = MediaManager.WpdApi.PortableDevice.WMLicenseManager.GetKID(m_filePath, sb, ref buffSize);

                if (res == MediaManager.Interfaces.DRM_Result.DRM_SUCCESS)
                {
                    res =
                        MediaManager.WpdApi.PortableDevice.WMLicenseManager.GetRightsOnLicense_Ex(sb.ToString(),
                                                            out m_licenseRights);

                    if (res == MediaManager.Interfaces.DRM_Result.DRM_SUCCESS)
                    {
                        // If reading the rights fails, m_isAcquired keeps its earlier value, and
                        // the dates below are read only for an acquired license.
                        m_isAcquired = m_licenseRights.IsLicenseAcquired;
                    }
                    if (m_isAcquired)
                    {
                        // The license gives OLE Automation dates, and 0 or a negative value means
                        // no bound, so the default stays in place.
                        if (m_licenseRights.PlayBeginDateTime > 0)
                        {
                            m_playBeginDateTime =
                                DateTime.FromOADate(m_licenseRights.PlayBeginDateTime);
                        }
                        if (m_licenseRights.PlayEndDateTime > 0)
                        {
                            m_playEndDateTime =
                                DateTime.FromOADate(m_licenseRights.PlayEndDateTime);
                        }
                        if (m_licenseRights.CopyBeginDateTime > 0)
                        {
                            m_copyBeginDateTime =
                                DateTime.FromOADate(m_licenseRights.CopyBeginDateTime);
                        }
                        if (m_licenseRights.CopyEndDateTime > 0)
                        {
                            m_copyEndDateTime =
                                DateTime.FromOADate(m_licenseRights.CopyEndDateTime);
                        }
                        int buffSizeContentDistributor = 512;
                        StringBuilder sbCD = new StringBuilder(buffSizeContentDistributor);
                        res = MediaManager.WpdApi.PortableDevice.WMLicenseManager.GetContentDistributor(m_filePath, sbCD, ref buffSizeContentDistributor);
                        if (res == MediaManager.Interfaces.DRM_Result.DRM_SUCCESS)
                        {
                            m_contentDistributor = sbCD.ToString();

                        }
                        if (m_log.IsInfoEnabled)
                        {
                            m_log.InfoFormat("WMDRM file: '{0}' distributor:{1}", m_filePath, m_contentDistributor);
                            m_log.InfoFormat("WMDRM license play start:{0} end:{1} count:{2}", m_playBeginDateTime,
                                m_playEndDateTime, m_licenseRights.PlayCount);
                            m_log.InfoFormat("WMDRM license copy start:{0} end:{1} count:{2}", m_copyBeginDateTime,
                                m_copyEndDateTime, m_licenseRights.CopyCount);
                        }
                    }
                }
                else
                {
                    // When the key ID can't be read, play is allowed with count -1, which passes
                    // the "count != 0" test in IsPlayable as unlimited. The copy fields are left
                    // as they were.
                    m_licenseRights.IsPlayAllowed = true;
                    m_licenseRights.PlayCount = -1;
                }
            }
            else
            {
                // Without a license manager or the file, both play and copy are allowed with
                // unlimited counts.
                m_licenseRights.IsPlayAllowed = true;
                m_licenseRights.PlayCount = -1;
                m_licenseRights.IsCopyAllowed = true;
                m_licenseRights.CopyCount = -1;
            }
            // The data counts as current whatever the calls above returned, so a failed read is
            // not retried until something clears the flag.
            LicenseInfoUpToDate = true;
        }

        public bool IsAcquired
        {
            get
            {
                // This check-then-reload step opens every reading property except FilePath and
                // LicenseInfoUpToDate.
                if (!LicenseInfoUpToDate)
                {
                    UpdateLicenseInfo();
                }
                return m_isAcquired;
            }
            set
            {
                m_isAcquired = value;
            }
        }

        public string FilePath
        {
            get { return m_filePath; }
            set { m_filePath = value; }
        }

        public bool CopyToDeviceAllowed
        {
            get
            {
                if (!LicenseInfoUpToDate)
                {
                    UpdateLicenseInfo();
                }
                // An unprotected file can always be copied. A protected one needs the copy right,
                // a count other than 0 and the local time inside the inclusive window. For
                // example, count -1 or 3 passes, and 0 fails.
                return (!IsDRMProtected ||
                        (m_licenseRights.IsCopyAllowed &&
                        CopyCount != 0 &&
                        DateTime.Now >= m_copyBeginDateTime &&
                        DateTime.Now <= m_copyEndDateTime)
                        );
            }
        }

        public bool IsDRMProtected
        {
            get
            {
                if (!LicenseInfoUpToDate)
                {
                    UpdateLicenseInfo();
                }
                return m_isDRMProtected;
            }
            set
            {
                m_isDRMProtected = value;
            }
        }
        public int CopyCount
        {
            get
            {
                if (!LicenseInfoUpToDate)
                {
                    UpdateLicenseInfo();
                }
                return m_licenseRights.CopyCount;
            }
        }
        public DateTime CopyEndDateTime
        {
            get
            {
                if (!LicenseInfoUpToDate)
                {
                    UpdateLicenseInfo();
                }
                return m_copyEndDateTime;
            }
        }

        public bool LicenseInfoUpToDate
        {
            get
            {
                return m_licenseInfoUpToDate;
            }
            set
            {
                m_licenseInfoUpToDate = value;
            }
        }

        public bool IsPlayable
        {
            get
            {
                if (!LicenseInfoUpToDate)
                {
                    UpdateLicenseInfo();
                }
                // The same rule as CopyToDeviceAllowed, applied to the play right, play count and
                // play window.
                return (!IsDRMProtected ||
                        (m_licenseRights.IsPlayAllowed &&
                        PlayCount != 0 &&
                        DateTime.Now >= m_playBeginDateTime &&
                        DateTime.Now <= m_playEndDateTime)
                        );
            }
        }
        public int PlayCount
        {
            get
            {
                if (!LicenseInfoUpToDate)
                {
                    UpdateLicenseInfo();
                }
                return m_licenseRights.PlayCount;
            }
        }

        public string ContentDistributor
        {
            get
            {
                if (!LicenseInfoUpToDate)
                {
                    UpdateLicenseInfo();
                }
                return m_contentDistributor;
            }
        }
        //
        // Try to acquire a license so we can sync protected file
        // This could be improved by using the undocumented Windows Media Rights Manager Portable Device Services API
        //
        public void TryToUpdateLicense()
        {
            // Checks the cached flag directly without reloading, so it only acts when a license is
            // known not to be acquired.
            if (!m_isAcquired)
            {
                // Opens the file with its default shell handler, then marks the data stale so the
                // reload below reads the license again.
                Sony.MediaSoftware.Tools.ShellHelper.ShellExecute(
                            System.IntPtr.Zero,
                            Sony.MediaSoftware.Tools.ShellHelper.ShellVerb.OPEN,
                            this.m_filePath, "", "");
            
                this.LicenseInfoUpToDate = false;
                // Blocks the calling thread for one second before the reload; the handler may not
                // have finished by then.
                System.Threading.Thread.Sleep(1000);
                UpdateLicenseInfo();
            }
        }
        //
        // Clone object
        //
        public object Clone()
        {
            // The shallow copy also keeps LicenseInfoUpToDate, so the clone uses the copied
            // license data without reloading it.
            return this.MemberwiseClone();
        }
    }

    public class MediaItemNameCompare : System.Collections.IComparer 
    {
        int System.Collections.IComparer.Compare( Object x, Object y )  
        {
            // Both arguments must be MediaItem objects, or the casts throw. Folders always sort
            // before other items, and two folders fall through to the name and ID checks.
            if (x == y) return 0;
            int result;
            MediaItem a = (MediaItem)x;
            MediaItem b = (MediaItem)y;

            // folders always first
            if (a is MediaItemFolder || b is MediaItemFolder)
            {
                if (!(a is MediaItemFolder)) return 1;
                if (!(b is MediaItemFolder)) return -1;
            }
            result = 0;
            // Music items sort first by track number, so tracks 2 and 10 come out in that order
            // whatever their names.
            if (a is MediaItemMusic && b is MediaItemMusic)
            {
                result = ((MediaItemMusic)a).Track.CompareTo(
                         ((MediaItemMusic)b).Track);
            }
            if (result == 0) result = a.Name.CompareTo(b.Name);
            // The ID breaks ties between equal names, so two different items compare as equal only
            // if their IDs also match.
            if (result == 0) return a.ID.CompareTo(b.ID);

            return result;
        }
    }

    public class MediaItemFileNameCompare : System.Collections.IComparer 
    {
        int System.Collections.IComparer.Compare( Object x, Object y )  
        {
            if (x == y) return 0;
            int result;
            MediaItem a = (MediaItem)x;
            MediaItem b = (MediaItem)y;

            // Orders by source file name with string.CompareTo, which uses the current culture,
            // and then by ID when file names are equal.
            result = (a.SrcFileName.CompareTo(b.SrcFileName));
            if (result == 0) return a.ID.CompareTo(b.ID);

            return result;
        }

    }
    public class MediaItemIDHashCompare : System.Collections.IComparer 
    {
        int System.Collections.IComparer.Compare( Object x, Object y )  
        {
            if (x == y) return 0;
            int result;
            MediaItem a = (MediaItem)x;
            MediaItem b = (MediaItem)y;

            // Orders by the hash of each ID, not by the ID text, so the order is not alphabetical,
            // and two different IDs with equal hashes compare as equal.
            int av = a.ID.GetHashCode();
            int bv = b.ID.GetHashCode();
            result = av.CompareTo(bv);

            return result;
        }

    }
}
