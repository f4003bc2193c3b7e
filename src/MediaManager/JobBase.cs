/*
 * Runs one unit of work on a background thread, either a thread-pool work item or a dedicated
 * thread, and reports progress and completion to handler delegates. When an ISynchronizeInvoke
 * context is set, those handlers are marshalled onto its thread. Start queues or creates the
 * thread, which runs Process: PreProcess, then DoProcess under Inprogress status, then PostProcess
 * and the complete handler. Two manual-reset events coordinate the threads: m_running is the pause
 * gate checked in ProgressUpdate, and m_allDone marks the end of the work. m_status drives every
 * loop and decides which handlers fire.
 */
using System;
using System.ComponentModel;
using System.Threading;
using MediaManager.GUI;

namespace MediaManager
{
  /// <summary>
  /// Only the name, ID, status, progress, timing and thread settings are serialized. The threads,
  /// events, handlers and UI context are NonSerialized, so they come back null after
  /// deserialization; members therefore check m_running, m_allDone and m_thread for null before
  /// use.
  /// </summary>
  [Serializable]
  [DefaultProperty("Name")] 
  public class JobBase : IJob
  {
    [NonSerialized]
    protected System.Threading.Thread m_thread;
    [NonSerialized]
    protected bool m_threadQueued = false; // QueueUserWorkItem
    [NonSerialized]
    protected System.Threading.ManualResetEvent m_allDone; // Post Process - indicates worker thread is done.
    [NonSerialized]
    protected System.Threading.ManualResetEvent m_running; // DoProcess is running
    [NonSerialized]
    protected JobProgressHandler m_progressHandler;
    [NonSerialized]
    protected JobCompleteHandler m_completeHandler;
    [NonSerialized]
    protected IAsyncResult m_progressHandlerResult;
    [NonSerialized]
    protected IAsyncResult m_completeHandlerResult;
    string m_name = String.Empty;
    private string m_uniqueID;
    protected EJobStatus m_status;
    protected float m_progressPercentage;
    protected System.Threading.ThreadPriority m_priority = System.Threading.ThreadPriority.Normal;
    protected System.Threading.ApartmentState m_apartmentState = System.Threading.ApartmentState.MTA;
    [NonSerialized]
    private System.ComponentModel.ISynchronizeInvoke m_delegateContext;
    /// <summary>
    /// Reset when Process begins and moved forward by Start on resume, so ElapsedTime leaves out
    /// the paused span.
    /// </summary>
    protected System.DateTime m_startTime = System.DateTime.Now;
    [NonSerialized]
    protected System.DateTime m_lastProgress = System.DateTime.MinValue;
    /// <summary>
    /// Minimum interval between progress callbacks; the default is half a second.
    /// </summary>
    System.TimeSpan m_progressTime = System.TimeSpan.FromSeconds(0.5); // seconds
    protected string m_errorMessage = "";
    protected bool m_useThreadPool = true;

    public JobBase()
    {
    }

    public JobBase(string id)
    {
        m_uniqueID = id;
    }

    public JobBase(string id, System.ComponentModel.ISynchronizeInvoke delegateContext)
    {
        m_uniqueID = id;
        m_delegateContext = delegateContext;
    }

    #region Properties
    [ReadOnly(true)]
    [Browsable(false)]
    [Category("Info")]
    [Description("Name of this job")]
    public string Name
    {
      get
      {
        return m_name;
      }
      set
      {
          lock (this)
          {
              m_name = value;
          }
      }
    }

    [Browsable(false)]
    public string ID
    {
      get
      {
          lock (this)
          {
              return m_uniqueID;
          }
      }
      set
      {
        lock (this)
        {
          m_uniqueID = value;
        }
      }
    }

    [Browsable(false)]
    public JobProgressHandler ProgressHandler
    {
      get
      {
        return m_progressHandler;
      }
      set
      {
        m_progressHandler = value;
      }
    }

    [Browsable(false)]
    public JobCompleteHandler CompleteHandler
    {
      get
      {
        return m_completeHandler;
      }
      set
      {
        m_completeHandler = value;
      }
    }

    [Browsable(false)]
    public virtual float ProgressPercentage
    {
      get
      {
          return m_progressPercentage;
      }
      set
      {
          lock (this)
          {
              // Clamped to the range 0..100: a value of 150 is stored as 100, and -5 is stored as
              // 0.
              m_progressPercentage = Math.Max(0, Math.Min(100, value));
          }
      }
    }

