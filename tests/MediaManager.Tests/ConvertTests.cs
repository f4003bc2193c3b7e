/*
 * Each test gets its own temp folder and a TranscodeMgr loaded from a state file that does not
 * exist, so its queue starts empty. Source media are generated with the ffmpeg command-line tool.
 * Run adds one job, optionally sets its template, starts the queue, and polls every 50 ms for up
 * to 60 s. Polling stops when the queue empties or the head job reaches ErrorAbort. Dispose aborts
 * and clears the queue before removing the folder, so no job is still writing into it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;
using MediaManager;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// The conversions the photo, text and music views ask TranscodeMgr for, each run as a queued
    /// job on a file the test makes, the Office converters that switch themselves off here, and
    /// the music analysis job.
    /// </summary>
    [Collection("MediaItemLibrary")]
    public class ConvertTests : IDisposable
    {
        private readonly string m_dir;
        private readonly TranscodeMgr m_mgr;

        public ConvertTests()
        {
            m_dir = Path.Combine(Path.GetTempPath(), "mmconv-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_dir);
            TranscodeMgr mgr = null;
            // Load hands back the manager through the ref argument. With a missing state file it
            // must still give a usable, empty manager.
            TranscodeMgr.Load(Path.Combine(m_dir, "none.state"), ref mgr, null);
            m_mgr = mgr;
            new PmmkKernel();
        }

        public void Dispose()
        {
            m_mgr.AbortAll();
            m_mgr.Clear();
            // Delete errors, such as files still held open, are ignored so cleanup never fails a
            // test.
            try { Directory.Delete(m_dir, true); } catch { }
        }

        private string Make(string name, string ffmpegInput)
        {
            string path = Path.Combine(m_dir, name);
            // ffmpeg must be on the PATH. The output path is quoted so spaces in the temp folder
            // survive, and -y overwrites an existing file.
            Process p = Process.Start(new ProcessStartInfo("ffmpeg", "-loglevel error -y " + ffmpegInput + " \"" + path + "\"") { UseShellExecute = false });
            p.WaitForExit();
            Assert.True(File.Exists(path));
            return path;
        }

        // Queues src -> dst with the template, runs it and returns the job left behind on failure (null when done).
        private ITranscode Run(string src, string dst, string templateID)
        {
            // Add returns the job's queue index. It is negative when no converter matches the two
            // extensions, as the last check in BadInputAndUnknownTemplatesAreRefused shows.
            int idx = m_mgr.Add(null, src, dst);
            Assert.True(idx >= 0);
            ITranscode job = m_mgr.GetItem(idx);
            if (templateID != null)
                Assert.True(job.SetTemplate(templateID));
            m_mgr.StartTopJobs();
            DateTime end = DateTime.Now.AddSeconds(60);
            // Finished jobs leave the queue, so an empty queue means success. On timeout the
            // still-queued job is returned, which makes the caller's Assert.Null fail.
            while (m_mgr.Items.Count > 0 && m_mgr.Items[0].Status != EJobStatus.ErrorAbort && DateTime.Now < end)
                Thread.Sleep(50);
            return m_mgr.Items.Count > 0 ? m_mgr.GetItem(0) : null;
        }

        [Fact]
        public void PhotoIsConvertedToJpegAtTheTemplateSize()
        {
            string src = Make("big.jpg", "-f lavfi -i testsrc=size=1600x1200 -frames:v 1");
            string dst = Path.Combine(m_dir, "out", "big.jpg");
            // The JPEG template must keep the output within AppState's DeviceDisplaySize, checked
            // below.
            Assert.Null(Run(src, dst, TranscodeToJPEG.ETemplate.PHOTO_JPEG_1X.ToString()));

            Size frame = AppState.State.DeviceDisplaySize;
            using (Image img = Image.FromFile(dst))
            {
                Assert.Equal(ImageFormat.Jpeg, img.RawFormat);
                Assert.True(img.Width <= frame.Width && img.Height <= frame.Height);
            }
        }

        [Fact]
        public void PhotoIsConvertedToPngGifTiffAndBmp()
        {
            string src = Make("shot.png", "-f lavfi -i testsrc=size=64x48 -frames:v 1");
            ImageFormat[] formats = { ImageFormat.Png, ImageFormat.Gif, ImageFormat.Tiff, ImageFormat.Bmp };
            string[] exts = { ".png", ".gif", ".tif", ".bmp" };
            for (int i = 0; i < exts.Length; i++)
            {
                string dst = Path.Combine(m_dir, "out", "shot" + exts[i]);
                // This only checks which job type the extension pair selects. Run then converts
                // the real PNG with no template and must keep its 64x48 size.
                Assert.IsType<TranscodePhoto>(m_mgr.CreateJobByFileExt(".bmp", exts[i]));
                Assert.Null(Run(src, dst, null));
                using (Image img = Image.FromFile(dst))
                {
                    Assert.Equal(formats[i], img.RawFormat);
                    Assert.Equal(new Size(64, 48), img.Size);
                }
            }
        }

        [Fact]
        public void TextIsConvertedToHtmlInItsOwnCharset()
        {
            string src = Path.Combine(m_dir, "note.txt");
            // Encoding.Unicode writes UTF-16 with a byte-order mark, so the converter has to
            // detect the charset; the result is read back as UTF-8.
            File.WriteAllText(src, "Grüße aus Köln & <Bonn>\r\n\r\nZweiter Absatz", Encoding.Unicode);
            string dst = Path.Combine(m_dir, "out", "note.html");
            Assert.Null(Run(src, dst, null));
            string html = File.ReadAllText(dst, Encoding.UTF8);
            // Non-ASCII letters become numeric entities (ü 252, ß 223, ö 246), and &, < and > are
            // escaped. The blank line splits two paragraphs, and each line ends with <br>. CRLF is
            // normalised before comparing.
            Assert.Contains("<p>\nGr&#252;&#223;e aus K&#246;ln &amp; &lt;Bonn&gt;<br>\n</p>\n<p>\nZweiter Absatz<br>", html.Replace("\r\n", "\n"));
        }

        [Fact]
        public void AudioIsEncodedToMp3AtTheTemplateRate()
        {
            string src = Make("tone.wav", "-f lavfi -i sine=frequency=440:duration=2");
            ITranscode probe = m_mgr.CreateJobByFileExt(".wav", ".mp3");
            Assert.IsType<TranscodeAudioToMP3>(probe);
            string dst = Path.Combine(m_dir, "out", "tone.mp3");
            // GetTemplateID(1) must pick the template that encodes at 64 kbit/s. ffprobe prints
            // "codec,bit_rate" for the single stream.
            Assert.Null(Run(src, dst, probe.GetTemplateID(1)));

            Process p = Process.Start(new ProcessStartInfo("ffprobe", "-v error -show_entries stream=codec_name,bit_rate -of csv=p=0 \"" + dst + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            string info = p.StandardOutput.ReadToEnd().Trim();
            p.WaitForExit();
            Assert.Equal("mp3,64000", info);
        }

        [Fact]
        public void AtracHasNoEncoderAndFailsWithTheEncodersError()
        {
            string src = Make("tone.wav", "-f lavfi -i sine=frequency=440:duration=1");
            string dst = Path.Combine(m_dir, "out", "tone.aa3");
            // No template is set. The failed job stays at the head of the queue with ErrorAbort,
            // its message ends with a space and the source path, and no output file is left.
            ITranscode job = Run(src, dst, null);
            Assert.IsType<TranscodeAudioToAtrac>(job);
            Assert.Equal(EJobStatus.ErrorAbort, job.Status);
            Assert.EndsWith(" " + src, job.ErrorMessage);
            Assert.False(File.Exists(dst));
        }

        [Fact]
        public void BadInputAndUnknownTemplatesAreRefused()
        {
            string src = Path.Combine(m_dir, "broken.jpg");
            File.WriteAllText(src, "not a picture");
            // A text file named .jpg cannot be decoded, and the error message names the
            // destination file.
            ITranscode job = Run(src, Path.Combine(m_dir, "out", "broken.png"), null);
            Assert.Equal(EJobStatus.ErrorAbort, job.Status);
            Assert.Contains("broken.png", job.ErrorMessage);

            // Unknown template IDs make SetTemplate return false rather than throw.
            Assert.False(m_mgr.CreateJobByFileExt(".wav", ".mp3").SetTemplate("no such template"));
            Assert.False(m_mgr.CreateJobByFileExt(".bmp", ".jpg").SetTemplate("NO_SUCH"));
            Assert.True(m_mgr.Add(null, Path.Combine(m_dir, "a.xyz"), Path.Combine(m_dir, "a.mp3")) < 0);
        }

        [Fact]
        public void OfficeConvertersSwitchThemselvesOffWithoutOffice()
        {
            // Both report IsEnabled false, and CreateJobByFileExt returns null for their extension
            // pairs instead of a disabled job.
            Assert.False(new TranscodeWordToHtml().IsEnabled);
            Assert.False(new TranscodeExcelToHtml().IsEnabled);
            Assert.Null(m_mgr.CreateJobByFileExt(".doc", ".htm"));
            Assert.Null(m_mgr.CreateJobByFileExt(".xls", ".htm"));
        }

        [Fact]
        public void MusicAnalysisRunsOverTheSongsAndReportsTheOnesTheEngineCouldNotAnalyse()
        {
            string song = Make("song.mp3", "-f lavfi -i sine=frequency=440:duration=1");
            string gone = Path.Combine(m_dir, "gone.mp3");
            // Only song.mp3 is made; gone.mp3 never exists. The expected result counts one
            // analysed file, yet ErrorMessage lists both names, each after a newline.
            MusicAnalysisJob job = new MusicAnalysisJob("analysis", null, null, new[] { song, gone }, MediaFile.MusicExtensions, true);
            ManualResetEvent done = new ManualResetEvent(false);
            // CompleteHandler sets the event, and WaitOne bounds the wait at 60 s so a hung job
            // fails the test instead of blocking it.
            job.CompleteHandler += delegate { done.Set(); };
            job.Start();
            // The sequence above is the one DeviceTests follows.
            Assert.True(done.WaitOne(60000));

            Assert.Equal(EJobStatus.ErrorAbort, job.Status);
            Assert.Equal(1, job.TotalFilesAnalyzed);
            Assert.Equal(Environment.NewLine + "song.mp3" + Environment.NewLine + "gone.mp3" + Environment.NewLine, job.ErrorMessage);
        }
    }
}
