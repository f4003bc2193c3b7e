// Stands in for the Background Intelligent Transfer Service declarations that the program's own
// BackgroundCopyService.cs leaves out (the manager class, job, job enumerator, job state and progress). The
// service is not present here: creating BackgroundCopyManager fails, so the program uses its web downloads.
namespace MediaManager
{
    using System;
    using System.Runtime.InteropServices;

    enum BG_JOB_STATE
    {
        BG_JOB_STATE_QUEUED,
        BG_JOB_STATE_CONNECTING,
        BG_JOB_STATE_TRANSFERRING,
        BG_JOB_STATE_SUSPENDED,
        BG_JOB_STATE_ERROR,
        BG_JOB_STATE_TRANSIENT_ERROR,
        BG_JOB_STATE_TRANSFERRED,
        BG_JOB_STATE_ACKNOWLEDGED,
        BG_JOB_STATE_CANCELLED,
    }

    [StructLayout(LayoutKind.Sequential)]
    struct _BG_JOB_PROGRESS
    {
        public ulong BytesTotal;
        public ulong BytesTransferred;
        public uint FilesTotal;
        public uint FilesTransferred;
    }

    [StructLayout(LayoutKind.Sequential)]
    struct _BG_FILE_PROGRESS
    {
        public ulong BytesTotal;
        public ulong BytesTransferred;
        public int Completed;
    }

    /// <summary>
    /// The real interface has more methods, starting with AddFileSet, and COM maps calls by slot
    /// order, so these slots do not match it.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("2f4c8a1e-7d3b-4e59-a1c6-0b8e9d2f3a01")]
    interface IBackgroundCopyJob
    {
        void AddFile([MarshalAs(UnmanagedType.LPWStr)] string remoteUrl, [MarshalAs(UnmanagedType.LPWStr)] string localName);
        void GetId(out Guid pVal);
        void GetProgress(out _BG_JOB_PROGRESS pVal);
        void GetState(out BG_JOB_STATE pVal);
        void GetError([MarshalAs(UnmanagedType.Interface)] out IBackgroundCopyError ppError);
        void GetDisplayName([MarshalAs(UnmanagedType.LPWStr)] out string pVal);
        void SetPriority(BG_JOB_PRIORITY val);
        void GetPriority(out BG_JOB_PRIORITY pVal);
        void SetMinimumRetryDelay(uint seconds);
        void SetNoProgressTimeout(uint seconds);
        void Resume();
        void Cancel();
        void Complete();
        void TakeOwnership();
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("2f4c8a1e-7d3b-4e59-a1c6-0b8e9d2f3a02")]
    interface IEnumBackgroundCopyJobs
    {
        void Next(uint celt, [MarshalAs(UnmanagedType.Interface)] out IBackgroundCopyJob rgelt, out uint pceltFetched);
        void GetCount(out uint puCount);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("2f4c8a1e-7d3b-4e59-a1c6-0b8e9d2f3a03")]
    interface IBackgroundCopyManager
    {
        void CreateJob([MarshalAs(UnmanagedType.LPWStr)] string displayName, BG_JOB_TYPE type, out Guid pJobId, [MarshalAs(UnmanagedType.Interface)] out IBackgroundCopyJob ppJob);
        void EnumJobs(uint dwFlags, [MarshalAs(UnmanagedType.Interface)] out IEnumBackgroundCopyJobs ppEnum);
    }

    /// <summary>
    /// Unlike the real BITS manager class, whose class ID Windows registers, this ID names no
    /// registered class, so creating it fails.
    /// </summary>
    [ComImport, Guid("2f4c8a1e-7d3b-4e59-a1c6-0b8e9d2f3a04")]
    class BackgroundCopyManager
    {
    }
}
