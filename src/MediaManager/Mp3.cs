using System;
using System.Runtime.InteropServices;
using static Sony.MediaSoftware.Audio.Wave;
using MediaManager.Interfaces;

namespace MediaManager
{
	/// <summary>
	/// Static P/Invoke entry points and the classes marshalled to them. Encoder calls go to
	/// mp3enc.dll and take the uint handle that EncOpen returns. Decoder calls go to mp3dec.dll and
	/// take a Dec2Context instead. Each DLL is resolved by name on its first call, so a missing DLL
	/// raises DllNotFoundException there and not when this class loads. The layouts are classes, so
	/// fields can carry initializers such as cbSize, and an LPStruct parameter passes a pointer to
	/// the object's fields.
	/// </summary>
	internal class Mp3
	{
		#region DLL Imports (code is based on about [C++/CLI Simple Sample for the BladeEnc.dll wrapper])
		/// <summary>
		/// Open the library for encoding.
		/// </summary>
		/// <remarks>
		///	This method has default parameters, configurable by the EncConfiguration object.It sets the given sample rate,
		/// number of channels and quality mode and obtains an appropriate encoder handle. This method also checks the
		/// availability of the required resurrces that are necessary for encoding. If any of these checks fails,
		/// an error value is returned. This method must be called before any other methods.
		/// </remarks>
		/// <param name="sampleRate">Sample rate of the input data.</param>
		/// <param name="numChannels">Number of channel in the input data. BladeEnc is capable of encoding only one or two channel data.</param>
		/// <param name="qualityMode">Quality setting.</param>
		/// <returns>ok - success. Return value is a DWORD representing the encoder handle, or one of the following error messages:
		///  0 ENC_OK 
		///  1 ENC_INVALIDHANDLE 
		///  2 ENC_INVALIDSETTING 
		///  3 ENC_NALLOCFAILED 
		///  4 ENC_NOTSUPPORTED 
		///  5 ENC_ANCDATATRUNCATED 
		///  6 ENC_BUFFERTOSMALL 
		///  7 ENC_CONSUMERROR 
		/// </returns>
		[DllImport( "mp3enc.dll", EntryPoint = "mp3EncDllOpen" )]
		public static extern uint EncOpen(uint sampleRate, uint numChannels, EEncQuality qualityMode); 
		

		/// <summary>
		/// Close the library for encoding.
		/// </summary>
		/// <remarks>
		/// Frees all allocated resources.
		/// </remarks>
		/// <param name="hEncoder">Encoder handle returned by VbrLimitOpen. </param>
		/// <returns>0 if successful, 1 in case of a failure.</returns>
		[DllImport( "mp3enc.dll", EntryPoint = "mp3EncDllClose" )]
		public static extern int EncClose(uint hEncoder);

		/// <summary>
		/// Encode one block of PCM input data. 
		/// </summary>
		/// <remarks>
		/// Encodes the PCM input data to MP3 output data.
		/// </remarks>
		/// <param name="hEncoder">Encoder handle returned by VbrLimitOpen. </param>
		/// <param name="inputBuffer">Input data.</param>
		/// <param name="bytesInput">Bytes of data.</param>
		/// <param name="bytesConsumed">Count of bytes consumed by encoder.</param>
		/// <param name="outputBuffer">Output data.</param>
		/// <param name="bufferSize">Bytes of output buffer.</param>
		/// <param name="ancBytes">Ancilliary data . </param>
		/// <param name="numAncBytes">Ancilliary data bytes.</param>
		/// <returns>0 if successful, 1 in case of a failure.</returns>
		[DllImport("mp3enc.dll", EntryPoint = "mp3EncDllEncode")]
		public static extern int EncEncode(uint hEncoder, 
			[ In, Out ] Byte[] inputBuffer, uint bytesInput,
			ref uint bytesConsumed, 
			[ In, Out ] Byte[] outputBuffer, uint bufferSize,
			[ In, Out ] Byte[] ancBytes, ref uint numAncBytes);

		/// <summary>
		/// Return a list of suported formats (sample/bitrate combinations)
		/// </summary>
		/// <remarks>
		/// Returns a list of all supported formats in the currently active (selectable) channel mode,
		/// that are supported with the selected psychoacoustic and bitstream configuration.
		/// </remarks>
		/// <param name="hEncoder">Encoder handle returned by VbrLimitOpen.</param>
		/// <returns>0 if successful, 1 in case of a failure.</returns>
		[DllImport("mp3enc.dll", EntryPoint = "mp3EncDllGetSupportedFormatList")]
		[ return: MarshalAs( UnmanagedType.LPStruct ) ]
		public static extern EncOutputFormatList EncGetSupportedFormatList(uint hEncoder);


