using System;
using System.Collections;

using log4net;

namespace MediaManager
{
   /// <summary>
   /// Compares objects based on MediaItem.Runtime.
   /// </summary>
   public class MediaItemRuntimeCompare : IComparer 
   { 
      int IComparer.Compare( object x, object y ) 
      {
         if (x == y)
         {
            return 0;
         }
         MediaItem a = (MediaItem)x; 
         MediaItem b = (MediaItem)y; 
         // The ID tie-break gives a total order, so equal runtimes still sort the same way every
         // time.
         int val = a.Runtime.CompareTo(b.Runtime);
         if (val == 0)
         {
            val = a.ID.CompareTo(b.ID);
         }
		    return val;
      } 
   }

   /// <summary>
   /// Compares objects based on MediaItem.MediaType.
   /// </summary>
   public class MediaItemMediaTypeCompare : IComparer 
   { 
      int IComparer.Compare( object x, object y ) 
      {
         if (x == y)
         {
            return 0;
         }
         MediaItem a = (MediaItem)x; 
         MediaItem b = (MediaItem)y; 
         // Casting to Enum lets the boxed enum values compare by their underlying numeric value.
         int val = ((Enum)a.MediaType).CompareTo(b.MediaType);
         if (val == 0)
         {
            val = a.Name.CompareTo(b.Name);
         }
         if (val == 0)
         {
            val = a.ID.CompareTo(b.ID);
         }
		 return val;
      } 
   }

   /// <summary>
   /// Compares objects based on MediaItem.Title.
   /// </summary>
   public class MediaItemTitleCompare : IComparer 
   { 
      int IComparer.Compare( object x, object y ) 
      {
         if (x == y)
         {
            return 0;
         }
         MediaItem a = (MediaItem)x; 
         MediaItem b = (MediaItem)y; 
         int val = a.Title.CompareTo(b.Title);
         if (val == 0)
         {
            val = a.ID.CompareTo(b.ID);
         }
		 return val;
      } 
   }

   /// <summary>
   /// Compares objects based on MediaItem.SrcFileSize and then ID.
   /// </summary>
   public class MediaItemSizeCompare : IComparer 
   { 
      int IComparer.Compare( object x, object y ) 
      {
         if (x == y)
         {
            return 0;
         }
         MediaItem a = (MediaItem)x; 
         MediaItem b = (MediaItem)y; 
         int val = a.SrcFileSize.CompareTo(b.SrcFileSize);
		 if (val == 0)
		 {
			 val = a.ID.CompareTo(b.ID);
		 }
		 return val;
      } 
   }

   /// <summary>
   /// Compares objects based on MediaItem.EstimateEncodedSize(..) and then ID.
   /// </summary>
   public class MediaItemEncodedSizeCompare : IComparer 
   { 
      int IComparer.Compare( object x, object y ) 
      {
         if (x == y)
         {
            return 0;
         }
         MediaItem a = (MediaItem)x; 
         MediaItem b = (MediaItem)y; 

			// Each item's bit rate is picked from its own media type, so the comparison gives the
			// same answer whichever item comes first. Both estimates come from the device settings
			// read live from MainForm, so the order can change when those rates change.
			long sizeA = a.EstimateEncodedSize(EncodingBitRate(a));
			long sizeB = b.EstimateEncodedSize(EncodingBitRate(b));
		 int val = sizeA.CompareTo(sizeB);
		 if (val == 0)
		 {
			// When estimates are equal, source size, then runtime, then ID break the tie.
			val = a.SrcFileSize.CompareTo(b.SrcFileSize);
		 }
		 if (val == 0)
		 {
			val = a.Runtime.CompareTo(b.Runtime);
		 }
		 if (val == 0)
		 {
			val = a.ID.CompareTo(b.ID);
		 }
		 return val;
      } 

      /// <summary>The device's encoding bit rate for the item's media type; 0 for other types.</summary>
      private static int EncodingBitRate(MediaItem item)
      {
			if (item.MediaType == EMediaType.EMediaType_Music)
			{
				return MainForm.DeviceShadowCtrl.MusicEncodingBitRate;
			}
			else if (item.MediaType == EMediaType.EMediaType_Photo)
			{
				return MainForm.DeviceShadowCtrl.PhotoEncodingBitRate;
			}
			else if (item.MediaType == EMediaType.EMediaType_Video)
			{
				return MainForm.DeviceShadowCtrl.VideoEncodingBitRate;
			}
			return 0;
      }
   }

