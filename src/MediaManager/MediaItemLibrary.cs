/*
 * Keeps a catalogue of media items in Perst indexes and a Lucene full-text index on disk beside
 * them. Items are keyed by their m_id field in the id index, and a second index maps lowercased
 * destination paths to items. The Perst indexes are persisted with the object. The Lucene writer,
 * searcher and reader are opened lazily by their properties and closed again when another of them
 * is requested. Adding to the id index and adding to the full-text index are separate calls.
 * Removing an item deletes it from both by its ID. The import methods build new items from files
 * or bookmark URLs and add them through Add.
 */
using System;
using MediaManager.GUI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;

using Sony.MediaSoftware.Kernel;

using log4net;

using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Analysis.Util;
using Lucene.Net.Util;
using FSDirectory = Lucene.Net.Store.FSDirectory;

using Perst;

using MediaManager.Utils;

namespace MediaManager
{
  /// <summary>
  /// Stored by Perst as an object graph. Only the two Perst indexes and the search path are kept;
  /// the Lucene handles are marked NonSerialized and are rebuilt on demand after loading.
  /// </summary>
  [Serializable]
  public class MediaItemLibrary : Persistent, ICollection, IDisposable
  {
    #region membership
    [NonSerialized]
    private static readonly  ILog m_log = LogManager.GetLogger(typeof(MediaItemLibrary));
    private FieldIndex  m_idIndex;			// id -> MediaItem
    private Index       m_dstPathIndex;     // dst full file path -> MediaItem
    /// <summary>
    /// Folder of the Lucene index files. InitIndex overwrites it on every call, so a reloaded
    /// library uses the path of the current session.
    /// </summary>
    private string      m_searchIndexPath;

    /// <summary>
    /// The writer and the searcher are never open together, because each of their getters closes
    /// the other before returning its own.
    /// </summary>
    [NonSerialized]
    private IndexWriter  m_indexWriter = null;
    [NonSerialized]
    private IndexSearcher m_indexSearcher = null;
    [NonSerialized]
    private IndexReader   m_indexReader = null;
    #endregion

    #region public methods
    public void InvokeMediaItemLibraryChanged()
    {
    }

    /// <summary>
    /// Creates each Perst index only while it is still null. A library read back from storage keeps
    /// its stored indexes, and a new one gets a unique field index on MediaItem.m_id and a unique
    /// string-keyed path index.
    /// </summary>
    public void InitIndex(Storage db, string searchIndexFilePath)
    {
      if ( m_idIndex == null )
        m_idIndex = db.CreateFieldIndex(typeof(MediaItem), "m_id", true);

      if ( m_dstPathIndex == null )
        m_dstPathIndex = db.CreateIndex(typeof(string), true);

      m_searchIndexPath = searchIndexFilePath;
    }

    /// <summary>
    /// Serialization-only constructor.  Does nothing
    /// </summary>
    public MediaItemLibrary()
    {
    }

    /// <summary>
    /// Construct a new set
    /// </summary>
    public MediaItemLibrary(Storage db, string searchIndexFilePath)
    {
      if ( m_log.IsInfoEnabled )
        m_log.Info("constructed with: "+db.ToString()+" making id field index");

      // Runs before anything touches IDIndex or DstPathIndex, which are null until InitIndex has
      // created them.
      InitIndex(db, searchIndexFilePath);

      this.InvokeMediaItemLibraryChanged();
    }

    #region Properties

    /// <summary>
    /// Perst Field Index of MediaItem.ID
    /// </summary>
    private FieldIndex    IDIndex
    {
      get { return this.m_idIndex; }
    }
    /// <summary>
    /// Perst Path Index
    /// </summary>
    private Index         DstPathIndex
    {
      get { return this.m_dstPathIndex; }
    }

    #endregion
    
