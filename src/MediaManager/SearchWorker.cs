/*
 * Runs a full-text search over the media library as a job and appends each matching MediaItem to
 * the caller's collection. Each hit is mapped back to a library item through its stored "id"
 * field, and the job status is checked per hit so a cancelled job stops early.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Lucene.Net.Index;
using Lucene.Net.Analysis;
using Lucene.Net.Search;
using Lucene.Net.Documents;

using MediaManager.GUI;

namespace MediaManager
{
	public class SearchWorker : JobBase
	{
		#region Fields
		private MediaItemCollection m_mediaItems=null;
		public string SearchString
		{
			get{return m_searchString;}
		}
		private string m_searchString=null;
		private Type m_targetType=typeof(MediaItem);
		#endregion // Fields

		#region Constructors
		public SearchWorker(string searchString, MediaItemCollection mediaItems, Type targetType):base(searchString)
		{
			m_searchString=searchString;
			m_mediaItems=mediaItems;
			m_targetType=targetType;
			ProgressTime=TimeSpan.FromSeconds(0.5);
			Priority=ThreadPriority.BelowNormal;
		}
		#endregion // Constructors

		#region Methods
		public override void DoProcess()
		{
			if (m_status!=EJobStatus.Inprogress || m_searchString==null || m_searchString.Length<1)
			{
				return;
			}				
			Document[] searchHits=MediaItem.Library.FindByFullTextSearch(m_searchString);
			if (searchHits==null)
			{
				return;
			}
			ProgressUpdate();
			for (int idxHits=0; idxHits<searchHits.Length; ++idxHits)
			{
				Document doc=searchHits[idxHits];
				MediaItem file=MediaItem.Library.FindByID(doc.Get("id"));
				if (m_status!=EJobStatus.Inprogress)
				{
					return;
				}
				ProgressUpdate();
				// Only items of the requested type, with some media available and a source file
				// still on disk, are added; the lock serializes this with other code locking the
				// same collection.
				if (m_targetType.IsAssignableFrom(file.GetType()) && file.AnyMediaAvailable && File.Exists(file.SrcFilePath))
				{
					lock(m_mediaItems)
					{
						m_mediaItems.Add(file);
					}
				}
			}
		}
		#endregion // Methods
	}
} // MediaManager
