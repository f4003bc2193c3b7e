/*
 * Wires the form's view controls, job managers and timers together and runs the main window's
 * lifecycle from load to shutdown. On load, MainForm_Load passes the shared managers to each view
 * and subscribes to their events. It restores the saved window bounds and tab, and moves backup
 * files if the backup folder has changed. It then starts delayedActionTimer, whose single tick
 * does the work deferred past startup and enables backgroundTaskTimer. Close handling clears
 * finished jobs and asks before discarding queued ones. m_appTimer is shared by the startup timing
 * logs, the idle-time database commit interval and the reset-state handler.
 */
namespace MediaManager
{
	using System;
	using System.IO;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Globalization;
	using System.Media;
	using System.Reflection;
	using System.Security.Principal;
	using System.Threading;
	using System.Timers;
	using System.Web;
	using System.Web.Configuration;
	using System.Web.Hosting;
	using System.Windows.Forms;
	using Microsoft.Win32;
	using log4net;
	using Sony.MediaSoftware.Kernel;
	using Sony.MediaSoftware.Tools;
	using MediaManager.Dialogs;
	using MediaManager.GUI;

	public partial class MainForm : MediaManager.GUI.SNForm
	{
		/// <summary>
		/// Gives every view control that exists the same TransferMgr and TranscodeMgr, and
		/// subscribes the form to its Changed and LayoutChanged events. Views that are null are
		/// skipped. Each subscription uses +=, so a second call would attach every handler twice.
		/// MainForm_Load calls it once, after the managers have been handed to JobQueueCtrl.
		/// </summary>
		protected void HookViewCtrlEvents()
		{
			if (this.DeviceViewCtrl != null)
			{
				this.DeviceViewCtrl.TransferMgr = this.TransferMgr;
				this.DeviceViewCtrl.TranscodeMgr = this.TranscodeMgr;
				this.DeviceViewCtrl.Changed += new EventHandler(deviceShadowViewCtrl_Changed);
				// The device view is the only view routed to deviceShadowViewCtrl_LayoutChanged.
				// Every other view goes to upperViewCtrl_LayoutChanged, so the splitter can be
				// synchronized in either direction.
				this.DeviceViewCtrl.LayoutChanged += new EventHandler(deviceShadowViewCtrl_LayoutChanged);
			}

			if (BackupViewCtrl != null)
			{
				BackupViewCtrl.TransferMgr = this.TransferMgr;
				BackupViewCtrl.TranscodeMgr = this.TranscodeMgr;
				BackupViewCtrl.Changed += new EventHandler(backupViewCtrl_Changed);
				BackupViewCtrl.LayoutChanged += new EventHandler(upperViewCtrl_LayoutChanged);
			}

			if (this.MusicViewCtrl != null)
			{
				this.MusicViewCtrl.TransferMgr = this.TransferMgr;
				this.MusicViewCtrl.TranscodeMgr = this.TranscodeMgr;
				this.MusicViewCtrl.Changed += new EventHandler(musicViewCtrl_Changed);
				this.MusicViewCtrl.LayoutChanged += new EventHandler(upperViewCtrl_LayoutChanged);
			}

			if (this.VideoViewCtrl != null)
			{
				this.VideoViewCtrl.TransferMgr = this.TransferMgr;
				this.VideoViewCtrl.TranscodeMgr = this.TranscodeMgr;
				this.VideoViewCtrl.Changed += new EventHandler(videoViewCtrl_Changed);
				this.VideoViewCtrl.LayoutChanged += new EventHandler(upperViewCtrl_LayoutChanged);
			}

			if (this.PhotoViewCtrl != null)
			{
				this.PhotoViewCtrl.TransferMgr = this.TransferMgr;
				this.PhotoViewCtrl.TranscodeMgr = this.TranscodeMgr;
				this.PhotoViewCtrl.Changed += new EventHandler(photoViewCtrl_Changed);
				this.PhotoViewCtrl.LayoutChanged += new EventHandler(upperViewCtrl_LayoutChanged);
			}
				
			if (CdRipViewCtrl != null)
			{
				CdRipViewCtrl.TransferMgr = this.TransferMgr;
				CdRipViewCtrl.TranscodeMgr = this.TranscodeMgr;
				CdRipViewCtrl.Changed += new EventHandler(cdRipViewCtrl_Changed);
				CdRipViewCtrl.LayoutChanged += new EventHandler(upperViewCtrl_LayoutChanged);
			}

			if (FeedViewCtrl != null)
			{
				this.FeedViewCtrl.TransferMgr = this.TransferMgr;
				this.FeedViewCtrl.TranscodeMgr = this.TranscodeMgr;
				// The feed view is the only view that also receives DownloadMgr and UpdateFeedMgr.
				this.FeedViewCtrl.DownloadMgr = this.DownloadMgr;
				this.FeedViewCtrl.UpdateFeedMgr = UpdateFeedMgr;
				this.FeedViewCtrl.Changed += new EventHandler(feedViewCtrl_Changed);
				this.FeedViewCtrl.LayoutChanged += new EventHandler(upperViewCtrl_LayoutChanged);
			}

			if (this.GameSaveViewCtrl != null)
			{
				GameSaveViewCtrl.TransferMgr = this.TransferMgr;
				GameSaveViewCtrl.TranscodeMgr = this.TranscodeMgr;
				GameSaveViewCtrl.Changed += new EventHandler(gameSaveViewCtrl_Changed);
				GameSaveViewCtrl.LayoutChanged += new EventHandler(upperViewCtrl_LayoutChanged);
			}

			if (this.GameViewCtrl != null)
			{
				GameViewCtrl.TransferMgr = this.TransferMgr;
				GameViewCtrl.TranscodeMgr = this.TranscodeMgr;
				GameViewCtrl.Changed += new EventHandler(gameViewCtrl_Changed);
				GameViewCtrl.LayoutChanged += new EventHandler(upperViewCtrl_LayoutChanged);
			}

			if (BookmarkViewCtrl != null)
			{
				BookmarkViewCtrl.TransferMgr = this.TransferMgr;
				BookmarkViewCtrl.TranscodeMgr = this.TranscodeMgr;
				BookmarkViewCtrl.Changed += new EventHandler(bookmarkViewCtrl_Changed);
				BookmarkViewCtrl.LayoutChanged += new EventHandler(upperViewCtrl_LayoutChanged);
			}

			if (this.TextViewCtrl != null)
			{
				this.TextViewCtrl.TransferMgr = this.TransferMgr;
				this.TextViewCtrl.TranscodeMgr = this.TranscodeMgr;
				this.TextViewCtrl.Changed += new EventHandler(textViewCtrl_Changed);
				this.TextViewCtrl.LayoutChanged += new EventHandler(upperViewCtrl_LayoutChanged);
			}
		}

