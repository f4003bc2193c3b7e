/*
 * Imports every matching file under a set of folder roots into the media library's search index,
 * on a job thread. The constructor copies the roots, blanks nested ones and defaults the extension
 * list. DoProcess first fixes the progress denominator in one of two ways. It either counts all
 * matching files with CountAllFilesInFolder, or uses a fixed scale of 100 at lowest priority. It
 * then walks each root through ImportAllNewFilesInFolder, which advances the shared m_idx counter
 * for progress. Every loop checks Status so the job can stop early, and the index writer is
 * finished only when the job was not aborted.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Threading;
using log4net;

namespace MediaManager
{
	/// <summary>
	/// Flexible Search Folder indexing (lucene) running in a separate thread
	/// </summary>
	internal class MediaItemSearchIndexJob : JobBase
	{
    static readonly ILog m_log = LogManager.GetLogger(typeof(MediaItemSearchIndexJob));
    /// <summary>
    /// Holds "Artist - Title" of the last file that imported, served as the progress message; it
    /// stays empty until one import returns an item.
    /// </summary>
    string m_currentFile = "";

    /// <summary>
    /// Null only when the constructor got null, which makes DoProcess return at once; blanked
    /// entries fail Directory.Exists and are skipped.
    /// </summary>
    string[] m_folderPaths;
    protected string[] m_fileExts;
    /// <summary>
    /// A file is imported only when its last write time is strictly later than this.
    /// </summary>
    DateTime m_dateThreshold = DateTime.MinValue;

    /// <summary>
    /// Denominator for progress, either the counted total or the fixed value 100.
    /// </summary>
    int m_totalFilesFound = 0;
    int m_totalFilesIndexed = 0;
    /// <summary>
    /// Running file counter shared by every recursive call, so progress keeps rising across folders
    /// and roots.
    /// </summary>
    int m_idx = 0;
    bool m_accurateProgressEstimate;

    public MediaItemSearchIndexJob(string id, ISynchronizeInvoke delegateInvokeContext, string[] folderPaths, string[] fileExts, DateTime dateThreshold, bool accurateProgressEstimate)
      : base(id, delegateInvokeContext)
    {
      if (folderPaths != null)
      {
        // Entries that begin with another entry's text are blanked so that nested folders are not
        // indexed twice. With "C:\Music" and "C:\Music\Pop", the second becomes empty. The prefix
        // must end at a path separator, so "C:\Music2" is kept.
        m_folderPaths = (string[])folderPaths.Clone();
        for (int i = 0; i < m_folderPaths.Length; i++)
        {
          foreach (string str in folderPaths)
          {
            if (m_folderPaths[i].StartsWith(str) && !m_folderPaths[i].Equals(str) &&
                (str.EndsWith(Path.DirectorySeparatorChar.ToString()) ||
                 str.EndsWith(Path.AltDirectorySeparatorChar.ToString()) ||
                 m_folderPaths[i][str.Length] == Path.DirectorySeparatorChar ||
                 m_folderPaths[i][str.Length] == Path.AltDirectorySeparatorChar))
            {
              m_folderPaths[i] = string.Empty;
            }
          }
        }
      }
      m_fileExts = fileExts;
      // Each extension is prefixed with "*", so the fallback ".*" becomes the search pattern
      // "*.*".
      if (m_fileExts == null || m_fileExts.Length < 1)
      {
        m_fileExts = new string[] { ".*" };
      }
      m_dateThreshold = dateThreshold;
      m_accurateProgressEstimate = accurateProgressEstimate;

      this.Priority = ThreadPriority.Normal;
    }

    public override string ProgressMessage
    {
      get { return m_currentFile; }
    }

    public int TotalFilesIndexed
    {
      get { return m_totalFilesIndexed; }
      set { m_totalFilesIndexed = value; }
    }

    /// <summary>
    /// Adds the number of files found for each extension, then recurses into subfolders, matching
    /// the order the import walk visits files. Any exception is swallowed, so an unreadable folder
    /// adds only what was counted before the failure.
    /// </summary>
    protected void CountAllFilesInFolder(string folderPath, ref int count)
    {
      try
      {
        if (string.IsNullOrEmpty(folderPath))
        {
          return;
        }

        foreach (string ext in m_fileExts)
        {
          string[] fileList = Directory.GetFiles(folderPath, "*" + ext);
          count += fileList.Length;
        }

        string[] subDirectories = Directory.GetDirectories(folderPath);
        foreach (string subdir in subDirectories)
        {
          if (this.Status != EJobStatus.Inprogress)
          {
            break;
          }

          CountAllFilesInFolder(subdir, ref count);
        }
      }
      catch
      {
      }
    }

		protected void ImportAllNewFilesInFolder(string folderPath)
		{
      TimeSpan timeDelta;
			try
			{
				if (string.IsNullOrEmpty(folderPath))
				{
					return;
				}

        foreach (string ext in m_fileExts)
				{
					string[] fileList = Directory.GetFiles(folderPath, "*" + ext);
					foreach (string file in fileList)
					{
            if (this.Status != EJobStatus.Inprogress)
            {
              break;
            }

            // The percentage is the running count over the denominator: the 37th file of 200
            // counted gives 18.5; on the fixed scale it gives 37.
            ProgressPercentage = ((++m_idx) * 100.0f) / m_totalFilesFound;
            ProgressUpdate();

            try
            {
              // Files not changed since the threshold and playlist files are passed over, but they
              // still advanced the progress count above.
              if (File.GetLastWriteTime(file) > m_dateThreshold &&
                 !MediaFile.IsPlaylistFile(file))
              {
                // Import time is measured only when info logging is on, and an import slower than
                // half a second is logged as a warning.
                timeDelta = TimeSpan.Zero;
                if (m_log.IsInfoEnabled)
                {
                  timeDelta = ElapsedTime;
                  m_log.InfoFormat("Full Text Search Index {0}", file);
                }
                MediaItem mi = MediaItem.Import(file, true);
                if (m_log.IsInfoEnabled)
                {
                  timeDelta = ElapsedTime - timeDelta;
                  if (timeDelta > TimeSpan.FromSeconds(0.5))
                  {
                    m_log.WarnFormat("***** PROBLEM INDEXING THIS FILE! ***** {0} sec:{1}",
                      file, timeDelta.TotalSeconds);
                  }
                }
                // A null import is not counted and leaves the progress message unchanged.
                if (mi != null)
                {
                  m_currentFile = String.Format("{0} - {1}", mi.Artist, mi.Title);
                  m_totalFilesIndexed++;
                }
              }
            }
            catch (Exception ex)
            {
              // A failure on one file is logged and the walk continues with the next.
              m_log.Warn(ex.Message);
            }
					}
				}

				// Subfolders are visited after this folder's files; an exception from listing them
				// ends this folder quietly.
				string[] subDirectories = Directory.GetDirectories(folderPath);
				foreach (string subdir in subDirectories)
				{
          if (this.Status != EJobStatus.Inprogress)
          {
            break;
          }

					ImportAllNewFilesInFolder(subdir);
				}
			}
			catch
			{
			}
		}

		public override void DoProcess()
		{
      if (m_folderPaths == null)
			{
				return;
			}

      this.ProgressUpdate();
      if (m_accurateProgressEstimate)
      {
        foreach (string sharedFld in m_folderPaths)
        {
          if (this.Status != EJobStatus.Inprogress)
          {
            break;
          }

          // m_totalFilesFound is passed by reference, so the counts of all roots accumulate into
          // one total.
          CountAllFilesInFolder(sharedFld, ref m_totalFilesFound);
        }
      }
      else
      {
        // for performance reasons, we will need to estimate progress
        // from a fixed scale of 0 - 100
        m_totalFilesFound = 100;
        // and adjust priority to pass new agg processing
        Priority = ThreadPriority.Lowest;
      }
      m_log.InfoFormat("MediaItem Search Indexing Job Priority {0}",
        System.Threading.Thread.CurrentThread.Priority);

      this.ProgressUpdate();
      foreach (string sharedFld in m_folderPaths)
      {
        if (this.Status != EJobStatus.Inprogress)
        {
          break;
        }

        if (Directory.Exists(sharedFld))
        {
          ImportAllNewFilesInFolder(sharedFld);
        }
      }
      this.ProgressUpdate();
      // The index writer is optimized after a counted run and closed after a fixed-scale run, and
      // touched only when the job was not aborted.
      if (this.Status != EJobStatus.UserAbort &&
          this.Status != EJobStatus.ErrorAbort)
      {
        if (m_accurateProgressEstimate)
        {
          MediaItem.Library.OptimizeIndexWriter();
        }
        else
        {
          MediaItem.Library.CloseIndexWriter();
        }
      }
    }
	}
}
