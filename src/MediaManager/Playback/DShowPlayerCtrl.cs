using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Drawing.Drawing2D;

using MediaManager.GUI;
using MediaManager.Utils;
using MediaManager.Playback;
using MediaManager.DirectShow;

using log4net;

#pragma warning disable 1591

namespace MediaManager.Playback
{
  public class DShowPlayerCtrl : UserControl, IPlayer
  {
    private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(DShowPlayerCtrl));

    /// <summary>
    /// This is WM_APP + 1, the private message the graph posts to this window when events are
    /// queued.
    /// </summary>
    private const int WM_GRAPHNOTIFY = 0x8000 + 1;
    private const int WS_CHILD = 0x40000000;
    private const int WS_CLIPCHILDREN = 0x02000000;
    private const int WS_CLIPSIBLINGS = 0x04000000;

    /// <summary>
    /// There are 10,000,000 100-nanosecond units per second, the unit IMediaSeeking uses. 10e6f is
    /// 1e7.
    /// </summary>
    private const float SEC_CONVERT = 10e6f;

    private float m_savedVolume = 100.0f;

    private string m_filePath;    // path to the file to play back
    private EPlayerState m_playerState;   // player state

    private IGraphBuilder m_graphBuilder;
    private IMediaControl m_mediaCtrl;
    private IMediaEventEx m_mediaEvt;
    private IMediaSeeking m_mediaSeek;
    private IMediaPosition m_mediaPos;
    private IVideoWindow m_videoWin;
    private IBasicVideo2 m_basicVideo;
    private IVideoFrameStep m_videoStep;
    private IBasicAudio m_basicAudio;

    private bool m_muted;   //Mute state

    private AudioInfoCtrl audioInfo;

    private Container components = null;

    public DShowPlayerCtrl()
    {
      InitializeComponent();

      if(!DesignMode)
      {
        audioInfo.ForeColor = Properties.Resources.Skin_Dialog_TextColor;
        audioInfo.BackColor = Properties.Resources.Skin_Dialog_BackColor;
      }

      //Create this player window
      SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
      UpdateStyles();
    }

    protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
        CloseInterfaces();
        if(components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.audioInfo = new MediaManager.Playback.AudioInfoCtrl();
      this.SuspendLayout();
      // 
      // audioInfo
      // 
      this.audioInfo.Album = "Album";
      this.audioInfo.Artist = "Artist";
      this.audioInfo.BackColor = System.Drawing.Color.Transparent;
      this.audioInfo.Dock = System.Windows.Forms.DockStyle.Fill;
      this.audioInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
      this.audioInfo.Location = new System.Drawing.Point(0, 0);
      this.audioInfo.Name = "audioInfo";
      this.audioInfo.Size = new System.Drawing.Size(320, 240);
      this.audioInfo.SongTitle = "Title";
      this.audioInfo.TabIndex = 1;
      this.audioInfo.Thumbnail = null;
      this.audioInfo.Visible = false;
      // 
      // DShowPlayerCtrl
      // 
      this.BackColor = System.Drawing.Color.Black;
      this.Controls.Add(this.audioInfo);
      this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
      this.Name = "DShowPlayerCtrl";
      this.Size = new System.Drawing.Size(320, 240);
      this.Move += new System.EventHandler(this.DShowPlayerCtrl_Move);
      this.Resize += new System.EventHandler(this.DShowPlayerCtrl_Resize);
      this.ResumeLayout(false);

    }