		/// <summary>
		/// Runs the startup steps in order, updating the splash status between stages. The view
		/// controls and image lists are initialized before any view receives managers or event
		/// handlers, and the window bounds and tab are restored before the delayed-action timer
		/// starts.
		/// </summary>
		private void MainForm_Load(object sender, EventArgs e)
		{
			// All of this is skipped in the designer. There the managers, AppState and screens
			// used below are not set up.
			if (!DesignMode)
			{
				m_log.InfoFormat("MainForm_Load - Start {0}", DateTime.Now - m_appTimer);

				SplashSetStatus(MediaManager.GUI.ResourceMgr.Main.Localized("InitializingEncodingTemplatesAndSettings"));

				InitViewCtrls();

				LoadImageLists();

				InitViewCtrlImageLists();

				// only add custom non-client area painting on custom skins that have
				// the region for title-bar extended into the non-client area
				if (NonClientAreaPaint)
				{
					// The first three TextColors entries get the active title-bar text color, and
					// the fourth gets the inactive one.
					m_captionButton.ForeColor = Properties.Resources.Skin_TitleBar_TextColor;
					m_captionButton.TextColors[0] = Properties.Resources.Skin_TitleBar_TextColor;
					m_captionButton.TextColors[1] = Properties.Resources.Skin_TitleBar_TextColor;
					m_captionButton.TextColors[2] = Properties.Resources.Skin_TitleBar_TextColor;
					m_captionButton.TextColors[3] = Properties.Resources.Skin_Titlebar_InactiveTextColor;
				}

				SplashSetStatus(MediaManager.GUI.ResourceMgr.Main.Localized("FinalGUISetup"));

				JobQueueCtrl.TranscodeMgr = this.TranscodeMgr;
				JobQueueCtrl.TransferMgr = this.TransferMgr;
				JobQueueCtrl.DownloadMgr = this.DownloadMgr;
            
				// Associate jobs with device view controls
				HookViewCtrlEvents();

				SettingsCtrl.Changed += new EventHandler(settingsCtrl_Changed);
				SettingsCtrl.ResetAppState += new EventHandler(settingsCtrl_ResetAppState);
				GaugeCtrl.GaugeChanged += new EventHandler(gaugeCtrl_Changed);
				JobQueueCtrl.Changed += new EventHandler(jobQueueCtrl_Changed);

				// When the stored refresh period equals int.MaxValue >> 1 (1073741823),
				// LastFeedAutoRefresh is reset to DateTime.MinValue, and the splash shows the feed
				// auto-refresh status.
				if (AppState.State.FeedAutoRefreshPeriod == (int.MaxValue >> 1))
				{
					SplashSetStatus(MediaManager.GUI.ResourceMgr.Main.Localized("FeedAutoRefresh"));
					AppState.State.LastFeedAutoRefresh = DateTime.MinValue;
				}

				// A move runs only while OldBackupFolder names a folder that still exists.
				// MoveBackupFolderContentsWorker_Completed clears OldBackupFolder afterwards.
				if ((!string.IsNullOrEmpty(AppState.State.OldBackupFolder)) && (Directory.Exists(AppState.State.OldBackupFolder)))
				{
					MoveDirectoryContents(AppState.State.OldBackupFolder, AppState.State.BackupFolder);
				}

				// The flag is cleared before maximizing, so the maximize happens only once. It is
				// done by sending SC_MAXIMIZE to the window handle rather than by setting
				// WindowState.
				if (m_restoreMaximizedWindow)
				{
					m_restoreMaximizedWindow = false;
					NativeWin32.SendMessage(Handle, (uint)(NativeWin32.WindowsMessages.SYSCOMMAND), (IntPtr)NativeWin32.SysCommands.SC_MAXIMIZE, IntPtr.Zero);
				}
				else
				{
					// A saved rectangle 200 pixels wide or less is treated as having no saved
					// bounds. In that case the current bounds are only clamped to the working area
					// of the form's screen.
					if (m_restoreWindowRect.Width > 200)
					{
						bool boundsRestored = false;
						foreach (Screen screen in Screen.AllScreens)
						{
							Rectangle intersectedRect = screen.WorkingArea;
							if (intersectedRect.IntersectsWith(m_restoreWindowRect))
							{
								intersectedRect.Intersect(m_restoreWindowRect);
								// A screen is accepted only if it shows at least a quarter of the
								// saved width and height. For example, with a saved 1000x800
								// rectangle, an overlap of 300x250 passes, since 300 >= 250 and
								// 250 >= 200. The window then takes the 300x250 overlap, not the
								// full saved size.
								if ((intersectedRect.Width >= (m_restoreWindowRect.Width >> 2)) && (intersectedRect.Height >= (m_restoreWindowRect.Height >> 2)))
								{
									m_restoreWindowRect = intersectedRect;
									boundsRestored = true;
									break;
								}
							}
						}

						if (boundsRestored)
						{
							Bounds = m_restoreWindowRect;
						}

						// The saved rectangle is used once, whether or not any screen matched.
						m_restoreWindowRect = Rectangle.Empty;
					}
					else
					{
						Rectangle workingScreen = Screen.FromControl(this).WorkingArea;
						workingScreen.Intersect(Bounds);
						Bounds = workingScreen;
					}
				}

				{	// set the tab index and selected feed item before anything else happens, so switching to the
					// feeds that are selected in-list don't trigger automatic un-needed media retrieval
					if (m_restoreTabIdx != -1)
					{
						// Clamps the saved index to the range from 2 to Controls.Count - 1. With 6
						// controls, a saved 9 becomes 5 and a saved 0 becomes 2.
						m_restoreTabIdx = Math.Max(2, Math.Min(m_restoreTabIdx, modeTabHeader.Controls.Count-1));
						SNTabButton activeTab = modeTabHeader.Controls[m_restoreTabIdx] as SNTabButton;

						// When the tab at that index is not a visible SNTabButton, the music tab
						// is preferred. Otherwise the search runs forward from the index and then
						// wraps around from 0.
						if (!(activeTab != null && activeTab.Visible))
						{
							if (musicTabButton.Visible)
							{
								activeTab = musicTabButton;
							}
							else
							{
								int i;
								for (i = m_restoreTabIdx; i < modeTabHeader.Controls.Count; ++i)
								{
									activeTab = modeTabHeader.Controls[i] as SNTabButton;
									if (activeTab != null && activeTab.Visible)
										break;
								}

								if (activeTab == null || !activeTab.Visible)
								{
									for (i = 0; i < m_restoreTabIdx; ++i)
									{
										activeTab = modeTabHeader.Controls[i] as SNTabButton;
										if (activeTab != null && activeTab.Visible)
											break;
									}
								}
							}
						}

						modeTabHeader.SelectedTab = activeTab;

						m_restoreTabIdx = -1;
					}
				}

				// Clearing m_resetConfig lets MainForm_Closed call ShutdownApp again unless a
				// reset happens during this session.
				m_resetConfig = false;

				// Everything else is deferred to the first timer tick, after the form has finished
				// loading. From then on, OnApplicationIdle runs every time the message queue goes
				// idle.
				delayedActionTimer.Start();
				Application.Idle += new EventHandler(OnApplicationIdle);

				m_log.InfoFormat("MainForm_Load - End   {0}", DateTime.Now - m_appTimer);
			}
		}

