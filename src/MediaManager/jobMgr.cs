/*
 * Schedules a list of jobs, starting them in list order up to MaxActiveJobs while Active is true
 * and refilling free slots as jobs finish. Each job reports through JobProgressCallback and
 * JobCompleteCallback, which raise the JobMgrChanged and JobMgrCompleted events and reorder or
 * prune the list. Many list changes take the list's SyncRoot lock. Save clears the events, calls
 * Suspend so running work is stopped and re-queued, and binary-serializes the manager. Load
 * deserializes it or builds an empty one of the same type; GUIContext is then set, and Restart
 * rehooks callbacks and resumes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

using log4net;

namespace MediaManager
{
  [Serializable()]
  public class JobMgr
  {
    static readonly ILog m_log = LogManager.GetLogger(typeof(JobMgr));

    private event EventHandler m_jobMgrChanged;
    private event EventHandler m_jobMgrCompleted;

    private JobCollection m_jobItems;

    /// <summary>
    /// Not serialized, so it is null after Load until GUIContext is set again. CreateJob passes it
    /// to each new job.
    /// </summary>
    [NonSerialized()]
    private ISynchronizeInvoke m_delegateContext = null;
    /// <summary>
    /// Active defaults to true, and at most one job runs at a time unless MaxActiveJobs is changed.
    /// Both values are serialized with the manager.
    /// </summary>
    private bool m_activeState = true;
    private int m_maxActiveJobs = 1;


    virtual public EventHandler JobMgrChanged
    {
      set { this.m_jobMgrChanged = value; }
      get { return m_jobMgrChanged; }
    }
    virtual public EventHandler JobMgrCompleted
    {
      set { this.m_jobMgrCompleted = value; }
      get { return m_jobMgrCompleted; }
    }

    /// <summary>
    /// Combines AppConsts.CacheFolder with the type's short name plus .state, e.g.
    /// DownloadMgr.state. A null type gives null.
    /// </summary>
    public static string SaveStateFileName(System.Type typ)
    {
      string fileName = null;
      if (typ != null)
      {
        fileName = System.IO.Path.Combine(AppConsts.CacheFolder, typ.Name + ".state");
      }
      return fileName;
    }

    /// <summary>
    /// This object is used internally to keep data consistant
    /// </summary>
    public object SyncRoot
    {
      get
      {
        return m_jobItems.SyncRoot;
      }
    }

    /// <summary>
    /// Property on whether new jobs can be queued to be processed. 
    /// Still allows jobs to be added, put they wouldn't be processed
    /// until Active set to true again.
    /// </summary>
    public bool Active
    {
      get
      {
        return m_activeState;
      }
      // Setting true calls Resume, which starts waiting jobs; setting false calls Pause, which
      // pauses running ones.
      set
      {
        m_activeState = value;
        if (m_activeState == true)
          Resume();
        else
          Pause();
      }
    }

    /// <summary>
    /// List of current jobs in the Job Manager
    /// </summary>
    public JobCollection Items
    {
      get
      {
        return m_jobItems;
      }
    }

    public ISynchronizeInvoke GUIContext
    {
      get { return m_delegateContext; }
      set { m_delegateContext = value; }
    }

    public int MaxActiveJobs
    {
      get { return m_maxActiveJobs; }
      // Raising the limit while active starts more waiting jobs at once. Lowering it starts and
      // pauses nothing, so extra running jobs keep going.
      set
      {
        m_maxActiveJobs = value;
        if (Active == true)
          StartTopJobs();
      }
    }

    /// <summary>
    /// Reads the virtual property rather than the field, so a subclass that overrides JobMgrChanged
    /// has its own delegate raised. A null job in the args marks a change to the list as a whole.
    /// </summary>
    protected void OnJobMgrChanged(JobEventArgs te)
    {
      if (JobMgrChanged != null)
      {
        JobMgrChanged(this, te);
      }
    }
    protected void OnJobMgrCompleted(JobEventArgs te)
    {
      if (JobMgrCompleted != null)
      {
        JobMgrCompleted(this, te);
      }
    }
    /// <summary>
    /// Constructor
    /// </summary>
    protected JobMgr()
    {
      m_jobItems = new JobCollection();
    }

    /// <summary>
    /// Hooked to each job's ProgressHandler; forwards the job as a change.
    /// </summary>
    protected void JobProgressCallback(IJob job)
    {
      OnJobMgrChanged(new JobEventArgs(job));
    }

    /// <summary>
    /// JobMgrCompleted listeners run before the job leaves the list, so they still see it there.
    /// Then, under the lock, a Completed job is removed, a UserAbort job is removed by ID, and an
    /// ErrorAbort job moves to the end so other waiting jobs go first. StartTopJobs then fills the
    /// freed slot.
    /// </summary>
    protected void JobCompleteCallback(IJob job)
    {
      JobEventArgs ev = new JobEventArgs(job);
      OnJobMgrCompleted(ev);
      lock (Items.SyncRoot)
      {
        int pos = Items.FindByID(job.ID);
        if (pos >= 0 && Items.Count > pos)
        {
          if (Items[pos].Status == EJobStatus.Completed)
            Items.RemoveAt(pos);
          else if (Items[pos].Status == EJobStatus.UserAbort)
            Items.Remove(job.ID);
          else if (Items[pos].Status == EJobStatus.ErrorAbort)
          {
            // Move the job to the bottom of the list
            IJob tempJob = Items[pos];
            Items.Remove(tempJob.ID);
            Items.Add(job);
          }
        }
      }
      StartTopJobs();
    }

    /// <summary>
    /// Aborts the job before removing it, all under the lock. The change is reported with a null
    /// job.
    /// </summary>
    public virtual void Remove(IJob job)
    {
      lock (Items.SyncRoot)
      {
        if (m_log.IsInfoEnabled) m_log.Info(String.Format("Remove {0}-{1}", job.ID, job.Name));
        job.Abort();
        Items.Remove(job);
      }
      OnJobMgrChanged(new JobEventArgs(null));
    }

    /// <summary>
    /// DoEvents first processes pending UI messages. The lock is then held for the whole wait, so
    /// other locked list operations block until every job has finished.
    /// </summary>
    public void WaitForCompletion()
    {
      Application.DoEvents();
      lock (Items.SyncRoot)
      {
        if (m_log.IsInfoEnabled) m_log.Info(String.Format("WaitForCompletion"));
        foreach (IJob job in Items)
        {
          job.WaitForCompletion();
        }
      }
    }

    public void Clear()
    {
      // Handlers are removed before halting so a halted job's completion does not reach
      // JobCompleteCallback. Running and paused jobs get RequestHalt, others are disposed, and the
      // list is emptied either way.
      lock (Items.SyncRoot)
      {
        if (m_log.IsInfoEnabled) m_log.Info(String.Format("Clear"));
        for (int j = Items.Count - 1; j >= 0; j--)
        {
          IJob job = Items[j];
          job.ProgressHandler -= new JobProgressHandler(JobProgressCallback);
          job.CompleteHandler -= new JobCompleteHandler(JobCompleteCallback);
          if (job.Status == EJobStatus.Inprogress || job.Status == EJobStatus.Paused)
          {
            if (m_log.IsInfoEnabled) m_log.Info(String.Format("Halt job: {0}-{1} '{2}'", job.ID, job.Name, job.Status.ToString()));
            job.RequestHalt();
            continue; // Don't Dispose - let the abort occur and then remove from collection
          }
          else
          {
            if (m_log.IsInfoEnabled) m_log.Info(String.Format("Dispose job: {0}-{1} '{2}'", job.ID, job.Name, job.Status.ToString()));
            job.Dispose();
          }
        }
        Items.Clear();
      }
      OnJobMgrChanged(new JobEventArgs(null));
    }

    public void AbortAll()
    {
      // Walks backwards so RemoveAt does not shift unvisited items. Running and paused jobs are
      // aborted and stay listed; the others are disposed and removed. The second pass removes any
      // remaining job whose status is Completed.
      lock (Items.SyncRoot)
      {
        if (m_log.IsInfoEnabled) m_log.Info(String.Format("AbortAll"));
        for (int j = Items.Count - 1; j >= 0; j--)
        {
          IJob job = Items[j];
          job.ProgressHandler -= new JobProgressHandler(JobProgressCallback);
          job.CompleteHandler -= new JobCompleteHandler(JobCompleteCallback);
          if (job.Status == EJobStatus.Inprogress || job.Status == EJobStatus.Paused)
          {
            if (m_log.IsInfoEnabled) m_log.Info(String.Format("Abort job: {0}-{1} '{2}'", job.ID, job.Name, job.Status.ToString()));
            job.Abort();
            continue; // Don't Dispose - let the abort occur and then remove from collection
          }
          else
          {
            if (m_log.IsInfoEnabled) m_log.Info(String.Format("Dispose job: {0}-{1} '{2}'", job.ID, job.Name, job.Status.ToString()));
            job.Dispose();
            Items.RemoveAt(j);
          }
        }
        for (int j = Items.Count - 1; j >= 0; j--)
        {
          if (Items[j].Status == EJobStatus.Completed)
          {
            if (m_log.IsInfoEnabled)
            {
              IJob jj = Items[j] as IJob;
              m_log.Info(String.Format("Remove completed job: {0}-{1} '{2}'", jj.ID, jj.Name, jj.Status.ToString()));
            }
            Items.RemoveAt(j);
          }
        }
      }
      OnJobMgrChanged(new JobEventArgs(null));
    }

    public void Pause()
    {
      // Clearing the flag stops StartTopJobs from starting anything until Resume. Only in-progress
      // jobs are paused.
      lock (Items.SyncRoot)
      {
        if (m_log.IsInfoEnabled) m_log.Info(String.Format("Pause"));
        m_activeState = false;
        for (int j = 0; j < Items.Count; j++)
        {
          if (Items[j].Status == EJobStatus.Inprogress)
          {
            Items[j].Pause();
          }
        }
      }
      OnJobMgrChanged(new JobEventArgs(null));
    }

    public void Resume()
    {
      // Sets the flag, then starts waiting jobs up to MaxActiveJobs.
      lock (Items.SyncRoot)
      {
        if (m_log.IsInfoEnabled) m_log.Info(String.Format("Resume"));
        m_activeState = true;
        StartTopJobs();
      }
    }

    /// <summary>
    /// Prepare the object to be serialized and suspended for later resumption
    /// </summary>
    virtual public void Suspend()
    {
      // Pause runs first so no job is started while the list is rebuilt. Running and paused jobs
      // are aborted and passed to Retry, which replaces them with fresh jobs at the end; walking
      // backwards means those re-added jobs are never revisited. Handlers are removed last so
      // Restart can add exactly one set after Load.
      if (m_log.IsInfoEnabled) m_log.Info(String.Format("Suspend"));
      Pause();
      for (int j = Items.Count - 1; j >= 0; j--)
      {
        if (Items[j].Status == EJobStatus.Completed || Items[j].Status == EJobStatus.UserAbort)
        {
          Items.RemoveAt(j);
        }
        else if (Items[j].Status == EJobStatus.Inprogress || Items[j].Status == EJobStatus.Paused)
        {
          Items[j].Abort();
          Retry(j);
        }
      }
      foreach (IJob job in Items)
      {
        job.ProgressHandler -= new JobProgressHandler(JobProgressCallback);
        job.CompleteHandler -= new JobCompleteHandler(JobCompleteCallback);
      }
    }

    virtual public void ClearCompleted()
    {
      // Removes only Completed jobs; the DownloadMgr override also removes UserAbort jobs. An
      // exception during removal is logged, and the remaining items are not checked.
      if (m_log.IsInfoEnabled) m_log.Info(String.Format("ClearCompleted"));
      lock (Items.SyncRoot)
      {
        try
        {
          for (int j = Items.Count - 1; j >= 0; j--)
          {
            if (Items[j].Status == EJobStatus.Completed)
            {
              Items.RemoveAt(j);
            }
          }
        }
        catch (Exception e)
        {
          m_log.Error("Error on remove item", e);
        }
      }
      StartTopJobs();
    }

    public void Restart()
    {
      // Hooks callbacks on every job, drops completed ones and resumes. The callbacks are hooked
      // before Resume starts any job, so that job's progress and completion are seen.
      lock (Items.SyncRoot)
      {
        if (m_log.IsInfoEnabled) m_log.Info(String.Format("Restart"));
        foreach (IJob job in Items)
        {
          job.ProgressHandler += new JobProgressHandler(JobProgressCallback);
          job.CompleteHandler += new JobCompleteHandler(JobCompleteCallback);
        }
        ClearCompleted();
        Resume();
      }
    }

    /// <summary>
    /// Get the Top Job in the list - used to get stats for work in progress
    /// </summary>
    public IJob GetTopJob()
    {
      // Returns the first job that is waiting, paused or running. If there is none, Items[0] is
      // returned whatever its status.
      for (int j = 0; j < Items.Count; j++)
      {
        if (Items[j].Status == EJobStatus.NotStarted || Items[j].Status == EJobStatus.Paused)
        {
          return Items[j];
        }
        else if (Items[j].Status == EJobStatus.Inprogress)
        {
          return Items[j];
        }
      }
      return Items[0];
    }

    /// <summary>
    /// Look through the list and begin processing any jobs that are waiting.
    /// </summary>
    public void StartTopJobs()
    {
      // Walks jobs in list order: waiting and paused ones are started, running and completed ones
      // are only counted, and it returns once the count reaches MaxActiveJobs. Example:
      // MaxActiveJobs 2 and statuses Inprogress, NotStarted, NotStarted start only the second job.
      // Nothing starts while Active is false.
      if (m_log.IsInfoEnabled) m_log.Info(String.Format("Start Top Job"));
      if (Active != true)
        return;
      int activeCount = 0;
      for (int j = 0; j < Items.Count; j++)
      {
        if (Items[j].Status == EJobStatus.NotStarted || Items[j].Status == EJobStatus.Paused)
        {
          // A job that ends at once leaves the list from its own thread, so it is held here.
          IJob job = Items[j];
          if (m_log.IsInfoEnabled) m_log.Info(String.Format("Start Job {0}-{1}", job.ID, job.Name));
          job.UseThreadPool = false;
          job.Start();
          OnJobMgrChanged(new JobEventArgs(job));
          if (++activeCount >= MaxActiveJobs)
            return;
        }
        // A completed job still listed has not had its completion handled yet (the listeners
        // run first), so it keeps its place among the active ones until it leaves the list.
        else if (Items[j].Status == EJobStatus.Inprogress || Items[j].Status == EJobStatus.Completed)
        {
          if (++activeCount >= MaxActiveJobs)
            return;
        }
      }
      // Reached only when fewer than MaxActiveJobs slots were filled; reports a list-wide change.
      OnJobMgrChanged(new JobEventArgs(null));
    }

    /// <summary>
    /// Check all of the jobs and report whether every one of them has ended with an error.
    /// </summary>
    public bool AllJobsFailedWithError()
    {
      // Any job that is waiting, running, completed, user-aborted or paused makes the answer
      // false. An empty list gives true.
      for (int j = 0; j < Items.Count; j++)
      {
        if (Items[j].Status == EJobStatus.NotStarted ||
            Items[j].Status == EJobStatus.Inprogress ||
            Items[j].Status == EJobStatus.Completed ||
            Items[j].Status == EJobStatus.UserAbort ||
            Items[j].Status == EJobStatus.Paused)
        {
          return false;
        }
        if (m_log.IsInfoEnabled) m_log.Info(String.Format("Job failed {0}-{1} {2}", Items[j].ID, Items[j].Name, Items[j].Status));
      }
      if (m_log.IsInfoEnabled) m_log.Info(String.Format("All jobs have failed with error. in {0}", this.GetType().ToString()));
      return true;
    }

    virtual public bool Retry(int idx)
    {
      // The job is taken out first. If it is not in progress, a new job with the same ID is added
      // at the end (so Add finds no duplicate), the old name is copied to it, and the old job is
      // disposed. Returns false for an in-progress job.
      IJob job = Items[idx];
      Items.RemoveAt(idx);
      if (job.Status != EJobStatus.Inprogress)
      {
        int newIdx = Add(job.ID);
        Items[newIdx].Name = job.Name;
        job.Dispose();
        job = Items[newIdx];
        OnJobMgrChanged(new JobEventArgs(job));
        return true;
      }
      return false;
    }

    public void RetryAllJobs()
    {
      lock (Items.SyncRoot)
      {
        // Walks backwards so jobs that Retry re-adds at the end are not retried again.
        // StartTopJobs runs after the lock is released.
        if (m_log.IsInfoEnabled) m_log.Info(String.Format("retry all errored jobs"));
        for (int j = Items.Count - 1; j >= 0; j--)
        {
          if (Items[j].Status == EJobStatus.ErrorAbort)
          {
            Retry(j);
          }
        }
      }
      StartTopJobs();
    }

    //
    // Common Helper-methods
    //
    protected IJob CreateJob(string uniqueID)
    {
      // Makes a JobBase bound to the current GUIContext with both callbacks hooked, so Add and
      // Insert do not hook them themselves.
      IJob job = null;
      // Create the new job
      job = new JobBase(uniqueID, GUIContext);
      if (job != null)
      {
        job.ProgressHandler += new JobProgressHandler(JobProgressCallback);
        job.CompleteHandler += new JobCompleteHandler(JobCompleteCallback);
      }
      return job;
    }

    public int Add(string uniqueID)
    {
      if (m_log.IsInfoEnabled) m_log.Info(String.Format("Add Job {0}", uniqueID));
      // A duplicate ID returns the existing index and creates nothing.
      int idx = Items.FindByID(uniqueID);
      if (idx != -1)
      {
        if (m_log.IsWarnEnabled) m_log.Warn(String.Format("Add Job {0} - uniqueID already in list!", uniqueID));
        return idx;
      }
      IJob job = CreateJob(uniqueID);
      if (job != null)
      {
        idx = Items.Add(job);
        OnJobMgrChanged(new JobEventArgs(job));
      }
      else
      {
        if (m_log.IsWarnEnabled) m_log.Warn(String.Format("Add Job {0} - create job failed!", uniqueID));
      }
      return idx;
    }

    public int Insert(int idx, string uniqueID)
    {
      if (m_log.IsInfoEnabled) m_log.Info(String.Format("Insert Job {0} at {1}", uniqueID, idx));
      int pos = Items.FindByID(uniqueID);
      if (pos != -1)
      {
        if (m_log.IsWarnEnabled) m_log.Warn(String.Format("Insert Job {0} - uniqueID already in list!", uniqueID));
        return pos;
      }
      IJob job = CreateJob(uniqueID);
      if (job != null)
      {
        // Returns the index reported by Items.Insert.
        idx = Items.Insert(idx, job);
        OnJobMgrChanged(new JobEventArgs(job));
      }
      else
      {
        if (m_log.IsWarnEnabled) m_log.Warn(String.Format("Insert Job {0} - create job failed!", uniqueID));
      }
      return idx;
    }

    public void Start(int idx)
    {
      // Moves the job to the front and starts it directly, regardless of Active and MaxActiveJobs.
      // This log line reads Items[idx] before the lock is taken.
      if (m_log.IsInfoEnabled) m_log.Info(String.Format("Starting Job {0}-{1}", Items[idx].ID, Items[idx].Name));
      lock (Items.SyncRoot)
      {
        if (idx > 0)
        {
          IJob job = Items[idx];
          Items.RemoveAt(idx);
          Items.Insert(0, job);
        }
        Items[0].Start();
      }
    }
    public bool Promote(int idx)
    {
      // Swaps the job with the one above it; idx must be below Count. A running job is paused
      // first. StartTopJobs is not called, so nothing is restarted here.
      if (idx > 0)
      {
        lock (Items.SyncRoot)
        {
          if (m_log.IsInfoEnabled) m_log.Info(String.Format("Promote {0}-{1}", Items[idx].ID, Items[idx].Name));
          IJob job = Items[idx];
          if (Items[idx].Status == EJobStatus.Inprogress)
            Items[idx].Pause();
          // the two jobs change places in the list: taken out, a job would be disposed (cancelled)
          Items[idx] = Items[idx - 1];
          Items[idx - 1] = job;
          OnJobMgrChanged(new JobEventArgs(job));
        }
        return true;
      }
      return false;
    }

    public bool Demote(int idx)
    {
      // Swaps the job with the one below it; idx must be 0 or more. A running job is paused first,
      // as in Promote.
      if (idx < Items.Count - 1)
      {
        lock (Items.SyncRoot)
        {
          if (m_log.IsInfoEnabled) m_log.Info(String.Format("Demote {0}-{1}", Items[idx].ID, Items[idx].Name));
          IJob job = Items[idx];
          if (Items[idx].Status == EJobStatus.Inprogress)
            Items[idx].Pause();
          Items[idx] = Items[idx + 1];
          Items[idx + 1] = job;
          OnJobMgrChanged(new JobEventArgs(job));
        }
        return true;
      }
      return false;
    }

    //
    //	Serialize & Deserialize
    //
    public static void Save(string fileName, JobMgr jobMgr)
    {
      if (m_log.IsInfoEnabled) m_log.Info(String.Format("Saving JobMgr {0}- start", fileName));
      // Events are cleared so subscribers are not serialized with the manager, and they stay null
      // after saving. Suspend then aborts and re-queues running jobs.
      jobMgr.JobMgrChanged = null;
      jobMgr.JobMgrCompleted = null;
      jobMgr.Suspend();
      FileStream fs = null;
      BinaryFormatter bf = new BinaryFormatter();
      try
      {
        string dir = Path.GetDirectoryName(fileName);
        // Creates the target folder if it does not exist yet.
        if (dir != null && Directory.Exists(dir) == false)
          Directory.CreateDirectory(dir);
        fs = File.Create(fileName);
        bf.Serialize(fs, jobMgr);
      }
      catch (Exception e)
      {
        if (m_log.IsErrorEnabled) m_log.Error(String.Format("Saving JobMgr {0} - exception {1}", fileName, e.Message));
        // After logging, the exception is passed on to the caller.
        throw e;
      }
      finally
      {
        if (fs != null)
          fs.Close();
      }
      if (m_log.IsInfoEnabled) m_log.Info(String.Format("Saving JobMgr {0} - end", fileName));
    }

    public static void Load(string fileName, ref JobMgr jobMgr, ISynchronizeInvoke guiContext)
    {
      if (m_log.IsInfoEnabled) m_log.Info(String.Format("Loading JobMgr {0}- start", fileName));
      // Remembers the concrete type of the passed manager so the fallback is the same class; a
      // null manager means JobMgr.
      System.Type mgrType = (jobMgr != null) ? jobMgr.GetType() : typeof(JobMgr);
      jobMgr = null;
      FileStream fs = null;
      try
      {
        // A missing file also throws here and ends up in the fallback.
        fs = File.OpenRead(fileName);
        BinaryFormatter bf = new BinaryFormatter();
        jobMgr = (bf.Deserialize(fs) as JobMgr);
      }
      catch (Exception e)
      {
        if (m_log.IsErrorEnabled) m_log.Error(String.Format("Loading JobMgr {0} - exception {1}", fileName, e.Message));
      }
      finally
      {
        if (fs != null)
          fs.Close();
        if (jobMgr == null)
        {
          // nonPublic true is needed because the constructors are protected or private.
          jobMgr = (JobMgr)Activator.CreateInstance(mgrType, true);
          if (File.Exists(fileName))
          {
            // Deleting the unreadable file lets the next Load start from an empty manager instead
            // of failing again.
            File.Delete(fileName);
            if (m_log.IsWarnEnabled) m_log.Warn(String.Format("Loading JobMgr {0} - deleting bad file", fileName));
          }
        }

      }
      // Unlike DownloadMgr.Load, Restart is not called here, so job callbacks stay unhooked until
      // the caller calls it.
      jobMgr.GUIContext = guiContext;
      if (m_log.IsInfoEnabled) m_log.Info(String.Format("Loading JobMgr {0}- end", fileName));
    }

    public static void Load(ref JobMgr jobMgr, ISynchronizeInvoke guiContext)
    {
      // jobMgr must be non-null, because its runtime type picks the file name.
      Load(SaveStateFileName(jobMgr.GetType()), ref jobMgr, guiContext);
    }
    public static void Save(JobMgr jobMgr)
    {
      // Saves to the cache-folder file named after the manager's runtime type.
      Save(SaveStateFileName(jobMgr.GetType()), jobMgr);
    }
  }
}
