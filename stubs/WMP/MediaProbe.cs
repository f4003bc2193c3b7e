// Stands in for the media players' file parsers (used by the Windows Media Player and QuickTime stand-ins):
// duration, tags and format of a file as ffprobe reports them, and a playback clock that moves the position
// while playing.
namespace WMPLib
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;

    internal class MediaProbe
    {
        internal double Duration;
        internal string FormatName = string.Empty;
        internal readonly Dictionary<string, string> Tags = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal static MediaProbe Read(string path)
        {
            MediaProbe probe = new MediaProbe();
            try
            {
                ProcessStartInfo si = new ProcessStartInfo("ffprobe", "-v error -show_entries format=duration,format_name:format_tags -of default=noprint_wrappers=1 \"" + path.Replace("\"", "\\\"") + "\"");
                si.UseShellExecute = false;
                si.RedirectStandardOutput = true;
                si.CreateNoWindow = true;
                using (Process p = Process.Start(si))
                {
                    string line;
                    while ((line = p.StandardOutput.ReadLine()) != null)
                    {
                        int eq = line.IndexOf('=');
                        if (eq < 0) continue;
                        string key = line.Substring(0, eq), value = line.Substring(eq + 1);
                        if (key == "duration") double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out probe.Duration);
                        else if (key == "format_name") probe.FormatName = value;
                        else if (key.StartsWith("TAG:")) probe.Tags[key.Substring(4)] = value;
                    }
                    p.WaitForExit();
                }
            }
            catch (Exception)
            {
                // no ffprobe: the file has no known duration
            }
            return probe;
        }
    }

    /// <summary>
    /// Position of a playing medium: runs with the wall clock at a rate while playing, stops at the end.
    /// </summary>
    internal class PlaybackClock
    {
        private readonly Stopwatch m_watch = new Stopwatch();
        private double m_base;
        internal double Rate = 1.0;
        internal double Duration;

        internal bool Running { get { return m_watch.IsRunning; } }

        internal double Position
        {
            get
            {
                double pos = m_base + m_watch.Elapsed.TotalSeconds * Rate;
                return Math.Max(0, Math.Min(pos, Duration));
            }
            set
            {
                m_base = Math.Max(0, Math.Min(value, Duration));
                if (m_watch.IsRunning) m_watch.Restart(); else m_watch.Reset();
            }
        }

        internal bool AtEnd { get { return Duration > 0 && (Rate >= 0 ? Position >= Duration : Position <= 0); } }

        internal void Start() { if (!m_watch.IsRunning) m_watch.Start(); }

        internal void Pause() { double pos = Position; m_watch.Reset(); m_base = pos; }

        internal void SetRate(double rate) { double pos = Position; Rate = rate; Position = pos; }
    }
}
