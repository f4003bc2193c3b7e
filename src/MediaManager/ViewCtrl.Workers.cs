/*
 * Runs the view's long operations: deleting selected list items or a tree folder, previewing, and
 * driving the background workers that fill the list view (folder scan, search, shuffle) or expand
 * tree branches. Each worker goes through the same cycle. A start method clears the list, pauses
 * the thumbnail zoom manager, hooks the progress and completion handlers and starts the job.
 * Progress refreshes list items, and Completed restores the cursor and thumbnails, then disposes
 * the worker and nulls its field. The Halt methods request a stop, can pump messages and wait,
 * then unhook and dispose the worker. The delete paths lock m_mediaItems.SyncRoot while they edit
 * that shared collection, and they hand the resulting paths to a DeleteFilesWorker.
 */
#region Using Directives

using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Collections;

using MediaManager.GUI;
using MediaManager.Zoomer;

#endregion

namespace MediaManager
{
	public partial class ViewCtrl : System.Windows.Forms.UserControl, MediaManager.Zoomer.IPointToItemMapper
	{
		#region Progress Handlers

		/// <summary>
		/// Collects the selected items, confirms with the user, removes the items from the view and
		/// returns the file and folder paths to delete, with each folder placed after its own
		/// contents. No file is deleted here. It returns an empty array when nothing qualifies or
		/// the user declines at any prompt, and the caller treats that as nothing to do.
		/// </summary>
		protected virtual string[] DeleteSelectedMediaItems()
		{
			// remember current cursor
			Cursor currentCusor = Cursor.Current;
			// set the wait cursor
			Cursor.Current = Cursors.WaitCursor;

			// Filled first with one or more root paths per item, then cleared and refilled with
			// the expanded list at the end.
			ArrayList deletePaths = new ArrayList();

			// scan the listview and find all thats checked
			lock(m_mediaItems.SyncRoot)
			{
				// Only entries that are selected and tagged with a MediaItem holding at least one
				// media file are taken. Entries without such a tag are skipped.
				m_mediaItemsSelected.Clear();
				for(int i=0; i<listView.Items.Count; i++) 
				{
					MediaManager.GUI.SNItem item = listView.Items[i];

					if(item.Tag as MediaItem != null && ((MediaItem)item.Tag).MediaFiles.Count >= 1)
						if(item.Selected)
							m_mediaItemsSelected.Add((MediaItem)item.Tag);
				}
			}
			if(m_mediaItemsSelected.Count > 0)
			{
				//now look to see if there are any selected mediaItems that are currently in the job queue
				//to be transfered to the device
				//If so then ask the user if they want to proceed with the deletion
				bool	transfersPending = false;
				// The counts choose the confirmation text later, and the read-only flag adds an
				// extra prompt.
				bool	readOnlyFilePresent = false;
				int	nSelectedFolders = 0;
				bool	oneSelectedNotFolder = false;

				lock(m_mediaItems.SyncRoot)
				{
					foreach(MediaItem item in m_mediaItemsSelected)
					{
						if(item is MediaItemFolder)
							nSelectedFolders++;
						else
							oneSelectedNotFolder = true;

						foreach(MediaFile mediaFile in item.MediaFiles)
						{
							// One queued file is enough to warn, and the break moves on to the
							// next item. Later items are still scanned, so the folder counts stay
							// complete.
							if(MainForm.Current.JobQueueCtrl.IsSourceFileInAnyJobQueue(mediaFile))
							{
								transfersPending = true;
								break;
							}
							// Read-only status is only checked for source files that exist on
							// disk. Empty or missing paths are ignored.
							if(!string.IsNullOrEmpty(mediaFile.SrcFilePath) && File.Exists(mediaFile.SrcFilePath))
							{
								FileInfo fileInfo = new FileInfo(mediaFile.SrcFilePath);
								if(fileInfo.IsReadOnly)
									readOnlyFilePresent = true;
							}
						}
					}
				}

				// The normal cursor is restored before any dialog so the prompts don't show the
				// wait cursor.
				Cursor.Current = currentCusor;

				// The queued-transfer warning defaults to No (button2). Any answer other than Yes
				// cancels the whole delete.
				if(transfersPending && MediaManager.Dialogs.SNMessageBoxResult.Yes != MediaManager.Dialogs.SNMessageBox.Show(this,
					ResourceMgr.Main.Localized("SomeOfTheseFilesAreQueuedForTransferAreYouSureYouWantToDeleteThem"),
					Application.ProductName,
					MediaManager.Dialogs.SNMessageBoxButtons.YesNo, 
					MediaManager.Dialogs.SNMessageBoxIcon.Hand,
					MediaManager.Dialogs.SNMessageBoxDefaultButton.button2))
				{
					return new string[0];
				}

				if(readOnlyFilePresent)
				{
					// A false result from FindAndAskAboutReadOnlyFiles cancels the delete with an
					// empty result.
					if(!FindAndAskAboutReadOnlyFiles())
						return new string[0];
				}

				string msg;
				// Message choice, for example: two folders plus one file gives the mixed
				// files-and-folders text, exactly one folder alone gives the single-folder text,
				// three folders give the multiple-folder text, and files only give the plain files
				// text.
				if(oneSelectedNotFolder && nSelectedFolders > 0)
				{
					msg = ResourceMgr.Main.Localized("AreYouSureYouWishToDeleteTheseFilesAndFolders");
				}
				else if(nSelectedFolders == 1)
				{
					msg = ResourceMgr.Main.Localized("AreYouSureYouWishToDeleteTheContentsOfThisFolderAndAllSubfolders");
				}
				else if(nSelectedFolders > 1)
				{
					msg = ResourceMgr.Main.Localized("AreYouSureYouWishToDeleteTheContentsOfMultipleFolderAndAllSubfolders");
				}
				else
				{
					msg = ResourceMgr.Main.Localized("AreYouSureYouWishToDeleteTheseFiles");
				}

				//ask the user if they really want to delete the files
				if(MediaManager.Dialogs.SNMessageBoxResult.Yes != MediaManager.Dialogs.SNMessageBox.Show(this,
					msg,
					Application.ProductName, 
					MediaManager.Dialogs.SNMessageBoxButtons.YesNo, 
					MediaManager.Dialogs.SNMessageBoxIcon.Exclamation,
					MediaManager.Dialogs.SNMessageBoxDefaultButton.button2))
				{
					return new string[0];
				}

				// The wait cursor comes back for the removal phase, and the main form repaints so
				// the closed dialog leaves no trace.
				Cursor.Current = Cursors.WaitCursor;
				MainForm.Current.Update();

				lock(m_mediaItems.SyncRoot)
				{
					foreach(MediaItem item in m_mediaItemsSelected)
					{
						// Games and game saves add the whole folder that holds the item's source
						// file, not just the file.
						if(item is MediaItemGameSave || item is MediaItemGame)
						{
							string saveFolder = Path.GetDirectoryName(item.SrcFilePath);
							deletePaths.Add(saveFolder);
						}
						else if(item.MediaType == EMediaType.EMediaType_Text)
						{
							// also here we need to delete the associated Data Folder
							deletePaths.Add(item.SrcFilePath);
							// A text document owns a sibling folder named after it with a _files
							// suffix. For example, C:\Docs\Report.htm pairs with
							// C:\Docs\Report_files, which is added only if it exists.
							string baseName = Path.GetFileNameWithoutExtension(item.SrcFilePath)+"_files";
							string textFilesFolder = Path.Combine(Path.GetDirectoryName(item.SrcFilePath), baseName);
							if(Directory.Exists(textFilesFolder))
							{
								deletePaths.Add(textFilesFolder);
							}

							// While a device is connected, removing any text document other than
							// the bookmark file or the index file regenerates the text index under
							// DestPath. Each index file is then copied to the matching path built
							// by CreateDstFilePathFromSrc, and missing folders are created.
							if(MainForm.Current.IsDeviceConnected &&
								!Path.GetFileName(item.SrcFilePath).Equals(MediaItemBookmark.BookmarkFileName) &&
								!Path.GetFileName(item.SrcFilePath).Equals(MediaItemText.IndexFileName))
							{
								// regenerate the index files and copy them over
								string docRootFolder = Path.Combine(DestPath, AppState.State.TextFolder);
								string[] indexFilePaths = MediaItemText.GenerateIndexOfTextDocs(docRootFolder, false);
								foreach(string indexFilePath in indexFilePaths)
								{
									string dstDocPath = CreateDstFilePathFromSrc(indexFilePath, DestPath, SourcePath);
									try
									{
										string dstDir = Path.GetDirectoryName(dstDocPath);
										if(!Directory.Exists(dstDir))
										{
											Directory.CreateDirectory(dstDir);
										}
										CopyFileAndTimeStamps(indexFilePath, dstDocPath, true);
									}
									catch (Exception ex)
									{
										// A failed copy is only logged, so one bad index file
										// stops neither the other copies nor the delete.
										m_log.Error(ex.Message);
									}
								}
							}
						}
						else if(item is MediaItemBookmark)
						{
							// A bookmark stored as its own .url file (extension compared
							// case-insensitively) is deleted as a file. Otherwise the bookmark is
							// an entry in the shared bookmarks HTML file.
							if (item.MediaFiles.Default.SrcFilePath != null && item.MediaFiles.Default.SrcFilePath != string.Empty &&
								item.MediaFiles.Default.FileExtension != null && item.MediaFiles.Default.FileExtension != string.Empty &&
								item.MediaFiles.Default.FileExtension.ToLower().Equals(".url"))
							{
								deletePaths.Add(item.SrcFilePath);
							}
							else
							{
								// A bookmark with no URL adds no path and is only removed from the
								// view.
								if(item.MediaFiles.Default.URL != null && item.MediaFiles.Default.URL != string.Empty)
								{
									// we need to modify the html file
									string srcPath = Path.Combine(SourcePath, AppState.State.BookmarkFolder);
									srcPath = Path.Combine(srcPath, MediaItemBookmark.BookmarkFileName);
			
									// The HTML is parsed into a collection and the entry whose ID
									// matches the URL is removed. The file is rewritten only when
									// a match was found.
									MediaItemCollection collection = new MediaItemCollection();
									MediaItemBookmark.ParseBookmarksHTML(srcPath, ref collection);
									int idx = collection.FindByID(item.MediaFiles.Default.URL);
									if(idx >= 0)
									{
										collection.RemoveAt(idx);
										MediaItemBookmark.SaveBookmarksHTML(srcPath, ref collection);
									}

									// When the view shows the shadow path, the device has to
									// follow. The edited HTML is copied over if the device is
									// connected; otherwise a delete for this URL is queued on the
									// device sync queue.
									if (SourcePath == MainForm.Current.ShadowPath)
									{
										if(MainForm.Current.IsDeviceConnected)
										{
											string dstPath = Path.Combine(MainForm.Current.DevicePathRoot, AppState.State.BookmarkFolder);
											if(!Directory.Exists(dstPath))
											{
												Directory.CreateDirectory(dstPath);
											}
											dstPath = Path.Combine(dstPath, MediaItemBookmark.BookmarkFileName);
											CopyFileAndTimeStamps(srcPath, dstPath, true);
										}
										else
										{
											DeviceSyncQueueDelete(item.MediaFiles.Default.URL);
										}
									}
								}
							}
						}
						else
						{
							// Any other item contributes the source path of every one of its media
							// files.
							foreach(MediaFile mediaFile in item.MediaFiles)
								deletePaths.Add(mediaFile.SrcFilePath);
						}

						// Each removal from the list is followed at once by break, so the
						// enumeration never continues over the changed collection.
						foreach(MediaManager.GUI.SNItem snItem in listView.Items)
						{
							if(snItem.Tag == item)
							{
								listView.Items.Remove(snItem);
								break;
							}
						}
						// The item leaves the shared collection and is disposed, so it must not be
						// used after this point.
						m_mediaItems.Remove(item);
						item.Dispose();
					}
					m_mediaItemsSelected.Clear();
				}

				UpdateListView();
				this.Refresh();
			}

			// Expands the roots so that a folder's files, found by FindAllFilesInFolder, come
			// before the folder itself. For roots [a.mp3, D], where D holds x and y, the result is
			// a.mp3, then D's files, then D. Each folder is therefore already emptied by the time
			// its own entry is reached.
			string[] deletePathRoots = (string[])deletePaths.ToArray(typeof(string));
			deletePaths.Clear();

			long folderFileCount = 0;
			foreach(string path in deletePathRoots)
			{
				// this is a bit tricky since we don't want subsequent files
				// and folders ending up at the back of the list after a folder is encountered

				if(Directory.Exists(path))
				{
					// this path is a folder - add it after its contents in the delete array
					FindAllFilesInFolder(path, ref deletePaths, ref folderFileCount);
					deletePaths.Add(path);
				}
				else
				{
					deletePaths.Add(path);
				}
			}
			deletePathRoots = (string[])deletePaths.ToArray(typeof(string));

			Cursor.Current = currentCusor;
			return deletePathRoots;
		}

