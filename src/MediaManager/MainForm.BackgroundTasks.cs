using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using log4net;
using MediaManager;
using MediaManager.Playback;
using MediaManager.GUI;
using MediaManager.Dialogs;
using Sony.MediaSoftware.Audio;
using Sony.MediaSoftware.Tools;

#pragma warning restore 612

namespace MediaManager
{
	public partial class MainForm : MediaManager.GUI.SNForm
	{
		// Protected member functions
		protected void UpdateEncodingTemplates()
		{
            // Get compress template settings
            if (AppState.State.MusicEncodingTemplateID != DeviceViewCtrl.MusicTemplateID)
            {
                // Templates are pushed only when they changed, which avoids resetting the views.
                // The CD rip template below is assigned on every call.
                MusicViewCtrl.TemplateID = AppState.State.MusicEncodingTemplateID;
                DeviceViewCtrl.MusicTemplateID = AppState.State.MusicEncodingTemplateID;
            }
            if (AppState.State.VideoEncodingTemplateID != DeviceViewCtrl.VideoTemplateID)
            {
                VideoViewCtrl.TemplateID = AppState.State.VideoEncodingTemplateID;
                DeviceViewCtrl.VideoTemplateID = AppState.State.VideoEncodingTemplateID;
            }
            if (AppState.State.PhotoEncodingTemplateID != DeviceViewCtrl.PhotoTemplateID)
            {
                PhotoViewCtrl.TemplateID = AppState.State.PhotoEncodingTemplateID;
                DeviceViewCtrl.PhotoTemplateID = AppState.State.PhotoEncodingTemplateID;
            }
            CdRipViewCtrl.TemplateID = AppState.State.CDRipEncodingTemplateID;
		}

		protected void settingsCtrl_Changed(object sender, EventArgs e)
		{
			// Templates and timers are refreshed only while the settings panel is shown.
			if (SettingsCtrl.Visible)
			{
				UpdateEncodingTemplates();

                FeedViewCtrl.UpdateCurrentlySelectedOutlineNode();

				// Enable the updating of the gauge control
				gaugeCtrl.UpdateStateTimeoutSync(true, 1000);

				// Enable updates of the CDRip control
				CdRipViewCtrl.UpdateStateTimeout(true, 500);
			}
		}

		protected virtual void gaugeCtrl_Changed(object sender, EventArgs e)
		{
			UpdateState(false);
		}

		protected virtual void jobQueueCtrl_Changed(object sender, EventArgs e)
		{
			// If a background transfer with device is active, disable one panel so UI remains responsive to user
			if (AppState.State.DeviceUpdateIsSlow)
			{
				bool bkgxferExists = jobQueueCtrl.BackgroundDeviceTransfersExist;
				// Under slow device updates the device lists are hidden while background transfers
				// exist and shown again, with a delayed refresh, once none remain.
				if (DeviceViewCtrl.ListViewAndTreeViewVisible() && bkgxferExists != false)
				{
					DeviceViewCtrl.ShowListViewAndTreeView(false);
				}
				else if (!DeviceViewCtrl.ListViewAndTreeViewVisible() && bkgxferExists == false)
				{
					DeviceViewCtrl.ShowListViewAndTreeView(true);
                    DeviceViewCtrl.UpdateStateTimeoutSync(true, 2000);
				}

				// The gauge stops watching events during background transfers and resumes when
				// they end.
				if (gaugeCtrl.GetWatchEventsEnabled())
				{
					if (bkgxferExists)
					{
						// Disable the updating of the gauge control
						gaugeCtrl.SetWatchEventsEnabled(false);
						gaugeCtrl.UpdateStateTimeoutSync(false, 500);
					}
				}
				else if (!gaugeCtrl.GetWatchEventsEnabled() && bkgxferExists == false)
				{
					gaugeCtrl.SetWatchEventsEnabled(true);
					gaugeCtrl.UpdateStateTimeoutSync(true, 1000);
				}
			}
            else
            {
                gaugeCtrl.UpdateStateTimeoutSync(true, 2000);
            }
        }

        private void MainForm_Activated(object sender, EventArgs e)
        {
            IsActivated = true;
        }

        private void MainForm_Deactivate(object sender, EventArgs e)
        {
            IsActivated = false;
        }

        private void MainForm_LocationChanged(object sender, EventArgs e)
        {
            // Nothing is saved in the designer.
            if (DesignMode)
                return;
            // Save window rectacle if normal state, i.e. NOT minimized, maximized, fullscreen
            if (WindowState == FormWindowState.Normal)
                AppState.State.SaveWindowRect = new Rectangle(this.Location, this.Size);
        }

