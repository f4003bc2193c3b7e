/*
 * Runs as a background job that collects media items into a shared MediaItemCollection and then
 * fills in their details. DoProcess sends each non-empty path through AddItemsInFolder, which adds
 * files and either recurses into subfolders or adds them as folder items; a path that is a file is
 * read as a playlist. UpdateMediaItems then works on a snapshot of the collection. Every loop
 * checks m_status before each step, so a job whose status leaves Inprogress ends at the next item.
 * Import failures are logged and skipped rather than ending the job, and the collection is locked
 * for each add and for the snapshot copy.
 */
using System;
using System.IO;
using System.Windows.Forms;
using log4net;

namespace MediaManager
{
    /// <summary>
    /// Fills a view's item list in the background: imports the files of the given extensions
    /// (and the subfolders) of each folder path, or the entries of a playlist path, keeps those of
    /// the target type, then reads their metadata and thumbnails (UpdateMediaItems).
    /// </summary>
    public class AddMediaItemWorker : JobBase
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(AddMediaItemWorker));

        protected string[] m_folderPaths;
        protected string[] m_fileExts;
        protected MediaItemCollection m_mediaItems;
        protected Type m_targetType;
        protected bool m_recurseIntoFolders;

        /// <summary>
        /// Null path or extension arrays become empty ones, and a null target type becomes
        /// MediaItem. The job name is the paths joined with AppConsts.ConcatPathSep.
        /// </summary>
        public AddMediaItemWorker(string[] folderPaths, string[] fileExts, MediaItemCollection mediaItems, Type targetType, bool recurseIntoFolders)
            : base(String.Join(AppConsts.ConcatPathSep, folderPaths ?? new string[0]))
        {
            m_folderPaths = folderPaths ?? new string[0];
            m_fileExts = fileExts ?? new string[0];
            m_mediaItems = mediaItems;
            m_targetType = targetType ?? typeof(MediaItem);
            m_recurseIntoFolders = recurseIntoFolders;
            Priority = System.Threading.ThreadPriority.BelowNormal;
        }

        public string[] FolderPaths
        {
            get { return m_folderPaths; }
        }

        /// <summary>
        /// An empty list accepts every file. Otherwise the lowercased extension, dot included, must
        /// match an entry exactly: ".jpg" matches "A.JPG", but an entry "jpg" matches nothing.
        /// </summary>
        private bool WantsFile(string file)
        {
            if (m_fileExts.Length == 0)
                return true;
            return Array.IndexOf(m_fileExts, Path.GetExtension(file).ToLower()) >= 0;
        }

        private void AddItem(MediaItem item)
        {
            lock (m_mediaItems)
            {
                m_mediaItems.Add(item);
            }
        }

        protected bool AddItemsInFolder(string folderPath)
        {
            bool added = false;
            if (Directory.Exists(folderPath))
            {
                // Without recursion each visible subfolder is listed as an item itself, and only
                // when Import returns a MediaItemFolder.
                if (!m_recurseIntoFolders)
                {
                    foreach (string folder in Directory.GetDirectories(folderPath))
                    {
                        if (m_status != EJobStatus.Inprogress)
                            return added;
                        // The entry is skipped when either the Hidden or the System flag is set.
                        if ((File.GetAttributes(folder) & (FileAttributes.Hidden | FileAttributes.System)) != 0)
                            continue;
                        ProgressUpdate();
                        MediaItem item = null;
                        try { item = MediaItem.Import(folder); }
                        catch (Exception e) { m_log.Warn(e.Message); }
                        if (item is MediaItemFolder && m_status == EJobStatus.Inprogress)
                        {
                            AddItem(item);
                            added = true;
                        }
                    }
                }

                // A folder whose files can't be listed is logged and treated as having none, and
                // the method carries on with subfolders.
                string[] files = new string[0];
                try { files = Directory.GetFiles(folderPath); }
                catch (Exception e) { m_log.Warn(e.Message); }
                foreach (string file in files)
                {
                    if (m_status != EJobStatus.Inprogress)
                        return added;
                    if (!WantsFile(file))
                        continue;
                    if ((File.GetAttributes(file) & (FileAttributes.Hidden | FileAttributes.System)) != 0)
                        continue;
                    ProgressUpdate();
                    MediaItem item = null;
                    try { item = MediaItem.Import(file); }
                    catch (Exception e) { m_log.Warn(e.Message); }
                    // A file is kept when it matches the target type or is a playlist, so
                    // playlists in a folder are listed even for another target type.
                    if (item != null && m_status == EJobStatus.Inprogress &&
                        (m_targetType.IsAssignableFrom(item.GetType()) || item is MediaItemPlaylist))
                    {
                        AddItem(item);
                        added = true;
                    }
                }

                // Recursion comes after this folder's own files, so items are added depth first
                // with a folder's files before its subfolders'. added turns true if any level
                // added something.
                if (m_recurseIntoFolders)
                {
                    foreach (string folder in Directory.GetDirectories(folderPath))
                    {
                        if (m_status == EJobStatus.Inprogress)
                            added |= AddItemsInFolder(folder);
                    }
                }
            }
            else if (File.Exists(folderPath))
            {
                // The second argument true imports the file as a playlist; anything else becomes
                // null through the as-cast and nothing is added.
                MediaItemPlaylist playlist = MediaItem.Import(folderPath, true) as MediaItemPlaylist;
                if (playlist != null && playlist.Playlist != null)
                {
                    string playlistFolder = Path.GetDirectoryName(folderPath);
                    foreach (MediaManager.Playback.PlaylistItem entry in playlist.Playlist)
                    {
                        if (m_status != EJobStatus.Inprogress)
                            return added;
                        ProgressUpdate();
                        // Relative entries resolve against the playlist's folder: "a\b.mp3" in
                        // C:\lists\x.m3u becomes C:\lists\a\b.mp3. Here entries must match the
                        // target type, with no playlist exception.
                        string fp = Path.IsPathRooted(entry.FilePath) ? entry.FilePath : Path.Combine(playlistFolder, entry.FilePath);
                        MediaItem item = null;
                        try { item = MediaItem.Import(fp); }
                        catch (Exception e) { m_log.Warn(e.Message); }
                        if (item != null && m_targetType.IsAssignableFrom(item.GetType()))
                        {
                            AddItem(item);
                            added = true;
                        }
                    }
                }
            }
            return added;
        }

        /// <summary>
        /// Second pass: reads the metadata and thumbnails of the listed items that lack them,
        /// reporting progress so the view redraws the rows as they fill.
        /// </summary>
        protected void UpdateMediaItems()
        {
            // Items are copied under the lock and processed outside it, so the slow metadata reads
            // don't hold the collection, and items added later are not visited.
            MediaItem[] items;
            lock (m_mediaItems)
            {
                items = new MediaItem[m_mediaItems.Count];
                m_mediaItems.CopyTo(items);
            }
            for (int i = 0; i < items.Length; i++)
            {
                if (m_status != EJobStatus.Inprogress)
                    return;
                MediaItem item = items[i];
                if (item != null && !item.ArePropertiesUpToDate)
                {
                    try { item.GetMetadataAndThumbImages(); }
                    catch (Exception e) { m_log.Warn(e.Message); }
                }
                // Progress is the share of items handled, counting those already up to date: after
                // the 3rd of 12 it is 25.
                ProgressPercentage = 100f * (i + 1) / items.Length;
                ProgressUpdate();
            }
        }

        /// <summary>
        /// Returns at once unless the job is in progress and reports once before scanning. The
        /// second pass runs whenever the collection holds items, including any present before this
        /// job.
        /// </summary>
        public override void DoProcess()
        {
            if (m_status != EJobStatus.Inprogress)
                return;
            ProgressUpdate();

            foreach (string path in m_folderPaths)
            {
                if (!String.IsNullOrEmpty(path))
                    AddItemsInFolder(path);
            }

            if (m_mediaItems != null && m_mediaItems.Count > 0)
                UpdateMediaItems();
        }
    }
}
