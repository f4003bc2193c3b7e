#region USING

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using log4net;
using Sony.MediaSoftware.Tools;
using System.Collections;

#endregion USING

namespace MediaManager.Zoomer
{
    // this is implemented by the object that is using the ThumbZoomManager.
    // given any point, this function must return the underlying item as well as other parameters needed by the ZoomManager
    // if no item is found at the given point then return null
    public class ThumbnailZoomManagerItem
    {
        public object Item;
        public Image Image;
        public Point CenterPoint;
        public bool Selected;
        public Color BackColor;
        public Color SelectedColor;
        public Color EdgeColor;
        public bool ShowDetails;
        public bool StretchImage;
        public bool IsOffline;
        public string FilePath;

        public ThumbnailZoomManagerItem(object item, Image image, Point centerPoint, bool selected, Color backColor, Color selectedColor, Color edgeColor, bool showDetails, bool stretchImage, bool isOffline, string filePath)
        {
            Item = item;
            Image = image;
            CenterPoint = centerPoint;
            Selected = selected;
            BackColor = backColor;
            SelectedColor = selectedColor;
            EdgeColor = edgeColor;
            ShowDetails = showDetails;
            StretchImage = stretchImage;
            IsOffline = isOffline;
            FilePath = filePath;
        }
    }

    public class ThumbnailZoomManager : ThumbnailZoomManagerDelayInterface
    {
        // real classes
        private static readonly ILog m_log = LogManager.GetLogger(typeof(ThumbnailZoomManager));
        private WindowsMouseHook m_MouseHook;
        private UIThumbnailZoom m_thumbnailForm;

        // data
        private Size m_ThumbSizeToStartAt;
        private Size m_ThumbSizeToGrowTo;
        private Form m_ownerForm;
        private ThumbnailZoomManagerDelay m_Delay;
        private ThumbnailZoomManagerActivity m_ManagingActivity;
        private ArrayList /* UIThumbnailZoom */ m_ActiveZoomers;
        private bool m_preventManagingFromStarting;
        public  MouseEventHandler MouseDownZoomer;
        IPointToItemMapper m_pointMapper;

        public ThumbnailZoomManager(IPointToItemMapper pointMapper)
        {
            m_pointMapper = pointMapper;
            m_ThumbSizeToStartAt = Size.Empty;
            m_ThumbSizeToGrowTo = Size.Empty;
            m_preventManagingFromStarting = false;
            m_MouseHook = new WindowsMouseHook();
            m_MouseHook.OnMove += new WindowsMouseHook.MouseMoveEventHandler(m_MouseHook_OnMove);
            m_MouseHook.OnDown += new WindowsMouseHook.MouseDownEventHandler(m_MouseHook_OnDown);
            m_Delay = new ThumbnailZoomManagerDelay(this);

            m_ManagingActivity = ThumbnailZoomManagerActivity.Stopped;
            m_ActiveZoomers = new ArrayList();
        }

        /// <summary>
        /// Some windows, like the Image Editor can prevent zooming from happening. This is an easy way to do it.
        /// </summary>
        public bool PreventManagingFromStarting
        {
            get { return m_preventManagingFromStarting; }
            set { m_preventManagingFromStarting = value; }
        }

        /// <summary>
        /// The size of thumbnail to grow to. After the initial transition, a thumbnail will be zoomed to this size.
        /// </summary>
        public Size ThumbSizeToGrowTo { set { m_ThumbSizeToGrowTo = value; } }

        /// <summary>
        /// The size that the initial transition will start at when zooming a thumbnail.
        /// </summary>
        public Size ThumbSizeToStartAt { set { m_ThumbSizeToStartAt = value; } }

        public Form OwnerForm
        {
            get { return m_ownerForm; }
            set { m_ownerForm = value; }
        }

        private void StartManaging(ThumbnailZoomManagerActivity activity)
        {
            // wait until user stops doing that activity
            m_ManagingActivity = activity;
            if (m_ManagingActivity == ThumbnailZoomManagerActivity.Mouse) m_MouseHook.Start();
        }

        private void StopManaging()
        {
            m_MouseHook.Stop();
            m_ManagingActivity = ThumbnailZoomManagerActivity.Stopped;
            StopAllThumbnailZooms();
        }

        private void StopAllThumbnailZooms()
        {
            if (m_thumbnailForm != null)
            {
                m_thumbnailForm.StartClosing();
                m_thumbnailForm = null;
            }
        }