    /// <summary>
    /// Rewrites the user text into Lucene query syntax and parses it against the "fulltext" field.
    /// It runs the query and loads the stored document of every hit. It returns null when the index
    /// folder does not exist or when anything throws, and an empty array when nothing matches.
    /// </summary>
    public Document[] FindByFullTextSearch(string textStr)
    {
      Document[] searchHits = null;
      try
      {
        // Dropping the current searcher makes the IndexSearcher getter below open a new reader, so
        // the search sees documents committed since the last search.
        this.CloseIndexSearcher();

        // construct query
        string[]         opList  = { "OR",
                                     "AND",
                                     "NOT",
                                     "TO" };
        // Must stay in the same order as opList, because a localized word is translated by its
        // position. A match at index 2 becomes "NOT".
        string[]         localList = { ResourceMgr.Main.Localized("Query_OR"),
                                       ResourceMgr.Main.Localized("Query_AND"),
                                       ResourceMgr.Main.Localized("Query_NOT"),
                                       ResourceMgr.Main.Localized("Query_TO") };
        // An empty stop-word set means no word is dropped from the query.
        StandardAnalyzer analyzer = new StandardAnalyzer(LuceneVersion.LUCENE_48, CharArraySet.EMPTY_SET);
        QueryParser      qp       = new QueryParser(LuceneVersion.LUCENE_48, "fulltext", analyzer);
        // Plain terms without an operator must all match.
        qp.DefaultOperator = Operator.AND;

        // Splitting on single spaces with RemoveEmptyEntries turns runs of spaces into single
        // separators, and text made only of spaces ends with nothing to parse.
        string[] toks = textStr.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
        textStr = string.Empty;
        for ( int i=0; i<toks.Length; ++i )
        {
          int opIndex = Array.IndexOf<string>(localList, toks[i], 0, localList.Length);
          if ( opIndex >= 0 )
            textStr += opList[opIndex] + " ";
          else
          {
            // A term without a wildcard, fuzzy marker or quote becomes a prefix query. "cat dog"
            // turns into "cat* dog* ", while "dog~" and "red*" stay unchanged.
            if ( !toks[i].Contains("*") && !toks[i].Contains("~") && !toks[i].Contains("\"") )
              textStr += toks[i] + "* ";
            else
              textStr += toks[i] + " ";
          }
        }
        Query mq = qp.Parse(textStr);

        // The getter returns null while no index folder exists, so searchHits stays null in that
        // case.
        if ( this.IndexSearcher != null )
        {
          // Asks for as many hits as the index has document slots, so every match is returned.
          // Math.Max keeps the count at least 1 for an empty index, because Lucene rejects a count
          // of zero.
          ScoreDoc[] scoreDocs = this.IndexSearcher.Search(mq, Math.Max(1, this.IndexSearcher.IndexReader.MaxDoc)).ScoreDocs;
          searchHits = new Document[scoreDocs.Length];
          for ( int i=0; i<scoreDocs.Length; ++i )
            searchHits[i] = this.IndexSearcher.Doc(scoreDocs[i].Doc);
        }
      }
      catch ( Exception ex )
      {
        // Parse errors from malformed user queries land here too, and the caller then gets null.
        if ( m_log.IsWarnEnabled )
          m_log.Warn(ex.Message);
      }
      return searchHits;
    }

    public void AddToFullTextSearchIndex(MediaItem mitem)
    {
      Document doc = null;
      try
      {
        doc = mitem.ToDocument();
        if ( doc != null )
        {
          this.IndexWriter.AddDocument(doc);
        }
      }
      catch ( Exception ex )
      {
        if ( m_log.IsWarnEnabled )
          m_log.Warn(ex.Message);
      }
    }

    /// <summary>
    /// Return a specified MediaItem or null if not in collection
    /// </summary>
    /// <param name="id">ID of MediaItem to be located</param>
    /// <returns>MediaItem if found or null</returns>
    public MediaItem FindByID(string id)
    {
      MediaItem retValue = null;
      
      try
      {
        // A failed lookup is logged and gives null, the same as an absent ID. The key is used as
        // given, without lowercasing.
        retValue = this.IDIndex[id] as MediaItem;
      }
      catch ( Exception ex )
      {
        if ( m_log.IsWarnEnabled )
          m_log.WarnFormat("cannot find id '{0}' in MediaItemLibrary. {1}", id, ex.Message);
      }
      return retValue;
    }

