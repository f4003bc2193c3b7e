using System;
using System.Collections;
using System.IO;
using System.Resources;
using System.Web;
using System.Windows.Forms;

using MediaManager;
using MediaManager.Dialogs;
using MediaManager.GUI;
using MediaManager.Playback;
using MediaManager.Zoomer;

using Sony.MediaSoftware.Kernel;
using Sony.MediaSoftware.Tools;

namespace MediaManager
{
    public partial class ViewCtrl : System.Windows.Forms.UserControl, IPointToItemMapper
	{
        /// <summary>
        /// Rebuilds the tree branch that holds the folder, on the view's thread: the watchers call
        /// their handlers on their own.
        /// </summary>
        private void UpdateParentBranchSync(string originalPath)
        {
            try
            {
                Invoke(new MethodInvoker(delegate
                {
                    TreeNode parentTreeNode = FindTreeNodeFromPath(Path.GetDirectoryName(originalPath));
                    if (parentTreeNode != null)
                        PopulateTreeViewBranch(treeView, parentTreeNode, parentTreeNode.Tag as string, ShowPlaylistsInTreeView, false);
                }));
            }
            catch (System.Threading.ThreadInterruptedException)
            {
            }
        }

        // substituted with FileSystemWatcher
        // instead of polling for changes, let Windows let us know when the dir contents have changed
        protected void watcher_Renamed(object sender, System.IO.RenamedEventArgs e)
        {
            // The watcher's events can arrive before the control has a window handle, or after it
            // is gone. Such events are ignored, because no update could be posted.
            if (!this.Created || !this.IsHandleCreated)
                return;

            if (!this.Visible)
            {
                // The change is only noted while the control is hidden, so a hidden view does no
                // refresh work. The refresh runs once the view is shown again.
                this.m_needUpdateOnVisible = true;
                return;
            }

            // An update is queued at once, before the folder checks, and queued again below with a
            // longer timeout.
            this.UpdateStateTimeoutSync(false, 1000);

            // The watcher reports its own path, and WatcherFilePath maps it to the path the tree
            // and list work with. The folder comparisons below depend on that mapped path.
            string originalPath = WatcherFilePath(e.FullPath);

            // Refreshing the whole tree is a very time/resource consuming approach,
            // so only the branch of the parent folder is updated
            if (Directory.Exists(originalPath))
            {
                // A parent that is not in the tree, such as a branch never expanded, is skipped.
                // The update that follows still runs.
                UpdateParentBranchSync(originalPath);

                this.UpdateStateTimeoutSync(false, 2 * 1000);
                return;
            }

            this.UpdateStateTimeoutSync(false, 2 * 1000);
        }

        protected void watcher_Changed(object sender, System.IO.FileSystemEventArgs e)
        {
            if (!this.Created || !this.IsHandleCreated)
                return;

            // For a change event, the path is mapped before the visibility check, unlike the other
            // handlers. The order has no effect on the result.
            string originalPath = WatcherFilePath(e.FullPath);

            if (!this.Visible)
            {
                this.m_needUpdateOnVisible = true;
                return;
            }

            // Refreshing the whole tree is a very time/resource consuming approach,
            // so only the branch of the parent folder is updated
            if (Directory.Exists(originalPath))
            {
                UpdateParentBranchSync(originalPath);

                this.UpdateStateTimeoutSync(false, 2 * 1000);
                return;
            }

            // If the file change which happens right in the current folder.
            // This can be even the second change of the file, which happens
            // when the shadow file is created (in this case  its attributes are
            // changing after its creation).
            if (Path.GetDirectoryName(originalPath).Equals(CurrentFolderPath, StringComparison.InvariantCultureIgnoreCase))
            {
                // If the file is in any job queue, wait longer before updating
                if (MainForm.Current.JobQueueCtrl.IsSourceFileInAnyJobQueue(new MediaFile(originalPath)))
                {
                    this.UpdateStateTimeoutSync(false, 5 * 1000);
                    return;
                }

                this.UpdateStateTimeoutSync(false, 2 * 1000);
                return;
            }
        }