		/// <summary>
		/// Deletes the folder or folders behind the selected tree node. It confirms with the user,
		/// empties the whole list view and returns the folder paths themselves, not expanded into
		/// their contents. It returns an empty array when no folder is selected or the user
		/// declines.
		/// </summary>
		protected virtual string[] DeleteSelectedTreeNode()
		{
			// remember current cursor
			Cursor currentCusor = Cursor.Current;
			// set the wait cursor
			Cursor.Current = Cursors.WaitCursor;

			ArrayList deletePaths = new ArrayList();

			string path = SelectedTreeNodeFolderPath();
			if(path != null)
			{
				// sometimes the path has multiple sub-paths separated by
				// the concatPathSepChar

				string[] paths = path.Split(AppConsts.ConcatPathSepChar);

				bool atLeastOnePath = false;
				bool subFoldersExist = false;

				// The first exception, for instance from listing a folder that doesn't exist, ends
				// the scan. The empty catch keeps whatever flags were set before that point.
				try
				{
					foreach(string pathSplit in paths)
					{
						if(Directory.GetDirectories(pathSplit).Length > 0)
						{
							subFoldersExist = true;
						}

						if(Directory.Exists(pathSplit))
						{
							atLeastOnePath = true;
						}
					}
				}
				catch
				{
				}
				Cursor.Current = currentCusor;

				// Either flag selects the folder-and-subfolders prompt; otherwise the plain files
				// prompt is shown. Both prompts default to No.
				if(subFoldersExist || atLeastOnePath)
				{
					// ask the user if they really want to delete the folder and all its contents
					if(MediaManager.Dialogs.SNMessageBoxResult.Yes != MediaManager.Dialogs.SNMessageBox.Show(this,
						ResourceMgr.Main.Localized("AreYouSureYouWishToDeleteTheContentsOfThisFolderAndAllSubfolders"),
						Application.ProductName, 
						MediaManager.Dialogs.SNMessageBoxButtons.YesNo, 
						MediaManager.Dialogs.SNMessageBoxIcon.Exclamation,
						MediaManager.Dialogs.SNMessageBoxDefaultButton.button2))
					{
						return new string[0];
					}
				}
				else
				{
					// ask the user if they really want to delete the files
					if(MediaManager.Dialogs.SNMessageBoxResult.Yes != MediaManager.Dialogs.SNMessageBox.Show(this,
						ResourceMgr.Main.Localized("AreYouSureYouWishToDeleteTheseFiles"),
						Application.ProductName, 
						MediaManager.Dialogs.SNMessageBoxButtons.YesNo, 
						MediaManager.Dialogs.SNMessageBoxIcon.Exclamation,
						MediaManager.Dialogs.SNMessageBoxDefaultButton.button2))
					{
						return new string[0];
					}
				}

				MainForm.Current.Update();
				Cursor.Current = Cursors.WaitCursor;

				lock(m_mediaItems.SyncRoot)
				{
					m_mediaItemsSelected.Clear();

					// Every split path is returned, including any that no longer exists.
					foreach(string pathSplit in paths)
					{
						deletePaths.Add(pathSplit);
					}

					if(atLeastOnePath)
					{
						// Items are removed from the end backwards, so removing one does not shift
						// the indexes still to be visited. Each one is also taken out of the list
						// view and disposed.
						for(int i=m_mediaItems.Count-1; i>=0; i--)
						{
							MediaItem item = m_mediaItems[i];
							foreach(MediaManager.GUI.SNItem snItem in listView.Items)
							{
								if(snItem.Tag == item)
								{
									listView.Items.Remove(snItem);
									break;
								}
							}
							m_mediaItems.Remove(item);
							item.Dispose();
						}						
					}

					// Both collections are cleared in every case, so the view is left empty even
					// when no path existed.
					listView.Items.Clear();
					m_mediaItems.Clear();
				}

				UpdateListView();
			}
			this.Refresh();

			string[] deletePathRoots = (string[])deletePaths.ToArray(typeof(string));

			Cursor.Current = currentCusor;
			return deletePathRoots;
		}


