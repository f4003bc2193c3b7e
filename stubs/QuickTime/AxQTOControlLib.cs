// Stands in for the QuickTime control (AxQTOControlLib.AxQTControl and its movie): a plain control that loads
// a file as a movie (real duration and MIME type from ffprobe, time scale 600), keeps play/pause/stop state
// and a time that moves while playing, and raises StatusUpdate with status 4099 when the movie stops.
namespace AxQTOControlLib
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;
    using WMPLib;

    public class _IQTControlEvents_QTEventEvent
    {
        public int eventClass;
        public int eventID;

        public _IQTControlEvents_QTEventEvent(int eventClass, int eventID)
        {
            this.eventClass = eventClass;
            this.eventID = eventID;
        }
    }

    public class _IQTControlEvents_StatusUpdateEvent
    {
        public int statusCodeType;
        public int statusCode;
        public string statusMessage;

        public _IQTControlEvents_StatusUpdateEvent(int statusCodeType, int statusCode, string statusMessage)
        {
            this.statusCodeType = statusCodeType;
            this.statusCode = statusCode;
            this.statusMessage = statusMessage;
        }
    }

    public delegate void _IQTControlEvents_QTEventEventHandler(object sender, _IQTControlEvents_QTEventEvent e);
    public delegate void _IQTControlEvents_StatusUpdateEventHandler(object sender, _IQTControlEvents_StatusUpdateEvent e);

    public class QTChapters
    {
        public int Count { get { return 0; } }
    }

    public class QTMovie
    {
        internal const int StatusStopped = 4099;
        private readonly AxQTControl m_control;
        private readonly PlaybackClock m_clock = new PlaybackClock();
        private readonly MediaProbe m_probe;

        internal QTMovie(AxQTControl control, string fileName)
        {
            m_control = control;
            m_probe = MediaProbe.Read(fileName);
            m_clock.Duration = m_probe.Duration;
            PreferredRate = 1.0f;
            AudioVolume = 1.0f;
        }

        public float PreferredRate { get; set; }
        public float AudioVolume { get; set; }
        public bool AudioMute { get; set; }
        public float AudioBalance { get; set; }
        public int CurrentChapterIndex { get; set; }
        public QTChapters Chapters { get { return new QTChapters(); } }
        public int TimeScale { get { return 600; } }
        public int Duration { get { return (int)(m_probe.Duration * TimeScale); } }

        public int Time
        {
            get { Poll(); return (int)(m_clock.Position * TimeScale); }
            set { m_clock.Position = (double)value / TimeScale; }
        }

        public float Rate
        {
            get { return m_clock.Running ? (float)m_clock.Rate : 0f; }
            set { if (value == 0) Stop(); else Play(value); }
        }

        /// <summary>
        /// The MIME type of the file's format, NUL terminated as the control gives it.
        /// </summary>
        public string MIMEType
        {
            get
            {
                string f = m_probe.FormatName;
                if (f.Length == 0) return null;
                if (f.Contains("avi")) return "video/avi\0";
                if (f.Contains("mp4") || f.Contains("mov")) return "video/quicktime\0";
                if (f.Contains("mp3")) return "audio/mpeg\0";
                if (f.Contains("mpeg")) return "video/mpeg\0";
                return "application/octet-stream\0";
            }
        }

        public void Play(float rate)
        {
            if (m_clock.AtEnd) m_clock.Position = rate < 0 ? m_clock.Duration : 0;
            m_clock.SetRate(rate);
            m_clock.Start();
            m_control.RaiseQTEvent();
        }

        public void Pause()
        {
            m_clock.Pause();
            m_control.RaiseStatus(StatusStopped);
        }

        public void Stop()
        {
            m_clock.Pause();
            m_control.RaiseStatus(StatusStopped);
        }

        public void Reverse()
        {
            Play(-Math.Abs(PreferredRate));
        }

        public void ShowPoster()
        {
            m_clock.Position = 0;
        }

        public void Disconnect()
        {
            m_clock.Pause();
        }

        /// <summary>
        /// A playing movie that reached its end stops and says so.
        /// </summary>
        private void Poll()
        {
            if (m_clock.Running && m_clock.AtEnd)
            {
                m_clock.Pause();
                m_control.RaiseStatus(StatusStopped);
            }
        }
    }

    public class AxQTControl : Control, ISupportInitialize
    {
        private QTMovie m_movie;
        private string m_fileName = string.Empty;

        public event _IQTControlEvents_QTEventEventHandler QTEvent;
        public event _IQTControlEvents_StatusUpdateEventHandler StatusUpdate;

        public AxHost.State OcxState { get; set; }

        public QTMovie Movie { get { return m_movie; } }

        public string FileName
        {
            get { return m_fileName; }
            set
            {
                m_fileName = value ?? string.Empty;
                m_movie = File.Exists(m_fileName) ? new QTMovie(this, m_fileName) : null;
            }
        }

        public int QuickTimeInitialize()
        {
            return 0;
        }

        internal void RaiseQTEvent()
        {
            if (QTEvent != null) QTEvent(this, new _IQTControlEvents_QTEventEvent(0, 0));
        }

        internal void RaiseStatus(int statusCode)
        {
            if (StatusUpdate != null) StatusUpdate(this, new _IQTControlEvents_StatusUpdateEvent(0, statusCode, string.Empty));
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
