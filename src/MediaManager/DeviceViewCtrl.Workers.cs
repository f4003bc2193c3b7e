/*
 * Background jobs for a device view: one worker gathers media items from device folders or
 * playlist files into a shared list, one reconciles the device's sync queue with its shadow
 * folder, and one copies every file under one root to another. Each worker's DoProcess checks
 * m_status between steps and returns or breaks once the job leaves the in-progress state. The sync
 * and backup workers only decide what fits in the free space they track locally and hand path
 * pairs to a shared TransferMgr. The sync pass runs in a fixed order: text index, deletions,
 * queued transfers, bookmark merge, fresh feed content, then queue pruning.
 */
using System;
using System.IO;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using MediaManager.Playback;
using log4net;
using log4net.Core;


namespace MediaManager
{
	public partial class DeviceViewCtrl : ViewCtrl
    {
        /// <summary>
        /// Its parameter list matches the StartTransferOfFiles call that the sync worker makes with
        /// its list of fresh content.
        /// </summary>
        protected delegate string[] StartTransferOfFilesCallback(string[] srcFilePaths, string sourceRoot, string destRoot, bool updateTargetGUI);

        #region Add Items
        public partial class AddMediaItemWorkerDevice : AddMediaItemWorker
        {
            private static readonly ILog m_log = LogManager.GetLogger(typeof(DeviceViewCtrl.AddMediaItemWorkerDevice));

