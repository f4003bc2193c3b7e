/*
 * Handles the device view's screen updates: it reacts to finished copy and conversion jobs, sets
 * button states and item status icons, and builds the folder tree. When a job ends, the source
 * item is re-imported and its row refreshed. A completed job that lands under the destination,
 * source or shadow folder then updates the library's destination paths, the device sync queue and,
 * when the shadow folder is the view's source, queues copies of the item's files back to DestPath.
 * Paths map between roots by cutting SourcePath and one separator off a file path and joining the
 * rest onto DestPath. The transfer handler prunes empty folders in the device's shadow path once
 * both job lists are empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using MediaManager;
using MediaManager.Playback;
using MediaManager.Transcode;

using Sony.MediaSoftware.Kernel;
using MediaManager.GUI;

using log4net;

namespace MediaManager
{
    public partial class DeviceViewCtrl : ViewCtrl
    {
        /// <summary>
        /// Removes empty folders below each top-level folder of the current device's shadow path.
        /// Full passes repeat until one removes nothing, so the outcome does not rest on how much a
        /// single pass of RemoveAllEmptyFolders clears.
        /// </summary>
        public static void ClearEmptyFoldersInShadowFolder()
        {
            // Running count for the current pass; a non-zero total makes the do-while run another
            // pass.
            int removed = 0;
            do
            {
                removed = 0;
                // Lists the folders afresh on every pass, so folders deleted in the previous pass
                // are not visited again.
                string[] folders = MainForm.CurrentDevice.DirectoryGetDirectories(MainForm.CurrentDevice.ShadowPath);
                foreach (string path in folders)
                {
                    removed += MainForm.CurrentDevice.RemoveAllEmptyFolders(path);
                }
            }
            while (removed != 0);
        }
        /// <summary>
        /// Runs when a copy job ends. First it refreshes the source item's row. Then, for a
        /// completed job with both paths, it takes one of two routes by destination: under DestPath
        /// (device to PC), or under the shadow path (staging, with an optional copy back to the
        /// device). It ends by pruning the shadow folder when no jobs remain. Both early returns on
        /// the shadow route skip that pruning.
        /// </summary>
        protected override void TransferMgrCompleted(JobEventArgs te)
        {
            // Jobs that are not ITransfer leave transfer null, skip both blocks and fall through
            // to the warning.
            ITransfer transfer = te.Job as ITransfer;
            MediaItem mi = null;

            if (transfer != null && !String.IsNullOrEmpty(transfer.SourceFilePath ))
            {
                // Re-imports the source so the item and its list row reflect the finished job. mi
                // stays null when the import fails, and every later step that needs the item
                // checks for this.
                mi = MediaItem.Import(transfer.SourceFilePath, true);
                if (mi != null)
                {
                    // Clears the item's sync mark, so GetMediaItemStatusGUI no longer shows the
                    // in-sync-queue icon for it.
                    mi.SyncStatus = ESyncStatus.NoSync;

                    // Only items listed in this view get a row update; 100 is passed as the
                    // percent complete.
                    if (m_mediaItems.FindBySrcFilePath(transfer.SourceFilePath) >= 0)
                    {
                        UpdateListViewItem(mi, 100);
                        listView.Refresh();
                    }
                }
            }

            // Only completed jobs with both a source and a destination go on. Failed or cancelled
            // jobs, and ones missing a path, take the warning branch instead.
            if (transfer != null && !String.IsNullOrEmpty(transfer.SourceFilePath) && !String.IsNullOrEmpty(transfer.DestinationFilePath) && transfer.Status == EJobStatus.Completed)
            {
                // Device-to-PC route: the destination lies under DestPath, compared without regard
                // to case.
                if (!String.IsNullOrEmpty(DestPath) && transfer.DestinationFilePath.StartsWith(DestPath, StringComparison.OrdinalIgnoreCase))
                {
                    /* Device --> PC */
                    if (!BackupMode)
                    {
                        // Each clean-up step has its own try, so a failure to remove the queue
                        // entry is logged and the shadow file is still deleted.
                        try
                        {   /* Remove entries from the queue */
                            MediaFile mf = MainForm.Current.DeviceSyncQueue.FindBySrcFilePath(transfer.SourceFilePath);
                            if (mf != null)
                            {
                                MainForm.Current.DeviceSyncQueue.Remove(mf);
                            }
                        }
                        catch (Exception e)
                        {
                            m_log.Error(e.Message);
                        }
                        // The source is deleted only when it lies in the shadow path. Sources
                        // anywhere else stay in place after the copy.
                        try
                        {   /* Remove source file(s) upon transfer completion if source is the ShadowFolder */
                            if (transfer.SourceFilePath.StartsWith(MainForm.Current.ShadowPath, StringComparison.OrdinalIgnoreCase))
                            {
                                MainForm.CurrentDevice.FileDelete(transfer.SourceFilePath);
                            }
                        }
                        catch (Exception e)
                        {
                            m_log.Error(e.Message);
                        }
                    }


                    // Portable-device route: music tags are written into the copied file. The new
                    // destination path is then recorded against the library item that already owns
                    // the source as one of its destination files, or against the re-imported item
                    // if none does.
                    if (MainForm.CurrentDevice is MobilePortableDevice && mi != null)
                    {
                        if (mi is MediaItemMusic)
                        {
                            mi.ExportMetadataToFile(transfer.DestinationFilePath);
                        }
                        // Looks up the source path among destination paths, so a file copied back
                        // from the device stays linked to the library item it was first sent from.
                        MediaItem parent = MediaItem.Library.FindByDstFilePath(transfer.SourceFilePath);
                        if (parent != null)
                        {
                            mi = parent;
                        }
                        MediaItem.Library.AddDstPath(transfer.DestinationFilePath, mi);
                    }
                }
                else if (!String.IsNullOrEmpty(MainForm.Current.ShadowPath) && transfer.DestinationFilePath.StartsWith(MainForm.Current.ShadowPath, StringComparison.OrdinalIgnoreCase))
                {
                    // Staging route: the destination lies under the shadow path. Any exception
                    // here is logged as a warning and ends the handler's work on this job, though
                    // the final pruning still runs.
                    try
                    {
                        if (mi != null)
                        {
                            // Records the staged copy as a destination of the source item before
                            // mi is replaced by the staged file's own item.
                            MediaItem.Library.AddDstPath(transfer.DestinationFilePath, mi);

                            /* Update the original MediaItem if needed. (Ie, update mi with the new dst file if necessary */
                            EMediaType oldMediaType = mi.MediaType;
                            // Re-imports from the staged copy. From here on, mi describes the file
                            // in the shadow folder, whose MediaFiles are queued below.
                            mi = MediaItem.Import(transfer.DestinationFilePath, true);
                            // If the staged file can't be imported, the job is marked with a
                            // localized error and the staged file is deleted. Nothing is copied to
                            // the device, and empty-folder pruning is skipped for this call.
                            if (mi == null)
                            {
                                m_log.Warn("Import File Failure " + transfer.DestinationFilePath);
                                transfer.ErrorMessage = ResourceMgr.Main.Localized("Error");
                                try
                                {
                                    // The delete is best effort; a failure is ignored because the
                                    // job already carries its error.
                                    File.Delete(transfer.DestinationFilePath);
                                }
                                catch { }
                                return;
                            }
                            /* Stop here if the MediaType has changed or if this is a backup. */
                            if (mi.MediaType != oldMediaType || BackupMode)
                            {
                                // Returning here also skips the empty-folder pruning at the end of
                                // the handler.
                                return;
                            }

                            /* Sync back to device if the shadow folder is the primary selected device path. */
                            if (!String.IsNullOrEmpty(MainForm.Current.ShadowPath) && MainForm.Current.ShadowPath.Equals(SourcePath, StringComparison.OrdinalIgnoreCase))
                            {
                                /* Sync back if this is not a sync operation. (Prevents re-syncing of the source) */
                                if (String.IsNullOrEmpty(DestPath) || !transfer.SourceFilePath.StartsWith(DestPath, StringComparison.OrdinalIgnoreCase))
                                {
                                    // An empty DestPath passes the check above but ends here, so
                                    // nothing is queued for the device.
                                    if (!String.IsNullOrEmpty(DestPath))
                                    {
                                        // Length to cut from a source path to get its part
                                        // relative to SourcePath. One extra character is skipped
                                        // for the separator unless SourcePath is a drive root,
                                        // which already ends with one. Example: SourcePath
                                        // "E:\Shadow" (9 chars) gives 10, so
                                        // "E:\Shadow\Music\a.mp3" yields "Music\a.mp3". For "E:\"
                                        // (3 chars) it stays 3.
                                        int bypass = (SourcePath != null) ? SourcePath.Length : 0;
                                        bypass = (bypass > 3) ? bypass + 1 : bypass;

                                        // Walks the media files backwards. Each job is inserted at
                                        // the same place, so earlier files are queued ahead of
                                        // later ones.
                                        for (int x = mi.MediaFiles.Count - 1; x >= 0; x--)
                                        {
                                            MediaFile mf = mi.MediaFiles[x];
                                            string source = mf.SrcFilePath;

                                            // Files that no longer exist are skipped: no
                                            // sync-queue entry and no copy job are made for them.
                                            if (File.Exists(source))
                                            {
                                                // Builds the device path by joining the part
                                                // relative to SourcePath onto DestPath, then passes
                                                // it through ValidateFilePath before queuing.
                                                string destination = Path.Combine(DestPath, source.Substring(bypass));
                                                destination = FileSystemUtils.ValidateFilePath(destination);

                                                // Copies are queued only while the view's source
                                                // root still exists on disk.
                                                if (Directory.Exists(m_sourceRoot))
                                                {
                                                    // Adds the file to the device sync queue under the
                                                    // item's name before its copy job is queued.
                                                    DeviceSyncQueueTransfer(source, mi.Name);

                                                    /* Insert a job behind the files still to be staged. */
                                                    int at = m_transferMgr.Items.Count;
                                                    // Scans back from the end past jobs that do not
                                                    // write into the shadow path. Example: with [A into
                                                    // shadow (finished), B to device, C to device], at
                                                    // goes 3, 2, 1 and stops at A, so the new job goes
                                                    // to index 1. If no job writes into the shadow path,
                                                    // at reaches 0 and the job goes first.
                                                    while (at > 0 && !m_transferMgr.GetItem(at - 1).DestinationFilePath.StartsWith(MainForm.Current.ShadowPath, StringComparison.OrdinalIgnoreCase))
                                                        at--;
                                                    m_transferMgr.Insert(at, destination, source, destination);
                                                    // The new job goes right after the last job that
                                                    // stages into the shadow folder (at least the
                                                    // finished one, still listed while its listeners
                                                    // run), so a staged file leaves the shadow folder
                                                    // only once its siblings are staged, yet ahead of
                                                    // the rest of the queue.
                                                    m_transferMgr.StartTopJobs();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures in staging, re-import or queuing are logged as warnings and not
                        // stored on the job.
                        m_log.Warn(e.Message);
                    }
                }
            }
            else if(m_log.IsWarnEnabled )
            {
                // Reached for jobs that are not transfers, lack a path, or did not finish as
                // Completed.
                m_log.WarnFormat("Could not process job completion {0}", te.JobID);
            }
            // Pruning waits until both the copy and conversion lists are empty, so folders that
            // queued jobs still use are not removed.
            if (m_transferMgr.Items.Count < 1 &&
                m_transcodeMgr.Items.Count < 1)
            {
                ClearEmptyFoldersInShadowFolder();
            }
        }
        /// <summary>
        /// Runs when a conversion job ends. It mirrors the copy handler: the source row is
        /// refreshed, then completed output under SourcePath gets per-type follow-up work, is
        /// re-imported, and may be queued for copying back to the device. This handler does not
        /// check BackupMode and does not prune the shadow folder.
        /// </summary>
        protected override void TranscodeMgrCompleted(JobEventArgs te)
        {
            // Jobs that are not ITranscode leave transcode null and end in the warning branch.
            ITranscode transcode = te.Job as ITranscode;
            MediaItem mi = null;
            if (transcode != null && !String.IsNullOrEmpty(transcode.SourceFilePath))
            {
                // Re-imports the source and resets its sync mark so its row stops showing as
                // queued. mi stays null if the import fails.
                mi = MediaItem.Import(transcode.SourceFilePath, true);
                if (mi != null)
                {
                    mi.SyncStatus = ESyncStatus.NoSync;

                    if (m_mediaItems.FindBySrcFilePath(transcode.SourceFilePath) >= 0)
                    {
                        UpdateListViewItem(mi, 100);
                        listView.Refresh(); 
                    }
                }
            }

            // Only completed conversions with both a source and an output path are handled
            // further.
            if (transcode != null && !String.IsNullOrEmpty(transcode.SourceFilePath) && !String.IsNullOrEmpty(transcode.DestinationFilePath) && transcode.Status == EJobStatus.Completed)
            {
                // Output is handled only when it was written under the view's SourcePath, compared
                // without regard to case.
                if (!String.IsNullOrEmpty(SourcePath) && transcode.DestinationFilePath.StartsWith(SourcePath, StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        if (mi != null)
                        {
                            // Per-type follow-up work gets its own try. A failure there is
                            // recorded on the job, but the re-import and copy-back steps below
                            // still run.
                            try
                            {

                                // Records the converted file as a destination of the source item
                                // before mi is replaced below.
                                MediaItem.Library.AddDstPath(transcode.DestinationFilePath, mi);

                                // Video output gets a thumbnail file, and music output gets its
                                // tags written. Text output regenerates and copies index files,
                                // except when the source itself is a bookmark or index file.
                                if (mi.MediaType == EMediaType.EMediaType_Video)
                                {
                                    MediaItemVideo miVideo = mi as MediaItemVideo;
                                    miVideo.SaveThumbnailFile(transcode.DestinationFilePath);
                                }
                                /* If file type is MP3, attempt to export metadata */
                                else if (mi.MediaType == EMediaType.EMediaType_Music)
                                {
                                    MediaItemMusic miMusic = mi as MediaItemMusic;
                                    miMusic.ExportMetadataToFile(transcode.DestinationFilePath);
                                }
                                else if (mi.MediaType == EMediaType.EMediaType_Text && MainForm.Current.IsDeviceConnected &&
                                    !Path.GetFileName(transcode.SourceFilePath).Equals(MediaItemBookmark.BookmarkFileName) &&
                                    !Path.GetFileName(transcode.SourceFilePath).Equals(MediaItemText.IndexFileName))
                                {
                                    /* Copy the regenerated text index files to the device */
                                    int bypass = (SourcePath != null) ? SourcePath.Length : 0;
                                    // Same prefix cut as in the copy-back loops: SourcePath's
                                    // length, plus one separator unless SourcePath is a drive root
                                    // of three or fewer characters.
                                    bypass = (bypass > 3) ? bypass + 1 : bypass;

                                    // The text folder from the app state, taken under SourcePath,
                                    // is the folder whose index is regenerated.
                                    string textFolder = Path.Combine(SourcePath, AppState.State.TextFolder);
                                    // GenerateIndexOfTextDocs returns the index files it produced,
                                    // and each is copied to the same relative place under
                                    // DestPath.
                                    string[] indexFiles = MediaItemText.GenerateIndexOfTextDocs(textFolder, false);
                                    string destination, directory;
                                    foreach (string source in indexFiles)
                                    {
                                        destination = Path.Combine(DestPath, source.Substring(bypass));
                                        destination = FileSystemUtils.ValidateFilePath(destination);
                                        // Each index file is copied in its own try, so one failure
                                        // is logged and the rest are still copied.
                                        try
                                        {
                                            directory = Path.GetDirectoryName(destination);
                                            // Creates the destination folder first, because the
                                            // copy needs it to exist.
                                            if (!Directory.Exists(directory))
                                            {
                                                Directory.CreateDirectory(directory);
                                            }
                                            // Copies the file with its time stamps; the true
                                            // argument is passed through to CopyFileAndTimeStamps.
                                            CopyFileAndTimeStamps(source, destination, true);
                                        }
                                        catch (Exception ex)
                                        {
                                            m_log.Error(ex.Message);
                                        }
                                    }
                                }

                            }
                            catch (Exception e)
                            {
                                // The exception text becomes the job's error message, so the job
                                // reports the failure even though processing goes on.
                                m_log.Warn(e.Message);
                                transcode.ErrorMessage = e.Message;
                            }

                            /* Update the original MediaItem if needed. (Ie, update mi with the new dst file if necessary */
                            EMediaType oldMediaType = mi.MediaType;
                            // Re-imports from the converted file. mi now describes the output,
                            // whose MediaFiles are queued below.
                            mi = MediaItem.Import(transcode.DestinationFilePath, true);
                            // On a failed import, the job gets a localized error and the output
                            // file is deleted on a best-effort basis before returning.
                            if (mi == null)
                            {
                                m_log.Warn("Import File Failure " + transcode.DestinationFilePath);
                                transcode.ErrorMessage = ResourceMgr.Main.Localized("Error");
                                try
                                {
                                    File.Delete(transcode.DestinationFilePath);
                                }
                                catch { }
                                return;
                            }

                            /* Stop here if the MediaType has changed. */
                            if (mi.MediaType != oldMediaType)
                            {
                                // A converted file whose media type differs from the source's is
                                // left in place, and nothing is copied to the device.
                                return;
                            }

                            /* Sync back to device if the shadow folder is the primary selected device path. */
                            if (!String.IsNullOrEmpty(MainForm.Current.ShadowPath) && MainForm.Current.ShadowPath.Equals(SourcePath, StringComparison.OrdinalIgnoreCase))
                            {
                                /* Sync back if this is not a sync operation. (Prevents re-syncing of the source) */
                                if (String.IsNullOrEmpty(DestPath) || !transcode.SourceFilePath.StartsWith(DestPath, StringComparison.OrdinalIgnoreCase))
                                {
                                    // With an empty DestPath there is no device target, so no
                                    // copies are queued.
                                    if (!String.IsNullOrEmpty(DestPath))
                                    {
                                        // Example: SourcePath "E:\Shadow" gives 10, so
                                        // "E:\Shadow\Video\v.mp4" maps to DestPath joined with
                                        // "Video\v.mp4". A root like "E:\" keeps 3.
                                        int bypass = (SourcePath != null) ? SourcePath.Length : 0;
                                        bypass = (bypass > 3) ? bypass + 1 : bypass;

                                        // Each file goes to index 1 in turn, so walking backwards
                                        // leaves the files queued in their own order behind the
                                        // list's head.
                                        for (int x = mi.MediaFiles.Count - 1; x >= 0; x--)
                                        {
                                            MediaFile mf = mi.MediaFiles[x];
                                            string source = mf.SrcFilePath;

                                            // Here the sync-queue entry is made for every media
                                            // file, before the destination is built and without
                                            // checking that the file exists.
                                            DeviceSyncQueueTransfer(source, mi.Name);

                                            string destination = Path.Combine(DestPath, source.Substring(bypass));
                                            destination = FileSystemUtils.ValidateFilePath(destination);

                                            // Copy jobs are queued only while the source root
                                            // exists on disk.
                                            if (Directory.Exists(m_sourceRoot))
                                            {
                                                // An empty list gets the job appended. Otherwise the
                                                // job goes to index 1, right behind whatever job
                                                // heads the copy list.
                                                if (m_transferMgr.Items.Count < 1)
                                                {
                                                    m_transferMgr.Add(destination, source, destination);
                                                }
                                                else
                                                {
                                                    m_transferMgr.Insert(1, destination, source, destination);
                                                }
                                                // The finished conversion is still listed while its
                                                // listeners run; copies wait for the others, whose
                                                // index must still find this document staged.
                                                if (m_transcodeMgr.Items.Count < 2)
                                                    m_transferMgr.StartTopJobs();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        m_log.Warn(e.Message);
                    }
                }
            }
            else if (m_log.IsWarnEnabled)
            {
                // Reached for jobs that are not conversions, lack a path, or did not finish as
                // Completed.
                m_log.WarnFormat("Could not process job completion {0}", te.JobID);
            }
        }
    
        /// <summary>
        /// Sets which buttons are shown for the view's mode on load. syncButton is hidden in both
        /// modes; UpdateButtonStates later sets only its Checked, Playing, frame and tooltip.
        /// </summary>
        private void DeviceViewCtrl_Load(object sender, EventArgs e)
        {
            // Backup mode hides the device-connection indicator and sync controls, and passes null
            // to UpdateInfoPanel to clear the info panel.
            if (BackupMode)
            {
                deviceConnected.Visible = false;
                syncButton.Visible = false;
                newBookmarkButton.Visible = false; 
                /* Clear the info panel */
                deviceConnected.Visible = false;
                UpdateInfoPanel(null);
            }
            else
            {   /* Painting issue */
                // Outside backup mode the backup-all and restore-all buttons are hidden;
                // UpdateButtonStates changes their Enabled state only in backup mode.
                backupAllButton.Visible = false;
                restoreAllButton.Visible = false;
                syncButton.Visible = false;
            }
        }
    
        /// <summary>
        /// Recomputes toolbar state from the connection, folder history, sync queue, tree and list
        /// selection. The base class goes first, so settings made here override any it makes for
        /// the same controls.
        /// </summary>
        protected override void UpdateButtonStates()
        {
            base.UpdateButtonStates();

            /* Don't update buttons if this CTL is running in Design mode */
            if (this.DesignMode)
            {
                return;
            }
            // A disabled view counts as disconnected, so every button gated on this flag turns off
            // with the control.
            bool isDeviceConnected = MainForm.Current.IsDeviceConnected && this.Enabled;

            // Forward needs a later history entry, and back needs an earlier one. Example: 3
            // entries at index 2 means forward is off and back is on; 1 entry at index 0 means
            // both are off. Both also need the tree to be visible.
            forwardButton.Enabled = m_folderPathHistory.Count > 0 && m_folderPathHistoryIndex < (m_folderPathHistory.Count - 1) && treeView.Visible;
            backButton.Enabled = m_folderPathHistory.Count > 0 && m_folderPathHistoryIndex > 0 && treeView.Visible;

            // Backup mode drives only the bulk backup and restore buttons. The indicator,
            // sync-button and bookmark handling applies outside backup mode only.
            if (BackupMode)
            {
                backupAllButton.Enabled = isDeviceConnected && listView.Visible;
                restoreAllButton.Enabled = isDeviceConnected && listView.Visible;
            }
            else
            {
                // The connected indicator and the name icon swap with the connection; the name
                // icon also stays hidden while the view is disabled.
                deviceConnected.Visible = isDeviceConnected;
                nameIconLabel.Visible = !isDeviceConnected && this.Enabled;
                syncButton.Checked = isDeviceConnected;
                nameLabel.Visible = this.Enabled;
                
                // A non-empty device sync queue animates the sync button. The tooltip either says
                // the device is not synchronized or asks for it to be connected, depending on the
                // connection.
                if (MainForm.Current.DeviceSyncQueue.Count > 0)
                {
                    syncButton.Playing = true;
                    if (isDeviceConnected)
                    {
                        toolTip.SetToolTip(syncButton, ResourceMgr.Main.Localized("DeviceIsNotSynchronized"));
                    }
                    else
                    {
                        toolTip.SetToolTip(syncButton, ResourceMgr.Main.Localized("ConnectDeviceToSynchronize"));
                    }
                }
                else
                {
                    syncButton.Playing = false;
                    // With an empty queue the animation stops on its last frame, and the tooltip
                    // reports the device as synchronized.
                    syncButton.CurrentFrame = syncButton.FrameCount - 1;
                    toolTip.SetToolTip(syncButton, ResourceMgr.Main.Localized("DeviceSynchronized"));
                }
                // Without a bookmark folder the new-bookmark button is hidden; otherwise it
                // follows BookmarkSelected.
                if (!String.IsNullOrEmpty(AppState.State.BookmarkFolder))
                {
                    newBookmarkButton.Enabled = BookmarkSelected;
                }
                else
                {
                    newBookmarkButton.Visible = false; 
                }
            }
            // Folder create and delete need only a selected tree node and ignore the list
            // selection.
            createFolderButton.Enabled = treeView.SelectedNode != null; 
            deleteFolderButton.Enabled = treeView.SelectedNode != null;


            // Selection branch: taken for selected list items, or for a focused tree with a
            // selected node even when no list item is selected. In that second case the counts
            // stay zero, so transfer, preview and delete all turn off.
            if (m_mediaItemsSelected.Count > 0 || ( treeView.Focused && treeView.SelectedNode != null))
            {
                int fileCount = 0;
                int countAvailable = 0;
                int countDevFolders = 0;
                // Counts folder items with any media available, and non-folder items whose media
                // is complete. Items with null MediaFiles count toward neither.
                foreach (MediaItem mi in m_mediaItemsSelected)
                {
                    if (mi is MediaItemFolder)
                    {
                        countDevFolders += (mi.AnyMediaAvailable) ? 1 : 0;
                    }
                    else if (mi.MediaFiles != null)
                    {
                        fileCount += mi.MediaFiles.Count;
                        countAvailable += (mi.AnyMediaComplete) ? 1 : 0;
                    }
                }
                // Transfer needs at least one counted item and a visible list. The same value is
                // stored in TransferEnabled.
                transferButton.Enabled = TransferEnabled = (countAvailable > 0 || countDevFolders > 0) && listView.Visible;
                
                // Checks the first item of the whole list, not the selection. A list headed by a
                // game or game save turns preview off.
                if (m_mediaItems.Count > 0 && (m_mediaItems[0] is MediaItemGameSave || m_mediaItems[0] is MediaItemGame))
                {
                    previewButton.Enabled = false;
                }
                else
                {
                    // Preview also needs at least one complete non-folder item, a device that is
                    // not a MobilePortableDevice, and a visible list.
                    previewButton.Enabled = countAvailable > 0 && !(MainForm.CurrentDevice is MobilePortableDevice) && listView.Visible;
                }
                /* Items in a playlist can't be deleted */
                deleteItemButton.Enabled = m_mediaItemsSelected.Count > 0 && !IsTreeNodeAPlaylist(treeView.SelectedNode) && listView.Visible;

            }
            else
            {
                // With nothing selected and no focused tree selection, the list-item actions are
                // all disabled.
                deleteItemButton.Enabled = false;
                previewButton.Enabled = false;
                transferButton.Enabled = TransferEnabled = false;
            }
        }
    
        /// <summary>
        /// Picks the row color, status icon and icon opacity for an item. The checks run in order
        /// of precedence: offline returns at once, then a base icon by item kind, then DRM, then a
        /// sync mark, which returns early, then opaque. Example: a protected item queued for sync
        /// shows the sync-queue icon; a protected opaque item not queued shows the opaque icon.
        /// </summary>
        protected override void GetMediaItemStatusGUI(MediaItem mi, bool showThumbnails,
            out Color color, out Image imgStatus, out float imgAlpha)
        {
            // Defaults: fully opaque and no icon. With thumbnails shown, an unprotected, unqueued
            // item that is not opaque keeps a null icon.
            imgAlpha = 1;
            imgStatus = null;

            /* No media available and no job is running at this moment */
            if (!mi.AnyMediaAvailable)
            {
                // Offline items get the offline color and icon at 30% opacity; this is the only
                // path that lowers the alpha.
                color = m_offlineColor;
                imgStatus = Properties.Resources.Status_Offline;
                imgAlpha = 0.3f;

                return;
            }

            // Available items use the list's own text color.
            color = listView.ForeColor;
            // Kind icons are set only without thumbnails: folder, playlist and bookmark icons,
            // with the online icon for every other kind.
            if (!showThumbnails)
            {
                if (mi is MediaItemFolder)
                {
                    imgStatus = Properties.Resources.LVFolder;
                }
                else if (mi is MediaItemPlaylist)
                {
                    imgStatus = Properties.Resources.LVPlaylist;
                }
                else if (mi is MediaItemBookmark)
                {
                    imgStatus = Properties.Resources.LVBookmarks;
                }
                else
                {
                    imgStatus = Properties.Resources.Status_Online;
                }
            }

            // The protected icon replaces any kind icon, and it also applies when thumbnails are
            // shown.
            if (mi.LicenseInfo.IsDRMProtected)
            {
                imgStatus = Properties.Resources.Status_ProtectedOk;
            }

            if (mi.SyncStatus != ESyncStatus.NoSync)
            {   /* This media is scheduled for sync so set the item icon */
                imgStatus = Properties.Resources.Status_InSyncQueue;
                // Returning here keeps the sync-queue icon even for opaque items.
                return;
            }

            /* This media is opaque (can't be synced) so set the item icon.  This does not have to be a synced item */
            if (mi.Opaque)
            {
                imgStatus = Properties.Resources.Status_Opaque;
            }
        }

        /// <summary>
        /// Rebuilds the folder tree and restores the previous selection. A full update, or an empty
        /// tree, recreates the root nodes from the configured folders. Every call then creates
        /// missing folders and refills each branch. The selection handler is detached throughout,
        /// and the root nodes are reused between calls.
        /// </summary>
        protected override void UpdateTreeView(bool fullupdate)
        {
            /* Populate the TreeView if needed */
            if (this.DesignMode || treeView == null || !treeView.Visible)
            {
                return;
            }

            /* Suspend the layouts and updates. */
            treeView.SuspendLayout();
            // BeginUpdate and SuspendLayout are paired with EndUpdate and ResumeLayout at the end.
            // Nothing in between returns early, and each branch fill swallows its own exceptions.
            treeView.BeginUpdate();

            /* Unregister the tree node event. */
            treeView.AfterSelect -= treeView_AfterSelect;

            /* Adjust the TreeView to reflect the desired folder path. */
            string lastTreePath = null;
            // Saves the selected node's Tag (its path string) so the same path can be reselected
            // after nodes are cleared or refilled.
            if (treeView.SelectedNode != null)
            {
                lastTreePath = treeView.SelectedNode.Tag as string;
            }
            
            // Root rebuild. Roots are added in this order: bookmarks, game saves, games, music,
            // photos, camera (unless placed under photos), then video. The order of adding sets
            // the order shown.
            if (fullupdate || treeView.Nodes.Count < 1)
            {
                /* Load the TreeNodes from disk if that our intent */
                /* Clear and rebuild the TreeView. */
                treeView.Nodes.Clear();

                // If a DirectoryNotFoundException escapes, the roots built so far are kept and the
                // rest are skipped without notice.
                try
                {
                    // When SourcePath is null or missing, the tree stays cleared and no root
                    // fields are changed.
                    if (SourcePath != null && Directory.Exists(SourcePath))
                    {
                        if (!String.IsNullOrEmpty(BookmarkFolderPath))
                        {
                            // Each root node object is reused when it already exists. Only its
                            // text, Tag, color and icons are reset, and it is added only when
                            // absent.
                            if (BookmarkRootNode == null)
                            {
                                BookmarkRootNode = new TreeNode();
                            }
                            BookmarkRootNode.Text = ResourceMgr.Main.Localized("Bookmarks");
                            BookmarkRootNode.Tag = BookmarkFolderPath;
                            BookmarkRootNode.ForeColor = treeView.ForeColor;
                            BookmarkRootNode.ImageIndex = (int)EShellIcon.EShellIcon_Bookmarks;
                            BookmarkRootNode.SelectedImageIndex = (int)EShellIcon.EShellIcon_Bookmarks;
                            if (!treeView.Nodes.Contains(BookmarkRootNode))
                            {
                                treeView.Nodes.Add(BookmarkRootNode);
                            }
                        }
                        else
                        {
                            // A category without a configured folder gets its root field set to
                            // null, and the second phase then skips it.
                            BookmarkRootNode = null;
                        }

                        if (!String.IsNullOrEmpty(GameSaveFolderPath))
                        {
                            if (GameSaveRootNode == null)
                            {
                                GameSaveRootNode = new TreeNode();
                            }
                            GameSaveRootNode.Text = ResourceMgr.Main.Localized("GameSaves"); ;
                            GameSaveRootNode.Tag = GameSaveFolderPath;
                            GameSaveRootNode.ForeColor = treeView.ForeColor;
                            GameSaveRootNode.ImageIndex = (int)EShellIcon.EShellIcon_Play;
                            GameSaveRootNode.SelectedImageIndex = (int)EShellIcon.EShellIcon_Play;
                            if (!treeView.Nodes.Contains(GameSaveRootNode))
                            {
                                treeView.Nodes.Add(GameSaveRootNode);
                            }
                            // Game-save and game roots keep no children: their nodes are cleared
                            // here and again on every call below.
                            GameSaveRootNode.Nodes.Clear();
                        }
                        else
                        {
                            GameSaveRootNode = null;
                        }

                        if (!String.IsNullOrEmpty(GameFolderPath))
                        {
                            if (GameRootNode == null)
                            {
                                GameRootNode = new TreeNode();
                            }
                            GameRootNode.Text = ResourceMgr.Main.Localized("Game"); ;
                            GameRootNode.Tag = GameFolderPath;
                            GameRootNode.ForeColor = treeView.ForeColor;
                            GameRootNode.ImageIndex = (int)EShellIcon.EShellIcon_Game;
                            GameRootNode.SelectedImageIndex = (int)EShellIcon.EShellIcon_Game;
                            if (!treeView.Nodes.Contains(GameRootNode))
                            {
                                treeView.Nodes.Add(GameRootNode);
                            }
                            GameRootNode.Nodes.Clear();
                        }
                        else
                        {
                            GameRootNode = null;
                        }


                        if (!String.IsNullOrEmpty(MusicFolderPath))
                        {
                            if (MusicRootNode == null)
                            {
                                MusicRootNode = new TreeNode();
                            }
                            MusicRootNode.Text = ResourceMgr.Main.Localized("Music");
                            // A different alternate music folder (case-insensitive) is joined to
                            // the main path with AppConsts.ConcatPathSep in the Tag, and the
                            // branch fill receives both.
                            if (!String.IsNullOrEmpty(m_musicFolderPathAlt) &&
                                 !MusicFolderPath.Equals(m_musicFolderPathAlt, StringComparison.OrdinalIgnoreCase))
                            {
                                MusicRootNode.Tag = MusicFolderPath + AppConsts.ConcatPathSep + m_musicFolderPathAlt;
                            }
                            else
                            {
                                MusicRootNode.Tag = MusicFolderPath;
                            }
                            MusicRootNode.ForeColor = treeView.ForeColor;
                            MusicRootNode.ImageIndex = (int)EShellIcon.EShellIcon_Music;
                            MusicRootNode.SelectedImageIndex = (int)EShellIcon.EShellIcon_Music;
                            if (!treeView.Nodes.Contains(MusicRootNode))
                            {
                                treeView.Nodes.Add(MusicRootNode);
                            }
                        }
                        else
                        {
                            MusicRootNode = null;
                        }

                        if (!String.IsNullOrEmpty(PhotoFolderPath))
                        {
                            if (PhotoRootNode == null)
                            {
                                PhotoRootNode = new TreeNode();
                            }
                            PhotoRootNode.Text = ResourceMgr.Main.Localized("Photo");
                            if (!String.IsNullOrEmpty(m_photoFolderPathAlt) &&
                                    !PhotoFolderPath.Equals(m_photoFolderPathAlt, StringComparison.OrdinalIgnoreCase))
                            {
                                // The photo root can carry up to three paths: main, alternate, and
                                // the PhotoFolderAlt2 folder under m_sourceRoot. The third is
                                // added only when both the alternate is set and PhotoFolderAlt2 is
                                // configured.
                                String pathLocalDefault = String.Empty;
                                if (!String.IsNullOrEmpty(AppState.State.PhotoFolderAlt2))
                                {
                                    pathLocalDefault = Path.Combine(m_sourceRoot, AppState.State.PhotoFolderAlt2);
                                }
                                if (!String.IsNullOrEmpty(pathLocalDefault))
                                {
                                    PhotoRootNode.Tag = PhotoFolderPath + AppConsts.ConcatPathSep + m_photoFolderPathAlt + AppConsts.ConcatPathSep + pathLocalDefault;
                                }
                                else
                                {
                                    PhotoRootNode.Tag = PhotoFolderPath + AppConsts.ConcatPathSep + m_photoFolderPathAlt;
                                }
                                
                            }
                            else
                            {
                                PhotoRootNode.Tag = PhotoFolderPath;
                            }
                            PhotoRootNode.ForeColor = treeView.ForeColor;
                            PhotoRootNode.ImageIndex = (int)EShellIcon.EShellIcon_Photos;
                            PhotoRootNode.SelectedImageIndex = (int)EShellIcon.EShellIcon_Photos;
                            if (!treeView.Nodes.Contains(PhotoRootNode))
                            {
                                treeView.Nodes.Add(PhotoRootNode);
                            }
                        }
                        else
                        {
                            PhotoRootNode = null;
                        }

                        // Camera root: placed under the photo root when CameraNodeUnderPhoto is
                        // set, otherwise added as a top-level root. Its children are cleared
                        // before the branch is refilled.
                        if (!String.IsNullOrEmpty(m_cameraFolderPath))
                        {
                            if (m_cameraRootNode == null)
                            {
                                m_cameraRootNode = new TreeNode();
                            }
                            m_cameraRootNode.Text = ResourceMgr.Main.Localized("Camera");
                            m_cameraRootNode.Tag = m_cameraFolderPath;
                            m_cameraRootNode.ForeColor = treeView.ForeColor;
                            /* Special Case */
                            if (AppState.State.CameraNodeUnderPhoto)
                            {
                                // With CameraNodeUnderPhoto set but no photo root, the camera node
                                // is added nowhere, though it is still filled below.
                                if (PhotoRootNode != null && !PhotoRootNode.Nodes.Contains(m_cameraRootNode))
                                {
                                    PhotoRootNode.Nodes.Add(m_cameraRootNode);
                                }
                                /* Use folder icon to make Camera look like a sub-folder */
                                m_cameraRootNode.ImageIndex = (int)EShellIcon.EShellIcon_Photos_Camera;
                                m_cameraRootNode.SelectedImageIndex = (int)EShellIcon.EShellIcon_Photos_Camera;
                            }
                            else
                            {
                                // As a top-level root, the camera node uses the camera icon; under
                                // photos it uses the photos-camera icon.
                                if (!treeView.Nodes.Contains(m_cameraRootNode))
                                {
                                    treeView.Nodes.Add(m_cameraRootNode);
                                }
                                m_cameraRootNode.ImageIndex = (int)EShellIcon.EShellIcon_Camera;
                                m_cameraRootNode.SelectedImageIndex = (int)EShellIcon.EShellIcon_Camera;
                            }
                            m_cameraRootNode.Nodes.Clear();
                        }
                        else
                        {
                            m_cameraRootNode = null;
                        }

                        if (!String.IsNullOrEmpty(VideoFolderPath))
                        {
                            if (VideoRootNode == null)
                            {
                                VideoRootNode = new TreeNode();
                            }
                            VideoRootNode.Text = ResourceMgr.Main.Localized("Video");
                            if (!String.IsNullOrEmpty(m_videoFolderPathAlt) &&
                                        !VideoFolderPath.Equals(m_videoFolderPathAlt, StringComparison.OrdinalIgnoreCase))
                            {
                                VideoRootNode.Tag = VideoFolderPath + AppConsts.ConcatPathSep + m_videoFolderPathAlt;
                            }
                            else
                            {
                                VideoRootNode.Tag = VideoFolderPath;
                            }
                            VideoRootNode.ForeColor = treeView.ForeColor;
                            VideoRootNode.ImageIndex = (int)EShellIcon.EShellIcon_Video;
                            VideoRootNode.SelectedImageIndex = (int)EShellIcon.EShellIcon_Video;
                            if (!treeView.Nodes.Contains(VideoRootNode))
                            {
                                treeView.Nodes.Add(VideoRootNode);
                            }
                        }
                        else
                        {
                            VideoRootNode = null;
                        }
                    }
                }
                catch (DirectoryNotFoundException)
                {
                }
            }

            // Branch phase, run on every call. Each category creates its folder if missing and,
            // except for game saves and games, refills its branch from the node's Tag. Each
            // category has its own try with an empty catch, so one failure does not stop the rest.
            if (BookmarkRootNode != null)
            {
                try
                {
                    if (!String.IsNullOrEmpty(BookmarkFolderPath) && !Directory.Exists(BookmarkFolderPath))
                    {
                        Directory.CreateDirectory(BookmarkFolderPath);
                    }

                    // Bookmark branches pass false for the playlist flag; the media branches pass
                    // ShowPlaylistsInTreeView.
                    PopulateTreeViewBranch(treeView, BookmarkRootNode, BookmarkRootNode.Tag as string, false, fullupdate);
                }
                catch
                {
                }
            }

            // For game saves and games, only the folder is created; the node's children are
            // cleared and no branch is filled.
            if (GameSaveRootNode != null)
            {
                try
                {
                    if (!String.IsNullOrEmpty(GameSaveFolderPath) && !Directory.Exists(GameSaveFolderPath))
                    {
                        Directory.CreateDirectory(GameSaveFolderPath);
                    }
                }
                catch
                {
                }
                GameSaveRootNode.Nodes.Clear();
            }

            if (GameRootNode != null)
            {
                try
                {
                    if (!String.IsNullOrEmpty(GameFolderPath) && !Directory.Exists(GameFolderPath))
                    {
                        Directory.CreateDirectory(GameFolderPath);
                    }
                }
                catch
                {
                }
                GameRootNode.Nodes.Clear();
            }

            if (MusicRootNode != null)
            {
                try
                {
                    if (!String.IsNullOrEmpty(MusicFolderPath) && !Directory.Exists(MusicFolderPath))
                    {
                        Directory.CreateDirectory(MusicFolderPath);
                    }
                    // Passes the full Tag, so a music root with an alternate folder is filled from
                    // both paths.
                    PopulateTreeViewBranch(treeView, MusicRootNode, MusicRootNode.Tag as string, ShowPlaylistsInTreeView, fullupdate);
                }
                catch
                {
                }
            }

            if (PhotoRootNode != null)
            {
                try
                {
                    if (!String.IsNullOrEmpty(PhotoFolderPath) && !Directory.Exists(PhotoFolderPath))
                    {
                        Directory.CreateDirectory(PhotoFolderPath);
                    }
                    PopulateTreeViewBranch(treeView, PhotoRootNode, PhotoRootNode.Tag as string, ShowPlaylistsInTreeView, fullupdate);
                }
                catch
                {
                }
            }

            if (m_cameraRootNode != null)
            {
                try
                {
                    if (!String.IsNullOrEmpty(m_cameraFolderPath) && !Directory.Exists(m_cameraFolderPath))
                    {
                        Directory.CreateDirectory(m_cameraFolderPath);
                    }
                    // The camera branch is filled from m_cameraFolderPath alone, wherever the node
                    // was placed.
                    PopulateTreeViewBranch(treeView, m_cameraRootNode, m_cameraRootNode.Tag as string, ShowPlaylistsInTreeView, fullupdate);
                }
                catch
                {
                }
            }

            if (VideoRootNode != null)
            {
                try
                {
                    if (!String.IsNullOrEmpty(VideoFolderPath) && !Directory.Exists(VideoFolderPath))
                    {
                        Directory.CreateDirectory(VideoFolderPath);
                    }
                    PopulateTreeViewBranch(treeView, VideoRootNode, VideoRootNode.Tag as string, ShowPlaylistsInTreeView, fullupdate);
                }
                catch
                {
                }
            }

            /* Reregister the tree node event and restore the visible path. */
            if (fullupdate)
            {
                // Order matters: on a full update the handler is attached before TreeNodePath is
                // set, so a selection change made by that setter reaches treeView_AfterSelect. On
                // a partial update it is set first, so such a change does not.
                treeView.AfterSelect += treeView_AfterSelect;
                TreeNodePath = lastTreePath;
            }
            else
            {
                TreeNodePath = lastTreePath;
                treeView.AfterSelect += treeView_AfterSelect;
            }

            /* In case the node is not selected, and the tree has nodes ... give it something. */
            if (treeView.SelectedNode == null && treeView.Nodes.Count > 0)
            {
                // Falls back to the first root when no node is selected. The handler is already
                // attached, so this selection raises AfterSelect.
                treeView.SelectedNode = treeView.Nodes[0];
            }

            /* Resume layout updates.*/
            treeView.EndUpdate();
            
            // Resumes layout and repaints after EndUpdate, closing the suspension begun at the
            // top.
            treeView.ResumeLayout();
            treeView.Invalidate();
        }

        /// <summary>
        /// Forwards to the three-argument overload with 0 as the third argument.
        /// </summary>
        protected override void UpdateListViewItem(MediaItem mi, float percentComplete)
        {
            UpdateListViewItem(mi, percentComplete, 0);
        }

        /// <summary>
        /// Forwards to the overload taking an int, passing 0.
        /// </summary>
        public override void UpdateListViewItems()
        {
            UpdateListViewItems(0);
        }
   }
}
