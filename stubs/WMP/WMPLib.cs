// Stands in for the Windows Media Player control (AxWMPLib.AxWindowsMediaPlayer, WMPLib.IWMPMedia,
// WMPPlayState): a plain control that opens a file's media (its real duration and tags from ffprobe) and keeps
// the play/pause/stop state and a position that moves while playing. No picture or sound is rendered.
namespace WMPLib
{
    using System;
    using System.Globalization;

    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3,
        wmppsScanForward = 4,
        wmppsScanReverse = 5,
        wmppsMediaEnded = 8,
        wmppsReady = 10,
    }

    public interface IWMPMedia
    {
        double duration { get; }
        string durationString { get; }
        int markerCount { get; }
        string getItemInfo(string bstrItemName);
    }

    public interface IWMPSettings
    {
        bool autoStart { get; set; }
        double rate { get; set; }
        int volume { get; set; }
        bool mute { get; set; }
        int balance { get; set; }
    }

    /// <summary>
    /// The controls' isAvailable[item] property.
    /// </summary>
    public class WMPAvailability
    {
        private readonly Func<string, bool> m_test;

        internal WMPAvailability(Func<string, bool> test) { m_test = test; }

        public bool this[string bstrItem] { get { return m_test(bstrItem); } }
    }

    public interface IWMPControls
    {
        WMPAvailability isAvailable { get; }
        double currentPosition { get; set; }
        int currentMarker { get; set; }
        void play();
        void stop();
        void pause();
        void fastForward();
        void fastReverse();
    }

    internal class WMPMedia : IWMPMedia
    {
        internal readonly MediaProbe Probe;

        internal WMPMedia(string url) { Probe = MediaProbe.Read(url); }

        public double duration { get { return Probe.Duration; } }

        public string durationString
        {
            get
            {
                if (Probe.Duration <= 0) return string.Empty;
                TimeSpan t = TimeSpan.FromSeconds(Math.Round(Probe.Duration));
                return t.Hours > 0 ? t.ToString(@"h\:mm\:ss", CultureInfo.InvariantCulture) : t.ToString(@"mm\:ss", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Always 0 here, unlike the real player, which reports the number of markers in the media.
        /// </summary>
        public int markerCount { get { return 0; } }

        public string getItemInfo(string bstrItemName)
        {
            string value;
            return Probe.Tags.TryGetValue(bstrItemName, out value) ? value : string.Empty;
        }
    }
}

namespace AxWMPLib
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using WMPLib;

    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        private readonly Settings m_settings = new Settings();
        private readonly Controls m_controls;
        private WMPMedia m_media;
        private WMPPlayState m_state = WMPPlayState.wmppsUndefined;
        internal readonly PlaybackClock Clock = new PlaybackClock();

        public AxWindowsMediaPlayer()
        {
            m_controls = new Controls(this);
        }

        public AxHost.State OcxState { get; set; }
        public string uiMode { get; set; }
        public bool stretchToFit { get; set; }
        public bool enableContextMenu { get; set; }

        public IWMPSettings settings { get { return m_settings; } }

        public IWMPControls Ctlcontrols { get { return m_controls; } }

        public WMPPlayState playState
        {
            get
            {
                // The real player switches to wmppsMediaEnded on its own when the media ends and
                // raises a play-state change. Here the end is noticed only when this getter is
                // read, which also pauses the clock.
                if (m_state == WMPPlayState.wmppsPlaying && Clock.AtEnd)
                {
                    Clock.Pause();
                    m_state = WMPPlayState.wmppsMediaEnded;
                }
                return m_state;
            }
        }

        public IWMPMedia newMedia(string bstrURL)
        {
            return new WMPMedia(bstrURL);
        }

        public IWMPMedia currentMedia
        {
            get { return m_media; }
            set
            {
                close();
                m_media = (WMPMedia)value;
                if (m_media == null) return;
                Clock.Duration = m_media.duration;
                m_state = WMPPlayState.wmppsReady;
                if (m_settings.autoStart) m_controls.play();
            }
        }

        public void close()
        {
            Clock.Pause();
            Clock.Position = 0;
            m_media = null;
            m_state = WMPPlayState.wmppsUndefined;
        }

        public void BeginInit() { }
        public void EndInit() { }

        private class Settings : IWMPSettings
        {
            public bool autoStart { get; set; }
            public double rate { get; set; }
            public int volume { get; set; }
            public bool mute { get; set; }
            public int balance { get; set; }

            internal Settings()
            {
                autoStart = true;
                rate = 1.0;
                volume = 50;
            }
        }

        private class Controls : IWMPControls
        {
            private readonly AxWindowsMediaPlayer m_player;

            internal Controls(AxWindowsMediaPlayer player) { m_player = player; }

            public WMPAvailability isAvailable
            {
                // The item name is ignored here: every action counts as available once media is
                // loaded. The real isAvailable answers for the named action in the player's
                // current state.
                get { return new WMPAvailability(delegate(string item) { return m_player.m_media != null; }); }
            }

            public double currentPosition
            {
                get { return m_player.Clock.Position; }
                set { m_player.Clock.Position = value; }
            }

            /// <summary>
            /// Stored only: setting it does not seek, while the real player jumps to that marker.
            /// </summary>
            public int currentMarker { get; set; }

            public void play()
            {
                if (m_player.m_media == null) return;
                if (m_player.playState == WMPPlayState.wmppsMediaEnded) m_player.Clock.Position = 0;
                m_player.Clock.SetRate(m_player.m_settings.rate);
                m_player.Clock.Start();
                m_player.m_state = WMPPlayState.wmppsPlaying;
            }

            public void stop()
            {
                if (m_player.m_media == null) return;
                m_player.Clock.Pause();
                m_player.Clock.Position = 0;
                m_player.m_state = WMPPlayState.wmppsStopped;
            }

            public void pause()
            {
                if (m_player.m_media == null) return;
                m_player.Clock.Pause();
                m_player.m_state = WMPPlayState.wmppsPaused;
            }

            public void fastForward()
            {
                if (m_player.m_media == null) return;
                m_player.Clock.SetRate(5.0);
                m_player.Clock.Start();
                m_player.m_state = WMPPlayState.wmppsScanForward;
            }

            public void fastReverse()
            {
                if (m_player.m_media == null) return;
                m_player.Clock.SetRate(-5.0);
                m_player.Clock.Start();
                m_player.m_state = WMPPlayState.wmppsScanReverse;
            }
        }
    }
}