		/// <summary>
		/// Moves the backup files with a MoveFolderContentsWorker while a modal progress dialog is
		/// shown. It does nothing when both paths resolve to the same full path.
		/// </summary>
		private void MoveDirectoryContents(
			string							strSourceDir,
			string							strDestinationDir)
		{
			// Full paths are compared so two spellings of the same folder don't start a move into
			// itself. The string compare ignores case, so paths that differ only in case are
			// treated as the same folder.
			if (string.Equals(Path.GetFullPath(strSourceDir), Path.GetFullPath(strDestinationDir), StringComparison.OrdinalIgnoreCase))
			{
				return;
			}

			try
			{
				// The form is both the worker's owner and its DelegateContext. The completion
				// handler undoes a failed move or deletes the old folder after a successful one.
				m_moveFolderContentsWorker								= new MoveFolderContentsWorker(this.Name, this, strSourceDir, strDestinationDir);
				m_moveFolderContentsWorker.DelegateContext				= this;
				m_moveFolderContentsWorker.CompleteHandler				+= new JobCompleteHandler(MoveBackupFolderContentsWorker_Completed);

				m_modalProgressDlg										= new JobProgressDlg(m_moveFolderContentsWorker);
				m_modalProgressDlg.CancelText							= MediaManager.GUI.ResourceMgr.Main.Localized("Cancel");
				m_modalProgressDlg.TitleText							= MediaManager.GUI.ResourceMgr.Main.Localized("MoveFiles");
				m_modalProgressDlg.MessageText							= MediaManager.GUI.ResourceMgr.Main.Localized("MovingBackupFilesToNewLocation");
				m_modalProgressDlg.TopMost								= true;
				// ShowDialog blocks here until the dialog closes. WaitForCompletion then makes
				// sure the worker has finished before the dialog is disposed.
				m_modalProgressDlg.ShowDialog(Current);
				Application.DoEvents();

				m_moveFolderContentsWorker.WaitForCompletion();
				m_modalProgressDlg.Dispose();
				m_modalProgressDlg										= null;

				Current.Update();
			}
			catch (Exception e)
			{
				// Any exception is only logged, so MainForm_Load continues with the rest of
				// startup.
				if (m_log.IsErrorEnabled)
				{
					m_log.Error(e.Message, e);
				}
			}
		}