    // -------------- connection to the player --------------
    /// <summary>
    /// Get the COM interfaces from the media player
    /// </summary>
    private bool GetInterfaces()
    {
      Type comType = null;
      object comObj = null;
      try
      {
        comType = Type.GetTypeFromCLSID(Clsid.FilterGraph);
        if(comType == null)
          throw new NotSupportedException(ResourceMgr.Main.Localized("DirectX81OrHigherNotInstalled"));
        comObj = Activator.CreateInstance(comType);
        m_graphBuilder = (IGraphBuilder)comObj;
        // The variable is cleared once the object is owned by m_graphBuilder, so the finally block
        // does not release the graph that is still in use.
        comObj = null;

        int hr = m_graphBuilder.RenderFile(m_filePath, null);
        if(hr < 0)
          Marshal.ThrowExceptionForHR(hr);

        m_mediaCtrl = (IMediaControl)m_graphBuilder;
        m_mediaEvt = (IMediaEventEx)m_graphBuilder;
        m_mediaSeek = m_graphBuilder as IMediaSeeking;
        m_mediaPos = m_graphBuilder as IMediaPosition;
        m_videoWin = m_graphBuilder as IVideoWindow;
        m_basicVideo = m_graphBuilder as IBasicVideo2;
        m_basicAudio = m_graphBuilder as IBasicAudio;

        if(m_videoWin != null)
        {
          // Any video interface that fails get_AutoShow is discarded together with IBasicVideo2,
          // so the media is treated as audio only, with no renderer to own.
          int mode;
          hr = m_videoWin.get_AutoShow(out mode);
          if(hr < 0)
          {
            m_videoWin = null;
            m_basicVideo = null;
          }
        }

        m_playerState = EPlayerState.Undefined;

        return true;
      }
      catch (Exception ex)
      {
        m_log.Error(ex.Message, ex);
        CloseInterfaces();
        return false;
      }
      finally
      {
        if(comObj != null)
          Marshal.ReleaseComObject(comObj);
        comObj = null;
      }
    }

