/*
 * Handles dragging and dropping media into and out of the browser control, plus the tree, list,
 * visibility and layout events around it. Dragging out of the list or tree packs file paths, or a
 * generated playlist file, into a FileDrop data object. Dragging in is judged by
 * ViewCtrl_DragEnter and ViewCtrl_DragOver. ViewCtrl_DragDrop then trims the dropped files to the
 * free space and hands them to the device shadow control, or passes feed media to the feed view.
 * Selecting a tree node goes through SetSourceFolderPath, which halts workers and then searches or
 * reloads items. Hiding the control stops the zoomer and workers and sets m_needUpdateOnVisible so
 * that showing it again schedules a refresh.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MediaManager.Dialogs;
using MediaManager.GUI;
using MediaManager.Zoomer;

namespace MediaManager
{
	public partial class ViewCtrl : UserControl, IPointToItemMapper
	{
		/// <summary>
		/// Bit values of DragEventArgs.KeyState: 4 is Shift, 8 is Ctrl and 32 is Alt.
		/// </summary>
		private const int KeyStateShift = 4;
		private const int KeyStateCtrl = 8;
		private const int KeyStateAlt = 32;

		#region Methods

		/// <summary>
		/// Starts a copy-only file drag of the list's selected items. It runs only while the left
		/// mouse button is down.
		/// </summary>
		protected virtual void DoListViewDragStart()
		{
			if ((MouseButtons & MouseButtons.Left) != MouseButtons.Left)
			{
				return;
			}

			if (listView.SelectedItems.Count > 0)
			{
				Cursor tmpCursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
				long totalBytes;
				// The wait cursor covers collecting the paths and the drag itself, because
				// DoDragDrop does not return until the drop ends or is cancelled.
				string[] paths = GetFilePathsToTransfer(true, long.MaxValue, out totalBytes, true);
				if (paths.Length > 0)
				{
					DataObject dataObj = new DataObject(DataFormats.FileDrop, paths);
					listView.DoDragDrop(dataObj, DragDropEffects.Copy);
				}
				Cursor.Current = tmpCursor;
			}
		}

		protected virtual void listView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			DoListViewDragStart();
		}

		/// <summary>
		/// Selects the dragged node first, so that code reading the tree's selection sees the node
		/// being dragged. It then builds the paths for a copy drag.
		/// </summary>
		protected virtual void treeView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			if ((MouseButtons & MouseButtons.Left) != MouseButtons.Left)
			{
				return;
			}

			TreeNode node = e.Item as TreeNode;
			SNTreeView tree = sender as SNTreeView;
			// A disabled tree, or a sender that is not an SNTreeView, ends the drag before
			// anything is collected.
			if (tree != null && tree.Enabled)
			{
				tree.SelectedNode = node;
			}
			else
			{
				return;
			}

			ArrayList validPaths = new ArrayList();
			long spaceOnDest = (long)GetSpaceOnDest(DestPath);
			long totalBytes = 0;
			string folderPath = node.Tag as string;
			string[] paths = null;
			Cursor tmpCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			if (folderPath != null)
			{
				// Search and shuffle result nodes have no folder of their own, so the drag carries
				// a single playlist file built from the selected items.
				if (folderPath.Equals(SearchResultsTag) || folderPath.Equals(ShuffleResultsTag))
				{
					string playlistName;
					if (treeView.SelectedNode == m_shuffleNode)
					{
						playlistName = m_shuffleTypeString;
						// For the shuffle node, m_mediaItems is sorted under its lock before the
						// playlist is built, so other threads locking the list do not see it
						// mid-sort.
						lock (m_mediaItems)
						{
							m_mediaItems.Sort(new MediaItemIDHashCompare());
						}
					}
					else
					{
						playlistName = string.Format(ResourceMgr.Main.Localized("SearchPlaylist_0"), m_searchString);
					}
					paths = new string[] { CreatePlaylistFromSelectedItems(playlistName, true, true, spaceOnDest, out totalBytes) };
				}
				else
				{
					// A tag can join several paths with ConcatPathSepChar. Paths under the shadow
					// folder are mapped to their device path before the existence checks.
					string[] splitPaths = folderPath.Split(new char[] { AppConsts.ConcatPathSepChar });
					foreach (string path in splitPaths)
					{
						string modPath = path;
						if (path.StartsWith(MainForm.CurrentDevice.ShadowPath, StringComparison.OrdinalIgnoreCase))
						{
							modPath = MainForm.CurrentDevice.ConvertShadowPathToDevicePath(path);
						}
						if (MainForm.CurrentDevice.DirectoryExists(modPath))
						{
							ArrayList folderFiles = new ArrayList();
							validPaths.Add(modPath);
							// The first existing folder is added as a single path and ends the
							// loop; the file list it collects is thrown away, and only totalBytes
							// is kept. Existing files before that folder are also kept.
							FindAllFilesInFolder(modPath, ref folderFiles, ref totalBytes);
							break;
						}
						if (MainForm.CurrentDevice.FileExists(modPath))
						{
							validPaths.Add(modPath);
							totalBytes += FileLength(modPath);
						}
					}
					paths = (string[])validPaths.ToArray(typeof(string));
				}
			}

			if (paths != null && paths.Length > 0)
			{
				DataObject dataObj = new DataObject(DataFormats.FileDrop, paths);
				tree.DoDragDrop(dataObj, DragDropEffects.Copy);
			}
			Cursor.Current = tmpCursor;
		}

		/// <summary>
		/// Asks about each selected item that has a read-only source file: Yes keeps it, Yes to All
		/// keeps it and every later item without checking, and No drops it. Any other answer stops
		/// the loop and returns false without touching the selection.
		/// </summary>
		private bool FindAndAskAboutReadOnlyFiles()
		{
			bool yesToAll = false;
			bool foundProblem = true;
			MediaItemCollection newList = new MediaItemCollection();
			foreach (MediaItem mi in m_mediaItemsSelected)
			{
				if (!foundProblem)
				{
					break;
				}
				// An item enters newList only when the user answers Yes or Yes to All for it, or
				// comes after a Yes to All.
				bool readOnlyFound = false;
				if (yesToAll)
				{
					newList.Add(mi);
					continue;
				}
				foreach (MediaFile mf in mi.MediaFiles)
				{
					FileInfo fi = new FileInfo(mf.SrcFilePath);
					if (!yesToAll)
					{
						if (fi.IsReadOnly)
						{
							readOnlyFound = true;
							break;
						}
					}
				}
				if (readOnlyFound)
				{
					string msg = ResourceMgr.Main.Localized("TheFile_0_IsReadOnly");
					string fileMsg = string.Format(msg, mi.Name);
					string caption = ResourceMgr.Main.Localized("ConfirmFileDelete");
					SNMessageBoxResult r = SNMessageBox.Show(this, fileMsg, caption, SNMessageBoxButtons.YesYesToAllNoCancel, SNMessageBoxIcon.Question);
                    switch (r)
                    {
                        case SNMessageBoxResult.No:
                            break;
                        case SNMessageBoxResult.Yes:
                            newList.Add(mi);
                            break;
                        case SNMessageBoxResult.YesToAll:
                            yesToAll = true;
                            newList.Add(mi);
                            break;
                        case SNMessageBoxResult.Cancel:
                        case SNMessageBoxResult.Abort:
                        case SNMessageBoxResult.Retry:
                        case SNMessageBoxResult.Ignore:
                        default:
                            foundProblem = false;
                            break;
                    }
				}
			}

			// Returns true only when the loop was not cancelled and newList has at least one item;
			// in that case newList replaces m_mediaItemsSelected.
			if (foundProblem)
			{
				if (newList.Count > 0)
				{
					m_mediaItemsSelected = newList;
				}
				else
				{
					foundProblem = false;
				}
			}

			return foundProblem;
		}

		/// <summary>
		/// Walks the folder on the current device, depth first. It adds each file and each
		/// subfolder to paths and adds each file's length to totalSize. Hidden or System entries
		/// are skipped, along with everything below them.
		/// </summary>
		protected virtual void FindAllFilesInFolder(string folderPath, ref ArrayList paths, ref long totalSize)
		{
			try
			{
				string[] files = MainForm.CurrentDevice.DirectoryGetFiles(folderPath);
				foreach (string f in files)
				{
					try
					{
						FileAttributes attrs = File.GetAttributes(f);
						if ((attrs & (FileAttributes.Hidden | FileAttributes.System)) != 0)
						{
							continue;
						}
					}
					catch { }
					paths.Add(f);
					totalSize += FileLength(f);
				}
				string[] folders = MainForm.CurrentDevice.DirectoryGetDirectories(folderPath);
				foreach (string directory in folders)
				{
					try
					{
						FileAttributes attrs = File.GetAttributes(directory);
						if ((attrs & (FileAttributes.Hidden | FileAttributes.System)) != 0)
						{
							continue;
						}
					}
					catch { }
					FindAllFilesInFolder(directory, ref paths, ref totalSize);
					// A subfolder is added after its own contents, so every folder comes after its
					// files in the list.
					paths.Add(directory);
				}
			}
			catch { }
		}

		/// <summary>
		/// Adds every file under the folder, at any depth, skipping the folders that cannot be read.
		/// </summary>
		protected static void CollectFiles(string folderPath, System.Collections.Generic.List<string> files)
		{
			string[] dirs;
			try
			{
				// Files are added before subfolders are listed, so a folder whose subfolders
				// cannot be listed still adds its own files. Only UnauthorizedAccessException is
				// caught; other exceptions reach the caller.
				files.AddRange(Directory.GetFiles(folderPath));
				dirs = Directory.GetDirectories(folderPath);
			}
			catch (UnauthorizedAccessException)
			{
				return;
			}
			foreach (string dir in dirs)
			{
				CollectFiles(dir, files);
			}
		}

		/// <summary>
		/// A null FileExtensions accepts every file. Otherwise the lower-cased extension must be in
		/// the array. For example, "Song.MP3" gives ".mp3", so the entries need the leading dot and
		/// lower case.
		/// </summary>
		protected virtual bool FileIsValidMediaType(string filePath)
		{
			if (((FileExtensions != null) == false) || (Array.IndexOf(FileExtensions, Path.GetExtension(filePath).ToLowerInvariant()) >= 0))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Halts the add, branch-expand, search and shuffle workers in that order. An exception is
		/// logged, and the halts after the failing one are skipped.
		/// </summary>
		protected void HaltWorkersAndWaitForCompletion()
		{
			try
			{
				HaltAddMediaItemWorker(true);
				HaltTreeViewBranchExpandWorker(true);
				HaltSearchWorker(true);
				HaltShuffleWorker(true);
			}
			catch (Exception exc)
			{
				m_log.Error(exc.Message);
			}
		}

		/// <summary>
		/// Halts the workers before changing m_mediaItems so that none keeps filling the list being
		/// replaced.
		/// </summary>
		protected virtual void SetSourceFolderPath(string folderPath)
		{
			HaltWorkers();
			// The search node does not clear m_mediaItems here; it reruns the search with the
			// current search box text.
			if (!string.IsNullOrEmpty(folderPath) && folderPath.Equals(SearchResultsTag))
			{
				CurrentFolderPath = string.Empty;
				SearchForMediaItems(searchTextBox.Text, typeof(MediaItem));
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

			string[] folderPaths = folderPath.Split(new char[] { AppConsts.ConcatPathSepChar });
			// Only the first joined path is checked, using the local file system, and it becomes
			// CurrentFolderPath. All the split paths are then passed to AddMediaItems.
			if (!Directory.Exists(folderPaths[0]) && !File.Exists(folderPaths[0]))
			{
				UpdateListView();
				CurrentFolderPath = "";
				UpdateButtonStates();
				return;
			}

			CurrentFolderPath = folderPaths[0];
			UpdateButtonStates();
			// Clearing the search box here means that going back to the search node later falls
			// into the m_searchString restore in treeView_AfterSelect.
			searchTextBox.Text = string.Empty;
			AddMediaItems(folderPaths, null, typeof(MediaItem), false);
		}

		protected virtual void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (treeView.SelectedNode == null || !treeView.Enabled)
			{
				m_mediaItems.Clear();
				UpdateListView();
				CurrentFolderPath = string.Empty;
				return;
			}

			string folderPath = treeView.SelectedNode.Tag as string;
			// Refills an empty search box with the last search string, so that SetSourceFolderPath
			// reruns that search rather than an empty one.
			if (treeView.SelectedNode == m_searchNode && string.IsNullOrEmpty(searchTextBox.Text))
			{
				searchTextBox.Text = m_searchString;
			}
			SetSourceFolderPath(folderPath);
		}

		protected virtual void treeView_AfterExpand(object sender, TreeViewEventArgs e)
		{
			if (e.Node == null)
			{
				return;
			}

			// A child node without a string tag is removed from its parent; a tagless root node
			// stays. A tagged node has its branch filled by a background worker.
			string folderPath = e.Node.Tag as string;
			if (folderPath == null)
			{
				if (e.Node.Parent != null)
				{
					e.Node.Parent.Nodes.Remove(e.Node);
				}
			}
			else
			{
				StartTreeViewBranchExpandWorker(treeView, e.Node, folderPath, ShowPlaylistsInTreeView, false);
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException if the selected tab is not an SNTabButton.
		/// </summary>
		protected void treeviewButtonPanel_SelectedTabChanged(object sender, EventArgs e)
		{
			if (treeviewButtonPanel.SelectedTab != null)
			{
				((SNTabButton)treeviewButtonPanel.SelectedTab).Checked = false;
			}
		}

		protected void listviewButtonPanel_SelectedTabChanged(object sender, EventArgs e)
		{
			if (listviewButtonPanel.SelectedTab != null)
			{
				((SNTabButton)listviewButtonPanel.SelectedTab).Checked = false;
			}
		}

		protected void listView_Enter(object sender, EventArgs e)
		{
			UpdateButtonStates();
		}

		private void selectAllMenuItem_Click(object sender, EventArgs e)
		{
			foreach (SNItem item in listView.Items)
			{
				item.Selected = true;
			}
			// Each item's Selected is set directly, so the list is invalidated to repaint and the
			// status and buttons are refreshed by hand.
			listView.Invalidate();
			UpdateSelectedStatus();
			UpdateButtonStates();
		}

		/// <summary>
		/// Showing the list hides the drop prompt button, allows zooming again and, if an update is
		/// pending, schedules one with a 1000 delay. Hiding it reverses this, marks an update
		/// pending and halts workers.
		/// </summary>
		protected virtual void ListView_VisibleChanged(object sender, EventArgs e)
		{
			if (listView.Visible)
			{
				dragDropHereButton.Visible = false;
				treeviewButtonPanel.Visible = true;
				if (m_thumbZoomManager != null)
				{
					m_thumbZoomManager.PreventManagingFromStarting = false;
				}
				if (m_needUpdateOnVisible)
				{
					UpdateStateTimeout(true, 1000);
				}
			}
			else if (!listView.Visible)
			{
				dragDropHereButton.Visible = true;
				treeviewButtonPanel.Visible = false;
				if (m_thumbZoomManager != null)
				{
					m_thumbZoomManager.PreventManagingFromStarting = true;
					m_thumbZoomManager.StopAnyZoomerActivity();
				}
				m_needUpdateOnVisible = true;
				HaltWorkers();
			}
		}

		protected virtual void ViewCtrl_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible)
			{
				if (m_thumbZoomManager != null)
				{
					m_thumbZoomManager.PreventManagingFromStarting = false;
				}
				// The flag is cleared before scheduling, so a show without a hide in between does
				// not refresh twice.
				if (m_needUpdateOnVisible)
				{
					m_needUpdateOnVisible = false;
					UpdateStateTimeout(true);
				}
			}
			else if (!Visible)
			{
				if (m_thumbZoomManager != null)
				{
					m_thumbZoomManager.PreventManagingFromStarting = true;
					m_thumbZoomManager.StopAnyZoomerActivity();
				}
				m_needUpdateOnVisible = true;
				HaltWorkers();
			}
		}

		/// <summary>
		/// Reports only the list view, which matches the tree because ShowListViewAndTreeView sets
		/// them together.
		/// </summary>
		public bool ListViewAndTreeViewVisible()
		{
			return listView.Visible;
		}

		public virtual void ShowListViewAndTreeView(bool show)
		{
			// Layout is suspended so that the four visibility changes are laid out once.
			SuspendLayout();
			listView.Visible = show;
			infoPanel.Visible = show;
			treeView.Visible = show;
			treeViewScrollPanel.Visible = show;
			UpdateButtonStates();
			// A pending refresh is scheduled only when showing; hiding leaves it pending.
			if (m_needUpdateOnVisible)
			{
				if (show)
				{
					UpdateStateTimeout(true, 1000);
				}
			}
			ResumeLayout();
		}

		protected virtual void deleteFolderButton_Click(object sender, EventArgs e)
		{
			// A null path means no tree folder is selected.
			string path = SelectedTreeNodeFolderPath();
			if (path == null)
			{
				return;
			}

			string[] paths = DeleteSelectedTreeNode();
			if (paths.Length < 1)
			{
				treeView.Focus();
				return;
			}

			// Workers are stopped and waited for before deleting, so that none is still reading
			// the files being removed.
			HaltWorkersAndWaitForCompletion();

			DeleteFilesWorker delFiles = new DeleteFilesWorker(Name, this, paths, MainForm.Current.Handle);

			if (delFiles != null)
			{
				try
				{
					// The dialog is kept in m_modalProgressDlg while it is shown and set back to
					// null after it closes, because m_modalProgressDlg_VisibleChanged works with
					// that field.
					m_modalProgressDlg = new JobProgressDlg(delFiles);
					m_modalProgressDlg.TitleText = ResourceMgr.Main.Localized("DeleteFiles");
					m_modalProgressDlg.MessageText = ResourceMgr.Main.Localized("DeletingFilesAndFolders");
					m_modalProgressDlg.VisibleChanged += new EventHandler(m_modalProgressDlg_VisibleChanged);
					m_modalProgressDlg.ShowDialog(MainForm.Current);
					m_modalProgressDlg.Dispose();
					m_modalProgressDlg = null;
					delFiles.Dispose();
					MainForm.Current.Update();
				}
				catch (System.IO.FileNotFoundException) { }
				UpdateStateTimeout(false, 500);
			}
		}

		protected virtual void ViewCtrl_DragDrop(object sender, DragEventArgs e)
		{
			Cursor tmpCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			// The drag highlight is removed first, whatever the outcome.
			ViewCtrl_ShowDragColor(false);
			long totalBytes = 0;
			if (treeView.Enabled == true && e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
				ArrayList validMediaFiles = new ArrayList();
				long saveTotalBytes = 0;
				totalBytes = 0;
				foreach (string path in files)
				{
					string modPath = path;
					if (path.StartsWith(MainForm.CurrentDevice.ShadowPath, StringComparison.OrdinalIgnoreCase))
					{
						modPath = MainForm.CurrentDevice.ConvertShadowPathToDevicePath(path);
					}
					// A dropped folder is sent as one transfer, without extension filtering. For
					// example, "C:\Music\Album" has "C:\Music" as its base path.
					if (MainForm.CurrentDevice.DirectoryExists(modPath))
					{
						long size = 0;
						string dir = modPath;
						ArrayList mediaFiles = new ArrayList();
						FindAllFilesInFolder(dir, ref mediaFiles, ref size);
						string[] filePaths = (string[])mediaFiles.ToArray(typeof(string));
						saveTotalBytes = (long)GetSpaceOnDest(SourcePath);
						// The file list is trimmed to what fits in the free space on SourcePath,
						// and size becomes the trimmed total that CheckForSpaceOnDest checks.
						filePaths = GetFilePathsToTransferThatFitOnDevice(filePaths, saveTotalBytes, out size);
						if (CheckForSpaceOnDest(SourcePath, size))
						{
							MainForm.DeviceShadowCtrl.StartTransferOfFiles(filePaths, Path.GetDirectoryName(dir), CurrentFolderPath, true);
						}
					}
					else if (FileIsValidMediaType(modPath))
					{
						validMediaFiles.Add(modPath);
						totalBytes += FileLength(modPath);
					}
				}

				if (validMediaFiles.Count > 0)
				{
					files = (string[])validMediaFiles.ToArray(typeof(string));

					saveTotalBytes = (long)GetSpaceOnDest(SourcePath);
					files = GetFilePathsToTransferThatFitOnDevice(files, saveTotalBytes, out totalBytes);
					// If the trimmed files still do not fit, the loose files are not sent, but
					// folders already started above keep going.
					if (!CheckForSpaceOnDest(SourcePath, totalBytes))
					{
						Cursor.Current = tmpCursor;
						return;
					}

					foreach (string file in files)
					{
						// Each file is sent as its own transfer, and only the last one passes
						// true. With three files, only the third call passes true.
						MainForm.DeviceShadowCtrl.StartTransferOfFiles(new string[] { file }, Path.GetDirectoryName(file), CurrentFolderPath, (file == files[files.Length - 1]));
					}
				}
			}
			else if (treeView.Enabled == true && e.Data.GetDataPresent(typeof(MediaFileCollection)))
			{
				MediaFileCollection mfc = (MediaFileCollection)e.Data.GetData(typeof(MediaFileCollection));
				if (MainForm.Current.FeedViewCtrl != null)
				{
					MainForm.Current.FeedViewCtrl.StartDownloadOfMediaFiles(mfc);
				}
			}

			Cursor.Current = tmpCursor;
		}

		/// <summary>
		/// Reuses ViewCtrl_DragEnter to decide acceptance and the highlight, then narrows the
		/// effect by the held keys. DragEnter only gives Copy or None, so masking with Link or Move
		/// gives None. Holding Alt, when the source allows Link, or Shift, when it allows Move,
		/// refuses the drop; Ctrl or no key keeps Copy.
		/// </summary>
		protected virtual void ViewCtrl_DragOver(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.None;
			ViewCtrl_DragEnter(sender, e);
			if (e.Effect == DragDropEffects.None)
			{
				return;
			}

			if ((e.KeyState & (KeyStateAlt | KeyStateCtrl)) == (KeyStateAlt | KeyStateCtrl) && (e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link)
			{
				e.Effect = e.Effect & DragDropEffects.Link;
			}
			else if ((e.KeyState & KeyStateAlt) == KeyStateAlt && (e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link)
			{
				e.Effect = e.Effect & DragDropEffects.Link;
			}
			else if ((e.KeyState & KeyStateShift) == KeyStateShift && (e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
			{
				e.Effect = e.Effect & DragDropEffects.Move;
			}
			else if ((e.KeyState & KeyStateCtrl) == KeyStateCtrl && (e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
			{
				e.Effect = e.Effect & DragDropEffects.Copy;
			}
		}

		protected virtual void ViewCtrl_DragEnter(object sender, DragEventArgs e)
		{
			string[] paths = null;
			e.Effect = DragDropEffects.None;

			// Search and shuffle result nodes have no real folder to copy into, so drops there are
			// refused.
			string path = SelectedTreeNodeFolderPath();
			if (path != null)
			{
				if (path.Equals(SearchResultsTag) || path.Equals(ShuffleResultsTag))
				{
					ViewCtrl_ShowDragColor(false);
					return;
				}
			}

			// With no current folder the drop is refused, and the highlight is left as it was.
			if (string.IsNullOrEmpty(CurrentFolderPath))
			{
				return;
			}

			string modCurrentFolderPath = CurrentFolderPath;

			// A plain string array is checked before FileDrop, and feed media is accepted as a
			// copy without further checks.
			if (treeView.Enabled == true && e.Data.GetDataPresent(typeof(string[])))
			{
				paths = (string[])e.Data.GetData(typeof(string[]));
			}
			else if (treeView.Enabled == true && e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				paths = (string[])e.Data.GetData(DataFormats.FileDrop);
			}
			else if (treeView.Enabled == true && e.Data.GetDataPresent(typeof(MediaFileCollection)))
			{
				e.Effect = DragDropEffects.Copy;
				ViewCtrl_ShowDragColor(true);
				return;
			}
			else
			{
				ViewCtrl_ShowDragColor(false);
				return;
			}

			if (paths != null && paths.Length > 0)
			{
				// Only the first dropped path is judged. Its folder is the path itself when it is
				// a directory, and its parent otherwise.
				string destFolderPath = Path.GetDirectoryName(paths[0]);
				string ext = Path.GetExtension(paths[0]).ToLower();
				if (Directory.Exists(paths[0]))
				{
					destFolderPath = paths[0];
				}

				// The first path must have no extension, or no filter must be set, or its
				// extension must be listed. For example, with CurrentFolderPath "D:\Music",
				// dragging "D:\Music\Rock\a.mp3" gives "D:\Music\Rock", which starts with it, so
				// the drop is refused.
				if (string.IsNullOrEmpty(ext) || FileExtensions == null || (Array.IndexOf(FileExtensions, ext) >= 0))
				{
					// can't copy over itself
					if (string.IsNullOrEmpty(modCurrentFolderPath) || !destFolderPath.StartsWith(modCurrentFolderPath, StringComparison.OrdinalIgnoreCase))
					{
						e.Effect = DragDropEffects.Copy;
						ViewCtrl_ShowDragColor(true);
						return;
					}
				}
				ViewCtrl_ShowDragColor(false);
				return;
			}
		}

		private void ViewCtrl_DragLeave(object sender, EventArgs e)
		{
			ViewCtrl_ShowDragColor(false);
		}

		/// <summary>
		/// The highlight paints all five areas with the list's alternate background. Turning it off
		/// restores the saved colours: the list colour for the list side and the tree colour for
		/// the tree side.
		/// </summary>
		protected void ViewCtrl_ShowDragColor(bool showColor)
		{
			if (showColor)
			{
				listView.BackColor = listView.AlternateBackground;
				listPanel.BackColor = listView.AlternateBackground;
				treeView.BackColor = listView.AlternateBackground;
				treeViewScrollPanel.BackColor = listView.AlternateBackground;
				treePanel.BackColor = listView.AlternateBackground;
			}
			else
			{
				listView.BackColor = m_originalListViewBackColor;
				listPanel.BackColor = m_originalListViewBackColor;
				treeView.BackColor = m_originalTreeViewBackColor;
				treeViewScrollPanel.BackColor = m_originalTreeViewBackColor;
				treePanel.BackColor = m_originalTreeViewBackColor;
			}
		}

		/// <summary>
		/// Disabling hides the list header, both button panels and the info panel, and enabling
		/// shows them again.
		/// </summary>
		protected virtual void ViewCtrl_EnabledChanged(object sender, EventArgs e)
		{
			if (Enabled == false)
			{
				listView.HeaderVisible = false;
				listviewButtonPanel.Visible = false;
				treeviewButtonPanel.Visible = false;
				infoPanel.Visible = false;
			}
			else if (Enabled == true)
			{
				listView.HeaderVisible = true;
				listviewButtonPanel.Visible = true;
				treeviewButtonPanel.Visible = true;
				infoPanel.Visible = true;
			}
		}

		protected virtual void ViewCtrl_Layout(object sender, LayoutEventArgs e)
		{
			Control c = (Control)sender;
			AdjustSplitters(c.Size);

			// The list is resized only for layouts caused by a Bounds change, which
			// ViewCtrl_Resize and ViewCtrl_SizeChanged request through PerformLayout.
			if ((listView != null) && (e.AffectedProperty != null) && e.AffectedProperty.Equals("Bounds"))
			{
				ListViewResize(listView);
			}
		}

		/// <summary>
		/// Keeps the split between MinSize and the width minus MinExtra. The maximum is applied
		/// second, so it wins when they clash. For example, with MinSize 100, width 250 and
		/// MinExtra 200, the split becomes 100 and then 50.
		/// </summary>
		protected void AdjustSplitters(Size newSize)
		{
			if (vertSplitter.SplitPosition < vertSplitter.MinSize)
			{
				vertSplitter.SplitPosition = vertSplitter.MinSize;
			}
			if (vertSplitter.SplitPosition > newSize.Width - vertSplitter.MinExtra)
			{
				vertSplitter.SplitPosition = newSize.Width - vertSplitter.MinExtra;
			}
		}

		protected void vertSplitter_SplitterMoved(object sender, SplitterEventArgs e)
		{
			OnLayoutChanged(e);
		}

		private void ViewCtrl_Resize(object sender, EventArgs e)
		{
			PerformLayout(this, "Bounds");
		}

		private void ViewCtrl_SizeChanged(object sender, EventArgs e)
		{
			PerformLayout(this, "Bounds");
		}

		private void listView_MouseMove(object sender, MouseEventArgs e)
		{
			Point newHoverPoint = new Point(e.X, e.Y);
			// Repeated events at the same point are ignored, and nothing happens while thumbnails
			// are off.
			if (m_lastHoverPoint.Equals(newHoverPoint) == true || ShowThumbs == false)
			{
				return;
			}
			m_lastHoverPoint = newHoverPoint;
			if (m_thumbZoomManager == null)
			{
				// The zoom manager is created on the first move that counts, and this control is
				// passed in as its IPointToItemMapper.
				m_thumbZoomManager = new ThumbnailZoomManager(this);

				m_thumbZoomManager.ThumbSizeToGrowTo = new Size(AppState.State.ThumbnailWidthLarge, AppState.State.ThumbnailHeightLarge);
				m_thumbZoomManager.ThumbSizeToStartAt = new Size(AppConsts.ThumbnailWidthSmall, AppConsts.ThumbnailHeightSmall);

				m_thumbZoomManager.OwnerForm = MainForm.Current;

				m_thumbZoomManager.MouseDownZoomer += new MouseEventHandler(listView.OnMouseDownFromSubItem);
			}
			m_thumbZoomManager.ActivityPoke(ThumbnailZoomManagerActivity.Mouse, PointToScreen(newHoverPoint));
		}

		/// <summary>
		/// Returns null when the control is disposed, the main form is not active, or the point is
		/// outside the list. It also returns null for folder, opaque or large-thumbnail-less items
		/// and when the point misses the last drawn image. keepManagingEvenWithoutItem is false on
		/// every path.
		/// </summary>
		public ThumbnailZoomManagerItem MapPointToItem(Point ptScreen, out bool keepManagingEvenWithoutItem)
		{
			ThumbnailZoomManagerItem thumb = null;
			keepManagingEvenWithoutItem = false;
			int col = 0;
			int row = 0;
			if (IsDisposed == false && MainForm.Current.IsActivated == true)
			{
				Point client = listView.PointToClient(ptScreen);
				if (listView.ClientRectangle.Contains(client) == false)
				{
					return thumb;
				}
				SNItem item = listView.ScreenPointToItem(ptScreen, ref col, ref row);

				if (item != null && col >= 0 && row >= 0)
				{
					MediaItem mi = item.Tag as MediaItem;
					if (mi != null && ((mi is MediaItemFolder) == false) && mi.Opaque == false && mi.ThumbImageLarge != null)
					{
						// The row value from ScreenPointToItem indexes the item's sub-items.
						SNSubItem sub = item.SubItems[row];
						if (sub.LastImageRect.Contains(client) == true)
						{
							// Centre of the image rectangle, rounded up. For example, Left 10 and
							// Right 50 give (10 + 50 + 1) / 2 = 30.
							Point imageCenter = new Point((sub.LastImageRect.Left + sub.LastImageRect.Right + 1) / 2, (sub.LastImageRect.Top + sub.LastImageRect.Bottom + 1) / 2);

							bool selected = item.Selected;

							Color bgColor = listView.BackColor;
							Color sgColor = listView.SelectionColor;

							Color fgColor = listView.ForeColor;

							bool ignoreLAF = false;
							bool drawBorder = true;
							bool cachedImage = false;
							string fileToMonitor = null;
							MediaItemVideo mv = item.Tag as MediaItemVideo;
							// Only a video whose source file exists on disk is given a file to
							// monitor.
							if (mv != null && File.Exists(mv.SrcFilePath))
							{
								fileToMonitor = mv.SrcFilePath;
							}
							thumb = new ThumbnailZoomManagerItem(item, mi.ThumbImageLarge, listView.PointToScreen(imageCenter),
								selected, bgColor, sgColor, fgColor, ignoreLAF, drawBorder, cachedImage, fileToMonitor);
						}
					}
				}
				if (thumb == null)
				{
					keepManagingEvenWithoutItem = false;
				}
			}
			return thumb;
		}

		private void treeViewScrollPanel_Layout(object sender, LayoutEventArgs e)
		{
			// Keeps the scroll panel's display size equal to the tree's bounds; tree_SizeChanged
			// below does the same.
			treeViewScrollPanel.SetDisplaySize(treeView.Bounds.Size);
		}

		private void treeView_SizeChanged(object sender, EventArgs e)
		{
			treeViewScrollPanel.SetDisplaySize(treeView.Bounds.Size);
		}

		private void listView_LostFocus(object sender, EventArgs e)
		{
			if (m_thumbZoomManager != null)
			{
				// Losing focus stops any zoomed thumbnail, so that it does not linger over other
				// windows.
				m_thumbZoomManager.StopAnyZoomerActivity();
			}
		}

		#endregion Methods
	}
}