    [Browsable(false)]
    public System.TimeSpan ElapsedTime
    {
      get
      {
          return System.DateTime.Now - m_startTime;
      }
    }

    public virtual System.TimeSpan ProgressTime
    {
        get
        {
            return m_progressTime;
        }
        set
        {
            lock (this)
            {
                m_progressTime = value;
            }
        }
    }

    public virtual string ProgressMessage
    {
      get
      {
        return "";
      }
    }

    [Browsable(false)]
    public EJobStatus Status
    {
      get
      {
          lock (this)
          {
              return m_status;
          }
      }
    }

    public bool Processing
    {
      get
      {
          // True for any status other than the three terminal ones, so NotStarted and Paused also
          // count as processing.
          if (m_status == EJobStatus.ErrorAbort ||
              m_status == EJobStatus.Completed ||
              m_status == EJobStatus.UserAbort)
              return false;
          else
              return true;
      }
    }

    [Browsable(false)]
    public string ErrorMessage
    {
      get
      {
        return m_errorMessage;
      }
      set
      {
          lock (this)
          {
              m_errorMessage = value;
              // Assigning any message, even an empty one, marks the job ErrorAbort and releases
              // threads waiting on m_allDone. Subclasses report failure this way: they set the
              // message and return, and their loops stop because Processing becomes false.
              m_status = EJobStatus.ErrorAbort;

              if (null != m_allDone)
              {
                  m_allDone.Set();
              }
          }
          }
    }

    /// <summary>
    /// Binds the ID and UI context after parameterless construction; this base version always
    /// returns true.
    /// </summary>
    public virtual bool Create(string uniqueID, System.ComponentModel.ISynchronizeInvoke delegateContext)
    {
      m_uniqueID = uniqueID;
      m_delegateContext = delegateContext;
      return true;
    }

    /// <summary>
    /// Blocking call: Invoke runs the delegate on the context's thread and returns its result.
    /// Throws when no context is set.
    /// </summary>
    public object DoUIInvoke(Delegate uiDelegate, params object[] args)
    {
        if (m_delegateContext != null)
        {
            return m_delegateContext.Invoke(uiDelegate, args);
        }
        else
        {
            throw new Exception("No GUI delegate Context!");
        }
    }

    #endregion

    /// <summary>
    /// With a UI context, the handler is posted with BeginInvoke so the worker never waits on the
    /// UI; without one, it runs on the worker thread. Only a ThreadInterruptedException repeats the
    /// loop, after a 50 ms sleep. A NullReferenceException is logged and dropped, and any other
    /// exception is logged and rethrown.
    /// </summary>
    protected void RunProgressHandler(IJob job)
    {
        bool bDone = false;

        while (!bDone)
        {
            try
            {
                if (m_delegateContext != null && null != this.ProgressHandler)
                {
                    m_progressHandlerResult = m_delegateContext.BeginInvoke(this.ProgressHandler, new object[] { job });
                    bDone = true;
                }
                else if (null != ProgressHandler)
                {
                    ProgressHandler(job);
                    bDone = true;
                }
                else
                {
                    bDone = true;
                }
            }
            catch (ThreadInterruptedException interrupt)
            {
                // just this job cancelled - ignore this signal
                Thread.Sleep(50);
            }
            catch (Exception e)
            {
                m_log.ErrorFormat("RunProgressHandler {0} {1}", job.ID, e.Message);
                if (null != e.InnerException)
                {
                    m_log.Error(e.InnerException.Message);
                }
                if (e is NullReferenceException)
                {
                    // ignore null reference exception
                    bDone = true;
                }
                else
                {
                    throw e;
                }
            }
          }
      }

