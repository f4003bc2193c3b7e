/*
 * Rebuilds the rows of a custom list view from the shared media item collection, keeps selection
 * counts and estimated size totals in two status labels, and turns clicks, keys and buttons into
 * sorting, preview, download and device transfer. The main refresh path is UpdateListView: sort
 * m_mediaItems in place, rebuild every row from it in that order, then recount selection from the
 * new rows. Selection is held both in the row Selected flags and in m_mediaItemsSelected, which is
 * refilled from the rows on each rebuild and recount. Walks over the rows or the collection take a
 * lock on m_mediaItems. Transfer runs as collect pending downloads, queue them, gather file paths
 * under a size limit, confirm free space, then hand the paths to the device shadow control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Timers;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MediaManager.GUI;
using RSS;
using MediaManager.Utils;
using MediaManager.Dialogs;
using MediaManager.Zoomer;
using Sony.MediaSoftware.Kernel;
using Sony.MediaSoftware.Tools;

namespace MediaManager
{
    public partial class FeedViewCtrl : System.Windows.Forms.UserControl, IPointToItemMapper
    {
        /// <summary>
        /// Discards all rows and creates one new row per item in m_mediaItems, in collection order,
        /// so callers that want a sorted list sort first, as UpdateListView does. Selection and any
        /// running size-column progress bars are carried over from the old rows by media item. Each
        /// row gets a status glyph, reflected column text and an optional thumbnail, and the view
        /// style is chosen at the end.
        /// </summary>
        protected virtual void UpdateListViewItems()
        {
            // A hidden control returns at once, so its rows stay stale until the next call made
            // while it is visible.
            if (m_mediaItems == null || listView.Items == null || !Visible || this.DesignMode)
            {
                return;
            }

            bool thumbnailsPresent = false;

            int encodingRate = 0; 

            // Same color as the list text at half alpha, e.g. alpha 255 becomes 127. Rows start
            // dimmed this way and only brighten when the default file is present; ForeColor is
            // later compared to this value to pick the thumbnail desaturation.
            Color itemTitleColor = Color.FromArgb(listView.ForeColor.A/2, listView.ForeColor.R, listView.ForeColor.G, listView.ForeColor.B); 

            // Layout and painting are held back while every row is removed and re-added, so the
            // list repaints once; EndUpdate and ResumeLayout at the end release them.
            this.listView.SuspendLayout();
            this.listView.BeginUpdate();
            lock (m_mediaItems)
            {
                // Note: if we update thumbnails too often the medaiItemsSelected list will never get updated because the medaiItemsSelected list contents are
                // directly based on the listView items selected
                SNProgressBar[] pbarArray = new MediaManager.GUI.SNProgressBar[listView.Items.Count];
                // Used as a list kept parallel to pbarArray: a media item's index in this
                // collection is the slot of its progress bar in the array.
                MediaItemCollection pBarMediaItemDictionary = new MediaItemCollection();
                // The selection is read from the old rows before they are cleared and is reapplied
                // to the new rows further down.
                m_mediaItemsSelected.Clear();

                // Grab any existing Control items so they don't need to be regenerated and track which ones are selected
                for (int i = 0; i < listView.Items.Count; ++i)
                {
                    SNItem listItem = listView.Items[i];
                    if (listItem.Selected)
                    {
                        m_mediaItemsSelected.Add(listItem.Tag as MediaItem);
                    }
                    if (listItem.SubItems[m_sizeColumn].Control is SNProgressBar)
                    {
                        // The next free slot is the collection's Count before the Add below, which
                        // keeps the two parallel.
                        pbarArray[pBarMediaItemDictionary.Count] = (SNProgressBar)listItem.SubItems[m_sizeColumn].Control;
                        pBarMediaItemDictionary.Add(listItem.Tag as MediaItem);
                    }
                }

                SNItemCollection listItems = listView.Items;
                // Old rows are dropped here; their progress bars survive only through pbarArray.
                listItems.Clear();

                Type mediaItemType = typeof(MediaItem);
                PropertyInfo[] itemProps = new PropertyInfo[listView.Columns.Count];
                for (int j = 0; j < listView.Columns.Count; j++)
                {
                    // Each column's Name is looked up as a property of MediaItem. GetProperty
                    // returns null when no such property exists, and such a column gets no text
                    // unless it is the size or type column. Properties declared only on subclasses
                    // of MediaItem are not found by this lookup.
                    itemProps[j] = mediaItemType.GetProperty(listView.Columns[j].Name);
                }
            
                for (int k = 0; k < m_mediaItems.Count; ++k)
                {
                    Image glyphImage = null;
                    MediaItem mediaItem = m_mediaItems[k];
                    int typeGlyphIndex = -1;

                    // The rate feeds the size estimate for the size column; the glyph index
                    // selects an image for the type column. Types other than music, video and
                    // photo get rate 0.
                    switch (mediaItem.MediaType)
                    {
                        case EMediaType.EMediaType_Music:
                            encodingRate = MainForm.DeviceShadowCtrl.MusicEncodingBitRate;
                            typeGlyphIndex = 5;
                            break;
                        case EMediaType.EMediaType_Video:
                            encodingRate = MainForm.DeviceShadowCtrl.VideoEncodingBitRate;
                            typeGlyphIndex = 7;
                            break;
                        case EMediaType.EMediaType_Photo:
                            encodingRate = MainForm.DeviceShadowCtrl.PhotoEncodingBitRate;
                            typeGlyphIndex = 6;
                            break;
                        default:
                            encodingRate = 0;
                            typeGlyphIndex = 13;
                            break;
                    }

                    SNItem newItem = new MediaManager.GUI.SNItem();
                    newItem.ForeColor = itemTitleColor;

                    // Generate error symbols
                    glyphImage = global::MediaManager.Properties.Resources.Status_Offline;
                    if (mediaItem.MediaFiles.Count > 0)
                    {
                        // The default file counts as present when marked complete or when its
                        // source path exists on disk; only then does the row get the full text
                        // color.
                        if (mediaItem.MediaFiles.Default.Complete || File.Exists(mediaItem.MediaFiles.Default.SrcFilePath))
                        {
                            newItem.ForeColor = listView.ForeColor;
                            glyphImage = global::MediaManager.Properties.Resources.Status_Online;
                        }
                        if (mediaItem.LicenseInfo.IsDRMProtected)
                        {
                            // The protected-ok glyph is used when the license is acquired or the
                            // file is not on disk; the alert glyph only when the file exists but
                            // no license is held.
                            if (mediaItem.LicenseInfo.IsAcquired || !File.Exists(mediaItem.SrcFilePath))
                            {
                                glyphImage = global::MediaManager.Properties.Resources.Status_ProtectedOk;
                            }
                            else
                            {
                                glyphImage = global::MediaManager.Properties.Resources.Status_ProtectedAlert;
                            }
                        }
                        // A queued sync overrides the online and DRM glyphs; the opaque glyph is
                        // used only when the sync glyph was not.
                        if (mediaItem.SyncStatus != ESyncStatus.NoSync && File.Exists(mediaItem.MediaFiles.Default.SrcFilePath))
                        {
                            glyphImage = global::MediaManager.Properties.Resources.Status_InSyncQueue;
                        }
                        else if (mediaItem.Opaque)
                        {
                            glyphImage = global::MediaManager.Properties.Resources.Status_Opaque;
                        }
                        // Any one of these four conditions marks the item as not transferable and
                        // dims the row again, even if it was brightened above.
                        if ((mediaItem.RequiresTranscode && AppState.State.IsLiteFeatureSet) ||
                             (mediaItem is MediaItemVideo && !AppState.State.VideoFeaturesEnabled) ||
                             (mediaItem is MediaItemMusic && !AppState.State.MusicFeaturesEnabled) ||
                             (mediaItem.LicenseInfo.IsDRMProtected && mediaItem.LicenseInfo.IsAcquired && (!mediaItem.LicenseInfo.CopyToDeviceAllowed || !MainForm.CurrentDevice.SupportsWMDRM())))
                        {
                            glyphImage = global::MediaManager.Properties.Resources.Status_CannotXferToDevice;
                            newItem.ForeColor = itemTitleColor;
                        }
                    }

                    // An item found in the selection captured from the old rows is selected again
                    // in its new row.
                    if (m_mediaItemsSelected.Contains(mediaItem))
                    {
                        newItem.Selected = true;
                    }

                    // Add the data columns
                    for (int j = 0; j < listView.Columns.Count; j++)
                    {
                        SNSubItem subItem = new MediaManager.GUI.SNSubItem();
                        subItem.ForeColor = newItem.ForeColor;
                        // Size column: a running progress bar is moved to the new row, otherwise
                        // the estimated size is shown as text.
                        if (j == m_sizeColumn) // Size
                        {
                            // Workaround: determine if the item has a control item and preserve it so
                            // a progress bar etc. isn't destroyed
                            int pBarIndex = pBarMediaItemDictionary.IndexOf(mediaItem);
                            // A captured bar is reused only while its Value is from 0 to 99. A bar
                            // at 42 is kept; a bar at 100 is dropped and the size text replaces
                            // it.
                            if (pBarIndex >= 0 && pbarArray[pBarIndex] != null && pbarArray[pBarIndex].Value >= 0 && pbarArray[pBarIndex].Value < 100)
                            {
                                subItem.Control = pbarArray[pBarIndex];
                            }
                            else
                            {
                                // The estimate uses the per-type rate chosen above, so the same
                                // item can show a different size when the device rates change.
                                long itemSize = mediaItem.EstimateEncodedSize(encodingRate);
                                subItem.Text = MessageUtils.FileSizeString((float)itemSize);
                                subItem.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
                            }
                        }
                        else if (j == m_typeGlyphColumn) // Type
                        {
                            subItem.ImageIndex = typeGlyphIndex;
                            subItem.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                        }
                        else if (itemProps[j] != null)
                        {
                            // A null property value is shown as an empty cell. The catch below only
                            // guards the thumbnail step, not this one.
                            subItem.Text = Convert.ToString(itemProps[j].GetValue(mediaItem, null));
                        }
                        newItem.SubItems.Add(subItem);
                    }

                    // Set the item tag so we can track it in the listings
                    newItem.Tag = mediaItem;

                    // Set the Image here
                    try
                    {
                        // A thumbnail is drawn only when thumbnails are shown in the list or as a
                        // grid, the item is not music, a small thumbnail exists and it is no wider
                        // than ThumbnailWidthSmall; otherwise the name cell shows just the glyph.
                        if ((ShowThumbsInList || ShowThumbGrid) && mediaItem.MediaType != EMediaType.EMediaType_Music && mediaItem.ThumbImageSmall != null && mediaItem.ThumbImageSmall.Width <= MediaManager.AppConsts.ThumbnailWidthSmall)
                        {
                            if (glyphImage == null)
                            {
                                // No Glyph
                                newItem.SubItems[m_nameColumn].Image = mediaItem.ThumbImageSmall;
                            }
                            else
                            {
                                // There is a glyph
                                float desaturation = (newItem.ForeColor == itemTitleColor) ? 0.3f : 1f;

                                // Dimmed rows get desaturation 0.3 and full-color rows 1; the
                                // glyph is drawn over the thumbnail's bottom-right corner at the
                                // thumbnail's own size.
                                newItem.SubItems[m_nameColumn].Image = ImageTools.CreateTranslucentImageWithBugIcon(
                                        mediaItem.ThumbImageSmall, 
                                        mediaItem.ThumbImageSmall.Width, 
                                        mediaItem.ThumbImageSmall.Height, 
                                        desaturation, 
                                        glyphImage, 
                                        System.Drawing.ContentAlignment.BottomRight);
                            }
                            // One row with a thumbnail is enough to switch the view style below.
                            thumbnailsPresent = true;
                        }
                        else
                        {
                            newItem.SubItems[m_nameColumn].Image = glyphImage;
                        }
                    }
                    catch
                    {
                        // Any exception while drawing the thumbnail falls back to the plain glyph,
                        // so one bad image does not stop the rebuild of the remaining rows.
                        newItem.SubItems[m_nameColumn].Image = glyphImage;
                    }

                    // Add a new sorted item
                    listItems.Add(newItem);
                }
            }
            // The style is set once after all rows exist: grid mode uses the thumbnail style with
            // normal rows, list thumbnails use the report style with tall rows, and no thumbnails
            // means report style with normal rows.
            if (thumbnailsPresent)
            {
                if (ShowThumbGrid)
                {
                    listView.ListViewStyle = EListViewStyles.Thumbnails;
                    listView.ItemHeight = NormalRowHeight;
                }
                else if (ShowThumbsInList)
                {
                    listView.ListViewStyle = EListViewStyles.Report;
                    listView.ItemHeight = ThumbnailRowHeight;
                }
                else
                {
                    listView.ListViewStyle = EListViewStyles.Report;
                    listView.ItemHeight = NormalRowHeight;
                }
            }
            else
            {
                listView.ItemHeight = NormalRowHeight;
                listView.ListViewStyle = EListViewStyles.Report;
            }

            // Matches the BeginUpdate and SuspendLayout at the top; this runs after the lock has
            // been released.
            listView.EndUpdate();

            this.listView.ResumeLayout();

            // Make sure it is re-drawn
            this.listView.Invalidate();
        }

        /// <summary>
        /// Sorts m_mediaItems in place with the clicked column's Comparer and reverses it when
        /// asked. Nothing happens for a negative column, a null collection, a column without a
        /// Comparer or in design mode. The column is indexed without an upper bound check, so
        /// callers pass an index below the column count, as UpdateListView does.
        /// </summary>
        protected void SortMediaItemArray(int sortColumnNumber, bool sortOrderReversed)
        {
            // Don't sort with a -1 column
            if (sortColumnNumber >= 0 && this.m_mediaItems != null && this.listView.Columns[sortColumnNumber].Comparer != null && !this.DesignMode)
            {
                lock (this.m_mediaItems)
                {
                    this.m_mediaItems.Sort(this.listView.Columns[sortColumnNumber].Comparer);
                    if (sortOrderReversed)
                    {
                        // UpdateListView passes true when the column's LastSortState is
                        // ESD_Ascending, so that state shows the comparer's order reversed.
                        this.m_mediaItems.Reverse();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the info string of the first focused or selected item, or clears it. Both tooltips
        /// are set from the label texts, so text cut off in a label can be read on hover; the
        /// selected-items tooltip picks up whatever UpdateSelectedStatus wrote.
        /// </summary>
        protected virtual void UpdateInfoPanel()
        {
            MediaItem mi = FirstFocusedOrSelectedMediaItem();
            if (mi != null)
            {
                mediaItemInfoLabel.Text = mi.InfoString();
            }
            else
            {
                mediaItemInfoLabel.Text = string.Empty;
            }
            toolTip.SetToolTip(mediaItemInfoLabel, mediaItemInfoLabel.Text);
            toolTip.SetToolTip(selectedItemsInfoLabel, selectedItemsInfoLabel.Text);
        }

        /// <summary>
        /// Walks the rows rather than m_mediaItems, refills m_mediaItemsSelected, sums the
        /// estimated size of all rows and of the selected ones, writes the summary label, refreshes
        /// the info panel and buttons, and raises OnChanged only when a count or total moved.
        /// </summary>
        protected virtual void UpdateSelectedStatus()
        {
            if (m_mediaItems == null || this.DesignMode)
            {
                // With no collection, both labels and their tooltips are cleared and the stored
                // totals are left as they were.
                selectedItemsInfoLabel.Text = "";
                mediaItemInfoLabel.Text = "";
                toolTip.SetToolTip(selectedItemsInfoLabel, selectedItemsInfoLabel.Text);
                toolTip.SetToolTip(mediaItemInfoLabel, mediaItemInfoLabel.Text);
                return;
            }

            // Earlier values are kept so the check at the end can tell whether anything changed.
            int prevCount = this.m_mediaItemsSelected.Count;
            long prevSelSize = this.m_selectedTotalSize;
            long prevTotSize = this.m_totalSize;

            int selectedCount = 0;
            m_selectedTotalSize = 0;
            m_totalSize = 0;

            int encodingRate = 0;

            lock (this.m_mediaItems)
            {
                this.m_mediaItemsSelected.Clear();
                for (int i = 0; i < this.listView.Items.Count; ++i)
                {
                    SNItem item = this.listView.Items[i];
                    MediaItem mediaItem = item.Tag as MediaItem;
                    encodingRate = 0;

                    long mbItemSize = 0;
                    switch (mediaItem.MediaType)
                    {
                        case EMediaType.EMediaType_Music:
                            encodingRate = MainForm.DeviceShadowCtrl.MusicEncodingBitRate;
                            break;
                        case EMediaType.EMediaType_Video:
                            encodingRate = MainForm.DeviceShadowCtrl.VideoEncodingBitRate;
                            break;
                        case EMediaType.EMediaType_Photo:
                            encodingRate = MainForm.DeviceShadowCtrl.PhotoEncodingBitRate;
                            break;
                        default:
                            encodingRate = 0;
                            break;
                    }

                    if (mediaItem != null)
                    {
                        switch (mediaItem.MediaType)
                        {
                            case EMediaType.EMediaType_Music:
                                encodingRate = MainForm.DeviceShadowCtrl.MusicEncodingBitRate;
                                break;
                            case EMediaType.EMediaType_Video:
                                encodingRate = MainForm.DeviceShadowCtrl.VideoEncodingBitRate;
                                break;
                            case EMediaType.EMediaType_Photo:
                                encodingRate = MainForm.DeviceShadowCtrl.PhotoEncodingBitRate;
                                break;
                            default:
                                encodingRate = 0;
                                break;
                        }

                        // Sizes are in the units EstimateEncodedSize returns, and the totals are
                        // passed in those units to FileSizeString.
                        mbItemSize = mediaItem.EstimateEncodedSize(encodingRate);

                        if (item.Selected)
                        {
                            ++selectedCount;
                            m_mediaItemsSelected.Add(mediaItem);
                            m_selectedTotalSize += mbItemSize;
                        }
                    }
                    // The overall total counts every row, selected or not.
                    m_totalSize += mbItemSize;
                }
            }

            // No selection with a nonzero total shows the row count and total size; otherwise a
            // nonzero selected size shows the selected count and size. Three selected rows whose
            // sizes sum to 0 leave the label empty.
            if (selectedCount == 0 && m_totalSize > 0)
            {
                selectedItemsInfoLabel.Text = string.Format(AllItemsFormatStr, this.listView.Items.Count, MessageUtils.FileSizeString((float)m_totalSize));
            }
            else if (m_selectedTotalSize > 0)
            {
                selectedItemsInfoLabel.Text = string.Format(SelectedItemsFormatStr, selectedCount, MessageUtils.FileSizeString((float)m_selectedTotalSize));
            }
            else
            {
                selectedItemsInfoLabel.Text = "";
            }
            // Repaints the label at once instead of waiting for the next paint message.
            selectedItemsInfoLabel.Refresh();

            UpdateInfoPanel();
            UpdateButtonStates();

            // Repeated clicks that leave the selection and sizes unchanged raise no change event.
            if (selectedCount != prevCount || m_selectedTotalSize != prevSelSize || m_totalSize != prevTotSize)
            {
                OnChanged(new GUIChangeEventArgs(false));
            }
        }

        /// <summary>
        /// Sort, rebuild, recount, in that order: rows follow the collection order, so the rebuild
        /// must come after the sort, and the recount reads the rows, so it must come after the
        /// rebuild.
        /// </summary>
        public virtual void UpdateListView()
        {
            if (this.DesignMode)
            {
                return;
            }

            // A negative sort column means no sort has been chosen, so no sort is done.
            if (m_listSortColumn >= 0 && listView.Columns.Count > m_listSortColumn)
            {
                // The column count check keeps the index passed to SortMediaItemArray in range.
                SortMediaItemArray(m_listSortColumn, listView.Columns[m_listSortColumn].LastSortState == ESortDirections.ESD_Ascending);
            }
            UpdateListViewItems();
            UpdateSelectedStatus();
        }

        /// <summary>
        /// Refreshes whichever tree is active, the directory tree when directoryButton is checked
        /// and the feed tree otherwise. A partial update then refreshes the list; a full update
        /// instead reruns the OPML refresh on the active tree. Layout is suspended for the whole
        /// step.
        /// </summary>
        public virtual void UpdateState(bool fullupdate)
        {
            this.SuspendLayout();
            selectedItemsInfoLabel.Text = "";
            if (directoryButton.Checked)
            {
                UpdateDirectoryTreeView(fullupdate);
            }
            else
            {
                UpdateTreeView(fullupdate);
            }
            if (!fullupdate)
            {
                UpdateListView();
            }
            else if (directoryButton.Checked)
            {
                UpdateOpmlTreeView(directoryTreeView, null, false, false, false);
            }
            else
            {
                UpdateOpmlTreeView(treeView, null, false, false, false);
            }
            UpdateButtonStates();
            this.ResumeLayout();
        }

        /// <summary>
        /// Runs UpdateState on the thread that owns the control and waits for it. It returns first
        /// when the control is not created or is disposed, since Invoke needs a live window handle.
        /// An interrupt of the waiting thread is swallowed.
        /// </summary>
        public void UpdateStateSync(bool fullUpdate)
        {
            if (this.DesignMode || !this.Created || this.IsDisposed)
            {
                return;
            }

            try
            {
                this.Invoke(new UpdateStateDelegate(this.UpdateState), fullUpdate);
            }
            catch (ThreadInterruptedException)
            {
                 // ignore and return quietly
            }
        }

        /// <summary>
        /// The feed tree is always refreshed, the directory tree only while directoryButton is
        /// checked, each followed by its OPML refresh.
        /// </summary>
        private void UpdateBothTreeViews()
        {
            if (this.directoryButton.Checked)
            {
                UpdateDirectoryTreeView(false);
            }
            UpdateTreeView(false);
            if (this.directoryButton.Checked)
            {
                UpdateOpmlTreeView(directoryTreeView, null, false, false, false);
            }
            UpdateOpmlTreeView(treeView, null, false, false, false);
        }

        /// <summary>
        /// Partial directory tree refresh followed by its OPML refresh.
        /// </summary>
        private void UpdateDirectoryTreeView()
        {
            UpdateDirectoryTreeView(false);
            UpdateOpmlTreeView(directoryTreeView, null, false, false, false);
        }

        /// <summary>
        /// Saves the current outline, clears m_currentOutline and passes the saved outline back to
        /// SelectOutlineNode, so the outline is selected again starting from a null current
        /// outline.
        /// </summary>
        public void UpdateCurrentlySelectedOutlineNode()
        {
            OpmlOutline outline = m_currentOutline;
            m_currentOutline = null;
            SelectOutlineNode(outline);
        }

        /// <summary>
        /// Selects the localized My Feeds path through TreeNodePath and expands the node that ends
        /// up selected, if any.
        /// </summary>
        private void SelectMyFeeds()
        {
            TreeNodePath = ResourceMgr.Main.Localized(MyFeedsStr);
            if (this.treeView.SelectedNode != null)
            {
                this.treeView.SelectedNode.Expand();
            }
        }

        /// <summary>
        /// Clicks recount the selection only while the list is enabled.
        /// </summary>
        protected void listView_Click(object sender, System.EventArgs e)
        {
            if (this.listView.Enabled)
			{
                UpdateSelectedStatus();
			}
        }

        /// <summary>
        /// Returns true when the item was played by the application or opened by the shell, and
        /// false when it cannot be previewed or opening failed. The double-click handler treats
        /// false as a request to download the default file.
        /// </summary>
        protected virtual bool PreviewItem(MediaItem mi)
        {
            if (mi == null || mi.Opaque || mi.MediaType == EMediaType.EMediaType_GameSave || mi.MediaType == EMediaType.EMediaType_Folder ||
                mi.MediaType == EMediaType.EMediaType_Game || mi.MediaFiles.Count < 1 || !mi.AnyMediaComplete)
            {
                return false;
            }

            // True means try the built-in player: Ctrl must not be held and bookmarks and text
            // items are excluded. When false, the item goes straight to the shell open below.
            bool success = (Control.ModifierKeys & System.Windows.Forms.Keys.Control) == 0 && !(mi is MediaItemBookmark || mi is MediaItemText);
            // Only another file is complete: nothing is previewed, so the double-click handler
            // downloads the default file.
            if (success && !mi.MediaFiles.Default.Complete)
            {
                return false;
            }
            if (success)
            {
                MediaItemCollection miCol = new MediaItemCollection();
                miCol.Add(mi);
                success = MainForm.Current.PlayMediaItems(miCol, false);
            }

            // Starts true so that a successful built-in play returns true.
            bool playList = true;
            if (!success)
            {
                string srcPath = mi.SrcFilePath;
                string currentDirectory = Path.GetDirectoryName(srcPath);
                // Opens the file with the shell open verb, with its own folder as the working
                // directory; on failure an error box is shown and false is returned.
                playList = (ShellHelper.ShellExecute(IntPtr.Zero, ShellHelper.ShellVerb.eOpen, srcPath, "", currentDirectory));
                if (!playList)
                {
                    SNMessageBox.Show(this, String.Format(ResourceMgr.Main.Localized("CannotPreview_0"), srcPath), ResourceMgr.Main.Localized("PlaybackError"),
                                    SNMessageBoxButtons.OK, SNMessageBoxIcon.Error, SNMessageBoxDefaultButton.button1);
                }
            }
            return playList;
        }

        /// <summary>
        /// On double-click, an item with media files that PreviewItem could not show has its
        /// default file queued for download. An item with no media files does nothing.
        /// </summary>
        protected void listView_DoubleClick(object sender, System.EventArgs e)
        {
            if (this.listView.FocusedItem != null)
            {
                MediaItem mi = this.listView.FocusedItem.Tag as MediaItem;
                if (mi.MediaFiles.Count > 0 && !this.PreviewItem(mi))
                {
                    MediaFile mf = mi.MediaFiles.Default;
                    // Whether the downloaded file is later synced follows the current outline's
                    // automatic sync setting.
                    mf.SyncStatus = m_currentOutline.AutomaticallySyncFreshContent ? ESyncStatus.Fresh : ESyncStatus.NoSync;

                    mi.Modify();
                    // Add returns -1 when no job was created, in which case no name is set but the
                    // queue is still started.
                    int newJobIndex = this.m_downloadMgr.Add(mf.URL, mf.URL, mf.SrcFilePath);
                    if (newJobIndex != -1)
                    {
                        this.m_downloadMgr.Items[newJobIndex].Name = mi.Name;
                    }
                    this.m_downloadMgr.StartTopJobs();
                    // The rebuild shows the item's new sync status and download state.
                    this.UpdateListViewItems();
                }
            }
        }

        /// <summary>
        /// F1 anywhere on the control opens help.
        /// </summary>
        protected void FeedViewCtrl_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F1:
                    MainForm.LaunchHelp();
                    break;
            }
        }

        /// <summary>
        /// Delete uses the delete button's action when it is enabled and the remove button's
        /// otherwise. Every key then recounts the selection, since keyboard moves can change which
        /// rows are selected.
        /// </summary>
        protected void listView_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    if (this.deleteButton.Enabled)
                    {
                        this.deleteButton_Click(this, System.EventArgs.Empty);
                    }
                    else if (this.removeButton.Enabled)
                    {
                        this.removeButton_Click(this, System.EventArgs.Empty);
                    }
                    break;
                case Keys.F1:
                    MainForm.LaunchHelp();
                    break;
            }
            if (this.listView.Enabled)
            {
                UpdateSelectedStatus();
            }
        }

        /// <summary>
        /// In the tree, Delete always calls the remove handler, whatever the button state.
        /// </summary>
        protected void treeView_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    this.removeButton_Click(this, System.EventArgs.Empty);
                    break;
                case Keys.F1:
                    MainForm.LaunchHelp();
                    break;
            }
        }

        /// <summary>
        /// A click on a new column clears every header image and starts that column descending;
        /// another click on the same column toggles between descending and ascending. Header image
        /// 0 marks descending and 1 ascending. UpdateListView then sorts, so descending shows the
        /// comparer's order and ascending shows it reversed.
        /// </summary>
        protected void listView_ColumnClickedEvent(object source, MediaManager.GUI.ClickEventArgs e)
        {
            if (m_listSortColumn != e.ColumnIndex)
            {
                for (int i = 0; i < listView.Columns.Count; i++)
                {
                    listView.Columns[i].ImageIndex = -1;
                }
                m_listSortColumn = e.ColumnIndex;
                listView.Columns[m_listSortColumn].LastSortState = ESortDirections.ESD_Descending;
                listView.Columns[m_listSortColumn].ImageIndex = 0;
            }
            else if (listView.Columns[m_listSortColumn].LastSortState == ESortDirections.ESD_Ascending)
            {
                listView.Columns[m_listSortColumn].LastSortState = ESortDirections.ESD_Descending;
                listView.Columns[m_listSortColumn].ImageIndex = 0;
            }
            else
            {
                listView.Columns[m_listSortColumn].LastSortState = ESortDirections.ESD_Ascending;
                listView.Columns[m_listSortColumn].ImageIndex = 1;
            }
            UpdateListView();
        }

        /// <summary>
        /// Selection changes recount only while the list is enabled.
        /// </summary>
        protected void listView_SelectedIndexChanged(object source, MediaManager.GUI.ClickEventArgs e)
        {
            if (this.listView.Enabled)
			{
                UpdateSelectedStatus();
			}
        }

        /// <summary>
        /// Unchecks directoryButton, refreshes the buttons and selects the current outline again;
        /// does nothing when the directory mode is off.
        /// </summary>
        private void CloseDirectory()
        {
            // Close the directory window since we are not in the list
            if (directoryButton.Checked)
            {
                directoryButton.Checked = false;
                UpdateButtonStates();
                UpdateCurrentlySelectedOutlineNode();
            }
        }

        /// <summary>
        /// Entering the feed tree leaves directory mode; otherwise it recounts the selection.
        /// </summary>
        protected void treeView_Enter(object sender, System.EventArgs e)
        {
            if (directoryButton.Checked)
            {
                CloseDirectory();
            }
            else if (this.listView.Enabled)
            {
                UpdateSelectedStatus();
            }
        }

        /// <summary>
        /// Walks the rows, selected only or all, and adds a source path while the accumulated size
        /// plus the item stays strictly below maxTransferSize; zero or less means no limit. Items
        /// that do not fit are skipped and later smaller ones can still fit. With limit 100 and
        /// sizes 60, 50, 30, the paths of 60 and 30 are returned and totalTransferSize is 140,
        /// since the total counts every item considered.
        /// </summary>
        protected virtual string[] GetFilePathsToTransfer(bool selectedOnly, long maxTransferSize, out long totalTransferSize, bool deselectItems)
        {
            ArrayList pathList = new ArrayList();
            totalTransferSize = 0;
            long totalAccumulatedSize = 0;

            lock (this.m_mediaItems)
            {
                foreach (SNItem item in this.listView.Items)
                {
                    if (item.Selected || !selectedOnly)
                    {
                        MediaItem mediaItem = item.Tag as MediaItem;

                        if (mediaItem != null)
                        {
                            int encodingRate = 0;
                            switch (mediaItem.MediaType)
                            {
                                case EMediaType.EMediaType_Music:
                                    encodingRate = MainForm.DeviceShadowCtrl.MusicEncodingBitRate;
                                    break;
                                case EMediaType.EMediaType_Video:
                                    encodingRate = MainForm.DeviceShadowCtrl.VideoEncodingBitRate;
                                    break;
                                case EMediaType.EMediaType_Photo:
                                    encodingRate = MainForm.DeviceShadowCtrl.PhotoEncodingBitRate;
                                    break;
                                default:
                                    encodingRate = 0;
                                    break;
                            }

                            long mbItemSize = mediaItem.EstimateEncodedSize(encodingRate);

                            if (maxTransferSize <= 0 || maxTransferSize > totalAccumulatedSize + mbItemSize)
                            {
                                pathList.Add(mediaItem.SrcFilePath);
                                totalAccumulatedSize += mbItemSize;
                            }
                            totalTransferSize += mbItemSize;

                            if (deselectItems)
                            {
                                item.Selected = false;
                            }
                        }
                    }
                }
            }

            // The list is copied out before UpdateListView runs, which resorts and rebuilds the
            // rows so any deselection shows.
            string[] filePaths = (string[])pathList.ToArray(typeof(string));
            UpdateListView();
            return filePaths;
        }

        /// <summary>
        /// Returns 0 for an empty path. For the connected device or its shadow path it reports the
        /// device's free space; for any other path it asks the file system for the free bytes on
        /// that path's root.
        /// </summary>
        protected ulong GetSpaceOnDest(string destRoot)
        {
            if (string.IsNullOrEmpty(destRoot))
            {
                return 0;
            }

            ulong freeBytesAvailable = 0;
            if ((MainForm.CurrentDevice.IsConnected) && ((MainForm.CurrentDevice.IsDevicePath(destRoot)) || (destRoot.Equals(MainForm.Current.ShadowPath))))
            {
                freeBytesAvailable = (ulong)MainForm.Current.DeviceFreeSpace;
            }
            else
            {
                ulong totalBytes, totalFreeBytes;
                FileSystemUtils.GetDiskFreeSpaceEx(Path.GetPathRoot(destRoot), out freeBytesAvailable, out totalBytes, out totalFreeBytes);
            }
            return freeBytesAvailable;
        }

        /// <summary>
        /// Returns true for an empty path. When the warning is enabled and the total exceeds the
        /// free space, it asks OK or Cancel and returns true only for OK. The device and shadow
        /// path case and the other-drive case differ only in the message.
        /// </summary>
        protected bool CheckForSpaceOnDest(string destRoot, long totalTransferSize)
        {
            if (string.IsNullOrEmpty(destRoot))
            {
                return true;
            }

            // check if obviously running out of space
            ulong availableFreeSpace = GetSpaceOnDest(destRoot);
            DialogResult continueTransfer = DialogResult.OK;
            if ((MainForm.CurrentDevice.IsConnected) && ((MainForm.CurrentDevice.IsDevicePath(destRoot)) || (destRoot.Equals(MainForm.Current.ShadowPath))))
            {
                if (AppState.State.ShowNotEnoughSpaceWarning && (ulong)totalTransferSize > availableFreeSpace)
                {
                    string s = string.Format(ResourceMgr.Main.Localized("NotEnoughSpaceOnDeviceFilesNotTransferred"));
                    bool doNot = false;
                    SNMessageBoxResult overWrite = SNMessageBox.Show(this, s, System.Windows.Forms.Application.ProductName,
                                    string.Empty, ResourceMgr.Main.Localized("DoNotShowThisAgain"), ref doNot,
                                    SNMessageBoxButtons.OKCancel, SNMessageBoxIcon.Exclamation, SNMessageBoxMode.WarningOkMode);
                    // Ticking the do-not-show box turns the warning off, so later calls return
                    // true without asking.
                    AppState.State.ShowNotEnoughSpaceWarning = !doNot;
                    continueTransfer = SNMessageBox.DialogResultFromSNMessageBoxResult(overWrite);
                    // Repaints the main form once the dialog has closed.
                    MainForm.Current.Update();
                }
            }
            else if (AppState.State.ShowNotEnoughSpaceWarning && (ulong)totalTransferSize > availableFreeSpace)
            {
                string s = string.Format(ResourceMgr.Main.Localized("NotEnoughSpaceIn_0_SomeFilesMayNotBeTransferred"), Path.GetPathRoot(destRoot));
                bool doNot = false;
                SNMessageBoxResult overWrite = SNMessageBox.Show(this, s, System.Windows.Forms.Application.ProductName,
                                string.Empty, ResourceMgr.Main.Localized("DoNotShowThisAgain"), ref doNot,
                                SNMessageBoxButtons.OKCancel, SNMessageBoxIcon.Exclamation, SNMessageBoxMode.WarningOkMode);
                AppState.State.ShowNotEnoughSpaceWarning = !doNot;
                continueTransfer = SNMessageBox.DialogResultFromSNMessageBoxResult(overWrite);
                MainForm.Current.Update();
            }
            return (continueTransfer == DialogResult.OK);
        }

        /// <summary>
        /// Collects every incomplete file with a URL from the selected rows and deselects a row as
        /// soon as one such file is found. Rows whose files are all complete stay selected, which
        /// is how they reach the transfer step.
        /// </summary>
        private void GetSelectedUrlsToDownload(out MediaFileCollection mediaFiles)
        {
            mediaFiles = new MediaFileCollection();

            lock (this.m_mediaItems)
            {
                foreach (SNItem item in this.listView.Items)
                {
                    if (item.Selected)
                    {
                        MediaItem mediaItem = item.Tag as MediaItem;

                        // Add any associated URLS to the download queue
                        foreach (MediaFile mf in mediaItem.MediaFiles)
                        {
                            if (!string.IsNullOrEmpty(mf.URL))
                            {
                                if (!mf.Complete)
                                {
                                    mediaFiles.Add(mf);
                                    item.Selected = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues the incomplete files with URLs and starts the queue, but only while a network is
        /// detected; otherwise nothing is queued.
        /// </summary>
        public void StartDownloadOfMediaFiles(MediaFileCollection mediaFiles)
        {
            if (AppState.State.NetworkDetected)
            {
                // Add urls to download
                foreach (MediaFile mf in mediaFiles)
                {
                    if (!string.IsNullOrEmpty(mf.URL) && !mf.Complete)
                    {
                        // Each file's later sync follows the current outline's automatic sync
                        // setting.
                        mf.SyncStatus = m_currentOutline.AutomaticallySyncFreshContent ? ESyncStatus.Fresh : ESyncStatus.NoSync;
                        this.m_downloadMgr.Add(mf.URL, mf.URL, mf.SrcFilePath);
                    }
                }
                this.m_downloadMgr.StartTopJobs();
            }
        }

        /// <summary>
        /// Order matters: pending downloads are collected first and their rows deselected, so only
        /// rows with complete files stay selected for the transfer. Free space is read before the
        /// paths are gathered and used as the size limit. Nothing is transferred when no device is
        /// connected.
        /// </summary>
        public virtual void TransferSelectedItems()
        {
            long totalTransferSize;
            long spaceOnTargetDevice = (long)GetSpaceOnDest(MainForm.DeviceShadowCtrl.SourcePath);

            MediaFileCollection mediaFilesToDownload;
            GetSelectedUrlsToDownload(out mediaFilesToDownload);
            StartDownloadOfMediaFiles(mediaFilesToDownload);

            if (MainForm.CurrentDevice.IsConnected)
            {
                // Rows are deselected and the list rebuilt here, before the space prompt, so
                // cancelling the prompt leaves them deselected.
                string[] filePaths = GetFilePathsToTransfer(true, spaceOnTargetDevice, out totalTransferSize, true /* deselect items once they are added */);

                // totalTransferSize includes items skipped for size, so the warning appears
                // whenever the whole selection exceeds the free space.
                if (!CheckForSpaceOnDest(MainForm.DeviceShadowCtrl.SourcePath, totalTransferSize))
                {
                    return;
                }
                if (filePaths.Length > 0)
                {
                    MainForm.DeviceShadowCtrl.StartTransferOfFiles(filePaths, null, null, true);
                }
            }
        }

        /// <summary>
        /// Uses m_mediaItemsSelected as last filled by a rebuild or recount, and asks for a license
        /// for each protected item that has none.
        /// </summary>
        public void AcquireLicenseForSelectedItems()
        {
            foreach (MediaItem mi in this.m_mediaItemsSelected)
            {
                if (mi.LicenseInfo.IsDRMProtected && (!mi.LicenseInfo.IsAcquired))
                {
                    mi.LicenseInfo.TryToUpdateLicense();
                }
            }
        }

        /// <summary>
        /// Stops at the first protected item without a license.
        /// </summary>
        public bool DoAnySelectedMediaItemsNeedLicenseAcquired()
        {
            foreach (MediaItem mi in this.m_mediaItemsSelected)
            {
                if (mi.LicenseInfo.IsDRMProtected && (!mi.LicenseInfo.IsAcquired))
                {
                    return true;
                }
            }

            return false;
        }

        protected void transferButton_Click(object sender, System.EventArgs e)
        {
            TransferSelectedItems();
        }

        /// <summary>
        /// Selects the current outline again once the delete job completes, so the view reflects
        /// the deleted files.
        /// </summary>
        protected virtual void DeleteFilesWorker_Completed(IJob job)
        {
            UpdateCurrentlySelectedOutlineNode();
        }
    }
}
