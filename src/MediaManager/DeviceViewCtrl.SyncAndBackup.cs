/*
 * Moves the selected items between the source and destination views and runs the sync, backup and
 * restore jobs for the current device. Each transfer entry point turns shadow paths into device
 * paths, expands folders into their files and trims them to the space measured on the destination
 * before handing them to StartTransferOfFiles. Sync and backup/restore pause the transfer and
 * transcode managers, start a worker with a progress dialog and get called back when it finishes.
 * The completion methods report the outcome, may show a low-space warning, dispose the worker,
 * resume the managers and refresh the folder. The rest keeps the context menu state and the list
 * view columns in line with the selected media type.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using log4net;
using Sony.MediaSoftware.Audio;
using MediaManager.Dialogs;
using MediaManager.Utils;
using MediaManager.GUI;

namespace MediaManager
{
    /// <summary>
    /// DeviceViewCtrl is used to display the device content
    /// </summary>
    public partial class DeviceViewCtrl : ViewCtrl
    {
        #region Public Methods/Functions
        /// <summary>
        /// Transfer files from source to dest.
        /// </summary>
        public override void TransferSelectedItems()
        {
            // Both view paths must be set, or nothing happens and the user gets no message.
            if( DestPath == null ||
                SourcePath == null )
                    return;

            // get files from source to transfer, make sure they will all fit on dest device
            long totalSpaceRequired;
            // Free space is read once here and used as the limit for everything below, including
            // every folder expanded in the loop.
            long destAvailableSpace = (long)GetSpaceOnDest(DestPath);
            // The returned paths are the selection trimmed to what fits in destAvailableSpace, and
            // totalSpaceRequired comes back as their combined size.
            string[] sourceFilesPath = GetFilePathsToTransfer(true,
                                                              destAvailableSpace,
                                                              out totalSpaceRequired,
                                                              true); // clear selection if necessary

            // The space check comes before the empty-list check, so it runs even when nothing was
            // selected.
            if (!CheckForSpaceOnDest(DestPath, totalSpaceRequired))
                return;

            if(sourceFilesPath == null || sourceFilesPath.Length < 1)
                return;

            // The root is chosen once, from the first path only, and the same root goes to
            // StartTransferOfFiles for every item in the loop; it falls back to the current
            // folder.
            string rootPath=CurrentFolderPath;

            // Order matters: backup mode wins outright, and the device root is tested before the
            // shadow root; both tests ignore case, so "E:\MEDIA\a.mp4" matches a root of
            // "e:\media".
            if( BackupMode )
                rootPath = SourcePath;    // going from dest to source, trim off master folder
            else if( sourceFilesPath[0].StartsWith(MainForm.CurrentDevice.RootPath, StringComparison.OrdinalIgnoreCase) )
                rootPath = MainForm.CurrentDevice.RootPath;
            else if( sourceFilesPath[0].StartsWith(MainForm.CurrentDevice.ShadowPath, StringComparison.OrdinalIgnoreCase) )
                rootPath = MainForm.CurrentDevice.ShadowPath;
            else
            {
                // Only a video selection outside both device roots changes the root; for
                // "C:\Videos\clip.mp4" it becomes "C:\Videos", and any other media type keeps
                // CurrentFolderPath.
                if(VideoSelected)
                    rootPath = Path.GetDirectoryName(sourceFilesPath[0]);
            }
            
            // Each selected entry is handled on its own, so one folder entry leads to one
            // StartTransferOfFiles call with all of its files.
            foreach (string sourcePath in sourceFilesPath)
            {
                // check to see if sourcePath is actually a director
                string toTransferPath = sourcePath;
                
                // if path is a shadow, convert to device path
                if (sourcePath.StartsWith(MainForm.CurrentDevice.ShadowPath, StringComparison.OrdinalIgnoreCase))
                    toTransferPath = MainForm.CurrentDevice.ConvertShadowPathToDevicePath(sourcePath);
                
                // expand the dir to transfer
                if (MainForm.CurrentDevice.DirectoryExists(toTransferPath))
                {
                    // size starts at zero because FindAllFilesInFolder adds to it by reference;
                    // the value is then replaced by the out value of the fit check.
                    long size = 0;
                    string folder = toTransferPath;                    
                    ArrayList filePaths = new ArrayList();
                    // filePaths and size are filled in through the ref parameters.
                    FindAllFilesInFolder(folder, ref filePaths, ref size);
                    string[] sourceFilesPathTmp = (string[])filePaths.ToArray(typeof(string));
                    // The folder's files are trimmed against the same destAvailableSpace read
                    // before the loop; space used by earlier entries is not taken off.
                    sourceFilesPathTmp = GetFilePathsToTransferThatFitOnDevice(sourceFilesPathTmp, destAvailableSpace, out size);
                    
                    // Here size is the total of the files that were kept, and the folder is sent
                    // only if that total passes the destination check; folders always pass true as
                    // the last argument.
                    if (CheckForSpaceOnDest(DestPath, size))
                        StartTransferOfFiles(sourceFilesPathTmp, rootPath, DestPath, true);
                }
                else // process other files
                {
                    // A single file passes true as the last argument only when it equals the last
                    // entry of the list, compared by string value; for a list of ["a","b","c"]
                    // only "c" gets true.
                    StartTransferOfFiles(new string[] { toTransferPath}, rootPath, DestPath, sourcePath == sourceFilesPath[sourceFilesPath.Length-1]);
                }
            }
        }

        /// <summary>
        /// Transfer files from source to dest.
        /// </summary>
        public virtual void TransferSelectedItemsToFolder(string targetFolder, string[] fileExtensions)
        {
            // Same flow as TransferSelectedItems, but with an explicit target folder and an
            // extension filter, and with a root taken from each item's own parent instead of one
            // shared root.
            if (targetFolder == null ||
                SourcePath == null)
                return;

            // get files from source to transfer, make sure they will all fit on dest device
            long totalSpaceRequired;
            // Free space is measured on the target folder, not on DestPath.
            long destAvailableSpace = (long)GetSpaceOnDest(targetFolder);
            // fileExtensions narrows which selected files are returned; the size total and the fit
            // limit work as in TransferSelectedItems.
            string[] sourceFilesPath = GetFilePathsToTransfer(true, fileExtensions,
                                                              destAvailableSpace,
                                                              out totalSpaceRequired,
                                                              true); // clear selection if necessary

            // Nothing is sent if the trimmed selection as a whole does not fit.
            if (!CheckForSpaceOnDest(targetFolder, totalSpaceRequired))
                return;

            // A null or empty list, such as when no selected file matches the extensions, ends the
            // call here.
            if (sourceFilesPath == null || sourceFilesPath.Length < 1)
                return;
            
            // Shadow paths are converted before the directory test, so a shadow folder is expanded
            // from its device location.
            foreach (string sourcePath in sourceFilesPath)
            {
                // check to see if sourcePath is actually a director
                string toTransferPath = sourcePath;

                // if path is a shadow, convert to device path
                if (sourcePath.StartsWith(MainForm.CurrentDevice.ShadowPath, StringComparison.OrdinalIgnoreCase))
                    toTransferPath = MainForm.CurrentDevice.ConvertShadowPathToDevicePath(sourcePath);

                // expand the dir to transfer
                if (MainForm.CurrentDevice.DirectoryExists(toTransferPath))
                {
                    // size collects the folder total through the ref call, then the fit check
                    // replaces it with the total that is actually kept.
                    long size = 0;
                    string folder = toTransferPath;
                    ArrayList filePaths = new ArrayList();
                    // filePaths and size are both filled by reference.
                    FindAllFilesInFolder(folder, ref filePaths, ref size);
                    string[] sourceFilesPathTmp = (string[])filePaths.ToArray(typeof(string));
                    // The limit is the free space measured once on targetFolder before the loop.
                    sourceFilesPathTmp = GetFilePathsToTransferThatFitOnDevice(sourceFilesPathTmp, destAvailableSpace, out size);

                    // The root passed is the expanded folder's parent; for "D:\Music\Album" it is
                    // "D:\Music".
                    if (CheckForSpaceOnDest(targetFolder, size))
                        StartTransferOfFiles(sourceFilesPathTmp, Path.GetDirectoryName(folder), targetFolder, true);
                }
                else // process other files
                {
                    // A single file's root is its own directory, and only the entry equal to the
                    // last list entry passes true as the last argument.
                    StartTransferOfFiles(new string[] { toTransferPath }, Path.GetDirectoryName(toTransferPath), targetFolder, sourcePath == sourceFilesPath[sourceFilesPath.Length - 1]);
                }
            }
        }

        /// <summary>
        /// Called on completion of the sync job through SyncWorker_Completed. If the control is
        /// already disposed it returns before the finally block, so the worker is then neither
        /// disposed nor cleared.
        /// </summary>
        protected virtual void SyncWorkerCompleted()
        {
            if (IsDisposed)
                return;
            try
            {
                try
                {
                    // The outcome is reported only while a progress dialog exists.
                    if (m_modalProgressDlg != null)
                    {
                        // Three outcomes: Completed and UserAbort each show a message for 500 ms,
                        // and any other status is treated as an error.
                        if (m_syncWorker.Status == EJobStatus.Completed)
                        {
                            m_modalProgressDlg.MessageText = ResourceMgr.Main.Localized("FileComparisonCompleted");
                            m_modalProgressDlg.Refresh();
                            // The sleep blocks the calling thread so the refreshed text stays
                            // visible before Close.
                            System.Threading.Thread.Sleep(500);
                            m_modalProgressDlg.Close();
                        }
                        else if (m_syncWorker.Status == EJobStatus.UserAbort)
                        {
                            m_modalProgressDlg.MessageText = ResourceMgr.Main.Localized("FileComparisonAborted");
                            m_modalProgressDlg.Refresh();
                            System.Threading.Thread.Sleep(500);
                            m_modalProgressDlg.Close();
                        }
                        else
                        {
                            // On error the message is played as a sound, logged and shown in the
                            // dialog, which stays open for 3000 ms, longer than the other
                            // outcomes.
                            Wave.PlaySoundEvent("SystemExclaimation");
                            m_log.Error(m_syncWorker.ErrorMessage);
                            m_modalProgressDlg.MessageText = m_syncWorker.ErrorMessage;
                            m_modalProgressDlg.Refresh();
                            System.Threading.Thread.Sleep(3000);
                            m_modalProgressDlg.Close();
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // A failure while reporting is logged and swallowed, so the cleanup below
                    // always runs and nothing propagates out of the callback.
                    m_log.Error(ex.Message, ex);
                }
            }
            finally
            {
                // This reads m_syncWorker.NotEnoughSpace, so it has to come before the worker is
                // disposed below; the user setting can turn the warning off.
                if (AppState.State.ShowNotEnoughSpaceWarning && m_syncWorker.NotEnoughSpace)
                {
                    string message = string.Format(ResourceMgr.Main.Localized("NotEnoughSpaceOnDeviceFilesNotTransferred"));
                    bool dontShowAgain = false;

                    SNMessageBox.Show(this, message, Application.ProductName, string.Empty,
                        ResourceMgr.Main.Localized("DoNotShowThisAgain"), ref dontShowAgain,
                        SNMessageBoxButtons.OK, SNMessageBoxIcon.Exclamation, SNMessageBoxMode.Common);

                    // Ticking the box stores false, which stops this warning in both sync and
                    // backup completion.
                    AppState.State.ShowNotEnoughSpaceWarning = !dontShowAgain;
                }

                // dispose of worker
                if (m_syncWorker != null)
                {
                    // Clearing the field is what lets StartSync run again, because StartSync
                    // returns while m_syncWorker is non-null.
                    m_syncWorker.Dispose();
                    m_syncWorker = null;
                }

                // restart Transcode & Transcode Preview managers
                if (m_transferMgr != null && !m_transferMgr.Active)
                    m_transferMgr.Resume();
                // Each manager is resumed only if it is not already active, which undoes the Pause
                // done in StartSync.
                if (m_transcodeMgr != null && !m_transcodeMgr.Active)
                    m_transcodeMgr.Resume();

                // The current folder is reloaded so the view shows the files the sync changed.
                RefreshCurrentFolder(false);                
            }
        }

        /// <summary>
        /// Fits the JobCompleteHandler signature; the job argument is not used, since the state is
        /// read from m_syncWorker.
        /// </summary>
        protected virtual void SyncWorker_Completed(IJob job) 
        {
            SyncWorkerCompleted();
        }

        /// <summary>
        /// At most one sync runs at a time; a second call while m_syncWorker is set does nothing.
        /// </summary>
        public virtual void StartSync()
        {
            if (m_syncWorker != null)
                return; // already running
            try
            {
                // Both folders must be non-null and must exist on the local file system, checked
                // with Directory.Exists rather than the device's own DirectoryExists.
                string inputFolder = SourcePath;
                string outputFolder = DestPath;

                if (inputFolder != null &&
                    outputFolder != null)
                {
                    if (!Directory.Exists(inputFolder))
                        return; // doesn't exist on input so can't sync

                    if (!Directory.Exists(outputFolder))
                        return; // doesn't exist on input so can't sync
                    
                    // Sync destination should always be in the Device's name space
                    if (!m_sourceIsDevice)
                    {
                        // destination media was transferred to attached device
                        outputFolder = SourcePath;
                        inputFolder = DestPath;                        
                    }

                    // stop Transcode Manager and Transcode Preview managers
                    m_transferMgr.Pause();
                    // The managers are paused before the worker starts and resumed only by
                    // SyncWorkerCompleted, so every path that starts the worker must end in that
                    // method.
                    m_transcodeMgr.Pause();
                    // DoEvents lets pending window messages run after the pause, before the worker
                    // is built.
                    Application.DoEvents();

                    // start the worker thread that will sync the files
                    m_syncWorker = new SyncWorker(Name, this, MainForm.CurrentDevice, MainForm.Current.TransferMgr);
                    // The worker gets the control's Name, this control, the current device and the
                    // main transfer manager.
                    if(m_syncWorker != null)
                    {
                        try
                        {
                            // The context and completion handler are set before Start, so a job
                            // that ends at once still reaches SyncWorker_Completed and then
                            // SyncWorkerCompleted.
                            m_syncWorker.DelegateContext = this;
                            m_syncWorker.CompleteHandler += new JobCompleteHandler(SyncWorker_Completed);
                            
                            // The dialog is bound to the worker and is the one SyncWorkerCompleted
                            // updates and closes.
                            m_modalProgressDlg = new JobProgressDlg(m_syncWorker);
                            m_modalProgressDlg.Bounds.Inflate(100, 0);
                            m_modalProgressDlg.CancelText = ResourceMgr.Main.Localized("Stop");
                            m_modalProgressDlg.TitleText = string.Format(ResourceMgr.Main.Localized("SyncFiles_0"),AppState.State.DeviceFriendlyName); 
                            // The " {0}" is appended after Format, so it stays in MessageText as a
                            // literal placeholder; with a device name "X" the text ends in "…X
                            // {0}".
                            m_modalProgressDlg.MessageText = string.Format(ResourceMgr.Main.Localized("ComparingFilesAndInitiatingTransfers_0"), MainForm.Current.DeviceFriendlyName) + " {0}"; 
                            m_modalProgressDlg.MessageImage = MainForm.Current.DeviceViewCtrl.GetDeviceConnectedImage();
                            m_modalProgressDlg.VisibleChanged+=new EventHandler(m_modalProgressDlg_VisibleChanged);
                            // Start comes last so the handler and the dialog are in place before
                            // the job runs.
                            m_syncWorker.Start();
                        }
                        catch (FileNotFoundException) 
                        { 
                        }
                        // This runs even when a FileNotFoundException was caught above, since that
                        // catch is empty.
                        UpdateStateTimeout(true, 500);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any other exception is only logged by message, and the managers paused above
                // stay paused.
                m_log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Runs when the list view context menu opens and sets each item's state from the current
        /// selection and the toolbar buttons.
        /// </summary>
        protected override void listViewContextMenuStrip_Opened(object sender, EventArgs e)
        {
            // Update selection, etc.
            UpdateSelectedStatus();
                
            // The zoom manager is blocked and stopped so no thumbnail zoom runs while the menu is
            // open.
            if (m_thumbZoomManager != null)
            {
                // Prevent zoom manager from starting and stop it if its active
                m_thumbZoomManager.PreventManagingFromStarting = true;
                m_thumbZoomManager.StopAnyZoomerActivity();
            }

            // Now update the context menu items
            MediaItem mediaItem = FirstFocusedOrSelectedMediaItem();
            // Bookmarks, game saves and games never enable "show folder", whatever
            // CanShowContainingFolder would return.
            if (mediaItem != null &&
                ((mediaItem is MediaItemBookmark) ||
                 (mediaItem is MediaItemGameSave) ||
                 (mediaItem is MediaItemGame)))
            {
                showFolderMenuItem.Enabled = false;
            }
            else
            {
                showFolderMenuItem.Enabled = CanShowContainingFolder(mediaItem);
            }
            // Properties depends on the focused or selected item, which may be null here.
            propertiesDlgMenuItem.Enabled = CanShowPropertiesDlg(mediaItem);
            // These items copy the enabled state of their toolbar buttons, so the button state has
            // to be current before the menu opens.
            previewMenuItem.Enabled = previewButton.Enabled;
            transferMenuItem.Enabled = transferButton.Enabled;
            deleteItemMenuItem.Enabled = deleteItemButton.Enabled;
            // The license item is always hidden in this view.
            acquireLicenseMenuItem.Visible = false;
            // Select all is enabled whenever the list has items, even if nothing is selected.
            selectAllMenuItem.Enabled = (listView.Items.Count > 0);            
        }

        /// <summary>
        /// Sync starts only while the device-connected indicator is visible; otherwise an error box
        /// names the device.
        /// </summary>
        protected virtual void syncButton_Click(object sender, EventArgs e)
        {
            if (deviceConnected.Visible)
            {
                StartSync();
            }
            else
            {
                string message = string.Format(ResourceMgr.Main.Localized("Device_0_isNotConnectedCannotPerformSync"),
                    MainForm.Current.DeviceFriendlyName);
                SNMessageBox.Show(this, message, Application.ProductName, SNMessageBoxButtons.OK, SNMessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Same flow as SyncWorkerCompleted for m_backupWorker, with the same messages for
        /// completion and abort, used for both backup and restore.
        /// </summary>
        protected virtual void BackupWorkerCompleted()
        {
            // Returning here skips the finally, so the backup worker is neither disposed nor
            // cleared.
            if (IsDisposed)
                return;
            try
            {
                try
                {
                    if (m_modalProgressDlg != null)
                    {
                        // Completed and UserAbort show a message for 500 ms; any other status is
                        // logged and shown for 3000 ms.
                        if (m_backupWorker.Status == EJobStatus.Completed)
                        {
                            m_modalProgressDlg.MessageText = ResourceMgr.Main.Localized("FileComparisonCompleted");
                            m_modalProgressDlg.Refresh();
                            System.Threading.Thread.Sleep(500);
                            m_modalProgressDlg.Close();
                        }
                        else if (m_backupWorker.Status == EJobStatus.UserAbort)
                        {
                            m_modalProgressDlg.MessageText = ResourceMgr.Main.Localized("FileComparisonAborted");
                            m_modalProgressDlg.Refresh();
                            System.Threading.Thread.Sleep(500);
                            m_modalProgressDlg.Close();
                        }
                        else
                        {
                            Wave.PlaySoundEvent("SystemExclaimation");
                            m_log.Error(m_backupWorker.ErrorMessage);
                            m_modalProgressDlg.MessageText = m_backupWorker.ErrorMessage;
                            m_modalProgressDlg.Refresh();
                            System.Threading.Thread.Sleep(3000);
                            m_modalProgressDlg.Close();
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Reporting failures are logged and swallowed so the cleanup still runs.
                    m_log.Error(ex.Message, ex);
                }                                
            }
            finally
            {
                // NotEnoughSpace is read before the worker is disposed below.
                if (AppState.State.ShowNotEnoughSpaceWarning && m_backupWorker.NotEnoughSpace)
                {
                    string message = string.Format(ResourceMgr.Main.Localized("NotEnoughSpaceOnDeviceFilesNotTransferred"));
                    bool dontShowAgain = false;

                    SNMessageBox.Show(this, message, Application.ProductName, string.Empty,
                        ResourceMgr.Main.Localized("DoNotShowThisAgain"), ref dontShowAgain,
                        SNMessageBoxButtons.OK, SNMessageBoxIcon.Exclamation, SNMessageBoxMode.Common);
                    AppState.State.ShowNotEnoughSpaceWarning = !dontShowAgain;
                }

                // dispose of worker
                if (m_backupWorker != null)
                {
                    // Clearing the field lets StartBackupRestore run again.
                    m_backupWorker.Dispose();
                    m_backupWorker = null;
                }

                // restart Transcode & Transcode Preview managers
                if (m_transferMgr != null && !m_transferMgr.Active)
                    m_transferMgr.Resume();
                // Resuming undoes the Pause in StartBackupRestore, and only for managers that are
                // not active.
                if (m_transcodeMgr != null && !m_transcodeMgr.Active)
                    m_transcodeMgr.Resume();

                // The refresh shows the files the backup or restore changed.
                RefreshCurrentFolder(false);
            }
        }

        /// <summary>
        /// Adapter for JobCompleteHandler; the job argument is ignored.
        /// </summary>
        protected virtual void BackupWorker_Completed(IJob job)
        {
            BackupWorkerCompleted();
        }

        /// <summary>
        /// Backup copies from the device root into SourcePath.
        /// </summary>
        public void StartBackup()
        {
            StartBackupRestore(true);
        }

        /// <summary>
        /// Restore copies from SourcePath into the device root.
        /// </summary>
        public void StartRestore()
        {
            StartBackupRestore(false);
        }

        /// <summary>
        /// At most one backup or restore runs at a time; the folder checks go through the device's
        /// DirectoryExists rather than the local file system.
        /// </summary>
        public virtual void StartBackupRestore(bool backupFiles)
        {
            if (m_backupWorker != null)
                return; // already running
            try
            {
                string inputFolder = SourcePath;
                // Defaults describe a restore: input is SourcePath and output is the device root.
                string outputFolder = MainForm.CurrentDevice.RootPath;

                if (inputFolder != null &&
                    outputFolder != null)
                {

                    // Both folders are checked before the swap below; since the swap only
                    // exchanges them, the same two folders exist either way.
                    if (!MainForm.CurrentDevice.DirectoryExists(inputFolder))
                        return; // doesn't exist on input so can't sync

                    if (!MainForm.CurrentDevice.DirectoryExists(outputFolder))
                        return; // doesn't exist on input so can't sync

                    // For a backup the two folders are swapped, so the device root is read and
                    // SourcePath is written.
                    if (backupFiles)
                    {
                        // destination media was transferred from attached device
                        outputFolder = SourcePath;
                        inputFolder = MainForm.CurrentDevice.RootPath;
                    }

                    // stop Transcode Manager and Transcode Preview managers
                    m_transferMgr.Pause();
                    // The managers stay paused until BackupWorkerCompleted resumes them.
                    m_transcodeMgr.Pause();
                    Application.DoEvents();

                    // start the worker thread that will sync the files
                    m_backupWorker = new BackupWorker(Name, this, MainForm.CurrentDevice, MainForm.Current.TransferMgr, inputFolder, outputFolder);
                    if (m_backupWorker != null)
                    {
                        try
                        {
                            m_backupWorker.DelegateContext = this;
                            // The completion handler is attached before the dialog is shown, so
                            // BackupWorkerCompleted can close it.
                            m_backupWorker.CompleteHandler += new JobCompleteHandler(BackupWorker_Completed);
                            
                            m_modalProgressDlg = new JobProgressDlg(m_backupWorker);
                            m_modalProgressDlg.Bounds.Inflate(100, 0);
                            m_modalProgressDlg.CancelText = ResourceMgr.Main.Localized("Stop");
                            // The title tells backup from restore; the message is shared and keeps
                            // a literal " {0}" after Format.
                            if (backupFiles)
                                m_modalProgressDlg.TitleText = ResourceMgr.Main.Localized("BackupFiles"); 
                            else
                                m_modalProgressDlg.TitleText = ResourceMgr.Main.Localized("RestoreFiles"); 
                            m_modalProgressDlg.MessageText = string.Format(ResourceMgr.Main.Localized("ComparingFilesAndInitiatingTransfers_0"), MainForm.Current.DeviceFriendlyName) + " {0}";
                            m_modalProgressDlg.VisibleChanged += new EventHandler(m_modalProgressDlg_VisibleChanged);
                            // ShowDialog blocks until the dialog is closed, normally by
                            // BackupWorkerCompleted, and only then is the dialog disposed and the
                            // field cleared here.
                            m_modalProgressDlg.ShowDialog(MainForm.Current);
                            m_modalProgressDlg.Dispose();
                            m_modalProgressDlg = null;
                        }
                        catch (FileNotFoundException) 
                        { 
                        }                        
                        // Runs after the dialog closes, or after a caught FileNotFoundException.
                        UpdateStateTimeout(true, 500);
                        
                        // Update ToolTips in case device was just plugged in
                        MainForm.Current.Update();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Other exceptions are only logged by message.
                m_log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the list view columns for the selected media type and sets m_nameColumn,
        /// m_sizeColumn and m_progressColumn to indices in the new set, with -1 meaning there is no
        /// size column.
        /// </summary>
        protected override void UpdateColumns()
        {
            // Bookmark columns are rebuilt on every call; the other branches skip the rebuild when
            // the column count already matches.
            if (BookmarkSelected)
            {
                // Handle bookmark view source
                listView.Columns.Clear();

                // Each column gets a comparer, so sorting by that column uses the matching
                // MediaItem compare class.
                MediaManager.GUI.SNColumn nameColumn = new MediaManager.GUI.SNColumn();
                MediaManager.GUI.SNColumn modDateColumn = new MediaManager.GUI.SNColumn();
                
                nameColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                nameColumn.CheckBoxes = false;
                nameColumn.ImageIndex = -1;
                nameColumn.Name = "Name";
                nameColumn.NumericSort = false;
                nameColumn.Text = ResourceMgr.Main.Localized("Title");
                nameColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                nameColumn.Width = 200;
                nameColumn.Comparer =(System.Collections.IComparer) new MediaItemNameCompare();
                
                modDateColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                modDateColumn.CheckBoxes = false;
                modDateColumn.ImageIndex = -1;
                modDateColumn.Name = "LastModifyDateString";
                modDateColumn.NumericSort = false;
                modDateColumn.Text = ResourceMgr.Main.Localized("Date");
                modDateColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                modDateColumn.Width = 100;
                modDateColumn.Comparer = (System.Collections.IComparer) new MediaItemDateCompare();
                // The order added here is what the index fields below refer to.
                listView.Columns.AddRange(new MediaManager.GUI.SNColumn[] {
                            nameColumn,
                            modDateColumn});
                
                // Bookmarks have no size column, and progress is drawn in the date column at index
                // 1.
                m_nameColumn = 0;
                m_sizeColumn = -1;
                m_progressColumn = 1;
                PerformLayout(this, "Bounds");
            }
            else if (MusicSelected)
            {
                // Five columns are taken to mean the music layout is already in place; no other
                // layout has five.
                if (listView.Columns.Count == 5)
                    return;

                // Handle music
                listView.Columns.Clear();
                
                // Music shows title, artist, album, length and size, in that order.
                MediaManager.GUI.SNColumn nameColumn = new MediaManager.GUI.SNColumn();
                MediaManager.GUI.SNColumn artistColumn = new MediaManager.GUI.SNColumn();
                MediaManager.GUI.SNColumn albumColumn = new MediaManager.GUI.SNColumn();
                MediaManager.GUI.SNColumn runtimeColumn = new MediaManager.GUI.SNColumn();
                MediaManager.GUI.SNColumn sizeColumn = new MediaManager.GUI.SNColumn();

                nameColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                nameColumn.CheckBoxes = false;
                nameColumn.ImageIndex = -1;
                nameColumn.Name = "Name";
                nameColumn.NumericSort = false;
                nameColumn.Text = ResourceMgr.Main.Localized("Title");
                nameColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                nameColumn.Width = 200;
                nameColumn.Comparer = (System.Collections.IComparer)new MediaItemNameCompare();
                
                artistColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                artistColumn.CheckBoxes = false;
                artistColumn.ImageIndex = -1;
                artistColumn.Name = "Artist";
                artistColumn.NumericSort = false;
                artistColumn.Text = ResourceMgr.Main.Localized("Artist");
                artistColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                artistColumn.Width = 100;
                artistColumn.Comparer = (System.Collections.IComparer)new MediaItemArtistCompare();

                albumColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                albumColumn.CheckBoxes = false;
                albumColumn.ImageIndex = -1;
                albumColumn.Name = "Album";
                albumColumn.NumericSort = false;
                albumColumn.Text = ResourceMgr.Main.Localized("Album");
                albumColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                albumColumn.Width = 100;
                albumColumn.Comparer = (System.Collections.IComparer)new MediaItemAlbumCompare();

                runtimeColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                runtimeColumn.CheckBoxes = false;
                runtimeColumn.ImageIndex = -1;
                runtimeColumn.Name = "RuntimeString";
                runtimeColumn.NumericSort = false;
                runtimeColumn.Text = ResourceMgr.Main.Localized("Length");
                runtimeColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                runtimeColumn.Width = 80;
                runtimeColumn.Comparer = (System.Collections.IComparer)new MediaItemRuntimeCompare();
                
                sizeColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                sizeColumn.CheckBoxes = false;
                sizeColumn.ImageIndex = -1;
                sizeColumn.Name = "SrcFileSize";
                sizeColumn.NumericSort = false;
                sizeColumn.Text = ResourceMgr.Main.Localized("Size");
                sizeColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                sizeColumn.Width = 80;
                sizeColumn.Comparer = (System.Collections.IComparer)new MediaItemSizeCompare();

                // Size ends up at index 4, which the fields below use.
                listView.Columns.AddRange(new MediaManager.GUI.SNColumn[] {
                                nameColumn,
                                artistColumn,
                                albumColumn,
                                runtimeColumn,
                                sizeColumn});

                // Progress and size share the last column.
                m_nameColumn = 0;
                m_sizeColumn = 4;
                m_progressColumn = 4;
                PerformLayout(this, "Bounds");
            }
            else if (PhotoSelected || TextSelected)
            {
                // The thumbnail layout is one column; grid mode uses three, so switching modes
                // changes the count and forces a rebuild.
                if (ShowThumbsInGrid && listView.Columns.Count != 1)
                {
                    // Handle photos and text view when displayed as thumbnails
                    listView.Columns.Clear();

                    // The thumbnail name column is narrower, 125 wide against 200 in grid mode.
                    MediaManager.GUI.SNColumn nameColumn = new MediaManager.GUI.SNColumn();

                    nameColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                    nameColumn.CheckBoxes = false;
                    nameColumn.ImageIndex = -1;
                    nameColumn.Name = "Name";
                    nameColumn.NumericSort = false;
                    nameColumn.Text = ResourceMgr.Main.Localized("Title");
                    nameColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                    nameColumn.Width = 125;
                    nameColumn.Comparer = (System.Collections.IComparer)new MediaItemNameCompare();

                    listView.Columns.AddRange(new MediaManager.GUI.SNColumn[] {
                                nameColumn});

                    // With no size column, progress goes to the name column at index 0.
                    m_nameColumn = 0;
                    m_sizeColumn = -1;
                    m_progressColumn = 0;
                }
                else if (!ShowThumbsInGrid && listView.Columns.Count != 3)
                {
                    // Handle photos and text when displayed in grid
                    listView.Columns.Clear();

                    // Grid mode shows title, date and size.
                    MediaManager.GUI.SNColumn nameColumn = new MediaManager.GUI.SNColumn();
                    MediaManager.GUI.SNColumn modDateColumn = new MediaManager.GUI.SNColumn();
                    MediaManager.GUI.SNColumn sizeColumn = new MediaManager.GUI.SNColumn();

                    nameColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                    nameColumn.CheckBoxes = false;
                    nameColumn.ImageIndex = -1;
                    nameColumn.Name = "Name";
                    nameColumn.NumericSort = false;
                    nameColumn.Text = ResourceMgr.Main.Localized("Title");
                    nameColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                    nameColumn.Width = 200;
                    nameColumn.Comparer = (System.Collections.IComparer)new MediaItemNameCompare();

                    modDateColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                    modDateColumn.CheckBoxes = false;
                    modDateColumn.ImageIndex = -1;
                    modDateColumn.Name = "LastModifyDateString";
                    modDateColumn.NumericSort = false;
                    modDateColumn.Text = ResourceMgr.Main.Localized("Date");
                    modDateColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    modDateColumn.Width = 90;
                    modDateColumn.Comparer = (System.Collections.IComparer)new MediaItemDateCompare();

                    sizeColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                    sizeColumn.CheckBoxes = false;
                    sizeColumn.ImageIndex = -1;
                    sizeColumn.Name = "SrcFileSize";
                    sizeColumn.NumericSort = false;
                    sizeColumn.Text = ResourceMgr.Main.Localized("Size");
                    sizeColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    sizeColumn.Width = 80;
                    sizeColumn.Comparer = (System.Collections.IComparer)new MediaItemSizeCompare();
                    
                    listView.Columns.AddRange(new MediaManager.GUI.SNColumn[] {
                                nameColumn,
                                modDateColumn,
                                sizeColumn});

                    // Size and progress both use index 2.
                    m_nameColumn = 0;
                    m_sizeColumn = 2;
                    m_progressColumn = 2;
                    PerformLayout(this, "Bounds");
                }
            }
            else //default is videos
            {
                // Video thumbnails use the same one-column layout as photos, so going from photo
                // to video thumbnails leaves the columns alone.
                if (ShowThumbsInGrid && listView.Columns.Count != 1)
                {
                    // Handle videos when displayed as thumbnails
                    listView.Columns.Clear();

                    MediaManager.GUI.SNColumn nameColumn = new MediaManager.GUI.SNColumn();
                    
                    nameColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                    nameColumn.CheckBoxes = false;
                    nameColumn.ImageIndex = -1;
                    nameColumn.Name = "Name";
                    nameColumn.NumericSort = false;
                    nameColumn.Text = ResourceMgr.Main.Localized("Title");
                    nameColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                    nameColumn.Width = 125;
                    nameColumn.Comparer = (System.Collections.IComparer)new MediaItemNameCompare();

                    listView.Columns.AddRange(new MediaManager.GUI.SNColumn[] {
                                nameColumn});

                    // Progress goes in the only column, and there is no size column.
                    m_nameColumn = 0;
                    m_sizeColumn = -1;
                    m_progressColumn = 0;
                }
                else if (!ShowThumbsInGrid && listView.Columns.Count != 4)
                {
                    // Handle videos when displayed in grid
                    listView.Columns.Clear();

                    // The video grid has four columns, title, length, date and size, which sets it
                    // apart from the three-column photo grid.
                    MediaManager.GUI.SNColumn nameColumn = new MediaManager.GUI.SNColumn();
                    MediaManager.GUI.SNColumn runtimeColumn = new MediaManager.GUI.SNColumn();
                    MediaManager.GUI.SNColumn modDateColumn = new MediaManager.GUI.SNColumn();
                    MediaManager.GUI.SNColumn sizeColumn = new MediaManager.GUI.SNColumn();

                    nameColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                    nameColumn.CheckBoxes = false;
                    nameColumn.ImageIndex = -1;
                    nameColumn.Name = "Name";
                    nameColumn.NumericSort = false;
                    nameColumn.Text = ResourceMgr.Main.Localized("Title");
                    nameColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                    nameColumn.Width = 200;
                    nameColumn.Comparer = (System.Collections.IComparer)new MediaItemNameCompare();

                    runtimeColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                    runtimeColumn.CheckBoxes = false;
                    runtimeColumn.ImageIndex = -1;
                    runtimeColumn.Name = "RuntimeString";
                    runtimeColumn.NumericSort = false;
                    runtimeColumn.Text = ResourceMgr.Main.Localized("Length");
                    runtimeColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    runtimeColumn.Width = 80;
                    runtimeColumn.Comparer = (System.Collections.IComparer)new MediaItemRuntimeCompare();

                    modDateColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                    modDateColumn.CheckBoxes = false;
                    modDateColumn.ImageIndex = -1;
                    modDateColumn.Name = "LastModifyDateString";
                    modDateColumn.NumericSort = false;
                    modDateColumn.Text = ResourceMgr.Main.Localized("Date");
                    modDateColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    modDateColumn.Width = 90;
                    modDateColumn.Comparer = (System.Collections.IComparer)new MediaItemDateCompare();

                    sizeColumn.ActivatedEmbeddedType = MediaManager.GUI.EActivatedEmbeddedTypes.None;
                    sizeColumn.CheckBoxes = false;
                    sizeColumn.ImageIndex = -1;
                    sizeColumn.Name = "SrcFileSize";
                    sizeColumn.NumericSort = false;
                    sizeColumn.Text = ResourceMgr.Main.Localized("Size");
                    sizeColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    sizeColumn.Width = 80;
                    sizeColumn.Comparer = (System.Collections.IComparer)new MediaItemSizeCompare();
                    
                    // This order puts size at index 3.
                    listView.Columns.AddRange(new MediaManager.GUI.SNColumn[] {
                                nameColumn,
                                runtimeColumn,
                                modDateColumn,
                                sizeColumn});

                    // Progress and size share index 3, the last column.
                    m_nameColumn = 0;
                    m_sizeColumn = 3;
                    m_progressColumn = 3;
                    PerformLayout(this, "Bounds");
                }
            }
        }
		#endregion
    }
}