        private void ShowAThumbnailZoom(Point ptScreen)
        {
            bool ptIsInOwnerRange = false;
            ThumbnailZoomManagerItem item = m_pointMapper.MapPointToItem(ptScreen, out ptIsInOwnerRange);
            if (item != null)
            {
                // A different item under the point replaces the current zoom: the old one starts
                // closing and is dropped before a new one is made.
                if ((m_thumbnailForm != null) && (item.Item != m_thumbnailForm.Item))
                {
                    m_thumbnailForm.StartClosing();
                    m_thumbnailForm = null;
                }
                // When the same item is still under the point nothing is rebuilt, so small moves
                // over one thumbnail keep the open zoom.
                if (m_thumbnailForm == null)
                {
                    // use "Item" -- because this is either a Fid/EditVersion combo or a Clip/Thumbnail combo
                    // Item or the FilePath can be used to identify it
                    m_thumbnailForm = new UIThumbnailZoom(m_ownerForm, item.Image, item.Item, item.Selected, item.ShowDetails, item.StretchImage, item.IsOffline);
                    m_thumbnailForm.SelectedColor = item.SelectedColor;                  
                    m_thumbnailForm.BackColor = item.BackColor;
                    m_thumbnailForm.EdgeColor = item.EdgeColor;
                    m_thumbnailForm.ZoomedThumbSize = new Size(m_ThumbSizeToGrowTo.Width, m_ThumbSizeToGrowTo.Height);
                    m_thumbnailForm.FilePath = item.FilePath;
                    // MouseDownZoomer must be assigned before any zoom is shown, since its Invoke
                    // is bound here.
                    m_thumbnailForm.MouseDown += new MouseEventHandler(MouseDownZoomer.Invoke);
                    m_thumbnailForm.Closed += new EventHandler(ThumbnailZoom_Closed);
                    // Each zoom stays in the active list until its Closed event fires, so forms
                    // that are still fading out still count in IsThisAZoomer.
                    m_ActiveZoomers.Add(m_thumbnailForm);
                    m_thumbnailForm.StartOpening(item.CenterPoint, m_ThumbSizeToStartAt);
                    return;
                }
            }
            else if (!ptIsInOwnerRange)
            {
                // stop the zoom only if it's completely outside the owner
                StopManaging();
            }
        }

        /// <summary>
        /// While stopped, any activity only arms the delay timer; once managing, a switch between
        /// mouse and keyboard restarts managing for the new activity.
        /// </summary>
        public void ActivityPoke(ThumbnailZoomManagerActivity activity, Point ptScreen)
        {
            if (m_ManagingActivity == ThumbnailZoomManagerActivity.Stopped)
            {
                // start a new zoom with a delay
                if (m_preventManagingFromStarting == false)
                {
                    m_Delay.Start(activity, ptScreen);
                }
            }
            else
            {
                switch (m_ManagingActivity)
                {
                    case ThumbnailZoomManagerActivity.Keyboard:
                        if (activity == ThumbnailZoomManagerActivity.Keyboard)
                        {
                            // the user has navigated with the keyboard
                            ShowAThumbnailZoom(ptScreen);
                        }
                        else
                        {
                            // the user has touched the mouse
                            TriggerZoomer(activity, ptScreen);
                        }
                        break;
                    // Mouse moves while managing by mouse come through the hook, not through this
                    // method, so only a keyboard poke matters here.
                    case ThumbnailZoomManagerActivity.Mouse:
                        if (activity == ThumbnailZoomManagerActivity.Keyboard)
                        {
                            // the user has touched the keyboard
                            TriggerZoomer(activity, ptScreen);
                        }
                        break;
                }
            }
        }

        public void StopAnyZoomerActivity()
        {
            StopManaging();
            m_Delay.Stop();
        }

        /// <summary>
        /// Matches a window handle against every zoom form that has not yet closed, including ones
        /// no longer current.
        /// </summary>
        public bool IsThisAZoomer(IntPtr hwnd)
        {
            bool fRet = false;

            foreach (UIThumbnailZoom uitz in m_ActiveZoomers)
            {
                if (hwnd == uitz.Handle)
                {
                    fRet = true;
                    break;
                }
            }

            return fRet;
        }

        /// <summary>
        /// Removes the closed form and unhooks its handlers so the list and the forms' events do
        /// not keep references to it.
        /// </summary>
        private void ThumbnailZoom_Closed(object sender, EventArgs e)
        {
            UIThumbnailZoom uitz = (UIThumbnailZoom)sender;

            if (m_ActiveZoomers.Contains(uitz))
            {
                m_ActiveZoomers.Remove(uitz);
            }

            // Removing a new delegate instance works because delegate equality compares target and
            // method.
            uitz.Closed -= new EventHandler(ThumbnailZoom_Closed);
            uitz.MouseDown -= new MouseEventHandler(MouseDownZoomer.Invoke);
        }

        private void m_MouseHook_OnMove(object sender, WindowsMouseHook.MouseMoveEventArgs e)
        {
            ShowAThumbnailZoom(e.pt);
        }

        /// <summary>
        /// Any mouse button press ends zooming.
        /// </summary>
        private void m_MouseHook_OnDown(object sender, WindowsMouseHook.MouseDownEventArgs e)
        {
            StopManaging();
        }

        /// <summary>
        /// Called by the delay timer or on a change of activity: managing is reset and then
        /// restarted for the new activity before showing a zoom at the point.
        /// </summary>
        public void TriggerZoomer(ThumbnailZoomManagerActivity activity, Point point)
        {
            StopManaging();
            StartManaging(activity);
            ShowAThumbnailZoom(point);
        }
    }
}