        private void MainForm_SizeChanged(object sender, EventArgs e)
        {
            if (DesignMode)
                return;

            // Call windows region update here becuase MainForm_SizeChanged is called even when minimizing, 
            //  but MainForm_Resize is not (even though it says etc in oNET documentation)
            //  I like MainForm_Resize behavior better (in that it does not get called when minimizing)
            if (this.WindowState != FormWindowState.Minimized)
            {
                this.PerformLayout(this, "Bounds");
                this.UpdateWindowRegion();
            }

            // Save window rectacle if normal state, i.e. NOT minimized, maximized, fullscreen
            if (WindowState == FormWindowState.Normal)
            {
                // Save window rectacle if normal state, i.e. NOT minimized, maximized, fullscreen
                AppState.State.SaveWindowRect = new Rectangle(this.Location, this.Size);

                // Ensure horzSplitter.SplitPosition remains within window when moved
                if (this.horzSplitter.SplitPosition > (this.Height - this.horzSplitter.MinExtra))
                    this.horzSplitter.SplitPosition = this.Height - this.horzSplitter.MinExtra;
            }
        }

        private void MainForm_Resize(object sender, EventArgs e)
        {
            if (DesignMode)
                return;

            // Called on maximize, restore, but not minimize so have to capture minimized state
            if (this.WindowState != FormWindowState.Minimized)
            {
                this.PerformLayout(this, "Bounds");
                this.UpdateWindowRegion();
            }
        }

		private void TasksCompletedPopupShow(System.Object obj, System.EventArgs ea)
		{
			// The window must be set back to Normal before Show, or it stays minimized.
			this.WindowState = FormWindowState.Normal;

			// Restore window to proper position when user clicks on task notification.
			// The "this.Restore();" call is not adequate for the fullscreen coordinate called.
			// "Restore()" unfortunately leaves the window transparent like fullscreen still.
			// This is because the fullscreen positioning is a separate thing the app impelements,
			//  where is for example calls "SetWindowPos()" when fullscreen occurs.
			Show();
		}

		private void backgroundTaskTimer_Tick(object sender, EventArgs e)
		{
            // Check if feeds need automatic refresh
            TimeSpan feedAutoRefreshSpan = DateTime.UtcNow - AppState.State.LastFeedAutoRefresh;
            // Periodic refresh runs only while the period is below this threshold, so a period at
            // or above it turns auto-refresh off. A LastFeedAutoRefresh of DateTime.MinValue means
            // no refresh has happened yet and forces one whatever the period. The span is taken
            // from UtcNow, so the stored time must also be UTC.
            if ((AppState.State.FeedAutoRefreshPeriod < 1073741763 &&
                  feedAutoRefreshSpan.TotalMinutes > AppState.State.FeedAutoRefreshPeriod) ||
                AppState.State.LastFeedAutoRefresh == DateTime.MinValue)
            {
                FeedViewCtrl.RefreshSubscribedFeeds();
                AppState.State.LastFeedAutoRefresh = DateTime.UtcNow;
            }

			// While in the tray the method returns early, so the search index check below runs
			// only when the window is not in the tray.
			if (InTray())
			{
				if (BackgroundJobsExist())
				{
					// Tray icon animation and the percentage text run only while a transfer is
					// active. Background jobs with no active transfer leave the icon and interval
					// as they are.
					if (TransferMgr.Active)
					{
                        // Remove task completed popup
                        if (m_tasksCompletedPopup != null)
                        {
                            m_tasksCompletedPopup.Close();
                            m_tasksCompletedPopup = null;
                        }

                        // Adjust icon and time interval to emphasize background task activity
                        backgroundTaskTimer.Interval = 166;

                        notifyIcon.Text = String.Format(ResourceMgr.Main.Localized("_0_1_PercentComplete"), Application.ProductName, jobQueueCtrl.OverallProgress);
                        m_trayIconNum += m_trayIconInc;
						// The frame counter wraps to 0 once it reaches count - 1, so the last
						// index is never shown. For example, with a count of 8 and a step of 1,
						// the frames cycle 0 through 6. At a 166 ms tick that is about six frames
						// a second.
						if (m_trayIconNum >= (m_trayIconCount - 1))
							m_trayIconNum = 0;
						// m_trayIconTag is a format string whose placeholder takes the frame
						// number. The result is used as the resource name of the icon.
						string iconName = String.Format(m_trayIconTag, m_trayIconNum);
						notifyIcon.Icon = (Icon)MediaManager.Properties.Resources.ResourceManager.GetObject(iconName);
					}
				}
				else if (backgroundTaskTimer.Interval != BackgroundTaskTimerDefaultInterval)
				{
					// Reset task activity icon and time interval
                    backgroundTaskTimer.Interval = BackgroundTaskTimerDefaultInterval;

					// Reset icon to its regular state
					if (m_trayIconNum != 0)
					{
						m_trayIconNum = 0;
						m_trayIconInc = 1;
					}
					string iconName = String.Format(m_trayIconTag, m_trayIconNum);
					notifyIcon.Icon = (Icon)MediaManager.Properties.Resources.ResourceManager.GetObject(iconName);
					notifyIcon.Text = ApplicationName;

					// Show task completed popup
					if (m_tasksCompletedPopup == null)
					{
						m_tasksCompletedPopup = new TaskbarPopup();
						m_tasksCompletedPopup.ActionText = ResourceMgr.Main.Localized("View");
						m_tasksCompletedPopup.TitleText = ApplicationName;
						m_tasksCompletedPopup.MessageText = ResourceMgr.Main.Localized("AllProcessingCompleted");
						m_tasksCompletedPopup.ActionClick += new System.EventHandler(TasksCompletedPopupShow);
						m_tasksCompletedPopup.MessageClick += new System.EventHandler(TasksCompletedPopupShow);
						// The popup and the sound happen only on the tick where the interval is
						// still non-default, that is, on the first idle tick after activity.
						m_tasksCompletedPopup.Show(750, 10000, 750);

						Wave.PlaySoundEvent("SystemExclaimation");
					}
				}

				// Set title
				this.Text = notifyIcon.Text;
				return;
			}
			else
			{
				// Reset title
				notifyIcon.Text = ApplicationName;
				this.Text = ApplicationName;

                // And reset the timer back to default
                backgroundTaskTimer.Interval = BackgroundTaskTimerDefaultInterval;
			}

			if (m_runSearchIndex)
			{
				if (modeTabHeader.Controls.Contains(musicTabButton))
				{
					// The flag is cleared only once the music tab exists. Until then the check
					// repeats on every tick, and after that it runs once per session.
					m_runSearchIndex = false;
					// The index is rebuilt at most once every 7 days. The comparison uses local
					// time, which matches the DateTime.Now that the completion handler stores in
					// LastSearchIndexRun.
					if (DateTime.Now > AppState.State.LastSearchIndexRun.AddDays(7))
					{
						// we need to rebuild the search index so turn off search until it is complete
						MusicViewCtrl.ShowSearch = false;

						// Start the OneClick job to rebuild the search index
						bool displayProgress = AppState.State.FirstRun;
						// Only the first run shows the progress dialog; later rebuilds run in the
						// background. The threshold passed is one hour after the last run.
						StartSearchIndexJob(displayProgress, AppState.State.MusicFolderPaths,
							MediaFile.MusicExtensions, AppState.State.LastSearchIndexRun.AddHours(1));
					}
					else
					{
						// we do not need to rebuild the search index so turn on search now
						MusicViewCtrl.ShowSearch = true;
					}
				}
			}
		}