    /// <summary>
    /// Return a specified MediaItem or null if not in collection
    /// </summary>
    /// <param name="path">Source path of MediaItem to be located</param>
    /// <returns>MediaItem if found or null</returns>
    public MediaItem FindBySrcFilePath(String path)
    {
      // The path is lowercased and looked up as a key in the id index.
      string          searchPathStr = path.ToLowerInvariant();
      MediaItem       retValue      = null;

      try
      {
        retValue = this.IDIndex[searchPathStr] as MediaItem;      
      }
      catch ( Exception ex )
      {
        if ( m_log.IsWarnEnabled )
          m_log.WarnFormat("cannot find src path '{0}' in MediaItemLibrary. {1}", path, ex.Message);
      }      
      return retValue;
    }
    /// <summary>
    /// Return a specified MediaItem
    /// </summary>
    /// <param name="idx">Index of MediaItem to be located</param>
    /// <returns>MediaItem at the index</returns>
    public MediaItem this[int idx]
    {
      get
      {
        // Valid positions are 0 to Count-1. With 3 items, idx 3 throws IndexOutOfRangeException.
        if ( idx < 0 || idx >= this.IDIndex.Count )
        {
          string msg = "MediaItemLibrary - index out of range.";
          if ( m_log.IsErrorEnabled )
            m_log.Error(msg);
          throw new IndexOutOfRangeException(msg);
        }
        return (this.IDIndex[idx] as MediaItem);
      }
      set
      {
        // SyncRoot is the id index's own SyncRoot, so this lock excludes Add, Remove, Clear and
        // the other writers in this class.
        lock ( this.SyncRoot )
        {
          if ( idx < 0 || idx >= this.IDIndex.Count )
          {
            string msg = "MediaItemLibrary - index out of range.";
            if ( m_log.IsErrorEnabled )
              m_log.Error(msg);
            throw new IndexOutOfRangeException(msg);
          }

          this.IDIndex[idx] = value;     
        }   
      }      
    }  
    /// <summary>
    /// Return a specified MediaItem or null if not in collection
    /// </summary>
    /// <param name="id">ID of MediaItem to be located</param>
    /// <returns>MediaItem if found or null</returns>
    public MediaItem this[string id]
    {
      get
      {
        return this.FindByID(id);
      }
      set
      {
        lock ( this.SyncRoot )
        {
          // Stores the item under the lowercased key. The getter, through FindByID, looks the key
          // up unchanged.
          this.IDIndex[id.ToLowerInvariant()] = value;      
          this.InvokeMediaItemLibraryChanged();
        }      
      }      
    }    
    /// <summary>
    /// Add item to this MediaItem collection
    /// </summary>
    internal void AddInternal(MediaItem mitem)
    {
      bool    idOk;
      lock ( this.SyncRoot )
      {
        idOk = true;
        // Stores the item keyed by its m_id field. This does not touch the full-text index;
        // AddToFullTextSearchIndex is the separate call for that.
        this.IDIndex.Set(mitem);
        if ( !idOk )
        {
          m_log.Error("failure putting item into idIndex: "+mitem.ID);
        }
      }

      this.InvokeMediaItemLibraryChanged();
    }

