/*
 * Handles the feed view's commands and events: the feed options dialog, context menu state, links
 * clicked in the embedded browser, and the thumbnail zoom hit test for the list view. Several of
 * these handlers end by calling UpdateOpmlTreeView so the OPML tree shows what they changed. The
 * tree itself is rebuilt through UpdateOPMLTreeViewWorker, a job that holds a tree, an optional
 * node and three flags. When it runs, it calls back into the control's synchronous update methods.
 * The context menu's Opened and Closed handlers form a pair: zooming is held off while the menu is
 * open.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Web;
using Sony.MediaSoftware.Kernel;
using Sony.MediaSoftware.Tools;
using RSS;
using MediaManager.GUI;
using MediaManager.Dialogs;
using MediaManager.Feeds;
using MediaManager.Zoomer;
using log4net;
using AxSHDocVw;

namespace MediaManager
{
    public partial class FeedViewCtrl : UserControl, IPointToItemMapper
    {
        // Log4net logger
        private static readonly ILog m_log = LogManager.GetLogger(typeof(FeedViewCtrl));

        /// <summary>
        /// Localized text is read once, when the type is first initialized, and is not read again
        /// if the resource language changes later.
        /// </summary>
        protected static string AllItemsFormatStr = ResourceMgr.Main.Localized("_0_Total_1");
        protected static string SelectedItemsFormatStr = ResourceMgr.Main.Localized("_0_Selected_1");
        protected static string NoItemsFoundStr = ResourceMgr.Main.Localized("NoMediaItemsFound");
        protected static string MyFeedsFileName = ResourceMgr.Main.Localized("MyFeeds_opml");
        protected static string FeedDirectoryFileName = "FeedDirectory.opml";
        protected static string UpdatingSuffixString = ResourceMgr.Main.Localized("ParenUpdatingParen");

        /// <summary>
        /// Public type tags and names that other code can compare outline kinds and the feed root
        /// against.
        /// </summary>
        public static string RssType = "rss";
        public static string LinkType = "link";
        public static string OpmlType = "opml";
        public static string MyFeedsStr = "MyFeeds";
        public static string SubscribedFeedsStr = ResourceMgr.Main.Localized("SubscribedFeeds");


        /// <summary>
        /// Delegate types for the job manager events and tree updates; the two tree delegates take
        /// the same arguments as PopluateTreeViewSync and UpdateTreeViewNodeSync.
        /// </summary>
        protected delegate void DownloadMgrChangedDelegate(JobEventArgs te);
        protected delegate void DownloadMgrCompletedDelegate(JobEventArgs te);
        private delegate void PopluateTreeViewDelegate(TreeView tv, bool refreshRss, bool download, bool expandAllNodes);
        protected delegate void TranscodeMgrChangedDelegate(JobEventArgs te);
        protected delegate void TranscodeMgrCompletedDelegate(JobEventArgs te);
        protected delegate void TransferMgrChangedDelegate(JobEventArgs te);
        protected delegate void TransferMgrCompletedDelegate(JobEventArgs te);
        protected delegate void UpdateFeedMgrCompletedDelegate(JobEventArgs te);
        private delegate void UpdateStateDelegate(bool fullUpdate);
        private delegate void UpdateTreeViewNodeDelegate(TreeView tv, TreeNode tn, bool refreshRss, bool download, bool expandAllNodes);    

        private void optionsButton_Click(object sender, EventArgs e)
        {
            // Uses the current outline first; only when there is none does it take the selected
            // tree node's outline and select it.
            OpmlOutline option = m_currentOutline;

            if (option == null && treeView.SelectedNode != null)
            {
                option = treeView.SelectedNode.Tag as OpmlOutline;
                SelectOutlineNode( option );
            }

            if (option == null)
                return;

            string oldTitle = option.Text;

            FeedOptionsDlg dlg = new FeedOptionsDlg();
            dlg.MaxItemsToDownload = option.MaxItemsToDownload;
            dlg.MaxItemsToKeep = option.MaxItemsToKeep;
            dlg.AutomaticallySyncFreshContent = option.AutomaticallySyncFreshContent;
            dlg.FeedTitle = option.Title;
            dlg.FeedUrl = option.XmlUrl;

            // XmlUrl must parse as an absolute URI, because the Uri constructor throws otherwise,
            // and that happens before the dialog opens; the channel is only used to fill in a
            // contact address.
            IRssChannel ch = this.m_rssCacheMgr.GetFeed(new Uri(option.XmlUrl), false, true);

            // The contact address comes from the managing editor, then from the webmaster, and is
            // an empty string when neither is set or no channel was returned.
            if (ch != null && ch.ManagingEditor != null && ch.ManagingEditor.Length > 0)
            {
                dlg.MailToUrl = ch.ManagingEditor;
            }
            else if (ch != null && ch.WebMaster != null && ch.WebMaster.Length > 0)
            {
                dlg.MailToUrl = ch.WebMaster;
            }
            else
            {
                dlg.MailToUrl = "";
            }


            if (DialogResult.OK == dlg.ShowDialog(MainForm.Current))
            {
                // In case an oprhan update occurs, we dont want to see the message addressed to an empty feed title. 
                // Wait until the update occurs.
                MainForm.Current.Update();

                // The item limits and the sync flag are copied back unchanged; only the title and
                // the URL get further checks.
                option.MaxItemsToDownload = dlg.MaxItemsToDownload;
                option.MaxItemsToKeep = dlg.MaxItemsToKeep;
                option.AutomaticallySyncFreshContent = dlg.AutomaticallySyncFreshContent;

                // An empty title leaves the old one in place; any other title is passed through
                // ValidateFilePath and then StripIllegalChars before it is stored.
                if (dlg.FeedTitle.Length > 0)
                {
                    dlg.FeedTitle = FileSystemUtils.ValidateFilePath(dlg.FeedTitle);
                    dlg.FeedTitle = FileSystemUtils.StripIllegalChars(dlg.FeedTitle);

                    option.Text = dlg.FeedTitle;
                }

                // The address is replaced only when it parses as an absolute http or https URI. Any other
                // scheme is silently ignored. A string that does not parse throws, and the error
                // text is shown, but the limit and title changes above are already applied.
                try
                {
                    string newUrl = dlg.FeedUrl;
                    Uri uri = new Uri(newUrl);
                    if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                    {
                        option.XmlUrl = dlg.FeedUrl;
                    }
                }
                catch (Exception exc)
                {
                    SNMessageBox.Show( this, exc.Message, ResourceMgr.Main.Localized( "Error" ),
                                       SNMessageBoxButtons.OK, SNMessageBoxIcon.Error );
                }

                // When the title changes, the saved tree path is cut at the last place the old
                // title occurs and the new title is appended. For example, "MyFeeds\News" with old
                // title "News" and new title "Daily" becomes "MyFeeds\Daily". Any text that came
                // after the old title is dropped.
                if (String.Compare(oldTitle, option.Text) != 0)
                {
                    int found = m_lastTreeNodePath.LastIndexOf(oldTitle);
                    if (found >= 0 && found < m_lastTreeNodePath.Length)
                    {
                        m_lastTreeNodePath = m_lastTreeNodePath.Substring(0, found) + option.Text;
                    }
                }

                // Only the selected node is refreshed: no RSS reload, no download, no expansion.
                UpdateOpmlTreeView(this.treeView, this.treeView.SelectedNode, false, false, false);
            }

            // Reached after both OK and Cancel, so the dialog is disposed in either case.
            dlg.Dispose();
        }

        private void treeViewScrollPanel_Layout(object sender, LayoutEventArgs e)
        {
            // The scroll panel's display size follows the tree view's bounds on both layout and
            // resize, which keeps its scroll range the same as the tree's size.
            treeViewScrollPanel.SetDisplaySize(treeView.Bounds.Size);
        }

        private void treeView_SizeChanged(object sender, EventArgs e)
        {
            treeViewScrollPanel.SetDisplaySize(treeView.Bounds.Size);
        }

        private void directoryTreeView_SizeChanged(object sender, EventArgs e)
        {
            directoryTreeViewScrollPanel.SetDisplaySize(directoryTreeView.Bounds.Size);
        }

        private void directoryTreeViewScrollPanel_Layout(object sender, LayoutEventArgs e)
        {
            directoryTreeViewScrollPanel.SetDisplaySize(directoryTreeView.Bounds.Size);
        }


        /// <summary>
        /// Returns a zoom item only when all of these hold: the control is not disposed, the main
        /// form is active, the point lies inside the list view's client area and over a subitem's
        /// image, and the item is a media item that is not a folder, not Opaque, has
        /// AnyMediaComplete set and has a large thumbnail. In every other case it returns null.
        /// keepManagingEvenWithoutItem comes back false on every path.
        /// </summary>
        public ThumbnailZoomManagerItem MapPointToItem(Point ptScreen, out bool keepManagingEvenWithoutItem)
        {
            ThumbnailZoomManagerItem zoomItem = null;
            keepManagingEvenWithoutItem = false;

            if (false == this.IsDisposed && true == MainForm.Current.IsActivated)
            {
                int iItem = -1;
                int iSubItem = -1;
                Point ptControl = this.listView.PointToClient(ptScreen);
                Rectangle rectControl = listView.ClientRectangle;
                if (false == rectControl.Contains(ptControl))
                    return zoomItem; // null;

                // ScreenPointToItem gives back the row and subitem indexes; both must be zero or
                // more before SubItems is indexed.
                SNItem item = listView.ScreenPointToItem(ptScreen, ref iItem, ref iSubItem);
                if (null != item && iItem >= 0 && iSubItem >= 0)
                {
                    MediaItem mediaItem = item.Tag as MediaItem;
                    if (null != mediaItem && false == (mediaItem is MediaItemFolder) && false == mediaItem.Opaque && true == mediaItem.AnyMediaComplete && null != mediaItem.ThumbImageLarge)
                    {
                        SNSubItem subItem = item.SubItems[iSubItem];
                        if (subItem.LastImageRect.Contains(ptControl))
                        {
                            // The center is rounded up to the nearest pixel. For an image with
                            // Left 10 and Right 30, (10 + 30 + 1) / 2 = 20 in integer division.
                            Point ptItemCenter = new Point(((subItem.LastImageRect.Left + subItem.LastImageRect.Right + 1) / 2), ((subItem.LastImageRect.Top + subItem.LastImageRect.Bottom + 1) / 2));

                            bool preSelected = item.Selected;
                            Color backColor = listView.BackColor;
                            Color selectionColor = listView.SelectionColor;
                            Color foreColor = listView.ForeColor;
                            // The zoom icon overlay is shown, the play overlay is not, and
                            // keyboard focus is not moved to the item.
                            bool usePlayIconOverlay = false;
                            bool useZoomIconOverlay = true;
                            bool preSelectKeyboardFocus = false;
                            string previewPath = null;
                            // A preview path is given only for video items whose source file
                            // exists on disk; every other item passes null.
                            MediaItemVideo video = item.Tag as MediaItemVideo;
                            if (null != video && System.IO.File.Exists(video.SrcFilePath))
                            {
                                previewPath = video.SrcFilePath;
                            }

                            zoomItem = new ThumbnailZoomManagerItem(item, mediaItem.ThumbImageLarge, listView.PointToScreen(ptItemCenter), preSelected, backColor, selectionColor, foreColor, usePlayIconOverlay, useZoomIconOverlay, preSelectKeyboardFocus, previewPath);
                        }
                    }
                }

                if (null == zoomItem)
                {
                    keepManagingEvenWithoutItem = false;
                }
            }

            return zoomItem;
        }

        private void feedThumbButton_Click(object sender, EventArgs e)
        {
            // The image link comes from the channel held by the current update-feed job; if there
            // is no channel, no image or an empty link, the click does nothing.
            IRssChannel channel = this.m_updateFeedJob.RssChannel;
            if (channel != null && channel.Image != null && !String.IsNullOrEmpty(channel.Image.Link))
            {
                try
                {
                    Uri uri = new Uri(channel.Image.Link);
                    // Only web links (http, https) are opened in the shell. Every other scheme is
                    // skipped without a message.
                    if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                    {
                        ShellHelper.ShellExecute(IntPtr.Zero, ShellHelper.ShellVerb.Open, channel.Image.Link, string.Empty, string.Empty);
                    }
                }
                catch (Exception ex)
                {
                    // A link that does not parse, or a shell call that fails, is logged and not
                    // shown to the user.
                    m_log.Error(ex.Message);
                }
            }
        }

        private void webBrowser_BeforeNavigate2Handler(object sender, DWebBrowserEvents2_BeforeNavigate2Event e)
        {
            bool found = false;
            string navUrl = e.uRL.ToString();

            Uri uri = new Uri(navUrl);
            // Any navigation to a file URL is cancelled before the subscription checks run.
            if (uri.Scheme.Equals("file", StringComparison.OrdinalIgnoreCase))
            {
                e.cancel = true;
                return;
            }


            // Subscription requests are handled only once the My Feeds outline exists; otherwise
            // any navigation that is not to a file goes ahead as normal.
            if (null != m_myFeedsOutline)
            {
                // A "#subscribeToFeed" marker in the URL means the whole URL is handed to
                // ImportOpmlOrRss. found is set when the import returns false; that case shows the
                // error below, while a successful import closes the directory.
                if (navUrl.IndexOf("#subscribeToFeed") >= 0)
                {
                    found = !ImportOpmlOrRss(m_myFeedsOutline.Items, navUrl );
                    UpdateOpmlTreeView(this.treeView, null, false, false, false);
                    e.cancel = true;
                    if (!found) { CloseDirectory(); }
                }
                else if (null != e.postData)
                {
                    // Without the marker, form post data is read as ASCII and searched for the
                    // last "subscribeToFeed=" field.
                    string tTextArgName = "subscribeToFeed" + "=";
                    int tTextArgNameLen = tTextArgName.Length;

                    ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
                    string datastr = encoding.GetString((byte[])e.postData);
                    int found1 = datastr.LastIndexOf(tTextArgName);
                    if (found1 >= 0)
                    {
                        // The value runs from just after the field name up to, but not including,
                        // the last character of the data, and is then URL-decoded. For example,
                        // "subscribeToFeed=a%2Fb" plus one trailing character decodes to "a/b".
                        navUrl = HttpUtility.UrlDecode(datastr.Substring(found1 + tTextArgNameLen, datastr.Length - found1 - tTextArgNameLen - 1));
                        found = !ImportOpmlOrRss(m_myFeedsOutline.Items, navUrl);
                        UpdateOpmlTreeView(this.treeView, null, false, false, false);
                        e.cancel = true;
                        if (!found) { CloseDirectory(); }
                    }
                }
            }

            if (found)
            {
                // Shown only when a subscription import was tried and failed; navUrl then holds
                // the address that was tried.
                SNMessageBox.Show( this, String.Format( ResourceMgr.Main.Localized( "UnableToSubscribeTo_0" ), navUrl ), ResourceMgr.Main.Localized( "SubscribeError" ),
                                   SNMessageBoxButtons.OK, SNMessageBoxIcon.Error );
            }
        }

        private void listViewContextMenuStrip_Opened(object sender, EventArgs e)
        {
            // The selection status is refreshed first, because the menu items below copy the
            // Enabled state of the toolbar buttons.
            UpdateSelectedStatus();

            if (m_thumbZoomManager != null)
            {
                // Zooming is stopped and blocked while the menu is open; the Closed handler lifts
                // the block.
                m_thumbZoomManager.PreventManagingFromStarting = true;
                m_thumbZoomManager.StopAnyZoomerActivity();
            }

            MediaItem firstSelectedMediaItem = FirstFocusedOrSelectedMediaItem();
            // Bookmark, game save and game items disable Show Folder; other items follow the
            // delete button.
            if (firstSelectedMediaItem != null && firstSelectedMediaItem is MediaItemBookmark || firstSelectedMediaItem is MediaItemGameSave || firstSelectedMediaItem is MediaItemGame)
            {
                showFolderMenuItem.Enabled = false;
            }
            else
            {
                showFolderMenuItem.Enabled = deleteButton.Enabled;
            }

            propertiesDlgMenuItem.Enabled = deleteButton.Enabled;

            previewMenuItem.Enabled = previewButton.Enabled;
            // Transfer is enabled when either the TransferEnabled flag or the transfer button
            // allows it.
            transferMenuItem.Enabled = TransferEnabled || transferButton.Enabled;
            deleteItemMenuItem.Enabled = deleteButton.Enabled;

            // The license entry is hidden every time this menu opens.
            acquireLicenseMenuItem.Visible = false;
            selectAllMenuItem.Enabled = listView.Items.Count > 0;
        }

        private void listViewContextMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Undoes the block set in the Opened handler so zooming can start again.
            if (m_thumbZoomManager != null)
            {
                m_thumbZoomManager.PreventManagingFromStarting = false;
            }
        }

        private void previewMenuItem_Click(object sender, EventArgs e)
        {
            previewButton_Click(sender, e);
        }

        private void transferMenuItem_Click(object sender, EventArgs e)
        {
            TransferSelectedItems();
        }

        private void acquireLicenseMenuItem_Click(object sender, EventArgs e)
        {
            AcquireLicenseForSelectedItems();
        }

        private void deleteItemMenuItem_Click(object sender, EventArgs e)
        {
            deleteButton_Click(sender, e);
        }

        private void showFolderMenuItem_Click(object sender, EventArgs e)
        {
            MediaItem mediaItem = FirstFocusedOrSelectedMediaItem();
            // Explorer is opened only when the item's source file exists; otherwise nothing
            // happens.
            if (mediaItem != null && System.IO.File.Exists(mediaItem.SrcFilePath))
            {
                ShellHelper.SelectFileInExplorer(mediaItem.SrcFilePath);
            }
        }

        private void propertiesDlgMenuItem_Click(object sender, EventArgs e)
        {
            MediaItem mediaItem = FirstFocusedOrSelectedMediaItem();
            if (mediaItem != null)
            {
                MediaItemPropertiesDlg infoDlg = new MediaItemPropertiesDlg(mediaItem);
                infoDlg.ShowDialog(MainForm.Current);
                infoDlg.Dispose();
                // a delete may have occured which would be reflected in the status bar - Update first
                MainForm.Current.Update();
            }
        }

        private void feedDescScrollablePanel_Layout(object sender, LayoutEventArgs e)
        {
            feedDescScrollablePanel.SetDisplaySize(feedDescTextBox.Size);
        }

        private void feedDescScrollablePanel_SizeChanged(object sender, EventArgs e)
        {
            // The text box width is capped at the panel width minus 20, and a height of 0 means no
            // height limit. The text therefore wraps and grows downward, and its size changes
            // drive the panel's display size through the handlers around this one.
            feedDescTextBox.MaximumSize = new Size(feedDescScrollablePanel.Bounds.Width - 20, 0);
        }

        private void feedDescTextBox_SizeChanged(object sender, EventArgs e)
        {
            feedDescScrollablePanel.SetDisplaySize(feedDescTextBox.Size);
        }
    }

    /// <summary>
    /// Job that refreshes an OPML tree view by calling back into the owning FeedViewCtrl. It stores
    /// the arguments given to its constructor until DoProcess runs.
    /// </summary>
    public class UpdateOPMLTreeViewWorker : JobBase
    {
        /// <summary>
        /// Flags passed through to the control's update methods: reload RSS, download items, expand
        /// all nodes.
        /// </summary>
        private bool m_refreshRss;
        private bool m_download;
        private bool m_expandAllNodes;

        private FeedViewCtrl m_feedViewCtrl;
        private TreeView m_treeView;
        /// <summary>
        /// The node to refresh; null means the whole tree is populated.
        /// </summary>
        private TreeNode m_treeNode;

        public TreeView TreeView
        {
            set { m_treeView = value; }
            get { return m_treeView; }
        }


        public UpdateOPMLTreeViewWorker(FeedViewCtrl fvc, TreeView tv, TreeNode tn, bool updateRss, bool download, bool expandAllNodes)
        {
            m_feedViewCtrl = fvc;
            m_treeNode = tn;
            TreeView = tv;
            m_refreshRss = updateRss;
            m_download = download;
            m_expandAllNodes = expandAllNodes;
        }

        /// <summary>
        /// A non-null node refreshes just that node with UpdateTreeViewNodeSync; otherwise
        /// PopluateTreeViewSync fills the whole tree. Both calls receive the same flags given to
        /// the constructor.
        /// </summary>
        public override void DoProcess()
        {
            if (m_treeNode != null)
            {
                m_feedViewCtrl.UpdateTreeViewNodeSync(m_treeView, m_treeNode, m_refreshRss, m_download, m_expandAllNodes);
            }
            else
            {
                m_feedViewCtrl.PopluateTreeViewSync(m_treeView, m_refreshRss, m_download, m_expandAllNodes);
            }
        }
    }
}