		/// <summary>
		/// Set the output format for the output MP3 stream. It sets the Sample rate and bitrate used
		/// for the encoded stream and the output channel mode for the BladeEnc.dll.
		/// </summary>
		/// <remarks>The format specifies the sample rate (must be same as input sample rate), default
		/// is lower sample rate as input sample rate (half or quarter), bitrate (ranges from 8 kbit/s
		/// up to 320 kbit/s), and output channel mode (mono or stereo)</remarks>
		/// <param name="hEncoder">Encoder handle returned by VbrLimitOpen.</param>
		/// <param name="format">Format</param>
		/// <returns>0 if successful, 1 in case of a failure.</returns>
		[DllImport("mp3enc.dll", EntryPoint = "mp3EncDllSetOutputFormat")]
		public static extern int EncSetOutputFormat(uint hEncoder, 
			[ In, MarshalAs( UnmanagedType.LPStruct ) ] EncOutputFormat format);

		/// <summary>
		/// Return a structure which holds the current encoder configuration, which can be
		/// used to modify and set this configuration.
		/// </summary>
		/// <remarks>
		/// It will return a complete configuration structure.
		/// </remarks>
		/// <param name="hEncoder">Encoder handle returned by VbrLimitOpen.</param>
		/// <returns>0 if successful, 1 in case of a failure.</returns>
		[DllImport("mp3enc.dll", EntryPoint = "mp3EncDllGetCurrentConfiguration")]
		[ return: MarshalAs( UnmanagedType.LPStruct ) ]
		public static extern EncConfiguration EncGetCurrentConfiguration(uint hEncoder);

		/// <summary>
		/// Change the complete encoder configuration 
		/// </summary>
		/// <remarks>
		/// It will make all the necessary internal adjustments according to the
		/// new configuration. After this call you will most likely have to retrieve a new supported format list as it
		/// might change from the last one.
		/// </remarks>
		/// <param name="hEncoder">Encoder handle returned by VbrLimitOpen.</param>
		/// <param name="config">Encoder configuration</param>
		/// <returns>0 if successful, 1 in case of a failure.</returns>
		[DllImport("mp3enc.dll", EntryPoint = "mp3EncDllSetConfiguration")]
		public static extern int EncSetConfiguration(uint hEncoder, 
			[ In, MarshalAs( UnmanagedType.LPStruct ) ] EncConfiguration config);

		/// <summary>
		/// Retrieve the VBR index table in VBR mode.
		/// </summary>
		/// <remarks>
		/// This index table is needed if variable bit rate (VBR) is selected to build a valid VBR header.If you call EncGetVBRIndextable
		/// in non-VBR mode the contents of the buffer will not be changed.It is recommended that you call EncGetVBRIndextable after the
		/// complete stream has been encoded (after the last EncEncodeBlock call) and before the encoding is finished (EncClose).
		/// </remarks>
		/// <param name="hEncoder">Encoder handle returned by VbrLimitOpen.</param>
		/// <param name="outputBuffer">Output data.</param>
		/// <param name="bufferSize">Bytes of output buffer.</param>
		/// <returns>0 if successful, 1 in case of a failure.</returns>
		[DllImport("mp3enc.dll", EntryPoint = "mp3EncDllGetVBRIndexTable")]
		public static extern int EncGetVBRIndexTable(uint hEncoder, 
			[ In, Out ] Byte[] outputBuffer, uint bufferSize);

		///<summary>
		///Retrieve the currently active output format.
		///</summary>
		///<remarks>
		///This should be the one that has just been set via EncSetOutputFormat unless you have changed the
		///configuration in the meantime.
		///</remarks>
		///<param name="hEncoder">Encoder handle returned by VbrLimitOpen.</param>
		///<returns>0 if successful, 1 in case of a failure.</returns>
		[DllImport("mp3enc.dll", EntryPoint = "mp3EncDllGetFormat")]
		[ return: MarshalAs( UnmanagedType.LPStruct ) ]
		public static extern EncOutputFormat EncGetFormat(uint hEncoder);

		/// <summary>
		/// Return the version number of the DLL.
		/// </summary>
		/// <remarks>
		/// The version number is a combination of three numbers - the developer version, the major version and
		/// the minor version.It has the following format on 32 bit machines:develper version (8 bit) –major version (8 bit) – developer version (16 bit).
		/// </remarks>
		[DllImport("mp3dec.dll", EntryPoint = "mp3dec2GetVersion")]
		public static extern uint Dec2GetVersion();	

