using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using PortableDeviceApiLib;
using PortableDeviceTypesLib;
using Lucene.Net;
using Lucene.Net.Documents;
using log4net;
using Sony.MediaSoftware.Kernel;
using MediaManager.Utils;
using MediaManager.Interfaces;
using MediaManager.GUI;
using MediaManager.WpdApi;
using MediaManager.Properties;

namespace MediaManager
{
	/// <summary>
	/// Serialized to XML under this element name; members marked XmlIgnore, such as the images and
	/// YearString, are not written and are rebuilt from other state when read.
	/// </summary>
	[XmlRoot("MediaItemMusic")]
	public class MediaItemMusic : MediaItem
	{
		private static readonly ILog m_log = LogManager.GetLogger(typeof(MediaItemMusic));

		/// <summary>
		/// Raw analysis block read from the file by GetSmfmf and written back by
		/// ExportMetadataToFile; null means no analysis data, which SensMeStatusString reports and
		/// EstimateEncodedSize counts as zero bytes.
		/// </summary>
		private byte[] m_SMFMFBlock;										// in-file sensme file metadata
		private string m_originalAlbum = string.Empty;
		private string m_composer = string.Empty;
		/// <summary>
		/// MinValue means no known year; the Year setter stores only January 1 of a year, while
		/// device reads can store a full date.
		/// </summary>
		private DateTime m_releaseDate = DateTime.MinValue;
		/// <summary>
		/// Copied from the file tags and written back unchanged; unlike most setters here, the
		/// Gracenote setters do not call Modify.
		/// </summary>
		private string m_gracenoteFileID = string.Empty;
		private string m_gracenoteExtendedData = string.Empty;

		public static string[] AACExtensions = new string[] { ".m4a", ".m4b", ".aac", ".mp4", ".3gp" };
		/// <summary>
		/// Extensions whose tracks may be looked up in the iTunes library when Title, Track or
		/// Artist is missing; compared against the lower-cased SrcFileType.
		/// </summary>
		public static string[] ITunesExtensions = new string[] { ".m4a", ".m4b" };
		/// <summary>
		/// Shared by every instance and created at most once, the first time a qualifying track
		/// needs it and the library file exists; it is not reloaded afterwards.
		/// </summary>
		private static ITunesLibraryParser m_iTunesLibraryParser = null;

		/// <summary>
		/// Constructor.
		/// </summary>
		public MediaItemMusic()
			: base()
		{
			MediaType = EMediaType.EMediaType_Music;
		}

		public string							Composer
		{
			get
			{
				return m_composer;
			}
			set
			{
				m_composer = value;
				Modify();
			}
		}

		/// <summary>
		/// Splits Composer on every character of splitDelimiters, so with ';' among them "A;B"
		/// gives two names; returns null only when the field is null.
		/// </summary>
		public string[]							ComposerArray
		{
			get
			{
				if (m_composer != null)
				{
					return m_composer.Split(splitDelimiters.ToCharArray());
				}
				return null;
			}
			set
			{
				// Joins the array back into one string and stores it through Composer, which also
				// marks the item modified.
				Composer = CreateDelimitedString(value);
				Modify();
			}
		}

		/// <summary>
		/// Album artist has no field of its own: it reads and writes Description, so setting either
		/// one changes both.
		/// </summary>
		public string							AlbumArtist
		{
			get
			{
				return Description;
			}
			set
			{
				Description = value;
			}
		}

		public string OriginalAlbum
		{
			get
			{
				return m_originalAlbum;
			}
			set
			{
				m_originalAlbum = value;
				Modify();
			}
		}

		public override EMediaType					MediaType
		{
			get
			{
				return m_mediaType;
			}
			set
			{
				m_mediaType = value;
				Modify();
			}
		}

		/// <summary>
		/// Track is kept in the base field m_episodeTrack; GetMetadataAndThumbImages writes that
		/// field directly when it takes a track number from the file name.
		/// </summary>
		public short Track
		{
			get
			{
				return m_episodeTrack;
			}
			set
			{
				m_episodeTrack = value;
				Modify();
			}
		}

