/*
 * COM interface that reads a DVD disc identifier and its parental level.
 */
using System;
using System.Runtime.InteropServices;

namespace MediaManager.DirectShow.DVD
{
    [ComImport, ComVisible(true), Guid("86303d6d-1c4a-4087-ab42-f711167048ef")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDvdState
    {
        /// <summary>
        /// PreserveSig hands back the raw HRESULT instead of throwing on failure.
        /// </summary>
        [PreserveSig]
        int GetDiscID(
            out long pullUniqueID
            );

        [PreserveSig]
        int GetParentalLevel(
            out int pulParentalLevel
            );
    }
}
