/*
 * Queues transcoding jobs on top of JobMgr and creates each job by reflection: it scans the entry
 * assembly, then the executing assembly, for types implementing an interface named ITranscode and
 * takes the first enabled one that accepts the source and destination. Add and Insert key jobs by
 * an ID, by default the two paths joined by a space, and return the existing index for a
 * duplicate. Each new job's progress and completion handlers are chained to the base class
 * callbacks. Rate and time estimates come from byte counts and elapsed time, and Load restores the
 * queue from a binary file and restarts it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using MediaManager.GUI;
using log4net;

namespace MediaManager
{
	/// <summary>
	/// Manages the queue of transcoding jobs.
	/// </summary>
	[Serializable()]
	public sealed class TranscodeMgr : JobMgr
	{
		private static readonly ILog m_log = LogManager.GetLogger(typeof(TranscodeMgr));

		/// <summary>
		/// The base class reads and replaces the event's whole delegate list through these
		/// properties; the setter swaps the list rather than adding a handler.
		/// </summary>
		public override EventHandler JobMgrChanged
		{
			get { return m_jobMgrChanged; }
			set { m_jobMgrChanged = value; }
		}
		private event EventHandler m_jobMgrChanged;

		public override EventHandler JobMgrCompleted
		{
			get { return m_jobMgrCompleted; }
			set { m_jobMgrCompleted = value; }
		}
		private event EventHandler m_jobMgrCompleted;

		/// <summary>
		/// Private, so instances come only from Load.
		/// </summary>
		private TranscodeMgr()
		{
		}

		public ITranscode GetItem(int idx)
		{
			// Returns null for an item that is not an ITranscode; an index out of range throws
			// from Items.
			return Items[idx] as ITranscode;
		}

		public ITranscode FindBySource(string srcPath)
		{
			// Searched from the end, so the most recently queued job wins when several share a
			// source; jobs with no source path are skipped and the match ignores case.
			for(int idx=Items.Count-1; idx>=0; idx--) 
			{
				ITranscode tc = (ITranscode)Items[idx];
				if(!string.IsNullOrEmpty(tc.SourceFilePath) 
					&& tc.SourceFilePath.Equals(srcPath, StringComparison.OrdinalIgnoreCase)) 
				{
					return tc;
				}
			}
			return null;
		}

		private ITranscode FindTranscoderByFileExt(Assembly asm, string srcExt, string destExt)
		{
			ITranscode tc = null;
			Type[] types = asm.GetTypes();
			foreach(Type type in types) 
			{
				// The interface is matched by name alone, and each matching type is instantiated
				// with its parameterless constructor just to ask IsEnabled and CanProcess;
				// rejected instances are dropped and the first acceptable one in GetTypes order is
				// returned.
				if(type.GetInterface("ITranscode") != null) 
				{
					tc = (ITranscode)Activator.CreateInstance(type);
					if(tc != null && tc.IsEnabled && tc.CanProcess(srcExt, destExt)) 
					{
						return tc;
					}
					tc = null;
				}
			}
			return null;
		}

		public ITranscode CreateJobByFileExt(string srcExt, string destExt)
		{
			// Search the entry assembly first,
			// then fall back to the executing assembly.

			ITranscode tc = null;
			// GetEntryAssembly can be null, for example when called from unmanaged code, so that
			// search is skipped and only the executing assembly is scanned.
			if(Assembly.GetEntryAssembly() != null) 
			{
				tc = FindTranscoderByFileExt(Assembly.GetEntryAssembly(), srcExt, destExt);
			}
			if(tc == null) 
			{
				tc = FindTranscoderByFileExt(Assembly.GetExecutingAssembly(), srcExt, destExt);
			}
			return tc;
		}

		public ITranscode CreateJobByFile(string srcFile, string dstFile)
		{
			// Search the entry assembly first,
			// then fall back to the executing assembly.

			ITranscode tc = null;
			if(Assembly.GetEntryAssembly() != null) 
			{
				// The two file paths are passed unchanged to the same search, so each transcoder's
				// CanProcess receives full paths here.
				tc = FindTranscoderByFileExt(Assembly.GetEntryAssembly(), srcFile, dstFile);
			}
			if(tc == null) 
			{
				tc = FindTranscoderByFileExt(Assembly.GetExecutingAssembly(), srcFile, dstFile);
			}
			return tc;
		}

		private ITranscode CreateJob(string uniqueID, string srcPath, string destPath)
		{
			if(m_log.IsInfoEnabled) {
				m_log.Info( string.Format("Create {0} '{1}' '{2}'", uniqueID, srcPath, destPath) );
			}
			// be sure dest dir exists
			string destDir = Path.GetDirectoryName(destPath);
			// The destination folder is created before a transcoder is looked for, so it exists
			// even when no job is made.
			if(!Directory.Exists(destDir)) 
			{
				Directory.CreateDirectory(destDir);
			}

			ITranscode tc = null;
			// find appropriate transcoder
			tc = CreateJobByFile(srcPath, destPath);
			// With no transcoder found, the error is only logged and null is returned, which Add
			// and Insert treat as "nothing queued".
			if(tc == null) 
			{
				string msg = string.Format(ResourceMgr.Main.Localized("UnableToEncode_0_from_1"), srcPath, destPath);
				if(m_log.IsErrorEnabled) {
					m_log.Error(msg);
				}
			}
			if(tc != null) 
			{
				tc.ID 							= uniqueID;
				tc.Name							= Path.GetFileName(srcPath);
				tc.SourceFilePath				= srcPath;
				tc.DestinationFilePath			= destPath;
				// Delegate.Combine keeps any handlers the job already has and appends this
				// manager's callbacks after them.
				tc.ProgressHandler	= 
					(JobProgressHandler)Delegate.Combine(tc.ProgressHandler, new JobProgressHandler(JobProgressCallback));
				tc.CompleteHandler	= 
					(JobCompleteHandler)Delegate.Combine(tc.CompleteHandler, new JobCompleteHandler(JobCompleteCallback));
			}
			return tc;
		}

		public int Add(string uniqueID, string srcPath, string destPath)
		{
			if(m_log.IsInfoEnabled) {
				m_log.Info( string.Format("Add {0} '{1}' '{2}'", uniqueID, srcPath, destPath) );
			}
			// For example, "a.avi" to "b.mp4" with no ID gets the ID "a.avi b.mp4", so the same
			// pair cannot be queued twice.
			if(uniqueID == null || uniqueID.Length < 1) 
			{
				uniqueID = srcPath + " " + destPath;
			}
			// already in list?
			int idx = Items.FindByID(uniqueID);
			if(idx != -1) 
			{
				if(m_log.IsWarnEnabled) {
					m_log.Warn( string.Format("Add {0} - uniqueID already in list!", uniqueID) );
				}
				return idx;
			}

			ITranscode tc = CreateJob(uniqueID, srcPath, destPath);
			// Returns -1 when no transcoder accepts the files, because idx still holds the
			// FindByID result.
			if(tc != null) 
			{
				idx = Items.Add(tc);
				OnJobMgrChanged(new JobEventArgs(tc));
			}
			return idx;
		}

		public int Insert(int idx, string uniqueID, string srcPath, string destPath)
		{
			if(m_log.IsInfoEnabled) {
				m_log.Info( string.Format("Insert {0} at {1} '{2}' '{3}'", uniqueID, idx, srcPath, destPath) );
			}
			if(uniqueID == null || uniqueID.Length < 1) 
			{
				uniqueID = srcPath + " " + destPath;
			}
			// already in list?
			int listIdx = Items.FindByID(uniqueID);
			if(listIdx != -1) 
			{
				if(m_log.IsWarnEnabled) {
					m_log.Warn( string.Format("Insert {0} - uniqueID already in list!", uniqueID) );
				}
				return listIdx;
			}

			ITranscode tc = CreateJob(uniqueID, srcPath, destPath);
			if(tc != null) 
			{
				// The returned index comes from Items.Insert; subscribers are notified only when a
				// job was created.
				idx = Items.Insert(idx, tc);
				OnJobMgrChanged(new JobEventArgs(tc));
			}
			return idx;
		}

		public override bool Retry(int idx) 
		{
			try 
			{
				// The job is removed first; if it is not in progress it is re-queued at the end
				// under the same ID, which is no longer present, with its name and template copied
				// and the old job disposed. Any exception or an in-progress job gives false.
				ITranscode tc = GetItem(idx);
				Items.RemoveAt(idx);
				if(tc.Status != EJobStatus.Inprogress) 
				{
					int newIdx = Add(tc.ID, tc.SourceFilePath, tc.DestinationFilePath);
					Items[newIdx].Name = tc.Name;
					GetItem(newIdx).SetTemplate(tc.GetTemplate());
					tc.Dispose();
					tc = GetItem(newIdx);
					OnJobMgrChanged(new JobEventArgs(tc));
					return true;
				}
			} 
			catch 
			{
			}
			return false;
		}

		/// <summary>
		/// Determine current rate of processing in bytes/second
		/// </summary>
		/// <param name="tc">Transcode job.</param>
		/// <returns>Bytes/second or 0 if not in progress.</returns>
		public int Rate(ITranscode tc) 
		{
			if(tc != null && m_log.IsInfoEnabled) {
				m_log.Info( string.Format("Rate {0}-{1}", tc.ID, tc.Name) );
			}
			int rate = 0;
			if(tc == null) 
			{
				return rate;
			}

			if(tc.Status == EJobStatus.Inprogress || tc.Status == EJobStatus.Paused) 
			{
				// Bytes processed over elapsed seconds, truncated: 5,000,000 bytes after 4 s gives
				// 1,250,000; jobs in any other status, or with no elapsed time yet, give 0.
				TimeSpan elapsed = tc.ElapsedTime;
				if(elapsed.TotalSeconds > 0) {
					rate = (int)(tc.BytesProcessed / tc.ElapsedTime.TotalSeconds);
				}
			}
			return rate;
		}

		/// <summary>
		/// Determine current rate of processing in bytes/second
		/// </summary>
		/// <param name="idx">TranscodeMgr list index.</param>
		/// <returns>Bytes/second or 0 if not in progress.</returns>
		public int Rate(int idx) 
		{
			return Rate(Items[idx] as ITranscode);
		}

		/// <summary>
		/// Returns a "best guess" estimation of the amount of time remaining.
		/// </summary>
		/// <param name="tc">Transcode job.</param>
		/// <returns>Estimated time remaining.</returns>
		public TimeSpan EstimateTimeRemaining(ITranscode tc) 
		{
			if(tc != null && m_log.IsInfoEnabled) {
				m_log.Info( string.Format("EstimateTimeRemaining {0}-{1}", tc.ID, tc.Name) );
			}
			TimeSpan remainingTime = TimeSpan.FromTicks(0);
			if(tc == null) 
			{
				return remainingTime;
			}

			if(tc.Status == EJobStatus.Inprogress || tc.Status == EJobStatus.Paused) 
			{
				int rate = Rate(tc);
				if(rate > 0) 
				{
					double bytesRemaining	= tc.TotalSizeInBytes - tc.BytesProcessed;
					remainingTime = TimeSpan.FromSeconds((int)(bytesRemaining / rate));
				} 
				else 
				{
					// Without a byte rate, the estimate scales elapsed time by percent done: 30 s
					// at 25% gives 120 s in total, so 90 s remain.
					TimeSpan itemElapsedTime = tc.ElapsedTime;
					remainingTime = TimeSpan.FromSeconds(((int)((itemElapsedTime.TotalSeconds*100.0)/tc.ProgressPercentage)-tc.ElapsedTime.TotalSeconds));
				}
			}
			return remainingTime;
		}

		/// <summary>
		/// Returns a "best guess" estimation of the amount of time remaining.
		/// </summary>
		/// <param name="idx">TranscodeMgr list index.</param>
		/// <returns>Estimated time remaining.</returns>
		public TimeSpan EstimateTimeRemaining(int idx) 
		{
			return EstimateTimeRemaining(Items[idx] as ITranscode);
		}

		#region persistence interface

		// load
		public static void Load(string fileName, ref TranscodeMgr transcodeMgr, ISynchronizeInvoke guiContext)
		{
			if(m_log.IsInfoEnabled) {
				m_log.Info( string.Format("Loading TranscodeMgr {0}- start", fileName) );
			}
			transcodeMgr = null;
			// A missing file gives a new empty manager; unreadable data or an object of another
			// type also gives a new one and deletes the file.
			if(!File.Exists(fileName)) 
			{
				transcodeMgr = new TranscodeMgr();
				if(m_log.IsWarnEnabled) {
					m_log.Warn( string.Format("File {0} does not exist.", fileName) );
				}
			} 
			else 
			{
				FileStream fs = null;
				try 
				{
					fs = File.OpenRead(fileName);
					BinaryFormatter bf = new BinaryFormatter();
					transcodeMgr = bf.Deserialize(fs) as TranscodeMgr;

				} 
				catch(Exception ex) 
				{
					if(m_log.IsErrorEnabled) {
						m_log.Error( string.Format("Loading TranscodeMgr {0} - exception {1}", fileName, ex.Message) );
					}
				} 
				finally 
				{
					if(fs != null) 
					{
						fs.Close();
					}
					if(transcodeMgr == null) 
					{
						transcodeMgr = new TranscodeMgr();
						if(File.Exists(fileName)) 
						{
							File.Delete(fileName);
							if(m_log.IsWarnEnabled) {
								m_log.Warn( string.Format("Loading TranscodeMgr {0} - deleting bad file", fileName) );
							}
						}
					}
				}
			}

			// The GUI context is assigned after loading on every path, then Restart runs with it
			// in place.
			transcodeMgr.GUIContext = guiContext;
			transcodeMgr.Restart();
			if(m_log.IsInfoEnabled) {
				m_log.Info( string.Format("Loading TranscodeMgr {0}- end", fileName) );
			}
		}

		// load with default transcoder state file
		public static void Load(ref TranscodeMgr transcodeMgr, ISynchronizeInvoke guiContext)
		{
			// The default file name comes from JobMgr.SaveStateFileName for this type.
			TranscodeMgr.Load(JobMgr.SaveStateFileName(typeof(TranscodeMgr)), ref transcodeMgr, guiContext);
		}
		#endregion

	} // TranscodeMgr
} // MediaManager