		/// <summary>
		/// Runs a delete: gathers paths, halts the workers, then deletes on a DeleteFilesWorker
		/// behind a modal progress dialog. With no paths it only returns focus to the list.
		/// </summary>
		protected virtual void deleteItemButton_Click(object sender, System.EventArgs e)
		{
			string[] deletePaths = DeleteSelectedMediaItems();
			if(deletePaths.Length < 1)
			{
				// nothing to delete, set focus back to tab order first item
				listView.Focus();
				return;
			}

			HaltWorkersAndWaitForCompletion();

			//create a DeleteFilesWorker and display the progress dialog
			DeleteFilesWorker deleteFilesWorker = new DeleteFilesWorker(this.Name,
				this, deletePaths, MainForm.Current.Handle);

			if(deleteFilesWorker != null)
			{
				try
				{
					// Watch events are switched off during the delete and then set back to their
					// earlier state, not simply turned on.
					bool res = GetWatchEventsEnabled();
					SetWatchEventsEnabled(false);

					m_modalProgressDlg = new JobProgressDlg(deleteFilesWorker);

					m_modalProgressDlg.TitleText = ResourceMgr.Main.Localized("DeleteFiles");
					m_modalProgressDlg.MessageText = ResourceMgr.Main.Localized("DeletingFilesAndFolders");

					// visible change event is the only way to detect
					// when progress dialog has finished/completed
					m_modalProgressDlg.VisibleChanged +=new EventHandler(m_modalProgressDlg_VisibleChanged);

					// ShowDialog blocks until the progress dialog closes, so the cleanup after it
					// runs only once the delete worker's dialog is gone.
					m_modalProgressDlg.ShowDialog(MainForm.Current);

					m_modalProgressDlg.Dispose();
					m_modalProgressDlg = null;

					deleteFilesWorker.Dispose();

					SetWatchEventsEnabled(res);

					MainForm.Current.Update();
				}
				catch(FileNotFoundException)
				{}

				// update our states twice in case things are still running
				UpdateStateTimeout(true, 500);
			}
		}	
	
