/*
 * Builds the feed view control: outside design mode it applies skin colors from the resource set
 * to child panels, lists, trees, menus and the browser, then sets up the list columns and wires
 * the list and browser events. Browser navigation events decide whether the web directory panel is
 * shown. A failed navigation falls back to the directory tree, and an HTTP 403 also rewrites
 * license values in the registry. Shutdown unsubscribes from the job managers, halts the running
 * feed update job and saves both OPML documents. Dispose then stops any thumbnail zoom activity.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using MediaManager.GUI;
using MediaManager.Zoomer;
using RSS;

namespace MediaManager 
{
    public partial class FeedViewCtrl : UserControl, MediaManager.Zoomer.IPointToItemMapper
    {
		#region Member Variables

        private System.Drawing.Point m_lastHoverPoint = System.Drawing.Point.Empty;
    
        /// <summary>
        /// Starts true and is only cleared by a navigation error. Once it is false,
        /// NavigateComplete2 no longer brings the web directory panel to the front.
        /// </summary>
        private bool m_tryDirectoryWebPage = true;
        private string      m_activationCode        = String.Empty;
		
		/// <summary>
		/// Indices into listView.Columns. m_listSortColumn must be a valid index once UpdateColumns
		/// has run, because the constructor indexes Columns with it directly.
		/// </summary>
		protected int				m_listSortColumn = 3;
		protected int				m_typeGlyphColumn = 2;
		protected int				m_sizeColumn = 4;
		protected int				m_progressColumn = 4;
		protected int               m_nameColumn = 1;
		/// <summary>
		/// Both collections are created with the control, so they are never null right after
		/// construction.
		/// </summary>
		protected MediaItemCollection		m_mediaItems = new MediaItemCollection();
		protected MediaItemCollection		m_mediaItemsSelected = new MediaItemCollection();
		private bool				m_showThumbImagesInListView = true;
		private bool m_firstTimeViewed = true;
        #endregion

		#region Construction
		public FeedViewCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			if (!DesignMode)
			{
				// Several controls share one resource. For example, the tree panel, the directory
				// panel, both scroll panels and both tree views all take Skin_TreeView_BackColor,
				// so changing that resource recolors all of them together.
				this.BackColor		= MediaManager.Properties.Resources.Skin_Dialog_BackColor;
				this.ForeColor		= MediaManager.Properties.Resources.Skin_Dialog_TextColor;
                
				this.feedDescScrollablePanel.BackColor = MediaManager.Properties.Resources.Skin_InfoPanel_BackColor;
				this.feedDescScrollablePanel.ForeColor = MediaManager.Properties.Resources.Skin_InfoPanel_TextColor;

				this.treeListPanel.ForeColor		= MediaManager.Properties.Resources.Skin_Actionbar_TextColor;

				this.listGradientPanel.ForeColor	= MediaManager.Properties.Resources.Skin_Actionbar_TextColor;
				this.treeGradientPanel.ForeColor	= MediaManager.Properties.Resources.Skin_Actionbar_TextColor;
				this.nameLabel.ForeColor			= MediaManager.Properties.Resources.Skin_Actionbar_TextColor;
				this.modeLabel.ForeColor			= MediaManager.Properties.Resources.Skin_Actionbar_TextColor;

				this.feedInfoPanel.BackColor	= MediaManager.Properties.Resources.Skin_InfoPanel_BackColor;
				this.feedInfoPanel.ForeColor	= MediaManager.Properties.Resources.Skin_InfoPanel_TextColor;

				this.listView.BackColor				= MediaManager.Properties.Resources.Skin_ListView_BackColor;
				this.listView.AlternateBackground	= MediaManager.Properties.Resources.Skin_InfoPanel_BackColor;
				this.listView.ForeColor				= MediaManager.Properties.Resources.Skin_ListView_TextColor;
				this.listView.GridColor				= MediaManager.Properties.Resources.Skin_ListView_GridColor;
				this.listView.HeaderGradientBackgroundColor1	= MediaManager.Properties.Resources.Skin_ListView_HeaderColor1;
				this.listView.HeaderGradientBackgroundColor2	= MediaManager.Properties.Resources.Skin_ListView_HeaderColor2;
				this.listView.SelectionColor		= MediaManager.Properties.Resources.Skin_ListView_SelectionColor;

				// treeview tab
				this.treePanel.BackColor			= MediaManager.Properties.Resources.Skin_TreeView_BackColor;
        		this.treeViewScrollPanel.BackColor	= MediaManager.Properties.Resources.Skin_TreeView_BackColor;

        		this.treeView.BackColor		= MediaManager.Properties.Resources.Skin_TreeView_BackColor;
				this.treeView.ForeColor		= MediaManager.Properties.Resources.Skin_TreeView_TextColor;
				this.treeView.LineColor		= MediaManager.Properties.Resources.Skin_TreeView_LineColor;
				this.treeView.SelectedBackColor = MediaManager.Properties.Resources.Skin_TreeView_SelectedBackColor;
				this.treeView.SelectedForeColor = MediaManager.Properties.Resources.Skin_TreeView_SelectedTextColor;

				// directory tab
				this.directoryPanel.BackColor		= MediaManager.Properties.Resources.Skin_TreeView_BackColor;
        		this.directoryTreeViewScrollPanel.BackColor	= MediaManager.Properties.Resources.Skin_TreeView_BackColor;

        		this.directoryTreeView.BackColor		= MediaManager.Properties.Resources.Skin_TreeView_BackColor;
				this.directoryTreeView.ForeColor		= MediaManager.Properties.Resources.Skin_TreeView_TextColor;
				this.directoryTreeView.LineColor		= MediaManager.Properties.Resources.Skin_TreeView_LineColor;
				this.directoryTreeView.SelectedBackColor = MediaManager.Properties.Resources.Skin_TreeView_SelectedBackColor;
				this.directoryTreeView.SelectedForeColor = MediaManager.Properties.Resources.Skin_TreeView_SelectedTextColor;

				// Writes slots 0 to 3, so the extender's TextColors must already hold at least
				// four entries when the constructor runs.
				this.extrasButtonExtender.TextColors[0] = MediaManager.Properties.Resources.Skin_Button_TextColor1;
				this.extrasButtonExtender.TextColors[1] = MediaManager.Properties.Resources.Skin_Button_TextColor2;
				this.extrasButtonExtender.TextColors[2] = MediaManager.Properties.Resources.Skin_Button_TextColor3;
				this.extrasButtonExtender.TextColors[3] = MediaManager.Properties.Resources.Skin_Button_TextColor4;

				this.addFeedMenuStrip.ForeColor	= MediaManager.Properties.Resources.Skin_ListView_TextColor;
				this.addFeedMenuStrip.BackColor	= MediaManager.Properties.Resources.Skin_ListView_BackColor;
   
				this.listViewContextMenuStrip.ForeColor	= MediaManager.Properties.Resources.Skin_ListView_TextColor;
				this.listViewContextMenuStrip.BackColor	= MediaManager.Properties.Resources.Skin_ListView_BackColor;
            
            	this.webBrowser.BackColor = MediaManager.Properties.Resources.Skin_TreeView_SelectedBackColor;
			}

			// always clear text out
			this.feedDescTextBox.Text = String.Empty;
			this.mediaItemInfoLabel.Text = String.Empty;
			this.selectedItemsInfoLabel.Text = String.Empty;

			if (!this.DesignMode)
			{
				// Has to run before the next two lines, which read Columns[m_listSortColumn]. That
				// column starts with no sort state and header image 1.
				UpdateColumns();
				listView.Columns[m_listSortColumn].LastSortState = ESortDirections.SortNone;
				listView.Columns[m_listSortColumn].ImageIndex = 1;

                // These handlers are attached only at runtime, so in the designer the list and
                // browser have no hover, focus or navigation handling.
                this.listView.MouseMove += this.listView_MouseMove;
                this.listView.LostFocus += this.listView_LostFocus;
                this.webBrowser.ShowNavigationButtons = false;
                this.webBrowser.AllowDrop = false;
                this.webBrowser.BeforeNavigate2Handler += webBrowser_BeforeNavigate2Handler;
                this.webBrowser.NavigateComplete2Handler += webBrowser_NavigateComplete2Handler;
                this.webBrowser.NavigateErrorHandler += webBrowser_NavigateErrorHandler;
			}

            // UpdateStyles applies the painting styles set here, so the control paints itself with
            // double buffering.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();

            // Every FeedViewCtrl shares the single RssCacheMgr instance rather than creating its
            // own.
            m_rssCacheMgr = RssCacheMgr.Instance;
        }

        /// <summary>
        /// Hides the web directory panel and turns off further attempts to show it. Unchecking and
        /// then rechecking directoryButton makes the button go through a real state change, rather
        /// than setting the value it already has. The button states are refreshed with the web page
        /// now disabled.
        /// </summary>
        void webBrowser_NavigateErrorHandler(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateErrorEvent e)
        {
            this.webDirectoryPanel.SendToBack();
            this.webDirectoryPanel.Visible = false;
            m_tryDirectoryWebPage = false;
            this.directoryButton.Checked = false;
            this.directoryButton.Checked = true;
            UpdateButtonStates();

            // 403 - forbidden
            if ((int)e.statusCode == 403)
            {
                // invalidate the license
                try
                {
                    // dig out version first decimal portion
                    int nIndex = Application.ProductVersion.IndexOf(".", 2);

                    string sPath = "\\" + Application.ProductName + "\\" + Application.ProductVersion.Substring(0, nIndex) + "\\License";

                    Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\" + AppConsts.RegistryCompanyName + sPath);

                    // A missing key leaves the registry untouched.
                    if (regKey != null)
                    {
                        // invalidate the license
                        string s;
                        // Replaces the last character of key1 with "9" and of key2 with "A". A
                        // missing value gives null and an empty one gives a negative length, so
                        // either case throws into the catch, and nothing after that point is
                        // written.
                        s = regKey.GetValue("key1") as string;
                        s = s.Substring(0, s.Length-1) + "9";
                        regKey.SetValue("key1", s);

                        s = regKey.GetValue("key2") as string;
                        s = s.Substring(0, s.Length-1) + "A";
                        regKey.SetValue("key2", s);

                        // CurrentKey receives the modified key2 value, because s still holds it at
                        // this point.
                        regKey.SetValue("CurrentKey", s);
                    }
                }
                catch (Exception)
                {
                    // do nothing
                }
            }
        }

        void webBrowser_NavigateComplete2Handler(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
        {
            // The panel comes forward only when the directory view is selected and no navigation
            // error has happened yet.
            if (this.directoryButton.Checked && m_tryDirectoryWebPage)
            {
                this.webDirectoryPanel.BringToFront();
            }
        }

		/// <summary>
		/// Call once when the application closes. Event handlers are detached first, then
		/// background work is stopped, and the OPML documents are saved last.
		/// </summary>
		public virtual void Shutdown()
		{  
			if (m_downloadMgr != null)
			{
				// Removing a newly created delegate works because delegates compare equal when
				// their target and method match.
				DownloadMgr.JobMgrCompleted -= new EventHandler(DownloadMgr_Completed);
				DownloadMgr.JobMgrChanged -= new EventHandler(DownloadMgr_Changed);
			}

			if (m_updateOpmlTreeViewWorker != null)
			{
				// The worker is aborted and disposed but its reference is kept, so a second
				// Shutdown call would abort it again.
				m_updateOpmlTreeViewWorker.Abort();
				m_updateOpmlTreeViewWorker.Dispose();
			}

            if (m_updateFeedMgr != null)
            {
                UpdateFeedMgr.JobMgrCompleted -= new EventHandler(UpdateFeedMgr_Completed);
            }

            if (m_updateFeedJob != null)
            {
                // Handlers are detached before the halt, so no progress or completion callback
                // reaches this control while the job winds down.
                m_updateFeedJob.ProgressHandler -= new JobProgressHandler(UpdateFeedJob_Progress);
                m_updateFeedJob.CompleteHandler -= new JobCompleteHandler(UpdateFeedJob_Completed);
                m_updateFeedJob.RequestHalt();
                Application.DoEvents();    // make sure halt message gets processed before we continue
                // Blocks the UI thread until the job finishes.
                m_updateFeedJob.WaitForCompletion();
                m_updateFeedJob.Dispose();
                // Clearing the reference makes a later Shutdown call skip this block.
                m_updateFeedJob = null;
            }

            try
            {
				// save opml stuff when system shuts down
				if (m_subscribedOpmlDoc != null && m_subscribedOpmlFilePath != null)
				{
					// Both saves share one try. If this save throws, the directory OPML is not
					// saved either, and the exception is swallowed.
					m_subscribedOpmlDoc.Save(m_subscribedOpmlFilePath);
				 }
        
				if (m_directoryOpmlDoc != null && m_availableOpmlFilePath != null)
				{
					m_directoryOpmlDoc.Save(m_availableOpmlFilePath);
				}
			}
			catch (Exception)
			{
				// doesn't matter
			}
		}
		#endregion

		#region Destruction
		/// <summary>
		/// Child components are disposed and the zoomer is stopped only when disposing is true.
		/// base.Dispose runs on both paths.
		/// </summary>
		protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (!DesignMode && m_thumbZoomManager != null)
                {
                    m_thumbZoomManager.StopAnyZoomerActivity();
                }

            }
            base.Dispose(disposing);
        }
        #endregion

    }
}
