// Stands in for the maker's audio CD reader in Sony.MediaSoftware.Audio (CDDrive): the disc is a folder named
// by the CD drive setting (MM_CD_DRIVES) holding TrackNN.cda files (the audio of a track, for ripping, is
// TrackNN.wav beside it); each .cda file is the 44-byte RIFF "CDDA"
// record of its track (track number, first sector, sector count), so the folder's .cda files are the TOC.
namespace Sony.MediaSoftware.Audio
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using Sony.MediaSoftware.Kernel;

    public class CDDrive
    {
        private const int SectorsPerSecond = 75;
        private const int LeadIn = 150;    // 2 seconds before the first track

        private string m_root;
        // track number -> (first sector, sector count), sorted by track
        private SortedList<int, uint[]> m_tracks = new SortedList<int, uint[]>();

        public bool IsOpened { get { return m_root != null; } }

        /// <summary>
        /// Opens the CD drive whose root starts with the drive letter (here the first char of the folder).
        /// </summary>
        public bool Open(char drive)
        {
            Close();
            foreach (string root in HostDrives.Existing(HostDrives.CDDrives))
            {
                if (char.ToUpperInvariant(root[0]) == char.ToUpperInvariant(drive))
                {
                    m_root = root;
                    return Refresh();
                }
            }
            return false;
        }

        public void Close()
        {
            m_root = null;
            m_tracks.Clear();
        }

        public bool Refresh()
        {
            m_tracks.Clear();
            if (m_root == null || !Directory.Exists(m_root)) return false;
            foreach (string file in Directory.GetFiles(m_root, "*.cda"))
            {
                byte[] rec = File.ReadAllBytes(file);
                if (rec.Length < 44 || Encoding.ASCII.GetString(rec, 8, 4) != "CDDA") continue;
                int track = BitConverter.ToUInt16(rec, 22);
                m_tracks[track] = new uint[] { BitConverter.ToUInt32(rec, 28), BitConverter.ToUInt32(rec, 32) };
            }
            return true;
        }

        /// <summary>
        /// Ejecting opens the tray: the disc is gone until the drive is opened again.
        /// </summary>
        public bool EjectCD()
        {
            bool opened = IsOpened;
            Close();
            return opened;
        }

        public int GetNumTracks() { return m_tracks.Count; }

        public int GetNumAudioTracks() { return m_tracks.Count; }

        public bool IsAudioTrack(int track) { return m_tracks.ContainsKey(track); }

        public uint GetStartSector(int track) { return Track(track)[0]; }

        public uint GetEndSector(int track) { uint[] t = Track(track); return t[0] + t[1] - 1; }

        /// <summary>
        /// Length of the track in milliseconds.
        /// </summary>
        public uint GetTrackLength(int track) { return (uint)((ulong)Track(track)[1] * 1000 / SectorsPerSecond); }

        public int GetSeconds(int track) { return (int)(Track(track)[1] / SectorsPerSecond); }

        private uint[] Track(int track)
        {
            uint[] t;
            if (!m_tracks.TryGetValue(track, out t)) throw new ArgumentOutOfRangeException("track");
            return t;
        }

        /// <summary>
        /// The freedb disc id: digit sums of the track starts, total length in seconds and the track count.
        /// </summary>
        public string GetCDDBDiskID()
        {
            if (m_tracks.Count == 0) return string.Empty;
            int n = 0;
            foreach (uint[] t in m_tracks.Values)
                for (int s = (int)((t[0] + LeadIn) / SectorsPerSecond); s > 0; s /= 10) n += s % 10;
            uint[] first = m_tracks.Values[0], last = m_tracks.Values[m_tracks.Count - 1];
            int total = (int)((last[0] + last[1]) / SectorsPerSecond - first[0] / SectorsPerSecond);
            return string.Format("{0:x8}", ((n % 0xff) << 24) | (total << 8) | m_tracks.Count);
        }

        /// <summary>
        /// The freedb query: disc id, track count, each track's frame offset and the disc length in seconds.
        /// </summary>
        public string GetCDDBQuery()
        {
            if (m_tracks.Count == 0) return string.Empty;
            StringBuilder sb = new StringBuilder(GetCDDBDiskID());
            sb.Append(' ').Append(m_tracks.Count);
            foreach (uint[] t in m_tracks.Values) sb.Append(' ').Append(t[0] + LeadIn);
            uint[] last = m_tracks.Values[m_tracks.Count - 1];
            sb.Append(' ').Append((last[0] + last[1] + LeadIn) / SectorsPerSecond);
            return sb.ToString();
        }
    }
}
