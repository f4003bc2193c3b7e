/*
 * Tests of a TransferMgr's copy queue, driven directly and through a JobQueueCtrl. Each test gets
 * its own temporary folder and a manager loaded from a state path that was never written. Each
 * test pauses the manager before adding jobs, so nothing runs before the first asserts. Resume,
 * StartTopJobs or the control's buttons then let the jobs run, and WaitFor polls until the list
 * reaches the expected count. The control tests host JobQueueCtrl on a shown Form and reach its
 * private controls by reflection.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;
using MediaManager;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// The job-queue rules as the job queue control drives them through a JobMgr: a paused queue
    /// starts nothing until resumed, a failed job waits at the end of the list until retried, a
    /// cancelled job leaves the list.
    /// </summary>
    [Collection("GUI")]
    public class JobQueueTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test has its own folder for sources
        /// and destinations.
        /// </summary>
        private readonly string m_dir;
        private readonly TransferMgr m_mgr;

        public JobQueueTests()
        {
            m_dir = Path.Combine(Path.GetTempPath(), "mmjobs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_dir);
            TransferMgr mgr = null;
            // Load fills the manager through the ref argument. The state path names a file inside
            // the folder just created, so no file is there.
            TransferMgr.Load(Path.Combine(m_dir, "none.state"), ref mgr, null);
            m_mgr = mgr;
        }

        public void Dispose()
        {
            // Jobs are aborted and the list cleared before the folder is deleted. A failed delete
            // is swallowed so that cleanup never fails a test.
            m_mgr.AbortAll();
            m_mgr.Clear();
            try { Directory.Delete(m_dir, true); } catch { }
        }

        /// <summary>
        /// The file holds size zero bytes. Tests check a copy's result by its length alone.
        /// </summary>
        private string Source(string name, int size)
        {
            string path = Path.Combine(m_dir, name);
            File.WriteAllBytes(path, new byte[size]);
            return path;
        }

        /// <summary>
        /// Polls every 20 ms for up to 20 seconds. The final assert checks the condition once more,
        /// so a timeout fails the test instead of returning quietly.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < end)
                Thread.Sleep(20);
            Assert.True(condition());
        }

        [Fact]
        public void PausedQueueStartsNothingUntilResumed()
        {
            string src = Source("a.bin", 100000);
            string dst = Path.Combine(m_dir, "out", "a.bin");
            // Pausing before Add keeps the job from starting as it is queued.
            m_mgr.Pause();
            m_mgr.Add(null, src, dst);
            m_mgr.StartTopJobs();
            // The 300 ms sleep gives a job that wrongly started time to change its status or
            // create its destination.
            Thread.Sleep(300);
            Assert.Equal(EJobStatus.NotStarted, m_mgr.Items[0].Status);
            Assert.False(File.Exists(dst));

            // The out folder is never created by the test, so the length check also shows that the
            // copy creates the destination folder.
            m_mgr.Resume();
            WaitFor(() => m_mgr.Items.Count == 0);
            Assert.Equal(100000, new FileInfo(dst).Length);
        }

        [Fact]
        public void FailedJobGoesLastAndRetryRunsItAgain()
        {
            // A file where the destination folder should be makes the copy fail when it runs.
            string blocked = Source("blocked", 1);
            // The destination's parent path is an existing file, so creating the folder fails.
            string dst = Path.Combine(blocked, "d.bin");
            m_mgr.Pause();
            m_mgr.Add("failing", Source("d.bin", 5000), dst);
            m_mgr.Add("second", Source("b.bin", 1000), Path.Combine(m_dir, "out", "b.bin"));

            m_mgr.Resume();
            // The second job finishes and leaves the list. The failed one stays, now at index 0,
            // because failed jobs move behind waiting ones.
            WaitFor(() => m_mgr.Items.Count == 1);
            Assert.Equal("failing", m_mgr.Items[0].ID);
            Assert.Equal(EJobStatus.ErrorAbort, m_mgr.Items[0].Status);
            // The only job left has failed, so every remaining job counts as failed.
            Assert.True(m_mgr.AllJobsFailedWithError());

            // With the blocking file gone, the retried copy can create its folder.
            File.Delete(blocked);
            // Retry runs while holding SyncRoot. StartTopJobs is called after the lock is
            // released.
            lock (m_mgr.SyncRoot)
            {
                Assert.True(m_mgr.Retry(0));
            }
            m_mgr.StartTopJobs();
            WaitFor(() => m_mgr.Items.Count == 0);
            Assert.Equal(5000, new FileInfo(dst).Length);
        }

        [Fact]
        public void CancelledJobLeavesTheQueue()
        {
            m_mgr.Pause();
            m_mgr.Add("x", Source("c.bin", 1000), Path.Combine(m_dir, "out", "c.bin"));
            IJob job = m_mgr.Items[0];
            // Removing a queued job takes it out of the list and marks the job object as aborted
            // by the user.
            m_mgr.Remove(job);
            Assert.Empty(m_mgr.Items);
            Assert.Equal(EJobStatus.UserAbort, job.Status);
        }

        [Fact]
        public void QueueControlListsJobsAndCancelsTheSelectedOne()
        {
            m_mgr.Pause();
            m_mgr.Add("first", Source("e.bin", 1000), Path.Combine(m_dir, "out", "e.bin"));
            m_mgr.Add("second", Source("f.bin", 1000), Path.Combine(m_dir, "out", "f.bin"));
            using (Form form = new Form())
            {
                JobQueueCtrl queue = ShowQueue(form);

                Assert.Equal(2, queue.JobCount);
                Assert.True(queue.BackgroundJobsExist);
                // Field reads private designer fields by name.
                ListView list = (ListView)Field(queue, "jobListView");
                Assert.Equal("e.bin", list.Items[0].Text);
                Assert.Equal("f.bin", list.Items[1].Text);

                // Selecting the second row and pressing cancel removes that job from both the
                // manager and the list view.
                list.Items[1].Selected = true;
                ((Button)Field(queue, "cancelButton")).PerformClick();
                Assert.Single(m_mgr.Items);
                Assert.Equal("first", m_mgr.Items[0].ID);
                Assert.Single(list.Items);

                ((Button)Field(queue, "resumeButton")).PerformClick();
                // The control's resume button resumes the manager. Once the list is empty, the
                // control no longer reports background jobs.
                WaitFor(() => m_mgr.Items.Count == 0);
                Assert.False(queue.BackgroundJobsExist);
            }
        }

        [Fact]
        public void JobMovedDownKeepsItsStateAndRuns()
        {
            string moved = Path.Combine(m_dir, "out", "g.bin");
            m_mgr.Pause();
            m_mgr.Add("first", Source("g.bin", 1000), moved);
            m_mgr.Add("second", Source("h.bin", 1000), Path.Combine(m_dir, "out", "h.bin"));
            using (Form form = new Form())
            {
                JobQueueCtrl queue = ShowQueue(form);

                ((ListView)Field(queue, "jobListView")).Items[0].Selected = true;
                ((Button)Field(queue, "downButton")).PerformClick();
                // Moving the first row down swaps the two jobs, and the moved job is still
                // NotStarted.
                Assert.Equal("first", m_mgr.Items[1].ID);
                Assert.Equal(EJobStatus.NotStarted, m_mgr.Items[1].Status);

                ((Button)Field(queue, "resumeButton")).PerformClick();
                WaitFor(() => m_mgr.Items.Count == 0);
                Assert.Equal(1000, new FileInfo(moved).Length);
            }
        }

        [Fact]
        public void JobsAreFoundByIDAfterAnInsertPastTheEndAndAReplacement()
        {
            m_mgr.Pause();
            // On an empty list, an insert at index 5 places the job at index 0.
            m_mgr.Insert(5, "late", Source("i.bin", 10), Path.Combine(m_dir, "out", "i.bin"));
            Assert.Equal(0, m_mgr.Items.FindByID("late"));
            // Adding a job whose ID is already queued does not add a second entry.
            m_mgr.Add("late", Source("i.bin", 10), Path.Combine(m_dir, "out", "i.bin"));
            Assert.Single(m_mgr.Items);

            m_mgr.Add("next", Source("j.bin", 10), Path.Combine(m_dir, "out", "j.bin"));
            // Storing the second job into slot 0 takes "late" out of the list, so FindByID gives
            // -1.
            m_mgr.Items[0] = m_mgr.Items[1];
            Assert.Equal(-1, m_mgr.Items.FindByID("late"));
        }

        /// <summary>The queue control on a shown form, listing the transfer manager's jobs.</summary>
        private JobQueueCtrl ShowQueue(Form form)
        {
            // The form is shown before TransferMgr is set. DoEvents then processes the queued
            // window messages before the test reads the list.
            JobQueueCtrl queue = new JobQueueCtrl();
            form.Controls.Add(queue);
            form.Show();
            queue.TransferMgr = m_mgr;
            Application.DoEvents();
            return queue;
        }

        private static object Field(object target, string name)
        {
            // Only the control's own fields are searched. An unknown name makes GetField return
            // null, and GetValue then throws.
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }
    }
}