    /// <summary>
    /// Remove item from this MediaItem collection
    /// </summary>
    internal void RemoveInternal(MediaItem mitem)
    {
      lock ( this.SyncRoot )
      {
        try
        {
          // When the item is not in the index, the return leaves the method at once. The Lucene
          // delete and the change notification are then skipped.
          if ( !this.IDIndex.Contains(mitem) )
          {
            if ( m_log.IsWarnEnabled )
              m_log.Warn("cannot remove id since it isn't in collection: "+mitem.ID);
            return;
          }
          // remove from index collection
          this.IDIndex.Remove(mitem);

          this.RemoveDstPath(mitem.SrcFilePath);
        }
        catch ( Exception ex )
        {
          if ( m_log.IsWarnEnabled )
            m_log.Warn(ex.Message);
        }
        // remove from search index
        try
        {
          Term     item  = new Term("id", mitem.ID);
          // Deletes by the "id" term, so the document must have been indexed with that field.
          this.IndexWriter.DeleteDocuments(item);
        }
        catch ( Exception ex )
        {
          if ( m_log.IsWarnEnabled )
            m_log.Warn(ex.Message);
        }
      }

      // Called outside the lock, after both the Perst and Lucene removals have been attempted.
      this.InvokeMediaItemLibraryChanged();
    }

    /// <summary>
    /// Add item to this MediaItem collection
    /// </summary>
    public void Add(MediaItem mitem)
    {
      if ( m_log.IsInfoEnabled )
        m_log.Info("adding :"+mitem.ID);

      this.AddInternal(mitem);
    }

    /// <summary>
    /// Remove item from this MediaItem collection
    /// </summary>
    public void Remove(MediaItem mitem)
    {
      if ( m_log.IsInfoEnabled )
        m_log.Info("removing :"+mitem.ID);

      this.RemoveInternal(mitem);
    }

    /// <summary>
    /// Return a specified MediaItem or null if not in collection
    /// </summary>
    /// <param name="path">Destination path of MediaItem to be located</param>
    /// <returns>MediaItem if found or null</returns>
    public MediaItem FindByDstFilePath(String path)
    {
      string          searchPathStr = path.ToLowerInvariant();
      MediaItem       retValue      = null;

      try
      {
        // Keys are stored lowercased by AddDstPath, so lookups are case-insensitive. Any index
        // error is logged and gives null.
        retValue = this.DstPathIndex[searchPathStr] as MediaItem;      
      }
      catch ( Exception ex )
      {
        if ( m_log.IsWarnEnabled )
          m_log.WarnFormat("cannot find dst path '{0}' in MediaItemLibrary. {1}", path, ex.Message);
      }      
      return retValue;
    }

    public void AddDstPath(string dstPath, MediaItem mitem)
    {
      if ( m_log.IsInfoEnabled )
        m_log.InfoFormat("adding to dstPathIndex: '{0}'->'{1}'", dstPath, mitem.ID);

      // This lock is the path index's own SyncRoot, which is separate from the id index's SyncRoot
      // that the library's SyncRoot returns.
      lock ( this.DstPathIndex.SyncRoot )
      {
        try
        {
          // Lowercasing here and in FindByDstFilePath makes "C:\A.mp3" and "c:\a.mp3" the same
          // key. The unique index keeps one item per path.
          dstPath = dstPath.ToLowerInvariant();
          this.DstPathIndex[dstPath] = mitem;
        }
        catch ( Exception ex )
        {
          if ( m_log.IsWarnEnabled )
            m_log.Warn(ex.Message);
        }
      }

      this.InvokeMediaItemLibraryChanged();
    }

    public void RemoveDstPath(string dstPath)
    {
      if ( m_log.IsInfoEnabled )
        m_log.InfoFormat("removing from dstPathIndex: '{0}'", dstPath);

      lock ( this.DstPathIndex.SyncRoot )
      {
        try
        {
          dstPath = dstPath.ToLowerInvariant();
          this.DstPathIndex.Remove((object)dstPath);
        }
        catch ( Exception ex )
        {
          if ( m_log.IsWarnEnabled )
            m_log.Warn(ex.Message);
        }
      }

      this.InvokeMediaItemLibraryChanged();
    }

    public void ClearDstPathIndex()
    {
      this.DstPathIndex.Clear();
      this.InvokeMediaItemLibraryChanged();
    }

