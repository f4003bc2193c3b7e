/*
 * Adds feeds and OPML outlines to one of two outline collections: the personal feed outline
 * (m_myFeedsOutline) or the directory document (m_directoryOpmlDoc). Tree drag-and-drop, the
 * import and add dialogs, and typed URLs all pass a URL or file path to ImportOpmlOrRss. That
 * method fetches or parses the source, skips entries whose XmlUrl is already present, sorts the
 * collection and reports success. Each caller then redraws the matching tree view and shows an
 * error box when the call returned false or threw. The rest of the control drags list items out as
 * downloads or files, keeps the vertical splitter in range, switches between the web and OPML
 * directory panels, and exports an outline to a standalone OPML file.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Data;

using System.IO;
using System.Net;
using System.Runtime.InteropServices;

using Sony.MediaSoftware.Kernel;
using RSS;
using MediaManager.GUI;
using Cursor = System.Windows.Forms.Cursor;
using Microsoft.Win32;

using MediaManager.Dialogs;

using Sony.MediaSoftware.Tools;
using log4net;

namespace MediaManager
{
    public partial class FeedViewCtrl : System.Windows.Forms.UserControl, MediaManager.Zoomer.IPointToItemMapper
    {
        /// <summary>
        /// Starts a copy drag from the list view, offering either the pending downloads or, if
        /// there are none, the local files. Nothing starts unless the left button is still held and
        /// at least one item is selected.
        /// </summary>
        private void DoListViewDragStart()
        {
            // ItemDrag can also fire for a right-button drag. Checking the live button state makes
            // only left-button drags start a drag operation.
            if ((Control.MouseButtons & MouseButtons.Left) == 0)
            {
                return;
            }

            if ( listView.SelectedItems.Count > 0 )
            {
                // Selected items that still need downloading are dragged as a MediaFileCollection.
                // This lets a drop target inside the application queue the downloads.
                MediaFileCollection dlFiles;
                GetSelectedUrlsToDownload(out dlFiles);
                if ( dlFiles.Count > 0 )
                {
                    listView.DoDragDrop(dlFiles, DragDropEffects.Copy);
                }

                else
                {
                    // Filled by the out parameter but not used here; the drag does not depend on
                    // free space.
                    long lFreeBytes;
                    // With no downloads selected, the selected items' local paths are offered
                    // instead. Int64.MaxValue is passed so that no size limit reduces the list.
                    string[] filePaths = GetFilePathsToTransfer(true, Int64.MaxValue, out lFreeBytes, true);

                    if (filePaths.Length > 0)
                    {
                        // Wrapping the paths in the standard FileDrop format lets the shell and
                        // other applications accept them as ordinary file copies.
                        DataObject dataObject = new DataObject(DataFormats.FileDrop, filePaths);
                        listView.DoDragDrop(dataObject, DragDropEffects.Copy);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards every item drag to DoListViewDragStart, so the left-button and selection checks
        /// apply to all of them.
        /// </summary>
        protected virtual void listView_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
        {
            DoListViewDragStart();
        }

        private void ClearAllSelectedItems()
        {
            // Each item is enumerated as SNItem, so the list is expected to hold only that item
            // type.
            foreach (SNItem item in listView.Items)
            {
                item.Selected = false;
            }
        }

        #region Drag, Drop, Move and Copy Nodes Methods
        /// <summary>
        /// Sets the allowed effect from the data format, checked in this order: a browser URL
        /// links, a tree node copies or moves, and a file list copies. A file list is accepted only
        /// if every name has a .opml extension.
        /// </summary>
        protected void treeView_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // The effect starts at None, so unknown formats and rejected file lists are refused.
            e.Effect = DragDropEffects.None;
            if (e.Data.GetDataPresent("UniformResourceLocator"))
                e.Effect = DragDropEffects.Link;
            else if (e.Data.GetDataPresent(typeof(System.Windows.Forms.TreeNode)))
                e.Effect = DragDropEffects.Copy | DragDropEffects.Move;
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop);
                foreach (string name in filenames)
                {
                    // The extension is lower-cased before the comparison, so "Feeds.OPML" passes.
                    // One non-OPML file returns early with the effect still None, which rejects
                    // the whole drop. An empty array passes the loop and gets Copy.
                    if (!Path.GetExtension(name).ToLower().Equals(".opml") )
                        return;
                }
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Recomputes the format-based effect on every move, then narrows it by modifier keys.
        /// KeyState bits are 4 for Shift, 8 for Ctrl and 32 for Alt.
        /// </summary>
        protected void treeView_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Reset first so that DragEnter starts from None on each move and no effect from an
            // earlier event carries over.
            e.Effect = DragDropEffects.None;
            treeView_DragEnter(sender, e);
            if (e.Effect == DragDropEffects.None)
                return;
            // Ctrl+Alt is tested first because the Alt-only test below would also match it.
            if ( ((e.KeyState & (8 + 32)) == (8 + 32)) 
                && ((e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link) )
            { // ctrl-alt-drag option for copying link
                // The &= intersects with the effect DragEnter already chose. For URL data, Link &
                // Link stays Link. For a tree node, Copy|Move & Link gives None, so the drop is
                // refused.
                e.Effect &= (DragDropEffects.Link);
            }
            else if ( ((e.KeyState & 32) == 32)
                     && ((e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link) )
            { // alt-drag option for copying link
                e.Effect &= (DragDropEffects.Link);
            }
            else if ( ((e.KeyState & 4) == 4)
                && ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move) )
            { // shift-drag option for moving node to different location within tree
                // For URL data, whose effect is Link, Link & Move is None, so Shift cancels a URL
                // drop. For a tree node it narrows Copy|Move to Move.
                e.Effect &= (DragDropEffects.Move);
            }
            else if ( ((e.KeyState & 8) == 8)
                && ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy) )
            { // control-drag option for copying node to different location within tree
                e.Effect &= (DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Recurs through folder structure and gets a list of all the files and the total size of the files
        /// </summary>
        /// <param name="folderPath">The folder to search through</param>
        /// <param name="paths">the current list of paths</param>
        /// <param name="totalSize">the current number of bytes</param>
        protected void FindAllFilesInFolder(string folderPath, ref ArrayList paths, ref long totalSize)
        {
            // One try covers the whole folder. If a call throws partway through, files already
            // added stay in paths and totalSize, and the rest of this folder and its subfolders
            // are skipped.
            try
            {
                string[] nestedFiles = Directory.GetFiles(folderPath);
                foreach (string filePath in nestedFiles)
                {
                    // Hidden and system files are left out of both the list and the byte total.
                    if ((File.GetAttributes(filePath) & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                    {
                        paths.Add(filePath); //add the path
                        totalSize += FileLength(filePath); // add the length
                    }
                }
                // Subfolders are walked only after this folder's own files, so paths lists files
                // depth-first, parents before children.
                string[] nestedFolders = Directory.GetDirectories(folderPath);
                foreach (string path in nestedFolders)
                {
                    // Hidden or system folders are skipped along with everything beneath them.
                    if ((File.GetAttributes(path) & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                    {
                        // paths and totalSize are passed by ref, so every level of recursion adds
                        // to the same list and running total.
                        FindAllFilesInFolder(path, ref paths, ref totalSize);
                    }
                }
            }
            catch { }// ignore all exceptions, since we just want to move on to the next folder, we don't care that this one failed
        }

        /// <summary>
        /// Adds a dropped URL, tree node or OPML file list. The sender decides the target: the feed
        /// tree or its scroll panel adds to the personal outline, and any other sender adds to the
        /// directory document.
        /// </summary>
        protected virtual void treeView_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Holds the text shown in the error box. In each branch it is set before the import
            // runs, so the message names the entry that was being added.
            string inValidUrl = null;
            // Starts as true so that an exception thrown before any result is assigned still ends
            // in the error box in finally.
            bool bFailed = true;
            if (e.Data.GetDataPresent("UniformResourceLocator"))
            {
                // A browser URL drop is read as plain text, which can carry more than the link.
                inValidUrl = e.Data.GetData(typeof(string)) as string;
                char[] urlSeps = new char[] { '\\', '\n' };
                string[] urlTokens = inValidUrl.Split(urlSeps);
                if (urlTokens.Length > 1)
                    inValidUrl = urlTokens[0];

                try
                {
                    if (sender == treeView || sender == treeViewScrollPanel)
                    {
                        // Dropping on the feed tree adds to the personal outline; only that tree
                        // is redrawn.
                        bFailed = !ImportOpmlOrRss(m_myFeedsOutline.Items, inValidUrl);
                        UpdateOpmlTreeView(treeView, null, false, false, false);
                    }
                    else
                    {
                        // A drop on any other sender goes into the directory document. The
                        // directory tree is redrawn, state is updated, and the view switches to My
                        // Feeds even when the import failed.
                        bFailed = !ImportOpmlOrRss(m_directoryOpmlDoc.Body.Items, inValidUrl);
                        UpdateOpmlTreeView(directoryTreeView, null, false, false, false);
                        UpdateStateSync(true);

                        SelectMyFeeds();
                    }
                }
                catch { }
                finally
                {
                    if (bFailed)
                    {
                        MediaManager.Dialogs.SNMessageBox.Show(this,
                          String.Format(ResourceMgr.Main.Localized("UnableToAddThisFeed_0"), inValidUrl),
                          ResourceMgr.Main.Localized("AddError"),
                          MediaManager.Dialogs.SNMessageBoxButtons.OK,
                          MediaManager.Dialogs.SNMessageBoxIcon.Error);
                    }
                }
            }
            else if (e.Data.GetDataPresent(typeof(System.Windows.Forms.TreeNode))
                && (sender == treeView || sender == treeViewScrollPanel))
            {
                // Only tree nodes dropped on the feed tree reach this branch. The node's outline
                // is re-imported by its XmlUrl, which fetches the feed again instead of moving the
                // existing node.
                TreeNode newNode = (TreeNode)e.Data.GetData(typeof(System.Windows.Forms.TreeNode));
                OpmlOutline outline = newNode.Tag as OpmlOutline;
                try
                {
                    bFailed = !ImportOpmlOrRss(m_myFeedsOutline.Items, outline.XmlUrl);
                    UpdateOpmlTreeView(treeView, null, false, false, false);
                }
                catch { }
                finally
                {
                    if (bFailed)
                    {
                        MediaManager.Dialogs.SNMessageBox.Show(this,
                          String.Format(ResourceMgr.Main.Localized("UnableToAddThisFeed_0"), outline.XmlUrl),
                          ResourceMgr.Main.Localized("AddError"),
                          MediaManager.Dialogs.SNMessageBoxButtons.OK,
                          MediaManager.Dialogs.SNMessageBoxIcon.Error);
                    }
                }
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                try
                {
                    // Files are imported one at a time into the target chosen by the sender.
                    string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop);
                    foreach (string fileName in filenames)
                    {
                        // Set before each import, so after an exception it names the file that
                        // failed.
                        inValidUrl = fileName;
                        if (sender == treeView || sender == treeViewScrollPanel)
                        {
                            // bFailed is overwritten on every pass. Only the last file's result
                            // decides whether the error box appears.
                            bFailed = !ImportOpmlOrRss(m_myFeedsOutline.Items, fileName);
                            UpdateOpmlTreeView(treeView, null, false, false, false);
                        }
                        else
                        {
                            bFailed = !ImportOpmlOrRss(m_directoryOpmlDoc.Body.Items, fileName);
                            UpdateOpmlTreeView(directoryTreeView, null, false, false, false);
                            UpdateStateSync(true);
                            // Unlike the URL branch, this branch switches to My Feeds only after a
                            // successful directory import.
                            if (!bFailed)
                                SelectMyFeeds();
                        }
                    }
                }
                catch { }
                finally
                {
                    if (bFailed)
                    {
                        MediaManager.Dialogs.SNMessageBox.Show(this,
                          String.Format(ResourceMgr.Main.Localized("UnableToAddThisOpmlFile_0"), inValidUrl),
                          ResourceMgr.Main.Localized("AddError"),
                          MediaManager.Dialogs.SNMessageBoxButtons.OK,
                          MediaManager.Dialogs.SNMessageBoxIcon.Error);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Splitter moves are reported through OnLayoutChanged, the same path used for resizes.
        /// </summary>
        protected void vertSplitter_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            OnLayoutChanged(e);
        }

        /// <summary>
        /// Clamps the splitter between its minimum and 300 pixels short of the control's width, so
        /// the right pane keeps at least that width.
        /// </summary>
        protected void AdjustSplitters(Size newSize)
        {
            if (vertSplitter.SplitPosition < vertSplitter.MinSize)
            {
                vertSplitter.SplitPosition = vertSplitter.MinSize;
            }

            // This upper clamp runs last, so it wins when the two limits cross. For example, with
            // a width of 400 and a MinSize of 150, the position is set to 100, below the minimum.
            if (vertSplitter.SplitPosition > newSize.Width - 300)
            {
                vertSplitter.SplitPosition = newSize.Width - 300;
            }
        }

        protected void FeedViewCtrl_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
        {
            // The sender's size is used, so the handler clamps against the control raising the
            // Layout event.
            Control control = (Control)sender;
            AdjustSplitters(control.Size);
        }

        private void FeedViewCtrl_Resize(object sender, System.EventArgs e)
        {
            OnLayoutChanged(e);
        }

        private void directoryButton_Click(object sender, System.EventArgs e)
        {
            // Toggling Checked here raises directoryButton_CheckedChanged, which swaps the visible
            // panels. UpdateButtonStates then runs with the new value.
            directoryButton.Checked = !directoryButton.Checked;
            UpdateButtonStates();
        }

        private void FeedLinkButton_Clicked(object sender, EventArgs e)
        {
            // Does nothing until a feed link has been stored.
            if (m_lastFeedLink != null)
            {
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    // A malformed link makes the Uri constructor throw. The exception is logged,
                    // and the cursor is restored below because the catch does not rethrow.
                    Uri uri = new Uri(m_lastFeedLink);
                    // Only web links (http, https) are opened in the shell; other schemes are
                    // ignored without a message.
                    if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                    {
                        ShellHelper.ShellExecute(IntPtr.Zero, ShellHelper.ShellVerb.Open, m_lastFeedLink, "", "");
                    }
                }
                catch (Exception ex)
                {
                    m_log.Error(ex.Message);
                }

                Cursor.Current = oldCursor;
            }
        }

        /// <summary>
        /// Subscribes to the selected directory entry only when it is an RSS outline; folder or
        /// OPML entries are ignored.
        /// </summary>
        private void subscribeButton_Click(object sender, System.EventArgs e)
        {
            if (directoryTreeView.SelectedNode != null)
            {
                // Each directory tree node is expected to carry an OpmlOutline in its Tag.
                OpmlOutline outline = directoryTreeView.SelectedNode.Tag as OpmlOutline;
                if (outline.Type == RssType)
                {
                    AddFeedToMyFeeds(outline);
                }
            }
        }

        /// <summary>
        /// Shows one of three views: the web directory page when the button is checked and
        /// m_tryDirectoryWebPage is set, the OPML directory tree when only the button is checked,
        /// or neither directory panel when the button is unchecked.
        /// </summary>
        private void directoryButton_CheckedChanged(object sender, System.EventArgs e)
        {
            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            directoryButton.Invalidate();
            if (directoryButton.Checked && m_tryDirectoryWebPage)
            {
                webDirectoryPanel.Visible = true;
                directoryPanel.Visible = false;
                webDirectoryPanel.BringToFront();
                // The enhanced directory URL is computed once and the browser is pointed at it on
                // first use. Later toggles reuse the page the browser already has.
                if (String.IsNullOrEmpty(m_enhancedFeedDirectoryUrl))
                {
                    UpdateEnhancedFeedDirectoryUrl();
                    webBrowser.HomeURL = m_enhancedFeedDirectoryUrl;
                    webBrowser.NavigationURL = m_enhancedFeedDirectoryUrl;
                    webBrowser.AllowDrop = false;
                }
            }
            else if (directoryButton.Checked)
            {
                directoryPanel.Visible = directoryButton.Checked;
                directoryPanel.BringToFront();
                feedInfoPanel.Visible = false;
                directoryPanel.Invalidate();
                listPanel.Refresh();
                // The directory tree is loaded lazily the first time it is shown.
                if (directoryTreeView.Nodes.Count == 0)
                {
                    UpdateDirectoryTreeView();
                }
                else if (directoryTreeView.SelectedNode != null)
                {
                    // Clearing the selection and then restoring it makes the tree raise its
                    // selection events again for the same node, so handlers bound to selection
                    // rerun.
                    TreeNode selectedNode = directoryTreeView.SelectedNode;
                    directoryTreeView.SelectedNode = null;
                    directoryTreeView.SelectedNode = selectedNode;
                }
            }
            else
            {
                webDirectoryPanel.Visible = false;
                directoryPanel.Visible = false;
                // Clearing the current outline before reselecting makes the feed tree's selection
                // handlers treat the node as newly chosen.
                m_currentOutline = null;
                TreeNode selectedNode = treeView.SelectedNode;
                treeView.SelectedNode = null;
                treeView.SelectedNode = selectedNode;
            }
            Cursor.Current = oldCursor;
        }

        private void directoryTreeView_DoubleClick(object sender, System.EventArgs e)
        {
            if (directoryTreeView.SelectedNode != null)
            {
                OpmlOutline outline = directoryTreeView.SelectedNode.Tag as OpmlOutline;
                // Unlike the subscribe button, this handler also checks for a missing outline, so
                // a node without an OpmlOutline tag is ignored.
                if (outline != null && outline.Type == RssType)
                {
                    AddFeedToMyFeeds(outline);
                }
            }
        }

        /// <summary>
        /// Writes a copy of one outline, with its children, as the only top-level entry of a new
        /// OPML document at filePath. Any failure shows a localized "cannot save" message instead
        /// of throwing.
        /// </summary>
        private void ExportOpml(OpmlOutline outline, string filePath)
        {
            try
            {
                // The name must keep at least one character after spaces are removed. For example,
                // a path like "C:\  .opml" throws and goes to the message box.
                string fileName = Path.GetFileNameWithoutExtension(filePath).Replace(" ", "");
                if (fileName.Length < 1)
                {
                    throw new Exception("Bad file name");
                }
                // The outline is cloned so that adding it to the new document does not attach the
                // live tree's outline to a second document.
                OpmlOutline exportOutline = (OpmlOutline)outline.Clone();
                OpmlDocument opmlDoc = new OpmlDocument();
                opmlDoc.Head.Title = Path.GetFileNameWithoutExtension(filePath);
                // The "r" format writes the UTC time in RFC 1123 form, the date style OPML head
                // dates use.
                opmlDoc.Head.DateCreated = DateTime.UtcNow.ToString("r");
                opmlDoc.Body.Items.Add(exportOutline);
                opmlDoc.Save(filePath);
            }
            catch
            {
                string message = String.Format(ResourceMgr.Main.Localized("CannotSave_0"), filePath);
                MediaManager.Dialogs.SNMessageBox.Show(this, message, Application.ProductName,
                    MediaManager.Dialogs.SNMessageBoxButtons.OK);
            }
        }

        private void exportButton_Click(object sender, System.EventArgs e)
        {
            TreeNode selectedNode = treeView.SelectedNode;
            // With no selection, the first root node is exported, so the button still works on a
            // freshly loaded tree.
            if (selectedNode == null && treeView.Nodes.Count > 0)
            {
                selectedNode = treeView.Nodes[0];
            }
            if (selectedNode != null)
            {
                OpmlOutline outline = selectedNode.Tag as OpmlOutline;
                if (outline != null)
                {
                    exportListDialog.Title = ResourceMgr.Main.Localized("ExportOPMLFile");
                    try
                    {
                        // The default file name comes from the outline title made safe for a path.
                        // If that step throws, the catch below reopens the dialog with
                        // MyFeedsFileName as the default.
                        exportListDialog.FileName = FileSystemUtils.ValidateFilePath(outline.Title) + ".opml";
                        if (DialogResult.OK == exportListDialog.ShowDialog(MainForm.Current))
                        {
                            MainForm.Current.Update();
                            ExportOpml(outline, exportListDialog.FileName);
                        }
                    }
                    catch
                    {
                        exportListDialog.FileName = MyFeedsFileName;
                        if (DialogResult.OK == exportListDialog.ShowDialog(MainForm.Current))
                        {
                            MainForm.Current.Update();
                            ExportOpml(outline, exportListDialog.FileName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the outline unless a direct child of the collection already has the same XmlUrl,
        /// compared without regard to case. Returns true only when the outline was added. The new
        /// outline's XmlUrl must be non-null, because it is lower-cased unconditionally.
        /// </summary>
        private bool AddOutlineToCollectionIfNotDuplicated(OpmlOutlineCollection outlineCollection, OpmlOutline outline)
        {
            bool bHadDuplicate = false;
            foreach (OpmlOutline outlineTest in outlineCollection)
            {
                // Existing entries with no XmlUrl, such as folders, are skipped and never count as
                // duplicates. Only the top level of the collection is searched.
                if (outlineTest.XmlUrl != null && outlineTest.XmlUrl.ToLower().Equals(outline.XmlUrl.ToLower()))
                {
                    bHadDuplicate = true;
                    break;
                }
            }

            if (!bHadDuplicate)
            {
                outlineCollection.Add(outline);
                return true;
            }

            return false;
        }

        #region Add Feed from Url or File
        /// <summary>
        /// Overload without a title override, so the title comes from the feed or OPML head.
        /// </summary>
        private bool ImportOpmlOrRss(OpmlOutlineCollection outlineCollection, string urlOrFilename)
        {
            return ImportOpmlOrRss(outlineCollection, urlOrFilename, null);
        }

        /// <summary>
        /// Imports a local OPML file or an http/https feed or OPML URL into outlineCollection. It
        /// returns true when something was processed, and shows a single duplicate warning if any
        /// entry was skipped. Other schemes, and local files that are not .opml, match neither
        /// branch and return false. A string that is not an absolute URI makes the Uri constructor
        /// throw to the caller.
        /// </summary>
        private bool ImportOpmlOrRss(OpmlOutlineCollection outlineCollection, string urlOrFilename, string titleStr)
        {
            bool bSuccess = false;
            bool bDuplicated = false;
            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            const string SubScribeFeedPattern = "#subscribeToFeed";

            string url = urlOrFilename;

            // get rid of patern if feed is being subscribed.
            if (urlOrFilename.IndexOf(SubScribeFeedPattern) >= 0)
            {
                url = urlOrFilename.Replace(SubScribeFeedPattern, "");
            }

            Uri uri = new Uri(url);

            // Only local files ending in .opml, in any case, are parsed as OPML documents here.
            if ( uri.IsFile && Path.GetExtension(url).ToLower().Equals(".opml") )
            {
                try
                {
                    OpmlDocument opmlDoc = new OpmlDocument(url);
                    foreach (OpmlOutline outline in opmlDoc.Body.Items)
                    {
                        // A top-level outline titled My Feeds, in the localized or English
                        // spelling, or the only top-level outline, is treated as a container. Its
                        // feeds are merged one by one with duplicate checks. Any other top-level
                        // outline is added whole, without a duplicate check.
                        if (outline.Title.Equals(MyFeedsStr, StringComparison.CurrentCultureIgnoreCase)
                            || outline.Title.Equals(@"My Feeds", StringComparison.InvariantCultureIgnoreCase)
                            || opmlDoc.Body.Items.Count == 1)
                        {
                            // If the container has no children, the feeds sit directly in the
                            // body, so every body item with an XmlUrl is imported instead.
                            if (outline == null || outline.Items.Count < 1)
                            {
                                // Body was just holding onto a regular outline;
                                // which outlines do we want to add?
                                foreach (OpmlOutline regularOutline in opmlDoc.Body.Items)
                                {
                                    if (regularOutline.XmlUrl != null && regularOutline.XmlUrl.Length > 0)
                                    {
                                        bDuplicated |= !AddOutlineToCollectionIfNotDuplicated(outlineCollection, regularOutline);
                                        // After the loop, m_newXmlUrl holds the last imported URL,
                                        // duplicates included.
                                        m_newXmlUrl = regularOutline.XmlUrl;
                                    }
                                }
                            }
                            else
                            {
                                // Body held onto an outline, and its "My Feeds";
                                // which outlines do we want to add?
                                foreach (OpmlOutline regularOutline in outline.Items)
                                {
                                    if (regularOutline.XmlUrl != null && regularOutline.XmlUrl.Length > 0)
                                    {
                                        bDuplicated |= !AddOutlineToCollectionIfNotDuplicated(outlineCollection, regularOutline);
                                        m_newXmlUrl = regularOutline.XmlUrl;
                                    }
                                }
                            }
                        }
                        else
                        {
                            outlineCollection.Add(outline);
                        }
                        // Set once per top-level outline, so any file whose body has at least one
                        // outline counts as a success. An empty body, or a parse error that
                        // reaches the empty catch, leaves it false.
                        bSuccess = true;
                    }
                }
                catch { }
                // Sorted even when parsing failed, so the collection keeps its order after every
                // call.
                outlineCollection.Sort();
            }
            else if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            {
                // Without a network connection, false is returned and no message is shown here;
                // callers then show their own error box.
                if (!AppState.State.NetworkDetected)
                {
                    Cursor.Current = oldCursor;
                    return false;
                }

                OpmlOutline newChildOutline = new OpmlOutline();
                newChildOutline.XmlUrl = url;

                try
                {
                    // An .opml URL is added as a single OPML-type link, but only when the target
                    // is the directory document. Into the personal outline the same URL goes down
                    // the RSS path below.
                    if (Path.GetExtension(url).ToLower().Equals(".opml") && m_directoryOpmlDoc.Body.Items == outlineCollection)
                    {
                        try
                        {
                            // The document is downloaded through the cache manager's proxy to
                            // confirm it parses and to read its head title. A download or parse
                            // failure leaves bSuccess false.
                            OpmlDocument opmlDoc = new OpmlDocument(uri, m_rssCacheMgr.WebProxy);

                            newChildOutline.Type = OpmlType;
                            m_newXmlUrl = newChildOutline.XmlUrl;
                            if (!string.IsNullOrEmpty(titleStr))
                            {
                                newChildOutline.Text = titleStr;
                            }
                            else
                            {
                                newChildOutline.Text = opmlDoc.Head.Title;
                            }
                            bDuplicated |= !AddOutlineToCollectionIfNotDuplicated(outlineCollection, newChildOutline);
                            bSuccess = true;
                        }
                        catch {}

                    }
                    else
                    {
                        newChildOutline.Type = RssType;

                        // The URL is fetched as an RSS channel through the cache manager. A null
                        // result means it is not a readable feed.
                        IRssChannel channel = m_rssCacheMgr.GetFeed(new Uri(newChildOutline.XmlUrl), false, false);

                        if (channel != null)
                        {
                            if (!string.IsNullOrEmpty(titleStr))
                            {
                                newChildOutline.Text = titleStr;
                            }
                            else if (channel.Title != null && channel.Title.Length > 0)
                            {
                                // The channel title is made safe for use as a file or folder name,
                                // with backslashes turned into underscores, and the result is
                                // written back onto the channel object itself. For example,
                                // "News\Daily" becomes "News_Daily".
                                channel.Title = FileSystemUtils.ValidateFilePath(channel.Title);
                                channel.Title = FileSystemUtils.StripIllegalChars(channel.Title);
                                channel.Title = channel.Title.Replace("\\", "_");
                                newChildOutline.Text = channel.Title;
                            }
                            if (channel.Description != null && channel.Description.Length > 0)
                            {
                                newChildOutline.Description = channel.Description;
                            }

                            // The channel's rating is compared with the user's threshold as
                            // integers. A feed rated above it is not added but still counts as a
                            // success, so callers show the warning and no error box.
                            if ((int)((RssChannel)channel).RatingEnum > (int)AppState.State.FeedRatingThreshold)
                            {
                                MediaManager.Dialogs.SNMessageBox.Show(this,
                                    String.Format(ResourceMgr.Main.Localized("Feed_0_RatingIsHigherThanAllowedRatingInSettings"), url),
                                    ResourceMgr.Main.Localized("AddWarning"),
                                    MediaManager.Dialogs.SNMessageBoxButtons.OK,
                                    MediaManager.Dialogs.SNMessageBoxIcon.Warning);
                                bSuccess = true;
                            }
                            else
                            {
                                m_newXmlUrl = newChildOutline.XmlUrl;
                                bDuplicated |= !AddOutlineToCollectionIfNotDuplicated(outlineCollection, newChildOutline);
                                bSuccess = true;
                            }
                        }
                        else if (m_directoryOpmlDoc.Body.Items == outlineCollection)
                        {
                            // When the URL is not a feed and the target is the directory document,
                            // it is tried again as an OPML document of unknown extension. Into the
                            // personal outline, a non-feed leaves bSuccess false.
                            newChildOutline.Type = OpmlType;

                            try
                            {
                                OpmlDocument opmlDoc = new OpmlDocument(uri, m_rssCacheMgr.WebProxy);
                                // An OPML document with an empty body is rejected, restoring the
                                // cursor before returning.
                                if (opmlDoc.Body.Items.Count < 1)
                                {
                                    Cursor.Current = oldCursor;
                                    return false;
                                }
                                if (!string.IsNullOrEmpty(titleStr))
                                {
                                    newChildOutline.Text = titleStr;
                                }
                                else
                                {
                                    newChildOutline.Text = opmlDoc.Head.Title;
                                }
                                bDuplicated |= !AddOutlineToCollectionIfNotDuplicated(outlineCollection, newChildOutline);
                                bSuccess = true;
                            }
                            catch { }
                        }
                    }
                }
                catch { }

                // Sorted even after a failure, matching the local-file branch.
                outlineCollection.Sort();
            }

            Cursor.Current = oldCursor;

            // A duplicate produces a warning even when bSuccess is true, so a caller can show this
            // warning and no error for the same call.
            if (bDuplicated)
            {
                MediaManager.Dialogs.SNMessageBox.Show(this,
                    String.Format(ResourceMgr.Main.Localized("DuplicateFeedNotAddedYouHaveAlreadySubscribedTo_0"), url),
                    ResourceMgr.Main.Localized("AddWarning"),
                    MediaManager.Dialogs.SNMessageBoxButtons.OK,
                    MediaManager.Dialogs.SNMessageBoxIcon.Warning);
            }

            return bSuccess;
        }
        #endregion

        #region Import OPML Text File
        /// <summary>
        /// Imports one or more chosen OPML files into the personal outline, then refreshes both
        /// trees and the saved state.
        /// </summary>
        private void importButton_Click(object sender, System.EventArgs e)
        {
            importDialog.Title = ResourceMgr.Main.Localized("ImportOPMLFile");
            DialogResult result = importDialog.ShowDialog(MainForm.Current);
            if (DialogResult.OK == result)
            {
                MainForm.Current.Update();
                bool bFailed = true;
                string inValidUrl = "";
                try
                {
                    // The selection is cleared before the import so that selection-driven views do
                    // not act on a node while the collection changes.
                    treeView.SelectedNode = null;
                    foreach (string fileName in importDialog.FileNames)
                    {
                        inValidUrl = fileName;
                        // Only the last file's result is kept. The error box appears only if that
                        // file failed or an exception stopped the loop, and it names the file
                        // reached at that point.
                        bFailed = !ImportOpmlOrRss(m_myFeedsOutline.Items, fileName);
                        // Reset after each file, so the last URL imported from the dialog is not
                        // left behind in m_newXmlUrl.
                        m_newXmlUrl = null;
                    }
                    UpdateBothTreeViews();
                    UpdateState(true);
                }
                catch { }
                finally
                {
                    if (bFailed)
                    {
                        MediaManager.Dialogs.SNMessageBox.Show(this,
                          String.Format(ResourceMgr.Main.Localized("UnableToImport_0"), inValidUrl),
                          ResourceMgr.Main.Localized("ImportError"),
                          MediaManager.Dialogs.SNMessageBoxButtons.OK,
                          MediaManager.Dialogs.SNMessageBoxIcon.Error);
                    }
                    importDialog.Dispose();
                }
            }
        }
        #endregion

        /// <summary>
        /// Asks for a feed URL and adds it either to the personal outline or, when the user
        /// chooses, to the directory document. On failure it shows the URL as it was finally tried.
        /// </summary>
        private void ShowAddFeedDlg()
        {
            AddFeedDlg dlg = new AddFeedDlg();
            dlg.TitleText = ResourceMgr.Main.Localized("AddFeed");
            dlg.MessageText = ResourceMgr.Main.Localized("EnterTheFeedsURL");
            dlg.AddToDirectory = false;
            dlg.TextInput = "";
            if (DialogResult.OK == dlg.ShowDialog(MainForm.Current)
                && !String.IsNullOrEmpty(dlg.TextInput))
            {
                MainForm.Current.Update();
                bool bFailed = true;
                string inValidUrl = dlg.TextInput;
                MainForm.Current.Update();
                try
                {
                    if (!inValidUrl.ToLower().StartsWith("http"))
                    {
                        inValidUrl = "http://" + inValidUrl;
                    }
                    if (dlg.AddToDirectory)
                    {
                        // Checking the button switches to the directory view before the import, so
                        // the refreshed directory tree is the one on screen.
                        directoryButton.Checked = true;
                        UpdateButtonStates();
                        bFailed = !ImportOpmlOrRss(m_directoryOpmlDoc.Body.Items, inValidUrl);
                        UpdateOpmlTreeView(directoryTreeView, null, false, false, false);
                        UpdateStateSync(true);
                        SelectMyFeeds();
                    }
                    else
                    {
                        bFailed = !ImportOpmlOrRss(m_myFeedsOutline.Items, inValidUrl);
                        UpdateOpmlTreeView(treeView, null, false, false, false);
                    }
                }
                catch { }
                finally
                {
                    if (bFailed)
                    {
                        MediaManager.Dialogs.SNMessageBox.Show(this,
                        String.Format(ResourceMgr.Main.Localized("UnableToAddThisLink_0"), inValidUrl),
                          ResourceMgr.Main.Localized("AddError"),
                          MediaManager.Dialogs.SNMessageBoxButtons.OK,
                          MediaManager.Dialogs.SNMessageBoxIcon.Error);
                    }
                    dlg.Dispose();
                }
            }
        }

        private void addFeedMenuItem_Click(object sender, System.EventArgs e)
        {
            ShowAddFeedDlg();
        }

        /// <summary>
        /// Uses the same pattern as the other service-specific feed dialogs: the dialog builds the
        /// feed URL, it is imported into the personal outline, and on failure an error box shows
        /// the URL.
        /// </summary>
        private void addFlickrFeedMenuItem_Click(object sender, System.EventArgs e)
        {
            FlickrRssFeedDlg dlg = new FlickrRssFeedDlg();
            if (DialogResult.OK == dlg.ShowDialog(MainForm.Current)
                && !String.IsNullOrEmpty(dlg.FeedUrl))
            {
                bool bFailed = true;
                string inValidUrl = dlg.FeedUrl;
                MainForm.Current.Update();
                try
                {
                    bFailed = !ImportOpmlOrRss(m_myFeedsOutline.Items, inValidUrl);
                    UpdateOpmlTreeView(treeView, null, false, false, false);
                }
                catch { }
                finally
                {
                    if (bFailed)
                    {
                        MediaManager.Dialogs.SNMessageBox.Show(this,
                        String.Format(ResourceMgr.Main.Localized("UnableToAddThisLink_0"), inValidUrl),
                          ResourceMgr.Main.Localized("AddError"),
                          MediaManager.Dialogs.SNMessageBoxButtons.OK,
                          MediaManager.Dialogs.SNMessageBoxIcon.Error);
                    }
                    dlg.Dispose();
                }
            }
        }

        private void addGoogleVideoFeedMenuItem_Click(object sender, System.EventArgs e)
        {
            // Returns without opening the dialog when video features are turned off.
            if (!AppState.State.VideoFeaturesEnabled)
                return;

            GoogleVideoRssFeedDlg dlg = new GoogleVideoRssFeedDlg();
            if (DialogResult.OK == dlg.ShowDialog(MainForm.Current)
                && !String.IsNullOrEmpty(dlg.FeedUrl))
            {
                bool bFailed = true;
                string inValidUrl = dlg.FeedUrl;
                MainForm.Current.Update();
                try
                {
                    bFailed = !ImportOpmlOrRss(m_myFeedsOutline.Items, inValidUrl);
                    UpdateOpmlTreeView(treeView, null, false, false, false);
                }
                catch { }
                finally
                {
                    if (bFailed)
                    {
                        MediaManager.Dialogs.SNMessageBox.Show(this,
                        String.Format(ResourceMgr.Main.Localized("UnableToAddThisLink_0"), inValidUrl),
                          ResourceMgr.Main.Localized("AddError"),
                          MediaManager.Dialogs.SNMessageBoxButtons.OK,
                          MediaManager.Dialogs.SNMessageBoxIcon.Error);
                    }
                    dlg.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds a feed URL with its own dialog and imports it into the personal outline, the same
        /// way as the other service dialogs.
        /// </summary>
        private void addImageStationFeedMenuItem_Click(object sender, EventArgs e)
        {
            ImageStationRssFeedDlg dlg = new ImageStationRssFeedDlg();
            if (DialogResult.OK == dlg.ShowDialog(MainForm.Current)
                && !String.IsNullOrEmpty(dlg.FeedUrl))
            {
                bool bFailed = true;
                string inValidUrl = dlg.FeedUrl;
                MainForm.Current.Update();
                try
                {
                    bFailed = !ImportOpmlOrRss(m_myFeedsOutline.Items, inValidUrl);
                    UpdateOpmlTreeView(treeView, null, false, false, false);
                }
                catch { }
                finally
                {
                    if (bFailed)
                    {
                        MediaManager.Dialogs.SNMessageBox.Show(this,
                        String.Format(ResourceMgr.Main.Localized("UnableToAddThisLink_0"), inValidUrl),
                          ResourceMgr.Main.Localized("AddError"),
                          MediaManager.Dialogs.SNMessageBoxButtons.OK,
                          MediaManager.Dialogs.SNMessageBoxIcon.Error);
                    }
                    dlg.Dispose();
                }
            }
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            Control button = (Control)sender;
            // In the button's own coordinates, (0, Height) is its bottom-left corner, so the add
            // menu opens directly below the button.
            addFeedMenuStrip.Show(button, new Point(0, button.Height));
        }
    }
}
