/*
 * Shows subscribed feeds and a feed directory in tree views next to a list of media items, and
 * works out where downloaded feed content goes on disk. Static folder properties build a storage
 * path for each media type, either under a configured feeds root or under the user's default
 * library folders. LoadSubscribedFeeds and GetFeedDirectory fill the two OPML documents kept in
 * fields, and build a default document when no file can be read. GetFeedDirectory also stores a
 * registry-derived code, which UpdateEnhancedFeedDirectoryUrl later reads and puts into the
 * directory URL. Transfer, transcode and download managers are attached through properties that
 * move this control's completion and change handlers from the old manager to the new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;

using System.Windows.Forms;

using MediaManager.GUI;
using MediaManager.Utils;
using MediaManager.Zoomer;
using MediaManager.Feeds;
using log4net;

namespace MediaManager
{
    /// <summary>
    /// Summary description for FeedViewCtrl.
    /// </summary>
    public partial class FeedViewCtrl : System.Windows.Forms.UserControl, IPointToItemMapper
    {
        public const int ThumbnailRowHeight = 56;
        public const int NormalRowHeight = 18;

        private JobProgressDlg m_modalProgressDlg;
        private ThumbnailZoomManager m_thumbZoomManager;
        protected TransferMgr m_transferMgr;
        protected TranscodeMgr m_transcodeMgr;
        protected DownloadMgr m_downloadMgr;
        /// <summary>
        /// Supplies CachePath, so GetFeedDirectory needs it set before it runs or building the
        /// directory file path fails.
        /// </summary>
        private RSS.RssCacheMgr m_rssCacheMgr;
        /// <summary>
        /// Set by LoadSubscribedFeeds to the per-user config directory joined with MyFeedsFileName,
        /// even when the document actually comes from the fallback location.
        /// </summary>
        private string m_subscribedOpmlFilePath;
        /// <summary>
        /// Subscribed feeds document; LoadSubscribedFeeds guarantees it is non-null when it
        /// returns.
        /// </summary>
        private RSS.OpmlDocument m_subscribedOpmlDoc;
        private RSS.OpmlOutline m_myFeedsOutline;
        /// <summary>
        /// Set by GetFeedDirectory to the directory file inside the RSS cache path.
        /// </summary>
        private string m_availableOpmlFilePath;
        /// <summary>
        /// Built by UpdateEnhancedFeedDirectoryUrl from the FeedDirectoryUrl format plus version,
        /// culture, skin, rating threshold and the stored code.
        /// </summary>
        private string m_enhancedFeedDirectoryUrl;
        /// <summary>
        /// Feed directory document; GetFeedDirectory either loads it from the cache file or
        /// replaces it with a one-outline default.
        /// </summary>
        private RSS.OpmlDocument m_directoryOpmlDoc;
        private string m_lastTreeNodePath;
        private string m_newXmlUrl;
        protected RSS.OpmlOutline m_currentOutline;
        private string m_lastFeedLink;

        /// <summary>
        /// Exposed read-only through SelectedTotalSize.
        /// </summary>
        protected long m_selectedTotalSize;
        protected long m_totalSize;

        protected bool m_transferEnabled;
        private bool m_showThumbGridInListView;

        private UpdateOPMLTreeViewWorker m_updateOpmlTreeViewWorker;

        private UpdateFeedMgr m_updateFeedMgr;
        private UpdateFeedJob m_updateFeedJob;
        private bool m_isFeedDescriptionUpdated;

        protected SNTreeView treeView;
        protected SNPanel treeListPanel;
        protected SNPanel listPanel;
        protected SNListView listView;
        protected SNPanel treePanel;
        protected SNSplitter vertSplitter;
        protected SNTabHeader treeviewButtonPanel;
        protected SNTabButton removeButton;
        protected SNTabButton transferButton;
        protected SNPanel treeGradientPanel;
        protected SNPanel listGradientPanel;
        protected ImageList imageList;
        protected SNPanel allPanel;
        private ToolTip toolTip;
        protected SNButtonExtender extrasButtonExtender;
        protected SNTabButton refreshButton;
        private SNButtonExtender actionButtonExtender;
        protected SNTabButton exportButton;
        protected SNTabButton importButton;
        private SaveFileDialog exportListDialog;
        private OpenFileDialog importDialog;
        protected SNTabButton addButton;
        private SNLabel selectedItemsInfoLabel;
        private SNScrollablePanel treeViewScrollPanel;
        private SNTabHeader listviewButtonPanel;
        protected SNTabButton deleteButton;
        protected SNTabButton previewButton;
        protected SNTabButton directoryButton;
        private SNLabel nameLabel;
        private SNLabel modeLabel;
        private SNPanel feedInfoPanel;
        private SNPanel feedDescPanel;
        private SNLabel ratingLabel;
        private SNLabel feedLastUpdateLabel;
        private SNLabel feedTitleLabel;
        private SNButton feedLinkButton;
        private SNButton optionsButton;
        private Label feedDescTextBox;
        private SNButton subscribeButton;
        private SNPanel feedThumbPanel;
        private SNButton feedThumbButton;
        protected SNPanel directoryPanel;
        private SNScrollablePanel directoryTreeViewScrollPanel;
        protected SNTreeView directoryTreeView;
        protected SNPanel webDirectoryPanel;
        private SNWebBrowseCtrl webBrowser;
        private SNLabel mediaItemInfoLabel;
        protected SNAnimButton nameIconLabel;
        private ToolStripMenuItem previewMenuItem;
        private ToolStripMenuItem transferMenuItem;
        private ToolStripMenuItem deleteItemMenuItem;
        private ToolStripMenuItem showFolderMenuItem;
        private ToolStripMenuItem propertiesDlgMenuItem;
        private SNScrollablePanel feedDescScrollablePanel;
        private ContextMenuStrip addFeedMenuStrip;
        private ToolStripMenuItem addFeedMenuItem;
        private ToolStripMenuItem addFlickrFeedMenuItem;
        private ToolStripMenuItem addGoogleVideoFeedMenuItem;
        private ToolStripMenuItem addImageStationFeedMenuItem;
        private ContextMenuStrip listViewContextMenuStrip;
        private ToolStripMenuItem selectAllMenuItem;
        private ToolStripMenuItem acquireLicenseMenuItem;
        private IContainer components;

        /// <summary>
        /// Game save folder: with no feeds root it is My Documents, then the localized
        /// "DeviceGameSaves" folder, then FeedsStr; with a root R it is R, then the localized
        /// folder, then FeedsStr. Both branches end in FeedsStr, so feed content stays apart from
        /// other files.
        /// </summary>
        public static string GameSaveFolder
        {
            get
            {
                if (AppState.State.FeedsRoot == null)
                {
                    return Path.Combine(Path.Combine(AppConsts.MyDocumentsRootPath, ResourceMgr.Main.Localized("DeviceGameSaves")), AppConsts.FeedsStr);
                }
                else
                {
                    return Path.Combine(AppState.State.FeedsRoot, Path.Combine(ResourceMgr.Main.Localized("DeviceGameSaves"), AppConsts.FeedsStr));
                }
            }
        }
        /// <summary>
        /// Same layout as GameSaveFolder, using the localized "DeviceGames" folder name.
        /// </summary>
        public static string GameFolder
        {
            get
            {
                if (AppState.State.FeedsRoot == null)
                {
                    return Path.Combine(Path.Combine(AppConsts.MyDocumentsRootPath, ResourceMgr.Main.Localized("DeviceGames")), AppConsts.FeedsStr);
                }
                else
                {
                    return Path.Combine(AppState.State.FeedsRoot, Path.Combine(ResourceMgr.Main.Localized("DeviceGames"), AppConsts.FeedsStr));
                }
            }
        }

        /// <summary>
        /// With no feeds root this builds on the first configured music folder, so MusicFolderPaths
        /// must hold at least one entry or the index throws. With a root it uses the localized
        /// "MyMusic" folder under that root.
        /// </summary>
        public static string MusicFolder
        {
            get
            {
                if (AppState.State.FeedsRoot == null)
                {
                    return Path.Combine(AppState.State.MusicFolderPaths[0], AppConsts.FeedsStr);
                }
                else
                {
                    return Path.Combine(AppState.State.FeedsRoot, Path.Combine(ResourceMgr.Main.Localized("MyMusic"), AppConsts.FeedsStr));
                }
            }
        }
        /// <summary>
        /// Same pattern as MusicFolder: the first entry of PhotoFolderPaths, or the localized
        /// "MyPhotos" folder under the feeds root.
        /// </summary>
        public static string PhotoFolder
        {
            get
            {
                if (AppState.State.FeedsRoot == null)
                {
                    return Path.Combine(AppState.State.PhotoFolderPaths[0], AppConsts.FeedsStr);
                }
                else
                {
                    return Path.Combine(AppState.State.FeedsRoot, Path.Combine(ResourceMgr.Main.Localized("MyPhotos"), AppConsts.FeedsStr));
                }
            }
        }
        /// <summary>
        /// Same pattern as MusicFolder: the first entry of VideoFolderPaths, or the localized
        /// "MyVideos" folder under the feeds root.
        /// </summary>
        public static string VideoFolder
        {
            get
            {
                if (AppState.State.FeedsRoot == null)
                {
                    return Path.Combine(AppState.State.VideoFolderPaths[0], AppConsts.FeedsStr);
                }
                else
                {
                    return Path.Combine(AppState.State.FeedsRoot, Path.Combine(ResourceMgr.Main.Localized("MyVideos"), AppConsts.FeedsStr));
                }
            }
        }
        /// <summary>
        /// Fallback location for content that fits no media type, with no localized subfolder:
        /// FeedsStr directly under My Documents or under the feeds root.
        /// </summary>
        public static string OtherFolder
        {
            get
            {
                if (AppState.State.FeedsRoot == null)
                {
                    return Path.Combine(AppConsts.MyDocumentsRootPath, AppConsts.FeedsStr);
                }
                else
                {
                    return Path.Combine(AppState.State.FeedsRoot, AppConsts.FeedsStr);
                }
            }
        }

        public event System.EventHandler Changed;
        public event System.EventHandler LayoutChanged;

        /// <summary>
        /// The null check makes raising the event a no-op when nobody has subscribed, instead of
        /// throwing.
        /// </summary>
        public virtual void OnChanged(GUIChangeEventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        public virtual void OnLayoutChanged(EventArgs e)
        {
            if (LayoutChanged != null)
            {
                LayoutChanged(this, e);
            }
        }
        /// <summary>
        /// The setter detaches both handlers from the previous manager before storing the new one,
        /// so a replaced manager stops calling into this control. Delegate.Remove matches on the
        /// same target and method, so the freshly built delegate removes the earlier one. Assigning
        /// the same manager again removes and re-adds its handlers, leaving exactly one
        /// subscription each.
        /// </summary>
        [Browsable(false), DefaultValue(null)]
        public TransferMgr TransferMgr
        {
            get
            {
                return m_transferMgr;
            }
            set
            {
                if (m_transferMgr != null)
                {
                    TransferMgr c = m_transferMgr;
                    c.JobMgrCompleted = (EventHandler)Delegate.Remove(c.JobMgrCompleted, new EventHandler(TransferMgr_Completed));
                    TransferMgr e = m_transferMgr;
                    e.JobMgrChanged = (EventHandler)Delegate.Remove(e.JobMgrChanged, new EventHandler(TransferMgr_Changed));
                }
                m_transferMgr = value;
                if (m_transferMgr != null)
                {
                    TransferMgr c = m_transferMgr;
                    c.JobMgrCompleted = (EventHandler)Delegate.Combine(c.JobMgrCompleted, new EventHandler(TransferMgr_Completed));
                    TransferMgr e = m_transferMgr;
                    e.JobMgrChanged = (EventHandler)Delegate.Combine(e.JobMgrChanged, new EventHandler(TransferMgr_Changed));
                }
            }
        }
        /// <summary>
        /// Same detach-then-attach pattern as TransferMgr, wired to the transcode completion and
        /// change handlers.
        /// </summary>
        [Browsable(false), DefaultValue(null)]
        public TranscodeMgr TranscodeMgr
        {
            get
            {
                return m_transcodeMgr;
            }
            set
            {
                if (m_transcodeMgr != null)
                {
                    TranscodeMgr c = m_transcodeMgr;
                    c.JobMgrCompleted = (EventHandler)Delegate.Remove(c.JobMgrCompleted, new EventHandler(TranscodeMgr_Completed));
                    TranscodeMgr e = m_transcodeMgr;
                    e.JobMgrChanged = (EventHandler)Delegate.Remove(e.JobMgrChanged, new EventHandler(TranscodeMgr_Changed));
                }
                m_transcodeMgr = value;
                if (m_transcodeMgr != null)
                {
                    TranscodeMgr c = m_transcodeMgr;
                    c.JobMgrCompleted = (EventHandler)Delegate.Combine(c.JobMgrCompleted, new EventHandler(TranscodeMgr_Completed));
                    TranscodeMgr e = m_transcodeMgr;
                    e.JobMgrChanged = (EventHandler)Delegate.Combine(e.JobMgrChanged, new EventHandler(TranscodeMgr_Changed));
                }
            }
        }

        /// <summary>
        /// Same detach-then-attach pattern as TransferMgr, wired to the download completion and
        /// change handlers.
        /// </summary>
        [Browsable(false), DefaultValue(null)]
        public DownloadMgr DownloadMgr
        {
            get
            {
                return m_downloadMgr;
            }
            set
            {
                if (m_downloadMgr != null)
                {
                    DownloadMgr c = m_downloadMgr;
                    c.JobMgrCompleted = (EventHandler)Delegate.Remove(c.JobMgrCompleted, new EventHandler(DownloadMgr_Completed));
                    DownloadMgr e = m_downloadMgr;
                    e.JobMgrChanged = (EventHandler)Delegate.Remove(e.JobMgrChanged, new EventHandler(DownloadMgr_Changed));
                }
                m_downloadMgr = value;
                if (m_downloadMgr != null)
                {
                    DownloadMgr c = m_downloadMgr;
                    c.JobMgrCompleted = (EventHandler)Delegate.Combine(c.JobMgrCompleted, new EventHandler(DownloadMgr_Completed));
                    DownloadMgr e = m_downloadMgr;
                    e.JobMgrChanged = (EventHandler)Delegate.Combine(e.JobMgrChanged, new EventHandler(DownloadMgr_Changed));
                }
            }
        }
        /// <summary>
        /// The setter gives the same image list to both the feed tree and the directory tree, while
        /// the getter reads only the feed tree's list.
        /// </summary>
        [Browsable(true), DefaultValue(null), Description("Imagelist for treeview."), Category("Misc")]
        public ImageList TreeViewImageList
        {
            get
            {
                return treeView.ImageList;
            }
            set
            {
                treeView.ImageList = value;
                directoryTreeView.ImageList = value;
            }
        }
        [Category("Misc"), Description("Imagelist for listview."), DefaultValue(null), Browsable(true)]
        public ImageList ListViewImageList
        {
            get
            {
                return listView.ImageList;
            }
            set
            {
                listView.ImageList = value;
            }
        }

        /// <summary>
        /// Reads and writes a backing flag; the listview itself is not touched here.
        /// </summary>
        [Browsable(true), Description("Do we show the thumbnail images in the listview?"), DefaultValue(true), Category("Misc")]
        public bool ShowThumbsInList
        {
            get
            {
                return m_showThumbImagesInListView;
            }
            set
            {
                m_showThumbImagesInListView = value;
            }
        }

        [Browsable(true), DefaultValue(true), Category("Misc"), Description("Do we show the thumbnail images in a grid in the listview?")]
        public bool ShowThumbGrid
        {
            get
            {
                return m_showThumbGridInListView;
            }
            set
            {
                m_showThumbGridInListView = value;
            }
        }

        public bool TransferEnabled
        {
            get
            {
                return m_transferEnabled;
            }
            set
            {
                m_transferEnabled = value;
            }
        }
        /// <summary>
        /// Read-only for the designer; the text changes only through SetModeLabel.
        /// </summary>
        [Localizable(true), Category("Appearance"), Description("Mode label for this control."), Browsable(true)]
        public string ModeLabel
        {
            get
            {
                return modeLabel.Text;
            }
        }

        public void SetModeLabel(string name)
        {
            modeLabel.Text = name;
        }

        /// <summary>
        /// Read-only for the designer; the text changes only through SetNameLabel.
        /// </summary>
        [Browsable(true), Category("Appearance"), Description("Name label for this control."), Localizable(true)]
        public string NameLabel
        {
            get
            {
                return nameLabel.Text;
            }
        }

        public void SetNameLabel(string name)
        {
            nameLabel.Text = name;
        }

        /// <summary>
        /// Backed directly by the listview's Text property.
        /// </summary>
        [Category("Appearance"), Browsable(true), Description("Message shown in listview when it is empty.")]
        public string ListViewMessage
        {
            get
            {
                return listView.Text;
            }
            set
            {
                listView.Text = value;
            }
        }

        [Category("Appearance"), Description("Vertical splitter position."), Browsable(true)]
        public int VertSplitPosition
        {
            get
            {
                return vertSplitter.SplitPosition;
            }
            set
            {
                vertSplitter.SplitPosition = value;
            }
        }

        public long SelectedTotalSize
        {
            get
            {
                return m_selectedTotalSize;
            }
        }

        /// <summary>
        /// Clearing the image leaves the feed thumbnail button blank when no thumbnail is
        /// available.
        /// </summary>
        private void SetFeedThumbnailMissing()
        {
            feedThumbButton.Image = null;
        }

        /// <summary>
        /// The focused item wins over the selection. If nothing is focused, or its Tag is not a
        /// MediaItem, the first selected item is used instead. The result is null when neither
        /// gives a MediaItem.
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
                item = listView.SelectedItems[0].Tag as MediaItem;
            }
            return item;
        }

        /// <summary>
        /// Load the custom feeds file into memory, or create a new one if one isn't found
        /// </summary>
        public void LoadSubscribedFeeds(bool resetLastTimeRefreshed)
        {
            // The path is recorded before any load attempt, so later saves go to the per-user file
            // even when the data came from the fallback location below.
            m_subscribedOpmlFilePath = Path.Combine(AppConsts.ConfigDirPerUser, MyFeedsFileName);

            if (m_log.IsInfoEnabled)
            {
                m_log.Info("Get Subscribed Feeds from disk file " + m_subscribedOpmlFilePath);
            }

            try
            {
                //Load from existing file
                if (File.Exists(m_subscribedOpmlFilePath))
                {
                    // On a repeated call, a constructor that throws leaves the previous document
                    // in the field, so the default below is built only when no document was ever
                    // loaded.
                    m_subscribedOpmlDoc = new RSS.OpmlDocument(m_subscribedOpmlFilePath);
                }
                else
                {
                    // When the per-user file is missing, a MyFeeds.opml under a fixed folder in
                    // local application data is read instead; its contents are then saved to the
                    // new per-user path.
                    string oldFeedsOpmlFilePath =
                        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                        + "\\Sony\\Media Manager for PSP", "MyFeeds.opml");
                    if (File.Exists(oldFeedsOpmlFilePath))
                    {
                       m_subscribedOpmlDoc = new RSS.OpmlDocument(oldFeedsOpmlFilePath);
                    }
                }
            }
            catch (Exception e)
            {
                //If load file didn't work, most likely we need to create one (expected on first run)
                if (m_log.IsWarnEnabled)
                {
                    // Any load failure is only logged as a warning; execution falls through to
                    // building a default document.
                    m_log.Warn("Need to create default subscribed feeds " + e.Message);
                }
            }
            //If doc is not initialized, create one.
            if (m_subscribedOpmlDoc == null)
            {
                // The default document holds a single top-level "my feeds" outline with no
                // subscriptions; the "r" format writes the creation time as an RFC 1123 string.
                m_subscribedOpmlDoc = new RSS.OpmlDocument();
                m_subscribedOpmlDoc.Head.Title = SubscribedFeedsStr;
                m_subscribedOpmlDoc.Head.DateCreated = DateTime.UtcNow.ToString("r");

                RSS.OpmlOutline myFeeds = new RSS.OpmlOutline();
                myFeeds.Text = MyFeedsStr;
                myFeeds.Description = SubscribedFeedsStr;

                m_subscribedOpmlDoc.Body.Items.Add(myFeeds);
            }

            //Set LastTimeRefreshed to min time so that the manager will not keep the feed refreshed data since we don't want to do that over multiple launches of the app
            if (resetLastTimeRefreshed)
            {
                // Only two levels are reset: each top-level outline and its direct children.
                // Outlines nested any deeper keep their stored refresh time.
                foreach (RSS.OpmlOutline outline in m_subscribedOpmlDoc.Body.Items)
                {
                    outline.LastTimeRefreshed = DateTime.MinValue;
                    foreach (RSS.OpmlOutline subscriptionOutline in outline.Items)
                    {
                        subscriptionOutline.LastTimeRefreshed = DateTime.MinValue;
                    }
                }
            }
        }

        private void UpdateEnhancedFeedDirectoryUrl()
        {
            string rawVersion = Application.ProductVersion;
            string[] versionParts = rawVersion.Split('.');
            string productVersion = versionParts[0] + '.' + versionParts[1];

            // The format string must accept seven arguments in this order: app short name,
            // major.minor version, culture name, three-letter Windows language name, skin name,
            // rating threshold, and the code that GetFeedDirectory stores.
            m_enhancedFeedDirectoryUrl = string.Format(AppState.State.FeedDirectoryUrl,

                AppState.State.AppShortName,
                productVersion,

                Thread.CurrentThread.CurrentCulture.ToString(),
                Thread.CurrentThread.CurrentCulture.ThreeLetterWindowsLanguageName,

                AppState.State.GuiSkinName,

                AppState.State.FeedRatingThreshold.ToString(),
                m_activationCode);
        }

        /// <summary>
        /// Inits the Dirctory of available feeds
        /// </summary>
        public void GetFeedDirectory()
        {
            // The code is reset first, so it stays empty when no registry key is found.
            m_activationCode = string.Empty;

            string rawVersion = Application.ProductVersion;
            string[] versionParts = rawVersion.Split('.');
            string productVersion = versionParts[0] + '.' + versionParts[1];

            try
            {
                
                int index = Application.ProductVersion.IndexOf(".", 2); //telling the index to be of the first instance of "."
                string licenseKeyPath = "\\" + Application.ProductName + "\\" + Application.ProductVersion.Substring(0, index) + "\\License";
                // The company-name key is tried first and the internal key second; when both are
                // missing, the code stays empty.
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + AppConsts.RegistryCompanyName + licenseKeyPath);
                if (rk == null)
                    rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + AppConsts.RegistryCompanyNameInternal + licenseKeyPath);
                if (rk != null)
                {
                    // key2 is preferred and key1 is used only when key2 is absent; the chosen
                    // string is base64-encoded from its UTF-16 bytes before being stored.
                    m_activationCode = rk.GetValue("key2") as string;
                    if (m_activationCode == null)
                        m_activationCode = rk.GetValue("key1") as string;
                    byte[] code = System.Text.Encoding.Unicode.GetBytes(m_activationCode);
                    m_activationCode = System.Convert.ToBase64String(code);
                }
            }
            catch
            {
                //Ignore registry exception
            }

            m_availableOpmlFilePath = Path.Combine(m_rssCacheMgr.CachePath, FeedDirectoryFileName);
            if (m_log.IsInfoEnabled)
            {
                m_log.Info("Get feed directory from disk file " + m_availableOpmlFilePath);
            }
            try
            {
                // When the cached directory file cannot be read, the catch builds a default
                // document instead of returning without one.
                m_directoryOpmlDoc = new RSS.OpmlDocument(m_availableOpmlFilePath);
            }
            catch (Exception e)
            {
                if (m_log.IsWarnEnabled)
                {
                    m_log.Warn("Need to create default feed directory " + e.Message);
                }
                //Since we cannot find the OPML file, we create one here.
                m_directoryOpmlDoc = new RSS.OpmlDocument();
                m_directoryOpmlDoc.Head.Title = ResourceMgr.Main.Localized("FeedsDirectory");
                m_directoryOpmlDoc.Head.DateCreated = DateTime.UtcNow.ToString("r");

                // The default directory has one OPML-type outline whose Url and XmlUrl are both
                // formatted from FeedDirectoryOpmlUrl. The six arguments match those of
                // UpdateEnhancedFeedDirectoryUrl, minus the trailing code.
                RSS.OpmlOutline coolFeeds = new RSS.OpmlOutline();
                coolFeeds.Text = ResourceMgr.Main.Localized("CoolFeeds");
                coolFeeds.Description = ResourceMgr.Main.Localized("FeedsSelectedBySonyMediaSoftware");
                coolFeeds.Type = OpmlType;

                coolFeeds.Url = string.Format(AppState.State.FeedDirectoryOpmlUrl,

                    AppState.State.AppShortName,
                    productVersion,

                    Thread.CurrentThread.CurrentCulture.ToString(),
                    Thread.CurrentThread.CurrentCulture.ThreeLetterWindowsLanguageName,

                    AppState.State.GuiSkinName,

                    AppState.State.FeedRatingThreshold.ToString());

                coolFeeds.XmlUrl = coolFeeds.Url;

                m_directoryOpmlDoc.Body.Items.Add(coolFeeds);
            }
        }

        /// <summary>
        /// Builds the five list columns, each with a localized title (the status glyph column has
        /// no text), a fixed width and a MediaItem comparer used for sorting that column.
        /// </summary>
        protected virtual void UpdateColumns()
        {
            SNColumn colName = new SNColumn();
            SNColumn colMediaType = new SNColumn();
            SNColumn colRuntime = new SNColumn();
            SNColumn colModifyDate = new SNColumn();
            SNColumn colSrcFileSize = new SNColumn();
            colName.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
            colName.CheckBoxes = false;
            colName.ImageIndex = -1;
            colName.NumericSort = false;
            colName.Text = ResourceMgr.Main.Localized("Title");
            colName.TextAlignment = ContentAlignment.MiddleLeft;
            colName.Width = 200;
            colName.Name = "Name";
            colName.Comparer = new MediaItemNameCompare();
            colMediaType.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
            colMediaType.CheckBoxes = false;
            colMediaType.ImageIndex = -1;
            colMediaType.NumericSort = false;
            colMediaType.Text = ""; // Transfer/Conversion Status glyph representation
            colMediaType.TextAlignment = ContentAlignment.MiddleCenter;
            colMediaType.Width = 21;
            colMediaType.Name = "MediaType";
            colMediaType.Comparer = new MediaItemMediaTypeCompare();
            colRuntime.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
            colRuntime.CheckBoxes = false;
            colRuntime.ImageIndex = -1;
            colRuntime.NumericSort = false;
            colRuntime.Text = ResourceMgr.Main.Localized("Length");
            colRuntime.TextAlignment = ContentAlignment.MiddleCenter;
            colRuntime.Width = 80;
            colRuntime.Name = "RuntimeString";
            colRuntime.Comparer = new MediaItemRuntimeCompare();
            colModifyDate.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
            colModifyDate.CheckBoxes = false;
            colModifyDate.ImageIndex = -1;
            colModifyDate.NumericSort = false;
            colModifyDate.Text = ResourceMgr.Main.Localized("Date"); // original file modify date
            colModifyDate.TextAlignment = ContentAlignment.MiddleCenter;
            colModifyDate.Width = 90;
            colModifyDate.Name = "LastModifyDateString";
            colModifyDate.Comparer = new MediaItemDateCompare();
            colSrcFileSize.ActivatedEmbeddedType = EActivatedEmbeddedTypes.None;
            colSrcFileSize.CheckBoxes = false;
            colSrcFileSize.ImageIndex = -1;
            colSrcFileSize.NumericSort = false;
            colSrcFileSize.Text = ResourceMgr.Main.Localized("Size");
            colSrcFileSize.TextAlignment = ContentAlignment.MiddleCenter;
            colSrcFileSize.Width = 80;
            colSrcFileSize.Name = "SrcFileSize";
            colSrcFileSize.Comparer = new MediaItemEncodedSizeCompare();
            // The AddRange order sets the column positions the index fields below depend on: name
            // 0, status glyph 1, length 2, date 3, size 4.
            this.listView.Columns.AddRange(new SNColumn[] {
            colName,
            colMediaType,
            colRuntime,
            colModifyDate,
            colSrcFileSize});
            // These indices must stay in step with the AddRange order above. The default sort
            // column 3 is the date column, and the length column at 2 has no index field.
            m_nameColumn = 0;
            m_typeGlyphColumn = 1;
            m_listSortColumn = 3;
            m_sizeColumn = 4;
        }
    }
}