		/// <summary>
		/// Runs when the move job ends. On failure or lack of space, it deletes the files the
		/// worker reports as copied, points BackupFolder back at the old folder and warns the user
		/// unless the user cancelled. On success, it deletes the old folder. In every case it
		/// clears OldBackupFolder afterwards.
		/// </summary>
		private void MoveBackupFolderContentsWorker_Completed(
			IJob							job)
		{
			// The old folder is read from AppState before OldBackupFolder is cleared at the end,
			// because both the undo and the cleanup paths need it.
			EJobStatus resultsCode			= m_moveFolderContentsWorker.Status;
			string resultsSrcFolder			= AppState.State.OldBackupFolder;

			if (m_moveFolderContentsWorker.NotEnoughSpace || resultsCode != EJobStatus.Completed)
			// move failed ... undo any changes
			{
				if(m_log.IsWarnEnabled)
				{
					m_log.WarnFormat("File move to new backup location failed: EJobStatus = {0}", m_moveFolderContentsWorker.Status);
				}

				// stuff that may have been moved to the new folder
				try
				{
					// Only the copies this move made are deleted; what the folder held before stays.
					foreach (string copiedFile in m_moveFolderContentsWorker.CopiedFiles)
					{
						// Setting the attributes to Normal first lets File.Delete remove copies
						// that kept a read-only attribute.
						File.SetAttributes(copiedFile, FileAttributes.Normal);
						File.Delete(copiedFile);
					}
				}
				catch (Exception e)
				{
					if (m_log.IsWarnEnabled)
					{
						m_log.Warn(e.Message);
					}
				}

				// reset path back to last known good location, don't save ... for the sake of consistency when restarting
				AppState.State.BackupFolder	= resultsSrcFolder;

				// don't show erorr if user cancels it themselves
				if (resultsCode != EJobStatus.UserAbort)
				{
					SNMessageBox.Show(
						this,
						MediaManager.GUI.ResourceMgr.Main.Localized("ErrorDuringBackupMove"),
						Application.ProductName,
						SNMessageBoxButtons.OK,
						SNMessageBoxIcon.Warning);
				}
			}
			else if (resultsCode == EJobStatus.Completed && Directory.Exists(resultsSrcFolder))
			// Move was apparently successful and we have a Completed result code ... clean up the old folder and
			// its contents
			{
				try
				{
					// Failures here are only logged, and the move still counts as successful.
					DeleteDirectoryAndContents(resultsSrcFolder);
				}
				catch (Exception e)
				{
					if(m_log.IsWarnEnabled)
					{
						m_log.Warn(e.Message);
					}
				}
			}

			AppState.State.OldBackupFolder = string.Empty;
		}

		/// <summary>
		/// Deletes every file under the folder one at a time, then deletes the folder tree. A file
		/// that cannot be deleted is logged and skipped, so one locked file does not stop the
		/// others.
		/// </summary>
		private void DeleteDirectoryAndContents(
			string							strDirectory)
		{
			// With AllDirectories, files in every subfolder come back in one flat list.
			string[] folderContents		= Directory.GetFiles(strDirectory, "*.*", SearchOption.AllDirectories);			

			FileInfo fileInfo;
			foreach (string item in folderContents)
			{
				fileInfo	= new FileInfo(item);
				try
				{
					if(fileInfo.IsReadOnly)
					{
						// File deletion fails on read-only files, so the flag is cleared first.
						fileInfo.IsReadOnly	= false;
					}

					fileInfo.Delete();
				}
				catch (Exception e)
				{
					if(m_log.IsWarnEnabled)
					{
						m_log.WarnFormat("Unable to delete file {0}", item, e);
					}
				}
			}

			try
			{
				// The recursive delete removes the now-empty subfolders. It fails, and logs a
				// warning, if any file could not be deleted above.
				Directory.Delete(strDirectory, true);
			}
			catch (Exception e)
			{
				if(m_log.IsWarnEnabled)
				{
					m_log.WarnFormat("Unable to delete directory {0}", strDirectory, e);
				}
			}
		}
		/// <summary>
		/// Creates the player control the first time it is called and docks it into devicePanel.
		/// Later calls do nothing. The control starts hidden, takes its volume and mute from
		/// AppState, and uses the skin's info-panel colors, which are set after the resources are
		/// applied.
		/// </summary>
		private void CreatePlayerCtrl()
		{
			if (playerCtrl == null)
			{
				ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));

