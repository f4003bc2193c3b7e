/*
 * Converts a plain-text file into an HTML file encoded as UTF-8, as a TranscodeBase job with a
 * single fixed template, "HTML". DoProcess deletes any existing destination, then opens the
 * streams and writes the header, body and footer, reporting progress between steps. The Processing
 * flag is checked before most steps and on every body line, so stopping the job cuts output short.
 * In the body, blank lines separate paragraphs and other lines are HTML-encoded and ended with a
 * line break. Exceptions end up in ErrorMessage rather than propagating.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using log4net;

using Sony.MediaSoftware.Tools;

namespace MediaManager.Transcode {
	class TranscodeTextToHtml : TranscodeBase {
		/// <summary>
		/// The logger is named after the base class, so messages from this class appear under that
		/// name.
		/// </summary>
		static private readonly ILog _log = LogManager.GetLogger (typeof (TranscodeBase));
        private StreamReader _streamReader;
        private StreamWriter _streamWriter;

        #region Public Properties

        public override int TemplateCount { get { return 1; } }
        public override string TemplateID {
            // No template is actually stored. Values other than "HTML" are only logged, and only
            // when warn logging is enabled, and the getter always returns "HTML".
            set {
                if (!value.Equals ("HTML", StringComparison.OrdinalIgnoreCase) &&
                    _log.IsWarnEnabled) {
                    _log.Warn ("Unable to set TemplateID to " + value);
                    return;
                }
            }
            get { return "HTML"; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The extension test is case-insensitive and covers only .txt sources with .htm or .html
        /// destinations.
        /// </summary>
        public override bool CanProcess (string srcPath, string dstPath) {
            string ext_src = Path.GetExtension (srcPath).ToLowerInvariant ();
            string ext_dst = Path.GetExtension (dstPath).ToLowerInvariant ();
            bool bret = false;

            if (ext_src.Equals (".txt", StringComparison.OrdinalIgnoreCase)) {
                if (ext_dst.Equals (".htm", StringComparison.OrdinalIgnoreCase) ||
                    ext_dst.Equals (".html", StringComparison.OrdinalIgnoreCase)) {
                    bret = true;
                }
            }
            return bret;
        }

        public override void DoProcess () {
            try {
                if (_log.IsInfoEnabled) { _log.Info ("Starting Transform"); }
                ReportProgress ();

                // Any existing destination is removed first, so the output is always written
                // fresh.
                if (File.Exists (DestinationFilePath)) { DeleteFile (DestinationFilePath); }

                if (Processing == true) {
                    OpenStreams ();
                    ReportProgress ();
                }

                if (Processing == true) {
                    AddHtmlHeader ();
                    ReportProgress ();
                }

                CreateHtmlBody ();

                if (Processing == true) {
                    AddHtmlFooter ();
                    ReportProgress ();
                }

                CloseStreams ();

                // Only a run that was not aborted is marked as having processed every byte, which
                // drives progress to 100%.
                if ((m_status != EJobStatus.UserAbort) && (m_status != EJobStatus.ErrorAbort)) {
                    BytesProcessed = TotalSizeInBytes;
                }

                if (_log.IsInfoEnabled) { _log.Info ("Transform Complete"); }
            }
            catch (Exception ex) {
                // The error is logged and stored in ErrorMessage. DoProcess itself never throws.
                if (_log.IsErrorEnabled) { _log.Error (ex.Message); }
                ErrorMessage = ex.Message;
            }
        }

        private void OpenStreams () {
            // The reader's encoding is chosen by inspecting the source file. When nothing is
            // detected, StreamReader's default is used, which is UTF-8 with byte-order-mark
            // detection.
            Encoding encoding = TextEncodingInspector.GetEncodingClass (SourceFilePath);

            if (encoding != null) {
                _streamReader = new StreamReader (SourceStream, encoding);
            }
            else {
                _streamReader = new StreamReader (SourceStream);
            }

            // UTF-8 without a byte order mark. The second argument makes invalid characters throw
            // instead of being replaced.
            UTF8Encoding utf8Encoding = new UTF8Encoding (false, true);
            _streamWriter = new StreamWriter (DestinationStream, utf8Encoding);

        }

        private void CloseStreams () {
            // Closing the reader and writer also closes the source and destination streams they
            // wrap.
            if (_streamReader != null) { _streamReader.Close (); }
            if (_streamWriter != null) { _streamWriter.Close (); }
        }

        /// <summary>
        /// Index 0 is the only valid template. Any other index yields an empty ID or name.
        /// </summary>
        public override string GetTemplateID (int idx) {
            if (idx != 0) return String.Empty;
            return ("HTML");
        }
        public override string GetTemplateName (int idx) {
            if (idx != 0) return String.Empty;
            return ("HTML");
        }

        /// <summary>
        /// Text has no bitrate, so every bitrate query returns 0.
        /// </summary>
        public override int GetTemplateBitrate (int idx) { return 0; }

        public override int GetTemplate () { return 0; }

        public override int GetBitrate () { return 0; }

        /// <summary>
        /// Only index 0 is accepted.
        /// </summary>
        public override bool SetTemplate (int idx) {
            if (idx != 0) return false;
            return true;
        }
        public override bool SetTemplate (string uniqueID) {
            // Accepts only the template ID "HTML" returned by GetTemplateID.
            if (uniqueID != "HTML") return false;
            return true;
        }

        /// <summary>
        /// Example: the input lines "a", "" and "b" produce &lt;p&gt;, a&lt;br&gt;, &lt;/p&gt;,
        /// &lt;p&gt;, b&lt;br&gt;, &lt;/p&gt;.
        /// </summary>
        private void CreateHtmlBody () {
            _streamWriter.WriteLine ("<p>");
            string strLine;

            while ((Processing == true) && ((strLine = _streamReader.ReadLine ()) != null)) {
                if (String.IsNullOrEmpty (strLine)) {
                    _streamWriter.WriteLine ("</p>");
                    _streamWriter.WriteLine ("<p>");
                }
                else {
                    _streamWriter.Write (WebUtility.HtmlEncode (strLine));
                    _streamWriter.WriteLine ("<br>");
                }
                // StreamReader reads its base stream in buffered blocks, so this progress value
                // advances in block-sized steps rather than line by line.
                BytesProcessed = _streamReader.BaseStream.Position;
            }

            _streamWriter.WriteLine ("</p>");
        }

        /// <summary>
        /// The page title is the destination file name without its extension, HTML-encoded.
        /// </summary>
        private void AddHtmlHeader () {
            if (Processing == true) {
                _streamWriter.WriteLine ("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Strict//EN\" \"http://www/w3/otg./TR/xhtml1/DTD/xhtml1-strict.dtd\">");
                _streamWriter.WriteLine ("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
                _streamWriter.WriteLine ("<meta http-equiv=\"Content-Type\" content=\"application/xhtml+xml; charset=UTF-8\" />");
                _streamWriter.WriteLine ("<!-- <meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\" />  -->");
                _streamWriter.WriteLine ("<html>");
                _streamWriter.WriteLine ("<head>");
                _streamWriter.Write ("<title>");
                _streamWriter.Write (WebUtility.HtmlEncode (Path.GetFileNameWithoutExtension (DestinationFilePath)));
                _streamWriter.WriteLine ("</title>");
                _streamWriter.WriteLine ("</head>");
                _streamWriter.WriteLine ("<body>");
            }
        }

        private void AddHtmlFooter () {
            if (Processing == true) {
                _streamWriter.WriteLine ("</body>");
                _streamWriter.WriteLine ("</html>");
            }
        }

        private void ReportProgress () {
            if (_log.IsDebugEnabled) {
                _log.Debug (BytesProcessed.ToString () + "/" + TotalSizeInBytes.ToString ());
            }
            // The percentage is the share of source bytes consumed. For example, 2048 of 8192
            // bytes gives 25.
            ProgressPercentage = (100f * BytesProcessed) / TotalSizeInBytes;
            ProgressUpdate ();
        }

        #endregion
    }
}
