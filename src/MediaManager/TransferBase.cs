/*
 * Copies a file, or one supplied stream into another, as a job, reading 512 KB blocks and
 * reporting progress from the bytes read. Create records the paths or streams, PreProcess makes
 * sure the destination folder exists, and DoProcess checks free space and runs the copy loop.
 * PostProcess then closes the streams and either finishes the job (copying the timestamp and, for
 * a move, deleting the source) or deletes the partial destination. Streams open lazily in the
 * property getters, and every failure goes through ErrorMessage, which stops the loop.
 */
using System;
using System.ComponentModel;
using System.IO;
using MediaManager.GUI;

namespace MediaManager
{
  [Serializable]
  [DefaultProperty("Name")]
  public class TransferBase : JobBase, ITransfer
  {
    private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(TransferBase));
    
    [NonSerialized]
    static protected int  srcBufferSize = 512 * 1024; 
    [NonSerialized]
    static protected int  destBufferSize = 512 * 1024;

    /// <summary>
    /// Holds the source position after each block. PostProcess compares it with m_totalLength to
    /// decide success.
    /// </summary>
    protected long  m_bytesProcessed;
    protected bool  m_moveFile;

    protected string       m_srcFilePath;
    protected string       m_dstFilePath;

    [NonSerialized]
    protected Stream       m_srcStream;
    [NonSerialized]
    protected Stream       m_dstStream;
    /// <summary>
    /// Stays -1 until a source file length or a source stream length is known.
    /// </summary>
    protected long         m_totalLength = -1;

    public TransferBase()
    {
    }

    public TransferBase(string id)
        : base(id)
    {
    }

    public TransferBase(string id, System.ComponentModel.ISynchronizeInvoke delegateContext)
        : base(id, delegateContext)
    {
    }

