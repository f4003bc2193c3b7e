/*
 * Refreshes one RSS feed in a background job. It maps each enclosure to a local video, music or
 * photo file under a folder named after the feed, and builds or re-imports a media item for it.
 * Each item gets artist, album, title, date, rating and thumbnail data and goes into the shared
 * item collection and the global library. DoProcess runs UpdateRssFeed, which then scans the three
 * feed folders for untracked files. When DownloadFiles is set, it queues missing fresh files for
 * download and recycles completed ones beyond the keep limit. Every add, sort and removal on
 * m_mediaItems takes a lock on it, and the work stops early once m_status leaves Inprogress.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Web;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net;
using Sony.MediaSoftware.Kernel;
using System.Net.Cache;

using MediaManager.GUI;
using MediaManager.Utils;
using static Sony.MediaSoftware.Tools.ShellHelper;

namespace MediaManager.Feeds
{
    /// <summary>
    /// Job that keeps one feed's media items in step with its RSS channel; the work runs in
    /// DoProcess on the job's thread at below-normal priority.
    /// </summary>
    public class UpdateFeedJob : JobBase
    {
        static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(UpdateFeedJob));

        /// <summary>
        /// Turns on the download and retention phase at the end of UpdateRssFeed; without it the
        /// job only builds items and never queues or recycles files.
        /// </summary>
        private bool m_downloadFiles;

        /// <summary>
        /// Used as the subfolder name under the video, music and photo feed folders, so it is only
        /// ever set through the RssTitle setter, which cleans it for the file system.
        /// </summary>
        private string m_rssTitle;
        private string m_rssUrl;

        /// <summary>
        /// Replaced on every fetch; null after a failed fetch, in which case UpdateRssFeed
        /// processes no items and DoProcess stops before its second pass.
        /// </summary>
        private RSS.RssChannel m_rssChannel;
        /// <summary>
        /// Cache manager instance taken in the constructor; it supplies both the parsed channel and
        /// the redirect lookups for enclosure URLs.
        /// </summary>
        private RSS.RssCacheMgr m_rssCacheMgr;
        /// <summary>
        /// Never null after the constructor. Locked while items are added, sorted or removed.
        /// </summary>
        private MediaItemCollection m_mediaItems;

        private DownloadMgr m_downloadMgr;

        /// <summary>
        /// High-water mark of item publish times from the last completed feed loop. At MinValue
        /// every item already published counts as pre-fresh on the first run.
        /// </summary>
        private DateTime m_lastTimeRefreshed = DateTime.MinValue;

        /// <summary>
        /// Caps how many downloads one run queues; the default of 1 queues at most one new file per
        /// refresh.
        /// </summary>
        private int m_maxItemsToDownload = 1;
        /// <summary>
        /// Number of completed files kept before older, non-fresh ones become candidates for
        /// recycling.
        /// </summary>
        private int m_maxItemsToKeep = 10000;

        /// <summary>
        /// When false, the download phase queues nothing but still applies the keep limit.
        /// </summary>
        private bool m_automaticallySyncFreshContent = true;

        /// <summary>
        /// Passed as the second argument of GetFeed and to both redirect lookups.
        /// </summary>
        private bool m_forceRssDownload;
        /// <summary>
        /// Passed as the third argument of GetFeed; when set, DoProcess also fetches the feed a
        /// second time with both flags off.
        /// </summary>
        private bool m_forceCacheUse;

        public RSS.RssChannel RssChannel
        {
            get { return m_rssChannel; }
            set { m_rssChannel = value; }
        }

        public string RssTitle
        {
            get { return m_rssTitle; }
            // A null or empty value is ignored and the previous title stays, so a feed with no
            // usable title keeps whatever name it had.
            set
            {
                if ((value != null) && (value.Length > 0))
                {
                    // The validated path is then stripped of illegal characters, so the stored
                    // title is safe to use as a single folder name.
                    m_rssTitle = FileSystemUtils.ValidateFilePath(value);
                    m_rssTitle = FileSystemUtils.StripIllegalChars(m_rssTitle);
                }
            }
        }

        public string RssUrl
        {
            get { return m_rssUrl; }
        }

        public bool DownloadFiles
        {
            get { return m_downloadFiles; }
            set { m_downloadFiles = value; }
        }

        public DateTime LastTimeRefreshed
        {
            get { return m_lastTimeRefreshed; }
            set { m_lastTimeRefreshed = value; }
        }

        public int MaxItemsToDownload
        {
            get { return m_maxItemsToDownload; }
            set { m_maxItemsToDownload = value; }
        }

        public int MaxItemsToKeep
        {
            get { return m_maxItemsToKeep; }
            set { m_maxItemsToKeep = value; }
        }

        public bool AutomaticallySyncFreshContent
        {
            get { return m_automaticallySyncFreshContent; }
            set { m_automaticallySyncFreshContent = value; }
        }

        public bool ForceRssDownload
        {
            get { return m_forceRssDownload; }
            set { m_forceRssDownload = value; }
        }

        public bool ForceCacheUse
        {
            get { return m_forceCacheUse; }
            set { m_forceCacheUse = value; }
        }


        /// <summary>
        /// A null collection is replaced by an empty one, so later code can lock and add without a
        /// null check. The title goes through the property setter to be cleaned. Progress is
        /// reported every half second.
        /// </summary>
        public UpdateFeedJob(string idStr, MediaItemCollection mediaItems, string rssUrl, 
                             string rssTitle, DownloadMgr dlmgr)
            : base(idStr)
        {
            m_mediaItems = mediaItems;
            if (m_mediaItems == null) { m_mediaItems = new MediaItemCollection(); }
            m_rssUrl = rssUrl;
            RssTitle = rssTitle;
            m_downloadMgr = dlmgr;

            m_rssCacheMgr = RSS.RssCacheMgr.Instance;

            Priority = ThreadPriority.BelowNormal;

            ProgressTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Replaces each character that Path.GetInvalidFileNameChars lists with an underscore; for
        /// example "a:b?.mp3" becomes "a_b_.mp3". Null or empty input comes back unchanged.
        /// </summary>
        private static string ToFileName(string name)
        {
            if (String.IsNullOrEmpty(name)) { return name; }

            char[] invalid = System.IO.Path.GetInvalidFileNameChars();
            char[] chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalid, chars[i]) >= 0)
                {
                    chars[i] = '_';
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// Imports every file in folderPath that no MediaFile in the collection already points to,
        /// so files added by hand or left from earlier runs show up as items. A missing folder does
        /// nothing. Any exception logs a warning and ends the scan for that folder.
        /// </summary>
        private void AddMediaFiles(string folderPath)
        {
            try
            {
                if (!Directory.Exists(folderPath)) { return; }

                string[] files = Directory.GetFiles(folderPath);
                bool fileInList;

                MediaItem mediaItem = null;

                foreach (string file in files)
                {
                    // Stops mid-scan when the job is no longer in progress, leaving files seen so
                    // far imported.
                    if (m_status != EJobStatus.Inprogress) { return; }

                    // Files marked hidden or system are skipped, which keeps the hidden folder.jpg
                    // written by UpdateRssFeed out of the collection.
                    if ((File.GetAttributes(file) & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                    {
                        //Check to see if the filepath exist in the media items
                        fileInList = false;
                        // Linear search over every file of every item; the match is an exact,
                        // case-sensitive string comparison of SrcFilePath.
                        foreach (MediaItem item in m_mediaItems)
                        {
                            foreach (MediaFile mediaFile in item.MediaFiles)
                            {
                                if (mediaFile.SrcFilePath.Equals(file))
                                {
                                    fileInList = true;
                                    break;
                                }
                            }

                            if (fileInList)
                            {
                                break;
                            }
                        }

                        if (!fileInList)
                        {
                            // Non-music files are always imported; music files only while music
                            // features are enabled.
                            if (!MediaFile.IsMusicFile(file) || AppState.State.MusicFeaturesEnabled)
                            {
                                mediaItem = MediaItem.Import(file, true);
                                if (mediaItem != null)
                                {
                                    lock (m_mediaItems)
                                    {
                                        m_mediaItems.Add(mediaItem);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_log.Warn(ex.Message);
            }
        }

        public void UpdateRssFeed()
        {
            try
            {
                //Get the updated RSS feed
                m_rssChannel = (RSS.RssChannel)m_rssCacheMgr.GetFeed(new Uri(m_rssUrl), ForceRssDownload, ForceCacheUse);

                // A channel title overrides the configured one, which changes the folders used for
                // new files below and for the scans in AddMediaFiles.
                if ((m_rssChannel != null) && (m_rssChannel.Title != null) && (m_rssChannel.Title.Length > 0))
                {
                    RssTitle = m_rssChannel.Title;
                }

                // Starts at -1 and rises once per enclosure. Progress is computed from it before
                // each item. With 5 items of one enclosure each, the third item shows 1 * 100 / 4
                // = 25 percent.
                int files_downloaded = -1;
                // Raised to the newest publish time seen and saved to LastTimeRefreshed only after
                // the whole loop. An early return on cancellation skips that save, the folder
                // scans and the download phase.
                DateTime max_time_refreshed = LastTimeRefreshed;

                // A channel rated above the threshold gets no items processed, but the folder
                // scans and the download phase below still run.
                if ((m_rssChannel != null) && (m_rssChannel.RatingEnum <= AppState.State.FeedRatingThreshold))
                {
                    //find all of the media files from the RSS
                    foreach (RSS.RssItem item in m_rssChannel.Items)
                    {
                        MediaItem mediaItem = null;
                        MediaFile mediaFile = null;

                        string folder = null;
                        string fileName = null;

                        // Cancellation check once per item; returns out of UpdateRssFeed entirely.
                        if (m_status != EJobStatus.Inprogress) { return; }

                        // ProgressPercentage is only computed when a handler is attached.
                        if (ProgressHandler != null)
                        {
                            ProgressPercentage = files_downloaded * 100.0f / (m_rssChannel.Items.Count - 1);
                            ProgressUpdate();
                        }

                        // An undated item takes the channel's publish time. This affects both the
                        // high-water mark and the freshness test below.
                        if (item.PubDateTime == DateTime.MinValue)
                        {
                            item.PubDateTime = m_rssChannel.PubDateTime;
                        }

                        DateTime pubTime = item.PubDateTime;
                        if (pubTime > max_time_refreshed) { max_time_refreshed = pubTime; }

                        // Only items with enclosures that are not blocked and are rated at or
                        // below the threshold produce media items.
                        if (item.EnclosureSpecified && !item.Blocked &&
                            (item.RatingEnum <= AppState.State.FeedRatingThreshold))
                        {
                            for (int enclosure_index = 0; enclosure_index < item.Enclosures.Count; enclosure_index++)
                            {
                                // Counted before any check, so enclosures skipped later still
                                // advance progress.
                                files_downloaded++;

                                try
                                {
                                    mediaItem = null;
                                    mediaFile = null;

                                    RSS.RssEnclosure enclosure = item[enclosure_index];

                                    // Pre-fresh means published at or after the previous refresh
                                    // and not in the future. With a last refresh at 10:00 and the
                                    // time now 12:00, an item at 11:00 is pre-fresh and one at
                                    // 13:00 is not. LastTimeRefreshed still holds the old value
                                    // here.
                                    bool isPreFresh = (pubTime >= LastTimeRefreshed) && (DateTime.UtcNow >= pubTime);

                                    string type = enclosure.Type;

                                    Uri url = null;
                                    // An enclosure URL that is not absolute is resolved against
                                    // the feed URL.
                                    try
                                    {
                                        url = new Uri(enclosure.Url);
                                    }
                                    catch
                                    {
                                        Uri url2 = new Uri(m_rssUrl);
                                        url = new Uri(url2, enclosure.Url);
                                    }
                                    // LocalPath excludes the query string, so a path ending in
                                    // show.mp3 gives "show.mp3"; a path ending in a slash gives an
                                    // empty name.
                                    fileName = System.IO.Path.GetFileName(url.LocalPath);

                                    // Without a name from the URL, the item title is used, and
                                    // failing that the feed URL's hash in hex.
                                    if (String.IsNullOrEmpty(fileName))
                                    {
                                        if (!String.IsNullOrEmpty(item.Title))
                                        {
                                            fileName = item.Title;
                                        }
                                        else
                                        {
                                            fileName = m_rssUrl.GetHashCode().ToString("X");
                                        }
                                    }

                                    try
                                    {
                                        // Only the file name part of the cached redirect target is
                                        // used. An empty result means the enclosure could not be
                                        // resolved, and the continue skips it.
                                        string filePath = m_rssCacheMgr.GetRedirectFilePath(url.ToString(), ForceRssDownload);
                                        if (!String.IsNullOrEmpty(filePath))
                                        {
                                            filePath = System.IO.Path.GetFileName(filePath);

                                            string redirUrlStr = m_rssCacheMgr.GetRedirectUrl(url.ToString(), ForceRssDownload);
                                            bool redirectResolved = false;
                                            if (!String.IsNullOrEmpty(filePath))
                                            {
                                                //It seems that enclosures aren't intgerity check like the rest of the contents
                                                //there are times when these enclosures that are broken and they must be redirects not availble anymore
                                                //we can ensure that at least the redirect is a media file and grab its contents and that so its not black
                                                if (MediaFile.IsVideoFile(filePath) || MediaFile.IsMusicFile(filePath) || MediaFile.IsPhotoFile(filePath))
                                                {
                                                    fileName = filePath;
                                                    enclosure.Url = redirUrlStr;
                                                    redirectResolved = true;
                                                }
                                            }

                                            // Falls back to the last segment of the redirect URL,
                                            // and takes it only if its extension is a media type.
                                            // Otherwise the name from the original URL stays.
                                            if (!redirectResolved)
                                            {
                                                // A null or malformed redirect URL throws here and
                                                // is caught below. The current file name is kept,
                                                // and processing of the enclosure carries on.
                                                Uri redirURI = new Uri(redirUrlStr);
                                                filePath = System.IO.Path.GetFileName(redirURI.LocalPath);

                                                if (!String.IsNullOrEmpty(filePath) && (MediaFile.IsVideoFile(filePath) || MediaFile.IsMusicFile(filePath) || MediaFile.IsPhotoFile(filePath)))
                                                {
                                                    fileName = filePath;
                                                    enclosure.Url = redirUrlStr;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            m_log.WarnFormat("Cannot resolve enclosure URL '{0}'", url.ToString());
                                            continue;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        m_log.Warn(e.Message);
                                    }

                                    // The MIME subtype becomes the extension, but only for names
                                    // that lack one; "show" with type "video/mp4" becomes
                                    // "show.mp4".
                                    string ext = String.Empty;
                                    if (!String.IsNullOrEmpty(type))
                                    {
                                        ext = type.Substring(type.IndexOf('/') + 1);
                                        if (String.IsNullOrEmpty(System.IO.Path.GetExtension(fileName)))
                                        {
                                            fileName = System.IO.Path.ChangeExtension(fileName, ext);
                                        }
                                    }

                                    // Cleaned after the extension is added, so the combined name
                                    // is what gets checked for invalid characters.
                                    fileName = ToFileName(fileName);

                                    // Set by whichever category branch claims the enclosure. The
                                    // branches are tried in order video, music, photo, and each
                                    // later one runs only if none before it matched.
                                    bool isMediaFile = false;

                                    // The video branch is skipped when the MIME type names image
                                    // or audio. The matches are case-sensitive, and a null type
                                    // lets all three branches be tried by extension.
                                    if ((type == null) || ((type.IndexOf("image") == -1) && (type.IndexOf("audio") == -1)))
                                    {
                                        if (MediaFile.IsVideoFile(fileName))
                                        {
                                            // Target path is VideoFolder, then the feed title,
                                            // then the file name.
                                            folder = System.IO.Path.Combine(FeedViewCtrl.VideoFolder, RssTitle);
                                            fileName = System.IO.Path.Combine(folder, fileName);
                                            fileName = FileSystemUtils.ValidateFilePath(fileName);

                                            // A file already on disk is re-imported. If the feed
                                            // item is newer than the file and pre-fresh, it is
                                            // marked Fresh and the old file goes to the recycle
                                            // bin. The missing file then lets the download phase
                                            // queue it again.
                                            if (File.Exists(fileName))
                                            {
                                                mediaItem = MediaItem.Import(fileName);
                                                if (mediaItem != null)
                                                {
                                                    mediaFile = mediaItem.MediaFiles.Default;
                                                    mediaFile.URL = enclosure.Url;

                                                    if (pubTime > mediaFile.LastWriteDateTimeUtc)
                                                    {
                                                        if (isPreFresh)
                                                        {
                                                            mediaFile.SyncStatus = ESyncStatus.Fresh;
                                                            try
                                                            {
                                                                Recycle.RecycleFile(fileName);
                                                            }
#pragma warning disable 0168 // variable declared but not used
                                                            catch (Exception e) { }
#pragma warning restore 0168 // variable declared but not used
                                                        }
                                                    }
                                                }
                                            }

                                            // Also reached when Import returns null for an
                                            // existing file. A new item starts as Fresh if
                                            // pre-fresh, otherwise NoSync, with runtime from the
                                            // feed's duration.
                                            if (mediaItem == null)
                                            {
                                                mediaItem = new MediaItemVideo();
                                                mediaFile = new MediaFile(fileName, enclosure.Url);
                                                mediaFile.Size = enclosure.Length;
                                                mediaFile.SyncStatus = isPreFresh ? ESyncStatus.Fresh : ESyncStatus.NoSync;
                                                mediaItem.MediaFiles.Add(mediaFile);
                                                mediaItem.Runtime = (int)item.Duration.TotalSeconds;
                                                mediaItem.ArePropertiesUpToDate = true;
                                            }
                                            isMediaFile = true;
                                        }
                                    }

                                    // The music branch runs only when video did not match and the
                                    // MIME type does not name video. Music also needs music
                                    // features enabled.
                                    if (!isMediaFile && ((type == null) || (type.IndexOf("video") == -1)))
                                    {
                                        if (MediaFile.IsMusicFile(fileName) && AppState.State.MusicFeaturesEnabled)
                                        {
                                            folder = System.IO.Path.Combine(FeedViewCtrl.MusicFolder, RssTitle);

                                            try
                                            {
                                                // Creates the music folder and writes the channel
                                                // image once as a hidden folder.jpg. Any failure
                                                // here is ignored so that the enclosure still gets
                                                // an item.
                                                if (!Directory.Exists(folder))
                                                {
                                                    Directory.CreateDirectory(folder);
                                                }

                                                string folderJpg = System.IO.Path.Combine(folder, "folder.jpg");
                                                folderJpg = FileSystemUtils.ValidateFilePath(folderJpg);

                                                if (!File.Exists(folderJpg))
                                                {
                                                    //download the main episodic image
                                                    if ((m_rssChannel.Image != null) && !String.IsNullOrEmpty(m_rssChannel.Image.ImageFilePath))
                                                    {
                                                        // Saved as JPEG whatever the source image format is.
                                                        m_rssChannel.Image.Image.Save(folderJpg, ImageFormat.Jpeg);
                                                        File.SetAttributes(folderJpg, File.GetAttributes(folderJpg) | FileAttributes.Hidden);
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                                //Do nothing here
                                            }

                                            fileName = System.IO.Path.Combine(folder, fileName);
                                            fileName = FileSystemUtils.ValidateFilePath(fileName);

                                            // Same re-import and freshness handling as the video
                                            // branch.
                                            if (File.Exists(fileName))
                                            {
                                                mediaItem = MediaItem.Import(fileName);
                                                if (mediaItem != null)
                                                {
                                                    mediaFile = mediaItem.MediaFiles.Default;
                                                    mediaFile.URL = enclosure.Url;

                                                    if (pubTime > mediaFile.LastWriteDateTimeUtc)
                                                    {
                                                        if (isPreFresh)
                                                        {
                                                            mediaFile.SyncStatus = ESyncStatus.Fresh;
                                                            try
                                                            {
                                                                Recycle.RecycleFile(fileName);
                                                            }
#pragma warning disable 0168 // variable declared but not used
                                                            catch (Exception e) { }
#pragma warning restore 0168 // variable declared but not used
                                                        }
                                                    }
                                                }
                                            }

                                            // New music items get the feed duration as runtime,
                                            // like video items.
                                            if (mediaItem == null)
                                            {
                                                mediaItem = new MediaItemMusic();
                                                mediaFile = new MediaFile(fileName, enclosure.Url);
                                                mediaFile.Size = enclosure.Length;
                                                mediaFile.SyncStatus = isPreFresh ? ESyncStatus.Fresh : ESyncStatus.NoSync;
                                                mediaItem.MediaFiles.Add(mediaFile);
                                                mediaItem.Runtime = (int)item.Duration.TotalSeconds;
                                                mediaItem.ArePropertiesUpToDate = true;
                                            }
                                            isMediaFile = true;
                                        }
                                    }

                                    // The photo branch has the same MIME guard as music. New photo
                                    // items get no runtime and are not marked as up to date.
                                    if (!isMediaFile && ((type == null) || (type.IndexOf("video") == -1)))
                                    {
                                        if (MediaFile.IsPhotoFile(fileName))
                                        {
                                            folder = System.IO.Path.Combine(FeedViewCtrl.PhotoFolder, RssTitle);
                                            fileName = System.IO.Path.Combine(folder, fileName);
                                            fileName = FileSystemUtils.ValidateFilePath(fileName);

                                            if (File.Exists(fileName))
                                            {
                                                mediaItem = MediaItem.Import(fileName);

                                                if (mediaItem != null)
                                                {
                                                    mediaFile = mediaItem.MediaFiles.Default;
                                                    mediaFile.URL = enclosure.Url;

                                                    if (pubTime > mediaFile.LastWriteDateTimeUtc)
                                                    {
                                                        if (isPreFresh)
                                                        {
                                                            mediaFile.SyncStatus = ESyncStatus.Fresh;
                                                            try
                                                            {
                                                                Recycle.RecycleFile(fileName);
                                                            }
#pragma warning disable 0168 // variable declared but not used
                                                            catch (Exception e) { }
#pragma warning restore 0168 // variable declared but not used
                                                        }
                                                    }
                                                }
                                            }

                                            if (mediaItem == null)
                                            {
                                                mediaItem = new MediaItemPhoto();
                                                mediaFile = new MediaFile(fileName, enclosure.Url);
                                                mediaFile.Size = enclosure.Length;
                                                mediaFile.SyncStatus = isPreFresh ? ESyncStatus.Fresh : ESyncStatus.NoSync;
                                                mediaItem.MediaFiles.Add(mediaFile);
                                            }
                                            isMediaFile = true;
                                        }
                                    }

                                    // An enclosure no branch claimed is skipped without an item;
                                    // its progress count has already been taken.
                                    if (!isMediaFile)
                                    {
                                        continue;
                                    }
                                }
                                catch (Exception exc)
                                {
                                    m_log.Error(exc.Message, exc);
                                }

                                // Artist defaults to the localized "Podcast" label and is then
                                // overridden, in order of preference, by creator, author, then the
                                // channel's managing editor. Line breaks are removed.
                                if (mediaItem != null)
                                {
                                    mediaItem.Artist = ResourceMgr.Main.Localized("Podcast");
                                    if (!String.IsNullOrEmpty(item.Creator))
                                    {
                                        mediaItem.Artist = item.Creator.Replace(Environment.NewLine, "");
                                    }
                                    else if (!String.IsNullOrEmpty(item.Author))
                                    {
                                        mediaItem.Artist = item.Author.Replace(Environment.NewLine, "");
                                    }
                                    else if (!String.IsNullOrEmpty(RssChannel.ManagingEditor))
                                    {
                                        mediaItem.Artist = RssChannel.ManagingEditor.Replace(Environment.NewLine, "");
                                    }

                                    // Video items take the channel title as series title; other
                                    // items take it as album only when they have none.
                                    if (!String.IsNullOrEmpty(RssChannel.Title))
                                    {
                                        if (mediaItem is MediaItemVideo)
                                        {
                                            ((MediaItemVideo)mediaItem).SeriesTitle = RssChannel.Title.Replace(Environment.NewLine, "");
                                        }
                                        else if (String.IsNullOrEmpty(mediaItem.Album))
                                        {
                                            mediaItem.Album = RssChannel.Title.Replace(Environment.NewLine, "");
                                        }
                                    }

                                    // The title comes from the feed item first, then from the
                                    // imported file's own title, then from its source file name.
                                    // Name always copies the final title.
                                    if (!String.IsNullOrEmpty(item.Title))
                                    {
                                        mediaItem.Title = item.Title.Replace(Environment.NewLine, "");
                                    }
                                    else if (String.IsNullOrEmpty(mediaItem.Title))
                                    {
                                        mediaItem.Title = mediaItem.SrcFileName;
                                    }
                                    mediaItem.Name = mediaItem.Title;

                                    // PubDateTime was already replaced by the channel time above,
                                    // so MinValue here means neither the item nor the channel had
                                    // a date.
                                    if (item.PubDateTime != DateTime.MinValue)
                                    {
                                        mediaItem.LastModifyDateUtc = item.PubDateTime;
                                    }
                                    else
                                    {
                                        mediaItem.LastModifyDateUtc = DateTime.MinValue;
                                    }

                                    // An unrated item inherits the channel's rating.
                                    if (item.RatingEnum == ERating.ERating_None)
                                    {
                                        mediaItem.Rating = m_rssChannel.RatingEnum;
                                    }
                                    else
                                    {
                                        mediaItem.Rating = item.RatingEnum;
                                    }


                                    // A thumbnail given in the feed is cached under
                                    // ThumbnailImageCachePath and only downloaded when the cached
                                    // file is missing. Properties count as up to date only if the
                                    // file exists afterwards.
                                    if (String.IsNullOrEmpty(mediaItem.ThumbFile) && (item.Media_Thumbnail != null) && !String.IsNullOrEmpty(item.Media_Thumbnail.Url))
                                    {
                                        try
                                        {
                                            Uri uri = new Uri(item.Media_Thumbnail.Url);
                                            // The name is the hex hash of the item ID plus the
                                            // extension of the thumbnail URL path; a hash of 1A2B
                                            // with a path ending in .jpg gives "1A2B.jpg".
                                            mediaItem.ThumbFile = System.IO.Path.Combine(AppConsts.ThumbnailImageCachePath,
                                                                                         mediaItem.ID.GetHashCode().ToString("X") +
                                                                                         System.IO.Path.GetExtension(uri.LocalPath));
                                            bool thumb_exists = File.Exists(mediaItem.ThumbFile);

                                            if (!thumb_exists)
                                            {
                                                using (var client = new WebClient())
                                                {
                                                    // Some feed servers will error out because of unsupported caching directives in the RSS file. So disable the caching of the Thumbnails
                                                    client.CachePolicy = new RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Revalidate);
                                                    client.DownloadFile(uri, mediaItem.ThumbFile);
                                                }
                                            }
                                            if (File.Exists(mediaItem.ThumbFile))
                                            {
                                                mediaItem.ArePropertiesUpToDate = true;
                                            }
                                        }
                                        catch (Exception thumbExc)
                                        {
                                            m_log.Warn(thumbExc.Message, thumbExc);
                                        }
                                    }
                                    else if (String.IsNullOrEmpty(mediaItem.ThumbFile) && mediaItem is MediaItemVideo)
                                    {
                                        try
                                        {
                                            if ((m_rssChannel.Image != null) && !String.IsNullOrEmpty(m_rssChannel.Image.ImageFilePath) && File.Exists(m_rssChannel.Image.ImageFilePath))
                                            {
                                                MediaItemVideo video = mediaItem as MediaItemVideo;
                                                video.ThumbFile = m_rssChannel.Image.ImageFilePath;
                                            }
                                        }
                                        catch (Exception thumbExc)
                                        {
                                            m_log.Warn(thumbExc.Message);
                                        }
                                    }
                                }

                                // Added to both the collection and the global library under the
                                // collection lock, and only while the job is still in progress.
                                if (m_mediaItems != null)
                                {
                                    lock (m_mediaItems)
                                    {
                                        if ((mediaItem != null) && (m_status == EJobStatus.Inprogress))
                                        {
                                            m_mediaItems.Add(mediaItem);
                                            MediaItem.Library.Add(mediaItem);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Stored only when the loop ran to the end without a cancellation return.
                LastTimeRefreshed = max_time_refreshed;


                // Runs after the feed loop, so the SrcFilePath comparison in AddMediaFiles sees
                // the items the loop just added.
                AddMediaFiles(System.IO.Path.Combine(FeedViewCtrl.MusicFolder, RssTitle));
                AddMediaFiles(System.IO.Path.Combine(FeedViewCtrl.VideoFolder, RssTitle));
                AddMediaFiles(System.IO.Path.Combine(FeedViewCtrl.PhotoFolder, RssTitle));

                if ((m_mediaItems != null) && DownloadFiles)
                {
                    lock (m_mediaItems)
                    {
                        // Sorted with MediaItemDateCompare and then reversed. The loops below
                        // treat lower indexes as the ones to keep.
                        m_mediaItems.Sort(new MediaItemDateCompare());
                        m_mediaItems.Reverse();
                    }

                    int itemsDownloaded = 0;
                    int itemsKept = 0;
                    // Starting at the last index means no item is marked for removal yet.
                    int firstToRemove = m_mediaItems.Count - 1;

                    int ctr = 0;
                    for (ctr = 0; ctr < m_mediaItems.Count; ctr++)
                    {
                        MediaFile mediaFile = m_mediaItems[ctr].MediaFiles.Default;

                        // A download is queued while under the per-run limit, with auto-sync on,
                        // for fresh content whose file is missing. The URL serves as both
                        // arguments ahead of the target path.
                        if ((itemsDownloaded < MaxItemsToDownload) && AutomaticallySyncFreshContent && mediaFile.FreshContent && !File.Exists(mediaFile.SrcFilePath))
                        {
                            itemsDownloaded++;
                            m_downloadMgr.Add(mediaFile.URL, mediaFile.URL, mediaFile.SrcFilePath);
                        }

                        else if (mediaFile.Complete)
                        {
                            // Only complete files count toward the keep limit. The index where the
                            // count first reaches MaxItemsToKeep becomes the boundary. With a
                            // limit of 3 and complete files at indexes 0, 2, 4 and 5 of 7, the
                            // boundary is 4, so indexes 5 and 6 are candidates.
                            itemsKept++;

                            if ((itemsKept >= MaxItemsToKeep) && (firstToRemove >= m_mediaItems.Count - 1))
                            {
                                firstToRemove = ctr;
                            }
                        }
                    }

                    // Walks backward so that RemoveAt does not shift items still to be visited.
                    // Index 0 can never lie above the boundary.
                    ctr = m_mediaItems.Count - 1;
                    for (; ctr > 0; ctr--)
                    {
                        MediaFile mediaFile = m_mediaItems[ctr].MediaFiles.Default;
                        if (ctr > firstToRemove)
                        {
                            // A candidate is removed and recycled only if it is not fresh, is
                            // available, and is in no job queue. Errors are ignored. The item is
                            // removed from the collection only; MediaItem.Library is left as it
                            // is.
                            if (!mediaFile.FreshContent)
                            {
                                try
                                {
                                    if (mediaFile.Available && !MainForm.Current.JobQueueCtrl.IsSourceFileInAnyJobQueue(mediaFile))
                                    {
                                        lock (m_mediaItems)
                                        {
                                            m_mediaItems.RemoveAt(ctr);
                                        }
                                        Recycle.RecycleFile(mediaFile.SrcFilePath);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    // Starts queued downloads once the whole list has been processed.
                    m_downloadMgr.StartTopJobs();
                }
            }
            catch (Exception exc)
            {
                m_log.Error(exc.Message, exc);
            }
        }

        public override void DoProcess()
        {
            // A job no longer in progress does nothing; the initial progress report tells
            // listeners the work has started.
            if (m_status != EJobStatus.Inprogress) { return; }

            ProgressUpdate();
            UpdateRssFeed();

            // With ForceCacheUse set, the first pass runs on the cached feed. The feed is then
            // fetched without the cache flags, and the whole update runs again only if that copy
            // has a newer publish date. A failed fetch leaves no channel and nothing to compare.
            if (m_rssChannel == null) { return; }
            // Captured after the first pass, so it reflects the channel that pass used.
            DateTime pubtime = m_rssChannel.PubDateTime;
            if (ForceCacheUse)
            {
                m_rssChannel = (RSS.RssChannel)m_rssCacheMgr.GetFeed(new Uri(m_rssUrl), false, false);
                if (m_rssChannel != null && m_rssChannel.PubDateTime > pubtime)
                {
                    UpdateRssFeed();
                }
            }
        }
    }
}