    public void Clear()
    {
      lock ( this.SyncRoot )
      {
        m_log.Info("clearing");
        // Each item's Collection link is set to null before the indexes are emptied.
        foreach ( MediaItem mitem in this.IDIndex )
        {
          mitem.Collection = null;
        }
        this.IDIndex.Clear();
        this.DstPathIndex.Clear();

        // remove search index
        this.CloseIndexWriter();
        this.CloseIndexReader();
        this.CloseIndexSearcher();
      }

      this.InvokeMediaItemLibraryChanged();
    }

    public void SaveXML(Stream s, MediaItem mitem)
    {
      MediaItem.SaveXML(s, mitem);
    }
    public void LoadXML(Stream s, ref MediaItem mitem)
    {
      MediaItem.LoadXML(s, ref mitem);
    }

    public void SaveXML(string fileName, MediaItem mitem)
    {
      // FileMode.Create replaces an existing file, and FileShare.Read lets other readers open it
      // while it is written.
      FileStream   file = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read); 
      this.SaveXML(file, mitem);
      file.Close();
    }
    public void LoadXML(string fileName, ref MediaItem mitem)
    {
      System.IO.FileStream file;

      // The file must already exist, because FileMode.Open does not create it.
      file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
      this.LoadXML(file, ref mitem);
      file.Close();
    }
    #endregion

    #region ICollection Members