				playerCtrl = new MediaManager.Playback.PlayerCtrl();
				devicePanel.Controls.Add(playerCtrl);

				resources.ApplyResources(playerCtrl, "playerCtrl");
				playerCtrl.BackColor = Properties.Resources.Skin_InfoPanel_BackColor;
				playerCtrl.ForeColor = Properties.Resources.Skin_InfoPanel_TextColor;
				playerCtrl.Name = "playerCtrl";
				playerCtrl.Dock = DockStyle.Fill;
				playerCtrl.FullscreenChange += new EventHandler(playerCtrl_FullscreenChange);
				playerCtrl.PlayStateChange += new EventHandler(playerCtrl_PlayStateChange);
				playerCtrl.Volume = AppState.State.PlayerVolume;
				playerCtrl.Mute = AppState.State.PlayerMute;
				playerCtrl.Visible = false;
			}
		}

		/// <summary>
		/// Runs on every Application.Idle event, but only while a media library is loaded.
		/// Exceptions from the commit or the network check are logged and swallowed.
		/// </summary>
		private void OnApplicationIdle(object sender, EventArgs e)
		{
			if (MediaItem.Library != null)
			{
				try
				{
					// Commits the library database at most once per 10 minutes of idle processing.
					// The same m_appTimer is reset after each commit.
					if (DateTime.Now - m_appTimer > TimeSpan.FromMinutes(10))
					{
					    m_appTimer = DateTime.Now;
					    MediaItem.LibraryDB.Commit();
					}

					CheckForNetwork();
				}
				catch(Exception ex)
				{
					m_log.Error("Exception occurred while trying to save MediaItemCacheDB during OnApplicationIdle.", ex);
				}
			}
		}

		/// <summary>
		/// Copies the device view's splitter position to the view paired with it. That is the feed
		/// view when the current mode tab is the feeds tab, otherwise m_upperViewCtrl. The Count
		/// check keeps the ModeTabIndex lookup in range.
		/// </summary>
		protected void deviceShadowViewCtrl_LayoutChanged(object sender, EventArgs e)
		{
			// normalize the upper view controls 
			if (modeTabHeader.Controls.Count > AppState.State.ModeTabIndex
				&& modeTabHeader.Controls[AppState.State.ModeTabIndex] == feedsTabButton
				&& FeedViewCtrl.VertSplitPosition != DeviceViewCtrl.VertSplitPosition)
			{
				FeedViewCtrl.VertSplitPosition = DeviceViewCtrl.VertSplitPosition;
			}
			else if (m_upperViewCtrl != null
				&& DeviceViewCtrl.VertSplitPosition != m_upperViewCtrl.VertSplitPosition)
			{
				m_upperViewCtrl.VertSplitPosition = DeviceViewCtrl.VertSplitPosition;
			}
		}

		/// <summary>
		/// Mirrors deviceShadowViewCtrl_LayoutChanged in the other direction. The paired view's
		/// splitter position is pushed onto the device view. The inequality checks stop the two
		/// handlers from setting values that are already equal.
		/// </summary>
		protected void upperViewCtrl_LayoutChanged(object sender, EventArgs e)
		{
			// normalize the upper view controls 
			if (modeTabHeader.Controls.Count > AppState.State.ModeTabIndex
				&& modeTabHeader.Controls[AppState.State.ModeTabIndex] == feedsTabButton
				&& FeedViewCtrl.VertSplitPosition != DeviceViewCtrl.VertSplitPosition)
			{
				DeviceViewCtrl.VertSplitPosition = FeedViewCtrl.VertSplitPosition;
			}
			else if (m_upperViewCtrl != null
				&& DeviceViewCtrl.VertSplitPosition != m_upperViewCtrl.VertSplitPosition)
			{
				DeviceViewCtrl.VertSplitPosition = m_upperViewCtrl.VertSplitPosition;
			}
		}

		/// <summary>
		/// The window region is rebuilt every time a handle is created, so a recreated handle gets
		/// the rounded outline again.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			UpdateWindowRegion();
		}

		/// <summary>
		/// Does the startup work deferred from MainForm_Load. It hides the info display, points the
		/// gauge at the device, syncs state and reapplies the selected tab. It also opens any RSS
		/// file passed in, starts the network-notify worker and checks the registry on first run.
		/// </summary>
		protected virtual void delayedActionTimer_Tick(object sender, EventArgs e)
		{
			// Stopping the timer first makes this a single tick per Start call.
			delayedActionTimer.Stop();

			HideInfo();

			this.GaugeCtrl.InitPath(AppState.State.DeviceUniqueID);

			UpdateStateSync(true);

			// Calls the tab-changed handler directly, so the tab restored during load is processed
			// even though no selection change event fires for it now.
			modeTabHeader_SelectedTabChanged(this, EventArgs.Empty);

			if (feedViewCtrl != null && !string.IsNullOrEmpty(m_rssFileNamePath))
			{
				modeTabHeader.SelectedTab = feedsTabButton;
				// DoEvents lets the switch to the feeds tab be processed before the feed view
				// subscribes to the RSS file.
				Application.DoEvents();
				feedViewCtrl.UseUniversalSubscriptionMechanismOnRssFile(m_rssFileNamePath);
			}

			if (m_performNetnotify)
			{
				// The worker runs at the lowest thread priority. The flag is cleared, so a later
				// Start of the timer does not launch it again.
				m_netNotifyWorker = new NetNotifyWorker("net notify", this);
				m_netNotifyWorker.Priority = ThreadPriority.Lowest;
				m_netNotifyWorker.CompleteHandler += new JobCompleteHandler(NetNotifyWorker_Completed);
				m_netNotifyWorker.Start();
				m_performNetnotify = false;
			}

			if (AppState.State.FirstRun && m_checkForQuicktime)
			{
				m_checkForQuicktime = false;
                RegistryKey quicktime = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Apple Computer, Inc.\QuickTime");
                // A missing key reads as version 0, which is below the threshold, so the warning
                // is shown.
                int qtVersion = quicktime != null ? (int) quicktime.GetValue("Version", 0) : 0;
    
			    // minimum quicktime version required
			    if (qtVersion < 118489088)
				{
					SNMessageBox.Show(
								this,
								MediaManager.GUI.ResourceMgr.Main.Localized("QuickTimeNotInstalled"),
								Application.ProductName,
								SNMessageBoxButtons.OK,
								SNMessageBoxIcon.Warning);
				}
			}

			// Call this here, so FolderPath history is cleared out at end of initialization
			if (DeviceViewCtrl != null)
			{
				DeviceViewCtrl.ClearFolderPathHistory();
			}

			// Background tasks start only after all the deferred startup steps above.
			backgroundTaskTimer.Enabled = true;
		}

		private void NetNotifyWorker_Completed(
			IJob							job)
		{
			// The worker can finish after the form has been disposed. The check avoids using
			// Handle on a disposed form.
			if (!IsDisposed)
			{
				SfMarketHelper sfmarketHelper	= new SfMarketHelper(AppConsts.ConfigDirPerUser, Thread.CurrentThread.CurrentUICulture);
				sfmarketHelper.ShowGeneralAlerts(Handle);
			}
		}

		/// <summary>
		/// For each of the four managers, clears every job if all of them failed with an error,
		/// otherwise clears only completed jobs. If any jobs remain, it asks whether to cancel
		/// them. Any answer other than Yes cancels the close. Splitter positions are saved and
		/// change notifications unregistered only when the close goes ahead.
		/// </summary>
		private void MainForm_Closing(object sender, CancelEventArgs e)
		{
			if (TranscodeMgr.AllJobsFailedWithError())
			{
				TranscodeMgr.Clear();
			}
			else
			{
				TranscodeMgr.ClearCompleted();
			}

			if (TransferMgr.AllJobsFailedWithError())
			{
				TransferMgr.Clear();
			}
			else
			{
				TransferMgr.ClearCompleted();
			}

			if (DownloadMgr.AllJobsFailedWithError())
			{
				DownloadMgr.Clear();
			}
			else
			{
				DownloadMgr.ClearCompleted();
			}

			if (UpdateFeedMgr.AllJobsFailedWithError())
			{
				UpdateFeedMgr.Clear();
			}
			else
			{
				UpdateFeedMgr.ClearCompleted();
			}

			// The count shown to the user is the sum of the remaining items in all four managers.
			if (((TransferMgr.Items.Count > 0) ||
				(DownloadMgr.Items.Count > 0) ||
				(UpdateFeedMgr.Items.Count > 0) ||
				(TranscodeMgr.Items.Count > 0)))
			{
				string strMessage = MediaManager.GUI.ResourceMgr.Main.Localized("_0_TasksStillInQueueCancelTheseTasks");
				strMessage = string.Format(strMessage,
					TransferMgr.Items.Count
					+ DownloadMgr.Items.Count
					+ TranscodeMgr.Items.Count
					+ UpdateFeedMgr.Items.Count);
				
				// The second button is the default, so accepting the default keeps the window
				// open.
				SNMessageBoxResult resultsCode =
					SNMessageBox.Show(
						this,
						strMessage,
						Application.ProductName,
						SNMessageBoxButtons.YesNo,
						SNMessageBoxIcon.Question,
						SNMessageBoxDefaultButton.button2);
                Refresh();
  
				DialogResult redBoxReslt = SNMessageBox.DialogResultFromSNMessageBoxResult(resultsCode);
				if (DialogResult.Yes != redBoxReslt)
				{
					e.Cancel = true;
					return;
				}
			}

			SaveSplitterPositions();

			notifications.UnregisterChangeNotify();
		}

		private void MainForm_Closed(object sender, EventArgs e)
		{
			Visible	= false;
			// When settingsCtrl_ResetAppState has already run ShutdownApp and set m_resetConfig,
			// shutdown is not repeated here.
			if (!m_resetConfig)
			{
				ShutdownApp(true);
			}
		}

		/// <summary>
		/// Builds the help file name from the executable name plus a resource string. It searches
		/// for the file in subfolders of the assembly folder, ordered from the exact culture to the
		/// broadest fallback. For the culture en-US the order is en-US, then en, then en-ENU, then
		/// the assembly folder itself. If the last candidate is also missing, a message names that
		/// path.
		/// </summary>
		public static void LaunchHelp()
		{
			string helpfile = Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.ModuleName) + MediaManager.GUI.ResourceMgr.String(".chm");
			CultureInfo ci	= Thread.CurrentThread.CurrentUICulture;
			string language	= "";
			string path		= Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);

			language	= path;
			language	= Path.Combine(language, ci.Name);	// Format: "en-US"
			language	= Path.Combine(language, helpfile);
			if(!File.Exists(language))
			{
				language	= path;
				language	= Path.Combine(language, ci.Parent.Name);
				language	= Path.Combine(language, helpfile);
				if (!File.Exists(language))
				{
					language	= path;
					language	= Path.Combine(language, ci.TwoLetterISOLanguageName + "-" + ci.ThreeLetterWindowsLanguageName);
					language	= Path.Combine(language, helpfile);
					if (!File.Exists(language))
					{
						language	= path;
						language	= Path.Combine(language, helpfile);
					}
				}
			}

			try
			{
				// The FileNotFoundException thrown here is caught just below, so a missing file
				// only shows a message box.
				if (!File.Exists(language))
				{
					string msg	= string.Format(MediaManager.GUI.ResourceMgr.Main.Localized("SharedHelpFile_0_WasNotFound"), language);
					throw new FileNotFoundException(msg);
				}

				HelpManager helpMgr = HelpManager.GetInstance();
				helpMgr.ContextHelp(HelpManager.HelpFileType.DEFAULT_HELP_LANGUAGE, IntPtr.Zero, 0, 0, language);
			}
			catch (FileNotFoundException exc)
			{
				SNMessageBox.Show(null, exc.Message, Application.ProductName, SNMessageBoxButtons.OK, SNMessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Counts the window as being in the tray when the notify icon is visible or the window is
		/// minimized.
		/// </summary>
		private bool InTray()
		{
			return (notifyIcon.Visible || WindowState == FormWindowState.Minimized);
		}

		/// <summary>
		/// In the normal window state with custom non-client painting, clips the window to a shape
		/// whose two top corners are rounded with an 8-pixel diameter and whose bottom corners are
		/// square. For an 800x600 window, the top edge runs from x=8 to x=792 between the two arcs.
		/// In any other state, the region is removed.
		/// </summary>
		private void UpdateWindowRegion()
		{
			if (WindowState == FormWindowState.Normal && NonClientAreaPaint)
			{
				int diameter		= 8;
 
				int left			= 0;
				int top				= 0;
				int right			= Bounds.Width;
				int bottom			= Bounds.Height;
 
				GraphicsPath path	= new GraphicsPath();
				path.AddLine(left	+ diameter,	top,					right - diameter,	top);
				path.AddArc(right	- diameter - 1,top, diameter, diameter,	-90,	90);
				path.AddLine(right,	top			+ diameter,				right,	bottom);
				path.AddLine(right,	bottom,					left,	bottom);
				path.AddLine(left,	bottom,					left,				top	+ diameter);
				path.AddArc(left,	top,				diameter, diameter,	180,	90);

				Region	= new Region(path);
			}
			else if (Region != null)
			{
				Region.Dispose();
				Region			= null;
			}

			// Also runs when the region was removed, so a maximized window always shows the info
			// display.
			if (WindowState == FormWindowState.Maximized)
			{
				ShowInfo();
			}
		}

		/// <summary>
		/// Each Changed handler acts only while its own view is visible. Events from hidden views
		/// do not change the buttons or the gauge.
		/// </summary>
		protected void deviceShadowViewCtrl_Changed(object sender, EventArgs e)
		{
			if (DeviceViewCtrl != null && DeviceViewCtrl.Visible)
			{
				UpdateButtonStates();
			}
		}

		protected void backupViewCtrl_Changed(object sender, EventArgs e)
		{
			if (BackupViewCtrl != null && BackupViewCtrl.Visible)
			{
				UpdateButtonStates();
			}
		}

		protected void musicViewCtrl_Changed(object sender, EventArgs e)
		{
			if (MusicViewCtrl != null && MusicViewCtrl.Visible)
			{
				GaugeCtrl.ChangeSize	= MusicViewCtrl.SelectedTotalSize;
				// The music encoding template stored in AppState is pushed onto the device view
				// whenever the two differ.
				if (AppState.State.MusicEncodingTemplateID != DeviceViewCtrl.MusicTemplateID)
				{
					DeviceViewCtrl.MusicTemplateID = AppState.State.MusicEncodingTemplateID;
				}
				UpdateButtonStates();
			}
		}

		protected void cdRipViewCtrl_Changed(object sender, EventArgs e)
		{
			if (CdRipViewCtrl != null && CdRipViewCtrl.Visible)
			{
				GaugeCtrl.ChangeSize	= CdRipViewCtrl.SelectedTotalSize;
				UpdateButtonStates();
			}
		}

		protected void videoViewCtrl_Changed(object sender, EventArgs e)
		{
			if (VideoViewCtrl != null && VideoViewCtrl.Visible)
			{
				GaugeCtrl.ChangeSize	= videoViewCtrl.SelectedTotalSize;
				if (AppState.State.VideoEncodingTemplateID != DeviceViewCtrl.VideoTemplateID)
				{
					DeviceViewCtrl.VideoTemplateID = AppState.State.VideoEncodingTemplateID;
				}
				// The device view refreshes only when video is selected there and its
				// thumbnail-grid setting differs from the stored one.
				if (this.DeviceViewCtrl.VideoSelected && this.DeviceViewCtrl.ShowThumbsInGrid != AppState.State.VideoThumbGrid)
				{
					this.DeviceViewCtrl.UpdateStateTimeoutSync(true, 200);
				}
				UpdateButtonStates();
			}
		}

		protected void photoViewCtrl_Changed(object sender, EventArgs e)
		{
			if (this.PhotoViewCtrl != null && this.PhotoViewCtrl.Visible)
			{
				this.GaugeCtrl.ChangeSize		= this.PhotoViewCtrl.SelectedTotalSize;
				if (AppState.State.PhotoEncodingTemplateID != DeviceViewCtrl.PhotoTemplateID)
				{
					DeviceViewCtrl.PhotoTemplateID = AppState.State.PhotoEncodingTemplateID;
				}
				if (this.DeviceViewCtrl.PhotoSelected && this.DeviceViewCtrl.ShowThumbsInGrid != AppState.State.PhotoThumbGrid)
				{
					this.DeviceViewCtrl.UpdateStateTimeoutSync(true, 200);
				}
				UpdateButtonStates();
			}
		}

		protected void feedViewCtrl_Changed(object sender, EventArgs e)
		{
			if (this.FeedViewCtrl != null && this.FeedViewCtrl.Visible)
			{
				this.GaugeCtrl.ChangeSize		= this.FeedViewCtrl.SelectedTotalSize;
				UpdateButtonStates();
			}
		}

		protected void bookmarkViewCtrl_Changed(object sender, EventArgs e)
		{
			if (BookmarkViewCtrl != null && BookmarkViewCtrl.Visible)
			{
				GaugeCtrl.ChangeSize = BookmarkViewCtrl.SelectedTotalSize;
				// Unlike the music handler, this one always calls UpdateStateTimeoutSync on the
				// device view when the bookmark view is visible.
				this.DeviceViewCtrl.UpdateStateTimeoutSync(true, 200);
				UpdateButtonStates();
			}
		}

		protected void textViewCtrl_Changed(object sender, EventArgs e)
		{
			if (TextViewCtrl != null && TextViewCtrl.Visible)
			{
				GaugeCtrl.ChangeSize	= TextViewCtrl.SelectedTotalSize;
				if (AppState.State.TextEncodingTemplateID != DeviceViewCtrl.TextTemplateID)
				{
					DeviceViewCtrl.TextTemplateID = AppState.State.TextEncodingTemplateID;
				}
				this.DeviceViewCtrl.UpdateStateTimeoutSync(true, 200);
				UpdateButtonStates();
			}
		}

		protected void gameSaveViewCtrl_Changed(object sender, EventArgs e)
		{
			if (GameSaveViewCtrl != null && GameSaveViewCtrl.Visible)
			{
				GaugeCtrl.ChangeSize = GameSaveViewCtrl.SelectedTotalSize;
				this.DeviceViewCtrl.UpdateStateTimeoutSync(true, 200);
				UpdateButtonStates();
			}
		}

		protected void gameViewCtrl_Changed(object sender, EventArgs e)
		{
			if (GameViewCtrl != null && GameViewCtrl.Visible)
			{
				GaugeCtrl.ChangeSize = GameViewCtrl.SelectedTotalSize;
				this.DeviceViewCtrl.UpdateStateTimeoutSync(true, 200);
				UpdateButtonStates();
			}
		}

		/// <summary>
		/// Shuts the app down first, then deletes the user's configuration, including permanent
		/// storage, and runs uninstall cleanup. m_resetConfig is set before the window closes, so
		/// MainForm_Closed does not call ShutdownApp a second time.
		/// </summary>
		protected void settingsCtrl_ResetAppState(object sender, EventArgs e)
		{
			ShutdownApp(true);
			m_configMgr.DeleteConfigurationIncludingPermanentStorage(ConfigAffinity.USER);
			m_resetConfig	= true;
			UninstallCleanup();

			m_appTimer = DateTime.Now;
		}
	}
}