        protected void SaveSplitterPositions()
        {
            try
            {
                // ModeTabIndex indexes the header's Controls. An index out of range throws, and
                // the empty catch leaves the stored positions unchanged.
                if (modeTabHeader.Controls[AppState.State.ModeTabIndex] == feedsTabButton)
                    AppState.State.SplitterPositions[AppState.State.ModeTabIndex].X = feedViewCtrl.VertSplitPosition;
                else if (modeTabHeader.Controls[AppState.State.ModeTabIndex] == settingsTabButton)
                {
                    // For the settings tab only the panel height is kept, in Y, and X is zeroed.
                    AppState.State.SplitterPositions[AppState.State.ModeTabIndex].X = 0;
                    AppState.State.SplitterPositions[AppState.State.ModeTabIndex].Y = SettingsCtrl.Height;
                }
                else if (m_upperViewCtrl != null)
                    AppState.State.SplitterPositions[AppState.State.ModeTabIndex].X = m_upperViewCtrl.VertSplitPosition;
            }
            catch { }
        }

        protected void RestoreSplitterPositions()
        {
            try
            {
                // Restore is skipped whenever the saved entry's Y is zero.
                if (AppState.State.SplitterPositions[AppState.State.ModeTabIndex].Y != 0)
                {
                    if (modeTabHeader.Controls[AppState.State.ModeTabIndex] == feedsTabButton)
                    {
                        FeedViewCtrl.VertSplitPosition = AppState.State.SplitterPositions[AppState.State.ModeTabIndex].X;
                        // The device view divider is copied from the restored upper view, so both
                        // panels line up.
                        DeviceViewCtrl.VertSplitPosition = FeedViewCtrl.VertSplitPosition;
                    }
                    else if (modeTabHeader.Controls[AppState.State.ModeTabIndex] != settingsTabButton)
                    {
                        if (m_upperViewCtrl != null)
                        {
                            m_upperViewCtrl.VertSplitPosition = AppState.State.SplitterPositions[AppState.State.ModeTabIndex].X;
                            DeviceViewCtrl.VertSplitPosition = m_upperViewCtrl.VertSplitPosition;
                        }
                    }
                }
            }
            catch { }
        }

