/*
 * Shows the jobs of up to three job managers (transcode, transfer and download) in one list and
 * drives them with buttons. Setting a manager property subscribes to that manager's change events.
 * Each event, which may arrive on another thread, is marshalled to the UI thread and calls
 * RefreshJobList, which rebuilds the list, the overall progress bar, the status text and the
 * button states, then raises Changed. Button handlers find the selected job's manager and index
 * through FindSelected, act on that manager, ask it to start its top jobs and refresh. The
 * properties that walk whole queues hold each manager's SyncRoot while they do.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MediaManager.GUI;

namespace MediaManager
{
    /// <summary>
    /// The job queue: lists the queued transcode, transfer and download jobs with their progress,
    /// and pauses, resumes, retries, cancels and reorders them through their JobMgr.
    /// </summary>
    public class JobQueueCtrl : UserControl
    {
        private TranscodeMgr m_transcodeMgr;
        private TransferMgr m_transferMgr;
        private DownloadMgr m_downloadMgr;
        /// <summary>
        /// Count of pending jobs, rewritten by every RefreshJobList.
        /// </summary>
        private int m_jobCount;

        private Label statusLabel;
        private ProgressBar overallProgressBar;
        private ListView jobListView;
        private FlowLayoutPanel buttonPanel;
        private Button pauseButton;
        private Button resumeButton;
        private Button retryButton;
        private Button cancelButton;
        private Button upButton;
        private Button downButton;

        /// <summary>
        /// Raised at the end of every RefreshJobList.
        /// </summary>
        public event EventHandler Changed;

        public JobQueueCtrl()
        {
            statusLabel = new Label();
            statusLabel.Dock = DockStyle.Top;
            statusLabel.Height = 16;
            statusLabel.AutoEllipsis = true;

            overallProgressBar = new ProgressBar();
            overallProgressBar.Dock = DockStyle.Top;
            overallProgressBar.Height = 10;

            jobListView = new ListView();
            jobListView.Dock = DockStyle.Fill;
            jobListView.View = View.Details;
            jobListView.FullRowSelect = true;
            jobListView.HideSelection = false;
            jobListView.MultiSelect = false;
            jobListView.HeaderStyle = ColumnHeaderStyle.None;
            jobListView.Columns.Add("Name", 140);
            jobListView.Columns.Add("Status", 70);
            jobListView.Columns.Add("Progress", 40);
            jobListView.Columns.Add("Remaining", 60);
            jobListView.SelectedIndexChanged += new EventHandler(jobListView_SelectedIndexChanged);

            buttonPanel = new FlowLayoutPanel();
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Height = 24;
            pauseButton = AddButton("JobQueuePause", new EventHandler(pauseButton_Click));
            resumeButton = AddButton("JobQueueResume", new EventHandler(resumeButton_Click));
            retryButton = AddButton("JobQueueRetry", new EventHandler(retryButton_Click));
            cancelButton = AddButton("JobQueueCancel", new EventHandler(cancelButton_Click));
            upButton = AddButton("JobQueueUp", new EventHandler(upButton_Click));
            downButton = AddButton("JobQueueDown", new EventHandler(downButton_Click));

            // Docking is laid out starting from the last-added control. statusLabel takes the top
            // edge, the progress bar sits under it and the button panel takes the bottom. The
            // list, added first, fills the space that is left.
            Controls.Add(jobListView);
            Controls.Add(buttonPanel);
            Controls.Add(overallProgressBar);
            Controls.Add(statusLabel);
            // With no managers attached yet, this disables every button.
            UpdateButtons();
        }

        private Button AddButton(string key, EventHandler click)
        {
            Button button = new Button();
            // Button captions come from localized resources, looked up by the key passed in.
            button.Text = ResourceMgr.Main.Localized(key);
            button.AutoSize = true;
            button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            button.Margin = new Padding(1);
            // Plain buttons: the control's ForeColor is the transfer bar's light text colour.
            button.ForeColor = SystemColors.ControlText;
            button.BackColor = SystemColors.Control;
            button.Click += click;
            buttonPanel.Controls.Add(button);
            return button;
        }

        #region Properties

        public TranscodeMgr TranscodeMgr
        {
            get { return m_transcodeMgr; }
            // Detaching before assigning keeps one subscription per manager. Reassigning the same
            // manager removes the handler and adds it back, and a replaced manager stops
            // refreshing this control.
            set { Detach(m_transcodeMgr); m_transcodeMgr = value; Attach(value); }
        }

        public TransferMgr TransferMgr
        {
            get { return m_transferMgr; }
            set { Detach(m_transferMgr); m_transferMgr = value; Attach(value); }
        }

        public DownloadMgr DownloadMgr
        {
            get { return m_downloadMgr; }
            set { Detach(m_downloadMgr); m_downloadMgr = value; Attach(value); }
        }

        /// <summary>
        /// Number of jobs in the queues, as last listed.
        /// </summary>
        public int JobCount
        {
            get { return m_jobCount; }
            // A value set here lasts only until the next RefreshJobList recounts.
            set { m_jobCount = value; }
        }

        public string StatusMessageText
        {
            get { return statusLabel.Text; }
            set { statusLabel.Text = value; }
        }

        /// <summary>
        /// True while any queue holds a job that is waiting, running or paused.
        /// </summary>
        public bool BackgroundJobsExist
        {
            get
            {
                // Each queue is walked under its own SyncRoot lock. The first pending job ends the
                // search, and returning releases the lock.
                foreach (JobMgr mgr in Managers)
                {
                    lock (mgr.SyncRoot)
                    {
                        foreach (IJob job in mgr.Items)
                        {
                            if (IsPending(job))
                                return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True while a pending transfer or transcode reads from or writes to the current device.
        /// </summary>
        public bool BackgroundDeviceTransfersExist
        {
            get
            {
                // With no current device or an empty root path there is nothing to compare
                // against, so the answer is false.
                string root = MainForm.CurrentDevice != null ? MainForm.CurrentDevice.RootPath : null;
                if (String.IsNullOrEmpty(root))
                    return false;

                // Downloads are not checked, and a manager that is not set is skipped.
                foreach (JobMgr mgr in new JobMgr[] { m_transferMgr, m_transcodeMgr })
                {
                    if (mgr == null)
                        continue;
                    lock (mgr.SyncRoot)
                    {
                        foreach (IJob job in mgr.Items)
                        {
                            if (!IsPending(job))
                                continue;
                            string src = null, dst = null;
                            if (job is ITransfer)
                            {
                                src = ((ITransfer)job).SourceFilePath;
                                dst = ((ITransfer)job).DestinationFilePath;
                            }
                            else if (job is ITranscode)
                            {
                                src = ((ITranscode)job).SourceFilePath;
                                dst = ((ITranscode)job).DestinationFilePath;
                            }
                            // A plain case-insensitive prefix test: with root E:\, both
                            // E:\Music\a.mp3 and e:\music\b.mp4 match.
                            if ((src != null && src.StartsWith(root, StringComparison.OrdinalIgnoreCase)) ||
                                (dst != null && dst.StartsWith(root, StringComparison.OrdinalIgnoreCase)))
                                return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Average percentage of the jobs still in the queues (100 when none are left).
        /// </summary>
        public int OverallProgress
        {
            get
            {
                float total = 0;
                int count = 0;
                foreach (JobMgr mgr in Managers)
                {
                    lock (mgr.SyncRoot)
                    {
                        foreach (IJob job in mgr.Items)
                        {
                            // Cancelled jobs are left out of the average. Completed jobs count as
                            // 100, and failed or waiting jobs count with their own percentage.
                            if (job.Status == EJobStatus.UserAbort)
                                continue;
                            total += job.Status == EJobStatus.Completed ? 100 : job.ProgressPercentage;
                            count++;
                        }
                    }
                }
                // Example: one completed job and one at 40% give (100 + 40) / 2 = 70. The cast
                // truncates, so an average of 66.7 is reported as 66.
                return count == 0 ? 100 : (int)(total / count);
            }
        }

        #endregion

        /// <summary>
        /// True when the file is the source of a transfer or transcode still in a queue.
        /// </summary>
        public bool IsSourceFileInAnyJobQueue(MediaFile mediaFile)
        {
            if (mediaFile == null || String.IsNullOrEmpty(mediaFile.SrcFilePath))
                return false;
            if (m_transferMgr != null)
            {
                // Only the job that FindBySource returns for the path is checked, and a finished
                // job found there counts as not queued.
                ITransfer transfer = m_transferMgr.FindBySource(mediaFile.SrcFilePath);
                if (transfer != null && IsPending(transfer))
                    return true;
            }
            if (m_transcodeMgr != null)
            {
                ITranscode transcode = m_transcodeMgr.FindBySource(mediaFile.SrcFilePath);
                if (transcode != null && IsPending(transcode))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Waiting, running and paused jobs count as pending; completed, failed and cancelled jobs
        /// do not.
        /// </summary>
        private static bool IsPending(IJob job)
        {
            return job.Status == EJobStatus.NotStarted ||
                   job.Status == EJobStatus.Inprogress ||
                   job.Status == EJobStatus.Paused;
        }

        /// <summary>
        /// Built fresh on each read, in the order transcode, transfer, download, which is also the
        /// order of the rows. Managers that are not set are left out, so the array may be empty.
        /// </summary>
        private JobMgr[] Managers
        {
            get
            {
                System.Collections.Generic.List<JobMgr> list = new System.Collections.Generic.List<JobMgr>();
                if (m_transcodeMgr != null) list.Add(m_transcodeMgr);
                if (m_transferMgr != null) list.Add(m_transferMgr);
                if (m_downloadMgr != null) list.Add(m_downloadMgr);
                return list.ToArray();
            }
        }

        private void Detach(JobMgr mgr)
        {
            if (mgr != null)
            {
                mgr.JobMgrChanged -= new EventHandler(JobMgr_Changed);
                mgr.JobMgrCompleted -= new EventHandler(JobMgr_Changed);
            }
        }

        private void Attach(JobMgr mgr)
        {
            if (mgr != null)
            {
                mgr.JobMgrChanged += new EventHandler(JobMgr_Changed);
                mgr.JobMgrCompleted += new EventHandler(JobMgr_Changed);
            }
            if (IsHandleCreated)
                RefreshJobList();
        }

        /// <summary>
        /// Manager events may arrive on a thread other than the UI thread, in which case the
        /// refresh is posted with BeginInvoke. If no handle exists yet the event is dropped, and
        /// OnHandleCreated lists the jobs later.
        /// </summary>
        private void JobMgr_Changed(object sender, EventArgs e)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    BeginInvoke(new MethodInvoker(RefreshJobList));
                return;
            }
            RefreshJobList();
        }

        /// <summary>
        /// Lists every job of the three queues with its status, progress and time remaining,
        /// keeping the selection, then tells listeners through Changed.
        /// </summary>
        public void RefreshJobList()
        {
            // Read before Items.Clear, which drops the selection. The row for the same job object
            // is selected again below.
            IJob selected = SelectedJob;
            int count = 0;
            jobListView.BeginUpdate();
            jobListView.Items.Clear();
            foreach (JobMgr mgr in Managers)
            {
                lock (mgr.SyncRoot)
                {
                    // idx is the job's position within this manager's Items, which is the index
                    // EstimateTimeRemaining receives.
                    for (int idx = 0; idx < mgr.Items.Count; idx++)
                    {
                        IJob job = mgr.Items[idx];
                        ListViewItem item = new ListViewItem(job.Name);
                        item.SubItems.Add(StatusText(job));
                        item.SubItems.Add(String.Format("{0:0}%", job.ProgressPercentage));
                        item.SubItems.Add(RemainingText(mgr, idx, job));
                        item.Tag = job;
                        if (job == selected)
                            item.Selected = true;
                        jobListView.Items.Add(item);
                        // Every job gets a row, but only pending jobs count toward the status text
                        // and JobCount.
                        if (IsPending(job))
                            count++;
                    }
                }
            }
            jobListView.EndUpdate();
            m_jobCount = count;
            // Clamped to 0..100 because ProgressBar.Value throws when set outside Minimum and
            // Maximum.
            overallProgressBar.Value = Math.Max(0, Math.Min(100, OverallProgress));
            StatusMessageText = count > 0
                ? String.Format(ResourceMgr.Main.Localized("JobQueue_0_Jobs"), count)
                : String.Empty;
            UpdateButtons();

            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        private static string StatusText(IJob job)
        {
            // A failed job shows its own error text when it has one. Other statuses use the
            // resource named JobStatus_ plus the enum name, such as JobStatus_Paused.
            if (job.Status == EJobStatus.ErrorAbort && !String.IsNullOrEmpty(job.ErrorMessage))
                return job.ErrorMessage;
            return ResourceMgr.Main.Localized("JobStatus_" + job.Status.ToString());
        }

        private static string RemainingText(JobMgr mgr, int idx, IJob job)
        {
            // Only running jobs get an estimate, and the TimeSpan is shown in its default format,
            // for example 00:01:30.
            if (job.Status != EJobStatus.Inprogress)
                return String.Empty;
            TimeSpan remaining = TimeSpan.Zero;
            if (mgr is TransferMgr)
                remaining = ((TransferMgr)mgr).EstimateTimeRemaining(idx);
            else if (mgr is TranscodeMgr)
                remaining = ((TranscodeMgr)mgr).EstimateTimeRemaining(idx);
            else if (mgr is DownloadMgr)
                remaining = ((DownloadMgr)mgr).EstimateTimeRemaining(idx);
            return remaining.ToString();
        }

        private IJob SelectedJob
        {
            get
            {
                if (jobListView.SelectedItems.Count == 0)
                    return null;
                return jobListView.SelectedItems[0].Tag as IJob;
            }
        }

        /// <summary>
        /// The queue holding the selected job and the job's place in it, or null.
        /// </summary>
        private JobMgr FindSelected(out int idx)
        {
            idx = -1;
            IJob job = SelectedJob;
            if (job == null)
                return null;
            foreach (JobMgr mgr in Managers)
            {
                // FindByID alone could match a job with the same ID in another queue, so the item
                // found must also be the very object that is selected.
                idx = mgr.Items.FindByID(job.ID);
                if (idx >= 0 && mgr.Items[idx] == job)
                    return mgr;
            }
            idx = -1;
            return null;
        }

        private void UpdateButtons()
        {
            int idx;
            JobMgr mgr = FindSelected(out idx);
            IJob job = SelectedJob;
            bool anyActive = false, anyPaused = false;
            foreach (JobMgr m in Managers)
            {
                // A manager that is not Active counts as paused. Pause and Resume can therefore
                // both be enabled when some queues run and others do not, and with no managers
                // both are disabled.
                if (m.Active) anyActive = true; else anyPaused = true;
            }
            pauseButton.Enabled = anyActive;
            resumeButton.Enabled = anyPaused;
            // job is non-null whenever mgr is, because FindSelected returns a manager only when a
            // job is selected.
            retryButton.Enabled = mgr != null && job.Status == EJobStatus.ErrorAbort;
            cancelButton.Enabled = mgr != null;
            upButton.Enabled = mgr != null && idx > 0;
            // Up needs a job above in the same queue and down needs a job below it, so a job never
            // moves from one queue to another.
            downButton.Enabled = mgr != null && idx < mgr.Items.Count - 1;
        }

        private void jobListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void pauseButton_Click(object sender, EventArgs e)
        {
            foreach (JobMgr mgr in Managers)
                mgr.Pause();
            RefreshJobList();
        }

        private void resumeButton_Click(object sender, EventArgs e)
        {
            foreach (JobMgr mgr in Managers)
                mgr.Resume();
            RefreshJobList();
        }

        private void retryButton_Click(object sender, EventArgs e)
        {
            int idx;
            JobMgr mgr = FindSelected(out idx);
            if (mgr == null)
                return;
            // Retry runs under the queue lock, and StartTopJobs is called after the lock is
            // released.
            lock (mgr.SyncRoot)
            {
                mgr.Retry(idx);
            }
            mgr.StartTopJobs();
            RefreshJobList();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            int idx;
            JobMgr mgr = FindSelected(out idx);
            if (mgr == null)
                return;
            // The job is removed as an object taken from the selected index. The manager is then
            // asked to start its top jobs, and the list is rebuilt without the removed job.
            mgr.Remove(mgr.Items[idx]);
            mgr.StartTopJobs();
            RefreshJobList();
        }

        private void upButton_Click(object sender, EventArgs e)
        {
            int idx;
            JobMgr mgr = FindSelected(out idx);
            // StartTopJobs runs only when Promote reports a move. The list is refreshed either
            // way, and the moved job stays selected because the selection follows the job object.
            if (mgr != null && mgr.Promote(idx))
                mgr.StartTopJobs();
            RefreshJobList();
        }

        private void downButton_Click(object sender, EventArgs e)
        {
            int idx;
            JobMgr mgr = FindSelected(out idx);
            if (mgr != null && mgr.Demote(idx))
                mgr.StartTopJobs();
            RefreshJobList();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Attach and JobMgr_Changed skip refreshing before the handle exists, so the first
            // full listing happens here.
            RefreshJobList();
        }
    }
}
