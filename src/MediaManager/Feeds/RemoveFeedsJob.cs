/*
 * Removes one outline and everything nested under it from the subscribed OPML document, optionally
 * sending each feed's download folders to the recycle bin or deleting them. After that it deletes
 * any base media folders left empty. DoProcess starts RecursiveRemoveFeed on the chosen outline.
 * That method clears files for feed outlines, recurses into the children and then detaches the
 * outline from its parent or from the document body. A failure in either step is shown on the UI
 * thread through DoUIInvoke in an OK/Cancel box. Cancel sets m_status to UserAbort, and every
 * later recursive call then returns at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MediaManager.Dialogs;
using MediaManager.GUI;
using RSS;
using Sony.MediaSoftware.Kernel;
using Sony.MediaSoftware.Tools;

namespace MediaManager.Feeds
{
    /// <summary>
    /// This job removes the feed from the subscribed list and optionally deletes the local downloads
    /// </summary>
    public class RemoveFeedsJob : JobBase
    {
        /// <summary>
        /// Root outline handed to RecursiveRemoveFeed by DoProcess.
        /// </summary>
        private OpmlOutline          m_outline;
        /// <summary>
        /// Passed to the recycle call as the owner window.
        /// </summary>
        private IntPtr               m_MainFormHwnd = IntPtr.Zero;
        private bool                 m_deleteFiles;
        /// <summary>
        /// Signature used to marshal QueryUserOnError through DoUIInvoke, which returns an object
        /// that callers cast back to DialogResult.
        /// </summary>
        private delegate DialogResult QueryUserOnErrorDelegate(string msgStr);
        private OpmlDocument         m_subscribedOpmlDoc;
        /// <summary>
        /// Counts every visited outline and wraps at 100: the 1st call shows 0%, the 100th shows
        /// 99% and the 101st shows 0% again.
        /// </summary>
        private int                  m_fakeProgressCounter;

        public RemoveFeedsJob(string id, ISynchronizeInvoke delegateInvokeContext, 
            OpmlDocument subscribedOpmlDoc,
            OpmlOutline outline, bool deleteFiles, IntPtr hwnd)
            : base(id, delegateInvokeContext)
        {
            m_subscribedOpmlDoc = subscribedOpmlDoc;
            m_outline = outline;
            m_deleteFiles = deleteFiles;
            m_MainFormHwnd = hwnd;
        }

        /// <summary>
        /// Runs on the UI thread. DelegateContext is cast straight to Control, so the invoke
        /// context must be a Control or the cast throws.
        /// </summary>
        private DialogResult QueryUserOnError(string msgStr) 
        {
            SNMessageBoxResult rc = 
                SNMessageBox.Show(
                    ((Control)DelegateContext) as IWin32Window,
                    msgStr,
                    Application.ProductName,
                    SNMessageBoxButtons.OKCancel,
                    SNMessageBoxIcon.Exclamation
                    );

            // Converted to DialogResult so callers can compare against DialogResult.Cancel.
            return SNMessageBox.DialogResultFromSNMessageBoxResult(rc);
        }

        /// <summary>
        /// The channel title becomes a folder name that is looked up under each of the music, video
        /// and photo roots.
        /// </summary>
        protected void CleanupAllOldFilesFromFeed(string chanTitle)
        {
            if (chanTitle.Length < 1)
                return;

            string dir = string.Empty;

            try
            {
                string titleAsDirectory =
                    FileSystemUtils.ValidateFilePath(chanTitle);
                titleAsDirectory = FileSystemUtils.StripIllegalChars(titleAsDirectory);
                // A title that sanitizes to blank must stop here, because Path.Combine(root, "")
                // returns the root itself and the whole media folder would be removed.
                if (titleAsDirectory.Trim().Length < 1)
                    return;

                dir = System.IO.Path.Combine(FeedViewCtrl.MusicFolder, titleAsDirectory);
                if (System.IO.Directory.Exists(dir))
                {
                    // Recycling is tried first; only when it reports false is the folder deleted
                    // permanently and recursively.
                    if (!ShellHelper.Recycle.RecycleFolder(dir, m_MainFormHwnd))
                    {
                        System.IO.Directory.Delete(dir, true);
                    }
                }
                
                dir = System.IO.Path.Combine(FeedViewCtrl.VideoFolder, titleAsDirectory);
                if (System.IO.Directory.Exists(dir))
                {
                    if (!ShellHelper.Recycle.RecycleFolder(dir, m_MainFormHwnd))
                    {
                        System.IO.Directory.Delete(dir, true);
                    }
                }
                
                dir = System.IO.Path.Combine(FeedViewCtrl.PhotoFolder, titleAsDirectory);
                if (System.IO.Directory.Exists(dir))
                {
                    if (!ShellHelper.Recycle.RecycleFolder(dir, m_MainFormHwnd))
                    {
                        System.IO.Directory.Delete(dir, true);
                    }
                }
            }
            catch (Exception e)
            {
                // dir holds the last path attempted, so the message names the folder that failed,
                // or is empty if the failure came before the first Combine.
                string emsg = String.Format(ResourceMgr.Main.Localized("CannotDelete_0_1"), dir, e.Message);
                DialogResult dr = 
                    (DialogResult) this.DoUIInvoke(new QueryUserOnErrorDelegate(this.QueryUserOnError), emsg);
                if (dr == DialogResult.Cancel)
                {
                    // UserAbort makes every further RecursiveRemoveFeed call return without work.
                    this.m_status = EJobStatus.UserAbort;
                }
            }
        }

        protected void RecursiveRemoveFeed(OpmlOutline outline, bool deleteFiles)
        {
            // Anything other than Inprogress, including an abort set by an error dialog, ends the
            // walk.
            if (this.m_status != EJobStatus.Inprogress)
                return;

            ProgressPercentage = m_fakeProgressCounter++ % 100;
            ProgressUpdate();

            string chanTitle = outline.Title;

            try
            {
                // Get the parent of the outline...
                OpmlOutline parent = (OpmlOutline) outline.Parent;

                // Nested outline. Children are visited from last to first because each recursive
                // call removes that child from outline.Items, and walking backwards keeps the
                // remaining indices valid.
                if (parent != null)
                {
                    // This is the case where the item has a parent container....

                    if (deleteFiles)
                    {
                        // Only outlines with an XmlUrl are feeds with downloads; container
                        // outlines just hold children.
                        if (outline.XmlUrl != null)
                            CleanupAllOldFilesFromFeed(chanTitle);
                    }

                    // Delete children....
                    for (int j = outline.Items.Count - 1; j >= 0; j--)
                        RecursiveRemoveFeed(outline.Items[j], deleteFiles);

                    // Remove myself...
                    parent.Items.Remove(outline);
                }
                else
                {
                    // This is where the item belongs to the subscribed document body

                    IEnumerator<RSS.OpmlOutline> eOpmlOutline = System.Linq.Enumerable.Cast<RSS.OpmlOutline>(m_subscribedOpmlDoc.Body.Items).GetEnumerator();
                    // A top-level outline has no parent, so it is matched by Title against the
                    // document body. Only the first match is removed, and the loop breaks right
                    // after the collection changes.
                    while (eOpmlOutline.MoveNext())
                    {
                        RSS.OpmlOutline item = eOpmlOutline.Current;
                        if (outline.Title.Equals(item.Title))
                        {
                            if (deleteFiles)
                            {
                                // The URL is checked on the matched body item, but the title is
                                // the same by the match above.
                                if (item.XmlUrl != null)
                                    CleanupAllOldFilesFromFeed(chanTitle);
                            }

                            // Delete children....
                            for (int j = outline.Items.Count - 1; j >= 0; j--)
                                RecursiveRemoveFeed(outline.Items[j], deleteFiles);

                            // Remove myself...
                            m_subscribedOpmlDoc.Body.Items.Remove(item);
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Here the message names the outline title rather than a folder.
                string emsg = String.Format(ResourceMgr.Main.Localized("CannotDelete_0_1"), chanTitle, e.Message);
                DialogResult dr = 
                    (DialogResult) this.DoUIInvoke(new QueryUserOnErrorDelegate(QueryUserOnError), emsg);
                if (dr == DialogResult.Cancel)
                {
                    this.m_status = EJobStatus.UserAbort;
                }
            }
        }


        /// <summary>
        /// The recursive removal runs first so that emptied per-feed folders are gone before the
        /// base folders are checked.
        /// </summary>
        public override void DoProcess()
        {
            RecursiveRemoveFeed(m_outline, m_deleteFiles);

            // Cleanup the base directories here...

            try
            {
                // Each root is deleted only when it has no files and no subfolders. Each has its
                // own try so a missing folder does not stop the check on the others.
                if (System.IO.Directory.GetDirectories(FeedViewCtrl.MusicFolder).Length < 1 && 
                    System.IO.Directory.GetFiles(FeedViewCtrl.MusicFolder).Length < 1)
                    System.IO.Directory.Delete(FeedViewCtrl.MusicFolder, true);
            }
            catch {}
            try
            {
                if (System.IO.Directory.GetDirectories(FeedViewCtrl.PhotoFolder).Length < 1 && 
                    System.IO.Directory.GetFiles(FeedViewCtrl.PhotoFolder).Length < 1)
                    System.IO.Directory.Delete(FeedViewCtrl.PhotoFolder, true);
            }
            catch {}
            try
            {
                if (System.IO.Directory.GetDirectories(FeedViewCtrl.VideoFolder).Length < 1 && 
                    System.IO.Directory.GetFiles(FeedViewCtrl.VideoFolder).Length < 1)
                    System.IO.Directory.Delete(FeedViewCtrl.VideoFolder, true);
            }
            catch {}
        }
    }
}
