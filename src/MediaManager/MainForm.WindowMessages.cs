/*
 * Keeps the main window in step with the connected device and with system events. UpdateState
 * pushes the device root and shadow paths into each view control, sets file extension lists,
 * refreshes the store button and, when the m_performSync flag is set, starts a one-shot sync.
 * WndProc routes shell change notifications, power broadcasts, copy-data, show, help, close and
 * AutoPlay messages into GaugeCtrl.SetPath/InitPath calls and UpdateState. Code off the UI thread
 * goes through UpdateStateSync, which marshals the call with Invoke. ShowInfo and HideInfo swap
 * the main panels for an info button on a shift-control-alt click.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Threading;
using log4net;
using Microsoft.Win32;
using MediaManager.Utils;
using MediaManager.GUI;
using MediaManager.WpdApi;
using Sony.MediaSoftware.Tools;
using Sony.MediaSoftware.Audio;
using log4net.Config;
using log4net.Appender;
using log4net.Layout;
using System.Net.Cache;
using System.Net;
using System.Web;


namespace MediaManager
{
    public partial class MainForm : SNForm
    {
        /// <summary>
        /// Refreshes every view from the current GaugeCtrl device: backdrop, destination paths,
        /// extension filters, store button and optional sync start; fullUpdate is passed through
        /// unchanged to each view's own UpdateState.
        /// </summary>
        public void UpdateState(bool fullUpdate)
        {
            if (GaugeCtrl.Device.IsConnected)
            {
                // Reassigns the backdrop only when the reference differs, so repeated calls with
                // an unchanged connection state leave the panel's image alone.
                if (xferPanel.BackdropImage != Properties.Resources.Transfer_Bar_Gradient_Connected)
                {
                    xferPanel.BackdropImage = Properties.Resources.Transfer_Bar_Gradient_Connected;
                }
            }
            else
            {
                if (xferPanel.BackdropImage != Properties.Resources.Transfer_Bar_Gradient_2)
                {
                    xferPanel.BackdropImage = Properties.Resources.Transfer_Bar_Gradient_2;
                }
            }

            // Cleared first, so every view below gets an empty destination unless the device
            // reports it is set up.
            ShadowPath = string.Empty;

            if (DeviceViewCtrl != null)
            {
                if (GaugeCtrl != null && GaugeCtrl.Device != null)
                {
                    DeviceViewCtrl.DestPath = GaugeCtrl.Device.RootPath;
                    if (GaugeCtrl.Device.IsSetup)
                    {
                        ShadowPath = GaugeCtrl.Device.ShadowPath;
                    }
                }
                // The device view is refreshed before the media views, after its DestPath has been
                // set to the device root.
                DeviceViewCtrl.UpdateState(fullUpdate);
            }

            if (MusicViewCtrl != null)
            {
                MusicViewCtrl.DestPath = ShadowPath;
                // Builds the music filter from the built-in music extensions, then appends
                // user-playable and playlist extensions not already present; ArrayList.Contains
                // uses string equality, so ".MP3" and ".mp3" would both be kept.
                ArrayList arrarylstEx = new ArrayList(MediaFile.MusicExtensions);
                foreach (string ex in AppState.State.MusicPlayableExtensions)
                {
                    if (!arrarylstEx.Contains(ex))
                        arrarylstEx.Add(ex);
                }
                foreach (string plylstEx in MediaFile.PlaylistExtensions)
                {
                    if (!arrarylstEx.Contains(plylstEx))
                        arrarylstEx.Add(plylstEx);
                }

                // ToArray with typeof(string) returns a real string[], which is what makes the
                // cast valid.
                MusicViewCtrl.FileExtensions = (string[])arrarylstEx.ToArray(typeof(string));
                MusicViewCtrl.UpdateState(fullUpdate);
            }
            if (VideoViewCtrl != null)
            {
                VideoViewCtrl.DestPath = ShadowPath;
                // Same merge as for music, without playlist extensions: built-in video extensions
                // plus the viewable ones from AppState.
                ArrayList arrayLstEx = new ArrayList(MediaFile.VideoExtensions);
                foreach (string ex in AppState.State.VideoViewableExtensions)
                { 
                    if (!arrayLstEx.Contains(ex))
                        arrayLstEx.Add(ex);
                }
                VideoViewCtrl.FileExtensions = (string[])arrayLstEx.ToArray(typeof(string));
                VideoViewCtrl.UpdateState(fullUpdate);
            }
            if (PhotoViewCtrl != null)
            {
                PhotoViewCtrl.DestPath = ShadowPath;
                // Photo filter: built-in photo extensions plus the viewable ones from AppState,
                // duplicates skipped.
                ArrayList arrayLstEx = new ArrayList(MediaFile.PhotoExtensions);
                foreach (string ex in AppState.State.PhotoViewableExtensions)
                {
                    if (!arrayLstEx.Contains(ex))
                        arrayLstEx.Add(ex);
                }

                PhotoViewCtrl.FileExtensions = (string[])arrayLstEx.ToArray(typeof(string));
                PhotoViewCtrl.UpdateState(fullUpdate);
            }
            if (GameSaveViewCtrl != null)
            {
                GameSaveViewCtrl.DestPath = ShadowPath;
                GameSaveViewCtrl.UpdateState(fullUpdate);
            }
            if (GameViewCtrl != null)
            {
                GameViewCtrl.DestPath = ShadowPath;
                GameViewCtrl.UpdateState(fullUpdate);
            }
            if (CdRipViewCtrl != null)
            {
                CdRipViewCtrl.DestPath = ShadowPath;
                CdRipViewCtrl.UpdateState(fullUpdate);
            }
            if (BookmarkViewCtrl != null)
            {
                BookmarkViewCtrl.DestPath = ShadowPath;
                BookmarkViewCtrl.UpdateState(fullUpdate);
            }
            if (TextViewCtrl != null)
            {
                TextViewCtrl.DestPath = ShadowPath;
                TextViewCtrl.UpdateState(fullUpdate);
            }
            if (FeedViewCtrl != null)
            {
                // The feed view gets no DestPath; its selected outline node is brought up to date
                // before it is refreshed.
                FeedViewCtrl.UpdateCurrentlySelectedOutlineNode();

                FeedViewCtrl.UpdateState(fullUpdate);
            }


            // The store button is shown only when a store URL is configured; otherwise the store
            // panel is hidden.
            if (!String.IsNullOrEmpty(AppState.State.StoreUrl))
            {
                try
                {
                    string tipText = toolTip.GetToolTip(storeButton);
                    // The tooltip doubles as a marker: the image work below runs only when the
                    // store name differs from the current tooltip, so an unchanged store is not
                    // downloaded again on every update.
                    if (!AppState.State.StoreName.Equals(tipText))
                    {
                        toolTip.SetToolTip(storeButton, AppState.State.StoreName);
                        storePanel.Visible = true;
                        try
                        {
                            if (!String.IsNullOrEmpty(AppState.State.StoreImageUrl))
                            {
                                using (WebClient wc = new WebClient())
                                {
                                    // The image is saved in the device shadow folder under the
                                    // URL's file name, e.g. a URL ending in /img/store.png is
                                    // written as store.png there.
                                    Uri uri = new Uri(AppState.State.StoreImageUrl);
                                    string fileLocalPathImage = Path.Combine(CurrentDevice.ShadowPath, Path.GetFileName(uri.LocalPath));
                                    // Revalidate makes the download check with the server instead
                                    // of using a cached copy as it is.
                                    wc.CachePolicy = new RequestCachePolicy(RequestCacheLevel.Revalidate);
                                    wc.DownloadFile(uri, fileLocalPathImage);
                                    if (File.Exists(fileLocalPathImage))
                                    {
                                        AppState.State.StoreImageFilePath = fileLocalPathImage;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed download is only logged; the code goes on with whatever
                            // StoreImageFilePath already held.
                            m_log.Warn(ex.Message, ex);
                        }
                        try
                        {
                            // When the stored image path lies on the device itself, it is copied
                            // into the shadow folder and the stored path is switched to that copy.
                            if (!String.IsNullOrEmpty(AppState.State.StoreImageFilePath) &&
                                CurrentDevice.IsDevicePath(AppState.State.StoreImageFilePath) &&
                                CurrentDevice.FileExists(AppState.State.StoreImageFilePath))
                            {
                                //can't display image directly from device, copy to local
                                string fileLocalPathImage = Path.Combine(CurrentDevice.ShadowPath, Path.GetFileName(AppState.State.StoreImageFilePath));
                                CurrentDevice.FileCopy(AppState.State.StoreImageFilePath, fileLocalPathImage);
                                AppState.State.StoreImageFilePath = fileLocalPathImage;
                            }
                        }
                        catch (Exception ex)
                        {
                            m_log.Warn(ex.Message, ex);
                        }



                        // The button shows the image only if a local file exists; otherwise it
                        // falls back to the built-in store strip.
                        if (!String.IsNullOrEmpty(AppState.State.StoreImageFilePath) && File.Exists(AppState.State.StoreImageFilePath))
                        {

                            // The image strip is cleared so it does not take the place of the
                            // custom image set next.
                            storeButton.ForegroundImageStrip = null;
                            if (Path.GetExtension(AppState.State.StoreImageFilePath).Equals(".ico", StringComparison.OrdinalIgnoreCase))
                            {

                                // .ico files go through Icon.ExtractAssociatedIcon and are
                                // converted to a bitmap, since Image.FromFile is used only for the
                                // other formats.
                                storeButton.Image = Icon.ExtractAssociatedIcon(AppState.State.StoreImageFilePath).ToBitmap();
                            }
                            else
                            {
                                Image image = Image.FromFile(AppState.State.StoreImageFilePath);
                                // The thumbnail is created at the image's own width and height, so
                                // the size is kept.
                                storeButton.Image = ImageTools.CreateThumbnail(image, image.Width, image.Height, 0);
                            }
                        }
                        else
                        {
                            storeButton.ForegroundImageStrip = Properties.Resources.XMB_Store;
                        }
                    }
                }
                catch
                {
                    // Any failure in the store block, including ones not caught by the inner
                    // handlers, hides the store panel.
                    m_log.Info("no online store info available " + AppState.State.StoreUrl);
                    storePanel.Visible = false;
                }
            }
            else
            {
                m_log.Info("no online store info available " + AppState.State.StoreUrl);
                storePanel.Visible = false;
            }

            // Button states are updated after all views have their new paths and filters.
            UpdateButtonStates();
            // Sync starts only when a connect event has raised m_performSync, the device is
            // connected and the user enabled sync on connect.
            if (m_performSync && GaugeCtrl.Device.IsConnected && AppState.State.SyncOnConnect)
            {
                try
                {
                    // The device tree selection is aligned with the active tab before the shadow
                    // sync starts.
                    SetDeviceViewTreeNodeBasedOnSelectedTab();
                    DeviceShadowCtrl.StartSync();

                    // look for ad banner
                    if (!string.IsNullOrEmpty(AppState.State.StoreBannerUrl))
                    {
                        m_log.Info("try to display store banner ad " + AppState.State.StoreBannerUrl);
                        bannerPanel.Visible = true;
                        bannerHorzSplitter.Visible = true;
                        // Navigating the embedded browser shows the banner; a failed navigation
                        // hides it again through the error handler below.
                        bannerWebBrowseCtrl.NavigationURL = AppState.State.StoreBannerUrl;
                    }
                    else
                    {
                        m_log.Info("no store banner ad available " + AppState.State.StoreBannerUrl);
                        bannerPanel.Visible = false;
                        bannerHorzSplitter.Visible = false;
                    }
                }
                catch (Exception ex)
                {
                    m_log.Error(ex.Message, ex);
                }
            }
            // Cleared on every call, so a sync request is used once and a later update does not
            // start another sync.
            m_performSync = false;
        }

        #region bannerWebBrowseCtrl
        private void bannerWebBrowseCtrl_NavigateComplete2Handler(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
        {
        }

        private void bannerWebBrowseCtrl_NavigateErrorHandler(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateErrorEvent e)
        {
            // A banner that fails to load is hidden with its splitter, so no empty browser area
            // stays on screen.
            bannerPanel.Visible = false;
            bannerHorzSplitter.Visible = false;
        }
        #endregion


        /// <summary>
        /// Matches UpdateState's signature so Invoke can call it on the UI thread.
        /// </summary>
        private delegate void UpdateStateDelegate(bool fullUpdate);

        /// <summary>
        /// Runs UpdateState on the UI thread with Invoke, which blocks the caller until the update
        /// has finished.
        /// </summary>
        public void UpdateStateSync(bool fullUpdate)
        {
            // Invoke needs a live window handle, so nothing is done in the designer, before the
            // handle exists or after disposal.
            if (DesignMode || !Created || IsDisposed)
                return;

            try
            {
                UpdateStateDelegate updateState = new UpdateStateDelegate(this.UpdateState);
                Invoke(updateState, new object[] { fullUpdate });
            }
            catch (ThreadInterruptedException)
            {
            }
        }

        /// <summary>
        /// Turns one shell change notification into device path changes and view refreshes;
        /// info.Item1 holds the path the notification refers to.
        /// </summary>
        private void HandleShell32Notification(NotifyInfos info)
        {
            string sLastArgument = info.Item1;
            // Stays empty unless a device is connected with a root path, so comparisons below
            // match only that device's root.
            string sArgument = "";

            // get the letter of the drive being watched for connections (might be empty)
            if (GaugeCtrl.Device.IsConnected && !string.IsNullOrEmpty(GaugeCtrl.Device.RootPath))
                sArgument = GaugeCtrl.Device.RootPath;

            // A folder rename on the device root clears the device path and forces a full refresh
            // from the UI thread.
            if ((int)info.Notification == (int)Shell32.SHCNE.SHCNE_RENAMEFOLDER &&
                sLastArgument.Equals(sArgument, StringComparison.OrdinalIgnoreCase))
            {
                GaugeCtrl.InitPath(null);
                UpdateStateSync(true);
            }

            // The drive type decides whether an insert or removal is treated as a device or a CD.
            Win32CD.DriveTypes dt = Win32CD.GetDriveType(sLastArgument);

            if (info.Notification == Shell32.SHCNE.SHCNE_MEDIAINSERTED ||
                (int)info.Notification == (int)Shell32.SHCNE.SHCNE_DRIVEADD)
            {
                // Removable drives and the watched root both count as the device; with no device
                // connected, sArgument is empty and matches only an empty notification path.
                if ((dt == Win32CD.DriveTypes.DRIVE_REMOVABLE) ||
                     sLastArgument.Equals(sArgument, StringComparison.OrdinalIgnoreCase))
                {
                    if (AppState.State.SyncOnConnect)
                    {
                        // With sync on connect, the device is looked up again by its stored unique
                        // ID.
                        GaugeCtrl.InitPath(AppState.State.DeviceUniqueID);

                        // The flag is set only when the new path is the watched root; the next
                        // UpdateState reads it and starts the sync.
                        if (sArgument.Equals(sLastArgument))
                            m_performSync = true;
                    }
                    else
                    {
                        // An empty notification path gives nothing to match, so the device is
                        // looked up by ID before the views refresh.
                        if (string.IsNullOrEmpty(sLastArgument))
                        {
                            GaugeCtrl.InitPath(AppState.State.DeviceUniqueID);
                        }
                        UpdateStateSync(false);
                    }
                }
                else if (dt == Win32CD.DriveTypes.DRIVE_CDROM)
                {
                    // Disc changes refresh the CD rip view and the video view, since the video
                    // view may list disc content.
                    CdRipViewCtrl.UpdateState(true);

                    VideoViewCtrl.UpdateState(true);
                }
            }

            if (info.Notification == Shell32.SHCNE.SHCNE_MEDIAREMOVED ||
                (int)info.Notification == (int)Shell32.SHCNE.SHCNE_DRIVEREMOVED)
            {
                if (sLastArgument.Equals(sArgument, StringComparison.OrdinalIgnoreCase))
                {
                    // Removal of the watched root detaches the device first, then InitPath
                    // searches again by unique ID in case it is still reachable.
                    GaugeCtrl.SetPath(null);

                    GaugeCtrl.InitPath(AppState.State.DeviceUniqueID);
                }
                else if (dt == Win32CD.DriveTypes.DRIVE_CDROM)
                {
                    CdRipViewCtrl.UpdateState(true);

                    VideoViewCtrl.UpdateState(true);
                }
                else
                {
                    // Removal of some other drive refreshes only the video view, and only for a
                    // drive removal, not a media removal.
                    if ((int)info.Notification == (int)Shell32.SHCNE.SHCNE_DRIVEREMOVED)
                        VideoViewCtrl.UpdateState(true);
                }


            }
        }

        /// <summary>
        /// Handles system power changes by detaching the device on suspend and detaching then
        /// re-detecting it on resume.
        /// </summary>
        private void MainForm_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // Per specification, "An application can perform any power-related tasks during this event, 
            // as well as save application data and other time-critical information."
            // http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cetools/html/_win32_handling_power_management_events.asp
            // aslo see http://conference1.msdn.microsoft.com/library/default.asp?url=/library/en-us/dnpm/html/mobilepower_000.asp
            if (e.Mode == PowerModes.Suspend)
            {
                // The device path is cleared before sleep so no stale connection is kept across
                // the suspend.
                GaugeCtrl.SetPath(null);
            }
            else if (e.Mode == PowerModes.Resume)
            { // Hibernate or sleep mode	
                // System resumed operation after being suspended. 
                m_log.Info("Resume from sleep or hibernate, disconnect and re-connect device");
                // With WPD/MTP enabled, the portable device list is refreshed by hand; an empty
                // string is passed as the device argument here.
                if (AppState.State.EnableWPD_MTP)
                {
                    //we have to Manually check, RefreshPortableDeviceList.. automatic MTP Event didn't fired
                    PortableDevice.RefreshPortableDeviceList(string.Empty);
                }
                // Clearing the path before InitPath makes the device go through a full disconnect
                // and reconnect.
                GaugeCtrl.SetPath(null);
                GaugeCtrl.InitPath(AppState.State.DeviceUniqueID);
            }
        }
        /// <summary>
        /// Handles device, power, copy-data, close, show, help and AutoPlay messages; every case
        /// except AutoPlay cancellation still reaches base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
       {
           string driveLetter;
           int refreshResult;
           NativeWin32.COPYDATASTRUCT cds;
           string sDriveLetter;

           #region switch
           switch (m.Msg)
           {
                #region WM_DEVICECHANGE
               // NotificationReceipt returns true when it has stored a new shell notification; the
               // last stored entry is handled and then removed from the list.
               case NativeWin32.WM_DEVICECHANGE:
               {
                   if (notifications.NotificationReceipt(m.WParam, m.LParam))
                   {
                     HandleShell32Notification((NotifyInfos)notifications.NotificationsReceived[notifications.NotificationsReceived.Count - 1]);
                     notifications.NotificationsReceived.RemoveAt(notifications.NotificationsReceived.Count - 1);
                   }
                   break;
               }
                #endregion

                #region WM_POWERBROADCAST
               // Only PBT_APMRESUMESUSPEND is acted on; other power broadcast codes pass straight
               // to the base handler.
               case NativeWin32.WM_POWERBROADCAST:
               {
                   IntPtr wParam = m.WParam;

                   int iResumeSuspend = wParam.ToInt32();
                   // Per MSDN: "When a user is already logged in, and the system wakes up without user 
                   // input (e.g., because of a wake timer), the PBT_APMRESUMESUSPEND event occurs 
                   // even if the system wasn't previously suspended." (fwiw this does not seem to be 
                   // the case when testing but avoid processing PBT_APMSUSPEND in any case)
                   if (iResumeSuspend == NativeWin32.PBT_APMRESUMESUSPEND)
                   {
                       driveLetter = string.Empty;
                       //this portion for detecting MTP devices after hibernation 
                       if (CurrentDevice is MobilePortableDevice)
                       {
                           // For MTP devices the current device ID is passed to the list refresh
                           // so that device can be found again after resume.
                           driveLetter = ((MobilePortableDevice)CurrentDevice).CurrentDeviceID;

                           refreshResult = PortableDevice.RefreshPortableDeviceList(driveLetter);

                           // A result of -1 leads to a full detach and re-detection by unique ID.
                           if (refreshResult == -1)
                           {
                               GaugeCtrl.SetPath(null);
                               GaugeCtrl.InitPath(AppState.State.DeviceUniqueID);
                           }
                           else
                           {
                               // If the device is listed again but not connected, its last root
                               // path is restored and a sync is requested when sync on connect is
                               // enabled.
                               if (!(CurrentDevice.IsConnected))
                               {
                                   m_performSync = AppState.State.SyncOnConnect;
                                   GaugeCtrl.SetPath(CurrentDevice.LastRootPath);
                                   // UpdateState is called directly because WndProc already runs
                                   // on the UI thread.
                                   UpdateState(false);
                               }
                           }
                       }
                       else
                       {
                           // Non-MTP devices are re-detected by unique ID only when there is no
                           // device or it is disconnected.
                           if (CurrentDevice == null || !(CurrentDevice.IsConnected))
                           {
                               m_performSync = AppState.State.SyncOnConnect;
                               GaugeCtrl.InitPath(AppState.State.DeviceUniqueID);
                               UpdateState(false);
                           }
                       }
                   }
                   break;
               }
                #endregion

                #region WM_COPYDATA
               case NativeWin32.WM_COPYDATA:
               {
                   m_log.Info("Received expedited unlock message");
                   try
                   {
                       // The window is restored and the feeds tab selected before the
                       // subscription; DoEvents lets the tab switch be processed first.
                       WindowState = FormWindowState.Normal;
                       modeTabHeader.SelectedTab = feedsTabButton;
                       Application.DoEvents();
                       // lParam points to a COPYDATASTRUCT; cbData of zero means no file was
                       // passed, and only the window change is done.
                       cds = (NativeWin32.COPYDATASTRUCT) Marshal.PtrToStructure(m.LParam, typeof (NativeWin32.COPYDATASTRUCT));
                       if (cds.cbData > 0)
                       {
                           // PtrToStringAuto reads up to the first null, so the sender must pass a
                           // null-terminated string.
                           // Handled here alone: the start's file field is left to the delayed startup
                           // work, which would otherwise subscribe this file a second time.
                           feedViewCtrl.UseUniversalSubscriptionMechanismOnRssFile(Marshal.PtrToStringAuto(cds.lpData));
                       }
                   }
                   catch (Exception ex)
                   {
                       m_log.Error(ex.Message, ex);

                   }
                   break;
               }
                #endregion

                #region WM_CLOSE
               case NativeWin32.WM_CLOSE:
               {
                    // Close runs the form's normal closing path; the message then still goes on to
                    // base.WndProc.
                    Close();
                    break;
               }
                #endregion

                #region WM_SHOW
                // Custom show message: brings the window forward and restores it from minimized,
                // but leaves a maximized window maximized.
                case NativeWin32.WM_SHOW:
                {
                    m_log.Info("Custom Restore");
                    Activate();
                    BringToFront();
                    if (WindowState != FormWindowState.Maximized)
                        WindowState = FormWindowState.Normal;
                   break;
                }
                #endregion

                #region WM_HELP
                case NativeWin32.WM_HELP:
               {
                        LaunchHelp();
                   break;
               }
                #endregion

                #region other
                default:
               {
                   // The AutoPlay query uses a message ID registered at run time, so it is tested
                   // here and not as a constant case label.
                   if (m.Msg == m_queryCancelAutoPlayMsgID)
                   {
                       // By returning true from WM_QUERYCANCELAUTOPLAY, we can tell the system
                       // we canceled AutoPlay successfully  
                       m.Result = new IntPtr(1);
                       // By setting bit one of form's lparam property, we can also use lparam
                       // to tell the system we canceled AutoPlay.
                       m.LParam = new IntPtr((int)NativeWin32.ReasonCode.NO_LOGO_HALT_CELA);
                       // wParam holds the drive index counted from A, so 3 plus 65 gives 'D' and
                       // the string "D:".
                       sDriveLetter = string.Concat((char)(m.WParam.ToInt32() + 65), ":");
                       if(Win32CD.GetDriveType(sDriveLetter) == Win32CD.DriveTypes.DRIVE_CDROM)
                           cdRipViewCtrl.UpdateState(true);
                       // Returning skips base.WndProc so the result of 1 set above reaches the
                       // system.
                       return;
                   }
                   break;
               }
                #endregion
            }
            #endregion
            base.WndProc (ref m);
        }


        /// <summary>
        /// Restores the normal layout after the info view.
        /// </summary>
        private void HideInfo()
        {
            if (infoButton.Visible)
            {
                // Shift-control-alt glyph clicked, hide info label
                infoButton.Visible = false;
            }

            // restore hidden controls
            modePanels.Visible = true;
            // The banner panel and its splitter are not restored here; their visibility is set by
            // UpdateState when a sync starts and by the banner error handler.
            xferPanel.Visible = true;
            devicePanel.Visible = true;
            modeTabHeader.Visible = true;
            horzSplitter.Visible = true;
        }

        /// <summary>
        /// Shows the info button only while control, shift and alt are all held during the call;
        /// otherwise nothing changes.
        /// </summary>
        private void ShowInfo()
        {
            if ((ModifierKeys & Keys.Control) != 0
                && (ModifierKeys & Keys.Shift) != 0
                && (ModifierKeys & Keys.Alt) != 0)
            {
                // Show 'uninstalling info label' when the user does a
                // shift-control-alt click
                infoButton.Visible = true;

                // hide everything else
                modePanels.Visible = false;
                xferPanel.Visible = false;
                devicePanel.Visible = false;
                modeTabHeader.Visible = false;
                bannerHorzSplitter.Visible = false;
                horzSplitter.Visible = false;
                bannerPanel.Visible = false;
                // Refresh draws the info button at once, before the timer starts.
                infoButton.Refresh();
                // The delayed action timer is set to 30000 milliseconds, thirty seconds, and
                // started.
                delayedActionTimer.Interval = 30000;
                delayedActionTimer.Start();
            }
        }

        private void infoButton_Click(object sender, EventArgs e)
        {
            // Clicking the info button brings back the normal layout.
            HideInfo();
        }
    }
}
