/*
 * Represents a photo media item: it reads EXIF values from the source file when first asked, keeps
 * the frame size, builds the large and small thumbnails on demand, rotates the image files on
 * disk, and moves metadata between the item and a portable device. GetMetadataAndThumbImages is
 * the refresh path. It decides whether the extension is a known photo type and sets
 * ArePropertiesUpToDate, either from the local file or from GetMetadataFromWPDObject. It then
 * drops the thumbs and reads ThumbImageLarge and ThumbImageSmall, whose getters rebuild them under
 * a lock on the instance. ImportFile fills the media file record and adopts a same-named .thm file
 * as the thumbnail source, while RotateImage rewrites every media file and then reruns the
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using log4net;
using PortableDeviceApiLib;
using Sony.MediaSoftware.Tools;
using MediaManager.GUI;
using MediaManager;
using MediaManager.Utils;
using MediaManager.WpdApi;

namespace MediaManager
{
	/// <summary>
	/// The EXIF getters, both thumbnail images and RuntimeString carry XmlIgnore, so in XML this
	/// class adds only its settable frame members; after loading, the EXIF values are read from the
	/// file again because the cache flag starts false.
	/// </summary>
	[XmlRoot("MediaItemPhoto")]
	public class MediaItemPhoto : MediaItem
	{
		// Instance variables
		private int				m_frameWidth;   							// Parsed from image
		private int				m_frameHeight;  							// Parsed from image
		/// <summary>
		/// The EXIF strings start empty and keep that value when the file is missing or the read
		/// fails before reaching them.
		/// </summary>
		private string			m_exifDateTaken						= string.Empty;
		private string			m_exifFNumber						= string.Empty;
		private string			m_exifISOSpeed						= string.Empty;
		private string			m_exifExposureTime					= string.Empty;
		private string			m_exifExposureMode					= string.Empty;
		private string			m_exifFlashMode						= string.Empty;
		private string			m_exifExposureCompensation			= string.Empty;
		/// <summary>
		/// Set by the EXIF loader and also by the ThumbImageLarge getter when it extracts an
		/// embedded EXIF thumbnail.
		/// </summary>
		private bool			m_exifThumbnailExists		= false;
		/// <summary>
		/// Set only after every EXIF value was read, so a failed or skipped read is retried by the
		/// next getter; nothing in this class clears it, so values read once are kept for the
		/// instance.
		/// </summary>
		private bool			m_isExifPropertiesCached	= false;

		/// <summary>
		/// Unknown means not yet determined; the JpegProcessType getter replaces it on first use.
		/// </summary>
		private EJpegProcessType m_jpegProcessType = EJpegProcessType.Unknown;

		private static readonly ILog m_log = LogManager.GetLogger(typeof(MediaItemPhoto));

        public MediaItemPhoto()
            :base()
        {
            // Each new instance is typed as a photo before anything else touches it.
            MediaType = EMediaType.EMediaType_Photo;
        }

		public override EMediaType MediaType
		{
			get
			{
				return (EMediaType)m_mediaType;
			}
			set
			{
				m_mediaType = (EMediaType)value;
			}
		}

		//-------------------------
		#region Properties 

		// Lazy cache EXIF attribute value from  image and cache it
		private void LoadExifPropertyDataIfNecessary(string filePath)
		{
			// Returns at once after the first successful read, so the per-getter cost is one flag
			// test.
			if(m_isExifPropertiesCached) return;
			// A missing file leaves the defaults in place without setting the flag, so a later
			// call checks again.
			if(!File.Exists(filePath)) return;

			try
			{
				ExifMetadata exif = new ExifMetadata(filePath);
				m_exifDateTaken		          = exif.GetDatePictureTaken();
				m_exifFNumber		              = exif.GetFNumber();
				m_exifISOSpeed	                  = exif.GetISOSpeed();
				m_exifExposureTime                = exif.GetExposureTime();
				m_exifExposureMode                = exif.GetExposureMode();
				m_exifFlashMode                   = exif.GetFlashMode();
				m_exifExposureCompensation        = exif.GetExposureCompensation();
				// The thumbnail check takes the path rather than the open metadata object.
				m_exifThumbnailExists	          = ExifMetadata.HasThumbnail(filePath);
				exif.Dispose();
				// Set last, after Dispose, so an exception anywhere above leaves the cache marked
				// as not loaded.
				m_isExifPropertiesCached = true;
			}
			catch (Exception ex)
			{
				// Only the message is logged and nothing is rethrown; the getters then return
				// whatever values were set before the failure.
				m_log.Error(ex.Message);
			}
		}
		
		[XmlIgnore]
		public string ExifDateTaken		  
		{ 
			get	
			{ 
				// Every EXIF getter passes SrcFilePath, so the first of them to run pays for
				// reading the file and the rest use the cached fields.
				LoadExifPropertyDataIfNecessary(SrcFilePath);
				return m_exifDateTaken;  
			} 
		}

		[XmlIgnore]
		public string ExifFNumber		  
		{ 
			get	
			{ 
				LoadExifPropertyDataIfNecessary(SrcFilePath);
				return m_exifFNumber;  
			} 
		}
		
		[XmlIgnore]
		public string ExifISOSpeed	      
		{ 
			get	
			{ 
				LoadExifPropertyDataIfNecessary(SrcFilePath);
				return m_exifISOSpeed;  
			} 
		}
		
		[XmlIgnore]
		public string ExifExposureTime    
		{ 
			get	
			{ 
				LoadExifPropertyDataIfNecessary(SrcFilePath);
				return m_exifExposureTime;  
			} 
		}
		
		[XmlIgnore]
		public string ExifExposureMode    
		{ 
			get	
			{ 
				LoadExifPropertyDataIfNecessary(SrcFilePath);
				return m_exifExposureMode;  
			} 
		}
		
		[XmlIgnore]
		public string ExifFlashMode       
		{ 
			get	
			{ 
				LoadExifPropertyDataIfNecessary(SrcFilePath);
				return m_exifFlashMode;  
			} 
		}
		
		[XmlIgnore]
		public string ExifExposureCompensation
		{ 
			get	
			{ 
				LoadExifPropertyDataIfNecessary(SrcFilePath);
				return m_exifExposureCompensation;  
			} 
		}

		/// <summary>
		/// Each frame setter calls Modify after assigning.
		/// </summary>
		public int FrameWidth
		{
			get
			{
				return m_frameWidth;
			}
			set
			{
				m_frameWidth = value;
				Modify();
			}
		}
	
		public int FrameHeight
		{
			get
			{
				return m_frameHeight;
			}
			set
			{
				m_frameHeight = value;
				Modify();
			}
		}

		/// <summary>
		/// Sets both fields and calls Modify once instead of twice as the two single setters would.
		/// </summary>
		public Size FrameSize
		{
			get
			{
				return new Size(m_frameWidth, m_frameHeight);
			}
			set
			{
				m_frameWidth = value.Width ;
				m_frameHeight = value.Height ;
				Modify();
			}
		}

        /// <summary>
        /// For example a 4000 by 3000 frame gives "4000 x 3000"; an unknown size gives "0 x 0".
        /// </summary>
        public string FrameSizeString
        {
            get
            {
                return String.Format("{0} x {1}", FrameWidth, FrameHeight);
            }
        }

		#endregion Properties
		//-------------------------

		public bool ExifThumbnailExits()
		{ 
			// Shares the lazy EXIF load, so asking this before any EXIF getter also fills all EXIF
			// fields.
			LoadExifPropertyDataIfNecessary(SrcFilePath);
			return m_exifThumbnailExists;
		}

		public override string InfoString() 
		{ 
			// An item with no media files has no info text at all.
			if(MediaFiles.Count < 1) return string.Empty;

			// Only both dimensions at zero fall back to the base text; a size with just one zero
			// is still formatted, for example "0 x 480".
			if(m_frameWidth == 0 && m_frameHeight == 0)
				return base.InfoString();
			
			string sInfo = string.Format(
				ResourceMgr.Main.Localized("Dimensions_0_x_1_Type_2_Date_3"), 
				m_frameWidth, 
				m_frameHeight, 
				SrcFileType, 
				LastModifyDateUtc);

			return sInfo;
		}
		
		[XmlIgnore]
		public override string RuntimeString
		{ 
			get	{ return string.Empty; } 
		}
				
		/// <summary>
		/// Rotates a JPEG by asking the JPEG encoder to apply the turn as a Transformation
		/// parameter instead of redrawing pixels. The source image must be the one loaded from
		/// fileName, because it is disposed here before the file is replaced.
		/// </summary>
		private static void RotateImageFileWithoutRecompression(string fileName, ref Image srcImage, RotateFlipType rotateFlipType)
		{
			// Save without compression
			EncoderParameters encoderParameters = new EncoderParameters(1);
			Encoder encoder = Encoder.Transformation;
			EncoderValue encoderValue;
			ImageCodecInfo ici = TranscodeToJPEG.GetEncoderInfo("image/jpeg");
			// The save goes to a temp file because an image loaded with Image.FromFile keeps its
			// file locked until disposed; only after Dispose can the original be deleted and the
			// temp file moved into its place.
			string tempFile = Path.GetTempFileName();
			
			// Save the image rotated without recompression
			switch(rotateFlipType)
			{
				case RotateFlipType.Rotate90FlipNone :
					encoderValue = EncoderValue.TransformRotate90;
					break;

				case RotateFlipType.Rotate180FlipNone :
					encoderValue = EncoderValue.TransformRotate180;
					break;

				case RotateFlipType.Rotate270FlipNone :
					encoderValue = EncoderValue.TransformRotate270;
					break;

				// Any other RotateFlipType, including flips and RotateNoneFlipNone, is treated as
				// a 90 degree turn.
				default :
					encoderValue = EncoderValue.TransformRotate90;
					break;
			}
			
			EncoderParameter encoderParameter = new EncoderParameter(encoder, (int)encoderValue);
			encoderParameters.Param[0] = encoderParameter;
			// Mono's libgdiplus ignores the Transformation parameter, so there the pixels are turned before the save.
			if (Type.GetType("Mono.Runtime") != null)
				srcImage.RotateFlip(encoderValue == EncoderValue.TransformRotate180 ? RotateFlipType.Rotate180FlipNone : encoderValue == EncoderValue.TransformRotate270 ? RotateFlipType.Rotate270FlipNone : RotateFlipType.Rotate90FlipNone);
			srcImage.Save(tempFile, ici, encoderParameters);
			srcImage.Dispose();
			// Delete comes before Move because File.Move fails when the target already exists.
			File.Delete(fileName);
			File.Move(tempFile, fileName);
		}

		/// <summary>
		/// Rotates a non-JPEG image in memory, then encodes the result with the JPEG codec at
		/// quality 100 over the same path. The caller's image is disposed here.
		/// </summary>
		private static void RotateImageFile(string fileName, ref Image srcImage, RotateFlipType rotateFlipType)
		{
			srcImage.RotateFlip(rotateFlipType);
			ImageCodecInfo jpegCodec = TranscodeToJPEG.GetEncoderInfo("image/jpeg");
			EncoderParameters encoderParams = new EncoderParameters(1);
			// Redraws at the same size so that img no longer depends on srcImage. That way
			// srcImage, which keeps fileName locked, can be disposed before img is saved over it.
			Image img = ImageTools.ScaleToSize(srcImage, srcImage.Width, srcImage.Height, true, InterpolationMode.HighQualityBicubic);
			// Quality 100 keeps re-encoding loss as small as the JPEG encoder allows.
			encoderParams.Param[0] = new EncoderParameter(Encoder.Quality, 100L);
			// EXIF data is copied before srcImage is disposed, since the copy reads from it.
			ExifMetadata.Copy(ref srcImage, ref img);
			srcImage.Dispose();
			img.Save(fileName, jpegCodec, encoderParams);
			img.Dispose();
		}

		/// <summary>
		/// Rotates every media file of the item, which after ImportFile can include the companion
		/// .thm file. An animated image throws, and files handled earlier in the loop stay rotated.
		/// </summary>
		public void RotateImage(RotateFlipType rotateFlipType)
		{
			foreach(MediaFile mediaFile in MediaFiles)
			{
				Image srcImage = Image.FromFile(mediaFile.SrcFilePath);
				if(srcImage != null && ImageAnimator.CanAnimate(srcImage))
				{
					throw new Exception(ResourceMgr.Main.Localized("CannotRotateAnimatedImage"));
				}

				// The choice of path goes by the decoded format, not the extension, so a JPEG
				// under another extension still takes the transform route.
				if(srcImage.RawFormat.Equals(ImageFormat.Jpeg))
				{
					RotateImageFileWithoutRecompression(mediaFile.SrcFilePath, ref srcImage, rotateFlipType);
				}
				else
				{
					RotateImageFile(mediaFile.SrcFilePath, ref srcImage, rotateFlipType);
				}
			}

			// After the files change, the item is pointed back at its source file alone.
			this.SetMediaFile(new MediaFile(SrcFilePath));
			// Resetting to 0 x 0 makes the size count as unknown, so the ThumbImageLarge getter
			// reads it again from the rotated file; a 90 or 270 degree turn swaps width and
			// height.
			this.FrameSize = new Size(0, 0);
			// The thumbnail is rebuilt from the rotated source rather than from a stale cached
			// thumb file.
			this.ThumbFile = SrcFilePath;
			GetMetadataAndThumbImages();
		}

		/// <summary>
		/// Has the shape of the Image.GetThumbnailImageAbort delegate and always returns true.
		/// </summary>
		public bool ThumbnailCallback()
		{
			return true;
		}

		/// <summary>
		/// Builds the small thumbnail once under a lock on the instance. It takes the base
		/// in-memory image first, otherwise it scales the large thumbnail down and also stores a
		/// byte array form.
		/// </summary>
		[XmlIgnore]
		public override Image ThumbImageSmall
		{
			get
			{
				lock (this)
				{
					try
					{
						if(m_thumbImageSmall == null)
						{
                            // The placeholder is returned without being stored, so once the
                            // properties are refreshed the next call builds the real thumbnail.
                            if(!ArePropertiesUpToDate) return Properties.Resources.ThumbnailPhotoPlaceholder_small;

							// Main thumbnail is an in-memory image
							m_thumbImageSmall = base.ThumbImageSmall;
						
							try
							{
								if(m_thumbImageSmall == null && ThumbImageLarge != null)
								{
									// Scales the field m_thumbImageLarge, not the getter's result.
									// Any failure here is swallowed by the inner catch, which
									// leaves the small image null so the final check returns the
									// placeholder.
									m_thumbImageSmall = ImageTools.CreateThumbnail(m_thumbImageLarge, AppConsts.ThumbnailWidthSmall, AppConsts.ThumbnailHeightSmall, 3);
									m_thumbImageSmallArray = CreateStreamByteArrayFromImage(m_thumbImageSmall);
								}
							}
							catch{}

							// Runs whenever a build was attempted, whether or not a thumbnail came
							// out of it.
							Modify();
						}
					}
					catch (Exception ex)
					{
						m_log.Warn(ex.Message, ex);
					}
				}
				// Callers receive a placeholder instead of null whenever no small thumbnail
				// exists.
				if(m_thumbImageSmall == null) return Properties.Resources.ThumbnailPhotoPlaceholder_small;
				return m_thumbImageSmall ;			
			}
			set
			{
				m_thumbImageSmall = value;
			}
		}

		/// <summary>
		/// Builds the large thumbnail once under a lock. It tries the base in-memory image, then
		/// the thumb file: an embedded EXIF thumbnail first, then the image as is if it already has
		/// the large size, and otherwise a scaled copy. Non-photo items get a shell icon for their
		/// extension instead.
		/// </summary>
		[XmlIgnore]
		public override Image ThumbImageLarge
		{
			get
			{
				lock (this)
				{
					try
					{
						if(m_thumbImageLarge == null)
						{
                            // Not stored, so a later call after a refresh can still build the real
                            // thumbnail.
                            if(!ArePropertiesUpToDate) return Properties.Resources.ThumbnailPhotoPlaceholder;

							// Main thumbnail is an in-memory image
							m_thumbImageLarge = base.ThumbImageLarge;
						
							// A missing or empty thumb file falls back to the source image itself.
							if(string.IsNullOrEmpty(m_thumbFile) || !File.Exists(m_thumbFile))
							{
								ThumbFile = SrcFilePath;
							}

							if(m_thumbImageLarge == null && !string.IsNullOrEmpty(m_thumbFile) && File.Exists(m_thumbFile))
							{
								Image srcImage = null;
								try
								{
									// Read from file
									srcImage = Image.FromFile(m_thumbFile);

									// The frame size is taken only when the thumb file is the
									// source, since a .thm or cached thumbnail has different
									// dimensions.
									if(m_thumbFile.Equals(SrcFilePath))
									{
										if(FrameWidth < 1 || FrameHeight < 1)
											FrameSize = srcImage.Size;
									}

									// An embedded EXIF thumbnail is preferred because it needs no
									// scaling of the full image.
									if((m_thumbImageLarge = ExifMetadata.GetThumbnail(ref srcImage)) != null)
									{
										m_exifThumbnailExists = true;
									}
									else if(srcImage.Width == AppState.State.ThumbnailWidthLarge && srcImage.Height == AppState.State.ThumbnailHeightLarge)
									{
										// An image already at the large thumbnail size is passed
										// through CreateThumbnail at its own width instead of
										// being rescaled.
										m_thumbImageLarge = ImageTools.CreateThumbnail(srcImage, srcImage.Width, srcImage.Width, 0);
									}
									else
									{
										// Each result must be separate from srcImage, because
										// srcImage is disposed in the finally block below.
										m_thumbImageLarge = ImageTools.ScaleToSize(srcImage, AppState.State.ThumbnailWidthLarge, AppState.State.ThumbnailHeightLarge, true, InterpolationMode.HighQualityBilinear);
									}
								}
								catch{}
								finally
								{
									// Runs even after a swallowed failure, so the byte array and
									// Modify follow every attempt.
									m_thumbImageLargeArray = CreateStreamByteArrayFromImage(m_thumbImageLarge);
									Modify();
									if(srcImage != null) srcImage.Dispose();
								}
							}

							// m_opaque is set by GetMetadataAndThumbImages for extensions not in
							// the photo list.
							if(m_thumbImageLarge == null && m_opaque)
							{
								// Extensions are lower-cased so that ".JPG" and ".jpg" share one
								// cached icon.
								string fileExtension = Path.GetExtension(SrcFilePath).ToLowerInvariant();
								if(m_fileExtIconLarge.ContainsKey(fileExtension))
								{
									return m_fileExtIconLarge[fileExtension];
								}
								else
								{
									// Just current file type
									ShellHelper shellHelper = new ShellHelper();
									Bitmap bmpIcon = shellHelper.GetShellLargeBitmapForExtension(fileExtension);
									// The icon is cached per extension at the small thumbnail
									// size; it is not stored in m_thumbImageLarge, so each call
									// for such an item repeats the dictionary lookup.
									m_fileExtIconLarge[fileExtension] = ImageTools.ScaleToSize(bmpIcon, AppConsts.ThumbnailWidthSmall, AppConsts.ThumbnailHeightSmall, true, InterpolationMode.HighQualityBilinear);
									bmpIcon.Dispose();
									return m_fileExtIconLarge[fileExtension];
								}
							}

							Modify();							
						}
					}
					catch (Exception ex)
					{
						m_log.Warn(ex.Message, ex);
					}
				}
				if(m_thumbImageLarge == null) return Properties.Resources.ThumbnailPhotoPlaceholder;
				return m_thumbImageLarge;
			}
			set
			{
				m_thumbImageLarge = value;
			}
		}

		/// <summary>
		/// Determined once per instance from the extension, compared without regard to case: .jpg
		/// and .jpeg files are parsed, any other extension is NotJpeg.
		/// </summary>
		public EJpegProcessType JpegProcessType
		{
			get
			{
				if(m_jpegProcessType == EJpegProcessType.Unknown)
				{
					string ext = Path.GetExtension(SrcFilePath);
					if (
						ext.Equals(".JPG", StringComparison.OrdinalIgnoreCase) ||
						ext.Equals(".JPEG", StringComparison.OrdinalIgnoreCase)
						)
					{
						// If the parser returns Unknown, the value is computed again on the next
						// call.
						m_jpegProcessType = JpegParser.GetProcessType(SrcFilePath);
					}
					else
					{
						m_jpegProcessType = EJpegProcessType.NotJpeg;
					}
				}
				return m_jpegProcessType;
			}
		}

		/// <summary>
		/// Saves metadata to the device if it is a WPD device
		/// The filter for filePath to be a WPD object is made in the calling function - hence no need to filter again here
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns>True if the file exists</returns>
		protected override bool SetMetadataOfWPDObject(string filePath)
		{
			// Needs the current device to be a MobilePortableDevice and the path to resolve to an
			// object ID; otherwise it returns false. True means every step below finished without
			// an exception.
			bool fileExists = false;
			

			MobilePortableDevice mpd = MainForm.CurrentDevice as MobilePortableDevice;
			if(mpd == null) return false;
			string wpdObjectId = mpd.WPDevice.FindObjectByPath(filePath);
			if(!string.IsNullOrEmpty(wpdObjectId))
			{
				try
				{
					// Check if the image supports properties
					bool isPropertyCapableImageFile = true;
					// An object with unspecified content type is not renamed, though its media
					// title may still be written.
					PropVariant contentType = mpd.WPDevice.GetProperty(wpdObjectId, PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE);
					if(contentType.Guid.Equals(PortableDeviceGuids.WPD_CONTENT_TYPE_UNSPECIFIED))
					{
						isPropertyCapableImageFile = false;
					}

					IPortableDeviceValues portableDeviceValues = (IPortableDeviceValues) new PortableDeviceTypesLib.PortableDeviceValuesClass();
					List<_tagpropertykey> devWritablePropKeys = mpd.WPDevice.GetWritablePropertyKeys(wpdObjectId);

					if(!string.IsNullOrEmpty(Title))
					{
						// Only keys the device reports as writable are added, so an unsupported
						// property is skipped instead of making the whole write fail.
						if(isPropertyCapableImageFile && devWritablePropKeys.Contains(PortableDevicePKeys.WPD_OBJECT_NAME))
						{
							portableDeviceValues.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_NAME, Title);
						}
					}

					// A non-empty Title goes to both the object name and the media title, and
					// Artist likewise to two keys.
					if(!string.IsNullOrEmpty(Title) && devWritablePropKeys.Contains(PortableDevicePKeys.WPD_MEDIA_TITLE))
					{
						portableDeviceValues.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_TITLE, Title);
					}
					if(!string.IsNullOrEmpty(Description) && devWritablePropKeys.Contains(PortableDevicePKeys.WPD_MEDIA_DESCRIPTION))
					{
						portableDeviceValues.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_DESCRIPTION, Description);
					}
					if(!string.IsNullOrEmpty(Genre) && devWritablePropKeys.Contains(PortableDevicePKeys.WPD_MEDIA_GENRE))
					{
						portableDeviceValues.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_GENRE, Genre);
					}
					if(!string.IsNullOrEmpty(Artist) && devWritablePropKeys.Contains(PortableDevicePKeys.WPD_MEDIA_ARTIST))
					{
						portableDeviceValues.SetStringValue(ref PortableDevicePKeys.WPD_MEDIA_ARTIST, Artist);
					}
					if(!string.IsNullOrEmpty(Artist) && devWritablePropKeys.Contains(PortableDevicePKeys.WPD_STILL_IMAGE_ARTIST))
					{
						portableDeviceValues.SetStringValue(ref PortableDevicePKeys.WPD_STILL_IMAGE_ARTIST, Artist);
					}
					
					// Width and height are written even when zero, unlike the string values, which
					// are skipped when empty.
					if(devWritablePropKeys.Contains(PortableDevicePKeys.WPD_MEDIA_WIDTH))
					{
						portableDeviceValues.SetSignedIntegerValue(ref PortableDevicePKeys.WPD_MEDIA_WIDTH, FrameWidth);
					}
					if(devWritablePropKeys.Contains(PortableDevicePKeys.WPD_MEDIA_HEIGHT))
					{
						portableDeviceValues.SetSignedIntegerValue(ref PortableDevicePKeys.WPD_MEDIA_HEIGHT, FrameHeight);
					}

					// Only save properties if there are at least one
					uint propCount = 0;
					// An empty collection is never sent, which avoids a device call with nothing
					// to set.
					portableDeviceValues.GetCount(ref propCount);
					if(propCount > 0)
					{
						mpd.WPDevice.SetAllProperties(wpdObjectId, ref portableDeviceValues);
					}

					// Save the thumbnail frame of the media
					if(ThumbImageLarge != null)
					{
						// Reading ThumbImageLarge just before this can build the thumbnail, so the
						// field saved here is filled in by then.
						this.ThumbImageLargeSave(m_thumbImageLarge, null);
					}

					// Store the metadata of the cover thumbnail in the device property WPD_RESOURCE_THUMBNAIL for the PortableDeviceObject object
					if(!string.IsNullOrEmpty(m_thumbFile) && File.Exists(m_thumbFile))
					{
						// The local thumb file is uploaded as the object's thumbnail resource.
						mpd.WPDevice.CopyResourceFileToDevice(wpdObjectId, ref PortableDevicePKeys.WPD_RESOURCE_THUMBNAIL, m_thumbFile);
					}

					fileExists = true;
				}
				catch (Exception ex)
				{
					m_log.Warn(ex.Message, ex);
					fileExists = false;
				}
			}

			return fileExists;
		}

		/// <summary>
		/// Caller has already tested filePath to be a WPD object
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		protected override bool GetMetadataFromWPDObject(string filePath)
		{
			// Reads every property of the device object as a string. Later keys override earlier
			// ones: WPD_MEDIA_TITLE replaces WPD_OBJECT_NAME even when empty, and
			// WPD_STILL_IMAGE_ARTIST replaces WPD_MEDIA_ARTIST. A non-numeric width or height
			// makes int.Parse throw, which the outer catch turns into false.
			bool fileExists = false;

			MobilePortableDevice mpd = MainForm.CurrentDevice as MobilePortableDevice;
			if(mpd == null) return false;
			string wpdObjectId = mpd.WPDevice.FindObjectByPath(filePath);
			if(!string.IsNullOrEmpty(wpdObjectId))
			{
				try
				{
					Dictionary<string,string> allProps;
					mpd.WPDevice.GetAllProperties(wpdObjectId, out allProps);

					// Without a thumb file the cached thumbs are cleared so the getters rebuild
					// them from what is fetched below.
					if(string.IsNullOrEmpty(m_thumbFile))
					{
						m_thumbImageSmall = null;
						m_thumbImageLarge = null;
					}

					// The object name is used as the title only when non-empty, but a media title
					// key then overwrites it.
					if(allProps.ContainsKey("WPD_OBJECT_NAME") && !string.IsNullOrEmpty(allProps["WPD_OBJECT_NAME"]))
					{
						Title = allProps["WPD_OBJECT_NAME"];
					}
					if(allProps.ContainsKey("WPD_MEDIA_TITLE"))
					{
						Title = allProps["WPD_MEDIA_TITLE"];
					}
					if(allProps.ContainsKey("WPD_MEDIA_DESCRIPTION"))
					{
						Description = allProps["WPD_MEDIA_DESCRIPTION"];
					}
					if(allProps.ContainsKey("WPD_MEDIA_GENRE"))
					{
						Genre = allProps["WPD_MEDIA_GENRE"];
					}
					if(allProps.ContainsKey("WPD_MEDIA_ARTIST"))
					{
						Artist = allProps["WPD_MEDIA_ARTIST"];
					}
					if(allProps.ContainsKey("WPD_STILL_IMAGE_ARTIST"))
					{
						Artist = allProps["WPD_STILL_IMAGE_ARTIST"];
					}
	
					if(allProps.ContainsKey("WPD_MEDIA_WIDTH"))
					{
						FrameWidth = int.Parse(allProps["WPD_MEDIA_WIDTH"]);
					}
					if(allProps.ContainsKey("WPD_MEDIA_HEIGHT"))
					{
						FrameHeight = int.Parse(allProps["WPD_MEDIA_HEIGHT"]);
					}

					// ------------
					// Thumbnail
					// ------------

					// Any properties were found for the object
					fileExists = allProps.Count > 0;

					// "Valid" thumb extraction
					if(string.IsNullOrEmpty(m_thumbFile))
					{
						// Cached naming
						ThumbFile = Path.Combine(AppConsts.ThumbnailImageCachePath, ID.GetHashCode().ToString("X") + ".jpg");

						// The cache file name is the hex form of the ID's hash code plus ".jpg",
						// for example a hash of 255 gives "FF.jpg" and -1 gives "FFFFFFFF.jpg". A
						// failed copy empties the thumb file and sets the small placeholder.
						if(!mpd.WPDevice.CopyDeviceContentToFile(wpdObjectId, ref PortableDevicePKeys.WPD_RESOURCE_THUMBNAIL, m_thumbFile))
						{
							// Do not use any old thumb garbage - empty it. A local PlaceHolderImage is used instead until smoething better is obtained 
							m_thumbFile = string.Empty;
							m_thumbImageSmall = Properties.Resources.ThumbnailPhotoPlaceholder_small;
						}
						else
						{
							// Images too small are not wanted as thumbnails - use PlaceHolderImages instead
							Image img = Image.FromFile(m_thumbFile);
							// Rejected only when both sides are below the large size: with a 320 x
							// 240 large size, a 160 x 120 resource is dropped but 400 x 120 is
							// kept.
							if(img != null && img.Width < AppState.State.ThumbnailWidthLarge && img.Height < AppState.State.ThumbnailHeightLarge)
							{
								m_thumbFile = string.Empty;
								m_thumbImageSmall = Properties.Resources.ThumbnailPhotoPlaceholder_small;
							}
							if(img != null) img.Dispose();
						}
					}

					// When the device had no usable thumbnail, the whole image is copied into the
					// cache under its own extension and used as the thumbnail source.
					if(string.IsNullOrEmpty(m_thumbFile))
					{
						// Thumbnail extraction from the full image - no valid thumbnail for image found in device
						try
						{
							ThumbFile = Path.Combine(AppConsts.ThumbnailImageCachePath, ID.GetHashCode().ToString("X") + Path.GetExtension(filePath));
							// From here the return value means the copy succeeded, replacing the
							// earlier test on property count.
							fileExists = mpd.FileCopy(filePath, m_thumbFile);
							if(!fileExists)
							{
								m_thumbFile = string.Empty;
								m_thumbImageSmall = null;
								m_thumbImageLarge = null;
							}
							else
							{
								// Retrieve frame dimensions
								Image img = Image.FromFile(m_thumbFile);
								if(FrameWidth < 1 || FrameHeight < 1)
									FrameSize = img.Size;
								img.Dispose();

								// EXIF is read from the cached copy, and the cache flag then stops
								// the getters from trying the device path later.
								LoadExifPropertyDataIfNecessary(m_thumbFile);
							}
						}
						catch(Exception ex)
						{
							m_log.Warn(ex.Message, ex);
						}
					}
				}
				catch(Exception ex)
				{
					m_log.Warn(ex.Message, ex);
					fileExists = false;
				}
			}
			return fileExists;
		}

		/// <summary>
		/// Refreshes metadata and thumbnails and returns whether both thumbnail getters gave an
		/// image. Items with no media or no available media return false; non-photo extensions and
		/// unreadable local files return true early, before any thumbnail work.
		/// </summary>
		public override bool GetMetadataAndThumbImages()
		{
			bool success = true;

			// Runtime is set to 1 for photos, after this check.
			if(MediaFiles.Count < 1 || !AnyMediaAvailable) return false;

			// First deal with the "runtime" 
			this.Runtime = 1;

			// An extension found in MediaFile.PhotoExtensions clears m_opaque; any other makes the
			// item opaque, and the thumbnail getter then shows a shell icon.
			m_opaque = true;
			string fileExt = Path.GetExtension(SrcFilePath).ToLower();
			if( Array.IndexOf(MediaFile.PhotoExtensions, fileExt, 0, MediaFile.PhotoExtensions.Length) >= 0)
			{
				m_opaque = false;
			}
			
			if(m_opaque) return true;

			MobilePortableDevice mpd = MainForm.CurrentDevice as MobilePortableDevice;
			// A local file counts as up to date once readable. A device path is read through WPD,
			// and a path that is neither leaves ArePropertiesUpToDate unchanged.
			if(File.Exists(SrcFilePath))
			{
				// Do not retrieve Thumbs and metadata unless the file is readable
				if(!MediaFiles.Default.Readable) return true;
				
				this.ArePropertiesUpToDate = true;
			}
			else if(mpd != null && mpd.IsDevicePath(SrcFilePath))
			{
				// WPD
				this.ArePropertiesUpToDate = GetMetadataFromWPDObject(SrcFilePath);
			}

			// -------
			// Thumbs
			// -------

			// Always reset ... propertyState has changed
			DisposeOfThumbs();

			// ------------------------------
			// Useful if the thumbs were found and all
			// ------------------------------
			success = (this.ThumbImageLarge != null && this.ThumbImageSmall != null);

            // Only update fulltextSearch index when the metadata item is found
            if (success && Library != null && !MainForm.CurrentDevice.IsDevicePath(SrcFilePath) && !MainForm.CurrentDevice.IsShadowPath(SrcFilePath))
            {
                // Only local files go into the full-text index; device and shadow paths are left
                // out.
                Library.AddToFullTextSearchIndex(this);
            }
			
			// Modify runs on every path that reaches the thumbnail step, whatever the result.
			this.Modify();
		
			return success ;
		}

		/// <summary>
		/// Imports a file through the current device: it records its time stamp and size, sets the
		/// title from the file name, and attaches a same-named .thm file as the thumbnail source
		/// when one exists. Errors are logged and rethrown with a localized message that includes
		/// the path.
		/// </summary>
		public override bool ImportFile(string filePath)
		{
            Runtime = 0;

			// Until GetMetadataAndThumbImages runs, the thumbnail getters return placeholders.
			ArePropertiesUpToDate = false;
            // Translate argument to be device independent
            MobileDevice dev = MainForm.CurrentDevice;

            // Existence is checked through the device, so paths inside a portable device count
            // too.
            bool success = dev.FileExists(filePath);
            if(success)
            {
                try
                {
                    MediaFile srcFile = new MediaFile(filePath);
                    srcFile.LastWriteDateTimeUtc = dev.GetFileLastWriteTime(filePath).ToUniversalTime();

                    // Update both MediaItem and MediaFile as the "master" is used when creating new MediaFile members
                    this.LastModifyDateUtc = srcFile.LastWriteDateTimeUtc;
                    srcFile.Size = dev.GetFileLength(filePath);
                    SetMediaFile(srcFile);
                    // Success here only means the media file produced an ID.
                    success = (ID != null);

                    // An empty file returns false, though its media file has already been set on
                    // the item.
                    if(srcFile.Size == 0)
                    {
                        return false;
                    }
                    else
                    {
                        // For example "DSC001.JPG" gives the title and name "DSC001".
                        Title = Path.GetFileNameWithoutExtension(filePath);
                        Name  = Title;

                        // Find a Sony pregenerated cover thumbnail
                        string thumbFile = Path.ChangeExtension(filePath, ".thm");
                        // The companion is the same path with ".thm" in place of the extension,
                        // for example "DSC001.thm".
                        if(dev.FileExists(thumbFile))
                        {
                            m_log.Info("found external thumb for photo " + thumbFile);
                            // A .thm file reachable on the local file system is used where it
                            // lies.
                            if(File.Exists(thumbFile))
                            {
                                ThumbFile = thumbFile;
                            }
                            else
                            {
                                // External file outside the device
                                MobilePortableDevice mpd = dev as MobilePortableDevice;
                                if(mpd != null)
                                {
                                    // A .thm file only on a portable device is copied into the
                                    // thumbnail cache under the ID-hash name.
                                    ThumbFile = Path.Combine(AppConsts.ThumbnailImageCachePath, ID.GetHashCode().ToString("X") + Path.GetExtension(thumbFile));
                                    mpd.FileCopy(thumbFile, m_thumbFile);
                                }
                            }

                            if(ThumbImageLarge != null && ThumbImageSmall != null)
                            {
                                success = true;
                            }

                            // Add record to media file
                            srcFile = new MediaFile(thumbFile);
                            // The .thm file is added as a further media file with its own time
                            // stamp and size.
                            srcFile.LastWriteDateTimeUtc = dev.GetFileLastWriteTime(thumbFile).ToUniversalTime();
                            srcFile.Size = dev.GetFileLength(thumbFile);
                            MediaFiles.Add(srcFile);
                        }
                    }
                }
                catch(Exception ex)
                {
                    m_log.Error(ex.Message, ex);
                    throw new Exception(string.Format(ResourceMgr.Main.Localized("UnableToAdd_0_1"), filePath, ex.Message)) ;
                }
            }
            return success;
		}

		public override void ExportMetadataToFile(string filePath)
		{
			// A null or empty path defaults to the item's source file.
			if(filePath == null || filePath.Length < 1) filePath = SrcFilePath;

			try
			{
				// Only if not a real device object - do not export metadata to a file in a device
				if(!File.Exists(filePath))
				{
					// Only paths that are not local files are written, so local images never get
					// metadata from here.
					this.SetMetadataOfWPDObject(filePath);
				}
			}
			catch(Exception ex)
			{
				// Failures are logged and not rethrown, so an export never stops the caller.
				m_log.Error("Could not update metadata in " + filePath, ex);
			}
		}
	}
}
