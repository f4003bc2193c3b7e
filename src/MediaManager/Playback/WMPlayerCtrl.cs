/*
 * Wraps the Windows Media Player ActiveX control as an IPlayer, with its built-in UI, context menu
 * and autostart turned off. Open builds a media object from the full path, rejects media without a
 * duration, and only then makes it current. The transport methods call Ctlcontrols and raise
 * PlayStateChange only when the stored state actually changes. Duration and Position cache their
 * last readings in fields, and both the Position and PlayerState getters compare those values to
 * switch the state to Finished, so reading a property can change state. For music playlist items
 * an AudioInfoCtrl panel replaces the video.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using WMPLib;
using AxWMPLib;

namespace MediaManager.Playback {
    public class WMPlayerCtrl : System.Windows.Forms.UserControl, IPlayer {

        #region Events
        public event EventHandler PlayStateChange = null;
        public event System.EventHandler ProgressChange = null;
        #endregion

        private System.ComponentModel.Container components = null;
        private AxWMPLib.AxWindowsMediaPlayer  axPlayer;
        private EPlayerState m_playerState;
        /// <summary>
        /// Last position in seconds, as reported or substituted by the Position getter, or as set
        /// through the Position setter.
        /// </summary>
        private double m_position;
        /// <summary>
        /// Last duration in seconds read from the current media. It is kept when no media is loaded
        /// or the read throws.
        /// </summary>
        private double m_duration;
        /// <summary>
        /// Last answer from the control's isAvailable check. It is returned unchanged when the
        /// control or its Ctlcontrols is null.
        /// </summary>
        private bool m_setPositionAllowed;
        private AudioInfoCtrl audioInfo;

        /// <summary>
        /// Constructor
        /// </summary>
        public WMPlayerCtrl() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            if (!DesignMode) {
                audioInfo.ForeColor = MediaManager.Properties.Resources.Skin_Dialog_TextColor;
                audioInfo.BackColor = MediaManager.Properties.Resources.Skin_Dialog_BackColor;
            }

            // Turn off the default stuff
            axPlayer.uiMode = "none";
            axPlayer.stretchToFit = true;
            axPlayer.enableContextMenu = false;
            // With autostart off, assigning currentMedia in Open only loads the media. Playback
            // starts only when Play is called.
            axPlayer.settings.autoStart = false;
            
            // Styles
            SetStyle (ControlStyles.OptimizedDoubleBuffer |
                      ControlStyles.UserPaint |
                      ControlStyles.SupportsTransparentBackColor |
                      ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles ();
        }

		/// <summary>
		/// Exposes the hosted control directly, so callers can reach settings this wrapper does not
		/// cover.
		/// </summary>
		public AxWMPLib.AxWindowsMediaPlayer WindowsMediaPlayer {
			get { return axPlayer; }
		}

        #region Public Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if( components != null )
                    components.Dispose();
                // After disposal axPlayer is null, so PlayerState reports Undefined and Close does
                // nothing.
                if( axPlayer != null ) {
                    axPlayer.Dispose();
					axPlayer = null;
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WMPlayerCtrl));
			this.axPlayer = new AxWMPLib.AxWindowsMediaPlayer();
			this.audioInfo = new MediaManager.Playback.AudioInfoCtrl();
			((System.ComponentModel.ISupportInitialize)(this.axPlayer)).BeginInit();
			this.SuspendLayout();
			// 
			// axPlayer
			// 
			this.axPlayer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axPlayer.Enabled = true;
			this.axPlayer.Location = new System.Drawing.Point(0, 0);
			this.axPlayer.Name = "axPlayer";
			this.axPlayer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axPlayer.OcxState")));
			this.axPlayer.Size = new System.Drawing.Size(320, 240);
			this.axPlayer.TabIndex = 0;
			// 
			// audioInfo
			// 
			this.audioInfo.Album = "Album";
			this.audioInfo.Artist = "Artist";
			this.audioInfo.BackColor = System.Drawing.Color.Transparent;
			this.audioInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.audioInfo.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(50)), ((System.Byte)(50)));
			this.audioInfo.Location = new System.Drawing.Point(0, 0);
			this.audioInfo.Name = "audioInfo";
			this.audioInfo.Size = new System.Drawing.Size(320, 240);
			this.audioInfo.SongTitle = "Title";
			this.audioInfo.TabIndex = 1;
			this.audioInfo.Thumbnail = null;
			this.audioInfo.Visible = false;
			// 
			// WMPlayerCtrl
			// 
			this.AllowDrop = true;
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.audioInfo);
			this.Controls.Add(this.axPlayer);
			this.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(50)), ((System.Byte)(50)));
			this.Name = "WMPlayerCtrl";
			this.Size = new System.Drawing.Size(320, 240);
			((System.ComponentModel.ISupportInitialize)(this.axPlayer)).EndInit();
			this.ResumeLayout(false);

        }
        #endregion

        public float Rate {
            // The rate goes straight to the player's settings. Unlike the QuickTime wrapper, it is
            // not a multiplier of a preferred rate.
            get { return (float) axPlayer.settings.rate; }
            set { axPlayer.settings.rate = value; }
        }
        public float Volume {
            get { return axPlayer.settings.volume; }
            // The float volume is truncated to an int, so 55.7 becomes 55.
            set { axPlayer.settings.volume = (int) value; }
        }
        public bool Mute {
            get { return axPlayer.settings.mute; }
            set { axPlayer.settings.mute = value; }
        }

        public float Duration {
            get {
                try {
                    // m_duration is updated only when media is present and the read succeeds.
                    // Otherwise the previous duration is returned, even after Close.
                    if (axPlayer.currentMedia != null) {
                        m_duration = (double) axPlayer.currentMedia.duration;
                    }
                }
                catch { }
                return (float) m_duration;
            }
        }
        public bool IsSetPositionAllowed {
            get {
                if (axPlayer != null && axPlayer.Ctlcontrols != null) {
                    // Asks the control whether currentPosition can be set for the current media.
                    m_setPositionAllowed = axPlayer.Ctlcontrols.isAvailable["currentPosition"];
                }
                return m_setPositionAllowed;
            }
        }

        public float Position {
            get {
                if (axPlayer.Ctlcontrols != null) {
                    // A position of zero after a nonzero reading, unless the player was stopped, is
                    // taken to mean playback ran off the end, so the last duration read is reported instead.
                    if (((axPlayer.Ctlcontrols.currentPosition == 0) && (m_position > 0) &&
                         (m_playerState != EPlayerState.Stopped))) {
                        m_position = m_duration;
                    }
                    else {
                        m_position = axPlayer.Ctlcontrols.currentPosition;
                    }
                }

                // Finished is entered at most once per run and raises PlayStateChange. Example:
                // with a duration of 180, a reading of 180 switches to Finished. A later reading
                // of 0 is then replaced by 180, so the position stays at the end until Stop.
                if (m_playerState != EPlayerState.Finished &&
                    m_playerState != EPlayerState.Stopped &&
                    m_duration != 0 &&
                    m_position >= m_duration) {

                    m_playerState = EPlayerState.Finished;
                    InvokePlayStateChange ();
                }

                return (float) m_position;
            }
            // Example: -5 becomes 0, and 200 with a duration of 180 becomes 180.
            set {
                if (axPlayer.Ctlcontrols != null) {
                    // Clamped to 0..Duration, which is read from the current media.
                    m_position = Math.Max (0, Math.Min (Duration, value));
                    axPlayer.Ctlcontrols.currentPosition = m_position;
                }
            }
        }

        #region Chapter Markers
        public int ChapterMarkerCount {
            get {
                if (axPlayer.currentMedia != null) {
                    // WMP markers are reported as chapter markers. With no media the count is 0.
                    return axPlayer.currentMedia.markerCount;
                }
                return 0;
            }
        }
        public int ChapterMarker {
            get {
                if (axPlayer.Ctlcontrols != null) {
                    return axPlayer.Ctlcontrols.currentMarker;
                }
                return 0;
            }
            set {
                if (axPlayer.Ctlcontrols != null) {
                    axPlayer.Ctlcontrols.currentMarker = value;
                }
            }
        }
        #endregion

        #region Audio Languages
        public int AudioLanguageCount {
            get { return 0; }
        }

        public int AudioLanguageIndex {
            get { return 0; }
            set { }
        }

        public string GetAudioLanguageDescription (int idx) {
            return null;
        }
        #endregion

        /// <summary>
        /// Balance goes straight to the player settings with no scaling, unlike the QuickTime
        /// wrapper.
        /// </summary>
        public int Balance {
            get { return axPlayer.settings.balance; }
            set { axPlayer.settings.balance = value; }
        }

        public EPlayerState PlayerState {
            get {
                if (axPlayer == null) {
                    return EPlayerState.Undefined;
                }
                // The same end-of-media test as the Position getter, using the cached values. Here
                // the state changes to Finished without raising PlayStateChange.
                if (m_playerState != EPlayerState.Stopped &&
                    m_duration != 0 && m_position >= m_duration) {
                    m_playerState = EPlayerState.Finished;
                }
                return m_playerState;
            }
        }

        public Control Control { get { return (this as Control); } }

        #region Event Methods
        private void OnPlayStateChange (EventArgs e) {
            if (PlayStateChange != null) { PlayStateChange (this, e); }
        }

        public void InvokePlayStateChange () {
            OnPlayStateChange (EventArgs.Empty);
        }

        private void OnProgressChange (EventArgs e) {
            if (this.ProgressChange != null) { ProgressChange (this, e); }
        }

        public void InvokeProgressChange () {
            OnProgressChange (EventArgs.Empty);
        }
        #endregion

        #region Play Control Methods

        public bool Open (string filePath) {

            // The current media is closed first, so a rejected file still leaves the player with
            // no media loaded.
            axPlayer.close ();

            string filepath = Path.GetFullPath (filePath);

            IWMPMedia media = axPlayer.newMedia (filepath);
            string dur = media.durationString;

            // Media that reports no duration string or a nonpositive duration is treated as
            // unplayable.
            if (dur == String.Empty || media.duration <= 0) {
                return false;
            }
            axPlayer.currentMedia = media;
            // Setting Position here rewinds the new media to 0.
            Position = 0;
            return true;
        }

        public void Close () {
            if (axPlayer != null) {
                try {
                    // Stop sets the state to Stopped and raises the event before the media is
                    // closed. Exceptions from either call are swallowed.
                    this.Stop ();
                    axPlayer.close ();
                }
                catch { }
            }
        }

        /// <summary>
        /// Same panel logic as the QuickTime player, except that an empty item Title falls back to
        /// the media's own Title tag.
        /// </summary>
        public bool Open (PlaylistItem pitem) {
            bool bok = Open (pitem.FilePath);
            if (pitem.MediaItem != null && pitem.MediaItem is MediaItemMusic && bok != false) {
                audioInfo.Thumbnail = pitem.Thumbnail;
                if (pitem.MediaItem.Title != String.Empty) {
                    audioInfo.SongTitle = pitem.MediaItem.Title;
                }
                else {
                    audioInfo.SongTitle = axPlayer.currentMedia.getItemInfo ("Title");
                }
                audioInfo.Artist = pitem.MediaItem.Artist;
                audioInfo.Album = pitem.MediaItem.Album;

                axPlayer.Visible = false;
                audioInfo.Visible = true;
                audioInfo.Refresh ();
            }
            else {
                axPlayer.Visible = true;
                audioInfo.Visible = false;
            }
            return bok;
        }

        public void Play () {
            // Play is skipped while the control already reports playing. The event fires only when
            // the stored state actually changes.
            if (axPlayer.playState != WMPPlayState.wmppsPlaying) {
                axPlayer.Ctlcontrols.play ();
                if (m_playerState != EPlayerState.Playing) {
                    m_playerState = EPlayerState.Playing;
                    InvokePlayStateChange ();
                }
            }
        }

        public void Stop () {
            // The control is always told to stop. PlayStateChange fires only on a real state
            // change, and the same pattern holds for Pause and the scan methods.
            axPlayer.Ctlcontrols.stop ();
            if (m_playerState != EPlayerState.Stopped) {
                m_playerState = EPlayerState.Stopped;
                InvokePlayStateChange ();
            }
        }

        public void Pause () {
            axPlayer.Ctlcontrols.pause ();
            if (m_playerState != EPlayerState.Paused) {
                m_playerState = EPlayerState.Paused;
                InvokePlayStateChange ();
            }
        }

        public void FastForward () {
            axPlayer.Ctlcontrols.fastForward ();
            if (m_playerState != EPlayerState.ScanForward) {
                m_playerState = EPlayerState.ScanForward;
                InvokePlayStateChange ();
            }
        }
        public void FastReverse () {
            axPlayer.Ctlcontrols.fastReverse ();
            if (m_playerState != EPlayerState.ScanReverse) {
                m_playerState = EPlayerState.ScanReverse;
                InvokePlayStateChange ();
            }
        }

        public void SeekToBeginning () {
            Position = 0;
        }
        public void SeekToEnd () {
            Position = Duration;
        }
        #endregion

        #endregion
    }
}
