/*
 * Plays a PCM wave file. It reads the file's chunks into a header and a sample block, then builds
 * a fresh in-memory wave from the current position on each time sound starts. Position is worked
 * out from the clock and not from the sound output: the time banked in m_pausedTime, plus the time
 * since m_startTime while playing. Play, Pause, Stop and the seek methods all keep these two
 * fields in step and stop any running SoundPlayer first. The end of play is only noticed when
 * Position is read, which then raises PlayStateChange.
 */
using System;
using System.IO;
using System.Media;
using System.Windows.Forms;
using log4net;

namespace MediaManager.Playback
{
    /// <summary>
    /// The built-in player: plays PCM .wav files through the system sound output and declines
    /// everything else, so the other players get the item. Position is kept as time played
    /// since the last start plus time banked before earlier pauses.
    /// </summary>
    public class InternalPlayer : UserControl, IPlayer
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(InternalPlayer));

        private EPlayerState m_playerState = EPlayerState.Undefined;
        private SoundPlayer m_soundPlayer = null;
        private byte[] m_header = null;     // RIFF header up to the data chunk's payload
        private byte[] m_samples = null;    // PCM payload of the data chunk
        /// <summary>
        /// Both come from the fmt chunk. Block align is kept at least 1 so the modulo in StartSound
        /// is valid.
        /// </summary>
        private int m_bytesPerSecond = 0;
        private int m_blockAlign = 1;
        /// <summary>
        /// Volume is only checked for being above zero when sound starts. Changing it or Mute
        /// during play takes effect at the next start.
        /// </summary>
        private float m_volume = 100;
        private bool m_mute = false;
        private int m_balance = 0;
        /// <summary>
        /// MinValue means the clock is not running.
        /// </summary>
        private DateTime m_startTime = DateTime.MinValue;
        /// <summary>
        /// Seconds played before the current start, which is also the seek target.
        /// </summary>
        private TimeSpan m_pausedTime = TimeSpan.Zero;

        public InternalPlayer()
        {
            this.Name = "InternalPlayer";
            this.BackColor = System.Drawing.Color.Black;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
            base.Dispose(disposing);
        }

        #region IPlayer Members

        public float Rate
        {
            set { }
            get { return 1.0f; }
        }

        public float Volume
        {
            set { m_volume = value; }
            get { return m_volume; }
        }

        public bool Mute
        {
            set { m_mute = value; }
            get { return m_mute; }
        }

        public float Duration
        {
            // For example, 1,764,000 sample bytes at 176,400 bytes per second give 10 s. Duration
            // is 0 when nothing is open.
            get { return m_bytesPerSecond > 0 ? (float)m_samples.Length / m_bytesPerSecond : 0f; }
        }

        public bool IsSetPositionAllowed
        {
            get { return true; }
        }

        public float Position
        {
            get
            {
                float pos = (float)m_pausedTime.TotalSeconds;
                if (m_playerState == EPlayerState.Playing && m_startTime != DateTime.MinValue)
                {
                    pos += (float)(DateTime.Now - m_startTime).TotalSeconds;
                }
                // The end of play is found by reading the position, as the other players do.
                if (m_playerState == EPlayerState.Playing && pos >= Duration)
                {
                    StopSound();
                    m_playerState = EPlayerState.Finished;
                    OnPlayStateChange();
                }
                // Clamped so a late read never reports past the end.
                return Math.Min(pos, Duration);
            }
            set
            {
                // Any running sound is stopped and the clamped target is banked. If it was
                // playing, sound restarts from the new offset. Seeking to 105 in a 100 s file
                // lands on 100, and the next read of Position ends play.
                bool playing = m_playerState == EPlayerState.Playing;
                StopSound();
                m_pausedTime = TimeSpan.FromSeconds(Math.Max(0f, Math.Min(value, Duration)));
                m_startTime = DateTime.MinValue;
                if (playing)
                {
                    StartSound();
                }
                OnProgressChange();
            }
        }

        public int ChapterMarkerCount
        {
            get { return 0; }
        }

        public int ChapterMarker
        {
            get { return 0; }
            set { }
        }

        public int AudioLanguageCount
        {
            get { return 0; }
        }

        public int AudioLanguageIndex
        {
            get { return 0; }
            set { }
        }

        public string GetAudioLanguageDescription(int idx)
        {
            return null;
        }

        public int Balance
        {
            set { m_balance = value; }
            get { return m_balance; }
        }

        public EPlayerState PlayerState
        {
            get { return m_playerState; }
        }

        public Control Control
        {
            get { return this; }
        }

        public event EventHandler PlayStateChange;
        public event EventHandler ProgressChange;

        private void OnPlayStateChange()
        {
            if (PlayStateChange != null)
                PlayStateChange(this, EventArgs.Empty);
        }

        private void OnProgressChange()
        {
            if (ProgressChange != null)
                ProgressChange(this, EventArgs.Empty);
        }

        /// <summary>
        /// Accepts a RIFF/WAVE file of PCM samples; anything else is declined.
        /// </summary>
        public bool Open(string filePath)
        {
            // Closing first means a failed open leaves the player Undefined with no samples.
            Close();
            try
            {
                byte[] bytes = File.ReadAllBytes(filePath);
                // Files that are too short, or that lack the RIFF and WAVE tags at offsets 0 and
                // 8, are declined without being logged.
                if (bytes.Length < 12 || BitConverter.ToInt32(bytes, 0) != 0x46464952 || BitConverter.ToInt32(bytes, 8) != 0x45564157)
                    return false;
                int pos = 12;
                int bytesPerSecond = 0;
                // Each chunk has an 8-byte header with an id and a size. The format tag is at +8,
                // the byte rate at +16 and the block align at +20.
                while (pos + 8 <= bytes.Length)
                {
                    int id = BitConverter.ToInt32(bytes, pos);
                    int size = BitConverter.ToInt32(bytes, pos + 4);
                    if (id == 0x20746D66 && size >= 16)             // "fmt "
                    {
                        if (BitConverter.ToInt16(bytes, pos + 8) != 1)
                            return false;                           // not PCM
                        bytesPerSecond = BitConverter.ToInt32(bytes, pos + 16);
                        m_blockAlign = Math.Max((int)BitConverter.ToInt16(bytes, pos + 20), 1);
                    }
                    else if (id == 0x61746164 && bytesPerSecond > 0)  // "data"
                    {
                        // A data chunk counts only after a usable fmt chunk. Its size is clipped
                        // to the bytes actually present, and m_header keeps everything before the
                        // payload, including the data size field.
                        size = Math.Min(size, bytes.Length - pos - 8);
                        m_header = new byte[pos + 8];
                        Array.Copy(bytes, m_header, pos + 8);
                        m_samples = new byte[size];
                        Array.Copy(bytes, pos + 8, m_samples, 0, size);
                        m_bytesPerSecond = bytesPerSecond;
                        m_playerState = EPlayerState.Ready;
                        return true;
                    }
                    // Chunks are padded to even length, so a 5-byte chunk advances pos by 14.
                    pos += 8 + size + (size & 1);
                }
            }
            catch (Exception ex)
            {
                // Read or format errors are logged and the file is declined.
                m_log.Warn("Cannot open " + filePath + ": " + ex.Message);
            }
            return false;
        }

        public void Close()
        {
            StopSound();
            m_header = null;
            m_samples = null;
            m_bytesPerSecond = 0;
            m_pausedTime = TimeSpan.Zero;
            m_startTime = DateTime.MinValue;
            m_playerState = EPlayerState.Undefined;
        }

        public bool Open(PlaylistItem pitem)
        {
            return Open(pitem.FilePath);
        }

        public void Play()
        {
            // This does nothing with no file open or while already playing. From Finished it
            // restarts at zero, and from Paused or Stopped it starts at the banked time.
            if (m_samples == null || m_playerState == EPlayerState.Playing)
                return;
            if (m_playerState == EPlayerState.Finished)
                m_pausedTime = TimeSpan.Zero;
            StartSound();
            m_playerState = EPlayerState.Playing;
            OnPlayStateChange();
        }

        public void Stop()
        {
            StopSound();
            // Stop rewinds to the beginning, unlike Pause.
            m_pausedTime = TimeSpan.Zero;
            m_startTime = DateTime.MinValue;
            m_playerState = EPlayerState.Stopped;
            OnPlayStateChange();
        }

        public void Pause()
        {
            if (m_playerState != EPlayerState.Playing)
                return;
            // Banks the time elapsed since the last start before the clock is cleared.
            m_pausedTime += DateTime.Now - m_startTime;
            StopSound();
            m_startTime = DateTime.MinValue;
            m_playerState = EPlayerState.Paused;
            OnPlayStateChange();
        }

        public void FastForward()
        {
            // Seeks 10 s through the Position setter, which clamps the result to the file.
            Position = Position + 10f;
        }

        public void FastReverse()
        {
            Position = Position - 10f;
        }

        public void SeekToBeginning()
        {
            Position = 0f;
        }

        public void SeekToEnd()
        {
            Position = Duration;
        }

        #endregion

        /// <summary>
        /// Plays the samples from the banked position on; muted playback only keeps time.
        /// </summary>
        private void StartSound()
        {
            // The clock starts before the early return, so muted playback, or playback with no
            // sound card, still advances Position.
            m_startTime = DateTime.Now;
            if (m_mute || m_volume <= 0 || !HasSoundCard)
                return;
            // Rounded down to a whole block so the sound never starts mid-frame. At 2.5 s, 176,400
            // bytes per second and block align 4, the offset is 441,000.
            int offset = (int)(m_pausedTime.TotalSeconds * m_bytesPerSecond);
            offset = Math.Min(offset - offset % m_blockAlign, m_samples.Length);
            MemoryStream ms = new MemoryStream();
            ms.Write(m_header, 0, m_header.Length);
            ms.Write(m_samples, offset, m_samples.Length - offset);
            byte[] wave = ms.ToArray();
            // Patches the RIFF size at offset 4 (total length minus 8) and the data size, which is
            // the last 4 bytes of the copied header, to match the shortened payload.
            Array.Copy(BitConverter.GetBytes(wave.Length - 8), 0, wave, 4, 4);
            Array.Copy(BitConverter.GetBytes(m_samples.Length - offset), 0, wave, m_header.Length - 4, 4);
            try
            {
                // SoundPlayer.Play returns without waiting for the sound to finish, so the clock,
                // not this call, tracks progress.
                m_soundPlayer = new SoundPlayer(new MemoryStream(wave));
                m_soundPlayer.Play();
            }
            catch (Exception ex)
            {
                // no sound output here: playback keeps time silently
                m_log.Warn("Sound output failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Mono's SoundPlayer spins without end on a machine with no sound card, so such a machine
        /// keeps time silently (and plays no system sounds).
        /// </summary>
        internal static bool HasSoundCard
        {
            // This is always true off Unix. On Unix it needs a card* directory under /proc/asound.
            get { return Environment.OSVersion.Platform != PlatformID.Unix || (Directory.Exists("/proc/asound") && Directory.GetDirectories("/proc/asound", "card*").Length > 0); }
        }

        private void StopSound()
        {
            // Does nothing when no sound is running; errors while stopping are only logged.
            if (m_soundPlayer != null)
            {
                try
                {
                    m_soundPlayer.Stop();
                    m_soundPlayer.Dispose();
                }
                catch (Exception ex)
                {
                    m_log.Warn(ex.Message);
                }
                m_soundPlayer = null;
            }
        }
    }
}