            /// <summary>
            /// Scans one device path and adds matching items to m_mediaItems under a lock. A
            /// directory is scanned for subfolders, files and, for bookmark jobs, a bookmark file;
            /// an existing file is treated as a possible playlist and expanded. The result is true
            /// for any existing directory even if nothing was added; for a file it is true only if
            /// a playlist entry was added. When the job stops, it returns early with the value
            /// gathered so far.
            /// </summary>
            protected bool AddItemsInDeviceFolder(string folderPath)
            {
                MobileDevice device = MainForm.CurrentDevice;

                //scan subfolders for mediaitems
                bool added = false;

                if (device.DirectoryExists(folderPath))
                {
                    // An existing directory counts as added before anything inside it is examined.
                    added = true;

                    // When not recursing, subfolders are listed as folder items; when recursing,
                    // they are descended into further below instead, so each subfolder is handled
                    // only one way.
                    if (!m_recurseIntoFolders)
                    {
                        string[] subFolderPaths = device.DirectoryGetDirectories(folderPath);
                        foreach (string folder in subFolderPaths)
                        {
                            // Cancellation is checked per subfolder, so a stopped job leaves after
                            // at most one more import.
                            if (m_status != EJobStatus.Inprogress)
                                return added;

                            //skip system and hidden folders
                            if (Directory.Exists(folderPath))                            
                                if ((File.GetAttributes(folder) & (System.IO.FileAttributes.Hidden | System.IO.FileAttributes.System)) != 0)
                                    continue;

                            ProgressUpdate();

                            // add folder as well
                            MediaItem item = null;
                            try
                            {
                                // Import failures are swallowed; a null item is simply skipped.
                                item = MediaItem.Import(folder);
                            }
                            catch { }
                            // Only folder items are kept from this pass, and only while the job is
                            // still running.
                            if (item != null && m_status == EJobStatus.Inprogress && item is MediaItemFolder)
                            {                                
                                added = true;
                                lock (m_mediaItems)
                                {
                                    m_mediaItems.Add(item);
                                }
                            }
                        } 
                    }

                    // scan files
                    try
                    {
                        // scan files in the folder
                        string[] allFiles = new string[0];
                        if (device.DirectoryExists(folderPath))
                        {
                            allFiles = device.DirectoryGetFiles(folderPath);
                        }

                        foreach (string file in allFiles)
                        {
                            if (m_status != EJobStatus.Inprogress)
                                return added;

                            // Extensions are compared in lower case, so m_fileExts must hold
                            // lower-case entries including the dot, e.g. ".mp3".
                            string e = Path.GetExtension(file).ToLower();
                            // The extension filter applies only when the list holds more than one
                            // entry; with zero or one entry every extension passes.
                            if (m_fileExts.Length > 1 && Array.IndexOf(m_fileExts, e, 0, m_fileExts.Length) < 0)
                                continue;                         

                            //skip system and hidden files
                            if (File.Exists(file))                            
                                if ((File.GetAttributes(file) & (System.IO.FileAttributes.Hidden | System.IO.FileAttributes.System)) != 0)
                                    continue;                          

                            ProgressUpdate();

                            MediaItem item = null;
                            try
                            {
                                item = MediaItem.Import(file);
                            }
                            catch { }
                            // The status check sits inside the lock, so no item is added after the
                            // job stops, even if the import finished in the meantime.
                            lock (m_mediaItems)
                            {
                                if (item != null && m_status == EJobStatus.Inprogress)
                                {
                                    // Items of the target type or any subtype are kept, and
                                    // playlists are always kept whatever the target type.
                                    if (m_targetType.IsAssignableFrom(item.GetType()) || item is MediaItemPlaylist)
                                    {
                                        // The continue inside the lock skips the text index file
                                        // so it never shows as a document.
                                        if (item is MediaItemText && Path.GetFileName(item.SrcFilePath).Equals(MediaItemText.IndexFileName, StringComparison.InvariantCultureIgnoreCase))
                                            continue; //skip the index.html
                                        added = true;
                                        m_mediaItems.Add(item);
                                    }
                                }
                            }
                        }

                       
                    }
                    catch (Exception) { }

                    // For bookmark jobs the bookmark file in the folder is parsed straight into
                    // the shared list.
                    if (m_targetType == typeof(MediaItemBookmark))
                    {
                        // add bookmarks
                        string bmFile = Path.Combine(folderPath, MediaItemBookmark.BookmarkFileName);
                        if (device.FileExists(bmFile))
                        {
                            MediaItemBookmark.ParseBookmarksHTML(bmFile, ref m_mediaItems);
                            // Only the first bookmark whose URL ends in the index file name is
                            // removed, and the loop stops right after the removal.
                            foreach (MediaItem item in m_mediaItems)
                            {
                                if (item is MediaItemBookmark && Path.GetFileName(item.MediaFiles.Default.URL).Equals(MediaItemText.IndexFileName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    lock (m_mediaItems)
                                    {
                                        m_mediaItems.Remove(item);
                                        break;
                                    }
                                }
                            }

                            // This counts the whole list, not just bookmarks, so the sample
                            // bookmark is added only when nothing at all was collected.
                            if (m_mediaItems.Count < 1)
                            {
                                MediaItem sampleBm = MediaItem.Library.ImportBookmark(AppState.State.SampleBookmarkUrl, Application.CompanyName, DateTime.UtcNow, string.Empty);
                                m_mediaItems.Add(sampleBm);
                            }
                        }
                    }

                    // recurse into folders
                    if (m_recurseIntoFolders)
                    {

                        string[] subFolderPaths = device.DirectoryGetDirectories(folderPath);
                        foreach (string folder in subFolderPaths)
                        {
                            // Results of the subfolders are OR-ed in, so one subfolder that adds
                            // something makes the whole call return true.
                            if (m_status == EJobStatus.Inprogress)
                                added |= AddItemsInDeviceFolder(folder);
                        }
                    }
                }
                else if (device.FileExists(folderPath))
                {
                    // is it a playlist
                    MediaItemPlaylist playlist = MediaItem.Import(folderPath, true) as MediaItemPlaylist;
                    // The boolean argument asks Import for the playlist; a non-playlist result
                    // becomes null and the branch does nothing.
                    MediaManager.Playback.Playlist list = null;
                    if (playlist != null)
                        list = playlist.Playlist;

                    if (list != null)
                    {
                        try
                        {
                            // expand playlist
                            string playlistFolder = Path.GetDirectoryName(folderPath);
                            foreach (MediaManager.Playback.PlaylistItem item in list)
                            {
                                if (m_status != EJobStatus.Inprogress)
                                    return added;

                                ProgressUpdate();

                                // Relative entries are resolved against the playlist's own folder;
                                // e.g. playlist "E:\Music\list.m3u" with entry ".\a.mp3" gives
                                // "E:\Music\.\a.mp3".
                                string fp = Path.IsPathRooted(item.FilePath) ? item.FilePath : Path.Combine(playlistFolder, item.FilePath);
                                // Collapses "\.\" segments, turning the example above into
                                // "E:\Music\a.mp3".
                                fp = fp.Replace("\\.\\", "\\");



                                MediaItem i = null;
                                try
                                {
                                    i = MediaItem.Import(fp);
                                }
                                catch { }
                                lock (m_mediaItems)
                                {
                                    // Unlike the folder scan, playlist entries must match the
                                    // target type; nested playlists are not accepted here.
                                    if (i != null && m_status == EJobStatus.Inprogress
                                        && m_targetType.IsAssignableFrom(i.GetType()))
                                    {
                                        added = true;
                                        m_mediaItems.Add(i);                                        
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure while walking the playlist ends the expansion but keeps
                            // the items already added.
                            if (m_log.IsWarnEnabled)
                                m_log.Warn(ex.Message);
                        }
                    }
                }

                return added;
            }
            /// <summary>
            /// Scans each requested path after mapping it from the shadow folder to the device,
            /// then publishes the list through UpdateMediaItems only if something was collected.
            /// </summary>
            public override void DoProcess()
            {
                if (m_status != EJobStatus.Inprogress)
                    return;

                ProgressUpdate();

                foreach (string path in m_folderPaths)
                {
                    if (!string.IsNullOrEmpty(path))
                    {
                        string p = MainForm.CurrentDevice.ConvertShadowPathToDevicePath(path);
                        AddItemsInDeviceFolder(p);
                    }

                    // Recursion is cleared after the first path, even an empty one, so only the
                    // first path is scanned recursively.
                    m_recurseIntoFolders = false; //we only recurse once
                }

                if (m_mediaItems != null && m_mediaItems.Count > 0)
                {
                    UpdateMediaItems();
                }
            }
        }
        #endregion

        #region Sync and Backup
        protected delegate void SyncWorkerCompletedDelegate();
        /// <summary>
        /// Reconciles the device's sync queue with its shadow folder: deletes entries marked for
        /// deletion, queues transfers that fit in the free space, merges bookmark entries into the
        /// bookmark file, and queues fresh feed content. Handled entries are collected and pruned
        /// from the queue at the end.
        /// </summary>
        protected class SyncWorker : JobBase
        {
            private static readonly ILog m_log = LogManager.GetLogger(typeof(DeviceViewCtrl.SyncWorker));

            /// <summary>
            /// The device whose RootPath is the device side and whose ShadowPath is the local
            /// mirror of it.
            /// </summary>
            protected MobileDevice m_mobileDevice;
            protected TransferMgr m_transferMgr;
            /// <summary>
            /// The device's sync queue, shared with the device; entries are removed from it only
            /// after a run that was not cancelled.
            /// </summary>
            protected MediaFileCollection m_syncMediaFiles;
			/// <summary>
			/// Sticky within a run: set once any file was larger than the space left, and only
			/// cleared through the setter.
			/// </summary>
			protected bool m_notEnoughSpace = false;

			protected string m_srcRoot = string.Empty;
            protected string m_dstRoot = string.Empty;

			public SyncWorker(string id, System.ComponentModel.ISynchronizeInvoke delegateInvokeContext, MobileDevice device, TransferMgr transferMgr)
                : base(id, delegateInvokeContext)
            {
                m_mobileDevice = device;
                m_transferMgr = transferMgr;
                m_syncMediaFiles = m_mobileDevice.MediaFileSyncQueue;
                Priority = ThreadPriority.BelowNormal;
            }

			/// <summary>
			/// Lets the owner read, and reset, whether the last run met a file that did not fit.
			/// </summary>
			public bool NotEnoughSpace
			{
				get { return m_notEnoughSpace; }
				set { m_notEnoughSpace = value; }
			}

			/// <summary>
			/// Paths under the shadow root are mapped to the device root by cutting the shadow-root
			/// prefix and combining the rest with the device root. Free space is counted down
			/// locally as transfers are queued, so later files only get what earlier ones left.
			/// </summary>
			public override void DoProcess()
            {
                int fileCount = 0;
                ProgressPercentage = 0;
                // Device root and shadow root are read fresh on each run, so a device reconnected
                // at another root is followed.
                m_srcRoot = m_mobileDevice.RootPath;
                m_dstRoot = m_mobileDevice.ShadowPath;                

                if (m_log.IsInfoEnabled)
                    m_log.InfoFormat("sync queue operations {0}", m_syncMediaFiles.Count);

                if (m_syncMediaFiles != null)
                {
                    fileCount += m_syncMediaFiles.Count;                                      
                }

                // for  simplicity, lets assume that the device and content are in the same root folder
                int rootLen = m_srcRoot.Length;
                // Roots longer than three characters also drop the separator after them; a bare
                // drive root like "C:\" already ends in one. E.g. "D:\Shadow\Dev" has length 13
                // and gives 14, so "D:\Shadow\Dev\Music\a.mp3" maps to "Music\a.mp3".
                rootLen = rootLen > 3 ? rootLen + 1 : rootLen;
                int devicepathlen = m_dstRoot.Length;
                devicepathlen = devicepathlen > 3 ? devicepathlen + 1 : devicepathlen;               


                // Collects queue entries that are handled; they are pruned from the queue only
                // once the whole pass is done, so the index loops below stay valid.
                MediaFileCollection mediaFilesToRemove = new MediaFileCollection();
                
                // add text 
                if (!string.IsNullOrEmpty(AppState.State.TextFolder))
                {
                    string tempStr = Path.Combine(m_dstRoot, AppState.State.TextFolder);
                    // The text index is built only when the shadow text folder exists and holds at
                    // least one file.
                    if (m_mobileDevice.DirectoryExists(tempStr) && m_mobileDevice.DirectoryGetFiles(tempStr).Length > 0)
                    {
                        string[] allTextFiles = MediaItemText.GenerateIndexOfTextDocs(tempStr, true);
                        foreach (string file in allTextFiles)
                        {
                            // Each indexed shadow file is mapped to its device path by the prefix
                            // cut above; e.g. shadow "D:\Shadow\Dev\Text\a.txt" with device root
                            // "E:\" gives "E:\Text\a.txt".
                            string srcFilePath = Path.Combine(m_srcRoot, file.Substring(devicepathlen));

                            // Files already matching on the device are not queued again.
                            if (!FilesAreSame(file, srcFilePath))
                            {
                                m_transferMgr.Add(srcFilePath, file, srcFilePath);
                            }
                        }
                    }
                }

				// remove unsynced
				for (int i = 0; m_syncMediaFiles != null && i < m_syncMediaFiles.Count; i++)
				{
					if (m_status != EJobStatus.Inprogress)
						break;

					// Progress here is the share of queue entries handled so far; e.g. 4 entries
					// marked for removal out of 10 gives 40.
					ProgressPercentage = mediaFilesToRemove.Count * 100f / fileCount;
					ProgressUpdate();

					MediaFile file = m_syncMediaFiles[i];

					// This pass handles only local files, i.e. no URL and no "file:" path, that
					// are not waiting for transfer; so it sees the NoSync and Delete entries.
					if (file.URL == null && !file.SrcFilePath.StartsWith("file:", StringComparison.InvariantCultureIgnoreCase) && file.SyncStatus != ESyncStatus.Transfer)
					{
						string temp = file.SrcFilePath;
						string desFile = file.SrcFilePath;

						try
						{
							// map to device device folder
							if (temp.Length > devicepathlen)
							{
								// Paths longer than the shadow prefix have it cut off; shorter
								// ones are combined whole, and Path.Combine returns a rooted
								// second argument unchanged.
								desFile = Path.Combine(m_srcRoot, temp.Substring(devicepathlen));                                
							}
							else
							{
								desFile = Path.Combine(m_srcRoot, temp);                                
							}
						}
						catch (Exception e)
						{
							if (m_log.IsWarnEnabled)
								m_log.Warn(e.Message);
						}

						try
						{
							// NoSync entries are only dropped from the queue; nothing is deleted
							// on the device.
							if (file.SyncStatus == ESyncStatus.NoSync)
							{
								mediaFilesToRemove.Add(file);
							}

							if (file.SyncStatus == ESyncStatus.Delete)
							{
								// blow him away
								if (m_log.IsInfoEnabled)
									m_log.InfoFormat("sync queue delete {0}", desFile); 

								mediaFilesToRemove.Add(file);
								// A Delete target is removed recursively when it is a directory on
								// the device, otherwise as a single file if one exists; a missing
								// target is just dropped from the queue.
								if (m_mobileDevice.DirectoryExists(desFile))
								{
									m_mobileDevice.DirectoryDelete(desFile, true);
								}
								else if (m_mobileDevice.FileExists(desFile))
								{
									m_mobileDevice.FileDelete(desFile);
								}
							}
						}
						catch (Exception e)
						{
							if (m_log.IsWarnEnabled)
								m_log.Warn(e.Message);
						}
					}
				}

				// Runs after all deletions, so folders they emptied are cleared as well.
				DeviceViewCtrl.ClearEmptyFoldersInShadowFolder();

                // Read only after the deletion pass, so any space it freed can count toward the
                // transfers below; this running budget is shared by queued transfers and fresh
                // feed content.
                long freeSpace = m_mobileDevice.FreeSpace;

                // queue transfers that fit on the device
                for (int i = 0; m_syncMediaFiles != null && i < m_syncMediaFiles.Count; i++)
                {
                    if (m_status != EJobStatus.Inprogress)
                        break;

                    ProgressPercentage = mediaFilesToRemove.Count * 100f / fileCount;
                    ProgressUpdate();

                    MediaFile file = m_syncMediaFiles[i];

                    // Bookmarks and "file:" entries are skipped here; the bookmark merge below
                    // handles them.
                    if (file.URL == null && !file.SrcFilePath.StartsWith("file:", StringComparison.InvariantCultureIgnoreCase))
                    {
                        string srcFile = file.SrcFilePath;
                        string desFile = file.SrcFilePath;

                        try
                        {
                            // Same prefix cut as above; if the path is shorter than the prefix,
                            // the exception is logged and desFile stays equal to the source path.
                            desFile = Path.Combine(m_srcRoot, srcFile.Substring(devicepathlen));
                        }
                        catch (Exception e)
                        {
                            if (m_log.IsWarnEnabled)
                                m_log.Warn(e.Message);
                        }

                        try
                        {
                            if (file.SyncStatus == ESyncStatus.Transfer)
                            {
                                // A file already identical on the device, or missing from the
                                // shadow folder, is dropped from the queue instead of transferred.
                                bool skipTransfer = FilesAreSame(srcFile, desFile);
                                bool exists = File.Exists(srcFile);
                                // Set for every file larger than the remaining budget, whether or
                                // not it would have been transferred.
                                NotEnoughSpace |= freeSpace < file.GetSrcFileLength();
                                // A file that does not fit stays in the queue for a later run,
                                // because only the skip or missing cases below mark it for
                                // removal. E.g. with 100 MB free and files of 60 and 50 MB, the
                                // first is queued, 40 MB remain, and the second stays queued with
                                // NotEnoughSpace set.
                                if (exists && !skipTransfer && freeSpace >= file.GetSrcFileLength())
                                {
                                    if (m_log.IsInfoEnabled)
                                        m_log.InfoFormat("sync queue transfer {0}", desFile);

                                    desFile = Path.Combine(m_srcRoot, srcFile.Substring(devicepathlen));
                                    m_transferMgr.Add(desFile, srcFile, desFile);

                                    // Deducts the file's size from the local budget and decrements
                                    // fileCount, so the refresh check at the end sees only the
                                    // entries still waiting.
                                    freeSpace -= file.GetSrcFileLength();
                                    fileCount--;
                                }
                                else if (skipTransfer || !exists)
                                {
                                    mediaFilesToRemove.Add(file);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            if (m_log.IsWarnEnabled)
                                m_log.Warn(e.Message);
                        }
                    }
                }

                // add bookmark file
                if (!string.IsNullOrEmpty(AppState.State.BookmarkFolder))
                {
                    // The merge runs only when a bookmark folder is configured and the device
                    // already has a bookmark file in it.
                    string tempStr = Path.Combine(Path.Combine(m_srcRoot, AppState.State.BookmarkFolder), MediaItemBookmark.BookmarkFileName);
                    if (m_mobileDevice.FileExists(tempStr))
                    {
                        bool changed = false;
                        if (m_log.IsInfoEnabled)
                            m_log.InfoFormat("merging bookmarks.html");

                        // The folder path is lower-cased before the fixed segment is replaced, so
                        // the replacement matches whatever case the device path uses.
                        string wwwRoot = Path.GetDirectoryName(tempStr).ToLowerInvariant();
                        string thumbRoot = wwwRoot.Replace("\\psp\\system\\browser", "\\psp\\common");

                        // Bookmarks are read from the device file into a local collection, edited
                        // there, and written back only if something changed.
                        MediaItemCollection c = new MediaItemCollection();
                        MediaItemBookmark.ParseBookmarksHTML(tempStr, ref c);

                        for (int i = 0; m_syncMediaFiles != null && i < m_syncMediaFiles.Count; i++)
                        {
                            if (m_status != EJobStatus.Inprogress)
                                break;

                            MediaFile file = m_syncMediaFiles[i];
                            // An entry's URL takes precedence; entries without one are judged by
                            // their source path.
                            string fileUrl = file.URL != null ? file.URL : file.SrcFilePath  ;

                            // Only "http" and "file:" entries are bookmarks; all others were
                            // handled by the earlier passes.
                            if (fileUrl.StartsWith("http", StringComparison.InvariantCultureIgnoreCase) ||
                                fileUrl.StartsWith("file:", StringComparison.InvariantCultureIgnoreCase))
                            {
                                if (file.SyncStatus == ESyncStatus.Delete)
                                {
                                    // remove said item from bookmark
                                    int idx = c.FindByID(fileUrl);
                                    // Bookmarks are matched by URL as their ID; a URL not in the
                                    // file is still dropped from the queue.
                                    if (idx >= 0)
                                    {
                                        changed = true;
                                        c.RemoveAt(idx);

                                        if (m_log.IsInfoEnabled)
                                            m_log.InfoFormat("remove {0} from bookmarks.html", fileUrl);
                                    }

                                    mediaFilesToRemove.Add(file);                                    
                                }
                                else if (file.SyncStatus == ESyncStatus.Transfer)
                                {
                                    //add bookmark that said file if not already added
                                    int idx = c.FindByID(fileUrl);
                                    // An already present URL is not added a second time, so a
                                    // repeated Transfer entry leaves the file unchanged.
                                    if (idx < 0)
                                    {
                                        changed = true;
                                        MediaItem m = MediaItem.Library.ImportBookmark(fileUrl, file.Name, DateTime.UtcNow, thumbRoot);
                                        c.Add(m);

                                        if (m_log.IsInfoEnabled)
                                            m_log.InfoFormat("add {0} to bookmarks.html", fileUrl);
                                    }

                                    mediaFilesToRemove.Add(file);                                    
                                }
                                else
                                {
                                    // Bookmark entries with any other status are dropped from the
                                    // queue without touching the file.
                                    mediaFilesToRemove.Add(file);
                                }
                            }
                        }

                        // save bkookmark file and add file back to queue
                        if (changed)
                            MediaItemBookmark.SaveBookmarksHTML(tempStr, ref c);

                        // The device bookmark file is queued on every run, changed or not; this
                        // call passes the shadow-side path first and the device file second, the
                        // reverse of the order used for the text and media transfers above.
                        string dstFilePath = Path.Combine(m_dstRoot, tempStr.Substring(rootLen));
                        m_transferMgr.Add(dstFilePath, tempStr, dstFilePath);
                    }
                }

                // now add only enought that fits on the device free space

                // check for new content that will fit on the device                                

                // collect all new content into one array collection
                ArrayList asyncTempArr = new ArrayList();
                  
                // Fresh feed content is collected greedily from music, then photos, then videos,
                // using the budget left by the queued transfers; a file too large is skipped, but
                // smaller later files can still fit.
                string tempPath = string.Empty;                
                string[] files = null;
                long fileLen = 0;

                // music
                tempPath = FeedViewCtrl.MusicFolder;
                if (Directory.Exists(tempPath))
                {
                    files = Directory.GetFiles(tempPath, "*.*", SearchOption.AllDirectories);
                    foreach (string file in files)
                    {
                        MediaItem item = MediaItem.Library.FindBySrcFilePath(file);
                        // Only files known to the library and flagged as fresh are considered;
                        // other files in the feed folders are ignored.
                        if (item != null && item.FreshContent)
                        {
                            // Breaking here ends only this folder's loop; the next folder is still
                            // listed but stops at its first fresh item.
                            if (m_status != EJobStatus.Inprogress)
                                break;

                            ProgressUpdate();

                            // The budget uses the estimated size after encoding at the current
                            // music bit rate, not the size on disk.
                            fileLen = item.EstimateEncodedSize(MainForm.DeviceShadowCtrl.MusicEncodingBitRate);
                            if (freeSpace >= fileLen)
                            {
                                asyncTempArr.Add(file);
                                freeSpace -= fileLen;
                            }
                        }
                    }
                }

                //photos
                tempPath = FeedViewCtrl.PhotoFolder;
                if (Directory.Exists(tempPath))
                {
                    files = Directory.GetFiles(tempPath, "*.*", SearchOption.AllDirectories);
                    foreach (string file in files)
                    {
                        MediaItem item = MediaItem.Library.FindBySrcFilePath(file);
                        if (item != null && item.FreshContent)
                        {
                            if (m_status != EJobStatus.Inprogress)
                                break;

                            ProgressUpdate();

                            // Photos are sized with the photo bit rate from the same shadow
                            // control.
                            fileLen = item.EstimateEncodedSize(MainForm.DeviceShadowCtrl.PhotoEncodingBitRate);
                            if (freeSpace >= fileLen)
                            {
                                asyncTempArr.Add(file);
                                freeSpace -= fileLen;
                            }
                        }
                    }
                }

                // videos
                tempPath = FeedViewCtrl.VideoFolder;
                if (Directory.Exists(tempPath))
                {
                    files = Directory.GetFiles(tempPath, "*.*", SearchOption.AllDirectories);
                    foreach (string file in files)
                    {
                        MediaItem item = MediaItem.Library.FindBySrcFilePath(file);
                        if (item != null && item.FreshContent)
                        {
                            if (m_status != EJobStatus.Inprogress)
                                break;

                            ProgressUpdate();

                            // Videos are sized with the video bit rate; each accepted file is
                            // deducted before the next one is checked.
                            fileLen = item.EstimateEncodedSize(MainForm.DeviceShadowCtrl.VideoEncodingBitRate);
                            if (freeSpace >= fileLen)
                            {
                                asyncTempArr.Add(file);
                                freeSpace -= fileLen;
                            }
                        }
                    }
                }


                // copy new content to transfer queue                                      
                if (asyncTempArr.Count > 0)
                {
                    try
                    {
                        string[] arr = (string[])asyncTempArr.ToArray(typeof(string));
                        // All fresh files go out in one call with no roots and no target view
                        // refresh.
                        MainForm.DeviceShadowCtrl.StartTransferOfFiles(arr, null, null, false);
                    }
                    catch { } // try again next time.
                }

                
                // remove unsync ed and delete content from sync queue
                if (m_status == EJobStatus.Inprogress)
                {
                    // Pruning runs only when the job was not cancelled, so a stopped run leaves
                    // the queue as it found it; the Contains check tolerates an entry that was
                    // collected twice.
                    foreach (MediaFile f in mediaFilesToRemove)
                    {
                        if (m_syncMediaFiles.Contains(f))
                        {
                            m_syncMediaFiles.Remove(f);
                        }
                    }
                }

                // The main form is refreshed only when this run removed entries, left entries
                // waiting, or queued new content.
                if (mediaFilesToRemove.Count > 0 || fileCount > 0 || asyncTempArr.Count > 0)
                {
                    MainForm.Current.Update();
                }
            }
        }

        protected delegate void BackupWorkerCompletedDelegate();
        /// <summary>
        /// Copies every non-empty, non-hidden file under a source root to the same relative path
        /// under a destination root, either direction between device and local disk, within the
        /// destination's free space.
        /// </summary>
        protected class BackupWorker : JobBase
        {
            private static readonly ILog m_log = LogManager.GetLogger(typeof(DeviceViewCtrl.BackupWorker));

            protected MobileDevice m_mobileDevice;
            protected TransferMgr m_transferMgr;
            protected bool m_notEnoughSpace = false;

            protected string m_srcRoot = string.Empty;
            protected string m_dstRoot = string.Empty;

            /// <summary>
            /// Both roots are fixed at construction, so one worker instance serves one backup or
            /// restore direction.
            /// </summary>
            public BackupWorker(string id, 
                System.ComponentModel.ISynchronizeInvoke delegateInvokeContext, 
                MobileDevice device, 
                TransferMgr transferMgr, 
                string srcRoot,
                string dstRoot)
                : base(id, delegateInvokeContext)
            {
                m_mobileDevice = device;
                m_transferMgr = transferMgr;
                m_srcRoot = srcRoot;
                m_dstRoot = dstRoot;
                Priority = ThreadPriority.BelowNormal;
            }

            public bool NotEnoughSpace
            {
                get { return m_notEnoughSpace; }
                set { m_notEnoughSpace = value; }
            }
            /// <summary>
            /// Lists every file under the source root up front, then walks them in order, mapping
            /// each to the destination by cutting the source-root prefix and queuing those that fit
            /// in a locally counted free-space budget.
            /// </summary>
            public override void DoProcess()
            {
                int fileCount = 0;
                if (m_log.IsInfoEnabled)
                    m_log.InfoFormat("start backup or restore");
                
               // The list is taken once; files added under the root after this call are not part
               // of this run.
               string[] files = m_mobileDevice.DirectoryGetFiles(m_srcRoot, "*.*", SearchOption.AllDirectories);
               fileCount = files.Length;

               int rootLen = m_srcRoot.Length;
               // Same prefix rule as the sync worker: "C:\" keeps length 3, "E:\Backup" becomes 10
               // so the separator is dropped too.
               rootLen = rootLen > 3 ? rootLen + 1 : rootLen;

               long freeSpace = 0;
               // Free space is read from the device when the destination is on it, otherwise from
               // the local drive holding the destination root.
               if (m_mobileDevice.IsDevicePath(m_dstRoot))
               {
                   freeSpace= m_mobileDevice.FreeSpace;
               } 
               else
               {
                   freeSpace = Sony.MediaSoftware.Kernel.FileSystemUtils.DriveFreeSpace(Path.GetPathRoot(m_dstRoot));
               }
              
               for (int i = 0; i < fileCount; i++)
               {
                   if (m_status != EJobStatus.Inprogress)
                       return;

                   // Progress counts files visited, not bytes; e.g. with 4 files the first step
                   // reports 25.
                   ProgressPercentage = (i + 1) * 100f / fileCount;
                   ProgressUpdate();

                   string file = files[i];
                   // If the prefix cut fails, the destination stays equal to the source path and
                   // the error is only logged.
                   string dstFilePath = file;
                   try
                   {
                       // remap file from DeviceID folder to Shadow folder
                       dstFilePath = Path.Combine(m_dstRoot, file.Substring(rootLen));
                   }
                   catch (Exception e)
                   {
                       if (m_log.IsWarnEnabled)
                           m_log.Warn(e.Message);
                   }

                   try
                   {
                       // The length comes from the device, and zero-length files are never copied.
                       long fileLen = m_mobileDevice.GetFileLength(file);

                       // dont sync 0 length
                       if (fileLen == 0)
                           continue; 
                       
                       // skip system and hidden files
                       if (File.Exists(file))                       
                       if ((File.GetAttributes(file) & (System.IO.FileAttributes.Hidden | System.IO.FileAttributes.System)) != 0)                        
                           continue;

                       // does the destination file exist?                       
                       bool skipTransfer = FilesAreSame(file, dstFilePath);
                       bool exists = m_mobileDevice.FileExists(file);
                       // Set for every file larger than the remaining budget, even if it would
                       // have been skipped as identical.
                       NotEnoughSpace |= freeSpace < fileLen;
                       // Only files that exist, differ from the destination and fit are queued;
                       // each one reduces the budget, so once a file is too large, later smaller
                       // ones can still be queued.
                       if (exists && !skipTransfer && freeSpace >= fileLen)
                       {
                           if (m_log.IsInfoEnabled)
                               m_log.InfoFormat("backing up from {0} to {1}", file, dstFilePath); 

                           // transfer the file when not sync'ed or when missing
                           m_transferMgr.Add(dstFilePath, file, dstFilePath);

                           freeSpace -= fileLen;
                       }

                   }
                   catch (Exception e)
                   {
                       if (m_log.IsWarnEnabled)
                           m_log.Warn(e.Message);
                   }
               }                
            }
        }

        #endregion

    }
}