   /// <summary>
   /// Compares objects based on MediaItem.SyncStatus.
   /// </summary>
   public class MediaItemStatusCompare : IComparer 
   { 
      int IComparer.Compare( object x, object y ) 
      {
         if (x == y)
         {
            return 0;
         }
         MediaItem a = (MediaItem)x; 
         MediaItem b = (MediaItem)y; 
         // The enum is boxed so both statuses compare by their underlying numeric value.
         int val = ((Enum)a.SyncStatus).CompareTo(b.SyncStatus);
		 if (val == 0)
		 {
			 val = a.ID.CompareTo(b.ID);
		 }
		 return val;
      } 
   }

   /// <summary>
   /// Compares objects based on MediaItem.LastModifyDateUtc and then ID.
   /// </summary>
   public class MediaItemDateCompare : IComparer 
   { 
      int IComparer.Compare( object x, object y ) 
      {
         if (x == y)
         {
            return 0;
         }
         MediaItem a = (MediaItem)x; 
         MediaItem b = (MediaItem)y; 
         int val = a.LastModifyDateUtc.CompareTo(b.LastModifyDateUtc);
		 if (val == 0)
		 {
			 val = a.ID.CompareTo(b.ID);
		 }
		 return val;
      } 
   }

   /// <summary>
   /// Compares objects based on MediaItem.Artist and then ID.
   /// </summary>
   public class MediaItemArtistCompare : IComparer 
   { 
      int IComparer.Compare( object x, object y ) 
      {
         if (x == y)
         {
            return 0;
         }
         MediaItem a = (MediaItem)x; 
         MediaItem b = (MediaItem)y; 

			// Folders sort ahead of all other items; two folders, or two non-folders, fall through
			// to the artist comparison.
			if (a is MediaItemFolder || b is MediaItemFolder)
			{
				if (!(a is MediaItemFolder))
					return 1;
				if (!(b is MediaItemFolder))
					return -1;
			}

         int val = a.Artist.CompareTo(b.Artist);
			if (val == 0)
				val = a.Album.CompareTo(b.Album);
			// Track is only compared when both items are music; otherwise equal artist and album
			// go straight to the ID tie-break.
			MediaItemMusic amu = x as MediaItemMusic;
			MediaItemMusic bmu = y as MediaItemMusic;
			if (val == 0 && amu != null && bmu != null)
				val = amu.Track.CompareTo(bmu.Track);
			if (val == 0)
			{
				val = a.ID.CompareTo(b.ID);
			}
			return val;
      } 
   }

   /// <summary>
   /// Compares objects based on MediaItem.Album and then ID.
   /// </summary>
   public class MediaItemAlbumCompare : IComparer 
   { 
      int IComparer.Compare( object x, object y ) 
      {
         if (x == y)
         {
            return 0;
         }
         MediaItem a = (MediaItem)x; 
         MediaItem b = (MediaItem)y; 

			// Folders come first here too, so the album view and the artist view group folders the
			// same way.
			if (a is MediaItemFolder || b is MediaItemFolder)
			{
				if (!(a is MediaItemFolder))
					return 1;
				if (!(b is MediaItemFolder))
					return -1;
			}

         // Within one album, track number decides before artist, so a various-artists album stays
         // in track order.
         int val = a.Album.CompareTo(b.Album);
			MediaItemMusic amu = x as MediaItemMusic;
			MediaItemMusic bmu = y as MediaItemMusic;
			if (val == 0 && amu != null && bmu != null)
				val = amu.Track.CompareTo(bmu.Track);
			if (val == 0)
				val = a.Artist.CompareTo(b.Artist);
		 	if (val == 0)
			{
				val = a.ID.CompareTo(b.ID);
			}
			return val;
      } 
   }