        protected virtual void watcher_Created(object sender, System.IO.FileSystemEventArgs e)
        {
            if (!this.Created || !this.IsHandleCreated)
                return;

            if (!this.Visible)
            {
                this.m_needUpdateOnVisible = true;
                return;
            }

            string originalPath = WatcherFilePath(e.FullPath);

            // If it is a folder creation, find its parent treenode and update only its branch.
            if (Directory.Exists(originalPath))
            {
                UpdateParentBranchSync(originalPath);

                this.UpdateStateTimeoutSync(false, 2 * 1000);
                return;
            }

            // The file was created right in the current folder.
            if (File.Exists(originalPath) &&
                Path.GetDirectoryName(originalPath).Equals(CurrentFolderPath, StringComparison.InvariantCultureIgnoreCase))
            {
                this.UpdateStateTimeoutSync(false, 2 * 1000);
                return;
            }

            // Files created anywhere else
            this.UpdateStateTimeoutSync(true, 5 * 1000);
        }

        protected virtual void watcher_Deleted(object sender, System.IO.FileSystemEventArgs e)
        {
            if (!this.Created || !this.IsHandleCreated)
                return;

            if (!this.Visible)
            {
                this.m_needUpdateOnVisible = true;
                return;
            }

            string originalPath = WatcherFilePath(e.FullPath);

            // If it is a folder deleted, find its parent treenode and update only its branch.
            if (SelectTreeNodeFromPathSync(originalPath))
            {
                UpdateParentBranchSync(originalPath);

                this.UpdateStateTimeoutSync(false, 2 * 1000);
                return;
            }

            // The file was deleted right in the current folder.
            if (Path.GetDirectoryName(originalPath).Equals(CurrentFolderPath, StringComparison.InvariantCultureIgnoreCase))
            {
                this.UpdateStateTimeoutSync(false, 2 * 1000);
                return;
            }

            this.UpdateStateTimeoutSync(true, 5 * 1000);
        }

        private void ViewCtrl_Load(object sender, System.EventArgs e)
        {
            if (this.DesignMode) return;
        }

        protected void listView_Click(object sender, System.EventArgs e)
        {
        }

		protected void listView_SelectedIndexChanged(object source, ClickEventArgs e)
		{			
			//if we're enabled
			if(listView.Enabled)
			{
				UpdateSelectedStatus();
			}
		}
        
        protected virtual bool PreviewItem(MediaItem mi)
        {
            // Items are not previewed when they are opaque, folders, games or game saves, or have
            // no files, or when previewing is turned off.
            if (mi == null ||
                !previewButton.Enabled ||
                mi.Opaque ||
                (mi.MediaType == EMediaType.EMediaType_GameSave) ||
                (mi.MediaType == EMediaType.EMediaType_Folder) ||
                (mi.MediaType == EMediaType.EMediaType_Game) ||
                (mi.MediaFiles.Count < 1))
                return false;

            // First attempt to preview in internal player if possible for this media type
            // with exception for MediaItemBookmark and MediaItemText, which
            // are opened with their default applications
            bool bMadeToPlayerPreviewIt = (ModifierKeys & Keys.Control) == 0 && !(mi is MediaItemBookmark) && !(mi is MediaItemText);
            if (bMadeToPlayerPreviewIt)
            {
                MediaItemCollection mediaItems = new MediaItemCollection();
                mediaItems.Add(mi);
                bMadeToPlayerPreviewIt = MainForm.Current.PlayMediaItems(mediaItems, this is DeviceViewCtrl);
            }

            // If failed to preview in internal player attempt to preview using the default app for the file extension
            bool success = true;
            if (!bMadeToPlayerPreviewIt)
            {
                string filePathToPreview = mi.SrcFilePath;

                if (mi.MediaFiles.Default.Available)
                {
                    string workingDir = Path.GetDirectoryName(filePathToPreview);
                    success = ShellHelper.ShellExecute(IntPtr.Zero, ShellHelper.ShellVerb.Open, filePathToPreview, "", workingDir);
                    // Only the file name is kept, so the error message shows a short name and not
                    // the full path.
                    filePathToPreview = Path.GetFileName(filePathToPreview);
                }
                else if (mi is MediaItemBookmark) // for bookmarks open the file or its URL
                {
                    filePathToPreview = mi.SrcFilePath;
                    // A bookmark with no source file falls back to its URL.
                    if (filePathToPreview == null || filePathToPreview == string.Empty)
                        filePathToPreview = mi.MediaFiles.Default.URL;
                    success = ShellHelper.ShellExecute(IntPtr.Zero, ShellHelper.ShellVerb.Open, filePathToPreview, "", "");
                }

                // Show message box if previewing failed
                if (!success)
                {
                    SNMessageBox.Show(this,
                        string.Format(ResourceMgr.Main.Localized("CannotPreview_0"), filePathToPreview),
                        ResourceMgr.Main.Localized("PlaybackError"),
                        SNMessageBoxButtons.OK, SNMessageBoxIcon.Error, SNMessageBoxDefaultButton.button1);
                }
            }

            return success;
        }

