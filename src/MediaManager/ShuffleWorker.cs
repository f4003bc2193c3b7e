/*
 * Picks a random set of media items from the selected tree node, or from the current search
 * results, until a disk-space or playing-time budget is filled. The constructor sets at most one
 * nonzero budget from the shuffle type. DoProcess gathers candidate paths, clears the shared item
 * collection, then draws paths with a Random seeded from m_seed, importing each and adding it when
 * it fits. Every drawn path leaves the candidate list whether used or not, so none is tried twice.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using MediaManager.Dialogs;
using MediaManager.GUI;
using MediaManager.Playback;

namespace MediaManager
{
	public class ShuffleWorker : JobBase
	{
		#region Fields
		private MediaItemCollection m_mediaItems=null;
		private int m_totalFileCount=0;
		private Type m_targetType=typeof(MediaItem);
		private bool m_usePlaylists=true;
		private ArrayList m_shufflePathList=new ArrayList();
		private int m_seed=0;
		private ViewCtrl m_viewCtrl=null;
		private SNTreeView m_treeView=null;
		private TreeNode m_selectedNode=null;
		private long m_totalSpaceUsed=0;
		private long m_totalSpaceAvail=0;
		private int m_totalTimeUsed=0;
		private int m_totalTimeAvail=0;
		private int m_templateBitrate=0;
		#endregion // Fields
		
		#region Properties...
		public int TotalFileCount
		{
			get{return m_totalFileCount;}
		}
		public bool UsePlaylists
		{
			get{return m_usePlaylists;}
			set{m_usePlaylists=value;}
		}
		#endregion // Properties...
		
		#region Constructors
		public ShuffleWorker(int seed, ViewCtrl viewCtrl, ref SNTreeView treeView, 
						TreeNode selectedNode, MediaItemCollection mediaItems, 
						Type targetType,
						EShuffleType shuffleType, 
						long spaceAvail, 
						int templateBitrate):base(seed.ToString())
		{
			m_seed=seed;
			m_viewCtrl=viewCtrl;
			m_treeView=treeView;
			m_selectedNode=selectedNode;
			m_mediaItems=mediaItems;
			m_targetType=targetType;
			m_templateBitrate=templateBitrate;
			// Fill uses all of spaceAvail, HalfFill half (1000 becomes 500); the hour modes set a
			// time budget of 3600 per hour. An unlisted type leaves both budgets zero and
			// DoProcess returns at once.
			switch (shuffleType)
			{
				case EShuffleType.Fill:
					m_totalSpaceAvail=spaceAvail;
					m_totalTimeAvail=0;
					break;
				case EShuffleType.HalfFill:
					m_totalSpaceAvail=spaceAvail/2;
					m_totalTimeAvail=0;
					break;
				case EShuffleType.OneHour:
					m_totalTimeAvail=3600;
					m_totalSpaceAvail=0;
					break;
				case EShuffleType.TwoHours:
					m_totalTimeAvail=3600*2;
					m_totalSpaceAvail=0;
					break;
				case EShuffleType.FourHours:
					m_totalTimeAvail=3600*4;
					m_totalSpaceAvail=0;
					break;
			}
			ProgressTime=TimeSpan.FromSeconds(1.0);
		}
		#endregion // Constructors

		#region Methods
		private void FindAllFilesInTreeNodeFolder(TreeNode treeNode, ref ArrayList paths)
		{
			// Any exception ends collection for this node and its remaining children but keeps the
			// paths already added.
			try
			{
				string fullpath=treeNode.Tag as string;
				// A childless node is populated first so the recursion below can reach its
				// subfolders and playlists.
				if (treeNode.Nodes==null || treeNode.Nodes.Count==0)
				{
					m_viewCtrl.PopulateTreeViewBranch(m_treeView, treeNode, fullpath, UsePlaylists, true);
				}
				// The tag may hold several paths joined by AppConsts.ConcatPathSepChar. Folders
				// add only their own top-level files; other paths are read as playlists, whose
				// relative entries resolve against the playlist's folder and are added only if not
				// already listed.
				foreach (string fpath in fullpath.Split(AppConsts.ConcatPathSepChar))
				{
					if (Directory.Exists(fpath))
					{
						string[] files=Directory.GetFiles(fpath);
						paths.AddRange(files);
					}
					else
					{
						MediaManager.Playback.Playlist playlist=MediaManager.Playback.Playlist.IsFilePathAPlaylist(fpath);
						if (playlist!=null)
						{
							string playlistDir=Path.GetDirectoryName(fpath);
							foreach (MediaManager.Playback.PlaylistItem plitem in playlist)
							{
								if (m_status!=EJobStatus.Inprogress)
								{
									break;
								}
								string plitemFilePath=(Path.IsPathRooted(plitem.FilePath) ? plitem.FilePath : Path.GetFullPath(Path.Combine(playlistDir, plitem.FilePath)));
								if (!paths.Contains(plitemFilePath))
								{
									paths.Add(plitemFilePath);
								}
							}
						}
					}
				}
				foreach (TreeNode childNode in treeNode.Nodes)
				{
					if (m_status!=EJobStatus.Inprogress)
					{
						break;
					}
					ProgressUpdate();
					FindAllFilesInTreeNodeFolder(childNode, ref paths);
				}
			}
			catch
			{
			}
		}

		public override void DoProcess()
		{
			// Nothing to do without a tree or when both budgets are below one, for instance
			// HalfFill with a spaceAvail of 1.
			if (m_status!=EJobStatus.Inprogress || m_treeView==null || (m_totalSpaceAvail<1 && m_totalTimeAvail<1))
			{
				return;
			}
			ProgressUpdate();
			TreeNode shuffleNode=m_treeView.Nodes[0];
			try
			{
				shuffleNode=m_selectedNode;
			}
			catch {}
			// Search results are copied as paths before m_mediaItems is cleared below, since that
			// collection then becomes the output list.
			if (((string)shuffleNode.Tag).Equals(ViewCtrl.SearchResultsTag))
			{
				foreach (MediaItem file in m_mediaItems)
				{
					m_shufflePathList.Add(file.SrcFilePath);
				}
			}
			else
			{
				FindAllFilesInTreeNodeFolder(shuffleNode, ref m_shufflePathList);
			}
			m_mediaItems.Clear();
		// We don't know how large a file will be until we transcode it so double estimated size if not enough space left
		long sizeExtra=0;
		// Estimate how much over time should be used so so we don't finish up
		// with totalTimeUsed way over totalTimeAvail (because of the length of last file encoded)
		long timeExtra=0;
	
			m_totalFileCount=m_shufflePathList.Count;
			Random rand=new Random(m_seed);
		// Runs while candidates remain and used plus slack is under the budget. Example in
		// one-hour mode: at 3500 used, a 300-long item fails (3800 > 3600) and adds 15 slack;
		// after seven such misses 3500+105 passes 3600 and the loop ends.
		while (((m_totalSpaceAvail > (m_totalSpaceUsed+sizeExtra)) ||
				(m_totalTimeAvail > (m_totalTimeUsed+timeExtra))) && m_shufflePathList.Count>0)
		{
				if (m_status!=EJobStatus.Inprogress)
				{
					break;
				}
				if (m_totalSpaceAvail>0)
				{
					// Progress counts slack as used: 250 used plus 50 slack of 1000 shows 30
					// percent.
					ProgressPercentage=(m_totalSpaceUsed+sizeExtra)*100.0f/m_totalSpaceAvail;
				}
				else
				{
					ProgressPercentage=(m_totalTimeUsed+timeExtra)*100.0f/m_totalTimeAvail;
				}
				ProgressUpdate();

					int pos=rand.Next(m_shufflePathList.Count);
				string file=m_shufflePathList[pos] as string;
				MediaItem mediaItem=null; 
				try
				{
					// Import or metadata failures are swallowed, leaving mediaItem null or stale;
					// the finally always drops the path from the candidates.
					mediaItem=MediaItem.Import(file, false);
					if (!mediaItem.ArePropertiesUpToDate)
					{
						mediaItem.GetMetadataAndThumbImages();
					}
				}
				catch {}
				finally
				{
					m_shufflePathList.RemoveAt(pos);
				}
				if (mediaItem!=null && m_targetType.IsAssignableFrom(mediaItem.GetType()) && mediaItem.AnyMediaAvailable)
				{
						// Don't copy if it's a DRM file and we can't copy it 
						// ever to the device
						if (mediaItem.LicenseInfo.IsDRMProtected && 
							(!mediaItem.LicenseInfo.CopyToDeviceAllowed ||
							!MainForm.CurrentDevice.SupportsWMDRM()))
						{
							// DRM items that can never go to the current device are skipped
							// without adding slack.
							continue;
						}
				if (m_totalSpaceAvail>0)
				{
					long estimatedSize=mediaItem.EstimateEncodedSize(m_templateBitrate);
							if (m_totalSpaceUsed+estimatedSize <= m_totalSpaceAvail)
					{
						// An item is counted only if its metadata is current or can be loaded;
						// otherwise control falls through and adds slack as if it had not fit.
						if (mediaItem.ArePropertiesUpToDate || mediaItem.GetMetadataAndThumbImages())
						{
									m_totalSpaceUsed+=estimatedSize;
							lock(m_mediaItems)
							{
										m_mediaItems.Add(mediaItem);
							}
									continue;
								}
							}
						// We can't fit one (estimated) file so assume we have enough 
						// because we'll skip one when we go over 
								sizeExtra+=AppConsts.OneMeg/4;
						}
						else if (!mediaItem.Opaque)
						{
							// In time mode opaque items are skipped without adding slack.
							int runtime=mediaItem.Runtime;
							if (m_totalTimeUsed+runtime <= m_totalTimeAvail)
						{
							if (mediaItem.ArePropertiesUpToDate || mediaItem.GetMetadataAndThumbImages())
							{
									m_totalTimeUsed+=runtime;
								lock(m_mediaItems)
								{
										m_mediaItems.Add(mediaItem);
								}
									continue;
							}
						}
							// We can't fit one (estimated) file so assume we have enough 
							// because we'll skip one when we go over 
							timeExtra+=15;
				}
			}
			}
		}
		#endregion // Methods
	}
} // MediaManager
