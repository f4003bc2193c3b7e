/*
 * DeviceViewCtrl is a view control that points at a source folder: a device root or a folder used
 * in backup mode. Setting SourcePath calls SetSrcPath, which builds the per-media folder paths
 * from AppState settings and picks how changes are watched: device change events, or a file
 * watcher on the source root or on DestPath. MobilePortableDevice_Changed turns device events into
 * delayed refreshes, and defers them while the control is hidden. The template ID setters store an
 * encoding template and read its bitrate from a short-lived transcode job. Shutdown saves
 * bookmarks and halts the sync and backup workers in that order.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using log4net;

using MediaManager.GUI;
using MediaManager.WpdApi;

namespace MediaManager
{
	public partial class DeviceViewCtrl : ViewCtrl
	{
		/// <summary>
		/// Category root nodes, assigned by callers through the *RootNode properties; the *Selected
		/// properties test the selected tree node against them.
		/// </summary>
		protected TreeNode m_gameSaveRootNode;
		protected TreeNode m_gameRootNode;
		protected TreeNode m_musicRootNode;
		protected TreeNode m_photoRootNode;
		protected TreeNode m_cameraRootNode;
		protected TreeNode m_videoRootNode;
		protected TreeNode m_bookmarkRootNode;
		protected TreeNode m_textRootNode;

		/// <summary>
		/// These stay empty until SetSrcPath joins the source root with the matching AppState
		/// folder setting, and are reset to empty when the source path is cleared.
		/// </summary>
		protected string m_gameSaveFolderPath = String.Empty;
		protected string m_gameFolderPath = String.Empty;
		protected string m_musicFolderPath = String.Empty;
		protected string m_musicFolderPathAlt = String.Empty;
		protected string m_photoFolderPath = String.Empty;
		protected string m_photoFolderPathAlt = String.Empty;
		protected string m_cameraFolderPath = String.Empty;
		protected string m_videoFolderPath = String.Empty;
		protected string m_videoFolderPathAlt = String.Empty;
		protected string m_bookmarkFolderPath = String.Empty;
		protected string m_textFolderPath = String.Empty;
		protected Type	m_targetType;
		protected string[] m_targetExts;
		protected long m_differSize;
		protected string m_musicEncodingTemplateID;
		protected int m_musicEncodingBitRate;
		protected string m_videoEncodingTemplateID;
		protected int m_videoEncodingBitRate;
		protected string m_photoEncodingTemplateID;
		protected int m_photoEncodingBitRate;
		protected string m_textEncodingTemplateID;
		/// <summary>
		/// In backup mode SetSrcPath always watches the source root itself, and SourcePath shows
		/// the transfer-to-PC message instead of the transfer-to-device prompts.
		/// </summary>
		private bool m_backupMode = false;
		/// <summary>
		/// Set before any subscription is attempted, so it reflects the last requested state even
		/// when subscribing throws.
		/// </summary>
		private bool m_watchEventsEnabled = false;

		protected MediaManager.GUI.SNTabButton newBookmarkButton;
		protected MediaManager.GUI.SNAnimButton syncButton;
		protected SNTabButton backupAllButton;
		protected SNTabButton restoreAllButton;
		protected SNButton deviceConnected;

		private static readonly ILog m_log =
			LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		protected SyncWorker m_syncWorker;
		protected BackupWorker m_backupWorker;
		

		public void SetDeviceConnectedImage(Image img)
		{
			this.deviceConnected.Image = img;
		}

		public Image GetDeviceConnectedImage()
		{
			return this.deviceConnected.Image;
		}


		[Category("Misc")]
		[DefaultValue(null)]
		[Description("Music Encoding template ID.")]
		[Browsable(false)]
		public virtual string MusicTemplateID 
		{
			get { return m_musicEncodingTemplateID; }
			// When AppState.State is null the value is dropped entirely. Otherwise the bitrate is
			// reset to 0 and read back from a transcode job only for a non-empty ID, so null or ""
			// leaves the bitrate at 0.
			set 
			{
				if(AppState.State != null)
				{
					m_musicEncodingTemplateID = value; 
					m_musicEncodingBitRate = 0;
					if(m_musicEncodingTemplateID != null && m_musicEncodingTemplateID.Length > 0)
					{
						// The job converts from .wav to the configured music extension and is
						// created only to apply the template and read its bitrate, then disposed.
						ITranscode trans = MainForm.Current.TranscodeMgr.CreateJobByFileExt(".wav", AppState.State.MusicEncodingFileExt);
						trans.SetTemplate(m_musicEncodingTemplateID);
						m_musicEncodingBitRate = trans.GetBitrate();
						trans.Dispose();
					}
				}
			}
		}

		[Category("Misc")]
		[DefaultValue(null)]
		[Description("Video Encoding template ID.")]
		[Browsable(false)]
		public virtual string VideoTemplateID 
		{
			get { return m_videoEncodingTemplateID; }
			set 
			{
				if (AppState.State != null)
				{
					m_videoEncodingTemplateID = value; 
					m_videoEncodingBitRate = 0;
					if(m_videoEncodingTemplateID != null && m_videoEncodingTemplateID.Length > 0)
					{
						// Same scheme as the music setter, with .avi as the source extension and
						// the video extension from AppState.
						ITranscode trans = MainForm.Current.TranscodeMgr.CreateJobByFileExt(".avi", AppState.State.VideoEncodingFileExt);
						trans.SetTemplate(m_videoEncodingTemplateID);
						m_videoEncodingBitRate = trans.GetBitrate();
						trans.Dispose();
					}
				}
			}
		}

		[Category("Misc")]
		[DefaultValue(null)]
		[Description("Photo Encoding template ID.")]
		[Browsable(false)]
		public virtual string PhotoTemplateID 
		{
			get { return m_photoEncodingTemplateID; }
			set 
			{ 
				if(AppState.State != null)
				{
					m_photoEncodingTemplateID = value; 
					m_photoEncodingBitRate = 0;
					if(m_photoEncodingTemplateID != null && m_photoEncodingTemplateID.Length > 0)
					{
						// Same scheme again, with .bmp as the source extension and the photo
						// extension from AppState.
						ITranscode trans = MainForm.Current.TranscodeMgr.CreateJobByFileExt(".bmp", AppState.State.PhotoEncodingFileExt);
						trans.SetTemplate(m_photoEncodingTemplateID);
						m_photoEncodingBitRate = trans.GetBitrate();
						trans.Dispose();
					}
				}
			}
		}
		[Category("Misc")]
		[DefaultValue(null)]
		[Description("Text Encoding template ID.")]
		[Browsable(false)]
		public virtual string TextTemplateID 
		{
			get { return m_textEncodingTemplateID; }
			set 
			{ 
				// Text templates carry no bitrate, so the ID is only stored, and only while app
				// state exists.
				if(AppState.State != null)
				{
					m_textEncodingTemplateID = value; 
				}
			}
		}
		[Category("Misc")]
		[DefaultValue(false)]
		[Description("The control is being used in backup mode.")]
		[Browsable(true)]
		public bool BackupMode 
		{
			get { return m_backupMode; }
			set { m_backupMode = value; }
		}
		
		[Category("Misc")]
		[DefaultValue(null)]
		[Description("The path to the music folder on this Device.")]
		[Browsable(false)]
		public string MusicFolderPath
		{
			get { return m_musicFolderPath; }
		}
		[Category("Misc")]
		[DefaultValue(null)]
		[Description("The path to the game save folder on this Device.")]
		[Browsable(false)]
		public string GameSaveFolderPath
		{
			get { return m_gameSaveFolderPath; }
		}
		[Category("Misc")]
		[DefaultValue(null)]
		[Description("The path to the game folder on this Device.")]
		[Browsable(false)]
		public string GameFolderPath
		{
			get { return m_gameFolderPath; }
		}
		[Category("Misc")]
		[DefaultValue(null)]
		[Description("The path to the photos folder on this Device.")]
		[Browsable(false)]
		public string PhotoFolderPath
		{
			get { return m_photoFolderPath; }
		}
		[Category("Misc")]
		[DefaultValue(null)]
		[Description("The path to the videos folder on this Device.")]
		[Browsable(false)]
		public string VideoFolderPath
		{
			get { return m_videoFolderPath; }
		}
		[Category("Misc")]
		[DefaultValue(null)]
		[Description("The path to the bookmarks folder on this Device.")]
		[Browsable(false)]
		public string BookmarkFolderPath
		{
			get { return m_bookmarkFolderPath; }
		}
		[Category("Misc")]
		[DefaultValue(null)]
		[Description("The path to the text folder on this Device.")]
		[Browsable(false)]
		public string TextFolderPath
		{
			get { return m_textFolderPath; }
		}

		[Category("Misc")]
		[DefaultValue(null)]
		[Description("The root path to the source.")]
		[Browsable(true)]
		public string SourcePath
		{
			get 
			{ 
				return m_sourceRoot;
			}
			set 
			{  
				// SetSrcPath runs first so m_sourceRoot already holds the new value, or empty,
				// before the existence checks below.
				SetSrcPath(value); 

				try
				{
					// A missing folder disables the control in both modes: backup mode blanks the
					// message, while device mode shows the connect-device prompt and image.
					if(BackupMode == true)
					{
						if(Directory.Exists(m_sourceRoot))
						{
							this.ListViewMessage = MediaManager.GUI.ResourceMgr.Main.Localized("DragItemsHereToTransferToPC");
							ListView.BackgroundImage = null;
							this.Enabled = true;
						}
						else
						{
							this.ListViewMessage = "";
							ListView.BackgroundImage = null;
							this.Enabled = false;
						}
					}
					else
					{
						if(Directory.Exists(m_sourceRoot))
						{
							this.ListViewMessage = MediaManager.GUI.ResourceMgr.Main.Localized("DragItemsHereToTransferToDevice");
							this.dragDropHereButton.Text = this.ListViewMessage;
							ListView.BackgroundImage = null;
							this.Enabled = true;
						}
						else
						{
							this.ListViewMessage = MediaManager.GUI.ResourceMgr.Main.Localized("PleaseConnectDevice");
							ListView.BackgroundImage = MediaManager.Properties.Resources.ConnectDeviceImage;
							this.Enabled = false;
						}

					}
				}
				catch
				{
					;
				}
				// A hidden control is not refreshed now; m_needUpdateOnVisible asks for the update
				// once it is shown.
				if(this.Visible)
				{
					UpdateStateTimeout(true);
				}
				else
				{
					this.m_needUpdateOnVisible = true;
				}

						
			}
		}
		protected override bool GetWatchEventsEnabled()
		{
			return m_watchEventsEnabled;
		}
		/// <summary>
		/// The change handler is subscribed only when enabling with a MobilePortableDevice as the
		/// current device; every other case removes it. Each enabling call adds one more
		/// subscription, which is why SetSrcPath disables first. An exception is logged, and if it
		/// is raised before the base call, that call is skipped.
		/// </summary>
		protected override void SetWatchEventsEnabled(bool enabled)
		{
			try
			{
				m_watchEventsEnabled = enabled;

				if(MainForm.CurrentDevice is MobilePortableDevice)
				{
					if(enabled)
						MainForm.CurrentDevice.MobileDeviceChanged += new EventHandler(this.MobilePortableDevice_Changed);
					else
						MainForm.CurrentDevice.MobileDeviceChanged -= new EventHandler(this.MobilePortableDevice_Changed);
				}
				else
				{
					MainForm.CurrentDevice.MobileDeviceChanged -= new EventHandler(this.MobilePortableDevice_Changed);
				}
				base.SetWatchEventsEnabled( enabled );
			}
			catch(Exception e)
			{
				if(m_log.IsErrorEnabled)
				{
					m_log.Error(e.Message);
				}
			}

		}

	
		/// <summary>
		/// Ties watching to visibility, so hidden list and tree views receive no change events.
		/// </summary>
		public override void ShowListViewAndTreeView(bool show)
		{
			base.ShowListViewAndTreeView (show);
			this.SetWatchEventsEnabled(show);
		}


		protected override void SetSrcPath(string path)
		{
			// A null or empty path, or design mode, clears every derived path, the watchers, the
			// tree, the lists and the selection, then returns without touching AppState.
			if(string.IsNullOrEmpty(path) || DesignMode)
			{
				// clear paths
				m_sourceRoot				= string.Empty;
				m_gameSaveFolderPath		= string.Empty;
				m_gameFolderPath			= string.Empty;
				m_musicFolderPath			= string.Empty;
				m_musicFolderPathAlt		= string.Empty;
				m_photoFolderPath			= string.Empty;
				m_photoFolderPathAlt		= string.Empty;
				m_cameraFolderPath			= string.Empty;
				m_videoFolderPath			= string.Empty;
				m_videoFolderPathAlt		= string.Empty;
				m_bookmarkFolderPath		= string.Empty;
				m_textFolderPath			= string.Empty;

				// remove watchers
				SetWatchEventsEnabled(false);
				treeView.SelectedNode = null; // Mono selects another node while clearing
				treeView.Nodes.Clear();


				this.m_mediaItems.Clear();
				this.m_mediaItemsSelected.Clear();
				this.treeView.Nodes.Clear();
				this.ListView.Items.Clear();
				this.Invalidate();
				return;
			}

			try
			{
				// The source folder is created when missing; a failure to create it is ignored,
				// and the later existence checks decide the view state.
				if(!System.IO.Directory.Exists(path))
				{
					System.IO.Directory.CreateDirectory(path);
				}
			}
			catch
			{
				;
			}

			m_sourceRoot = path;
			// True only when the path equals the device root ignoring case (for example "E:\" and
			// "e:\") and the device reports that the directory exists.
			m_sourceIsDevice = (m_sourceRoot.Equals(MainForm.CurrentDevice.RootPath, StringComparison.OrdinalIgnoreCase)) && MainForm.CurrentDevice.DirectoryExists(m_sourceRoot);
			try
			{
				// Clears any previous watcher or subscription first, so repeated calls do not
				// stack handlers.
				SetWatchEventsEnabled(false);
				if(!BackupMode)
				{
					// On a MobilePortableDevice, device events are used when the source is not the
					// device root and DestPath exists on the device; otherwise a watcher is put on
					// the source root.
					if(MainForm.CurrentDevice is MobilePortableDevice)
					{
						if(!m_sourceIsDevice && MainForm.CurrentDevice.DirectoryExists(DestPath))
						{
							SetWatchEventsEnabled(true);
						}
						else
						{
							AddWatcher(m_sourceRoot);
						}
					}
					else
					{
						if(!System.IO.Directory.Exists(m_sourceRoot))
						{
							// Waits 50 ms once if the root is still missing; the watcher is added
							// either way.
							System.Threading.Thread.Sleep(50);
						}

						// For other devices, DestPath is watched instead of the root when the
						// source is not the device and DestPath exists on disk.
						if(!m_sourceIsDevice && Directory.Exists(DestPath))
						{
							AddWatcher(DestPath);
						}
						else
						{
							AddWatcher(m_sourceRoot);
						}
					}
				}
				else
				{
					if(!System.IO.Directory.Exists(m_sourceRoot))
					{
						System.Threading.Thread.Sleep(50);
					}
					AddWatcher(m_sourceRoot);
				}
			}
			catch(Exception e)
			{
				m_log.Error(e.Message);
			}

			// MUSIC
			if(!string.IsNullOrEmpty(AppState.State.MusicFolder))
			{
				m_musicFolderPath = Path.Combine(m_sourceRoot, AppState.State.MusicFolder);
			}

			if(!string.IsNullOrEmpty(AppState.State.MusicFolderAlt))
			{
				m_musicFolderPathAlt = Path.Combine(m_sourceRoot, AppState.State.MusicFolderAlt);
			}

			// PHOTOS
			if(!string.IsNullOrEmpty(AppState.State.PhotoFolder))
			{
				m_photoFolderPath = Path.Combine(m_sourceRoot, AppState.State.PhotoFolder);
			}

			// ALT PHOTOS
			if(!string.IsNullOrEmpty(AppState.State.PhotoFolderAlt))
			{
				m_photoFolderPathAlt = Path.Combine(m_sourceRoot, AppState.State.PhotoFolderAlt);
			}

			// CAMERA PHOTOS
			if(!string.IsNullOrEmpty(AppState.State.CameraFolder))
			{
				m_cameraFolderPath = Path.Combine(m_sourceRoot, AppState.State.CameraFolder);
			}

			// VIDEO
			if(!string.IsNullOrEmpty(AppState.State.VideoFolder))
			{
				m_videoFolderPath = Path.Combine(m_sourceRoot, AppState.State.VideoFolder);
			}

			if(!string.IsNullOrEmpty(AppState.State.VideoFolderAlt))
			{
				m_videoFolderPathAlt = Path.Combine(m_sourceRoot, AppState.State.VideoFolderAlt);
			}

			//GAME SAVE
			if(!string.IsNullOrEmpty(AppState.State.GameSaveFolder))
			{
				m_gameSaveFolderPath = Path.Combine(m_sourceRoot, AppState.State.GameSaveFolder);
			}

			// GAME
			if(!string.IsNullOrEmpty(AppState.State.GameFolder))
			{
				m_gameFolderPath = Path.Combine(m_sourceRoot, AppState.State.GameFolder);
			}


			// BOOKMARK
			if(!string.IsNullOrEmpty(AppState.State.BookmarkFolder))
			{
				m_bookmarkFolderPath = Path.Combine(m_sourceRoot, AppState.State.BookmarkFolder);
			}

			// TEXT
			if(!string.IsNullOrEmpty(AppState.State.TextFolder))
			{
				m_textFolderPath = Path.Combine(m_sourceRoot, AppState.State.TextFolder);
			}
		}


		protected void MobilePortableDevice_Changed(object sender, EventArgs e)
		{
			// Events that arrive before the window handle exists are dropped. While the control or
			// its list is hidden, the update is only flagged for later.
			if(!Created || !IsHandleCreated)
				return;

			if(!Visible || !listView.Visible)
			{
				m_needUpdateOnVisible = true;
				return;
			}

			PortableDeviceEventArgs de = e as PortableDeviceEventArgs;
			// A bare EventArgs, or any type other than PortableDeviceEventArgs, gets the same
			// refresh as an unrecognised event: first argument true, 2000.
			if(e == EventArgs.Empty || de == null)
			{
				UpdateStateTimeoutSync(true, 2000);
				return;
			}
			else if(de.ObjectRemoved || de.ObjectChanged || de.ObjectAdded)
			{
				// The device path is mapped through WatcherFilePath before tree lookup; if the
				// file's node can be selected, its parent is refreshed in place.
				string filePath = WatcherFilePath(de.Path);
				if(SelectTreeNodeFromPathSync(filePath))
				{
					TreeNode node = FindTreeNodeFromPath(Path.GetDirectoryName(filePath));
					if(node != null)
					{
						// Only an already expanded parent is collapsed and expanded again, so it
						// goes through expansion anew; a collapsed parent is left alone.
						bool expanded = node.IsExpanded;
						if(expanded)
						{
							node.Collapse();
							node.Expand();
						}
					}
					UpdateStateTimeoutSync(false, 2000);
					return;
				}
				else if(Path.GetDirectoryName(filePath).Equals(CurrentFolderPath, StringComparison.InvariantCultureIgnoreCase))
				{
					UpdateStateTimeoutSync(false, 2000);
				}
				else
				{
					UpdateStateTimeoutSync(true, 5000);
					return;
				}
			}
			else
			{
				UpdateStateTimeoutSync(true, 2000);
			}
		}



		public long DifferSize
		{
			get
			{
				return this.m_differSize;
			}
		}

		public TreeNode GameSaveRootNode
		{  
			get { return m_gameSaveRootNode; }
			set { m_gameSaveRootNode = value; }
		}

		public TreeNode GameRootNode
		{  
			get { return m_gameRootNode; }
			set { m_gameRootNode = value; }
		}

		public TreeNode MusicRootNode
		{  
			get 
			{ 
				return m_musicRootNode; 
			}
			set
			{
				m_musicRootNode = value; 
			}
		}

		public TreeNode PhotoRootNode
		{  
			get 
			{ 
				return m_photoRootNode; 
			}
			set
			{
				m_photoRootNode = value; 
			}
		}

		public TreeNode VideoRootNode
		{  
			get
			{ 
				return m_videoRootNode; 
			}
			set
			{
				m_videoRootNode = value; 
			}
		}

		public TreeNode BookmarkRootNode
		{  
			get
			{ 
				return m_bookmarkRootNode; 
			}
			set
			{
				m_bookmarkRootNode = value; 
			}
		}

		public TreeNode TextRootNode
		{  
			get
			{ 
				return m_textRootNode; 
			}
			set
			{
				m_textRootNode = value; 
			}
		}

		/// <summary>
		/// Prefix match on FullPath, so any node below the root counts. For example, root "Music"
		/// and selected "Music\Rock" give true. Any null along the way gives false.
		/// </summary>
		public bool GameSaveSelected
		{ 
			get 
			{
				if(this.treeView == null 
					|| this.treeView.SelectedNode == null 
					|| this.treeView.SelectedNode.FullPath == null 
					|| m_gameSaveRootNode == null
					|| m_gameSaveRootNode.FullPath == null)
				{
					return false;
				}
				return this.treeView.SelectedNode.FullPath.StartsWith(m_gameSaveRootNode.FullPath);
			}
		}

		public bool GameSelected
		{ 
			get 
			{
				if(this.treeView == null 
					|| this.treeView.SelectedNode == null 
					|| this.treeView.SelectedNode.FullPath == null 
					|| m_gameRootNode == null
					|| m_gameRootNode.FullPath == null)
				{
					return false;
				}
				return this.treeView.SelectedNode.FullPath.StartsWith(m_gameRootNode.FullPath);
			}
		}

		public bool MusicSelected
		{ 
			get 
			{
				if(this.treeView == null 
					|| this.treeView.SelectedNode == null 
					|| this.treeView.SelectedNode.FullPath == null 
					|| m_musicRootNode == null
					|| m_musicRootNode.FullPath == null)
				{
					return false;
				}
				return this.treeView.SelectedNode.FullPath.StartsWith(m_musicRootNode.FullPath);
			}
		}

		public bool PhotoSelected
		{ 
			get 
			{
				if(this.treeView == null 
					|| this.treeView.SelectedNode == null 
					|| this.treeView.SelectedNode.FullPath == null 
					|| m_photoRootNode == null
					|| m_photoRootNode.FullPath == null)
				{
					return false;
				}
				return this.treeView.SelectedNode.FullPath.StartsWith(m_photoRootNode.FullPath);
			}
		}

		public bool VideoSelected
		{ 
			get 
			{
				if(this.treeView == null 
					|| this.treeView.SelectedNode == null 
					|| this.treeView.SelectedNode.FullPath == null 
					|| m_videoRootNode == null
					|| m_videoRootNode.FullPath == null)
				{
					return false;
				}
				return this.treeView.SelectedNode.FullPath.StartsWith(m_videoRootNode.FullPath);
			}
		}

		/// <summary>
		/// Same prefix test as the other categories, but any exception is also reported as false.
		/// </summary>
		public bool CameraSelected
		{ 
			get 
			{
				try
				{
					if(this.treeView == null 
						|| this.treeView.SelectedNode == null 
						|| this.treeView.SelectedNode.FullPath == null 
						|| m_cameraRootNode == null
						|| m_cameraRootNode.FullPath == null)
					{
						return false;
					}
					return this.treeView.SelectedNode.FullPath.StartsWith(m_cameraRootNode.FullPath);
				}
				catch
				{
					return false;
				}
			}
		}
		/// <summary>
		/// Unlike the prefix-based checks, bookmarks and text match only when the root node itself
		/// is selected; its children do not count.
		/// </summary>
		public bool BookmarkSelected
		{ 
			get 
			{
				if(this.treeView == null 
					|| this.treeView.SelectedNode == null
					|| this.BookmarkRootNode == null)
				{
					return false;
				}
				return (this.treeView.SelectedNode == this.BookmarkRootNode);
			}
		}
		public bool TextSelected
		{ 
			get 
			{
				if(this.treeView == null 
					|| this.treeView.SelectedNode == null
					|| this.TextRootNode == null)
				{
					return false;
				}
				return (this.treeView.SelectedNode == this.TextRootNode);
			}
		}
		public int MusicEncodingBitRate
		{
			get
			{
				return this.m_musicEncodingBitRate;
			}
		}
		/// <summary>
		/// Without the full feature set this reports 0 even when a video template and bitrate are
		/// stored.
		/// </summary>
		public int VideoEncodingBitRate
		{
			get
			{
				if(!AppState.State.IsFullFeatureSet)
				{
					return 0;
				}
				return this.m_videoEncodingBitRate;
			}
		}
		public int PhotoEncodingBitRate
		{
			get
			{
				return this.m_photoEncodingBitRate;
			}
		}

		public DeviceViewCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Skin text colours and hiding search are applied only at runtime, not in the
			// designer.
			if (!DesignMode)
			{
				this.extrasButtonExtender.TextColors[0] = MediaManager.Properties.Resources.Skin_Button_TextColor1;
				this.extrasButtonExtender.TextColors[1] = MediaManager.Properties.Resources.Skin_Button_TextColor2;
				this.extrasButtonExtender.TextColors[2] = MediaManager.Properties.Resources.Skin_Button_TextColor3;
				this.extrasButtonExtender.TextColors[3] = MediaManager.Properties.Resources.Skin_Button_TextColor4;

				if(this.ShowSearch == true)
				{
					this.ShowSearch = false;
				}
			}
		}

		/// <summary>
		/// Empty hook for derived controls; Shutdown calls it after the base shutdown has run.
		/// </summary>
		protected virtual void SaveBookmarks()
		{
		}
		/// <summary>
		/// Runs the base shutdown, then SaveBookmarks, then halts the sync worker before the backup
		/// worker, each with the same unhook, halt, pump and wait sequence.
		/// </summary>
		public override void Shutdown()
		{
			base.Shutdown();
			SaveBookmarks();

			// The completion handler is removed before halting, so the callback never runs on a
			// control that is shutting down. DoEvents lets pending UI messages run before the
			// blocking wait (a callback already posted may release the worker meanwhile), and the
			// field is cleared so shutdown can run again safely.
			if(m_syncWorker != null)
			{
				m_syncWorker.CompleteHandler -= new JobCompleteHandler(this.SyncWorker_Completed);
				m_syncWorker.RequestHalt();
				Application.DoEvents();
				if(m_syncWorker != null)
					m_syncWorker.WaitForCompletion();
				m_syncWorker = null;
			}

			if(m_backupWorker != null)
			{
				// Same sequence as for the sync worker, using the backup completion handler.
				m_backupWorker.CompleteHandler -= new JobCompleteHandler(this.BackupWorker_Completed);
				m_backupWorker.RequestHalt();
				Application.DoEvents();
				if(m_backupWorker != null)
					m_backupWorker.WaitForCompletion();
				m_backupWorker = null;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

	}
}
