/*
 * Runs one tree-branch fill as a background job keyed by the branch's node paths, passing the
 * stored view, node, paths and flags unchanged to ViewCtrl.PopulateTreeViewBranch.
 */
using System.Windows.Forms;
using System.Threading;

using MediaManager.GUI;
using MediaManager.Playback;

namespace MediaManager
{
	public class TreeViewBranchExpandWorker : JobBase
	{
		#region Fields
		private static readonly log4net.ILog m_log=log4net.LogManager.GetLogger(typeof(TreeViewBranchExpandWorker));
		private ViewCtrl m_viewCtrl=null;
		private SNTreeView m_treeView=null;
		private TreeNode m_branchNode=null;
		private string m_nodePaths=null;
		private bool m_displayPlaylists=false;
		private bool m_forceClear=false;
		#endregion // Fields

		#region Constructors
		public TreeViewBranchExpandWorker(ViewCtrl viewCtrl, ref SNTreeView treeView, 
						TreeNode branchNode, string nodePaths, bool displayPlaylists, bool forceClear):base(nodePaths)
		{
			m_viewCtrl=viewCtrl;
			m_treeView=treeView;
			m_branchNode=branchNode;
			m_nodePaths=nodePaths;
			m_displayPlaylists=displayPlaylists;
			m_forceClear=forceClear;
			Priority=ThreadPriority.Normal;
		}
		#endregion // Constructors

		#region Methods
		public override void DoProcess()
		{
			if (m_status!=EJobStatus.Inprogress)
			{
				return;
			}
			// The status check lets a job cancelled before it starts skip the fill; once
			// PopulateTreeViewBranch begins, no further status checks are made.
			ProgressUpdate();
			m_viewCtrl.PopulateTreeViewBranch(m_treeView, m_branchNode, m_nodePaths, m_displayPlaylists, m_forceClear);
		}
		#endregion // Methods
	}
} // MediaManager
