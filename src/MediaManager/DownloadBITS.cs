/*
 * Downloads one URL to a local file through the Windows Background Intelligent Transfer Service
 * (BITS), as a job run by the JobBase framework. Create checks the URL, fills in the name and
 * creates an empty destination file. DoProcess then finds a resumable BITS job with the same
 * display name or creates one. It resumes the job and polls it every second, mapping BITS states
 * to EJobStatus and updating progress, until the status leaves in-progress, not-started and
 * paused. PostProcess decides completion from the byte counts; otherwise it logs the error, or
 * deletes the file and cancels the BITS job after a user stop.
 */
#region Using directives

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Threading;
using log4net;
using MediaManager.GUI ;

#endregion

namespace MediaManager
{   
    /// <summary>
    /// Serializable download job: only the URL, path, byte counts and retry count are saved, so
    /// after deserialization the BITS job must be found again by its display name.
    /// </summary>
    [Serializable] public class DownloadBITS : JobBase, IDownload
    {
        #region Constants

        private static readonly ILog m_log = LogManager.GetLogger(typeof (DownloadBITS));
        private const int TIME_WAIT_SYNCH_DOWNLOAD = 1000; // milliseconds, how often to poll job status of async download
        private const int RETRY_TIMES_SYNCH_DNLD = 5;
        /// <summary>
        /// 60 * 60 * 24 = 86400 seconds, passed to SetNoProgressTimeout, so BITS keeps retrying a
        /// stalled transfer for a day before reporting an error.
        /// </summary>
        private const int BITS_SET_NO_PROGRESS_TIMEOUT = 60 * 60 * 24 /*seconds*/;
        /// <summary>
        /// Seconds BITS waits before retrying after a transient error; passed to
        /// SetMinimumRetryDelay when the job is created.
        /// </summary>
        private const int BITS_SET_MINIMUM_RETRY_DELAY = 15;
        #endregion

        #region Members

        /// <summary>
        /// -1 marks the total as unknown until the first progress read from BITS.
        /// </summary>
        private long m_totalLength = -1;
        private long m_bytesProcessed;
        /// <summary>
        /// Bytes already transferred when an existing BITS job was picked up, so resumed progress
        /// can be told apart from this run's.
        /// </summary>
        private long m_startingBytes;
        private int m_retryCount;
        private string m_localFilePath = "";
        private string m_url = "";

        /// <summary>
        /// The job ID and COM references are not serialized; DoProcess fills them again through
        /// enumeration or CreateJob.
        /// </summary>
        [NonSerialized]
        private Guid m_jobID = Guid.Empty;
        [NonSerialized] 
        private IBackgroundCopyManager m_copyManager;
        [NonSerialized] 
        private IBackgroundCopyJob m_copyJob;

        #endregion
      


        #region Properties

        public int RetryCount
        {
            get { return m_retryCount; }
            set { m_retryCount = value; }
        }

        /// <summary>
        /// PostProcess treats the download as complete only when this is positive and no larger
        /// than BytesProcessed.
        /// </summary>
        public  long TotalSizeInBytes
        {
            get { return m_totalLength; }
            set { m_totalLength = value; }
        }

        public long BytesProcessed
        {
            get { return m_bytesProcessed; }
        }

        public long StartingBytes
        {
            get { return m_startingBytes; }
        }
        
        public string LocalFilePath
        {
            get { return m_localFilePath; }
        }
             
        public string DownloadURL
        {
            get { return m_url; }
        }       

        /// <summary>
        /// Maps the thread priority onto the BITS job priority while the job is in progress.
        /// </summary>
        public override ThreadPriority Priority
        {
            get
            {
                // A BITS job at foreground priority reads back as Normal, whatever value is stored
                // in m_priority.
                if (m_copyJob != null && Status == EJobStatus.Inprogress)
                {
                    BG_JOB_PRIORITY sPriority;
                    m_copyJob.GetPriority(out sPriority);

                    if (sPriority == BG_JOB_PRIORITY.BG_JOB_PRIORITY_FOREGROUND)
                        return ThreadPriority.Normal;
                }
                return m_priority;
            }
            set
            {
                // save the new priority setting
                m_priority = value;

                if (m_thread != null)
                {
                    m_thread.Priority = m_priority;
                }

                // set microsoft BITS job priority
                if (m_copyJob != null && Status == EJobStatus.Inprogress)
                {
                    // Lowest and BelowNormal map to BITS normal priority, and Normal maps to
                    // foreground; AboveNormal and Highest change only the thread and leave the
                    // BITS priority as it is.
                    switch (value)
                    {
                        case ThreadPriority.Lowest:
                        case ThreadPriority.BelowNormal:
                            m_copyJob.SetPriority(BG_JOB_PRIORITY.BG_JOB_PRIORITY_NORMAL);
                            break;
                        case ThreadPriority.Normal:
                            m_copyJob.SetPriority(BG_JOB_PRIORITY.BG_JOB_PRIORITY_FOREGROUND);
                            break;
                    }
                }
            }
        }
        #endregion
        
        #region helper methods
        
        /// <summary>
        /// The display name is the key DoProcess and PostProcess search for among the current
        /// user's jobs, so two downloads to the same local path share one name.
        /// </summary>
        private string JobName()
        {
            // unique BITS job
            return "SONY_" + m_localFilePath;
        }

        /// <summary>
        /// Reads the BITS job state and turns it into an EJobStatus; it can also complete or cancel
        /// the BITS job as a side effect.
        /// </summary>
        private EJobStatus GetJobStatus()
        {
            BG_JOB_STATE sJobState;
            string sErrMessage = "";
            string sDisplayName = "";
            string sMessage = "";
            EJobStatus ret;
            
            // With no job, or once the status is terminal, the current status is returned without
            // asking BITS, so an ended job is not touched again.
            if (m_copyJob == null ||
                (Status != EJobStatus.NotStarted && Status != EJobStatus.Inprogress))
            {
                return Status;
            }

            try
            {
                m_copyJob.GetDisplayName(out sDisplayName);
                m_copyJob.GetState(out sJobState);
                switch (sJobState)
                {
                    case BG_JOB_STATE.BG_JOB_STATE_SUSPENDED:
                        ret = EJobStatus.Paused;
                        break;

                    case BG_JOB_STATE.BG_JOB_STATE_ERROR:
                        HandleErrorCancelJob(ref sErrMessage);
                        ret = EJobStatus.ErrorAbort;
                        break;

                    // Complete tells BITS the transfer is finished, which makes the downloaded
                    // file available at the local path.
                    case BG_JOB_STATE.BG_JOB_STATE_TRANSFERRED:
                        m_copyJob.Complete();
                        ret = EJobStatus.Completed;
                        break;

                    case BG_JOB_STATE.BG_JOB_STATE_CANCELLED:
                        HandleErrorCancelJob(ref sErrMessage);
                        ret = EJobStatus.ErrorAbort;
                        break;

                    // BITS retries a transient error itself after the minimum retry delay, and
                    // turns it into an error once the no-progress timeout has passed.
                    case BG_JOB_STATE.BG_JOB_STATE_TRANSIENT_ERROR:
                    // Queued, connecting, transferring, acknowledged and transient-error states
                    // all count as in progress.
                    default:
                        ret = EJobStatus.Inprogress;
                        break;
                }
            }
            catch (Exception e)
            {
                sMessage = String.Format("DownloadBITS error - running job {0} {1}", m_jobID, sDisplayName);
                Exception ex = new Exception(sMessage,e);
                m_log.Error(sMessage, e);
                ErrorMessage = sMessage;
                throw ex;
            }

            return ret;
        }

        /// <summary>
        /// Appends the BITS error description to errMessage and cancels the job; if there is no
        /// job, errMessage is left unchanged.
        /// </summary>
        private void HandleErrorCancelJob(ref string errMessage)
        {
            string sErrMessage = "";
            string sDisplayName = "";
            IBackgroundCopyError sCopyErr = null;

            try
            {
                if( m_copyJob != null)
                {
                    m_copyJob.GetDisplayName(out sDisplayName);
                    m_copyJob.GetError(out sCopyErr);
                    // The description is requested in the current thread culture's language.
                    sCopyErr.GetErrorDescription((uint)System.Threading.Thread.CurrentThread.CurrentCulture.LCID, out sErrMessage);
                    errMessage += sErrMessage + Environment.NewLine;
                    m_copyJob.Cancel();
                }
            }
            finally
            {
                if (sCopyErr != null)
                {
                    // The error object is released in finally, so it is released even when
                    // GetErrorDescription or Cancel throws.
                    Marshal.ReleaseComObject(sCopyErr);
                    sCopyErr = null;
                }
            }
        }
        #endregion
        #region create 

        /// <summary>
        /// Must run before DoProcess, because the URL and local path set here are the source,
        /// destination and job name used there.
        /// </summary>
        public void Create (string uniqueID, string localFilePath, string url , ISynchronizeInvoke guiContext )
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(String.Format("Create id='{0}' url='{1}' dest='{2}'", uniqueID, url, localFilePath));
            }