		/// <summary>
		/// String representation of the record.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(Title);
			sb.Append(" ");
			sb.Append(SrcFileType);
			sb.Append(" ");
			sb.Append(Genre);
			sb.Append(" ");
			sb.Append(Artist);
			sb.Append(" ");
			sb.Append(Album);
			sb.Append(" ");
			sb.Append(Description);
			sb.Append(" ");
			sb.Append(SrcFilePath);
			sb.Append(" ");
			if (Year > 0)
			{
				sb.Append(Year);
				sb.Append(" ");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Return a Lucene document.
		/// </summary>
		public override Document ToDocument()
		{
			// Returns null until metadata has been loaded, so callers that index items must skip a
			// null result.
			if (!ArePropertiesUpToDate)
			{
				return null;
			}

			Document document = new Document();
			if (!string.IsNullOrEmpty(Title))
			{
				// Text fields are analyzed but not stored; only "id" is stored, so a search hit
				// yields the ID with which to look the item up.
				document.Add(new TextField("title", Title, Field.Store.NO));
			}
			if (!string.IsNullOrEmpty(Artist))
			{
				document.Add(new TextField("artist", Artist, Field.Store.NO));
			}
			if (!string.IsNullOrEmpty(Album))
			{
				document.Add(new TextField("album", Album, Field.Store.NO));
			}
			if (!string.IsNullOrEmpty(Genre))
			{
				document.Add(new TextField("genre", Genre, Field.Store.NO));
			}
			// The date field is always added, even when every tag is empty.
			document.Add(new TextField("date", LastModifyDateString, Field.Store.NO));
			if (Year > 0)
			{
				document.Add(new TextField("year", Year.ToString(), Field.Store.NO));
			}
			if (Track > 0)
			{
				// The "0#" format pads to two digits: track 7 is indexed as "07" and track 12 as
				// "12".
				document.Add(new TextField("track", Track.ToString("0#"), Field.Store.NO));
			}
			document.Add(new TextField("fulltext", ToString(), Field.Store.NO));
			document.Add(new StringField("id", ID, Field.Store.YES));
			return document;
		}

		public override string InfoString()
		{
			// With no media file there is no type or bitrate to report, so the info line is empty.
			if (MediaFiles.Count < 1)
			{
				return string.Empty;
			}
			string bitrate = BitrateString;
			if (string.IsNullOrEmpty(bitrate))
			{
				// An unknown bitrate is shown as "-" so the localized format still receives two
				// values.
				bitrate = "-";
			}
			return String.Format(ResourceMgr.Main.Localized("Type_0_BitRate_1"), SrcFileType, bitrate);
		}

		[XmlIgnore]
		public override Image ThumbImageSmall
		{
			get
			{
				// While properties are stale the placeholder is returned without being cached, so
				// the real thumbnail is fetched on a later read once metadata is loaded.
				if (m_thumbImageSmall == null)
				{
					if (!ArePropertiesUpToDate)
					{
						return Resources.ThumbnailMusicPlaceholder_small;
					}
					m_thumbImageSmall = base.ThumbImageSmall;
				}
				// The base getter can also yield null when the item has no art; the placeholder is
				// returned then too, and the null field means the next read tries again.
				if (m_thumbImageSmall == null)
				{
					return Resources.ThumbnailMusicPlaceholder_small;
				}
				return m_thumbImageSmall;
			}
			set
			{
				m_thumbImageSmall = value;
			}
		}

		[XmlIgnore]
		public override Image ThumbImageLarge
		{
			get
			{
				// Resolves the large image once and caches it in m_thumbImageLarge; the
				// placeholder is returned without caching while properties are stale.
				if (m_thumbImageLarge == null)
				{
					if (!ArePropertiesUpToDate)
					{
						return Resources.ThumbnailMusicPlaceholder;
					}

					m_thumbImageLarge = base.ThumbImageLarge;
					// When the base getter finds nothing and the source file is local, folder art
					// beside the file is tried next.
					if ((m_thumbImageLarge == null) && File.Exists(SrcFilePath))
					{
						// ThumbFile is pointed temporarily at the folder image so the base getter
						// loads it; the cache path is kept here and restored afterwards.
						string thumbFileBackup = m_thumbFile;
						// Mpeg4 often does not have the art in the metadata.
						string folderPath = Path.GetDirectoryName(SrcFilePath);
						if (File.Exists(Path.Combine(folderPath, @"folder.jpg")))
						{
							ThumbFile = Path.Combine(folderPath, @"folder.jpg");
							m_thumbImageLarge = base.ThumbImageLarge;
							try
							{ File.Delete(ThumbFile); } catch { }
						}
						// Checked after folder.jpg, so when both files exist the image from
						// AlbumArtSmall.jpg is the one kept.
						if (File.Exists(Path.Combine(folderPath, @"AlbumArtSmall.jpg")))
						{
							ThumbFile = Path.Combine(folderPath, @"AlbumArtSmall.jpg");
							m_thumbImageLarge = base.ThumbImageLarge;
							try
							{ File.Delete(ThumbFile); } catch { }
						}
						m_thumbFile = thumbFileBackup;
						// An image found in the folder is saved under the restored cache path, so
						// later reads and other tracks of the same album find it in the cache.
						if ((m_thumbFile != null) && (m_thumbImageLarge != null))
						{
							ThumbImageLargeSave(m_thumbImageLarge, m_thumbFile);
						}
					}
				}
				return m_thumbImageLarge;
			}
			set
			{
				m_thumbImageLarge = value;
			}
		}

		public int									Year
		{
			get
			{
				// MinValue is the "no year" marker, reported as 0 so callers can test Year > 0.
				if (m_releaseDate == DateTime.MinValue)
				{
					return 0;
				}
				return m_releaseDate.Year;
			}
			set
			{
				// Values below 50, including 0 and negatives, clear the date; any other value is
				// stored as January 1 of that year, so 1999 becomes 1999-01-01 and reads back as
				// 1999.
				if (value < 50)
				{
					m_releaseDate = DateTime.MinValue;
				}
				else
				{
					m_releaseDate = new DateTime(value, 1, 1);
				}
				Modify();
			}
		}

		[XmlIgnore]
		public string							YearString
		{
			get
			{
				// Returns null rather than an empty string when no year is known;
				// ExportMetadataToFile passes this value straight into the Year metadata item.
				if (Year > 0)
				{
					return Year.ToString();
				}
				return null;
			}
		}

		public byte[]								SMFMF
		{
			get
			{
				return m_SMFMFBlock;
			}
			set
			{
				m_SMFMFBlock = value;
				Modify();
			}
		}

		public string							SensMeStatusString
		{
			get
			{
				// DRM-protected or opaque items cannot be analyzed, so that status is reported
				// first, whatever SMFMF holds.
				if (IsDRMProtected || Opaque)
				{
					return ResourceMgr.Main.Localized("MusicAnalysisImpossible");
				}
				if (SMFMF == null)
				{
					// A missing local file (for example a device path) gives an empty status
					// instead of "not available".
					if (!System.IO.File.Exists(SrcFilePath))
					{
						return string.Empty;
					}
					return ResourceMgr.Main.Localized("MusicAnalysisDataNotAvailable");
				}
				return ResourceMgr.Main.Localized("MusicAnalysisDataAvailable");
			}
		}

		public string GracenoteFileID
		{
			get
			{
				return m_gracenoteFileID;
			}
			set
			{
				m_gracenoteFileID = value;
			}
		}

		public string GracenoteExtendedData
		{
			get
			{
				return m_gracenoteExtendedData;
			}
			set
			{
				m_gracenoteExtendedData = value;
			}
		}

		/// <summary>
		/// Estimate the size of the music after transcoding
		/// </summary>
		override public long EstimateEncodedSize(int targetBitRate)
		{
			// The cluster size of the current device is used to round the estimate up to whole
			// clusters.
			long cluster = MainForm.CurrentDevice.ClusterSize;
			long fileLength = 0;

			if (MediaFiles.Count > 0)
			{
				// The encoded size is estimated only when a target rate is given, the runtime is
				// known, the file is not opaque and the source rate is unknown or higher than the
				// target; otherwise the file is assumed to be copied unchanged and its current
				// sizes are summed.
				if ((targetBitRate > 0) &&
					(Runtime > 0) && !Opaque &&
					((MediaFiles.Default.Bitrate == 0) ||
						(targetBitRate < MediaFiles.Default.Bitrate)))
				{
					// targetBitRate / 8 is integer division: for a target of 128 and a Runtime of
					// 200 this gives 200 × 16 × 1.0125 = 3240; a target below 8 gives 0.
					fileLength = (long)((Runtime * (targetBitRate / 8)) * 1.0125);      //Seconds x kBytes / Sec = kBytes
				}
				else
				{
					foreach (MediaFile mediaFile in MediaFiles)
					{
						fileLength += mediaFile.Size;
					}
				}
			}

			if (SMFMF != null)
			{
				fileLength += SMFMF.Length;
			}

			// Add a thumbnail
			if (ThumbImageLarge != null)
			{
				// A fixed 65536 is reserved for embedded cover art whenever a large thumbnail
				// exists.
				fileLength += 65536;
			}

			// Round up to the neareset cluster
			return ((fileLength / cluster) + 1) * cluster;
		}

		/// <summary>
		/// Builds the cached large and small thumbnails from the embedded picture that
		/// ImportFileIO's reader exposes, with folder images as a fallback, and saves the large one
		/// to the cache file path.
		/// </summary>
		private void LoadThumbnailFromMetadata(MetadataReader itemReader)
		{
			// Properties are marked current before any thumbnail work, so the ThumbImageLarge
			// getter reached through this path does not return the placeholder.
			ArePropertiesUpToDate = true;

			// The front cover is preferred; any picture tagged "other" is used only when there is
			// no front cover.
			Image thumb = itemReader.GetPicture(PictureTypeEnum.ePictFrontCover);
			if (thumb == null)
			{
				thumb = itemReader.GetPicture(PictureTypeEnum.ePictOther);
			}
			DisposeOfThumbs();
			if (thumb == null)
			{
				// Mpeg4 often does not have the art in the metadata.
				string thumbFileBackup = m_thumbFile;
				string folderPath = Path.GetDirectoryName(SrcFilePath);
				if (File.Exists(Path.Combine(folderPath, "folder.jpg")))
				{
					ThumbFile = Path.Combine(folderPath, "folder.jpg");
					thumb = base.ThumbImageLarge;
					try { File.Delete(ThumbFile); }
					catch { }
				}
				if (File.Exists(Path.Combine(folderPath, "AlbumArtSmall.jpg")))
				{
					ThumbFile = Path.Combine(folderPath, "AlbumArtSmall.jpg");
					thumb = base.ThumbImageLarge;
					try { File.Delete(ThumbFile); }
					catch { }
				}
				m_thumbFile = thumbFileBackup;

				if ((m_thumbFile != null) && (thumb != null))
				{
					ThumbImageLargeSave(m_thumbImageLarge, m_thumbFile);
				}
			}
			if (thumb != null)
			{
				// The large image is rebuilt when none is cached or when the source is at least
				// the configured large size in either dimension, and the new large image is saved
				// to the cache file when a path is known.
				if ((m_thumbImageLarge == null) ||
					(thumb.Width >= AppState.State.ThumbnailWidthLarge) ||
					(thumb.Height >= AppState.State.ThumbnailHeightLarge)
				)
				{
					m_thumbImageLarge = ImageTools.ScaleToSize(thumb, AppState.State.ThumbnailWidthLarge, AppState.State.ThumbnailHeightLarge, true, InterpolationMode.HighQualityBilinear);
					// Clearing the small image makes the ThumbImageSmall getter derive it again,
					// now from the new large image.
					m_thumbImageSmall = null;
					if (m_thumbFile != null)
					{
						ThumbImageLargeSave(m_thumbImageLarge, m_thumbFile);
					}
				}
				else if ((m_thumbImageSmall == null)
					|| (thumb.Width >= AppConsts.ThumbnailWidthSmall)
					|| (thumb.Height >= AppConsts.ThumbnailHeightSmall)
				)
				{
					m_thumbImageSmall = ImageTools.CreateThumbnail(thumb, AppConsts.ThumbnailWidthSmall, AppConsts.ThumbnailHeightSmall, 3);
				}
				// The source image is disposed in every branch; only the scaled copies are kept.
				thumb.Dispose();
			}
			else
			{
				// With no picture found anywhere, the cache path and both images are cleared so
				// the getters fall back to placeholders.
				m_thumbFile = null;
				m_thumbImageLarge = null;
				m_thumbImageSmall = null;
			}
		}

		/// <summary>
		/// Extract interesting metadata from the full media file.
		/// </summary>
		public bool ImportFileIO(string filePath)
		{
			// Reads tags from a local file into this item; returns false when the default media
			// file is not available, the reader cannot open the file, or reading throws.
			MediaFile mediaFile = MediaFiles.Default;
			bool isSuccessful = mediaFile.Available;
			if (isSuccessful)
			{
				// The modify date follows the file's write time; ExportMetadataToFile later
				// restores this time on the file after writing tags.
				LastModifyDateUtc = File.GetLastWriteTimeUtc(filePath);
				Name = Path.GetFileNameWithoutExtension(filePath);

				MetadataReader metaDataReader = null;
				try
				{
					metaDataReader = new MetadataReader(filePath);
					if ((metaDataReader != null) && metaDataReader.OpenForReading(filePath))
					{
						Title = metaDataReader.Title.Trim();
						// Description is read first, but the next AlbumArtist assignment writes
						// the same property, so the album-artist tag is the value that remains.
						Description = metaDataReader.Description.Trim();
						Rating = metaDataReader.Rating;
						Artist = metaDataReader.Artist.Trim();
						AlbumArtist = metaDataReader.AlbumArtist.Trim();
						Album = metaDataReader.Album.Trim();
						Genre = metaDataReader.Genre.Trim();
						// Reader values are cast to short without range checks before being
						// stored.
						Track = (short)metaDataReader.Track;
						Duration = metaDataReader.Duration;
						mediaFile.Bitrate = metaDataReader.Bitrate;
						VideoStreamCount = (short)metaDataReader.VideoStreams;
						AudioStreamCount = (short)metaDataReader.AudioStreams;
						GracenoteFileID = metaDataReader.GracenoteFileID;
						GracenoteExtendedData = metaDataReader.GracenoteExtendedData;

						// Only the first four characters count as the year: "2004-05-01" gives
						// 2004, while "04" is skipped as too short.
						string year = metaDataReader.Year;
						if (!string.IsNullOrEmpty(year) && (year.Length >= 4))
						{
							int number = 0;
							if (int.TryParse(year.Substring(0, 4), out number))
							{
								Year = number;
							}
						}

						// The thumbnail cache key needs an album; with an album artist (or else
						// the artist) the name is "Artist_Album", its hash code in hex plus
						// ".jpg", inside the cache folder; without an album there is no cache
						// file.
						m_thumbFile = null;
						if (!string.IsNullOrEmpty(Album))
						{
							if (!string.IsNullOrEmpty(AlbumArtist))
							{
								m_thumbFile = FileSystemUtils.ValidateFilePath(AlbumArtist);
							}
							else if (!string.IsNullOrEmpty(Artist))
							{
								m_thumbFile = FileSystemUtils.ValidateFilePath(Artist);
							}
							m_thumbFile = m_thumbFile + "_" + FileSystemUtils.ValidateFilePath(Album);
							m_thumbFile = m_thumbFile.GetHashCode().ToString("X") + ".jpg";
							m_thumbFile = Path.Combine(AppConsts.ThumbnailImageCachePath, m_thumbFile);
						}
						// Embedded art is decoded only when there is no cache key or the cache
						// file does not exist yet, so tracks of an already cached album skip the
						// picture extraction.
						if ((m_thumbFile == null) || !File.Exists(m_thumbFile))
						{
							LoadThumbnailFromMetadata(metaDataReader);
						}

						// Assigned on every successful read, so analysis data that is no longer in
						// the file becomes whatever GetSmfmf returns.
						SMFMF = metaDataReader.GetSmfmf();
					}
					else
					{
						m_log.ErrorFormat("Cannot read metadata {0}", filePath);
						isSuccessful = false;
					}
				}
				catch (Exception ex)
				{
					m_log.ErrorFormat("Cannot read metadata {0} {1}", filePath, ex.Message);
					isSuccessful = false;
				}
				finally
				{
					if (metaDataReader != null)
					{
						// The reader is closed even when opening or reading failed.
						metaDataReader.CloseForReading();
					}
				}
			}
			return isSuccessful;
		}

		/// <summary>
		/// Update the WPD object with metadata.
		/// </summary>
		protected override bool SetMetadataOfWPDObject(string filePath)
		{
			// Writes this item's tags, and optionally its album art and album membership, to the
			// matching object on the current MTP device; returns false when there is no such
			// device or object.
			bool metadataChanged = false;
			MobilePortableDevice mobilePortableDevice = MainForm.CurrentDevice as MobilePortableDevice;
			if (mobilePortableDevice == null)
			{
				return false;
			}
			string objectID = mobilePortableDevice.WPDevice.FindObjectByPath(filePath);
			if (!string.IsNullOrEmpty(objectID))
			{
				try
				{
					// Objects of unspecified content type are treated as non-media and keep their
					// object name; their media properties are still written.
					bool isMedia = true;

					// Determine if this is a media object
					PropVariant contentTypeProperty = mobilePortableDevice.WPDevice.GetProperty(objectID, PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE);
					if (contentTypeProperty.Guid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_UNSPECIFIED))
					{
						isMedia = false;
					}

					// Save the current metadata
					IPortableDeviceValues properties = new PortableDeviceTypesLib.PortableDeviceValuesClass() as IPortableDeviceValues;
					// Each property below is set only when the device reports it as writable, so a
					// device that rejects a key is never sent it.
					List<PortableDeviceApiLib._tagpropertykey> writablePropertyKeys = mobilePortableDevice.WPDevice.GetWritablePropertyKeys(objectID);
					MediaFile mediaFile = MediaFiles.Default;

					if (!string.IsNullOrEmpty(Title))
					{
						if (isMedia)
						{
							if (writablePropertyKeys.Contains(PortableDevicePKeys.WPD_OBJECT_NAME))
							{
								properties.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_NAME, Title);
							}
						}
					}
					if (!string.IsNullOrEmpty(Title) && writablePropertyKeys.Contains(PortableDevicePKeys.WPD_MEDIA_TITLE))
					{
						properties.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_TITLE, Title);
					}
					if (!string.IsNullOrEmpty(Description) && writablePropertyKeys.Contains(PortableDevicePKeys.WPD_MEDIA_DESCRIPTION))
					{
						properties.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_DESCRIPTION, Description);
					}
					if (!string.IsNullOrEmpty(Genre) && writablePropertyKeys.Contains(PortableDevicePKeys.WPD_MEDIA_GENRE))
					{
						properties.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_GENRE, Genre);
					}
					if (!string.IsNullOrEmpty(Album) && writablePropertyKeys.Contains(PortableDevicePKeys.WPD_MUSIC_ALBUM))
					{
						properties.SetStringValue(ref PortableDevicePKeys.WPD_MUSIC_ALBUM, Album);
					}
					if (!string.IsNullOrEmpty(Artist) && writablePropertyKeys.Contains(PortableDevicePKeys.WPD_MEDIA_ARTIST))
					{
						properties.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_ARTIST, Artist);
					}
					if (!string.IsNullOrEmpty(AlbumArtist) && writablePropertyKeys.Contains(PortableDevicePKeys.WPD_MEDIA_ALBUM_ARTIST))
					{
						properties.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_ALBUM_ARTIST, AlbumArtist);
					}
					if (writablePropertyKeys.Contains(PortableDevicePKeys.WPD_MEDIA_RELEASE_DATE))
					{
						if (m_releaseDate > DateTime.MinValue)
						{
							PropVariant propVariant = new PropVariant();
							propVariant.Date = m_releaseDate;
							PortableDeviceApiLib.tag_inner_PROPVARIANT pv = propVariant.InnerPropVariant;
							properties.SetValue(ref PortableDevicePKeys.WPD_MEDIA_RELEASE_DATE, ref pv);
						}
					}
					if (writablePropertyKeys.Contains(PortableDevicePKeys.WPD_MEDIA_DURATION))
					{
						// Duration is sent to the device in milliseconds, rounded: 215.4 becomes
						// 215400; GetMetadataFromWPDObject divides by 1000 on the way back.
						properties.SetUnsignedLargeIntegerValue(ref PortableDevicePKeys.WPD_MEDIA_DURATION, (ulong)Math.Round(Duration * 1000));
					}
					if (writablePropertyKeys.Contains(PortableDevicePKeys.WPD_MUSIC_TRACK))
					{
						properties.SetUnsignedIntegerValue(ref PortableDevicePKeys.WPD_MUSIC_TRACK, (uint)Track);
					}
					if (writablePropertyKeys.Contains(PortableDevicePKeys.WPD_MEDIA_TOTAL_BITRATE))
					{
						properties.SetUnsignedIntegerValue(ref PortableDevicePKeys.WPD_MEDIA_TOTAL_BITRATE, (uint)mediaFile.Bitrate);
					}
					if (writablePropertyKeys.Contains(PortableDevicePKeys.WPD_AUDIO_BITRATE))
					{
						properties.SetUnsignedIntegerValue(ref PortableDevicePKeys.WPD_AUDIO_BITRATE, (uint)mediaFile.Bitrate);
					}
					if (writablePropertyKeys.Contains(PortableDevicePKeys.WPD_OBJECT_IS_DRM_PROTECTED))
					{
						properties.SetBoolValue(ref PortableDevicePKeys.WPD_OBJECT_IS_DRM_PROTECTED, IsDRMProtected ? 1 : 0);
					}
					uint itemCount = 0;
					// The device is called only when at least one property was collected.
					properties.GetCount(ref itemCount);
					if (itemCount > 0)
					{
						mobilePortableDevice.WPDevice.SetAllProperties(objectID, ref properties);
					}

					// Save the album art
					if ((AppState.State.MusicAlbumsEnabled) && !string.IsNullOrEmpty(m_thumbFile) && File.Exists(m_thumbFile))
					{
						try
						{
							string albumsFolderPath = Path.Combine(mobilePortableDevice.RootPath, "Albums");
							if (!mobilePortableDevice.DirectoryExists(albumsFolderPath))
							{
								mobilePortableDevice.DirectoryCreateDirectory(albumsFolderPath);
							}
							string albumsFolderID = mobilePortableDevice.WPDevice.FindObjectByPath(albumsFolderPath);
							if (!string.IsNullOrEmpty(albumsFolderID))
							{
								string albumPath = Path.Combine(albumsFolderPath, Album + ArtistNoThe) + ".alb";
								string albumFileID = mobilePortableDevice.WPDevice.FindObjectByPath(albumPath);
								DateTime thumbFileLastWriteTime = File.GetLastWriteTime(m_thumbFile);
								DateTime albumFileLastWriteTime = DateTime.MinValue;
								if (!string.IsNullOrEmpty(albumFileID))
								{
									albumFileLastWriteTime = mobilePortableDevice.GetFileLastWriteTime(albumPath);
									// An existing album object gets new art only when the local
									// cache file is newer than the album object on the device.
									if (thumbFileLastWriteTime > albumFileLastWriteTime)
									{
										mobilePortableDevice.WPDevice.CopyResourceFileToDevice(
											albumFileID,
											ref PortableDevicePKeys.WPD_RESOURCE_ALBUM_ART,
											m_thumbFile
										);
										// The thread pauses briefly after each art copy before
										// making further device calls.
										System.Threading.Thread.Sleep(50);
									}
								}

								// A missing album object is created as an audio-album object and
								// given the art straight away.
								if (string.IsNullOrEmpty(albumFileID))
								{
									albumFileID = mobilePortableDevice.WPDevice.CreatePropertyOnlyObject(
										albumsFolderID,
										ref PortableDeviceGuids.WPD_CONTENT_TYPE_AUDIO_ALBUM,
										ref PortableDeviceGuids.WPD_OBJECT_FORMAT_AUDIO_ALBUM,
										albumPath
									);

									mobilePortableDevice.WPDevice.CopyResourceFileToDevice(
										albumFileID,
										ref PortableDevicePKeys.WPD_RESOURCE_ALBUM_ART,
										m_thumbFile
									);
									System.Threading.Thread.Sleep(50);
								}

								// prepare to update album metadata
								albumFileID = mobilePortableDevice.WPDevice.FindObjectByPath(albumPath);
								properties = mobilePortableDevice.WPDevice.GetAllProperties(albumFileID);
								properties.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_GENRE, Genre);
								IPortableDevicePropVariantCollection references;
								try
								{
									// An album without a references list yet gets a new empty
									// collection; this track's object ID is then appended, which
									// adds the track to the album.
									properties.GetIPortableDevicePropVariantCollectionValue(ref PortableDevicePKeys.WPD_OBJECT_REFERENCES, out references);
								}
								catch
								{
									references = new PortableDevicePropVariantCollectionClass() as IPortableDevicePropVariantCollection;
								}
								PortableDeviceApiLib.tag_inner_PROPVARIANT pv;
								MediaManager.WpdApi.PortableDevice.StringToInnerPropVariant(objectID, out pv);
								references.Add(ref pv);
								properties.SetIPortableDevicePropVariantCollectionValue(ref PortableDevicePKeys.WPD_OBJECT_REFERENCES, references);

								mobilePortableDevice.WPDevice.SetAllProperties(albumFileID, ref properties);
							}
						}
						catch (Exception e)
						{
							m_log.Warn(e.Message, e);
							metadataChanged = false;
						}
					}

					// Reaching this point counts as success even if the album-art block above
					// logged a warning.
					metadataChanged = true;
				}
				catch (Exception e)
				{
					m_log.Warn(e.Message, e);
					metadataChanged = false;
				}
			}
			return metadataChanged;
		}

		/// <summary>
		/// Update the metadata from the WPD object.
		/// </summary>
		protected override bool GetMetadataFromWPDObject(string filePath)
		{
			// Fills this item from the properties of a device object and, when needed, from the
			// library record or folder names; also fetches album art into the local thumbnail
			// cache.
			bool isSuccessful = false;
			MobilePortableDevice mobilePortableDevice = MainForm.CurrentDevice as MobilePortableDevice;
			if (mobilePortableDevice == null)
			{
				return false;
			}

			// Do not process .mp4 or .3gp unless music
			if (Path.GetExtension(filePath).Equals(".mp4", StringComparison.OrdinalIgnoreCase) ||
				Path.GetExtension(filePath).Equals(".3gp", StringComparison.OrdinalIgnoreCase)
			)
			{
				// .mp4 and .3gp objects are read only when their path contains "\MUSIC" (any
				// case); elsewhere they are left to other media types.
				if (filePath.IndexOf(@"\MUSIC", StringComparison.OrdinalIgnoreCase) == -1)
				{
					return false;
				}
			}

			string objectID = mobilePortableDevice.WPDevice.FindObjectByPath(filePath);
			if (!string.IsNullOrEmpty(objectID))
			{
				try
				{
					Dictionary<string, string> values;
					mobilePortableDevice.WPDevice.GetAllProperties(objectID, out values);
					MediaFile mediaFile = MediaFiles.Default;

					// WPD_OBJECT_NAME is only a fallback title: a present WPD_MEDIA_TITLE, even an
					// empty one, overwrites it.
					if (values.ContainsKey("WPD_OBJECT_NAME") && !string.IsNullOrEmpty(values["WPD_OBJECT_NAME"]))
					{
						Title = values["WPD_OBJECT_NAME"];
					}
					if (values.ContainsKey("WPD_MEDIA_TITLE"))
					{
						Title = values["WPD_MEDIA_TITLE"];
					}
					if (values.ContainsKey("WPD_MEDIA_DESCRIPTION"))
					{
						Description = values["WPD_MEDIA_DESCRIPTION"];
					}
					if (values.ContainsKey("WPD_MEDIA_GENRE"))
					{
						Genre = values["WPD_MEDIA_GENRE"];
					}
					if (values.ContainsKey("WPD_MUSIC_ALBUM"))
					{
						Album = values["WPD_MUSIC_ALBUM"];
					}
					if (values.ContainsKey("WPD_MEDIA_ARTIST"))
					{
						Artist = values["WPD_MEDIA_ARTIST"];
					}
					if (values.ContainsKey("WPD_MEDIA_ALBUM_ARTIST"))
					{
						AlbumArtist = values["WPD_MEDIA_ALBUM_ARTIST"];
					}
					DateTime releaseDate;
					if (values.ContainsKey("WPD_MEDIA_RELEASE_DATE") && DateTime.TryParse(values["WPD_MEDIA_RELEASE_DATE"], out releaseDate))
					{
						m_releaseDate = releaseDate;
					}
					if (values.ContainsKey("WPD_MEDIA_DURATION"))
					{
						ulong number = ulong.Parse(values["WPD_MEDIA_DURATION"]);
						// Values of uint.MaxValue or more are ignored; a stored 215400 becomes a
						// Duration of 215.4.
						if ((number >= 0) && (number < uint.MaxValue))						// Positive only, and fits nicely into a float.
						{
							Duration = (float)number / 1000;
						}
					}
					if (values.ContainsKey("WPD_MEDIA_TOTAL_BITRATE"))
					{
						mediaFile.Bitrate = int.Parse(values["WPD_MEDIA_TOTAL_BITRATE"]);
					}
					// When the device reports both, the audio bitrate overwrites the total
					// bitrate.
					if (values.ContainsKey("WPD_AUDIO_BITRATE"))
					{
						mediaFile.Bitrate = int.Parse(values["WPD_AUDIO_BITRATE"]);
					}
					if (values.ContainsKey("WPD_MUSIC_TRACK"))
					{
						uint number = uint.Parse(values["WPD_MUSIC_TRACK"]);
						// Track numbers at or above short.MaxValue are ignored so the cast to
						// short cannot wrap.
						if ((number >= 0) && (number < short.MaxValue))
						{
							Track = (short)number;
						}
					}
					if (values.ContainsKey("WPD_OBJECT_IS_DRM_PROTECTED"))
					{
						IsDRMProtected = bool.Parse(values["WPD_OBJECT_IS_DRM_PROTECTED"]);
					}

					// Device tracks are assumed to have one audio stream and no video.
					VideoStreamCount = 0;
					AudioStreamCount = 1;

					// Correct the metadata as necessary
					if ((Duration <= 0) || (string.IsNullOrEmpty(Artist) && string.IsNullOrEmpty(Album)))
					{
						MediaItemMusic mediaItemMusic = MediaItem.Library.FindByDstFilePath(filePath) as MediaItemMusic;
						if (mediaItemMusic != null)
						{
							Title = mediaItemMusic.Title;
							Name = mediaItemMusic.Name;
							Description = mediaItemMusic.Description;
							Artist = mediaItemMusic.Artist;
							Album = mediaItemMusic.Album;
							AlbumArtist = mediaItemMusic.AlbumArtist;
							Genre = mediaItemMusic.Genre;
							Track = mediaItemMusic.Track;
							Duration = mediaItemMusic.Duration;
							m_releaseDate = mediaItemMusic.m_releaseDate;
							VideoStreamCount = mediaItemMusic.VideoStreamCount;
							AudioStreamCount = mediaItemMusic.AudioStreamCount;
							ThumbFile = mediaItemMusic.ThumbFile;
							// Reading both getters loads and caches the large and small images
							// now, from the thumbnail file just copied.
							Image thumb = ThumbImageLarge;
							thumb = ThumbImageSmall;
						}
						else
						{
							try
							{
								string folderPath = Path.GetDirectoryName(filePath);
								if (string.IsNullOrEmpty(Album))
								{
									Album = Path.GetFileName(folderPath);
								}
								if (string.IsNullOrEmpty(Artist))
								{
									Artist = Path.GetFileName(Path.GetDirectoryName(folderPath));
								}
							}
							catch { }
						}
					}

					// Handle the thumbnail
					if (string.IsNullOrEmpty(m_thumbFile))
					{
						m_thumbImageLarge = null;
						m_thumbImageSmall = null;
						if (!string.IsNullOrEmpty(Album))
						{
							if (!string.IsNullOrEmpty(AlbumArtist))
							{
								m_thumbFile = FileSystemUtils.ValidateFilePath(AlbumArtist);
							}
							else if (!string.IsNullOrEmpty(Artist))
							{
								m_thumbFile = FileSystemUtils.ValidateFilePath(Artist);
							}
							m_thumbFile = m_thumbFile + "_" + FileSystemUtils.ValidateFilePath(Album);
							m_thumbFile = m_thumbFile.GetHashCode().ToString("X") + ".jpg";
							m_thumbFile = Path.Combine(AppConsts.ThumbnailImageCachePath, m_thumbFile);
						}
						// An existing cache file is reused; otherwise the album object is tried
						// first, then the first ".alb" in the track's folder, then the track's own
						// thumbnail resource.
						if (!string.IsNullOrEmpty(m_thumbFile) && !File.Exists(m_thumbFile))
						{
							// Do album art
							string albumPath = Path.Combine(Path.Combine(mobilePortableDevice.RootPath, "Albums"), Album + ArtistNoThe) + ".alb";
							string albumFileID = mobilePortableDevice.WPDevice.FindObjectByPath(albumPath);
							if (string.IsNullOrEmpty(albumFileID) ||
								!mobilePortableDevice.WPDevice.CopyDeviceContentToFile(
									albumFileID,
									ref PortableDevicePKeys.WPD_RESOURCE_ALBUM_ART,
									m_thumbFile
								)
							)
							{
								// Else look for an .alb file among the neighboring files
								string fileFolderPath = Path.GetDirectoryName(filePath);
								string[] jpgFilePaths = mobilePortableDevice.DirectoryGetFiles(fileFolderPath, "*.alb");
								if (jpgFilePaths.Length > 0)
								{
									albumFileID = mobilePortableDevice.WPDevice.FindObjectByPath(jpgFilePaths[0]);
									if (!string.IsNullOrEmpty(albumFileID) &&
										mobilePortableDevice.WPDevice.CopyDeviceContentToFile(
											albumFileID,
											ref PortableDevicePKeys.WPD_RESOURCE_ALBUM_ART,
											m_thumbFile
										)
									)
									{
									}
								}
								else if (!mobilePortableDevice.WPDevice.CopyDeviceContentToFile(
										 objectID,
										 ref PortableDevicePKeys.WPD_RESOURCE_THUMBNAIL,
										 m_thumbFile
									 )
								)
								{
									// An empty path, not null, records that no art source worked.
									m_thumbFile = string.Empty;
								}
							}
						}
						if ((ThumbImageLarge != null) && (ThumbImageSmall != null))
						{
							isSuccessful = true;
						}
					}
					// The final result depends only on whether the device returned any properties.
					isSuccessful = values.Count > 0;
				}
				catch (Exception e)
				{
					m_log.Warn(e.Message, e);
					isSuccessful = false;
				}
			}

			return isSuccessful;
		}

		/// <summary>
		/// Load the meta data from the device or the file.
		/// </summary>
		public override bool GetMetadataAndThumbImages()
		{
			// Returns false when there is no media file or none of the files is available.
			if ((MediaFiles.Count < 1) || !AnyMediaAvailable)
			{
				return false;
			}

			bool isSuccessful = false;
			string filePath = SrcFilePath;

			// Files whose extension is not in MediaFile.MusicExtensions are opaque: they are
			// marked current and reported as successful without any tags being read.
			m_opaque = true;
			string fileExtension = Path.GetExtension(filePath).ToLower();
			if (Array.IndexOf(MediaFile.MusicExtensions, fileExtension, 0, MediaFile.MusicExtensions.Length) >= 0)
			{
				m_opaque = false;
			}
			if (m_opaque)
			{
				ArePropertiesUpToDate = true;
				return true;
			}

			MobilePortableDevice mobilePortableDevice = MainForm.CurrentDevice as MobilePortableDevice;
			try
			{
				// Retrieve the metadata.
				ThumbFile = null;
				DisposeOfThumbs();

				if (File.Exists(SrcFilePath))
				{
					// An unreadable local file returns true with isSuccessful still false, so the
					// finally block only calls Modify and ArePropertiesUpToDate is not set here.
					if (!MediaFiles.Default.Readable)
					{
						return true;
					}

					// Retrieve the file.  Just do it outright.
					isSuccessful = ImportFileIO(filePath);
					// Reading both getters loads and caches the thumbnails while the file is at
					// hand.
					Image thumb = ThumbImageLarge;
					thumb = ThumbImageSmall;

					// The iTunes library is consulted only for iTunes extensions and only when
					// Title, Track or Artist is missing; non-empty iTunes values replace the tags,
					// and the track number is always taken.
					if (string.IsNullOrEmpty(Title) ||
						(Track == 0) ||
						string.IsNullOrEmpty(Artist)
						)
					{
						if (Array.IndexOf(ITunesExtensions, SrcFileType.ToLowerInvariant(), 0, ITunesExtensions.Length) >= 0)
						{
							string iTunesLibraryPath = ITunesLibraryParser.DefaultLibraryLocation();
							if ((m_iTunesLibraryParser == null) && File.Exists(iTunesLibraryPath))
							{
								m_iTunesLibraryParser = new ITunesLibraryParser(iTunesLibraryPath);
							}
							if (m_iTunesLibraryParser != null)
							{
								ITunesTrack iTunesTrack = m_iTunesLibraryParser.FindTrackByLocation(filePath.ToLowerInvariant());
								if (iTunesTrack != null)
								{
									if (!string.IsNullOrEmpty(iTunesTrack.Name))
									{
										Title = iTunesTrack.Name;
									}
									if (!string.IsNullOrEmpty(iTunesTrack.Artist))
									{
										Artist = iTunesTrack.Artist;
									}
									if (!string.IsNullOrEmpty(iTunesTrack.Album))
									{
										Album = iTunesTrack.Album;
									}
									if (!string.IsNullOrEmpty(iTunesTrack.Genre))
									{
										Genre = iTunesTrack.Genre;
									}
									Track = (short)iTunesTrack.TrackNumber;
								}
							}
						}
					}
					// For local files success is finally judged by a positive runtime, not by the
					// result of ImportFileIO.
					isSuccessful = Runtime > 0;
				}
				else if ((mobilePortableDevice != null) && mobilePortableDevice.IsDevicePath(SrcFilePath))
				{
					isSuccessful = GetMetadataFromWPDObject(SrcFilePath);
				}

				// Overloaded conventions
				string fileName = Path.GetFileNameWithoutExtension(filePath);
				// File names such as "03 Song Name" carry the track number: "03" parses to 3,
				// which is used when the tags give no track.
				string[] parts = fileName.Split(' ');
				short number;
				if (short.TryParse(parts[0], out number))
				{
					if (Track == 0)
					{
						m_episodeTrack = number;
					}
					// A title that repeats the number, like "03 Song Name", is cut to "Song Name";
					// the +1 assumes a single separator after the number.
					if ((Title != null) && (Title.Length > parts[0].Length) && Title.StartsWith(parts[0]))
					{
						Title = Title.Substring(parts[0].Length + 1);
					}
				}
				ArePropertiesUpToDate = isSuccessful;
			}
			catch (Exception e)
			{
				m_log.Error(e.Message, e);
				throw (new Exception(String.Format(ResourceMgr.Main.Localized("UnableToUpdateMetadata_0_1"), filePath, e.Message)));
			}
			finally
			{
				// Runs after the try block's early return and after an exception as well; Name,
				// Genre and indexing are applied only on success, while Modify is always called.
				try
				{
					if (isSuccessful)
					{
						if (!string.IsNullOrEmpty(Title) && (Track > 0))
						{
							// Name is built as two-digit track plus title, so track 3 with title
							// "Song Name" gives "03 Song Name".
							Name = string.Format("{0:0#} {1}", Track, Title);
						}
						else if (!string.IsNullOrEmpty(Title))
						{
							Name = Title;
						}
						else
						{
							Name = Path.GetFileNameWithoutExtension(filePath);
						}
						if (string.IsNullOrEmpty(Genre))
						{
							Genre = ResourceMgr.Main.Localized("Unknown");
						}
						if (MediaItem.Library != null)
						{
							// Only items on the local side are indexed; device and shadow paths
							// are left out of the full-text index.
							if (!MainForm.CurrentDevice.IsDevicePath(SrcFilePath) && !MainForm.CurrentDevice.IsShadowPath(SrcFilePath))
							{
								MediaItem.Library.AddToFullTextSearchIndex(this);
							}
						}
					}
					Modify();
				}
				catch (Exception e)
				{
					m_log.Error(e.Message, e);
					throw (new Exception(String.Format(ResourceMgr.Main.Localized("UnableToUpdateMetadata_0_1"), filePath, e.Message)));
				}
			}

			return isSuccessful;
		}

		/// <summary>
		/// Lightweight change of the SrcFilePath.
		/// </summary>
		public override bool ImportFile(string filePath)
		{
			ArePropertiesUpToDate = false;

			MobileDevice mobileDevice = MainForm.CurrentDevice;
			bool isSuccessful = mobileDevice.FileExists(filePath);
			if (isSuccessful)
			{
				try
				{
					MediaFile mediaFile = new MediaFile(filePath);
					mediaFile.LastWriteDateTimeUtc = mobileDevice.GetFileLastWriteTime(filePath).ToUniversalTime();
					LastModifyDateUtc = mediaFile.LastWriteDateTimeUtc;
					mediaFile.Size = mobileDevice.GetFileLength(filePath);
					SetMediaFile(mediaFile);
					// Success requires that SetMediaFile produced an ID; a zero-length file
					// returns false afterwards, after the media file has already been set.
					isSuccessful = (ID != null);

					if (mediaFile.Size == 0)
					{
						return false;
					}

					Name = Path.GetFileNameWithoutExtension(filePath);
				}
				catch (Exception e)
				{
					m_log.Error(e.Message, e);
					throw new Exception(String.Format(ResourceMgr.Main.Localized("UnableToAdd_0_1"), filePath, e.Message));
				}
			}
			return isSuccessful;
		}

		public override void ExportMetadataToFile(string filePath)
		{
			if ((filePath == null) || (filePath.Length < 1))
			{
				// A null or empty path means the item's own source file.
				filePath = SrcFilePath;
			}

			// If file not on local PMP, needs to be an MTP file, so we'll update the WPD object instead.
			if (!System.IO.File.Exists(filePath))
			{
				SetMetadataOfWPDObject(filePath);
				return;
			}

			try
			{
				// Eleven items, one per index, filled in the order below; the array length is
				// passed to each write call.
				MetadataItem[] metadataItems = new MetadataItem[11];

				metadataItems[0].SetString(MetadataEnum.Title, Title);
				metadataItems[1].SetString(MetadataEnum.Artist, Artist);
				metadataItems[2].SetString(MetadataEnum.Album, Album);
				metadataItems[3].SetString(MetadataEnum.AlbumArtist, AlbumArtist);
				metadataItems[4].SetString(MetadataEnum.Genre, Genre);
				metadataItems[5].SetInt(MetadataEnum.Track, Track);
				metadataItems[6].SetString(MetadataEnum.Description, Description);
				// The rating is written as the localized text of its enum name rather than as a
				// number.
				metadataItems[7].SetString(MetadataEnum.Rating, ResourceMgr.Main.Localized(Rating.ToString()));
				metadataItems[8].SetString(MetadataEnum.Year, YearString);
				metadataItems[9].SetString(MetadataEnum.GracenoteFileID, GracenoteFileID);
				metadataItems[10].SetString(MetadataEnum.GracenoteExtendedData, GracenoteExtendedData);

				// One of four write calls is chosen: with cover art, with or without the analysis
				// block, or without cover art, with or without it.
				if (ThumbImageLarge != null)
				{
					try
					{
						System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
						ThumbImageLarge.Save(memoryStream, ImageFormat.Jpeg);
						if (SMFMF == null)
						{
							PmmkKernel.WriteMetadataForFileEx(filePath, metadataItems, metadataItems.Length, PictureTypeEnum.ePictFrontCover, "image/jpg", (uint)memoryStream.Length, memoryStream.ToArray());
						}
						else
						{
							PmmkKernel.WriteMetadataForFileEx3(filePath, metadataItems, metadataItems.Length, PictureTypeEnum.ePictFrontCover, "image/jpg", (uint)memoryStream.Length, memoryStream.ToArray(), (uint)SMFMF.Length, SMFMF);
						}
						memoryStream.Dispose();
					}
					catch
					{
						// If encoding or writing with the picture throws, the tags are written
						// again without picture or analysis block.
						PmmkKernel.WriteMetadataForFile(filePath, metadataItems, metadataItems.Length);
					}
				}
				else
				{
					if (SMFMF == null)
					{
						PmmkKernel.WriteMetadataForFile(filePath, metadataItems, metadataItems.Length);
					}
					else
					{
						PmmkKernel.WriteMetadataForFileEx2(filePath, metadataItems, metadataItems.Length, (uint)SMFMF.Length, SMFMF);
					}
				}

				// The write time is reset to LastModifyDateUtc so the file's timestamp stays equal
				// to the one the library holds.
				System.IO.File.SetLastWriteTimeUtc(filePath, LastModifyDateUtc);
			}
			catch (Exception e)
			{
				m_log.Error("Could not update metadata in " + filePath, e);
			}
		}

		public string SaveThumbnailFile(string filePath)
		{
			// Saves the large thumbnail as folder.jpg next to the file and returns that path;
			// returns null when the file is missing, there is no thumbnail, a folder.jpg already
			// exists, or saving fails.
			if ((filePath == null) || (filePath.Length < 1))
			{
				filePath = SrcFilePath;
			}

			if (!System.IO.File.Exists(filePath))
			{
				return null;
			}

			try
			{
				if (ThumbImageLarge != null)
				{
					// Write a folder.jpg beside the file unless one exists
					string fileFolderPath = Path.GetDirectoryName(filePath);
					// The folder of an existing file normally exists; the check only creates it
					// when missing.
					if (!Directory.Exists(fileFolderPath))
					{
						Directory.CreateDirectory(fileFolderPath);
					}
					string jpgFilePath = Path.Combine(fileFolderPath, "folder.jpg");
					if (!File.Exists(jpgFilePath))
					{
						ThumbImageLarge.Save(jpgFilePath, ImageFormat.Jpeg);
						return jpgFilePath;
					}
				}
			}
			catch (Exception e)
			{
				m_log.Error("Could not write thumbnail for " + filePath, e);
			}
			return null;
		}
	}
}