    /// <summary>
    /// All ICollection members delegate to the id index, so Count and enumeration cover the items
    /// keyed by ID and not the destination-path entries.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      return this.IDIndex.GetEnumerator();
    }
    public Boolean IsSynchronized
    {
      get { return this.IDIndex.IsSynchronized; }
    }

    public Int32 Count
    {
      get { return this.IDIndex.Count; }
    }

    public void CopyTo(Array array, Int32 index)
    {
      this.IDIndex.CopyTo(array, index);
    }

    /// <summary>
    /// The library and its id index share one lock object.
    /// </summary>
    public Object SyncRoot
    {
      get { return this.IDIndex.SyncRoot; }
    }
    #endregion

    #region Incremental index handling

    /// <summary>
    /// Close the index writer if it exists.
    /// Another thread maybe running a search at the same time and it could fail.
    /// We assume that the index is created before searches are started.
    /// </summary>
    public void CloseIndexWriter()
    {
      // only close if open
      if ( m_indexWriter != null )
      {
        if ( m_log.IsInfoEnabled )
          m_log.InfoFormat("Close Full Text Index - {0} documents.", m_indexWriter.NumDocs);

        // Disposing the Lucene writer commits its pending documents and deletions, which then
        // become visible to a searcher opened afterwards.
        m_indexWriter.Dispose();
        m_indexWriter = null;

      }
    }

    public void OptimizeIndexWriter()
    {
      // only Optimize if open
      if ( m_indexWriter != null )
      {
        if ( m_log.IsInfoEnabled )
          m_log.InfoFormat("Optimize Full Text Index - {0} documents.", m_indexWriter.NumDocs);

        // Merges every segment into one, which can be many segments given the large merge factor
        // set in the IndexWriter getter. The writer is then closed, and the next IndexWriter
        // access opens a new one.
        m_indexWriter.ForceMerge(1);
        m_indexWriter.Dispose();
        m_indexWriter = null;
      }
    }

    /// <summary>
    /// If the index writer is null or closed then this will open for writing.
    /// If the directory for the index storage files doesn't exist it will be created.
    /// </summary>
    protected IndexWriter IndexWriter
    {
      get
      {
        // Closes the searcher and reader first, so no reader stays open on an index that the
        // writer changes.
        this.CloseIndexSearcher();
        this.CloseIndexReader();
        if ( m_indexWriter == null )
        {
          StandardAnalyzer  analyzer    = new StandardAnalyzer(LuceneVersion.LUCENE_48, CharArraySet.EMPTY_SET);
          // For a new library the folder does not exist yet; FSDirectory.Open creates it and
          // OpenMode.CREATE starts an empty index.
          bool              shouldCreate= !Directory.Exists(m_searchIndexPath);  // should create if directory doesn't exist
          IndexWriterConfig config      = new IndexWriterConfig(LuceneVersion.LUCENE_48, analyzer);
          config.OpenMode = shouldCreate ? OpenMode.CREATE : OpenMode.CREATE_OR_APPEND;
          // Up to 1000 documents are buffered before a segment is flushed, and segments are merged
          // only at a merge factor of 1000. Small segments therefore add up until
          // OptimizeIndexWriter forces a merge.
          config.MergePolicy = new LogDocMergePolicy { MergeFactor = 1000 };
          config.MaxBufferedDocs = 1000;
          m_indexWriter = new IndexWriter(FSDirectory.Open(m_searchIndexPath), config);
        }
        return m_indexWriter;
      }
    }

    protected void CloseIndexSearcher()
    {
      if ( m_indexSearcher != null )
      {
        // The reader is disposed through the searcher, because disposing an IndexSearcher does not
        // close the reader it was built on.
        m_indexSearcher.IndexReader.Dispose();
        m_indexSearcher = null;
      }
    }
    /// <summary>
    /// if the search index doesn't exists then return null
    /// if the search index exists return a current searcher
    /// </summary>
    protected IndexSearcher IndexSearcher
    {
      get
      {
        // Closing the writer first commits pending changes, so the new searcher sees them.
        this.CloseIndexWriter();
        this.CloseIndexReader();
        if ( m_indexSearcher == null )
        {
          // Returns null instead of creating an empty index when the folder is missing.
          if ( Directory.Exists(m_searchIndexPath) )
          {
            m_indexSearcher = new IndexSearcher(DirectoryReader.Open(FSDirectory.Open(m_searchIndexPath)));
          }
        }
        return m_indexSearcher;
      }
    }

    protected void CloseIndexReader()
    {
      if ( m_indexReader != null )
      {
        m_indexReader.Dispose();
        m_indexReader = null;
      }
    }
    /// <summary>
    /// if the index reader is null or closed then this will open for deleting
    /// </summary>
    protected IndexReader IndexReader
    {
      get
      {
        // Only the writer is closed here. A searcher already open keeps its own separate reader.
        this.CloseIndexWriter();
        if ( m_indexReader == null )
        {
          if ( Directory.Exists(m_searchIndexPath) )
          {
            m_indexReader = DirectoryReader.Open(FSDirectory.Open(m_searchIndexPath));
          }
        }
        return m_indexReader;
      }
    }


    #endregion

    /// <summary>
    /// Copy to array
    /// </summary>
    public MediaItem[] ToArray()
    {
      // Returns the id index contents; positions match the int indexer.
      return (MediaItem[])(object)this.IDIndex.ToArray();
    }

    /// <summary>
    /// Copy to array
    /// </summary>
    public Array ToArray(Type elemType)
    {
      // The array has the element type requested by the caller.
      return this.IDIndex.ToArray(elemType);
    }

    #region Import Functionality

    /// <summary>
    /// Create and add a new MediaItem to the MediaItemLibrary
    /// </summary>
    /// <param name="filePath"></param>
    public MediaItem ImportFile(string filePath)
    {
      // A null or empty path gives null without any lookup.
      if ( !string.IsNullOrEmpty(filePath) )
      {
        MediaItem       mitem   = this.FindBySrcFilePath(filePath);
        MobileDevice    device  = MainForm.CurrentDevice;
        // The file is imported again when it is unknown, when its stored properties are stale, or
        // when the item has media but no default URL, has the same source path (ignoring case),
        // and has a size or UTC write time that differs from the current device's. In any other
        // case the stored item is returned unchanged.
        if ( mitem == null || !mitem.ArePropertiesUpToDate ||
             (mitem.AnyMediaAvailable && string.IsNullOrEmpty(mitem.MediaFiles.Default.URL) &&
              mitem.SrcFilePath.Equals(filePath, StringComparison.OrdinalIgnoreCase) &&
              (mitem.SrcFileSize != device.GetFileLength(filePath) || mitem.LastModifyDateUtc != device.GetFileLastWriteTime(filePath).ToUniversalTime())) )
        {
          try
          {
            lock ( this.SyncRoot )
            {
              // The fresh item replaces any stored one with the same ID through Add. A null result
              // falls through to return null.
              mitem = MediaItem.ImportNoLibrary(filePath);
              if ( mitem != null )
              {
                this.Add(mitem);
                return mitem;
              }
            }
          }
          catch ( Exception ex )        // any failure
          {
            string msg = ex.Message;
            if ( m_log.IsErrorEnabled )
              m_log.Error(msg);
          }
        }
        else
          return mitem;
      }      
      // Reached for an empty path, when the import gives null, and after a logged exception.
      return null;
    }

    public MediaItem ImportBookmark(string urlStr, string nameStr, DateTime dateTimeUtc, string commonFolder)
    {
      if ( urlStr != null )
      {
        // The URL as given is used as the ID key for the lookup, and an existing bookmark is
        // returned without being refetched.
        MediaItem     mitem = this[urlStr];
        if ( mitem == null )
        {
          try
          {
            lock ( this.SyncRoot )
            {
              MediaItemBookmark   bi = new MediaItemBookmark();        
              
              Uri     uri = null;
              string  urlLower = urlStr.ToLower();
              // Prefix for file URLs under the configured text folder, compared ignoring case.
              // With no text folder this is just "file:/", and the first branch is skipped.
              string  common   = "file:/" + (AppState.State.TextFolder ?? string.Empty).ToLower();
              MediaFile mfile;
              if ( !string.IsNullOrEmpty(AppState.State.TextFolder) && urlLower.StartsWith(common, StringComparison.OrdinalIgnoreCase) )
              {
                nameStr    = nameStr??Path.GetFileNameWithoutExtension(urlStr);
                // Moves the path under commonFolder. With TextFolder "c:\texts", commonFolder
                // "d:\share" and URL "file:/c:\texts/a/b.txt", this gives "d:\share/a/b.txt" and
                // then "d:\share\a\b.txt".
                urlLower   = urlLower.Replace(common, commonFolder);
                urlLower   = urlLower.Replace('/', '\\');
                mfile      = new MediaFile(urlLower, urlStr);
              }
              else if ( urlLower.StartsWith("file:", StringComparison.OrdinalIgnoreCase) )
              {
                nameStr    = nameStr??Path.GetFileNameWithoutExtension(urlStr);
                mfile      = new MediaFile(urlLower, urlLower);
              }
              else
              {
                // Only web URLs set uri. uri.ToString() gives the normalized form used as the ID,
                // and a malformed URL throws into the outer catch.
                uri      = new Uri(urlStr);
                urlLower = uri.ToString();
                mfile    = new MediaFile(urlLower);
              }

              if ( uri != null )
              {
                // Only an untitled web bookmark downloads its page to take the name from the HTML
                // title.
                if ( nameStr == null || nameStr == string.Empty )
                {
                  bool    encodingMismatch = false;
                  Encoding    enc = Encoding.UTF8;
                  try
                  {
                    // Downloads again whenever the page declares a charset that differs from the
                    // one used to decode it. The second pass decodes with the declared encoding.
                    do
                    {
                      System.Net.HttpWebRequest wreq = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(uri);
                      // Timeout in milliseconds, so 10 seconds per request.
                      wreq.Timeout = 10000;
                      ParseHTML parser = new ParseHTML();	

                      encodingMismatch = false;
                      using ( System.Net.HttpWebResponse wresp = (System.Net.HttpWebResponse) wreq.GetResponse())
                      {
                        // The response headers are consulted only while enc is still UTF8, so a
                        // charset taken from a meta tag wins on the retry.
                        if ( enc == Encoding.UTF8 )
                        {
                          if ( !string.IsNullOrEmpty(wresp.ContentEncoding) )
                            enc  = Encoding.GetEncoding(wresp.ContentEncoding);
                          else if ( !string.IsNullOrEmpty(wresp.CharacterSet) )
                            enc  = Encoding.GetEncoding(wresp.CharacterSet);
                        }

                        using ( StreamReader str = new StreamReader(wresp.GetResponseStream(), enc) )
                        {
                          parser.SourceText = str.ReadToEnd();

                          while ( !parser.Eof() )
                          {
                            // Only a zero result from Parse is handled as a tag; the loop ends at
                            // end of input or at the title.
                            if ( parser.Parse() == 0 )
                            {
                              AttributeList atList = parser.GetTag();

                              if ( atList.KeyName.Equals("meta", StringComparison.OrdinalIgnoreCase) )
                              {
                                if ( atList["content"] != null )
                                {
                                  string encodingStr = atList["content"].Value;
                                  if ( encodingStr.Contains("charset") )
                                  {
                                    // Takes the text after the first '='. "text/html;
                                    // charset=iso-8859-1" gives "iso-8859-1", and an unknown name
                                    // throws into the catch below.
                                    encodingStr = encodingStr.Split('=')[1];

                                    if ( str.CurrentEncoding != Encoding.GetEncoding(encodingStr) )
                                    {
                                      enc = Encoding.GetEncoding(encodingStr);
                                    }
                                  }
                                }
                              }
                              else if ( atList.KeyName.Equals("title", StringComparison.OrdinalIgnoreCase) )
                              {
                                // fetch the title text
                                nameStr = HttpUtility.HtmlDecode(atList.Value);
                                // remove any newlines from this string.
                                nameStr = nameStr.Replace('\n', ' ');
                                // Stopping at the title can skip a meta charset later in the page,
                                // so the retry check then uses whatever enc holds at this point.
                                break;
                              }
                            }
                          }

                          // A mismatch makes the do-while fetch the page again, decoded with the
                          // new enc.
                          if ( enc != str.CurrentEncoding )
                          {
                            encodingMismatch = true;
                          }

                        }
                      }
                    } while ( encodingMismatch );
                  }
                  catch ( Exception ex )
                  {
                    m_log.WarnFormat("Could not download page from Uri: {0} '{1}'", uri, ex.ToString());
                    // Any download or parse failure, including a bad charset name, falls back to
                    // the host name as the title.
                    nameStr = uri.Host;
                  }
                }
              }
              mfile.Name              = nameStr;
              mfile.LastWriteDateTimeUtc = dateTimeUtc;

              bi.MediaFiles.Add(mfile);

              bi.LastModifyDateUtc  = dateTimeUtc;
              bi.Name               = nameStr;
              bi.Title              = nameStr;
              // The ID is the lowercased stored URL: the remapped path, the file URL, or the
              // normalized web URL.
              bi.ID                 = urlLower.ToLowerInvariant();

              if ( bi != null )
              {
                // Add stores the bookmark in the id index only; the full-text index is not updated
                // here.
                this.Add(bi);
                return bi;
              }
            }
          }
          catch ( Exception ex )        // any failure
          {
            string msg = ex.Message;
            if ( m_log.IsErrorEnabled )
              m_log.Error(msg);
          }
        }
        else
          return mitem;
      }      
      // Reached for a null URL and after a logged exception.
      return null;
    }
    #endregion

    /// <summary>
    /// Releases only the Lucene handles, searcher first, and ignores any error; the Perst indexes
    /// belong to the storage.
    /// </summary>
    public void Dispose()
    {
      try
      {
        this.CloseIndexSearcher();
        this.CloseIndexReader();
        this.CloseIndexWriter();
      }
      catch
      {}
    }
  }

}
