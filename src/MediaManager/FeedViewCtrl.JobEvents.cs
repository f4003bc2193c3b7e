/*
 * Reacts to progress and completion events from the transfer, transcode, download and feed-update
 * job managers, and keeps the feed screen's list rows, tree icons, media library and device sync
 * in step with those jobs. Each manager event arrives through an `_Changed` or `_Completed`
 * handler that drops it when the control is disposed or has no window handle, then runs the
 * matching worker method on the UI thread. Progress changes are queued with BeginInvoke;
 * completions are run with Invoke, so the raising thread waits for them. The worker methods
 * enumerate the shared `m_mediaItems` list under a lock. The rest covers path and file-identity
 * helpers, subscribing to a local RSS file through feed auto-discovery, first-view setup, sizing
 * one list column to fill the view, and enabling toolbar buttons from the current selection.
 */
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Xml;
using System.Threading;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using MediaManager.Utils;
using MediaManager.GUI;
using MediaManager.Feeds;
using MediaManager.Zoomer;
using MediaManager.Dialogs;

using log4net;
using RSS;

namespace MediaManager
{
    public partial class FeedViewCtrl : UserControl, IPointToItemMapper
    {
        #region Private and protected methods

        /// <summary>
        /// Returns the file's size in bytes, or 0 when the file does not exist or FileInfo throws
        /// for a bad path, so callers cannot tell an empty file from a missing one.
        /// </summary>
        protected long FileLength(string filePath)
        {
            FileInfo fi = null;
            long length = 0;
            try
            {
                fi = new FileInfo(filePath);
                if (fi.Exists)
                {
                    length = fi.Length;
                }
            }
            catch
            {
            }
            return length;
        }

        public static string StripPathRoot(string filePath, string pathRoot)
        {
            // A null root strips nothing, so the whole path is returned; filePath must start with
            // the root and be long enough, or Substring throws.
            int pathRootLength = pathRoot != null ? pathRoot.Length : 0;
            // Roots of three characters or fewer, such as "C:\", already end in a separator;
            // longer roots get one more character to skip theirs. Example: root "C:\Media" (8)
            // becomes 9, so "C:\Media\a.mp3" yields "a.mp3", while root "C:\" keeps 3 and yields
            // "Media\a.mp3".
            pathRootLength = pathRootLength > 3 ? pathRootLength + 1 : pathRootLength;
            return filePath.Substring(pathRootLength);
        }

        public static string CreateDstFilePathFromSrc(string srcFilePath, string srcPathRoot, string dstPathRoot)
        {
            // Example: src "C:\Media\Pod\a.mp3" with srcRoot "C:\Media" and dstRoot "E:\Device" is
            // stripped to "Pod\a.mp3" and combined into "E:\Device\Pod\a.mp3".
            string srcFilePathStripped = StripPathRoot(srcFilePath, srcPathRoot);
            return Path.Combine(dstPathRoot, srcFilePathStripped);
        }

        /// <summary>
        /// Treats two files as the same copy when their lengths are equal and their creation times
        /// are less than 12 hours apart; file contents are never compared.
        /// </summary>
        public static bool FilesAreSame(string srcFilePath, string dstFilePath)
        {
            bool same = false;
            try
            {
                FileInfo fi1 = new FileInfo(srcFilePath);
                FileInfo fi2 = new FileInfo(dstFilePath);
                // The absolute tick difference makes the test symmetric, so it does not matter
                // which of the two files was created first.
                Int64 dateDiffTicks = Math.Abs(fi1.CreationTime.Ticks - fi2.CreationTime.Ticks);
                TimeSpan ts = new TimeSpan(dateDiffTicks);
                // Example: two 1000-byte files created 3 hours apart return true, and the same
                // files created 13 hours apart return false. A missing file makes Length throw,
                // the exception is caught, and the result stays false.
                if (fi1.Length == fi2.Length && ts < TimeSpan.FromHours(12))
                {
                    same = true;
                }
                else
                {
                    dateDiffTicks = 0;
                }
            }
            catch
            {
            }
            return same;
        }