        protected void SetDeviceViewTreeNodeBasedOnSelectedTab()
        {
            try
            {
                // Based on active tab, move ViewCtrl up into top panel.

                if (modeTabHeader.SelectedTab == cdripTabButton)
                {
                    m_upperViewCtrl = CdRipViewCtrl;
                    // The device tree is moved only when no background jobs run, so a running
                    // transfer's selection is not changed. It is also skipped if the current
                    // selection is already under the target root.
                    if (!JobQueueCtrl.BackgroundJobsExist &&
                        DeviceViewCtrl.MusicRootNode != null &&
                        DeviceViewCtrl.MusicRootNode.Parent != null &&
                        !DeviceViewCtrl.SelectedTreeNodeFullPath().StartsWith(
                            DeviceViewCtrl.MusicRootNode.FullPath))
                    {
                        // This call selects synchronously, so the tree is positioned before the
                        // tab switch finishes.
                        DeviceViewCtrl.SelectTreeNodeFromPathSync(DeviceViewCtrl.MusicRootNode.FullPath);
                    }
                }
                else if (modeTabHeader.SelectedTab == feedsTabButton)
                {
                    // Leave the physical view control were it is right now
                }
                else if (modeTabHeader.SelectedTab == photoTabButton)
                {
                    m_upperViewCtrl = PhotoViewCtrl;
                    if (!JobQueueCtrl.BackgroundJobsExist &&
                        DeviceViewCtrl.PhotoRootNode != null &&
                        CurrentDevice.IsSetup &&
                        !DeviceViewCtrl.SelectedTreeNodeFullPath().StartsWith(
                            DeviceViewCtrl.PhotoRootNode.FullPath))
                    {
                        DeviceViewCtrl.SelectTreeNodeFromPathSync(DeviceViewCtrl.PhotoRootNode.FullPath);
                    }
                }
                else if (modeTabHeader.SelectedTab == musicTabButton)
                {
                    m_upperViewCtrl = MusicViewCtrl;
                    if (!JobQueueCtrl.BackgroundJobsExist &&
                        DeviceViewCtrl.MusicRootNode != null &&
                        CurrentDevice.IsSetup &&
                        !DeviceViewCtrl.SelectedTreeNodeFullPath().StartsWith(
                            DeviceViewCtrl.MusicRootNode.FullPath))
                    {
                        DeviceViewCtrl.SelectTreeNodeFromPathSync(DeviceViewCtrl.MusicRootNode.FullPath);
                    }
                }
                else if (modeTabHeader.SelectedTab == videoTabButton)
                {
                    m_upperViewCtrl = VideoViewCtrl;
                    if (!JobQueueCtrl.BackgroundJobsExist &&
                        DeviceViewCtrl.VideoRootNode != null &&
                        CurrentDevice.IsSetup &&
                        !DeviceViewCtrl.SelectedTreeNodeFullPath().StartsWith(
                            DeviceViewCtrl.VideoRootNode.FullPath))
                    {
                        DeviceViewCtrl.SelectTreeNodeFromPathSync(DeviceViewCtrl.VideoRootNode.FullPath);
                    }
                }
                else if (modeTabHeader.SelectedTab == backupTabButton)
                {
                    m_upperViewCtrl = BackupViewCtrl;
                }
                else if (modeTabHeader.SelectedTab == gamesaveTabButton)
                {
                    m_upperViewCtrl = GameSaveViewCtrl;
                    // Game save, game and bookmark tabs reselect their root without checking the
                    // current selection, so any node below the root is replaced by the root.
                    if (!JobQueueCtrl.BackgroundJobsExist &&
                        DeviceViewCtrl.GameSaveRootNode != null
                        && CurrentDevice.IsSetup)
                    {
                        DeviceViewCtrl.SelectTreeNodeFromPathSync(DeviceViewCtrl.GameSaveRootNode.FullPath);
                    }
                }
                else if (modeTabHeader.SelectedTab == gameTabButton)
                {
                    m_upperViewCtrl = GameViewCtrl;
                    if (!JobQueueCtrl.BackgroundJobsExist &&
                        DeviceViewCtrl.GameRootNode != null &&
                        CurrentDevice.IsSetup)
                    {
                        DeviceViewCtrl.SelectTreeNodeFromPathSync(DeviceViewCtrl.GameRootNode.FullPath);
                    }
                }
                else if (modeTabHeader.SelectedTab == bookmarkTabButton)
                {
                    m_upperViewCtrl = BookmarkViewCtrl;
                    if (!JobQueueCtrl.BackgroundJobsExist &&
                        DeviceViewCtrl.BookmarkRootNode != null &&
                        CurrentDevice.IsSetup)
                    {
                        DeviceViewCtrl.SelectTreeNodeFromPathSync(DeviceViewCtrl.BookmarkRootNode.FullPath);
                    }
                }
                else if (modeTabHeader.SelectedTab == textTabButton)
                {
                    m_upperViewCtrl = TextViewCtrl;
                }
                else if (modeTabHeader.SelectedTab == settingsTabButton)
                {
                    // Preserve settings
                    SaveViewCtrlStates();
                }
            }
            catch (Exception ex)
            {
                // Any failure while switching views is logged, and the tab change still completes.
                m_log.Error(ex.Message);
            }
        }

