/*
 * Declares the interop types for the Windows Background Intelligent Transfer Service: its job
 * enums and two COM interfaces. One interface reports a transferred file's names and progress, and
 * the other reports a failed job's error details. The interfaces are imported with fixed GUIDs and
 * an IUnknown layout, so the runtime calls each native method by its slot position. Failing
 * HRESULTs from the void methods surface as exceptions.
 */
using System;
using System.Runtime.InteropServices;
using MediaManager;

namespace MediaManager
{
    /// <summary>
    /// Members take the implicit values 0 to 3 in order, and the native side reads these integers,
    /// so reordering or inserting a member changes what is sent.
    /// </summary>
    enum BG_JOB_PRIORITY
    {
        BG_JOB_PRIORITY_FOREGROUND,
        BG_JOB_PRIORITY_HIGH,
        BG_JOB_PRIORITY_NORMAL,
        BG_JOB_PRIORITY_LOW
    }

    enum BG_JOB_PROXY_USAGE
    {
        BG_JOB_PROXY_USAGE_PRECONFIG,
        BG_JOB_PROXY_USAGE_NO_PROXY,
        BG_JOB_PROXY_USAGE_OVERRIDE
    }

    enum BG_JOB_TYPE
    {
        BG_JOB_TYPE_DOWNLOAD
    }

    enum BG_ERROR_CONTEXT
    {
        BG_ERROR_CONTEXT_NONE,
        BG_ERROR_CONTEXT_UNKNOWN,
        BG_ERROR_CONTEXT_GENERAL_QUEUE_MANAGER,
        BG_ERROR_CONTEXT_QUEUE_MANAGER_NOTIFICATION,
        BG_ERROR_CONTEXT_LOCAL_FILE,
        BG_ERROR_CONTEXT_REMOTE_FILE,
        BG_ERROR_CONTEXT_GENERAL_TRANSPORT
    }

    /// <summary>
    /// Method order here is the vtable order, so adding, removing or reordering declarations moves
    /// every later call onto the wrong native slot.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("01B7BD23-FB88-4A77-8490-5891D3E4653A")]
    interface IBackgroundCopyFile
    {
        void GetRemoteName([MarshalAs(UnmanagedType.LPWStr)] out string pVal);

        void GetLocalName([MarshalAs(UnmanagedType.LPWStr)] out string pVal);

        void GetProgress(out _BG_FILE_PROGRESS pVal);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("19C613A0-FCB8-4F28-81AE-897C3D078F81")]
    interface IBackgroundCopyError
    {
        /// <summary>
        /// UnmanagedType.Error marshals the code as an HRESULT into a plain int, so a failing code
        /// in pCode comes back as data instead of being thrown.
        /// </summary>
        void GetError(out BG_ERROR_CONTEXT pContext, [MarshalAs(UnmanagedType.Error)] out int pCode);
        //OUTPUT BG_ERROR_CONTEXT *pContext,
        //OUTPUT HRESULT *pCode

        void GetFile([MarshalAs(UnmanagedType.Interface)] out IBackgroundCopyFile pVal);
        //OUTPUT IBackgroundCopyFile **ppFile

        void GetErrorDescription(uint LanguageId, [MarshalAs(UnmanagedType.LPWStr)] out string pErrorDescription);
        //DWORD LanguageId,  OUTPUT LPWSTR *pErrorDescription

        void GetErrorContextDescription(uint LanguageId, [MarshalAs(UnmanagedType.LPWStr)] out string pContextDescription);
        //DWORD LanguageId,  OUTPUT LPWSTR *pContextDescription

        void GetProtocol([MarshalAs(UnmanagedType.LPWStr)] out string pProtocol);
        //OUTPUT LPWSTR *pProtocol
    }
}