        /// <summary>
        /// Registers under HKEY_CLASSES_ROOT the RSS extension pointing to the RSS file type. It
        /// also adds that type's open command, which starts this executable with -subscribeToFeed
        /// and the file path (%1), and a MIME content-type entry naming the extension. Any failure,
        /// such as missing write access, is ignored.
        /// </summary>
        private void CheckRegistryForRssHandler()
        {
            // Set a value for RSS files.
            string command = string.Format("\"{0}\" -subscribeToFeed \"%1\"", Application.ExecutablePath);
            try
            {
                RegistryKey reg = Registry.ClassesRoot.CreateSubKey(AppState.State.RssFileExt);
                reg.SetValue("", AppState.State.RssFileType);

                reg = Registry.ClassesRoot.CreateSubKey(AppState.State.RssFileType + @"\shell\open\command");
                reg.SetValue("", command);

                reg = Registry.ClassesRoot.CreateSubKey(@"\MIME\Database\Content Type\" + AppState.State.RssMimeType);
                reg.SetValue("Extension", AppState.State.RssFileExt);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fetches the page synchronously with a 60-second timeout and scans it for `&lt;link` tags
        /// without regard to case. It returns the href of the first tag whose rel is "alternate"
        /// (case-insensitive) and whose type equals `type` exactly (case-sensitive), or null when
        /// none matches. Network errors, and a tag that is not well-formed once closed, throw to
        /// the caller.
        /// </summary>
        public static string AutoDiscover(string url, string type)
        {
            WebRequest request = WebRequest.Create(url);
            request.Timeout = 60000;
            WebResponse response = request.GetResponse();

            StreamReader reader = new StreamReader(response.GetResponseStream());
            string data = reader.ReadToEnd();
            for (; ; )
            {
                // The lowercased copy is rebuilt on each pass because `data` is cut shorter below.
                // Positions found in the copy are then used to cut the original, so attribute
                // values keep their case.
                string data2 = data.ToLower();

                int linkpos = data2.IndexOf("<link");
                if (linkpos == -1)
                    break;

                int endpos = data2.IndexOf(">", linkpos);
                if (endpos == -1)
                    break;

                // Example: `<link rel="alternate" href="x">` gives the substring `<link
                // rel="alternate" href="x"`; it does not end in "/", so "/>" is appended to form a
                // self-closing element that LoadXml can parse.
                string xml = data.Substring(linkpos, endpos - linkpos);
                if (xml.Substring(xml.Length - 1, 1) == "/")
                    xml += ">";
                else
                    xml += "/>";

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);

                if (doc.DocumentElement.GetAttribute("rel").ToLower() == "alternate" &&
                    doc.DocumentElement.GetAttribute("type") == type)
                {
                    return doc.DocumentElement.GetAttribute("href");
                }
                // The cut starts at this tag's closing ">", so the next search begins after the
                // tag just checked, and the loop ends once no further `<link` remains.
                data = data.Substring(endpos);
            }
            return null;
        }

        /// <summary>
        /// Works out a feed URL and title from a local RSS or Atom file, then asks the user whether
        /// to subscribe. The URL is tried in this order: an Atom 0.3 self link, an Atom 1.0 self
        /// link, auto-discovery on the channel's home page (RSS type, then the x-sony-rss type),
        /// and auto-discovery from an Atom alternate link. The title defaults to the URL and is
        /// replaced by the channel or feed title when one is present.
        /// </summary>
        public void UseUniversalSubscriptionMechanismOnRssFile(string rssFilePath)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.InfoFormat("UseUniversalSubscriptionMechanismOnRssFile '{0}'", rssFilePath);
            }
            // The message is set and painted right away because the parsing and web requests below
            // run on the UI thread and block repainting until they finish.
            ListViewMessage = ResourceMgr.Main.Localized("_Updating_");
            listView.Refresh();

            string url = string.Empty;
            string title = string.Empty;

            // crude implementation of auto discovery
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, loading the file does not fetch any external DTDs or entities
                // it references.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(rssFilePath);

                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
                // Both the older Atom namespace and the Atom 1.0 namespace are registered, so the
                // self-link lookups below can match either format.
                nsmgr.AddNamespace("atom", "http://purl.org/atom/ns#");
                nsmgr.AddNamespace("atom10", "http://www.w3.org/2005/Atom");

                XmlNode node = xmlDoc.DocumentElement.SelectSingleNode("//atom:link[@rel='self']", nsmgr);
                if (node != null)
                {
                    url = ((XmlElement)node).GetAttribute("href");
                    title = url;

                    // This path has no prefix, so it only matches RSS channel elements that are in
                    // no namespace.
                    node = xmlDoc.DocumentElement.SelectSingleNode("//channel/title");
                    if (node != null)
                    {
                        title = ((XmlElement)node).InnerText;
                    }
                }
                else
                {
                    node = xmlDoc.DocumentElement.SelectSingleNode("//atom10:link[@rel='self']", nsmgr);
                    if (node != null)
                    {
                        url = ((XmlElement)node).GetAttribute("href");
                        title = url;

                        node = xmlDoc.DocumentElement.SelectSingleNode("//channel/title");
                        if (node != null)
                        {
                            title = ((XmlElement)node).InnerText;
                        }
                    }
                    else
                    {
                        node = xmlDoc.DocumentElement.SelectSingleNode("//channel/link");
                        if (node != null)
                        {
                            // The channel link is the site's home page; AutoDiscover downloads
                            // that page and looks for an alternate link of the RSS type on it.
                            url = AutoDiscover(((XmlElement)node).InnerText, "application/rss+xml");
                            if (url != null)
                            {
                                title = url;

                                node = xmlDoc.DocumentElement.SelectSingleNode("//channel/title");
                                if (node != null)
                                {
                                    title = ((XmlElement)node).InnerText;
                                }
                            }
                            else
                            {
                                // A second pass over the same home page looks for the alternate
                                // x-sony-rss type when no standard RSS link was advertised.
                                url = AutoDiscover(((XmlElement)node).InnerText, "application/x-sony-rss");
                                if (url != null)
                                {
                                    title = url;

                                    node = xmlDoc.DocumentElement.SelectSingleNode("//channel/title");
                                    if (node != null)
                                    {
                                        title = ((XmlElement)node).InnerText;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The `atom` prefix maps to the older Atom namespace, so this branch
                            // looks for alternate links in feeds that use that namespace.
                            node = xmlDoc.DocumentElement.SelectSingleNode("//atom:feed/atom:link[@rel='alternate']", nsmgr);
                            if (node != null)
                            {
                                url = AutoDiscover(((XmlElement)node).GetAttribute("href"), "application/atom+xml");
                                if (url != null)
                                {
                                    title = url;

                                    node = xmlDoc.DocumentElement.SelectSingleNode("//atom:feed/atom:title", nsmgr);
                                    if (node != null)
                                    {
                                        title = ((XmlElement)node).InnerText;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Parse, network and timeout errors all end up here. `url` is then left empty, or
                // null if AutoDiscover returned null, and the error box further down is shown.
                m_log.Error(err.Message, err);
            }

            // The main form is raised before the prompt because the subscribe request may arrive
            // while another window has focus.
            MainForm.Current.BringToFront();

            // `url` is null when auto-discovery found nothing and empty when no branch matched;
            // both cases lead to the error message.
            if (url != null && url != string.Empty)
            {
                // Starts as Yes so that, with prompting turned off, the feed is subscribed without
                // asking.
                SNMessageBoxResult boxResult = SNMessageBoxResult.Yes;
                if (AppState.State.PromptRssFileSubscribe)
                {
                    string msg;
                    msg = string.Format(ResourceMgr.Main.Localized("WouldYouLikeToSubscribeTo_0"), title);
                    bool doNotShowAgainChecked = false;
                    boxResult = SNMessageBox.Show(MainForm.Current,
                        msg, Application.ProductName, string.Empty, ResourceMgr.Main.Localized("DoNotShowThisAgain"),
                        ref doNotShowAgainChecked, SNMessageBoxButtons.YesNo,
                        SNMessageBoxIcon.Exclamation, SNMessageBoxMode.ExtraCenter);
                    // Ticking "do not show again" turns prompting off, so later RSS files are
                    // subscribed without a question.
                    AppState.State.PromptRssFileSubscribe = !doNotShowAgainChecked;
                }
                if (boxResult == SNMessageBoxResult.Yes)
                {
                    // Starts as true so that an exception thrown by ImportOpmlOrRss, which the
                    // empty catch swallows, still shows the error box in the finally block.
                    bool importError = true;
                    try
                    {
                        importError = !ImportOpmlOrRss(m_myFeedsOutline.Items, url);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (importError)
                        {
                            SNMessageBox.Show(MainForm.Current, string.Format(ResourceMgr.Main.Localized("UnableToSubscribeTo_0"), title),
                                ResourceMgr.Main.Localized("SubscribeError"), SNMessageBoxButtons.OK, SNMessageBoxIcon.Error);
                        }
                    }

                    // The subscription tree is rebuilt after every import attempt, whether or not
                    // it succeeded.
                    UpdateOpmlTreeView(treeView, null, false, false, false);
                }
                else
                {
                    // turn on MyFeeds 
                    SelectMyFeeds();

                    // When the user declines, the My Feeds view is restored and the list for the
                    // selected outline node is refreshed instead.
                    UpdateCurrentlySelectedOutlineNode();
                }
            }
            else
            {
                // No title could be found on this path, so the message names the local file path
                // instead.
                SNMessageBox.Show(MainForm.Current, string.Format(ResourceMgr.Main.Localized("UnableToSubscribeTo_0"), rssFilePath),
                                ResourceMgr.Main.Localized("SubscribeError"), SNMessageBoxButtons.OK, SNMessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs on the UI thread. It finds the first media item that has files and whose source
        /// path matches the transfer's source path (ignoring case), then updates that single row
        /// with the progress truncated to an int, so 42.9% shows as 42. Progress values outside 0
        /// to 100 are ignored.
        /// </summary>
        protected virtual void TransferMgrChanged(JobEventArgs te)
        {
            ITransfer transfer = te.Job as ITransfer;
            if (transfer != null && !string.IsNullOrEmpty(transfer.SourceFilePath) && transfer.ProgressPercentage >= 0.0f && transfer.ProgressPercentage <= 100.0f)
            {
                // The list is locked while it is enumerated, as in the other handlers here, so
                // this loop does not run at the same time as other code that locks `m_mediaItems`.
                lock (m_mediaItems)
                {
                    foreach (MediaItem mediaItem in m_mediaItems)
                    {
                        if (mediaItem.MediaFiles.Count > 0 && mediaItem.SrcFilePath != null && mediaItem.SrcFilePath.Equals(transfer.SourceFilePath, StringComparison.OrdinalIgnoreCase))
                        {
                            UpdateListViewItem(mediaItem, (int)transfer.ProgressPercentage);
                            break;
                        }
                    }
                }
            }

            // When both the transfer and transcode queues are empty, the whole list is rebuilt
            // instead of a single row being updated.
            if (m_transferMgr.Items.Count < 1 && m_transcodeMgr.Items.Count < 1)
            {
                UpdateListView();
            }
        }

        /// <summary>
        /// Job managers can raise this event off the UI thread. It is dropped when the control is
        /// disposed, hidden or has no handle, because BeginInvoke needs a handle. Otherwise the
        /// update is queued without blocking the raiser. The cast throws if the event args are not
        /// JobEventArgs.
        /// </summary>
        protected virtual void TransferMgr_Changed(object sender, EventArgs e)
        {
            if (IsDisposed
                || !Visible
                || !IsHandleCreated)
            {
                return;
            }

            JobEventArgs te = (JobEventArgs)e;
            if (InvokeRequired)
            {
                // We're not in the UI thread, so we need to call BeginInvoke
                TransferMgrChangedDelegate td = new TransferMgrChangedDelegate(TransferMgrChanged);
                BeginInvoke(td, new object[] { te });
            }
            else
            {
                TransferMgrChanged(te);
            }
        }

        /// <summary>
        /// A completion runs the same row update as a progress change, then repaints the list at
        /// once.
        /// </summary>
        protected virtual void TransferMgrCompleted(JobEventArgs te)
        {
            TransferMgrChanged(te);
            listView.Refresh();
        }

        /// <summary>
        /// Unlike the change handler, this one does not check Visible, so completions are applied
        /// even while the screen is hidden. Invoke is synchronous, so the raising thread waits
        /// until the list has been updated.
        /// </summary>
        protected virtual void TransferMgr_Completed(object sender, EventArgs e)
        {
            if (IsDisposed
                || !IsHandleCreated)
            {
                return;
            }

            JobEventArgs te = (JobEventArgs)e;
            TransferMgrCompletedDelegate td = new TransferMgrCompletedDelegate(TransferMgrCompleted);
            this.Invoke(td, new object[] { te });
        }


        /// <summary>
        /// Mirrors TransferMgrChanged for transcode jobs and matches rows on the source file path
        /// in the same way.
        /// </summary>
        protected virtual void TranscodeMgrChanged(JobEventArgs te)
        {
            ITranscode transcode = te.Job as ITranscode;
            if (transcode != null && !string.IsNullOrEmpty(transcode.SourceFilePath) && transcode.ProgressPercentage >= 0.0f && transcode.ProgressPercentage <= 100.0f)
            {
                lock (m_mediaItems)
                {
                    foreach (MediaItem mediaItem in m_mediaItems)
                    {
                        if (mediaItem.MediaFiles.Count > 0 && mediaItem.SrcFilePath != null && mediaItem.SrcFilePath.Equals(transcode.SourceFilePath, StringComparison.OrdinalIgnoreCase))
                        {
                            UpdateListViewItem(mediaItem, (int)transcode.ProgressPercentage);
                            break;
                        }
                    }
                }
            }

            if (m_transferMgr.Items.Count < 1 && m_transcodeMgr.Items.Count < 1)
            {
                UpdateListView();
            }
        }

        /// <summary>
        /// Applies the same disposed, visibility and handle checks and the same BeginInvoke
        /// marshalling as TransferMgr_Changed.
        /// </summary>
        protected virtual void TranscodeMgr_Changed(object sender, EventArgs e)
        {
            if (IsDisposed
                || !Visible
                || !IsHandleCreated)
            {
                return;
            }

            JobEventArgs te = (JobEventArgs)e;
            if (InvokeRequired)
            {
                // We're not in the UI thread, so we need to call BeginInvoke
                TranscodeMgrChangedDelegate td = new TranscodeMgrChangedDelegate(TranscodeMgrChanged);
                BeginInvoke(td, new object[] { te });
            }
            else
            {
                TranscodeMgrChanged(te);
            }
        }

        protected virtual void TranscodeMgrCompleted(JobEventArgs te)
        {
            TranscodeMgrChanged(te);
            listView.Refresh();
        }

        /// <summary>
        /// Like TransferMgr_Completed, this is synchronous and is not skipped when the control is
        /// hidden.
        /// </summary>
        protected virtual void TranscodeMgr_Completed(object sender, EventArgs e)
        {
            if (IsDisposed
                || !IsHandleCreated)
            {
                return;
            }

            JobEventArgs te = (JobEventArgs)e;
            TranscodeMgrCompletedDelegate td = new TranscodeMgrCompletedDelegate(TranscodeMgrCompleted);
            this.Invoke(td, new object[] { te });
        }

        /// <summary>
        /// Download rows are matched on the default media file's URL against the download URL, not
        /// on a local path. A hidden control returns at once, so it also skips the list rebuild
        /// below. Any exception while matching is logged and does not stop the rebuild check.
        /// </summary>
        protected virtual void DownloadMgrChanged(JobEventArgs je)
        {
            if (!Visible)
            {
                return;
            }

            try
            {
                IDownload download = je.Job as IDownload;
                if (download != null
                  && download.ProgressPercentage >= 0.0f && download.ProgressPercentage <= 100.0f)
                {
                    lock (m_mediaItems)
                    {
                        foreach (MediaItem mi in m_mediaItems)
                        {
                            if (mi.MediaFiles.Count > 0 && mi.MediaFiles.Default.URL != null
                                && mi.MediaFiles.Default.URL.Equals(download.DownloadURL, StringComparison.OrdinalIgnoreCase))
                            {
                                UpdateListViewItem(mi, (int)download.ProgressPercentage);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_log.ErrorFormat("DownloadMgrChanged {0}-{1}", ex, ex.InnerException);
            }

            // The whole list is rebuilt once the download queue is empty.
            if (m_downloadMgr.Items.Count < 1)
            {
                UpdateListView();
            }
        }

        /// <summary>
        /// There is no Visible check here because DownloadMgrChanged makes that check itself after
        /// marshalling.
        /// </summary>
        protected virtual void DownloadMgr_Changed(object sender, EventArgs e)
        {
            if (IsDisposed
                || !IsHandleCreated)
            {
                return;
            }

            JobEventArgs je = (JobEventArgs)e;
            if (this.InvokeRequired)
            {
                DownloadMgrChangedDelegate td = new DownloadMgrChangedDelegate(DownloadMgrChanged);
                BeginInvoke(td, new object[] { je });
            }
            else
            {
                DownloadMgrChanged(je);
            }
        }

        /// <summary>
        /// Runs on the UI thread after a download finishes. The item is looked up by local file
        /// path, first in the library and then in the displayed list. On success, the item's feed
        /// metadata is captured, the file is re-imported from disk, and the captured values are
        /// applied to the new item. The new item is then saved to the file when needed, given
        /// on-disk sizes and the feed date, and added to the library. The matching row is then
        /// replaced or cleared, and the file may be synced to a connected device.
        /// </summary>
        protected virtual void DownloadMgrCompleted(JobEventArgs je)
        {
            IDownload download = je.Job as IDownload;
            if (download != null)
            {
                string filePath = download.LocalFilePath;
                // The lowercased extension is only used to choose the QuickTime variant of the
                // error message when the import fails.
                string fileExt = Path.GetExtension(filePath).ToLower();
                MediaItem mi = MediaItem.Library.FindBySrcFilePath(filePath);
                if (mi == null)
                {
                    int midx = m_mediaItems.FindBySrcFilePath(filePath);
                    if (midx >= 0)
                    {
                        mi = m_mediaItems[midx];
                    }
                }

                if (download.Status == EJobStatus.Completed)
                {
                    bool updateMetadata = false;
                    string name = string.Empty;
                    string title = string.Empty;
                    string album = string.Empty;
                    string artist = string.Empty;
                    // DateTime.MinValue and ERating_None mean "not captured" and are tested before
                    // being applied to the new item.
                    DateTime lastModifyDateUtc = DateTime.MinValue;
                    ERating rating = ERating.ERating_None;
                    bool syncStatus = false;
                    string thumbFile = string.Empty;
                    string downloadUrl = string.Empty;
                    if (mi != null)
                    {
                        name = mi.Name;
                        title = mi.Title;
                        album = mi.Album;
                        artist = mi.Artist;
                        lastModifyDateUtc = mi.LastModifyDateUtc;
                        rating = mi.Rating;
                        syncStatus = mi.FreshContent;
                        thumbFile = mi.ThumbFile;
                        downloadUrl = mi.MediaFiles.Default.URL;
                    }

                    // `mi` is replaced by a fresh item built from the file on disk; from here on,
                    // the earlier item survives only through the values captured above.
                    mi = MediaItem.ImportNoLibrary(filePath);
                    if (mi != null)
                    {
                        if (!string.IsNullOrEmpty(thumbFile))
                        {
                            // Save downloaded file's thumbfile to imported item
                            // unless import was a photo
                            // This would set the thumbfile of the photo to the thumbfile of its folder
                            if (mi is MediaItemPhoto == false)
                                mi.ThumbFile = thumbFile;
                        }

                        // Metadata is read from the file before the captured feed values are
                        // compared with it and applied.
                        mi.GetMetadataAndThumbImages();

                        if (mi is MediaItemMusic)
                        {
                            // Example: a feed title of "Episode 5" against an embedded tag of
                            // "ep5" differs, so updateMetadata is set and "Episode 5" is later
                            // written into the file. A missing album or artist also triggers the
                            // write.
                            if (!title.Equals(mi.Title, StringComparison.OrdinalIgnoreCase)
                                || string.IsNullOrEmpty(mi.Album) || string.IsNullOrEmpty(mi.Artist))
                            {
                                updateMetadata = true;
                            }
                        }
                        else if (mi is MediaItemVideo)
                        {
                            // If the title is empty or not set, set it to name of file
                            if (string.IsNullOrEmpty(mi.Title))
                            {
                                updateMetadata = true;
                            }
                        }

                        // The captured name and title always override the file's own values, while
                        // album and artist below only fill in values that are empty.
                        if (!string.IsNullOrEmpty(name))
                        {
                            mi.Name = name;
                        }

                        if (!string.IsNullOrEmpty(title))
                        {
                            mi.Title = title;
                        }

                        if (lastModifyDateUtc > DateTime.MinValue)
                        {
                            mi.LastModifyDateUtc = lastModifyDateUtc;
                        }

                        if (!string.IsNullOrEmpty(album) && string.IsNullOrEmpty(mi.Album))
                        {
                            mi.Album = album;
                        }

                        if (!string.IsNullOrEmpty(artist) && string.IsNullOrEmpty(mi.Artist))
                        {
                            mi.Artist = artist;
                        }

                        if (rating != ERating.ERating_None)
                        {
                            mi.Rating = rating;
                        }

                        if (!string.IsNullOrEmpty(thumbFile) && mi is MediaItemPhoto == false)
                        {
                            mi.ThumbFile = thumbFile;
                        }

                        if (!string.IsNullOrEmpty(downloadUrl))
                        {
                            mi.MediaFiles.Default.URL = downloadUrl;
                        }

                        // The earlier item's FreshContent flag becomes the new item's sync status;
                        // with no earlier item it is NoSync.
                        mi.SyncStatus = syncStatus ? ESyncStatus.Fresh : ESyncStatus.NoSync;

                        // Write all the cached data back to file if required
                        try
                        {
                            // A failure to write tags is only logged; the import continues and the
                            // item is still added to the library.
                            if (updateMetadata)
                            {
                                mi.ExportMetadataToFile(mi.SrcFilePath);
                            }
                        }
                        catch (Exception mdEx)
                        {
                            m_log.Error(mdEx.Message);
                        }

                        // Sizes are read from disk after any tag export above, so they reflect the
                        // file as it now stands.
                        foreach (MediaFile mf in mi.MediaFiles)
                        {
                            mf.Size = mf.GetSrcFileLength();
                        }

                        try
                        {
                            // Copy the file modification time (really the inet feed item
                            // date) to the file created in download.
                            // Which IS mi.SrcFilePath.
                            File.SetLastWriteTimeUtc(mi.SrcFilePath, mi.LastModifyDateUtc);
                        }
                        catch (Exception e) 
                        {
                            m_log.Warn(e.Message);
                        }

                        MediaItem.Library.Add(mi);
                    }
                    else
                    {
                        // Re-importing found nothing usable, so the download carries an error
                        // message instead. The .mov, .mp4, .m4a and .m4b extensions get a variant
                        // of that message.
                        string msg = string.Format(ResourceMgr.Main.Localized("NoUsableFilesFoundInThisDownload_0"), download.DownloadURL);
                        if (fileExt.Equals(".mov") 
                            || fileExt.Equals(".mp4") 
                            || fileExt.Equals(".m4a")
                            || fileExt.Equals(".m4b"))
                        {
                            msg = string.Format(ResourceMgr.Main.Localized("NoUsableFilesFoundInThisDownloadUpdatQuickTime_0"), download.DownloadURL);
                        }
                        download.ErrorMessage = msg;
                    }
                }

                // Update the thumbnail anyway
                lock (m_mediaItems)
                {
                    int i;
                    // This loop runs for failed downloads as well. It finds the first row whose
                    // default URL matches the download URL, ignoring case, and marks it at 100%.
                    for (i = 0; i < m_mediaItems.Count; i++)
                    {
                        if (m_mediaItems[i].MediaFiles.Count > 0 && m_mediaItems[i].MediaFiles.Default.URL != null
                            && m_mediaItems[i].MediaFiles.Default.URL.Equals(download.DownloadURL, StringComparison.OrdinalIgnoreCase))
                        {
                            if (download.Status == EJobStatus.Completed)
                            {
                                // replace thumbnail with local preview file
                                if (mi != null)
                                {
                                    // On a successful import the row's item is replaced by the
                                    // imported local item. When the import failed, the row keeps
                                    // its item but loses all media files.
                                    m_mediaItems[i] = mi;
                                }
                                else
                                {
                                    m_mediaItems[i].MediaFiles.Clear();
                                }
                            }
                            UpdateListViewItem(m_mediaItems[i], 100.0f);
                            listView.Refresh();
                            break;
                        }
                    }
                }

                // Automatically sync imported files to the device if the
                // device is currently connected and there is adequate space
                if (download.Status == EJobStatus.Completed &&
                    mi != null && File.Exists(mi.MediaFiles.Default.SrcFilePath) &&
                    MainForm.CurrentDevice.IsConnected &&
                    mi.FreshContent)
                {
                    // Auto-sync needs a completed import whose default file exists, a connected
                    // device, and fresh content. The transfer starts only when free space on the
                    // destination is strictly greater than the item's estimated encoded size.
                    Int64 spaceOnDest = (Int64)GetSpaceOnDest(MainForm.DeviceShadowCtrl.SourcePath);
                    if (spaceOnDest > mi.EstimateEncodedSize(0))
                    {
                        // A single-element array holds the imported file's source path, since
                        // StartTransferOfFiles takes a list of paths.
                        string[] downloads = { mi.SrcFilePath };
                        MainForm.DeviceShadowCtrl.StartTransferOfFiles(downloads, null, null, true);
                    }
                }
            }

            // The test is <= 1 rather than < 1, so the list is also rebuilt while one job is still
            // counted, such as this one if the manager still lists it.
            if (m_downloadMgr.Items.Count <= 1)
            {
                UpdateListView();
                listView.Refresh();
            }
        }

        protected virtual void DownloadMgr_Completed(object sender, EventArgs e)
        {
            if (IsDisposed
                || !IsHandleCreated)
            {
                return;
            }

            JobEventArgs je = (JobEventArgs)e;
            DownloadMgrCompletedDelegate td = new DownloadMgrCompletedDelegate(DownloadMgrCompleted);
            // Invoke blocks the download manager's thread until the import, library update and row
            // replacement above have finished on the UI thread.
            this.Invoke(td, new object[] { je });
        }

        /// <summary>
        /// The job ID is used as the feed URL and looked up as a node path, first in the
        /// subscription tree and then in the directory tree. The node's icon is set from its
        /// outline type. When a channel was fetched, the node's text, description and refresh time
        /// are filled in; a null channel means the update failed and is only logged.
        /// </summary>
        protected virtual void UpdateFeedMgrCompleted(JobEventArgs je)
        {
            UpdateFeedJob ufj = je.Job as UpdateFeedJob;
            string rssUrl = je.Job.ID;
            if (ufj != null)
            {
                TreeNode tn = SelectNodeFromPath(rssUrl, treeView.Nodes[0]);
                if (tn == null)
                {
                    tn = SelectNodeFromPath(rssUrl, directoryTreeView.Nodes[0]);
                }

                if (tn != null)
                {
                    OpmlOutline outline = tn.Tag as OpmlOutline;

                    if (outline != null)
                    {
                        if (outline.Type.ToLower().Equals(OpmlType))
                        {
                            tn.ImageIndex = (int)ImageIndices.ImageIndexOpenStar;
                            tn.SelectedImageIndex = (int)ImageIndices.ImageIndexOpenStar;
                        }
                        else if (outline.Type.ToLower().Equals(RssType))
                        {
                            tn.ImageIndex = (int)ImageIndices.ImageIndexOpenRSS;
                            tn.SelectedImageIndex = (int)ImageIndices.ImageIndexOpenRSS;
                        }
                        else
                        {
                            tn.ImageIndex = (int)ImageIndices.ImageIndexFeeds;
                            tn.SelectedImageIndex = (int)ImageIndices.ImageIndexFeeds;
                        }

                        if (ufj.DownloadFiles && ufj.ForceRssDownload)
                        {
                            outline.LastTimeRefreshed = DateTime.UtcNow;
                        }

                        if (ufj.RssChannel != null)
                        {
                            // Display text is only filled in when the outline has no title of its
                            // own. A channel with an empty title shows a localized "unknown title"
                            // text.
                            if (string.IsNullOrEmpty(outline.Title))
                            {
                                if (ufj.RssChannel.Title != null && ufj.RssChannel.Title.Length > 0)
                                {
                                    outline.Text = ufj.RssTitle;
                                }
                                else
                                {
                                    outline.Text = ResourceMgr.Main.Localized("ParenUnknownTitleParen");
                                }
                            }
                            if (ufj.RssChannel.Description != null && ufj.RssChannel.Description.Length > 0)
                            {
                                outline.Description = ufj.RssChannel.Description;
                            }
                            outline.LastTimeRefreshed = ufj.LastTimeRefreshed;
                        }
                        else
                        {
                            if (m_log.IsWarnEnabled)
                            {
                                m_log.WarnFormat("Feed Failed To Update Could Be Offline {0}", outline.Title);
                            }
                        }
                    }
                }
            }

            //Catch the final item
            if (m_updateFeedMgr.Items.Count <= 1)
            {
                // The selected node's view is refreshed once the last queued feed update has
                // completed, not after every update.
                UpdateCurrentlySelectedOutlineNode();
            }
        }

        /// <summary>
        /// Invoke is retried every 100 ms while the calling thread is interrupted, so a completed
        /// feed update is not dropped. A disposed or handle-less control skips the update.
        /// </summary>
        protected virtual void UpdateFeedMgr_Completed(object sender, EventArgs e)
        {
            if (IsDisposed
                || !IsHandleCreated)
            {
                return;
            }

            // The loop ends only after Invoke returns normally. An exception other than
            // ThreadInterruptedException, whether from the cast or from the invoked handler, goes
            // back to the raising thread.
            bool done = false;
            while (!done)
            {
                try
                {
                    JobEventArgs je = (JobEventArgs)e;
                    UpdateFeedMgrCompletedDelegate td = new UpdateFeedMgrCompletedDelegate(UpdateFeedMgrCompleted);
                    this.Invoke(td, new object[] { je });
                    done = true;
                }
                catch (ThreadInterruptedException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Acts only when the control becomes visible. It first refreshes network detection and
        /// decides whether the feed-directory web page should be tried. On the first viewing it
        /// warns when offline, or fetches the feed directory if none is loaded, then registers the
        /// RSS file handler and updates the whole state. Later viewings rebuild the list when a
        /// tree path is set. Every path then raises Changed.
        /// </summary>
        private void FeedViewCtrl_VisibleChanged(object sender, EventArgs e)
        {
            if (DesignMode)
            {
                return;
            }

            if (Visible)
            {
                MainForm.CheckForNetwork();
                m_tryDirectoryWebPage = AppState.State.NetworkDetected
                    && AppState.State.ShowFeedDirectoryWebPage
                    && AppState.State.ShowFeedDirectory;

                if (m_firstTimeViewed)
                {
                    // auto-refresh for every view initial of Feeds Screen
                    if (!AppState.State.NetworkDetected)
                    {
                        SNMessageBox.Show(this,
                            ResourceMgr.Main.Localized("InternetConnectionProblems"),
                            Application.ProductName, SNMessageBoxButtons.OK, SNMessageBoxIcon.Warning);
                    }
                    else if (m_directoryOpmlDoc == null)
                    {
                        GetFeedDirectory();
                    }

                    // The flag is cleared before the setup calls below, so every later showing
                    // takes the else branch even if one of those calls fails.
                    m_firstTimeViewed = false;
                    CheckRegistryForRssHandler();
                    UpdateState(true);

                    // New users, and users with no subscriptions, are taken straight to the
                    // directory view.
                    if (AppState.State.FirstRun || m_myFeedsOutline.Items.Count < 1)
                    {
                        directoryButton.Checked = true;
                    }
                }
                else
                {
                    // Only update state when the selected node changes
                    if (!string.IsNullOrEmpty(TreeNodePath))
                    {
                        UpdateListView();
                    }
                    else
                    {
                        UpdateState(true);
                    }
                }
                OnChanged(new GUIChangeEventArgs(true));
            }
        }

        /// <summary>
        /// Widens or narrows one column so that all columns together fill the list's inner width,
        /// with a minimum of 80 pixels. The loop keeps overwriting resizeColumn, so the last column
        /// named "Name" or "Title" is chosen, or column 0 if neither exists. Example: Name 150,
        /// Title 200 and Date 100 total 450; an inner width of 500 picks Title and sets it to 250.
        /// An inner width of 300 gives 50, which is raised to 80.
        /// </summary>
        private void ListViewResize(SNListView listView)
        {
            int resizeColumn = 0;
            int minWidth = 80;
            // try to find first column with text
            // making a couple assumptions that 
            // Name will always be first column attempted
            // then Title and Description
            int totalColumnWidth = 0;
            for (int i = 0; i < listView.Columns.Count; i++)
            {
                if (listView.Columns[i].Name == "Name"
                    || listView.Columns[i].Name == "Title")
                {
                    resizeColumn = i;
                }
                totalColumnWidth += listView.Columns[i].Width;
            }

            int listViewWidth = listView.RowsInnerClientRect.Width;
            // With no columns, resizeColumn stays 0, which fails the upper bound, so nothing is
            // resized.
            if (resizeColumn >= 0 && resizeColumn < listView.Columns.Count)
            {
                listView.Columns[resizeColumn].Width += (listViewWidth - totalColumnWidth);
                listView.Columns[resizeColumn].Width = Math.Max(listView.Columns[resizeColumn].Width, minWidth);
            }
        }

        protected void listView_Resize(object sender, EventArgs e)
        {
            SNListView lv = sender as SNListView;
            if (lv != null)
            {
                ListViewResize(lv);
            }
        }

        /// <summary>
        /// Layout passes caused by anything other than a change of bounds are ignored, so the
        /// column is only resized when the list's size or position changes.
        /// </summary>
        protected void listView_Layout(object sender, LayoutEventArgs e)
        {
            SNListView lv = sender as SNListView;
            if (lv != null && e.AffectedProperty != null
                && e.AffectedProperty.Equals("Bounds"))
            {
                ListViewResize(lv);
            }
        }

        #endregion

        #region Button states

        /// <summary>
        /// Sets button visibility, enablement, tooltips and the transfer menu label from the
        /// network state, device connection, current tree selection, directory mode, and selected
        /// items. Layout is suspended for the whole update so the many property changes are laid
        /// out in one pass.
        /// </summary>
        protected virtual void UpdateButtonStates()
        {
            if (DesignMode)
            {
                return;
            }

            SuspendLayout();

            bool hasItems = m_mediaItems.Count > 0;
            bool hasSelectedItems = m_mediaItemsSelected.Count > 0;

            directoryButton.Visible = AppState.State.ShowFeedDirectory;
            // The directory button is disabled whenever it is hidden or no network was detected.
            directoryButton.Enabled = AppState.State.NetworkDetected && directoryButton.Visible;

            if (directoryButton.Checked)
            {
                toolTip.SetToolTip(directoryButton, ResourceMgr.Main.Localized("DisplayFeed"));
            }
            else
            {
                toolTip.SetToolTip(directoryButton, ResourceMgr.Main.Localized("DisplayFeedDirectory"));
            }

            exportButton.Enabled = treeView.SelectedNode != null;
            importButton.Enabled = true;
            addButton.Enabled = AppState.State.NetworkDetected;
            transferButton.Enabled = hasItems && hasSelectedItems;
            // Transfer mode needs selected items and a connected device; without a device, the
            // same button and menu item are labeled as Download.
            TransferEnabled = transferButton.Enabled && MainForm.CurrentDevice.IsConnected;

            if (TransferEnabled)
            {
                toolTip.SetToolTip(transferButton, ResourceMgr.Main.Localized("TransferSelectedItems"));
                this.transferMenuItem.ToolTipText = ResourceMgr.Main.Localized("TransferSelectedItems");
                this.transferMenuItem.Text = ResourceMgr.Main.Localized("Transfer");
            }
            else
            {
                toolTip.SetToolTip(transferButton, ResourceMgr.Main.Localized("DownloadSelectedItems"));
                this.transferMenuItem.ToolTipText = ResourceMgr.Main.Localized("DownloadSelectedItems");
                this.transferMenuItem.Text = ResourceMgr.Main.Localized("Download");
            }

            // Directory mode applies only while the web-directory panel is hidden and a directory
            // node is selected. Otherwise the feed-tree branch below runs and hides the subscribe
            // button. In directory mode, refresh and remove are disabled, and subscribe is shown
            // for RSS or link outlines.
            if (directoryButton.Checked && !webDirectoryPanel.Visible && directoryTreeView.SelectedNode != null)
            {
                // Subscribe button management
                bool bSubscribeButtonVisible = false;
                refreshButton.Enabled = false;
                removeButton.Enabled = false;
                RSS.OpmlOutline outline = directoryTreeView.SelectedNode.Tag as RSS.OpmlOutline;
                if (outline != null)
                {
                    if (outline.Type != null)
                    {
                        string outlineType = outline.Type.ToLower();
                        if (outlineType.Equals(RssType) || outlineType.Equals(LinkType))
                        {
                            bSubscribeButtonVisible = true;
                        }
                    }
                }
                subscribeButton.Visible = bSubscribeButtonVisible;
            }
            else
            {
                // In the feed tree, refresh needs a detected network, remove needs any selected
                // node, and options appear only for RSS outlines.
                bool optionsButtonVisible = false;
                subscribeButton.Visible = false;

                if (treeView.SelectedNode != null)
                {
                    RSS.OpmlOutline outline = treeView.SelectedNode.Tag as RSS.OpmlOutline;
                    refreshButton.Enabled = AppState.State.NetworkDetected;
                    removeButton.Enabled = true;
                    if (outline != null)
                    {
                        if (outline.Type != null)
                        {
                            string outlineType = outline.Type.ToLower();
                            if (outlineType.Equals(RssType))
                            {
                                optionsButtonVisible = true;
                            }
                        }
                    }
                }
                else
                {
                    refreshButton.Enabled = false;
                    removeButton.Enabled = false;
                }
                optionsButton.Visible = optionsButtonVisible;
            }

            if (hasSelectedItems)
            {
                bool enableDelete = false;
                // Preview starts enabled outside directory mode and is turned off by the first
                // selected item without a complete default file. That breaks the loop, so delete
                // depends only on items reached before it. Example: [complete, incomplete] gives
                // preview off and delete on; [incomplete, complete] gives both off.
                bool enablePreview = !directoryButton.Checked;
                foreach (MediaItem item in m_mediaItemsSelected)
                {
                    if (item.MediaFiles.Count <= 0 || !item.MediaFiles.Default.Complete)
                    {
                        enablePreview = false;
                        break;
                    }

                    enableDelete |= !directoryButton.Checked;
                }

                previewButton.Enabled = enablePreview;
                deleteButton.Enabled = enableDelete;
            }
            else
            {
                deleteButton.Enabled = false;
                previewButton.Enabled = false;
            }

            // This pairs with the SuspendLayout at the start of the method, so every early path
            // must still reach this line.
            ResumeLayout();
        }

        #endregion
    }
}