    /// <summary>
    /// Unlike progress, completion uses blocking Invoke, so the handler has finished before Process
    /// returns. When there is no context, or the caller is already on the context's thread
    /// (InvokeRequired false), the handler is called directly.
    /// </summary>
    protected void RunCompleteHandler(IJob job)
    {
        bool bDone = false;

        while (!bDone)
        {
            try
            {
                if ((null != m_delegateContext && null != this.CompleteHandler) &&
                    m_delegateContext.InvokeRequired)
                {
                    // wait for the complete handler to complete
                    m_delegateContext.Invoke(this.CompleteHandler, new object[] { job });
                    bDone = true;
                }
                else if (null != CompleteHandler)
                {
                    CompleteHandler(job);
                    bDone = true;
                }
                else
                {
                    bDone = true;
                }
            }
            catch (ThreadInterruptedException interrupt)
            {
                // just this job cancelled - ignore this signal
                Thread.Sleep(50);
            }
            catch (Exception e)
            {
                m_log.ErrorFormat("RunCompleteHandler {0} {1}", job.ID, e.Message);
                if (null != e.InnerException)
                {
                    m_log.Error(e.InnerException.Message);
                }
                if (e is NullReferenceException)
                {
                    // ignore null reference exception
                    bDone = true;
                }
                else
                {
                    throw e;
                }
            }
        }
    }

    // this is called from the encoder thread so that the gui is not locked up
    public void ProgressUpdate()
    {
        // Blocks here while paused, so a subclass work loop stops at its next progress call. After
        // that, a terminal status returns without a callback; otherwise the status becomes
        // Inprogress, which also moves a resumed Paused job back to Inprogress.
        WaitForResume();

        if (Status != EJobStatus.Completed && 
            Status != EJobStatus.ErrorAbort &&
            Status != EJobStatus.UserAbort)
            m_status = EJobStatus.Inprogress;
        else
            return;

        // With the 0.5 s default, calls made every 0.1 s fire the handler about once per half
        // second. Reaching 100 percent always fires, so the final value is delivered.
        if (System.DateTime.Now - m_lastProgress > ProgressTime ||
            m_progressPercentage >= 100)
        {
            m_lastProgress = System.DateTime.Now;
            RunProgressHandler(this);
        }
    }

    public virtual void PreProcess()
    {
        // do nothing
    }

    /// <summary>
    /// Default work loop: it runs until something else moves the status out of Inprogress and
    /// Paused, such as RequestHalt or the ErrorMessage setter. Subclasses replace it with real
    /// work.
    /// </summary>
    public virtual void DoProcess()
    {
        while (Status == EJobStatus.Inprogress || Status == EJobStatus.Paused)
        {
            // spin
            ProgressUpdate();
        }
    }

    /// <summary>
    /// In Process this runs after the final wait. A job that was not aborted ends Completed at 100
    /// percent.
    /// </summary>
    public virtual void PostProcess()
    {
        if (null != m_allDone)
        {
            m_allDone.Set();
        }

        if (Status != EJobStatus.ErrorAbort &&
            Status != EJobStatus.UserAbort)
        {
            m_status = EJobStatus.Completed;
            m_progressPercentage = 100;
        }
    }

    protected void Process()
    {
        PreProcess();

        // PreProcess may already have set ErrorMessage, or Abort may have set UserAbort before the
        // thread ran. DoProcess is then skipped, but PostProcess and the complete handler still
        // run so listeners learn the outcome.
        if (Status == EJobStatus.ErrorAbort ||
            Status == EJobStatus.UserAbort)
        {
            PostProcess();
            RunCompleteHandler(this);
            return;
        }

        m_status = EJobStatus.Inprogress;

        // For ThreadPool-queued jobs, m_allDone and m_running must be reconstructed
        // (when necessary) in Process() rather than in Start().  If the
        // construction is deferred until Start(), then JobBase will NOT run when
        // invoked by Windows Forms BackgroundWorker (e.g., invoked via
        // asynchronous call to ThreadPool to do some work off the main Form thread).
        // This is because Start() is called once for each job by the thread pool
        // thread but Process() is called asynchronously to Start() by the thread pool.
        m_allDone = new System.Threading.ManualResetEvent(false); // Post Process - indicates worker thread is done.
        // Created in the set state so the job starts unpaused.
        m_running = new System.Threading.ManualResetEvent(true); 
        
        try
        {
            m_allDone.Reset();
            m_startTime = System.DateTime.Now;
            System.Threading.Thread.CurrentThread.Priority = this.Priority;
            // A thread's name can be assigned only once, so reused pool threads that already carry
            // a name keep it.
            if (String.IsNullOrEmpty(System.Threading.Thread.CurrentThread.Name))
            {
                System.Threading.Thread.CurrentThread.Name = this.GetType().Name + " " + Name;
            }

            DoProcess();            

            m_allDone.Set();
        }
        catch (System.Threading.ThreadInterruptedException interrupt)
        {
          m_allDone.Set();
        }
        catch (ThreadAbortException abort)
        {
          m_allDone.Set();
        }
        catch (Exception e)
        {
          // Written directly instead of through the ErrorMessage setter, so the event is signalled
          // explicitly on the next line.
          m_status = EJobStatus.ErrorAbort;
          m_errorMessage = e.Message;

          m_allDone.Set();
        }
        finally
        {
          // Every branch above has already set m_allDone, so this wait normally returns at once.
          // The 10-second bound limits the block in any other case.
          try
          {
              //wait for async operations to end            
              m_allDone.WaitOne(10000, true);
          }       
          catch (ThreadInterruptedException interrupt)
          {
          }//ignored
          catch (ThreadAbortException abort)
          {          
          }//ignored
          finally
          {
              // Runs even when the wait was interrupted, so streams are closed and the status is
              // finalized on every exit path.
              PostProcess();

              // if pause, we don't call run complete
              if (m_status != EJobStatus.Paused)
              {
                  RunCompleteHandler(this);
              }
          }
        }
    }

