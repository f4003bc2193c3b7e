/*
 * Keeps a media list view and its info panels in step with the in-memory list of media items, and
 * schedules and marshals those refreshes onto the UI thread. UpdateListView sorts m_mediaItems
 * with the active column's comparer, UpdateListViewItems rebuilds every row from that list, and
 * UpdateSelectedStatus then reads the rebuilt rows to total selection sizes and update the info
 * panel. Timed refreshes go through UpdateStateTimeout, which restarts updateTimer; its tick calls
 * UpdateState on the UI thread and reselects the tree node so the list is reloaded. m_mediaItems
 * is locked while being sorted or read into rows, and m_mediaItemsSelected carries the selection
 * across each rebuild.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using MediaManager.GUI;
using MediaManager.Utils;
using MediaManager.Zoomer;
using MediaManager.Properties;

namespace MediaManager
{
	public partial class ViewCtrl : System.Windows.Forms.UserControl, IPointToItemMapper
	{

        #region List View maintenance maodels
        /// <summary>
        /// Builds the column set for the current mode, either a single title column for the
        /// thumbnail grid or four columns (title, length, date, size). Each column's Name must
        /// match a MediaItem property name, because UpdateListViewItems looks up cell values by
        /// reflection on that name; the Comparer set here is what SortMediaItemArray sorts with.
        /// </summary>
        protected virtual void UpdateColumns()
        {
            if (ShowThumbsInGrid)
            {
                // Columns are rebuilt only when the count differs from what the mode needs, so
                // repeated calls in the same mode keep the existing columns, their widths and
                // their sort state.
                if (listView.Columns.Count != 1)
                {
                    listView.Columns.Clear();
                    SNColumn nameSNColumn = new SNColumn();

                    // NameSNColumn
                    nameSNColumn.ActivatedEmbeddedType = EActivatedEmbeddedTypes.Button;
                    nameSNColumn.CheckBoxes = false;
                    nameSNColumn.ImageIndex = -1;
                    nameSNColumn.Name = "Name";
                    nameSNColumn.NumericSort = false;
                    nameSNColumn.Text = ResourceMgr.Main.Localized("Title");
                    nameSNColumn.TextAlignment = ContentAlignment.MiddleLeft;
                    nameSNColumn.Width = 125;
                    nameSNColumn.Comparer = new MediaItemNameCompare();
 
                    listView.Columns.AddRange(new SNColumn[] { nameSNColumn });
                    // Fill in internal structure
                    m_nameColumn = 0;
                    // With one column there is no size cell, so -1 never matches a column index;
                    // the progress bar goes into the title column instead.
                    m_sizeColumn = -1;
                    m_progressColumn = 0;
                }
            }
            else
            {
                if (listView.Columns.Count != 4)
                {
                    listView.Columns.Clear();
                    // HeaderSNColumn
                    SNColumn nameSNColumn = new SNColumn();
                    SNColumn runtimeSNColumn = new SNColumn();
                    SNColumn dateSNColumn = new SNColumn();
                    SNColumn sizeSNColumn = new SNColumn();

                    // NameSNColumn
                    nameSNColumn.ActivatedEmbeddedType = EActivatedEmbeddedTypes.Button;
                    nameSNColumn.CheckBoxes = false;
                    nameSNColumn.ImageIndex = -1;
                    nameSNColumn.Name = "Name";
                    nameSNColumn.NumericSort = false;
                    nameSNColumn.Text = ResourceMgr.Main.Localized("Title");
                    nameSNColumn.TextAlignment = ContentAlignment.MiddleLeft;
                    nameSNColumn.Width = 200;
                    nameSNColumn.Comparer = new MediaItemNameCompare();

                    // DurationSNColumn
                    runtimeSNColumn.ActivatedEmbeddedType = EActivatedEmbeddedTypes.Button;
                    runtimeSNColumn.CheckBoxes = false;
                    runtimeSNColumn.ImageIndex = -1;
                    runtimeSNColumn.Name = "RuntimeString";
                    runtimeSNColumn.NumericSort = false;
                    runtimeSNColumn.Text = ResourceMgr.Main.Localized("Length");
                    runtimeSNColumn.TextAlignment = ContentAlignment.MiddleCenter;
                    runtimeSNColumn.Width = 80;
                    runtimeSNColumn.Comparer =  new MediaItemRuntimeCompare();

                    // LastModifyDateSNColumn
                    dateSNColumn.ActivatedEmbeddedType = EActivatedEmbeddedTypes.Button;
                    dateSNColumn.CheckBoxes = false;
                    dateSNColumn.ImageIndex = -1;
                    dateSNColumn.Name = "LastModifyDateString";
                    dateSNColumn.NumericSort = false;
                    dateSNColumn.Text = ResourceMgr.Main.Localized("Date");
                    dateSNColumn.TextAlignment = ContentAlignment.MiddleCenter;
                    dateSNColumn.Width = 90;
                    dateSNColumn.Comparer = new MediaItemDateCompare();

                    // SrcFileSizeSNColumn
                    sizeSNColumn.ActivatedEmbeddedType = EActivatedEmbeddedTypes.Button;
                    sizeSNColumn.CheckBoxes = false;
                    sizeSNColumn.ImageIndex = -1;
                    sizeSNColumn.Name = "SrcFileSize";
                    sizeSNColumn.NumericSort = false;
                    sizeSNColumn.Text = ResourceMgr.Main.Localized("Size");
                    sizeSNColumn.TextAlignment = ContentAlignment.MiddleCenter;
                    sizeSNColumn.Width = 80;
                    sizeSNColumn.Comparer = new MediaItemSizeCompare();

                    listView.Columns.AddRange(new SNColumn[] {
                        nameSNColumn,
                        runtimeSNColumn,
                        dateSNColumn,
                        sizeSNColumn
                    });
                    // Fill in internal structure
                    m_nameColumn = 0;
                    // Size and progress share column 3, so a row with an active job shows a
                    // progress bar and the estimated size text in the same cell.
                    m_sizeColumn = 3;
                    // No progress bar, we show the file size.
                    m_progressColumn = 3;
                    // Only the four-column branch forces a layout pass on this control; the
                    // single-column branch does not.
                    PerformLayout(this, "Bounds");
                }
            }
        }

        #endregion

        #region GUI helper methods

        /// <summary>
        /// Gets the color and image for media items for the list and tree views.
        /// </summary>
        /// <param name="mi">The MediaItem instance to get the properties for.</param>
        /// <param name="showThumbnails">A value indicating wether to create a 
        /// copy of the item's thhumbnail with the status icon added to the corner
        /// </param>
        /// <param name="color">The ForeColor to use when drawing the item.</param>
        /// <param name="imgStatus">An image of the status of the item for use in overlaying the item's icon or in the Detail view's First column.</param>
        /// <param name="imgAlpha">The Alpha value to use when overlaying the image.</param>
        protected virtual void GetMediaItemStatusGUI(MediaItem mi, bool showThumbnails, out Color color, out Image imgStatus, out float imgAlpha)
        {
            // Defaults for an item that reaches no branch below: full opacity and no status image;
            // the color is assigned on every path.
            imgAlpha = 1.0f;
            imgStatus = null;

            // Check if this media item is available
            if (!mi.AnyMediaAvailable)
            {
                // Offline items return at once, so none of the DRM, sync or transfer checks below
                // can replace the offline icon or the dimmed color.
                color = m_offlineColor;
                imgStatus = Resources.Status_Offline;
                imgAlpha = 0.3f;
                return;
            }
            // From here on, later checks overwrite imgStatus, so precedence runs upward: type
            // icon, then DRM, then sync or opaque, then the cannot-transfer state, which wins over
            // all.
            color = listView.ForeColor;
            // With thumbnails the type icon is left out, because the thumbnail itself shows the
            // item; imgStatus stays null unless a later check sets it.
            if (!showThumbnails)
            {
                if (mi is MediaItemFolder)
                {
                    imgStatus = Resources.LVFolder;
                }
                else if (mi is MediaItemPlaylist)
                {
                    imgStatus = Resources.LVPlaylist;
                }
                else if (mi is MediaItemBookmark)
                {
                    imgStatus = Resources.LVBookmarks;
                }
                else
                {
                    imgStatus = Resources.Status_Online;
                }
            }
            if ( mi.LicenseInfo.IsDRMProtected)
            {
                // A protected item counts as fine when its license is acquired or when its source
                // file is absent from disk; only a present file without a license gets the alert
                // icon.
                if ( mi.LicenseInfo.IsAcquired || !File.Exists( mi.SrcFilePath ) )
                {
                    imgStatus = Resources.Status_ProtectedOk;
                }
                else
                {
                    imgStatus = Resources.Status_ProtectedAlert;
                }
            }
            if (mi.SyncStatus != ESyncStatus.NoSync)
            {
                imgStatus = Resources.Status_InSyncQueue;
            }
            else if (mi.Opaque)
            {
                imgStatus = Resources.Status_Opaque;
            }
            // Because && binds tighter than ||, this reads as: transcoding needed under the lite
            // feature set, or a video item with video features off, or a music item with music
            // features off, or an acquired DRM item that may not be copied or whose current device
            // lacks WMDRM support. Any one of these dims the item like an offline one.
            if (mi.RequiresTranscode &&  AppState.State.IsLiteFeatureSet  || ( ( mi is MediaItemVideo && !AppState.State.VideoFeaturesEnabled ) 
                || (  mi is MediaItemMusic && !AppState.State.MusicFeaturesEnabled) )
                || ( mi.LicenseInfo.IsDRMProtected && mi.LicenseInfo.IsAcquired  && ( !mi.LicenseInfo.CopyToDeviceAllowed || !MainForm.CurrentDevice.SupportsWMDRM()  ) )  )
            {
                imgStatus = Resources.Status_CannotXferToDevice;
                color = m_offlineColor;
                imgAlpha = 0.3f;
            }
        }

        /// <summary>
        /// Rebuilds every list row from m_mediaItems, keeping the selection across the rebuild and
        /// estimating sizes at encBitRate. It does nothing while the list or this control is
        /// hidden, so a hidden view keeps stale rows until the next call after it is shown.
        /// </summary>
        protected virtual void UpdateListViewItems( int encBitRate )
		{
			if( m_mediaItems == null || listView.Items == null || ! listView.Visible || ! Visible || DesignMode ) 
			{
				return;
			}
			// Tracks whether BeginUpdate has run, so the catch block pairs EndUpdate and
			// ResumeLayout only when they are owed.
			bool updating = false;
			try
			{
                // Thumbnails need both the general switch and one of the list or grid modes; in
                // grid mode this is what makes GetMediaItemStatusGUI skip the type icons.
                bool thumbs = m_showThumbs && (ShowThumbsInList || ShowThumbsInGrid);
                bool thumbsUsed = false;
                listView.SuspendLayout();
				listView.BeginUpdate();
				updating = true;

                // Columns must be settled before the reflection cache and the per-column loop
                // below, which both size themselves from listView.Columns.Count.
                UpdateColumns();

                // The lock covers both reading the old rows and walking m_mediaItems, matching the
                // lock in SortMediaItemArray so a sort cannot reorder the list mid-rebuild.
                lock (m_mediaItems)
                {
                    // Clear selection first and save it locally
                    m_mediaItemsSelected.Clear();
                    // The selection is read from the rows before they are cleared; rows whose item
                    // has no media files are left out, which matches the population loop below,
                    // where such items never get a row.
                    for (int i = 0; i < listView.Items.Count; i++)
                    {
                        SNItem snItem = (SNItem)listView.Items[i];
                        MediaItem mi = snItem.Tag as MediaItem;
                        // If something has no media, do NOT add a copy to the list of selected media items. This will fix
                        // the nasty leak
                        if (mi != null && mi.MediaFiles.Count >= 1 )
                        {
                            if (snItem.Selected)
                            {
                                m_mediaItemsSelected.Add((MediaItem)snItem.Tag);
                            }
                        }
                    }
                
                    // Clearing the rows also drops any progress bar controls hosted in the old
                    // sub-items along with them.
                    SNItemCollection items = listView.Items;
                    items.Clear();
				    // Properties are looked up on MediaItem itself, so a column named after a
				    // property that only a derived class declares resolves to null and its cells
				    // stay blank.
				    Type typ = typeof(MediaItem);
                    // Cache up selected column reflection info (the Column name is the same as the MediaItem property name
                    PropertyInfo[] infos = new PropertyInfo[listView.Columns.Count];
                    for (int i = 0; i < listView.Columns.Count; i++)
                    {
                        // Resolved once per rebuild rather than once per cell; a missing property
                        // gives a null entry that the cell loop checks for.
                        infos[i] = typ.GetProperty(listView.Columns[i].Name);
                    }
                    // populate the item list
                    for (int i = 0; i < m_mediaItems.Count; i++)
                    {
                        MediaItem mi = m_mediaItems[i];
                        // If something has no media, hide it
                        if (mi.MediaFiles.Count >= 1)
                        {
                            // Items without any media file get no row at all, so they are also
                            // absent from the count and totals in UpdateSelectedStatus.
                            SNItem item = new SNItem();

                            Color foreColor;
                            Image imgStatus;
                            float imgAlpha;


                            GetMediaItemStatusGUI(mi, thumbs, out foreColor, out imgStatus, out imgAlpha);
                            item.ForeColor = foreColor;

                            // A pending transfer for the same source path takes precedence over a
                            // transcode job; the found job drives the progress bar below.
                            IJob jobCtrl = m_transferMgr.FindBySource(mi.SrcFilePath);
                            if (jobCtrl == null)
                            {
                                jobCtrl = m_transcodeMgr.FindBySource(mi.SrcFilePath);
                            }
                            // Restores selection by matching against the list saved before the
                            // rows were cleared.
                            if (m_mediaItemsSelected.Contains(mi))
                            {
                                item.Selected = true;
                            }
                            // Now the other columns
                            for (int j = 0; j < listView.Columns.Count; j++)
                            {
                                SNSubItem sub = new SNSubItem();
                                sub.ForeColor = item.ForeColor;
                                // A progress bar is shown only for a job whose percentage is in
                                // the range 0 up to but not including 100; finished or negative
                                // values leave the cell without a control.
                                if (j == m_progressColumn && jobCtrl != null)
                                {
                                    if (jobCtrl.ProgressPercentage >= 0 && jobCtrl.ProgressPercentage < 100)
                                    {
                                        SNProgressBar progress = sub.Control as SNProgressBar;
                                        if (progress == null)
                                        {
                                            progress = new SNProgressBar();
                                            progress.Value = 0;
                                            // The bar runs to 1000 so it has ten steps per
                                            // percent.
                                            progress.Maximum = 1000;
                                            progress.Minimum = 0;
                                            progress.UseGradient = true;
                                            progress.ForeColor = listView.ForeColor;
                                            progress.Colors[0] = listView.ForeColor;
                                            progress.BackColor = Color.Transparent;
                                            progress.PreferredHeight = 14;
                                            progress.TextColor = listView.ForeColor;
                                            progress.Font = listView.Font;
                                            sub.Control = progress;
                                        }
                                        if (progress != null)
                                        {
                                            // An item with a live job is marked as queued,
                                            // replacing whatever status GetMediaItemStatusGUI
                                            // chose, and this icon is then used for the thumbnail
                                            // overlay or row image.
                                            imgStatus = Resources.Status_InSyncQueue;
                                            // Percent is scaled by ten to the 0 to 1000 range; for
                                            // example 42 percent gives a value of 420.
                                            progress.Value = (int)(jobCtrl.ProgressPercentage * 10);
                                            // A job at exactly 0 percent has not started moving
                                            // yet, so the bar shows the localized waiting text
                                            // instead of being empty.
                                            if (jobCtrl.ProgressPercentage == 0)
                                            {
                                                progress.Text =
                                                    ResourceMgr.Main.Localized( "Waiting" );
                                            }
                                            else
                                            {
                                                progress.Text = "";
                                            }
                                        }
                                    }
                                    else if (sub.Control != null)
                                    {
                                        sub.Control.Dispose();
                                        sub.Control = null;
                                    }
                                }
                                else if (sub.Control != null)
                                {
                                    sub.Control.Dispose();
                                    sub.Control = null;
                                }
                                // The size column shows the estimated size after encoding at
                                // encBitRate, not the source file size; this runs after the
                                // progress code, so in detail mode the text and the bar share the
                                // cell.
                                if (j == m_sizeColumn)
                                {
                                    long encEstBytes = mi.EstimateEncodedSize(encBitRate);
                                    sub.Text =  MessageUtils.FileSizeString(encEstBytes);
                                    sub.TextAlignment = ContentAlignment.MiddleRight;
                                }
                                else if (infos[j] != null)
                                {
                                    // A property that returns null gives an empty cell.
                                    sub.Text = Convert.ToString(infos[j].GetValue(mi, null));
                                }
                                // Sub-items are added in column order, so index j of SubItems
                                // lines up with column j and with infos[j].
                                item.SubItems.Add(sub);
                            }
                            // The Tag holds the MediaItem so later passes, such as the selection
                            // scans, can map a row back to its item.
                            item.Tag = mi;
                            try
                            {
                                // Only use thumbnail for image if it is small enough to be displayed.
                                if (thumbs && (mi.ThumbImageSmall != null && mi.ThumbImageSmall.Height <= AppConsts.ThumbnailHeightSmall ))
                                {
                                    // A small thumbnail is used only if its height fits
                                    // ThumbnailHeightSmall; with a status image it is replaced by
                                    // a composited copy using imgAlpha with the icon at the bottom
                                    // right.
                                    if (imgStatus == null)
                                    {
                                        item.SubItems[m_nameColumn].Image = mi.ThumbImageSmall;
                                    }
                                    else
                                    {
                                        item.SubItems[m_nameColumn].Image = ImageTools.CreateTranslucentImageWithBugIcon(mi.ThumbImageSmall, mi.ThumbImageSmall.Width, mi.ThumbImageSmall.Height, imgAlpha, imgStatus, ContentAlignment.BottomRight);
                                    }
                                    thumbsUsed = true;
                                }
                                else
                                {
                                    item.SubItems[m_nameColumn].Image = imgStatus;
                                }
                            }
                            catch
                            {
                                // Any failure while setting the thumbnail falls back to the plain
                                // status image so the row still gets added.
                                item.SubItems[m_nameColumn].Image = imgStatus;
                            }
                            items.Add(item);
                        }
                    }

                }
                // finally update the view style
                if (ShowThumbsInGrid)
                {
                    // Grid mode always uses the detailed style at normal height, whether or not
                    // any thumbnail was found.
                    listView.ListViewStyle = EListViewStyles.Detailed;
                    listView.ItemHeight = NormalRowHeight;
                }
                else if (thumbsUsed) // only change from normal to thumb if there is a thumb
                {
                    // Tall rows are used only when at least one row really got a thumbnail and
                    // list thumbnails are on; otherwise rows stay at normal height.
                    if (ShowThumbsInList)
                    {
                        listView.ListViewStyle = EListViewStyles.List;
                        listView.ItemHeight = ThumbnailRowHeight;
                    }
                    else
                    {
                        listView.ListViewStyle = EListViewStyles.List;
                        listView.ItemHeight = NormalRowHeight;
                    }
                }
                else
                {
                    listView.ItemHeight = NormalRowHeight;
                    listView.ListViewStyle = EListViewStyles.List;
                }
				// The update pair is closed before focusing the first row, and updating is cleared
				// so an exception after this point does not close the pair a second time.
				listView.EndUpdate();
				listView.ResumeLayout();
				updating = false;
				listView.Invalidate();

                // When nothing is focused or selected after the rebuild, the first row gets focus
                // so the info panel has an item to show.
                if (FirstFocusedOrSelectedMediaItem() == null && listView.Items.Count > 0)
                {
                    listView.FocusedItem = listView.Items[0];
                }
            }
			catch(Exception e)
			{
				// Errors are logged and swallowed, so callers cannot tell a failed rebuild from a
				// successful one; the list may be left partly filled.
				m_log.Error( e.Message );
				if (updating)
				{
					listView.EndUpdate();
					listView.ResumeLayout();
					listView.Invalidate();
				}
			}
        }

        /// <summary>
        /// Uses TemplateBitRate, the same rate UpdateSelectedStatus uses for its totals, so the
        /// size column and the summary line agree.
        /// </summary>
        public virtual void UpdateListViewItems()
        {
            UpdateListViewItems(TemplateBitRate);
        }

        /// <summary>
        /// Sorts m_mediaItems in place with the column's own comparer and reverses it afterwards
        /// for the other direction. A negative column, a missing list or a column without a
        /// comparer leaves the order unchanged.
        /// </summary>
        protected void SortMediaItemArray(int sortColumnNumber, bool sortOrderReversed)
        {
            if (sortColumnNumber >= 0 && m_mediaItems != null &&
                listView.Columns[sortColumnNumber].Comparer != null && !DesignMode)
            {
                lock (m_mediaItems)
                {
                    m_mediaItems.Sort(listView.Columns[sortColumnNumber].Comparer);
                    if (sortOrderReversed)
                    {
                        // Reversing after an ascending sort gives the descending order without a
                        // second comparer.
                        m_mediaItems.Reverse();
                    }
                }
            }
        }

        /// <summary>
        /// Shorthand that always refreshes the text fields as well as the image.
        /// </summary>
        protected virtual void UpdateInfoPanel(MediaItem mi)
        {
            UpdateInfoPanel( mi, false );
        }

        /// <summary>
        /// Fills either the compact one-line panel or the full panel with thumbnail and three
        /// key/value labels, depending on ShowFullInfoPanel. A null item clears the panel.
        /// </summary>
        protected virtual void UpdateInfoPanel(MediaItem mi, bool imageOnly)
        {
            infoPanel.SuspendLayout();
            if (!ShowFullInfoPanel)
            {
                // The compact layout is 20 pixels high and the full one 60; the height is assigned
                // only when it differs.
                if (infoPanel.Height != 20) infoPanel.Height = 20;
                mediaItemInfoLabel.Visible = true;
                thumbImage.Visible = false;
                infoKeyLabel1.Visible = false;
                infoKeyLabel2.Visible = false;
                infoKeyLabel3.Visible = false;
                infoValueLabel1.Visible = false;
                infoValueLabel2.Visible = false;
                infoValueLabel3.Visible = false;

                // Cleared first so that a failure inside InfoString leaves an empty label rather
                // than the previous item's text.
                mediaItemInfoLabel.Text = string.Empty;
                if (mi != null)
                {
                    try
                    {
                        Type typ = mi.GetType();
                        // Setup strings for MediaItem derived specifics
                        mediaItemInfoLabel.Text = mi.InfoString();
                        // Offline items are shown in italics; a new Font is built from the panel
                        // font for that.
                        if (!mi.AnyMediaAvailable)
                        {
                            mediaItemInfoLabel.Font = new Font(infoPanel.Font, FontStyle.Italic);
                        }
                        else
                        {
                            mediaItemInfoLabel.Font = infoPanel.Font;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // The full layout shows the thumbnail and the key/value labels, whose text is
                // filled below.
                if (infoPanel.Height != 60) infoPanel.Height = 60;
                mediaItemInfoLabel.Visible = false;
                infoKeyLabel1.Visible = true;
                infoKeyLabel2.Visible = true;
                infoKeyLabel3.Visible = true;
                infoValueLabel1.Visible = true;
                infoValueLabel2.Visible = true;
                infoValueLabel3.Visible = true;

                if (mi != null)
                {
                    if (ShowFullInfoPanel)
                    {
                        thumbImage.Image = mi.ThumbImageSmall;
                        // Only music items get the album art tooltip; all others have the tooltip
                        // cleared so an earlier one does not linger.
                        if (mi is MediaItemMusic)
                        {
                            toolTip.SetToolTip(thumbImage, ResourceMgr.Main.Localized("DropAlbumArtHere"));
                        }
                        else
                        {
                            toolTip.SetToolTip(thumbImage, string.Empty);
                        }
                        thumbImage.Visible = true;
                    }
                    // In image-only mode the labels are hidden and their text is not refreshed, so
                    // they keep whatever values they last had.
                    if (imageOnly)
                    {
                        infoKeyLabel1.Visible = false;
                        infoKeyLabel2.Visible = false;
                        infoKeyLabel3.Visible = false;
                        infoValueLabel1.Visible = false;
                        infoValueLabel2.Visible = false;
                        infoValueLabel3.Visible = false;
                    }
                    else
                    {
                        try
                        {
                            // Each value label's Tag holds a property name, looked up on the
                            // item's runtime type, so properties of derived item classes resolve
                            // here. A missing Tag or property stops the remaining labels and is
                            // swallowed, leaving their previous text.
                            Type typ = mi.GetType();
                            // Setup strings for MediaItem derived specifics
                            infoValueLabel1.Text = Convert.ToString(typ.GetProperty((string)infoValueLabel1.Tag).GetValue(mi, null));
                            infoValueLabel2.Text = Convert.ToString(typ.GetProperty((string)infoValueLabel2.Tag).GetValue(mi, null));
                            infoValueLabel3.Text = Convert.ToString(typ.GetProperty((string)infoValueLabel3.Tag).GetValue(mi, null));
                        }
                        catch
                        {
                        }
                        infoKeyLabel1.Visible = true;
                        infoKeyLabel2.Visible = true;
                        infoKeyLabel3.Visible = true;
                        infoValueLabel1.Visible = true;
                        infoValueLabel2.Visible = true;
                        infoValueLabel3.Visible = true;
                    }
                }
                else
                {
                    // Forgetting the current item makes the next UpdateSelectedStatus see a change
                    // and refill the panel once an item is focused again.
                    m_currentMediaItem = null;
                    thumbImage.Visible = false;
                    infoKeyLabel1.Visible = false;
                    infoKeyLabel2.Visible = false;
                    infoKeyLabel3.Visible = false;
                    infoValueLabel1.Visible = false;
                    infoValueLabel2.Visible = false;
                    infoValueLabel3.Visible = false;
                }
            }
            infoPanel.ResumeLayout();
        }

        /// <summary>
        /// Rescans the list rows to rebuild m_mediaItemsSelected and the size and duration totals,
        /// writes the summary label and notifies listeners only when something actually changed. It
        /// reads rows, so it must run after UpdateListViewItems has rebuilt them.
        /// </summary>
        protected virtual void UpdateSelectedStatus()
        {
            // With no data or in the designer, the panel, summary text and context menu are all
            // cleared.
            if (m_mediaItems == null || DesignMode)
            {
                UpdateInfoPanel(null);
                selectedItemsInfoLabel.Text = string.Empty;
                listView.ContextMenuStrip = null;
                return;
            }
            infoPanel.SuspendLayout();
            // The context menu is offered only when there are media items to act on.
            if (m_mediaItems.Count > 0)
            {
                listView.ContextMenuStrip = listViewContextMenuStrip;
            }
            else
            {
                listView.ContextMenuStrip = null;
            }

            // Old values are captured before the fields are reset below, so they can be compared
            // against the fresh totals to decide whether to raise OnChanged.
            int selItemCountOld = m_mediaItemsSelected.Count;
            long selTotalSizeOld = m_selectedTotalSize;
            long totalSizeOld = m_totalSize;

            int selTotalDuration = 0;
            int totalDuration = 0;
            int selItemCount = 0;
            m_selectedTotalSize = 0;
            m_totalSize = 0;

            MediaItem snItemMedia = null;
            m_mediaItemsSelected.Clear();
            for (int i = 0; i < listView.Items.Count; i++)
            {
                SNItem snItem = (SNItem)listView.Items[i];
                snItemMedia = snItem.Tag as MediaItem;
                long size = 0;
                // Sizes are estimated at TemplateBitRate; rows without media files add zero size
                // but their runtime is still added to the total duration.
                if (snItemMedia != null && snItemMedia.MediaFiles.Count > 0)
                {
                    size = snItemMedia.EstimateEncodedSize(TemplateBitRate);
                    if (snItem.Selected)
                    {
                        ++selItemCount;
                        m_mediaItemsSelected.Add(snItemMedia);
                        m_selectedTotalSize += size;
                        selTotalDuration += snItemMedia.Runtime;
                    }
                }
                // Every row counts toward the overall totals whether or not it is selected.
                m_totalSize += size;
                totalDuration += snItemMedia.Runtime;
            }

            // While a background worker is running the summary label is left untouched, so it
            // keeps its previous text until the worker stops and the next call rewrites it.
            if (WorkerRunning == false)
            {
                if (selItemCount == 0 && m_totalSize > 0)
                {
                    // Duration is shown only when the total exceeds the item count; for example
                    // three items totalling a runtime of 2 get the size-only format.
                    if (totalDuration > listView.Items.Count)
                    {
                        selectedItemsInfoLabel.Text = string.Format(AllItemsTimeFormatStr, listView.Items.Count, MessageUtils.FileSizeString( m_totalSize ), MediaItem.CreateDurationString(totalDuration));
                    }
                    else
                    {
                        selectedItemsInfoLabel.Text = string.Format(AllItemsFormatStr, listView.Items.Count, MessageUtils.FileSizeString( m_totalSize ));
                    }
                }
                else if (m_selectedTotalSize > 0)
                {
                    // The same duration rule applies to the selection totals, with the selected
                    // count as the threshold.
                    if (selTotalDuration > selItemCount)
                    {
                        selectedItemsInfoLabel.Text = string.Format(SelectedItemsTimeFormatStr, selItemCount, MessageUtils.FileSizeString( m_selectedTotalSize ), MediaItem.CreateDurationString(selTotalDuration));
                    }
                    else
                    {
                        selectedItemsInfoLabel.Text = string.Format(SelectedItemsFormatStr, selItemCount, MessageUtils.FileSizeString( m_selectedTotalSize ));
                    }
                }
                else
                {
                    // A selection with zero estimated size, or an empty list, leaves the summary
                    // blank.
                    selectedItemsInfoLabel.Text = string.Empty;
                }
            }
            infoPanel.ResumeLayout();
            // Update the media item info panel, but only if the new item is really different
            // because of the performance hit.
            MediaItem newMediaItem = FirstFocusedOrSelectedMediaItem();
            // Whether the focused item is selected; together with the counts it decides whether
            // listeners are told.
            bool newMediaItemSelected = m_mediaItemsSelected.Contains(newMediaItem);
            // Listeners are told when the focused item, its selected flag, the selected count or
            // either size total differs from the previous pass.
            if (m_currentMediaItem != newMediaItem || m_currentMediaItemSelected != newMediaItemSelected ||
                selItemCountOld != selItemCount || m_selectedTotalSize != selTotalSizeOld ||
                m_totalSize != totalSizeOld)
            {
                // The info panel is refilled only for a different item, not for a mere selection
                // or size change.
                if (m_currentMediaItem != newMediaItem)
                {
                    UpdateInfoPanel(newMediaItem);
                }
                UpdateButtonStates();
                OnChanged(new GUIChangeEventArgs(false));
            }
            // This needed so the buttons don't repeat
            infoPanel.Update();
            listView.Update();
            // Stored after the comparison so the next call compares against this pass.
            m_currentMediaItem = newMediaItem;
            m_currentMediaItemSelected = newMediaItemSelected;

        }

        #endregion

        #region GUI Update Methods
        /// <summary>
        /// Sorts, rebuilds rows, then recomputes selection status. The order matters: rows follow
        /// the sorted list, and the status pass reads the Selected flags of the rebuilt rows.
        /// </summary>
        public virtual void UpdateListView()
		{
            if (DesignMode)
            {
                return;
            }
            // Guards against a sort column index left over from a mode with more columns, for
            // example index 3 after switching to the single-column grid.
            if (listView.Columns.Count > m_listSortColumn)
            {
                SortMediaItemArray(m_listSortColumn, 
                    (listView.Columns[m_listSortColumn].LastSortState == ESortDirections.Ascending));
            }
			// Rebuilds with TemplateBitRate via the parameterless overload.
			UpdateListViewItems();
			UpdateSelectedStatus();
		}

        /// <summary>
        /// True while any of the add, tree-expand, shuffle or search workers reports in-progress
        /// status; UpdateState, RefreshCurrentFolder, the summary label and the timer's reselect
        /// step all hold back while it is true.
        /// </summary>
        protected bool WorkerRunning 
        {
            get
            {
                if ((m_addMediaItemWorker != null && m_addMediaItemWorker.Status == EJobStatus.Inprogress) ||
                    (m_treeViewBranchExpandWorker != null && m_treeViewBranchExpandWorker.Status == EJobStatus.Inprogress) ||
                    (m_shuffleWorker != null && m_shuffleWorker.Status == EJobStatus.Inprogress) || 
                    (m_searchWorker != null && m_searchWorker.Status == EJobStatus.Inprogress))
                {
                    return true;
                }
                return false;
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
        /// Property to tell the view to show thumbnails
        /// </summary>
        protected bool ShowThumbs
        {
            // Combined with ShowThumbsInList or ShowThumbsInGrid in UpdateListViewItems; on its
            // own it turns nothing on.
            get
            {
                return m_showThumbs;
            }
            set
            {
                m_showThumbs = value;
            }
        }

        /// <summary>
        /// Property to get the ListView control.
        /// </summary>
        public MediaManager.GUI.SNListView ListView
        {
            get
            {
                return listView;
            }
        }

        /// <summary>
        /// Property to set the height of row in the list view.
        /// </summary>
        protected int ThumbnailRowHeight
        {
            // Applied only when list mode is active and at least one row received a thumbnail.
            get
            {
                return m_thumbnailRowHeight;
            }
            set
            {
                m_thumbnailRowHeight = value;
            }
        }

        /// <summary>
        /// Propert to set height of rows in the list view without thumbnails.
        /// </summary>
        protected int NormalRowHeight
        {
            get
            {
                return m_normalRowHeight;
            }
            set
            {
                m_normalRowHeight = value;
            }
        }

        /// <summary>
        /// Property to set the file extenstions that are to be
        /// included in the list of media files.  Should be
        /// derived classes.
        /// </summary>
        public string[] FileExtensions
        {
            // The array is stored as given, so changes the caller makes to it later are seen here.
            get
            {
                return m_fileExtensions;
            }
            set
            {
                m_fileExtensions = value;
            }
        }

        /// <summary>
        /// Property to set weather or not to show playlist nodes in the tree view
        /// </summary>
        public bool ShowPlaylistsInTreeView
        {
            get
            {
                return m_showPlaylistsInTreeView;
            }
            set
            {
                m_showPlaylistsInTreeView = value;
            }
        }

        /// <summary>
        /// Refreshes tree and list; a non-full call is skipped entirely while a worker runs. A full
        /// update empties the list instead of rebuilding it, leaving the rows to be refilled when a
        /// folder is selected again.
        /// </summary>
        public virtual void UpdateState(bool fullupdate)
		{
            if (IsDisposed)
            {
                return;
            }
            if (WorkerRunning == false || fullupdate)
            {
                if (m_log.IsInfoEnabled)
                {
                    m_log.Info( string.Format( "UpdateState {0}", ToString() ) );
                }
                SuspendLayout();


                selectedItemsInfoLabel.Text = string.Empty;
                try
                {
                    // A missing directory while updating the tree is logged and the list and
                    // buttons are still updated.
                    if (treeView.Visible)
                    {
                        UpdateTreeView(fullupdate);
                    }
                }
                catch (DirectoryNotFoundException e)
                {
                    m_log.Error(e.Message);
                }
                if (listView.Visible)
                {
                    if (fullupdate == false)
                    {
                        UpdateListView();
                    }
                    else
                    {
                        listView.Items.Clear();
                        listView.Invalidate();
                    }
                }
                UpdateButtonStates();
                ResumeLayout();
            }
		}

		public void UpdateStateSync(bool fullUpdate)
		{
            if (DesignMode || !Created || IsDisposed)
            {
                return;
            }
            try
            {
                // Invoke runs UpdateState on the UI thread and blocks until it finishes; the
                // Created check above is needed because Invoke requires the control's handle.
                UpdateStateDelegate del = UpdateState;
                Invoke(del, new object[] { fullUpdate });
            }
            catch (ThreadInterruptedException)
            {
            }
        }

        /// <summary>
        /// Runs the update requested by UpdateStateTimeout, then reloads the list by reselecting
        /// the current tree node, falling back to the parent folder or the first root node when the
        /// current folder path no longer resolves to a node.
        /// </summary>
        protected void updateTimer_Tick(object sender, EventArgs e)
        {
            // While a modal dialog is up its owner form reads as disabled, and so does the tree,
            // whose reselection below would then only empty the list; the tick waits for the dialog.
            if (!Created || IsDisposed || !Visible || !TopLevelControl.Enabled)
            {
                return;
            }
            try
            {
                // Stopping first makes each request fire once; the interval is reset to 100 so a
                // later plain Start uses the default delay.
                updateTimer.Stop();
                updateTimer.Interval = 100;

                // Uses the full flag accumulated by all requests since the last tick.
                UpdateStateSync(m_timedUpdateFull);
                // After a full update, or while a worker runs, the node is not reselected, so the
                // list stays as UpdateState left it.
                if (!m_timedUpdateFull && !WorkerRunning)
                {
                    if (treeView.SelectedNode != null)
                    {
                        // Reselect the node so the list gets refreshed
                        TreeNode selectedNode = treeView.SelectedNode;
                        // Setting null and then the same node again forces a fresh selection,
                        // which reloads the list for that node.
                        treeView.SelectedNode = null;
                        treeView.SelectedNode = selectedNode;
                    }
                    else if (!SelectTreeNodeFromPath(CurrentFolderPath) && !string.IsNullOrEmpty(CurrentFolderPath))
                    {
                        try
                        {
                            // For a root path GetParent returns null, so the following line throws
                            // and the catch clears the selection.
                            string parentDir = Directory.GetParent(CurrentFolderPath).FullName;
                            if (Directory.Exists(parentDir))
                            {
                                // Moving up to an existing parent is followed by a full update so
                                // the tree is rebuilt around the new path.
                                CurrentFolderPath = parentDir;
                                UpdateStateSync(true);
                            }
                            else if (treeView.Nodes.Count > 0)
                            {
                                treeView.SelectedNode = treeView.Nodes[0];
                            }
                        }
                        catch
                        {
                            treeView.SelectedNode = null;
                        }
                    }
                }
                // Cleared only after a tick completes; a NullReferenceException above is swallowed
                // before this line, so the full flag carries over to the next request.
                m_timedUpdateFull = false;
            }
            catch (NullReferenceException)
            {
            }
        }

        /// <summary>
        /// Debounces refreshes: each call restarts the timer, so a burst of calls produces one tick
        /// after the last call's delay. For example, calls (false, 500) then (true, 100) give one
        /// full update 100 ms after the second call.
        /// </summary>
        public void UpdateStateTimeout(bool fullupdate, int timeOut)
        {
            if (DesignMode|| !Created || IsDisposed)
            {
                return;
            }
            // Stop the timer is it is already going.  This will reset the tick
            // to either the default or to the time out given.
            updateTimer.Stop();

            updateTimer.Interval = timeOut;
            updateTimer.Start();

            // OR-ing means any full request in a burst makes the eventual tick a full one; only
            // the tick clears it.
            m_timedUpdateFull |= fullupdate;
        }

        public void UpdateStateTimeout(bool fullupdate)
        {
            UpdateStateTimeout(fullupdate, 100);
        }

        public void UpdateStateTimeout()
        {
            UpdateStateTimeout(false);
        }

        /// <summary>
        /// Marshals UpdateStateTimeout onto the UI thread and waits for it, so a worker thread can
        /// schedule a refresh safely.
        /// </summary>
        public void UpdateStateTimeoutSync(bool fullUpdate, int timeOut)
        {
            if (DesignMode || !Created || IsDisposed)
            {
                return;
            }
            try
            {
                UpdateStateTimeoutDelegate del = UpdateStateTimeout;
                Invoke(del, new object[] { fullUpdate, timeOut });
            }
            catch (ThreadInterruptedException)
            {
            }
        }

        /// <summary>
        /// Refreshes immediately rather than through the timer: a non-full state update, then a
        /// reselect of the tree node, with the same parent-folder and root fallbacks as the timer
        /// tick. Skipped while a worker runs unless fullupdate is set.
        /// </summary>
        public virtual void RefreshCurrentFolder(bool fullupdate)
        {
            if (DesignMode || !Created || IsDisposed)
            {
                return;
            }
            if ( WorkerRunning == false || fullupdate)
            {
                // The state update is always non-full here even when fullupdate is true; the flag
                // only lets the refresh go ahead while a worker runs.
                UpdateStateSync(false);
                if (treeView.SelectedNode != null)
                {
                    // Reselect the node so the list gets refreshed
                    TreeNode selectedNode = treeView.SelectedNode;
                    // Reselecting reloads the list, and the method returns so the path fallback
                    // below is not tried.
                    treeView.SelectedNode = null;
                    treeView.SelectedNode = selectedNode;
                    return;
                }
                // Without a selected node the current folder path is used; the fallback runs only
                // when that path is non-empty and cannot be selected.
                if (!SelectTreeNodeFromPath(CurrentFolderPath) && !string.IsNullOrEmpty(CurrentFolderPath))
                {
                    try
                    {
                        // A root path makes GetParent return null, which lands in the catch and
                        // clears the selection.
                        string parentDir = Directory.GetParent(CurrentFolderPath).FullName;
                        if (Directory.Exists(parentDir))
                        {
                            CurrentFolderPath = parentDir;
                            UpdateStateSync(true);
                        }
                        else if (treeView.Nodes.Count > 0)
                        {
                            treeView.SelectedNode = treeView.Nodes[0];
                        }
                    }
                    catch
                    {
                        treeView.SelectedNode = null;
                    }
                }
            }
        }

        public void RefreshCurrentFolder()
        {
            RefreshCurrentFolder(false);
        }

        /// <summary>
        /// Marshals RefreshCurrentFolder onto the UI thread and blocks until it is done; only a
        /// disposed control is checked before the Invoke.
        /// </summary>
        public void RefreshCurrentFolderSync(bool fullUpdate)
        {
            if (IsDisposed)
            {
                return;
            }
            try
            {
                RefreshCurrentFolderDelegate del = RefreshCurrentFolder;
                Invoke(del, new object[] { fullUpdate });
            }
            catch (ThreadInterruptedException)
            {
            }
        }
        #endregion

        /// <summary>
        /// Returns the path unchanged; being virtual, a derived view can map watcher paths before
        /// they are used.
        /// </summary>
        protected virtual string WatcherFilePath(string fullPath)
        {
            return fullPath;
        }
    }
}
