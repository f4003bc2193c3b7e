/*
 * Event handlers for the media view control. They cover creating a folder through a name dialog,
 * enabling the list view's context menu, switching the tree to search or shuffle result nodes,
 * dropping a picture or picture link onto the thumbnail image of a music item to set its cover,
 * and back/forward navigation. The folder dialog is kept in m_requestStrDlg so the name validator
 * can reach it while the dialog is open. The search and shuffle nodes are created lazily, once,
 * and reused. The context menu's Opened handler stops the thumb zoomer from starting, and the
 * Closed handler lifts that block again only when thumbnails are shown.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

using System.Net;
using System.Net.Cache;

using System.Threading;
using System.Windows.Forms;

using log4net;
using MediaManager.Dialogs;
using MediaManager.GUI;
using MediaManager.Utils;
using MediaManager.Zoomer;
using Sony.MediaSoftware.Tools;

namespace MediaManager
{
    public partial class ViewCtrl : UserControl, MediaManager.Zoomer.IPointToItemMapper
    {
        #region Types

        /// <summary>
        /// Delegate signature for a folder refresh that takes a full-update flag.
        /// </summary>
        private delegate void RefreshCurrentFolderDelegate(bool fullUpdate);

        /// <summary>
        /// Delegate signature for selecting a tree node by its full path; returns a bool.
        /// </summary>
        private delegate bool SelectTreeNodeFromPathDelegate(string fullPath);

        /// <summary>
        /// Transcode manager's change event callback.
        /// </summary>
        /// <param name="te">The event</param>
        protected delegate void TranscodeMgrChangedDelegate(JobEventArgs te);

        /// <summary>
        /// Transcode manager's job completed callback.
        /// </summary>
        /// <param name="te">The event</param>
        protected delegate void TranscodeMgrCompletedDelegate(JobEventArgs te);

        /// <summary>
        /// The transfer manager's change event callback.
        /// </summary>
        /// <param name="te">The event</param>
        protected delegate void TransferMgrChangedDelegate(JobEventArgs te);

        /// <summary>
        /// Transfer manager's job completed callback.
        /// </summary>
        /// <param name="te">The event</param>
        protected delegate void TransferMgrCompletedDelegate(JobEventArgs te);

        /// <summary>
        /// Delegate to invoke an treeview's add node operation (thread-safe)
        /// </summary>
        /// <param name="tv">Treeview</param>
        /// <param name="parentNode">Parent node</param>
        /// <param name="childNode">Child node</param>
        protected delegate void TreeViewAddNodeCallback(
            TreeView tv, TreeNode parentNode, TreeNode childNode);

        /// <summary>
        /// Delegate to invoke clear nodes operation on a treeview node (thread-safe)
        /// </summary>
        /// <param name="tv">Tree view</param>
        /// <param name="parentNode">Parent node</param>
        protected delegate void TreeViewClearNodesCallback(
            TreeView tv, TreeNode parentNode);

        /// <summary>
        /// Delegate to invoke remove nodes operation on a tree node (thread-safe)
        /// </summary>
        /// <param name="tv">Treeview</param>
        /// <param name="parentNode">Parent node</param>
        /// <param name="childNode">Child node</param>
        protected delegate void TreeViewRemoveNodeCallback(
            TreeView tv, TreeNode parentNode, TreeNode childNode);

        /// <summary>
        /// Delegate to invoke an update state operation (thread-safe)
        /// </summary>
        /// <param name="fullUpdate">Whether to update all UI elements</param>
        private delegate void UpdateStateDelegate(bool fullUpdate);

        /// <summary>
        /// Delegate to invoke an update state operation with a timeout(thread-safe)
        /// </summary>
        /// <param name="fullUpdate">Whether to update all UI elements</param>
        /// <param name="timeOut">Timeout in milliseconds</param>
        private delegate void UpdateStateTimeoutDelegate(bool fullUpdate, int timeOut);

        #endregion

        #region Data

        /// <summary>
        /// One log4net logger shared by all ViewCtrl instances; here it records failures when the
        /// search node is added to the tree.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(ViewCtrl));

        /// <summary>
        /// These localized format strings are resolved once, when the type is initialized, rather
        /// than on each use.
        /// </summary>
        protected static string AllItemsFormatStr = ResourceMgr.Main.Localized(
            "_0_Total_1");

        protected static string SelectedItemsFormatStr = ResourceMgr.Main.Localized(
            "_0_Selected_1");

        protected static string AllItemsTimeFormatStr = ResourceMgr.Main.Localized(
            "_0_TotalTime_1_2");

        protected static string SelectedItemsTimeFormatStr = ResourceMgr.Main.Localized(
            "_0_SelectedTime_1_2");

        /// <summary>
        /// Set as the Tag of the search-results node; it is a fixed string, unlike the node's
        /// localized text.
        /// </summary>
        public static string SearchResultsTag = "_SEARCH_RESULTS_";

        /// <summary>
        /// Set as the Tag of the shuffle-results node, in the same way as SearchResultsTag.
        /// </summary>
        public static string ShuffleResultsTag = "_SHUFFLE_RESULTS_";
        #endregion

        #region Methods

        #region Create New Folder

        /// <summary>
        /// Creates a subfolder under the selected tree folder. The name comes from a modal dialog
        /// whose OK state is driven by RequestStrDlgInputBox_TextChanged, and the tree then moves
        /// to the new path.
        /// </summary>
        private void createFolderButton_Click(object sender, EventArgs e)
        {
            var folderPath = SelectedTreeNodeFolderPath();
            if (folderPath != null)
            {
                // The selected path may hold several paths joined by AppConsts.ConcatPathSepChar,
                // and only the first is used as the parent. With no separator, Split returns the
                // whole path as parts[0].
                var parts = folderPath.Split(AppConsts.ConcatPathSepChar);
                var newFolderPath = parts[0];
                // The dialog is offered only when the parent directory exists on disk.
                if (newFolderPath != null && Directory.Exists(newFolderPath))
                {
                    // The dialog is kept in a field because the TextChanged handler reads and
                    // updates it on each edit.
                    m_requestStrDlg = new RequestStringDlg();
                    m_requestStrDlg.TitleText = ResourceMgr.Main.Localized("CreateNewFolder");
                    m_requestStrDlg.MessageText = ResourceMgr.Main.Localized(
                        "TypeAUniqueNameForTheNewFolder");
                    m_requestStrDlg.TextInput = "";
                    // TextValid starts false, which matches what the validator sets for empty
                    // text, because no TextChanged has fired yet.
                    m_requestStrDlg.TextValid = false;
                    m_requestStrDlg.textInputBox.TextChanged += RequestStrDlgInputBox_TextChanged;

                    // The length test means an OK result with empty text creates nothing.
                    if ((m_requestStrDlg.ShowDialog(MainForm.Current) == DialogResult.OK) &&
                        (m_requestStrDlg.TextInput.Length >= 1))
                    {
                        // Repaints the main form at once so the area under the closed dialog is
                        // redrawn before the disk work.
                        MainForm.Current.Update();
                        newFolderPath = Path.Combine(newFolderPath, m_requestStrDlg.TextInput);
                        try
                        {
                            // Directory.CreateDirectory also creates any missing intermediate
                            // directories and does nothing when the directory already exists, so a
                            // duplicate name raises no error.
                            Directory.CreateDirectory(newFolderPath);
                        }
                        catch (Exception ex)
                        {
                            SNMessageBox.Show(this, String.Format(ResourceMgr.Main.Localized(
                                "CouldNotCreateFolder_0_1"), newFolderPath, ex.Message),
                                ResourceMgr.Main.Localized("Error"), SNMessageBoxButtons.OK);
                        }

                        // Selection is tried even when creation failed, and its bool result is not
                        // checked.
                        SelectTreeNodeFromPath(newFolderPath);
                    }

                    // The dialog is created only inside this branch, so it is disposed here as
                    // well.
                    m_requestStrDlg.Dispose();
                }
            }
        }

        /// <summary>
        /// Checks the folder name on each edit. Empty text gets one tip. A leading dot, or any
        /// invalid path or file-name character, gets another; for example ".cache" and "a\b" are
        /// both rejected. Otherwise the tip is null and the text is marked valid.
        /// </summary>
        private void RequestStrDlgInputBox_TextChanged(Object sender, EventArgs e)
        {
            var valid = true;
            string tipMessage = null;
            if (String.IsNullOrEmpty(m_requestStrDlg.TextInput))
            {
                valid = false;
                tipMessage = ResourceMgr.Main.Localized("PleaseEnterAFolderName");
            }
            else if (m_requestStrDlg.TextInput.StartsWith(".")
                || (m_requestStrDlg.TextInput.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                || (m_requestStrDlg.TextInput.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0))
            {
                valid = false;
                tipMessage = ResourceMgr.Main.Localized("PleaseEnterAValidFolderName");
            }
            // The tip is null when the text is valid.
            m_requestStrDlg.ShowBalloonTip(tipMessage);
            m_requestStrDlg.TextValid = valid;
        }

        #endregion


        #region Tree View and listView context menu handlers

        /// <summary>
        /// Pre-process items in the listview's multi-item context menu.
        /// </summary>
        protected virtual void listViewContextMenuStrip_Opened(
            object sender, EventArgs e)
        {
            // The selection status is refreshed before the toolbar buttons' Enabled states are
            // copied into the menu items below.
            UpdateSelectedStatus();

            // No thumbing for now, stop if necessary
            if (m_thumbZoomManager != null)
            {
                // Keeps the zoomer from starting while the menu is open and stops any zoom already
                // running; the Closed handler sets the flag back.
                m_thumbZoomManager.PreventManagingFromStarting = true;
                m_thumbZoomManager.StopAnyZoomerActivity();
            }

            // Bookmarks, game saves and games never get the show-folder entry. Other items get it
            // only when their source path exists. With no item, CanShowContainingFolder returns
            // false.
            MediaItem mi = FirstFocusedOrSelectedMediaItem();

            if (mi != null)
            {
                if (!((mi is MediaItemBookmark) ||
                        (mi is MediaItemGameSave) ||
                        (mi is MediaItemGame)))
                {
                    this.showFolderMenuItem.Enabled = CanShowContainingFolder(mi);
                }
                else
                {
                    this.showFolderMenuItem.Enabled = false;
                }
            }
            else
            {
                this.showFolderMenuItem.Enabled = CanShowContainingFolder(mi);
            }

            propertiesDlgMenuItem.Enabled = CanShowPropertiesDlg(mi);
            // These entries copy the Enabled state of the matching toolbar buttons, so the menu
            // and the buttons agree.
            previewMenuItem.Enabled = this.previewButton.Enabled;
            transferMenuItem.Enabled = this.transferButton.Enabled;
            deleteItemMenuItem.Enabled = this.deleteItemButton.Enabled;
            acquireLicenseMenuItem.Visible = false;
            // Select-all needs at least one row in the list.
            selectAllMenuItem.Enabled = listView.Items.Count > 0;
        }

        /// <summary>
        /// Process manage thumb start flag for multi listview context menu.
        /// </summary>
        void listViewContextMenuStrip_Closed(
            object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (m_thumbZoomManager != null)
            {
                // Thumb management may start again only when thumbnails are shown.
                m_thumbZoomManager.PreventManagingFromStarting = !ShowThumbs;
            }
        }

        void previewMenuItem_Click(object sender, EventArgs e)
        {
            previewButton_Click(sender, e);
        }

        protected virtual void transferMenuItem_Click(object sender, EventArgs e)
        {
            TransferSelectedItems();
        }

        void deleteItemMenuItem_Click(object sender, EventArgs e)
        {
            deleteItemButton_Click(sender, e);
        }

        /// <summary>
        /// Returns true only when the item has a non-empty source path that exists now as a file or
        /// a directory. The disk is checked on every call.
        /// </summary>
        protected bool CanShowContainingFolder(MediaItem mi)
        {
            if (mi != null)
            {
                if (!String.IsNullOrEmpty(mi.SrcFilePath))
                {
                    if ((File.Exists(mi.SrcFilePath) ||
                            Directory.Exists(mi.SrcFilePath)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Both media availability and up-to-date properties are required; a null item gives false.
        /// </summary>
        protected bool CanShowPropertiesDlg(MediaItem mi)
        {
            if (mi != null)
            {
                if ((mi.AnyMediaAvailable) && (mi.ArePropertiesUpToDate))
                {
                    return true;
                }
            }

            return false;
        }

        void showFolderMenuItem_Click(object sender, EventArgs e)
        {
            // The test is repeated at click time, so a path that vanished after the menu opened is
            // not handed to the shell helper.
            MediaItem mi = FirstFocusedOrSelectedMediaItem();
            if (CanShowContainingFolder(mi))
            {
                ShellHelper.SelectFileInExplorer(mi.SrcFilePath);
            }
        }

        void propertiesDlgMenuItem_Click(object sender, EventArgs e)
        {
            MediaItem mediaItem = FirstFocusedOrSelectedMediaItem();

            if (mediaItem != null)
            {
                // Shown modally on the main form and disposed as soon as it closes; the main form
                // is then repainted.
                MediaItemPropertiesDlg picturePropertiesDlg =
                    new MediaItemPropertiesDlg(mediaItem);
                picturePropertiesDlg.ShowDialog(MainForm.Current);
                picturePropertiesDlg.Dispose();

                MainForm.Current.Update();
            }
        }

        #endregion

        /// <summary>
        /// When the progress dialog becomes visible, it and the main form are painted at once
        /// instead of waiting for the message loop.
        /// </summary>
        protected void m_modalProgressDlg_VisibleChanged(object sender, EventArgs e)
        {
            if (m_modalProgressDlg.Visible)
            {
                m_modalProgressDlg.Update();
                MainForm.Current.Update();
            }
        }

        /// <summary>
        /// Switches the tree between folder browsing and the search-results node as the search box
        /// text changes. Hint text counts as empty.
        /// </summary>
        private void searchTextBox_TextChanged(object sender, EventArgs e)
        {
            if (DesignMode || !searchTextBox.Visible)
            {
                return;
            }

            // Allow zero-length to trigger back to folder navigation
            if ((treeView.SelectedNode == m_searchNode) || (
                    !String.IsNullOrEmpty(searchTextBox.Text) &&
                    !searchTextBox.Text.Equals(searchTextBox.HintText)))
            {
                // Remove any CR & LFs here to avoid problems with wrapping edit control's single line mode
                m_searchString = searchTextBox.Text.Replace(Environment.NewLine, "");

                if (m_searchString.Length < 2)
                {
                    return;
                }
            }

            // Search mode needs focus or real text. Without either, the else branch leaves the
            // search node.
            if (searchTextBox.Focused || (!String.IsNullOrEmpty(searchTextBox.Text) &&
                        !searchTextBox.Text.Equals(searchTextBox.HintText)))
            {
                // The search node is built once and reused on later searches.
                if (m_searchNode == null)
                {
                    m_searchNode = new TreeNode(ResourceMgr.Main.Localized(
                            "SearchResults"));
                    m_searchNode.Tag = SearchResultsTag;
                    m_searchNode.ForeColor = treeView.ForeColor;
                    m_searchNode.ImageIndex = (int)ENodeImage.Search;
                    m_searchNode.SelectedImageIndex = (int)ENodeImage.Search;
                }

                try
                {
                    // The Contains test keeps the node from being added twice; any exception is
                    // only logged as a warning.
                    if ((m_searchNode != null) && !treeView.Nodes.Contains(m_searchNode))
                    {
                        treeView.Nodes.Add(m_searchNode);
                    }
                }
                catch (Exception ex)
                {
                    m_log.Warn(ex.Message);
                }

                // Clearing the selection first makes the next line a real selection change, so the
                // tree's selection handling runs even when the search node was already selected.
                treeView.SelectedNode = null;
                treeView.SelectedNode = m_searchNode;
            }
            else
            {
                // Leaves search mode by selecting the first root node, but only if the search node
                // is the current selection and the tree is not empty.
                if ((m_searchNode != null) && (treeView.SelectedNode == m_searchNode) &&
                    (treeView.Nodes.Count > 0))
                {
                    // Restore the selected node for first one
                    treeView.SelectedNode = treeView.Nodes[0];
                }
            }
        }

        /// <summary>
        /// Starts a new shuffle. Each click draws a fresh seed, halts any running shuffle worker,
        /// reads the shuffle type from the clicked item, and selects the shuffle-results node.
        /// </summary>
        private void shuffleMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;

            var random = new Random();
            m_shuffleSeed = random.Next();
            HaltShuffleWorker(true);

            if (menuItem != null)
            {
                m_shuffleTypeString = menuItem.Text;
                // The menu item's Tag must be a string naming an EShuffleType member; Enum.Parse
                // throws for any other name. m_shuffleType.GetType() supplies the enum type.
                m_shuffleType = (EShuffleType)Enum.Parse(
                    m_shuffleType.GetType(), (string)menuItem.Tag);
            }

            // Built once; it reuses the search image for its icon.
            if (m_shuffleNode == null)
            {
                m_shuffleNode = new TreeNode(ResourceMgr.Main.Localized(
                        "ShuffleResults"));
                m_shuffleNode.Tag = ShuffleResultsTag;
                m_shuffleNode.ForeColor = treeView.ForeColor;
                m_shuffleNode.ImageIndex = (int)ENodeImage.Search;
                m_shuffleNode.SelectedImageIndex = (int)ENodeImage.Search;
            }

            if (!treeView.Nodes.Contains(m_shuffleNode))
            {
                treeView.Nodes.Add(m_shuffleNode);
            }

            // The prior node is recorded only when the shuffle node is not already selected, so
            // repeated shuffles keep the folder that was selected before the first one.
            if (treeView.SelectedNode != m_shuffleNode)
            {
                m_nodeSelectedPriorToShuffle = treeView.SelectedNode;
            }

            // Same clear-then-select step as in search, so choosing a shuffle again while its node
            // is selected still counts as a selection change.
            treeView.SelectedNode = null;
            treeView.SelectedNode = m_shuffleNode;
        }

        private void shuffleButton_Click(object sender, EventArgs e)
        {
            // Returns to the node that was selected before shuffling. If that was null, the tree
            // is left with no selection.
            if (treeView.SelectedNode == m_shuffleNode)
            {
                treeView.SelectedNode = m_nodeSelectedPriorToShuffle;
            }

            // Show the shuffle menu just under the shuffle button
            shuffleMenuStrip.Show(shuffleButton, new Point(0, shuffleButton.Height));
        }

        #region Thumb Image Drag 'n Drop Handlers

        /// <summary>
        /// Accepts a drop only when the focused or selected item is a music item whose source file
        /// exists; any other case leaves the effect at None. A URL gives Link, and a file list
        /// gives Copy if any of its files is a photo.
        /// </summary>
        protected virtual void thumbImage_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;

            MediaItem mi = FirstFocusedOrSelectedMediaItem();
            if (mi != null)
            {
                if (mi.MediaType != EMediaType.EMediaType_Music)
                {
                    return;
                }
            }

            // Required to have an existing music item to accept drops
            if ((mi != null) && (File.Exists(mi.SrcFilePath)))
            {
                // The URL format is tested before file lists, so a drop that carries both is
                // treated as a link.
                if (e.Data.GetDataPresent("UniformResourceLocator"))
                {
                    e.Effect = DragDropEffects.Link;
                }
                else if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    // Test one to see if it's a valid image
                    string[] fileNames = ((string[])e.Data.GetData(DataFormats.FileDrop));
                    // One photo among the files is enough; the loop stops at the first path that
                    // IsPhotoFile accepts.
                    foreach (string path in fileNames)
                    {
                        if (MediaFile.IsPhotoFile(path))
                        {
                            e.Effect = DragDropEffects.Copy;
                            break;
                        }
                    }
                }
                else if (e.Data.GetDataPresent(typeof(string[])))
                {
                    // Test one to see if it's a valid image
                    string[] fileNames = ((string[])e.Data.GetData(typeof(string[])));
                    foreach (string path in fileNames)
                    {
                        if (MediaFile.IsPhotoFile(path))
                        {
                            e.Effect = DragDropEffects.Copy;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DragEnter decides whether the drop is accepted, and the modifier keys can then only
        /// narrow that effect. Example: DragEnter gave Copy and Shift is held with Move allowed, so
        /// Copy &amp; Move gives None and the drop is refused. Ctrl with Copy allowed keeps Copy.
        /// </summary>
        private void thumbImage_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            thumbImage_DragEnter(sender, e);
            if (e.Effect == DragDropEffects.None)
            {
                return;
            }

            // If the CTRL and ALT keys are pressed while dragging, check for a link.
            if (((e.KeyState & (KeyStateAlt | KeyStateCtrl)) == (KeyStateAlt | KeyStateCtrl)) &&
                    ((e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link))
            {
                // CTRL + ALT
                e.Effect &= DragDropEffects.Link;
            }
            else if (((e.KeyState & KeyStateAlt) == KeyStateAlt) &&
                    ((e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link))
            {
                // ALT / Link
                e.Effect &= DragDropEffects.Link;
            }
            else if (((e.KeyState & KeyStateShift) == KeyStateShift) &&
                    ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move))
            {
                // SHIFT / MoveItem 
                e.Effect &= DragDropEffects.Move;
            }
            else if (((e.KeyState & KeyStateCtrl) == KeyStateCtrl) &&
                    ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy))
            {
                // CTRL / Make a plain copy
                e.Effect &= DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Sets a cover picture for music items from a dropped image file or URL. The image is
        /// saved as folder.jpg in the folder of the focused item's source file. It is then applied
        /// as the large thumbnail of every music item in m_mediaItems, and the focused item's
        /// ThumbFile is pointed at it. Errors are swallowed.
        /// </summary>
        protected virtual void thumbImage_DragDrop(object sender, DragEventArgs e)
        {
            if ((listView.FocusedItem == null) && (listView.Items.Count < 1))
            {
                return;
            }

            string photoPath = null;
            string sessionFolder = null;

            MediaItem mi = FirstFocusedOrSelectedMediaItem();
            if (mi != null)
            {
                if (mi.MediaType != EMediaType.EMediaType_Music)
                {
                    return;
                }
            }

            if ((mi != null) && (File.Exists(mi.SrcFilePath)))
            {
                Cursor savedCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    string[] fileNames = new string[0];
                    Image img = null;

                    if (e.Data.GetDataPresent("UniformResourceLocator"))
                    {
                        // Text after a backslash or newline is dropped. Example: a URL followed by
                        // a newline and a page title keeps only the part before the newline.
                        string url = e.Data.GetData(typeof(string)) as string;

                        // if id the drop was from IE5/6, remove the extraneous data beyond the URL.
                        char[] sep = { '\\', '\n' };
                        string[] splits = url.Split(sep);

                        if (splits.Length > 1)
                        {
                            url = splits[0];
                        }

                        // Any failure here is swallowed. Values set before the failure, such as
                        // photoPath and img, are kept and used below.
                        try
                        {
                            using (WebClient webClient = new WebClient())
                            {
                                // Revalidate uses a cached copy only after checking it with the
                                // server.
                                webClient.CachePolicy = new RequestCachePolicy(
                                    RequestCacheLevel.Revalidate);
                                // GetTempFileName creates an empty file, which DownloadFile then
                                // overwrites.
                                string tempFile = Path.GetTempFileName();
                                webClient.DownloadFile(url, tempFile);
                                sessionFolder = Path.GetDirectoryName(mi.SrcFilePath);
                                if (!Directory.Exists(sessionFolder))
                                {
                                    Directory.CreateDirectory(sessionFolder);
                                }

                                // The cover is always named folder.jpg and always saved as JPEG,
                                // whatever the source format.
                                photoPath = Path.Combine(sessionFolder, "folder.jpg");
                                img = Image.FromFile(tempFile);
                                img.Save(photoPath, ImageFormat.Jpeg);
                                File.Delete(tempFile);
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        if (e.Data.GetDataPresent(DataFormats.FileDrop))
                        {
                            fileNames = ((string[])e.Data.GetData(DataFormats.FileDrop));
                        }
                        else
                        {
                            if (e.Data.GetDataPresent(typeof(string[])))
                            {
                                fileNames = ((string[])e.Data.GetData(
                                    typeof(string[])));
                            }
                        }
                    }

                    // In the URL case fileNames stays empty, so this loop does nothing; otherwise
                    // only the first photo is used.
                    foreach (string path in fileNames)
                    {
                        if (MediaFile.IsPhotoFile(path))
                        {
                            sessionFolder = Path.GetDirectoryName(mi.SrcFilePath);
                            if (!Directory.Exists(sessionFolder))
                            {
                                Directory.CreateDirectory(sessionFolder);
                            }

                            photoPath = Path.Combine(sessionFolder, "folder.jpg");
                            img = Image.FromFile(path);
                            img.Save(photoPath, ImageFormat.Jpeg);
                            break;
                        }
                    }

                    // Thumbnails are updated only when an image was loaded and a destination was
                    // set.
                    if ((photoPath != null) && (sessionFolder != null) && (img != null))
                    {
                        try
                        {
                            // Every music item in the current list gets the new cover, not only
                            // the focused one.
                            foreach (MediaItem miHotPotato in m_mediaItems)
                            {
                                if (miHotPotato is MediaItemMusic)
                                {
                                    miHotPotato.DisposeOfThumbs();

                                    // Delete the old if it's there
                                    if (miHotPotato.ThumbFile != null &&
                                            !Path.GetFileName(miHotPotato.ThumbFile)
                                            .Equals("folder.jpg") &&
                                            File.Exists(miHotPotato.ThumbFile))
                                    {
                                        File.Delete(miHotPotato.ThumbFile);
                                    }
                                }

                                if (miHotPotato is MediaItemMusic)
                                {
                                    miHotPotato.DisposeOfThumbs();
                                    // The large thumbnail is rebuilt from the dropped image at the
                                    // app's large thumbnail size. The image shown is the item's
                                    // small thumbnail, read back from the item.
                                    miHotPotato.ThumbImageLarge = ImageTools.ScaleToSize(
                                        img, AppState.State.ThumbnailWidthLarge,
                                        AppState.State.ThumbnailHeightLarge,
                                        true, InterpolationMode.HighQualityBilinear);
                                    thumbImage.Image = miHotPotato.ThumbImageSmall;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    // File.Exists returns false for a null path, so ThumbFile is unchanged when
                    // nothing was saved.
                    if (File.Exists(photoPath))
                    {
                        mi.ThumbFile = photoPath;
                    }

                    // Refresh the info panel and picture
                    UpdateInfoPanel(mi);
                }
                catch
                {
                }

                // The wait cursor is reset on every path through the try block, because every
                // exception is caught above.
                Cursor.Current = savedCursor;
            }
        }

        #endregion

        #region Back and Forward Navigation

        private void forwardButton_Click(object sender, EventArgs e)
        {
            // Folder history handling is left to NavigateForwardFolder.
            NavigateForwardFolder();
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            // Folder history handling is left to NavigateBackFolder.
            NavigateBackFolder();
        }

        #endregion
        #endregion
    }
}
