/*
 * Mirrors the native PROPVARIANT so that property values can be passed to and read from the
 * portable device API. VARENUM names the variant type codes, and PropVariant lays out a 16-byte
 * struct with the type at offset 0 and every value field overlapping at offset 8, so only the
 * field matching the type is meaningful and writing one overwrites the others. The typed
 * properties set the type code together with the value, ToString picks the field by that code, and
 * InnerPropVariant converts to and from the interop library's own PROPVARIANT by copying raw
 * bytes.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Defines the standard variant types that are available in OLE Automation. The acceptable 
/// variant types for a property are defined by the PROPERTYKEY in the form of VT_TYPE.
/// </summary>
public enum VARENUM
{
  /// <summary>
  /// VT_EMPTY
  /// </summary>
  VT_EMPTY = 0,
  /// <summary>
  /// VT_NULL
  /// </summary>
  VT_NULL = 1,
  /// <summary>
  /// VT_I2
  /// </summary>
  VT_I2 = 2,
  /// <summary>
  /// VT_I4
  /// </summary>
  VT_I4 = 3,
  /// <summary>
  /// VT_R4
  /// </summary>
  VT_R4 = 4,
  /// <summary>
  /// VT_R5
  /// </summary>
  VT_R5 = 5,
  /// <summary>
  /// VT_CY
  /// </summary>
  VT_CY = 6,
  /// <summary>
  /// VT_DATE
  /// </summary>
  VT_DATE = 7,
  /// <summary>
  /// VT_BSTR
  /// </summary>
  VT_BSTR = 8,
  /// <summary>
  /// VT_DISPATCH
  /// </summary>
  VT_DISPATCH = 9,
  /// <summary>
  /// VT_ERROR
  /// </summary>
  VT_ERROR = 10,
  /// <summary>
  /// VT_BOOL
  /// </summary>
  VT_BOOL = 11,
  /// <summary>
  /// VT_VARIANT
  /// </summary>
  VT_VARIANT = 12,
  /// <summary>
  /// VT_UNKNOWN
  /// </summary>
  VT_UNKNOWN = 13,
  /// <summary>
  /// VT_DECIMAL
  /// </summary>
  VT_DECIMAL = 14,
  /// <summary>
  /// VT_I1
  /// </summary>
  VT_I1 = 16,
  /// <summary>
  /// VT_UI1
  /// </summary>
  VT_UI1 = 17,
  /// <summary>
  /// VT_UI2
  /// </summary>
  VT_UI2 = 18,
  /// <summary>
  /// VT_UI4
  /// </summary>
  VT_UI4 = 19,
  /// <summary>
  /// VT_I8
  /// </summary>
  VT_I8 = 20,
  /// <summary>
  /// VT_UI8
  /// </summary>
  VT_UI8 = 21,
  /// <summary>
  /// VT_INT
  /// </summary>
  VT_INT = 22,
  /// <summary>
  /// VT_UINT
  /// </summary>
  VT_UINT = 23,
  /// <summary>
  /// VT_LPSTR
  /// </summary>
  VT_LPSTR = 30,
  /// <summary>
  /// VT_LPWSTR
  /// </summary>
  VT_LPWSTR = 31,
  /// <summary>
  /// VT_FILETIME
  /// </summary>
  VT_FILETIME = 64,
  /// <summary>
  /// VT_CLSID
  /// </summary>
  VT_CLSID = 72
}

namespace MediaManager.WpdApi
{
  /// <summary>
  /// Represents a PROPVARIANT structure (MSDN actually says its a struction, but I'm sure its a union) 
  /// </summary>
  [StructLayout(LayoutKind.Explicit, Size = 16)]
  public struct PropVariant
  {
    /// <summary>
    /// Variant type. Specifies union type
    /// </summary>
    [FieldOffset(0)]
    public short variantType;

    /// <summary>
    /// Pointer value, could be a pointer to string, guid, stream 
    /// </summary>
    [FieldOffset(8)]
    public IntPtr pointerValue;

    /// <summary>
    /// One byte values
    /// </summary>
    [FieldOffset(8)]
    public Byte byteValue;

    /// <summary>
    /// Short values
    /// </summary>
    [FieldOffset(8)]
    public short shortValue;

    /// <summary>
    /// Integer values
    /// </summary>
    [FieldOffset(8)]
    public int intValue;

    /// <summary>
    /// Long values
    /// </summary>
    [FieldOffset(8)]
    public long longValue;

    /// <summary>
    /// Unsigned Short value
    /// </summary>
    [FieldOffset(8)]
    public ushort ushortValue;

    /// <summary>
    /// Unsigned integer value
    /// </summary>
    [FieldOffset(8)]
    public uint uintValue;

    /// <summary>
    /// Unsigned long value
    /// </summary>
    [FieldOffset(8)]
    public ulong ulongValue;

    /// <summary>
    /// Stores the value representing date, It is n oumber of days
    /// from 1/1/1900
    /// </summary>
    [FieldOffset(8)]
    public double dateValue;

    /// <summary>
    /// VARIANT_BOOL  value, so nonzero means true, 0 means false 
    /// </summary>
    [FieldOffset(8)]
    public short boolValue;

    /// <summary>
    /// Represents variant type as varenum
    /// </summary>
    public VARENUM VariantType
    {
      get
      {
        // Codes that are not VARENUM members still cast without error and fall to the default
        // branch of ToString.
        return (VARENUM)variantType;
      }

      set
      {
        this.variantType = (short)value;
      }
    }
    /// <summary>
    /// Represents this PropVariant as DateTime
    /// </summary>
    public DateTime Date
    {
      get
      {
        // Note, when PortableDeviceApi sets dates that are "null" dates, they are
        // initilize to a double of zero. So, when we convert from ole automation date 
        // we get 1/1/1900. For these cases, well set the datetime to DateTime.MinValue
        DateTime result = DateTime.FromOADate(this.dateValue);

        // A zero dateValue converts to 30 December 1899, whose year is below 1900, so it comes
        // back as DateTime.MinValue, as does any other date before 1900.
        if (result.Year < 1900)
        {
          result = DateTime.MinValue;
        }

        return result;
      }

      set
      {
        // Setting a date also sets the type to VT_DATE, so ToString reads it back through Date.
        this.VariantType = VARENUM.VT_DATE;
        this.dateValue = value.ToOADate();
      }
    }
    /// <summary>
    /// Represents this PropVariant as bool
    /// </summary>
    public bool Bool
    {
      get
      {
        // Any nonzero value reads as true, and the setter stores 1 for true and 0 for false.
        return Convert.ToBoolean(this.boolValue);
      }

      set
      {
        this.VariantType = VARENUM.VT_BOOL;
        this.boolValue = Convert.ToInt16(value);
      }
    }
    /// <summary>
    /// Represents this PropVariant as string
    /// </summary>
    public string String
    {
      get
      {
        // Reads a null-terminated UTF-16 string from pointerValue; a zero pointer gives null.
        return Marshal.PtrToStringUni(this.pointerValue);
      }

      set
      {
        this.VariantType = VARENUM.VT_LPWSTR;
        // The string is copied into COM task memory and the struct keeps only the pointer, so
        // every copy of this struct shares that same block.
        this.pointerValue = Marshal.StringToCoTaskMemUni(value);
      }
    }
    /// <summary>
    /// Represents this PropVariant as guid
    /// </summary>
    public Guid Guid
    {
      get
      {
        return (Guid)Marshal.PtrToStructure(this.pointerValue, typeof(Guid));
      }

      set
      {
        this.VariantType = VARENUM.VT_CLSID;
        // The GUID is copied into a newly allocated COM task memory block the size of a Guid, and
        // the variant keeps only the pointer to it.
        this.pointerValue = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Guid)));
        Marshal.StructureToPtr(value, this.pointerValue, true);
      }
    }
    /// <summary>
    /// Represents this PropVariant as string
    /// </summary>
    public string ToString()
    {
      // The value field is chosen by the type code, and each branch reads only as many bytes at
      // offset 8 as its type holds; unknown types print the pointer field in hexadecimal.
      switch (this.VariantType)
      {
        case VARENUM.VT_DATE:
          {
            DateTime result = this.Date;
            return result.ToString();
          }

        case VARENUM.VT_LPWSTR:
          {
            return this.String;
          }

        case VARENUM.VT_I2:
          {
            return this.shortValue.ToString();
          }

        case VARENUM.VT_I4:
        case VARENUM.VT_INT:
          {
            return this.intValue.ToString();
          }

        case VARENUM.VT_BOOL:
          {
            return this.Bool.ToString();
          }

        case VARENUM.VT_I1:
          {
            return this.byteValue.ToString();
          }

        case VARENUM.VT_I8:
          {
            return this.longValue.ToString();
          }

        case VARENUM.VT_UI2:
          {
            return this.ushortValue.ToString();
          }

        case VARENUM.VT_UI4:
          {
            return this.uintValue.ToString();
          }

        case VARENUM.VT_UI8:
          {
            return this.ulongValue.ToString();
          }

        case VARENUM.VT_CLSID:
          {
            return this.Guid.ToString();
          }

        default:
          {
            return this.pointerValue.ToString("x");
          }
      }
    }

    public PortableDeviceApiLib.tag_inner_PROPVARIANT InnerPropVariant
    {
      get
      {
        // The struct is written to a temporary unmanaged buffer of its own size and read back as
        // the interop type, a bitwise reinterpretation, and the buffer is freed before returning.
        IntPtr pPropVariant = Marshal.AllocHGlobal(Marshal.SizeOf(this));
        Marshal.StructureToPtr(this, pPropVariant, false);

        // Only the pointer is copied, so a string or GUID it points to is shared between both
        // structs, not duplicated.
        PortableDeviceApiLib.tag_inner_PROPVARIANT result = (PortableDeviceApiLib.tag_inner_PROPVARIANT)Marshal.PtrToStructure(pPropVariant, typeof(PortableDeviceApiLib.tag_inner_PROPVARIANT));
        Marshal.FreeHGlobal(pPropVariant);
        return result;
      }

      set
      {
        IntPtr pPropVariant = Marshal.AllocHGlobal(Marshal.SizeOf(value));
        Marshal.StructureToPtr(value, pPropVariant, false);
        // Assigning to this replaces the whole struct, type and value together, with the bytes of
        // the incoming value.
        this = (PropVariant)Marshal.PtrToStructure(pPropVariant, typeof(PropVariant));
        Marshal.FreeHGlobal(pPropVariant);
      }
    }
  }
}
