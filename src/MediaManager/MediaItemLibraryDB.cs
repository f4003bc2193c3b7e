/*
 * Owns the Perst storage file whose root object is the MediaItemLibrary, and the Lucene index
 * folder named "index" placed beside it. Open creates or loads the library and ties it to the
 * storage and index path, and Library then exposes it. Commit and Rollback pass straight to the
 * storage. Close may purge stale items from an oversized file, then releases the Lucene handles
 * and the storage. Reset deletes the default database file and index folder and opens a fresh,
 * empty library at the default location.
 */
using System;
using System.Collections.Generic;
using System.IO;

using log4net;

using Perst;

using Sony.MediaSoftware.Kernel;

namespace MediaManager
{
  public class MediaItemLibraryDB
  {
    #region static members
    private static readonly ILog  m_log             = LogManager.GetLogger(typeof(MediaItemLibraryDB));
    /// <summary>
    /// Passed to Storage.Open as the page pool size: 5*256*4096 = 5,242,880.
    /// </summary>
    private static readonly int   pagePoolSize      = 5*256*4096;
    private static readonly string databaseDefaultName  = "library.db";
    private static readonly string searchIndexDefaultName= "index";
    #endregion

    #region members
    private string              m_databaseFilePath = null;
    private Storage             m_database         = null;
    private MediaItemLibrary    m_cache            = null;

    #endregion

    #region methods
    /// <summary>
    /// Empties the destination-path index, then removes items whose default media file is
    /// unavailable, changed in size or time, or whose properties are stale. Removal also deletes
    /// their full-text documents. Items without media files are kept.
    /// </summary>
    public void Purge()
    {
      m_log.Info("MediaItemLibraryDB purging stale entries.");
      this.Library.ClearDstPathIndex();
      // Works on a copy, because Remove changes the id index while the loop runs.
      MediaItem[] mitems = this.Library.ToArray();
      foreach ( MediaItem mitem in mitems )
      {
        if (mitem != null && mitem.MediaFiles != null && mitem.MediaFiles.Count > 0)
        {
          // An item is dropped when the default file's recorded size differs from its source
          // length, or when its write time differs from the item's last modify time.
          if ( !mitem.ArePropertiesUpToDate || !mitem.MediaFiles.Default.Available || mitem.MediaFiles.Default.Size != mitem.MediaFiles.Default.GetSrcFileLength() || mitem.MediaFiles.Default.LastWriteDateTimeUtc != mitem.LastModifyDateUtc )
          {
            this.Library.Remove(mitem);
          }
        }
      }
    }    

    public void Commit()
    {
      m_log.Info("MediaItemLibraryDB database commit.");
      m_database.Commit();
    }

    public void Rollback()
    {
      m_log.Info("MediaItemLibraryDB database rollback.");
      m_database.Rollback();
    }
    
    /// <summary>
    /// Purge runs before the cache is disposed and the database is closed; it only changes the Lucene
    /// index and the Perst indexes held in memory.
    /// </summary>
    public void Close()
    {
      // The storage is closed only while it is open, but m_database is cleared and garbage
      // collection runs in every case.
      if ( m_database != null && m_database.IsOpened() )
      {
        m_log.Info("MediaItemLibraryDB database close.");
        try
        {
          if ( File.Exists(m_databaseFilePath) )
          {
            FileInfo      fi = new FileInfo(m_databaseFilePath);
            // Purge runs only when the database file is larger than 100 MiB (104,857,600 bytes).
            if ( fi != null && fi.Length > 100*1024*1024 )
            {
              Purge();       // file is growing never shrinks bug workaround
            }
          }
        }
        catch ( Exception ex )
        {
          m_log.Warn(ex.Message);
        }
        try
        {
          // The library's Lucene handles are released before the storage closes; any exception
          // from either step is ignored.
          m_cache.Dispose();
          m_database.Close();
        }
        catch {}
      }
      m_database = null;

      m_log.Info("force garbage collection");

      // Collecting twice around WaitForPendingFinalizers also frees objects that finalizers kept
      // alive for the first pass.
      GC.Collect();
      GC.WaitForPendingFinalizers();
      GC.Collect();
    }

