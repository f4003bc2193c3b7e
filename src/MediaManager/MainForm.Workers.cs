/*
 * Runs the application's long-running tasks as jobs derived from JobBase: a music analysis run
 * behind a modal progress dialog, a refresh of general alerts, copying one folder tree into
 * another, and resumable web downloads. Each worker does its work in DoProcess, checks its job
 * status between steps so that a stop or pause takes effect, and reports through
 * ProgressPercentage and ProgressUpdate. DownloadWeb needs Create to be called before the job
 * runs, because Create sets the URL, the buffer and the file paths that DoProcess and PostProcess
 * use. PostProcess then decides from the status and the byte counts whether to keep the file or
 * delete it.
 */
namespace MediaManager {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;

    using System.Threading;
    using System.Globalization;

    using System.Windows.Forms;
    using System.Net;

    using Microsoft.Win32;
    
    using log4net;


	using Sony.MediaSoftware.Kernel;
	
	using MediaManager.GUI;

    using RSS;
    

    public partial class MainForm : SNForm {
        protected delegate void MediaItemSearchIndexCompletedDelegate();

        private static readonly ILog m_log = LogManager.GetLogger(typeof(MainForm));
        protected static MainForm m_mainForm = null;
        protected static MobileDevice m_defaultDevice = null;
        protected static DateTime m_appTimer = DateTime.Now;
        protected static bool m_resetConfig = false;
        protected static IConfigMgr m_configMgr = null;
        protected static string m_applicationName = Application.ProductName;
        protected static bool m_performSync = true;
        protected static int m_trayIconCount = 6;
        private static bool m_restartApp = false;
        private static bool m_restartSpike = false;

		/// <summary>
		/// Starts a music analysis job and blocks on its progress dialog until the dialog closes.
		/// It returns true whether or not an exception was caught, and a caught exception is only
		/// logged.
		/// </summary>
		public bool StartMusicAnalysisJob(string[] folderPaths, string[] filePaths, string[] fileExts, bool forceAnalysis)
		{
			try
			{
				// Only one analysis job is tracked, so an earlier job must finish before
				// m_musicAnalysisJob is replaced. Pending window messages are handled first so the
				// form can repaint before the wait blocks.
				if(m_musicAnalysisJob != null)
				{
					Application.DoEvents();
					m_musicAnalysisJob.WaitForCompletion();
				}

				m_musicAnalysisJob = new MusicAnalysisJob(Name, this, folderPaths, filePaths, fileExts, forceAnalysis);
				m_musicAnalysisJob.ProgressTime = TimeSpan.FromSeconds(1.0);
				m_musicAnalysisJob.DelegateContext = this;
				// DelegateContext is set to this form so that MusicAnalysis_Completed can be run
				// through the form's ISynchronizeInvoke.
				m_musicAnalysisJob.CompleteHandler += new JobCompleteHandler( MusicAnalysis_Completed );

				m_modalProgressDlg = new JobProgressDlg(m_musicAnalysisJob);
				Rectangle bounds = m_modalProgressDlg.Bounds;
				// The dialog is at least two thirds as wide as the main window. For example, an
				// 900-pixel window gives at least 600 pixels, and a dialog that is already wider
				// keeps its width.
				bounds.Width = Math.Max(Current.Width * 2 / 3, bounds.Width);
				m_modalProgressDlg.Bounds = bounds;
				m_modalProgressDlg.CancelText = ResourceMgr.Main.Localized("Stop");
				m_modalProgressDlg.TitleText = ResourceMgr.Main.Localized("MusicAnalysisProcessing");
				m_modalProgressDlg.MessageText = ResourceMgr.Main.Localized("MusicAnalysisOfYourMusicFiles");

				// ShowDialog blocks until the dialog closes, so the Dispose and the repaint below
				// run only after that.
				m_modalProgressDlg.ShowDialog(Current);	
	
				m_modalProgressDlg.Dispose();
				m_modalProgressDlg = null;

				Current.Update();
			}
			catch (FileNotFoundException fnfe)
			{
				if (m_log.IsWarnEnabled)
				{
					m_log.Warn(fnfe.Message);
				}
			}
			catch (Exception e)
			{
				m_log.Error(e.Message);
			}

			return true;
		}
    }

    public class NetNotifyWorker : JobBase
    {
        CultureInfo m_cultureInfo = null;