        protected void NavigateForwardFolder()
        {
            // The history index only moves within the bounds of the list. At either end the key
            // does nothing except refresh the buttons.
            if (m_folderPathHistoryIndex < (m_folderPathHistory.Count - 1))
                SelectTreeNodeFromPath(m_folderPathHistory[++m_folderPathHistoryIndex]);
            UpdateButtonStates();
        }

        protected void NavigateBackFolder()
        {
            if (m_folderPathHistory.Count > 0 && m_folderPathHistoryIndex > 0)
                SelectTreeNodeFromPath(m_folderPathHistory[--m_folderPathHistoryIndex]);
            UpdateButtonStates();
        }

        protected virtual void listView_DoubleClick(object sender, System.EventArgs e)
        {
            MediaItem focusedItem = FirstFocusedOrSelectedMediaItem();
            if (focusedItem != null)
            {
                if ((focusedItem is MediaItemFolder) ||
                    (focusedItem is MediaItemPlaylist))
                {
                    // Navigate into the folder or playlist
                    TreeNode node = FindTreeNodeFromPath(focusedItem.SrcFilePath);
                    if (node != null)
                    {
                        treeView.SelectedNode = node;
                    }
                    else
                    {
                        string shadow = MainForm.CurrentDevice.ConvertDevicePathToShadowPath(focusedItem.SrcFilePath);
                        node = FindTreeNodeFromPath(shadow);
                        if (node != null)
                        {
                            treeView.SelectedNode = node;
                        }
                    }
                    return;
                }
            }

            if (focusedItem != null)
            {
                PreviewItem(focusedItem);
            }
            else
            {
                previewButton_Click(sender, e);
            }
        }

        protected void listView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // this needs to account for the modifier key's state
            switch (e.KeyCode)
            {
                // Enter does the same as a double click: it opens a folder or playlist, or
                // previews the item.
                case Keys.Return: listView_DoubleClick(this, System.EventArgs.Empty); break;

                case Keys.Delete:
                    if (deleteItemButton.Enabled && deleteItemButton.Visible)
                        deleteItemButton_Click(this, System.EventArgs.Empty);
                    break;

                case Keys.F5: 
                        // F5 forces a full update before the current folder is reloaded.
                        this.UpdateStateSync(true);
                        this.RefreshCurrentFolder(true);
                    break;

                case Keys.F1: MainForm.LaunchHelp(); break;

                case Keys.Left:
                    if ((e.Modifiers & Keys.Alt) == Keys.Alt)
                    {
                        NavigateBackFolder();
                        e.Handled = true;
                    }
                    break;
                case Keys.Right:
                    if ((e.Modifiers & Keys.Alt) == Keys.Alt)
                    {
                        NavigateForwardFolder();
                        e.Handled = true;
                    }
                    break;
            }

            // The selection status is updated after every key, because arrow keys and the like
            // change the selection without a click.
            if (listView.Enabled)
            {
                UpdateSelectedStatus();
            }
        }

        protected virtual void ViewCtrl_KeyDown ( object sender, KeyEventArgs e)
        {
            // this needs to account for the modifier key's state
            switch( e.KeyCode )
            {
                case Keys.F1: MainForm.LaunchHelp(); break;

                case Keys.F5: 
                    this.UpdateStateSync(true);
                    this.RefreshCurrentFolder(true);
                break;

                case Keys.Left:
                    if ((e.Modifiers & Keys.Alt) == Keys.Alt)
                    {
                        NavigateBackFolder();
                        e.Handled = true;
                    }
                break;
                case Keys.Right:
                    if ((e.Modifiers & Keys.Alt) == Keys.Alt)
                    {
                        NavigateForwardFolder();
                        e.Handled = true;
                    }
                break;
            }
        }
        