    /// <summary>
    /// A Completed or ErrorAbort job is left unchanged. For Inprogress or NotStarted, the complete
    /// handler is not called here, because a running Process calls it from its finally block. For
    /// Paused and any other status, the job is aborted and listeners are notified immediately.
    /// </summary>
    protected void ShutdownProcess()
    {
      if (m_status == EJobStatus.Completed)
      {
        // just ignore it
        return;
      }
      else if (m_status == EJobStatus.Inprogress || m_status == EJobStatus.NotStarted)
      {
        m_status = EJobStatus.UserAbort;        
        PostProcess();
      }
      else if (m_status == EJobStatus.ErrorAbort)
      {
        // ignore we already stopped
      }
      else
      {
        m_status = EJobStatus.UserAbort;
        PostProcess();
        RunCompleteHandler(this);
      }
    }

    public virtual System.Threading.ThreadPriority Priority
    {
      get
      {
          return m_priority;
      }
      set
      {
          m_priority = value;
          // The change applies immediately only to a live dedicated thread. A pool job picks up
          // Priority when Process starts.
          if (null != m_thread && m_thread.IsAlive)
              m_thread.Priority = m_priority;
      }
    }

    public System.Threading.ApartmentState ApartmentState
    {
      get
      {
          return m_apartmentState;
      }
      set
      {
          m_apartmentState = value;
          // The apartment can be changed only while the thread's state is still Unknown; otherwise
          // the new value is used when Start next creates a thread.
          if (null != m_thread &&
              m_thread.GetApartmentState() == System.Threading.ApartmentState.Unknown)
              m_thread.SetApartmentState(m_apartmentState);
      }
    }

    public System.ComponentModel.ISynchronizeInvoke DelegateContext
    {
        get
        {
            return m_delegateContext;
        }
        set
        {
            m_delegateContext = value;
        }
    }

    public bool UseThreadPool
    {
      get
      {
          return m_useThreadPool;
      }
      set
      {
          m_useThreadPool = value;
      }
    }

    /// <summary>
    /// WaitCallback for the thread pool: the state object is the job itself, and any other state is
    /// ignored.
    /// </summary>
    private static void ThreadProc(Object stateInfo)
    {
        JobBase job = stateInfo as JobBase;
        if (null != job)
        {
            job.Process();
        }
    }

