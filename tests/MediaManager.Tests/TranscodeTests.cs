/*
 * Runs TranscodeMgr end to end on clips that ffmpeg generates on the fly, so ffmpeg must be on the
 * path. Each test gets its own temporary folder and a manager loaded from a state file that does
 * not exist there. A test first checks which job type CreateJobByFileExt picks for a source and
 * target extension, then queues one file, starts the top jobs and polls until the queue drains.
 * Dispose aborts and clears the manager before it removes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using MediaManager;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// The two conversions the video and CD rip views ask TranscodeMgr for: video for the device
    /// and a CD track to the rip format, each run as a queued job.
    /// </summary>
    public class TranscodeTests : IDisposable
    {
        private readonly string m_dir;
        private readonly TranscodeMgr m_mgr;

        public TranscodeTests()
        {
            // The "N" Guid format gives a fresh folder name each time, so no two runs share files.
            m_dir = Path.Combine(Path.GetTempPath(), "mmxcode-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_dir);
            TranscodeMgr mgr = null;
            // Load hands the manager back through the ref parameter, and the state path lies in
            // the empty new folder.
            TranscodeMgr.Load(Path.Combine(m_dir, "none.state"), ref mgr, null);
            m_mgr = mgr;
        }

        public void Dispose()
        {
            // Jobs are aborted and cleared first, so no job is still working in the folder when it
            // is deleted.
            m_mgr.AbortAll();
            m_mgr.Clear();
            // Deletion errors are swallowed, so cleanup never fails a test.
            try { Directory.Delete(m_dir, true); } catch { }
        }

        private string Make(string name, string ffmpegInput)
        {
            string path = Path.Combine(m_dir, name);
            // -y lets ffmpeg overwrite an existing file, and the output path is quoted so a temp
            // path with spaces stays one argument.
            Process p = Process.Start(new ProcessStartInfo("ffmpeg", "-loglevel error -y " + ffmpegInput + " \"" + path + "\"") { UseShellExecute = false });
            p.WaitForExit();
            Assert.True(File.Exists(path));
            return path;
        }

        private void RunToEnd(string src, string dst)
        {
            new PmmkKernel();
            Assert.True(m_mgr.Add(null, src, dst) >= 0);
            m_mgr.StartTopJobs();
            DateTime end = DateTime.Now.AddSeconds(60);
            // Polls every 50 ms for up to 60 s, and stops early if the head job reports
            // ErrorAbort, so a failed conversion fails the Empty check below without waiting out
            // the minute.
            while (m_mgr.Items.Count > 0 && m_mgr.Items[0].Status != EJobStatus.ErrorAbort && DateTime.Now < end)
                Thread.Sleep(50);
            Assert.Empty(m_mgr.Items);
            // FileInfo.Length throws if dst is missing, so this also checks that the output was
            // written under the out folder.
            Assert.True(new FileInfo(dst).Length > 0);
        }

        [Fact]
        public void VideoIsConvertedForTheDevice()
        {
            ITranscode xcode = m_mgr.CreateJobByFileExt(".avi", AppState.State.VideoEncodingFileExt);
            Assert.IsType<TranscodeVideo>(xcode);
            // A job's TemplateID must equal the ID computed from its own template.
            Assert.Equal(xcode.GetTemplateID(xcode.GetTemplate()), xcode.TemplateID);

            string src = Make("clip.avi", "-f lavfi -i testsrc=duration=1:size=160x120:rate=10");
            RunToEnd(src, Path.Combine(m_dir, "out", "clip" + AppState.State.VideoEncodingFileExt));
        }

        [Fact]
        public void CdTrackIsRippedToTheRipFormat()
        {
            Assert.IsType<TranscodeWAVToFileIO>(m_mgr.CreateJobByFileExt(".cda", AppState.State.CDRipEncodingFileExt));

            Make("Track01.wav", "-f lavfi -i sine=frequency=440:duration=1");
            string cda = Path.Combine(m_dir, "Track01.cda");
            // The .cda gets no audio of its own, only 44 zero bytes, and sits beside a real
            // Track01.wav with the same base name.
            File.WriteAllBytes(cda, new byte[44]);
            RunToEnd(cda, Path.Combine(m_dir, "out", "Track01" + AppState.State.CDRipEncodingFileExt));
        }
    }
}