		protected void modeTabHeader_SelectedTabChanged(object sender, System.EventArgs e)
		{
            // Preserve settings
            SaveSplitterPositions();
            // The order matters. Positions are saved under the old ModeTabIndex before it is
            // updated. m_upperViewCtrl is then cleared, so tabs that assign none (feeds, settings)
            // leave it null. Only after that are positions restored under the new index.
            AppState.State.ModeTabIndex = modeTabHeader.Controls.IndexOf(modeTabHeader.SelectedTab);
            m_upperViewCtrl = null;
            SetDeviceViewTreeNodeBasedOnSelectedTab();
            RestoreSplitterPositions();
            // Divider bar between main's top "Upper" view and "Device" view is kept in same place throughout navigation tabs
            if (m_upperViewCtrl != null && DeviceViewCtrl != null && DeviceViewCtrl.VertSplitPosition != m_upperViewCtrl.VertSplitPosition)
                DeviceViewCtrl.VertSplitPosition = m_upperViewCtrl.VertSplitPosition;
            else if (modeTabHeader.SelectedTab == feedsTabButton && DeviceViewCtrl != null && DeviceViewCtrl.VertSplitPosition != FeedViewCtrl.VertSplitPosition)
                DeviceViewCtrl.VertSplitPosition = FeedViewCtrl.VertSplitPosition;

            UpdateButtonStates();
        }

        public void xferToDeviceButton_Click(object sender, System.EventArgs e)
		{
            if (modeTabHeader.SelectedTab == feedsTabButton)
                FeedViewCtrl.TransferSelectedItems();
            else if (m_upperViewCtrl != null)
                m_upperViewCtrl.TransferSelectedItems();
		}

		public void xferToPCButton_Click(object sender, System.EventArgs e)
		{
            // This is a bit confusing, but to get the hide-cut-paste feature for backups to work, we need to special-case
            //  this when the Backup tab is open.
            if (m_upperViewCtrl != null)
            {
                // For backups the device view transfers into the backup source folder. DestPath is
                // swapped to that folder only for the duration of the call and then put back.
                if (m_upperViewCtrl == BackupViewCtrl)
                {
                    // Temporarily save the destination path
                    string savDestPath = DeviceViewCtrl.DestPath;
                    DeviceViewCtrl.DestPath = m_upperViewCtrl.SourcePath;
                    DeviceViewCtrl.TransferSelectedItems();
                    DeviceViewCtrl.DestPath = savDestPath;
                }
                else
                    DeviceViewCtrl.TransferSelectedItemsToFolder(m_upperViewCtrl.CurrentFolderPath, m_upperViewCtrl.FileExtensions);
            }
		}

		public virtual bool IsDriveCorrectTypeOfDevice(string driveLetterColon)
		{
			// Base implementation returns true because some devices have two drive letters. Overrides remove same device ID.
			return true;
		}
		public virtual bool IsCorrectTypeOfWPDDevice(string deviceIDString)
		{
			// Base implementation returns false because this base list does not contain WPD devices.
			return false;
		}

		private void MainForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			LaunchHelp();
		}
		