        public NetNotifyWorker(string id, ISynchronizeInvoke delegateInvokeContext)
            : base(id, delegateInvokeContext)
        {
            // Captures the UI culture of the thread that builds the worker, so DoProcess uses that
            // culture whatever thread it runs on.
            m_cultureInfo = Thread.CurrentThread.CurrentUICulture;
        }

        public System.Globalization.CultureInfo CultureInfo
        {
            get { return m_cultureInfo; }
            set { m_cultureInfo = value; }
        }

        public override void DoProcess()
        {
            // Alerts are refreshed from the per-user config directory in the culture stored on
            // this worker.
            SfMarketHelper mktHelper = new SfMarketHelper(AppConsts.ConfigDirPerUser, CultureInfo);
            mktHelper.RefreshGeneralAlerts();
        }

    }

    /// <summary>
    /// Copies every file under the source directory into the same relative path under the
    /// destination and records each copy. The source files are not deleted.
    /// </summary>
    public class MoveFolderContentsWorker : JobBase {
        static readonly ILog m_log = LogManager.GetLogger(typeof(MoveFolderContentsWorker));

        string m_strSourceDir = null;
        string m_strDestinationDir = null;

        bool m_notEnoughSpace = false;
        /// <summary>
        /// Holds destination paths in the order they were copied, so a caller can see what this run
        /// wrote.
        /// </summary>
        System.Collections.Generic.List<string> m_copiedFiles = new System.Collections.Generic.List<string>();

        public MoveFolderContentsWorker(string id, ISynchronizeInvoke delegateInvokeContext, string strSourceDir, string strDestinationDir)
            : base(id, delegateInvokeContext) {

            m_strSourceDir = strSourceDir;
            m_strDestinationDir = strDestinationDir;
        }

        public bool NotEnoughSpace {
            get {
                return m_notEnoughSpace;
            }
        }

        /// <summary>
        /// The files this move has copied into the destination folder.
        /// </summary>
        public System.Collections.Generic.List<string> CopiedFiles {
            get {
                return m_copiedFiles;
            }
        }

        public override void DoProcess() {
            // The file list is taken once at the start, so files added during the copy are not
            // picked up.
            string[] fileNames = Directory.GetFiles(m_strSourceDir, "*.*", SearchOption.AllDirectories);
            int fileCount = fileNames.Length;
            // The free space is read once and then counted down by each file's length, instead of
            // being asked of the drive again for each file.
            long destinationBytesFree = FileSystemUtils.DriveFreeSpace(Path.GetPathRoot(m_strDestinationDir));
            int srcDirLen = m_strSourceDir.Length;
            // Skips the separator after the source folder when cutting relative names. "D:\Music"
            // (length 8) becomes 9, so "D:\Music\a\b.mp3" gives "a\b.mp3". A drive root such as
            // "D:\" (length 3) already ends in a separator and stays 3.
            srcDirLen = srcDirLen > 3 ? srcDirLen+1 : srcDirLen;

            for (int i = 0; (fileNames != null) && (i < fileCount); i++ ) {
                // The job status is checked before each file, so a stop or pause ends the copy
                // between files.
                if (m_status != EJobStatus.Inprogress) {
                    return;
                }

                // Progress is the share of files reached so far. With 4 files the first one gives
                // 25 and the last gives 100.
                ProgressPercentage = (i+1) * 100f / fileCount;
                this.ProgressUpdate();

                string strSourceFilePath = fileNames[i];
                string strSourceName = strSourceFilePath.Substring(srcDirLen);
                string strDestinationFilePath = Path.Combine(m_strDestinationDir, strSourceName);
                FileInfo fileInfo = new FileInfo(strSourceFilePath);


                bool fileExistsInDestination = System.IO.File.Exists(strSourceFilePath);

                // The flag is sticky once set, and the job returns at the first file that is
                // larger than the space counted as left.
                m_notEnoughSpace |= (destinationBytesFree < fileInfo.Length);
                if (NotEnoughSpace) {
                    return;
                }

                if (fileExistsInDestination && (destinationBytesFree >= fileInfo.Length)) {
                    if (m_log.IsInfoEnabled) {
                        m_log.InfoFormat("Moving file from {0} to {1}", strSourceFilePath, strDestinationFilePath);
                    }

                    // Make sure destination dir is there.
                    string destDir = Path.GetDirectoryName(strDestinationFilePath);
                    if (! System.IO.Directory.Exists(destDir)) {
                        // Creates nested subfolders of the source tree on demand, because CopyTo
                        // does not create missing directories.
                        System.IO.Directory.CreateDirectory(destDir);
                    }

                    // An existing file at the destination is overwritten.
                    fileInfo.CopyTo(strDestinationFilePath, true);
                    m_copiedFiles.Add(strDestinationFilePath);
                }

                // The space count goes down for every file the loop reaches.
                destinationBytesFree -= fileInfo.Length;
            }
        }
    }


