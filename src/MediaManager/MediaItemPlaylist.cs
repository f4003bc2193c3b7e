/*
 * Represents a playlist file as a library media item: it has a fixed playlist type, stock
 * thumbnails and no runtime or bitrate. The entries are parsed lazily from the source path, or
 * read from a portable device, and are cached in m_playlist. On the device, entries are stored as
 * a list of object references. Reading first tries the device object, then a library item with the
 * same destination path, and last a downloaded .m3u copy. Exporting writes those references back
 * to the device, or rewrites a local .m3u file.
 */
using System;
using System.IO;
using System.Web;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Drawing;

using log4net;
using log4net.Config;

using MediaManager.GUI;
using MediaManager.Playback;


namespace MediaManager
{
	/// <summary>
	/// Serialized under the MediaItemPlaylist element; the properties marked XmlIgnore are computed
	/// on each read and are not stored.
	/// </summary>
	[XmlRoot("MediaItemPlaylist")]
	public class MediaItemPlaylist : MediaItem
	{
		#region Constructors
		public MediaItemPlaylist()
		{
			// Parameterless, so instances built by XmlSerializer also start out as the playlist
			// type before any serialized MediaType value is applied.
			m_mediaType = EMediaType.EMediaType_Playlist;
		}
		#endregion

		#region MediaItem methods
		public override EMediaType MediaType
		{
			get { return m_mediaType; }
			set { m_mediaType = value; }
		}

		[XmlIgnore]
		public override string RuntimeString
		{
			get { return string.Empty; }
		}
		[XmlIgnore]
		public override string BitrateString
		{
			get { return "-"; }
		}
		public override string InfoString()
		{
			// With no media file attached there is no source type to report, so the info text is
			// empty.
			if (MediaFiles.Count < 1)
				return string.Empty;

			return string.Format(GUI.ResourceMgr.Main.Localized("Type_0"), SrcFileType);
		}

		private static Dictionary<string, Image> m_largeIcons = new Dictionary<string, Image>();

		[XmlIgnore]
		public override Image ThumbImageSmall
		{
			get	{ return MediaManager.Properties.Resources.ThumbnailPlaylist_Small; }
			// The setter discards the value, so a playlist always shows the stock small thumbnail.
			set { }
		}
		[XmlIgnore]
		public override Image ThumbImageLarge
		{
			get { return MediaManager.Properties.Resources.ThumbnailPlaylist; }
			set {}
		}

		#endregion

		private static readonly ILog m_log = LogManager.GetLogger(typeof(MediaItemPlaylist));

		private Playlist m_playlist;
		/// <summary>
		/// Parsed from SrcFilePath on first access and cached. A null result is not cached, so
		/// later accesses try again. A list that GetMetadataFromWPDObject assigned to m_playlist is
		/// returned as it is.
		/// </summary>
		public Playlist Playlist
		{
			get
			{
				if (m_playlist == null)
				{
					m_playlist = Playlist.IsFilePathAPlaylist(SrcFilePath);
				}
				return m_playlist;
			}
		}

