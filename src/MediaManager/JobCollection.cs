/*
 * Keeps an ordered list of IJob objects plus a Hashtable from each job's ID to its position, so
 * lookups by ID need no scan. Add and Insert return the existing index for an ID that is already
 * mapped. Removals go through the CollectionBase hooks: OnRemove takes the SyncRoot monitor,
 * unmaps the job and disposes it, and OnRemoveComplete renumbers the map and releases the monitor.
 * JobEventArgs carries one job to event handlers.
 */
using System;
using System.Collections;
using System.Threading;

namespace MediaManager
{
	[Serializable]
	public sealed class JobCollection : CollectionBase
	{
		#region Private & protected  Data Members

		private Hashtable uniqueIDToIndex;

		#endregion
		#region	Constructors

		public JobCollection()
		{
			uniqueIDToIndex = new Hashtable();
		}


		#endregion
		#region	Public & protected  Methods


		public object SyncRoot
		{
			get {return List.SyncRoot;}
		}
		/// <summary>
		/// Returns -1 for an unmapped ID. Any lookup exception, such as a null ID, is swallowed and
		/// also gives -1.
		/// </summary>
		public int FindByID(string id)
		{
			int index = -1;
			try
			{
				if (!uniqueIDToIndex.Contains(id))
					return index;

				index = (int)uniqueIDToIndex[id];
			}
			catch {}
			return index;
		}
		/// <summary>
		/// Rewrites the mapping from idx to the end, because inserts and removals shift later
		/// positions by one.
		/// </summary>
		private void UpdateIDToIndex(int idx)
		{
			for (int ii=idx;ii<Count;ii++)
			{
				IJob job = (IJob)this[ii];
				uniqueIDToIndex[job.ID] = ii;
			}			
		}

		#endregion

		#region	Properties


		public IJob this[int idx]
		{
			get 
			{  
				if (idx<0 || idx>=List.Count)
					throw new IndexOutOfRangeException("JobCollection - index out of range.");
				return List[idx] as IJob;
			}
			set 
			{  
				lock(SyncRoot)
				{
					if (idx<0 || idx>=List.Count)
						throw new IndexOutOfRangeException("JobCollection - index out of range.");
					// The replaced job's ID leaves the map, unless it already points elsewhere (a swap).
					string oldID = ((IJob)List[idx]).ID;
					if (FindByID(oldID) == idx)
						uniqueIDToIndex.Remove(oldID);
					List[idx] = value;
					uniqueIDToIndex[value.ID] = idx;
				}
			}
		}
	
		public IJob this[string id]
		{ 
			get
			{
				if (id==null)
					return null;
				
				int idx = FindByID(id);
				if (idx<0)
					return null;
				return List[idx] as IJob;
			}
			set 
			{
				lock(SyncRoot)
				{
					int idx = FindByID(id);
					if (idx<0)
						throw new IndexOutOfRangeException("JobCollection - index out of range.");
					List[idx] = value;
					uniqueIDToIndex.Remove(id);
					uniqueIDToIndex[value.ID] = idx;
				}
			}
		}



		public int IndexOf(IJob job)
		{
			return(List.IndexOf(job)); 
		}
	
		public int Add(IJob job)
		{
			int idx = FindByID(job.ID);
			if (idx!=-1)
				return idx;

			lock(SyncRoot)
			{
				idx = List.Add(job);
				uniqueIDToIndex.Add(job.ID, idx);
			}

			return idx; 
		}
		public int Insert(int idx, IJob job)
		{
			int oldIdx = FindByID(job.ID);
			if (oldIdx!=-1)
				return oldIdx;

			lock(SyncRoot)
			{
				// An index past the end appends instead. With Count 3 and idx 10, the job is
				// appended at 3 and renumbering starts at Min(10, 3) = 3.
				if (idx<=List.Count-1)
					List.Insert(idx, job);
				else
					List.Add(job);
				
				UpdateIDToIndex(Math.Min(idx, List.Count-1));
			}
			 
			return idx; 
		}

		public void Remove(string uniqueID)
		{
			lock(SyncRoot)
			{
				int idx = FindByID(uniqueID);
				if (idx!=-1)
					RemoveAt(idx); 
			}
			
		}
		public void Remove(IJob job)
		{
			lock(SyncRoot)
			{
				int idx = FindByID(job.ID);
				if (idx!=-1)
				{
					uniqueIDToIndex.Remove(job.ID);
					// List.Remove also runs OnRemove and OnRemoveComplete, which dispose the job
					// and renumber the map.
					List.Remove(job);
					UpdateIDToIndex(idx);
				}
			}
		}

	
		protected override void OnRemove(int idx, object v)
		{
			string id=null;
			// Entered here and exited in OnRemoveComplete, so the lock spans the base class
			// removing the item; Monitor is re-entrant, so callers already holding SyncRoot can
			// enter again.
			Monitor.Enter(SyncRoot);
			if (idx>=0 && idx<Count)
			{
				id = this[idx].ID;
				uniqueIDToIndex.Remove(id);
				
				//we want to dispose the object before it is removed.
				try
				{
					this[idx].Dispose();
				}
				catch
				{
					// The removal stops here: the job stays listed, so its ID stays mapped and
					// the lock is released.
					uniqueIDToIndex[id] = idx;
					Monitor.Exit(SyncRoot);
					throw;
				}
			}

		}
		protected override void OnRemoveComplete( int idx, object v )
		{
			UpdateIDToIndex(0);
			Monitor.Exit(SyncRoot);
		}

		public bool Contains(IJob value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Clear does not go through OnRemove, so jobs are only unmapped here, not disposed.
		/// </summary>
		protected override void OnClear() 
		{ 
			uniqueIDToIndex.Clear();
		}
	
		#endregion


	}


	public sealed class JobEventArgs : EventArgs
	{
		#region Private & protected  Data Members

		private IJob m_job;

		#endregion
		#region	Constructors

		public JobEventArgs(IJob job)
		{
			m_job = job;
		}

		#endregion

		#region	Properties



		public string JobID
		{
			get
			{
				// Gives an empty string for a null job instead of throwing.
				if (m_job==null)
					return string.Empty;
				return m_job.ID;				
			}
		}

		public IJob Job
		{
			get {return m_job;}
		}
	
		#endregion
	}
}