    /// <summary>
    /// Carries one read-only flag that is fixed when the object is built.
    /// </summary>
    public sealed class GUIChangeEventArgs : EventArgs {
        private bool m_forceUpdate;

        public bool ForceUpdate {
            get {
                return m_forceUpdate;
            }
        }

        public GUIChangeEventArgs(bool forceUpdate) {
            m_forceUpdate = forceUpdate;
        }
    }

    /// <summary>
    /// Processor downloading specified file
    /// </summary>
    [Serializable]
    class DownloadWeb : JobBase, IDownload {
		static readonly ILog m_log = LogManager.GetLogger(typeof(DownloadWeb));

        /// <summary>
        /// The default read chunk is 100 KB. A buffer is only allocated in Create or by the
        /// BufferSize setter.
        /// </summary>
        private int m_bufferSize = 100*1024; // 100 KB
        private byte[] m_buffer;
        private long m_bytesProcessed;
        private long m_startingBytes;
        /// <summary>
        /// A total of -1 means the length is unknown. No percentage is computed then, and
        /// PostProcess treats any byte count as complete.
        /// </summary>
        private long m_totalLength = -1;
        private int m_retryCount = 0;
        private string m_localFilePath = "";
        private string m_tempFilePath = "";
        private string m_url = "";
        private System.Net.CookieCollection m_cookies = null;

        /// <summary>
        /// The writer, request, stream and wait event are live handles that are not serialized with
        /// the rest of the job.
        /// </summary>
        [NonSerialized]
        private BinaryWriter m_binaryWriter;
        [NonSerialized]
        private WebRequest m_request;
        [NonSerialized]
        private System.IO.Stream m_responseStream = null;


        /// <summary>
        /// Buffer size, number of bytes we'll read each time
        /// </summary>
        public int BufferSize {
            get {
                return m_bufferSize;
            }
            // Changes while the download is running are ignored, since DoProcess reads into the
            // current buffer. A new size reallocates the buffer.
            set {
                if (Status != EJobStatus.Inprogress) {
                    m_bufferSize = value;
                    m_buffer = new byte[m_bufferSize];
                }
            }
        }

        /// <summary>
        /// Number of times to retry after failure.
        /// </summary>
        public int RetryCount {
            get {
                return m_retryCount;
            }
            set {
                m_retryCount = value;
            }
        }

 
        public long TotalSizeInBytes {
            get {
                return m_totalLength;
            }
            set {
                m_totalLength = value;
            }
        }

        public long BytesProcessed {
            get {
                return m_bytesProcessed;
            }
        }

        public long StartingBytes {
            get {
                return m_startingBytes;
            }
        }

        public string LocalFilePath {
            get {
                return m_localFilePath;
            }
        }

        public string DownloadURL {
            get {
                return m_url;
            }
        }

        public string TempFilePath {
            get {
                return m_tempFilePath;
            }
        }

        public System.Net.CookieCollection Cookies {
            get {
                return m_cookies;
            }
            set {
                m_cookies = value;
            }
        }

        /// <summary>
        /// Uses the current buffer size, which is 100 KB unless it has been changed.
        /// </summary>
        public void Create(string uniqueID, string localPath, string downloadUrl, System.ComponentModel.ISynchronizeInvoke guiContext) {
			Create(uniqueID, localPath, downloadUrl, m_bufferSize, guiContext);
		}

        [NonSerialized]
        private System.Threading.ManualResetEvent m_downloadDone;
    
        public DownloadWeb(string id)
            : base(id) {
        }

        public DownloadWeb(string id, System.ComponentModel.ISynchronizeInvoke delegateContext)
            : base(id, delegateContext) {
            Priority = System.Threading.ThreadPriority.BelowNormal;
            ProgressTime = TimeSpan.FromSeconds(1.0);
        }