        protected void treeView_KeyDown ( object sender, KeyEventArgs e)
        {
            // this needs to account for the modifier key's state
            switch( e.KeyCode )
            {
                // Replace delete with deleteFolderButton
				case Keys.Delete:
				    if ( deleteFolderButton.Enabled && deleteFolderButton.Visible)
				    {
					    // Delete removes the folder when that button is available. Otherwise it
					    // falls back to removing the shortcut.
					    deleteFolderButton_Click ( this, System.EventArgs.Empty );    
				    }
				    else
				    {    
					    RemoveShortcutButton_Click ( this, System.EventArgs.Empty ); 
				    }
                break;

                case Keys.F5:
                    this.UpdateStateSync(true);
                    this.RefreshCurrentFolder(true);
                    break;

                case Keys.F1: MainForm.LaunchHelp(); break;

                case Keys.Left:
                    if ((e.Modifiers & Keys.Alt) == Keys.Alt)
                    {
                        NavigateBackFolder();
                        e.Handled = true;
                    }
                    break;
                case Keys.Right:
                    if ((e.Modifiers & Keys.Alt) == Keys.Alt)
                    {
                        NavigateForwardFolder();
                        e.Handled = true;
                    }
                    break;
            }
        }


        protected void listView_ColumnClickedEvent ( object source, ClickEventArgs e )
        {
			// Clicking a new column clears the sort icons of all the others and starts that column
			// descending. Clicking the same column again flips its direction. Image index 0 marks
			// descending and 1 marks ascending.
			if ( m_listSortColumn != e.ColumnIndex )
			{
				//set the templist column image to -1 and turn sort off
				for ( int i = 0; i < listView.Columns.Count; i++ )
				{		
					listView.Columns[i].ImageIndex = -1;
				}

				//set the current column to descending
				m_listSortColumn = e.ColumnIndex;				
				listView.Columns[m_listSortColumn].LastSortState	= ESortDirections.Descending;				
				listView.Columns[m_listSortColumn].ImageIndex		= 0;
			}
			else //if we did click the one that's switchable
			{
				//if we're ascending
				//then we're gonna try descending
				if( listView.Columns[m_listSortColumn].LastSortState == ESortDirections.Ascending )
				{
					listView.Columns[m_listSortColumn].LastSortState = ESortDirections.Descending;
					listView.Columns[m_listSortColumn].ImageIndex = 0;
				}
					//if we're descending
					//then we're gonna try ascending
				else
				{
					listView.Columns[m_listSortColumn].LastSortState = ESortDirections.Ascending;
					listView.Columns[m_listSortColumn].ImageIndex = 1;
				}
			}

			UpdateListView();
		}

        protected void treeView_Enter(object sender, System.EventArgs e)
        {
            if (listView.Enabled)
            {
                UpdateSelectedStatus();
            }
            UpdateButtonStates();
        }

        protected virtual string[] GetFilePathsToTransfer(bool selectedOnly, long maxTransferSize, out long totalTransferSize, bool deselectItems)
        {
            return this.GetFilePathsToTransfer(selectedOnly, null, maxTransferSize, out totalTransferSize, deselectItems);
        }