		/// <summary>
		/// Only a pointer to pBuffer reaches native code, so cbSize must not exceed pBuffer.Length.
		/// Because pwf is marked In, Out, whatever the native side writes is copied back into the
		/// same object the caller passed.
		/// </summary>
		[DllImport( "mp3dec.dll", EntryPoint = "mp3dec2ScanBufferFormat" )]
		public static extern int	Dec2ScanBufferFormat( byte[] pBuffer, int cbSize, 
			[ In, Out, MarshalAs( UnmanagedType.LPStruct ) ] MpegLayer3WaveFormat pwf, int fForceBlocksize );

		/// <summary>
		/// Context and both Dec2Data objects are In, Out, so the native side can update their
		/// fields and the caller sees the changes after the call.
		/// </summary>
		[DllImport( "mp3dec.dll", EntryPoint = "mp3dec2BufferSize" )]
		public static extern int	Dec2BufferSize( 
			[ In, Out, MarshalAs( UnmanagedType.LPStruct) ] Dec2Context lpContext,
			[ In, Out, MarshalAs( UnmanagedType.LPStruct) ] Dec2Data lpSrc,
			[ In, Out, MarshalAs( UnmanagedType.LPStruct) ] Dec2Data lpDst, int fSrcBufferGiven );

		/// <summary>
		/// The Dec2Context given here is the one Dec2Convert, Dec2Reset and Dec2Close expect later,
		/// so keep that same object alive until Dec2Close.
		/// </summary>
		[DllImport( "mp3dec.dll", EntryPoint = "mp3dec2Open" )]
		public static extern int	Dec2Open( [ In, Out, MarshalAs( UnmanagedType.LPStruct) ] Dec2Context lpContext, int fQuery );

		[DllImport( "mp3dec.dll", EntryPoint = "mp3dec2Close" )]
		public static extern int	Dec2Close( [ In, Out, MarshalAs( UnmanagedType.LPStruct) ] Dec2Context lpContext );

		/// <summary>
		/// Only the Dec2Data fields are marshalled, not the memory buf points to. That memory must
		/// stay allocated and must not move until the call returns.
		/// </summary>
		[DllImport( "mp3dec.dll", EntryPoint = "mp3dec2Convert" )]
		public static extern int	Dec2Convert( [ In, Out, MarshalAs( UnmanagedType.LPStruct) ] Dec2Context lpContext,
			[ In, Out, MarshalAs( UnmanagedType.LPStruct) ] Dec2Data lpSrc,
			[ In, Out, MarshalAs( UnmanagedType.LPStruct) ] Dec2Data lpDst );

		[DllImport( "mp3dec.dll", EntryPoint = "mp3dec2Reset" )]
		public static extern int	Dec2Reset( [ In, Out, MarshalAs( UnmanagedType.LPStruct) ] Dec2Context lpContext );
		#endregion

		#region EncOutputFormat 
		/// <summary>
		/// Output format.
		/// </summary>
		[StructLayout( LayoutKind.Sequential, Pack = 8 )]
		public class EncOutputFormat
		{
			/// <summary>
			/// Sample rate of the output format.
			/// </summary>
			public uint sampleRate;

			/// <summary>
			/// Number of channels of the output format.
			/// </summary>
			public uint numChannels;

			/// <summary>
			/// Bit rate of the output format.
			/// </summary>
			public uint bitRate = 128000;
		}
		#endregion

		#region EncOutputFormatList
		/// <summary>
		/// Holds a list of supported output formats.
		/// </summary>
		[StructLayout( LayoutKind.Sequential, Pack = 8 )]
		public class EncOutputFormatList
		{
			/// <summary>
			/// Number of output formats in the list.
			/// </summary>
			public uint numEntries;

			/// <summary>
			/// Array held by the list.
			/// </summary>
			public EncOutputFormat[] format;
		}
		#endregion


		/// <summary>
		/// These enums are marshalled as 4-byte ints by their position. Short is 0 and Float is 1,
		/// so reordering the members changes what the native side reads.
		/// </summary>
		public enum EEncInputFormat
		{
			Short, /* 16 bit signed short range -32768..+32767 */
			Float  /* float range -1..+1 */
		}

