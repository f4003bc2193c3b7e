/*
 * Hosts a QuickTime ActiveX control inside a user control and exposes it through IPlayer. Open
 * loads a file into the control, the transport methods drive its Movie object, and the properties
 * convert between the movie's time-scale units and seconds or percentages. The player state field
 * is set in three places: by the transport methods, by the control's status event, and by the
 * Position getter once the movie time reaches its duration. Each of those paths raises
 * PlayStateChange. For music playlist items an AudioInfoCtrl panel is shown in place of the video
 * surface. Almost every member checks Movie for null, so before a successful Open they return
 * defaults or do nothing.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using log4net;
using AxQTOControlLib;

namespace MediaManager.Playback {
    public class QTPlayerCtrl : System.Windows.Forms.UserControl, IPlayer {

        #region Events
        public event EventHandler PlayStateChange = null;
        public event System.EventHandler ProgressChange = null;
        #endregion

        private static readonly ILog m_log = LogManager.GetLogger (typeof (QTPlayerCtrl));

        /// <summary>
        /// Speed multiplier applied to the movie's PreferredRate by Play and by the Rate setter. A
        /// value of 1.0 plays at the preferred rate.
        /// </summary>
        private float m_rate = 1.0f;
        /// <summary>
        /// Holds the enum's default value until Open sets it to Waiting.
        /// </summary>
        private EPlayerState m_playerState;
        private System.ComponentModel.Container components = null;

        private AudioInfoCtrl audioInfo;
        private AxQTOControlLib.AxQTControl axQTControl;

        /// <summary>
        /// Constructor
        /// </summary>
        public QTPlayerCtrl() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent ();
            // Runs after InitializeComponent, because that method creates the ActiveX control this
            // call acts on.
            QTControl.QuickTimeInitialize ();

            // Skin colors from the resources are applied only at run time. In the designer the
            // panel keeps the colors that InitializeComponent set.
            if (!DesignMode) {
                audioInfo.ForeColor = MediaManager.Properties.Resources.Skin_Dialog_TextColor;
                audioInfo.BackColor = MediaManager.Properties.Resources.Skin_Dialog_BackColor;
            }

            // Double-buffered, user-painted drawing. UpdateStyles applies the new style bits to
            // the existing window.
            SetStyle (ControlStyles.OptimizedDoubleBuffer |
                      ControlStyles.UserPaint |
                      ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles ();
        }

        #region Public Methods
        protected override void Dispose (bool disposing) {
            if (disposing) {
                if (components != null)
                    components.Dispose ();
            }
            // Any exception thrown while the base class disposes its children, including the
            // hosted QuickTime control, is swallowed.
            try {
                base.Dispose (disposing);
            }
            catch { }
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QTPlayerCtrl));
            this.axQTControl = new AxQTOControlLib.AxQTControl();
            this.audioInfo = new MediaManager.Playback.AudioInfoCtrl();
            ((System.ComponentModel.ISupportInitialize)(this.QTControl)).BeginInit();
            this.SuspendLayout();
            // 
            // axQTControl
            // 
            this.QTControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.QTControl.Enabled = true;
            this.QTControl.Location = new System.Drawing.Point(0, 0);
            this.QTControl.Name = "axQTControl";
            this.QTControl.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axQTControl.OcxState")));
            this.QTControl.Size = new System.Drawing.Size(320, 240);
            this.QTControl.TabIndex = 2;
            this.QTControl.QTEvent += new AxQTOControlLib._IQTControlEvents_QTEventEventHandler(this.axQTControl_QTEvent);
            this.QTControl.StatusUpdate += new AxQTOControlLib._IQTControlEvents_StatusUpdateEventHandler(this.axQTControl_StatusUpdate);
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
            // QTPlayerCtrl
            // 
            this.AllowDrop = true;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.audioInfo);
            this.Controls.Add(this.QTControl);
            this.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(50)), ((System.Byte)(50)), ((System.Byte)(50)));
            this.Name = "QTPlayerCtrl";
            this.Size = new System.Drawing.Size(320, 240);
            ((System.ComponentModel.ISupportInitialize)(this.QTControl)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Player Event Handlers

        /// <summary>
        /// Every QuickTime event raises ProgressChange, whatever its kind, so listeners re-read
        /// Position on each one.
        /// </summary>
        void axQTControl_QTEvent (object sender, AxQTOControlLib._IQTControlEvents_QTEventEvent e) {
            if (!DesignMode) { InvokeProgressChange (); }
        }
        void axQTControl_StatusUpdate (object sender, AxQTOControlLib._IQTControlEvents_StatusUpdateEvent e) {
            if (!DesignMode) {
                // Only this one status code changes the stored state, to Stopped. Every status
                // update, whatever its code, still raises PlayStateChange.
                if (e.statusCode == 4099) { m_playerState = EPlayerState.Stopped; }
                InvokePlayStateChange ();
            }
        }

        #endregion

        public float Rate {
            get { return m_rate; }
            // The new multiplier is pushed to the movie only while Playing. Otherwise it is just
            // stored and applied by the next Play. Example: PreferredRate 1.0 and Rate 1.5 give a
            // movie rate of 1.5.
            set {
                m_rate = value;
                if (QTControl.Movie != null && m_playerState == EPlayerState.Playing) {
                    QTControl.Movie.Rate = QTControl.Movie.PreferredRate * m_rate;
                }
            }
        }
        public float Volume {
            // AudioVolume is scaled by 100, so 0.5 reads as 50 and a set of 50 writes 0.5. With no
            // movie loaded the getter reports 100.
            get { if (QTControl.Movie != null) { return QTControl.Movie.AudioVolume * 100; } else return 100f; }
            set { if (QTControl.Movie != null) { QTControl.Movie.AudioVolume = value / 100; } }
        }

        public bool Mute {
            get { if (QTControl.Movie != null) { return QTControl.Movie.AudioMute; } else return false; }
            set { if (QTControl.Movie != null) { QTControl.Movie.AudioMute = value; } }
        }

        public float Duration {
            get {
                try {
                    if (QTControl.Movie != null) {
                        // Duration is in time-scale units, so 54000 units at a TimeScale of 600
                        // gives 90 seconds. Any exception, or no movie, yields 0.
                        return (float) QTControl.Movie.Duration / (float) QTControl.Movie.TimeScale;
                    }
                }
                catch { }
                return 0;
            }
        }

        public bool IsSetPositionAllowed {
            get {
                if (QTControl.Movie != null) {
                    // Seeking is refused for media shorter than one second, which includes the
                    // case where Duration fell back to 0.
                    if (Duration < 1.0) {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }
        public float Position {
            get {
                if (QTControl.Movie != null) {
                    // Reading Position has a side effect. Once the movie time reaches a nonzero
                    // duration, the state flips to Finished and PlayStateChange is raised, once
                    // only until the state changes again.
                    if (QTControl.Movie.Duration > 0 && QTControl.Movie.Duration <= QTControl.Movie.Time) {
                        if (m_playerState != EPlayerState.Finished) {
                            m_playerState = EPlayerState.Finished;
                            InvokePlayStateChange ();
                        }
                    }
                    // Converts to seconds. Example: Time 3000 at TimeScale 600 gives 5.0.
                    return (float) QTControl.Movie.Time / (float) QTControl.Movie.TimeScale;
                }
                return 0;
            }
            set {
                // Seconds are scaled back to time-scale units and truncated by the Int32 cast. For
                // example, 2.5 s at a TimeScale of 600 gives 1500.
                if (QTControl.Movie != null) {
                    // time is relative to Time Scale
                    QTControl.Movie.Time = (Int32) (value * QTControl.Movie.TimeScale);
                }
            }
        }

        #region Chapter Markers
        public int ChapterMarkerCount {
            get {
                if (QTControl.Movie != null) {
                    return QTControl.Movie.Chapters.Count;
                }
                return 0;
            }
        }
        /// <summary>
        /// The chapter index is passed through unchanged in both directions.
        /// </summary>
        public int ChapterMarker {
            get {
                if (QTControl.Movie != null) {
                    return QTControl.Movie.CurrentChapterIndex;
                }
                return 0;
            }
            set {
                if (QTControl.Movie != null) {
                    QTControl.Movie.CurrentChapterIndex = value;
                }
            }
        }
        #endregion

        #region Audio Languages
        /// <summary>
        /// Audio language selection is not supported here: the count and index are always 0, the
        /// setter ignores its value, and the description is null.
        /// </summary>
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

        public int Balance {
            get {
                if (QTControl.Movie != null) {
                    // AudioBalance times 100, truncated by the int cast. The setter divides by
                    // 100f, so -50 becomes -0.5.
                    return (int) (QTControl.Movie.AudioBalance * 100);
                }
                return 0;
            }
            set {
                if (QTControl.Movie != null) {
                    QTControl.Movie.AudioBalance = value / 100f;
                }
            }
        }
        public EPlayerState PlayerState {
            get {
                return m_playerState;
            }
        }

        public Control Control { get { return (this as Control); } }
        public AxQTOControlLib.AxQTControl QTControl { get { return axQTControl; } }

        #region Event Methods
        private void OnPlayStateChange (EventArgs e) {
            if (PlayStateChange != null) { PlayStateChange (this, e); }
        }

        /// <summary>
        /// Public, so code outside the class can also raise PlayStateChange.
        /// </summary>
        public void InvokePlayStateChange () {
            OnPlayStateChange (EventArgs.Empty);
        }

        private void OnProgressChange (EventArgs e) {
            if (this.ProgressChange != null) { ProgressChange (this, e); }
        }

        public void InvokeProgressChange () {
            OnProgressChange (EventArgs.Empty);
        }

        protected override void OnResize (EventArgs e) {
            base.OnResize (e);
        }
        protected override void OnSizeChanged (EventArgs e) {
            base.OnSizeChanged (e);

        }
        #endregion

        #region Play Control Methods
        public bool Open (string filePath) {
            // Missing files and .cda tracks are rejected before the control is touched.
            if (!File.Exists (filePath) || Path.GetExtension (filePath).Equals (".cda", StringComparison.OrdinalIgnoreCase)) {
                return false;
            }
            // Loading happens when FileName is assigned. The file stays loaded in the control even
            // if Open goes on to return false.
            QTControl.FileName = filePath;
            m_playerState = EPlayerState.Waiting;
            // Duration is tested first, and it returns 0 when Movie is null. That makes the
            // expression short-circuit before MIMEType is read on a null movie. MP3, MPG/MPEG
            // files and the exact MIME string "video/avi\0" are also rejected.
            if (Duration < 1.0f ||
                Path.GetExtension (filePath).Equals (".mp3", StringComparison.OrdinalIgnoreCase) ||
                Path.GetExtension (filePath).Equals (".mpg", StringComparison.OrdinalIgnoreCase) ||
                Path.GetExtension (filePath).Equals (".mpeg", StringComparison.OrdinalIgnoreCase) ||
                (QTControl.Movie.MIMEType != null && QTControl.Movie.MIMEType.Equals ("video/avi\0"))
               ) {
                return false;
            }
            // Displays the movie's poster frame until playback starts.
            QTControl.Movie.ShowPoster ();
            return true;
        }

        public void Close () {
            // Stops, disconnects and clears FileName. Exceptions from the control are ignored, so
            // Close can be called in any state.
            try {
                if (QTControl != null && QTControl.Movie != null) {
                    QTControl.Movie.Stop ();
                    QTControl.Movie.Disconnect ();
                    QTControl.FileName = String.Empty;
                }
            }
            catch { }
        }

        /// <summary>
        /// A music item that opened successfully fills the info panel. The title falls back to the
        /// item's Name when Title is empty. The video surface is hidden and only the panel shows.
        /// Any other outcome, including a failed open, shows the video surface.
        /// </summary>
        public bool Open (PlaylistItem pitem) {
            bool bok = Open (pitem.FilePath);
            if (pitem.MediaItem != null && pitem.MediaItem is MediaItemMusic && bok != false) {
                audioInfo.Thumbnail = pitem.Thumbnail;
                if (pitem.MediaItem.Title != String.Empty) {
                    audioInfo.SongTitle = pitem.MediaItem.Title;
                }
                else {
                    audioInfo.SongTitle = pitem.MediaItem.Name;
                }
                audioInfo.Artist = pitem.MediaItem.Artist;
                audioInfo.Album = pitem.MediaItem.Album;

                QTControl.Visible = false;
                audioInfo.Visible = true;
                audioInfo.Refresh ();
            }
            else {
                QTControl.Visible = true;
                audioInfo.Visible = false;
            }
            return bok;
        }

        public void Play () {
            if (QTControl.Movie != null) {
                // Starts at PreferredRate times the stored multiplier, so a Rate of 0.5 with
                // PreferredRate 1.0 plays at half speed.
                QTControl.Movie.Play (QTControl.Movie.PreferredRate * m_rate);
                m_playerState = EPlayerState.Playing;
                InvokePlayStateChange ();
            }
        }

        public void Stop () {
            if (QTControl.Movie != null) {
                QTControl.Movie.Stop ();
                m_playerState = EPlayerState.Stopped;
                InvokePlayStateChange ();
            }
        }

        public void Pause () {
            if (QTControl.Movie != null) {
                QTControl.Movie.Pause ();
                m_playerState = EPlayerState.Paused;
                InvokePlayStateChange ();
            }
        }

        public void FastForward () {
            if (QTControl.Movie != null) {
                // This goes through the Rate property, so m_rate becomes PreferredRate × 2. It
                // reaches the movie only if the state is still Playing at this point. Later Play
                // calls keep using that multiplier until Rate is set again.
                Rate = QTControl.Movie.PreferredRate * 2.0f;
                m_playerState = EPlayerState.ScanForward;
                InvokePlayStateChange ();
            }
        }

        public void FastReverse () {
            if (QTControl.Movie != null) {
                // Reverse starts the movie backwards, and its own rate is then doubled; the stored
                // rate is left for the next Play.
                QTControl.Movie.Reverse ();
                QTControl.Movie.Rate = -QTControl.Movie.PreferredRate * 2.0f;
                m_playerState = EPlayerState.ScanReverse;
                InvokePlayStateChange ();
            }
        }

        public void SeekToBeginning () {
            // Uses the Position setter, which takes seconds.
            Position = 0;
        }
        public void SeekToEnd () {
            Position = Duration;
        }
        #endregion

        #endregion
    }
}