        /// <summary>
        /// Collects the paths to transfer from the list view, all items or only the selected ones.
        /// An item that would push the running size to maxTransferSize or past it is left out, but
        /// its size still counts toward totalTransferSize. So totalTransferSize can be larger than
        /// what the returned paths need, and callers compare it with free space. A maxTransferSize
        /// of zero or less means no limit.
        /// </summary>
        protected virtual string[] GetFilePathsToTransfer(bool selectedOnly, string[] fileExtensions, long maxTransferSize, out long totalTransferSize, bool deselectItems)
        {
            ArrayList Paths = new ArrayList();
            totalTransferSize = 0;

            long transferSize = 0;

            // If the current folder is actually a file (such as a playlist), transfer it too
            if (File.Exists(this.CurrentFolderPath))
                Paths.Add(this.CurrentFolderPath);

            // The lock on m_mediaItems only holds off other code that locks the same object. The
            // list view items are read and, when deselectItems is set, changed inside it.
            lock (m_mediaItems)
            {
                foreach (SNItem listItem in listView.Items)
                {
                    if (listItem.Selected != true && selectedOnly == true)
                    {
                        continue; //continue to the next item
                    }

                    MediaItem item = listItem.Tag as MediaItem;
                    if (item == null)
                    {
                        // we should not ever get here
                        continue; //continue to the next item
                    }

                    // Determine if there is enough space available to transfer this item
                    long fileSize = item.EstimateEncodedSize(TemplateBitRate);

                    if (item is MediaItemFolder)
                    {
                        // this is a special case
                        // get all the files in the folder
                        string folderPath = item.SrcFilePath;
                        // Folder items under the shadow path are turned into device paths, so the
                        // transfer list names the device folder and not its local mirror.
                        if (folderPath.StartsWith(MainForm.CurrentDevice.ShadowPath, StringComparison.OrdinalIgnoreCase))
                            folderPath = MainForm.CurrentDevice.ConvertShadowPathToDevicePath(folderPath);

                        // The estimate taken above is thrown away for folders; the size comes from
                        // summing the files found in the folder instead.
                        fileSize = 0;
                        ArrayList items = new ArrayList();
                        FindAllFilesInFolder(folderPath, ref items, ref fileSize);
                        // The test is strict, so an item that fills the space exactly is skipped.
                        // Example: with max 100, 60 already taken and a 40 byte folder, 100 > 100
                        // fails and the folder is left out.
                        if (maxTransferSize <= 0 || maxTransferSize > transferSize + fileSize)
                        {
                            Paths.Add(folderPath);
                            transferSize += fileSize;
                        }
                        totalTransferSize += fileSize;
                    }
                    else if (item is MediaItemGameSave || item is MediaItemGame || item is MediaItemVideo)
                    {
                        // Do not apply conversion for the system files
                        if (maxTransferSize <= 0 || maxTransferSize > transferSize + fileSize)
                        {
                            Paths.Add(item.SrcFilePath);
                            transferSize += fileSize;
                        }
                        totalTransferSize += fileSize;
                    }
                    else
                    {
                        foreach (MediaFile mediaFile in item.MediaFiles)
                        {
                            // When fileExtensions is null, every available file is taken.
                            // Otherwise the match is exact and case sensitive, as Array.IndexOf
                            // does it.
                            if (mediaFile.Available &&
                               (fileExtensions == null || Array.IndexOf(fileExtensions, mediaFile.FileExtension) >= 0))
                            {
                                // the media item file is stored locally on our drive so add it
                                if (maxTransferSize <= 0 || maxTransferSize > transferSize + fileSize)
                                {
                                    Paths.Add(mediaFile.SrcFilePath);
                                    transferSize += fileSize;
                                }
                                totalTransferSize += fileSize;
                            }
                            else
                            {
                                if (item is MediaItemBookmark && mediaFile.URL != null)
                                {
                                    // if it is a link then tell them to download the content by adding it to the transfer list
                                    // we won't know what's in the link until it's on the the device however
                                    Paths.Add(mediaFile.URL);
                                }
                            }
                        }
                    }

                    if (deselectItems)
                        listItem.Selected = false;

                } //foreach( ListViewItem listItem in listView.Items )
            } //lock (m_mediaItems)

            // When nothing was added and nothing was held back for space, the user is told there
            // is nothing to transfer. When items were held back for space, the message is not
            // shown here. That case is handled by the free space warning in CheckForSpaceOnDest.
            if (Paths.Count < 1)
            {
                if (maxTransferSize <= 0 || maxTransferSize > totalTransferSize)
                {
                    // Nothing was left out for lack of space, so there is simply nothing to transfer.
                    SNMessageBox.Show(this,
                        ResourceMgr.Main.Localized("NoFilesFoundToTransfer"),
                        Application.ProductName,
                        SNMessageBoxButtons.OK, SNMessageBoxIcon.Error, SNMessageBoxDefaultButton.button1);
                }
            }

            string[] pathsArray = (string[])Paths.ToArray(typeof(string));

            // Refreshes the list so that any deselection done above shows up.
            UpdateListView();

            return pathsArray;
        }

