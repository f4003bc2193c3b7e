/*
 * Declares the types through which managed code talks to the kernel's native metadata reader.
 * These are the tag ids, the picture kinds, the fixed-layout MetadataItem that carries one value,
 * and the COM interface IMetadataRead, which reads tags, thumbnails, embedded pictures and a smfmf
 * block.
 */
using System;
using System.Runtime.InteropServices;

namespace MediaManager.Interfaces
{
    /// <summary>
    /// Tag ids of the kernel's metadata reader and writer (PmmkKernel.OpenMetadataForRead,
    /// WriteMetadataForFile*).
    /// </summary>
    public enum MetadataEnum
    {
        /// <summary>
        /// Values run from 0 to 19 in declaration order and cross to native code as plain ints, so
        /// inserting or reordering members changes which tag is requested.
        /// </summary>
        Title,
        SubTitle,
        Artist,
        AlbumArtist,
        Album,
        Genre,
        Year,
        Track,
        Description,
        Rating,
        GracenoteFileID,
        GracenoteExtendedData,
        Bitrate,
        Duration,
        AudioStreams,
        VideoStreams,
        H264,
        FrameWidth,
        FrameHeight,
        FPS
    }

    /// <summary>
    /// Embedded picture kinds, numbered as the ID3v2 APIC picture types.
    /// </summary>
    public enum PictureTypeEnum
    {
        ePictOther = 0,
        ePictFrontCover = 3
    }

    /// <summary>
    /// One tag value as the kernel reads and writes it: text in textData (textCount characters),
    /// numbers in numericData or doubleData.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct MetadataItem
    {
        public const int MaxTextLength = 260;

        public MetadataEnum MetadataID;
        /// <summary>
        /// Marshalled inline as exactly MaxTextLength UTF-16 characters, which is why both setters
        /// always allocate a full-length array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxTextLength)]
        public char[] textData;
        public int textCount;
        public long numericData;
        public double doubleData;

        public void SetString(MetadataEnum id, string text)
        {
            MetadataID = id;
            textData = new char[MaxTextLength];
            text = text ?? string.Empty;
            // Text longer than 260 characters is cut off: a 300-character title gives textCount
            // 260. Null becomes an empty value with textCount 0.
            textCount = Math.Min(text.Length, MaxTextLength);
            text.CopyTo(0, textData, 0, textCount);
        }

        public void SetInt(MetadataEnum id, int value)
        {
            MetadataID = id;
            textData = new char[MaxTextLength];
            // Leaves doubleData as it was; only the text and numeric parts are reset.
            textCount = 0;
            numericData = value;
        }
    }

    /// <summary>
    /// The kernel's metadata reader object handed out by PmmkKernel.OpenMetadataForRead.
    /// </summary>
    [ComImport]
    [Guid("6C1D8F52-3B0E-4C5A-9E57-2A8E0F4B7D31")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMetadataRead
    {
        /// <summary>
        /// PreserveSig hands back the native return value directly, so no HRESULT is turned into an
        /// exception. The order of the methods fixes the COM vtable slots, so it must match the
        /// native interface.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Bool)]
        bool Read(MetadataEnum metadataID, ref MetadataItem item);

        [PreserveSig]
        void GetBestThumb(out int frameNumber, IntPtr pixels, int width, int height, out int pixelCount, [MarshalAs(UnmanagedType.Bool)] bool applyCheckersToAlpha);

        [PreserveSig]
        void GetThumbForIndex(int frameIndex, IntPtr pixels, int width, int height, out int pixelCount, [MarshalAs(UnmanagedType.Bool)] bool applyCheckersToAlpha);

        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Bool)]
        bool IsPictureAvailable(PictureTypeEnum pictureType, out int pictureSize);

        /// <summary>
        /// pictureSize is passed by reference, so the native side can both read the length given
        /// with pictureBuffer and write a value back.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Bool)]
        bool GetPicture(PictureTypeEnum pictureType, [MarshalAs(UnmanagedType.LPWStr)] string mimeType, [MarshalAs(UnmanagedType.LPWStr)] string description, ref int pictureSize, [MarshalAs(UnmanagedType.LPArray)] byte[] pictureBuffer);

        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Bool)]
        bool IsSmfmfAvailable(out int smfmfSize);

        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Bool)]
        bool GetSmfmf(ref int smfmfSize, [MarshalAs(UnmanagedType.LPArray)] byte[] smfmfBuffer);
    }
}
