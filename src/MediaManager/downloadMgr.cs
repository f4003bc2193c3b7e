/*
 * Manages a queue of file downloads on top of JobMgr, building each job as a DownloadBITS or
 * DownloadWeb object depending on m_BitsAvailable. Each new job's progress and completion
 * callbacks are hooked into the base scheduler. Add and Insert use the URL as the ID when none is
 * given and return the existing index for a duplicate ID; Retry rebuilds a job from its ID, URL
 * and path. DownloadRate and EstimateTimeRemaining derive speed and time left from a job's byte
 * counters. Load restores a saved manager or builds a fresh one, then sets the GUI context and
 * calls Restart.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;

using log4net;

namespace MediaManager
{
  [Serializable()]
  public sealed class DownloadMgr : JobMgr
  {
    /// <summary>
    /// Hides the base logger with new, so messages from this class go to a logger named for
    /// DownloadMgr.
    /// </summary>
    static readonly new ILog m_log = LogManager.GetLogger(typeof(DownloadMgr));

    /// <summary>
    /// Chooses the job type in Add and Insert: true gives DownloadBITS, false gives DownloadWeb. It
    /// is a serialized field, so a loaded manager keeps its saved value.
    /// </summary>
    private bool m_BitsAvailable;

    private event EventHandler m_jobMgrChanged;
    private event EventHandler m_jobMgrCompleted;
    /// <summary>
    /// These overrides keep delegates in this class's own fields. The base OnJobMgrChanged and
    /// OnJobMgrCompleted read through the virtual properties, so they raise these, and Save nulls
    /// them through the same properties before serializing.
    /// </summary>
    public override EventHandler JobMgrChanged
    {
      set { this.m_jobMgrChanged = value; }
      get { return m_jobMgrChanged; }
    }
    public override EventHandler JobMgrCompleted
    {
      set { this.m_jobMgrCompleted = value; }
      get { return m_jobMgrCompleted; }
    }

    /// <summary>
    /// Private, so instances come from Load. Tries to create a BackgroundCopyManager COM object,
    /// swallowing any exception, and releases the reference at once if one was obtained.
    /// </summary>
    private DownloadMgr()
    {
      IBackgroundCopyManager _clsMgr = null;
      try
      {
        _clsMgr = new BackgroundCopyManager() as IBackgroundCopyManager;
      }
      catch
      { }
      if (_clsMgr != null)
      {
        Marshal.ReleaseComObject(_clsMgr);
      }
    }

    /// <summary>
    /// Returns null if the item at idx is not an IDownload.
    /// </summary>
    public IDownload GetItem(int idx)
    {
      return Items[idx] as IDownload;
    }

    /// <summary>
    /// Unlike the base Suspend, in-progress downloads are paused rather than aborted and re-queued,
    /// and everything runs under the list lock. Completed jobs are removed from the end backwards
    /// so removals do not shift indexes still to be visited. Handlers are removed last so Restart
    /// can add them once again after Load.
    /// </summary>
    public override void Suspend()
    {
      lock (Items.SyncRoot)
      {
        for (int j = 0; j < Items.Count; j++)
        {
          if (Items[j].Status == EJobStatus.Inprogress)
          {
            Items[j].Pause();
          }
        }
        for (int j = Items.Count - 1; j >= 0; j--)
        {
          if (Items[j].Status == EJobStatus.Completed)
          {
            Items.RemoveAt(j);
          }
        }
        foreach (IJob job in Items)
        {
          job.ProgressHandler -= new JobProgressHandler(JobProgressCallback);
          job.CompleteHandler -= new JobCompleteHandler(JobCompleteCallback);
        }
      }
    }

    /// <summary>
    /// Removes both Completed and UserAbort jobs, working backwards so RemoveAt does not skip
    /// items, then calls StartTopJobs to fill the freed slots.
    /// </summary>
    public override void ClearCompleted()
    {
      if (m_log.IsInfoEnabled) m_log.Info(String.Format("ClearCompleted"));
      IDownload item;
      for (int j = Items.Count - 1; j >= 0; j--)
      {
        item = GetItem(j);
        if (item.Status == EJobStatus.Completed || item.Status == EJobStatus.UserAbort)
        {
          Items.RemoveAt(j);
        }
      }
      StartTopJobs();
    }

    public int Add(string uniqueID, string downloadUrl, string localPath)
    {
      if (uniqueID == null || uniqueID.Length < 1)
      {
        uniqueID = downloadUrl;
      }
      // An existing job with the same ID is returned as it is, and no new job is created.
      int idx = Items.FindByID(uniqueID);
      if (idx != -1)
      {
        if (m_log.IsWarnEnabled) m_log.Warn(String.Format("Add Job {0} - uniqueID already in list!", uniqueID));
        return idx;
      }
      // Create the new job
      IDownload download = null;
      if (!m_BitsAvailable)
      {
        download = new DownloadWeb(uniqueID);
      }
      else
      {
        download = new DownloadBITS(uniqueID);
      }

      if (download != null)
      {
        try
        {
          // Create runs before Items.Add, so a job whose Create throws is never listed and -1 is
          // returned.
          download.Create(uniqueID, localPath, downloadUrl, GUIContext);
          idx = Items.Add(download);
          download.ProgressHandler += new JobProgressHandler(JobProgressCallback);
          download.CompleteHandler += new JobCompleteHandler(JobCompleteCallback);
          OnJobMgrChanged(new JobEventArgs(download));
        }
        catch (Exception e)
        {
          m_log.Warn(String.Format("Add Job {0} - create job failed! {1}", uniqueID, e.Message));
          idx = -1;
        }
      }
      return idx;
    }

    /// <summary>
    /// Returns the requested idx on success, not a found position. A duplicate ID returns the
    /// existing position, and a Create that throws returns -1.
    /// </summary>
    public int Insert(int idx, string uniqueID, string downloadUrl, string localPath)
    {
      if (uniqueID == null || uniqueID.Length < 1)
      {
        uniqueID = downloadUrl;
      }
      int pos = Items.FindByID(uniqueID);
      if (pos != -1)
      {
        if (m_log.IsWarnEnabled) m_log.Warn(String.Format("Insert Job {0} - uniqueID already in list!", uniqueID));
        return pos;
      }
      // Create the new job
      IDownload download = null;
      if (!m_BitsAvailable)
      {
        download = new DownloadWeb(uniqueID);
      }
      else
      {
        download = new DownloadBITS(uniqueID);
      }
      try
      {
        if (download != null)
        {
          download.Create(uniqueID, localPath, downloadUrl, GUIContext);
          Items.Insert(idx, download);
          download.ProgressHandler += new JobProgressHandler(JobProgressCallback);
          download.CompleteHandler += new JobCompleteHandler(JobCompleteCallback);
          OnJobMgrChanged(new JobEventArgs(download));
        }
      }
      catch (Exception e)
      {
        m_log.Warn(String.Format("Insert Job {0} - create job failed! {1}", uniqueID, e.Message));
        idx = -1;
      }
      return idx;
    }

    /// <summary>
    /// Removes the job and, if it is not in progress, adds a fresh download with the same ID, URL
    /// and path at the end of the list. The new job gets the old name and the old job is disposed.
    /// Any exception makes this return false.
    /// </summary>
    public override bool Retry(int idx)
    {
      try
      {
        IDownload download = GetItem(idx);
        Items.RemoveAt(idx);
        if (download.Status != EJobStatus.Inprogress)
        {
          int newIdx = Add(download.ID, download.DownloadURL, download.LocalFilePath);
          Items[newIdx].Name = download.Name;
          download.Dispose();
          download = GetItem(newIdx);
          OnJobMgrChanged(new JobEventArgs(download));
          return true;
        }
      }
      catch
      {
      }
      return false;
    }

    /// <summary>
    /// Average bytes per second since the job started: (BytesProcessed - StartingBytes) / elapsed
    /// seconds, truncated to int. Example: 5,000,000 processed, 1,000,000 at start and 8 s elapsed
    /// give 500,000. Returns 0 for null, for jobs not in progress, or for zero elapsed time.
    /// </summary>
    public int DownloadRate(IDownload dl)
    {
      int tmpSize = 0;
      if (dl != null && dl.Status == EJobStatus.Inprogress)
      {
        TimeSpan stTime = dl.ElapsedTime;
        if (stTime.TotalSeconds > 0)
        {
          tmpSize = (int)((dl.BytesProcessed - dl.StartingBytes) / dl.ElapsedTime.TotalSeconds);
        }
      }
      return tmpSize;
    }

    public int DownloadRate(int idx)
    {
      IDownload dl = GetItem(idx);
      return DownloadRate(dl);
    }

    /// <summary>
    /// Bytes left divided by DownloadRate, truncated to whole seconds. Example: 10,000,000 total,
    /// 5,000,000 processed and 500,000 B/s give 10 s. Returns zero when the job is not in progress,
    /// its size is 0 or the rate is 0. dl.Status is read directly, so dl must be non-null.
    /// </summary>
    public TimeSpan EstimateTimeRemaining(IDownload dl)
    {
      TimeSpan time = TimeSpan.FromTicks(0);
      int rate = DownloadRate(dl);
      if (dl.Status == EJobStatus.Inprogress && dl.TotalSizeInBytes > 0 && rate > 0)
      {
        double bytesLeft = dl.TotalSizeInBytes - dl.BytesProcessed;
        time = TimeSpan.FromSeconds((int)(bytesLeft / rate));
      }
      return time;
    }

    public TimeSpan EstimateTimeRemaining(int idx)
    {
      IDownload dl = GetItem(idx);
      return EstimateTimeRemaining(dl);
    }

    //
    // Serialize stuff
    //
    new public static void Load(string fileName, ref DownloadMgr dlMgr, ISynchronizeInvoke guiContext)
    {
      // Hides JobMgr.Load so the fallback is a DownloadMgr. A missing file gives a fresh manager.
      // A file that fails to deserialize, or is not a DownloadMgr, is logged, replaced by a fresh
      // manager and deleted.
      if (m_log.IsInfoEnabled) m_log.Info(String.Format("Loading DownloadMgr {0}- start", fileName));
      dlMgr = null;
      if (!File.Exists(fileName))
      {
        dlMgr = new DownloadMgr();
        if (m_log.IsWarnEnabled) m_log.Warn(String.Format("File {0} does not exist.", fileName));
      }
      else
      {
        FileStream fs = null;
        try
        {
          fs = File.OpenRead(fileName);
          BinaryFormatter bf = new BinaryFormatter();
          dlMgr = (bf.Deserialize(fs) as DownloadMgr);
        }
        catch (Exception e)
        {
          if (m_log.IsErrorEnabled) m_log.Error(String.Format("Loading DownloadMgr {0} - exception {1}", fileName, e.Message));
        }
        finally
        {
          if (fs != null)
            fs.Close();
          if (dlMgr == null)
          {
            dlMgr = new DownloadMgr();
            if (File.Exists(fileName))
            {
              File.Delete(fileName);
              if (m_log.IsWarnEnabled) m_log.Warn(String.Format("Loading DownloadMgr {0} - deleting bad file", fileName));
            }
          }
        }
      }
      // GUIContext is not serialized, so it is set on every load. Restart then rehooks the job
      // callbacks removed by Suspend, clears completed jobs and resumes processing.
      dlMgr.GUIContext = guiContext;
      dlMgr.Restart();
      if (m_log.IsInfoEnabled) m_log.Info(String.Format("Loading DownloadMgr {0}- end", fileName));
    }

    new public static void Load(ref DownloadMgr dlMgr, ISynchronizeInvoke guiContext)
    {
      // Reads the cache-folder file named DownloadMgr.state.
      Load(SaveStateFileName(typeof(DownloadMgr)), ref dlMgr, guiContext);
    }
  }
}