        public void Create(string uniqueID, string localFilePath, string url, int bufferSize, System.ComponentModel.ISynchronizeInvoke guiContext) {
            if( m_log.IsInfoEnabled ) {
                m_log.Info(string.Format("Create id='{0}' url='{1}' dest='{2}' buff={3}", uniqueID, url, localFilePath, bufferSize));
            }
            // With a null URL the method returns before base.Create, so the job is not set up.
            if (url == null) {
                m_log.Warn("null url, cannot download");
                return;
            }
            // Falls back to the URL as the job ID when no ID is given.
            if( uniqueID == null || uniqueID.Length < 1 ) {
                uniqueID = url;
            }
            base.Create(uniqueID, guiContext);
            if (Name == null || Name.Length < 1) {
                // A name from a redirect file held in the RSS cache takes priority. Otherwise the
                // name is the last segment of the URL path.
                string redirectFilePath = RSS.RssCacheMgr.Instance.GetRedirectFilePath(url, false);
                if (! string.IsNullOrEmpty(redirectFilePath)) {
                    Name = System.IO.Path.GetFileName(redirectFilePath);

                } else {
                    Uri uri = new Uri(url);
                    Name = System.IO.Path.GetFileName(uri.LocalPath);

                }
            }
            m_bufferSize = bufferSize;
            m_buffer = new byte[bufferSize];
            m_status = EJobStatus.NotStarted;
            m_request = null;

            m_totalLength = -1;
            m_bytesProcessed = 0;
            m_localFilePath = localFilePath;
            m_url = url;
            try {
                // GetTempFileName creates an empty file with a unique name. The download goes
                // there and is moved over the local path only in PostProcess.
                m_tempFilePath = System.IO.Path.GetTempFileName();

                // create folder here in case dest folder does not exist
                string destDir = Path.GetDirectoryName(m_localFilePath);
                if (destDir != null && !Directory.Exists(destDir)) {
                    Directory.CreateDirectory(destDir);
                }

                // An empty file is left at the local path, after its folder is created if needed.
                System.IO.FileStream destFile = File.Create(m_localFilePath);
                destFile.Close();
            } catch (Exception e) {
                // Records the error text on the job before the exception goes back to the caller.
                ErrorMessage = e.Message;
                throw e;
            }
        }

        public override void PreProcess() {
        }
    
        public override void DoProcess() {
            // Only a job already marked in progress downloads, so a paused or stopped job does
            // nothing here.
            if (m_status != EJobStatus.Inprogress) {
                return;
            }
          
            ProgressUpdate();

            m_downloadDone = new System.Threading.ManualResetEvent(false);
            try {
                FileInfo tempFile = new FileInfo(m_tempFilePath);
                // When the temp file already holds data, the download resumes one byte before its
                // end. Both the write offset and StartingBytes are set to that position.
                if ( tempFile.Exists && tempFile.Length > 0 ) {
                    m_bytesProcessed = tempFile.Length - 1;
                    m_startingBytes = m_bytesProcessed;
                }
                // FileShare.Read lets others read the partial file while it is being written.
                m_binaryWriter = new BinaryWriter(File.Open(m_tempFilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read));
                m_downloadDone.Reset();
                m_request = WebRequest.Create(m_url);
                if (m_request is HttpWebRequest) {
                    ((HttpWebRequest)m_request).UserAgent = System.Windows.Forms.Application.ProductName;
                }
                // The timeout is 60 seconds.
                m_request.Timeout = 60000; // 60 sec

                HttpWebRequest request = m_request as HttpWebRequest;
                // A resumed HTTP download asks only for bytes from the resume offset onward,
                // through a Range header.
                if (request != null && m_bytesProcessed > 0) {
                    // The range ends at int.MaxValue, so a download cut past that offset cannot be
                    // resumed.
                    request.AddRange(m_bytesProcessed, int.MaxValue);
                }
                // Attach cookies for servers requiring them.
                if( request != null && m_cookies != null && m_cookies.Count>0 ) {
                    if(request.CookieContainer==null) {
                        request.CookieContainer = new CookieContainer();
                    }
                    foreach(Cookie cookie in m_cookies) {
                        // Every cookie's Domain is overwritten with the host of the url before it
                        // is added to the container.
                        cookie.Domain = request.RequestUri.Host;
                        request.CookieContainer.Add(cookie);
                    }
                }

                // The reported total is the remaining Content-Length plus the bytes already on
                // disk. Resuming at 1000 with a header of 4000 gives 5000. With no header the
                // total is -1.
                WebResponse response = m_request.GetResponse();
                string l = response.Headers["Content-Length"];
                if (l != null) {
                    m_totalLength = Convert.ToInt64(l) + m_bytesProcessed;
                }else {
                    m_totalLength = -1;
                }

                m_responseStream = response.GetResponseStream();
                int bytes = m_responseStream.Read(m_buffer, 0, m_bufferSize);
                // The loop keeps reading while the job is paused as well as in progress, and stops
                // on end of stream or on any other status.
                while (bytes > 0 && (Status == EJobStatus.Inprogress || Status == EJobStatus.Paused)) {
                    // Seeking before each write puts every chunk at the running byte count, so a
                    // resumed download overwrites from its offset.
                    m_binaryWriter.BaseStream.Seek(m_bytesProcessed, System.IO.SeekOrigin.Begin);
                    m_binaryWriter.Write(m_buffer, 0, bytes);
                    m_bytesProcessed += bytes;
                    // The percentage is only computed when the count has not passed the total.
                    // With a total of -1 it never is. At 2500 of 5000 it is 50.
                    if( BytesProcessed <= TotalSizeInBytes ) {
                        this.ProgressPercentage = 100f * BytesProcessed / TotalSizeInBytes;
                    }
                    ProgressUpdate();
                    bytes = m_responseStream.Read(m_buffer, 0, m_bufferSize);
                }
            } catch (ThreadInterruptedException) {
            } catch (ThreadAbortException) {
            } catch (WebException e) {
                ErrorMessage = e.Message;
            } catch (Exception e) {
                ErrorMessage = e.Message;
            } finally {
                // The event is set and the handles are closed on every exit path, including
                // interrupts and errors. The writer is nulled so PostProcess does not close it
                // twice.
                m_downloadDone.Set();
                if (m_responseStream != null) {
                    m_responseStream.Close();
                }
                try {
                    if (m_binaryWriter != null) {
                        m_binaryWriter.Close();
                        m_binaryWriter = null;
                    }
                } catch {
                }
            }
        }

