/*
 * Builds and refreshes the control's two feed trees and the media list rows. UpdateTreeView and
 * UpdateDirectoryTreeView rebuild top-level nodes from the subscribed and directory OPML
 * documents, tagging each node with its OpmlOutline, then restore the earlier selection by full
 * path. UpdateTreeViewNode and PopulateTreeViewBranch recurse through those outlines: OPML folders
 * reload their children over the network when stale, and RSS feeds are queued as jobs in the
 * UpdateFeedMgr, whose completion event is wired up by the UpdateFeedMgr property. The Sync
 * variants run the same updates on the control's UI thread through Invoke. UpdateListViewItem
 * finds the list row for one media item and redraws its columns, status icon and progress bar.
 */
using System;
using System.Drawing;
using System.Net;
using System.Data;
using System.IO;
using System.Threading;

using System.Windows.Forms;

using RSS;
using MediaManager.GUI;
using MediaManager.Feeds;
using MediaManager.Dialogs;
using MediaManager.Utils;
using MediaManager.Zoomer;

namespace MediaManager
{
	#region FeedViewCtrl
	public partial class FeedViewCtrl : UserControl, MediaManager.Zoomer.IPointToItemMapper
	{
		#region Treeview
		/// <summary>
		/// Depth-first search over firstNode, its following siblings and all their descendants,
		/// returning the first node whose FullPath equals fullPath exactly, or null. Each node's
		/// children are searched before its next sibling. For roots A and C, where A has child B,
		/// the path of B is found after checking A and then A's children, and C is never visited.
		/// </summary>
		private TreeNode SelectNodeFromPath(string fullPath, TreeNode firstNode)
		{
			if (firstNode == null || fullPath == null)
			{
				return null;
			}

			TreeNode curNode = firstNode;
			TreeNode foundNode = null;

			// The loop ends either on a match or through a break, when a child search succeeds or
			// the sibling chain runs out.
			while (foundNode == null)
			{
				if (curNode.FullPath.Equals(fullPath))
				{
					foundNode = curNode;
				}
				else
				{
					if (curNode.FirstNode != null)
					{
						// Recursion covers the whole subtree, so stack depth grows with nesting
						// depth, not with the number of siblings.
						foundNode = SelectNodeFromPath(fullPath, curNode.FirstNode);
						if (foundNode != null)
						{
							break;
						}
					}

					if (curNode.NextNode != null)
					{
						curNode = curNode.NextNode;
					}
					else
					{
						break;
					}
				}
			}

			return foundNode;
		}

		/// <summary>
		/// Searches from the first root across all roots. An empty tree or a null path clears the
		/// selection, and so does a path that matches nothing, because the search then returns
		/// null.
		/// </summary>
		public void SelectTreeNodeFromPath(string fullPath)
		{
            if (treeView == null || treeView.Nodes == null || fullPath == null 
            || treeView.Nodes.Count < 1)
			{
                if (treeView != null)
                {
				    treeView.SelectedNode = null;
                }
                return;
			}
            TreeNode node = SelectNodeFromPath(fullPath, treeView.Nodes[0]);
            treeView.SelectedNode = node;
		}