            // A null URL returns at once, without creating the base job.
            if (url == null )
            {
                return;
            }

            // An empty or missing ID falls back to the URL itself.
            if (uniqueID == null || uniqueID.Length < 1)
            {
                 uniqueID =  url ;
            }

            // create base job
            base.Create(uniqueID, guiContext);

            // check for local or UNC filepath URIs we can not handle these
            Uri uri = new Uri(url);
            // The Uri constructor above throws for a relative or malformed URL; UNC paths are
            // refused here.
            if (uri.IsUnc)
            {
                String sErrMessage = String.Format("DownloadBITS error - cannot accept UNC format paths. {0}", url);
                Exception ex = new Exception(sErrMessage);
                throw ex;
            }          

            if (Name == null || Name.Length < 1)
            {
                 Name = Path.GetFileName(uri.LocalPath) ;
            }

            m_totalLength = -1;
            m_bytesProcessed = 0;
            m_localFilePath = localFilePath ;
            m_url = url;
            
            // create destination file
            try
            {
                string strDirToBeCreated = Path.GetDirectoryName(m_localFilePath);
                if (strDirToBeCreated != null && Directory.Exists(strDirToBeCreated) == false)
                {
                    Directory.CreateDirectory(strDirToBeCreated);
                }
                // Creates the destination folder and an empty file, truncating any existing file
                // at that path; failures are recorded in ErrorMessage and rethrown.
                FileStream fr = File.Create(m_localFilePath);
                fr.Close();
            }
            catch (Exception e)
            {
                this.ErrorMessage = e.Message;
                throw e;
            }
        }

        #endregion
        
        #region processing

        public DownloadBITS(string id ) : base (id)
        {
        }         
        
        public DownloadBITS(string id, ISynchronizeInvoke delegateContext ) : base (id, delegateContext )
        {
        }
        public override void PreProcess()
        {
        }         
        /// <summary>
        /// Runs the whole transfer on the calling thread: it attaches to or creates the BITS job,
        /// then blocks, polling once a second, until the status leaves the active states.
        /// </summary>
        public override void DoProcess()
        {
            IEnumBackgroundCopyJobs sCopyJobs = null;
            string sJobName = JobName() ;
            uint sJobCount;
            uint sFetched;

            bool notFound = true;

            // Download Loop
            try
            {
                // Look for a bits job already in process
                if (m_copyManager == null)
                {
                    // The manager is created once and kept for the life of this object; Dispose
                    // releases it.
                    m_copyManager = (IBackgroundCopyManager)new BackgroundCopyManager();
                }
                // Only the current user's jobs: enumerating all users' jobs needs administrator rights.
                uint sEnumFlags = 0; // current user
                m_copyManager.EnumJobs(sEnumFlags, out sCopyJobs);
                sCopyJobs.GetCount(out sJobCount);
                // The loop stops at the first job with the matching name in a usable state; a
                // matching job in any other state, such as error, is skipped and a new job is
                // created.
                for (int i = 0; i < sJobCount && notFound != false; i++)
                {
                    // Each fetched job is stored in m_copyJob; if none matches, CreateJob below
                    // replaces it.
                    sCopyJobs.Next(1, out m_copyJob, out sFetched);
                    string sDisplayName = "";
                    m_copyJob.GetDisplayName(out sDisplayName);

                    // we found a job with the same unique name
                    if (sJobName == sDisplayName)
                    {
                        BG_JOB_STATE sJobState;
                        m_copyJob.GetState(out sJobState);
                        // check states which seem to be resumable or completed
                        if (sJobState == BG_JOB_STATE.BG_JOB_STATE_SUSPENDED 
                            || sJobState == BG_JOB_STATE.BG_JOB_STATE_QUEUED
                            || sJobState == BG_JOB_STATE.BG_JOB_STATE_TRANSFERRED
                            || sJobState == BG_JOB_STATE.BG_JOB_STATE_TRANSFERRING)
                        {
                            // The found job's progress seeds the counters, so a download that was
                            // 40 of 100 bytes through starts with StartingBytes = 40.
                            notFound = false;
                            m_copyJob.GetId(out m_jobID);
                            _BG_JOB_PROGRESS sProgress;
                            m_copyJob.GetProgress(out sProgress);
                            m_totalLength = (long)sProgress.BytesTotal;
                            m_bytesProcessed = (long)sProgress.BytesTransferred;
                            m_startingBytes = m_bytesProcessed;
                            m_copyJob.SetPriority(BG_JOB_PRIORITY.BG_JOB_PRIORITY_NORMAL);
                        }
                    }
                }
                
                //create BITS job
                if (notFound)
                {
                    // A new job gets the retry delay and no-progress timeout above and normal
                    // priority, then one file from the URL to the local path.
                    m_copyManager.CreateJob(sJobName, BG_JOB_TYPE.BG_JOB_TYPE_DOWNLOAD, out m_jobID, out m_copyJob);
                    m_copyJob.SetMinimumRetryDelay(BITS_SET_MINIMUM_RETRY_DELAY);
                    m_copyJob.SetNoProgressTimeout(BITS_SET_NO_PROGRESS_TIMEOUT);
                    m_copyJob.SetPriority(BG_JOB_PRIORITY.BG_JOB_PRIORITY_NORMAL);
                    m_copyJob.AddFile(m_url, m_localFilePath);
                }
            }
            catch (Exception e)
            {
                m_status = EJobStatus.ErrorAbort;
                string sMessage = String.Format("DownloadBITS error - creating job {0} {1}", m_jobID, sJobName);
                Exception ex = new Exception(sMessage, e);
                m_log.Error(sMessage, e);
                ErrorMessage = sMessage;
                throw ex;
            }
            finally
            {
                // The enumerator is released on both the success and failure paths; the chosen job
                // stays in m_copyJob.
                if (sCopyJobs != null)
                {
                    Marshal.ReleaseComObject(sCopyJobs);
                    sCopyJobs = null;
                }
            }

            //wait for BITS to download file
            try
            {
                _BG_JOB_PROGRESS sProgress;
                // BITS jobs are created suspended, and a found job may be suspended, so Resume is
                // required for any transfer to start.
                m_copyJob.Resume();
                do
                {
                    // If the thread is interrupted during Sleep, the ThreadInterruptedException
                    // handler below ends the loop quietly and the status keeps its last value for
                    // PostProcess.
                    m_status = GetJobStatus();
                    // Completed still gets one last progress read, so the final byte counts reach
                    // BytesProcessed before the loop exits.
                    if (m_status == EJobStatus.Inprogress || m_status == EJobStatus.Paused || m_status == EJobStatus.NotStarted || m_status == EJobStatus.Completed)
                    {
                        // get download progress
                        m_copyJob.GetProgress(out sProgress);
                        m_totalLength = (long)sProgress.BytesTotal;
                        m_bytesProcessed = (long)sProgress.BytesTransferred;
                        // For example, 3,000,000 of 12,000,000 bytes gives 25 percent; a total
                        // that is not yet known and casts to a negative long fails this check and
                        // leaves the old percentage.
                        if (m_bytesProcessed <= m_totalLength)
                        {
                            ProgressPercentage = 100f * m_bytesProcessed / m_totalLength;
                        }
                        base.ProgressUpdate();
                        // Polls once every TIME_WAIT_SYNCH_DOWNLOAD milliseconds; ProgressUpdate
                        // runs on each pass, including while paused.
                        Thread.Sleep(TIME_WAIT_SYNCH_DOWNLOAD);
                    }
                } while (Status == EJobStatus.Inprogress || Status == EJobStatus.NotStarted || Status == EJobStatus.Paused);
            }
            catch (System.Threading.ThreadInterruptedException)
            {
                //just means that this process has been told to stop 
            }
            catch (Exception e)
            {
                m_status = EJobStatus.ErrorAbort;
                String sMessage = String.Format("DownloadBITS error - download failure {0}", m_jobID);
                Exception ex = new Exception(sMessage, e);
                m_log.Error(sMessage, e);
                ErrorMessage = sMessage;
                throw ex;
            }
        }   
        
        /// <summary>
        /// Settles the final status from the byte counts and status left by DoProcess, cleaning up
        /// the file and BITS job when the download was stopped by the user.
        /// </summary>
        public override void PostProcess()
        {
            /*********************************
             * Normal Processing
             *********************************/
            // Check byte counts to determine completeness
            if (BytesProcessed >= TotalSizeInBytes && TotalSizeInBytes > 0)
            {
                // A positive total fully transferred counts as complete, whatever status the loop
                // ended with.
                m_status = EJobStatus.Completed;
                m_progressPercentage = 100f;
                return;
            }
       
            /*********************************
             * Abnormal Processing
             *********************************/
                   
             // paused or aborted by us error
            if (Status == EJobStatus.ErrorAbort)
            {
                // On an error abort the local file is not deleted; only a localized message naming
                // the download is recorded and logged.
                ErrorMessage = String.Format(ResourceMgr.Main.Localized("ErrorDownloadIncomplete_0"), Name);
                if (m_log.IsErrorEnabled)
                {
                    m_log.Error(String.Format("{0}-{1} {2}", ID, Name, ErrorMessage));
                }
            }
            // User abort so we will not keep file either  
            else
            {
                if (m_log.IsWarnEnabled)
                {
                    m_log.Warn(String.Format("Paused or aborted by user {0}-{1} ", ID, Name));
                }

                try
                {
                    // Deletion failures are ignored, and the path is cleared so the deletion is
                    // not tried again.
                    if (m_localFilePath != null)
                    {
                        File.Delete(m_localFilePath);
                        m_localFilePath = null;
                    }
                }
                catch
                {
                }
                
                // process paused
                if (Status == EJobStatus.Inprogress || Status == EJobStatus.NotStarted)
                {
                    // Still in progress or not started means DoProcess was interrupted
                    // mid-transfer, so the BITS job it holds is cancelled directly.
                    m_status = EJobStatus.UserAbort;
                    if (m_copyJob != null)
                    {
                        m_copyJob.Cancel();
                    }
                }
                // job aborted - assuming it was paused prior
                else
                {
                    // For any other status, a fresh manager enumerates the current user's jobs and
                    // cancels the first one whose display name equals the name computed here.
                    m_status = EJobStatus.UserAbort;
                    IBackgroundCopyManager sCopyManager = null;
                    IBackgroundCopyJob sCopyJob = null;
                    IEnumBackgroundCopyJobs sCopyJobs = null;
                    uint sJobCount;
                    uint sFetched;

                    string sJobName = JobName();
                    bool notFound = true ;
                    try
                    {
                        sCopyManager = (IBackgroundCopyManager)new BackgroundCopyManager();
                        uint sEnumFlags = 0; // current user
                        sCopyManager.EnumJobs(sEnumFlags, out sCopyJobs);
                        sCopyJobs.GetCount(out sJobCount);
                        for (int i = 0; i < sJobCount && notFound != false; i++)
                        {
                            sCopyJobs.Next(1, out sCopyJob, out sFetched);
                            string sDisplayName = "";
                            sCopyJob.GetDisplayName(out sDisplayName);

                            if (sJobName == sDisplayName)
                            {
                                notFound = false;
                                // Ownership is taken before Cancel so the cancel applies to this
                                // user's account.
                                sCopyJob.TakeOwnership();
                                sCopyJob.Cancel();
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // Enumeration or cancel failures mark the job ErrorAbort and are rethrown
                        // wrapped; ErrorMessage is not set on this path.
                        m_status = EJobStatus.ErrorAbort;
                        string sMessage = String.Format("DownloadBITS error - user aborting job {0}", sJobName);
                        Exception ex = new Exception(sMessage, e);
                        m_log.Error(sMessage, e);
                        throw ex;
                    }
                    finally
                    {
                        // All three local COM references are released whether or not a matching
                        // job was found.
                        if (sCopyManager != null)
                        {
                            Marshal.ReleaseComObject(sCopyManager);
                            sCopyManager = null;
                        }
                        if (sCopyJobs != null)
                        {
                            Marshal.ReleaseComObject(sCopyJobs);
                            sCopyJobs = null;
                        }
                        if (sCopyJob != null)
                        {
                            Marshal.ReleaseComObject(sCopyJob);
                            sCopyJob = null;
                        }
                    }
                }
            }
        }
        #endregion
  
        #region Dispose
        /// <summary>
        /// The finalizer releases the COM references if Dispose was never called.
        /// </summary>
        ~DownloadBITS()
        {
            Dispose(false);
        }

        /// <summary>
        /// Releases the held BITS job and manager after the base cleanup; the fields are set to
        /// null so a second call skips them.
        /// </summary>
        public override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (m_copyJob != null)
            {
                Marshal.ReleaseComObject(m_copyJob);
                m_copyJob = null;
            }
            if (m_copyManager != null)
            {
                Marshal.ReleaseComObject(m_copyManager);
                m_copyManager = null;
            }
        }
        #endregion
    }
}
