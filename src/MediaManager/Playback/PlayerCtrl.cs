/*
 * A Windows Forms user control that hosts the playback windows and a transport panel for the
 * shared PlaybackMgr: play/pause, stop, previous/next, rewind/fast-forward, a seek bar, volume,
 * mute and fullscreen. Each public command forwards to the manager and then calls
 * UpdatePlayerButtons, which recomputes which buttons are enabled and visible from the manager's
 * current state. Play-state and progress events from the manager are marshalled onto the UI thread
 * with Invoke. A 250 ms progressTimer also polls progress and button state. The seek bar works in
 * a fixed 0..1000 range that is scaled to and from the media duration in seconds. In fullscreen,
 * the playback panel and the cursor are hidden when hideControlsTimer ticks, and mouse movement or
 * keys bring them back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using AxWMPLib;

using MediaManager.GUI;
using MediaManager;

using WMPLib;

namespace MediaManager.Playback {
	public class PlayerCtrl : System.Windows.Forms.UserControl {
		#region Member variables

		/// <summary>
		/// Status line format: localized play state, item name, 1-based playlist position and
		/// playlist length, e.g. "Playing 'clip', 2/5".
		/// </summary>
		private static string		statusFormatStr = "{0} '{1}', {2}/{3}";

        /// <summary>
        /// Written only by the Fullscreen setter; UpdatePlayerButtons mirrors it into
        /// fullscreenButton.Checked.
        /// </summary>
        private bool m_fullscreen;
        private bool m_showPlaybackButtons = true;

        /// <summary>
        /// Assigned in the constructor to the shared PlaybackMgr.Playback instance, and only
        /// outside design mode.
        /// </summary>
        private PlaybackMgr m_playbackMgr;
        #endregion

        #region Form element member variables

        private MediaManager.GUI.SNTabPanel playerTabPanel;
        private MediaManager.GUI.SNTabPanel controlsTabPanel;
        private MediaManager.GUI.SNButton playButton;
        private MediaManager.GUI.SNButton stopButton;
        private MediaManager.GUI.SNButton rewButton;
        private MediaManager.GUI.SNButton ffButton;
        private MediaManager.GUI.SNButton prevButton;
        private MediaManager.GUI.SNButton nextButton;
        private MediaManager.GUI.SNButton fullscreenButton;
        private MediaManager.GUI.SNButton statusLabel;
        private MediaManager.GUI.SNButton progressLabel;
        private MediaManager.GUI.SNTrackBar volumeTrackBar;
        private System.Windows.Forms.Timer progressTimer;
        private MediaManager.GUI.SNTrackBar seekTrackBar;
        private MediaManager.GUI.SNButton volumeThumbButton;
        private MediaManager.GUI.SNButton muteButton;
        public System.Windows.Forms.ToolTip toolTip;
        private MediaManager.GUI.SNButton pauseButton;
        private MediaManager.GUI.SNButton seekThumbButton;
        private DShowPlayerCtrl dShowPlayerCtrl;
        private WMPlayerCtrl wmPlayerCtrl;
        private QTPlayerCtrl qtPlayerCtrl;
        private InternalPlayer internalPlayerCtrl;
        private PhotoPlayerCtrl photoPlayerCtrl; 
        private System.Windows.Forms.Timer hideControlsTimer;

		private System.ComponentModel.IContainer	components;
		#endregion

		#region Events
		public event EventHandler		PlayStateChange;
		public event EventHandler		FullscreenChange;
		#endregion

		#region properties
        /// <summary>
        /// Passes through to wmPlayerCtrl, which stays null when the Windows Media player is
        /// disabled or its construction threw, so this getter then throws NullReferenceException.
        /// </summary>
        public AxWMPLib.AxWindowsMediaPlayer WindowsMediaPlayer
        {
            get
            {
                return wmPlayerCtrl.WindowsMediaPlayer;
            }
        }

		/// <summary>
		/// raise play state changed event
		/// </summary>
		/// <param name="e"></param>
		protected virtual void		OnPlayStateChange( EventArgs e ) {
			// Nothing is raised in the designer or when no one has subscribed.
			if ( PlayStateChange != null && !DesignMode ) {
				PlayStateChange( this, e );
			}
		}

		/// <summary>
		/// raise fullscreen changed event
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnFullscreenChange( EventArgs e ) {
			if ( FullscreenChange != null && !DesignMode ) {
				FullscreenChange( this, e );
			}
		}

        /// <summary>
        /// Show or hide the playback button panel.
        /// </summary>
        [DefaultValue( true )]
        [ Description("Show or hide the playback button panel. Only available in fullscreen mode.")]
        [ Browsable(true)]
        public bool ShowPlaybackButtons
        {
            get { return m_showPlaybackButtons; }
            set { 
                // Acts only on a real change, so assigning the current value does not re-run
                // layout or cursor handling.
                if (m_showPlaybackButtons != value)
                {
                    m_showPlaybackButtons = value;
                    UpdatePanelLayout();
                    
                }
            }
        }

        /// <summary>
        /// Toggle fullscreen mode.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(true)]
        [Description("Fullscreen mode.")]
        public bool Fullscreen
        {
            get { return m_fullscreen; }
            set
            {
                // Forces the buttons visible by writing the field directly, which bypasses the
                // ShowPlaybackButtons setter; UpdatePanelLayout is then called explicitly.
                // FullscreenChange is raised before the local relayout, and the control does not
                // resize itself here.
                if (!DesignMode)
                {
                    m_fullscreen = value;

                    m_showPlaybackButtons = true;
                    Cursor.Show();

                    OnFullscreenChange(EventArgs.Empty);
                    UpdatePanelLayout();
                    UpdatePlayerButtons();

                    RestartHideControlsTimer();
                }
            }
        }

        // mute playback or not
        [DefaultValue( false ), Description( "Mute / un-mute." ), Browsable( true )]
        public bool Mute {
            get { return m_playbackMgr.Mute; }
            set { 
                if ( !DesignMode ) {
                    m_playbackMgr.Mute = value;
                }
            }
        }
        
        // set playback volume
        [ Description( "Get or set volume" ), Browsable( true ), DefaultValue( false )]
        public float Volume {
            get { return m_playbackMgr.Volume; }
            set {
                if ( !DesignMode ) {
                    m_playbackMgr.Volume = value;
                }
            }
        }

        public EPlayerState PlayerState {
            get { return m_playbackMgr.PlayerState; }
        }

        public int PlaylistLength {
            get { return m_playbackMgr.Playlist.Count; }
        }

        public QTPlayerCtrl QtPlayerCtrl
        {
            get { return qtPlayerCtrl; }
        }		
		#endregion

		#region exposed interface methods
		/// <summary>
		/// clear playlist
		/// </summary>
		public void			PlaylistClear() {
		    if ( m_playbackMgr != null ) {
                m_playbackMgr.Clear();
		    }
		}

		/// <summary>
		/// add a single file to playlist
		/// </summary>
		/// <param name="mediaFilePath">absolute media file path</param>
		/// <returns>true if add successfully; otherwise, false</returns>
		public bool			PlaylistAdd( string mediaFilePath ) {
			// The manager's Add returns -1 when it rejects the item, which maps to false.
			int		index = m_playbackMgr.Add( new PlaylistItem( mediaFilePath ) );
			return ( index != -1 );
		}

		/// <summary>
		/// add a PlaylistItem to playlist
		/// </summary>
		/// <param name="plit"></param>
		/// <returns></returns>
		public bool			PlaylistAdd( PlaylistItem plit ) {
			int		index = m_playbackMgr.Add( plit );
			return ( index != -1 );
		}

		/// <summary>
		/// get current playing index
		/// </summary>
		/// <returns></returns>
		public int			PlaylistCurrentIndex() {
			return m_playbackMgr.CurrentPlaylistIndex;
		}

		/// <summary>
		/// play previous
		/// </summary>
		public void			Previous() {
			// The navigation commands move focus back to playButton after resyncing the buttons;
			// Play and Pause rely on the focus swap in UpdatePlayerButtons instead.
			m_playbackMgr.Previous();
            UpdatePlayerButtons();
            playButton.Focus();
		}

        public void Next()
        {
            m_playbackMgr.Next();
            UpdatePlayerButtons();
            playButton.Focus();
        }

        public void FastReverse()
        {
            m_playbackMgr.FastReverse();
            UpdatePlayerButtons();
            playButton.Focus();
        }

        public void FastForward()
        {
            m_playbackMgr.FastForward();
            UpdatePlayerButtons();
            playButton.Focus();
        }

        public void Play()
        {
            m_playbackMgr.Play();
            UpdatePlayerButtons();
        }

        public void Pause()
        {
            m_playbackMgr.Pause();
            UpdatePlayerButtons();
        }

        /// <summary>
		/// toggle between play and pause
		/// </summary>
		public void			PlayPauseToggle()
        {
			m_playbackMgr.PlayPauseToggle();
			UpdatePlayerButtons();
		}

        public void Stop()
        {
            m_playbackMgr.Stop();
            UpdatePlayerButtons();
            playButton.Focus();
        }

        #endregion
        
        /// <summary>
        /// InitializeComponent must run first so the player controls exist in
        /// playerTabPanel.Controls before HookPlayers receives that collection.
        /// </summary>
        public PlayerCtrl() {           
			InitializeComponent();

			// Double-buffered user painting reduces flicker while the timer refreshes the panel
			// four times a second.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			UpdateStyles();

            if ( !DesignMode ) {
                ForeColor = Properties.Resources.Skin_Dialog_TextColor;
                
                statusLabel.ForeColor = Properties.Resources.Skin_Dialog_TextColor;
                progressLabel.ForeColor = Properties.Resources.Skin_Dialog_TextColor;
                
                m_playbackMgr = PlaybackMgr.Playback;

                // create/init playback windows
				m_playbackMgr.HookPlayers( playerTabPanel.Controls );

                // register events
				m_playbackMgr.PlayStateChangeEvent	+= new EventHandler( PlaybackMgr_PlayStateChange );
				// These handlers may run on another thread, which is why both of them go through
				// Invoke.
				m_playbackMgr.ProgressChangeEvent	+= new EventHandler( PlaybackMgr_ProgressChange );
            }
		}

		#region update gui elements
		/// <summary>
		/// update dock, visibility of playback panel
		/// </summary>
        private void UpdatePanelLayout()
        {
			controlsTabPanel.Visible = ShowPlaybackButtons;
			// Relayout at once so sibling panels reflow after the controls panel is shown or
			// hidden.
			PerformLayout();

			// show/hide cursor
			if ( ShowPlaybackButtons ) {
				if ( Fullscreen )
					Cursor.Show();
				else
					Cursor.Show();
			}
			else {
				if ( Fullscreen )
					Cursor.Hide();
				else
					Cursor.Show();
			}
        }

		/// <summary>
        /// calculate player button status, visibility
		/// </summary>
		private void UpdatePlayerButtons() {
			if ( DesignMode ) {
				return;
			}

			SuspendLayout();

			// Until a player is ready, every transport control except playButton is disabled.
			if ( !m_playbackMgr.PlayerReady ) {
				stopButton.Enabled = false;
				ffButton.Enabled = false;
				rewButton.Enabled = false;
				nextButton.Enabled = false;
				prevButton.Enabled = false;
				volumeTrackBar.Enabled = false;
				muteButton.Enabled = false;
				fullscreenButton.Enabled = false;
				seekTrackBar.Enabled = false;
				pauseButton.Enabled = false;
			}
			else {
				stopButton.Enabled = PlayerState != EPlayerState.Stopped;
				ffButton.Enabled = true;
				rewButton.Enabled = true;
				// Next is enabled while the index is below the last slot: with 5 items, index 3
				// enables it and index 4 disables it. Previous is enabled for any index above 0.
				nextButton.Enabled = ( m_playbackMgr.Playlist.Count - 1 > m_playbackMgr.CurrentPlaylistIndex );
				prevButton.Enabled = ( m_playbackMgr.CurrentPlaylistIndex > 0 );

				volumeTrackBar.Enabled = true;
				muteButton.Enabled = true;
				fullscreenButton.Enabled = true;
				
				// When the manager disallows setting the position, the seek thumb is hidden and
				// seek, rewind and fast-forward are disabled, overriding the true values assigned
				// just above.
				seekThumbButton.Visible = m_playbackMgr.IsSetPositionAllowed;
				seekTrackBar.Enabled = seekThumbButton.Visible;
				ffButton.Enabled = m_playbackMgr.IsSetPositionAllowed;
				rewButton.Enabled = m_playbackMgr.IsSetPositionAllowed;
				pauseButton.Enabled = true;

				// sync display status
				volumeTrackBar.Value = (int) m_playbackMgr.Volume;
				fullscreenButton.Checked = m_fullscreen;
			}

			//swap playbutton and puase button around
			if ( PlayerState == EPlayerState.Playing ) {
				pauseButton.Visible = true;
				if ( playButton.Focused )
				{
					pauseButton.Focus();
				}
				playButton.Visible = false;										
			}
			else {
				playButton.Visible = true;
				if ( pauseButton.Focused )
				{
					playButton.Focus();
				}
				pauseButton.Visible = false;					
			}

			if ( m_playbackMgr.Mute ) {
				muteButton.Checked = true;
			}
			else {
				muteButton.Checked = false;
			}

			ResumeLayout();
		}

		/// <summary>
		/// refresh playback status label
		/// </summary>
		private void UpdateStatusLabel() {
			if ( DesignMode ) {
				return;
			}

			// show current playing file path
			if ( m_playbackMgr.CurrentPlaylistItem != null ) {
				string		name = m_playbackMgr.CurrentPlaylistItem.Name;

				// The playlist index is zero-based, hence the +1 in the displayed position.
				statusLabel.Text = String.Format( statusFormatStr,
					GUI.ResourceMgr.Main.Localized( PlayerState.ToString() ), 
					name, 
					m_playbackMgr.CurrentPlaylistIndex + 1,
					m_playbackMgr.Playlist.Count );
			}
			else {
				statusLabel.Text = "";
			}
		}

		/// <summary>
		/// update playback status
		/// </summary>
		private void UpdateProgress() {
			if ( DesignMode ) {
				return;
			}

			// Duration and position are seconds, truncated to int. The bar value is
			// position*1000/duration: 30 s of 120 s gives 250. With a zero duration, both the bar
			// and the label keep their old values.
			if ( m_playbackMgr.CurrentPlaylistItem != null && m_playbackMgr.PlayerReady ) {
				int			duration = (int) m_playbackMgr.Duration;
				int			position = (int) m_playbackMgr.Position;
				if ( duration != 0 ) {
					// only update progress bar when user is not dragging it
					if ( !seekTrackBar.Capture ) {
						seekTrackBar.Value = position * 1000 / duration;
						seekTrackBar.Invalidate();
					}

					progressLabel.Text = TimeSpan.FromSeconds( position ).ToString();
				}
			}
			else {
				progressLabel.Text = "";
				seekTrackBar.Value = 0;
			}
		}
		#endregion

		#region hook components
		/// <summary>
		/// Stops the progress timer before disposing the players so a late tick does not run
		/// against disposed controls.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if ( progressTimer != null ) {
					progressTimer.Stop();
				}
                if (dShowPlayerCtrl != null) {
                    dShowPlayerCtrl.Dispose();
                }
                if (wmPlayerCtrl != null) {
                    wmPlayerCtrl.Dispose();
                }
                if (qtPlayerCtrl != null) {
                    qtPlayerCtrl.Dispose();
                }
                if (internalPlayerCtrl != null)
                {
                    internalPlayerCtrl.Dispose();
                }
                if (photoPlayerCtrl != null) {
                    photoPlayerCtrl.Dispose();
                }
				if ( components != null ) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Each player is created in its own try/catch and only if AppState enables it, so a
		/// disabled or failing player leaves its field null and the rest still load. Later blocks
		/// check these fields for null before configuring them.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlayerCtrl));
			this.progressTimer = new System.Windows.Forms.Timer(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.volumeTrackBar = new MediaManager.GUI.SNTrackBar();
			this.volumeThumbButton = new MediaManager.GUI.SNButton();
			this.nextButton = new MediaManager.GUI.SNButton();
			this.prevButton = new MediaManager.GUI.SNButton();
			this.ffButton = new MediaManager.GUI.SNButton();
			this.rewButton = new MediaManager.GUI.SNButton();
			this.seekTrackBar = new MediaManager.GUI.SNTrackBar();
			this.seekThumbButton = new MediaManager.GUI.SNButton();
			this.muteButton = new MediaManager.GUI.SNButton();
			this.fullscreenButton = new MediaManager.GUI.SNButton();
			this.playerTabPanel = new MediaManager.GUI.SNTabPanel();
			try
			{
				if (AppState.State.PlayerEnabled[Player.Photo])
				this.photoPlayerCtrl = new MediaManager.Playback.PhotoPlayerCtrl();				
			}
			catch
			{
			}
			try
			{
				if (AppState.State.PlayerEnabled[Player.WindowsMedia])
				this.wmPlayerCtrl = new MediaManager.Playback.WMPlayerCtrl();				
			}
			catch
			{
			}
			try
			{
				if (AppState.State.PlayerEnabled[Player.DirectShow])
				this.dShowPlayerCtrl = new MediaManager.Playback.DShowPlayerCtrl();	
			}
			catch
			{
			}
			try
			{
				if (AppState.State.PlayerEnabled[Player.QuickTime])
				this.qtPlayerCtrl = new MediaManager.Playback.QTPlayerCtrl();
			}
			catch
			{
			}
			try
			{
				if (AppState.State.PlayerEnabled[Player.MediaManager])
				this.internalPlayerCtrl = new MediaManager.Playback.InternalPlayer();
			}
			catch
			{
			}
			this.controlsTabPanel = new MediaManager.GUI.SNTabPanel();
			this.statusLabel = new MediaManager.GUI.SNButton();
			this.stopButton = new MediaManager.GUI.SNButton();
			this.progressLabel = new MediaManager.GUI.SNButton();
			this.playButton = new MediaManager.GUI.SNButton();
			this.pauseButton = new MediaManager.GUI.SNButton();
			this.hideControlsTimer = new System.Windows.Forms.Timer(this.components);
			this.volumeTrackBar.SuspendLayout();
			this.seekTrackBar.SuspendLayout();
			this.playerTabPanel.SuspendLayout();
			this.controlsTabPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolTip
			// 
			this.toolTip.AutoPopDelay = 7000;
			this.toolTip.InitialDelay = 500;
			this.toolTip.ReshowDelay = 100;
			this.toolTip.ShowAlways = true;
			// 
			// progressTimer
			// 
			this.progressTimer.Enabled = true;
			this.progressTimer.Interval = 250;
			this.progressTimer.Tick += new System.EventHandler(this.progressTimer_Tick);
			// 
			// volumeTrackBar
			// 
			resources.ApplyResources(this.volumeTrackBar, "volumeTrackBar");
			this.volumeTrackBar.BackdropImage = global::MediaManager.Properties.Resources.TrackEdge;
			this.volumeTrackBar.BackEdgeBottom = 2;
			this.volumeTrackBar.BackEdgeLeft = 2;
			this.volumeTrackBar.BackEdgeRight = 2;
			this.volumeTrackBar.BackEdgeTop = 2;
			this.volumeTrackBar.BarEdgeBottom = 3;
			this.volumeTrackBar.BarEdgeLeft = 3;
			this.volumeTrackBar.BarEdgeRight = 3;
			this.volumeTrackBar.BarEdgeTop = 4;
			this.volumeTrackBar.BarOnImage = global::MediaManager.Properties.Resources.Trackactive;
			this.volumeTrackBar.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.volumeTrackBar.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.volumeTrackBar.Controls.Add(this.volumeThumbButton);
			this.volumeTrackBar.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.volumeTrackBar.Name = "volumeTrackBar";
			this.volumeTrackBar.PreferredHeight = 9;
			this.volumeTrackBar.PreferredWidth = 80;
			this.volumeTrackBar.Step = 10;
			this.volumeTrackBar.Thumb = this.volumeThumbButton;
			this.volumeTrackBar.TickFrequency = 10;
			this.volumeTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
			this.toolTip.SetToolTip(this.volumeTrackBar, resources.GetString("volumeTrackBar.ToolTip"));
			this.volumeTrackBar.UseVisualStyleBackColor = false;
			this.volumeTrackBar.Value = 50;
			this.volumeTrackBar.Values = new int[] {
        50};
			this.volumeTrackBar.ValueChanged += new System.EventHandler(this.volumeTrackBar_ValueChanged);
			// 
			// volumeThumbButton
			// 
			this.volumeThumbButton.AllowDrag = true;
			resources.ApplyResources(this.volumeThumbButton, "volumeThumbButton");
			this.volumeThumbButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.volumeThumbButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.volumeThumbButton.Image = global::MediaManager.Properties.Resources.TrackThumb;
			this.volumeThumbButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.volumeThumbButton.Name = "volumeThumbButton";
			this.volumeThumbButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("volumeThumbButton.TextColors")))};
			this.toolTip.SetToolTip(this.volumeThumbButton, resources.GetString("volumeThumbButton.ToolTip"));
			this.volumeThumbButton.UseVisualStyleBackColor = false;
			// 
			// nextButton
			// 
			resources.ApplyResources(this.nextButton, "nextButton");
			this.nextButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.nextButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.nextButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Transport_Next;
			this.nextButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.nextButton.Name = "nextButton";
			this.nextButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("nextButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("nextButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("nextButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("nextButton.TextColors3")))};
			this.toolTip.SetToolTip(this.nextButton, resources.GetString("nextButton.ToolTip"));
			this.nextButton.UseVisualStyleBackColor = false;
			this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
			// 
			// prevButton
			// 
			resources.ApplyResources(this.prevButton, "prevButton");
			this.prevButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.prevButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.prevButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Transport_Previous;
			this.prevButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.prevButton.Name = "prevButton";
			this.prevButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("prevButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("prevButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("prevButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("prevButton.TextColors3")))};
			this.toolTip.SetToolTip(this.prevButton, resources.GetString("prevButton.ToolTip"));
			this.prevButton.UseVisualStyleBackColor = false;
			this.prevButton.Click += new System.EventHandler(this.prevButton_Click);
			// 
			// ffButton
			// 
			resources.ApplyResources(this.ffButton, "ffButton");
			this.ffButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.ffButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.ffButton.EdgeBottom = 5;
			this.ffButton.EdgeLeft = 5;
			this.ffButton.EdgeRight = 5;
			this.ffButton.EdgeTop = 5;
			this.ffButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.ffButton.Name = "ffButton";
			this.ffButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("ffButton.TextColors")))};
			this.toolTip.SetToolTip(this.ffButton, resources.GetString("ffButton.ToolTip"));
			this.ffButton.UseVisualStyleBackColor = false;
			this.ffButton.Click += new System.EventHandler(this.ffButton_Click);
			// 
			// rewButton
			// 
			resources.ApplyResources(this.rewButton, "rewButton");
			this.rewButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.rewButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.rewButton.EdgeBottom = 5;
			this.rewButton.EdgeLeft = 5;
			this.rewButton.EdgeRight = 5;
			this.rewButton.EdgeTop = 5;
			this.rewButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.rewButton.Name = "rewButton";
			this.rewButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("rewButton.TextColors")))};
			this.toolTip.SetToolTip(this.rewButton, resources.GetString("rewButton.ToolTip"));
			this.rewButton.UseVisualStyleBackColor = false;
			this.rewButton.Click += new System.EventHandler(this.rewButton_Click);
			// 
			// seekTrackBar
			// 
			resources.ApplyResources(this.seekTrackBar, "seekTrackBar");
			this.seekTrackBar.BackdropImage = global::MediaManager.Properties.Resources.TrackEdge;
			this.seekTrackBar.BackEdgeBottom = 2;
			this.seekTrackBar.BackEdgeLeft = 2;
			this.seekTrackBar.BackEdgeRight = 2;
			this.seekTrackBar.BackEdgeTop = 2;
			this.seekTrackBar.BarEdgeBottom = 3;
			this.seekTrackBar.BarEdgeLeft = 3;
			this.seekTrackBar.BarEdgeRight = 3;
			this.seekTrackBar.BarEdgeTop = 4;
			this.seekTrackBar.BarOnImage = global::MediaManager.Properties.Resources.Trackactive;
			this.seekTrackBar.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.seekTrackBar.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.seekTrackBar.Controls.Add(this.seekThumbButton);
			this.seekTrackBar.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.seekTrackBar.Name = "seekTrackBar";
			this.seekTrackBar.PreferredHeight = 9;
			this.seekTrackBar.PreferredWidth = 208;
			this.seekTrackBar.Thumb = this.seekThumbButton;
			this.seekTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
			this.toolTip.SetToolTip(this.seekTrackBar, resources.GetString("seekTrackBar.ToolTip"));
			this.seekTrackBar.UseVisualStyleBackColor = false;
			this.seekTrackBar.Value = 50;
			this.seekTrackBar.SetRange(0, 1000);
			this.seekTrackBar.Values = new int[] {
        50};
			this.seekTrackBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.seekTrackBar_MouseDown);
			this.seekTrackBar.KeyUp += new System.Windows.Forms.KeyEventHandler(this.seekTrackBar_KeyUp);
			this.seekTrackBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.seekTrackBar_MouseUp);
			this.seekTrackBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.seekTrackBar_MouseMove);
			// 
			// seekThumbButton
			// 
			this.seekThumbButton.AllowDrag = true;
			resources.ApplyResources(this.seekThumbButton, "seekThumbButton");
			this.seekThumbButton.BackgroundImage = global::MediaManager.Properties.Resources.TrackThumb;
			this.seekThumbButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.seekThumbButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.seekThumbButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.seekThumbButton.Name = "seekThumbButton";
			this.seekThumbButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("seekThumbButton.TextColors")))};
			this.toolTip.SetToolTip(this.seekThumbButton, resources.GetString("seekThumbButton.ToolTip"));
			this.seekThumbButton.UseVisualStyleBackColor = false;
			this.seekThumbButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.seekTrackBar_MouseDown);
			this.seekThumbButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.seekTrackBar_MouseMove);
			this.seekThumbButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.seekTrackBar_MouseUp);
			// 
			// muteButton
			// 
			resources.ApplyResources(this.muteButton, "muteButton");
			this.muteButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.muteButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.muteButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Mute;
			this.muteButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.muteButton.Name = "muteButton";
			this.muteButton.PadBottom = 1;
			this.muteButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("muteButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("muteButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("muteButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("muteButton.TextColors3")))};
			this.toolTip.SetToolTip(this.muteButton, resources.GetString("muteButton.ToolTip"));
			this.muteButton.UseVisualStyleBackColor = false;
			this.muteButton.Click += new System.EventHandler(this.muteButton_Click);
			// 
			// fullscreenButton
			// 
			resources.ApplyResources(this.fullscreenButton, "fullscreenButton");
			this.fullscreenButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.fullscreenButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.fullscreenButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.PlayFullScreen;
			this.fullscreenButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.fullscreenButton.Name = "fullscreenButton";
			this.fullscreenButton.PadBottom = 1;
			this.fullscreenButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("fullscreenButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("fullscreenButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("fullscreenButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("fullscreenButton.TextColors3")))};
			this.toolTip.SetToolTip(this.fullscreenButton, resources.GetString("fullscreenButton.ToolTip"));
			this.fullscreenButton.UseVisualStyleBackColor = false;
			this.fullscreenButton.Click += new System.EventHandler(this.fullscreenButton_Click);
			// 
			// playerTabPanel
			// 
			resources.ApplyResources(this.playerTabPanel, "playerTabPanel");
			this.playerTabPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.playerTabPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			if (this.internalPlayerCtrl != null)
			{
			this.playerTabPanel.Controls.Add(this.internalPlayerCtrl);
			this.internalPlayerCtrl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.internalPlayerCtrl.Size = new System.Drawing.Size(this.playerTabPanel.Size.Width, this.playerTabPanel.Size.Height);
			}
			if (this.wmPlayerCtrl != null)
			{
			this.playerTabPanel.Controls.Add(this.wmPlayerCtrl);
			}
			if (this.dShowPlayerCtrl != null)
			{
			this.playerTabPanel.Controls.Add(this.dShowPlayerCtrl);
			}
			if (this.QtPlayerCtrl != null)
			{
			this.playerTabPanel.Controls.Add(this.QtPlayerCtrl);
			}
			this.playerTabPanel.Controls.Add(this.photoPlayerCtrl);
			this.playerTabPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.playerTabPanel.Name = "playerTabPanel";
			if (this.wmPlayerCtrl != null)
			{
			this.wmPlayerCtrl.AllowDrop = true;
			this.wmPlayerCtrl.AudioLanguageIndex = 0;
			this.wmPlayerCtrl.Balance = 0;
			this.wmPlayerCtrl.ChapterMarker = 0;
			resources.ApplyResources(this.wmPlayerCtrl, "wmPlayerCtrl");
			this.wmPlayerCtrl.Mute = false;
			this.wmPlayerCtrl.Name = "wmPlayerCtrl";
			this.wmPlayerCtrl.Position = 0F;
			this.wmPlayerCtrl.Rate = 1F;
			this.wmPlayerCtrl.Volume = 50F;			
			this.wmPlayerCtrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PlayerCtrl_KeyDown);
			this.wmPlayerCtrl.BackColor = System.Drawing.Color.Transparent;
			this.wmPlayerCtrl.ForeColor = System.Drawing.Color.FromArgb( 50, 50, 50 );
			}
			if (this.dShowPlayerCtrl != null)
			{
			this.dShowPlayerCtrl.AudioLanguageIndex = 0;
			this.dShowPlayerCtrl.Balance = 0;
			this.dShowPlayerCtrl.ChapterMarker = 0;
			resources.ApplyResources(this.dShowPlayerCtrl, "dShowPlayerCtrl");
			this.dShowPlayerCtrl.Mute = false;
			this.dShowPlayerCtrl.Name = "dShowPlayerCtrl";
			this.dShowPlayerCtrl.Position = 0F;
			this.dShowPlayerCtrl.Rate = 0F;
			this.dShowPlayerCtrl.Volume = 100F;			
			this.dShowPlayerCtrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PlayerCtrl_KeyDown);
			this.dShowPlayerCtrl.BackColor = System.Drawing.Color.Transparent;
			this.dShowPlayerCtrl.ForeColor = System.Drawing.Color.FromArgb( 50, 50, 50 );
			}
			if (this.QtPlayerCtrl != null)
			{
			this.QtPlayerCtrl.AllowDrop = true;
			this.QtPlayerCtrl.AudioLanguageIndex = 0;
			this.QtPlayerCtrl.Balance = 0;
			this.QtPlayerCtrl.ChapterMarker = 0;
			resources.ApplyResources(this.QtPlayerCtrl, "qtPlayerCtrl");
			this.QtPlayerCtrl.Mute = false;
			this.QtPlayerCtrl.Name = "qtPlayerCtrl";
			this.QtPlayerCtrl.Position = 0F;
			this.QtPlayerCtrl.Rate = 1F;
			this.QtPlayerCtrl.Volume = 100F;			
			this.QtPlayerCtrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PlayerCtrl_KeyDown);
			this.QtPlayerCtrl.BackColor = System.Drawing.Color.Transparent;
			this.QtPlayerCtrl.ForeColor = System.Drawing.Color.FromArgb( 50, 50, 50 );
			}
            if (this.photoPlayerCtrl != null)
            {
                this.photoPlayerCtrl.AllowDrop = true;
                this.photoPlayerCtrl.AudioLanguageIndex = 0;
                this.photoPlayerCtrl.Balance = 0;
                this.photoPlayerCtrl.ChapterMarker = 0;
                resources.ApplyResources(this.photoPlayerCtrl, "photoPlayerCtrl");
                this.photoPlayerCtrl.Mute = true;
                this.photoPlayerCtrl.Name = "photoPlayerCtrl";
                this.photoPlayerCtrl.Position = 0F;
                this.photoPlayerCtrl.Rate = 1F;
                this.photoPlayerCtrl.Volume = 100F;
                this.photoPlayerCtrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PlayerCtrl_KeyDown);
                this.photoPlayerCtrl.BackColor = System.Drawing.Color.Transparent;
                this.photoPlayerCtrl.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
            }
            // 
            // controlsTabPanel
            // 
            resources.ApplyResources(this.controlsTabPanel, "controlsTabPanel");
            this.controlsTabPanel.BackdropImage = global::MediaManager.Properties.Resources.Transfer_Bar_Gradient_2;
            this.controlsTabPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.controlsTabPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.controlsTabPanel.Controls.Add(this.volumeTrackBar);
            this.controlsTabPanel.Controls.Add(this.statusLabel);
            this.controlsTabPanel.Controls.Add(this.nextButton);
            this.controlsTabPanel.Controls.Add(this.prevButton);
            this.controlsTabPanel.Controls.Add(this.ffButton);
            this.controlsTabPanel.Controls.Add(this.rewButton);
            this.controlsTabPanel.Controls.Add(this.stopButton);
            this.controlsTabPanel.Controls.Add(this.seekTrackBar);
            this.controlsTabPanel.Controls.Add(this.progressLabel);
            this.controlsTabPanel.Controls.Add(this.muteButton);
            this.controlsTabPanel.Controls.Add(this.fullscreenButton);
            this.controlsTabPanel.Controls.Add(this.playButton);
            this.controlsTabPanel.Controls.Add(this.pauseButton);
            this.controlsTabPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.controlsTabPanel.Name = "controlsTabPanel";
            this.controlsTabPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PlayerCtrl_MouseMove);
            // 
            // statusLabel
            // 
            resources.ApplyResources(this.statusLabel, "statusLabel");
            this.statusLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.statusLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.statusLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("statusLabel.TextColors")))};
            this.statusLabel.UseVisualStyleBackColor = false;
            this.statusLabel.WordWrap = false;
            this.statusLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PlayerCtrl_MouseMove);
            // 
            // stopButton
            // 
            resources.ApplyResources(this.stopButton, "stopButton");
            this.stopButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.stopButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.stopButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Transport_Stop;
            this.stopButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.stopButton.Name = "stopButton";
            this.stopButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("stopButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("stopButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("stopButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("stopButton.TextColors3")))};
            this.stopButton.UseVisualStyleBackColor = false;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            this.toolTip.SetToolTip(this.stopButton, resources.GetString("stopButton.ToolTip"));
            // 
            // progressLabel
            // 
            resources.ApplyResources(this.progressLabel, "progressLabel");
            this.progressLabel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.progressLabel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.progressLabel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("progressLabel.TextColors")))};
            this.progressLabel.UseVisualStyleBackColor = false;
            this.progressLabel.WordWrap = false;
            this.progressLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PlayerCtrl_MouseMove);
            // 
            // playButton
            // 
            resources.ApplyResources(this.playButton, "playButton");
            this.playButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.playButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.playButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Transport_Play;
            this.playButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.playButton.Name = "playButton";
            this.playButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("playButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("playButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("playButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("playButton.TextColors3")))};
            this.playButton.UseVisualStyleBackColor = false;
            this.playButton.Click += new System.EventHandler(this.playButton_Click);
            this.toolTip.SetToolTip(this.playButton, resources.GetString("playButton.ToolTip"));
            // 
            // pauseButton
            // 
            resources.ApplyResources(this.pauseButton, "pauseButton");
            this.pauseButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.pauseButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.pauseButton.EdgeBottom = 8;
            this.pauseButton.EdgeLeft = 8;
            this.pauseButton.EdgeRight = 8;
            this.pauseButton.EdgeTop = 8;
            this.pauseButton.ForegroundImageStrip = global::MediaManager.Properties.Resources.Transport_Pause;
            this.pauseButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.pauseButton.Name = "pauseButton";
            this.pauseButton.StretchImage = true;
            this.pauseButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("pauseButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("pauseButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("pauseButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("pauseButton.TextColors3")))};
            this.pauseButton.UseVisualStyleBackColor = false;
            this.pauseButton.Click += new System.EventHandler(this.pauseButton_Click);
            this.toolTip.SetToolTip(this.pauseButton, resources.GetString("pauseButton.ToolTip"));
            // 
            // hideControlsTimer
            // 
            this.hideControlsTimer.Interval = 5000;
            this.hideControlsTimer.Tick += new System.EventHandler(this.hideControlsTimer_Tick);
            // 
            // PlayerCtrl
            // 
            this.Controls.Add(this.playerTabPanel);
            this.Controls.Add(this.controlsTabPanel);
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.Gray;
            this.ForeColor = System.Drawing.Color.FromArgb( 50, 50, 50 );
            this.Name = "PlayerCtrl";
            this.VisibleChanged += new System.EventHandler(this.PlayerCtrl_VisibleChanged);
            this.Load += new System.EventHandler(this.PlayerCtrl_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PlayerCtrl_KeyDown);
            this.volumeTrackBar.ResumeLayout(false);
            this.seekTrackBar.ResumeLayout(false);
            this.playerTabPanel.ResumeLayout(false);
            this.controlsTabPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region Events

		/// <summary>
		/// Shows the buttons and stops hideControlsTimer; nothing here starts the timer again.
		/// </summary>
		private void RestartHideControlsTimer()
        {
            ShowPlaybackButtons = true;
            hideControlsTimer.Stop();
        }

        /// <summary>
        /// start playback
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void	playButton_Click( object sender, EventArgs e ) {
            Play();
        }

        private void pauseButton_Click(object sender, EventArgs e)
        {
            Pause();
        }

		private void	stopButton_Click( object sender, EventArgs e ) {
            Stop();
		}

		private void	fullscreenButton_Click( object sender, EventArgs e ) {
			// Toggling goes through the Fullscreen setter, so the same event, relayout and cursor
			// handling run as for a programmatic change.
			Fullscreen = !Fullscreen;
		}

		private void	prevButton_Click( object sender, EventArgs e ) {
			Previous();
		}

		private void	rewButton_Click( object sender, EventArgs e ) {
            FastReverse();
		}

		private void	ffButton_Click( object sender, EventArgs e ) {
            FastForward();
		}

		/// <summary>
		/// play next media file in playlist 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void	nextButton_Click( object sender, EventArgs e ) {
            Next();
		}

		#region PlayerCtrl event hanlers

        //  *** when player is brought up by user from a hidden state ***
		// shown again, update
		private void		PlayerCtrl_VisibleChanged( object sender, EventArgs e ) {
			// When the control is shown again, it resyncs layout, buttons, status and progress,
			// since events may have been skipped while it was hidden. The Disposing check avoids
			// this work during teardown.
			if ( Visible && !Disposing ) {
                UpdatePanelLayout();
				UpdatePlayerButtons();
				UpdateStatusLabel();
				UpdateProgress();
				Refresh();
            }
		}
		#endregion

		#region progress bar event handlers
		private void	volumeTrackBar_ValueChanged( object sender, EventArgs e ) {
			// Comparing first avoids pushing back the value that UpdatePlayerButtons has just
			// copied from the manager.
			if ( !DesignMode && m_playbackMgr.Volume != volumeTrackBar.Value ) {
				m_playbackMgr.Volume = volumeTrackBar.Value;
			}
		}

		/// <summary>
        //  update the timer and seek slider
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void	progressTimer_Tick( object sender, EventArgs e ) {
			// The timer runs from construction onward, so ticks can arrive before a handle exists
			// or after disposal; both cases are skipped.
			if ( !IsDisposed && IsHandleCreated ) {
				UpdateProgress();
				UpdatePlayerButtons();
			}
		}

        private void ProcessSeekEvent()
        {
            // The thumb's visibility doubles as the "seeking allowed" flag set in
            // UpdatePlayerButtons.
            if ( seekThumbButton.Visible ) {
                // Inverse of the scaling in UpdateProgress: a bar value of 250 with a 120 s
                // duration seeks to 30 s. A position is written only when it differs from the
                // current one.
                float     pos = (float) seekTrackBar.Value * m_playbackMgr.Duration / 1000;
                if ( pos != m_playbackMgr.Position ) {
                    m_playbackMgr.Position = pos;
                    UpdateProgress();
                }
            }
        }

		/// <summary>
		/// process user's drag event, jump to new position
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void	seekTrackBar_MouseMove( object sender, MouseEventArgs e ) {
			// Each move seeks while the left button is held, so dragging scrubs continuously
			// instead of seeking only on release.
			if ( seekTrackBar.Capture ) {
				ProcessSeekEvent();
			}
		}

		private void	seekTrackBar_MouseDown( object sender, MouseEventArgs e ) {
			if ( e.Button == MouseButtons.Left ) {
				// Capture marks an active drag; both the thumb and the bar route here, so grabbing
				// either one starts it.
				seekTrackBar.Capture = true;
			}
		}

		private void	seekTrackBar_MouseUp( object sender, MouseEventArgs e ) {
			seekTrackBar.Capture = false;
		}

		private void seekTrackBar_KeyUp( object sender, KeyEventArgs e ) {
			// A keyboard change to the bar applies its seek on key release.
			ProcessSeekEvent();
		}
		#endregion

		#region button handlers

		/// <summary>
		/// mute / un-mute playback
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void	muteButton_Click( object sender, EventArgs e ) {
			// The manager holds the mute state; the button's checked look is refreshed from it
			// afterwards.
			m_playbackMgr.Mute = !m_playbackMgr.Mute;
			UpdatePlayerButtons();
		}
		#endregion

        /// <summary>
        /// do when form start up
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void	PlayerCtrl_Load( object sender, EventArgs e ) {
            // The field already defaults to true, so this setter is often a no-op, which is why
            // UpdatePanelLayout is called explicitly next.
            ShowPlaybackButtons = true;
            UpdatePanelLayout();
            UpdatePlayerButtons();
            UpdateStatusLabel();
            UpdateProgress();
        }

		/// <summary>
		/// respose to play state change event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void	PlaybackMgr_PlayStateChange( object sender, EventArgs e ) {
			// load jump to MediaManagerForm thread to do
			if ( IsDisposed || !IsHandleCreated ) {
				// Invoke needs a window handle, so events that arrive before creation or after
				// disposal are dropped.
				return;
			}
			// Invoke blocks the raising thread until the UI thread has finished the update.
			Invoke( new UpdateDelegate( UpdatePlayStateChange ) );
		}
		private delegate void UpdateDelegate();

		/// <summary>
		/// update UI and some play state varialbes
		/// </summary>
		private void	UpdatePlayStateChange() {
			UpdatePlayerButtons();
			UpdateStatusLabel();
			UpdateProgress();

			// The event is raised after the UI update, so subscribers see buttons and labels that
			// are already in sync.
			OnPlayStateChange( EventArgs.Empty );
		}
		#endregion

        #region progress event handlers
		private void PlaybackMgr_ProgressChange(object sender, EventArgs e) {
			// load jump to MediaManagerForm thread to do
			if ( IsDisposed || !IsHandleCreated ) {
				return;
			}
			Invoke( new UpdateDelegate( UpdateProgress ) );
		}
		#endregion

        #region control visibility handlers

        /// <summary>
        /// this is called by hideControlsTimer 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hideControlsTimer_Tick(object sender, EventArgs e)
        {
            // One-shot: the timer stops on its first tick and, in fullscreen only, hides the
            // buttons and then the cursor.
            hideControlsTimer.Stop();

            if (Fullscreen)
            {
                ShowPlaybackButtons = false;
                Cursor.Hide();
            }
        }

        /// <summary>
        /// Mouse movement over the controls panel or its labels brings the buttons back.
        /// </summary>
        private void PlayerCtrl_MouseMove(object sender, MouseEventArgs e)
        {
            RestartHideControlsTimer();
        }

        private void PlayerCtrl_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Escape leaves fullscreen and makes sure the cursor and the buttons are shown.
                case Keys.Escape:
                    Cursor.Show();
                    Fullscreen = false;
                    RestartHideControlsTimer();
                    break;
                // Enter only reveals the buttons; it does not leave fullscreen.
                case Keys.Enter:
                    ShowPlaybackButtons = true;
                    break;
                // Left and Right step through the playlist like the previous and next buttons.
                case Keys.Left:
                    Previous();
                    break;
                case Keys.Right:
					Next();
                    break;
            }
        }
        #endregion

	}
}
