// Stands in for the DirectShow declarations the program's DirectShow player uses (MediaManager.DirectShow): the
// filter graph interfaces, their enums and DsOptInt64, the filter graph's class id, and the DirectX check.
// No filter graph is registered here, so creating one fails and the player declines every file.
namespace MediaManager.DirectShow
{
    using System;
    using System.Runtime.InteropServices;

    public static class Clsid
    {
        public static readonly Guid FilterGraph = new Guid("6e1b0f32-6a4d-4c2e-9d8b-3f1a2c5e7d01");
    }

    public static class Utils
    {
        /// <summary>
        /// The declarations here are those of DirectX 8.1 and later, so the version check passes; a graph
        /// that cannot be created is the player's own error path.
        /// </summary>
        public static bool IsCorrectDirectXVersion()
        {
            return true;
        }
    }

    public enum EEventCode
    {
        Complete = 0x01,
        VideoSizeChanged = 0x0A,
        StateChange = 0x32,
    }

    public enum EFilterState
    {
        Stopped = 0,
        Paused = 1,
        Running = 2,
    }

    [Flags]
    public enum ESeekingCapabilities
    {
        CanSeekAbsolute = 0x001,
    }

    [Flags]
    public enum ESeekingFlags
    {
        NoPositioning = 0x00,
        AbsolutePositioning = 0x01,
    }

    [StructLayout(LayoutKind.Sequential)]
    public class DsOptInt64
    {
        public long Value;

        public DsOptInt64(long value)
        {
            Value = value;
        }
    }

    [ComImport, Guid("6e1b0f32-6a4d-4c2e-9d8b-3f1a2c5e7d02"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGraphBuilder
    {
        [PreserveSig] int RenderFile([MarshalAs(UnmanagedType.LPWStr)] string file, [MarshalAs(UnmanagedType.LPWStr)] string playList);
    }

    [ComImport, Guid("6e1b0f32-6a4d-4c2e-9d8b-3f1a2c5e7d03"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMediaControl
    {
        [PreserveSig] int Run();
        [PreserveSig] int Pause();
        [PreserveSig] int Stop();
    }

    [ComImport, Guid("6e1b0f32-6a4d-4c2e-9d8b-3f1a2c5e7d04"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMediaEventEx
    {
        [PreserveSig] int GetEvent(out EEventCode lEventCode, out int lParam1, out int lParam2, int msTimeout);
        [PreserveSig] int FreeEventParams(EEventCode lEventCode, int lParam1, int lParam2);
        [PreserveSig] int SetNotifyWindow(IntPtr hwnd, int lMsg, IntPtr lInstanceData);
    }

    [ComImport, Guid("6e1b0f32-6a4d-4c2e-9d8b-3f1a2c5e7d05"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMediaSeeking
    {
        [PreserveSig] int GetCapabilities(out ESeekingCapabilities pCapabilities);
        [PreserveSig] int GetDuration(out long pDuration);
        [PreserveSig] int GetCurrentPosition(out long pCurrent);
        [PreserveSig] int SetPositions([In, Out, MarshalAs(UnmanagedType.LPStruct)] DsOptInt64 pCurrent, ESeekingFlags dwCurrentFlags, [In, Out, MarshalAs(UnmanagedType.LPStruct)] DsOptInt64 pStop, ESeekingFlags dwStopFlags);
        [PreserveSig] int SetRate(double dRate);
        [PreserveSig] int GetRate(out double pdRate);
    }

    [ComImport, Guid("6e1b0f32-6a4d-4c2e-9d8b-3f1a2c5e7d06"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMediaPosition
    {
        [PreserveSig] int get_Duration(out double pLength);
        [PreserveSig] int put_CurrentPosition(double llTime);
        [PreserveSig] int get_CurrentPosition(out double pllTime);
    }

    [ComImport, Guid("6e1b0f32-6a4d-4c2e-9d8b-3f1a2c5e7d07"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IVideoWindow
    {
        [PreserveSig] int put_WindowStyle(int windowStyle);
        [PreserveSig] int put_AutoShow(int autoShow);
        [PreserveSig] int get_AutoShow(out int autoShow);
        [PreserveSig] int put_Visible(int visible);
        [PreserveSig] int put_Owner(IntPtr owner);
        [PreserveSig] int SetWindowPosition(int left, int top, int width, int height);
    }

    [ComImport, Guid("6e1b0f32-6a4d-4c2e-9d8b-3f1a2c5e7d08"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IBasicVideo2
    {
        [PreserveSig] int GetPreferredAspectRatio(out int plAspectX, out int plAspectY);
    }

    [ComImport, Guid("6e1b0f32-6a4d-4c2e-9d8b-3f1a2c5e7d09"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IBasicAudio
    {
        [PreserveSig] int put_Volume(int lVolume);
        [PreserveSig] int get_Volume(out int plVolume);
        [PreserveSig] int put_Balance(int lBalance);
        [PreserveSig] int get_Balance(out int plBalance);
    }

    [ComImport, Guid("6e1b0f32-6a4d-4c2e-9d8b-3f1a2c5e7d0a"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVideoFrameStep
    {
        [PreserveSig] int CanStep(int bMultiple, [MarshalAs(UnmanagedType.IUnknown)] object pStepObject);
    }
}
