/*
 * A modal progress dialog that drives an IJob and shows its percentage, an optional time estimate
 * and the job's own message. The constructor subscribes Worker_Progress and Worker_Completed to
 * the job. OnHandleCreated pushes an initial progress update and then starts the job. Each
 * progress call rewrites the message from the stored template and opens the dialog the first time
 * the percentage rises above zero. Closing the dialog, whether by completion or by the cancel
 * button, goes through JobProgressDlg_FormClosing, which either detaches from the job or halts it
 * and waits for it.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using MediaManager.GUI;

namespace MediaManager
{
    public partial class JobProgressDlg : SNForm
    {
        public string TitleText { get { return Text; }
            set { Text = value; } }

        /// <summary>
        /// Setting this stores the raw template and shows it with every placeholder replaced by an
        /// empty string, so no braces appear before the first progress update. For example,
        /// "Copying {0}" first displays as "Copying ".
        /// </summary>
        public string MessageText
        {
            get { return messageLabel.Text; }
            set 
            {
                m_messageStr = value;
                if (m_messageStr.Contains("{1}"))
                    messageLabel.Text = string.Format(m_messageStr, string.Empty, string.Empty);
                else if (m_messageStr.Contains("{0}"))
                    messageLabel.Text = string.Format(m_messageStr, string.Empty);
                else
                    messageLabel.Text = m_messageStr;
            }
        }

        /// <summary>
        /// The icon label is shown only while an image is assigned; setting null hides it.
        /// </summary>
        public Image MessageImage { get { return iconLabel.Image; }
            set { iconLabel.Image = value;
                    iconLabel.Visible = (value != null); 
                }
        }

        public string ExtraText { get { return extraMessageLabel.Text; }
            set { extraMessageLabel.Text = value; }
        }

        public string CancelText { get { return cancelButton.Text; }
            set { cancelButton.Text = value; }
        }

        public bool ContinueJobOnCancel { get { return m_continueJobOnCancel; }
            set { m_continueJobOnCancel = value; }
        }

        /// <summary>
        /// Holds the unformatted template so Worker_Progress can refill {0} with the estimate and
        /// {1} with the job's message on every update.
        /// </summary>
        protected string m_messageStr = "";

        IJob m_job;
        /// <summary>
        /// The previous smoothed estimate in seconds; 0 means no estimate has been made yet.
        /// </summary>
        protected double m_lastEtaSeconds;
        private bool m_continueJobOnCancel;

        public JobProgressDlg(IJob job)
        {
            InitializeComponent();

            progressBar.Minimum = 0;
            progressBar.Maximum = 100;
            progressBar.Value = 0;

            // Skin colours are applied only at run time, leaving the designer view on its default
            // colours.
            if (!DesignMode)
            {
                BackColor = Properties.Resources.Skin_Dialog_BackColor;
                ForeColor = Properties.Resources.Skin_Dialog_TextColor;
                messageLabel.ForeColor = Properties.Resources.Skin_Dialog_TextColor;

                progressBar.Colors[0] = Properties.Resources.Skin_ProgressBar_ForeColor1;
                progressBar.BackColor = Properties.Resources.Skin_ProgressBar_BackColor;
                progressBar.ForeColor = Properties.Resources.Skin_ProgressBar_EdgeColor;

                buttonExtender.TextColors[SNButtonExtender.FLAG_MOUSE_OUT] = Properties.Resources.Skin_Button_TextColor1;
                buttonExtender.TextColors[SNButtonExtender.FLAG_MOUSE_OVER] = Properties.Resources.Skin_Button_TextColor2;
                buttonExtender.TextColors[SNButtonExtender.FLAG_MOUSE_DOWN] = Properties.Resources.Skin_Button_TextColor3;
                buttonExtender.TextColors[SNButtonExtender.FLAG_MOUSE_DISABLE] = Properties.Resources.Skin_Button_TextColor4;
                buttonExtender.TextColors[SNButtonExtender.FLAG_MOUSE_OUT | SNButtonExtender.FLAG_FOCUS_ON] = Properties.Resources.Skin_Button_TextColor5;
                buttonExtender.TextColors[SNButtonExtender.FLAG_MOUSE_OVER| SNButtonExtender.FLAG_FOCUS_ON] = Properties.Resources.Skin_Button_TextColor6;
                buttonExtender.TextColors[SNButtonExtender.FLAG_MOUSE_DOWN | SNButtonExtender.FLAG_FOCUS_ON] = Properties.Resources.Skin_Button_TextColor7;
                buttonExtender.TextColors[SNButtonExtender.FLAG_MOUSE_DISABLE | SNButtonExtender.FLAG_FOCUS_ON] = Properties.Resources.Skin_Button_TextColor8;

                labelExtender.TextColors[SNButtonExtender.FLAG_MOUSE_OUT] = Properties.Resources.Skin_Dialog_TextColor;
                labelExtender.TextColors[SNButtonExtender.FLAG_MOUSE_OVER] = Properties.Resources.Skin_Dialog_TextColor;
                labelExtender.TextColors[SNButtonExtender.FLAG_MOUSE_DOWN] = Properties.Resources.Skin_Dialog_TextColor;
                labelExtender.TextColors[SNButtonExtender.FLAG_MOUSE_DISABLE] = Properties.Resources.Skin_Dialog_TextColor;

                iconLabel.Visible = false;
                iconLabel.BackColor = Properties.Resources.Skin_ProgressBar_BackColor;

                if (NonClientAreaPaint)
                {
                    m_captionButton.ForeColor = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[SNLabel.MOUSE_OUT] = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[SNLabel.MOUSE_OVER] = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[SNLabel.MOUSE_DOWN] = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[SNLabel.MOUSE_DISABLE] = Properties.Resources.Skin_Titlebar_InactiveTextColor;

                }
            }

            // Cancel stays disabled until the first Worker_Progress call enables it.
            cancelButton.Enabled = false;

            m_job = job;
            m_lastEtaSeconds = 0;
            // 10,000,000 ticks of 100 ns each is one second.
            m_job.ProgressTime = new TimeSpan(10000000);
            m_job.ProgressHandler += new JobProgressHandler(Worker_Progress);
            m_job.CompleteHandler += new JobCompleteHandler(Worker_Completed);

        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // This runs one progress update before the job starts, so the bar, label and cancel
            // button show the initial state. It needs the window handle, which is why it happens
            // here and not in the constructor.
            Worker_Progress(m_job);

            m_job.Start();

            Refresh();
        }

        protected virtual void Worker_Progress(IJob job)
        {
            cancelButton.Enabled = true;
            if (m_job != null)
            {
                if (m_messageStr.Contains("{0}"))
                {
                    String timeEstimateStr = "";
                    // Above 10% only, which also keeps the divisor nonzero. The raw estimate is
                    // elapsed × remaining ÷ done: 30 s elapsed at 20% gives 30 × 80 ÷ 20 = 120 s.
                    // With a previous estimate of 100 s, the blend is min(100, (100 + 120) / 2) =
                    // 100, so the shown estimate never goes up.
                    if (m_job.ProgressPercentage > 10)
                    {
                        double eta = m_job.ElapsedTime.TotalSeconds * (100 - m_job.ProgressPercentage) / m_job.ProgressPercentage;
                        if (m_lastEtaSeconds > 0)
                            eta = Math.Min(m_lastEtaSeconds, (m_lastEtaSeconds + eta) / 2);

                        TimeSpan etaTimeSpan = TimeSpan.FromSeconds(eta);

                        m_lastEtaSeconds = eta;

                        // The truncated counts must exceed 1 to pick a unit. A 90-minute estimate
                        // has (int)1.5 = 1 hours, so it falls through to "90 minutes". Estimates
                        // under 2 seconds leave the string empty.
                        if ((int)etaTimeSpan.TotalHours > 1)
                        {
                            timeEstimateStr = string.Format(GUI.ResourceMgr.Main.Localized("_0_HoursLeft"),
                                Math.Round(etaTimeSpan.TotalHours));
                        }
                        else if ((int)etaTimeSpan.TotalMinutes > 1)
                        {
                            timeEstimateStr = string.Format(GUI.ResourceMgr.Main.Localized("_0_MinutesLeft"),
                                Math.Round(etaTimeSpan.TotalMinutes));
                        }
                        else if ((int)etaTimeSpan.TotalSeconds > 1)
                        {
                            timeEstimateStr = string.Format(GUI.ResourceMgr.Main.Localized("_0_SecondsLeft"),
                                Math.Round(etaTimeSpan.TotalSeconds));
                        }

                    }
                    if (m_messageStr.Contains("{1}"))
                        messageLabel.Text = string.Format(m_messageStr, timeEstimateStr, m_job.ProgressMessage);
                    else
                        messageLabel.Text = string.Format(m_messageStr, timeEstimateStr);
                }
            }
            // The fractional percentage is truncated toward zero for the bar.
            progressBar.Value = (int)m_job.ProgressPercentage;

            // The first update with real progress opens the dialog modally over the main form.
            // ShowDialog does not return until the dialog closes. If it throws, the form is simply
            // made visible instead.
            if (!Visible && m_job.ProgressPercentage > 0 && !IsDisposed)
            {
                try
                {
                    ShowDialog(MainForm.Current);
                }
                catch
                {
                    Visible = true;
                }
            }

            Refresh();
        }

        /// <summary>
        /// Both handlers are detached before Close, so no late update can touch the closing form.
        /// The bar is then forced to 100%.
        /// </summary>
        protected virtual void Worker_Completed(IJob job)
        {
            m_job.ProgressHandler -= new JobProgressHandler(Worker_Progress);
            m_job.CompleteHandler -= new JobCompleteHandler(Worker_Completed);
            // Finish up at 100%
            progressBar.Value = 100;
            Refresh();
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Holding Shift while clicking clears ContinueJobOnCancel, so the job is halted rather
        /// than left running. The wait cursor covers Close, which can block in FormClosing until
        /// the job finishes.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            if ((ModifierKeys & Keys.Shift) != 0)
                ContinueJobOnCancel = false;
            Close();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// With ContinueJobOnCancel set, the dialog detaches and lets the job keep running at the
        /// lowest thread priority. Otherwise it asks the job to halt and blocks until it completes.
        /// </summary>
        private void JobProgressDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_job != null)
            {
                if (ContinueJobOnCancel)
                {
                    m_job.ProgressHandler -= new JobProgressHandler(Worker_Progress);
                    m_job.CompleteHandler -= new JobCompleteHandler(Worker_Completed);
                    m_job.Priority = ThreadPriority.Lowest;
                }
                else
                {
                    m_job.RequestHalt();
                    m_job.WaitForCompletion();
                }
            }
        }
    }
}