		private void MainForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			LaunchHelp();
		}

		public void StopPlayback()
		{
            if (playerCtrl != null)
                PlayerCtrl.PlaylistClear();
		}
        
        public bool PlayMediaItems(MediaItemCollection mediaItems, bool playerInUpperPanel)
		{
			// The return value is true only when playback started and did not end up Finished.
			bool restoreAudioAppVolume = false;
			Cursor = Cursors.WaitCursor;

			// Create playlist with media items provided
			Playlist playlist = new Playlist();
			foreach (MediaItem mediaItem in mediaItems)
			{
				// Folders are skipped. Playlist entries whose files are missing are dropped. Other
				// items need their default media file available and their source file present.
				if (mediaItem is MediaItemFolder)
					continue;
				else if (mediaItem is MediaItemPlaylist)
				{
					// Add all playlist items to the file list
					foreach (PlaylistItem playlistItem in (mediaItem as MediaItemPlaylist).Playlist)
					{
						if (File.Exists(playlistItem.FilePath))
							playlist.Add(playlistItem);
					}
				}
				else
				{
					if (mediaItem.MediaFiles.Default.Available && File.Exists(mediaItem.SrcFilePath))
					{
						playlist.Add(new PlaylistItem(mediaItem));
                        // Invalidate license state so it is re-checked just prior to playback
						mediaItem.LicenseInfo.LicenseInfoUpToDate = false;
					}
				}
			}
			// When nothing is playable, the current playlist is left alone and only the player is
			// hidden and stopped.
			if (playlist.Count > 0)
			{
				// Stop current playlist
				PlayerCtrl.PlaylistClear();

				// Add to current playlist
				foreach (PlaylistItem playlistItem in playlist)
					PlayerCtrl.PlaylistAdd(playlistItem);

                // Layout is suspended across the visibility switches, so the panel lays out once
                // at ResumeLayout.
                devicePanel.SuspendLayout();

				// Make sure playerCtrl is Visible BEFORE Play() otherwise event sequence will leave it visible
                PlayerCtrl.Visible = true;
                UpdateButtonStates();

				// Start playing
                PlayerCtrl.Play();

                // "Finished" state is returned only when the play state is in a unrecoverable state.
                if (PlayerCtrl.PlayerState != EPlayerState.Finished)
                {
                    PlayerCtrl.Refresh();
                    PlayerCtrl.BringToFront();
                    DeviceViewCtrl.Visible = false;

                    restoreAudioAppVolume = true;
                }
                else
                {
                    PlayerCtrl.Fullscreen = false;
                    PlayerCtrl.SendToBack();
                    PlayerCtrl.Visible = false;
                    DeviceViewCtrl.Visible = true;
                    UpdateButtonStates();

                    restoreAudioAppVolume = false;

                    // This performs mutex releases, and other important behavior for the underlying player dll we can't just leave hanging.
                    PlayerCtrl.Stop();
                }

				devicePanel.ResumeLayout();
			}
			else
			{
				if (playerCtrl != null)
				{
					PlayerCtrl.Visible = false;
					PlayerCtrl.Stop();
				}

				DeviceViewCtrl.Visible = true;
				UpdateButtonStates();
			}

			Cursor = Cursors.Default;

			return restoreAudioAppVolume;
		}
        
		private void playerCtrl_FullscreenChange(object sender, System.EventArgs e)
		{
			if (PlayerCtrl.Fullscreen)
			{
				// ShowDialog blocks until fullscreen ends. The dialog borrows the form's player
				// control and gives it up before being disposed.
				PlayerFullscreenDlg playerDlg = new PlayerFullscreenDlg();
				playerDlg.Player = playerCtrl;
				playerDlg.ShowDialog(this);

				// Ensure dialog releases its reference to the player
				playerDlg.Player = null;

				// After fullscreen ends, the player stays visible only if playback is still
				// running or paused.
				if (PlayerCtrl.PlayerState == EPlayerState.Finished ||
					PlayerCtrl.PlayerState == EPlayerState.Stopped)
				{
					PlayerCtrl.Visible = false;
					PlayerCtrl.SendToBack();
				}
				else
				{
					PlayerCtrl.Visible = true;
					PlayerCtrl.BringToFront();
				}

                UpdateButtonStates();

				playerDlg.Dispose();
			}
		}

		private void playerCtrl_PlayStateChange(object sender, System.EventArgs e)
		{
			if (PlayerCtrl.Visible)
			{
				if (PlayerCtrl.PlayerState == EPlayerState.Finished ||
					PlayerCtrl.PlayerState == EPlayerState.Stopped)
				{
					// Hiding is deferred to the timer rather than done inside the play-state
					// event.
					playerHideTimer.Start();
				}
			}
		}

		private void playerHideTimer_Tick(object sender, System.EventArgs e)
		{
			// One-shot: the timer disables itself on its first tick.
			playerHideTimer.Enabled = false;

			if (playerCtrl != null)
			{
				// If user has stopped playback, get rid of media control.
				// We do this to avoid a crack sound that occurs when the player passed over the media
				//  control graph as a switching action. Unfortunately the crack still occurs
				//  even with the mutexes the player uses but this will
				//  more effectively accelerate the mutex transition which seems to remove the cracking
				//  error. However, on occasion cracking QUICKLY followed by clean still exists as of 10/20/10.
				if (PlayerCtrl.PlayerState == EPlayerState.Finished ||
					PlayerCtrl.PlayerState == EPlayerState.Stopped)
				{
					PlayerCtrl.PlaylistClear();
					PlayerCtrl.Fullscreen = false;
					PlayerCtrl.Visible = false;
					DeviceViewCtrl.Visible = true;
					PlayerCtrl.SendToBack();
				}
			}

			// Update buttons
			UpdateButtonStates();
		}

		private void helpButton_Click(object sender, System.EventArgs e)
		{
			LaunchHelp();
		}

		private void storeButton_Click(object sender, System.EventArgs e)
		{
			if (AppState.State.StoreLaunchExternally)
			{
				// Both settings open the store URL through the shell.
				ShellHelper.ShellExecute(new IntPtr(0), ShellHelper.ShellVerb.Open,
					AppState.State.StoreUrl, "", "");
			}
			else
				ShellHelper.ShellExecute(new IntPtr(0), ShellHelper.ShellVerb.Open,
					AppState.State.StoreUrl, "", "");
		}

		protected virtual void MediaItemSearchIndexCompleted()
		{
			// Completion can arrive after the form is closed, and then nothing is touched.
			if (IsDisposed)
				return;

			try
			{
				// Search Index job is complete. Kill the progress bar, or force it to 100% and then kill it.
				// Update duplicate file and new file status.
				if (m_modalProgressDlg != null)
				{
					// LastSearchIndexRun is updated and search re-enabled only on Completed, so an
					// aborted or failed run is retried on the next session.
					if (m_searchIndexJob != null && m_searchIndexJob.Status == EJobStatus.Completed)
					{
						AppState.State.LastSearchIndexRun = DateTime.Now;
						MusicViewCtrl.ShowSearch = true;

                        m_modalProgressDlg.MessageText = ResourceMgr.Main.Localized("SearchIndexCompleted");
                        // Rate example: 3000 files in 60 s logs 50 files per sec.
                        if (m_log.IsWarnEnabled)
                            m_log.WarnFormat("Search Index creation, {0} files in {1:###.#} seconds, {2:##.##} files per sec.", m_searchIndexJob.TotalFilesIndexed, m_searchIndexJob.ElapsedTime.TotalSeconds, m_searchIndexJob.TotalFilesIndexed / m_searchIndexJob.ElapsedTime.TotalSeconds);
                        m_modalProgressDlg.Refresh();
						// These sleeps block the UI thread for 500, 1500 or 3000 ms so the final
						// message stays readable before the dialog closes.
						Thread.Sleep(500);
						m_modalProgressDlg.Close();
					}
					else if (m_searchIndexJob.Status == EJobStatus.UserAbort)
					{
                        m_modalProgressDlg.TitleText = ResourceMgr.Main.Localized("SearchIndexAborted");
                        m_modalProgressDlg.MessageText = ResourceMgr.Main.Localized("SearchResultsNotComplete");
                        m_modalProgressDlg.Refresh();
						Thread.Sleep(1500);
						m_modalProgressDlg.Close();
					}
					else
					{
						Wave.PlaySoundEvent("SystemExclaimation");

                        m_log.Error(m_searchIndexJob.ErrorMessage);
                        m_modalProgressDlg.MessageText = m_searchIndexJob.ErrorMessage;
                        m_modalProgressDlg.Refresh();
						Thread.Sleep(3000);
						m_modalProgressDlg.Close();
					}
				}
				else
				{
					// No progress bar so can't show completion status.
					if (m_searchIndexJob != null && m_searchIndexJob.Status == EJobStatus.Completed)
					{
						AppState.State.LastSearchIndexRun = DateTime.Now;
						MusicViewCtrl.ShowSearch = true;
                        if (m_log.IsWarnEnabled)
                            m_log.WarnFormat("Search Index creation, {0} files in {1:###.#} seconds, {2:##.##} files per sec.", m_searchIndexJob.TotalFilesIndexed, m_searchIndexJob.ElapsedTime.TotalSeconds, m_searchIndexJob.TotalFilesIndexed / m_searchIndexJob.ElapsedTime.TotalSeconds);
                    }
				}
			}
			catch (Exception e)
			{
				m_log.Error(e.Message, e);
			}
			finally
			{
				// Destroy job
				if (m_searchIndexJob != null)
				{
                    // The job is always disposed and cleared, whatever the outcome, because
                    // StartSearchIndexJob refuses to start while the field is non-null.
                    m_searchIndexJob.Dispose();
					m_searchIndexJob = null;
				}
			}
		}

		protected virtual void SearchIndex_Completed(IJob job)
		{
			MediaItemSearchIndexCompleted();
		}

		public virtual void StartSearchIndexJob(bool showDialog, string[] folderPaths, string[] fileExts, DateTime dateThreshold)
		{
            // Only one search index job exists at a time; a second request while one is pending is
            // ignored.
            if (m_searchIndexJob != null)
				return;

            try
            {
                m_searchIndexJob = new MediaItemSearchIndexJob(Name, this, folderPaths, fileExts,
                    dateThreshold, showDialog);
                if (m_searchIndexJob != null)
                {
                    try
                    {
                        // Progress is reported every 10 s in the background, and every 1 s when
                        // the dialog is shown.
                        m_searchIndexJob.ProgressTime = TimeSpan.FromSeconds(10);
                        m_searchIndexJob.DelegateContext = this;
                        m_searchIndexJob.CompleteHandler += new JobCompleteHandler(SearchIndex_Completed);
                        if (showDialog)
                        {
                            m_searchIndexJob.ProgressTime = TimeSpan.FromSeconds(1);
                            m_modalProgressDlg = new JobProgressDlg(m_searchIndexJob);
                            Rectangle r = m_modalProgressDlg.Bounds;
                            // The dialog is widened to at least two-thirds of the main window. For
                            // example, a 900 px window gives at least 600 px.
                            r.Width = Math.Max(Current.Width * 2 / 3, r.Width);
                            m_modalProgressDlg.Bounds = r;
                            m_modalProgressDlg.CancelText = ResourceMgr.Main.Localized("Stop");
                            m_modalProgressDlg.TitleText = ResourceMgr.Main.Localized("CreatingSearchIndex");
                            m_modalProgressDlg.MessageText = ResourceMgr.Main.Localized("CreatingSearchIndexOfYourMediaFiles");
                            m_modalProgressDlg.ExtraText = ResourceMgr.Main.Localized("IndexingWillContinueInTheBackground");
                            // Cancel closes the dialog and leaves the job running. Once the dialog
                            // is cleared below, a later completion takes the branch with no
                            // dialog.
                            m_modalProgressDlg.ContinueJobOnCancel = true;
                            m_modalProgressDlg.ShowDialog(Current);
                            m_modalProgressDlg.Dispose();
                            m_modalProgressDlg = null;
                            Current.Update();
                        }
                        else
                            m_searchIndexJob.Start();
                    }
                    catch (FileNotFoundException)
                    {
                    }
                }
            }
            catch (Exception e)
            {
                m_log.Error(e.Message);
            }
        }

		protected void MusicAnalysis_Completed(IJob job)
		{
			// As with the search index, a completion arriving after the form is disposed is
			// ignored.
			if (IsDisposed)
				return;

			try
			{
				// Music Analysis job is complete. Kill the progress bar, or force it to 100% and then kill it.
				// Update duplicate file and new file status.
				if (m_modalProgressDlg != null)
				{
					if (m_musicAnalysisJob != null && m_musicAnalysisJob.Status == EJobStatus.Completed)
					{
                        m_modalProgressDlg.MessageText = ResourceMgr.Main.Localized("MusicAnalysisCompleted");
                        if (m_log.IsWarnEnabled)
                            m_log.WarnFormat("Music Analysis, {0} files in {1:###.#} seconds, {2:##.##} files per sec.", m_musicAnalysisJob.TotalFilesAnalyzed, m_musicAnalysisJob.ElapsedTime.TotalSeconds, m_musicAnalysisJob.TotalFilesAnalyzed / m_musicAnalysisJob.ElapsedTime.TotalSeconds);
						m_modalProgressDlg.Refresh();
						Thread.Sleep(500);
						m_modalProgressDlg.Close();
					}
					else if (m_musicAnalysisJob.Status == EJobStatus.UserAbort)
					{
                        m_modalProgressDlg.TitleText = ResourceMgr.Main.Localized("MusicAnalysisAborted");
                        m_modalProgressDlg.MessageText = ResourceMgr.Main.Localized("MusicAnalysisNotComplete");
                        m_modalProgressDlg.Refresh();
						Thread.Sleep(1000);
						m_modalProgressDlg.Close();
					}
                    else if (m_musicAnalysisJob.Status == EJobStatus.ErrorAbort)
                    {
                        // On ErrorAbort the job's error text is appended to the localized message
                        // and shown modally before the dialog closes.
                        SNMessageBox.Show(this, ResourceMgr.Main.Localized("MusicAnalysisNotComplete") + job.ErrorMessage,
                            ResourceMgr.Main.Localized("MusicAnalysisError"), SNMessageBoxButtons.OK,
                            SNMessageBoxIcon.Error, SNMessageBoxDefaultButton.button1);
                        m_modalProgressDlg.Close();
                    }
					else
					{
						Wave.PlaySoundEvent("SystemExclaimation");

                        m_log.Error(job.ErrorMessage);
                        m_modalProgressDlg.MessageText = job.ErrorMessage;
                        m_modalProgressDlg.Refresh();
						Thread.Sleep(3000);
						m_modalProgressDlg.Close();
					}
				}
			}
			catch (Exception e)
			{
				m_log.Error(e.Message, e);
			}
			finally
			{
				// Destroy job
				if (m_musicAnalysisJob != null)
				{
                    // The analysis job is always released, so a new one can be created.
                    m_musicAnalysisJob.Dispose();
					m_musicAnalysisJob = null;
				}
			}
		}
	}
}
