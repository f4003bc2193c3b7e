/*
 * Copies one file between the PC and a portable device through the WPD stream interfaces, as a
 * transfer job. The direction is chosen by whether the destination path begins with the current
 * device's RootPath. Create records the paths, and the SourceFilePath setter takes the total
 * length from the device or the local file. PreProcess prepares the destination folder, and
 * DoProcess checks free space and moves the data in chunks of the size the device reports.
 * PostProcess closes leftover streams, then either completes the job, copying the timestamp and
 * deleting the source on a move, or deletes the partial destination. All steps go through the
 * shared MainForm.CurrentDevice.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Globalization;
using MediaManager.WpdApi;
using log4net;
using MediaManager.GUI;
using Sony.MediaSoftware.Kernel;

namespace MediaManager.Transfer
{
  [Serializable]
  [DefaultProperty("Name")]
  public class TransferPortableDevice : TransferBase
  {
    /// <summary>
    /// Chunk size reported by the device when its stream is opened; it sizes the buffer and every
    /// read and write.
    /// </summary>
    protected uint m_deviceBufferSize = 0;

    /// <summary>
    /// Device stream for the running copy; DoProcess opens it and its finally blocks always close
    /// it and set it to null.
    /// </summary>
    protected PortableDeviceApiLib.IStream m_wpdStream;

    static readonly ILog m_log = LogManager.GetLogger(typeof(TransferPortableDevice));

    public TransferPortableDevice()
      : base()
    {
    }

    public TransferPortableDevice(string id)
      : base(id)
    {
    }

    public TransferPortableDevice(string id, ISynchronizeInvoke delegateContext)
      : base(id, delegateContext)
    {
    }

    [Browsable(false)]
    [Category("Info")]
    [Description("Source file path.")]
    [ReadOnly(true)]
    public override string SourceFilePath
    {
      get { return m_srcFilePath; }
      // On a missing source only ErrorMessage is set and m_totalLength keeps its old value. A
      // device path needs only to exist, while a local file must also be longer than zero bytes.
      set
      {
        m_srcFilePath = value;
        // Device paths are recognised by a case-insensitive prefix match on the device root.
        if (m_srcFilePath.StartsWith(MainForm.CurrentDevice.RootPath, StringComparison.OrdinalIgnoreCase))
        {
          if (MainForm.CurrentDevice.FileExists(m_srcFilePath))
          {
            m_totalLength = MainForm.CurrentDevice.GetFileLength(m_srcFilePath);
          }
          else
          {
            ErrorMessage = string.Format(CultureInfo.CurrentCulture, ResourceMgr.Main.Localized("SourceFileDoesntExistOrIsEmpty_0"), m_srcFilePath);
            if (m_log.IsErrorEnabled)
            {
              m_log.Error(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}", 
                ErrorMessage, ID, Name));
            }
          }
          // Returns so a device path is never probed as a local file.
          return;
        }
        FileInfo fi = new FileInfo(m_srcFilePath);
        if (fi.Exists && fi.Length > 0)
        {
          m_totalLength = fi.Length;
        }
        else
        {
          ErrorMessage = string.Format(CultureInfo.CurrentCulture, ResourceMgr.Main.Localized("SourceFileDoesntExistOrIsEmpty_0"), m_srcFilePath);
          if (m_log.IsErrorEnabled)
          {
            m_log.Error(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}",
              ErrorMessage, ID, Name));
          }
        }
      }
    }

    /// <summary>
    /// SourceFilePath is set first, so the length or an error is recorded even when false is
    /// returned. Paths differing only in case, such as C:\a.mp3 and c:\A.MP3, count as the same and
    /// are refused. An empty id falls back to the destination path.
    /// </summary>
    public override bool Create(string uniqueID, string srcPath, string destPath, ISynchronizeInvoke guiContext)
    {
      if (m_log.IsInfoEnabled)
      {
        m_log.Info(String.Format(CultureInfo.CurrentCulture, "Create id='{0}' src='{1}' dest='{2}'", uniqueID, srcPath, destPath));
      }

      SourceFilePath = srcPath;
      DestinationFilePath = destPath;

      if (srcPath.Equals(destPath, StringComparison.InvariantCultureIgnoreCase))
      {
        m_log.Warn("source and dest file are the same " + srcPath);
        return false;
      }

      if (String.IsNullOrEmpty(uniqueID))
      {
        uniqueID = destPath;
      }

      base.Create(uniqueID, guiContext);

      if (String.IsNullOrEmpty(Name))
      {
        Name = Path.GetFileName(srcPath);
      }

      return true;
    }

    /// <summary>
    /// For a device destination, this creates the parent folder and deletes any existing file, so
    /// the copy creates a new object. For a local destination it only creates the folder, and the
    /// copy later overwrites the file. Any exception becomes ErrorMessage.
    /// </summary>
    public override void PreProcess()
    {
      try
      {
        // GetDirectoryName gives null for a root path, and both folder checks then skip creation.
        String path = Path.GetDirectoryName(m_dstFilePath);
        if (DestinationFilePath.StartsWith(MainForm.CurrentDevice.RootPath, StringComparison.OrdinalIgnoreCase))
        {
          if (path != null && !MainForm.CurrentDevice.DirectoryExists(path))
          {
            MainForm.CurrentDevice.DirectoryCreateDirectory(path);
          }
          if (MainForm.CurrentDevice.FileExists(m_dstFilePath))
          {
            MainForm.CurrentDevice.FileDelete(m_dstFilePath);
          }
          return;
        }

        if (path != null && !Directory.Exists(path))
        {
          Directory.CreateDirectory(path);
        }
      }
      catch (Exception e)
      {
        ErrorMessage = string.Format(CultureInfo.CurrentCulture, ResourceMgr.Main.Localized("ErrorWritingToFile_0"), m_dstFilePath);
        if (m_log.IsErrorEnabled)
        {
          m_log.Error(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}",
            e.Message, ID, Name));
        }
      }
    }

    public override void DoProcess()
    {
      ProgressUpdate();

      // The WPD calls below need a MobilePortableDevice; any other device type fails the job here.
      MobilePortableDevice currDev = MainForm.CurrentDevice as MobilePortableDevice;
      if (currDev == null)
      {
        ErrorMessage = ResourceMgr.Main.Localized("Error") + " " + MainForm.CurrentDevice.FriendlyName;
        if (m_log.IsErrorEnabled)
        {
          m_log.Error(string.Format(CultureInfo.CurrentCulture, "{0} {1}", ErrorMessage, Name));
        }
        return;
      }

      if (DestinationFilePath.StartsWith(MainForm.CurrentDevice.RootPath, StringComparison.OrdinalIgnoreCase))
      {
        // The whole file size is compared with the device's free space before anything is created.
        long deviceFreeSpace = MainForm.CurrentDevice.FreeSpace;
        if ((TotalSizeInBytes > deviceFreeSpace))
        {
          ErrorMessage = string.Format(CultureInfo.CurrentCulture, ResourceMgr.Main.Localized("OutOfSpaceAtDestination_0_1"), 
            MainForm.CurrentDevice.FriendlyName, Path.GetFileName(DestinationFilePath));
          if (m_log.IsErrorEnabled)
          {
            m_log.Error(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}",
              ErrorMessage, ID, Name));
          }
          return;
        }

        // destination is MTP path in Explorer
        string destinationPath = Path.GetDirectoryName(DestinationFilePath);
        // The new object is created under the device object that matches the destination folder.
        string parentID = currDev.WPDevice.FindObjectByPath(destinationPath);
        // An empty property set is passed to CreateContentOnDevice.
        PortableDeviceApiLib.IPortableDeviceValues objectProperties = new PortableDeviceTypesLib.PortableDeviceValuesClass();
        try
        {
          // Copy Source File from PC to MTP device
          if (Processing && currDev.WPDevice.CreateContentOnDevice(parentID, ref PortableDeviceGuids.WPD_CONTENT_TYPE_ALL, m_srcFilePath, ref objectProperties, out m_wpdStream, out m_deviceBufferSize))
          {
            // Allocate the transfer buffer and create the source file stream:
            byte[] buffer = new byte[m_deviceBufferSize];
            BytesProcessed = 0;
            m_srcStream = new FileStream(m_srcFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            using (m_srcStream)
            {
              uint byteCount;
              uint writeCount = 0;
              // Loops until a short read. With a 4096-byte buffer and a 10000-byte file it reads
              // 4096, 4096 and 1808, then stops; a file that is an exact multiple ends on a
              // zero-byte read that writes nothing.
              do
              {
                // Read (upto) the specified number of bytes from the source file:
                try
                {
                  byteCount = (uint)m_srcStream.Read(buffer, 0, (int)m_deviceBufferSize);
                }
                catch
                {
                  ErrorMessage = string.Format(CultureInfo.CurrentCulture, ResourceMgr.Main.Localized("ErrorReadingFromFile_0"), m_srcFilePath);
                  if (m_log.IsErrorEnabled)
                  {
                    m_log.Error(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}",
                      ErrorMessage, ID, Name));
                  }
                  // Returning here still runs the finally below, which closes the device stream,
                  // and it skips the completion step at the end of DoProcess.
                  return;
                }

                BytesProcessed += byteCount;
                // Progress is computed from bytes read: three 262144-byte chunks of a
                // 1,000,000-byte file give about 78.6 percent.
                ProgressPercentage = (100F * BytesProcessed) / TotalSizeInBytes;
                ProgressUpdate();

                // Write the bytes to the destination stream:
                try
                {
                  if (byteCount > 0)
                  {
                    m_wpdStream.RemoteWrite(buffer, byteCount, ref writeCount);
                  }
                }
                catch
                {
                  ErrorMessage = string.Format(CultureInfo.CurrentCulture, ResourceMgr.Main.Localized("ErrorWritingToFile_0"), m_dstFilePath);
                  if (m_log.IsErrorEnabled)
                  {
                    m_log.Error(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}",
                      ErrorMessage, ID, Name));
                  }
                  return;
                }

                // Keep looping while bytes are still being written to the destination stream:
              } while (Processing && byteCount > 0 && byteCount == m_deviceBufferSize);
              // Setting the field to null keeps PostProcess from closing this stream a second
              // time.
              m_srcStream.Flush();
              m_srcStream.Close();
              m_srcStream = null;
            }
          }
          else
          {
            ErrorMessage = string.Format(CultureInfo.CurrentCulture, ResourceMgr.Main.Localized("ErrorWritingToFile_0"), m_dstFilePath);
            if (m_log.IsErrorEnabled)
            {
              m_log.Error(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}",
                ErrorMessage, ID, Name));
            }
          }
        }
        catch (Exception e)
        {
          // Any other failure during the upload is reported as a missing or empty source.
          ErrorMessage = string.Format(CultureInfo.CurrentCulture, ResourceMgr.Main.Localized("SourceFileDoesntExistOrIsEmpty_0"), m_srcFilePath);
          if (m_log.IsErrorEnabled)
          {
            m_log.Error(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}",
              ErrorMessage, ID, e.Message));
          }
        }
        finally
        {
          // A non-empty path returned on close is stored against DestinationFilePath. The lock
          // serializes this with any other code locking the same WPDevice object.
          string path = currDev.WPDevice.CloseDeviceContentStream(ref m_wpdStream);
          if (!String.IsNullOrEmpty(path))
          {
            lock (currDev.WPDevice)
            {
              currDev.WPDevice.AddPathToDictionary(DestinationFilePath, path);
            }
          }
          m_wpdStream = null;
        }
      }
      else
      {
        // Source is MTP path in Explorer
        long deviceFreeSpace = Sony.MediaSoftware.Kernel.FileSystemUtils.DriveFreeSpace(Path.GetPathRoot(DestinationFilePath));
        if (TotalSizeInBytes > deviceFreeSpace)
        {
          ErrorMessage = string.Format(CultureInfo.CurrentCulture, ResourceMgr.Main.Localized("OutOfSpaceAtDestination_0_1"),
            DestinationFilePath.Substring(0, 1), Path.GetFileName(DestinationFilePath));
          if (m_log.IsErrorEnabled)
          {
            m_log.Error(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}",
              ErrorMessage, ID, Name));
          }
          return;
        }

        // The device source is located by its path. An unknown path gives an ID that makes
        // OpenDeviceContentStream fail, and the job then sets ErrorMessage.
        string objectID = currDev.WPDevice.FindObjectByPath(SourceFilePath);
        try
        {
          // Copy Source File from MTP device to PC
          if (Processing && currDev.WPDevice.OpenDeviceContentStream(objectID, out m_wpdStream, out m_deviceBufferSize))
          {
            // Allocate the transfer buffer and create the source file stream:
            byte[] buffer = new byte[m_deviceBufferSize];
            BytesProcessed = 0;
            // FileMode.Create truncates an existing local file, so a previous copy is overwritten.
            m_dstStream = new FileStream(DestinationFilePath, FileMode.Create, FileAccess.Write, FileShare.Read);
            using (m_dstStream)
            {
              uint byteCount;
              do
              {
                // Read (upto) the specified number of bytes from the source file:
                try
                {
                  m_wpdStream.RemoteRead(buffer, m_deviceBufferSize, out byteCount);
                }
                catch
                {
                  ErrorMessage = string.Format(CultureInfo.CurrentCulture, ResourceMgr.Main.Localized("ErrorReadingFromFile_0"), m_srcFilePath);
                  if (m_log.IsErrorEnabled)
                  {
                    m_log.Error(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}",
                      ErrorMessage, ID, Name));
                  }
                  return;
                }

                BytesProcessed += byteCount;
                ProgressPercentage = (100F * BytesProcessed) / TotalSizeInBytes;
                ProgressUpdate();

                // Write the bytes to the destination stream:
                try
                {
                  if (byteCount > 0)
                  {
                    m_dstStream.Write(buffer, 0, (int)byteCount);
                  }
                }
                catch
                {
                  ErrorMessage = string.Format(CultureInfo.CurrentCulture, ResourceMgr.Main.Localized("ErrorWritingToFile_0"), m_dstFilePath);
                  if (m_log.IsErrorEnabled)
                  {
                    m_log.Error(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}",
                      ErrorMessage, ID, Name));
                  }
                  return;
                }

                // Keep looping while bytes are still being written to the destination stream:
              } while (Processing && byteCount > 0 && byteCount == m_deviceBufferSize);
              m_dstStream.Flush();
              m_dstStream.Close();
              m_dstStream = null;
            }
          }
          else if (Processing)
          {
            ErrorMessage = string.Format(CultureInfo.CurrentCulture, ResourceMgr.Main.Localized("SourceFileDoesntExistOrIsEmpty_0"), m_srcFilePath);
            if (m_log.IsErrorEnabled)
            {
              m_log.Error(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}",
                ErrorMessage, ID, Name));
            }
          }
        }
        catch (Exception e)
        {
          ErrorMessage = string.Format(CultureInfo.CurrentCulture, ResourceMgr.Main.Localized("SourceFileDoesntExistOrIsEmpty_0"), m_srcFilePath);
          if (m_log.IsErrorEnabled)
          {
            m_log.Error(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}",
              ErrorMessage, ID, e.Message));
          }
        }
        finally
        {
          // The download branch discards the path returned on close.
          currDev.WPDevice.CloseDeviceContentStream(ref m_wpdStream);
          m_wpdStream = null;
        }
      }

      // Forcing BytesProcessed to the total here is what lets PostProcess treat the job as
      // complete. The early returns above skip this step, so an interrupted copy normally reaches
      // PostProcess short of the total.
      if (m_status != EJobStatus.UserAbort &&
        m_status != EJobStatus.ErrorAbort)
      {
        if (m_log.IsInfoEnabled)
        {
          m_log.InfoFormat("MTP file xfer {0} src file='{1}'", ElapsedTime, m_srcFilePath);
        }
        BytesProcessed = TotalSizeInBytes;
        ProgressPercentage = 100;
        ProgressUpdate();
      }
    }

    /// <summary>
    /// Closes any streams still open, then settles the final status from BytesProcessed and the
    /// abort state.
    /// </summary>
    public override void PostProcess()
    {
      try
      {
        if (m_srcStream != null)
        {
          m_srcStream.Flush();
          m_srcStream.Close();
          m_srcStream = null;
        }
        if (m_dstStream != null)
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

      // Set the dest file timestamp to the source file values:
      MobileDevice currentDevice = MainForm.CurrentDevice;
      // A copy counts as done only when all bytes were processed and no error abort was recorded;
      // this also sets the percentage to 100.
      if (BytesProcessed >= TotalSizeInBytes && Status != EJobStatus.ErrorAbort)
      {
        m_status = EJobStatus.Completed;
        m_progressPercentage = 100;
        if (currentDevice != null)
        {
          try
          {
            if (currentDevice.FileExists(DestinationFilePath))
            {
              currentDevice.SetFileLastWriteTime(DestinationFilePath, currentDevice.GetFileLastWriteTime(SourceFilePath));
            }
          }
          catch (Exception e)
          {
            if (m_log.IsWarnEnabled)
            {
              m_log.Warn(e.Message, e);
            }
          }
          // Delete the source file as this is a move operation:
          if (MoveFile)
          {
            try
            {
              if (File.Exists(SourceFilePath))
              {
                File.Delete(SourceFilePath);
              }
              else if (currentDevice.FileExists(SourceFilePath))
              {
                currentDevice.FileDelete(SourceFilePath);
              }
            }
            catch (Exception e)
            {
              if (m_log.IsWarnEnabled)
              {
                m_log.Warn(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}",
                  e.Message, ID, Name));
              }
            }
          }
        }
      }
      else
      {
        if (m_log.IsErrorEnabled)
        {
          m_log.Error(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}",
            ID, Name, ErrorMessage));
        }
        // Error during copy
        if (Status != EJobStatus.UserAbort)
        {
          m_status = EJobStatus.ErrorAbort;
        }
        // Delete the destination file
        try
        {
          // The partial destination is removed, trying the local file first and then the device.
          if (File.Exists(DestinationFilePath))
          {
            File.Delete(DestinationFilePath);
          }
          else if (currentDevice.FileExists(DestinationFilePath))
          {
            currentDevice.FileDelete(DestinationFilePath);
          }
        }
        catch (Exception e)
        {
          if (m_log.IsWarnEnabled)
          {
            m_log.Warn(string.Format(CultureInfo.CurrentCulture, "{0}-{1} {2}",
              e.Message, ID, Name));
          }
        }
      }
    }

    /// <summary>
    /// The finalizer runs the base cleanup with false, the value passed when not called through
    /// Dispose.
    /// </summary>
    ~TransferPortableDevice()
    {
      Dispose(false);
    }

  }
}