		/// <summary>
		/// MP3ANCRAW is 0 and MP3ANCFHG is 1 by position. Inserting a member shifts the value sent
		/// in EncAncillary.ancMode.
		/// </summary>
		public enum EEncAncMode
		{
			MP3ANCRAW, /* unchanged output of mp3 stream */ 
				MP3ANCFHG  /* Fraunhofer VBR header with all available information */ 
		}

/// <summary>
/// Ancillary data. Normally them are filled by the encoder and can be used to save information in the ancillary data
/// section of the MPEG stream. This MPEG ancillary information section is 65 bytes long. The Pro-Radio Edition supports two
/// modes: Raw or Fraunhofer VBR header. The RAW mode allows user-specified data to be filled in MPEG ancillary data.
/// It should be used by encoder plug-ins who want to insert other information, such as a Xing VBR header.
/// The Fraunhofer VBR header uses the Fraunhofer proprietary information in the ancillary data section of an MPEG file.
/// By default it fills with the VBR index table. 
/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=8)]
		public class EncAncillary
		{
			/// <summary>
			/// Ancillary data mode. 
			/// </summary>
			public EEncAncMode ancMode;

			/// <summary>
			/// Maximum filling rate in bytes per second. This value can be betwwen 43 and 2679 bytes per second, where a
			/// 128 kbit/s MPEG file has 1072 ancillary bytes per second.
			/// </summary>
			public uint ancRate;
		}		


		/// <summary>
		/// ISO is 0, Never is 1 and Always is 2. The values are implicit, so the member order is
		/// part of the native contract.
		/// </summary>
		public enum EEncPaddingMode
		{
			ISO,
			Never,
			Always
		}

#region EncConfiguration

		/// <summary>
		/// Configuration of the encoder.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=8)]
		public class EncConfiguration
		{
			/// <summary>
			/// Format of expected input data.
			/// </summary>
			public EEncInputFormat inputFormat;

			/// <summary>
			/// Padding applied to MP3 frames.
			/// </summary>
			public EEncPaddingMode paddingMode;

			/// <summary>
			/// Allow(1)/disallow(0) dual mono.
			/// </summary>
			public uint dualMono;

			/// <summary>
			/// BladeEnc will retrieve 2 channel PCM time domain data from the input stream.If STEREO is FALSE the
			/// resulting mpeg objects will be encoded as single mpeg channels.
			/// </summary>
			public uint stereo = 1;

			/// <summary>
			/// Allow(1)/disallow(0) intensity. Main Mode mpeg streams can utilize intensity encoding to more efficiently
			/// represent signals that are primarily high frequency energy.
			/// </summary>
			public uint allowIntensity = 1;

			/// <summary>
			/// Allow(1)/disallow (0) M/S coding.  Main Mode mpeg streams can utilize M/S to more efficiently represent a two
			/// channel signal.
			/// </summary>
			public uint allowMidside = 1;

			/// <summary>
			/// If a sample frequency is selected that does not correspond to the native sample frequency of the input signal, 
			/// then W_DOWNMIX may be utilized to required a 50% down sample of the time domain input.If W_DOWNMIX is FALSE then
			/// a downsample by 50% will reduce the number of signal samples in half by zeroing out every other input sample.TRUE 
			///	will result in the dropped samples being averaged with the survivors. Default is FALSE.
			/// </summary>
			public uint allowDownmix = 1;

			/// <summary>
			/// Use (1)/don't use (0) CRC words in MPEG stream.
			/// </summary>
			public uint writeCRCheck = 1;

			/// <summary>
			/// The flag VbrmMode denotes the type of output bit stream to be generated.A value of CONSTANTBITRATE (0) signifies standard
			/// MPEG bitstream format.A value of VARIABLEBITRATE  (1) signifies variable bit rate. When VbrMode is set to CONSTANTBITRATE the
			/// bit rate must set in the 'bitrate' field of the ConfigType structure.When VbrMode is set to VARIABLEBITRATE the minimum/
			/// maximum bit rate must be set in the 'VbrMinBitrate/VbrMaxBitrate' fields of the ConfigType structure.
			/// </summary>
			public uint vbrMode;

			/// <summary>
			/// Private bit is freely usable by a user, so it might be also used to activate a special, non-standard feature
			/// that than in turn would ahve to be enabled by the user during decode.
			/// </summary>
			public uint privateBit;

			/// <summary>
			/// Copyright bit. This field is freely unusable by the user unless an error occurs during encoding. An 
			/// ENC_INVALIDSETTING error code will be returned if this field is non-zero.
			/// </summary>
			public uint copyrightBit;

			/// <summary>
			/// Original bit. Users can specify whether the stream is original (1) or a copy (0).
			/// </summary>
			public uint originalBit;

			/// <summary>
			/// This value holds the highest frequency in Hertz which is allowed to be encoded.If the selected sample rate does not
			/// allow such a high bandwidth, you will be notified by this library. This value can be changed for each individual mp3
			/// frame during encoding. If the bandwidth field has a value of zero, it will be ignored.This value can only be changed
			/// during non-VBR encoding. 
			/// </summary>
			public float maximumBandwidth;

			/// <summary>
			/// If the "LowPass filtering" feature is used, this value indicates the number of mp3 frames introduced in the pre-roll
			/// of the subsequent MP3 stream. In case users are not going to use the "FirstFrame" feature to decode the bitstream,
			/// they can use this value to remove the unwanted pre-roll.
			/// </summary>
			public readonly uint codecDelay;

			/// <summary>
			/// Number of mp3 frames in each meta frame (only applicable for VBR).
			/// </summary>
			public readonly uint nFramesInMeta;

			/// <summary>
			/// Byte boundary for each meta frame. This value is valid only when VBR_LIMIT_MODE is used.
			/// </summary>
			public readonly uint cbMetaframeSize;

			/// <summary>
			/// Ancillary data.
			/// </summary>
			public EncAncillary ancillary = new EncAncillary();
		}
		#endregion

