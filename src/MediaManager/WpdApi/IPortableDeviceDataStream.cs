namespace MediaManager.WpdApi
{
 using System;
 using System.Runtime.CompilerServices;
 using System.Runtime.InteropServices;

 /// <summary>
 /// This is a lame duck object, honestly can't see 
 /// what that IPortableDeviceDataStream is good for 
 /// honestly! just using IStream
 /// </summary>
 [ComVisible(true)]
 [Guid("88e04db3-1012-4d64-9996-f703a950d3f4")]
 [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
 public interface IPortableDeviceDataStream : PortableDeviceApiLib.IStream
 {
  /// <summary>
  /// Returns the HRESULT as the int instead of throwing, so callers must check for a failure code
  /// themselves.
  /// </summary>
  [MethodImpl(MethodImplOptions.PreserveSig)]
  [return: MarshalAs(UnmanagedType.Error)]
  int GetObjectID([MarshalAs(UnmanagedType.LPWStr)] out string szObjectID);

  /// <summary>
  /// Also returns the raw HRESULT; a failed cancel raises no exception.
  /// </summary>
  [MethodImpl(MethodImplOptions.PreserveSig)]
  int Cancel();
 }
}
