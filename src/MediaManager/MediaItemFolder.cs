using System;
using System.IO;
using System.Xml.Serialization;
using System.Drawing;
using log4net;
using MediaManager.GUI;
using MediaManager.Utils;
using MediaManager.Properties;

namespace MediaManager
{
    /// <summary>
    /// This class wraps file system folder.
    /// </summary>
    [XmlRoot("MediaItemFolder")]
    public class MediaItemFolder : MediaItem
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(MediaItemPlaylist));
        private static Image m_folderImageSmall = null;

        /// <summary>
        /// Constructor for XmlSerializer.
        /// </summary>
        public MediaItemFolder()
        {
            m_mediaType = EMediaType.EMediaType_Folder;
        }

        /// <summary>
        /// Gets or sets the media type for this item.
        /// </summary>
        public override EMediaType MediaType
        {
            get { return m_mediaType; }
            set { m_mediaType = value; }
        }

        /// <summary>
        /// Gets string representing duration, or runtime, of the album.
        /// </summary>
        [XmlIgnore()]
        public override string RuntimeString
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets file type string for display.
        /// </summary>
        [XmlIgnore()]
        public override string SrcFileType
        {
            get { return ResourceMgr.Main.Localized("Folder"); }
        }

        /// <summary>
        /// Return source file size in bytes.
        /// </summary>
        [XmlIgnore()]
        public override long SrcFileSize
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets estimate of how big the encoded file will be.
        /// </summary>
        /// <param name="targetBitRate">Target bit rate in K.</param>
        /// <returns>Estimate of media file encoded size in bytes.</returns>
        public override long EstimateEncodedSize(int targetBitRate)
        {
            // A folder has no size of its own, so its encoded estimate is always 0.
            return this.SrcFileSize;
        }

        /// <summary>
        /// Gets bitrate for display.
        /// </summary>
        [XmlIgnore()]
        public override string BitrateString
        {
            get { return "-"; }
        }

        /// <summary>
        /// Return true if the file that this MediaItem is supposed to represent exists and is accessible.
        /// </summary>
        [XmlIgnore()]
        public override bool AnyMediaAvailable
        {
            get { return MainForm.CurrentDevice.DirectoryExists(this.SrcFilePath); }
        }

        /// <summary>
        /// Return small folder icon image that represents media item.
        /// </summary>
        [XmlIgnore()]
        public override Image ThumbImageSmall
		{
			get
			{
                try
                {
                    // keep one static image of a folder icon handy for display
                    if (m_folderImageSmall == null)
                    {
                        m_folderImageSmall = ImageTools.CreateThumbnail(
                            Resources.FolderLarge,
                            AppConsts.ThumbnailWidthSmall, AppConsts.ThumbnailHeightSmall, 3);
                    }
                }
                catch (Exception ex)
                {
                    m_log.Error(ex.Message, ex);
                }
                return m_folderImageSmall;
            }
            // Folder icons are fixed, so assigned values are discarded.
            set { }
		}

        /// <summary>
        /// Return thumbnail image that represents media item.
        /// </summary>
        [XmlIgnore()]
        public override Image ThumbImageLarge
        {
            get { return Resources.FolderLarge; }
            // Setting has no effect; the resource icon is always returned.
            set { }
        }

        /// <summary>
        /// Using this media item's source file path as a starting point, attempt to
        /// get availabe metadata for it and add that data to this media item.
        /// 
        /// Return true if succeed, false otherwise.
        /// Non-static method that should be overriden by custom media item classes.
        /// </summary>
        public override bool GetMetadataAndThumbImages()
        {
            // An item with no media file has no path to refresh, so it is reported as not updated
            // and left unchanged.
            if (this.MediaFiles.Count < 1)
            {
                return false;
            }

			bool success = false;
            // Capture the path before the file list is cleared and rebuilt from it.
            string folderPath = this.SrcFilePath;

			this.MediaFiles.Clear();
			this.SetMediaFile(new MediaFile(folderPath));

			try
			{
                if (Directory.Exists(folderPath))
				{  // local file
                    base.ArePropertiesUpToDate = true;
					this.LastModifyDateUtc = File.GetLastWriteTimeUtc(folderPath);
                    this.Modify();
				}
				else // attempt device
				{
					MobileDevice device = MainForm.CurrentDevice;
                    if (device.DirectoryExists(folderPath))
					{
                        base.ArePropertiesUpToDate = true;
						// The device reports its own time, which is converted to UTC to match the
						// local branch.
						this.LastModifyDateUtc = device.GetDirectoryLastWriteTime(folderPath).ToUniversalTime();
						// The device branch returns here, so success stays false. The finally
						// block then skips the name and title refresh, and the full-text index
						// step below is never reached for device folders.
						return true;
					}
					// The folder exists neither locally nor on the device; the item keeps its old
					// name, title and date.
					return false;
				}

				success = true;
			}
            catch (Exception ex)
            {
                m_log.Error(ex.Message, ex);
                // The original exception is logged, then replaced by one with a localized message
                // naming the folder.
                throw new Exception(String.Format(ResourceMgr.Main.Localized("UnableToUpdateMetadata_0_1"),
                    folderPath, ex.Message));
            }
            finally
            {
                try
                {
                    // Name and title are refreshed only after the local branch has completed
                    // without throwing.
                    if (success)
                    {
						this.Name = Path.GetFileName(folderPath);
						this.Title = this.Name;
                    }
                }
                catch (Exception ex)
                {
                    m_log.Error(ex.Message, ex);
                    throw new Exception(String.Format(ResourceMgr.Main.Localized("UnableToUpdateMetadata_0_1"),
                        folderPath, ex.Message));
                }
            }

            // Only folders on the local disk are indexed. Device and shadow paths are skipped, as
            // are items not attached to a library.
            if ((Library != null) &&
                (!MainForm.CurrentDevice.IsDevicePath(this.SrcFilePath)) &&
                (!MainForm.CurrentDevice.IsShadowPath(this.SrcFilePath)))
            {
                Library.AddToFullTextSearchIndex(this);
            }

            return success;
        }

        /// <summary>
        /// Takes source file and attempts to set up a media item with properties (thumbnail,
        /// duration, title, etc). This allows app to recognize all the media present in
        /// source directory. Returns true if succeeded, false otherwise.
        /// </summary>
        /// <param name="filePath">Absolute path to source file.</param>
        /// <returns>True if succeeded, false otherwise.</returns>
        public override bool ImportFile(string filePath)
        {
            // Marked stale first, so an import that fails or finds no folder leaves the item
            // flagged for refresh.
            this.ArePropertiesUpToDate = false;
			MobileDevice device = MainForm.CurrentDevice;
            // Checked through the current device, which the local check below narrows to folders
            // on disk.
            bool success = device.DirectoryExists(filePath);

            if (success)
			{
				try
				{
					MediaFile op = new MediaFile(filePath);
					this.SetMediaFile(op);

					if (Directory.Exists(filePath))
					{  // local file
                        base.ArePropertiesUpToDate = true;
						// Drop any cached thumbnails so the icons are fetched again for the new
						// path.
						this.DisposeOfThumbs();

						success = this.ThumbImageLarge != null && this.ThumbImageSmall != null;
					}

					success = this.ID != null;

					this.LastModifyDateUtc = device.GetFileLastWriteTime(filePath).ToUniversalTime();
				}
				catch (Exception ex)
				{
					m_log.Error(ex.Message, ex);
					throw new Exception(String.Format(ResourceMgr.Main.Localized("UnableToAdd_0_1"), 
						filePath, ex.Message));
				}
				finally
				{
					try
					{
						success = (this.ID) != null;
						this.Name = Path.GetFileName(filePath);
						this.Title = this.Name;
					}
					catch (Exception ex)
					{
						m_log.Error(ex.Message, ex);
						throw new Exception(String.Format(ResourceMgr.Main.Localized("UnableToAdd_0_1"), 
                            filePath, ex.Message));
					}
				}
			}
            return success;
        }
    }
}
