/*
 * Keeps a list of UpdateFeedJob entries and saves it with BinaryFormatter. Because the constructor
 * is private, outside callers get an instance only through Load, which deserializes the saved file
 * or builds an empty manager, then sets GUIContext and calls Restart. Add and Insert key each job
 * by an ID that falls back to the RSS URL and refuse duplicates. They build each job through
 * CreateJob, which attaches this manager's callbacks, and then raise the change notification.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using MediaManager.GUI;

namespace MediaManager.Feeds
{
#region UpdateFeedMgr class
	[Serializable()]
	public sealed class UpdateFeedMgr : JobMgr
	{
		#region Fields
		/// <summary>
		/// Static, so the logger is not part of the serialized manager state.
		/// </summary>
		private static readonly log4net.ILog m_log=log4net.LogManager.GetLogger(typeof(UpdateFeedMgr));
		#endregion Fields

		#region Events
		/// <summary>
		/// These hide the base members of the same name; the overriding properties below read and
		/// write them, so handlers assigned through JobMgrChanged and JobMgrCompleted are stored
		/// here.
		/// </summary>
		private new event System.EventHandler m_jobMgrChanged;
		private new event System.EventHandler m_jobMgrCompleted;
		#endregion Events

		#region Properties ...
		public override System.EventHandler JobMgrChanged
		{
			get{return m_jobMgrChanged;}
			set{m_jobMgrChanged=value;}
		}
		
		public override System.EventHandler JobMgrCompleted
		{
			get{return m_jobMgrCompleted;}
			set{m_jobMgrCompleted=value;}
		}
		#endregion Properties ...

		#region Constructors
		private UpdateFeedMgr():base()
		{
		}
		#endregion Constructors

		#region Methods
		public UpdateFeedJob GetItem(int idx)
		{
			return Items[idx] as UpdateFeedJob;
		}

		private UpdateFeedJob CreateJob(string uniqueID, 
			MediaItemCollection mediaItems, 
			string rssUrl, string rssTitle, 
			DownloadMgr dlmgr)
		{
			if (m_log.IsInfoEnabled)
			{
				m_log.Info(String.Format("Create {0} '{1}' '{2}'", uniqueID, rssUrl, rssTitle)); 
			}
			UpdateFeedJob job=null;
			job=new UpdateFeedJob(uniqueID, mediaItems, rssUrl, rssTitle, dlmgr);
			if (job==null)
			{
				String message = 
					String.Format(ResourceMgr.Main.Localized("UnableToUpdateFeed_0_From_1"), 
					uniqueID, rssUrl);
				if (m_log.IsErrorEnabled)
				{
					m_log.Error(message);
				}
			}
			
			if(job != null)
			{				
				// Attaching both handlers lets the manager receive each job's progress and
				// completion callbacks.
				job.ProgressHandler += new JobProgressHandler (this.JobProgressCallback);
				job.CompleteHandler += new JobCompleteHandler (this.JobCompleteCallback);
			}
			return job;
		}

		public int Add(string uniqueID, 
					MediaItemCollection mediaItems, 
					string rssUrl, string rssTitle, 
					DownloadMgr dlmgr)
		{
			if (m_log.IsInfoEnabled)
			{
				m_log.Info(String.Format("Add {0} '{1}' '{2}'", uniqueID, rssUrl, rssTitle)); 
			}
			// A null or empty ID is replaced by the feed URL, so two ID-less adds of the same URL
			// collide and the second returns the first one's index.
			if (uniqueID==null || uniqueID.Length<1)
			{
				uniqueID=rssUrl;
			}
			int idx=this.Items.FindByID(uniqueID);
			if (idx!=-1)
			{
				if(m_log.IsWarnEnabled)
				{
					m_log.Warn(String.Format("Add {0} - uniqueID already in list!", uniqueID));
				}
				// A duplicate returns the existing index without building a job or raising an
				// event.
				return idx;
			}
			UpdateFeedJob job=CreateJob(uniqueID, mediaItems, rssUrl, rssTitle, dlmgr);
			if(job != null)
			{
				idx=this.Items.Add(job);				
				// Fire event
				OnJobMgrChanged(new JobEventArgs(job));
			}
			return idx;
		}

		public int Insert(int idx, 
					string uniqueID, 
					MediaItemCollection mediaItems,	
					string rssUrl, string rssTitle, 
					DownloadMgr dlmgr)
		{
			if (m_log.IsInfoEnabled)
			{
				m_log.Info(String.Format("Insert {0} at {1} '{2}' '{3}'", uniqueID, idx, rssUrl, rssTitle)); 
			}
			if (uniqueID==null || uniqueID.Length<1)
			{
				uniqueID=rssUrl;
			}
			int idx1=this.Items.FindByID(uniqueID);
			// On a duplicate the existing job's position is returned, not the requested idx.
			if(idx1 != -1)
			{
				if(m_log.IsWarnEnabled)
				{
					m_log.Warn(String.Format("Insert {0} - uniqueID already in list!", uniqueID));
				}
				return idx1;
			}
			UpdateFeedJob job=CreateJob(uniqueID, mediaItems, rssUrl, rssTitle, dlmgr);
			if(job != null)
			{				
				idx=this.Items.Insert(idx, job);
				// Fire event
				OnJobMgrChanged(new JobEventArgs(job));
			}
			return idx;
		}

		public static void Load(String fileName, ref UpdateFeedMgr updateFeedMgr, System.ComponentModel.ISynchronizeInvoke guiContext)

		{
			if (m_log.IsInfoEnabled)
			{
				m_log.Info(String.Format("Loading UpdateFeedMgr {0}- start", fileName));
			}

			// The ref argument is cleared first so the null check in the finally block detects a
			// failed load.
			updateFeedMgr=null;
			if(!File.Exists(fileName))
			{
				updateFeedMgr = new UpdateFeedMgr();
				if (m_log.IsWarnEnabled)
				{
					m_log.Warn(String.Format("File {0} does not exist.", fileName));
				}
			}
			else
			{
				FileStream fs = null;
				try
				{
					fs = File.OpenRead(fileName);
					BinaryFormatter deserializer = new BinaryFormatter();
					// The 'as' cast yields null if the file holds some other type, which the
					// finally block handles like a read failure.
					updateFeedMgr = deserializer.Deserialize(fs) as UpdateFeedMgr;
				}
				catch(Exception ex)
				{
					if (m_log.IsErrorEnabled)
					{
						m_log.Error(String.Format("Loading UpdateFeedMgr {0} - exception {1}", fileName, ex.Message));
					}
				}
				finally
				{
					if(fs != null)
						fs.Close();
					// Runs after both success and exception: a missing result is replaced by an
					// empty manager and the unreadable file is deleted, so the next load does not
					// hit it again.
					if(updateFeedMgr == null)
					{
						updateFeedMgr = new UpdateFeedMgr();
						if(File.Exists(fileName))
						{
							File.Delete(fileName);
							if (m_log.IsWarnEnabled)
							{
								m_log.Warn(String.Format("Loading UpdateFeedMgr {0} - deleting bad file", fileName));
							}
						}
					}
				}
			}
			// Every path above leaves a non-null manager, so the context is always assigned before
			// Restart.
			updateFeedMgr.GUIContext = guiContext;
			updateFeedMgr.Restart();

			if (m_log.IsInfoEnabled)
			{
				m_log.Info(String.Format("Loading UpdateFeedMgr {0}- end", fileName));
			}
		}

		public static void Load(ref UpdateFeedMgr updateFeedMgr, System.ComponentModel.ISynchronizeInvoke guiContext)

		{
			// Uses the default save-state file name derived from this type.
			Load(SaveStateFileName(typeof(UpdateFeedMgr)), ref updateFeedMgr, guiContext);
		}
		#endregion Methods
	}
#endregion UpdateFeedMgr class
}