		/// <summary>
		/// Writes the playlist entries onto the matching device object, creating that object first
		/// if needed. Returns false when the current device is not a portable device.
		/// </summary>
		protected override bool SetMetadataOfWPDObject(string filePath)
		{
			bool ret = false;
			MobilePortableDevice device = MainForm.CurrentDevice as MobilePortableDevice;
			if (device == null)
				return false;

			string objectID = device.WPDevice.FindObjectByPath(filePath);
			// When no object exists, a property-only object is created under RootPath\Playlists
			// with a .pla extension; for example, Mix.m3u becomes RootPath\Playlists\Mix.pla.
			if (string.IsNullOrEmpty(objectID))
			{
				// this file doesn't exist on the device yet...
				// create it now...
				// Create the path to store this file on the device
				string playlistsFolderPath = Path.Combine(device.RootPath, "Playlists");
				if (!device.DirectoryExists(playlistsFolderPath))
				{
					device.DirectoryCreateDirectory(playlistsFolderPath);
				}

				filePath = Path.Combine(playlistsFolderPath, Path.GetFileName(filePath));
				filePath = Path.ChangeExtension(filePath, ".pla");
				
				objectID = device.WPDevice.CreatePropertyOnlyObject(filePath,
														ref WpdApi.PortableDeviceGuids.WPD_CONTENT_TYPE_PLAYLIST,
														ref WpdApi.PortableDeviceGuids.WPD_OBJECT_FORMAT_PLAPLAYLIST,
														filePath);

			}

			if (string.IsNullOrEmpty(objectID) == false)
			{
				try
				{
					// An empty playlist writes no references and leaves the device object as it
					// was.
					if (Playlist.Count > 0)
					{

						try
						{
							PortableDeviceApiLib.IPortableDeviceValues props = device.WPDevice.GetAllProperties(objectID);

							// set the playlist entries
							PortableDeviceApiLib.IPortableDevicePropVariantCollection references;
							try
							{
								props.GetIPortableDevicePropVariantCollectionValue(ref WpdApi.PortableDevicePKeys.WPD_OBJECT_REFERENCES, out references);
							}
							catch
							{
								// An object without a references property yet starts from a new
								// empty collection.
								references = (PortableDeviceApiLib.IPortableDevicePropVariantCollection)new PortableDeviceTypesLib.PortableDevicePropVariantCollectionClass();
							}
							// Cleared so the stored references are replaced rather than appended
							// to.
							references.Clear();

							PortableDeviceApiLib.tag_inner_PROPVARIANT entry;
							for (int i = 0; i < Playlist.Count; i++)
							{
								// Each entry's path is resolved to a device object ID. Entries not
								// found on the device are left out, so the device list can be
								// shorter than Playlist.
								string objPath = device.WPDevice.FindObjectByPath(Playlist[i].FilePath);
								if (!string.IsNullOrEmpty(objPath))
								{
									WpdApi.PortableDevice.StringToInnerPropVariant(objPath, out entry);
									references.Add(ref entry);
								}
							}
							props.SetIPortableDevicePropVariantCollectionValue(ref WpdApi.PortableDevicePKeys.WPD_OBJECT_REFERENCES, references);



							device.WPDevice.SetAllProperties(objectID, ref props);
						}
						catch (Exception eexc)
						{
							m_log.Warn(eexc.Message, eexc);
							ret = false;
						}
					}
					ret = true;
				}
				catch (Exception exc)
				{
					m_log.Warn(exc.Message, exc);
					ret = false;
				}
			}

			return ret;
		}

