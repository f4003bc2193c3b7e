// Stands in for the maker's wave audio library in Sony.MediaSoftware.Audio (Wave: sound events, WaveFormat,
// WaveStream). Its types are nested in Wave because the program imports them with
// "using static Sony.MediaSoftware.Audio.Wave" and names them Sony.MediaSoftware.Audio.Wave.WaveFormat.
namespace Sony.MediaSoftware.Audio
{
    using System;
    using System.IO;
    using System.Media;
    using System.Runtime.InteropServices;
    using System.Text;

    public static class Wave
    {
        /// <summary>
        /// Plays a system sound event by its name (".Default", "SystemExclaimation", ...), where there is a
        /// sound card.
        /// </summary>
        public static void PlaySoundEvent(string soundEvent)
        {
            if (!MediaManager.Playback.InternalPlayer.HasSoundCard)
                return;
            if (soundEvent.IndexOf("Exclam", StringComparison.OrdinalIgnoreCase) >= 0)
                SystemSounds.Exclamation.Play();
            else
                SystemSounds.Beep.Play();
        }

        /// <summary>
        /// The PCM WAVEFORMATEX header, handed to the native engine as a struct.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public class WaveFormat
        {
            public short wFormatTag;
            public short nChannels;
            public int nSamplesPerSec;
            public int nAvgBytesPerSec;
            public short nBlockAlign;
            public short wBitsPerSample;
            public short cbSize;

            public WaveFormat(int rate, int bits, int channels)
            {
                wFormatTag = 1;    // PCM
                nChannels = (short)channels;
                nSamplesPerSec = rate;
                wBitsPerSample = (short)bits;
                nBlockAlign = (short)(channels * (bits / 8));
                nAvgBytesPerSec = nSamplesPerSec * nBlockAlign;
                cbSize = 0;
            }
        }

        /// <summary>
        /// Writes PCM data as a RIFF WAVE file; the header is written before the first data and
        /// completed on Close.
        /// </summary>
        public class WaveStream : Stream
        {
            protected WaveFormat waveFormat;
            private Stream m_stream;
            private long m_dataStart = -1;

            protected WaveStream()
            {
            }

            public WaveStream(Stream stream)
            {
                m_stream = stream;
            }

            public WaveFormat Format
            {
                get { return waveFormat; }
                set { waveFormat = value; }
            }

            public override bool CanRead { get { return false; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return m_stream != null; } }
            public override long Length { get { return m_dataStart < 0 ? 0 : m_stream.Length - m_dataStart; } }
            public override long Position
            {
                get { return Length; }
                set { throw new NotSupportedException(); }
            }

            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
            public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
            public override void Flush() { if (m_stream != null) m_stream.Flush(); }

            public override void Write(byte[] buffer, int offset, int count)
            {
                if (m_dataStart < 0) WriteHeader(0);
                m_stream.Write(buffer, offset, count);
            }

            private void WriteHeader(uint dataLength)
            {
                m_stream.Position = 0;
                BinaryWriter w = new BinaryWriter(m_stream, Encoding.ASCII);
                w.Write(Encoding.ASCII.GetBytes("RIFF"));
                w.Write(36 + dataLength);
                w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16);
                w.Write(waveFormat.wFormatTag);
                w.Write(waveFormat.nChannels);
                w.Write(waveFormat.nSamplesPerSec);
                w.Write(waveFormat.nAvgBytesPerSec);
                w.Write(waveFormat.nBlockAlign);
                w.Write(waveFormat.wBitsPerSample);
                w.Write(Encoding.ASCII.GetBytes("data"));
                w.Write(dataLength);
                w.Flush();
                m_dataStart = m_stream.Position;
            }

            public override void Close()
            {
                if (m_stream != null)
                {
                    if (m_dataStart < 0) WriteHeader(0);
                    long end = m_stream.Length;
                    WriteHeader((uint)(end - m_dataStart));
                    m_stream.Position = end;
                    m_stream.Close();
                    m_stream = null;
                }
                base.Close();
            }
        }
    }
}
