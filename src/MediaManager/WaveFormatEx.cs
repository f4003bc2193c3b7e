/*
 * Holds audio format fields in a class that can be marshalled to unmanaged code, defaulting to
 * format tag 1 and one channel.
 */
using System;
using System.Runtime.InteropServices;

namespace MediaManager
{
    /// <summary>
    /// Pack = 1 keeps the declared order with no padding, so the marshalled size is 2+2+4+4+2+2+2 =
    /// 18 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class WaveFormatEx
    {
        /// <summary>
        /// pcm = 1
        /// </summary>
        public UInt16 wFormatTag = 1;
        public UInt16 nChannels = 1;
        public UInt32 nSamplesPerSec;
        public UInt32 nAvgBytesPerSec;
        public UInt16 nBlockAlign;
        public UInt16 wBitsPerSample;
        public UInt16 cbSize;
    }
}