		/// <summary>
		/// Gives the selected node's full path, or an empty string when nothing is selected;
		/// setting it reselects by path through SelectTreeNodeFromPath.
		/// </summary>
		public string TreeNodePath
		{
			get
			{
				if (treeView.SelectedNode != null)
				{
					// return the path of the current treeview selected node
					string result = treeView.SelectedNode.FullPath;

					// is the output node text suffixed with "(updating)"?
					// if so, we want to strip that out.
					if (result.EndsWith(UpdatingSuffixString))
					{
						// Stripping happens only when the path ends with the suffix, and then
						// Replace removes every occurrence of it in the path.
						result = result.Replace(UpdatingSuffixString, "");
					}

					return result;
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				SelectTreeNodeFromPath(value);
			}
		}

		/// <summary>
		/// Uses the same sibling-then-descendant walk as SelectNodeFromPath, but matches the node
		/// whose Tag is an OpmlOutline with XmlUrl equal to url. Nodes without an outline tag are
		/// not matched, but their children are still searched.
		/// </summary>
		private TreeNode FindNodeFromUrl(string url, TreeNode firstNode)
		{
			if (firstNode == null || url == null)
			{
				return null;
			}

			TreeNode curNode = firstNode;
			TreeNode foundNode = null;

			while (foundNode == null)
			{
				OpmlOutline outline = curNode.Tag as OpmlOutline;
				if (outline != null && outline.XmlUrl != null
				&& outline.XmlUrl.Equals(url))
				{
					foundNode = curNode;
				}
				else
				{
					if (curNode.FirstNode != null)
					{
						foundNode = FindNodeFromUrl(url, curNode.FirstNode);
						if (foundNode != null)
						{
							break;
						}
					}

					if (curNode.NextNode != null)
					{
						curNode = curNode.NextNode;
					}
					else
					{
						break;
					}
				}
			}

			return foundNode;
		}
		#endregion

		#region Lifetime UpdateFeedMgr
		public MediaManager.Feeds.UpdateFeedMgr UpdateFeedMgr
		{
			get
			{
				return m_updateFeedMgr;
			}
			// The handler is detached from the old manager before the swap, so a replaced manager
			// no longer calls UpdateFeedMgr_Completed. Removing with a new delegate instance works
			// because delegates compare by target and method.
			set
			{
				if (m_updateFeedMgr != null)
				{
					m_updateFeedMgr.JobMgrCompleted -= new System.EventHandler(UpdateFeedMgr_Completed);
				}

				m_updateFeedMgr = value;

				if (m_updateFeedMgr != null)
				{
					m_updateFeedMgr.JobMgrCompleted += new System.EventHandler(UpdateFeedMgr_Completed);
				}
			}
		}
		#endregion

		#region Treeview Management
		#region Update
		/// <summary>
		/// Refreshes one node from the OpmlOutline in its Tag, and does nothing but invalidate for
		/// other nodes. The outline's type, lowercased, picks the branch: a link type is first
		/// resolved to OPML or RSS, an OPML folder reloads or reuses its child outlines, an RSS
		/// feed may get an update job, and an untyped outline with items is shown as a plain
		/// branch.
		/// </summary>
		public void UpdateTreeViewNode(TreeView tv, TreeNode tn, bool refreshRss, bool download, bool expandAllNodes)
		{
			OpmlOutline rssOutline = tn.Tag as OpmlOutline;

			if (rssOutline != null)
			{
				if (rssOutline.Type != null)
				{
					// first set the title of the node to the title of its opmloutline
					// unless it doesn't have one, then set it to Unknown Title
					if (rssOutline.Title != null)
					{
						tn.Text = rssOutline.Title;
					}
					else
					{
						tn.Text = ResourceMgr.Main.Localized("ParenUnknownTitleParen");
					}

                    //
                    // Need to fill in the type attribute if it is missing
                    //
                    if (rssOutline.Type.ToLower().Equals(LinkType))
                    {
                        // The check uses XmlUrl, falling back to Url, lowercased. If the URL
                        // contains OpmlType text anywhere, the outline becomes OPML, and otherwise
                        // RSS. The outline itself is changed, so later passes take the direct
                        // branch.
                        string url = rssOutline.XmlUrl;
                        if (url == null) url = rssOutline.Url;
                        url = (url ?? string.Empty).ToLower();
                        if (url.IndexOf(OpmlType) >= 0) rssOutline.Type = OpmlType;
                        else rssOutline.Type = RssType;
                    }

                    //
					// if it is an opml type, update its items first,
					// then go ahead and populate the branch
					//
                    if (rssOutline.Type.ToLower().Equals(OpmlType))
					{
						tn.ImageIndex = 9;	// CLOSED folder
						tn.SelectedImageIndex = 9;

						// A reload happens when forced, when the TTL has run out, or when the node
						// is shown expanded but has no cached items. For example, with a 60-minute
						// TTL and a last refresh 61 minutes ago, LastTimeRefreshed plus the TTL is
						// earlier than now, so it reloads.
						TimeSpan ttl = new TimeSpan(0, AppState.State.DefaultTtlForOpmlInMinutes, 0);
						
						// this was updated more than N minutes ago, need to refresh it!
						if (refreshRss || rssOutline.LastTimeRefreshed.Add(ttl) < DateTime.UtcNow || ((tn.IsExpanded || expandAllNodes) && rssOutline.Items.Count == 0))
						{
							// If both URLs are null, new Uri throws and the catch block marks the
							// node with a connection error.
							string xmlUrl = rssOutline.XmlUrl;
							if (xmlUrl == null) xmlUrl = rssOutline.Url;

							// now reload it from the internet!
							try
                            {
                                // Refresh repaints now, so the updating suffix is visible while
                                // the load below runs on this thread.
                                tn.Text += UpdatingSuffixString;
                                tv.Refresh();

								OpmlDocument opmlDoc = new OpmlDocument(new Uri(xmlUrl), m_rssCacheMgr.WebProxy);
								
								if (opmlDoc != null)
								{
									// first set the title of the node to the title of its opmloutline
									// unless it doesn't have one, then set it to Unknown Title
									if (rssOutline.Title != null)
									{
										tn.Text = rssOutline.Title;
									}
									else
									{
										tn.Text = ResourceMgr.Main.Localized("ParenUnknownTitleParen");
									}
								
									tv.Refresh();

									// The timestamp is set only after a successful load, so a
									// failed load is retried on the next pass.
									rssOutline.LastTimeRefreshed = DateTime.UtcNow;

									// we put the new outline items in instead of this node...
									rssOutline.Items.Clear();
									foreach (OpmlOutline outline in opmlDoc.Body.Items)
									{
										rssOutline.Items.Add(outline);
									}

									// OK - now fill in some child nodes under that node
									PopulateTreeViewBranch(tv, tn, rssOutline.Items, refreshRss, download, expandAllNodes);
								}
							}
							catch
							{
								// Any exception adds the error text after the text that still
								// carries the updating suffix, and removes the node's children.
								tn.Text += ResourceMgr.Main.Localized("ParenConnectionErrorParen");
								tn.Nodes.Clear();
							}
						}
						else if (rssOutline.Items.Count > 0)
						{
							// Reuses the cached child outlines without going to the network.
							PopulateTreeViewBranch(tv, tn, rssOutline.Items, refreshRss, download, expandAllNodes);
						}
						else if (tn.Nodes != null && tn.Nodes.Count < 1)
						{
							// Gives an empty folder one child, so the node can be expanded before
							// anything has been loaded.
							tn.Nodes.Add(new TreeNode(ResourceMgr.Main.Localized("ParenUpdatingParen")));
						}
					}
                    else if (rssOutline.Type.ToLower().Equals(RssType))
                    {
                        tn.ImageIndex = 8;
                        tn.SelectedImageIndex = 8;

                        // A feed gets a job only when a refresh or download is asked for;
                        // otherwise only its icon is set.
                        if (refreshRss || download)
                        {
                            string treeNodeFullPath = tn.FullPath;

                            tn.ImageIndex = 11;
                            tn.SelectedImageIndex = 11;

                            // Only a non-negative index from Add leads to the job being set up.
                            // The job takes the outline's refresh time and item limits before
                            // StartTopJobs runs.
                            int index = m_updateFeedMgr.Add(treeNodeFullPath, null, rssOutline.XmlUrl, rssOutline.Title, m_downloadMgr);
                            if (index >= 0)
                            {
                                UpdateFeedJob updJob = m_updateFeedMgr.Items[index] as UpdateFeedJob;
                                updJob.ForceRssDownload = refreshRss;
                                updJob.DownloadFiles = download;
                                updJob.LastTimeRefreshed = rssOutline.LastTimeRefreshed;
                                updJob.MaxItemsToDownload = rssOutline.MaxItemsToDownload;
                                updJob.MaxItemsToKeep = rssOutline.MaxItemsToKeep;
                                updJob.AutomaticallySyncFreshContent = rssOutline.AutomaticallySyncFreshContent;
                                m_updateFeedMgr.StartTopJobs();
                            }

                            // first set the title of the node to the title of its opmloutline
                            // unless it doesn't have one, then set it to Unknown Title
                            if (rssOutline.Title != null)
                            {
                                tn.Text = rssOutline.Title;
                            }
                            else
                            {
                                tn.Text = ResourceMgr.Main.Localized("ParenUnknownTitleParen");
                            }
                        }
                    }
                }
                // If a node without a type has children, show them as a folder branch.
                else if (rssOutline.Items.Count > 0)
                {
                    // Untyped outlines with items, such as plain groupings, are filled in like
                    // folders but never loaded from a URL.
                    PopulateTreeViewBranch(tv, tn, rssOutline.Items, refreshRss, download, expandAllNodes);
                }
			}

			tv.Invalidate();
		}

		/// <summary>
		/// Invoke runs UpdateTreeViewNode on the thread that owns the control and blocks until it
		/// finishes. An interrupted caller just returns, and any other exception passes to the
		/// caller.
		/// </summary>
		public void UpdateTreeViewNodeSync(TreeView tv, TreeNode tn, bool refreshRss, bool download, bool expandAllNodes)
		{
            try
            {
			    UpdateTreeViewNodeDelegate d = new UpdateTreeViewNodeDelegate(UpdateTreeViewNode);
			    this.Invoke(d, new object[]{tv, tn, refreshRss, download, expandAllNodes});
            }
            catch (ThreadInterruptedException)
            {
                // Interrupted
            }
		}

		/// <summary>
		/// Visits only top-level nodes; deeper nodes are reached through PopulateTreeViewBranch,
		/// and only under expanded branches or when expandAllNodes is set.
		/// </summary>
		public void PopluateTreeView(TreeView tv, bool refreshRss, bool download, bool expandAllNodes)
		{
			for (int i = 0; i < tv.Nodes.Count; i++)
			{
				TreeNode tn = tv.Nodes[i] as TreeNode;
				OpmlOutline rssOutline = tn.Tag as OpmlOutline;
				if (rssOutline != null)
				{
					UpdateTreeViewNode(tv, tn, refreshRss, download, expandAllNodes);
				}
			}
		}

		/// <summary>
		/// Same marshalling as UpdateTreeViewNodeSync, but for the whole tree.
		/// </summary>
		public void PopluateTreeViewSync(TreeView tv, bool refreshRss, bool download, bool expandAllNodes)
		{
            try
            {
			    PopluateTreeViewDelegate d = new PopluateTreeViewDelegate(PopluateTreeView);
			    this.Invoke(d, new object[]{tv, refreshRss, download, expandAllNodes});
            }
            catch (ThreadInterruptedException)
            {
                // Interrupted
            }
		}
		#endregion

		#region Populate
        /// <summary>
        /// Replaces branchNode's children with one node per non-null outline. An empty collection
        /// leaves the existing children, including any placeholder, in place. New nodes recurse
        /// into UpdateTreeViewNode only when the branch is expanded or expandAllNodes is set, so
        /// collapsed folders are not loaded. Text color comes from the treeView field, not from tv.
        /// </summary>
        public void PopulateTreeViewBranch(TreeView tv, TreeNode branchNode, OpmlOutlineCollection outlines, bool refreshRss, bool download, bool expandAllNodes)
		{
			if (	branchNode != null 
			    &&	branchNode.Nodes != null 
			    && 	outlines.Count > 0)
			{
				branchNode.Nodes.Clear();

				foreach (OpmlOutline outline in outlines)
				{
					TreeNode newNode = new TreeNode();
					if (outline != null)
					{
						newNode.Tag = outline;

						// first set the title of the node to the title of its opmloutline
						// unless it doesn't have one, then set it to Unknown Title
						if (outline.Title != null)
						{
							newNode.Text = outline.Title;
						}
						else
						{
							newNode.Text = ResourceMgr.Main.Localized("ParenUnknownTitleParen");
						}

                        newNode.ForeColor = treeView.ForeColor;

						newNode.ImageIndex = 11;
						newNode.SelectedImageIndex = 11;

						branchNode.Nodes.Add(newNode);

						if (branchNode.IsExpanded || expandAllNodes)
						{
							UpdateTreeViewNode(tv, newNode, refreshRss, download, expandAllNodes);
						}
					}
				}
			}
		}

        /// <summary>
        /// Returns false only for a null feed; otherwise returns true even when the import failed,
        /// after showing an error box.
        /// </summary>
        private bool AddFeedToMyFeeds(OpmlOutline newFeed)
        {
            if (newFeed != null)
            {
                // Starts as true, so a thrown exception and a false return from ImportOpmlOrRss
                // both lead to the error box in finally.
                bool errorOccurred = true;
                try
                {
                    // Download the feed and reinitialize it now
                    //-------------------------------------------
                    errorOccurred = !ImportOpmlOrRss(m_myFeedsOutline.Items, newFeed.XmlUrl);
                }
                catch
                {
                }
                finally
                {
                    if (errorOccurred)
                    {
                        //Show error
                        SNMessageBox.Show(this, String.Format(ResourceMgr.Main.Localized("UnableToSubscribeTo_0"), newFeed.XmlUrl), ResourceMgr.Main.Localized("SubscribeError"), SNMessageBoxButtons.OK, SNMessageBoxIcon.Error);
                    }
                }

                // The tree is refreshed whether or not the import succeeded.
                UpdateOpmlTreeView(treeView, null, false, false, false);
                return true;
            }
            return false;
        }
		#endregion

		#region Delegates
		/// <summary>
		/// Rebuilds treeView's top-level nodes from the subscribed document on a full update or
		/// when the tree is empty, then restores the selection by path. After a rebuild only roots
		/// exist, so a saved path below a root matches nothing and the first-node fallback below
		/// applies.
		/// </summary>
		protected virtual void UpdateTreeView(bool fullupdate)
		{
			if (this.DesignMode)
			{
				return; //<-- EXIT!
			}

			if (m_subscribedOpmlDoc == null)
			{
				LoadSubscribedFeeds(false);
			}

			treeView.SuspendLayout();

			treeView.BeginUpdate();
			// AfterSelect is detached so clearing and rebuilding nodes does not raise selection
			// handling for nodes that are being replaced.
			treeView.AfterSelect -= new TreeViewEventHandler(treeView_AfterSelect);

			string savedTreeNodePath = null;
			if (treeView.SelectedNode != null)
			{
				savedTreeNodePath = treeView.SelectedNode.FullPath;
			}

			// don't do this everytime.
			if (fullupdate || treeView.Nodes.Count < 1)
			{
				// Serializes the rebuild with any other code that locks on the same tree view
				// instance.
				lock (treeView)
				{
					treeView.Nodes.Clear();
					// does this tree node have branches of its own?
					foreach (OpmlOutline outline in m_subscribedOpmlDoc.Body.Items)
					{
                        // My Feeds is recognized by a case-insensitive title match on MyFeedsStr
                        // or its localized text, and the last match wins. The field is not reset
                        // first, so it keeps its earlier outline when no title matches.
                        if (outline.Title != null && (outline.Title.Equals(MyFeedsStr, StringComparison.InvariantCultureIgnoreCase) 
                        ||  outline.Title.Equals(ResourceMgr.Main.Localized(MyFeedsStr), StringComparison.InvariantCultureIgnoreCase)))
						{
							m_myFeedsOutline = outline;
						}

						TreeNode tn = new TreeNode();
						tn.Tag = outline;

						// first set the title of the node to the title of its opmloutline
						// unless it doesn't have one, then set it to Unknown Title
						if (outline.Title != null)
						{
							// Only the My Feeds title goes through localization; other titles are
							// shown as stored.
							if (m_myFeedsOutline == outline)
                            {
                                tn.Text = ResourceMgr.Main.Localized(outline.Title);
                            }
                            else
                            {
                                tn.Text = outline.Title;
                            }
                        }
						else
						{
							tn.Text = ResourceMgr.Main.Localized("ParenUnknownTitleParen");
						}

                        tn.ForeColor = treeView.ForeColor;
						tn.ImageIndex = 10;
						tn.SelectedImageIndex = 10;
						treeView.Nodes.Add(tn);
					}
				}
			}

			// On a full update the handler is reattached first, so restoring the selection raises
			// AfterSelect; otherwise the selection is restored silently.
			if (fullupdate)
			{
				treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
				TreeNodePath = savedTreeNodePath;
			}
			else
			{
				TreeNodePath = savedTreeNodePath;
				treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
			}
			// The getter returns empty whenever nothing is selected, so this runs when no saved
			// selection could be restored.
			if (string.IsNullOrEmpty(TreeNodePath) && treeView.SelectedNode == null && treeView.Nodes.Count > 0)
			{
				// The node is kept: AfterSelect's handler may move the selection on before it is expanded.
				TreeNode first = treeView.Nodes[0];
				treeView.SelectedNode = first;
			    first.Expand();
			}

			treeView.EndUpdate();
			treeView.ResumeLayout();

			treeView.Invalidate();
		}

		/// <summary>
		/// Follows the same rebuild and restore pattern for the directory tree, but without
		/// BeginUpdate. Selection is restored with SelectNodeFromPath directly, so the updating
		/// suffix is not stripped from the saved path.
		/// </summary>
		protected virtual void UpdateDirectoryTreeView(bool fullupdate)
		{
			if (this.DesignMode)
			{
				return; //<-- EXIT!
			}

			if (m_directoryOpmlDoc == null)
			{
				// With no directory document and no network, the tree is emptied and left without
				// a selection.
				if (AppState.State.NetworkDetected)
				{
					GetFeedDirectory();
				}
				else
				{
					directoryTreeView.Nodes.Clear();
					return;
				}
			}

			directoryTreeView.SuspendLayout();

			directoryTreeView.AfterSelect -= new TreeViewEventHandler(treeView_AfterSelect);

			string savedTreeNodePath = null;
			if (directoryTreeView.SelectedNode != null)
			{
				savedTreeNodePath = directoryTreeView.SelectedNode.FullPath;
			}

            // don't do this everytime.
			if (fullupdate || directoryTreeView.Nodes.Count < 1)
			{
				lock (directoryTreeView)
				{
					directoryTreeView.Nodes.Clear();

					// does this tree node have branches of its own?
					foreach (OpmlOutline outline in m_directoryOpmlDoc.Body.Items)
					{
						TreeNode tn = new TreeNode();
						tn.Tag = outline;

						// first set the title of the node to the title of its opmloutline
						// unless it doesn't have one, then set it to Unknown Title
						if (outline.Title != null)
						{
							tn.Text = outline.Title;
						}
						else
						{
							tn.Text = ResourceMgr.Main.Localized("ParenUnknownTitleParen");
						}

						// Text color is taken from the main treeView, as for the subscribed tree.
						tn.ForeColor = treeView.ForeColor;
						tn.ImageIndex = 10;
						tn.SelectedImageIndex = 10;
						directoryTreeView.Nodes.Add(tn);
					}
				}
			}

			if (fullupdate)
			{
				directoryTreeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
				// This restores the directory tree's own selection.
				directoryTreeView.SelectedNode = SelectNodeFromPath(savedTreeNodePath, directoryTreeView.Nodes.Count > 0 ? directoryTreeView.Nodes[0] : null);
			}
			else
			{
				directoryTreeView.SelectedNode = SelectNodeFromPath(savedTreeNodePath, directoryTreeView.Nodes.Count > 0 ? directoryTreeView.Nodes[0] : null);
				directoryTreeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
			}

			// When there was no earlier selection and none was restored, the first root is
			// expanded and then selected.
			if (savedTreeNodePath == null && directoryTreeView.SelectedNode == null && directoryTreeView.Nodes.Count > 0)
			{
				directoryTreeView.Nodes[0].Expand();
				directoryTreeView.SelectedNode = directoryTreeView.Nodes[0];
			}

			directoryTreeView.ResumeLayout();

			directoryTreeView.Invalidate();
		}

		/// <summary>
		/// Updates only the first list row whose Tag is mi, then stops. Each column's Name is
		/// looked up as a MediaItem property by reflection, and columns with no such property get
		/// no text from it.
		/// </summary>
		protected virtual void UpdateListViewItem(MediaItem mi, float percentComplete)
		{
			if (mi == null || this.listView.Items == null || this.DesignMode)
			{
				return; //<-- EXIT!
			}

			listView.SuspendLayout(); 
			listView.BeginUpdate();

			Color defaultForeColor = listView.ForeColor;
            // Same color at half alpha for rows that are offline or cannot be transferred; an
            // alpha of 255 becomes 127.
            Color deselectedForeColor = Color.FromArgb(listView.ForeColor.A / 2, listView.ForeColor.R, listView.ForeColor.G, listView.ForeColor.B);

			string[] names = new string[this.listView.Columns.Count];
			for (int i = 0; i < this.listView.Columns.Count; i++)
			{
				names[i] = this.listView.Columns[i].Name;
			}

			Type miType = typeof(MediaItem);
			System.Reflection.PropertyInfo[] pis = new System.Reflection.PropertyInfo[this.listView.Columns.Count];
			for (int i = 0; i < this.listView.Columns.Count; i++)
			{
				pis[i] = miType.GetProperty(names[i]);
			}

			// find the row(s) that correspond to this media_item and update...
			for (int i = 0; i < this.listView.Items.Count; i++)
			{
				// Status and dimming depend only on mi, but are worked out again for each row
				// until the matching row is reached.
				Image statusIcon = null;
				float backgroundAlpha = 1.0f;	// fully opaque
				
				SNItem snItem = this.listView.Items[i];

				int y = -1;

				// Media types other than these three keep -1 as the glyph image index.
				switch (mi.MediaType)
				{
					case EMediaType.EMediaType_Music:
					y = 5;
					break;

					case EMediaType.EMediaType_Video:
					y = 7;			
					break;

					case EMediaType.EMediaType_Photo:
					y = 6;
					break;
				}
                // Icon priority for an existing file: DRM state over online, then sync queue over
                // both, with opaque only when not queued, and cannot-transfer over all of them,
                // which also dims the row. A missing default file means offline, dimmed, with 0.30
                // alpha.
                if (mi.MediaFiles.Count > 0 && File.Exists(mi.MediaFiles.Default.SrcFilePath))
				{
					snItem.ForeColor = defaultForeColor;
                    
                    statusIcon = Properties.Resources.Status_Online;
				
					// protected?
					if (mi.LicenseInfo.IsDRMProtected)
					{
						if (mi.LicenseInfo.IsAcquired || !File.Exists(mi.SrcFilePath))
						{
							statusIcon = Properties.Resources.Status_ProtectedOk;
						}
						else
						{
							statusIcon = Properties.Resources.Status_ProtectedAlert;
						}
					}

					if (mi.SyncStatus != ESyncStatus.NoSync)
					{
                        statusIcon = Properties.Resources.Status_InSyncQueue;
					}
					else if (mi.Opaque)
					{
                        statusIcon = Properties.Resources.Status_Opaque;
					}

					if((mi.RequiresTranscode && AppState.State.IsLiteFeatureSet) || 
						(mi is MediaItemVideo && !AppState.State.VideoFeaturesEnabled) ||
						(mi is MediaItemMusic && !AppState.State.MusicFeaturesEnabled) ||
						(mi.LicenseInfo.IsDRMProtected && mi.LicenseInfo.IsAcquired &&  (!mi.LicenseInfo.CopyToDeviceAllowed || !MainForm.CurrentDevice.SupportsWMDRM() )))
					{
                        statusIcon = Properties.Resources.Status_CannotXferToDevice;

						snItem.ForeColor = deselectedForeColor;
						backgroundAlpha = 0.30f;
					}
				}
				else
				{
					snItem.ForeColor = deselectedForeColor;

                    statusIcon = Properties.Resources.Status_Offline;
					backgroundAlpha = 0.30f;
				}

				if(snItem.Tag as MediaItem == mi)
				{
					for (int j = 0; j < listView.Columns.Count; j++)
					{
						SNSubItem si = snItem.SubItems[j];
							
						si.ForeColor = snItem.ForeColor;
						
						// In the size column, a percentage from 0 up to but not including 100
						// shows a progress bar; any other value shows the file size text and
						// removes the bar.
						if (j == m_sizeColumn)
						{
							if (	percentComplete >= 0f 
							&&		percentComplete < 100f)
							{
								SNProgressBar progressBar = si.Control as SNProgressBar;
								if (progressBar == null)
								{
									progressBar = new SNProgressBar();
									progressBar.Value = 0;
									progressBar.Maximum = 1000;
									progressBar.Minimum = 0;
									progressBar.UseGradient = true;
                                    progressBar.ForeColor = listView.ForeColor;
                                    progressBar.Colors[0] = listView.ForeColor;
									progressBar.BackColor = Color.Transparent;
									progressBar.PreferredHeight = 14;
                                    progressBar.TextColor = listView.ForeColor;
                                    progressBar.Font = listView.Font;
									si.Control = progressBar;
								}
								if (progressBar != null)
								{
									// The bar's range is 0 to 1000, so the percentage is scaled by
									// ten: 42.5 percent gives 425. Exactly zero shows the Waiting
									// text instead of a blank label.
									progressBar.Value = (int)(percentComplete*(10f));
									if (percentComplete == 0f)
									{
										progressBar.Text = ResourceMgr.Main.Localized("Waiting");
									}
									else
									{
										progressBar.Text = "";
									}
								}
							}
							else
							{
								si.Text = MessageUtils.FileSizeString((float)mi.SrcFileSize);
								si.TextAlignment = ContentAlignment.MiddleRight;
								si.Control = null;
							}
						}
						else if (j == m_typeGlyphColumn)
						{
							// The type glyph column shows the image index chosen from the media
							// type above.
							si.ImageIndex = y;
							si.ImageAlignment = ContentAlignment.MiddleCenter;
						}
						else if (pis[j] != null)
						{
							// A null property value is shown as empty text.
							si.Text = Convert.ToString(pis[j].GetValue(mi, null));
						}
					}

					// display the little off-line icon "watermark" on the thumbnail 
					// when the collection is off-line
					try
					{
						// check for large images > small size
						if ( 
							(ShowThumbsInList || ShowThumbGrid) &&
							mi.MediaType != EMediaType.EMediaType_Music &&
							mi.ThumbImageSmall != null &&
							mi.ThumbImageSmall.Width <= AppConsts.ThumbnailWidthSmall
							)
						{
							// Without a status icon the plain thumbnail is used; otherwise the
							// icon is drawn at the bottom right over a translucent copy faded by
							// backgroundAlpha.
							if (statusIcon == null)
							{
								snItem.SubItems[m_nameColumn].Image = mi.ThumbImageSmall;
							}
							else
							{
								snItem.SubItems[m_nameColumn].Image 
								= ImageTools.CreateTranslucentImageWithBugIcon(
								mi.ThumbImageSmall,
								mi.ThumbImageSmall.Width,
								mi.ThumbImageSmall.Height,
								backgroundAlpha,
								statusIcon,
								ContentAlignment.BottomRight);
							}
						}
						else
						{
							// Music, disabled thumbnails, missing thumbnails and thumbnails wider
							// than the small size show only the status icon.
							snItem.SubItems[m_nameColumn].Image = statusIcon;
						}
					}
					catch
					{
						// If building the thumbnail image throws, the status icon alone is shown.
						snItem.SubItems[m_nameColumn].Image = statusIcon;
					}
					break;
				}
			}

			listView.EndUpdate();
			listView.ResumeLayout();

			listView.Invalidate();
		}
		#endregion
		#endregion
	}
	#endregion
}
