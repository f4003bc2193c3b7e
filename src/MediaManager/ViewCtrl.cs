/*
 * Implements a WinForms user control that pairs a folder tree with a list of media items, plus an
 * info panel, search box, shuffle menu and back/forward buttons. The constructor applies skin
 * colours from resources (outside design mode), prepares the list columns and sort state, and runs
 * several property setters on their own values so the controls match the backing fields. Setting
 * SourcePath goes through SetSrcPath, which creates the folder if it is missing and registers a
 * recursive FileSystemWatcher. It then refreshes at once through UpdateStateTimeout if the control
 * is visible, or sets m_needUpdateOnVisible if it is hidden. CurrentFolderPath keeps a
 * browser-like back/forward history of at most ten paths and enables the navigation buttons to
 * match it. The TransferMgr and TranscodeMgr setters move event subscriptions from the old manager
 * to the new one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using log4net;
using MediaManager.Zoomer;
using MediaManager.GUI;

namespace MediaManager
{
    /// <summary>
    /// ViewCtrl
    /// </summary>
    public partial class ViewCtrl : UserControl, IPointToItemMapper
    {
        /// <summary>
        /// The initializer may use DefaultThumbnailRowHeight even though it is declared below,
        /// because a const is resolved at compile time.
        /// </summary>
        private int m_thumbnailRowHeight = DefaultThumbnailRowHeight;
        protected const int DefaultThumbnailRowHeight = 56;

        /// <summary>
        /// 18 is only the starting value; outside design mode the constructor assigns
        /// listView.ItemHeight to NormalRowHeight.
        /// </summary>
        private int m_normalRowHeight = 18;

        /// <summary>
        /// Assign these through the TransferMgr and TranscodeMgr properties, not directly. The
        /// setters attach and detach the completed and changed handlers, so writing the field would
        /// leave handlers on the old manager or never attach them.
        /// </summary>
        protected TransferMgr m_transferMgr;
        protected TranscodeMgr m_transcodeMgr;

        /// <summary>
        /// Set to null when SetSrcPath receives null or runs in design mode; SourcePath compares
        /// new values against it without regard to case.
        /// </summary>
        protected string m_sourceRoot;
        protected bool m_sourceIsDevice;
        protected string m_destRoot;

        /// <summary>
        /// The constructor marks the column at this index (0 by default) as sorted ascending and
        /// gives its header image 0.
        /// </summary>
        protected int m_listSortColumn;
        protected int m_nameColumn;
        /// <summary>
        /// Size and progress both start at column index 3, so they point at the same column unless
        /// a derived type changes one of them.
        /// </summary>
        protected int m_sizeColumn = 3;
        protected int m_progressColumn = 3;

        protected MediaItem m_currentMediaItem;
        protected bool m_currentMediaItemSelected;

        protected long m_selectedTotalSize;
        protected long m_totalSize;

        protected bool m_transferEnabled;
        protected AddMediaItemWorker m_addMediaItemWorker;
        protected JobProgressDlg m_modalProgressDlg;

        protected ThumbnailZoomManager m_thumbZoomManager;
        protected RequestStringDlg m_requestStrDlg;
        protected TreeViewBranchExpandWorker m_treeViewBranchExpandWorker;

        private IContainer components;

        #region member vars
        private string m_currentFolderPath = "";
        public string CurrentFolderPath
        {
            get
            {
                return m_currentFolderPath;
            }
            // A null or empty value is stored but leaves the history and the buttons untouched;
            // only non-empty paths are recorded.
            set
            {
                m_currentFolderPath = value;

                // if the value is not empty, update the folder history
                if (!String.IsNullOrEmpty(value))
                {
                    // a new item should go into the list at the current position
                    m_folderPathHistoryIndex = Math.Min(m_folderPathHistoryIndex, m_folderPathHistory.Count - 1);
                    // When the index sits on the last entry, the path is appended unless it equals
                    // that entry ignoring case. For example, with [A,B] at index 1, setting "b"
                    // changes nothing, while setting C gives [A,B,C] at index 2.
                    if (m_folderPathHistoryIndex == m_folderPathHistory.Count - 1)
                    {
                        // check if current item at index is different 
                        if (m_folderPathHistoryIndex < 0 || !value.Equals(m_folderPathHistory[m_folderPathHistoryIndex], StringComparison.OrdinalIgnoreCase))
                        {
                            m_folderPathHistory.Add(value);
                            m_folderPathHistoryIndex = m_folderPathHistory.Count - 1;
                        }
                    }
                    else
                    {
                        // check if current item at index is different 
                        if (m_folderPathHistoryIndex < 0 || !value.Equals(m_folderPathHistory[m_folderPathHistoryIndex], StringComparison.OrdinalIgnoreCase))
                        {
                            // remove all items after the current index and then add this at the end
                            m_folderPathHistory.RemoveRange(m_folderPathHistoryIndex + 1, m_folderPathHistory.Count - m_folderPathHistoryIndex - 1);
                            // The index points back into the history, as after going back. Every
                            // later entry is dropped before appending, so [A,B,C] at index 0 plus
                            // D becomes [A,D] at index 1 and the forward entries are lost.
                            m_folderPathHistory.Add(value);
                            m_folderPathHistoryIndex = m_folderPathHistory.Count - 1;
                        }
                    }

                    // don't let the count grow uncontrollably
                    if (m_folderPathHistory.Count > 10)
                    {
                        // An eleventh entry pushes out the oldest. The index was 10 after the add
                        // and is clamped to 9, so it still points at the newest path.
                        m_folderPathHistory.RemoveAt(0);
                        m_folderPathHistoryIndex = Math.Min(m_folderPathHistoryIndex, m_folderPathHistory.Count - 1);
                    }
                    // Forward is enabled only while the index is before the last entry, and back
                    // only while it is after the first. Both stay off unless
                    // ListViewAndTreeViewVisible() returns true. Right after an append the index
                    // is last, so forward turns off.
                    forwardButton.Enabled = (ListViewAndTreeViewVisible() && m_folderPathHistory.Count > 0 && m_folderPathHistoryIndex < m_folderPathHistory.Count - 1);
                    backButton.Enabled = (ListViewAndTreeViewVisible() && m_folderPathHistory.Count > 0 && m_folderPathHistoryIndex > 0);
                }
            }
        }

        /// <summary>
        /// Visited paths in order, at most ten; m_folderPathHistoryIndex is -1 while the list is
        /// empty and otherwise marks the current entry.
        /// </summary>
        protected List<String> m_folderPathHistory = new List<String>();
        protected int m_folderPathHistoryIndex = -1;

        protected MediaItemCollection m_mediaItems = new MediaItemCollection();
        protected MediaItemCollection m_mediaItemsSelected = new MediaItemCollection();
        protected List<FileSystemWatcher> m_watcherList = new List<FileSystemWatcher>();

        /// <summary>
        /// Returns the history to its constructed state (empty, index -1); the back and forward
        /// buttons are not updated here.
        /// </summary>
        public void ClearFolderPathHistory()
        {
            m_folderPathHistory.Clear();
            m_folderPathHistoryIndex = -1;
        }

        /// <summary>
        /// This resource text is replaced in the constructor, where ListViewMessage is set to
        /// listView.Text and caches the designer text instead.
        /// </summary>
        protected string m_lastListViewText = ResourceMgr.Main.Localized("NoItemsFound");
        private bool m_showThumbs = true;
        private bool m_showThumbsInList = true;
        private bool m_showThumbsInGrid;
        private bool m_showThumbInInfoPanel;
        #endregion

        #region controls
        protected ImageList imageList;
        protected SNPanel treeListPanel;
        protected SNSplitter vertSplitter;
        protected SNPanel listPanel;
        protected SNListView listView;
        protected ToolTip toolTip;
        protected SNPanel listGradientPanel;

        protected SNTabHeader listviewButtonPanel;
        protected SNTabButton transferButton;
        protected SNTabButton deleteItemButton;
        protected SNTabButton previewButton;
        protected SNLabel modeLabel;
        protected SNLabel infoKeyLabel2;
        protected SNPanel treePanel;
        protected SNScrollablePanel treeViewScrollPanel;
        protected SNTreeView treeView;
        protected SNPanel treeGradientPanel;
        protected SNLabel nameLabel;

        protected SNTabHeader treeviewButtonPanel;
        protected SNButtonExtender actionButtonExtender;
        protected SNTabButton deleteFolderButton;
        protected SNTabButton createFolderButton;
        protected SNButton nameIconLabel;
        protected SNLabel selectedItemsInfoLabel;
        protected System.Windows.Forms.Timer updateTimer;
        protected ToolStripMenuItem transferMenuItem;
        protected ToolStripMenuItem previewMenuItem;
        protected ToolStripMenuItem deleteItemMenuItem;
        protected ToolStripMenuItem propertiesDlgMenuItem;
        protected ToolStripMenuItem showFolderMenuItem;
        protected ToolStripMenuItem selectAllMenuItem;
        protected SNPanel infoPanel;
        protected SNLabel thumbImage;
        protected SNLabel infoKeyLabel1;
        private SNPanel statusPanel;
        protected SNLabel infoKeyLabel3;
        protected SNLabel infoValueLabel3;
        protected SNLabel infoValueLabel1;
        protected SNLabel infoValueLabel2;
        protected SNLabel mediaItemInfoLabel;
        protected SNLabel searchLabel;
        protected SNTextBoxTranslucent searchTextBox;
        protected string m_searchString = String.Empty;

        protected SNTabButton shuffleButton;
        protected ContextMenuStrip shuffleMenuStrip;
        protected ToolStripMenuItem shuffleFillMenuItem;
        protected ToolStripMenuItem shuffleHalfFillMenuItem;
        protected ToolStripMenuItem shuffleOneHourMenuItem;
        protected ToolStripMenuItem shuffleTwoHoursMenuItem;
        protected ToolStripMenuItem shuffleFourHoursMenuItem;
        protected SNButtonExtender extrasButtonExtender;
        protected SNButtonDropDown templateButton;

        protected SNTabButton forwardButton;
        protected SNTabButton backButton;
        protected ContextMenuStrip listViewContextMenuStrip;
        protected SNAnimButton dragDropHereButton;
        protected ToolStripMenuItem acquireLicenseMenuItem;
        #endregion

        public ViewCtrl()
        {
            InitializeComponent();

            // Skin colours are applied only outside design mode, so the designer shows the
            // designer-set colours.
            if (!DesignMode)
            {
                BackColor = Properties.Resources.Skin_Dialog_BackColor;
                ForeColor = Properties.Resources.Skin_Dialog_TextColor;
                treeListPanel.ForeColor = Properties.Resources.Skin_Actionbar_TextColor;
                treeListPanel.BackColor = Properties.Resources.Skin_TreeView_BackColor;
                infoPanel.BackColor = Properties.Resources.Skin_InfoPanel_BackColor;
                infoPanel.ForeColor = Properties.Resources.Skin_InfoPanel_TextColor;
                dragDropHereButton.ForeColor = Properties.Resources.Skin_ListView_TextColor;
                listPanel.BackColor = Properties.Resources.Skin_ListView_BackColor;
                listView.BackColor = Properties.Resources.Skin_ListView_BackColor;
                listView.AlternateBackground = Properties.Resources.Skin_InfoPanel_BackColor;
                listView.ForeColor = Properties.Resources.Skin_ListView_TextColor;
                listView.GridColor = Properties.Resources.Skin_ListView_GridColor;
                listView.HeaderGradientBackgroundColor1 = Properties.Resources.Skin_ListView_HeaderColor1;
                listView.HeaderGradientBackgroundColor2 = Properties.Resources.Skin_ListView_HeaderColor2;
                listView.SelectionColor = Properties.Resources.Skin_ListView_SelectionColor;
                treePanel.BackColor = Properties.Resources.Skin_TreeView_BackColor;
                treeViewScrollPanel.BackColor = Properties.Resources.Skin_TreeView_BackColor;
                treeView.BackColor = Properties.Resources.Skin_TreeView_BackColor;
                treeView.ForeColor = Properties.Resources.Skin_TreeView_TextColor;
                treeView.LineColor = Properties.Resources.Skin_TreeView_LineColor;
                treeView.SelectedBackColor = Properties.Resources.Skin_TreeView_SelectedBackColor;
                treeView.SelectedForeColor = Properties.Resources.Skin_TreeView_SelectedTextColor;

                extrasButtonExtender.TextColors[0] = Properties.Resources.Skin_Button_TextColor1;
                extrasButtonExtender.TextColors[1] = Properties.Resources.Skin_Button_TextColor2;
                extrasButtonExtender.TextColors[2] = Properties.Resources.Skin_Button_TextColor3;
                extrasButtonExtender.TextColors[3] = Properties.Resources.Skin_Button_TextColor4;
                extrasButtonExtender.TextColors[4] = Properties.Resources.Skin_Button_TextColor5;
                extrasButtonExtender.TextColors[5] = Properties.Resources.Skin_Button_TextColor6;
                extrasButtonExtender.TextColors[6] = Properties.Resources.Skin_Button_TextColor7;
                extrasButtonExtender.TextColors[7] = Properties.Resources.Skin_Button_TextColor8;

                templateButton.MenuStrip.ForeColor = Properties.Resources.Skin_ListView_TextColor;
                templateButton.MenuStrip.BackColor = Properties.Resources.Skin_ListView_BackColor;
                shuffleMenuStrip.ForeColor = Properties.Resources.Skin_ListView_TextColor;
                shuffleMenuStrip.BackColor = Properties.Resources.Skin_ListView_BackColor;
                listViewContextMenuStrip.ForeColor = Properties.Resources.Skin_ListView_TextColor;
                listViewContextMenuStrip.BackColor = Properties.Resources.Skin_ListView_BackColor;
                searchTextBox.BackColor = Properties.Resources.Skin_InfoPanel_BackColor;
                searchTextBox.ForeColor = Properties.Resources.Skin_InfoPanel_TextColor;
            }

            // Captured after skinning, so these hold the skin colours (or the designer colours in
            // design mode) to restore later.
            m_originalListViewBackColor = listView.BackColor;
            m_originalTreeViewBackColor = treeView.BackColor;
            // Passing the list view's own text back through the setter caches it in
            // m_lastListViewText.
            ListViewMessage = listView.Text;

            if (!DesignMode)
            {
                // The columns must exist before the sort column is indexed on the next line.
                UpdateColumns();
                listView.Columns[m_listSortColumn].LastSortState = ESortDirections.Ascending;
                listView.Columns[m_listSortColumn].ImageIndex = 0;
                listView.MouseMove += listView_MouseMove;
                listView.LostFocus += listView_LostFocus;
                NormalRowHeight = listView.ItemHeight;
                selectedItemsInfoLabel.Text = String.Empty;

                // apply the current settings to the controls
                ShowSearch = ShowSearch;
                // With both backing fields false by default, these self-assignments hide the
                // search label, the search box and the shuffle button.
                ShuffleActive = ShuffleActive;

                mediaItemInfoLabel.Text = String.Empty;
                thumbImage.Visible = false;
                infoValueLabel1.Text = String.Empty;
                infoValueLabel2.Text = String.Empty;
                infoValueLabel3.Text = String.Empty;
                // The value labels are cleared first and the key labels hidden afterwards, so the
                // info panel starts with no item shown.
                UpdateInfoPanel((MediaItem)null);
                infoKeyLabel1.Visible = false;
                infoKeyLabel2.Visible = false;
                infoKeyLabel3.Visible = false;

                // Uses the list text colour at half alpha with integer division, so an opaque
                // colour (A = 255) becomes A = 127 and offline items draw in the same hue but
                // faded.
                m_offlineColor = Color.FromArgb(listView.ForeColor.A / 2, listView.ForeColor.R, listView.ForeColor.G, listView.ForeColor.B);
            }

            // The control paints itself (UserPaint, Opaque) with double buffering; UpdateStyles
            // applies the new style bits at once.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
            // This static property turns off the cross-thread access check for every control in
            // the process, not only for this one.
            CheckForIllegalCrossThreadCalls = false;
        }

        /// <summary>
        /// Synchronized accessors on an instance member lock on the instance, so concurrent adds
        /// and removes of handlers are serialized.
        /// </summary>
        public event EventHandler Changed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.m_changedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.m_changedHandler -= value; }
        }
        private EventHandler m_changedHandler;

        public event EventHandler LayoutChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.m_layoutChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.m_layoutChangedHandler -= value; }
        }
        private EventHandler m_layoutChangedHandler;

        /// <summary>
        /// Raises Changed with this control as sender and does nothing when no handler is attached.
        /// </summary>
        public virtual void OnChanged(GUIChangeEventArgs e)
        {
            if (this.m_changedHandler != null)
            {
                this.m_changedHandler(this, e);
            }
        }

        /// <summary>
        /// Raises LayoutChanged the same way, doing nothing when no handler is attached.
        /// </summary>
        public virtual void OnLayoutChanged(EventArgs e)
        {
            if (this.m_layoutChangedHandler != null)
            {
                this.m_layoutChangedHandler(this, e);
            }
        }

        /// <summary>
        /// Transfer Mgr
        /// </summary>
        [Browsable(false), DefaultValue((string)null)]
        public TransferMgr TransferMgr
        {
            get
            {
                return m_transferMgr;
            }
            // Handlers come off the old manager first so it no longer calls back. Reassigning the
            // same instance removes and re-adds them, leaving a single subscription, and null
            // simply detaches.
            set
            {
                if (m_transferMgr != null)
                {
                    m_transferMgr.JobMgrCompleted -= TransferMgr_Completed;
                    m_transferMgr.JobMgrChanged -= TransferMgr_Changed;
                }

                m_transferMgr = value;

                if (m_transferMgr != null)
                {
                    m_transferMgr.JobMgrCompleted += TransferMgr_Completed;
                    m_transferMgr.JobMgrChanged += TransferMgr_Changed;
                }
            }
        }

        /// <summary>
        /// Transcode Mgr
        /// </summary>
        [DefaultValue((string)null), Browsable(false)]
        public TranscodeMgr TranscodeMgr
        {
            get
            {
                return m_transcodeMgr;
            }

            // Follows the same detach-then-attach order as the TransferMgr setter, with the
            // transcode handlers.
            set
            {
                if (m_transcodeMgr != null)
                {
                    m_transcodeMgr.JobMgrCompleted -= TranscodeMgr_Completed;
                    m_transcodeMgr.JobMgrChanged -= TranscodeMgr_Changed;
                }

                m_transcodeMgr = value;

                if (m_transcodeMgr != null)
                {
                    m_transcodeMgr.JobMgrCompleted += TranscodeMgr_Completed;
                    m_transcodeMgr.JobMgrChanged += TranscodeMgr_Changed;
                }
            }
        }

        /// <summary>
        /// TreeView Image List
        /// </summary>
        [Browsable(true), DefaultValue((string)null), Category("Misc"), Description("Imagelist for treeview.")]
        public ImageList TreeViewImageList
        {
            // Stores nothing itself; reads and writes go straight to the tree view.
            get { return treeView.ImageList; }
            set { treeView.ImageList = value; }
        }

        /// <summary>
        /// ListView Image List
        /// </summary>
        [Browsable(true), DefaultValue((string)null), Category("Misc"), Description("Imagelist for listview.")]
        public ImageList ListViewImageList
        {
            // Stores nothing itself; reads and writes go straight to the list view.
            get { return listView.ImageList;  }
            set { listView.ImageList = value; }
        }

        [Browsable(true), DefaultValue(false), Category("Misc"), Description("Do we show the search?")]
        public bool ShowSearch
        {
            get
            {
                return m_showSearch;
            }
            // Each call reapplies the search box colours. This is the only place the selected-text
            // colours are set, and the constructor reaches it through ShowSearch = ShowSearch.
            set
            {
                m_showSearch = value;
                searchLabel.Visible = m_showSearch;
                searchTextBox.Visible = m_showSearch;
                searchTextBox.BackColor =
                    Properties.Resources.Skin_InfoPanel_BackColor;
                searchTextBox.ForeColor =
                    Properties.Resources.Skin_InfoPanel_TextColor;
                searchTextBox.SelectedBackColor =
                    Properties.Resources.Skin_TreeView_SelectedBackColor;
                searchTextBox.SelectedForeColor =
                    Properties.Resources.Skin_TreeView_SelectedTextColor;
            }
        }
        protected bool m_showSearch = false;

        private SearchWorker m_searchWorker;

        [Browsable(true), DefaultValue(true), Category("Misc"), Description("Do we show the thumbnail images in the listview?")]
        public bool ShowThumbsInList
        {
            get
            {
                return m_showThumbsInList;
            }
            // Only stores the flag and triggers no redraw; the same holds for ShowThumbsInGrid and
            // ShowFullInfoPanel below.
            set
            {
                m_showThumbsInList = value;
            }
        }

        [Browsable(true), DefaultValue(true), Category("Misc"), Description("Do we show the thumbnail images in a grid in the listview?")]
        public bool ShowThumbsInGrid
        {
            get
            {
                return m_showThumbsInGrid; 
            }
            set
            {
                m_showThumbsInGrid = value;
            }
        }

        [Browsable(true), DefaultValue(true), Category("Misc"), Description("Do we show a single thumbnail image in the info panel?")]
        public bool ShowFullInfoPanel
        {
            get
            {
                return m_showThumbInInfoPanel;
            }
            // The backing field is m_showThumbInInfoPanel, not a field named after the property.
            set
            {
                m_showThumbInInfoPanel = value;
            }
        }

        [Browsable(true), DefaultValue(false), Category("Misc"), Description("Do we show GUI elements for shuffle fill?")]
        public bool ShuffleActive
        {
            get
            {
                return m_shuffleActive;
            }
            // Only toggles the shuffle button's visibility; the shuffle menu items are not touched
            // here.
            set
            {
                m_shuffleActive = value;
                shuffleButton.Visible = m_shuffleActive;
            }
        }
        private bool m_shuffleActive;

        protected TreeNode m_searchNode;

        protected TreeNode m_nodeSelectedPriorToShuffle;
        protected TreeNode m_shuffleNode;
        protected int m_shuffleSeed;
        protected String m_shuffleTypeString = String.Empty;
        protected EShuffleType m_shuffleType;
        private bool m_timedUpdateFull = false;
        /// <summary>
        /// Set by SourcePath when the path changes while the control is hidden, so the refresh can
        /// run once it becomes visible.
        /// </summary>
        protected bool m_needUpdateOnVisible;
        private ShuffleWorker m_shuffleWorker;

        // we want to toggle the color schemes of abandoned devices 
        private Color m_originalListViewBackColor;
        private Color m_originalTreeViewBackColor;
        // save a list of file types that we want to see
        private string[] m_fileExtensions;

        /// <summary>
        /// Reports the first watcher's flag as the state of all of them and returns false when
        /// there are none. Later watchers may differ, because SetWatchEventsEnabled turns events
        /// off for folders that do not exist.
        /// </summary>
        protected virtual bool GetWatchEventsEnabled()
        {
            if (m_watcherList == null || m_watcherList.Count == 0)
                return false;

            return m_watcherList[0].EnableRaisingEvents;
        }

        /// <summary>
        /// Handlers are added or removed according to the requested value, but EnableRaisingEvents
        /// is also ANDed with Directory.Exists. A watcher on a missing folder therefore keeps its
        /// handlers but raises nothing. An exception stops the loop and is only logged, so the
        /// remaining watchers keep their previous state.
        /// </summary>
        protected virtual void SetWatchEventsEnabled(bool enabled)
        {
            try
            {
                foreach (FileSystemWatcher w in m_watcherList)
                {
                    var en = enabled;

                    en &= Directory.Exists(w.Path);
                    if (enabled)
                    {
                        w.Changed += this.watcher_Changed;
                        w.Created += this.watcher_Created;
                        w.Deleted += this.watcher_Deleted;
                        w.Renamed += this.watcher_Renamed;
                    }
                    else
                    {
                        w.Changed -= this.watcher_Changed;
                        w.Created -= this.watcher_Created;
                        w.Deleted -= this.watcher_Deleted;
                        w.Renamed -= this.watcher_Renamed;
                    }
                    w.EnableRaisingEvents = en;
                }

            }
            catch (Exception ex)
            {
                if (m_log.IsErrorEnabled)
                    m_log.Error(ex.Message);
            }
        }

        /// <summary>
        /// The match is ordinal and case-sensitive, so two paths that differ only in case each get
        /// a watcher. A folder that does not exist is skipped silently and no watcher is added.
        /// </summary>
        protected virtual void AddWatcher(String pathToWatch)
        {
            // Determine whether watcher already exists
            foreach (FileSystemWatcher w in m_watcherList)
            {
                if (w.Path.Equals(pathToWatch))
                {
                    return;
                }
            }

            if (Directory.Exists(pathToWatch))
            {
                // Create new watcher 
                FileSystemWatcher watch = new FileSystemWatcher(pathToWatch);
                // Watches file and folder name changes and size changes in the whole subtree, and
                // starts raising events immediately.
                watch.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size;
                watch.IncludeSubdirectories = true;
                watch.Changed += this.watcher_Changed;
                watch.Created += this.watcher_Created;
                watch.Deleted += this.watcher_Deleted;
                watch.Renamed += this.watcher_Renamed;
                watch.EnableRaisingEvents = true;

                m_watcherList.Add(watch);
            }
        }

        /// <summary>
        /// Returning right after Remove avoids continuing the foreach over a list that has just
        /// been changed. The watcher is disabled before removal and disposed afterwards, and a path
        /// with no watcher is a no-op.
        /// </summary>
        protected virtual void RemoveWatcher(String pathToWatch)
        {
            // Determine whether watcher already exists
            foreach (FileSystemWatcher w in m_watcherList)
            {
                if (w.Path.Equals(pathToWatch))
                {
                    w.EnableRaisingEvents = false;
                    m_watcherList.Remove(w);
                    w.Dispose();

                    return;
                }
            }
        }

        /// <summary>
        /// Null or design mode clears the root, both item collections, the tree and the list, and
        /// disables watcher events without removing the watchers.
        /// </summary>
        protected virtual void SetSrcPath(string path)
        {
            if (path == null || DesignMode)
            {
                m_sourceRoot = null;
                m_sourceIsDevice = false;
                SetWatchEventsEnabled(false);
                m_mediaItems.Clear();
                m_mediaItemsSelected.Clear();
                treeView.Nodes.Clear();
                listView.Items.Clear();
                Invalidate();
                return;
            }

            try
            {
                // A failed create is only logged, and the root is still set below. AddWatcher then
                // skips the missing folder, so no watcher is added for it.
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                m_log.Error(ex.Message);
            }

            try
            {
                m_sourceRoot = path;
                AddWatcher(m_sourceRoot);
            }
            catch (Exception ex)
            {
                m_log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Total size of the selected items
        /// </summary>
        public long SelectedTotalSize
        {
            get { return m_selectedTotalSize; }
        }

        /// <summary>
        /// Returns the focused media item, or else the first selected one
        /// </summary>
        public MediaItem FirstFocusedOrSelectedMediaItem()
        {
            MediaItem item = null;
            if (listView != null && listView.Items != null && listView.FocusedItem != null)
            {
                item = listView.FocusedItem.Tag as MediaItem;
            }

            if (item == null && listView.SelectedItems != null && listView.SelectedItems.Count > 0)
            {
                item = ((SNItem)listView.SelectedItems[0]).Tag as MediaItem;
            }

            return item;
        }

        #region public properties
        /// <summary>
        /// Source Path
        /// </summary>
        [Category("Misc"), Browsable(true), DefaultValue((string)null), Description("The root path to the source.")]
        public string SourcePath
        {
            get
            {
                return m_sourceRoot;
            }
            // A value equal to the current root ignoring case is ignored. While the root is null
            // any value is applied, including null, which clears the view through SetSrcPath.
            set
            {
                if (m_sourceRoot == null || !m_sourceRoot.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    SetSrcPath(value);
                    if (this.Visible)
                    {
                        // Visible controls refresh now, passing true; hidden ones only set
                        // m_needUpdateOnVisible.
                        UpdateStateTimeout(true);
                    }
                    else
                    {
                        m_needUpdateOnVisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Destination Path
        /// </summary>
        [Category("Misc"), Browsable(true), DefaultValue((string)null), Description("The root path to the destination.")]
        public virtual string DestPath
        {
            get
            {
                return m_destRoot;
            }
            // Uses the same case-insensitive check as SourcePath, but passes false when refreshing
            // and sets no deferred flag while the control is hidden.
            set
            {
                if (m_destRoot == null || !m_destRoot.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    m_destRoot = value;
                    if (this.Visible)
                    {
                        UpdateStateTimeout(false);
                    }
                }
            }
        }

        /// <summary>
        /// The control's mode label
        /// </summary>
        [Browsable(true), Category("Appearance"), Localizable(true), Description("Mode label for this control.")]
        public string ModeLabel
        {
            get { return modeLabel.Text; }
        }
        /// <summary>
        /// The ModeLabel property is read-only, so this method is the way to change the label text.
        /// </summary>
        public void SetModeLabel(string name)
        {
            modeLabel.Text = name;
        }

        /// <summary>
        /// NameLabel
        /// </summary>
        [Category("Appearance"), Browsable(true), Localizable(true), Description("Name label for this control.")]
        public string NameLabel
        {
            get { return nameLabel.Text; }
        }
        public void SetNameLabel(string name)
        {
            nameLabel.Text = name;
        }

        /// <summary>
        /// Sets the icon image
        /// </summary>
        public void SetIconImage(Image iconImg)
        {
            nameIconLabel.Image = iconImg;
        }

        public Image GetIconImage()
        {
            return nameIconLabel.Image;
        }

        /// <summary>
        /// List View Message
        /// </summary>
        [Category("Appearance"), Browsable(true), Localizable(true), Description("Message shown in listview when it is empty.")]
        public string ListViewMessage
        {
            get { return m_lastListViewText; }
            // The cache is read back from listView.Text after the assignment, so it holds whatever
            // text the list view ends up storing.
            set
            {
                listView.Text = value;
                m_lastListViewText = listView.Text;
            }
        }

        /// <summary>
        /// Template bitrate
        /// </summary>
        [Category("Misc"), Browsable(true), DefaultValue(""), Description("Encoding template BitRate.")]
        public virtual int TemplateBitRate
        {
            // Always 0 here; derived controls can override it.
            get { return 0; }
        }

        /// <summary>
        /// Vertical SplitPosition
        /// </summary>
        [Browsable(true), Category("Appearance"), Description("Vertical splitter position.")]
        public int VertSplitPosition
        {
            // Reads and writes go straight to the splitter; nothing is stored in this control.
            get { return vertSplitter.SplitPosition; }
            set { vertSplitter.SplitPosition = value; }
        }

        /// <summary>
        /// Whether we are showing the playlist directories or not
        /// </summary>
        private bool m_showPlaylistsInTreeView;

        /// <summary>
        /// Color used when item is not available, as in device disconnected.
        /// </summary>
        protected Color m_offlineColor;


        /// <summary>
        /// Starts as Point.Empty, (0,0), until a hover position is recorded.
        /// </summary>
        private System.Drawing.Point m_lastHoverPoint = System.Drawing.Point.Empty;
        #endregion
    }
}
