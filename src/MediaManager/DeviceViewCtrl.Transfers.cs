using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Security.Permissions;
using System.Security.Cryptography;
using MediaManager.GUI;
using MediaManager.Playback;
using MediaManager.Dialogs;
using Sony.MediaSoftware.Kernel;
using log4net;

namespace MediaManager
{
	public partial class DeviceViewCtrl : ViewCtrl
	{
		protected override void AddMediaItems(string[] folderPaths, string[] fileExts, Type targetType, bool recurseIntoFolders)
		{
			// A hidden list is not refreshed, and no worker is created.
			if (!listView.Visible)
				return;

      // Backup mode enumerates with the plain worker; otherwise the device-specific one is used.
      if (BackupMode)
      {
        m_addMediaItemWorker = new AddMediaItemWorker(folderPaths, fileExts, m_mediaItems, targetType, recurseIntoFolders);
      }
      else
      {
        m_addMediaItemWorker = new AddMediaItemWorkerDevice(folderPaths, fileExts, m_mediaItems, targetType, recurseIntoFolders);
      }

			Cursor = Cursors.AppStarting;

      // Clear items in listview
			listView.Items.Clear();

			listView.Text = ResourceMgr.Main.Localized("_Updating_");
			selectedItemsInfoLabel.Text = ResourceMgr.Main.Localized("_Updating_");

			UpdateInfoPanel(null); 
			infoPanel.Refresh();

			// Thumbnail zooming is stopped and held off while the list is rebuilt, so it never
			// works on items that are being cleared.
			if (m_thumbZoomManager != null)
			{
        m_thumbZoomManager.PreventManagingFromStarting = true;
				m_thumbZoomManager.StopAnyZoomerActivity();
			}

			// The delegate context is set before Start so progress and completion callbacks can be
			// routed through this control.
			m_addMediaItemWorker.DelegateContext = this;
			m_addMediaItemWorker.ProgressHandler += new JobProgressHandler(AddItemWorker_Progress);
			m_addMediaItemWorker.CompleteHandler += new JobCompleteHandler(AddItemWorker_Completed);
			m_addMediaItemWorker.Start();
		}

		/// <summary>
		/// Copying needs CopyMusicFiles and either the device codec extension or a playable
		/// extension. The comparison is case-insensitive only because the extension is lowercased.
		/// </summary>
		public virtual bool CanCopyAudioFile(
			string pathName)
		{
			string fileExt = Path.GetExtension(pathName).ToLower();

			// Check if music files may be copied:
			if (AppState.State.CopyMusicFiles)
			{
				// If device codec is set and the file ext is the device codec, we can copy it
				if (fileExt.Equals(AppState.State.MusicEncodingFileExt))
					return true;

				// If file is natively playable, we can copy it
				if (Array.IndexOf(AppState.State.MusicPlayableExtensions, fileExt, 0, AppState.State.MusicPlayableExtensions.Length) >= 0)
					return true;
			}

			return false;
		}

		public virtual bool CanCopyPhotoFile(
			string pathName)
		{
			string fileExt = Path.GetExtension(pathName).ToLower();

			// Check if photo files may be copied:
			if (AppState.State.CopyPhotoFiles)
			{
				// If device codec is set and the file ext is the device codec, we can copy it
				if (fileExt.Equals(AppState.State.PhotoEncodingFileExt))
					return true;

				// If file is natively viewable, we can copy it
				if (Array.IndexOf(AppState.State.PhotoViewableExtensions, fileExt, 0, AppState.State.PhotoViewableExtensions.Length) >= 0)
					return true;
			}

			return false;
		}