        public override void PostProcess() {
			try {
                // Closes the writer if DoProcess left it open, so the temp file can be moved or
                // deleted.
                if (m_binaryWriter != null) {
                    m_binaryWriter.Close();
                    m_binaryWriter = null;
                }
			}catch {
			}

            // Succeeds when the job was not aborted and the bytes reached the total, or the total
            // was unknown. The empty placeholder is replaced by the temp file, and the Hidden
            // attribute is removed from the result.
            if (Status != EJobStatus.ErrorAbort && Status != EJobStatus.UserAbort && BytesProcessed >= TotalSizeInBytes) {
                m_status = EJobStatus.Completed;
                m_progressPercentage = 100;
                try {
                    if (m_tempFilePath != m_localFilePath) {
                        System.IO.File.Delete(m_localFilePath);
                        System.IO.File.Move(m_tempFilePath, m_localFilePath);
                    }

                    FileAttributes getFileAttr = System.IO.File.GetAttributes(m_localFilePath);

                    System.IO.File.SetAttributes(m_localFilePath, getFileAttr &= ~FileAttributes.Hidden);
                } catch (Exception e) {
                    ErrorMessage = e.Message;
                }
            } else if(Status == EJobStatus.UserAbort) {
                if( m_log.IsWarnEnabled ) {
                    m_log.Warn(string.Format("Paused or aborted by user {0}-{1} ", ID, Name));
                }
                try {
                    if (null != m_localFilePath) {
                        System.IO.File.Delete(m_localFilePath);
                    }
                    if (null != m_tempFilePath) {
                        System.IO.File.Delete(m_tempFilePath);
                    }
                }catch{
                }
            } else if (Status == EJobStatus.ErrorAbort || BytesProcessed < TotalSizeInBytes) {
                ErrorMessage = String.Format(ResourceMgr.Main.Localized("ErrorDownloadIncomplete_0"), Name);
                if (m_log.IsErrorEnabled) {
                    m_log.Error(string.Format("{0}-{1} {2}", ID, Name, ErrorMessage));
                }
                try {
                    if (null != m_localFilePath) {
                        System.IO.File.Delete(m_localFilePath);
                    }
                    if (null != m_tempFilePath) {
                        System.IO.File.Delete(m_tempFilePath);
                    }
                } catch {
                }
            }
        }

    }
}
