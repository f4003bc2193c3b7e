/*
 * Represents a game save folder that is described by a binary .sfo file. LoadProperties parses
 * that file into a key-to-text dictionary by reading the header, then the fixed-size index
 * records, then the key table and the data table. GetMetadataAndThumbImages uses the parsed keys
 * to set the title, name, description, parental level and rating. It also rebuilds the file list
 * from the save's folder and takes ICON0.PNG as the thumbnail. BackgroundImage loads PIC1.PNG
 * lazily, and the size properties sum the sizes of the listed files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using log4net;
using MediaManager.GUI;
using MediaManager.Utils;
using Perst;
using Sony.MediaSoftware.Kernel;

namespace MediaManager
{
	[XmlRoot("MediaItemGameSave")]
	public class MediaItemGameSave : MediaItem
	{
		/// <summary>
		/// Mirrors one 16-byte index record; offset 2 is a padding byte with no field. Entries are
		/// filled field by field from the reader, not marshalled from memory.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct IndexEntry
		{
			[FieldOffset(0)] public UInt16 KeyOffset;
			[FieldOffset(3)] public byte DataType;
			[FieldOffset(4)] public UInt32 ValueSize;
			[FieldOffset(8)] public UInt32 ValueSizePlusPadding;
			[FieldOffset(12)] public UInt32 ValueOffset;
		}

		//Logging
		private static readonly ILog m_log =
			LogManager.GetLogger(typeof(MediaItemGameSave));

		[NonSerialized] private Image m_backgroundImage;

		/// <summary>
		/// Numeric level taken from PARENTAL_LEVEL; it also selects Rating.
		/// </summary>
		private int m_parentalControl;

		private string m_savedDataTitle = String.Empty;

		public MediaItemGameSave()
		{
			m_mediaType = EMediaType.EMediaType_GameSave;
		}

		#region Public Properties

		public int ParentalControl
		{
			get { return m_parentalControl; }
			set { m_parentalControl = value; }
		}

		[XmlIgnore]
		public string ParentalControlString =>
			String.Format(ResourceMgr.Main.Localized("Level_0"), ParentalControl);

		public string SavedDataTitle
		{
			get { return m_savedDataTitle; }
			set { m_savedDataTitle = value; }
		}

		public override EMediaType MediaType
		{
			get { return m_mediaType; }
			set { m_mediaType = value; }
		}

		/// <summary>
		/// Sums every listed file's size, so a save with no files reports zero.
		/// </summary>
		[XmlIgnore]
		public override long SrcFileSize
		{
			get
			{
				long val = 0;
				foreach (MediaFile file in m_mediaFiles)
				{
					val += file.Size;
				}

				return val;
			}
		}

		/// <summary>
		/// The bit rate is not used; the estimate is just the summed file sizes.
		/// </summary>
		public override long EstimateEncodedSize(int targetBitRate)
		{
			long val = 0;
			foreach (MediaFile file in MediaFiles)
			{
				val += file.Size;
			}

			return val;
		}

		[XmlIgnore]
		public override string BitrateString => string.Empty;

		[XmlIgnore]
		public override string RuntimeString => string.Empty;

		/// <summary>
		/// Empty when there are no files, otherwise the Name built from the save's title keys.
		/// </summary>
		public override string InfoString()
		{
			if (MediaFiles.Count < 1)
			{
				return string.Empty;
			}

			return Name;
		}

		[XmlIgnore]
		public override string SrcFileName
		{
			get
			{
				if (MediaFiles.Count > 0)
				{
					// Keeps the file name plus what FolderPathTail returns for its directory.
					string fileDir = m_mediaFiles.Default.SrcFilePath;
					return Path.Combine(FileSystemUtils.FolderPathTail(Path.GetDirectoryName(fileDir)),
						Path.GetFileName(fileDir));
				}

				return string.Empty;
			}
		}

		[XmlIgnore]
		public override string SrcFileType => MediaTypeString;

		[XmlIgnore]
		public Image BackgroundImage
		{
			get
			{
				// Cached once loaded; if no PIC1.PNG is listed, the field stays null and the scan
				// repeats on every get.
				if (m_backgroundImage == null)
				{
					try
					{
						foreach (MediaFile file in MediaFiles)
						{
							if (Path.GetFileName(file.SrcFilePath).Equals("PIC1.PNG", StringComparison.OrdinalIgnoreCase))
							{
								Image image = Image.FromFile(file.SrcFilePath);
								if (image != null)
								{
									// Makes a translucent copy at 0.7, then disposes the loaded
									// image so the file is not held open by Image.FromFile.
									m_backgroundImage =
										ImageTools.CreateTranslucentImage(image, image.Width, image.Height, 0.7f);
									image.Dispose();
								}

								break;
							}
						}
					}
					catch (Exception e)
					{
						// Any load error is logged and the getter returns null.
						m_log.Error("Could not read pic1.png ", e);
					}
				}

				return m_backgroundImage;
			}

			set { m_backgroundImage = value; }
		}

		public static Dictionary<string, string> LoadProperties(FileStream fs)
		{
			var properties = new Dictionary<string, string>();

			BinaryReader sfoStream;

			Encoding u8 = Encoding.UTF8;
			char[] u8chars;

			// Parsing may start mid-stream, so every table offset is relative to this starting
			// position.
			long sfoFileOffset = fs.Position;

			sfoStream = new BinaryReader(fs, u8);
			try
			{
				//There will be more to the file and a header, but we don't really need it
				u8chars = sfoStream.ReadChars(4);

				// Second 4-byte header field, also skipped; the three little-endian UInt32 reads
				// that follow are the table offsets and the entry count.
				u8chars = sfoStream.ReadChars(4);
				string u8string;

				long keyTableOffset = sfoStream.ReadUInt32() + sfoFileOffset;
				long dataTableOffset = sfoStream.ReadUInt32() + sfoFileOffset;

				UInt32 indexCount = sfoStream.ReadUInt32();

				// Each index entry takes 16 bytes, so the count cannot exceed what the file holds
				if (indexCount > (fs.Length - sfoFileOffset) / 16)
				{
					throw new InvalidDataException("SFO index count exceeds file size");
				}

				var indexSet = new IndexEntry[indexCount];

				// Reads each record in order: 2-byte key offset, one skipped byte, type byte, then
				// three UInt32 fields.
				for (int i = 0; i < (UInt32) indexCount; i++)
				{
					indexSet[i].KeyOffset = sfoStream.ReadUInt16();
					sfoStream.ReadByte(); // skip padding byte
					indexSet[i].DataType = sfoStream.ReadByte();
					indexSet[i].ValueSize = sfoStream.ReadUInt32();
					indexSet[i].ValueSizePlusPadding = sfoStream.ReadUInt32();
					indexSet[i].ValueOffset = sfoStream.ReadUInt32();
				}

				var keyValues = new string[indexCount];
				for (int i = 0; i < (UInt32) indexCount; i++)
				{
					// Reads up to 64 chars and cuts at the first NUL; with no NUL, Substring
					// throws and the catch returns an empty dictionary, since nothing has been
					// added yet.
					sfoStream.BaseStream.Seek(keyTableOffset + indexSet[i].KeyOffset, SeekOrigin.Begin);
					u8chars = sfoStream.ReadChars(64);
					u8string = new string(u8chars);
					keyValues[i] = u8string.Substring(0, u8string.IndexOf('\0'));
				}

				var dataValues = new string[indexCount];
				for (int i = 0; i < (UInt32) indexCount; i++)
				{
					sfoStream.BaseStream.Seek(dataTableOffset + indexSet[i].ValueOffset, SeekOrigin.Begin);
					// Type 2 is read as text and type 4 as a 32-bit integer; other types store an
					// empty string.
					switch (indexSet[i].DataType)
					{
						case 2:
							if (indexSet[i].ValueSize > fs.Length - sfoFileOffset)
							{
								throw new InvalidDataException("SFO value size exceeds file size");
							}

							u8chars = sfoStream.ReadChars((Int32) indexSet[i].ValueSize);
							u8string = new string(u8chars);
							// The text is cut at the first marker character, then at the first
							// NUL.
							Int32 firstDot = u8string.IndexOf('�');
							if (firstDot >= 0)
							{
								u8string = u8string.Substring(0, firstDot);
							}

							if (u8string.IndexOf('\0') >= 0)
							{
								dataValues[i] = u8string.Substring(0, u8string.IndexOf('\0'));
							}
							else
							{
								dataValues[i] = u8string;
							}

							break;
						case 4:
							dataValues[i] = sfoStream.ReadInt32().ToString();
							break;
						default:
							dataValues[i] = string.Empty;
							break;
					}

					// A duplicate key makes Add throw; the catch then returns only the entries
					// added before it.
					properties.Add(keyValues[i], dataValues[i]);
				}
			}
			catch (Exception ex)
			{
				// Failures are logged and swallowed, so callers get a possibly partial dictionary
				// rather than an exception.
				m_log.Error(ex.Message, ex);
			}

			return properties;
		}

		public static Dictionary<string, string> LoadProperties(string filePath)
		{
			// Opened read-only with ReadWrite sharing, so a file another process has open for
			// writing can still be read; the stream is disposed after parsing.
			using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				return LoadProperties(fs);
			}
		}

		#endregion

		#region Public Methods

		public override bool GetMetadataAndThumbImages()
		{
			if ((MediaFiles.Count < 1) || !AnyMediaAvailable)
			{
				return false;
			}

			ArePropertiesUpToDate = true;

			var value = true;

			// When the default file can't be read, the method returns true and leaves properties
			// marked up to date without rereading.
			if (!MediaFiles.Default.Readable)
			{
				return true;
			}

			DisposeOfThumbs();

			Dictionary<string, string> properties = new Dictionary<string, string>();
			string srcDir = SrcFilePath;
			string saveDir = Path.GetDirectoryName(srcDir);

			if (Path.GetExtension(SrcFilePath).Equals(".sfo", StringComparison.OrdinalIgnoreCase))
			{
				try
				{
					properties = LoadProperties(srcDir);
				}
				catch
				{
					properties = new Dictionary<string, string>();
				}

				// Rebuilds the list: the .sfo first, then every other file in its folder except
				// itself and thumbs.db.
				MediaFiles.Clear();
				MediaFiles.Add(new MediaFile(srcDir));

				var files = Directory.GetFiles(saveDir);

				foreach (string file in files)
				{
					if (!file.Equals(srcDir, StringComparison.OrdinalIgnoreCase) &&
					    !file.EndsWith("thumbs.db", StringComparison.OrdinalIgnoreCase)) //Skip the .sfo and db files
					{
						var mediaFile = new MediaFile(file);
						MediaFiles.Add(mediaFile);

						// Only the first ICON0.PNG, and only while no thumb file is set; the
						// result then reflects whether both thumbnails loaded.
						if ((ThumbFile == null) &&
						    (Path.GetFileName(file).Equals("ICON0.PNG", StringComparison.OrdinalIgnoreCase)))
						{
							ThumbFile = file;
							value = ((ThumbImageLarge != null) && (ThumbImageSmall != null));
						}
					}
				}

				// Without a large thumbnail the item is marked stale and title parsing is skipped.
				if (ThumbImageLarge == null)
				{
					ArePropertiesUpToDate = false;
					return false;
				}
			}
			else
			{
				m_log.Error("Game Save - missing .SFO file!");
				ArePropertiesUpToDate = false;
				return false;
			}

			if (!properties.ContainsKey("TITLE"))
			{
				// With no TITLE key, the folder name serves as both Title and Name.
				Title = FileSystemUtils.FolderPathTail(saveDir);
				Name = Title;
			}
			else
			{
				Title = properties["TITLE"];
				Name = Title;

				if (properties.ContainsKey("SAVEDATA_TITLE"))
				{
					SavedDataTitle = properties["SAVEDATA_TITLE"];
					if (SavedDataTitle.Length > 0)
					{
						if (Title.Length > 0)
						{
							// For example, TITLE "Game" and SAVEDATA_TITLE "Slot 1" give "Game -
							// Slot 1".
							Name = String.Format("{0} - {1}", Title, SavedDataTitle);
						}
						else
						{
							Name = SavedDataTitle;
						}
					}
				}

				if (properties.ContainsKey("SAVEDATA_DETAIL"))
				{
					Description = properties["SAVEDATA_DETAIL"];
				}

				if (properties.ContainsKey("PARENTAL_LEVEL"))
				{
					int level;
					if (Int32.TryParse(properties["PARENTAL_LEVEL"], out level))
					{
						ParentalControl = level;
						// Levels 1–2 map to TV_Y, 4 to PG, 5 to PG_13, 6–9 to R, and 10–11 to
						// NC_17; any other number, such as 0, 3 or 12, maps to G. Non-numeric text
						// maps to None.
						switch (level)
						{
							case 1:
							case 2:
								Rating = ERating.ERating_TV_Y;
								break;
							default:
								Rating = ERating.ERating_G;
								break;
							case 4:
								Rating = ERating.ERating_PG;
								break;
							case 5:
								Rating = ERating.ERating_PG_13;
								break;
							case 6:
							case 7:
							case 8:
							case 9:
								Rating = ERating.ERating_R;
								break;
							case 10:
							case 11:
								Rating = ERating.ERating_NC_17;
								break;
						}
					}
					else
					{
						Rating = ERating.ERating_None;
					}

					// Line breaks are flattened only when PARENTAL_LEVEL exists; "A\r\nB" becomes
					// "A B".
					Name = Name.Replace("\n", " ");
					Name = Name.Replace("\r", "");
				}
			}

			// Indexed for full-text search only when the item has a library and its path is
			// neither a device path nor a shadow path.
			if ((Library != null) && !MainForm.CurrentDevice.IsDevicePath(SrcFilePath) &&
			    !MainForm.CurrentDevice.IsShadowPath(SrcFilePath))
			{
				Library.AddToFullTextSearchIndex(this);
			}

			return value;
		}

		public override bool ImportFile(string filePath)
		{
			// Returns false for a missing file; otherwise it records the write time and adds the
			// file, and success then depends on ID being non-null.
			bool value = File.Exists(filePath);

			if (value)
			{
				LastModifyDateUtc = File.GetLastWriteTimeUtc(filePath);
				MediaFile mediaFile = new MediaFile(filePath);
				MediaFiles.Add(mediaFile);

				value = (ID != null);
			}

			return value;
		}

		#endregion
	}
}