#region Dec2Context
		/// <summary>
		/// cbSize must equal the marshalled size of this class. All ten fields are 4 bytes, so
		/// Pack=8 adds no padding. Adding or retyping a field means updating cbSize.
		/// </summary>
		[StructLayout( LayoutKind.Sequential, Pack=8 )]
		public class Dec2Context
		{
			/// <summary>
			/// Nine 4-byte ints plus one 4-byte uint: 9 × 4 + 4 = 40.
			/// </summary>
			public int cbSize = 40;
			public int nSrcBitrate = 1;
			public int nSrcChannels;
			public int nSrcSFreq;
			public int nSrcBlockSize = 1;
			public int nSrcFramesPerBlock = 1;
			public int nDstChannels;
			public int nDstSFreq;
			public int nDstBitsPerSample;
			public uint lpClientData;
		}
		#endregion
#region Dec2Data
		/// <summary>
		/// cbSize must equal the marshalled size of this class.
		/// </summary>
		[StructLayout( LayoutKind.Sequential, Pack=8 )]
		public class Dec2Data
		{
			/// <summary>
			/// Three 4-byte ints plus a 4-byte pointer give 16, which is the size in a 32-bit
			/// process.
			/// </summary>
			public int cbSize = 16;
			public int cbLength;
			public int cbLengthUsed;
			/// <summary>
			/// This is a raw address. Marshalling neither allocates nor frees what it points to, so
			/// the caller owns that memory.
			/// </summary>
			public IntPtr buf;
		}
		#endregion
		
		#region MpegLayer3WaveFormat
		/// <summary>
		/// Pack=1 lays the fields out with no padding, so fdwFlags follows wID directly. The fields
		/// after wfx take 2 + 4 + 2 + 2 + 2 = 12 bytes. Changing the packing moves every field the
		/// native side reads.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public class MpegLayer3WaveFormat
		{
			/// <summary>
			/// Created up front so the object passed to Dec2ScanBufferFormat never has a null wfx
			/// when it is marshalled.
			/// </summary>
			public WaveFormat wfx = new WaveFormat(0, 0, 0);
			public ushort	wID;
			public uint	fdwFlags;
			public ushort	nBlockSize;
			public ushort	nFramesPerBlock;
			public ushort	nCodecDelay;
		}
		#endregion

		/// <summary>
		/// These are names for the int results of the Dec2 calls. OK is 0 and the rest count up by
		/// position, so ERR_CONVERT is 6, ERR_WRONGSTRUCTSIZE is 10 and ERR_NOTOPEN is 11.
		/// Inserting a member renumbers everything after it.
		/// </summary>
		public enum EDec2Return: int
		{
			OK = 0,
			ERR_INITFAILED,
			ERR_DONEFAILED,
			ERR_OPENFAILED,
			ERR_CLOSEFAILED,
			ERR_RESETFAILED,
			ERR_CONVERT,
			ERR_NOTALLOWED,
			ERR_ILLEGALCOMBINATION,
			ERR_WRONGPARA,
			ERR_WRONGSTRUCTSIZE,
			ERR_NOTOPEN
		} 
	}
}