    public void Open(string fname)
    {
      string      searchIndexPath;
      // With a given file name the search index goes into an "index" folder in the same directory.
      // With null or "" both the database and the index use the default names under
      // AppConsts.CacheFolder.
      if ( fname != null && fname != "" )
      {
        m_databaseFilePath = fname;
        searchIndexPath      = Path.Combine(Path.GetDirectoryName(fname), MediaItemLibraryDB.searchIndexDefaultName);
      }
      else
      {
        m_databaseFilePath = Path.Combine(AppConsts.CacheFolder, MediaItemLibraryDB.databaseDefaultName);
        searchIndexPath      = Path.Combine(AppConsts.CacheFolder, MediaItemLibraryDB.searchIndexDefaultName);
      }
      string      pathname = System.IO.Path.GetDirectoryName(m_databaseFilePath);
      if ( pathname != null && !System.IO.Directory.Exists(pathname) )
        System.IO.Directory.CreateDirectory(pathname);

      // Closes a database that is already open before the new storage object replaces it.
      if ( m_database != null )
        Close();
      if ( m_log.IsInfoEnabled )
        m_log.Info("database open: "+m_databaseFilePath);

      m_database = StorageFactory.Instance.CreateStorage();
      // Set before Open so the storage serializes fields that are marked transient.
      m_database.SetProperty("perst.serialize.transient.objects", true);    // used for class definition

      try
      {
        // On a new, empty file the root is null, and a new library is created below.
        m_database.Open(m_databaseFilePath, MediaItemLibraryDB.pagePoolSize);
        m_cache = (MediaItemLibrary)m_database.Root;
      }
      catch ( Exception ex )
      {
        // The database isn't compatible anymore as it couldn't be read, reset and return MediaItemLibrary
        m_log.Warn(ex.Message, ex);

        // A file that could not be opened at all is replaced by a new, empty one.
        if ( !m_database.IsOpened() )
        {
          // A file that cannot be opened is deleted and recreated empty, and its library is lost.
          // Both Perst indexes are recreated by the constructor.
          File.Delete(m_databaseFilePath);
          m_database.Open(m_databaseFilePath, MediaItemLibraryDB.pagePoolSize);
        }
        m_cache = new MediaItemLibrary(m_database, searchIndexPath);     
        m_database.Root = m_cache;
      }
      // A loaded root only needs InitIndex to set the index path for this session and create any
      // index still missing. A null root gets a new library set as the storage root.
      if ( m_cache == null )
      {
        m_cache = new MediaItemLibrary(m_database, searchIndexPath);
        m_database.Root = m_cache;
      }
      else
        m_cache.InitIndex(m_database, searchIndexPath);
    }

    /// <summary>
    /// Errors while closing or deleting are ignored, so Open("") runs in every case.
    /// </summary>
    public void Reset()
    {
      m_log.Warn("Resetting MediaItemLibraryDB Database file.");
      try
      {
        if ( m_database != null && m_database.IsOpened() )
        {
          if ( m_cache != null )
            m_cache.Dispose();
          m_database.Close();
        }

        if ( m_databaseFilePath == null )
          m_databaseFilePath = Path.Combine(AppConsts.CacheFolder, MediaItemLibraryDB.databaseDefaultName);
        File.Delete(m_databaseFilePath);

        // Always the default index folder under CacheFolder, even when the database file was
        // opened from another path.
        string searchIndexPath = Path.Combine(AppConsts.CacheFolder, MediaItemLibraryDB.searchIndexDefaultName);
        // remove index file
        if ( Directory.Exists(searchIndexPath) )
          FileSystemUtils.DeleteDirectoryAndContents(searchIndexPath);
      }
      catch { }

      // Reopens with an empty name, which uses the default cache-folder locations.
      this.Open("");
    }
    #endregion

    #region Properties
    /// <summary>
    /// Null until Open has run. After Close it still returns the closed library.
    /// </summary>
    public MediaItemLibrary Library
    {
      get { return this.m_cache; }
    }
    #endregion
  }
}
