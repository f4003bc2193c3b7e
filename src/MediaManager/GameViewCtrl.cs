/*
 * Shows game files from a list of root folders, each as one childless top-level tree node, and
 * copies games into the selected folder. Setting RootFolderPaths makes the first path the source
 * path and adds a watcher for each other path. UpdateTreeView then builds one node per folder that
 * still exists. Selecting a node goes through treeView_AfterSelect to SetSourceFolderPath, which
 * fills the list with MediaItemGame items. Drag-and-drop and GetFilePathsToTransfer gather file
 * paths and byte totals, and the shortcut buttons grow or shrink the root list. m_rootNodes and
 * m_rootFolderPaths are matched by index.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Collections;

using Microsoft.Win32;

using Sony.MediaSoftware.Audio;
using Sony.MediaSoftware.Tools;
using log4net;

using MediaManager.Dialogs;
using MediaManager.GUI;
using MediaManager.Properties;

namespace MediaManager
{
    public class GameViewCtrl : ViewCtrl
    {
        /// <summary>
        /// Instance of the log4net.Core.LogImpl created with classname
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(GameViewCtrl));

        /// <summary>
        /// Image index given to every root node for both its normal and selected image; it is
        /// static, so all instances share it.
        /// </summary>
        private static int GlyphIndex = 16;

        /// <summary>
        /// Holds one node per entry of m_rootFolderPaths at the same index. The RootFolderPaths
        /// setter replaces it with an array of nulls, and UpdateTreeView creates each node when it
        /// first finds its slot empty.
        /// </summary>
        private TreeNode[] m_rootNodes;

        string[] m_rootFolderPaths;
        [Browsable(true)]
        [Description("The array of paths for media sources.")]
        [DefaultValue(null)]
        [Category("Misc")]
        public string[] RootFolderPaths 
        {
            get { return m_rootFolderPaths; }
            set 
            {
                // The value is stored before the DesignMode check, so the designer keeps the
                // assigned array even though no nodes or watchers are set up there.
                m_rootFolderPaths = value;

                if (DesignMode)
                    return;

                // For example, three paths give a three-slot m_rootNodes, path 0 as SourcePath and
                // watchers on paths 1 and 2. A null or empty array leaves a zero-length node
                // array, adds no watchers and leaves SourcePath unchanged.
                if (m_rootFolderPaths != null && m_rootFolderPaths.Length > 0)
                {
                    m_rootNodes = new TreeNode[m_rootFolderPaths.Length];
                    this.SourcePath = m_rootFolderPaths[0];

                    // Starts at 1 because index 0 is already handled through SourcePath.
                    for (int i = 1; i < m_rootFolderPaths.Length; i++)
                        this.AddWatcher(m_rootFolderPaths[i]);
                }
                else
                    m_rootNodes = new TreeNode[0];
            }
        }
        /// <summary>
        /// A null path, or design mode, tears the view down: it clears the source root, turns off
        /// watch events and empties the item lists and the ListView. Otherwise it ensures the
        /// folder exists and then watches it.
        /// </summary>
        protected override void SetSrcPath(string path)
        {
            if (path == null || DesignMode)
            {
                m_sourceRoot = null;

                SetWatchEventsEnabled(false);

                this.m_mediaItems.Clear();
                this.m_mediaItemsSelected.Clear();
                this.ListView.Items.Clear();
                this.Invalidate();
            }
            else
            {
                // This is kept in its own try block, so a failed CreateDirectory is only logged
                // and the watcher is still attempted below.
                try
                {
                    // Check for existence of path
                    if (!Directory.Exists(path))
                        System.IO.Directory.CreateDirectory(path);
                }
                catch (Exception exception)
                {
                    m_log.Error(exception.Message);
                }

                // Any failure here is logged, not thrown, so the caller cannot tell whether
                // watching started.
                try
                {
                    m_sourceRoot = path;
                    this.AddWatcher(m_sourceRoot);
                }
                catch (Exception exception)
                {
                    m_log.Error(exception.Message);
                }
            }
        }

    	/// <summary>
    	/// Unhooks the base AfterExpand handler, so expanding a node runs none of that handling.
    	/// Removing it with a new delegate works because delegates compare equal by target and
    	/// method.
    	/// </summary>
    	public GameViewCtrl()
        {
            this.InitializeComponent();

            treeView.AfterExpand -= new TreeViewEventHandler(treeView_AfterExpand);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs only once a real handle exists outside the designer and AppState.State is set. It
        /// limits FileExtensions to the first game extension alone, and that one-entry array is
        /// what DragEnter checks and SetSourceFolderPath passes on.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (!DesignMode && AppState.State != null)
            {
                this.ShowThumbsInGrid = true;
                FileExtensions = new string[] { MediaFile.GameExtensions[0] };
            }
        }

        private SNTabButton addShortcutButton;
        private SNTabButton removeShortcutButton;

        /// <summary>
        /// Adjusts the inherited controls and adds the two shortcut buttons to the tree button
        /// panel. It also drops the show-folder and preview menu items and hides the template
        /// button. Each SetChildIndex(…, 0) moves a control to the front, so the final order from
        /// the front is addShortcutButton, createFolderButton, deleteFolderButton,
        /// removeShortcutButton, then the panel's other controls.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GameViewCtrl));
            this.addShortcutButton = new MediaManager.GUI.SNTabButton();
            this.removeShortcutButton = new MediaManager.GUI.SNTabButton();
            this.treeListPanel.SuspendLayout();
            this.listPanel.SuspendLayout();
            this.listGradientPanel.SuspendLayout();
            this.listviewButtonPanel.SuspendLayout();
            this.treePanel.SuspendLayout();
            this.treeGradientPanel.SuspendLayout();
            this.treeviewButtonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.actionButtonExtender)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            // 
            // transferButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.transferButton, false);
            this.transferButton.TextColors = new System.Drawing.Color[0];
            this.toolTip.SetToolTip(this.transferButton, resources.GetString("transferButton.ToolTip"));
            // 
            // deleteItemButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.deleteItemButton, false);
            this.deleteItemButton.TextColors = new System.Drawing.Color[0];
            this.toolTip.SetToolTip(this.deleteItemButton, resources.GetString("deleteItemButton.ToolTip"));
            // 
            // previewButton
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.previewButton, false);
            this.previewButton.TextColors = new System.Drawing.Color[0];
            resources.ApplyResources(this.previewButton, "previewButton");
            // 
            // modeLabel
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.modeLabel, false);
            resources.ApplyResources(this.modeLabel, "modeLabel");
            this.modeLabel.TextColors = new System.Drawing.Color[0];
            // 
            // infoKeyLabel2
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.infoKeyLabel2, false);
            this.infoKeyLabel2.TextColors = new System.Drawing.Color[0];
            // 
            // nameLabel
            // 
            this.actionButtonExtender.SetDefaultBackdrop(this.nameLabel, false);
            this.nameLabel.TextColors = new System.Drawing.Color[0];
            // 
            // treeviewButtonPanel
            // 
            this.treeviewButtonPanel.Controls.Add(this.addShortcutButton);
            this.treeviewButtonPanel.Controls.Add(this.removeShortcutButton);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.removeShortcutButton, 0);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.deleteFolderButton, 0);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.createFolderButton, 0);
            this.treeviewButtonPanel.Controls.SetChildIndex(this.addShortcutButton, 0);
            // 
            // deleteFolderButton
            // 
            this.actionButtonExtender.TextColors = new System.Drawing.Color[0];
            resources.ApplyResources(this.deleteFolderButton, "deleteFolderButton");
            this.deleteFolderButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("deleteFolderButton.TextColors7")))};
            // 
            // createFolderButton
            // 
            resources.ApplyResources(this.createFolderButton, "createFolderButton");
            this.createFolderButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("createFolderButton.TextColors7")))};
            // 
            // nameIconLabel
            // 
            this.nameIconLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("nameIconLabel.TextColors")))};
            // 
            // selectedItemsInfoLabel
            // 
            this.selectedItemsInfoLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("selectedItemsInfoLabel.TextColors")))};
            this.listViewContextMenuStrip.Items.Remove(this.showFolderMenuItem);
            this.listViewContextMenuStrip.Items.Remove(this.previewMenuItem);
            // addShortcutButton
            // 
            this.addShortcutButton.AutoCheck = false;
            this.addShortcutButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.addShortcutButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop(this.addShortcutButton, false);
            this.addShortcutButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_AddGame;
            this.addShortcutButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            resources.ApplyResources(this.addShortcutButton, "addShortcutButton");
            this.addShortcutButton.Name = "addShortcutButton";
            this.addShortcutButton.TabPanel = null;
            this.addShortcutButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("addShortcutButton.TextColors")))};
            this.toolTip.SetToolTip(this.addShortcutButton, resources.GetString("addShortcutButton.ToolTip"));
            this.addShortcutButton.Click += new System.EventHandler(this.AddShortcutButton_Click);
            // removeShortcutButton
            // 
            this.removeShortcutButton.AutoCheck = false;
            this.removeShortcutButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.removeShortcutButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop(this.removeShortcutButton, false);
            this.removeShortcutButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Action_Button_RemoveGame;
            this.removeShortcutButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            resources.ApplyResources(this.removeShortcutButton, "removeShortcutButton");
            this.removeShortcutButton.Name = "addShortcutButton";
            this.removeShortcutButton.TabPanel = null;
            this.removeShortcutButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("removeShortcutButton.TextColors")))};
            this.toolTip.SetToolTip(this.removeShortcutButton, resources.GetString("removeShortcutButton.ToolTip"));
            this.removeShortcutButton.Click += new System.EventHandler(this.RemoveShortcutButton_Click);
            //
            // templateButton
            //
            this.templateButton.Visible = false;
            // 
            // ViewCtrl
            // 
            this.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this, "$this");
            this.Name = "GameViewCtrl";
            this.treeListPanel.ResumeLayout(false);
            this.listPanel.ResumeLayout(false);
            this.listGradientPanel.ResumeLayout(false);
            this.listviewButtonPanel.ResumeLayout(false);
            this.treePanel.ResumeLayout(false);
            this.treeGradientPanel.ResumeLayout(false);
            this.treeviewButtonPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.actionButtonExtender)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Runs after the base method so these settings override whatever it chose. The preview
        /// button is taken out of the tree panel and is always disabled here.
        /// </summary>
        protected override void UpdateButtonStates()
        {
            base.UpdateButtonStates();

            if (this.DesignMode)
                return;

            if (treeviewButtonPanel.Controls.Contains(previewButton))
                treeviewButtonPanel.Controls.Remove(previewButton);

            // count sums MediaFiles over the selected items; items with null MediaFiles add
            // nothing. For example, two selected items holding 1 and 0 files give count 1, which
            // enables delete, and enables transfer only if DestPath exists. With a tree node
            // selected but no items selected, count stays 0 and both buttons are disabled.
            bool selectedItemsExist = this.m_mediaItemsSelected.Count > 0;
            previewButton.Enabled = false;
            if (selectedItemsExist || treeView.SelectedNode != null)
            {
                int count = 0;
                foreach (MediaItem mediaItem in this.m_mediaItemsSelected)
                {
                    if (mediaItem.MediaFiles != null)
                        count += mediaItem.MediaFiles.Count;
                }

                // Select/Play Buttons
                transferButton.Enabled = TransferEnabled = (count > 0) && (DestPath != null) && Directory.Exists(DestPath);

                // Delete Button
                deleteItemButton.Enabled = (count > 0);
            }
            else
            {
                // Delete Button
                deleteItemButton.Enabled = false;

                // Select/Play Buttons
                transferButton.Enabled = TransferEnabled = false;
            }

            // Folder Buttons
            if (treeView.SelectedNode != null && SelectedTreeNodeFolderExists())
            {
                createFolderButton.Enabled = true;
                // The delete-folder button takes the inverse of removeShortcutButton's current
                // Enabled value.
                deleteFolderButton.Enabled = !removeShortcutButton.Enabled;
            }
            else
            {
                createFolderButton.Enabled = false;
                deleteFolderButton.Enabled = false;
            }
        }
        protected override bool CanTreeViewNodeHaveChildren(TreeNode tn)
        {
            // Every node is a leaf, which matches the flat list of one node per root folder.
            return false;
        }

        /// <summary>
        /// AfterSelect is detached during the rebuild, so clearing and re-adding nodes does not
        /// reload the list.
        /// </summary>
        protected override void UpdateTreeView(bool fullupdate)
        {
            if (DesignMode)
                return;

            treeView.SuspendLayout();

            treeView.BeginUpdate();
            treeView.AfterSelect -= new TreeViewEventHandler(treeView_AfterSelect);

            string selectedPath = null;

            if (treeView.SelectedNode != null)
                selectedPath = treeView.SelectedNode.FullPath;

            // Nodes are rebuilt on a full update, or when the tree is empty even on a partial one.
            if (fullupdate || treeView.Nodes.Count < 1)
            {
                // Clear all nodes under the root node.
                treeView.Nodes.Clear();

                if (null != m_rootFolderPaths)
                {
                    //create root nodes
                    for (int i = 0; i < m_rootFolderPaths.Length; i++)
                    {
                        if (Directory.Exists(m_rootFolderPaths[i]))
                        {
                            // Node objects are reused across rebuilds, so each slot keeps its
                            // TreeNode identity. RemoveShortcutButton_Click relies on that when it
                            // compares by reference.
                            if (m_rootNodes[i] == null)
                                m_rootNodes[i] = new TreeNode();
                            m_rootNodes[i].Text = GetRootNodeNameBasedOnPath(m_rootFolderPaths[i]);
                            m_rootNodes[i].Tag = m_rootFolderPaths[i];
                            m_rootNodes[i].ForeColor = treeView.ForeColor;
                            m_rootNodes[i].ImageIndex = GlyphIndex;
                            m_rootNodes[i].SelectedImageIndex = GlyphIndex;
                            // Each root's check mark mirrors ShuffleActive.
                            m_rootNodes[i].Checked = ShuffleActive;

                            if (!treeView.Nodes.Contains(m_rootNodes[i]))
                                treeView.Nodes.Add(m_rootNodes[i]);
                        }
                        else
                        {
                            // Decrementing i makes the next pass check index i again, so a path
                            // that moves into that slot after removal is not skipped. The loop
                            // bound re-reads Length on each pass. For example, with paths A, B, C
                            // and B missing, i goes 1 → 0 → 1 and then checks C.
                            RemoveRootFolderIndex(ref m_rootFolderPaths, i);
                            i--;
                        }
                    }
                }
            }

            // On a full update the handler is reattached before the saved path is restored, so
            // restoring the selection can raise AfterSelect and reload the list. On a partial
            // update it is reattached afterwards, so restoring the selection does not.
            if (fullupdate)
            {
                treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
                TreeNodePath = selectedPath;
            }
            else
            {
                TreeNodePath = selectedPath;
                treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
            }

            // If no selection could be restored, the first root is selected and its children are
            // cleared to keep it a leaf.
            if (string.IsNullOrEmpty(TreeNodePath) && treeView.SelectedNode == null && treeView.Nodes.Count > 0)
            {
                treeView.SelectedNode = treeView.Nodes[0];
                treeView.SelectedNode.Nodes.Clear();
            }

            treeView.EndUpdate();
            treeView.ResumeLayout();
            treeView.Invalidate();
        }

        public override void UpdateListViewItems()
        {
            this.UpdateListViewItems(0);
        }

        protected override void SetSourceFolderPath(string folderPath)
        {
            // Background workers are halted first, so none keeps adding items to the list being
            // cleared.
            HaltWorkers();

            // The search-results tag is not a real folder: the list is filled from a search on the
            // current search text, with no current folder set.
            if (!string.IsNullOrEmpty(folderPath) &&
                folderPath.Equals(SearchResultsTag))
            {
                m_mediaItems.Clear();
                CurrentFolderPath = string.Empty;
                SearchForMediaItems(this.searchTextBox.Text, typeof(MediaItemGame));
                return;
            }

            m_mediaItems.Clear();

            if (string.IsNullOrEmpty(folderPath))
            {
                UpdateListView();
                CurrentFolderPath = "";
                UpdateButtonStates();
                return;
            }

            // The path can hold several pieces joined by ConcatPathSepChar, and only the first
            // must exist as a folder or file. For example, "A<sep>B" makes A the current folder,
            // and both A and B go to AddMediaItems.
            string[] filesAndFolders = folderPath.Split(AppConsts.ConcatPathSepChar);
            if (!Directory.Exists(filesAndFolders[0]) &&
                !File.Exists(filesAndFolders[0]))
            {
                UpdateListView();
                CurrentFolderPath = "";
                UpdateButtonStates();
                return;
            }

            CurrentFolderPath = filesAndFolders[0];
            UpdateButtonStates();

            // Clearing the search box means a later search starts from empty text.
            this.searchTextBox.Text = string.Empty;
            AddMediaItems(filesAndFolders, FileExtensions, typeof(MediaItemGame), true);
        }
        protected override void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Clearing the selected node's children before the base handling keeps every node a
            // leaf.
            if (e.Node != null)
                e.Node.Nodes.Clear();

            base.treeView_AfterSelect(sender, e);
        }
        protected override bool FileIsValidMediaType(string filePath)
        {
            if (!MediaFile.IsGameFile(filePath))
                return false;

            return true;
        }
        /// <summary>
        /// Recurses depth-first and skips hidden and system files and folders. It adds each game
        /// file's path and length to the caller's totals. An exception anywhere in a folder ends
        /// that folder quietly, and whatever was added before it stays. For example, a folder with
        /// a visible 100-byte game file and a hidden one adds only the first and raises totalSize
        /// by 100.
        /// </summary>
        protected override void FindAllFilesInFolder(string folderPath, 
                                                     ref ArrayList paths,
                                                     ref long totalSize)
        {
            // Get the file and folder paths
            try
            {
                // File paths
                string[] filePaths = Directory.GetFiles(folderPath);
                foreach (string path in filePaths)
                {
                    if ((File.GetAttributes(path) & (FileAttributes.Hidden | FileAttributes.System)) == 0 &&
                        MediaFile.IsGameFile(path))
                    {
                        // Get the size of the file
                        totalSize += FileLength(path);
                        // Add the file to the collection
                        paths.Add(path);
                    }
                }

                // Folder paths
                string[] folderPaths = Directory.GetDirectories(folderPath);
                foreach (string path in folderPaths)
                {
                    // Hidden or system subfolders are not searched at all, so game files inside
                    // them are never found.
                    if ((File.GetAttributes(path) & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                    {
                        // Get the size of the folder
                        FindAllFilesInFolder(path, ref paths, ref totalSize);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Get paths for the selected game items.
        /// </summary>
        /// <returns>path array</returns>
        protected override string[] GetFilePathsToTransfer(bool  selectedOnly, 
                                                            long maxTransferSize,
                                                           out long totalTransferSize,
                                                           bool     deselectItems)
        {
            // Get the filePaths of items to be transferred.
            ArrayList filePaths = new ArrayList();
            // totalTransferSize counts every eligible item, including ones left out for the size
            // limit, while transferSize counts only the paths returned.
            totalTransferSize = 0;

            // Imposed size limit when uploaing to web services
            long transferSize = 0;

            // Locking m_mediaItems keeps other code that locks the same list from changing it
            // while the ListView items are read.
            lock (this.m_mediaItems)
            {
                foreach (SNItem snItem in this.ListView.Items)
                {
                    if (snItem.Selected || !selectedOnly)
                    {
                        // Snag the item
                        MediaItem mediaItem = snItem.Tag as MediaItem;
                        if (mediaItem == null)
                            continue;

                        // Compute expected uncompressed file size
                        long transferItemSize = mediaItem.EstimateEncodedSize(0);

                        // Only selected MediaItemGame items can be returned. With selectedOnly
                        // false, the loop only sums SrcFileSize over all items and the returned
                        // array is empty.
                        if (selectedOnly)
                        {
                            if (mediaItem is MediaItemGame)
                            {
                                // Game metadata doesn't execeed size limitation
                                if (maxTransferSize <= 0 || maxTransferSize > transferSize + transferItemSize)
                                {
                                    filePaths.Add(mediaItem.SrcFilePath);

                                    transferSize += transferItemSize;
                                }

                                totalTransferSize += transferItemSize;
                            }
                        }
                        else
                        {
                            totalTransferSize += mediaItem.SrcFileSize;
                        }

                        // Deselection applies to every item considered, including those skipped
                        // for size.
                        if (deselectItems)
                            snItem.Selected = false;
                    }
                }
            }

            // Convert the filePaths into a string array
            string[] paths = (string[])filePaths.ToArray(typeof(string));

            // Update those items not to be selected for the next estimate 
            this.UpdateListView();
            return paths;
        }

        protected override void ViewCtrl_DragEnter(object sender, DragEventArgs e)
        {
            // The effect starts as None, so any early return refuses the drop, and no folder being
            // shown refuses it too.
            string[] paths = null;
            
        	e.Effect = DragDropEffects.None;

            if (string.IsNullOrEmpty(this.CurrentFolderPath))
                return;

            if (e.Data.GetDataPresent(typeof(string[])))
                paths = (string[])e.Data.GetData(typeof(string[]));
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
                paths = (string[])e.Data.GetData(DataFormats.FileDrop);
            else
            {
                ViewCtrl_ShowDragColor(false);
                return;
            }

            // Only the first path is checked. Its lower-cased extension must be in FileExtensions,
            // since Array.IndexOf matches case exactly. The parent of the file's folder must
            // differ, ignoring case, from CurrentFolderPath: a file at X\G\f keeps the copy effect
            // unless X is the current folder. An empty array leaves the effect None and the drag
            // color unchanged.
            if (paths.Length > 0)
            {
                string p = Path.GetDirectoryName(paths[0]);
                string ext = Path.GetExtension(paths[0]).ToLower();

                DirectoryInfo dirInfo = new DirectoryInfo(p);
                p = dirInfo.Parent != null ? dirInfo.Parent.FullName : dirInfo.FullName;

                // Only allow game files to be copied here, and only if they don't already exist here.
                if (-1 != Array.IndexOf(this.FileExtensions, ext, 0, this.FileExtensions.Length) &&
                    false == p.Equals(this.CurrentFolderPath, StringComparison.OrdinalIgnoreCase))
                {
                    e.Effect = DragDropEffects.Copy;
                    ViewCtrl_ShowDragColor(true);
                }
                else
                {
                    ViewCtrl_ShowDragColor(false);
                }
            }
        }

        /// <summary>
        /// Explorer drops are expanded into game files, each checked with FileIsValidMediaType.
        /// Tree-node drops take each node's string Tag, searching folders and adding files without
        /// a type check. Both run the free-space check on m_sourceRoot before the empty check, then
        /// start a copy into CurrentFolderPath.
        /// </summary>
        protected override void ViewCtrl_DragDrop(object sender, DragEventArgs e)
        {
            ViewCtrl_ShowDragColor(false);

            long totalSizeToCopy = 0;
            string[] paths = null;

            // Drag drop from explorer window
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                paths = (string[])e.Data.GetData(DataFormats.FileDrop);
                ArrayList filePaths = new ArrayList();
                totalSizeToCopy = 0;
                foreach (string sourceFilePath in paths)
                {
                    if (Directory.Exists(sourceFilePath))
                    {
                        FindAllFilesInFolder(sourceFilePath, ref filePaths, ref totalSizeToCopy);
                    }
                    else if (FileIsValidMediaType(sourceFilePath))
                    {
                        filePaths.Add(sourceFilePath);
                        totalSizeToCopy += FileLength(sourceFilePath);
                    }
                }

                // Convert the filePaths into a string array
                paths = (string[])filePaths.ToArray(typeof(string));

                if (false == CheckForSpaceOnDest(m_sourceRoot, totalSizeToCopy))
                    return;

                if (paths.Length == 0)
                    return;

                DirectoryInfo dirInfo = new DirectoryInfo(Path.GetDirectoryName(paths[0]));

                // The transfer base path is the parent of the first file's folder, or that folder
                // itself at a drive root.
                MainForm.DeviceShadowCtrl.StartTransferOfFiles(paths, dirInfo.Parent != null ? dirInfo.Parent.FullName : dirInfo.FullName, this.CurrentFolderPath, true);

                return;
            }

            // Drag drop from media manager collection
            if (e.Data.GetDataPresent(typeof(TreeNode[])))
            {
                ArrayList filePaths = new ArrayList();
                TreeNode[] dragTreeNodes = (TreeNode[])e.Data.GetData(typeof(TreeNode[]));
                // The total is reset once, so every dragged node's size goes into the space
                // check below.
                totalSizeToCopy = 0;
                foreach (TreeNode treeNode in dragTreeNodes)
                {
                    // Get SrcFilePath asociated with media item
                    string srcFilePath = treeNode.Tag as string;
                    if (srcFilePath != null)
                    {
                        // Get the attributes of the folder
                        if (Directory.Exists(srcFilePath))
                            FindAllFilesInFolder(srcFilePath, ref filePaths, ref totalSizeToCopy);
                        else
                        {
                            filePaths.Add(srcFilePath);
                            totalSizeToCopy += this.FileLength(srcFilePath);
                        }
                    }
                }

                if (false == this.CheckForSpaceOnDest(m_sourceRoot, totalSizeToCopy))
                    return;

                // Convert the filePaths into a string array
                paths = (string[])filePaths.ToArray(typeof(string));

                if (paths.Length == 0)
                    return;

                DirectoryInfo dirInfo = new DirectoryInfo(Path.GetDirectoryName(paths[0]));

                MainForm.DeviceShadowCtrl.StartTransferOfFiles(paths, dirInfo.Parent != null ? dirInfo.Parent.FullName : dirInfo.FullName, this.CurrentFolderPath, true);
            }
        }

        /// <summary>
        /// Any result other than Cancel goes ahead. A folder already in the list, compared ignoring
        /// case, or one that does not exist, adds nothing.
        /// </summary>
        private void AddShortcutButton_Click(object sender, EventArgs e)
        {
            string shortCutPath = null;
            ShellHelper sh = new ShellHelper();

            DialogResult result = sh.BrowseForFolder(this.Handle,
                                                     ResourceMgr.Main.Localized("SelectGameFolder"),
                                                     Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                                                     true,
                                                     out shortCutPath);

            if (result != DialogResult.Cancel)
            {
                // Update SNMainApp to remove any dialog rendering artifacts
                MainForm.Current.Update();

                bool addedPath = false;
                foreach (string rootFolderPath in m_rootFolderPaths) 
                {
                    if (rootFolderPath.Equals(shortCutPath, StringComparison.OrdinalIgnoreCase))
                    {
                        addedPath = true;
                        break;
                    }
                }

                if (!addedPath && Directory.Exists(shortCutPath))
                {
                    // The path is added by copying into an array one longer and assigning it
                    // through RootFolderPaths, which resets m_rootNodes and re-runs the
                    // source-path and watcher setup. For example, two roots give a three-slot
                    // array with the new path at index 2.
                    int length = this.RootFolderPaths.Length;
                    string[] arrayCopy = new string[length + 1];
                    this.RootFolderPaths.CopyTo(arrayCopy, 0);
                    arrayCopy[length] = shortCutPath;

                    RootFolderPaths = arrayCopy;
                    // The tree is rebuilt first so the new node exists before it is selected and
                    // its folder is loaded.
                    UpdateTreeView(true);
                    SelectTreeNodeFromPath(shortCutPath);
                    RefreshCurrentFolder(true);
                }
            }
        }
        protected override void RemoveShortcutButton_Click(object sender, EventArgs e)
        {
            // Waits for the workers to finish before the list and tree are cleared underneath
            // them.
            HaltWorkersAndWaitForCompletion();

            if (null != this.m_rootNodes &&
                this.treeView.SelectedNode != null)
            {
                string text = string.Format(ResourceMgr.Main.Localized("AreYouSureYouNoLongerWishToViewThe_0_Folder"), 
                                            this.treeView.SelectedNode.Text);
                // The No button is the default, so pressing Enter keeps the folder.
                if (SNMessageBoxResult.Yes != SNMessageBox.Show(this, text, Application.ProductName,
                                      SNMessageBoxButtons.YesNo, SNMessageBoxIcon.Question, 
                                      SNMessageBoxDefaultButton.button2))
                    return;

                // The selected node is matched by reference to find its index, and that index is
                // the one removed from m_rootFolderPaths.
                for (int i = 0; i < m_rootNodes.Length; i++)
                {
                    TreeNode tn = m_rootNodes[i];
                    if (tn == treeView.SelectedNode)
                    {
                        RemoveRootFolderIndex(ref m_rootFolderPaths, i);

                        this.m_mediaItems.Clear();
                        this.ListView.Items.Clear();

                        this.UpdateTreeView(true);
                        this.UpdateListView();

                        return;
                    }
                }
            }

            // Reached when no roots exist, nothing is selected or the selected node is not a root
            // node; it plays the default sound and removes nothing.
            Wave.PlaySoundEvent(".Default");
        }
    }
}