    #region Properties
    [Browsable(false)]
    public virtual Stream SourceStream
    {
      get
      {
        // Opened on first access, read-only and sharing reads. On failure the getter sets
        // ErrorMessage, which makes the job ErrorAbort, and returns null; a later access tries to
        // open it again.
        if (null == m_srcStream && null != m_srcFilePath)
        {
          try
          {
            m_srcStream = new FileStream(m_srcFilePath, FileMode.Open, 
                                System.IO.FileAccess.Read, System.IO.FileShare.Read);
          }
          catch
          {
            ErrorMessage = string.Format(ResourceMgr.Main.Localized("UnableToOpenSourceFile"), m_srcFilePath);
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(string.Format("{0}-{1} {2}", ErrorMessage, ID, Name)); 
            }
          }
        }

        return m_srcStream;
      }
      set
      {
        m_srcStream = value;
        // Reads Length at once, so the assigned stream must be non-null and report a length.
        m_totalLength = m_srcStream.Length;
      }
    }

    [Browsable(false)]
    public virtual Stream DestinationStream
    {
      get
      {
        // Creates any missing folder. FileMode.Create truncates an existing file, and
        // FileShare.None keeps others out while the copy runs.
        if (null == m_dstStream && null != m_dstFilePath)
        {
          try
          {
            // make sure the directory exists
            string sDir = System.IO.Path.GetDirectoryName(m_dstFilePath);
            if (null != sDir && !System.IO.Directory.Exists(sDir))
              System.IO.Directory.CreateDirectory(sDir);

            m_dstStream = new FileStream(m_dstFilePath, FileMode.Create, 
                                System.IO.FileAccess.Write, System.IO.FileShare.None);
          }
          catch
          {
            ErrorMessage = string.Format(ResourceMgr.Main.Localized("UnableToOpenDestinationFile_0"), m_dstFilePath);
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(string.Format("{0}-{1} {2}", ErrorMessage, ID, Name));
            }
          }
        }
        return m_dstStream;
      }
      set
      {
        m_dstStream = value;
      }
    }

    [Description("Source file path.")]
    [Category("Info")]
    [ReadOnly(true)]
    [Browsable(false)]
    public virtual string SourceFilePath
    {
      get
      {
        return m_srcFilePath;
      }
      set
      {
        m_srcFilePath = value;
        // Only an existing, non-empty source sets the length. A missing or 0-byte source flags an
        // error at once, so Process later skips DoProcess for it.
        System.IO.FileInfo fi = new System.IO.FileInfo(m_srcFilePath);
        if (fi.Exists && fi.Length > 0)
            m_totalLength = fi.Length;
        else
        {
            ErrorMessage = string.Format(ResourceMgr.Main.Localized("SourceFileDoesntExistOrIsEmpty_0"), m_srcFilePath);
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(string.Format("{0}-{1} {2}", ErrorMessage, ID, Name));
            }
        }
      }
    }

    [Browsable(false)]
    [Description("Destination file path.")]
    [Category("Info")]
    [ReadOnly(true)]
    public string DestinationFilePath
    {
      get
      {
        return m_dstFilePath;
      }
      set
      {
        m_dstFilePath = value;
      }
    }

    [Browsable(false)]
    public long TotalSizeInBytes
    {
      get
      {
        return m_totalLength;
      }
      set
      {
          m_totalLength = value;
      }
    }

    [Browsable(false)]
    public long BytesProcessed
    {
      get
      {
        return m_bytesProcessed;
      }        
      set
      {
        m_bytesProcessed = value;
      }
    }

    public bool MoveFile
    {
      get
      {
        return m_moveFile;
      }
      set
      {
        m_moveFile = value;
      }
    }
    #endregion

    public virtual bool Create(string uniqueID, string srcPath, string destPath, 
        System.ComponentModel.ISynchronizeInvoke guiContext)
    {
      if (m_log.IsInfoEnabled)
      {
          m_log.Info(string.Format("Create id='{0}' src='{1}' dest='{2}'",
              uniqueID, srcPath, destPath));
      }

      // save for stats
      this.SourceFilePath = srcPath;
      this.DestinationFilePath = destPath;

      // Paths are compared ignoring case and only as strings. On a match, Create returns false,
      // but both paths have already been assigned.
      if (srcPath.Equals(destPath, StringComparison.InvariantCultureIgnoreCase))
      {
          m_log.Warn("source and dest file are the same " + srcPath);
          return false;
      }

      // Without an ID, the destination path serves as the job ID.
      if (string.IsNullOrEmpty(uniqueID))
          uniqueID = destPath;

      base.Create(uniqueID, guiContext);

      if (string.IsNullOrEmpty(this.Name))
        this.Name = System.IO.Path.GetFileName(srcPath);

      return true;
    }

    public virtual bool Create(string uniqueID, System.IO.Stream sStream, System.IO.Stream dStream,
        System.ComponentModel.ISynchronizeInvoke guiContext)
    {
      if(m_log.IsInfoEnabled)
      {
          m_log.Info(string.Format("Create id='{0}'", uniqueID));
      }

      // Both streams are required; nothing is stored when either one is missing.
      if (null == sStream || null == dStream)
      {
        return false;
      }

      // save for stats
      this.SourceStream = sStream;
      this.DestinationStream = dStream;

      base.Create(uniqueID, guiContext);

      return true;
    }

    /// <summary>
    /// A folder that cannot be created sets ErrorMessage here, so Process skips DoProcess and runs
    /// PostProcess.
    /// </summary>
    public override void PreProcess()
    {
      // make sure the directory exists
        try
        {
            string sDir = System.IO.Path.GetDirectoryName(m_dstFilePath);
            if (null != sDir && !System.IO.Directory.Exists(sDir))
                System.IO.Directory.CreateDirectory(sDir);
        }
        catch (Exception e)
        {
            ErrorMessage = string.Format(ResourceMgr.Main.Localized("ErrorWritingToFile_0"), m_dstFilePath);
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(string.Format("{0}-{1} {2}", e.Message, ID, Name));
            }
        }
    }

    public override void DoProcess()
    {
      // This first call sets Inprogress, honours a pause and sends an initial callback.
      ProgressUpdate();

      // check for enough space
      long freeSpace = Sony.MediaSoftware.Kernel.FileSystemUtils.DriveFreeSpace(System.IO.Path.GetPathRoot(DestinationFilePath));
      // Compares against the free space of the destination path's root. The message uses the
      // path's first character as the drive.
      if (TotalSizeInBytes > freeSpace)
      {
          this.ErrorMessage = string.Format(ResourceMgr.Main.Localized("OutOfSpaceAtDestination_0_1"), 
              DestinationFilePath.Substring(0, 1),
              System.IO.Path.GetFileName(DestinationFilePath));
          if (m_log.IsErrorEnabled)
          {
              m_log.Error(string.Format("{0}-{1} {2}", ErrorMessage, ID, Name));
          }
          return;
      }

      // this function could be called by one of the fast routines.  In that case, 
      // we need to do the transfer here.
      byte[] buffer = new Byte[srcBufferSize];

      // The loop ends when an abort or error clears Processing, or when a read returns 0 bytes.
      // That final empty read still writes 0 bytes and reports progress before the break.
      while (Processing)
      {
          int numBytesRead;
          try
          {
              numBytesRead = SourceStream.Read(buffer, 0, srcBufferSize);
          }
          catch
          {
              ErrorMessage = string.Format(ResourceMgr.Main.Localized("ErrorReadingFromFile_0"), m_srcFilePath);
              if (m_log.IsErrorEnabled)
              {
                  m_log.Error(string.Format("{0}-{1} {2}", ErrorMessage, ID, Name));
              }
              return;
          }

          try
          {
              DestinationStream.Write(buffer, 0, numBytesRead);
          }
          catch
          {
              ErrorMessage = string.Format(ResourceMgr.Main.Localized("ErrorWritingToFile_0"), m_dstFilePath);
              if (m_log.IsErrorEnabled)
              {
                  m_log.Error(string.Format("{0}-{1} {2}", ErrorMessage, ID, Name));
              }
              return;
          }

          BytesProcessed = SourceStream.Position;
          // Example: 1048576 of 4194304 bytes gives 25 percent. A total left at -1 gives a
          // negative value, which the base setter clamps to 0.
          ProgressPercentage = 100.0f * BytesProcessed / TotalSizeInBytes;
          ProgressUpdate();

          if (0 == numBytesRead)
              break;
      }

      // Streams are closed as soon as the loop ends; PostProcess repeats this for the early-return
      // paths.
      try
      {
          if (null != m_srcStream)
          {
              m_srcStream.Flush();
              m_srcStream.Close();
              m_srcStream = null;
          }
          if (null != m_dstStream)
          {
              m_dstStream.Flush();
              m_dstStream.Close();
              m_dstStream = null;
          }
      }
      catch (Exception e)
      {
          m_log.Warn(e.Message);
      }

      // Only a copy that was not aborted forces the totals to full. This makes BytesProcessed
      // equal TotalSizeInBytes, so PostProcess treats the copy as a success.
      if (this.m_status != EJobStatus.UserAbort &&
          this.m_status != EJobStatus.ErrorAbort)
      {
              BytesProcessed = TotalSizeInBytes;
              ProgressPercentage = 100.0f;
              ProgressUpdate();
      }
    }

    /// <summary>
    /// Replaces the base version without calling it, so m_allDone is not set here; Process has
    /// already signalled it.
    /// </summary>
    public override void PostProcess()
    {
      try
      {
          if (null != m_srcStream)
          {
              m_srcStream.Flush();
              m_srcStream.Close();
              m_srcStream = null;
          }
          if (null != m_dstStream)
          {
              m_dstStream.Flush();
              m_dstStream.Close();
              m_dstStream = null;
          }
      }
      catch (Exception e)
      {
          m_log.Warn(e.Message);
      }

      // Success needs every byte counted and no error; a UserAbort with a full count still passes
      // this test.
      if (BytesProcessed >= TotalSizeInBytes &&
          Status != EJobStatus.ErrorAbort)
      {
          m_status = EJobStatus.Completed;
          m_progressPercentage = 100.0f;

          if (System.IO.File.Exists(m_dstFilePath))
          {
              try
              {
                  // Gives the copy the source file's last-write time.
                  System.IO.File.SetLastWriteTimeUtc(m_dstFilePath, System.IO.File.GetLastWriteTimeUtc(m_srcFilePath));
              }
              catch (Exception e)
              {
                  m_log.Warn(e.Message, e);
              }
          }

          // For a move, the source is deleted only after a successful copy. A failed delete is
          // logged and leaves both files in place.
          if (MoveFile)
          {
              try
              {
                  System.IO.File.Delete(this.SourceFilePath);
              }
              catch (Exception e)
              {
                  if (m_log.IsErrorEnabled)
                  {
                      m_log.Error(string.Format("{0}-{1} {2}", e.Message, ID, Name));
                  }
              }
          }
      }
      else
      {
          if (m_log.IsErrorEnabled)
          {
              m_log.Error(string.Format("{0}-{1} {2}", ID, Name, ErrorMessage));
          }
          // A user abort keeps its own status instead of becoming an error.
          if (m_status != EJobStatus.UserAbort)
              m_status = EJobStatus.ErrorAbort;

          // delete destination since the transfer was not completed
          try
          {
              // Removes the partial destination, so no truncated file remains.
              if (null != m_dstFilePath && System.IO.File.Exists(m_dstFilePath))
              {
                    System.IO.File.Delete(m_dstFilePath);
              }
          }
          catch (Exception e)
          {
              if(m_log.IsErrorEnabled)
              {
                  m_log.Error(string.Format("{0}-{1} {2}", e.Message, ID, Name));
              }
          }
      }
    }

    ~TransferBase()
    {
      Dispose(false);
    }
  }
}