   /// <summary>
   /// Container for MediaItems.
   /// </summary>
   [Serializable]
   public class MediaItemCollection : ArrayList
   {
      /// <summary>
      /// Shared by all instances; it is static and read-only, so it is not part of the serialized
      /// state.
      /// </summary>
      private static readonly ILog m_log = LogManager.GetLogger(typeof(MediaItemCollection));

      // idx for fast lookup by uniqueID or srcfilepath
      private Hashtable m_uniqueIDToIndex;
      /// <summary>
      /// Keys are source paths stored lower-case, so path lookups ignore case.
      /// </summary>
      private Hashtable m_srcFilePathToIndex;

      /// <summary>
      /// Constructor.
      /// </summary>
      public MediaItemCollection()
			: base()
      {
			if (m_log.IsInfoEnabled)
			{
				m_log.Info("Creating MediaItemCollection");
			}

			m_uniqueIDToIndex = new Hashtable();
         m_srcFilePathToIndex = new Hashtable();
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="size">size.</param>
      public MediaItemCollection(int size)
         : this()
      {
			// Each new item is added through Add, so it is indexed like any other item.
			for (int i = 0; i < size; i++)
			{
				this.Add(new MediaItem());
			}
      }

      /// <summary>
      /// Finds the index for an item with given id.
      /// </summary>
      /// <param name="id">id of the MediaItem.</param>
      /// <returns>Index of the MediaItem in the collection. -1 if no item found.</returns>
		public int FindByID(string id)
      {
         int idx = -1;
         try 
         {
            // A null id throws here and is rethrown as a plain Exception with the message, not as
            // a lookup miss.
            id = id.ToLowerInvariant();                                             // _uniqueIDToIndex carries lower strings
            if (m_uniqueIDToIndex.ContainsKey(id)) 
            {
               idx = (int)m_uniqueIDToIndex[id];
            }
         } 
         catch (Exception ex) 
         {
            String msg = String.Format("cannot find id '{0}' in MediaItemCollection. {1}", id, ex.Message);
				if (m_log.IsErrorEnabled)
				{
					m_log.Error(msg);
				}
				throw new Exception(msg);
			}
         return idx;
      }

      /// <summary>
      /// Finds the index for an item with given file path.
      /// </summary>
      /// <param name="path">File path of the MediaItem.</param>
      /// <returns>Index of the MediaItem in the collection. -1 if path not found.</returns>
      public int FindBySrcFilePath(String path)
      {
         int idx = -1;
         try 
         {
            // Lower-case on lookup to match the lower-case keys; a null path throws and is
            // rethrown as a plain Exception.
            path = path.ToLowerInvariant();                                             // _srcFilePathToIndex carries lower strings
            if (m_srcFilePathToIndex.ContainsKey(path)) 
            {
               idx = (int)m_srcFilePathToIndex[path];
            }
         } 
         catch (Exception ex) 
         {
            String msg = String.Format("cannot find filepath '{0}' in MediaItemCollection. {1}", path, ex.Message);
			if (m_log.IsErrorEnabled)
			{
				m_log.Error(msg);
			}
			throw new Exception(msg);
		 }
         return idx;
      }
      
      /// <summary>
      /// Updates the _uniqueIDToIndex and _srcFilePathToIndex indexes starting from idx.
      /// </summary>
      /// <param name="idx">Index from where to start the index update.</param>
      public void UpdateIndex(int idx) 
      {
         // Every position from idx to the end is rewritten, because an insert or remove shifts all
         // later items by one.
         for (int i = idx; i < this.Count; i++) 
         {
            MediaItem mi = (MediaItem)this[i];
            m_uniqueIDToIndex[mi.ID] = i;
            // Items with no media files or no source path get no path entry, so FindBySrcFilePath
            // returns -1 for them.
            if (mi.MediaFiles.Count>0 && mi.SrcFilePath != null) 
            {
               m_srcFilePathToIndex[mi.SrcFilePath.ToLowerInvariant()] = i;
            }
         }
      }

      /// <summary>
      /// Gets or sets the media item with given index.
      /// </summary>
      /// <param name="idx"> Index of the MediaItem.</param>
      /// <returns>MediaItem with given index. Null if no item was found with given index.</returns>
      public MediaItem this[int idx] 
		{
         get 
         {
				// Negative indexes are logged and rejected here; an index at or past Count is left
				// to ArrayList, which throws ArgumentOutOfRangeException.
				if (idx < 0)
				{
					string msg = "index out of range.";
					if (m_log.IsErrorEnabled)
					{
						m_log.Error(msg);
					}
					throw new IndexOutOfRangeException(msg);
				}
				return base[idx] as MediaItem;		// still dangerous, as argument idx might be larger than count...
         }
			
			set
			{
				lock (this.SyncRoot)
				{
					if (idx < 0)
					{
						string msg = "index out of range.";
						if (m_log.IsErrorEnabled)
						{
							m_log.Error(msg);
						}
						throw new IndexOutOfRangeException(msg);
					}
					// The ID and path maps are not touched, so the new item is expected to keep
					// the ID and path of the item it replaces.
					base[idx] = value;
               // update indices not necessary, as ID's are never changed
				}
			}
		}

      /// <summary>
      /// Gets or sets the media item with given unique ID.
      /// </summary>
      /// <param name="id">Unique ID of the MediaItem.</param>
      /// <returns>MediaItem with given unique ID. Null if no item was found with given ID.</returns>
		public MediaItem this[string id] 
      {
			get 
			{
				int idx = FindByID(id);
				// An unknown id gives null instead of an exception.
				if (idx < 0) {
					return null;
				}
				return (MediaItem)this[idx];
			}
			
			set 
			{
				lock (this.SyncRoot) 
				{
               int idx = FindByID(id);
					if (idx < 0) 
					{
                  // An unknown id adds the item at the end, and it is indexed under its own ID,
                  // not under the id given here.
                  this.Add(value);
               }
					else 
					{
                  this[idx] = (MediaItem)value;
               }
            }
         }
      }

      /// <summary>
      /// Adds the given media item unless an item with the same ID already exists.
      /// </summary>
      /// <param name="mi">The mediaItem to add.</param>
      /// <returns>The index where the item was added, or the index of the existing item.</returns>
		public int Add( MediaItem mi ) 
      {
         // Duplicates by ID are never stored twice; the index of the existing item is returned and
         // mi is dropped.
         int idx = FindByID(mi.ID);
         if (idx != -1) 
         {
            return idx;
         }

         lock (this.SyncRoot) 
         {
            // The item goes to the end, so only its own entries need adding and no other index
            // moves.
            idx = base.Add(mi);
            m_uniqueIDToIndex.Add(mi.ID, idx);
            if (mi.MediaFiles.Count>0 && mi.SrcFilePath != null) 
            {
               try 
               {
                  // Hashtable.Add throws on a duplicate key; a second item with the same path is
                  // still kept in the list but keeps no path entry.
                  m_srcFilePathToIndex.Add(mi.SrcFilePath.ToLowerInvariant(), idx);
               } 
               catch 
               {
						m_log.ErrorFormat("Cannot add mediaItem to collection {0}", mi.ID);
                  ;
               }
            }
         }

         return idx;
      }

      /// <summary>
      /// Inserts the given mediaItem at index idx.
      /// </summary>
      /// <param name="idx">Index where to insert the mediaItem.</param>
      /// <param name="mi">The mediaItem to insert.</param>
		public int Insert( int idx, MediaItem mi ) 
      {
         int mycall = FindByID(mi.ID);
         if (mycall != -1) 
         {
            return mycall;
         }

         lock (SyncRoot) 
         {
            // An index past the end appends instead of throwing.
            if (idx <= this.Count-1) 
            {
               base.Insert(idx, mi);
            } 
            else 
            {
               idx = base.Add(mi);
            }
            // Every item from the insert point on has shifted up by one, so their map entries are
            // rebuilt.
            UpdateIndex(idx);
         }

			return idx;
		}

      /// <summary>
      /// Removes the MediaItem at given index from the collection.
      /// </summary>
      /// <param name="idx">Index of the MediaItem to remove.</param>
      public override void RemoveAt(int idx) 
      {
         MediaItem mi;

         lock (SyncRoot) 
         {
            // An index of -1 from a failed lookup, or one past the end, is silently ignored.
            if (idx != -1 && this.Count > idx) 
            {
               mi = (MediaItem)this[idx];
               // The map entries are dropped before the item leaves the list, while its ID and
               // path can still be read.
               m_uniqueIDToIndex.Remove(mi.ID);                                            
               if (mi.MediaFiles.Count>0 && mi.SrcFilePath != null) 
               {
                  m_srcFilePathToIndex.Remove(mi.SrcFilePath.ToLowerInvariant());
               }
               base.RemoveAt(idx);
               // Later items have shifted down by one, so their map entries are rebuilt.
               UpdateIndex(idx);
            }
         }
      }

      /// <summary>
      /// Removes the MediaItem with given unique ID from the collection.
      /// </summary>
      /// <param name="uniqueID">Unique ID of the MediaItem to remove.</param>
      public void Remove(string uniqueID) 
      {
         int itemIndex;

         lock (SyncRoot) 
         {
            // The lookup and the removal run under the same lock, so no other locked writer can
            // move the item in between.
            itemIndex = this.FindByID(uniqueID);
            this.RemoveAt(itemIndex);
         }
      }

      /// <summary>
      /// Removes the given MediaItem from the collection.
      /// </summary>
      /// <param name="mi">The mediaItem to remove.</param>
      public void Remove(MediaItem mi) 
      {
         int itemIndex;
         lock (SyncRoot) 
         {
            itemIndex = this.FindByID(mi.ID);
            this.RemoveAt(itemIndex);
         }
      }

      /// <summary>
      /// Sorts the collection according to the IComparable interface.
      /// </summary>
      public override void Sort() 
      {
         // Any reorder moves items, so the whole map is rebuilt from position 0.
         base.Sort();
         this.UpdateIndex(0);
      }

      /// <summary>
      /// Sorts the elements in the collection using the specified IComparer interface.
      /// </summary>
      /// <param name="index">Index where the sort should start.</param>
      /// <param name="count">Number of items to sort.</param>
      /// <param name="comparer">IComparer implementation to use for sorting.</param>
      public override void Sort(int index, int count, System.Collections.IComparer comparer) 
      {
         // The full map is rebuilt, not just the sorted range.
         base.Sort(index, count, comparer);
         this.UpdateIndex(0);
      }

      /// <summary>
      /// Sorts the collection using the given IComparer.
      /// </summary>
      /// <param name="comparer">IComparer to use for sorting.</param>
      public override void Sort(System.Collections.IComparer comparer)  {
         base.Sort(comparer);
         this.UpdateIndex(0);
      }

      /// <summary>
      /// Reverses the order of the elements in the collection.
      /// </summary>
      public override void Reverse() 
      {
         base.Reverse();
         this.UpdateIndex(0);
      }

      /// <summary>
      /// Reverses the order of the elements in the specified range.
      /// </summary>
      /// <param name="index">Index where to start.</param>
      /// <param name="count">Number of items to reverse.</param>
      public override void Reverse(int index, int count) 
      {
         base.Reverse(index, count);
         // The whole map is rebuilt, not just the reversed range.
         this.UpdateIndex(0);
      }

      /// <summary>
      /// Sets the elements at a given index to the elements of a specified collection.
      /// </summary>
      /// <param name="index">Index where to start.</param>
      /// <param name="c">ICollection with elements to set.</param>
      public override void SetRange(int index, System.Collections.ICollection c) {
         // SetRange bypasses Add, so both maps are cleared and rebuilt to drop replaced items'
         // old entries.
         base.SetRange(index, c);
         m_uniqueIDToIndex.Clear();
         m_srcFilePathToIndex.Clear();
         this.UpdateIndex(0);
      }

      /// <summary>
      /// Determines whether an element is in the collection.
      /// </summary>
      /// <param name="value">Element to locate.</param>
      /// <returns>Returns true if value is found in the collection; otherwise false.</returns>
      public bool Contains(MediaItem value)
      {
         // This matches by object equality, not by ID; use FindByID to test for an ID.
         return base.Contains(value);
      }

      /// <summary>
      /// Removes all elements from the collection.
      /// </summary>
      public override void Clear() 
      {
         // Both maps are cleared with the list, so no lookup can return an index of a removed
         // item.
         base.Clear();
         m_uniqueIDToIndex.Clear();
         m_srcFilePathToIndex.Clear();
      }
   }
}