    /// <summary>
    /// The first call launches the work; a later call while the job is queued or alive resumes it
    /// from pause. Resume example: the last callback was at 10:00:00 and Start is called at
    /// 10:00:30, so m_startTime moves 30 s later and ElapsedTime drops the gap.
    /// </summary>
    public bool Start()
    {
        if (m_useThreadPool)
        {
            if (false == m_threadQueued)
            {
                m_threadQueued = ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadProc), this);
                if (!m_threadQueued)
                {
                    throw new NullReferenceException("Could not queue to thread pool!");
                }
            }
            else
            { 
                // resuming from pause
                if (m_lastProgress > m_startTime)
                    m_startTime += (System.DateTime.Now - m_lastProgress);

                if (null != m_running)
                    m_running.Set();
            }
        }
        else
        {
            if (null == m_thread || !m_thread.IsAlive)
            {
                // A short job can end and be disposed (m_thread = null) before Start returns,
                // so the new thread is held in a local.
                Thread thread = new Thread(new ThreadStart(this.Process));
                m_thread = thread;
                if (null != thread)
                {
                    thread.Name = this.GetType().Name + " " + this.Name;
                    thread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                    thread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                    // A background thread does not keep the process alive at exit.
                    thread.IsBackground = true;

                    thread.SetApartmentState(m_apartmentState);
                    // Set before Start: a short job's thread may already be gone after it.
                    thread.Priority = this.Priority;

                    // Starts are tried at most three times, 50 ms apart, on ThreadStateException;
                    // a fourth pass breaks out even if the thread never started.
                    int nTries = 0;
                    while (!thread.IsAlive)
                    {
                        try
                        {
                            ++nTries;
                            if (nTries > 3)
                                break;
                            thread.Start();
                        }
                        catch (ThreadStateException state)
                        {
                            Thread.Sleep(50); // in case we are still in dispose
                        }
                    }
                }
                else
                {
                    throw new NullReferenceException("Could not create new thread!");
                }
            }
            else
            {
                // resuming from pause
                if (m_lastProgress > m_startTime)
                    m_startTime += (System.DateTime.Now - m_lastProgress);

                if (null != m_running)
                    m_running.Set();
            }
        }

        return m_thread != null;
    }

    public virtual void Pause()
    {
        // The worker keeps running until its next ProgressUpdate, where it blocks; a later Start
        // sets the gate again.
        m_running.Reset();
        m_status = EJobStatus.Paused;
    }

    /// <summary>
    /// An interrupt or abort ends the wait early, so a paused worker woken by StopThread can
    /// continue and see the new status.
    /// </summary>
    public void WaitForResume()
    {
        try
        {
            // block until it is OK to continue
            if (null != m_running)
                m_running.WaitOne();
        }
        catch (ThreadInterruptedException interrupt)
        {
            // ignore
        }
        catch (ThreadAbortException abort)
        {
            // ignore
        }
    }

    /// <summary>
    /// This function is used to block the caller until the thread terminates after
    /// the abort function was called.
    /// </summary>
    public void WaitForCompletion()
    {
        // Waits at most 10 s, and returns at once if Process has not yet created the event.
        try
        {
            if (null != m_allDone)
            {
                m_allDone.WaitOne(10000, true);
            }
        }
        catch (ThreadInterruptedException interrupt)
        {
            // just this job cancelled - ignore this signal
        }
        catch (ThreadAbortException abort)
        {
            // ignore
        }
    }

    protected void StopThread()
    {
        try
        {
            // Affects only a dedicated thread. Interrupt wakes it from waits and sleeps, and the
            // reference is dropped after 100 ms whether or not the thread has ended.
            if (null != m_thread && m_thread.IsAlive)
            {
                m_thread.Interrupt(); // thread which are sleeping or waiting
                m_thread.Join(100);   // wait for 100 msec          
                m_thread = null;
            }
        }
        catch (System.Threading.ThreadStateException tse)
        {
        }
    }

    /// <summary>
    /// Force the current process to stop and abort.
    /// </summary>
    public virtual void Abort()
    {
        // ShutdownProcess notifies listeners when needed, and RequestHalt then forces UserAbort
        // even from states ShutdownProcess leaves alone. Setting m_running releases a paused
        // worker so it sees the new status and leaves its loop.
        ShutdownProcess();
        RequestHalt();
        if (null != m_running)
            m_running.Set();
        StopThread();
    }

    public virtual void RequestHalt()
    {
        // Only the status changes; worker loops exit at their next status check.
        m_status = EJobStatus.UserAbort;
    }

    public virtual void Dispose(bool disposing)
    {
        try
        {
            // The handlers are cleared before ShutdownProcess, so a shutdown during disposal
            // notifies no listeners. The finalizer takes this same path with disposing false.
            CompleteHandler = null;
            ProgressHandler = null;
            m_thread = null;
            ShutdownProcess();
        }
        catch (ThreadStateException tse)
        {
            // ignore dispose finalizer can come in when we are calling shutdown
        }
        catch
        {
          throw;
        }
    }

    #region IDisposable Members

    public void Dispose()
    {
        Dispose(true);
        // This object will be garbage collected - we don't need to have it's finalizer invoked.
        System.GC.SuppressFinalize(this);
    }

    ~JobBase()
    {
        this.Dispose(false);
    }
    /// <summary>
    /// Shared logger used when handlers throw.
    /// </summary>
    private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(JobBase));
    #endregion
  }
}
