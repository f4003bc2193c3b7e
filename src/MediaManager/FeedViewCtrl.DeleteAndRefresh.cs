/*
 * Handles the feed view's delete, remove, preview and refresh actions, and updates the view when
 * the background jobs those actions start report back. Selecting an outline node stops any running
 * UpdateFeedJob and starts a new one. That job's progress and completion handlers refill the list
 * view and the feed description panel. Tree refreshes run through UpdateOPMLTreeViewWorker, whose
 * completion handler restores a tree selection. The handlers share m_updateFeedJob,
 * m_updateOpmlTreeViewWorker, m_mediaItems (locked while iterated) and m_mediaItemsSelected, plus
 * m_lastTreeNodePath and m_newXmlUrl for reselection. Before files are deleted, a feed is removed
 * or another outline is loaded, a running feed job is stopped in a fixed order: request halt, pump
 * messages, wait, dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using log4net;
using MediaManager.Dialogs;
using MediaManager.GUI;
using MediaManager.Utils;
using MediaManager.Zoomer;
using MediaManager.Feeds;
using Sony.MediaSoftware.Kernel;
using RSS;

namespace MediaManager
{
	public partial class FeedViewCtrl : System.Windows.Forms.UserControl, MediaManager.Zoomer.IPointToItemMapper
	{
		#region onscreen widgets delete, remove, and preview
		/// <summary>
		/// Stops background feed and tree work, asks for confirmation, collects the paths of the
		/// selected items, clears them from the view and then deletes the paths on a worker behind
		/// a modal progress dialog.
		/// </summary>
		protected virtual void deleteButton_Click(object sender, System.EventArgs e)
		{
			if (m_updateFeedJob != null)
			{
				// The halt is requested first and pending UI messages are pumped before the
				// blocking wait. The job's handlers run through this control (DelegateContext), so
				// they need the message loop to run.
				m_updateFeedJob.RequestHalt();
				Application.DoEvents();
				m_updateFeedJob.WaitForCompletion();
				m_updateFeedJob.Dispose();
				m_updateFeedJob = null;
			}
			if (m_updateOpmlTreeViewWorker != null)
			{
				m_updateOpmlTreeViewWorker.Abort();
				m_updateOpmlTreeViewWorker.Dispose();
			}

			ArrayList deletedFolders = new ArrayList();
			
			// With nothing selected the method skips straight to UpdateState(false).
			if (m_mediaItemsSelected.Count > 0)
			{
				// Determine if any selected files are queued.  If so, ask user if it is OK to delete them.
				bool existingMediaFilesConflict = false;
				// m_mediaItems is the lock object even though m_mediaItemsSelected is read. The
				// feed job completion handler takes the same lock while it walks the items.
				lock(m_mediaItems)
				{
					foreach (MediaItem item in m_mediaItemsSelected)
					{
						foreach (MediaFile mediaFile in item.MediaFiles)
						{
							// Checking an item's files stops at its first unavailable file, so
							// files listed after it are not tested against the job queues.
							if (!mediaFile.Available)
								break;
							if(MainForm.Current.JobQueueCtrl.IsSourceFileInAnyJobQueue(mediaFile))
							{
								existingMediaFilesConflict = true;
								break;
							}
						}
					}
				}

				if (existingMediaFilesConflict)
				{
					// This extra warning appears only when a file is queued. Because the default
					// button is No, any answer other than Yes leaves everything untouched.
					if (SNMessageBoxResult.Yes != SNMessageBox.Show(this, ResourceMgr.Main.Localized("SomeOfTheseFilesAreQueued"), 
						Application.ProductName, 
						SNMessageBoxButtons.YesNo, 
						SNMessageBoxIcon.Question,
						SNMessageBoxDefaultButton.button2)) //default No
						return;
				}
				// The general confirmation is shown every time, even after the queued-files prompt
				// was accepted.
				if (SNMessageBoxResult.Yes != SNMessageBox.Show(this, ResourceMgr.Main.Localized("AreYouSureYouWishToDeleteTheseFiles"), 
					Application.ProductName, 
					SNMessageBoxButtons.YesNo, 
					SNMessageBoxIcon.Question,
					SNMessageBoxDefaultButton.button2)) //default No
					return;
			
				// Get list of all files the user wants to delete from all items selected
				lock(m_mediaItems)
				{
					foreach (MediaItem item in m_mediaItemsSelected)
					{
						foreach (MediaFile mediaFile in item.MediaFiles)
						{
							// Only available files are collected, so files that are not present
							// are never passed to the delete worker.
							if(mediaFile.Available)
								deletedFolders.Add(mediaFile.SrcFilePath);
						}
						// For a game save, the directory holding it is added as well, so its
						// folder is deleted along with its files.
						if (item is MediaItemGameSave)
						{
							string srcDir = Path.GetDirectoryName(item.SrcFilePath);
							deletedFolders.Add(srcDir);
						}
						else if (item is MediaItemVideo)
						{
							string srcDir = Path.GetDirectoryName(item.SrcFilePath);
						}
						else if (item is MediaItemPhoto)
						{
							string srcDir = Path.GetDirectoryName(item.SrcFilePath);
						}
					}
					// Now remove all the items
					listView.SelectedItems.Clear();
					// The selection is cleared before UpdateListView runs, so the items being
					// deleted are not redrawn as selected.
					m_mediaItemsSelected.Clear();
				}

				// Finally update the display to remove the items.
				UpdateListView();
				listView.Refresh();

				// ToArray(typeof(string)) turns the ArrayList into a string[]. The array can mix
				// file paths and directory paths.
				DeleteFilesWorker deleteFilesWorker = new DeleteFilesWorker(Name, this, (string[])deletedFolders.ToArray(typeof(string)), MainForm.Current.Handle);
				if (deleteFilesWorker != null)
				{
					try
					{
						deleteFilesWorker.DelegateContext = this;
						deleteFilesWorker.CompleteHandler +=new JobCompleteHandler(DeleteFilesWorker_Completed);
						// The progress dialog is modal. Execution continues here only after it
						// closes, and the worker is then disposed.
						using (JobProgressDlg progressDlg = new JobProgressDlg(deleteFilesWorker))
						{
							progressDlg.TitleText = ResourceMgr.Main.Localized("DeleteFiles");
							progressDlg.MessageText = ResourceMgr.Main.Localized("DeletingFilesAndFolders");
							progressDlg.ShowDialog(MainForm.Current);
						}
						deleteFilesWorker.Dispose();
						MainForm.Current.Update();
					}
					catch (System.IO.FileNotFoundException)
					{

					}
				}
			}
			// Runs on every path except the two confirmation cancels.
			UpdateState(false);
		}
		/// <summary>
		/// Works in two modes. In directory mode it removes only the outline node from the
		/// directory OPML document. In subscribed mode it asks whether to delete files and runs a
		/// RemoveFeedsJob on the subscribed document.
		/// </summary>
		protected virtual void removeButton_Click(object sender, System.EventArgs e)
		{
			if (directoryButton.Checked && directoryTreeView.SelectedNode != null)
			{
				// Remove it from the Directory of feeds 
				RSS.OpmlOutline selectedOutline = directoryTreeView.SelectedNode.Tag as RSS.OpmlOutline;
				if (selectedOutline != null)
				{
					// Delete only the Node, not the contents
					if (SNMessageBoxResult.Yes != SNMessageBox.Show(this, ResourceMgr.Main.Localized("RemoveThisFeedFromDirectory"), Application.ProductName, 
								SNMessageBoxButtons.YesNo, 
								SNMessageBoxIcon.Question,
								SNMessageBoxDefaultButton.button2)) //Default No
						return;

					RSS.OpmlOutline parentOutline = selectedOutline.Parent;
					// An outline whose parent has Type equal to OpmlType belongs to a feed list
					// and cannot be removed by itself. Every other outline can be removed.
					if (parentOutline == null || parentOutline.Type == null || !parentOutline.Type.Equals(OpmlType))
					{
						if (parentOutline != null)
						{
							parentOutline.Items.Remove(selectedOutline);
						}
						else
						{
							// An outline without a parent sits directly in the document body.
							m_directoryOpmlDoc.Body.Items.Remove(selectedOutline);
						}
						UpdateState(true);
					}
					else
					{
						// Since you cannot even see individual feeds in a feed list, you cannot select it here either, so this scenario should never happen.  But it could some day if our design changes.
						SNMessageBox.Show(this, ResourceMgr.Main.Localized("CannotDeleteAMemberOfAFeedList"), Application.ProductName, SNMessageBoxButtons.OK, SNMessageBoxIcon.Warning);
					}
				}
			}
			else if (treeView.SelectedNode != null)
			{
				// Remove it from the Subscribed TreeView
				RSS.OpmlOutline selectedOutline = treeView.SelectedNode.Tag as RSS.OpmlOutline;
				// The next sibling's path is remembered, or else the previous sibling's, so a
				// nearby node can be selected after removal. It stays null when the node has no
				// siblings.
				string nextNodeTreePath = null;
				if (treeView.SelectedNode.NextNode != null)
				{
					nextNodeTreePath = treeView.SelectedNode.NextNode.FullPath;
				}
				else if (treeView.SelectedNode.PrevNode != null)
				{
					nextNodeTreePath = treeView.SelectedNode.PrevNode.FullPath;
				}
				if (selectedOutline != null)
				{
					RemoveFeedDlg removeFeedDlg = new RemoveFeedDlg();
					removeFeedDlg.DeleteFiles = false; // Don't delete files unless user says so
					DialogResult result = removeFeedDlg.ShowDialog(MainForm.Current);
					// Only Cancel aborts. Any other dialog result goes ahead with the removal.
					if (DialogResult.Cancel == result)
					{
						removeFeedDlg.Dispose();
						return;
					}

					RSS.OpmlOutline parentOutline = selectedOutline.Parent;
					if (parentOutline == null || parentOutline.Type == null  || !parentOutline.Type.Equals(OpmlType))
					{
						// Repaints now that the dialog has closed, before the blocking halt and
						// remove steps start.
						this.Refresh();
						if (m_updateFeedJob != null)
						{
							// DoEvents can reselect a feed, which halts and drops m_updateFeedJob itself.
							UpdateFeedJob updateFeedJob = m_updateFeedJob;
							updateFeedJob.RequestHalt();
							Application.DoEvents();
							updateFeedJob.WaitForCompletion();
							updateFeedJob.Dispose();
							m_updateFeedJob = null;
						}
						if (m_updateOpmlTreeViewWorker != null)
						{
							m_updateOpmlTreeViewWorker.Abort();
							m_updateOpmlTreeViewWorker.Dispose();
						}
						
						// DeleteFiles is read into the job before the dialog is disposed on the
						// next line.
						RemoveFeedsJob removeFeedJob = new RemoveFeedsJob(Name, this, m_subscribedOpmlDoc, selectedOutline, removeFeedDlg.DeleteFiles, MainForm.Current.Handle);				
						removeFeedDlg.Dispose();
						if (removeFeedJob != null)
						{
							// The dialog is kept in a field so m_modalProgressDlg_VisibleChanged
							// can reach it. The field is reset to null once the dialog closes.
							m_modalProgressDlg = new JobProgressDlg(removeFeedJob);
							m_modalProgressDlg.TitleText = ResourceMgr.Main.Localized("RemovingFeeds");
							m_modalProgressDlg.MessageText = ResourceMgr.Main.Localized("RemovingFeedsAndFiles");
							m_modalProgressDlg.VisibleChanged +=new EventHandler(m_modalProgressDlg_VisibleChanged);
							m_modalProgressDlg.ShowDialog(MainForm.Current);
							m_modalProgressDlg.Dispose();
							m_modalProgressDlg = null;
							removeFeedJob.Dispose();
							MainForm.Current.Update();
						}

						// If the removal emptied the subscribed document, a fresh MyFeeds outline
						// is added so the document still has a root outline.
						if (m_subscribedOpmlDoc.Body.Items.Count < 1)
						{
							// Create MyFeeds outline for subscribed feeds doc
							RSS.OpmlOutline opmlOutline = new RSS.OpmlOutline();
							opmlOutline.Text = MyFeedsStr;
							opmlOutline.Description = SubscribedFeedsStr;
							m_subscribedOpmlDoc.Body.Items.Add(opmlOutline);
						}

						// Restore
						if (nextNodeTreePath != null)
						{
							// The remembered sibling path is stored in m_lastTreeNodePath, the
							// same field UpdateOPMLTreeViewWorker_Completed reads to restore a
							// selection.
							m_lastTreeNodePath = nextNodeTreePath;
						}
						UpdateState(true);
						SelectMyFeeds();
					}
					else
					{
						// Since you cannot even see individual feeds in a feed list, you cannot select it here either, so this scenario should never happen.  But it could some day if our design changes.
						SNMessageBox.Show(this, ResourceMgr.Main.Localized("CannotDeleteAMemberOfASubscribedFeedList"), Application.ProductName, SNMessageBoxButtons.OK, SNMessageBoxIcon.Warning);
					}
			
				}
			}
		}
		/// <summary>
		/// Repaints the progress dialog and the main form as the dialog becomes visible. Without
		/// this they could show stale pixels while the modal job runs.
		/// </summary>
		protected void m_modalProgressDlg_VisibleChanged (object sender, System.EventArgs e)
		{
			if (m_modalProgressDlg.Visible)
			{
				m_modalProgressDlg.Refresh();
				// Making sure other forms get painted properly
				MainForm.Current.Refresh();
			}
		}
		/// <summary>
		/// Plays the whole selection, or else previews one item. Holding Ctrl forces preview.
		/// </summary>
		protected void previewButton_Click(object sender, System.EventArgs e)
		{
			if (!previewButton.Enabled)
			{
				return;
			}
			
			bool play = (Control.ModifierKeys & Keys.Control) == 0;
			UpdateSelectedStatus();
			foreach( MediaItem mediaItem in m_mediaItemsSelected )
			{
				// A single bookmark, text item, opaque item or item with an incomplete default
				// file disables playback for the whole selection. For example, a video selected
				// together with a text item goes to preview.
				if (mediaItem is MediaItemBookmark || mediaItem is MediaItemText || mediaItem.Opaque || !(mediaItem.MediaFiles.Default.Complete))
				{
					play = false;
					break;
				}
			}
			if (play)
				play = MainForm.Current.PlayMediaItems(m_mediaItemsSelected, true);
			if (!play)
			{
				// The loop previews the first item, in selection order, whose default file is
				// complete and for which PreviewItem succeeds. It then stops.
				for(int i = 0; i < m_mediaItemsSelected.Count; i++)
				{
					MediaItem mediaItem = m_mediaItemsSelected[i];
					if (mediaItem.MediaFiles.Default.Complete && PreviewItem(mediaItem))
						break;
				}
			}
		}
		#endregion

		#region onscreen widgets update dlg and poll feed job handlers

		/// <summary>
		/// Fills the feed info panel from a channel. A null channel clears the panel and hides the
		/// subscribe, options and link buttons.
		/// </summary>
		private void UpdateFeedDescriptionGUI(RSS.IRssChannel rssChan)
		{
			// Both panels have layout suspended while their children change, and they are resumed
			// in reverse order at the end.
			feedInfoPanel.SuspendLayout();
			feedDescPanel.SuspendLayout();

			if (null != rssChan) 
			{
				feedInfoPanel.Visible = true;
				if(!String.IsNullOrEmpty(rssChan.Title))
				{
					// The sanitized title is written back into the channel object, so later
					// readers of rssChan.Title see the cleaned value. Any backslash left after the
					// two helpers becomes an underscore.
					rssChan.Title = FileSystemUtils.ValidateFilePath(rssChan.Title);
					rssChan.Title = FileSystemUtils.StripIllegalChars(rssChan.Title);
					//placed this after stripillegalchars because it's invalid on vista/xp if not actually a path
					rssChan.Title = rssChan.Title.Replace("\\", "_");
					feedTitleLabel.Text = rssChan.Title;
				}
				else
				{
					feedTitleLabel.Text = String.Empty;
				}

				subscribeButton.Visible = directoryButton.Checked;
				optionsButton.Visible = !directoryButton.Checked;
				feedLinkButton.Visible = false;

				// The rating enum and the threshold are compared as integers. A feed rated above
				// the threshold gets no description or thumbnail, and its subscribe and options
				// buttons are disabled.
				if ((int)((RSS.RssChannel)rssChan).RatingEnum > (int)AppState.State.FeedRatingThreshold)
				{
					subscribeButton.Enabled = false;
					optionsButton.Enabled = false;
					feedDescTextBox.Text = ResourceMgr.Main.Localized("NoDescriptionIsShownSinceRatingIsBeyondRatingThreshold");
					SetFeedThumbnailMissing();
				}
				else
				{
					subscribeButton.Enabled = true;
					optionsButton.Enabled = true;
					// An empty description leaves the text box unchanged, so it keeps the outline
					// description set in SelectOutlineNode.
					if(!String.IsNullOrEmpty(rssChan.Description))
					{
						feedDescTextBox.Text = rssChan.Description;
					}
					if (rssChan.Link != null)
					{
						// The link is stored in m_lastFeedLink and the link button is shown to
						// offer it.
						m_lastFeedLink = rssChan.Link;
						feedLinkButton.Visible = true;
					}
					else
					{
						feedLinkButton.Visible = false;
					}
					if (rssChan.Image != null && rssChan.Image.Image != null)
					{
						feedThumbButton.Image = rssChan.Image.Image;
						// The thumbnail shows a hand cursor only when the image carries a
						// non-empty link.
						if (rssChan.Image.Link != null && rssChan.Image.Link.Length > 0)
						{
							feedThumbButton.Cursor = Cursors.Hand;
						}
						else
						{
							feedThumbButton.Cursor = Cursors.Default;
						}
						feedThumbPanel.Invalidate();
					}
					else
					{
						SetFeedThumbnailMissing();
					}
				}

				// DateTime.MinValue means the date is unset. LastBuildDateTime is preferred,
				// PubDateTime is the fallback, and the label is left empty when both are unset.
				if (rssChan.LastBuildDateTime != DateTime.MinValue)
				{
					feedLastUpdateLabel.Text = rssChan.LastBuildDateTime.ToLocalTime().ToString("g"); //Short date and time
				}
				else if (rssChan.PubDateTime != DateTime.MinValue)
				{
					feedLastUpdateLabel.Text = rssChan.PubDateTime.ToLocalTime().ToString("g"); //Short date and time
				}
				else
				{
					feedLastUpdateLabel.Text = String.Empty;
				}

				// The rating label is filled only when the rating string is non-empty, the enum is
				// not ERating_None and the string has a non-empty localization. The tooltip key is
				// the enum name plus "_Tip".
				if (null != rssChan.Rating 
					&& !String.IsNullOrEmpty(rssChan.Rating)
					&& ((RSS.RssChannel)rssChan).RatingEnum != ERating.ERating_None 
					&& (!String.IsNullOrEmpty(ResourceMgr.Main.Localized(rssChan.Rating))))
				{
					ratingLabel.Text = ResourceMgr.Main.Localized(rssChan.Rating);
					string tip = ResourceMgr.Main.Localized(((RSS.RssChannel)rssChan).RatingEnum.ToString() + "_Tip");
					toolTip.SetToolTip(ratingLabel, tip);
				}
				else
				{
					ratingLabel.Text = String.Empty;
					toolTip.SetToolTip(ratingLabel, String.Empty);
				}
			}
			else
			{
				feedDescTextBox.Text = String.Empty;
				ratingLabel.Text = String.Empty;
				toolTip.SetToolTip(ratingLabel, string.Empty);
				feedLastUpdateLabel.Text = String.Empty;
				subscribeButton.Visible = false;
				optionsButton.Visible = false;
				feedLinkButton.Visible = false;
				SetFeedThumbnailMissing();
			}

			feedDescPanel.ResumeLayout();
			feedInfoPanel.ResumeLayout();
		}

		/// <summary>
		/// Runs for each progress report from the feed job. The IsDisposed guard drops reports that
		/// arrive after the control has been disposed.
		/// </summary>
		protected virtual void UpdateFeedJob_Progress(IJob job)
		{
			if (IsDisposed)
				return;

			try
			{
				// The list is refreshed from m_mediaItems only in subscribed mode, not while the
				// directory is shown.
				if (!directoryButton.Checked)
					UpdateListView();
				IRssChannel rssChan = null;
				if (m_updateFeedJob != null)
				{
					rssChan = m_updateFeedJob.RssChannel;
				}
				// The description panel is filled once per feed selection. The flag becomes true
				// only after a channel has arrived, and SelectOutlineNode resets it before each
				// job starts.
				if (!m_isFeedDescriptionUpdated)
				{
					UpdateFeedDescriptionGUI(rssChan);
					m_isFeedDescriptionUpdated = (rssChan != null);
				}
			}
			catch (System.Exception exc)
			{
				m_log.Error(exc.Message);
			}
			// The busy cursor and the updating label are set even when the update above threw.
			this.Cursor = Cursors.AppStarting;
			mediaItemInfoLabel.Text = ResourceMgr.Main.Localized("_Updating_");
		}
		/// <summary>
		/// Final pass after the feed job ends: refreshes the list, shows the feed description or an
		/// error text, then overlays download progress on each item.
		/// </summary>
		protected virtual void UpdateFeedJob_Completed(IJob job)
		{
			if (IsDisposed)
				return;

			ListViewMessage = string.Empty;
			this.Cursor = Cursors.Default;

			try
			{
				if (!directoryButton.Checked)
				{
					UpdateListView();
					listView.Refresh();
				}

				IRssChannel rssChan = null;
				if (m_updateFeedJob != null)
				{
					rssChan = m_updateFeedJob.RssChannel;
				}

				if (rssChan != null)
				{
					UpdateFeedDescriptionGUI(rssChan);

					// With a channel but no items, the empty-list message is shown.
					if (m_mediaItems.Count < 1)
					{
						ListViewMessage = NoItemsFoundStr;
					}
				}
				else if (m_updateFeedJob != null && m_updateFeedJob.Status == EJobStatus.ErrorAbort)
				{
					feedLinkButton.Visible = false;
					feedLastUpdateLabel.Text = string.Empty;
					ratingLabel.Text = string.Empty;
					toolTip.SetToolTip(ratingLabel, string.Empty);
					SetFeedThumbnailMissing();
					feedDescTextBox.Text = ResourceMgr.Main.Localized("CannotContactThisServer");
				}

				lock(m_mediaItems)
				{
					foreach (MediaItem mediaItem in m_mediaItems)
					{
						if (mediaItem.MediaFiles.Count > 0 && !String.IsNullOrEmpty(mediaItem.MediaFiles.Default.URL))
					    {
							// Downloads are looked up by the default file's URL. A negative index
							// means the item has no entry in the download manager.
							int downloadsIndex = m_downloadMgr.Items.FindByID(mediaItem.MediaFiles.Default.URL);
							if (downloadsIndex >= 0)
							{
								try
								{
									IDownload downloadItem = m_downloadMgr.Items[downloadsIndex] as IDownload;
									if (downloadItem != null)
									{
										// ProgressPercentage is truncated to an int for the list
										// item.
										UpdateListViewItem(mediaItem, (int)downloadItem.ProgressPercentage);
									}
								}
								catch (Exception) {}
							}
						}
					}
				}
				if (m_thumbZoomManager != null)
				{
					// Lets the zoomer start again. SelectOutlineNode blocked it before starting
					// the job.
					m_thumbZoomManager.PreventManagingFromStarting = false;
				}
			}
			catch (System.Exception exc)
			{
				m_log.ErrorFormat("UpdateFeedJob_Completed {0}-{1}", job.ID, exc.Message);
			}
		}

		#endregion

		#region treeView and node updating
		/// <summary>
		/// Makes an outline current and, for rss outlines, loads its items with a new
		/// UpdateFeedJob.
		/// </summary>
		protected virtual void SelectOutlineNode(RSS.OpmlOutline opmlOutline)
		{
			// A null outline, or the outline that is already current, is a no-op.
			if (opmlOutline == null || m_currentOutline == opmlOutline)
			{
				return;
			}

			m_currentOutline = opmlOutline;

			if(m_updateFeedJob != null)
			{
				// A running job for the same URL (case-insensitive) is kept. m_currentOutline has
				// already been updated at this point.
				if (m_updateFeedJob.RssUrl.Equals(opmlOutline.XmlUrl, StringComparison.OrdinalIgnoreCase))
				{
					return;
				}
				m_updateFeedJob.RequestHalt();
				Application.DoEvents();
				m_updateFeedJob.WaitForCompletion();
				m_updateFeedJob.Dispose();
				m_updateFeedJob = null;
			}
			m_lastTreeNodePath = TreeNodePath;
			feedInfoPanel.Visible = true;
			ratingLabel.Text = string.Empty;
			toolTip.SetToolTip(ratingLabel, string.Empty);
			// The MyFeeds outline's title and description are localized as resource keys, and its
			// thumbnail panel is hidden.
			if (m_myFeedsOutline == opmlOutline)
			{
				feedThumbPanel.Visible = false;
				feedTitleLabel.Text = ResourceMgr.Main.Localized(opmlOutline.Title);
				feedDescTextBox.Text = ResourceMgr.Main.Localized(opmlOutline.Description);
			}
			else
			{
				feedThumbPanel.Visible = true;
				feedTitleLabel.Text = opmlOutline.Title;
				feedDescTextBox.Text = opmlOutline.Description;
			}
			ListViewMessage = string.Empty;
			m_mediaItems.Clear();
			listView.Items.Clear();
			// Only outlines whose Type is "rss" (any case) start a job. Any other outline just
			// shows an empty list.
			if (opmlOutline.Type != null && opmlOutline.Type.ToLower().Equals("rss"))
			{
				mediaItemInfoLabel.Text = ResourceMgr.Main.Localized("_Updating_");
				selectedItemsInfoLabel.Text = string.Empty;
				listView.Refresh();
				this.Cursor = Cursors.AppStarting;

				// Dim any old stuff
				feedLinkButton.Visible = false;
				feedLastUpdateLabel.Text = string.Empty;
				SetFeedThumbnailMissing();
				optionsButton.Visible = false;

				// Stop any mouse serviced zoomers.  Note: Zoomers kept active by scripting commands defy 'StopAnyZoomerActivity'.
				if (m_thumbZoomManager != null)
				{
					m_thumbZoomManager.PreventManagingFromStarting = true; // block on listupdated event
					m_thumbZoomManager.StopAnyZoomerActivity();
				}

				// The new job fills m_mediaItems, which was cleared above. Its settings are copied
				// from the outline's refresh and keep limits.
				m_updateFeedJob = new UpdateFeedJob("_MOUSE_", m_mediaItems, opmlOutline.XmlUrl, opmlOutline.Title, m_downloadMgr);
				m_updateFeedJob.DelegateContext = this;
				m_updateFeedJob.ForceCacheUse = true;
				m_updateFeedJob.LastTimeRefreshed = opmlOutline.LastTimeRefreshed;
				m_updateFeedJob.MaxItemsToDownload = opmlOutline.MaxItemsToDownload;
				m_updateFeedJob.MaxItemsToKeep = opmlOutline.MaxItemsToKeep;
				m_updateFeedJob.AutomaticallySyncFreshContent = opmlOutline.AutomaticallySyncFreshContent;

				// Files are downloaded during this update only while m_newXmlUrl is set.
				if (m_newXmlUrl != null)
				{
					m_updateFeedJob.DownloadFiles = true;
				}

				// Handlers are attached and m_isFeedDescriptionUpdated is reset before Start, so
				// no report is missed and the first one can fill the panel.
				m_updateFeedJob.ProgressHandler +=new JobProgressHandler(UpdateFeedJob_Progress);
				m_updateFeedJob.CompleteHandler +=new JobCompleteHandler(UpdateFeedJob_Completed);
				m_isFeedDescriptionUpdated = false;
				m_updateFeedJob.Start();
			}
			else
			{
				ListViewMessage = string.Empty;
				listView.Refresh();
				feedLinkButton.Visible = false;
				feedLastUpdateLabel.Text = string.Empty;
				SetFeedThumbnailMissing();
				optionsButton.Visible = false;
			}
			UpdateButtonStates();
			UpdateSelectedStatus();
		}

		protected void treeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			TreeView tv = sender as TreeView;
			if (tv == null)
				return;
			
			// Clearing m_currentOutline makes SelectOutlineNode's sameness check pass again when
			// the same outline is selected later.
			if (tv.SelectedNode == null)
			{
				m_mediaItems.Clear();
				UpdateListView();
				m_currentOutline = null;
				return;
			}
			RSS.OpmlOutline opmlOutline = tv.SelectedNode.Tag as RSS.OpmlOutline;
			SelectOutlineNode(opmlOutline);
		}

		/// <summary>
		/// Both expand events reload the expanded node without updating rss, downloading or
		/// expanding all nodes.
		/// </summary>
		private void treeView_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			TreeView tv = sender as TreeView;
			UpdateOpmlTreeView(tv, e.Node, false, false, false);
		}

		private void treeView_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			TreeView tv = sender as TreeView;
			UpdateOpmlTreeView(tv, e.Node, false, false, false);
		}

		/// <summary>
		/// Restores a tree selection after a tree rebuild.
		/// </summary>
		protected virtual void UpdateOPMLTreeViewWorker_Completed(IJob job)
		{
			if (IsDisposed)
				return;

			try
			{
				this.Cursor = Cursors.Default;
				if (m_newXmlUrl != null)
				{
					// A pending new URL is looked up under the first root node. m_newXmlUrl is
					// cleared only when a matching node is found, and the directory is closed
					// either way.
					m_updateOpmlTreeViewWorker.TreeView.SelectedNode = FindNodeFromUrl(m_newXmlUrl, m_updateOpmlTreeViewWorker.TreeView.Nodes[0]);
					if (m_updateOpmlTreeViewWorker.TreeView.SelectedNode != null)
					{
						m_newXmlUrl = null;
					}
					CloseDirectory();
				}
				else if (m_lastTreeNodePath != null && !m_lastTreeNodePath.Equals(ResourceMgr.Main.Localized(MyFeedsStr)))
				{
					TreeNodePath = m_lastTreeNodePath;
				}
				else
				{
					SelectMyFeeds();
				}
				UpdateButtonStates();
				
			}
			catch (System.Exception exc)
			{
				// Errors, such as a tree with no root node, are only logged.
				m_log.ErrorFormat("UpdateOPMLTreeViewWorker_Completed {0}-{1}", job.ID, exc.Message);
			}
		}

		private void UpdateOpmlTreeView(System.Windows.Forms.TreeView tv, System.Windows.Forms.TreeNode treeNode, bool updateRss, bool download, bool expandAllNodes)
		{
			// The worker hands its tree work and completion to this control's thread, which takes a
			// window handle: without one they would run on the worker and give the tree its windows there.
			if (!IsHandleCreated)
				CreateHandle();
			// The field now points at the new worker, which is what
			// UpdateOPMLTreeViewWorker_Completed reads for the tree.
			m_updateOpmlTreeViewWorker = new UpdateOPMLTreeViewWorker(this, tv, treeNode, updateRss, download, expandAllNodes);
			m_updateOpmlTreeViewWorker.DelegateContext = this;
			m_updateOpmlTreeViewWorker.CompleteHandler +=new JobCompleteHandler(UpdateOPMLTreeViewWorker_Completed);
			this.Cursor = Cursors.AppStarting;
			m_updateOpmlTreeViewWorker.Start();
		}

		public void RefreshSubscribedFeeds()
		{
			// The network state is re-checked before anything is refreshed.
			MainForm.CheckForNetwork();
			if (!AppState.State.NetworkDetected)
				return;
			// Loads the subscribed tree first. A null node with all three flags set then refreshes
			// and downloads every feed and expands the whole tree.
			UpdateTreeView(true); // Make sure the original file is there or at least tree got initialized
			UpdateOpmlTreeView(treeView, null, true, true, true);
		}

		private void refreshButton_Click(object sender, System.EventArgs e)
		{
			// Unlike RefreshSubscribedFeeds, this uses the stored network flag without checking
			// again.
			if (!AppState.State.NetworkDetected)
				return;
			if (treeView.SelectedNode != null)
			{
				// Refreshes only the selected node's branch. Without a selection the whole tree is
				// refreshed.
				UpdateOpmlTreeView(treeView, treeView.SelectedNode, true, true, true);
			}
			else
			{
				UpdateOpmlTreeView(treeView, null, true, true, true);
			}
		}
		#endregion

		#region clearHighlightsFromOtherButtonscontrol callbacks and overrides

		protected void buttonTabPanel_SelectedTabChanged(object sender, System.EventArgs e)
		{
			if (treeviewButtonPanel.SelectedTab != null)
			{
				// A newly selected tab other than directoryButton is unchecked.
				if (treeviewButtonPanel.SelectedTab != directoryButton)
				{
					((SNTabButton)treeviewButtonPanel.SelectedTab).Checked = false;
				}
			}
		}
		#endregion


		#region zoomer callbacks and helpers
		private void listView_LostFocus(object sender, System.EventArgs e)
		{
			if (m_thumbZoomManager != null)
			{
				// Zoom activity is stopped once the list loses focus.
				m_thumbZoomManager.StopAnyZoomerActivity();
			}
		}

		private void listView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// This is here so zoomer starts without having to monitor long mouse pauses
			Point hoverPoint = new Point(e.X, e.Y);
			// Repeated move events at the same point are ignored, so the zoomer is poked only on
			// real movement.
			if (m_lastHoverPoint.Equals(hoverPoint))
				return;

			m_lastHoverPoint = hoverPoint;

			// The zoom manager is created on the first mouse move. It grows thumbnails from the
			// small constant size to the configured large size.
			if (m_thumbZoomManager == null)
			{
				m_thumbZoomManager = new ThumbnailZoomManager(this);
				m_thumbZoomManager.ThumbSizeToGrowTo = new Size(AppState.State.ThumbnailWidthLarge, AppState.State.ThumbnailHeightLarge);
				m_thumbZoomManager.ThumbSizeToStartAt = new Size(AppConsts.ThumbnailWidthSmall, AppConsts.ThumbnailHeightSmall);
				m_thumbZoomManager.OwnerForm = MainForm.Current;
				// Mouse-downs on a zoomed thumbnail are forwarded to the list view.
				m_thumbZoomManager.MouseDownZoomer += new MouseEventHandler(listView.OnMouseDownFromSubItem);
			}
			// The zoomer expects screen coordinates, so the hover point is converted from client
			// coordinates.
			m_thumbZoomManager.ActivityPoke(ThumbnailZoomManagerActivity.Mouse, PointToScreen(hoverPoint));
		}
		#endregion


		#region listView_ callbacks and overrides

		protected void listView_Enter(object sender, System.EventArgs e)
		{
			// The button states are refreshed each time the list gains focus.
			UpdateButtonStates();
		}

		#endregion

		#region Interface controlling app actions
		private void selectAllMenuItem_Click(object sender, System.EventArgs e)
		{
			// Every item is marked selected. The list is then invalidated and the status and
			// buttons are refreshed once.
			foreach (SNItem item in listView.Items)
			{
				item.Selected = true;
			}
			listView.Invalidate();
			UpdateSelectedStatus();
			UpdateButtonStates();
		}
		// Support Drag/Drop TreeView into Media Manager. 
		protected virtual void treeView_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// Only a left-button drag starts a drag.
			if((Control.MouseButtons & MouseButtons.Left) == 0)
			{
				return;
			}

			TreeView tv = sender as TreeView;
			if (tv != null && e != null)
			{
				// Selecting the dragged node raises AfterSelect, so the dragged feed also becomes
				// the current outline.
				tv.SelectedNode = e.Item as System.Windows.Forms.TreeNode;
				if (tv.SelectedNode == null)
				{
					return;
				}
				RSS.OpmlOutline opmlOutline = tv.SelectedNode.Tag as RSS.OpmlOutline;
				// Only outlines with an XmlUrl can be dragged, and feed lists are excluded. For
				// example, "feed.xml" can be dragged but "list.opml" cannot.
				if (opmlOutline != null && opmlOutline.XmlUrl != null && (!Path.GetExtension(opmlOutline.XmlUrl).ToLower().Equals(".opml")))
				{
					tv.DoDragDrop(e.Item, DragDropEffects.Copy | DragDropEffects.Move);
				}
			}
		}
		#endregion
	}
}