		/// <summary>
		/// Rebuilds m_playlist from the device object. Returns true only if at least one entry was
		/// found after all fallbacks have run.
		/// </summary>
		protected override bool GetMetadataFromWPDObject(string filePath)
		{
			bool ret = false;
			MobilePortableDevice device = MainForm.CurrentDevice as MobilePortableDevice;
			if (device == null)
				return false;

			string objectID = device.WPDevice.FindObjectByPath(filePath);
			if (string.IsNullOrEmpty(objectID) == false)
			{
				try
				{
					PortableDeviceApiLib.IPortableDeviceValues props = device.WPDevice.GetAllProperties(objectID);

					// get the info we want...
					PortableDeviceApiLib.IPortableDevicePropVariantCollection references = null;
					WpdApi.PropVariant variant = new WpdApi.PropVariant();
					PortableDeviceApiLib.tag_inner_PROPVARIANT entry = new PortableDeviceApiLib.tag_inner_PROPVARIANT();
					try
					{
						string name = this.Title;
						// If reading the name throws, the references read below is skipped as
						// well, references stays null, and the playlist starts empty.
						props.GetStringValue(ref WpdApi.PortableDevicePKeys.WPD_OBJECT_NAME, out name);
						this.Title = name;

						props.GetIPortableDevicePropVariantCollectionValue(ref WpdApi.PortableDevicePKeys.WPD_OBJECT_REFERENCES, out references);
					}
					catch { }

					if (references != null)
					{
						m_playlist = new Playlist();
						uint count = 0;
						references.GetCount(ref count);
						for (uint i = 0; i < count; i++)
						{
							references.GetAt(i, ref entry);
							variant.InnerPropVariant = entry;
							string objID = variant.String;
							// Each reference is a device object ID, which is turned back into a
							// path for the PlaylistItem.
							string path = device.WPDevice.FindPathForObject(objID);
							m_playlist.Add(new PlaylistItem(path));
						}
					}
					else
					{
						m_playlist = new Playlist();
					}

					// When the device gives no entries, a library item with this destination path
					// supplies the title, name, description, thumbnail and entries.
					if (m_playlist.Count == 0)
					{
						// check the library for an existing one in the library.
						MediaItemPlaylist lplaylist = MediaItem.Library.FindByDstFilePath(filePath) as MediaItemPlaylist;
						if (lplaylist != null)
						{
							Title = lplaylist.Title;
							Name = lplaylist.Name;
							Description = lplaylist.Description;
							// The ?? keeps the empty list, so m_playlist is never null after this
							// point.
							m_playlist = lplaylist.Playlist ?? m_playlist;

							this.ThumbFile = lplaylist.ThumbFile;
							Image im = this.ThumbImageLarge;
							im = this.ThumbImageSmall;
						}
					}

					// as a last resort, hand off the job to the m3u importer...
					if (m_playlist.Count == 0 && Path.GetExtension(filePath).Equals(".m3u", StringComparison.OrdinalIgnoreCase))
					{
						// The temporary copy needs the .m3u extension for the importer.
						// ChangeExtension only builds the new name; the file created by
						// GetTempFileName keeps its own name.
						string tempDownloadPath = Path.GetTempFileName(); ;
						tempDownloadPath = Path.ChangeExtension(tempDownloadPath, ".m3u");
						ret = device.FileCopy(filePath, tempDownloadPath);

						if (ret)
						{
							string tempFolderPath = Path.GetDirectoryName(tempDownloadPath);
							Playlist.ImportM3U(tempDownloadPath, ref m_playlist);
							foreach(PlaylistItem itm in m_playlist)
							{
								// Makes each imported path relative to the temp folder; for
								// example, C:\Temp\Songs\a.mp3 under C:\Temp becomes
								// .\Songs\a.mp3. An entry outside that folder makes Substring
								// throw, and the outer catch then returns false.
								itm.FilePath = ".\\" + itm.FilePath.Substring(tempFolderPath.Length + 1);
							}
							m_playlist.Title = Path.GetFileNameWithoutExtension(filePath);
						}
					}

					ret = m_playlist.Count > 0;
				}
				catch (Exception exc)
				{
					m_log.Warn(exc.Message, exc);
					ret = false;
				}
			}

			return ret;
		}