        /// <summary>
        /// Works like GetFilePathsToTransfer but on paths given by the caller, importing each one
        /// as a media item. Paths that do not import are skipped without a word. Folders get no
        /// special treatment here, and no extension filter is applied.
        /// </summary>
        protected string[] GetFilePathsToTransferThatFitOnDevice(string[] filePathsToConsider, long maxTransferSize, out long totalTransferSize)
        {
            ArrayList Paths = new ArrayList();
            totalTransferSize = 0;

            long transferSize = 0;

            foreach (string filePath in filePathsToConsider)
            {
                MediaItem item = MediaItem.Import(filePath, true);
                if (item == null)
                    continue;
                
                // Determine if there is enough space available to transfer this item
                long fileSize = item.EstimateEncodedSize(TemplateBitRate);
                
                if (item is MediaItemGameSave || item is MediaItemGame || item is MediaItemVideo)
                {
                    // Do not apply conversion for the system files
                    if (maxTransferSize <= 0 || maxTransferSize > transferSize + fileSize)
                    {
                        Paths.Add(item.SrcFilePath);
                        transferSize += fileSize;
                    }
                    totalTransferSize += fileSize;
                }
                else
                {
                    foreach (MediaFile mediaFile in item.MediaFiles)
                    {
                        if (mediaFile.Available)
                        {
                            // the media item file is stored locally on our drive so add it
                            if (maxTransferSize <= 0 || maxTransferSize > transferSize + fileSize)
                            {
                                Paths.Add(mediaFile.SrcFilePath);
                                transferSize += fileSize;
                            }
                            totalTransferSize += fileSize;
                        }
                        else
                        {
                            if (item is MediaItemBookmark && mediaFile.URL != null)
                            {
                                // if it is a link then tell them to download the content by adding it to the transfer list
                                // we won't know what's in the link until it's on the the device however
                                Paths.Add(mediaFile.URL);
                            }
                        }
                    }
                }
            } //foreach (string filePath in filePathsToConsider)

            if (Paths.Count < 1)
            {
                if (maxTransferSize <= 0 || maxTransferSize > totalTransferSize)
                {
                    // Nothing was left out for lack of space, so there is simply nothing to transfer.
                    SNMessageBox.Show(this,
                        ResourceMgr.Main.Localized("NoFilesFoundToTransfer"),
                        Application.ProductName,
                        SNMessageBoxButtons.OK, SNMessageBoxIcon.Error, SNMessageBoxDefaultButton.button1);
                }
            }

            string[] pathsArray = (string[])Paths.ToArray(typeof(string));

            return pathsArray;
        }

        //this function is here to spare the repetitiveness
        protected ulong GetSpaceOnDest(string destRoot)
        {
            if (string.IsNullOrEmpty(destRoot) == true)
            {
                return 0;
            }

            ulong freeSpace = 0;

            if (MainForm.CurrentDevice.IsConnected == true)
            {
                // For the device itself use the free space known to the main form
                if (MainForm.CurrentDevice.IsDevicePath(destRoot) || destRoot.Equals(MainForm.Current.ShadowPath))
                {
                    freeSpace = (ulong)MainForm.Current.DeviceFreeSpace;
                }
                else
                {
                    ulong freeSpaceAvailableToUser;
                    ulong fsTotalNumberOfBytes;
                    ulong fsTotalNumberOfFreeBytes;
                    FileSystemUtils.GetDiskFreeSpaceEx(System.IO.Path.GetPathRoot(destRoot),
                                                       out freeSpaceAvailableToUser,
                                                       out fsTotalNumberOfBytes,
                                                       out fsTotalNumberOfFreeBytes);
                    freeSpace = freeSpaceAvailableToUser;
                }
            }
            else
            {
                // Use GetDiskFreeSpaceEx for drives larger than 2 gig capacity
                ulong freeSpaceAvailableToUser;
                ulong fsTotalNumberOfBytes;
                ulong fsTotalNumberOfFreeBytes;
                FileSystemUtils.GetDiskFreeSpaceEx(System.IO.Path.GetPathRoot(destRoot),
                                                   out freeSpaceAvailableToUser,
                                                   out fsTotalNumberOfBytes,
                                                   out fsTotalNumberOfFreeBytes);
                freeSpace = freeSpaceAvailableToUser;
            }

            return freeSpace;
        }