    /// <summary>
    /// Get the video frame step interface
    /// </summary>
    private bool GetFrameStepInterface()
    {
      m_videoStep = m_graphBuilder as IVideoFrameStep;
      if(m_videoStep == null)
        return false;
      // A zero from CanStep means one-frame stepping is supported; any other result, including
      // S_FALSE, leaves frame step unavailable.
      int hr = m_videoStep.CanStep(0, null);
      if(hr != 0)
      {
        m_videoStep = null;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Destroys the media player
    /// </summary>
    private void CloseInterfaces()
    {
      try
      {
        // Stop the player
        if(m_mediaCtrl != null)
        {
          m_mediaCtrl.Stop();
          m_mediaCtrl = null;
        }
        // Stopped is set only in passing; the end of the cleanup leaves the state Undefined.
        m_playerState = EPlayerState.Stopped;

        if(m_mediaEvt != null)
        {
          // The window notification is detached before the interface is dropped, so no further
          // WM_GRAPHNOTIFY arrives for this graph.
          m_mediaEvt.SetNotifyWindow(IntPtr.Zero, WM_GRAPHNOTIFY, IntPtr.Zero);
          m_mediaEvt = null;
        }

        if(m_videoWin != null)
        {
          // The video window is hidden and unparented before the graph is released, so it does not
          // remain drawn over this control.
          m_videoWin.put_Visible(0);
          m_videoWin.put_Owner(IntPtr.Zero);
          m_videoWin = null;
        }

        m_mediaSeek = null;
        m_mediaPos = null;
        m_basicVideo = null;
        m_videoStep = null;
        m_basicAudio = null;

        if(m_graphBuilder != null)
        {
          // Releasing here drops the one reference that every cast interface above shares, so
          // those fields are all nulled first.
          Marshal.ReleaseComObject(m_graphBuilder);
          m_graphBuilder = null;
        }

        m_playerState = EPlayerState.Undefined;
      }
      catch (Exception ex)
      {
        m_log.Error(ex.Message, ex);
      }
    }

    // -------------- properties --------------
    /// <summary>
    /// Gets or sets the playback rate
    /// </summary>

    public float Rate
    {
      get
      {
        double currentRate = 0.0;
        if(m_mediaSeek != null)
          m_mediaSeek.GetRate(out currentRate);
        return (float)currentRate;
      }

      set
      {
        if(m_mediaSeek != null)
          m_mediaSeek.SetRate(value);
      }
    }
    
    /// <param name="volRatio">Volume in range 0-100</param>
    /// <returns>dB Volume in range -10,000 to 0.</returns>

    private int VolumeToDB(float volRatio)
    {
      // -10,000 == silence, 0 == full volume
      // Speaker volume graduations 
      if(100f == volRatio)
        return 0;
      if(0f == volRatio)
        return -10000;
      // Maps 0-100 onto hundredths of a decibel with 20*log10, so each halving of the ratio is
      // about -602. For example 50 gives 2000*log10(0.5) = -602, and 10 gives -2000.
      return (int)(2000.0 * Math.Log10((double)volRatio / 100.0));
    }

    /// <param name="dB">DirectShow volume on a scale of -10,000 to 0</param>
    /// <returns>Volume in range 0-100</returns>

    private float DBToVolume(int dB)
    {
      if(0 == dB)
        return 100f;
      if(dB <= -10000)
        return 0f;
      // This is the inverse of VolumeToDB: -602 gives about 50, and -2000 gives 10. Values at or
      // below -10000 are treated as silence.
      return (float)Math.Pow(10.0, (double)dB / 2000.0) * 100f;
    }

    /// <summary>
    /// Gets or sets the volume: range(0 - 100)
    /// </summary>
    public float Volume
    {
      get
      {
        if(m_muted)
          return m_savedVolume;
        if(m_basicAudio != null)
        {
          int vol = 0;
          int hr = m_basicAudio.get_Volume(out vol);
          if(hr == 0)
            return DBToVolume(vol);
        }
        return 100.0f;
      }
      set
      {
        m_savedVolume = value;
        // While muted only the saved value changes, so the new level takes effect at unmute rather
        // than cancelling the mute.
        if(!m_muted && m_basicAudio != null)
        {
          int vol = this.VolumeToDB(value);
          m_basicAudio.put_Volume(vol);
        }
      }
    }
    /// <summary>
    /// Gets or sets the mute state
    /// </summary>
    public bool Mute
    {
      get
      {
        return m_muted;
      }
      set
      {
        if(m_basicAudio == null)
          return;
        int hr;
        int vol;
        hr = m_basicAudio.get_Volume(out vol);
        if(hr != 0)
          return;
        if(value)
        {
          //mute
          m_savedVolume = DBToVolume(vol);
          vol = -10000;
          m_muted = true;
        }
        else
        {
          //unmute
          vol = VolumeToDB(m_savedVolume);
          m_muted = false;
        }
        hr = m_basicAudio.put_Volume(vol);
      }
    }
    /// <summary>
    /// Gets the current file's play length
    /// </summary>
    public float Duration
    {
      get
      {
        double duration = 0.0;
        if(m_mediaPos != null)
          m_mediaPos.get_Duration(out duration);
        else
          if(m_mediaSeek != null)
        {
          long lDuration = 0;
          m_mediaSeek.GetDuration(out lDuration);
          // Converts 100 ns units to seconds: 300,000,000 becomes 30 s.
          duration = lDuration / SEC_CONVERT;
        }
        return (float)duration;
      }
    }

    public bool IsSetPositionAllowed
    {
      get
      {
        if(m_mediaSeek != null)
        {
          ESeekingCapabilities capabilities;
          int hr = m_mediaSeek.GetCapabilities(out capabilities);
          if(hr == 0)
          {
            if((capabilities & ESeekingCapabilities.CanSeekAbsolute) != 0)
              return true;
            else
              return false;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// Gets or sets the current playback position
    /// </summary>
    public float Position
    {
      get
      {
        double position = 0.0;
        int hr = 0;
        if(m_mediaPos != null)
        {
          hr = m_mediaPos.get_CurrentPosition(out position);
        }
        else
          if(m_mediaSeek != null)
        {
          long lPosition = 0;
          hr = m_mediaSeek.GetCurrentPosition(out lPosition);
          if(hr == 0)
            position = lPosition / SEC_CONVERT;
        }
        return (float)position;
      }
      set
      {
        if(m_mediaPos != null)
          m_mediaPos.put_CurrentPosition(value);
        else
          if(m_mediaSeek != null)
        {
          // Seconds are converted back to 100 ns units; 12.5 s becomes 125,000,000.
          DsOptInt64 pos = new DsOptInt64((long)(value * SEC_CONVERT));
          m_mediaSeek.SetPositions(pos, ESeekingFlags.AbsolutePositioning, null, ESeekingFlags.NoPositioning);
        }
      }
    }

    /// <summary>
    /// Gets the number of chapters available in the current file
    /// </summary>
    public int ChapterMarkerCount
    {
      get
      {
        return 0;
      }
    }
    /// <summary>
    /// Gets or sets the current chapter index
    /// </summary>
    public int ChapterMarker
    {
      get
      {
        return 0;
      }
      set
      {

      }
    }

    /// <summary>
    /// Gets the number of languages available in the current file
    /// </summary>
    public int AudioLanguageCount
    {
      get
      {
        return 0;
      }
    }
    /// <summary>
    /// Gets or sets the current audio language
    /// </summary>
    public int AudioLanguageIndex
    {
      get
      {
        return 0;
      }
      set
      {
      }
    }
    /// <summary>
    /// Gets the description of an audio language
    /// </summary>
    /// <param name="idx">The language index</param>
    public string GetAudioLanguageDescription(int idx)
    {
      return null;
    }

    /// <summary>
    /// The sound balance. -10000 to 10000, relative
    /// </summary>
    public int Balance
    {
      get
      {
        int balance = 0;
        if(m_basicAudio != null)
        {
          m_basicAudio.get_Balance(out balance);
          // The device range is -10000 to 10000, and this property uses hundredths of it, so the
          // usable range is -100 to 100; 100 becomes 10000 when set.
          balance /= 100;
        }
        return balance;
      }
      set
      {
        if(m_basicAudio != null)
        {
          m_basicAudio.put_Balance(value * 100);
        }
      }
    }

    /// <summary>
    /// Gets the player state
    /// </summary>
    public EPlayerState PlayerState
    {
      get
      {
        return m_playerState;
      }
    }

    /// <summary>
    /// Gets the display control
    /// </summary>
    public System.Windows.Forms.Control Control
    {
      get
      {
        return (Control)this;
      }
    }

    // -------------- events --------------
    /// <summary>
    /// Fires when the play has state change
    /// </summary>
    public event System.EventHandler PlayStateChange;

    /// <summary>
    /// Fires when the play progress change
    /// </summary>
    public event System.EventHandler ProgressChange;

    private void OnPlayStateChange(EventArgs e)
    {
      if(PlayStateChange != null)
        PlayStateChange(this, e);
    }

    public void InvokePlayStateChange()
    {
      OnPlayStateChange(EventArgs.Empty);
    }

    private void OnProgressChange(EventArgs e)
    {
      if(ProgressChange != null)
        ProgressChange(this, e);
    }

    public void InvokeProgressChange()
    {
      OnProgressChange(EventArgs.Empty);
    }

    // -------------- overrides --------------
    /// <summary>
    /// Overrides the window message processing
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      if(m.Msg == WM_GRAPHNOTIFY)
      {
        // Posted notifications can still arrive after CloseInterfaces has cleared the event
        // interface, so they are dropped rather than read from a released graph.
        if(m_mediaEvt != null)
          this.OnGraphNotify();
      }
      else
        base.WndProc(ref m);
    }

    private void OnGraphNotify()
    {
      int p1, p2;
      int ec = 0;
      while(m_mediaEvt != null && ec == 0)
      {
        EEventCode evCode;

        ec = m_mediaEvt.GetEvent(out evCode, out p1, out p2, 0);
        if(ec < 0)
          return;   // Did not successfully get an event from the queue
        // Free event parameters to prevent memory leaks
        ec = m_mediaEvt.FreeEventParams(evCode, p1, p2);
        if(ec < 0)
          return;   // Did not successfully free the event parameters

        // Take appropriate action depending on the event
        switch(evCode)
        {
          case EEventCode.Complete:
            if(m_mediaCtrl != null)
              m_mediaCtrl.Stop();
            m_playerState = EPlayerState.Finished;

            InvokePlayStateChange();
            break;
          case EEventCode.VideoSizeChanged:
            this.ResizeVideoWindow();
            break;
          case EEventCode.StateChange:
            // Set the volume through the GraphBuilder since the volume may have resets by directshow
            Volume = m_savedVolume;
            // Update the player state
            switch((EFilterState)p1)
            {
              case EFilterState.Paused:
                m_playerState = EPlayerState.Paused;
                break;
              case EFilterState.Running:
                m_playerState = EPlayerState.Playing;
                break;
              case EFilterState.Stopped:
                m_playerState = EPlayerState.Stopped;
                break;
            } // end switch

            InvokePlayStateChange();

            break;
        } // end switch
      }
    }

    /// <summary>
    /// Resizes the video according to the player settings
    /// </summary>
    /// <remarks>
    /// Resizes the video so that it will fill either the width or
    /// the height of the client window while maintaining the correct
    /// aspect ratio. Centers the resulting video within the client area.
    /// </remarks>
    private void ResizeVideoWindow()
    {
      if(m_videoWin == null)
        return;

      if(m_basicVideo == null)
        return;

      int height = 0;
      int width = 0;
      int videoHeight, videoWidth;

      // A zero aspect height from the renderer would make the ratio and the scaled sizes divide by
      // zero.
      m_basicVideo.GetPreferredAspectRatio(out videoWidth, out videoHeight);
      Rectangle rc = ClientRectangle;

      // Compares the video's aspect ratio with the control's: above 1 the video is wider and fills
      // the width, otherwise it fills the height. For a 16:9 video in a 320x240 control the ratio
      // is about 1.33, so width is 320 and height is 320*9/16 = 180.
      double ratio = ((double)videoWidth / (double)videoHeight) / ((double)Width / (double)Height);

      // Resize the height
      if(ratio > 1)
      {
        width = Width;
        // Integer division truncates, so the scaled edge can be a pixel short and centring can
        // leave an odd pixel on one side.
        height = width * videoHeight / videoWidth;
      }
      else
      {
        height = Height;
        width = height * videoWidth / videoHeight;
      }

      // Calculate the new top and left
      int left = (Width - width) / 2;
      // For the 320x180 example, top is (240-180)/2 = 30 and left is 0.
      int top = (Height - height) / 2;

      m_videoWin.SetWindowPosition(left, top, width, height);
    }

    /// <summary>
    /// Handles the resize event. Resize's video window
    /// </summary>
    private void DShowPlayerCtrl_Resize(object sender, EventArgs e)
    {
      ResizeVideoWindow();
    }

    /// <summary>
    /// Handles the move event. Resize's video window
    /// </summary>
    private void DShowPlayerCtrl_Move(object sender, EventArgs e)
    {
      ResizeVideoWindow();
    }


    public bool Open(string filepath)
    {
      int hr = 0;

      if(!File.Exists(filepath))
        return false;
      if(!DirectShow.Utils.IsCorrectDirectXVersion())
      {
        m_log.Warn("DirectX81OrHigherNotInstalled");
        throw new NotSupportedException(ResourceMgr.Main.Localized("DirectX81OrHigherNotInstalled"));
      }

      try
      {
        // Save the file name
        m_filePath = filepath;

        // Cleanup
        CloseInterfaces();

        // Create the media player
        if(!GetInterfaces())
          return false;

        // Video needs both the window and basic video interfaces; media with neither video nor
        // audio interfaces fails the open.
        bool fHasVideo = (m_basicVideo != null) && (m_videoWin != null);

        // If the media has video and audio
        if(fHasVideo)
        {
          audioInfo.Visible = false;
        }
        else
          if(m_basicAudio != null) //If the media has only audio
            audioInfo.Visible = true;
          else
            return false;

        // Have the graph signal event via window callbacks
        hr = m_mediaEvt.SetNotifyWindow(this.Handle, WM_GRAPHNOTIFY, (IntPtr)0);

        if(fHasVideo)
        {
          // Setup the video window
          m_videoWin.put_Owner(this.Handle);
          // The video window becomes a clipped child of this control so that it moves and is
          // clipped with it.
          m_videoWin.put_WindowStyle(WS_CHILD | WS_CLIPCHILDREN | WS_CLIPSIBLINGS);
          // Obtain interface for media player "frame step"
          this.GetFrameStepInterface();
          // Resize the player video
          ResizeVideoWindow();
        }
      }
      catch(Exception ex)
      {
        m_log.Error("Could not start clip - " + ex.Message);
        return false;
      }

      // Only the SetNotifyWindow result decides success here; earlier failures have already
      // returned false.
      return (hr >= 0) ? true : false;
    }

    void IPlayer.Close()
    {
      this.CloseInterfaces();
    }

    bool IPlayer.Open(PlaylistItem pitem)
    {
      // Open
      bool opened = Open(pitem.FilePath);

      //If the media has both audio and video properties
      bool fHasVideo = (m_basicVideo != null) && (m_videoWin != null);

      if( opened && pitem.MediaItem  != null && !fHasVideo )
      {
        audioInfo.Thumbnail = pitem.Thumbnail;
        // An empty title falls back to the item name; a null title is shown as it is.
        if(pitem.MediaItem.Title != string.Empty)
          audioInfo.SongTitle = pitem.MediaItem.Title;
        else
          audioInfo.SongTitle = pitem.MediaItem.Name;
        audioInfo.Artist = pitem.MediaItem.Artist;
        audioInfo.Album = pitem.MediaItem.Album;

        audioInfo.Visible = true;
        audioInfo.Refresh();
      }
      else
      {
        audioInfo.Visible = false;
      }
      return opened;
    }

    /// <summary>
    /// Play back the media file from the current position
    /// </summary>
    public void Play()
    {
      if(m_mediaCtrl == null)
        return;
      m_mediaCtrl.Run();
      m_playerState = EPlayerState.Playing;
      InvokePlayStateChange();
    }
    /// <summary>
    /// Stop playback
    /// </summary>
    public void Stop()
    {
      if(m_mediaCtrl == null)
        return;
      // Only a playing or paused graph is stopped, so repeated Stop calls fire no extra state
      // events.
      if(m_playerState != EPlayerState.Paused &&
        m_playerState != EPlayerState.Playing)
        return;

      m_mediaCtrl.Stop();
      m_playerState = EPlayerState.Stopped;
      InvokePlayStateChange();

      Position = 0;
      Rate = 1.0F;
      // After rewinding, the graph is left paused so the first frame stays cued, while the
      // reported state remains Stopped.
      m_mediaCtrl.Pause();
    }
    /// <summary>
    /// Pause playback
    /// </summary>
    public void Pause()
    {
      if(m_mediaCtrl == null)
        return;
      m_mediaCtrl.Pause();
      m_playerState = EPlayerState.Paused;

      InvokePlayStateChange();
    }
    /// <summary>
    /// Fast forward playback
    /// </summary>
    public void FastForward()
    {
      Rate = 2.0F;
    }
    /// <summary>
    /// Fast reverse playback
    /// </summary>
    public void FastReverse()
    {
      // A negative rate asks for reverse playback; whether it works depends on the filters, and
      // SetRate's result is ignored.
      Rate = -2.0F;
    }
    /// <summary>
    /// Seek back towards the start of the file
    /// </summary>
    public void SeekToBeginning()
    {
      Position = 0;
      Rate = 1.0F;
    }
    /// <summary>
    /// Seek towards the end of the file
    /// </summary>
    public void SeekToEnd()
    {
      this.Position = Duration;
      Rate = 1.0F;
    }

  } // end class DShowPlayerCtrl
}
