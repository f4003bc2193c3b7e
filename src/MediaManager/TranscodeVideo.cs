/*
 * Defines transcode jobs on top of TranscodeBase. Photos are re-encoded with System.Drawing. MP3
 * is decoded to WAV through MP3Stream, which drives a native decoder. Audio, video and CD-rip
 * encodes pass the source and destination paths, a renderer GUID and a media-type GUID for the
 * chosen template to PmmkKernel. The photo and audio-derived jobs select a template by index or by
 * string ID, and DoProcess reports its outcome through BytesProcessed, ErrorMessage and the job
 * status. During kernel encodes, the kernel calls back into TranscodeAudioBase through
 * ITranscodeProgress to report progress and to ask whether to cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using static Sony.MediaSoftware.Audio.Wave;
using log4net;
using MediaManager.GUI;

namespace MediaManager
{
	#region Photo
	//---------------------------------------------------------------------------
	[Serializable]
	public class TranscodePhoto : TranscodeBase
	{
		static readonly ILog m_log = LogManager.GetLogger(typeof(TranscodePhoto));

		// adjusting these templates won't affect the templates already in a playlists,
		// it's just there to indicate desired encoding sizes.
		static double[] TemplateMultiplier = new double[]
									{
										1.0,	// PHOTO_1X
										2.0,	// PHOTO_2X
										3.0,	// PHOTO_3X
										4.0		// PHOTO_4X
									};
		/// <summary>
		/// Values 0 to 3 index TemplateMultiplier. NO_CHANGE is 4, one past the end of that array,
		/// so the code never uses it as an index and treats it as "keep the source size".
		/// </summary>
		public enum ETemplate
		{
			PHOTO_1X = 0,
			PHOTO_2X,
			PHOTO_3X,
			PHOTO_4X,
			NO_CHANGE,
		}
		const ETemplate DEFAULT_TEMPLATE = ETemplate.NO_CHANGE;

		[Category("Encode")]
		[Description("Estimated size of target file in bytes.")]
		public int EstimatedSizeInBytes(Size siz, int quality)
		{
			// The device pixel depth is used directly as bytes per pixel, and dividing by 400
			// stands in for compression. For example, 480x272 at depth 4 and quality 100 gives
			// 130560*4*100/400 = 130560 bytes.
			int bytesPerPixel = AppState.State.DeviceDisplayPixelDepth;
			int size = siz.Width*siz.Height*bytesPerPixel*quality/400; // compression
			return size;
		}

		private Size m_displaySize = new Size(0, 0);
		[Category("Encode"), Description("device native display size")]
		public Size DisplaySize
		{
			get
			{	// get from the device, sometimes it returns 0,0 as a size, protect against it
				// Only Width is checked. A zero width means the device value is fetched again, and
				// the first non-zero size is cached until the setter replaces it.
				if (m_displaySize.Width == 0)
				{
					m_displaySize = AppState.State.DeviceDisplaySize;
				}
				return m_displaySize;
			}
			set
			{
				m_displaySize = value;
			}
		}
		private Size GetFrameSize(int templateIdx)
		{
			Size size = DisplaySize;
			// Scales both dimensions by the template's multiplier and truncates to int. For
			// example, a 480x272 display with PHOTO_2X (index 1) gives 960x544. idx must be 0 to
			// 3.
			return new Size((int) (size.Width*TemplateMultiplier[templateIdx]), (int) (DisplaySize.Height*TemplateMultiplier[templateIdx]));
		}

		private Size m_frameSize = new Size(0, 0);
		[Category("Encode"), Description("target size of file.")]
		public Size FrameSize
		{
			get
			{
				// Computed lazily, only while no size is cached and a real template is selected.
				// With NO_CHANGE and nothing cached, this returns 0x0.
				if ((m_frameSize.Width < 1) &&
					(m_template != ETemplate.NO_CHANGE))
				{
					m_frameSize = GetFrameSize((int) m_template);
				}
				return m_frameSize;
			}
		}

		int m_quality = 100;
		[Category("Encode"), Description("Quality of file.")]
		public int Quality
		{
			get	{ return m_quality; }
			// Clamps to 0..100, so 150 is stored as 100 and -5 as 0.
			set	{ m_quality = Math.Max(0, Math.Min(100, value)); }
		}

		ETemplate m_template = ETemplate.NO_CHANGE;
		#region TranscodeBase
		public override int TemplateCount
		{
            // Returns 4, so NO_CHANGE is not offered as a selectable template.
            get { return TemplateMultiplier.Length; }
        }
        public override string TemplateID
        {
            get
            {
				// Returns the enum name, such as "PHOTO_2X". The setter parses such a name through
				// SetTemplate(string).
				return m_template.ToString();
            }
            set
            {
                SetTemplate(value);
            }
        }
        /// <summary>
        /// Maps an index to its enum name, for example 1 to "PHOTO_2X" and 4 to "NO_CHANGE".
        /// </summary>
        public override string GetTemplateID(int idx)
        {
			ETemplate temp;
			try
			{
				temp = (ETemplate) idx;
			}
			catch
			{
				temp = ETemplate.NO_CHANGE;
			}
			return temp.ToString();
        }
        public override string GetTemplateName(int idx)
        {
			// The enum name doubles as the resource key for the localized display name.
			return ResourceMgr.Main.Localized(GetTemplateID(idx));
        }
        public override int GetTemplateBitrate(int idx)
        {
			// For photos the "bitrate" is the estimated file size in bytes at full quality for
			// that template's frame size.
			return EstimatedSizeInBytes(GetFrameSize(idx), 100);
        }
        public override int GetTemplate()
        {
			return (int)m_template;
        }
        public override int GetBitrate()
        {
			// Uses the cached FrameSize and the current Quality. When FrameSize is 0x0 under
			// NO_CHANGE, the estimate is 0.
			return EstimatedSizeInBytes(FrameSize, Quality);
        }
        public override bool SetTemplate(int idx)
        {
			// The template is reset first, so every rejected index leaves NO_CHANGE selected.
			m_template = ETemplate.NO_CHANGE;
			if (idx < 0)
			{
				// A negative index also restores full quality but keeps the cached frame size.
				m_quality = 100;
				return false;
			}
			if (idx >= 0 && idx < TemplateMultiplier.Length)
			{
				// The frame size is cached and quality reset before the template is recorded, so
				// FrameSize and DstSize see the new size.
				m_frameSize = GetFrameSize(idx);
				m_quality = 100;

				// effectively set the new template
				try
				{
					m_template = (ETemplate) idx;
				}
				catch
				{
				}
				return true;
			}
			// Indices of 4 and above, including NO_CHANGE's own value, land here. They leave
			// NO_CHANGE selected and keep the previous quality and frame size.
			return false;
        }
        public override bool SetTemplate(string uniqueID)
        {
			m_template = ETemplate.NO_CHANGE;
			// A null or empty ID selects NO_CHANGE at full quality and reports failure.
			if (uniqueID == null || uniqueID.Length < 1)
			{
				m_quality = 100;
				return false;
			}

            bool success = false;
			try
            {
				// Enum.Parse is case-sensitive here and also accepts numeric strings, so "1"
				// selects PHOTO_2X. "NO_CHANGE" parses and returns true.
				m_template = (ETemplate) System.Enum.Parse(typeof(ETemplate), uniqueID);
                success = true;
            }
            catch (Exception e)
            {
                m_log.Error("Failure selecting template! " + uniqueID, e);
				m_template = ETemplate.NO_CHANGE;
			}
            finally
            {
				// Runs on success and failure alike: quality always returns to 100. The frame size
				// is recomputed only for a real template, otherwise the old cached size stays.
				m_quality = 100;
				if (m_template != ETemplate.NO_CHANGE)
				{
					m_frameSize = GetFrameSize((int) m_template);
				}
            }

            return success;
		}
		#endregion

		public TranscodePhoto() { }
		public TranscodePhoto(string id)
			: base(id)
		{
		}
		public override string TargetFileExt
		{
			// Photos are written as PNG by default.
			get { return ".png"; }
		}

		[Browsable(false)]
		public override bool CanProcess(string srcPath, string dstPath)
		{
			// Path.GetExtension keeps the leading dot, and lowercasing lets the lookup below match
			// lowercase entries.
			string src = Path.GetExtension(srcPath).ToLowerInvariant();
			string dst = Path.GetExtension(dstPath).ToLowerInvariant();

			bool foundSrc = false;
			bool foundDst = false;
			if ((src != null) && (dst != null))
			{
				// The source extension must appear exactly in MediaFile.PhotoExtensions.
				foundSrc = Array.IndexOf(MediaFile.PhotoExtensions, src, 0, MediaFile.PhotoExtensions.Length) >= 0;

				// Only these four destination extensions are accepted. ".tiff" is not among them.
				if (   dst.Equals(".png",  StringComparison.OrdinalIgnoreCase)
					|| dst.Equals(".gif",  StringComparison.OrdinalIgnoreCase)
					|| dst.Equals(".tif",  StringComparison.OrdinalIgnoreCase)
					|| dst.Equals(".bmp",  StringComparison.OrdinalIgnoreCase)
					)
				{
					foundDst = true;
				}
			}

			// True only when both the source and destination extensions were accepted.
			if (foundSrc)
			{
				return foundDst;
			}
			return false;
		}

		/// <summary>
		/// Searches the installed GDI+ encoders for an exact MIME type match such as "image/png",
		/// returning null when none matches.
		/// </summary>
		public static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			int j;
			System.Drawing.Imaging.ImageCodecInfo[] encoders;
			encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();

			for (j = 0; j < encoders.Length; ++j)
			{
				if (encoders[j].MimeType == mimeType)
					return encoders[j];
			}

			return null; // not found
		}

		// pick a frame size larger or equal to device's size, if applicable
		private Size DstSize(Size srcSize)
		{
			// Keeps the source size under NO_CHANGE, or when the cached frame is at least as large
			// in both dimensions. Otherwise it returns the frame size. For example, with a 480x272
			// frame, a 1024x768 source becomes 480x272 and a 400x240 source stays 400x240. It
			// reads the m_frameSize field, so it relies on SetTemplate having filled it.
			if ((m_template == ETemplate.NO_CHANGE) ||
				((m_frameSize.Width >= srcSize.Width) &&
				 (m_frameSize.Height >= srcSize.Height)))
			{
				return srcSize;
			}

			Size size = new Size(m_frameSize.Width, m_frameSize.Height);
			return size;
		}

		public override void PreProcess()
		{
			// Skips work unless the job is marked as processing.
			if (!Processing)
			{
				return;
			}

			// Creates a missing destination directory so the destination file can be written. A
			// path with no directory part yields null and is skipped.
			string dir = Path.GetDirectoryName(DestinationFilePath);
			if (dir != null && !Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
		}

		//---------------------------------------------------------------------------
		public override void DoProcess()
		{
			if (!Processing)
			{
				return;
			}

			// Nothing is written unless both streams are open.
			if (this.SourceStream != null && DestinationStream != null)
			{
				try
				{
					// use Image to load this file.
					Image src = Image.FromStream(SourceStream);
					Size oldSize = new Size(src.Width, src.Height);
					Size newSize = DstSize(oldSize);

					// resize the image, if applicable.  since we're shrinking, this is a quick op without
					// any loss of quality.

					Image dst = Utils.ImageTools.ScaleToSize(src, newSize.Width, newSize.Height,
								true, System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic);

					// select proper encoding based on destination type.
					System.Drawing.Imaging.ImageFormat f = System.Drawing.Imaging.ImageFormat.Png;
					// DestinationDataType is compared case-sensitively against lowercase
					// extensions, and any unmatched type keeps the PNG default.
					String dstType = this.DestinationDataType;
					if (dstType.Equals(".png"))
					{
						f = System.Drawing.Imaging.ImageFormat.Png;
					}
					else if (dstType.Equals(".bmp"))
					{
						f = System.Drawing.Imaging.ImageFormat.Bmp;
					}
					else if (dstType.Equals(".gif"))
					{
						f = System.Drawing.Imaging.ImageFormat.Gif;
					}
					else if (dstType.Equals(".tif") || dstType.Equals(".tiff"))
					{
						f = System.Drawing.Imaging.ImageFormat.Tiff;
					}

					// write out as such.
					dst.Save(DestinationStream, f);
					// Both images are disposed only on success. Setting BytesProcessed to the
					// total marks the job complete.
					dst.Dispose();
					src.Dispose();
					BytesProcessed = this.TotalSizeInBytes;
				}
				catch (Exception e)
				{
					// On any failure, the total size is replaced by the estimate and the error is
					// logged. A localized message naming the destination file is set, and the
					// exception does not propagate.
					this.TotalSizeInBytes = GetBitrate();
					m_log.Error("Photo Encoding failure " + SourceFilePath, e);
					ErrorMessage = string.Format(ResourceMgr.Main.Localized("ErrorEncodingPhoto_0"), Path.GetFileName(DestinationFilePath));
				}
			}
		}

		/// <summary>
		/// Finalizer releases through the base Dispose(false).
		/// </summary>
		~TranscodePhoto()
		{
			Dispose(false);
		}
	}
	#endregion

	#region MP3
	//---------------------------------------------------------------------------
	/// <summary>
	/// Decode MP3 stream
	/// </summary>
	[Serializable]
	public class MP3Stream : WaveStream
	{
		/// <summary>
		/// Kept out of serialization. Dispose closes and clears it.
		/// </summary>
		[NonSerialized]
		protected FileStream mp3Stream;

		/// <summary>
		/// Native decoder format and context. The context is created in the constructor and closed
		/// by Dispose.
		/// </summary>
		private Mp3.MpegLayer3WaveFormat mp3wf;
		private Mp3.Dec2Context mp3Ctx;

		/// <summary>
		/// srcBuffer and dstBuffer are managed mirrors of the unmanaged buffers in mp3Src.buf and
		/// mp3Dst.buf, and each decode copies data across between them.
		/// </summary>
		private byte[] srcBuffer;
		private byte[] dstBuffer;
		private Mp3.Dec2Data mp3Src;
		private Mp3.Dec2Data mp3Dst;

		/// <summary>
		/// streamPos counts decoded PCM bytes handed to callers. bufferStart and bufferEnd bound
		/// the PCM positions currently held in dstBuffer.
		/// </summary>
		private long streamPos = 0;
		private int bufferStart = 0;
		private int bufferEnd = 0;
		/// <summary>
		/// Length in whole seconds. It stays 0 when the header reports no average byte rate.
		/// </summary>
		private int duration;

		public int Duration
		{
			get { return duration; }
		}
		public int BitRate
		{
			get
			{
				// Returns -1 after Dispose. Otherwise it returns bits per second, derived from the
				// header in the constructor.
				int ret = -1;
				if (mp3Stream != null && mp3Ctx != null)
				{
					ret = mp3Ctx.nSrcBitrate;
				}
				return ret;
			}
		}

		private int ID3HeaderOffset(ref FileStream inStream)
		{
			int ret = 0;
			byte[] buf = new byte[10];

			// Reads the first 10 bytes and rewinds, so the caller's position is unchanged apart
			// from the explicit seek that follows.
			inStream.Position = 0;
			inStream.Read(buf, 0, buf.Length);
			inStream.Position = 0;

			if (buf[0] == 'I'
				&& buf[1] == 'D'
				&& buf[2] == '3')
			{
				// The ID3v2 tag size in bytes 6-9 is a syncsafe int (7 bits per byte); the
				// 10-byte header, and a footer if flagged, are added to give the audio offset;
				// buffers shorter than 10 bytes leave trailing zeros and the 'I','D','3' test
				// then fails, giving 0.
				ret = (buf[6] & 0x7f) << 21 | (buf[7] & 0x7f) << 14 | (buf[8] & 0x7f) << 7 | (buf[9] & 0x7f);
				ret += 10;
				if ((buf[5] & 0x10) != 0)
				{
					ret += 10;
				}
			}

			return ret;
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// MP3 Constructor
		/// </summary>
		/// <param name="inStream">Existing stream whose data is encoded MP3 and that can be used as an input for decoding</param>
		public MP3Stream(FileStream inStream)
			: base(new MemoryStream())
		{
			long result = 0;
			string fileName = inStream.Name;

			try
			{
				// Probes the native decoder, and any failure is reported as a localized "cannot
				// locate" error instead.
				Mp3.Dec2GetVersion();	// throws exception if not registered
			}
			catch
			{
				throw new Exception(ResourceMgr.Main.Localized("CannotLocateMP3decdll"));
			}

			mp3Stream = inStream;
			// Skips any ID3v2 tag so decoding starts at the audio data.
			int offset = ID3HeaderOffset(ref mp3Stream);
			mp3Stream.Position = offset; // this is to skip the ID3 header
			// Only the audio after the tag counts. For example, a 5,000,000-byte file with a
			// 2,058-byte tag gives 4,997,942.
			int mp3FileSize = (int) (mp3Stream.Length - mp3Stream.Position); // this is for the length property

			mp3wf = new Mp3.MpegLayer3WaveFormat();
			// pick a large buffer to handle larger files.
			srcBuffer = new byte[40960];

			try
			{
				// This read is only for format detection. The position is rewound to the audio
				// start so decoding reads these bytes again.
				result = mp3Stream.Read(srcBuffer, 0, srcBuffer.Length);
				mp3Stream.Position = offset;
			}
			catch
			{
				throw new Exception(string.Format(ResourceMgr.Main.Localized("ErrorReadingFromFile_0"), fileName));
			}

			// Only the first 2048 bytes (fewer for short files) are scanned. A negative result
			// means no recognizable MP3 format.
			result = Mp3.Dec2ScanBufferFormat(srcBuffer, Math.Min((int)result, 2048), mp3wf, 0);
			if (result < 0)
			{
				throw new Exception(string.Format(ResourceMgr.Main.Localized("MP3File_0_IsUnreadable"), fileName));
			}

			// set up the wave source format from the MP3 source format
			// nAvgBytesPerSec holds actual bytes, not bits.
			if (mp3wf.wfx.nAvgBytesPerSec != 0)
			{
				// Integer division. For example, 4,997,942 bytes at 16,000 bytes per second gives
				// 312 seconds.
				duration = (int) (mp3FileSize / mp3wf.wfx.nAvgBytesPerSec);
			}

			// Set Decoder Format
			mp3Ctx = new Mp3.Dec2Context();
			// Shifting left by 3 multiplies by 8, turning 16,000 bytes/s into 128,000 bits/s.
			mp3Ctx.nSrcBitrate  = ((int) mp3wf.wfx.nAvgBytesPerSec) << 3; /* convert to bits */
			mp3Ctx.nSrcChannels = mp3wf.wfx.nChannels;
			mp3Ctx.nSrcSFreq = (int) mp3wf.wfx.nSamplesPerSec;
			mp3Ctx.nSrcBlockSize = mp3wf.nBlockSize;
			mp3Ctx.nSrcFramesPerBlock = mp3wf.nFramesPerBlock;
			// The output keeps the source channel count and sample rate, fixed at 16-bit PCM.
			mp3Ctx.nDstChannels = mp3Ctx.nSrcChannels;
			mp3Ctx.nDstSFreq = mp3Ctx.nSrcSFreq;
			mp3Ctx.nDstBitsPerSample = 16;

			//Create decoder buffers (AllocMem allocates memory and initializes it with 0's)
			mp3Src = new Mp3.Dec2Data();
			// The unmanaged source buffer matches srcBuffer's 40960 bytes.
			mp3Src.buf = Marshal.AllocCoTaskMem(srcBuffer.Length); 
			mp3Src.cbLength = srcBuffer.Length;
			mp3Src.cbLengthUsed = 0;

			mp3Dst = new Mp3.Dec2Data();
			// The output buffer stays unallocated until Dec2BufferSize reports the needed
			// cbLength.
			mp3Dst.buf = IntPtr.Zero;
			mp3Dst.cbLength = 0;
			mp3Dst.cbLengthUsed = 0;

			// bits per sample are always 16 after mp3 decode.
			waveFormat = new Sony.MediaSoftware.Audio.Wave.WaveFormat(
				mp3wf.wfx.nSamplesPerSec,
				16,
				mp3wf.wfx.nChannels);

			// Asks the decoder for the output buffer size. A nonzero result aborts construction.
			result = Mp3.Dec2BufferSize(mp3Ctx, mp3Src, mp3Dst, 1);
			if (result != 0)
			{
				throw new Exception(ResourceMgr.Main.Localized("ProblemCreatingMP3DecodeBuffers"));
			}

			// more memory, more fun.
			dstBuffer = new byte[mp3Dst.cbLength];
			// Unmanaged output of the same length as its managed mirror, so the copy in DecodeMp3
			// fits.
			mp3Dst.buf = Marshal.AllocCoTaskMem(dstBuffer.Length);

			//Open conversion stream
			result = Mp3.Dec2Open(mp3Ctx, 0);
			if (result != 0)
			{
				throw new Exception(ResourceMgr.Main.Localized("ProblemOpeningMP3ForDecode"));
			}

			// Zero marks the source buffer empty, so this first DecodeMp3 reads from the file and
			// primes dstBuffer before any Read call.
			mp3Src.cbLength = 0;
			DecodeMp3();
		}
		public MP3Stream(string fileName)
			: this(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
		{
		}
		~MP3Stream()
		{
			// Calls the public Dispose, which closes the file and the decoder context.
			Dispose();
		}
		public void Dispose()
		{
			// Fields are nulled, so a second Dispose or Close does nothing more.
			if (mp3Stream != null)
			{
				mp3Stream.Close();
				mp3Stream = null;
			}

			if (mp3Ctx != null)
			{
				Mp3.Dec2Close(mp3Ctx);
				mp3Ctx = null;
			}

			GC.SuppressFinalize(this);
		}

		//---------------------------------------------------------------------------
		public override bool CanRead
		{
			get { return mp3Stream.CanRead; }
		}
		//---------------------------------------------------------------------------
		public override bool CanSeek
		{
			// Decoding only moves forward, so the Position setter and Seek throw.
			get { return false; }
		}
		//---------------------------------------------------------------------------
		public override bool CanWrite
		{
			get { return false; }
		}
		//---------------------------------------------------------------------------
		public override long Length
		{
			// Length and Position describe the compressed file, tag included, not the decoded PCM.
			get { return mp3Stream.Length; }
		}
		//---------------------------------------------------------------------------
		public override long Position
		{
			get { return mp3Stream.Position; }
			set { throw new InvalidOperationException(); }
		}
		//---------------------------------------------------------------------------
		public override long Seek(long pos, SeekOrigin o)
		{
			throw new InvalidOperationException();
		}

		private void DecodeMp3()
		{
			// Decodes one buffer of MP3 data into dstBuffer and slides the [bufferStart,
			// bufferEnd) window forward by the number of bytes produced.
			int srcBufferlength;
			int numBlocks;
			int bufferlength;
			long bytesRead;
			long result;

			// First check if new data is needed
			if (mp3Src.cbLength == 0)
			{
				// fill the source buffer, one step at a time.
				srcBufferlength = srcBuffer.Length - mp3Src.cbLength;

				// align for block size
				if (mp3Ctx.nSrcBlockSize > 1)
				{
					// Rounds the read down to whole blocks. For example, 40960 with a 417-byte
					// block gives 98 blocks, or 40866 bytes.
					numBlocks = srcBufferlength / mp3Ctx.nSrcBlockSize;
					srcBufferlength = numBlocks * mp3Ctx.nSrcBlockSize;
				}

				// read data from file
				bytesRead = mp3Stream.Read(srcBuffer, 0, srcBufferlength);
				// At end of file Read returns 0, and cbLength stays 0.
				if (bytesRead >= 0)
				{
					mp3Src.cbLength += (int)bytesRead;	/* convert to int */
				}
			}

			//Convert everything
			mp3Src.cbLengthUsed = 0;
			mp3Dst.cbLengthUsed = 0;

			// copy to unmanaged memory, and convert
			Marshal.Copy(srcBuffer, 0, mp3Src.buf, mp3Src.cbLength);
			result = Mp3.Dec2Convert(mp3Ctx, mp3Src, mp3Dst);
			bufferlength = mp3Dst.cbLengthUsed;
			Marshal.Copy(mp3Dst.buf, dstBuffer, 0, mp3Dst.cbLengthUsed);

			if (result != 0)
			{
				throw new Exception(ResourceMgr.Main.Localized("ProblemConvertingMP3ToPCM"));
			}

			// we're done decoding if we have no data.
			if (mp3Src.cbLength == 0 && mp3Dst.cbLengthUsed == 0)
			{
				return;
			}

			//Update the buffer
			if (mp3Src.cbLengthUsed != 0 && mp3Src.cbLengthUsed < mp3Src.cbLength)
			{
				for (int i = 0; i < (mp3Src.cbLength - mp3Src.cbLengthUsed); i++)
				{
					srcBuffer[i] = srcBuffer[mp3Src.cbLengthUsed + i];
				}
			}

			mp3Src.cbLength = mp3Src.cbLength - mp3Src.cbLengthUsed;
			// The new output follows the previous window. For example, [0,4608) becomes
			// [4608,9216) after 4608 more bytes, and dstBuffer holds only the latest block.
			bufferStart = bufferEnd;
			bufferEnd = bufferStart + bufferlength;
		}

		public override int Read(byte[] buf, int ofs, int count)
		{
			// Stream request might exceed buffer capacity.
			// In that case feed the stream frame-by-frame until the request is satisfied.

			int requestedCount = count;	// remember what the request was

			// A request that runs past the window is cut to what remains, and the next block is
			// decoded. New bytes are copied only if nothing was left, so each call returns at most
			// one window's worth. For example, with window [0,4608), streamPos 4000 and count
			// 8192, the call returns 608 bytes.
			if (streamPos + requestedCount > bufferEnd)
			{
				// Go with what we have at the moment, then get more.
				count = (int) (bufferEnd - streamPos);

				// if this is a short playlist, there could be frames in here we already decoded
				if (count > 0)
				{
					System.Buffer.BlockCopy(dstBuffer, (int) (streamPos - bufferStart), buf, ofs, count);
				}
				DecodeMp3();
				if (count == 0)
				{
					// Limited to the new window. It returns 0 once decoding produces nothing.
					count = (int) Math.Min(requestedCount, bufferEnd - streamPos);
					if (count > 0)
					{
						System.Buffer.BlockCopy(dstBuffer, (int) (streamPos - bufferStart), buf, ofs, count);
					}
				}
			}
			else if (count > 0)
			{	// just play what we have this time.
				System.Buffer.BlockCopy(dstBuffer, (int) (streamPos - bufferStart), buf, ofs, count);
			}
			// streamPos advances by exactly the bytes returned, keeping it inside the window for
			// the next offset calculation.
			streamPos += count;
			return count;
		}

		public override void Write(byte[] buf, int ofs, int count)
		{
			// Decode-only stream: writing is rejected.
			throw new InvalidOperationException();
		}

		public override void Close()
		{
            // Closing releases the file and the decoder context through Dispose.
            Dispose();
		}
	}

	//---------------------------------------------------------------------------
	[Serializable]
	public class TranscodeMP3ToWAV : TranscodeBase
	{
		public TranscodeMP3ToWAV() { }

		public TranscodeMP3ToWAV(string id)
			: base(id)
		{
		}
		public override string TargetFileExt
		{
			get { return ".wav"; }
		}

		[Browsable(false)]
		public override bool CanProcess(string srcPath, string dstPath)
		{
			// Accepts only ".mp3" sources and ".wav" destinations, both compared
			// case-insensitively.
			string src = Path.GetExtension(srcPath);
			string dst = Path.GetExtension(dstPath);
			if (!string.IsNullOrEmpty(src)
				&& !string.IsNullOrEmpty(dst)
				&& src.Equals(".mp3", StringComparison.OrdinalIgnoreCase)
				&& dst.Equals(TargetFileExt, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			return false;
		}

		//---------------------------------------------------------------------------
		public override void DoProcess()
		{
			MP3Stream src = null;
			try
			{
				// SourceStream must be a FileStream. Any decoder setup failure becomes the job's
				// ErrorMessage and the job ends.
				src = new MP3Stream((System.IO.FileStream)this.SourceStream);
			}
			catch (Exception e)
			{
				this.ErrorMessage = e.Message;
				return;
			}

			if (src == null)
			{
				return;
			}

			// The destination WAV takes the decoder's format, which is always 16-bit PCM.
			WaveStream dst = new WaveStream(DestinationStream);
			dst.Format = src.Format;

			byte[] buffer = new byte[8192];
			while (Processing)
			{
				int count = 0;
				try
				{
					// A read failure leaves count at 0, which ends the loop after an empty write.
					count = src.Read(buffer, 0, srcBufferSize);
				}
				catch
				{
					ErrorMessage = string.Format(ResourceMgr.Main.Localized("ErrorReadingFromFile_0"), this.SourceFilePath);
				}

				try
				{
					dst.Write(buffer, 0, count);
				}
				catch
				{
					ErrorMessage = string.Format(ResourceMgr.Main.Localized("ErrorWritingToFile_0"), this.DestinationFilePath);
				}

				// Progress follows the compressed file position against TotalSizeInBytes.
				this.BytesProcessed = src.Position;
				this.ProgressPercentage = 100.0F * this.BytesProcessed / this.TotalSizeInBytes;
				this.ProgressUpdate();

				// if 0 bytes read, encode is done.
				if (count == 0)
				{
					break;
				}
			}

			// Both streams are closed after the loop. BytesProcessed is set to the total even when
			// ErrorMessage was set.
			dst.Close();
			dst.Dispose();
			src.Close();
			src.Dispose();
			this.BytesProcessed = this.TotalSizeInBytes;
		}
		~TranscodeMP3ToWAV()
		{
			// Finalizer releases through the base Dispose(false).
			Dispose(false);
		}
	}
	#endregion

	#region Audio (Atrac, 3, 3Pro)
	// NOTE: All Atrac/MP3 encoding is done with the PMMP video kernel.
	public class FileIOTemplate
	{
		/// <summary>
		/// One selectable encode setting: display Name, UniqueID (a GUID string in the subclasses)
		/// and BitRate in bits per second.
		/// </summary>
		public string Name;
		public string UniqueID;
		public int BitRate;
		public FileIOTemplate(string name, string uniqueID, int bitrate)
		{
			Name = name;
			UniqueID = uniqueID;
			BitRate = bitrate;
		}
	}

	//---------------------------------------------------------------------------
	[Serializable]
	public class TranscodeAudioBase : TranscodeBase, MediaManager.Interfaces.ITranscodeProgress
	{
		/// <summary>
		/// Starts at 3 in every subclass. The constructors and SetTemplate may change it, and
		/// subclasses supply their own DefaultTemplateIndex.
		/// </summary>
		protected int m_currentTemplateIdx = 3;
		static readonly ILog m_log = LogManager.GetLogger(typeof(TranscodeAudioBase));

		protected virtual System.Guid RendererGuid
		{
			// Base placeholders. Each concrete subclass overrides the renderer and the template
			// GUIDs, and DoProcess indexes TemplateGuids by the current template index.
			get { return new System.Guid(); }
		}
		protected virtual System.Guid[] TemplateGuids
		{
			get { return new System.Guid[0]; }
		}

		protected virtual int DefaultTemplateIndex
		{
			get { return 3; }
		}

		/// <summary>
		/// Total work units reported by the kernel through Begin or SetTotal. SetCompleted divides
		/// by it.
		/// </summary>
		private uint m_total;
		/// <summary>
		/// Each subclass declares its own static array behind Templates, so every subclass has one
		/// table shared by all of its instances.
		/// </summary>
		private static FileIOTemplate[] m_templates;
		protected virtual FileIOTemplate[] Templates
		{
			get { return m_templates; }
			set	{ m_templates = value; }
		}

		public override int TemplateCount
		{
			get { return Templates.Length; }
		}
		public override string TemplateID
		{
			get
			{
				// There could be multiple templates with same bitrate.
				// Don't do it this way just to cover it up.
				return GetTemplateID(GetTemplate());
			}
			set
			{
				SetTemplate(value);
			}
		}
		public override string GetTemplateID(int idx)
		{
			// idx must be within 0..TemplateCount-1; Templates is indexed directly.
			return Templates[idx].UniqueID;
		}
		public override string GetTemplateName(int idx)
		{
			return Templates[idx].Name;
		}
		public override int GetTemplateBitrate(int idx)
		{
			return Templates[idx].BitRate;
		}
		public override int GetTemplate()
		{
			return m_currentTemplateIdx;
		}
		public override int GetBitrate()
		{
			return Templates[m_currentTemplateIdx].BitRate;
		}
		public override bool SetTemplate(int idx)
		{
			// An out-of-range index keeps the current selection and returns false.
			if (idx >= 0 && idx < Templates.Length)
			{
				m_currentTemplateIdx = idx;
				return true;
			}
			else
			{
				return false;
			}
		}
		public override bool SetTemplate(string uniqueID)
		{
			bool success = false;
			if (uniqueID == null)
			{
				// A null ID falls back to the subclass default and reports failure.
				m_currentTemplateIdx = DefaultTemplateIndex;
				return success;
			}

			try
			{
				for(int i=0; i < Templates.Length; i++)
				{
					// The ID match is case-insensitive. No match keeps the current index and
					// returns false, while an exception falls back to the default index.
					if (uniqueID.Equals(Templates[i].UniqueID, StringComparison.OrdinalIgnoreCase))
					{
						m_currentTemplateIdx = i;
						success = true;
						break;
					}
				}
			}
			catch
			{
				// log a warning, and continue with original profile
                m_log.Warn("Failure selecting encoding template! " + uniqueID);
				m_currentTemplateIdx = DefaultTemplateIndex;
			}

            return success;
		}

		[Browsable(false)]
		public override bool CanProcess(string srcPath, string dstPath)
		{
			string src = Path.GetExtension(srcPath).ToLowerInvariant();
			string dst = Path.GetExtension(dstPath).ToLowerInvariant();

			bool found = false;
			if (src != null)
			{
				// The extension must be in MediaFile.MusicExtensions. An existing file is also
				// imported to confirm it is music. A nonexistent path passes on its extension
				// alone.
				foreach (string extension in MediaFile.MusicExtensions)
				{
					if (extension.Equals(src, StringComparison.OrdinalIgnoreCase))
					{
						if (File.Exists(srcPath))
						{
							// verify file passed is audio.  mmc3.0 puts tsf files with wrong extension
							MediaItemMusic mi = MediaItem.Import(srcPath, true) as MediaItemMusic;
							if (mi == null)
							{
								// Not music, so the search stops with found still false.
								break;
							}
						}
						found = true;
						break;
					}
				}
			}

			bool done = false;
			if (dst != null)
			{
				// The destination must match this job's TargetFileExt, compared
				// case-insensitively.
				done = dst.Equals(TargetFileExt, StringComparison.OrdinalIgnoreCase);
			}

			if (found)
			{
				return done;
			}
			return false;
		}

		public override void PreProcess()
		{
			// destination path MUST EXIST for kernel encoding to succeed,
			// now that we're allowing any directory to map for output
			string dir = Path.GetDirectoryName(DestinationFilePath);
			if (dir != null && !Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
		}

		//---------------------------------------------------------------------------
		// Performs the actual encoding operation...
		//---------------------------------------------------------------------------
		public override void DoProcess()
		{
			// -100 is a sentinel meaning the kernel call threw instead of returning a code.
			int rc = -100;
			try
			{
				// Passes this object as the progress sink, so the kernel calls SetCompleted and
				// can be cancelled through TestCancel. The template GUID follows the current
				// index.
				rc = PmmkKernel.TranscodeAudio(
							this.SourceFilePath,
							this.DestinationFilePath,
							this.RendererGuid,
							this.TemplateGuids[m_currentTemplateIdx],
							this);
			}
			catch (Exception e)
			{
				m_log.Error(e.Message, e);
			}
			finally
			{
				if (rc >= 0)
				{
					this.BytesProcessed = TotalSizeInBytes;
				}
				else
				{
					// This one HRESULT is treated as a user abort: the status is set directly and
					// no error message is produced.
					if (rc == unchecked((int) 0x8004E00C))
					{
						this.m_status = EJobStatus.UserAbort;
					}
					else
					{
						string error = ResourceMgr.Main.Localized("ErrorOccuredDuringEncoding");
						if (rc != -100)
						{	// not kerneling exception
							// The kernel's text for the code is passed through localization before
							// being shown with the source path.
							error = GetError(rc);
							error = ResourceMgr.Main.Localized(error);
						}
						this.ErrorMessage = string.Format("{0} {1}", error, SourceFilePath);
					}
				}
			}
		}
		public string GetError(int transcodeHR)
		{
			// Translate the transcode HRESULT int a language dependent text message
			// Note the possibility to read required blocks in two steps: First the required
			// size, then the text itself.
			System.Text.StringBuilder message = new System.Text.StringBuilder(256);
			if (PmmkKernel.GetErrorReport(transcodeHR, true, message, 256))
			{
				// Remove leading line feeds from error msg
				string msg = message.ToString();
				string CRLF = "\n";
				// Leading "\n" characters are trimmed. When the kernel has no report, an empty
				// string is returned.
				msg = msg.TrimStart(CRLF.ToCharArray());  
				return msg;
			}
			return String.Empty;
		}


		public void SetDescription(string description)
		{
			// we're currently not doing anything with description updates, just the total
		}

		public void SetTotal(uint total)
		{
			m_total = total;
		}

		public void Begin(string description, uint total)
		{
			m_total = total;
		}

		// if a cancel signal has been sent
		public bool TestCancel()
		{
			// Any abort status, whether user or error, tells the kernel to stop.
			return (Status == EJobStatus.ErrorAbort) || (Status == EJobStatus.UserAbort);
		}

		// if puppet has ended
		public bool End()
		{
			// Always reports not ended.
			return false;
		}

		// if the progress has been set.
		public bool SetCompleted(uint completed)
		{	// gui gets called to do a progress update if it's in screen.
			// For example, 50 of 200 gives 25. A zero total gives Infinity, or NaN when completed
			// is also zero. The return value asks the kernel to cancel.
			ProgressPercentage = 100.0f * (float) completed / (float) m_total;
			ProgressUpdate();
			return TestCancel();
		}
	}

	//---------------------------------------------------------------------------
	/// <summary>
	/// Encoding mp3 options
	/// </summary>
	[Serializable]
	public class TranscodeAudioToMP3 : TranscodeAudioBase
	{
		#region private
		/// <summary>
		/// Enum values are bits per second, and their names double as localization keys.
		/// </summary>
		internal enum EBitRatesMP3
		{
			// Constant bit-rates (CBR)
			MP3_CBR_32K = 32 * 1000,
			MP3_CBR_64K = 64 * 1000,
			MP3_CBR_96K = 96 * 1000,
			MP3_CBR_128K = 128 * 1000,
			MP3_CBR_160K = 160 * 1000,
			MP3_CBR_192K = 192 * 1000,
			MP3_CBR_256K = 256 * 1000,
		};

		// Profiles that can be used...
		internal static EBitRatesMP3[] TemplateRates =		
									{	
										EBitRatesMP3.MP3_CBR_32K,
										EBitRatesMP3.MP3_CBR_64K,
										EBitRatesMP3.MP3_CBR_96K,
										EBitRatesMP3.MP3_CBR_128K,
										EBitRatesMP3.MP3_CBR_160K,
										EBitRatesMP3.MP3_CBR_192K,
										EBitRatesMP3.MP3_CBR_256K,
									};

		// Renderer GUID is DMO MP3 encoder CLSID, DMOCATEGORY_AUDIO_ENCODER, {33D9A762-90C8-11D0-BD43-00A0C911CE86}
		internal static System.Guid GuidRenderer = new System.Guid(0xADFA6A4B, 0xA99B, 0x42E3, 0xAE, 0x1F, 0x8, 0x11, 0x23, 0xAD, 0xA0, 0x4B);

		// Media Type GUIDs, there's one of these for every template.  they're in the same order.
		internal static System.Guid[] GuidTemplates =
										{
											// 2630F36A-21D2-4132-8CB2-54E432479CF6
											new System.Guid((uint)0x2630F36A, (ushort)0x21D2, (ushort)0x4132, 0x8c, 0xb2, 0x54, 0xe4, 0x32, 0x47, 0x9c, 0xf6),
											// 27A4074A-F668-4757-83A4-3FD908A5A7FA
											new System.Guid((uint)0x27A4074A, (ushort)0xF668, (ushort)0x4757, 0x83, 0xa4, 0x3f, 0xd9, 0x08, 0xa5, 0xa7, 0xfa),

											// B0544A55-6623-47f3-BEE6-EEEADB7DC6FB
											new System.Guid((uint)0xB0544A55, (ushort)0x6623, (ushort)0x47f3, 0xbe, 0xe6, 0xee, 0xea, 0xdb, 0x7d, 0xc6, 0xfb),
											// 47815A24-7E31-4aac-B08B-35373B60D62D
											new System.Guid((uint)0x47815A24, (ushort)0x7E31, (ushort)0x4aac, 0xb0, 0x8b, 0x35, 0x37, 0x3b, 0x60, 0xd6, 0x2d),
											// EE8A1757-F0F4-43c4-AF06-F223D9814AAE
											new System.Guid((uint)0xEE8A1757, (ushort)0xF0F4, (ushort)0x43c4, 0xaf, 0x06, 0xf2, 0x23, 0xd9, 0x81, 0x4a, 0xae),

											// 8AB64A16-81F5-46e6-8155-1611D592088C
											new System.Guid((uint)0x8AB64A16, (ushort)0x81F5, (ushort)0x46e6, 0x81, 0x55, 0x16, 0x11, 0xd5, 0x92, 0x08, 0x8c),
											// 9FFDDD33-86C3-4843-BBEB-2226AF40F3AE
											new System.Guid((uint)0x9FFDDD33, (ushort)0x86C3, (ushort)0x4843, 0xbb, 0xeb, 0x22, 0x26, 0xaf, 0x40, 0xf3, 0xae),
									};
		#endregion

		public override string TargetFileExt
		{
			get { return ".mp3"; }
		}

		protected override System.Guid RendererGuid
		{
			get { return GuidRenderer; }
		}
		protected override Guid[] TemplateGuids
		{
			get { return GuidTemplates; }
		}

		/// <summary>
		/// Hides the base static array, so MP3 templates are kept apart from other subclasses.
		/// </summary>
		internal static FileIOTemplate[] m_templates;
		protected override FileIOTemplate[] Templates
		{
			get { return m_templates; }
			set	{ m_templates = value; }
		}

		public TranscodeAudioToMP3()
		{
			// The table is built once, by the first instance, and shared. Names are localized from
			// the enum name, such as "MP3_CBR_128K". IDs are Guid.ToString() in lowercase
			// hyphenated form.
			if (m_templates == null)
			{
				m_templates = new FileIOTemplate[TemplateRates.Length];

				for (int i = 0; i < TemplateRates.Length; i++)
				{
					m_templates[i] = new FileIOTemplate(ResourceMgr.Main.Localized(TemplateRates[i].ToString()), GuidTemplates[i].ToString(), (int) TemplateRates[i]);
				}
			}
		}
	}

	//---------------------------------------------------------------------------
	[Serializable]
	public class TranscodeAudioToAtrac : TranscodeAudioBase
	{
		#region private
		/// <summary>
		/// Enum values are bits per second, and the names serve as localization keys.
		/// </summary>
		internal enum EBitRatesAA3
		{
			// Constant bit-rates (CBR)
			AA3_CBR_48K = 48 * 1000,
			AA3_CBR_64K = 64 * 1000,
			AA3_CBR_96K = 96 * 1000,
			AA3_CBR_128K = 128 * 1000,
			AA3_CBR_160K = 160 * 1000,
			AA3_CBR_192K = 192 * 1000,
			AA3_CBR_256K = 256 * 1000,
			AA3_CBR_320K = 320 * 1000,
		};

		// Profiles that can be used...
		internal static EBitRatesAA3[] TemplateRates =		
									{	
										EBitRatesAA3.AA3_CBR_48K,
										EBitRatesAA3.AA3_CBR_64K,
										EBitRatesAA3.AA3_CBR_96K,
										EBitRatesAA3.AA3_CBR_128K,
										EBitRatesAA3.AA3_CBR_160K,
										EBitRatesAA3.AA3_CBR_192K,
										EBitRatesAA3.AA3_CBR_256K,
										EBitRatesAA3.AA3_CBR_320K,
									};

		// Renderer GUID is AA3+ encoder CLSID, DMOCATEGORY_AUDIO_ENCODER, {F156DC7E-7FCE-4E38-A837-108F42C8B6E5}
		internal static System.Guid GuidRenderer = new System.Guid((uint)0x9FA8F226, (ushort)0x04E6, (ushort)0x49a2, 0x89, 0x4C, 0x37, 0x79, 0x04, 0x23, 0x86, 0x3d);

		// Media Type GUIDs, there's one of these for every template.  they're in the same order.
		internal static System.Guid[] GuidTemplates =
										{
											// 386115C5-F283-4149-A9DD-47122C620292
											new System.Guid((uint)0x386115C5, (ushort)0xF283, (ushort)0x4149, 0xa9, 0xdd, 0x47, 0x12, 0x2c, 0x62, 0x02, 0x92),
											// A51F2C6A-87A6-4dee-9518-82244A3A9F15
											new System.Guid((uint)0xA51F2C6A, (ushort)0x87A6, (ushort)0x4dee, 0x95, 0x18, 0x82, 0x24, 0x4a, 0x3a, 0x9f, 0x15),
											// EB81E6C3-3D35-45e8-AF60-2E0F046A6227
											new System.Guid((uint)0xEB81E6C3, (ushort)0x3D35, (ushort)0x45e8, 0xaf, 0x60, 0x2e, 0x0f, 0x04, 0x6a, 0x62, 0x27),

											// 2DE58CF2-0BFB-4be8-A160-8E5F3407167E
											new System.Guid((uint)0x2DE58CF2, (ushort)0x0BFB, (ushort)0x4be8, 0xa1, 0x60, 0x8e, 0x5f, 0x34, 0x07, 0x16, 0x7e),
											// DF760934-451F-462f-8CFF-9AB51E9B9F9C
											new System.Guid((uint)0xDF760934, (ushort)0x451F, (ushort)0x462f, 0x8c, 0xff, 0x9a, 0xb5, 0x1e, 0x9b, 0x9f, 0x9c),
											// B66AF57F-9376-4f5b-8529-EF475DCB25BB
											new System.Guid((uint)0xB66AF57F, (ushort)0x9376, (ushort)0x4f5b, 0x85, 0x29, 0xef, 0x47, 0x5d, 0xcb, 0x25, 0xbb),

											// CF8DFED5-9798-45e4-A517-E9A5B2836A1E
											new System.Guid((uint)0xCF8DFED5, (ushort)0x9798, (ushort)0x45e4, 0xa5, 0x17, 0xe9, 0xa5, 0xb2, 0x83, 0x6a, 0x1e),
											// C20A4A3F-740F-49dc-B684-7C1ACA2A12A4
											new System.Guid((uint)0xC20A4A3F, (ushort)0x740F, (ushort)0x49dc, 0xb6, 0x84, 0x7c, 0x1a, 0xca, 0x2a, 0x12, 0xa4),
									};
		#endregion

		public override string TargetFileExt
		{
			// These templates target ".aa3" files.
			get { return ".aa3"; }
		}

		protected override System.Guid RendererGuid
		{
			get { return GuidRenderer; }
		}
		protected override Guid[] TemplateGuids
		{
			get { return GuidTemplates; }
		}

		/// <summary>
		/// Separate static table for this subclass, filled by the first constructor call.
		/// </summary>
		private static FileIOTemplate[] m_templates;
		protected override FileIOTemplate[] Templates
		{
			get { return m_templates; }
			set	{ m_templates = value; }
		}

		public TranscodeAudioToAtrac()
		{
			// Built once: localized names, GUID strings as IDs and rates in bits per second.
			if (m_templates == null)
			{
				m_templates = new FileIOTemplate[TemplateRates.Length];

				for (int i = 0; i < TemplateRates.Length; i++)
				{
					m_templates[i] = new FileIOTemplate(ResourceMgr.Main.Localized(TemplateRates[i].ToString()), GuidTemplates[i].ToString(), (int) TemplateRates[i]);
				}
			}
		}
	}
	#endregion

	#region Video
	//---------------------------------------------------------------------------
	/// <summary>
	/// Converts a video file for the device (VideoEncodingFileExt, .mp4) through the engine's
	/// video transcoder, with the template picked in the video view.
	/// </summary>
	[Serializable]
	public class TranscodeVideo : TranscodeAudioBase
	{
		static readonly ILog m_log = LogManager.GetLogger(typeof(TranscodeVideo));

		// Video bit rates (bits per second) of the templates, in template order.
		internal static int[] TemplateRates = { 384 * 1000, 768 * 1000, 1024 * 1000, 1536 * 1000 };
		/// <summary>
		/// Display names are used as they are, without localization.
		/// </summary>
		internal static string[] TemplateNames = { "AVC 320x240 384 kbps", "AVC 320x240 768 kbps", "AVC 480x272 1024 kbps", "AVC 480x272 1536 kbps" };

		// Renderer GUID of the engine's MP4 video writer, and one media type GUID per template.
		internal static System.Guid GuidRenderer = new System.Guid("5B0C9A3E-8D1F-4E4A-9C71-2E6A1F0D7B21");
		internal static System.Guid[] GuidTemplates =
										{
											new System.Guid("0E6F3B51-2A4C-4D8E-A1B7-3C9D5E7F1A01"),
											new System.Guid("0E6F3B51-2A4C-4D8E-A1B7-3C9D5E7F1A02"),
											new System.Guid("0E6F3B51-2A4C-4D8E-A1B7-3C9D5E7F1A03"),
											new System.Guid("0E6F3B51-2A4C-4D8E-A1B7-3C9D5E7F1A04"),
										};

		internal static FileIOTemplate[] m_templates;
		protected override FileIOTemplate[] Templates
		{
			get { return m_templates; }
			set { m_templates = value; }
		}

		protected override System.Guid RendererGuid
		{
			get { return GuidRenderer; }
		}
		protected override Guid[] TemplateGuids
		{
			get { return GuidTemplates; }
		}
		protected override int DefaultTemplateIndex
		{
			// Index 1, the 768 kbps template.
			get { return 1; }
		}

		public override string TargetFileExt
		{
			// Falls back to ".mp4" when no application state exists.
			get { return AppState.State != null ? AppState.State.VideoEncodingFileExt : ".mp4"; }
		}

		public TranscodeVideo()
		{
			// The table is built once and shared by all video jobs. Unlike the audio classes, the
			// base's initial index 3 (1536 kbps) is replaced with the default here.
			if (m_templates == null)
			{
				m_templates = new FileIOTemplate[TemplateRates.Length];
				for (int i = 0; i < TemplateRates.Length; i++)
				{
					m_templates[i] = new FileIOTemplate(TemplateNames[i], GuidTemplates[i].ToString(), TemplateRates[i]);
				}
			}
			m_currentTemplateIdx = DefaultTemplateIndex;
		}

		[Browsable(false)]
		public override bool CanProcess(string srcPath, string dstPath)
		{
			string src = Path.GetExtension(srcPath);
			string dst = Path.GetExtension(dstPath);
			// An empty or missing extension on either path rejects the job.
			if (String.IsNullOrEmpty(src) || String.IsNullOrEmpty(dst))
				return false;
			// Unlike the audio base, there is no file probing: a lowercase match in
			// MediaFile.VideoExtensions and the configured target extension are enough.
			return Array.IndexOf(MediaFile.VideoExtensions, src.ToLowerInvariant()) >= 0
				&& dst.Equals(TargetFileExt, StringComparison.OrdinalIgnoreCase);
		}

		public override void DoProcess()
		{
			int rc = -100;
			try
			{
				// Same kernel flow as the audio base, plus the device-optimization setting from
				// application state.
				rc = PmmkKernel.TranscodeVideo(SourceFilePath, DestinationFilePath, RendererGuid,
							TemplateGuids[m_currentTemplateIdx], this, AppState.State.OptimizeVideoEncodingForDevice);
			}
			catch (Exception e)
			{
				m_log.Error(e.Message, e);
			}
			// Success marks all bytes processed. The same HRESULT as in audio means user abort,
			// and anything else yields a localized error naming the source file.
			if (rc >= 0)
			{
				BytesProcessed = TotalSizeInBytes;
			}
			else if (rc == unchecked((int) 0x8004E00C))
			{
				m_status = EJobStatus.UserAbort;
			}
			else
			{
				string error = rc != -100 ? ResourceMgr.Main.Localized(GetError(rc)) : ResourceMgr.Main.Localized("ErrorOccuredDuringEncoding");
				ErrorMessage = string.Format("{0} {1}", error, SourceFilePath);
			}
		}
	}
	#endregion

	#region CD rip
	//---------------------------------------------------------------------------
	/// <summary>
	/// Rips a CD track (TrackNN.cda) to the CD rip format (CDRipEncodingFileExt) with the MP3
	/// templates. Carries the disc and track for the music ID submission, and reads the music
	/// analysis data (SMFMF) of the new file when music analysis is on.
	/// </summary>
	[Serializable]
	public class TranscodeWAVToFileIO : TranscodeAudioToMP3
	{
		/// <summary>
		/// Disc object kept out of serialization. It is only carried with the job, together with
		/// the track number.
		/// </summary>
		[NonSerialized]
		private object m_cddbDisc;
		private short m_cddbTrack;
		/// <summary>
		/// Music analysis data for the ripped file. It stays null until DoProcess runs the
		/// analysis.
		/// </summary>
		private byte[] m_smfmf;

		public object CddbDisc
		{
			get { return m_cddbDisc; }
			set { m_cddbDisc = value; }
		}

		public short CddbTrack
		{
			get { return m_cddbTrack; }
			set { m_cddbTrack = value; }
		}

		public byte[] SMFMF
		{
			get { return m_smfmf; }
		}

		public override string TargetFileExt
		{
			// Falls back to ".mp3". Encoding still uses the inherited MP3 renderer and templates.
			get { return AppState.State != null ? AppState.State.CDRipEncodingFileExt : ".mp3"; }
		}

		[Browsable(false)]
		public override bool CanProcess(string srcPath, string dstPath)
		{
			// Only ".cda" track sources map to the configured rip extension.
			return ".cda".Equals(Path.GetExtension(srcPath), StringComparison.OrdinalIgnoreCase)
				&& TargetFileExt.Equals(Path.GetExtension(dstPath), StringComparison.OrdinalIgnoreCase);
		}

		public override void DoProcess()
		{
			base.DoProcess();
			// Analysis runs only when the encode was not aborted, analysis is enabled and the
			// output file exists. A set ErrorMessage alone does not block it.
			if (Status != EJobStatus.ErrorAbort && Status != EJobStatus.UserAbort &&
				AppState.State.MusicAnalysisEnabled && File.Exists(DestinationFilePath))
			{
				m_smfmf = MusicAnalysisJob.PerformMusicAnalysis(DestinationFilePath, this, 0);
			}
		}
	}
	#endregion
}
