/*
 * Shows one photo as a timed playback item behind the player interface. Open checks the file path,
 * resets the timing and scales the image to fit the button, which fills the control. After that,
 * Play, Pause and the Position setter keep time with two fields: m_startTime holds the start of
 * the current run, or DateTime.MinValue when the clock is stopped, and m_pausedTime holds the
 * playing time that came before it. Only the Position getter sets the Finished state and raises
 * PlayStateChange for it. Rate, audio, chapter and balance members return fixed values and ignore
 * any value set on them.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using MediaManager.GUI;
using MediaManager.Utils;
using Image = System.Drawing.Image;

#endregion

namespace MediaManager.Playback
{
    public class PhotoPlayerCtrl : UserControl, IPlayer
    {
        /// <summary>
        /// Starts as Undefined. Open sets Waiting, Play sets Playing, Pause sets Paused, Stop sets
        /// Stopped, and a Position read that reaches Duration sets Finished.
        /// </summary>
        private EPlayerState m_playerState = EPlayerState.Undefined;

        private SNButton photoButton;
        private IContainer components;
        private string m_currImageFile = null;
        /// <summary>
        /// The scaled copy belongs to this control. Before it is disposed, the button's Image is
        /// cleared, so the button never keeps a disposed image.
        /// </summary>
        private Image m_currImageSized = null;

        private DateTime m_startTime = DateTime.MinValue;
        private TimeSpan m_pausedTime = new TimeSpan(0);

        public PhotoPlayerCtrl()
        {
            InitializeComponent();

            // Turns on double-buffered user painting with a transparent back colour; UpdateStyles
            // applies the flags at once.
            SetStyle(
                ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.UserPaint |
                ControlStyles.SupportsTransparentBackColor, true);

            this.UpdateStyles();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.photoButton = new MediaManager.GUI.SNButton();
            this.SuspendLayout();
            // 
            // photoButton
            // 
            this.photoButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.photoButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.photoButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.photoButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.photoButton.Location = new System.Drawing.Point(0, 0);
            this.photoButton.Name = "photoButton";
            this.photoButton.Size = new System.Drawing.Size(320, 240);
            this.photoButton.TabIndex = 0;
            this.photoButton.TextColors = new System.Drawing.Color[] {
        System.Drawing.SystemColors.ControlText};
            // 
            // PhotoPlayerCtrl
            // 
            this.AllowDrop = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(82)))), ((int)(((byte)(204)))));
            this.Controls.Add(this.photoButton);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.Name = "PhotoPlayerCtrl";
            this.Size = new System.Drawing.Size(320, 240);
            this.SizeChanged += new System.EventHandler(this.PhotoPlayerCtrl_SizeChanged);
            this.ResumeLayout(false);

        }

        #region IPlayer Members

        public float Rate
        {
            set { }
            get { return ( 1.0f ); }
        }

        public float Volume
        {
            set { }
            get { return ( 100 ); }
        }

        public bool Mute
        {
            set { }
            get { return ( true ); }
        }

        /// <summary>
        /// Reads the delay from AppState and cuts it to whole seconds, so 2.7 becomes 2. If State
        /// is null or reading it throws, the duration is 4 seconds.
        /// </summary>
        public float Duration
        {
            get
            {
                try
                {
                    if (AppState.State != null)
                        return (int)AppState.State.PreviewPhotoDelayInSec;
                }
                catch { };
                return 4.0f; // default 4 second duration
            }
        }

        public bool IsSetPositionAllowed
        {
            get
            {
                return true;
            }
        }

	    public float Position
	    {
	        get
	        {
	            // Adds the time since Play to the total from earlier runs. For example, 3 s
	            // played, then a pause, then 1 s into the new run gives 4 s.
	            float pos = (float)((DateTime.Now - m_startTime) + m_pausedTime).TotalSeconds;
	            // While the clock is stopped or paused, only the total from earlier runs counts,
	            // since Now minus MinValue would be huge.
	            if ((m_startTime == DateTime.MinValue) || (m_playerState == EPlayerState.Paused))
	                pos = (float)m_pausedTime.TotalSeconds;
	            // The first read at or past Duration sets Finished and raises PlayStateChange.
	            // Later reads see Finished and do not raise it again.
	            if ((pos >= Duration) && (m_playerState != EPlayerState.Finished))
	            {
	                m_playerState = EPlayerState.Finished;
                    InvokePlayStateChange();
	            }

	            // The result is capped, so a 4 s photo read at 5 s reports 4.
	            return Math.Min(pos, Duration);
	        }
            set
            {
                // Moves the start back so that the getter returns value while running. For
                // example, with 2 s already paused and value 5, the start is Now minus 3 s, and 3
                // + 2 = 5.
                m_startTime = DateTime.Now - TimeSpan.FromSeconds(value) + m_pausedTime;
                // While paused, the getter reads only m_pausedTime, so the seek value is stored
                // there as well.
                if ((m_startTime == DateTime.MinValue) || (m_playerState == EPlayerState.Paused))
                    m_pausedTime = TimeSpan.FromSeconds(value);
            }
	    }

	    public int ChapterMarkerCount
        {
            get { return ( 0 ); }
        }

        public int ChapterMarker
        {
            set { }
            get { return ( 0 ); }
        }

        public int AudioLanguageCount
        {
            get { return ( 0 ); }
        }

        public int AudioLanguageIndex
        {
            set { }
            get { return ( 0 ); }
        }

        public string GetAudioLanguageDescription(int idx)
        {
            return ( null );
        }

        public int Balance
        {
            set { }
            get { return ( 0 ); }
        }

        public EPlayerState PlayerState
        {
            get
            {
                return ( m_playerState );
            }
        }

        public Control Control
        {
            get
            {
                return ( this );
            }
        }

        public event EventHandler PlayStateChange;
        public event EventHandler ProgressChange;

        private void OnPlayStateChange(EventArgs e)
        {
            if (PlayStateChange != null)
                PlayStateChange(this, e);
        }

        public void InvokePlayStateChange()
        {
            OnPlayStateChange(EventArgs.Empty);
        }

        private void OnProgressChange(EventArgs e)
        {
            if (ProgressChange != null)
                ProgressChange(this, e);
        }

        public void InvokeProgressChange()
        {
            OnProgressChange(EventArgs.Empty);
        }

        /// <summary>
        /// Returns false and changes nothing if the file is missing. Otherwise it resets the clock
        /// to zero, frees the old scaled image and returns whether loading and scaling worked.
        /// </summary>
        public bool Open(string filePath)
        {
            if (!File.Exists(filePath))
                return false;

            m_currImageFile = filePath;
            m_playerState = EPlayerState.Waiting;
            m_pausedTime = new TimeSpan(0);
            m_startTime = DateTime.MinValue;

            if (m_currImageSized != null)
            {
                this.photoButton.Image = null;
                m_currImageSized.Dispose();
                m_currImageSized = null;
            }

            return UpdateImageSize();
        }

        public void Close()
        {
        }

        /// <summary>
        /// Accepts only items whose MediaItem is a MediaItemPhoto, then opens the item's FilePath.
        /// </summary>
        public bool Open(PlaylistItem pitem)
        {
            if ((pitem.MediaItem == null) || !(pitem.MediaItem is MediaItemPhoto))
                return false;

            return Open(pitem.FilePath);
        }

        /// <summary>
        /// Restarts the run clock but keeps m_pausedTime, so playing again after Pause goes on from
        /// the paused position.
        /// </summary>
        public void Play()
        {
            m_startTime = DateTime.Now;
            m_playerState = EPlayerState.Playing;
            InvokePlayStateChange();
        }

        /// <summary>
        /// Frees the shown image but keeps m_currImageFile and the timing, so a later resize loads
        /// the file again through UpdateImageSize.
        /// </summary>
        public void Stop()
        {
            if (m_currImageSized != null)
            {
                this.photoButton.Image = null;
                m_currImageSized.Dispose();
                m_currImageSized = null;
            }

            m_playerState = EPlayerState.Stopped;
            InvokePlayStateChange();
        }

        /// <summary>
        /// Adds the current run to m_pausedTime. A second Pause adds nothing, because m_startTime
        /// is already MinValue.
        /// </summary>
        public void Pause()
        {
            if (m_startTime != DateTime.MinValue)
                m_pausedTime += (DateTime.Now - m_startTime);
            m_startTime = DateTime.MinValue;
            m_playerState = EPlayerState.Paused;
            InvokePlayStateChange();
        }

        public void FastForward()
        {
        }

        public void FastReverse()
        {
        }

        public void SeekToBeginning()
        {
            Position = 0f;
        }

        public void SeekToEnd()
        {
            // The next Position read while playing reaches Duration and so reports Finished.
            Position = Duration;
        }

        #endregion

        /// <summary>
        /// Rebuilds only when there is no scaled image or its size differs from the button's. It
        /// returns false when the size already matches, when there is no file, or when loading or
        /// scaling throws.
        /// </summary>
        private bool UpdateImageSize()
        {
            bool bResult = false;
            if ((m_currImageSized == null) ||
                (m_currImageSized.Width != this.photoButton.Width) ||
                (m_currImageSized.Height != this.photoButton.Height))
            {
                Image img = null;
                try
                {
                    if (m_currImageSized != null)
                    {
                        this.photoButton.Image = null;
                        m_currImageSized.Dispose();
                        m_currImageSized = null;
                    }
                    if (!string.IsNullOrEmpty(m_currImageFile))
                        img = Image.FromFile(m_currImageFile);
                    if (img != null)
                    {
                        m_currImageSized = ImageTools.ScaleToSize(img, this.photoButton.Width, this.photoButton.Height, true, System.Drawing.Drawing2D.InterpolationMode.High);
                        this.photoButton.Image = m_currImageSized;
                        this.photoButton.Invalidate();
                        img.Dispose();
                        bResult = true;
                    }
                }
                catch
                {
                }
            }
            return bResult;
        }

        /// <summary>
        /// Every size change loads the file again and scales it to the new button size.
        /// </summary>
        private void PhotoPlayerCtrl_SizeChanged(object sender, EventArgs e)
        {
            UpdateImageSize();
        }
    }
}
