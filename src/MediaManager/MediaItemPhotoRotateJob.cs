/*
 * Rotates a set of photo media items by a quarter turn as a background job, reporting progress to
 * the job framework item by item. The constructor copies the items, and DoProcess walks the copy,
 * rotating photos and skipping everything else. When a rotation throws, it shows an
 * Abort/Retry/Ignore message box on the UI context through DoUIInvoke.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MediaManager.Dialogs;
using MediaManager.GUI;

namespace MediaManager
{
    class MediaItemPhotoRotateJob: JobBase
    {
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(
                                    typeof(MediaItemPhotoRotateJob));

        string m_currentFile = "";
        int m_count;
        MediaItemCollection m_mediaItems;
        bool m_rotateRight;
        private delegate DialogResult  QueryUserOnErrorDelegate(
                                                    string msgStr);

        public MediaItemPhotoRotateJob(
            string id,
            System.ComponentModel.ISynchronizeInvoke delegateInvokeContext,
            MediaItemCollection                      mediaItems,
            bool                                     rotateClockwise)
            :base(id, delegateInvokeContext)
        {
            // Copying the items means later changes to the caller's collection don't affect the
            // job. A null collection leaves m_mediaItems null, and DoProcess then returns at once.
            if (mediaItems != null)
            {
                m_mediaItems = new MediaItemCollection();
                m_mediaItems.AddRange(mediaItems);
            }
            m_rotateRight = rotateClockwise;
        }
        public override string ProgressMessage
        {
            get { return m_currentFile; }
        }
        private DialogResult QueryUserOnError(string msgStr)
        {
            // DelegateContext is cast to Control, so the job must be created with a Control as its
            // invoke context.
            SNMessageBoxResult  result = SNMessageBox.Show((Control)DelegateContext,
                                               msgStr, 
                                               Application.ProductName,
                                               SNMessageBoxButtons.AbortRetryIgnore,
                                               SNMessageBoxIcon.Exclamation);
            return SNMessageBox.DialogResultFromSNMessageBoxResult(result);
        }
        //
        // Run the Job
        //
        public override void DoProcess()
        {
            if (m_mediaItems == null) return;

            ProgressUpdate();

            foreach (MediaItem item in m_mediaItems)
            {
                ProgressUpdate();
                // The loop stops as soon as the status is no longer in progress, which also lets
                // an Abort chosen for the previous item end the job here.
                if (m_status != EJobStatus.Inprogress) break;

                // we only support rotation of photos
                MediaItemPhoto photo = item as MediaItemPhoto;
                if (photo != null)
                {
                    try
                    {
                        m_currentFile = item.SrcFileName;
                        // Rotate90FlipNone turns a photo clockwise, and Rotate270FlipNone turns it
                        // counter-clockwise.
                        if (m_rotateRight)
                        {
                            photo.RotateImage(RotateFlipType.Rotate90FlipNone);
                        }
                        else
                        {
                             photo.RotateImage(RotateFlipType.Rotate270FlipNone);
                        }
                    }
                    catch (Exception ex)
                    {
                        string msgStr = string.Format(
                                        ResourceMgr.Main.Localized("UnableToRotatePhoto_0_1"),
                                       photo.Name, 
                                       ex.Message);
                        QueryUserOnErrorDelegate dlg = new QueryUserOnErrorDelegate(
                                                               QueryUserOnError);
                        DialogResult result = (DialogResult)DoUIInvoke(dlg, msgStr);
                        // Only Abort changes anything. Retry and Ignore both move on to the next
                        // item without trying the failed photo again.
                        if (result == DialogResult.Abort)
                        {
                            m_status = EJobStatus.UserAbort;
                        }
                    }
                }

                m_count++;
                // Skipped items are counted too, so progress reaches 100 after the last item. For
                // example, 4 items give 25, 50, 75 and 100.
                ProgressPercentage = m_count * 100.0f / (float)m_mediaItems.Count;
            }

        }
    }
}