		/// <summary>
		/// Previews the selection, all together through the main form's player when possible.
		/// Otherwise it previews item by item until one preview succeeds.
		/// </summary>
		protected virtual void previewButton_Click(object sender, System.EventArgs e)
		{
			if(!previewButton.Enabled)
			{
				return;
			}

			// Holding Control makes this false, which forces item-by-item preview.
			bool PreviewAll = (ModifierKeys & Keys.Control) == 0;

			UpdateSelectedStatus();

			foreach(MediaItem item in m_mediaItemsSelected)
			{
				// special case for bookmarks because we need to create new process to start
				if(item is MediaItemBookmark || item.Opaque || item is MediaItemText)
				{
					// Opaque items and text documents, like bookmarks, can't join combined
					// playback. Any of them in the selection forces item-by-item preview.
					PreviewAll = false;
					break;
				}
			}

			if(PreviewAll)
			{
				// If combined playback returns false, the flag turns false and the loop below runs
				// as a fallback.
				PreviewAll = MainForm.Current.PlayMediaItems(m_mediaItemsSelected, true);
			}
			if(!PreviewAll)
			{
				for(int i=0;i<m_mediaItemsSelected.Count; i++)
				{
					MediaItem mediaItem = m_mediaItemsSelected[i];
					// Stops at the first preview that succeeds. For example, if items 0 and 1 fail
					// and item 2 succeeds, item 3 onward is not tried.
					if(PreviewItem(mediaItem))
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Worker callbacks can arrive after the control is disposed, so this handler and the other
		/// handlers return at once in that case.
		/// </summary>
		protected virtual void AddItemWorker_Progress(IJob job)
		{
			if(IsDisposed)
			{
				return;
			}

			// update the UI
			UpdateListViewItems();
			Cursor = Cursors.AppStarting;
		}

		/// <summary>
		/// Finishes a folder scan. It restores the cursor and logs the first folder and elapsed
		/// time when info logging is on. It refreshes the list and buttons and lets thumbnail
		/// zooming resume only if thumbs are shown. Last, it disposes the worker and clears the
		/// field.
		/// </summary>
		protected virtual void AddItemWorker_Completed(IJob job)
		{
			if(IsDisposed)
			{
				return;
			}

			Cursor = Cursors.Default;
			if(m_log.IsInfoEnabled)
			{
				if(m_addMediaItemWorker != null)
				{
					m_log.Info(string.Format("ListView populate: '{0}' {1} sec.",
							m_addMediaItemWorker.FolderPaths[0],
							m_addMediaItemWorker.ElapsedTime.TotalSeconds));
				}
			}
			UpdateListView();
			UpdateButtonStates();

			listView.Text = ListViewMessage;
			listView.Refresh();

			if(m_thumbZoomManager != null)
			{
				m_thumbZoomManager.PreventManagingFromStarting = !ShowThumbs;
			}

			if(m_addMediaItemWorker != null)
			{
				m_addMediaItemWorker.Dispose();
				m_addMediaItemWorker = null;
			}
		}

		/// <summary>
		/// Stops the folder-scan worker. With waitForCompletion, pending messages are pumped first.
		/// The field is checked again after that, because the pumped messages may run
		/// AddItemWorker_Completed, which disposes the worker and sets the field to null.
		/// </summary>
		protected void HaltAddMediaItemWorker(bool waitForCompletion)
		{
			if(m_addMediaItemWorker != null)
			{
				m_addMediaItemWorker.RequestHalt();
				if(waitForCompletion)
				{
					Application.DoEvents();
					if(m_addMediaItemWorker != null)
					{
						m_addMediaItemWorker.WaitForCompletion();
					}
				}
				// Handlers are unhooked before disposal, so a late callback from this worker no
				// longer reaches the view.
				if(m_addMediaItemWorker != null)
				{
					m_addMediaItemWorker.ProgressHandler -= new JobProgressHandler(AddItemWorker_Progress);
					m_addMediaItemWorker.CompleteHandler -= new JobCompleteHandler(AddItemWorker_Completed);
					m_addMediaItemWorker.Dispose();
					m_addMediaItemWorker = null;
				}
			}
		}

		/// <summary>
		/// Starts a background scan of the given folders for the given extensions, filling the
		/// shared m_mediaItems. Until AddItemWorker_Completed runs, the list stays empty and shows
		/// the updating text.
		/// </summary>
		protected virtual void AddMediaItems(string[] folderPaths, string[] fileExts, Type targetType, bool recurseIntoFolders)
		{
			m_addMediaItemWorker = new AddMediaItemWorker(folderPaths, 
				fileExts, m_mediaItems, targetType, recurseIntoFolders);

			Cursor = Cursors.AppStarting;
			listView.Items.Clear();
			listView.Text = ResourceMgr.Main.Localized("_Updating_");
			selectedItemsInfoLabel.Text = ResourceMgr.Main.Localized("_Updating_");
			// Thumbnail zooming is stopped and held off while the list is rebuilt. The completion
			// handler releases it.
			if(m_thumbZoomManager != null)
			{
				m_thumbZoomManager.PreventManagingFromStarting = true;
				m_thumbZoomManager.StopAnyZoomerActivity();
			}
			// The context and handlers are set before Start, so no progress or completion event is
			// missed.
			m_addMediaItemWorker.DelegateContext = this;
			m_addMediaItemWorker.ProgressHandler += new JobProgressHandler(AddItemWorker_Progress);
			m_addMediaItemWorker.CompleteHandler += new JobCompleteHandler(AddItemWorker_Completed);
			m_addMediaItemWorker.Start();
		}
		#endregion

		#region TreeViewBranchExpandWorker Delegates

		protected virtual void TreeViewBranchExpandWorker_Progress(IJob job)
		{
			if(IsDisposed)
			{
				return;
			}

			Cursor = Cursors.AppStarting;
		}

		/// <summary>
		/// Resets the cursor, repaints the tree, then disposes the expand worker and clears its
		/// field.
		/// </summary>
		protected virtual void TreeViewBranchExpandWorker_Completed(IJob job)
		{
			if(IsDisposed)
			{
				return;
			}
			Cursor = Cursors.Default;
			treeView.Update();

			if(m_treeViewBranchExpandWorker != null)
			{
				m_treeViewBranchExpandWorker.Dispose();
				m_treeViewBranchExpandWorker = null;
			}
		}


		/// <summary>
		/// Same halt sequence as the folder-scan worker, applied to the tree-branch expand worker.
		/// </summary>
		protected void HaltTreeViewBranchExpandWorker(bool waitForCompletion)
		{
			if(m_treeViewBranchExpandWorker != null)
			{
				m_treeViewBranchExpandWorker.RequestHalt();
				if(waitForCompletion)
				{
					Application.DoEvents();
					if(m_treeViewBranchExpandWorker != null)
					{
						m_treeViewBranchExpandWorker.WaitForCompletion();
					}
				}
				if(m_treeViewBranchExpandWorker != null)
				{
					m_treeViewBranchExpandWorker.ProgressHandler -= new JobProgressHandler(TreeViewBranchExpandWorker_Progress);
					m_treeViewBranchExpandWorker.CompleteHandler -= new JobCompleteHandler(TreeViewBranchExpandWorker_Completed);
					m_treeViewBranchExpandWorker.Dispose();
					m_treeViewBranchExpandWorker = null;
				}
			}
		}

		protected void StartTreeViewBranchExpandWorker(SNTreeView tv, TreeNode branchNode, string nodePaths, 
			bool displayPlaylists, bool forceClear)
		{
			// Any running expand is halted without waiting and then replaced, so only the newest
			// branch request keeps handlers hooked.
			if(m_treeViewBranchExpandWorker != null)
			{
				HaltTreeViewBranchExpandWorker(false);
			}
			m_treeViewBranchExpandWorker = new TreeViewBranchExpandWorker(this, ref tv, branchNode, nodePaths, 
				displayPlaylists, forceClear);

			Cursor = Cursors.AppStarting;
			treeView.Update();
			m_treeViewBranchExpandWorker.DelegateContext = this;
			m_treeViewBranchExpandWorker.ProgressHandler += new JobProgressHandler(TreeViewBranchExpandWorker_Progress);
			m_treeViewBranchExpandWorker.CompleteHandler += new JobCompleteHandler(TreeViewBranchExpandWorker_Completed);
			m_treeViewBranchExpandWorker.Start();
		}
		#endregion

		#region SearchWorker Delegates

		protected virtual void SearchWorker_Progress(IJob job)
		{
			if(IsDisposed)
			{
				return;
			}

			// update the UI
			UpdateListViewItems();
			selectedItemsInfoLabel.Text = ResourceMgr.Main.Localized("_Updating_");
			selectedItemsInfoLabel.Update();
			Cursor = Cursors.AppStarting;
		}

		/// <summary>
		/// Finishes a search. It logs the search string and time, refreshes the items and selects
		/// every result, so the buttons then act on all matches. Last, it applies ShowThumbs to
		/// thumbnail zooming and disposes the worker.
		/// </summary>
		protected virtual void SearchWorker_Completed(IJob job)
		{
			if(IsDisposed)
			{
				return;
			}

			if(m_log.IsInfoEnabled)
			{
				if(m_searchWorker != null)
				{
					m_log.Info(string.Format("ListView populate: '{0}' {1} sec.",
						m_searchWorker.SearchString,
						m_searchWorker.ElapsedTime.TotalSeconds));
				}
			}
			Cursor = Cursors.Default;

			// set the title
			listView.Text = ListViewMessage;
			
			// Items are refreshed before the select-all, so entries added since the last progress
			// step are selected too.
			UpdateListViewItems();
			// select all of them
			foreach(MediaManager.GUI.SNItem snItem in listView.Items)
			{
				snItem.Selected = true;
			}
			UpdateListView();
			UpdateButtonStates();

			if(m_thumbZoomManager != null)
			{
				m_thumbZoomManager.PreventManagingFromStarting = !ShowThumbs;
			}
			if(m_searchWorker != null)
			{
				m_searchWorker.Dispose();
				m_searchWorker = null;
			}
		}
	
		/// <summary>
		/// Same halt sequence as the other workers, applied to the search worker.
		/// </summary>
		protected void HaltSearchWorker(bool waitForCompletion)
		{
			if(m_searchWorker != null)
			{
				m_searchWorker.RequestHalt();
				if(waitForCompletion)
				{
					Application.DoEvents();
					if(m_searchWorker != null)
					{
						m_searchWorker.WaitForCompletion();
					}
				}
				if(m_searchWorker != null)
				{
					m_searchWorker.ProgressHandler -= new JobProgressHandler(SearchWorker_Progress);
					m_searchWorker.CompleteHandler -= new JobCompleteHandler(SearchWorker_Completed);
					m_searchWorker.Dispose();
					m_searchWorker = null;
				}
			}
		}

		protected void SearchForMediaItems(string searchString, Type targetType)
		{
			// The shared collection is emptied first because the search worker receives
			// m_mediaItems and fills it with the matches.
			m_mediaItems.Clear();

			m_searchWorker = new SearchWorker(searchString, m_mediaItems, targetType);
			Cursor = Cursors.AppStarting;
			listView.Items.Clear();
			listView.Text = ResourceMgr.Main.Localized("_Updating_");
			listView.Update();
			selectedItemsInfoLabel.Text = ResourceMgr.Main.Localized("_Updating_");
			if(m_thumbZoomManager != null)
			{
				m_thumbZoomManager.PreventManagingFromStarting = true;
				m_thumbZoomManager.StopAnyZoomerActivity();
			}
			m_searchWorker.DelegateContext = this;
			m_searchWorker.ProgressHandler += new JobProgressHandler(SearchWorker_Progress);
			m_searchWorker.CompleteHandler += new JobCompleteHandler(SearchWorker_Completed);
			m_searchWorker.Start();
		}
		#endregion

		#region ShuffleWorker Delegates

		protected virtual void ShuffleWorker_Progress(IJob job)
		{
			if(IsDisposed)
			{
				return;
			}

			// update the UI
			UpdateListViewItems();
			selectedItemsInfoLabel.Text = ResourceMgr.Main.Localized("_Updating_");
			selectedItemsInfoLabel.Update();
			Cursor = Cursors.AppStarting;
		}

		/// <summary>
		/// Mirrors SearchWorker_Completed, except that it logs the total file count and elapsed
		/// time, and then selects all shuffled items.
		/// </summary>
		protected virtual void ShuffleWorker_Completed(IJob job)
		{
			if(IsDisposed)
			{
				return;
			}

			if(m_log.IsInfoEnabled)
			{
				if(m_shuffleWorker != null)
				{
					m_log.Info(string.Format("shuffle: {0} {1} sec.",
						m_shuffleWorker.TotalFileCount,
						m_shuffleWorker.ElapsedTime.TotalSeconds));
				}
			}
			Cursor = Cursors.Default;

			// set the title
			listView.Text = ListViewMessage;
			
			UpdateListViewItems();
			// select all of them
			foreach(MediaManager.GUI.SNItem snItem in listView.Items)
			{
				snItem.Selected = true;
			}
			UpdateListView();
			UpdateButtonStates();

			if(m_thumbZoomManager != null)
			{
				m_thumbZoomManager.PreventManagingFromStarting = !ShowThumbs;
			}
			if(m_shuffleWorker != null)
			{
				m_shuffleWorker.Dispose();
				m_shuffleWorker = null;
			}
		}
	
		protected void HaltShuffleWorker(bool waitForCompletion)
		{
			if(m_shuffleWorker != null)
			{
				m_shuffleWorker.RequestHalt();
				if(waitForCompletion)
				{
					Application.DoEvents();
					if(m_shuffleWorker != null)
					{
						m_shuffleWorker.WaitForCompletion();
					}
				}
				if(m_shuffleWorker != null)
				{
					m_shuffleWorker.ProgressHandler -= new JobProgressHandler(ShuffleWorker_Progress);
					m_shuffleWorker.CompleteHandler -= new JobCompleteHandler(ShuffleWorker_Completed);
					m_shuffleWorker.Dispose();
					m_shuffleWorker = null;
				}
			}
		}

		/// <summary>
		/// Builds a shuffle into the shared collection behind a modal progress dialog. The call
		/// blocks until that dialog closes.
		/// </summary>
		protected void ShuffleMediaItems(int seed, Type targetType, EShuffleType shuffleType)
		{
			if(m_shuffleWorker != null)
			{
				//if it's not null, then the current shuffle is still running
				//so don't allow the user to do anything to make the selection change, making 
				//us end up with two shuffle worker instances for example.
				return;
			}
			// The shuffle type and target type, the node selected before the shuffle, the device
			// free space and the template bit rate all go to the worker.
			m_shuffleWorker = new ShuffleWorker(seed, this, ref treeView, m_nodeSelectedPriorToShuffle, 
				m_mediaItems, targetType, shuffleType,
				MainForm.Current.DeviceFreeSpace, TemplateBitRate);

			Cursor = Cursors.AppStarting;
			listView.Items.Clear();
			listView.Text = ResourceMgr.Main.Localized("_Updating_");
			listView.Update();
			selectedItemsInfoLabel.Text = ResourceMgr.Main.Localized("_Updating_");
			if(m_thumbZoomManager != null)
			{
				m_thumbZoomManager.PreventManagingFromStarting = true;
				m_thumbZoomManager.StopAnyZoomerActivity();
			}
			m_shuffleWorker.DelegateContext = this;
			m_shuffleWorker.ProgressHandler += 
				new JobProgressHandler(ShuffleWorker_Progress);
			m_shuffleWorker.CompleteHandler += 
				new JobCompleteHandler(ShuffleWorker_Completed);

			m_modalProgressDlg = new JobProgressDlg(m_shuffleWorker);
			Rectangle bounds = m_modalProgressDlg.Bounds;
			// The dialog is widened to at least two thirds of the main form. With a 1200-pixel
			// form and a 500-pixel dialog the width becomes 800; a dialog already wider keeps its
			// width.
			bounds.Width = Math.Max(MainForm.Current.Width*2/3, bounds.Width);
			m_modalProgressDlg.Bounds = bounds;
			m_modalProgressDlg.CancelText = ResourceMgr.Main.Localized("Cancel");
			m_modalProgressDlg.TitleText = ResourceMgr.Main.Localized("CreatingShuffle");
			m_modalProgressDlg.MessageText = ResourceMgr.Main.Localized("CreatingRandomShuffleOfYourMediaFiles");
			m_modalProgressDlg.ShowDialog(MainForm.Current);

			m_modalProgressDlg.Dispose();
			m_modalProgressDlg = null;

			MainForm.Current.Update();
		}
		#endregion

		#region Utility Functions

		/// <summary>
		/// Tells the running workers to halt their jobs
		/// </summary>
		protected void HaltWorkers()
		{
			//At any time we only want one AddMediaItemWorker job running to avoid thrashing
			//and optimize the speed of updating the thumbnails and other info. When
			//the user changes the TreeView selection we need to cancel the old one
			//and start a new one at that time.
			try
			{
				// Only requests a halt of the add, search and shuffle workers, without waiting.
				// The tree-expand worker is left alone. Any exception is logged, so halting never
				// throws to the caller.
				HaltAddMediaItemWorker(false);
				HaltSearchWorker(false);
				HaltShuffleWorker(false);
			}
			catch(Exception e)
			{
				m_log.Error(e.Message);
			}
		}


		#endregion Utility Functions
	}
}
