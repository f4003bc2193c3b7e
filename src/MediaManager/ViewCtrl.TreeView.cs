/*
 * Covers the parts of the media view that connect background work and the file system to the tree
 * and list controls. DRM license acquisition runs over the current selection. Transfer and
 * transcode job events are marshalled onto the UI thread and become per-row progress bars through
 * UpdateListViewItem. Tree nodes carry one or more paths in their Tag, joined by
 * AppConsts.ConcatPathSepChar. Path lookups walk the tree depth-first and fill empty branches on
 * demand through PopulateTreeViewBranch, so selecting a path can also load parts of the tree. The
 * remaining members are static copy-and-compare helpers, column resizing and root-node labelling.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;
using MediaManager;
using MediaManager.GUI;
using MediaManager.Zoomer;
using MediaManager.Utils;
using Sony.MediaSoftware.Tools;

namespace MediaManager
{
    public partial class ViewCtrl : UserControl, IPointToItemMapper
    {
        #region DRM

        public void AcquireLicenseForSelectedItems()
        {
            // Walks the current selection and asks each protected item that has no license yet to
            // update it; items that are unprotected or already licensed are left alone.
            foreach (MediaItem mi in m_mediaItemsSelected)
            {
                if (mi.LicenseInfo.IsDRMProtected && !mi.LicenseInfo.IsAcquired)
                {
                    mi.LicenseInfo.TryToUpdateLicense();
                    // Runs once for every item that needed a license, not once after the loop, so
                    // a selection of three such items triggers three state updates with a 500
                    // timeout each.
                    this.UpdateStateTimeoutSync(true, 500);
                }
            }
        }

        public bool DoAnySelectedMediaItemsNeedLicenseAcquired()
        {
            // Stops at the first protected item still lacking a license; an empty selection
            // returns false.
            foreach (MediaItem mi in m_mediaItemsSelected)
            {
                if (mi.LicenseInfo.IsDRMProtected && !mi.LicenseInfo.IsAcquired)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Event handler for right click acquire license command
        /// </summary>
        private void acquireLicenseMenuItem_Click(object sender, System.EventArgs e)
        {
            AcquireLicenseForSelectedItems();
        }

        #endregion

        protected virtual void thumbImage_Click(object sender, System.EventArgs e)
        {
            // Only acts on a music item whose large thumbnail is missing; any other item, or no
            // item at all, makes the click do nothing.
            MediaItem mi = FirstFocusedOrSelectedMediaItem();
            if (mi == null || mi.MediaType != EMediaType.EMediaType_Music)
            {
                return;
            }
            if (mi.ThumbImageLarge == null)
            {
                // Artist and album are each wrapped in double quotes so the search treats them as
                // phrases; for artist A B and album C the query is "A B" "C" before URL encoding.
                string url = string.Format("\"{0}\" \"{1}\"", mi.Artist, mi.Album);
                url = HttpUtility.UrlEncode(url);
                // Hands the search address to the shell, which opens it with whatever handler the
                // system has for it.
                ShellHelper.ShellExecute(System.IntPtr.Zero, ShellHelper.ShellVerb.open, "http://images.google.com/images?q=" + url, "", "");
            }
        }

        protected long FileLength(string filePath)
        {
            // Rounds a file's size up to whole clusters of the current device; the device's
            // cluster size is the rounding unit.
            long size = MainForm.CurrentDevice.ClusterSize;
            long length = 0L;
            try
            {
                FileInfo fileInfo = new FileInfo(filePath);
                // A missing or unreadable file counts as length 0, because any exception from
                // FileInfo is swallowed.
                if (fileInfo.Exists)
                {
                    length = fileInfo.Length;
                }
            }
            catch
            {
            }
            // Integer division then one extra cluster: with a 4096-byte cluster, 5000 bytes gives
            // (1 + 1) * 4096 = 8192, and 0 bytes gives 4096.
            return ((length / size) + 1L) * size;
        }

        #region Copy Files ActiveSync

        public static string StripPathRoot(string filePath, string pathRoot)
        {
            // A null root strips nothing, so the whole path is returned.
            int lengthOfRoot = pathRoot != null ? pathRoot.Length : 0;
            // Roots longer than three characters also drop the separator that follows them, while
            // a drive root such as C:\ already ends in one. For root C:\Music and path
            // C:\Music\a.mp3 the cut is at 9, leaving a.mp3; root C:\ cuts at 3, leaving
            // Music\a.mp3.
            lengthOfRoot = lengthOfRoot > 3 ? lengthOfRoot + 1 : lengthOfRoot;
            return filePath.Substring(lengthOfRoot);
        }

        public static string CreateDstFilePathFromSrc(string srcFilePath, string srcPathRoot, string dstPathRoot)
        {
            string strippedSrcFilePath = StripPathRoot(srcFilePath, srcPathRoot);
            // Rebuilds the source path's part below its root under the destination root, e.g.
            // C:\Music\x\a.mp3 with roots C:\Music and D:\Sync gives D:\Sync\x\a.mp3.
            return Path.Combine(dstPathRoot, strippedSrcFilePath);
        }

        public static bool FilesAreSame(string srcFilePath, string dstFilePath)
        {
            MobileDevice mobileDevice = MainForm.CurrentDevice;

            // Both files are checked through the current device, not the local file system; if
            // either is absent the answer is false without any time or size comparison.
            if (!mobileDevice.FileExists(srcFilePath) || !mobileDevice.FileExists(dstFilePath))
            {
                return false;
            }

            bool filessAreTheSame = false;

            try
            {
                // Files are treated as the same when their lengths match exactly and their last
                // write times differ by less than one hour in either direction.
                TimeSpan acceptableModificationTimeError = TimeSpan.FromHours(1.0);

                // The absolute tick difference makes the test symmetric, so it does not matter
                // which file is newer.
                long ticks = Math.Abs(mobileDevice.GetFileLastWriteTime(srcFilePath).Ticks - mobileDevice.GetFileLastWriteTime(dstFilePath).Ticks);

                TimeSpan ts = new TimeSpan(ticks);

                if (mobileDevice.GetFileLength(srcFilePath) == mobileDevice.GetFileLength(dstFilePath) &&
                    ts < acceptableModificationTimeError)
                {
                    filessAreTheSame = true;
                }
            }
            catch(Exception ex)
            {
                // Any failure while reading times or lengths is logged and leaves the result
                // false.
                if (m_log.IsWarnEnabled) { m_log.Warn(ex.Message); }
            }

            return filessAreTheSame;
        }

        public static void CopyFileAndTimeStamps(string srcFilePath, string dstFilePath, bool overwrite)
        {
            try
            {
                // Copies first, then sets both UTC timestamps from the source so that a later
                // FilesAreSame comparison sees matching write times.
                File.Copy(srcFilePath, dstFilePath, overwrite);
                File.SetCreationTimeUtc(dstFilePath, File.GetCreationTimeUtc(srcFilePath));
                File.SetLastWriteTimeUtc(dstFilePath, File.GetLastWriteTimeUtc(srcFilePath));
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers get no signal of failure; if the
                // copy succeeded but a timestamp call failed, the copy keeps its fresh timestamps.
                if (m_log.IsWarnEnabled) { m_log.Warn(ex.Message); }
            }
        }

        #endregion

        protected virtual void TransferMgrChanged(JobEventArgs te)
        {
            // Runs on the UI thread; only transfer jobs with a source path are mapped to a row,
            // and only while a folder is being shown.
            ITransfer iTransfer = te.Job as ITransfer;

            if (iTransfer != null &&
                !string.IsNullOrEmpty(iTransfer.SourceFilePath) &&
                !string.IsNullOrEmpty(CurrentFolderPath)
                )
            {
                float progressPercentage = iTransfer.ProgressPercentage;
                // Values outside 0 to 100 are ignored, so no row is touched for them.
                if (progressPercentage >= 0f && progressPercentage <= 100f)
                {
                    // The index is range-checked on both sides, so a not-found result outside the
                    // list is skipped.
                    int mediaItemIndex = m_mediaItems.FindBySrcFilePath(iTransfer.SourceFilePath);
                    if (mediaItemIndex < m_mediaItems.Count && mediaItemIndex >= 0)
                    {
                        MediaItem mi = m_mediaItems[mediaItemIndex];

                        // The int overload widens to float and sizes the row with TemplateBitRate;
                        // a value of 100 makes UpdateListViewItem remove the progress bar instead
                        // of drawing one.
                        UpdateListViewItem(mi, (int)progressPercentage);

                        // Forces the row change to paint now rather than waiting for the next idle
                        // repaint.
                        listView.Update();
                    }
                }
            }

            // Once both the transfer queue and the transcode queue are empty, a state refresh is
            // scheduled, even when this event did not match any row.
            if (m_transferMgr.Items.Count < 1 && m_transcodeMgr.Items.Count < 1)
            {
                UpdateStateTimeout(false, 250);
            }
        }

        protected virtual void TransferMgr_Changed(object sender, System.EventArgs e)
        {
            // Events arriving after disposal, while hidden or before the window handle exists are
            // dropped, since BeginInvoke needs a live handle.
            if (IsDisposed || !Visible || !IsHandleCreated)
            {
                return;
            }

            JobEventArgs te = (JobEventArgs)e;

            if (InvokeRequired)
            {
                // BeginInvoke queues the update without blocking the job thread that raised the
                // event.
                BeginInvoke(new TransferMgrChangedDelegate(TransferMgrChanged), te);
            }
            else
            {
                TransferMgrChanged(te);
            }
        }

        protected virtual void TransferMgrCompleted(JobEventArgs te)
        {
            // Completion reuses the change logic, then repaints the list once more.
            TransferMgrChanged(te);

            listView.Update();
        }

        protected virtual void TransferMgr_Completed(object sender, System.EventArgs e)
        {
            // Unlike the change handler, completion is still processed while the control is
            // hidden.
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }

            JobEventArgs te = (JobEventArgs)e;

            // Invoke blocks the raising thread until the UI thread has handled completion; called
            // from the UI thread it runs directly.
            Invoke(new TransferMgrCompletedDelegate(TransferMgrCompleted), te);
        }

        protected virtual void TranscodeMgrChanged(JobEventArgs te)
        {
            // Same flow as TransferMgrChanged, with an extra folder test for transcode jobs.
            ITranscode iTranscode = te.Job as ITranscode;

            if (iTranscode != null &&
                !string.IsNullOrEmpty(iTranscode.SourceFilePath) &&
                !string.IsNullOrEmpty(CurrentFolderPath)
                )
            {
                string mediaFileFolderPath = Path.GetDirectoryName(iTranscode.SourceFilePath);
                // The test is a case-insensitive prefix match, so jobs in subfolders of the
                // current folder also update rows.
                if (mediaFileFolderPath.StartsWith(CurrentFolderPath, StringComparison.OrdinalIgnoreCase))
                {
                    float progressPercentage = iTranscode.ProgressPercentage;
                    if (progressPercentage >= 0f && progressPercentage <= 100f)
                    {
                        int mediaItemIndex = m_mediaItems.FindBySrcFilePath(iTranscode.SourceFilePath);
                        if (mediaItemIndex < m_mediaItems.Count && mediaItemIndex >= 0)
                        {
                            MediaItem mi = m_mediaItems[mediaItemIndex];

                            UpdateListViewItem(mi, (int)progressPercentage);

                            listView.Update();
                        }
                    }
                }
            }

            if (m_transferMgr.Items.Count < 1 && m_transcodeMgr.Items.Count < 1)
            {
                UpdateStateTimeout(false, 250);
            }
        }

        protected virtual void TranscodeMgr_Changed(object sender, System.EventArgs e)
        {
            // Same guard as the transfer handler: hidden, disposed or handle-less controls ignore
            // progress events.
            if (!Visible || IsDisposed || !IsHandleCreated)
            {
                return;
            }

            JobEventArgs te = (JobEventArgs)e;

            if (InvokeRequired)
            {
                // Queued asynchronously so the transcoding thread is not held up by UI work.
                BeginInvoke(new TranscodeMgrChangedDelegate(TranscodeMgrChanged), te);
            }
            else
            {
                TranscodeMgrChanged(te);
            }
        }

        protected virtual void TranscodeMgrCompleted(JobEventArgs te)
        {
            TranscodeMgrChanged(te);

            listView.Update();
        }

        protected virtual void TranscodeMgr_Completed(object sender, System.EventArgs e)
        {
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }

            JobEventArgs te = (JobEventArgs)e;

            // Synchronous marshal: the completing job's thread waits until the row reflects the
            // final state.
            Invoke(new TranscodeMgrCompletedDelegate(TranscodeMgrCompleted), te);
        }

        private void ListViewResize(SNListView lv)
        {
            // Defaults to the first column; if several are named Name or Title, the last one seen
            // wins.
            int nameColumn = 0;
            // Minimum width the name column may shrink to.
            int defWidth = 80;

            int totalColumnsWidth = 0;
            for (int i = 0; i < listView.Columns.Count; i++)
            {
                if (lv.Columns[i].Name == "Name" || lv.Columns[i].Name == "Title")
                {
                    nameColumn = i;
                }
                totalColumnsWidth += lv.Columns[i].Width;
            }

            int useableHeaderWidth = lv.RowsInnerClientRect.Width;
            // With no columns the index 0 fails the range check, so nothing is resized.
            if ((nameColumn >= 0) && (nameColumn < lv.Columns.Count))
            {
                // The name column absorbs the whole difference between the usable row width and
                // the sum of all columns. With usable width 600, a total of 500 and a name width
                // of 150, it grows to 250; with a total of 700 it would drop to 50, which the next
                // line raises to 80.
                lv.Columns[nameColumn].Width += useableHeaderWidth - totalColumnsWidth;
                lv.Columns[nameColumn].Width = Math.Max(listView.Columns[nameColumn].Width, defWidth);
            }
        }

        protected void listView_Resize(object sender, System.EventArgs e)
        {
            // Ignores senders that are not the custom list view.
            SNListView lv = sender as SNListView;
            if (lv != null)
            {
                ListViewResize(lv);
            }
        }

        protected void listView_Layout(object sender, LayoutEventArgs e)
        {
            SNListView lv = sender as SNListView;
            if (lv != null)
            {
                // The ResizeColumn method works when the Layout event
                //  has occurred for the ListView control because the ListView
                //  is completed resized.
                if (e.AffectedProperty != null && e.AffectedProperty.Equals("Bounds"))
                {
                    ListViewResize(lv);
                }
            }
        }

        #region TreeView

        protected bool IsTreeNodeAPlaylist(TreeNode node)
        {
            // A node with no Tag path is not expected here; only null nodes are rejected up front.
            if (node == null) { return false; }
            string fullPath = node.Tag as string;
            // The search and shuffle result nodes are virtual lists and count as playlists, even
            // though they have no file behind them.
            if (fullPath.Equals(ViewCtrl.SearchResultsTag) || fullPath.Equals(ViewCtrl.ShuffleResultsTag))
            {
                return true;
            }
            // For a node that merges several paths, only the first one decides whether it is a
            // playlist.
            string[] paths = fullPath.Split(AppConsts.ConcatPathSepChar);
            if (MediaFile.IsPlaylistFile(paths[0]))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region History

        protected virtual void UpdateButtonStates()
        {
            if (DesignMode)
            {
                return;
            }

            // The history is a list with a cursor. Forward needs an entry after the cursor and
            // back needs one before it, and both are disabled while the list and tree are hidden.
            // With three entries and the cursor at 1 both buttons are on; at 2 only back is on.
            forwardButton.Enabled = (ListViewAndTreeViewVisible() &&
                            (m_folderPathHistory.Count > 0) &&
                            (m_folderPathHistoryIndex < (m_folderPathHistory.Count - 1)));

            backButton.Enabled = (ListViewAndTreeViewVisible() &&
                            (m_folderPathHistory.Count > 0) &&
                            (m_folderPathHistoryIndex > 0));
        }

        #endregion

        #region ITreeViewAccessor

        #region TreeNode

        private bool TreeNodeMatchesPath(TreeNode node, string fullPath)
        {
            // A node matches when the path equals its Tag, its displayed FullPath or any single
            // path inside a merged Tag, all compared case-insensitively.
            string nodeTagPath = node.Tag as string;

            if ((nodeTagPath != null && nodeTagPath.Equals(fullPath, StringComparison.OrdinalIgnoreCase)) ||
                node.FullPath.Equals(fullPath, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            else if (nodeTagPath != null)
            {
                string[] paths = nodeTagPath.Split(AppConsts.ConcatPathSepChar);
                foreach (string path in paths)
                {
                    if (path.Equals(fullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool TreeNodeParentsPath(TreeNode node, string fullPath)
        {
            // Used to decide whether to descend into a node. Any string prefix counts, so a tag of
            // C:\Music also leads the search into C:\Music2; the exact match test still decides
            // what is returned.
            string nodeTagPath = node.Tag as string;
            if (nodeTagPath != null)
            {
                if (fullPath.StartsWith(nodeTagPath, StringComparison.OrdinalIgnoreCase) ||
                    fullPath.StartsWith(node.FullPath, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                // Checks each merged path separately, since the joined Tag string is not itself a
                // prefix of any real path.
                string[] paths = nodeTagPath.Split(AppConsts.ConcatPathSepChar);
                foreach (string path in paths)
                {
                    if (fullPath.StartsWith(path, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private TreeNode SearchNodeAndDescendentsForPath(TreeNode topNode, string fullPath)
        {
            // The exact match is tested before descending, so a node equal to the target is
            // returned without loading its children.
            if (TreeNodeMatchesPath(topNode, fullPath))
            {
                return topNode;
            }
            else if (TreeNodeParentsPath(topNode, fullPath))
            {
                if (topNode.FirstNode == null)
                {
                    // Loads children on demand, so searching for a deep path fills in every branch
                    // along the way. A node that stays childless after loading simply yields no
                    // match.
                    PopulateTreeViewBranch(treeView, topNode, (string)topNode.Tag, ShowPlaylistsInTreeView, false);
                }
                foreach (TreeNode childNode in topNode.Nodes)
                {
                    // Depth-first: the first matching descendant in child order wins, and siblings
                    // after it are not visited.
                    TreeNode foundNode = SearchNodeAndDescendentsForPath(childNode, fullPath);
                    if (foundNode != null)
                    {
                        return foundNode; // success
                    }
                }
            }

            return null; // failure
        }

        protected TreeNode FindTreeNodeFromPath(string fullPath)
        {
            if (treeView != null && !string.IsNullOrEmpty(fullPath))
            {
                // Top-level nodes are tried in order, and the first subtree that contains a match
                // supplies the result.
                foreach (TreeNode topNode in treeView.Nodes)
                {
                    TreeNode foundNode = SearchNodeAndDescendentsForPath(topNode, fullPath);
                    if (foundNode != null)
                    {
                        return foundNode; // success
                    }
                }
            }

            return null; // failure
        }

        #endregion

        public virtual string SelectedTreeNodeFolderPath()
        {
            if (treeView != null && treeView.SelectedNode != null && treeView.SelectedNode.Tag != null)
            {
                // Returns the raw Tag, which may hold several joined paths; an unselected tree or
                // an untagged node gives an empty string.
                return treeView.SelectedNode.Tag as string;
            }
            return string.Empty;
        }

        public virtual string SelectedTreeNodeFullPath()
        {
            if (treeView != null && treeView.SelectedNode != null && treeView.SelectedNode.Tag != null)
            {
                // Returns the display path built from node texts, not the file-system path kept in
                // Tag.
                return treeView.SelectedNode.FullPath;
            }
            return string.Empty;
        }

        public bool SelectedTreeNodeFolderExists()
        {
            string selectedFolderPath = this.SelectedTreeNodeFolderPath();
            if (!string.IsNullOrEmpty(selectedFolderPath))
            {
                // Only the first of possibly several joined paths is checked on disk.
                string[] paths = selectedFolderPath.Split(AppConsts.ConcatPathSepChar);
                if (Directory.Exists(paths[0]))
                {
                    return true;
                }
            }
            return false;
        }

        public bool SelectTreeNodeFromPath(string fullPath)
        {
            // Invalid input or an empty tree clears the current selection and reports failure.
            if (treeView == null || treeView.Nodes == null || String.IsNullOrEmpty(fullPath) || treeView.Nodes.Count < 1)
            {
                if (treeView != null)
                {
                    treeView.SelectedNode = null;
                }
                return false;
            }

            // The lookup may populate branches as a side effect.
            TreeNode tn = FindTreeNodeFromPath(fullPath);
            if (tn != null)
            {
                // Setting SelectedNode raises the tree's selection events, so any handlers for
                // them run here.
                treeView.SelectedNode = tn;
                return true;
            }

            // When no node matches, the previous selection is kept unchanged.
            return false;
        }

        public bool SelectTreeNodeFromPathSync(string fullPath)
        {
            try
            {
                // Marshals the lookup onto the UI thread and blocks the caller until it finishes,
                // so it can be used from worker threads.
                return (bool)this.Invoke(new SelectTreeNodeFromPathDelegate(SelectTreeNodeFromPath), fullPath);
            }
            catch (ThreadInterruptedException)
            {
            }
            // An interrupted wait is swallowed and reported as not selected.
            return false;
        }

        [DefaultValue(null)]
        [Browsable(false)]
        [Description("Currently selected treenode path.")]
        [Category("Misc")]
        public string TreeNodePath
        {
            get
            {
                // In the designer there is no tree to read, so the property reports null and
                // ignores writes.
                if (DesignMode)
                {
                    return null;
                }

                return SelectedTreeNodeFolderPath();
            }

            set
            {
                if (DesignMode)
                {
                    return;
                }

                SelectTreeNodeFromPath(value);
            }
        }

        protected virtual bool CanTreeViewNodeHaveChildren(TreeNode tn)
        {
            // Hook for derived views; returning false for a node makes PopulateTreeViewBranch
            // leave it untouched.
            return true;
        }

        protected void TreeViewClearNodes(TreeView tv, TreeNode parentNode)
        {
            // Each of these three helpers re-runs itself on the tree's UI thread via a blocking
            // Invoke, so PopulateTreeViewBranch can change nodes from a worker thread.
            if (tv.InvokeRequired)
            {
                tv.Invoke(new TreeViewClearNodesCallback(TreeViewClearNodes), tv, parentNode);
            }
            else
            {
                parentNode.Nodes.Clear();
            }
        }

        protected void TreeViewAddNode(TreeView tv, TreeNode parentNode, TreeNode childNode)
        {
            if (tv.InvokeRequired)
            {
                tv.Invoke(new TreeViewAddNodeCallback(TreeViewAddNode), tv, parentNode, childNode);
            }
            else
            {
                // Child nodes are keyed by Name, which PopulateTreeViewBranch sets to the full
                // path, so adding the same path twice is a no-op.
                if (!parentNode.Nodes.ContainsKey(childNode.Name))
                {
                    parentNode.Nodes.Add(childNode);
                }
            }
        }

        protected void TreeViewRemoveNode(TreeView tv, TreeNode parentNode, TreeNode childNode)
        {
            if (tv.InvokeRequired)
            {
                tv.Invoke(new TreeViewRemoveNodeCallback(TreeViewRemoveNode), tv, parentNode, childNode);
            }
            else
            {
                parentNode.Nodes.Remove(childNode);
            }
        }

        public virtual void PopulateTreeViewBranch(TreeView tv, TreeNode branchNode, string nodePaths, bool displayPlaylists, bool forceClear)
        {
            // Does nothing for a null branch, a null path string, or a node the hook says cannot
            // have children.
            if (branchNode != null && CanTreeViewNodeHaveChildren(branchNode) && nodePaths != null)
            {
                // A branch can merge several folders; the children of each one are listed under
                // the same node.
                string[] paths = nodePaths.Split(AppConsts.ConcatPathSepChar);

                if (forceClear)
                {
                    // A forced refresh drops every child and rebuilds the branch from disk.
                    TreeViewClearNodes(tv, branchNode);
                }
                else
                {
                    // Otherwise existing children stay and only those whose path no longer exists
                    // on disk are removed. The loop runs backwards so removals do not shift the
                    // indexes still to be visited.
                    for (int i = branchNode.Nodes.Count - 1; i >= 0; i--)
                    {
                        TreeNode node = branchNode.Nodes[i];
                        string path = (string)node.Tag;
                        if (string.IsNullOrEmpty(path) || !(Directory.Exists(path) || File.Exists(path)))
                        {
                            TreeViewRemoveNode(tv, branchNode, node);
                        }
                    }
                }
                foreach (string pathvalue in paths)
                {
                    // Paths that are not existing folders, such as a playlist file tag, produce no
                    // children.
                    if (Directory.Exists(pathvalue))
                    {
                        try
                        {
                            ArrayList combined = new ArrayList();
                            string[] directories = Directory.GetDirectories(pathvalue);
                            combined.AddRange(directories);

                            if (displayPlaylists)
                            {
                                // Playlist files with these three extensions are listed after the
                                // subfolders when playlists are shown.
                                string[] files = Directory.GetFiles(pathvalue, "*.m3u");
                                combined.AddRange(files);

                                files = Directory.GetFiles(pathvalue, "*.wpl");
                                combined.AddRange(files);

                                files = Directory.GetFiles(pathvalue, "*.xml");
                                combined.AddRange(files);
                            }

                            foreach (string path in combined)
                            {
                                bool isDirectory = Directory.Exists(path);
                                TreeNode node;
                                // New paths get a fresh node; paths already present reuse their
                                // node so its expansion and subtree survive.
                                if (!branchNode.Nodes.ContainsKey(path))
                                {
                                    node = new TreeNode();
                                    node.Tag = path;
                                    node.Name = path;
                                    node.Text = System.IO.Path.GetFileName(path);
                                    node.ForeColor = tv.ForeColor;
                                    // New children inherit the parent's check state.
                                    node.Checked = branchNode.Checked;
                                    if (isDirectory)
                                    {
                                        FileAttributes attrs = File.GetAttributes(path);
                                        if ((attrs & FileAttributes.Hidden) == FileAttributes.Hidden ||
                                            (attrs & FileAttributes.System) == FileAttributes.System)
                                        {
                                            // Hidden and system folders are skipped before the
                                            // node is added, so they never appear.
                                            continue;
                                        }
                                        node.ImageIndex = 2;
                                        node.SelectedImageIndex = 2;
                                    }
                                    else
                                    {
                                        FileAttributes attrs = File.GetAttributes(path);
                                        if ((attrs & FileAttributes.Hidden) == FileAttributes.Hidden ||
                                            (attrs & FileAttributes.System) == FileAttributes.System ||
                                            System.IO.Path.GetFileName(path).Equals("iTunes Music Library.xml", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            // Hidden or system playlist files are skipped, as is
                                            // one fixed library file name that matches the xml
                                            // pattern.
                                            continue;
                                        }
                                        node.ImageIndex = 14; // playlist
                                        node.SelectedImageIndex = 14;
                                    }
                                    TreeViewAddNode(tv, branchNode, node);
                                }
                                else
                                {
                                    // Find with searchAllChildren false looks only at direct
                                    // children; the ContainsKey test above guarantees at least one
                                    // result.
                                    TreeNode[] nodes = branchNode.Nodes.Find(path, false);
                                    node = nodes[0];
                                }
                                if (isDirectory && node != null)
                                {
                                    // Grandchildren are loaded only under an expanded branch, so
                                    // collapsed parts of the tree are filled in later, when
                                    // searched or expanded.
                                    if (branchNode.IsExpanded)
                                    {
                                        PopulateTreeViewBranch(tv, node, (string)node.Tag, displayPlaylists, forceClear);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure for one folder is logged, and the remaining merged paths
                            // are still processed.
                            if (m_log.IsWarnEnabled) { m_log.Warn(ex.Message); }
                        }
                    }
                }
            }
        }

        protected string GetRootNodeNameBasedOnPath(string rootFolderPath)
        {
            // Builds the label for a root folder node. The folder name without spaces is the
            // resource key, e.g. My Music becomes MyMusic.
            string folderName = System.IO.Path.GetFileName(rootFolderPath);
            string idString = folderName.Replace(" ", "");
            string guiString = null;

            // Is UNC path?
            if (rootFolderPath.IndexOf(@"\\") >= 0)
            {
                guiString = rootFolderPath.Substring(2);
            }
            else
            {
                if (!string.IsNullOrEmpty(idString))
                {
                    guiString = ResourceMgr.Main.Localized(idString);
                }

                // Falls back to the plain folder name when the lookup is empty, or when it
                // returned the key unchanged while the key differs from the name. For My Music
                // with no translation, MyMusic is replaced by My Music.
                if (string.IsNullOrEmpty(guiString) || (guiString.Equals(idString) && !idString.Equals(folderName)))
                {
                    guiString = folderName;
                }

                // A drive root has no file name, and a disc video folder has a fixed name; both
                // are labelled by drive and volume name instead, such as D:\ - label, or by the
                // full path when the drive has no volume name.
                if (string.IsNullOrEmpty(guiString) || (guiString.Equals("VIDEO_TS")))
                {
                    string driveName = System.IO.Path.GetPathRoot(rootFolderPath);
                    string volumeName = MobileDevice.GetVolumeNameOfDrive(driveName);
                    if (volumeName.Length > 0)
                    {
                        guiString = string.Format("{0} - {1}", driveName, ResourceMgr.Main.Localized(volumeName));
                    }
                    else
                    {
                        guiString = rootFolderPath;
                    }
                }
                else if (rootFolderPath.IndexOf("All Users", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    // A path under the shared profile folder wraps the name in a localized format
                    // string.
                    guiString = string.Format(ResourceMgr.Main.Localized("_0_AllUsers"), guiString);
                }
                else if (rootFolderPath.IndexOf(@"Users\Public", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    // Public folders use a separate resource key prefixed with Public, e.g.
                    // PublicMusic, and the result replaces the earlier label.
                    idString = "Public" + idString;
                    guiString = ResourceMgr.Main.Localized(idString);
                }
            }

            return guiString;
        }

        protected int RemoveRootFolderIndex(ref string[] rootFolderPaths, int idx)
        {
            // The index must be in range. The folder's watcher is removed before the path leaves
            // the array.
            RemoveWatcher(rootFolderPaths[idx]);

            string[] newRootFolderPaths = new string[rootFolderPaths.Length - 1];
            int nIdx = 0;

            for (int i = 0; i < rootFolderPaths.Length; i++)
            {
                if (i != idx)
                {
                    newRootFolderPaths[nIdx++] = rootFolderPaths[i];
                }
            }

            // Replaces the caller's array through ref with one that is one shorter, with order
            // kept; the returned count equals the new length.
            rootFolderPaths = newRootFolderPaths;
            return nIdx;
        }

        protected virtual void UpdateTreeView(bool fullupdate)
        {
            // The base version does nothing; derived views override this to rebuild their tree.
            if (DesignMode)
            {
            }
        }

        #endregion

        #region Library

        protected virtual void UpdateListViewItem(MediaItem mi, float percentComplete, int encBitRate)
        {
            // Skipped for a null item, a hidden list or the designer, so rows of a hidden list are
            // not updated.
            if (mi == null || listView.Items == null || !listView.Visible || DesignMode)
            {
                return;
            }

            bool showingThumbs = m_showThumbs && (ShowThumbsInList || ShowThumbsInGrid);

            // Layout and painting are suspended for the whole update and resumed at the end of the
            // method.
            listView.SuspendLayout();
            listView.BeginUpdate();

            Type mtype = typeof(MediaItem);

            // Each column's Name is looked up as a MediaItem property, so a column named Artist
            // shows mi.Artist; columns without a matching property get null and keep their text.
            PropertyInfo[] pis = new PropertyInfo[listView.Columns.Count];
            for (int i = 0; i < listView.Columns.Count; i++)
            {
                pis[i] = mtype.GetProperty(listView.Columns[i].Name);
            }

            for (int i = 0; i < listView.Items.Count; i++)
            {
                SNItem lvi = listView.Items[i];
                MediaItem mi2 = lvi.Tag as MediaItem;
                if (mi2 != null)
                {
                    // Rows are matched by item ID rather than by reference, and the loop stops
                    // after the first matching row.
                    if (mi2.ID == mi.ID)
                    {
                        Image bugIcon;
                        float opacityValue;
                        Color textColor;
                        // Supplies the row's text color, an optional status icon and the opacity
                        // used when that icon is drawn over a thumbnail.
                        GetMediaItemStatusGUI(mi, showingThumbs, out textColor, out bugIcon, out opacityValue);

                        lvi.ForeColor = textColor;

                        for (int j = 0; j < listView.Columns.Count; j++)
                        {
                            SNSubItem subItem = lvi.SubItems[j];
                            subItem.ForeColor = lvi.ForeColor;
                            if (j == m_progressColumn)
                            {
                                // Only a job in progress, from 0 up to but not including 100,
                                // shows a progress bar; 100 or a negative value removes it.
                                if (percentComplete >= 0 && percentComplete < 100)
                                {
                                    SNProgressBar pb = subItem.Control as SNProgressBar;
                                    if (pb == null)
                                    {
                                        pb = new SNProgressBar();
                                        pb.Value = 0;
                                        // The bar counts in tenths of a percent, so the percentage
                                        // is scaled by 10: 42.5 becomes 425 of 1000.
                                        pb.Maximum = 1000;
                                        pb.Minimum = 0;
                                        pb.UseGradient = true;
                                        pb.ForeColor = listView.ForeColor;
                                        pb.Colors[0] = listView.ForeColor;
                                        pb.BackColor = Color.Transparent;
                                        pb.PreferredHeight = 14;
                                        pb.TextColor = listView.ForeColor;
                                        pb.Font = listView.Font;
                                        subItem.Control = pb;
                                    }
                                    if (pb != null)
                                    {
                                        // While the bar is shown, the status icon becomes the
                                        // in-queue icon, and the name column later shows that
                                        // icon.
                                        bugIcon = Properties.Resources.Status_InSyncQueue;
                                        pb.Value = (int)(percentComplete * 10);
                                        if (percentComplete == 0f)
                                        {
                                            // Zero progress means the job has not started, so the
                                            // bar shows a waiting label instead of an empty bar.
                                            pb.Text = ResourceMgr.Main.Localized("Waiting");
                                        }
                                        else
                                        {
                                            pb.Text = "";
                                        }
                                    }
                                    // The progress column shows only the bar, so the size and
                                    // property text below are skipped for it.
                                    continue;
                                }
                                else if (subItem.Control != null)
                                {
                                    // Once progress ends, the bar control is disposed and the
                                    // column falls back to its normal text.
                                    subItem.Control.Dispose();
                                    subItem.Control = null;
                                }
                            }
                            if (j == m_sizeColumn)
                            {
                                // The size column shows the estimated size at the given bit rate,
                                // not the file's current size, right-aligned.
                                subItem.Text = MessageUtils.FileSizeString(mi.EstimateEncodedSize(encBitRate));
                                subItem.TextAlignment = ContentAlignment.MiddleRight;
                                subItem.Control = null;
                            }
                            else if (pis[j] != null)
                            {
                                // A null property value shows as empty text.
                                object value = pis[j].GetValue(mi, null);
                                subItem.Text = value != null ? value.ToString() : "";
                            }
                        }
                        try
                        {
                            // A thumbnail is used only when thumbs are shown and the small image
                            // is no taller than the small-thumbnail height; otherwise the status
                            // icon alone is shown.
                            if (showingThumbs && mi.ThumbImageSmall != null && mi.ThumbImageSmall.Height <= AppConsts.ThumbnailHeightSmall)
                            {
                                if (bugIcon == null)
                                {
                                    lvi.SubItems[m_nameColumn].Image = mi.ThumbImageSmall;
                                }
                                else
                                {
                                    // With a status icon, the thumbnail is drawn translucent with
                                    // the icon in its bottom-right corner.
                                    lvi.SubItems[m_nameColumn].Image = ImageTools.CreateTranslucentImageWithBugIcon(
                                        mi.ThumbImageSmall, mi.ThumbImageSmall.Width, mi.ThumbImageSmall.Height, opacityValue, bugIcon, ContentAlignment.BottomRight);
                                }
                            }
                            else
                            {
                                lvi.SubItems[m_nameColumn].Image = bugIcon;
                            }
                        }
                        catch
                        {
                            // If building the thumbnail fails, the row still shows the status
                            // icon.
                            lvi.SubItems[m_nameColumn].Image = bugIcon;
                        }
                        break;
                    }
                }
            }

            listView.EndUpdate();
            listView.ResumeLayout();
            // Invalidate queues a full repaint so the updated rows are drawn.
            listView.Invalidate();
        }

        protected virtual void UpdateListViewItem(MediaItem mi, float percentComplete)
        {
            // Uses the template bit rate, so the size column shows the estimate for the current
            // encoding settings.
            UpdateListViewItem(mi, percentComplete, TemplateBitRate);
        }

        #endregion
    }
}
