/*
 * Debounces a zoom request. Start records the activity and point and restarts a WinForms timer.
 * When the timer fires with no further Start or Stop in between, the stored request goes to the
 * trigger interface's TriggerZoomer. Each Start restarts the full delay, so steady activity keeps
 * postponing the zoom.
 */
#region USING

using System;
using System.Windows.Forms;
using log4net;
using Sony.MediaSoftware.Tools;
using System.Drawing;

#endregion USING

namespace MediaManager.Zoomer
{
    // delay before firing it up
    public class ThumbnailZoomManagerDelay
    {
        public float ZoomDelayInSec
        {
            get { return (float)m_zoomDelayInMilliSec / (float)1000; }
            // A new delay takes effect at the next Start, which copies it into the timer interval;
            // 0.75 s is stored as 750 ms.
            set { m_zoomDelayInMilliSec = (int)(value * 1000); }
        }

        private Timer m_delayTimer;
        private Point m_StartPoint;
        private ThumbnailZoomManagerActivity m_StartActivity;
        private ThumbnailZoomManagerDelayInterface m_TriggerInterface;
        private int m_zoomDelayInMilliSec = 750;

        public ThumbnailZoomManagerDelay(ThumbnailZoomManagerDelayInterface triggerInterface)
        {
            m_TriggerInterface = triggerInterface;
            m_delayTimer = new Timer();
            m_delayTimer.Enabled = false;
            m_delayTimer.Tick += new EventHandler(m_delayTimer_Tick);
            m_delayTimer.Interval = m_zoomDelayInMilliSec;
        }
        
        private void m_delayTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the timer fires only once per Start.
            m_delayTimer.Stop();

            // if coming from mouse, get the point now
            if (m_StartActivity == ThumbnailZoomManagerActivity.Mouse)
            {
                // For mouse activity the point is re-read when the timer fires, since the cursor
                // may have moved during the delay.
                m_StartPoint = Cursor.Position;
            }
            
            m_TriggerInterface.TriggerZoomer(m_StartActivity, m_StartPoint );
        }

        public void Start( ThumbnailZoomManagerActivity activity, Point point )
        {
            m_delayTimer.Stop();
            m_StartActivity = activity;
            m_StartPoint = point;
            m_delayTimer.Interval = m_zoomDelayInMilliSec;
            m_delayTimer.Start();
        }

        public void Stop()
        {
            m_delayTimer.Stop();
        }
    }
}
