/*
 * Wraps a kernel metadata interface for one media file. OpenForReading obtains the interface, the
 * properties and picture methods read through it, and CloseForReading releases it. Text and
 * numeric properties share private readers that fill one reused item and rethrow failures after
 * logging. Thumbnail, picture and SMFMF calls return null when nothing can be read. Nothing is
 * cached, and OpenForReading must succeed before any property is read.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using log4net;
using MediaManager.GUI;
using MediaManager.Interfaces;
using MediaManager.Utils;

namespace MediaManager
{

	////////////////////////////////////////////////////////////////////////////////////
	// Encapsulates reading metadata using the kernel
	////////////////////////////////////////////////////////////////////////////////////


	public class MetadataReader
	{
		/// <summary>
		/// Null until OpenForReading succeeds and again after CloseForReading; every read goes
		/// through it.
		/// </summary>
		private IMetadataRead m_metaData = null;

		private static readonly ILog m_log = LogManager.GetLogger(typeof(MetadataReader));
		private string m_workingFile=null;
		/// <summary>
		/// Shared output item passed by ref to each Read call, so it holds only the most recent
		/// read.
		/// </summary>
		MetadataItem m_metaItem = new MetadataItem();

		public MetadataReader(string filePath)
		{
			m_workingFile=filePath;
		}

		public bool OpenForReading(string filePath)
		{ 
			m_workingFile=filePath;
			// A nonzero return code and a null interface both count as failure; the localized
			// message is formatted with the path and logged, and false is returned.
			int nRetCode = PmmkKernel.OpenMetadataForRead(filePath, ref m_metaData);

			if( nRetCode != 0 || m_metaData == null)
			{
				string txt =  ResourceMgr.Main.Localized("FileMetadataIsUnrecognizedOrUnreadableFormat_0");
				string logTxt  = string.Format(txt, filePath);
				m_log.Error(logTxt);
				return false;
			}
			return true;
		}

        /// <summary>
        /// Builds the string from the first textCount characters of the item's text buffer, or
        /// returns empty when Read reports no value. Exceptions are logged with the working file
        /// and rethrown, a missing kernel entry point as fatal. Reading before a successful open
        /// also ends up here through the null interface.
        /// </summary>
        private string ReadString(MetadataEnum en)
        {
            try
            {
                if (m_metaData.Read(en, ref m_metaItem))
                    return new string(m_metaItem.textData, 0, m_metaItem.textCount);
            }
            catch (EntryPointNotFoundException entry)
            {
                m_log.Fatal("Kernel dll entrypoint does not match.. Possible new .dll expected", entry);
                throw entry;
            }
            catch (Exception e)
            {
                m_log.ErrorFormat("ReadString {0} {1}", m_workingFile, e.Message);
                throw e;
            }
            return string.Empty;
        }

        /// <summary>
        /// Same pattern as ReadString, but returns numericData cast to int, or 0 when Read reports
        /// no value.
        /// </summary>
        private int ReadInt(MetadataEnum en)
        {
            try
            {
                if (m_metaData.Read(en, ref m_metaItem))
                    return (int)m_metaItem.numericData;
            }
            catch (EntryPointNotFoundException entry)
            {
                m_log.Fatal("Kernel dll entrypoint does not match.. Possible new .dll expected", entry);
                throw entry;
            }
            catch (Exception e)
            {
                m_log.ErrorFormat("ReadInt {0} {1}", m_workingFile, e.Message);
                throw e;
            }
            return 0;
        }

        /// <summary>
        /// Truncates doubleData to int, so 29.97 comes back as 29; 0 when no value.
        /// </summary>
        private int ReadDouble(MetadataEnum en)
        {
            try
            {
                if (m_metaData.Read(en, ref m_metaItem))
                    return (int)m_metaItem.doubleData;
            }
            catch (EntryPointNotFoundException entry)
            {
                m_log.Fatal("Kernel dll entrypoint does not match.. Possible new .dll expected", entry);
                throw entry;
            }
            catch (Exception e)
            {
                m_log.ErrorFormat("ReadDouble {0} {1}", m_workingFile, e.Message);
                throw e;
            }
            return 0;
        }

		public string Album{ get{ return ReadString(MetadataEnum.Album); } }
		public string AlbumArtist{ get{ return ReadString(MetadataEnum.AlbumArtist); } }
		public string Artist{ get{ return ReadString(MetadataEnum.Artist); } }
		public string Title{ get{ return ReadString(MetadataEnum.Title); } }
		public string SubTitle{ get{ return ReadString(MetadataEnum.SubTitle); } }
		public string Description{ get{ return ReadString(MetadataEnum.Description); } }
		public string Genre{ get{ return ReadString(MetadataEnum.Genre); } }
		public string Year{ get{ return ReadString(MetadataEnum.Year); } }
		public string GracenoteFileID{ get{ return ReadString(MetadataEnum.GracenoteFileID); } }
		public string GracenoteExtendedData{ get{ return ReadString(MetadataEnum.GracenoteExtendedData); } }

		public ERating Rating
		{
			get
			{
				// Exceptions from ReadString propagate; the catch below covers only the matching
				// loop.
				string rating = ReadString(MetadataEnum.Rating);

				try
				{
					if( string.IsNullOrEmpty(rating))
							return ERating.ERating_None;

                    // Compares the stored text, ignoring case, with the localized name of each of
                    // the first 15 enum values. For example, text equal to the localized name of
                    // value 3 yields (ERating)3; no match gives ERating_None.
                    for (int i = 0; i < 15; i++)
                    {
                        string txt = ResourceMgr.Main.Localized(((ERating)i).ToString());
                        if (rating.Equals(txt, StringComparison.OrdinalIgnoreCase))
                            return (ERating)i;
                    }

					return ERating.ERating_None;
				}
				catch
				{
					return ERating.ERating_None;
				}
			}
		}

		public int Bitrate{ get{ return ReadInt(MetadataEnum.Bitrate); } }
		public int Track{ get{ return ReadInt(MetadataEnum.Track); } }
		/// <summary>
		/// Divides the raw integer by 1000, so 2500 becomes 2.5.
		/// </summary>
		public float Duration{ get{ return  ReadInt(MetadataEnum.Duration) / 1000.0f; } }
		public int AudioStreams{ get{ return ReadInt(MetadataEnum.AudioStreams); } }
		public int VideoStreams{ get{ return ReadInt(MetadataEnum.VideoStreams); } }
		public bool H264{ get{ return Convert.ToBoolean(ReadInt(MetadataEnum.H264)); } }
		public int FrameWidth{ get{ return ReadInt(MetadataEnum.FrameWidth); } }
		public int FrameHeight{ get{ return ReadInt(MetadataEnum.FrameHeight); } }
		public int FPS{ get{ return ReadDouble(MetadataEnum.FPS); } }

		/// <summary>
		/// Returns the best matched thumbnail for the size
		/// </summary>
		public Image ReadThumbnail( int width, int height, bool applyCheckersToAlpha )
		{
			// Stays -1 when no interface is open, which makes the method return null.
			int pixelCount = -1;
			Bitmap b = null;
			
			if( m_metaData != null)
			{
				int nframeNumber = 0;
				PixelFormat fm = PixelFormat.Format32bppRgb;	// read as the thumbnail with 32 bit color
				b = new Bitmap(width,height, fm);

				Rectangle rct = new Rectangle( 0,0,width,height);
				// Locking exposes the bitmap's pixel memory so the kernel can write the thumbnail
				// directly through Scan0; the bits are unlocked before the bitmap is returned.
				BitmapData d = b.LockBits( rct, ImageLockMode.ReadWrite, fm );

				// The chosen frame number is not used; a negative pixel count means no thumbnail
				// was produced.
				m_metaData.GetBestThumb(out nframeNumber, d.Scan0, width, height,out pixelCount, applyCheckersToAlpha);

				b.UnlockBits( d );
			}

			if( pixelCount < 0 )
				return null;

			return b;
		}

		/// <summary>
		/// Returns the thumbnail for the frame index
		/// </summary>
		public Image ReadThumbnail(int width, int height, int frameIndex, bool applyCheckersToAlpha)
		{
			int pixelCount = -1;
			Bitmap b = null;
			
			if( m_metaData != null)
			{
				PixelFormat fm = PixelFormat.Format32bppRgb;	// read as the thumbnail with 32 bit color
				b = new Bitmap(width,height, fm);

				Rectangle rct = new Rectangle( 0,0,width,height);
				BitmapData d = b.LockBits( rct, ImageLockMode.ReadWrite, fm );

                // Fills the bitmap from the given frame index; a negative pixel count makes the
                // method return null.
                m_metaData.GetThumbForIndex(frameIndex, d.Scan0, width, height, out pixelCount, applyCheckersToAlpha);

				b.UnlockBits( d );
			}

			if( pixelCount < 0 )
				return null;

			return b;
		}

		public Image GetPicture( PictureTypeEnum pictureType )
		{
			Image img = null;

			try
			{
				int pictureSize;
				// Asks for the size first so the buffer can be allocated, then fetches the bytes
				// into it and decodes them as an image.
				if (m_metaData != null && m_metaData.IsPictureAvailable(pictureType, out pictureSize))
				{
					byte[] pictureBuffer = new byte[pictureSize];
					bool retval = m_metaData.GetPicture(pictureType, null, null, ref pictureSize, pictureBuffer);
					if (retval)
					{
						MemoryStream stream = new MemoryStream(pictureBuffer);
						img = Image.FromStream(stream);
					}
				}
			}
			catch(Exception ex)
			{
				// Any failure, including bytes that cannot be decoded, is logged as a warning and
				// yields null instead of throwing.
				img = null;
				if (m_log.IsWarnEnabled)
					m_log.Warn("Picture type " + pictureType + " is not properly embedded in media file. " + ex.Message );
			}

			return img;
		}

        public byte[] GetSmfmf()
        {
            byte[] smfmfBytes = null;

            try
            {
				int smfmfSize;
                // Same two-step read as GetPicture; a false result or any exception yields null.
                if (m_metaData != null && m_metaData.IsSmfmfAvailable(out smfmfSize) )
                {
                    smfmfBytes = new byte[smfmfSize];
                    bool retval = m_metaData.GetSmfmf(ref smfmfSize, smfmfBytes);
                    if (!retval)
                        smfmfBytes = null;
                }
            }
            catch( Exception ex)
            {
                smfmfBytes = null;
                if (m_log.IsWarnEnabled)
                    m_log.Warn("SMFMF data is not properly embedded in media file. " + ex.Message);
            }

            return smfmfBytes;
        }


		
		public void CloseForReading()
		{
			if( m_metaData != null )
			{
				// Releasing and clearing the field makes a second call do nothing; later thumbnail
				// and picture calls then return null.
				System.Runtime.InteropServices.Marshal.ReleaseComObject(m_metaData);
				m_metaData = null;
			}
		}


	}
}
