/*
 * Drives a device view's tree and list: the selected category node sets which media item type and
 * file extensions are listed, whether folders are scanned recursively, and how thumbnails and
 * panels appear. SetSourceFolderPath checks the chosen path on local disk and on the device, halts
 * workers, reapplies that category choice through UpdateBasedOnSelectedNode and starts adding
 * items. PopulateTreeViewBranch prunes child nodes whose paths are gone and adds nodes for
 * subfolders and, if asked, .m3u playlists, descending into expanded branches. Drag and drop
 * handlers pick an effect from the data format and modifier keys, then expand dropped folders into
 * file lists and start transfers or downloads. Deleting a tree node collects paths, asks for
 * confirmation, empties the list and returns the expanded path set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using MediaManager.GUI;
using MediaManager.Dialogs;
using MediaManager.Utils;

namespace MediaManager
{
	public partial class DeviceViewCtrl : ViewCtrl
	{

		#region Public Methods

		/// <summary>
		/// Sets list layout, thumbnail flags and the bookmark button for the selected category, and
		/// stores the item type and extension list in m_targetType and m_targetExts for the next
		/// scan. Returns true only for game saves, games and camera, so only those scan subfolders.
		/// If no category matches, both fields keep their previous values and false is returned.
		/// Merged extension lists start from a static MediaFile list and append AppState entries
		/// not already present, so each extension appears once.
		/// </summary>
		protected virtual bool UpdateBasedOnSelectedNode()
		{
			bool doRecurse = false;

			if (this.GameSaveSelected)
			{
				newBookmarkButton.Enabled = false;
				newBookmarkButton.Invalidate();

				ThumbnailRowHeight = 56;

				ShowThumbs = true;
				ShowThumbsInList = true;
				ShowThumbsInGrid = true;
				ShowFullInfoPanel = false;

				doRecurse = true;

				m_targetType = typeof(MediaItemGameSave);
				m_targetExts = MediaFile.GameSaveExtensions;
			}
			else if (this.GameSelected)
			{
				newBookmarkButton.Enabled = false;
				newBookmarkButton.Invalidate();

				ThumbnailRowHeight = 56;

				ShowThumbs = true;
				ShowThumbsInList = true;
				ShowThumbsInGrid = true;
				ShowFullInfoPanel = false;

				doRecurse = true;

				m_targetType = typeof(MediaItemGame);
				m_targetExts = MediaFile.GameExtensions;
			}
			else if (this.CameraSelected)
			{
				newBookmarkButton.Enabled = false;
				newBookmarkButton.Invalidate();

				doRecurse = true;

				ThumbnailRowHeight = 56;

				ShowThumbs = true;
				ShowThumbsInList = true;
				ShowFullInfoPanel = false;

				if (AppState.State != null)
				{
					// With the camera node under the photo node, only the photo grid setting
					// counts; otherwise the grid shows if either the photo or the video grid
					// setting is on.
					if (AppState.State.CameraNodeUnderPhoto)
					{
						ShowThumbsInGrid = AppState.State.PhotoThumbGrid;
					}
					else
					{
						ShowThumbsInGrid = AppState.State.PhotoThumbGrid ||
											AppState.State.VideoThumbGrid;
					}
				}

				m_targetType = typeof(MediaItem);
				// The camera view lists both photos and videos, so the two viewable lists are
				// combined; Contains skips an extension already taken from the photo list.
				ArrayList alExts = new ArrayList(AppState.State.PhotoViewableExtensions);
				foreach (string ext in AppState.State.VideoViewableExtensions)
				{
					if (!alExts.Contains(ext)) alExts.Add(ext);
				}
				m_targetExts = (string[])alExts.ToArray(typeof(string));
			}
			else if (this.MusicSelected)
			{
				newBookmarkButton.Enabled = false;
				newBookmarkButton.Invalidate();

				// Music is the only category that shows the full info panel, and it shows no
				// thumbnails at all.
				ShowThumbs = false;
				ShowThumbsInList = false;
				ShowThumbsInGrid = false;
				ShowFullInfoPanel = true;

				m_targetType = typeof(MediaItemMusic);
				// Playlist extensions are merged in so playlists are listed beside tracks.
				ArrayList alExts = new ArrayList(MediaFile.MusicExtensions);
				foreach (string ext in AppState.State.MusicPlayableExtensions)
				{
					if (!alExts.Contains(ext)) alExts.Add(ext);
				}
				foreach (string ext in MediaFile.PlaylistExtensions)
				{
					if (!alExts.Contains(ext)) alExts.Add(ext);
				}
				m_targetExts = (string[])alExts.ToArray(typeof(string));
			}
			else if (this.PhotoSelected)
			{
				newBookmarkButton.Enabled = false;
				newBookmarkButton.Invalidate();

				ThumbnailRowHeight = 56;

				ShowThumbs = true;
				ShowThumbsInList = true;
				ShowFullInfoPanel = false;

				if (AppState.State != null)
				{
					ShowThumbsInGrid = AppState.State.PhotoThumbGrid;
				}

				m_targetType = typeof(MediaItemPhoto);
				ArrayList alExts = new ArrayList(MediaFile.PhotoExtensions);
				foreach (string ext in AppState.State.PhotoViewableExtensions)
				{
					if (!alExts.Contains(ext)) alExts.Add(ext);
				}
				m_targetExts = (string[])alExts.ToArray(typeof(string));
			}
			else if (this.VideoSelected)
			{
				newBookmarkButton.Enabled = false;
				newBookmarkButton.Invalidate();

				ThumbnailRowHeight = 56;

				ShowThumbs = true;
				ShowThumbsInList = true;
				ShowFullInfoPanel = false;

				if (AppState.State != null)
				{
					ShowThumbsInGrid = AppState.State.VideoThumbGrid;
				}

				// Unlike the camera view, videos are listed from the given folders only, not their
				// subfolders.
				doRecurse = false;

				m_targetType = typeof(MediaItemVideo);
				ArrayList alExts = new ArrayList(MediaFile.VideoExtensions);
				foreach (string ext in AppState.State.VideoViewableExtensions)
				{
					if (!alExts.Contains(ext)) alExts.Add(ext);
				}
				m_targetExts = (string[])alExts.ToArray(typeof(string));
			}
			else if (this.BookmarkSelected)
			{
				// Bookmarks are the only category that enables the new-bookmark button.
				newBookmarkButton.Enabled = true;
				newBookmarkButton.Invalidate();

				// Row height fits the favicon plus padding above and below; e.g. a 16 pixel
				// favicon with 2 pixel padding gives a 20 pixel row.
				ThumbnailRowHeight = MediaItemBookmark.FaviconSize + listView.CellPaddingSize * 2;

				ShowThumbs = false;
				ShowThumbsInList = false;
				ShowThumbsInGrid = false;
				ShowFullInfoPanel = false;

				m_targetType = typeof(MediaItemBookmark);
				m_targetExts = MediaFile.BookmarkExtensions;
			}
			else if (this.TextSelected)
			{
				newBookmarkButton.Enabled = false;
				newBookmarkButton.Invalidate();

				// Text rows are sized to the item icon; ShowThumbs stays on while list and grid
				// thumbnails are off.
				ThumbnailRowHeight = MediaItem.IconSize + listView.CellPaddingSize * 2;

				ShowThumbs = true;
				ShowThumbsInList = false;
				ShowThumbsInGrid = false;
				ShowFullInfoPanel = false;

				m_targetType = typeof(MediaItemText);
				m_targetExts = MediaFile.TextExtensions;
			}
			return doRecurse;
		}

		/// <summary>
		/// folderPath may hold several paths joined with ConcatPathSepChar. Only the first is
		/// checked and becomes CurrentFolderPath, while all of them are passed to AddMediaItems. An
		/// empty or missing path clears the list, the folder path and button states, and returns
		/// before any worker is halted.
		/// </summary>
		protected override void SetSourceFolderPath(string folderPath)
		{
			if (string.IsNullOrEmpty(folderPath))
			{
				m_mediaItems.Clear();
				this.UpdateListView();
				this.CurrentFolderPath = string.Empty;
				this.UpdateButtonStates();
				return;
			}

			string[] folderPaths = folderPath.Split(AppConsts.ConcatPathSepChar);

			// The path is first looked up on local disk; only when it is missing there is it
			// converted to a device path and checked on the device, and only if both fail is the
			// view cleared.
			if (!Directory.Exists(folderPaths[0]) &&
				!File.Exists(folderPaths[0]))
			{
				string path = MainForm.CurrentDevice.ConvertShadowPathToDevicePath(folderPaths[0]);

				if (!MainForm.CurrentDevice.DirectoryExists(path) &&
					!MainForm.CurrentDevice.FileExists(path))
				{
					m_mediaItems.Clear();
					this.UpdateListView();
					this.CurrentFolderPath = string.Empty;
					this.UpdateButtonStates();
					return;
				}
			}

			// Running workers are stopped before the item collection is cleared and refilled for
			// the new folder.
			HaltWorkers();

			m_mediaItems.Clear();
			this.CurrentFolderPath = folderPaths[0];
			UpdateButtonStates();

			// Resetting to the base MediaItem type means a selection matching no category scans
			// for generic items, though m_targetExts keeps its earlier value.
			m_targetType = typeof(MediaItem);
			bool doRecurse = UpdateBasedOnSelectedNode();

			this.AddMediaItems(folderPaths, m_targetExts, m_targetType, doRecurse);

			this.OnChanged(new GUIChangeEventArgs(true)); 
		}

		public override void UpdateState(bool fullupdate)
		{
			if (fullupdate)
			{
				UpdateBasedOnSelectedNode();
			}

			base.UpdateState(fullupdate);
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Each joined node path is converted to a device path and probed in order: device
		/// directory, local directory, device file. hasFiles is set for any directory found and
		/// hasFolders when that directory has subdirectories; a path matching none is skipped.
		/// Without any directory the file prompt is shown, otherwise the folder-and-subfolders
		/// prompt; answering No returns an empty array. Exceptions while probing are swallowed,
		/// keeping the paths gathered so far.
		/// </summary>
		protected override string[] DeleteSelectedTreeNode()
		{
			Cursor currsor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			ArrayList alSuccessPaths = new ArrayList();

			string nodePaths = SelectedTreeNodeFolderPath();

			if (nodePaths != null)
			{
				string[] allNodePaths = nodePaths.Split(AppConsts.ConcatPathSepChar);
				bool hasFiles = false;
				bool hasFolders = false;
				try
				{
					foreach (string nodePath in allNodePaths)
					{
						string path = MainForm.CurrentDevice.ConvertShadowPathToDevicePath(nodePath);

						if (MainForm.CurrentDevice.DirectoryExists(path))
						{
							hasFiles = true;
							alSuccessPaths.Add(path);
							if (MainForm.CurrentDevice.DirectoryGetDirectories(path).Length > 0)
							{
								hasFolders = true;
							}
						}
						else if (Directory.Exists(nodePath))
						{
							hasFiles = true;
							alSuccessPaths.Add(nodePath);
							if (Directory.GetDirectories(nodePath).Length > 0)
							{
								hasFolders = true;
							}
						}
						else if (MainForm.CurrentDevice.FileExists(path))
						{
							alSuccessPaths.Add(path);
						}
					}
				}
				catch { }
				finally
				{
					Cursor.Current = currsor;
				}

				if (!hasFiles && !hasFolders)
				{
					if (SNMessageBoxResult.Yes != 
						SNMessageBox.Show(this, ResourceMgr.Main.Localized("AreYouSureYouWishToDeleteTheseFiles"),
						Application.ProductName,
						SNMessageBoxButtons.YesNo,
						SNMessageBoxIcon.Exclamation,
						SNMessageBoxDefaultButton.button2))
					{
						return new string[0];
					}
				}
				else if (SNMessageBoxResult.Yes != 
						SNMessageBox.Show(this, ResourceMgr.Main.Localized("AreYouSureYouWishToDeleteTheContentsOfThisFolderAndAllSubfolders"),
						Application.ProductName,
						SNMessageBoxButtons.YesNo,
						SNMessageBoxIcon.Exclamation,
						SNMessageBoxDefaultButton.button2))
				{
					return new string[0];
				}

				MainForm.Current.Update();
				Cursor.Current = Cursors.WaitCursor;
				// Items are walked from the end so removing one does not shift indices still to be
				// visited. The list view and collection are cleared afterwards in any case, so
				// items left when no directory was found are dropped without being disposed.
				lock (m_mediaItems)
				{
					m_mediaItemsSelected.Clear();
					if (hasFiles)
					{
						for (int i = m_mediaItems.Count - 1; i >= 0; i--)
						{
							MediaItem mi = m_mediaItems[i];

							if (mi is MediaItemGameSave ||
								mi is MediaItemGame)
							{
								// For games and game saves the folder holding the item's source
								// file is added to the delete set as well as its media files.
								string parenDirPath = Path.GetDirectoryName(mi.SrcFilePath);
								alSuccessPaths.Add(parenDirPath);
							}
							foreach (MediaFile mf in mi.MediaFiles)
							{
								alSuccessPaths.Add(mf.SrcFilePath);
							}

							// must remove the MediaItem from the listView or we'll have a shared memory access violation
                            foreach (SNItem item in listView.Items)
                            {
                                if (item.Tag == mi)
                                {
                                    listView.Items.Remove(item);
                                    break;
                                }
                            }

							m_mediaItems.Remove(mi);
							// The item is disposed only after it has left both the list view and
							// the collection.
							mi.Dispose();
						}
					}
					listView.Items.Clear();
					m_mediaItems.Clear();
				}
				UpdateListView();
			}
			this.Update();
			// Second pass: each local directory is expanded into the files under it through
			// FindAllFilesInFolder, then the directory itself is appended, so its files come
			// before it; e.g. folder A holding a1 and a2 yields a1, a2, A. Other paths are kept as
			// they are, and file sizes are summed into originTotalSize.
			string[] deletePaths = (string[])alSuccessPaths.ToArray(typeof(string));
			alSuccessPaths.Clear();

			// we need to determine the size of all the files in folder and subfolders
			long originTotalSize = 0;
			foreach (string path in deletePaths)
			{
				if (Directory.Exists(path))
				{
					FindAllFilesInFolder(path, ref alSuccessPaths, ref originTotalSize);
					alSuccessPaths.Add(path);
				}
				else 
				{
					alSuccessPaths.Add(path);
					originTotalSize += FileLength(path);
				}
			}

			deletePaths = (string[])alSuccessPaths.ToArray(typeof(string));

			Cursor.Current = currsor;

			return deletePaths;
		}

		/// <summary>
		/// Camera, game save and game roots report false, so PopulateTreeViewBranch returns at once
		/// for them and they never gain child nodes.
		/// </summary>
		protected override bool CanTreeViewNodeHaveChildren(TreeNode tn)
		{
			if (tn == m_cameraRootNode ||
				tn == this.GameSaveRootNode ||
				tn == this.GameRootNode)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Node Tag and Name hold shadow paths; outside BackupMode they are converted to device
		/// paths before every existence check. Nothing happens for a null branch, a leaf-only root
		/// or null nodePaths.
		/// </summary>
		public override void PopulateTreeViewBranch(
			TreeView tv, 
			TreeNode branchNode, 
			string nodePaths, 
			bool displayPlaylists, 
			bool forceClear)
		{
			if (branchNode == null || !this.CanTreeViewNodeHaveChildren(branchNode))
			{
				return;
			}

			if (nodePaths == null)
			{
				return;
			}

			string[] allNodePaths = nodePaths.Split(AppConsts.ConcatPathSepChar);

			///// First Update the TreeView /////////////////////////////////////////////

			// first remove old nodes in branch tree view if they do not exist

			if (forceClear)
			{
				// forceClear drops every child; otherwise children are checked from the end and
				// removed when their path is empty or no longer exists on the device as a folder
				// or file.
				TreeViewClearNodes(tv, branchNode);
			}
			else
			{
				for (int i = branchNode.Nodes.Count - 1; i >= 0; i--)
				{
					TreeNode child = branchNode.Nodes[i];
					string tag = (string)child.Tag;
					string evaltag = tag;
					if (!BackupMode)
					{
						evaltag = MainForm.CurrentDevice.ConvertShadowPathToDevicePath(tag);
					}
					if (string.IsNullOrEmpty(evaltag) ||
						(!MainForm.CurrentDevice.DirectoryExists(evaltag) && 
						!MainForm.CurrentDevice.FileExists(evaltag)))
					{
						TreeViewRemoveNode(tv, branchNode, child);
					}
				}
			}

			// Next add new nodes

			foreach (string nodePath in allNodePaths)
			{
				// In BackupMode the paths are used unconverted.
				string path = nodePath;
				if (!BackupMode)
				{
					path = MainForm.CurrentDevice.ConvertShadowPathToDevicePath(nodePath);
				}
				if (MainForm.CurrentDevice.DirectoryExists(path))
				{
					try
					{
						ArrayList allPaths = new ArrayList();

						//////////////////////////////////////////////////////////////////////////
						if (MainForm.CurrentDevice.DirectoryExists(path))
						{
							string[] dirPaths = MainForm.CurrentDevice.DirectoryGetDirectories(path);
							allPaths.AddRange(dirPaths);
							if (displayPlaylists)
							{
								// Only .m3u files are treated as playlists, and they become leaf
								// nodes with the playlist glyph.
								string[] playlistPaths = MainForm.CurrentDevice.DirectoryGetFiles(path, "*.m3u");
								allPaths.AddRange(playlistPaths);
							}
						}
						//////////////////////////////////////////////////////////////////////////

						foreach (string dirPath in allPaths)
						{
							string nextPath = dirPath;
							// Directory status is read from local disk first; a device path is
							// rechecked on the device and converted to a shadow path so node keys
							// match the tags used elsewhere.
							bool isDirectory = Directory.Exists(nextPath);
							if (MainForm.CurrentDevice.IsDevicePath(nextPath))
							{
								isDirectory = MainForm.CurrentDevice.DirectoryExists(nextPath);
								nextPath = MainForm.CurrentDevice.ConvertDevicePathToShadowPath(dirPath);
							}

							TreeNode tnCatNext;
							// Nodes are keyed by path, so repeated population reuses existing
							// nodes instead of adding duplicates.
							if (!branchNode.Nodes.ContainsKey(nextPath))
							{
								tnCatNext = new TreeNode();
								tnCatNext.Tag = nextPath;
								tnCatNext.Name = nextPath;    // used for Find() below
								tnCatNext.Text = Path.GetFileName(nextPath);
								tnCatNext.ForeColor = tv.ForeColor;
								// A new child inherits the parent's checked state.
								tnCatNext.Checked = branchNode.Checked;
								if (isDirectory)
								{
									tnCatNext.ImageIndex = (int)EGlyphIndex.Folder;
									tnCatNext.SelectedImageIndex = (int)EGlyphIndex.Folder;
								}
								else
								{
									tnCatNext.ImageIndex = (int)EGlyphIndex.Playlist;
									tnCatNext.SelectedImageIndex = (int)EGlyphIndex.Playlist;
								}

								TreeViewAddNode(tv, branchNode, tnCatNext);
							}
							else
							{
								tnCatNext = branchNode.Nodes.Find(nextPath, false)[0];
							}

							// Recursion happens only for folders under an expanded branch, so a
							// collapsed branch is filled one level deep. Any exception for a root
							// path is logged as a warning and the next root path is still
							// processed.
							if (isDirectory &&
								tnCatNext != null &&
								branchNode.IsExpanded)
							{
								this.PopulateTreeViewBranch(
									tv,
									tnCatNext,
									(string)tnCatNext.Tag,
									displayPlaylists,
									forceClear);
							}
						}//////////////////////////////////////////////////////////////////////////
					}
					catch (System.Exception x)
					{
						if (m_log.IsWarnEnabled) m_log.Warn(x.Message);
					}
				}
			}
		}


		///////////////////////////////////////
		#region Drag and Drop Support
		///////////////////////////////////////

		protected override void ViewCtrl_DragEnter(object sender, DragEventArgs e)
		{
			// The effect starts at None, and an empty SourcePath refuses every drop. Otherwise a
			// URL drop is accepted as Link only while the bookmark root is selected, and a
			// MediaFileCollection is always accepted as Copy.
			e.Effect = DragDropEffects.None;

			if (string.IsNullOrEmpty(this.SourcePath))
			{
				return;
			}

			string[] filePaths;
			// Both branches below replace this value. In BackupMode drops from inside SourcePath
			// are refused; otherwise drops from anywhere under the device root are refused.
			string sourceFolderPath = CurrentFolderPath;
			if (this.BackupMode)
			{
				sourceFolderPath = this.SourcePath;
			}
			else
			{
				// Disallow dropping files/folders from anywhere within the Source device path
				sourceFolderPath = MainForm.CurrentDevice.RootPath;
			}

			if (e.Data.GetDataPresent("UniformResourceLocator") &&
				treeView.SelectedNode == BookmarkRootNode)
			{
				e.Effect = DragDropEffects.Link;
			}
			else if (e.Data.GetDataPresent(typeof(string[])))
			{
				filePaths = (string[])e.Data.GetData(typeof(string[]));
				// The first path decides: its parent folder is compared, or the path itself when
				// it is a folder on the device.
				string filePath = Path.GetDirectoryName(filePaths[0]);
				if (MainForm.CurrentDevice.DirectoryExists(filePaths[0]))
				{
					filePath = filePaths[0];
				}
				
				if (filePaths.Length > 0)
				{
					// A case-insensitive prefix match refuses drops from inside the source; e.g.
					// with root E:\ a drop of E:\Music\a.mp3 gives folder E:\Music, which matches,
					// so no effect is set, while C:\x\a.mp3 gives Copy. An empty source path
					// allows everything.
					if (string.IsNullOrEmpty(sourceFolderPath) ||
						!filePath.StartsWith(sourceFolderPath, StringComparison.OrdinalIgnoreCase))
					{
						ViewCtrl_ShowDragColor(true);

						e.Effect = DragDropEffects.Copy;
						return;
					}
				}
				ViewCtrl_ShowDragColor(false);
			}
			else if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				filePaths = (string[])e.Data.GetData(DataFormats.FileDrop);
				string filePath = Path.GetDirectoryName(filePaths[0]);

				if (MainForm.CurrentDevice.DirectoryExists(filePaths[0]))
				{
					filePath = filePaths[0];
				}

				if (filePaths.Length > 0)
				{
					if (string.IsNullOrEmpty(sourceFolderPath) ||
						!filePath.StartsWith(sourceFolderPath, StringComparison.OrdinalIgnoreCase))
					{
						ViewCtrl_ShowDragColor(true);

						e.Effect = DragDropEffects.Copy;
						return;
					}
				}
				ViewCtrl_ShowDragColor(false);
			}
			else if (e.Data.GetDataPresent(typeof(MediaFileCollection)))
			{
				e.Effect = DragDropEffects.Copy;
				ViewCtrl_ShowDragColor(true);
			}
			else
			{
				ViewCtrl_ShowDragColor(false);
			}
		}

		/// <summary>
		/// Reuses the DragEnter checks, then narrows the effect by modifier keys in WinForms
		/// KeyState bits: 4 Shift, 8 Ctrl, 32 Alt, and 40 for Ctrl plus Alt. Each branch needs the
		/// source to allow that effect. Because the effect is ANDed, it stays nonzero only when the
		/// key's effect equals the one DragEnter chose; e.g. Copy with Alt held becomes None.
		/// </summary>
		protected override void ViewCtrl_DragOver(object sender, DragEventArgs e)
		{
			ViewCtrl_DragEnter(sender, e);

			if (e.Effect == DragDropEffects.None)
			{
				return;
			}

			// Modifier keys: Ctrl+Alt or Alt = Link, Shift = Move, Ctrl = Copy

			if ((e.KeyState & 40) == 40 &&
			    (e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link)
			{
				e.Effect &= DragDropEffects.Link;
			}
			else if ((e.KeyState & 32) == 32 &&
			    (e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link)
			{
				e.Effect &= DragDropEffects.Link;
			}
			else if ((e.KeyState & 4) == 4 &&
			    (e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
			{
				e.Effect &= DragDropEffects.Move;
			}
			else if ((e.KeyState & 8) == 8 &&
			    (e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
			{
				e.Effect &= DragDropEffects.Copy;
			}
		}

		/// <summary>
		/// Handles three cases in order: a dropped web address, dropped files or folders, and a
		/// media collection dragged from within the program. The wait cursor is restored on every
		/// path that reaches the end or returns early.
		/// </summary>
		protected override void ViewCtrl_DragDrop(object sender, DragEventArgs e)
		{
			Cursor currsor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			this.ViewCtrl_ShowDragColor(false);

			long originTotalSize = 0;

			// handle websites dragging
			if (e.Data.GetDataPresent("UniformResourceLocator"))
			{
				// The text is split on the two delimiter characters and only the first piece is
				// kept; the transfer uses SourcePath as both roots, and any exception is ignored.
				string data = e.Data.GetData(typeof(string)) as string;
				char[] delimiters = { (char)0x5C, (char)0x0A };

				string[] URL = data.Split(delimiters);
				if (URL.Length > 1)
				{
					data = URL[0];
				}
				try
				{
					MainForm.DeviceShadowCtrl.StartTransferOfFiles(new string[] { data }, this.SourcePath, this.SourcePath, true);
				}
				catch { }
			}
			// handle file and folder dragging
			else if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] filePaths = (string[])e.Data.GetData(DataFormats.FileDrop);
				// In BackupMode the source folder is mapped to the device root or the shadow root
				// when it lies under either one, and to null otherwise.
				string sourceFolderPath = Path.GetDirectoryName(filePaths[0]);

				if (BackupMode)
				{
					// If the source folder path is anywhere within the Source device path map it
					// to the exact root folder of the Source device path
					if (sourceFolderPath.StartsWith(MainForm.CurrentDevice.RootPath, 
						StringComparison.OrdinalIgnoreCase))
					{
						sourceFolderPath = MainForm.CurrentDevice.RootPath;
					}
					else if (sourceFolderPath.StartsWith(MainForm.CurrentDevice.ShadowPath,
						StringComparison.OrdinalIgnoreCase))
					{
						sourceFolderPath = MainForm.CurrentDevice.ShadowPath;
					}
					else
					{
						sourceFolderPath = null;
					}
				}

				// only allow the dragging in of complete folders and files:
				ArrayList allPaths = new ArrayList();
				originTotalSize = 0;
				// Dropped folders on the device are expanded recursively; loose files are kept
				// only if FileIsValidMediaType accepts them. Sizes are summed, and an empty result
				// ends the drop.
				foreach (string path in filePaths)
				{
					if (MainForm.CurrentDevice.DirectoryExists(path))
					{
						// recursively create a list of all songs for all subfolders
						this.FindAllFilesInFolder(path, ref allPaths, ref originTotalSize);
					}
					else if (FileIsValidMediaType(path))
					{
						allPaths.Add(path);
						originTotalSize += FileLength(path);
					}
				}
				filePaths = (string[])allPaths.ToArray(typeof(string));

				if (filePaths.Length == 0)
				{
					Cursor.Current = currsor;
					return;
				}

				// When the first file has the .cda extension, the main form's transfer-to-device
				// handler runs instead of a direct copy.
				if (Path.GetExtension(filePaths[0]).Equals(".cda", StringComparison.OrdinalIgnoreCase))
				{
					MainForm.Current.xferToDeviceButton_Click(this, new EventArgs());
				}
				else
				{
					// The list is trimmed to what fits in the free space on the destination,
					// originTotalSize is recomputed for the trimmed list through the out
					// parameter, and a failed space check aborts the drop.
					long spaceOnDest = (long)this.GetSpaceOnDest(this.SourcePath);
					filePaths = GetFilePathsToTransferThatFitOnDevice(filePaths, spaceOnDest, out originTotalSize);
					if (!CheckForSpaceOnDest(this.SourcePath, originTotalSize))
					{
						Cursor.Current = currsor;
						return;
					}
					if (this.BackupMode)
					{
						// Source folder path can only be within the Source device path
						StartTransferOfFiles(filePaths, sourceFolderPath, this.SourcePath, true);
					}
					else
					{
						// Outside BackupMode, files dropped from under DestPath keep DestPath as
						// their root and SourcePath as the target; any other drop is started with
						// no roots.
						if (this.DestPath != null &&
							sourceFolderPath.StartsWith(DestPath, StringComparison.OrdinalIgnoreCase))
						{
							StartTransferOfFiles(filePaths, this.DestPath, this.SourcePath, true);
						}
						else
						{
							StartTransferOfFiles(filePaths, null, null, true);
						}
					}
				}
			}
			// check for downloading item:
			else if (treeView.Enabled &&
					e.Data.GetDataPresent(typeof(MediaFileCollection)))			{
				// Only while the tree is enabled is a dropped collection handed to the feed view
				// to download, and only if that view exists.
				MediaFileCollection mediaFiles = (MediaFileCollection)e.Data.GetData(typeof(MediaFileCollection));

				if (MainForm.Current.FeedViewCtrl != null)
				{
					MainForm.Current.FeedViewCtrl.StartDownloadOfMediaFiles(mediaFiles);
				}
			}

			Cursor.Current = currsor;
		}
		#endregion

		/// <summary>
		/// Fills the music, photo and video root nodes on first selection and clears the
		/// camera and game root nodes before passing the selection on.
		/// </summary>
		protected override void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (e.Node != null)
			{
				// Roots are filled only while they have no children, so later selections keep
				// their nodes; the fill runs on a worker with forceClear set.
				if (e.Node == MusicRootNode)
				{
					if (MusicRootNode.Nodes.Count < 1)
					{
						this.StartTreeViewBranchExpandWorker(
							treeView,
							MusicRootNode, 
							MusicRootNode.Tag as string,
							this.ShowPlaylistsInTreeView,
							true);
					}
				}
				else if (e.Node == PhotoRootNode)
				{
					if (PhotoRootNode.Nodes.Count < 1)
					{
						this.StartTreeViewBranchExpandWorker(
							treeView,
							PhotoRootNode, 
							PhotoRootNode.Tag as string,
							this.ShowPlaylistsInTreeView,
							true);
					}
				}
				else if (e.Node == VideoRootNode)
				{
					if (VideoRootNode.Nodes.Count < 1)
					{
						this.StartTreeViewBranchExpandWorker(
							treeView,
							VideoRootNode, 
							VideoRootNode.Tag as string,
							this.ShowPlaylistsInTreeView,
							true);
					}
				}
				else if (e.Node == m_cameraRootNode ||
						e.Node == GameSaveRootNode ||
						e.Node == GameRootNode)
				{
					// Leaf-only roots are emptied on each selection so no child nodes remain under
					// them.
					e.Node.Nodes.Clear();
				}
			}

			base.treeView_AfterSelect(sender, e);
		}

		protected override void ViewCtrl_KeyDown(object sender, KeyEventArgs e)
		{
			base.ViewCtrl_KeyDown(sender, e);
		}

		protected override void transferButton_Click(object sender, EventArgs e)
		{
			// The toolbar button and the menu item both run the main form's transfer-to-PC
			// handler.
			MainForm.Current.xferToPCButton_Click(sender, e);
		}

		protected override void transferMenuItem_Click(object sender, EventArgs e)
		{
			MainForm.Current.xferToPCButton_Click(sender, e);
		}
		#endregion

		#region Event Handlers
		///////////////////////////////////////
		protected virtual void treeView_BeforeSelect(object sender,
			System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// Bookmarks are saved before the selection moves away from the current node.
			this.SaveBookmarks();
		}

		///////////////////////////////////////
		protected virtual void newBookmarkButton_Click(object sender, EventArgs e)
		{
			// A new dialog is made on each click and its text box is validated on every change by
			// RequestStrDlgInputBox_TextChanged. On OK the text is sent as a transfer to
			// SourcePath, and the dialog is disposed whether or not OK was chosen.
			m_requestStrDlg = new RequestStringDlg();
			m_requestStrDlg.TitleText = ResourceMgr.Main.Localized("NewBookmark");
			m_requestStrDlg.MessageText = ResourceMgr.Main.Localized("TypeTheURLForYourBookmark");
			m_requestStrDlg.TextInput = "";
			m_requestStrDlg.textInputBox.TextChanged += new EventHandler(RequestStrDlgInputBox_TextChanged);
			if (DialogResult.OK == m_requestStrDlg.ShowDialog())
			{
				string strReqString = m_requestStrDlg.TextInput;
				// add the http header if it's missing
				if (strReqString.IndexOf("http://", 0, StringComparison.OrdinalIgnoreCase) < 0 &&
					strReqString.IndexOf("https://", 0, StringComparison.OrdinalIgnoreCase) < 0)
				{
					strReqString = "http://" + strReqString;
				}
				MainForm.DeviceShadowCtrl.StartTransferOfFiles(new string[] { strReqString }, this.SourcePath, this.SourcePath, true);
			}
			m_requestStrDlg.Dispose();
		}

		protected virtual void RequestStrDlgInputBox_TextChanged(object sender, EventArgs e)
		{
			bool	isValid;
			string	msg = null;

			try
			{
				string strReqString = m_requestStrDlg.TextInput;
				// add the http header if it's missing
				if (strReqString.IndexOf("http://", 0, StringComparison.OrdinalIgnoreCase) < 0 &&
					strReqString.IndexOf("https://", 0, StringComparison.OrdinalIgnoreCase) < 0)
				{
					strReqString = "http://" + strReqString;
				}

				Uri url = new Uri(strReqString);
				isValid = url.IsWellFormedOriginalString();
				if (!isValid)
				{
					msg = string.Format(ResourceMgr.Main.Localized("PleaseEnterAWellFormedURL"));
				}
			}
			catch(Exception x)
			{
				isValid = false;
				msg = string.Format(ResourceMgr.Main.Localized("PleaseEnterAValidURL_0"), x.Message);
			}

			m_requestStrDlg.ShowBalloonTip(msg);
			m_requestStrDlg.TextValid = isValid;
		}

		#endregion

		private void backupAllButton_Click(object sender, EventArgs e)
		{
			StartBackup();
		}

		private void restoreAllButton_Click(object sender, EventArgs e)
		{
			StartRestore();
		}

		/// <summary>
		/// Custom Class which constructs the AddMediaItems thread in a way appropriate for connected devices
		/// </summary>
		public partial class AddMediaItemWorkerDevice : AddMediaItemWorker
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="AddMediaItemWorkerDevice"/> class.
			/// </summary>
			/// <param name="folderPaths">The folder paths.</param>
			/// <param name="fileExts">The file exts.</param>
			/// <param name="mediaItems">The media items.</param>
			/// <param name="targetType">Type of the target.</param>
			/// <param name="recurseIntoFolders">if set to <c>true</c> [recurse into folders].</param>
			public AddMediaItemWorkerDevice(
				string[] folderPaths,
				string[] fileExts,
				MediaItemCollection mediaItems,
				Type targetType,
				bool recurseIntoFolders)
				: base(
				folderPaths,
				fileExts,
				mediaItems,
				targetType,
				recurseIntoFolders)
			{
				// Device scans set the base worker's ProgressTime to one second.
				base.ProgressTime = TimeSpan.FromSeconds(1.0d);
			}
		}
	}
}