        /// <summary>
        /// Returns true when the transfer may go on. That is the case when destRoot is empty, when
        /// the data fits, when the warning is turned off, or when the user picks OK. Only Cancel on
        /// the warning returns false.
        /// </summary>
        protected bool CheckForSpaceOnDest(string destRoot, long totalTransferSize)
        {
            if (string.IsNullOrEmpty(destRoot) == true)
            {
                return true;
            }

            ulong freeSpace = GetSpaceOnDest(destRoot);

            DialogResult result = DialogResult.OK;

            if (MainForm.CurrentDevice.IsConnected == true)
            {
                if (MainForm.CurrentDevice.IsDevicePath(destRoot) || destRoot.Equals(MainForm.Current.ShadowPath))
                {
                    // Check if we should show this warning and if we are trying to transfer more than we have free space on the device
                    if (AppState.State.ShowNotEnoughSpaceWarning && (ulong)totalTransferSize > freeSpace)
                    {
                        string message = string.Format(ResourceMgr.Main.Localized("NotEnoughSpaceOnDeviceFilesNotTransferred"));
                        bool showAgain = false;
                        SNMessageBoxResult notEnoughSpaceMessageBoxResult =
                             SNMessageBox.Show(this,
                                message,
                                Application.ProductName,
                                String.Empty,
                                ResourceMgr.Main.Localized("DoNotShowThisAgain"), ref showAgain,
                                SNMessageBoxButtons.OKCancel,
                                SNMessageBoxIcon.Exclamation,
                                SNMessageBoxMode.OKBtnCancelBtn);
                        // Ticking "do not show again" turns the warning off for good, for every
                        // destination, because all three branches read the same flag.
                        AppState.State.ShowNotEnoughSpaceWarning = !showAgain;
                        result = SNMessageBox.DialogResultFromSNMessageBoxResult(notEnoughSpaceMessageBoxResult);
                        // Repaints the main form right away so the area under the closed message
                        // box does not stay blank while the transfer starts.
                        MainForm.Current.Update();
                    }
                }
                else
                {
                    // Check if we should show this warning and if we are trying to transfer more than we have free space on the drive
                    if (AppState.State.ShowNotEnoughSpaceWarning && (ulong)totalTransferSize > freeSpace)
                    {
                        string message = string.Format(ResourceMgr.Main.Localized("NotEnoughSpaceIn_0_SomeFilesMayNotBeTransferred"), Path.GetPathRoot(destRoot));
                        bool showAgain = false;
                        SNMessageBoxResult notEnoughSpaceMessageBoxResult =
                             SNMessageBox.Show(this,
                                message,
                                Application.ProductName,
                                String.Empty,
                                ResourceMgr.Main.Localized("DoNotShowThisAgain"), ref showAgain,
                                SNMessageBoxButtons.OKCancel,
                                SNMessageBoxIcon.Exclamation,
                                SNMessageBoxMode.OKBtnCancelBtn);
                        AppState.State.ShowNotEnoughSpaceWarning = !showAgain;
                        result = SNMessageBox.DialogResultFromSNMessageBoxResult(notEnoughSpaceMessageBoxResult);
                        MainForm.Current.Update();
                    }
                }
            }
            else
            {
                // Check if we should show this warning and if we are trying to transfer more than we have free space on the drive
                if (AppState.State.ShowNotEnoughSpaceWarning && (ulong)totalTransferSize > freeSpace)
                {
                    string message = string.Format(ResourceMgr.Main.Localized("NotEnoughSpaceIn_0_SomeFilesMayNotBeTransferred"), Path.GetPathRoot(destRoot));
                    bool showAgain = false;
                    SNMessageBoxResult notEnoughSpaceMessageBoxResult =
                         SNMessageBox.Show(this,
                            message,
                            Application.ProductName,
                            String.Empty,
                            ResourceMgr.Main.Localized("DoNotShowThisAgain"), ref showAgain,
                            SNMessageBoxButtons.OKCancel,
                            SNMessageBoxIcon.Exclamation,
                            SNMessageBoxMode.OKBtnCancelBtn);
                    AppState.State.ShowNotEnoughSpaceWarning = !showAgain;
                    result = SNMessageBox.DialogResultFromSNMessageBoxResult(notEnoughSpaceMessageBoxResult);
                    MainForm.Current.Update();
                }
            }
            return result == DialogResult.OK;
        }

        //this function is here to spare the repetitiveness
        public void DeviceSyncQueueTransfer(string targetFilePath, string name)
        {
            MediaFile file;
            if (targetFilePath.ToLower().StartsWith("http"))
                file = MainForm.Current.DeviceSyncQueue.FindByUrl(targetFilePath);
            else
                file = MainForm.Current.DeviceSyncQueue.FindBySrcFilePath(targetFilePath);
            if (file == null)
            {
                file = new MediaFile(targetFilePath);
                file.Name = name;
                MainForm.Current.DeviceSyncQueue.Add(file);
            }

            // Update status to be in transfer synchronization queue
            if (file != null)
            {
                file.SyncStatus = ESyncStatus.Transfer;
            }
         }

