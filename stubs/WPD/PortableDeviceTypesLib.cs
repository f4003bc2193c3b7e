// Stands in for the Windows Portable Devices types library (PortableDeviceTypesLib): collections of property
// values, keys and PROPVARIANTs. Values are held as real PROPVARIANTs (strings and GUIDs in CoTaskMem), so the
// program's PropVariant reads them as it reads the system's.
namespace PortableDeviceTypesLib
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using PortableDeviceApiLib;

    public class PortableDeviceValuesClass : IPortableDeviceValues
    {
        internal const ushort VT_EMPTY = 0, VT_I4 = 3, VT_DATE = 7, VT_BOOL = 11, VT_UNKNOWN = 13, VT_UI4 = 19, VT_UI8 = 21, VT_LPWSTR = 31, VT_CLSID = 72;

        private readonly List<_tagpropertykey> m_keys = new List<_tagpropertykey>();
        private readonly List<tag_inner_PROPVARIANT> m_values = new List<tag_inner_PROPVARIANT>();
        private readonly Dictionary<int, IPortableDevicePropVariantCollection> m_collections = new Dictionary<int, IPortableDevicePropVariantCollection>();

        internal static tag_inner_PROPVARIANT Make(ushort vt, long value)
        {
            tag_inner_PROPVARIANT pv = new tag_inner_PROPVARIANT();
            pv.vt = vt;
            pv.value = value;
            return pv;
        }

        internal static tag_inner_PROPVARIANT FromString(string s)
        {
            return Make(VT_LPWSTR, Marshal.StringToCoTaskMemUni(s).ToInt64());
        }

        internal static tag_inner_PROPVARIANT FromGuid(Guid g)
        {
            IntPtr p = Marshal.AllocCoTaskMem(16);
            Marshal.Copy(g.ToByteArray(), 0, p, 16);
            return Make(VT_CLSID, p.ToInt64());
        }

        internal static tag_inner_PROPVARIANT FromDate(DateTime d)
        {
            return Make(VT_DATE, BitConverter.DoubleToInt64Bits(d.ToOADate()));
        }

        internal static string ToStringValue(tag_inner_PROPVARIANT pv)
        {
            if (pv.vt != VT_LPWSTR) throw new InvalidCastException("Property is not a string");
            return Marshal.PtrToStringUni(new IntPtr(pv.value));
        }

        internal static Guid ToGuid(tag_inner_PROPVARIANT pv)
        {
            if (pv.vt != VT_CLSID) throw new InvalidCastException("Property is not a GUID");
            byte[] b = new byte[16];
            Marshal.Copy(new IntPtr(pv.value), b, 0, 16);
            return new Guid(b);
        }

        internal bool TryGet(_tagpropertykey key, out tag_inner_PROPVARIANT value)
        {
            int i = m_keys.IndexOf(key);
            value = i >= 0 ? m_values[i] : new tag_inner_PROPVARIANT();
            return i >= 0;
        }

        private tag_inner_PROPVARIANT Get(_tagpropertykey key)
        {
            tag_inner_PROPVARIANT value;
            if (!TryGet(key, out value)) throw new COMException("Element not found", unchecked((int)0x80070490));
            return value;
        }

        internal void Set(_tagpropertykey key, tag_inner_PROPVARIANT value)
        {
            int i = m_keys.IndexOf(key);
            if (i >= 0)
                m_values[i] = value;
            else
            {
                m_keys.Add(key);
                m_values.Add(value);
            }
        }

        public void GetCount(ref uint pcelt) { pcelt = (uint)m_keys.Count; }

        public void GetAt(uint index, ref _tagpropertykey pKey, ref tag_inner_PROPVARIANT pValue)
        {
            pKey = m_keys[(int)index];
            pValue = m_values[(int)index];
        }

        public void SetValue(ref _tagpropertykey key, ref tag_inner_PROPVARIANT pValue) { Set(key, pValue); }
        /// <summary>
        /// Hands back the stored PROPVARIANT itself, so a string or GUID value still points at
        /// memory this collection holds. The real class gives a copy that the caller must free with
        /// PropVariantClear, and freeing this one would leave the entry pointing at freed memory.
        /// </summary>
        public void GetValue(ref _tagpropertykey key, out tag_inner_PROPVARIANT pValue) { pValue = Get(key); }
        public void SetStringValue(ref _tagpropertykey key, string Value) { Set(key, FromString(Value)); }
        public void GetStringValue(ref _tagpropertykey key, out string pValue) { pValue = ToStringValue(Get(key)); }
        public void SetUnsignedIntegerValue(ref _tagpropertykey key, uint Value) { Set(key, Make(VT_UI4, Value)); }
        public void SetSignedIntegerValue(ref _tagpropertykey key, int Value) { Set(key, Make(VT_I4, (uint)Value)); }
        public void GetSignedIntegerValue(ref _tagpropertykey key, out int pValue) { pValue = (int)Get(key).value; }
        public void SetUnsignedLargeIntegerValue(ref _tagpropertykey key, ulong Value) { Set(key, Make(VT_UI8, (long)Value)); }
        public void GetUnsignedLargeIntegerValue(ref _tagpropertykey key, out ulong pValue) { pValue = (ulong)Get(key).value; }
        public void SetBoolValue(ref _tagpropertykey key, int Value) { Set(key, Make(VT_BOOL, Value != 0 ? 0xFFFF : 0)); }
        public void GetBoolValue(ref _tagpropertykey key, out int pValue) { pValue = (short)Get(key).value != 0 ? 1 : 0; }
        public void SetGuidValue(ref _tagpropertykey key, ref Guid Value) { Set(key, FromGuid(Value)); }
        public void GetGuidValue(ref _tagpropertykey key, out Guid pValue) { pValue = ToGuid(Get(key)); }

        public void SetIPortableDevicePropVariantCollectionValue(ref _tagpropertykey key, IPortableDevicePropVariantCollection pValue)
        {
            // The entry is stored as a VT_UNKNOWN with a zero pointer, and the collection is kept
            // aside, keyed by the entry's index. GetValue or GetAt therefore yields no usable
            // interface, while the real class puts the collection's pointer in the PROPVARIANT
            // itself.
            Set(key, Make(VT_UNKNOWN, 0));
            m_collections[m_keys.IndexOf(key)] = pValue;
        }

        public void GetIPortableDevicePropVariantCollectionValue(ref _tagpropertykey key, out IPortableDevicePropVariantCollection ppValue)
        {
            Get(key);
            IPortableDevicePropVariantCollection collection;
            if (!m_collections.TryGetValue(m_keys.IndexOf(key), out collection))
                throw new InvalidCastException("Property is not a collection");
            ppValue = collection;
        }
    }

    public class PortableDeviceKeyCollectionClass : IPortableDeviceKeyCollection
    {
        private readonly List<_tagpropertykey> m_keys = new List<_tagpropertykey>();

        public void GetCount(ref uint pcElems) { pcElems = (uint)m_keys.Count; }
        public void GetAt(uint dwIndex, ref _tagpropertykey pKey) { pKey = m_keys[(int)dwIndex]; }
        public void Add(ref _tagpropertykey key) { m_keys.Add(key); }
    }

    public class PortableDevicePropVariantCollectionClass : IPortableDevicePropVariantCollection
    {
        private readonly List<tag_inner_PROPVARIANT> m_values = new List<tag_inner_PROPVARIANT>();

        public void GetCount(ref uint pcElems) { pcElems = (uint)m_values.Count; }
        public void GetAt(uint dwIndex, ref tag_inner_PROPVARIANT pValue) { pValue = m_values[(int)dwIndex]; }
        public void Add(ref tag_inner_PROPVARIANT pValue) { m_values.Add(pValue); }
        public void Clear() { m_values.Clear(); }
    }
}
