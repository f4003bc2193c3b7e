// Stands in for the Windows Portable Devices type library (PortableDeviceApiLib): the interfaces, structs and
// classes the program calls, as plain managed types. PortableDeviceManagerClass lists the one device that the
// setting MM_WPD_DEVICE names (a folder on this machine), and PortableDeviceClass opens it (WpdFolderDevice).
namespace PortableDeviceApiLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _tagpropertykey
    {
        public Guid fmtid;
        public uint pid;
    }

    /// <summary>
    /// A PROPVARIANT: the type at 0, the value or a CoTaskMem pointer to it at 8.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    public struct tag_inner_PROPVARIANT
    {
        [FieldOffset(0)] public ushort vt;
        [FieldOffset(2)] public byte wReserved1;
        [FieldOffset(3)] public byte wReserved2;
        [FieldOffset(4)] public uint wReserved3;
        [FieldOffset(8)] public long value;
    }

    public interface IStream
    {
        void RemoteRead(byte[] pv, uint cb, out uint pcbRead);
        void RemoteWrite(byte[] pv, uint cb, ref uint pcbWritten);
        void Commit(uint grfCommitFlags);
        void Revert();
    }

    public interface IPortableDeviceValues
    {
        void GetCount(ref uint pcelt);
        void GetAt(uint index, ref _tagpropertykey pKey, ref tag_inner_PROPVARIANT pValue);
        void SetValue(ref _tagpropertykey key, ref tag_inner_PROPVARIANT pValue);
        void GetValue(ref _tagpropertykey key, out tag_inner_PROPVARIANT pValue);
        void SetStringValue(ref _tagpropertykey key, string Value);
        void GetStringValue(ref _tagpropertykey key, out string pValue);
        void SetUnsignedIntegerValue(ref _tagpropertykey key, uint Value);
        void SetSignedIntegerValue(ref _tagpropertykey key, int Value);
        void GetSignedIntegerValue(ref _tagpropertykey key, out int pValue);
        void SetUnsignedLargeIntegerValue(ref _tagpropertykey key, ulong Value);
        void GetUnsignedLargeIntegerValue(ref _tagpropertykey key, out ulong pValue);
        void SetBoolValue(ref _tagpropertykey key, int Value);
        void GetBoolValue(ref _tagpropertykey key, out int pValue);
        void SetGuidValue(ref _tagpropertykey key, ref Guid Value);
        void GetGuidValue(ref _tagpropertykey key, out Guid pValue);
        void SetIPortableDevicePropVariantCollectionValue(ref _tagpropertykey key, IPortableDevicePropVariantCollection pValue);
        void GetIPortableDevicePropVariantCollectionValue(ref _tagpropertykey key, out IPortableDevicePropVariantCollection ppValue);
    }

    public interface IPortableDeviceKeyCollection
    {
        void GetCount(ref uint pcElems);
        void GetAt(uint dwIndex, ref _tagpropertykey pKey);
        void Add(ref _tagpropertykey key);
    }

    public interface IPortableDevicePropVariantCollection
    {
        void GetCount(ref uint pcElems);
        void GetAt(uint dwIndex, ref tag_inner_PROPVARIANT pValue);
        void Add(ref tag_inner_PROPVARIANT pValue);
        void Clear();
    }

    public interface IEnumPortableDeviceObjectIDs
    {
        void Next(uint cObjects, out string pObjIDs, ref uint pcFetched);
    }

    public interface IPortableDeviceProperties
    {
        void GetSupportedProperties(string pszObjectID, out IPortableDeviceKeyCollection ppKeys);
        void GetPropertyAttributes(string pszObjectID, ref _tagpropertykey key, out IPortableDeviceValues ppAttributes);
        void GetValues(string pszObjectID, IPortableDeviceKeyCollection pKeys, out IPortableDeviceValues ppValues);
        void SetValues(string pszObjectID, IPortableDeviceValues pValues, out IPortableDeviceValues ppResults);
    }

    public interface IPortableDeviceResources
    {
        void GetSupportedResources(string pszObjectID, out IPortableDeviceKeyCollection ppKeys);
        void GetStream(string pszObjectID, ref _tagpropertykey key, uint dwMode, ref uint pdwOptimalBufferSize, out IStream ppStream);
        void CreateResource(IPortableDeviceValues pResourceAttributes, out IStream ppData, ref uint pdwOptimalWriteBufferSize, ref string ppszCookie);
    }

    public interface IPortableDeviceContent
    {
        void EnumObjects(uint dwFlags, string pszParentObjectID, IPortableDeviceValues pFilter, out IEnumPortableDeviceObjectIDs ppEnum);
        void Properties(out IPortableDeviceProperties ppProperties);
        void Transfer(out IPortableDeviceResources ppResources);
        void CreateObjectWithPropertiesOnly(IPortableDeviceValues pValues, ref string ppszObjectID);
        void CreateObjectWithPropertiesAndData(IPortableDeviceValues pValues, out IStream ppData, ref uint pdwOptimalWriteBufferSize, ref string ppszCookie);
        void Delete(uint dwOptions, IPortableDevicePropVariantCollection pObjectIDs, ref IPortableDevicePropVariantCollection ppResults);
        void Move(IPortableDevicePropVariantCollection pObjectIDs, string pszDestinationFolderObjectID, ref IPortableDevicePropVariantCollection ppResults);
    }

    public interface IPortableDeviceEventCallback
    {
        void OnEvent(IPortableDeviceValues pEventParameters);
    }

    public interface IPortableDeviceManager
    {
        void GetDevices(string[] pPnPDeviceIDs, ref uint pcPnPDeviceIDs);
        void GetDeviceFriendlyName(string pszPnPDeviceID, ushort[] pDeviceFriendlyName, ref uint pcchDeviceFriendlyName);
    }

    public class PortableDeviceManagerClass : IPortableDeviceManager
    {
        /// <summary>
        /// Fills the ids of the devices (at most the count given) and sets the count; null ids asks for the count.
        /// </summary>
        public void GetDevices(string[] pPnPDeviceIDs, ref uint pcPnPDeviceIDs)
        {
            string id = WpdFolderDevice.DeviceID;
            uint count = id == null ? 0u : 1u;
            if (pPnPDeviceIDs != null && pcPnPDeviceIDs > 0 && count > 0)
                pPnPDeviceIDs[0] = id;
            pcPnPDeviceIDs = count;
        }

        public void GetDeviceFriendlyName(string pszPnPDeviceID, ushort[] pDeviceFriendlyName, ref uint pcchDeviceFriendlyName)
        {
            if (pszPnPDeviceID != WpdFolderDevice.DeviceID || pszPnPDeviceID == null)
                throw new COMException("No such device", unchecked((int)0x80070002));
            string name = WpdFolderDevice.FriendlyName + "\0";
            if (pDeviceFriendlyName != null)
                for (int i = 0; i < name.Length && i < pDeviceFriendlyName.Length; i++)
                    pDeviceFriendlyName[i] = name[i];
            pcchDeviceFriendlyName = (uint)name.Length;
        }
    }

    public class PortableDeviceClass
    {
        private WpdFolderDevice m_device;

        /// <summary>
        /// pClientInfo is ignored here, while the real Open passes it on to identify the client.
        /// Opening again replaces the device without error, while the real Open fails when the
        /// device is already open.
        /// </summary>
        public void Open(string pszPnPDeviceID, IPortableDeviceValues pClientInfo)
        {
            if (pszPnPDeviceID == null || pszPnPDeviceID != WpdFolderDevice.DeviceID)
                throw new COMException("No such device", unchecked((int)0x80070002));
            m_device = new WpdFolderDevice(WpdFolderDevice.Folder);
        }

        public void Close()
        {
            m_device = null;
        }

        public void Content(out IPortableDeviceContent ppContent)
        {
            if (m_device == null) throw new COMException("Device is not open", unchecked((int)0x8007001F));
            ppContent = m_device;
        }

        /// <summary>
        /// The folder device raises no events; the cookie only pairs Advise with Unadvise.
        /// </summary>
        public void Advise(uint dwFlags, IPortableDeviceEventCallback pCallback, IPortableDeviceValues pParameters, out string ppszCookie)
        {
            ppszCookie = Guid.NewGuid().ToString();
        }

        public void Unadvise(string pszCookie)
        {
        }
    }
}
