// Stands in for the COM interfaces that the native media engine pmmk.dll hands out (MediaManager.Interfaces):
// the WMDM device wrapper, the Windows Media DRM licence manager (with DRM_Result and LicenseRights), the WPD
// data-stream helper, music-ID submission, the transcode progress callback, and the engine's player
// (PlaybackEngine.GCPlayer). The engine stand-in (stubs/Pmmk/native/pmmk.c) creates the data-stream helper
// only; the others answer the engine's failure code, so the program runs without WMDM, DRM licences or
// music-ID submission.
namespace MediaManager.Interfaces
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;
    using PortableDeviceApiLib;

    public enum DRM_Result
    {
        DRM_SUCCESS = 0,
        DRM_E_FAIL = unchecked((int)0x80004005),
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct LicenseRights
    {
        [MarshalAs(UnmanagedType.Bool)] public bool IsLicenseAcquired;
        [MarshalAs(UnmanagedType.Bool)] public bool IsPlayAllowed;
        public int PlayCount;
        public double PlayBeginDateTime;
        public double PlayEndDateTime;
        [MarshalAs(UnmanagedType.Bool)] public bool IsCopyAllowed;
        public int CopyCount;
        public double CopyBeginDateTime;
        public double CopyEndDateTime;
    }

    [ComImport, Guid("4d9c7f0a-3b1e-4a6e-9a51-0d1f3c5e7a01"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWMDMWrapper
    {
        void Initialize([MarshalAs(UnmanagedType.IUnknown)] object logger);
        void EnableLogging();
        void InitializeDeviceValues([MarshalAs(UnmanagedType.IUnknown)] IPortableDeviceValues deviceValues);
        void OpenDevice([MarshalAs(UnmanagedType.IUnknown)] PortableDeviceClass device, [MarshalAs(UnmanagedType.IUnknown)] IPortableDeviceValues deviceValues);
        void CleanDeviceValues([MarshalAs(UnmanagedType.IUnknown)] IPortableDeviceValues deviceValues);
        void CloseDevice([MarshalAs(UnmanagedType.IUnknown)] PortableDeviceClass device);
    }

    [ComImport, Guid("4d9c7f0a-3b1e-4a6e-9a51-0d1f3c5e7a02"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWMLicManagement
    {
        void Initialize([MarshalAs(UnmanagedType.IUnknown)] object logger);
        [PreserveSig] DRM_Result IsDRMProtected([MarshalAs(UnmanagedType.LPWStr)] string filePath, [MarshalAs(UnmanagedType.Bool)] out bool isProtected);
        [PreserveSig] DRM_Result GetKID([MarshalAs(UnmanagedType.LPWStr)] string filePath, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder kid, ref int size);
        [PreserveSig] DRM_Result GetRightsOnLicense_Ex([MarshalAs(UnmanagedType.LPWStr)] string kid, out LicenseRights rights);
        [PreserveSig] DRM_Result GetContentDistributor([MarshalAs(UnmanagedType.LPWStr)] string filePath, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder distributor, ref int size);
    }

    /// <summary>
    /// Gives the object id of the object that a committed WPD data stream created. Slot 3 after IUnknown.
    /// </summary>
    [ComImport, Guid("4d9c7f0a-3b1e-4a6e-9a51-0d1f3c5e7a03"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPortableDeviceDataStreamHelper
    {
        [return: MarshalAs(UnmanagedType.LPWStr)]
        string GetObjectID([MarshalAs(UnmanagedType.IUnknown)] object stream);
    }

    [ComImport, Guid("4d9c7f0a-3b1e-4a6e-9a51-0d1f3c5e7a04"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGracenoteMusicIDSubmit
    {
        void Shutdown();
    }

    /// <summary>
    /// Progress callback of the engine's transcoders; slots 3 to 8 after IUnknown, in this order.
    /// </summary>
    [ComVisible(true), Guid("4d9c7f0a-3b1e-4a6e-9a51-0d1f3c5e7a05"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITranscodeProgress
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string description);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetTotal(uint total);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Begin([MarshalAs(UnmanagedType.LPWStr)] string description, uint total);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.Bool)]
        bool TestCancel();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.Bool)]
        bool End();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.Bool)]
        bool SetCompleted(uint completed);
    }

    /// <summary>
    /// The engine's built-in player.
    /// </summary>
    public static class PlaybackEngine
    {
        public static class GCPlayer
        {
            [DllImport("pmmk.dll", EntryPoint = "GCPlayer_Init")]
            public static extern int Init(ulong fileIOManHandle);

            [DllImport("pmmk.dll", EntryPoint = "GCPlayer_Terminate")]
            public static extern int Terminate();
        }
    }
}
