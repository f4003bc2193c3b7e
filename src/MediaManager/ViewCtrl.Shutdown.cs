/*
 * Shuts the control down in two stages. Shutdown stops the update timer, detaches this control's
 * handlers from the transfer and transcode managers, then halts the workers and waits for them.
 * Dispose silences and releases the file-system watchers, the designer components and, at run
 * time, any zoomer activity.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Collections.Concurrent;
using MediaManager.Zoomer;

namespace MediaManager
{
    public partial class ViewCtrl : UserControl, MediaManager.Zoomer.IPointToItemMapper
    {
          #region public methods
        public virtual void Shutdown()
        {
            updateTimer.Stop();
            if (m_transferMgr != null)
            {
                // Unsubscribing with a new delegate still works, because delegates compare equal
                // when their target and method match, so this removes the handler this instance
                // added.
                m_transferMgr.JobMgrCompleted -= new EventHandler(TransferMgr_Completed);
                m_transferMgr.JobMgrChanged -= new EventHandler(TransferMgr_Changed);
            }
            if (m_transcodeMgr != null)
            {
                m_transcodeMgr.JobMgrCompleted -= new EventHandler(TranscodeMgr_Completed);
                m_transcodeMgr.JobMgrChanged -= new EventHandler(TranscodeMgr_Changed);
            }
            HaltWorkersAndWaitForCompletion();
        }
        #endregion public methods
        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Every watcher stops raising events before any watcher is disposed, so no watcher
                // in the list fires while the others are being torn down.
                foreach (FileSystemWatcher fsw in m_watcherList)
                {
                    fsw.EnableRaisingEvents = false;
                }
                foreach (FileSystemWatcher fsw in m_watcherList)
                {
                    fsw.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
                // The zoomer is only stopped outside the designer; the null check covers a zoom
                // manager that was never created.
                if ((!this.DesignMode) && (m_thumbZoomManager != null))
                    m_thumbZoomManager.StopAnyZoomerActivity();
            }
            // The base class is called whether or not disposing is true, so it can release the
            // control's own resources.
            base.Dispose(disposing);
        }

        #endregion Component Designer generated code
    }
}