		public bool CanCopyVideoFile(
			string pathName)
		{
			// The lite feature set allows video copies even when CopyVideoFiles is off.
			if (AppState.State.CopyVideoFiles || AppState.State.IsLiteFeatureSet)
			{
				// If file is in a viewable extension, and can be natively played by YV
				string fileExt = Path.GetExtension(pathName).ToLower();

				// Need to use Strict compatiblity check, if YV Gold!
				PmmkKernel.EDeviceFileCompatibility fileCompatFlags =
					(AppState.State.IsFullFeatureSet)
					? AppState.State.DeviceStrictFileCompatibilityFlags
					: AppState.State.DeviceFileCompatibilityFlags;

				// Both the extension and the kernel check must pass. A negative kernel result
				// means not compatible.
				if (Array.IndexOf(AppState.State.VideoViewableExtensions, fileExt, 0, AppState.State.VideoViewableExtensions.Length) >= 0
					&& PmmkKernel.CheckVideoFileCompatibilityStandard(pathName, fileCompatFlags) >= 0)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Text files have no copy-enable setting; the extension alone decides.
		/// </summary>
		public virtual bool CanCopyTextFile(
			string pathName)
		{
			string fileExt = Path.GetExtension(pathName).ToLower();

			if (Array.IndexOf(AppState.State.TextViewableExtensions, fileExt, 0, AppState.State.TextViewableExtensions.Length) >= 0)
				return true;

			return false;
		}
		
		/// <summary>
		/// Both arguments are rewritten in place, so callers must pass the folder derived from the
		/// same file path.
		/// </summary>
		protected void ValidateFilePathLength(ref string dstFolder, ref string dstFilePath)
		{
			// Only paths past either device limit are rewritten; paths within both limits are
			// returned unchanged.
			if (dstFolder.Length > AppState.State.DeviceFolderPathMaxLength
				|| dstFilePath.Length > AppState.State.DeviceFilePathMaxLength)
			{  // Path limit is exceeded

				// Truncate the destination folder because this is where the error shows up, Trek 13044
				if (dstFolder.Length > AppState.State.DeviceFolderPathMaxLength)
					dstFolder = dstFolder.Substring(0, AppState.State.DeviceFolderPathMaxLength);
	
				// The extension is split off first so truncation cuts the name, not the extension.
				string fileExt = Path.GetExtension(dstFilePath);
				dstFilePath = Path.GetFileNameWithoutExtension(dstFilePath);

				// 10/09/05: Cap it to dest folder + dest file name without ext
				dstFilePath = Path.Combine(dstFolder, dstFilePath);
				
				// Leaves room for the extension so the final path never exceeds
				// DeviceFilePathMaxLength. Example: limit 100 and ".mp3" cap the stem at 96 chars,
				// and the extension brings it back to 100.
				if (dstFilePath.Length > AppState.State.DeviceFilePathMaxLength - fileExt.Length)
					dstFilePath = dstFilePath.Substring(0, AppState.State.DeviceFilePathMaxLength - fileExt.Length);

				dstFilePath = Path.ChangeExtension(dstFilePath, fileExt);
			}
		}

		protected void CreateDestinationFolderAndUpdateGUI(string dstFolder, ref bool updateTargetGUI)
		{
			// If designated as slow, slow down the creation of folders on device to reduce perceptible
			// latency before the thumb drop & transfer start. This will result in slow copies, however 
			// (as we're significantly slowing down the process) but am choosing the user experience as 
			// the more important aspect at this points
			if (!AppState.State.DeviceUpdateIsSlow )
			{
				MobileDevice device = MainForm.CurrentDevice;
				bool updateTreeview = false;
				// A null folder skips creation, but it is still passed to path conversion below.
				if (dstFolder != null && !device.DirectoryExists(dstFolder) )
				{
					device.DirectoryCreateDirectory(dstFolder);
					updateTreeview = true;
				}

				if (updateTargetGUI)
				{
					if (updateTreeview)
						UpdateTreeView(true);

					// The device path is converted to its shadow path because the tree shows
					// shadow folders.
					SelectTreeNodeFromPath(device.ConvertDevicePathToShadowPath(dstFolder));
					updateTargetGUI = false;
				}
			}
		}
		
		// Kind of a hack method added mainly for drag drop. Should not need specific cast code
		// to dest folder type
		// returns dest file paths (added for auto playlist creation)
		public virtual string[] StartTransferOfFiles(string[] srcFilePaths, string sourceRoot, string destRoot, bool updateTargetGUI)
		{
			// Marshals onto the UI thread because this method touches controls and the cursor. It
			// blocks until done so the computed paths can be returned.
			if (this.InvokeRequired)
			{
				StartTransferOfFilesCallback callback = 
					new StartTransferOfFilesCallback(StartTransferOfFiles);

				return (string[])this.Invoke(callback, new object[] {srcFilePaths, sourceRoot, destRoot, updateTargetGUI});
			}
			else
			{
				ArrayList invalidFiles = new ArrayList();
				ArrayList failedFiles = new ArrayList();
				ArrayList computedFiles = new ArrayList();

				Cursor cursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;

				int srcFolderPathLength = (sourceRoot != null) ? sourceRoot.Length : 0;
				// Drops the separator after the root so the remainder is relative; a root of 3
				// chars or less, like "C:\", already ends in one. Example: "D:\Music" (8) becomes
				// 9, so "D:\Music\a\b.mp3" yields "a\b.mp3".
				srcFolderPathLength = (srcFolderPathLength > 3) ? (srcFolderPathLength + 1) : srcFolderPathLength;
	
				// Falls back to the device root so bookmark copies always have a target.
				if (string.IsNullOrEmpty(DestPath))
				{
          DestPath = MainForm.Current.DevicePathRoot;
				}

				for (int fileIndex = 0; fileIndex < srcFilePaths.Length; fileIndex++)
				{
					string srcFilePath = srcFilePaths[fileIndex];
          // With both roots given, the source tree is mirrored under destRoot. Otherwise files are
          // routed into the device folder for their media type under SourcePath.
          if ((sourceRoot != null) && (sourceRoot.Length > 0) && (destRoot != null) && (destRoot.Length > 0))
          {
          
            // Null means the item is not in the library. URL-like paths are then imported as
            // bookmarks, so their format can be converted on drop.
            MediaItem mediaItem = MediaItem.Import(srcFilePath, false);
            if (mediaItem == null)
            {
              // If this is a file that we don't have in library, like a bookmark item, do an import now
              // This will allow for bookmark format conversion upon device drop. Conversion is needed to convert
              // old device format, removing firefox reference for upgrades, for instance
              if (srcFilePath.StartsWith("http", StringComparison.InvariantCultureIgnoreCase)
                || srcFilePath.StartsWith("file:", StringComparison.InvariantCultureIgnoreCase))
              {
                mediaItem = MediaItem.Library.ImportBookmark(srcFilePath, null, DateTime.UtcNow, Path.Combine(this.SourcePath, AppState.State.TextFolder ?? string.Empty));
              }
            }

            if (mediaItem == null)
              continue;

            // These types need metadata loaded before MediaFiles holds the full file set.
            if (mediaItem is MediaItemGameSave || mediaItem is MediaItemGame || mediaItem is MediaItemText)
              mediaItem.GetMetadataAndThumbImages();

            // Iterates files in reverse order. A throw from one file is caught per file, so the
            // rest of the item is still queued.
            for (int j = mediaItem.MediaFiles.Count - 1; j >= 0; j--)
            {
              MediaFile mediaFile = mediaItem.MediaFiles[j];
              try
              {
                string dstFilePath;
                srcFilePath = mediaFile.SrcFilePath;

                // Deal with Bookmarks (Before creating device paths)
                if (mediaItem is MediaItemBookmark)
                {
                  // Assign to bookmark folder under shadow root
                  if (destRoot == MainForm.Current.ShadowPath)
                  {
                    string shadowBookmarksFolderPath = Path.Combine(this.SourcePath, AppState.State.BookmarkFolder);
                    string shadowBookmarkFilePath = Path.Combine(shadowBookmarksFolderPath, MediaItemBookmark.BookmarkFileName);

                    // Merge it to library bookmarks in shadow folder before pushing it to device.
                    MediaItemBookmark.MergeBookmark(shadowBookmarkFilePath, mediaItem);

                    if (MainForm.Current.IsDeviceConnected)
                    {
                      // Since device is connected, copy the file directly
                      string destBookmarksFolderPath = Path.Combine(this.DestPath, AppState.State.BookmarkFolder);
                      if (Directory.Exists(destBookmarksFolderPath) == false)
                        Directory.CreateDirectory(destBookmarksFolderPath);

                      string deviceBookmarkFilePath = Path.Combine(destBookmarksFolderPath, MediaItemBookmark.BookmarkFileName);

                      // Copy file directly, leave newer on destination side
                      ViewCtrl.CopyFileAndTimeStamps(shadowBookmarkFilePath, deviceBookmarkFilePath, true);
                    }
                    else
                    {
                      // queue it for when device is hotplugged and reconnected (fixes TRK 11623)
                      this.DeviceSyncQueueTransfer(mediaItem.MediaFiles.Default.URL, mediaItem.Name);
                    }
                  }
                  else  // e.g. dest points to we device
                  {
                    // If device rebuilt, bookmark was probably not updated yet, 
                    // Merge it to device bookmarks if device bookarks file exists
                    // Otherwise copy over newly constucted bookmarks to the destination
                    string destBookmarksFolderPath = Path.Combine(destRoot, AppState.State.BookmarkFolder);
                    string destBookmarkFilePath = Path.Combine(destBookmarksFolderPath, MediaItemBookmark.BookmarkFileName);
                    if (File.Exists(destBookmarkFilePath))
                    {
                      MediaItemBookmark.MergeBookmark(destBookmarkFilePath, mediaItem);
                    }
                    else
                    {
                      ((MediaItemBookmark)mediaItem).SaveAsFavorite(destRoot);
                    }
                  }
                  // Skips path computation and queuing, because bookmarks are merged into a single
                  // shared file instead of being copied one by one.
                  continue;    // Bookmarks are merged, so no transfer is queued for this media file
                }
                else
                {
                  // Assumes srcFilePath lies under sourceRoot; a shorter path makes Substring
                  // throw, and the file is then reported as failed.
                  dstFilePath = Path.Combine(destRoot, srcFilePath.Substring(srcFolderPathLength));
                }

                string dstFolderPath = Path.GetDirectoryName(dstFilePath);
                ValidateFilePathLength(ref dstFolderPath, ref dstFilePath);

                // Sanitize srcFilePath
                dstFilePath = FileSystemUtils.ValidateFilePath(dstFilePath);

                // updateTargetGUI is cleared after the first use, so the tree is refreshed and
                // selected once per call, not once per file.
                if (updateTargetGUI)
                {
                  UpdateTreeView(true);
                  // bookmards don't get their own folder, so path needs to be hardcoded
                  if (mediaItem is MediaItemGameSave)
                    SelectTreeNodeFromPath(Path.Combine(this.SourcePath, AppState.State.GameSaveFolder));
                  else if (mediaItem is MediaItemGame)
                    SelectTreeNodeFromPath(Path.Combine(this.SourcePath, AppState.State.GameFolder));
                  else if (mediaItem is MediaItemVideo)
                    SelectTreeNodeFromPath(Path.Combine(this.SourcePath, AppState.State.VideoFolder));
                  else if (mediaItem is MediaItemBookmark)
                    SelectTreeNodeFromPath(Path.Combine(this.SourcePath, AppState.State.BookmarkFolder));
                  else if (mediaItem is MediaItemText)
                    SelectTreeNodeFromPath(Path.Combine(this.SourcePath, AppState.State.TextFolder ?? string.Empty));
                  else
                    SelectTreeNodeFromPath(dstFolderPath);
                  updateTargetGUI = false;
                }

                // Each destination goes both to the returned list and to the transfer queue, so
                // callers such as playlist building see exactly what was queued.
                computedFiles.Add(dstFilePath);
                m_transferMgr.Add(dstFilePath, srcFilePath, dstFilePath);
              }
              catch
              {
                failedFiles.Add(srcFilePath);
              }
            }
          }
          else if (!string.IsNullOrEmpty(this.SourcePath))
          {
            string dstFilePath;

						MediaItem mediaItem = MediaItem.Import(srcFilePath, false);
						if (mediaItem == null)
						{
							// If this is a file that we don't have in library, like a bookmark item, do an import now
							// This will allow for bookmark format conversion upon device drop. Conversion is needed to convert
							// old device format, removing firefox reference for upgrades, for instance
							if (srcFilePath.StartsWith("http", StringComparison.InvariantCultureIgnoreCase)
								|| srcFilePath.StartsWith("file:", StringComparison.InvariantCultureIgnoreCase))
							{
								mediaItem = MediaItem.Library.ImportBookmark(srcFilePath, null, DateTime.UtcNow, Path.Combine(this.SourcePath, AppState.State.TextFolder ?? string.Empty));
							}
						}

						// A file that cannot be imported, or is missing on the device, is listed
						// as incompatible and never queued.
						if (mediaItem == null || !MainForm.CurrentDevice.FileExists(srcFilePath))
						{
							invalidFiles.Add(Path.GetFileName(srcFilePath));
						}
						else
						{
							try
							{
								// Path of where it will go on device
								string dstFolderPath = Path.GetDirectoryName(srcFilePath);
								// Keeps only the immediate parent folder name as the subfolder on
								// the device, dropping the rest of the source hierarchy.
								int lastIndex = dstFolderPath.LastIndexOf(Path.DirectorySeparatorChar);
								if (lastIndex >= 0) 
									dstFolderPath = dstFolderPath.Substring(lastIndex + 1);

								// Sanitize, as folders can be named arbitrarily
								dstFolderPath = FileSystemUtils.ValidateFilePath(dstFolderPath);

								switch (mediaItem.MediaType)
								{
									case EMediaType.EMediaType_GameSave:
										dstFolderPath = Path.Combine(Path.Combine(this.SourcePath, AppState.State.GameSaveFolder), dstFolderPath);

									  if (updateTargetGUI)
									  {
									    UpdateTreeView(true);
                      SelectTreeNodeFromPath(Path.Combine(this.SourcePath, AppState.State.GameSaveFolder));
                      updateTargetGUI = false;
									  }

                    mediaItem.GetMetadataAndThumbImages();
                    for (int i = mediaItem.MediaFiles.Count - 1; i >= 0; i--)
                    {
                      MediaFile mf = mediaItem.MediaFiles[i];

                      srcFilePath = mf.SrcFilePath;
                      dstFilePath = Path.Combine(dstFolderPath, Path.GetFileName(mf.SrcFilePath));
                      ValidateFilePathLength(ref dstFolderPath, ref dstFilePath);

                      // Sanitize srcFilePath
                      dstFilePath = FileSystemUtils.ValidateFilePath(dstFilePath);

                      computedFiles.Add(dstFilePath);
                      m_transferMgr.Add(dstFilePath, srcFilePath, dstFilePath);
                    }
                    break;
									case EMediaType.EMediaType_Game:
										dstFolderPath = Path.Combine(Path.Combine(this.SourcePath, AppState.State.GameFolder), dstFolderPath);

									  if (updateTargetGUI)
									  {
									    UpdateTreeView(true);
                      SelectTreeNodeFromPath(Path.Combine(this.SourcePath, AppState.State.GameFolder));
                      updateTargetGUI = false;
									  }

                    mediaItem.GetMetadataAndThumbImages();
                    for (int i = mediaItem.MediaFiles.Count - 1; i >= 0; i--)
                    {
                      MediaFile mf = mediaItem.MediaFiles[i];

                      srcFilePath = mf.SrcFilePath;
                      dstFilePath = Path.Combine(dstFolderPath, Path.GetFileName(mf.SrcFilePath));
                      ValidateFilePathLength(ref dstFolderPath, ref dstFilePath);

                      // Sanitize srcFilePath
                      dstFilePath = FileSystemUtils.ValidateFilePath(dstFilePath);

                      computedFiles.Add(dstFilePath);
                      m_transferMgr.Add(dstFilePath, srcFilePath, dstFilePath);
                    }
                    break;
                  case EMediaType.EMediaType_Music:
                    if (!mediaItem.ArePropertiesUpToDate)
                      mediaItem.GetMetadataAndThumbImages();

                    srcFilePath = mediaItem.SrcFilePath;

                    // Check if the alt path folder exists before using it.
                    if ( String.IsNullOrEmpty(AppState.State.MusicFolderAlt) || !Directory.Exists(Path.Combine(SourcePath, AppState.State.MusicFolderAlt)) )
                        dstFolderPath = Path.Combine(Path.Combine(this.SourcePath, AppState.State.MusicFolder), dstFolderPath);
                    else
                        dstFolderPath = Path.Combine(Path.Combine(this.SourcePath, AppState.State.MusicFolderAlt), dstFolderPath);

                    dstFilePath = Path.Combine(dstFolderPath, Path.GetFileName(srcFilePath));
                    ValidateFilePathLength(ref dstFolderPath, ref dstFilePath);

                    // Sanitize srcFilePath
                    dstFilePath = FileSystemUtils.ValidateFilePath(dstFilePath);

                    if (updateTargetGUI)
                    {
                      UpdateTreeView(true);
                      SelectTreeNodeFromPath(dstFolderPath);
                      updateTargetGUI = false;
                    }

                    string dstTemplateID = MusicTemplateID;
                    bool canCopy = false;
                    // only copy audio files that carry no video stream
                    if (CanCopyAudioFile(srcFilePath) && mediaItem.VideoStreamCount < 1)
                    {
                      canCopy = true;
                    }

                    // Filesize is not above the estimated encoded size at the 
                    // Music Encoding Rate then we will copy it
                    if (canCopy
                      && mediaItem.MediaFiles.Default.Size <= mediaItem.EstimateEncodedSize(this.MusicEncodingBitRate))
                    {
                        // check if the job is already in the transcode manager
                        if (m_transcodeMgr.Items.FindByID(dstFilePath) == -1)
                        {
                            computedFiles.Add(dstFilePath);
                            m_transferMgr.Add(dstFilePath, srcFilePath, dstFilePath);
                        }
                    }
                    else
                    {
                      // Encode Music
                      dstFilePath = Path.ChangeExtension(dstFilePath, AppState.State.MusicEncodingFileExt);

                      // This is the mirror check: no transcode is queued when a plain transfer
                      // already owns the destination.
                      if (m_transferMgr.Items.FindByID(dstFilePath) == -1)
                      {
                        computedFiles.Add(dstFilePath);

                        // The job is added and then looked up by ID under the same lock, so
                        // nothing else can change the items in between.
                        lock (m_transcodeMgr.SyncRoot)
                        {
                          // Assign to transcode mgr
                          int nJobIndex = m_transcodeMgr.Add(dstFilePath, srcFilePath, dstFilePath);
                          // A negative index means no job was added, so no template is set.
                          if (nJobIndex >= 0)
                          {
                            IJob transcodeJob = (IJob)m_transcodeMgr.Items[dstFilePath];
                            ITranscode transcode = (ITranscode)transcodeJob;

                            // Determine template selection for music based on the encoding bit rate setting
                            if (mediaItem.MediaFiles.Default.Size <= mediaItem.EstimateEncodedSize(this.MusicEncodingBitRate)) // Filesize is not above the estimated encoded size at the Music Encoding Rate
                            {
                              for (int i = 0; i < transcode.TemplateCount; i++)
                              {
                                // Compare the templates from lowest bitrate to highest
                                if ((mediaItem.MediaFiles.Default.Size <= mediaItem.EstimateEncodedSize(transcode.GetTemplateBitrate(i)) * 1.05)) // Filesize is not above 105% of the estimated encoded size
                                {
                                  dstTemplateID = transcode.GetTemplateID(i);
                                  break;
                                }
                              }
                            }

                            transcode.SetTemplate(dstTemplateID);
                          }
                        }
                      }
                    }
                    break;
                  case EMediaType.EMediaType_Video:
                    if (!mediaItem.ArePropertiesUpToDate)
                      mediaItem.GetMetadataAndThumbImages();

                    srcFilePath = mediaItem.SrcFilePath;

                    // Opaque items count as compatible and are never sized or transcoded.
                    bool isPropertyMatch = CanCopyVideoFile(srcFilePath) || mediaItem.Opaque;

                    // Only the full feature set also requires the file to fit the video bitrate
                    // estimate; other sets accept any compatible file regardless of size.
                    if (!mediaItem.Opaque && AppState.State.IsFullFeatureSet)
                    {
                      isPropertyMatch &= (mediaItem.MediaFiles.Default.Size <= mediaItem.EstimateEncodedSize(this.VideoEncodingBitRate));
                    }

                    // Determine dest folder

                    // Special handling of DVD Video - shouldn't be necessary once
                    // we're staring at mobileMedia in the file cache - where the
                    // folder will have the name of the drive
                    try
                    {
                      // For DVD sources, the disc folder or volume name above VIDEO_TS names the
                      // device folder, so titles from different discs don't collide.
                      if (srcFilePath.IndexOf("VIDEO_TS", StringComparison.OrdinalIgnoreCase) != -1)
                      {
                        DirectoryInfo parentInfo = System.IO.Directory.GetParent(srcFilePath);
                        // A parent FullName of 3 chars or less is a drive root such as "E:\", so
                        // the volume label is used instead.
                        if (parentInfo.Parent != null && parentInfo.Parent.FullName.Length > 3)
                        {
                          dstFolderPath = Path.GetFileName(parentInfo.Parent.FullName);
                        }
                        else
                        {
                          dstFolderPath = MobileDevice.GetVolumeNameOfDrive(Path.GetPathRoot(srcFilePath));
                        }
                      }
                    }
                    catch
                    {
											// ignore errors
                    }

                    dstFolderPath = Path.Combine(Path.Combine(this.SourcePath, AppState.State.VideoFolderAlt), dstFolderPath);

                    string fileName = Path.GetFileName(srcFilePath);
                    dstFilePath = Path.Combine(dstFolderPath, fileName);
                    dstFilePath = FileSystemUtils.ValidateFilePath(dstFilePath);

                    // Both video file type and encoding bitrate are compatible, so directly transfer it
                    if (isPropertyMatch)
                    {
                      if (m_transcodeMgr.Items.FindByID(dstFilePath) == -1)
                      {
                        computedFiles.Add(dstFilePath);
                        m_transferMgr.Add(dstFilePath, srcFilePath, dstFilePath);
                      }
                    }
                    else
                    {
                      // Transcode video only for Full, since we can't transcode for Punch
                      if (AppState.State.IsFullFeatureSet)
                      {
                        dstFilePath = Path.ChangeExtension(dstFilePath, AppState.State.VideoEncodingFileExt);

                        if (m_transferMgr.Items.FindByID(dstFilePath) == -1)
                        {
                          computedFiles.Add(dstFilePath);

                          lock (m_transcodeMgr.SyncRoot)
                          {
                            int nJobIndex = m_transcodeMgr.Add(dstFilePath, srcFilePath, dstFilePath);
                            if (nJobIndex >= 0)
                            {
                              IJob transcodeJob = (IJob)m_transcodeMgr.Items[dstFilePath];
                              ITranscode transcode = (ITranscode)transcodeJob;
                              transcode.SetTemplate(this.VideoTemplateID);
                            }
                          }
                        }
                      }
                      else
                      {
                        // Nullify Has Detect, etc by disabling sync if src doesnt match destination
                        if (mediaItem.RequiresTranscode)
                          mediaItem.SyncStatus = ESyncStatus.NoSync;
            
                        // add it an invalid list, as it is not playable on the device
                        invalidFiles.Add(Path.GetFileName(srcFilePath));
                      }
                    }

					// Runs for every media type that reaches this point, not only video. The bound
					// "i > 0" skips index 0, the default file already queued above, and adds only
					// companion files.
					for (int i = mediaItem.MediaFiles.Count - 1; i > 0; i--)
					{
						MediaFile mf = mediaItem.MediaFiles[i];

						srcFilePath = mf.SrcFilePath;
						dstFilePath = Path.Combine(dstFolderPath, Path.GetFileName(mf.SrcFilePath));
						ValidateFilePathLength(ref dstFolderPath, ref dstFilePath);

						// Sanitize srcFilePath
						dstFilePath = FileSystemUtils.ValidateFilePath(dstFilePath);

						computedFiles.Add(dstFilePath);
						m_transferMgr.Add(dstFilePath, srcFilePath, dstFilePath);
					}

                    break;
                  case EMediaType.EMediaType_Photo:
                    if (!mediaItem.ArePropertiesUpToDate)
                      mediaItem.GetMetadataAndThumbImages();

                    // Every file in the item is compared by the default file's size, not its own.
                    foreach (MediaFile mf in mediaItem.MediaFiles)
                    {
                      srcFilePath = mf.SrcFilePath;

                      // Check if the alt path folder exists before using it.
                      if ( String.IsNullOrEmpty(AppState.State.PhotoFolderAlt) || !Directory.Exists(Path.Combine(SourcePath, AppState.State.PhotoFolderAlt)) )
                          dstFolderPath = Path.Combine(Path.Combine(this.SourcePath, AppState.State.PhotoFolder), dstFolderPath);
                      else
                          dstFolderPath = Path.Combine(Path.Combine(this.SourcePath, AppState.State.PhotoFolderAlt), dstFolderPath);

                      dstFilePath = Path.Combine(dstFolderPath, Path.GetFileName(srcFilePath));
                      ValidateFilePathLength(ref dstFolderPath, ref dstFilePath);

                      // Sanitize srcFilePath
                      dstFilePath = FileSystemUtils.ValidateFilePath(dstFilePath);

                      if (updateTargetGUI)
                      {
                        UpdateTreeView(true);
                        SelectTreeNodeFromPath(dstFolderPath);
                        updateTargetGUI = false;
                      }

                      // Both the photo file type and encoding
                      //  bitrate are compatable.
                      if (CanCopyPhotoFile(srcFilePath)
                        && mediaItem.MediaFiles.Default.Size <= mediaItem.EstimateEncodedSize(this.PhotoEncodingBitRate))
                      {
                          if (m_transcodeMgr.Items.FindByID(dstFilePath) == -1)
                          {
                            computedFiles.Add(dstFilePath);
                            m_transferMgr.Add(dstFilePath, srcFilePath, dstFilePath);
                          }
                      }
                      else
                      {
                        dstFilePath = Path.ChangeExtension(dstFilePath, AppState.State.PhotoEncodingFileExt);

                        if (m_transferMgr.Items.FindByID(dstFilePath) == -1)
                        {
                          computedFiles.Add(dstFilePath);

                          lock (m_transcodeMgr.SyncRoot)
                          {
                            // Assign to transcode mgr
                            int nJobIndex = m_transcodeMgr.Add(dstFilePath, srcFilePath, dstFilePath);
                            if (nJobIndex >= 0)
                            {
                              IJob transcodeJob = (IJob)m_transcodeMgr.Items[dstFilePath];
                              ITranscode transcode = (ITranscode)transcodeJob;

                              transcode.SetTemplate(this.PhotoTemplateID);
                            }
                          }
                        }
                      }
                    }
                    break;
                  case EMediaType.EMediaType_Bookmark:
                    // Bookmarks get their own folder now, we don't want heirarchy
                    string destBookmarksFolderPath = Path.Combine(this.SourcePath, AppState.State.BookmarkFolder);
                    if (updateTargetGUI)
                  {
                    UpdateTreeView(true);
                    SelectTreeNodeFromPath(destBookmarksFolderPath);
                    updateTargetGUI = false;
                  }
                  string destBookmarkFilePath = Path.Combine(destBookmarksFolderPath, MediaItemBookmark.BookmarkFileName);
                  
                  // Bookmark items do not need to have the destination heirarchy created,
                  // instead, we need to merge with the bookmarks file.
                  if (this.SourcePath == MainForm.Current.ShadowPath)  // saving on host (library)
                  {
                    // Merge it to library bookmarks in shadow folder before pushing it to device.
                    MediaItemBookmark.MergeBookmark(destBookmarkFilePath, mediaItem);
                    if (!BackupMode)
                    {
                      if (MainForm.Current.IsDeviceConnected == true)
                      {
                        // Since device is connected, copy the file directly
                        string deviceBookmarksFolderPath = Path.Combine(this.DestPath, AppState.State.BookmarkFolder);
                        if (Directory.Exists(deviceBookmarksFolderPath) == false)
                          Directory.CreateDirectory(deviceBookmarksFolderPath);

                        string deviceBookmarkFilePath = Path.Combine(deviceBookmarksFolderPath, MediaItemBookmark.BookmarkFileName);

                        // Copy file directly, leave newer on destination side
                        ViewCtrl.CopyFileAndTimeStamps(destBookmarkFilePath, deviceBookmarkFilePath, true);
                      }
                      else
                      {
                        // queue it for when device is hotplugged and reconnected (fixes TRK 11623)
                        this.DeviceSyncQueueTransfer(mediaItem.MediaFiles.Default.URL, mediaItem.Name);
                      }
                    }
                    }
                    else  // e.g. dest points to we device
                    {
                    // In backup mode, merging happens even when the file doesn't exist yet.
                    if (File.Exists(destBookmarkFilePath) || BackupMode)
                      MediaItemBookmark.MergeBookmark(destBookmarkFilePath, mediaItem);
                  else
                  {
                    // If device rebuilt, bookmark was probably not updated yet, construct
                    // bookmarks and save them onto the destination
                    ((MediaItemBookmark)mediaItem).SaveAsFavorite(destRoot);
                  }
                }
                break;

              case EMediaType.EMediaType_Text:
                mediaItem.GetMetadataAndThumbImages();

                MediaFile tempMF = mediaItem.MediaFiles.Default;
                srcFilePath = tempMF.SrcFilePath;

                dstFolderPath = Path.Combine(this.SourcePath, AppState.State.TextFolder);
                dstFilePath = Path.Combine(dstFolderPath, Path.GetFileName(srcFilePath));
                ValidateFilePathLength(ref dstFolderPath, ref dstFilePath);

                // Sanitize srcFilePath
                dstFilePath = FileSystemUtils.ValidateFilePath(dstFilePath);

                if (updateTargetGUI)
                {
                  UpdateTreeView(true);
                  SelectTreeNodeFromPath(dstFolderPath);
                  updateTargetGUI = false;
                }

                if (CanCopyTextFile(srcFilePath))
                {
                  // Recomputed from the text file's own folder, so companion files keep their
                  // paths relative to it. It also overwrites the value later playlist recursion
                  // does not use.
                  srcFolderPathLength = Path.GetDirectoryName(srcFilePath).Length + 1;

                  for (int i = mediaItem.MediaFiles.Count - 1; i >= 0; i--)
                  {
                    srcFilePath = mediaItem.MediaFiles[i].SrcFilePath;
                    dstFilePath = Path.Combine(dstFolderPath, srcFilePath.Substring(srcFolderPathLength));

                    // Sanitize srcFilePath
                    dstFilePath = FileSystemUtils.ValidateFilePath(dstFilePath);

                    if (m_transcodeMgr.Items.FindByID(dstFilePath) == -1)
                    {
                      computedFiles.Add(dstFilePath);
                      m_transferMgr.Add(dstFilePath, srcFilePath, dstFilePath);
                    }
                  }
                }
                else    // convert and transfer storage engine txt files as htm
                {
                  // Text files not in the viewable list are converted to .htm through the
                  // transcode manager.
                  dstFilePath = Path.ChangeExtension(dstFilePath, ".htm");
                  if (m_transferMgr.Items.FindByID(dstFilePath) == -1)
                  {
                    computedFiles.Add(dstFilePath);

                    lock (m_transcodeMgr.SyncRoot)
                    {
                      // Assign to transcode mgr
                      int nJobIndex = m_transcodeMgr.Add(dstFilePath, srcFilePath, dstFilePath);
                      if (nJobIndex >= 0)
                      {
                        IJob transcodeJob = (IJob)m_transcodeMgr.Items[dstFilePath];
                        ITranscode transcode = (ITranscode)transcodeJob;

                        transcode.SetTemplate(this.PhotoTemplateID);
                      }
                    }
                  }
                }
                break;
              case EMediaType.EMediaType_Playlist:
                // transfer the playlist 
                Playlist playlistXML = ((MediaItemPlaylist)mediaItem).Playlist;
                if (playlistXML != null)
                {
                  string srcRootPath = Path.GetDirectoryName(srcFilePath);

                  bool isMusicPlaylist = false;
                  string[] srcMusicFiles = new string[playlistXML.Count];

                  for (int j = 0; j < playlistXML.Count; j++)
                  {
                    PlaylistItem playlistItemXML = playlistXML[j];

                    // Relative playlist entries resolve against the playlist's own folder.
                    srcMusicFiles[j] = Path.IsPathRooted(playlistItemXML.FilePath)
                      ? playlistItemXML.FilePath
                      : Path.GetFullPath(Path.Combine(srcRootPath, playlistItemXML.FilePath));

                    if (!isMusicPlaylist)
                    {
                      MediaItem playlistItem = MediaItem.Library.FindBySrcFilePath(srcMusicFiles[j]);
                      if (playlistItem != null)
                        isMusicPlaylist = playlistItem is MediaItemMusic;
                    }
                  }


                  // The recursive call runs the same routing for each entry. Its own error dialogs
                  // and StartTopJobs calls happen before the outer ones.
                  string[] dstFiles = StartTransferOfFiles(srcMusicFiles, sourceRoot, destRoot, updateTargetGUI);
                  computedFiles.AddRange((ICollection)dstFiles);

                  if (isMusicPlaylist)
                  {
                    string dstRootPath = (String.IsNullOrEmpty(AppState.State.MusicFolderAlt) || !Directory.Exists(Path.Combine(SourcePath, AppState.State.MusicFolderAlt)))
                      ? Path.Combine(this.SourcePath, AppState.State.MusicFolder)
                      : Path.Combine(this.SourcePath, AppState.State.MusicFolderAlt);
                    Playlist autoPlaylistXML = new Playlist();
                    for (int j = 0; j < dstFiles.Length; j++)
                      if (dstFiles[j].StartsWith(dstRootPath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                        autoPlaylistXML.Add(new PlaylistItem(@".\" + dstFiles[j].Substring(dstRootPath.Length + 1)));

                    dstFilePath = Path.Combine(dstRootPath, Path.GetFileName(srcFilePath));
                    dstFilePath = Path.ChangeExtension(dstFilePath, ".m3u");

                    // Temp implementation of version control.  Ideally, this file will be 
                    // written to remote device and this process gets done in HasDetect
                    string tempPath = Path.GetTempPath();
                    tempPath = Path.Combine(tempPath, Path.GetFileName(dstFilePath));
                    Playlist.ExportSimpleM3U(tempPath, autoPlaylistXML);

                    computedFiles.Add(dstFilePath);
                    int jobID = m_transferMgr.Add(dstFilePath, tempPath, dstFilePath);
                    if (jobID >= 0)
                    {
                      IJob transferJob = m_transferMgr.Items[jobID];
                      ITransfer transfer = (ITransfer)transferJob;
                      transfer.MoveFile = true; // MoveFile deletes the src file after a transfer (TRK 12657)
                    }
                  }
                  playlistXML = null;  // Named m3u's are reading while writing!  Don't delete series M3U here
			          }
                break;
            }
              }
							catch (Exception ex)
							{
                            m_log.Error(ex.Message);
								failedFiles.Add(Path.GetFileName(srcFilePath));
							}
						}
					}
				}

        // start topmost jobs after starting of drag & drop or copy & paste
        this.TranscodeMgr.StartTopJobs();
        this.TransferMgr.StartTopJobs();

				Cursor.Current = cursor;

				// Now send the invalid files back to the caller
				// And do what's proper. For now - status text
				if (srcFilePaths.Length > 0 && invalidFiles.Count >= srcFilePaths.Length)
				{
					string[] invalidFilesArray = (string[])invalidFiles.ToArray(typeof(string));

					string message =
						ResourceMgr.Main.Localized("TheFollowingFilesAreNotCompatible")
						+ Environment.NewLine;
		
					foreach (string filename in invalidFilesArray)
						message += filename + Environment.NewLine;

					SNMessageBoxResult result = SNMessageBox.Show(this,
						message,
						ResourceMgr.Main.Localized("FileError"),
						SNMessageBoxButtons.OK,
						SNMessageBoxIcon.Error);

					// Checks that the Sentinel protection has not been violated.
					// If it has, then an exception is raised.
					SNMessageBox.DialogResultFromSNMessageBoxResult(result);
				}
				else if (srcFilePaths.Length > 0 && failedFiles.Count > 0)
				{
					string[] failedFilesArray = (string[])failedFiles.ToArray(typeof(string));

					string failedText =
						ResourceMgr.Main.Localized("CannotTransferTheFollowingFiles")
						+ Environment.NewLine;

					foreach (string filename in failedFilesArray)
						failedText += filename + Environment.NewLine;

					SNMessageBoxResult result = SNMessageBox.Show(this,
						failedText,
						ResourceMgr.Main.Localized("FileError"),
						SNMessageBoxButtons.OK,
						SNMessageBoxIcon.Error);

					// Checks that the Sentinel protection has not been violated.
					// If it has, then an exception is raised.
					SNMessageBox.DialogResultFromSNMessageBoxResult(result);
				}
				
				return (string[])computedFiles.ToArray(typeof(string));
			}
		}
	}
}
