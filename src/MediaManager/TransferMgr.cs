/*
 * Keeps the list of file transfer jobs, creates each job with the transfer kind that suits its
 * paths, and saves and restores that list between sessions. Add and Insert derive a job ID when
 * none is given, refuse duplicates by ID, build the job through CreateJob and then raise the
 * changed event. Retry swaps a job that is not running for a fresh one under the same ID at the
 * end of the list. Rate and EstimateTimeRemaining give live figures for running or paused jobs,
 * and Load rebuilds the manager from a binary file, falling back to an empty one.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters.Binary;
using log4net;
using MediaManager;
using MediaManager.Transfer;
using MediaManager.GUI;

namespace MediaManager
{
  /// <summary>
  /// The Transfer Manager manages copy operations for Media Manager.
  /// </summary>
  
  [Serializable]
	public sealed class TransferMgr : JobMgr
	{
    static readonly ILog m_log = LogManager.GetLogger(typeof(TransferMgr));

    /// <summary>
    /// Constructs a new TransferMgr object.
    /// </summary>
    /// <remarks>
    /// This constructor is for internal use, use TransferMgr.Load()
    /// </remarks>
		private TransferMgr()
		{
		}

    /// <summary>
    /// Gets an ITransfer object at the specified index.
    /// </summary>
    /// <param name="idx">The ITransfer object index.</param>
    /// <returns>An ITransfer object or null</returns>
    public ITransfer GetItem(int idx)
    {
      // Returns null when the item at that index is not an ITransfer.
      return Items[idx] as ITransfer;
    }

    /// <summary>
    /// Gets an ITransfer object that has the specifed source path.
    /// </summary>
    /// <param name="srcPath">The transfer source attribute.</param>
    /// <returns>An ITransfer object or null if None are found.</returns>
    public ITransfer FindBySource(string srcPath)
    {
      // search backwards for same source
      // we want the most recent, not the oldest
      for (int idx = Items.Count - 1; idx >= 0; idx--)
      {
        ITransfer newTransfer = (ITransfer)Items[idx];

        // Jobs with no source path are skipped, and the comparison ignores case, so paths that
        // differ only in case match.
        if (string.IsNullOrEmpty(newTransfer.SourceFilePath) == false
          && newTransfer.SourceFilePath.Equals(srcPath, StringComparison.OrdinalIgnoreCase))
        {
          return newTransfer;
        }
      }

      return null; // none found 
    }

    /// <summary>
    /// this creates the ITransfer object and registers event handlers.
    /// </summary>
    private ITransfer CreateJob(string uniqueID, string srcPath, string dstPath)
    {
      if (m_log.IsInfoEnabled)
          m_log.InfoFormat("Create {0} '{1}' '{2}'", uniqueID, srcPath, dstPath);

      bool success;

      ITransfer transfer;
      // A portable-device transfer is used only when the current device is a MobilePortableDevice
      // and the source or destination lies under its root path, compared without case; every other
      // case gets a TransferBase.
      if ((MainForm.CurrentDevice as MobilePortableDevice) != null)
      {
        MobilePortableDevice device = (MobilePortableDevice)MainForm.CurrentDevice;
        if (srcPath.StartsWith(device.RootPath, StringComparison.OrdinalIgnoreCase)
          || dstPath.StartsWith(device.RootPath, StringComparison.OrdinalIgnoreCase))
        {
          transfer = new TransferPortableDevice(uniqueID, this.GUIContext);
        }
        else
        {
          transfer = new TransferBase(uniqueID, this.GUIContext);
        }
      }
      else
      {
        transfer = new TransferBase(uniqueID, this.GUIContext);
      }

      // The job object is returned even when Create fails, but only successful jobs get the
      // manager's progress and completion callbacks.
      success = transfer.Create(uniqueID, srcPath, dstPath, this.GUIContext);
      if (!success)
      {
        string txt = string.Format(ResourceMgr.Main.Localized("UnableToTransfer_0_From_1"), srcPath, dstPath);
        if (m_log.IsErrorEnabled)
            m_log.Error(txt);
      }
      else
      {
        transfer.ProgressHandler += new JobProgressHandler(this.JobProgressCallback);
        transfer.CompleteHandler += new JobCompleteHandler(this.JobCompleteCallback);
      }

      return transfer;
    }

    /// <summary>
    /// This adds a new transfer job.
    /// </summary>
    public int Add(string uniqueID, string srcPath, string destPath)
    {
      if (m_log.IsInfoEnabled)
          m_log.InfoFormat("Add {0} '{1}' '{2}'", uniqueID, srcPath, destPath);

      // A null or empty ID becomes the source and destination joined by a space, so the same pair
      // always maps to the same ID and a repeated Add finds the existing job.
      if (uniqueID == null || uniqueID.Length < 1)
      {
        string id = srcPath + " " + destPath;
        uniqueID = id;
      }

      // dont add if its already in the Items container
      int i = Items.FindByID(uniqueID);
      // A duplicate returns the existing job's index without creating a second job or raising the
      // changed event.
      if (i != -1)
      {
        if (m_log.IsWarnEnabled)
            m_log.WarnFormat("Add {0} - uniqueID already in list!", uniqueID);
        return i;
      }

      ITransfer tc = CreateJob(uniqueID, srcPath, destPath);
      if (tc != null)
      {
        // The changed event is raised only after the job is in Items, so handlers can already find
        // it there.
        i = Items.Add(tc);
        OnJobMgrChanged(new JobEventArgs(tc));
      }

      return i;
    }

    /// <summary>
    /// Works like Add but places the new job at idx, and returns the index that Items.Insert
    /// reports, or the existing index for a duplicate.
    /// </summary>
    public int Insert(int idx, string uniqueID, string srcPath, string destPath)
    {
      if (m_log.IsInfoEnabled)
        m_log.InfoFormat("Insert {0} at {1} '{2}' '{3}'", uniqueID, idx, srcPath, destPath);
      
      if (uniqueID == null || uniqueID.Length < 1)
      {
        string id = srcPath + " " + destPath;
        uniqueID = id;
      }

      // dont add if its already in the Items container
      int i = Items.FindByID(uniqueID);
      if (i != -1)
      {
        if (m_log.IsWarnEnabled)
            m_log.WarnFormat("Insert {0} - uniqueID already in list!", uniqueID);
        return i;
      }

      ITransfer tc = CreateJob(uniqueID, srcPath, destPath);
      if (tc != null)
      {
        idx = Items.Insert(idx, tc);
        OnJobMgrChanged(new JobEventArgs(tc));
      }

      return idx;
    }

    public override bool Retry(int idx)
    {
      ITransfer oldTransfer = null;

      try
      {
        oldTransfer = this.GetItem(idx);
        // The old job is removed first so that Add below does not find its ID and treat the retry
        // as a duplicate.
        Items.RemoveAt(idx);

        if (oldTransfer.Status != EJobStatus.Inprogress)
        {
          // The replacement is appended at the end with the old ID, paths and name, and the old
          // job is disposed; exceptions such as a bad index are logged and reported as false.
          int newIdx = this.Add(oldTransfer.ID, oldTransfer.SourceFilePath, oldTransfer.DestinationFilePath);

          Items[newIdx].Name = oldTransfer.Name;
          oldTransfer.Dispose();
          oldTransfer = null;

          oldTransfer = this.GetItem(newIdx);
          this.OnJobMgrChanged(new JobEventArgs(oldTransfer));
          return true;
        }

      }
      catch (Exception ex)
      {
        m_log.Warn(ex.Message);
      }

      return false;
    }

    /// <summary>
    /// Gets the byte rate (bytes per second) of a transfer job.
    /// </summary>
    public static int Rate(ITransfer tc)
    {
      int rate = 0;

      if (tc == null)
      {
        return rate;
      }

      if (m_log.IsInfoEnabled)
        m_log.InfoFormat("Rate {0}-{1}", tc.ID, tc.Name);

      if (tc.Status == EJobStatus.Inprogress || tc.Status == EJobStatus.Paused)
      {
        if (tc.ElapsedTime.TotalSeconds > 0)
        {
          // For example, 10,000,000 bytes after 20 seconds gives 500,000 bytes per second; jobs in
          // other states, or with no elapsed time, report 0.
          rate = (int)(tc.BytesProcessed / tc.ElapsedTime.TotalSeconds);
        }
      }

      return rate;
    }

    public int Rate(int idx)
    {
      return Rate(this.Items[idx] as ITransfer);
    }

    /// <summary>
    /// Gets the timespan remaining of a transfer job.
    /// </summary>
    public static TimeSpan EstimateTimeRemaining(ITransfer tc)
    {
      TimeSpan timeRemaining = TimeSpan.FromTicks(0);

      if (tc == null)
      {
        return timeRemaining;
      }

      if (m_log.IsInfoEnabled)
        m_log.InfoFormat("EstimateTimeRemaining {0}-{1}", tc.ID, tc.Name);

      if (tc.Status == EJobStatus.Inprogress || tc.Status == EJobStatus.Paused)
      {
        int rate = Rate(tc);
        if (rate > 0)
        {
          double remaining = tc.TotalSizeInBytes - tc.BytesProcessed;
          // With 30,000,000 bytes in total, 10,000,000 done and 500,000 per second, 40 seconds
          // remain.
          timeRemaining = TimeSpan.FromSeconds((int)(remaining / rate));
        }
        else
        { // use progress percentage
          // Without a byte rate the total time is projected from the percentage: 20 seconds
          // elapsed at 25 percent gives 80 seconds in total, minus the 20 elapsed, so 60 seconds
          // remain.
          timeRemaining = TimeSpan.FromSeconds((int)(tc.ElapsedTime.TotalSeconds * 100d / tc.ProgressPercentage) - (int)tc.ElapsedTime.TotalSeconds);
        }
      }

      return timeRemaining;
    }

    /// <summary>
    /// Gets the timespan remaining of a transfer job.
    /// </summary>
    public TimeSpan EstimateTimeRemaining(int idx)
    {
      return EstimateTimeRemaining(Items[idx] as ITransfer);
    }

		//==================== Persistence ===============================
    /// <summary>
    /// Loads a TransferMgr from a file
    /// </summary>
    /// <param name="fileName">The file from which to load the TransferMgr.</param>
    /// <param name="transferMgr">[out] The TransferMgr.</param>
		public static void Load(string fileName, ref TransferMgr transferMgr, ISynchronizeInvoke guiContext)
		{
      if (m_log.IsInfoEnabled)
        m_log.InfoFormat("Loading TransferMgr {0}- start", fileName);
      
      // Every path leaves a non-null manager: a missing file gives an empty one, and a file that
      // cannot be read or does not hold a TransferMgr is deleted and replaced by an empty one.
      transferMgr = null;
      if (!File.Exists(fileName))
      {
        transferMgr = new TransferMgr();
        if (m_log.IsWarnEnabled)
          m_log.WarnFormat("File {0} does not exist.", fileName);
      }
      else
      {
        FileStream fs = null;
        try
        {
          fs = File.OpenRead(fileName);
          BinaryFormatter formatter = new BinaryFormatter();
          transferMgr = formatter.Deserialize(fs) as TransferMgr;
        }
        catch (Exception ex)
        {
          if (m_log.IsErrorEnabled)
            m_log.ErrorFormat("Loading TransferMgr {0} - exception {1}", fileName, ex.Message);
        }
        finally
        {
          if (fs != null)
            fs.Close();

          if (transferMgr == null)
          {
            transferMgr = new TransferMgr();
            if (File.Exists(fileName))
            {
              File.Delete(fileName);
              if (m_log.IsWarnEnabled)
                m_log.WarnFormat("Loading TransferMgr {0} - deleting bad file", fileName);
            }
          }
        }
        
      }

      // The GUI context and Restart are applied after loading, to a read, new or replacement
      // manager alike.
      transferMgr.GUIContext = guiContext;
      transferMgr.Restart();

      if (m_log.IsInfoEnabled)
        m_log.InfoFormat("Loading TransferMgr {0}- end", fileName);
		}

    /// <summary>
    /// Loads a TransferMgr from a file in the users application data folder.
    /// </summary>
    /// <param name="transferMgr">[out] The TransferMgr.</param>
    public static void Load(ref TransferMgr transferMgr, ISynchronizeInvoke guiContext)
    {
      Load(SaveStateFileName(typeof(TransferMgr)), ref transferMgr, guiContext);
    }

    //==================== Events ===============================

    private event EventHandler m_jobMgrChanged;

    private event EventHandler m_jobMgrCompleted;

    /// <summary>
    /// The base class events are exposed as properties backed by these private events, so assigning
    /// a value replaces the whole handler list rather than adding to it.
    /// </summary>
    public override EventHandler JobMgrChanged
    {
      get { return m_jobMgrChanged; }
      set { m_jobMgrChanged = value; }
    }

    public override EventHandler JobMgrCompleted
    {
      get { return m_jobMgrCompleted; }
      set { m_jobMgrCompleted = value; }
    }

  }
}