        //this function is here to spare the repetitiveness
        public static void DeviceSyncQueueDelete(string targetFilePath)
        {
            if ((targetFilePath.StartsWith(MainForm.CurrentDevice.ShadowPath, StringComparison.OrdinalIgnoreCase) ||
                targetFilePath.StartsWith(MainForm.CurrentDevice.LastRootPath, StringComparison.OrdinalIgnoreCase) ||
                targetFilePath.StartsWith("http", StringComparison.OrdinalIgnoreCase)) &&
                !MainForm.Current.IsDeviceConnected)
            {
                // The device is not connected, so add the target to the sync queue
                // or update it there and change its status
                MediaFile file;
                if (targetFilePath.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                    file = MainForm.Current.DeviceSyncQueue.FindByUrl(targetFilePath);
                else
                    file = MainForm.Current.DeviceSyncQueue.FindBySrcFilePath(targetFilePath);

                if (file == null)
                {
                    file = new MediaFile(targetFilePath);
                    file.Name = Path.GetFileNameWithoutExtension(targetFilePath);
                    MainForm.Current.DeviceSyncQueue.Add(file);
                }

                // Update status to be in delete synchronization queue
                if (file != null)
                {
                    file.SyncStatus = ESyncStatus.Delete;
                }
            }
            if (MainForm.Current.IsDeviceConnected)
            {
                // Remove the file on the device
                if (MainForm.CurrentDevice.FileExists(targetFilePath))
                    MainForm.CurrentDevice.FileDelete(targetFilePath);
                else if (MainForm.CurrentDevice.DirectoryExists(targetFilePath))
                    MainForm.CurrentDevice.DirectoryDelete(targetFilePath, true);
            }

            // Remove the local shadow file
            string shadowFile = MainForm.CurrentDevice.ConvertDevicePathToShadowPath(targetFilePath);
            if (MainForm.CurrentDevice.FileExists(shadowFile))
                MainForm.CurrentDevice.FileDelete(shadowFile);
            else if (MainForm.CurrentDevice.DirectoryExists(shadowFile))
                MainForm.CurrentDevice.DirectoryDelete(shadowFile, true);
        }

        /// <summary>
        /// Writes the chosen items to a simple M3U file in the temp folder, named after the title.
        /// Because it calls GetFilePathsToTransfer, it goes through the same size limit, the same
        /// deselection and the same "nothing to transfer" message.
        /// </summary>
        protected string CreatePlaylistFromSelectedItems(string playlistTitle, bool selectedOnly, bool deselect, long maxTransferSize, out long totalTransferSize)
        {
            string[] paths = this.GetFilePathsToTransfer(selectedOnly, maxTransferSize, out totalTransferSize, deselect);

            Playlist playlist = new Playlist();
            foreach (string filePath in paths)
            {
                playlist.Add(new PlaylistItem(filePath));
            }
            playlist.Title = playlistTitle;

            string playlistFilePath = Path.Combine(Path.GetTempPath(), playlist.Title);
            playlistFilePath += ".m3u";
            // The path is passed through FileSystemUtils.ValidateFilePath after the name is built
            // from the title, and before anything is written.
            playlistFilePath = FileSystemUtils.ValidateFilePath(playlistFilePath);

            Playlist.ExportSimpleM3U(playlistFilePath, playlist);
            return playlistFilePath;
        }

        /// <summary>
        /// Takes the whole free space as the size limit. It also deselects every selected item,
        /// even when the user then cancels or nothing is left to transfer.
        /// </summary>
        public virtual void TransferSelectedItems()
        {
            if (DestPath == null ||
                SourcePath == null)
                return;

            // Get path to all the files we're going to transfer plus the total transfer size so we can determine a disk size and disk usage estimation
            long totalTransferSize;
            // Free space is reported as a ulong and cast to long. A value above long.MaxValue
            // would wrap to a negative number, and GetFilePathsToTransfer treats that as no limit.
            long freeSpace = (long)GetSpaceOnDest(DestPath);
            string[] filePathsToTransfer = GetFilePathsToTransfer(true, freeSpace, out totalTransferSize, true);
            // The space check comes before the empty check, so the user can see the space warning
            // even when nothing fits at all.
            if (CheckForSpaceOnDest(DestPath, totalTransferSize) == false)
            {
                return;
            }
                        
            //Check to see if they have anything to transfer
            if (filePathsToTransfer == null || filePathsToTransfer.Length < 1)
            {
                return;
            }

            MainForm.DeviceShadowCtrl.StartTransferOfFiles(filePathsToTransfer, null, null, true);
        }

        protected virtual void transferButton_Click(object sender, System.EventArgs e)
        {
            this.TransferSelectedItems();
        }

		protected virtual void RemoveShortcutButton_Click(object sender, EventArgs e)
		{
		}
	}
}