		/// <summary>
		/// Returns false right away when there is no media file or none is available.
		/// </summary>
		public override bool GetMetadataAndThumbImages()
		{
			if (MediaFiles.Count < 1 || AnyMediaAvailable == false)
				return false;

			bool bRet = false;
			string sPath = SrcFilePath;

			// Resets the media files to a single entry for the source path. sPath is read
			// beforehand so the same path is used.
			MediaFiles.Clear();

			this.SetMediaFile(new MediaFile(sPath));
			MobilePortableDevice device = MainForm.CurrentDevice as MobilePortableDevice;

			try
			{
				// A local file is parsed through the lazy Playlist property, and a device file is
				// read through WPD. If the file is in neither place, bRet stays false.
				if (System.IO.File.Exists(SrcFilePath))
				{
					if (this.Playlist != null)
					{
						bRet = m_playlist.Count > 0;
					}
					else
					{
						return false;
					}
				}
				else if (device != null && device.FileExists(SrcFilePath))
				{
					bRet = GetMetadataFromWPDObject(SrcFilePath);
				}

				// ArePropertiesUpToDate records whether entries were found. The method itself
				// returns true whenever a playlist was set, unless an exception is thrown.
				this.ArePropertiesUpToDate = bRet;

				bRet = m_playlist != null;
			}
			catch (Exception exc)
			{
				m_log.Error(exc.Message, exc);
				// Rethrown with a localized message that names the path, and the original message
				// is kept in the text.
				throw new Exception(
					string.Format(MediaManager.GUI.ResourceMgr.Main.Localized("UnableToUpdateMetadata_0_1"), sPath, exc.Message)
					);
			}
			finally
			{
				try
				{
					// bRet is only true here when m_playlist was set. The title falls back
					// to the file name when the playlist has none.
					if (bRet)
					{
						// default Title to filename if the playlist has no title
						if (string.IsNullOrEmpty(m_playlist.Title))
						{
							this.Title = this.Name = System.IO.Path.GetFileNameWithoutExtension(sPath);
						}
						else
						{
							this.Title = this.Name = m_playlist.Title;
						}
					}
				}
				catch (Exception exc)
				{
					m_log.Error(exc.Message, exc);
					throw new Exception(
						string.Format(MediaManager.GUI.ResourceMgr.Main.Localized("UnableToUpdateMetadata_0_1"), sPath, exc.Message)
						);
				}
			}

			// Add the media item to the library's full text index.
			if (MediaItem.Library != null &&
				MainForm.CurrentDevice.IsDevicePath(SrcFilePath) == false &&
				MainForm.CurrentDevice.IsShadowPath(SrcFilePath) == false)
			{
				// Only items that are neither on the device nor in the shadow area are indexed for
				// full-text search.
				MediaItem.Library.AddToFullTextSearchIndex(this);
			}

			return bRet;
		}

		/// <summary>
		/// Import a vanilla file
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public override bool ImportFile(string filePath)
		{
			// The name check is case-insensitive.
			string fileName = System.IO.Path.GetFileName(filePath);
			// skip iTunes Music Library.xml files
			if (fileName.Equals("iTunes Music Library.xml", StringComparison.InvariantCultureIgnoreCase))
			{
				return false;
			}

			this.ArePropertiesUpToDate = false;

			MobileDevice device = MainForm.CurrentDevice;
			// A missing file returns false and leaves the media files untouched.
			bool bRet = device.FileExists(filePath);
			MediaFile mediaFile;

			if (bRet)
			{
				try
				{
					mediaFile = new MediaFile(filePath);
					mediaFile.LastWriteDateTimeUtc = device.GetFileLastWriteTime(filePath).ToUniversalTime();
					this.LastModifyDateUtc = mediaFile.LastWriteDateTimeUtc;
					mediaFile.Size = device.GetFileLength(filePath);
					this.SetMediaFile(mediaFile);

					// Success depends on ID being set once the media file is attached.
					bRet = (ID != null);

					// A zero-length file returns false, but its media file is already attached and
					// no title is set.
					if (mediaFile.Size == 0)
						return false;


					this.Name = this.Title = System.IO.Path.GetFileNameWithoutExtension(filePath);
				}
				catch (Exception exc)
				{
					m_log.Error(exc.Message, exc);
					throw new Exception(
							string.Format(MediaManager.GUI.ResourceMgr.Main.Localized("UnableToAdd_0_1"), filePath, exc.Message)
						);
				}

			}

			return bRet;
		}



		public override void ExportMetadataToFile(string filePath)
		{
			// we don't want a temp path
			if (filePath == null || filePath.Length < 1)
				filePath = this.SrcFilePath;

			// Handle special case of exporting Playlists that don't overwrite media files
			if (System.IO.File.Exists(filePath) == false)
			{
				// A path that is not on the local disk is treated as a device path and gets the
				// reference write-back.
				SetMetadataOfWPDObject(filePath);
				return;
			}

			// Only .m3u targets are rewritten; any other existing local file is left unchanged.
			if (Path.GetExtension(filePath).Equals(".m3u", StringComparison.OrdinalIgnoreCase))
			{
				Playlist.ExportSimpleM3U(filePath, this.Playlist);
			}
		}

	}
}
