/*
 * Media item for text and HTML documents, with thumbnails taken from the shell icon for the file's
 * extension. The resized icons are kept in extension-keyed caches, so every document of one type
 * shares an image. ImportFile and GetMetadataAndThumbImages register the document plus every file
 * in a "<name>_files" folder beside it as media files, and both set Name. GenerateIndexOfTextDocs
 * writes an HTML page listing a folder's .htm* and .mht files and can queue that page for transfer
 * to the device.
 */
namespace MediaManager
{
	using System;
	using System.IO;
	using System.Xml.Serialization;
	using System.Drawing;
	using System.Text;
	using System.Windows.Forms;
	using log4net;
	using MediaManager;
	using MediaManager.GUI;
    using MediaManager.Utils;
    using Sony.MediaSoftware.Tools;

	[XmlRoot("MediaItemText")]
	public class MediaItemText : MediaItem
	{
        private static readonly ILog m_log = LogManager.GetLogger(typeof(MediaItemText));

		public MediaItemText() : base()
		{
			// Fixes the media type at construction; the type is not inferred from the file.
			m_mediaType = EMediaType.EMediaType_Text;
		}

		public override EMediaType MediaType
		{
			get { return m_mediaType; }
			set { m_mediaType = value; }
		}

		[XmlIgnore]
		public override string RuntimeString
		{
			get
			{
				// Documents have no playing time, so the runtime text is always empty.
				return string.Empty;
			}
		}

		public override string InfoString()
		{
			// With no media files there is nothing to describe; otherwise the localized type line
			// shows SrcFileType.
			if (MediaFiles.Count < 1)
				return String.Empty;

			return String.Format(ResourceMgr.Main.Localized("Type_0"), SrcFileType);
		}

		[XmlIgnore]
		public override Image ThumbImageSmall
		{
			get
			{
				// The extension is lowercased, so ".HTM" and ".htm" share one cache entry. On a
				// miss the shell bitmap is shrunk to an IconSize square at 24-bit depth and
				// stored. m_thumbImageSmall is not assigned here, so each call goes through the
				// cache. On an exception the error is logged and m_thumbImageSmall is returned.
				try 
				{
					// Can be used during caching, etc... at this
					// point we rely on our internal one or load it
					
					if (m_thumbImageSmall == null)
					{
	                    string docType = Path.GetExtension(this.SrcFilePath).ToLowerInvariant();

	                    // If we have already captured the image of the
	                    // extension then we don't have to do it again...

	                    if (m_fileExtIconSmall.ContainsKey(docType))
	                        return m_fileExtIconSmall[docType];

	                    System.Drawing.Image fullImage =
	                        new ShellHelper().GetShellBitmapForExtension(docType);
				
	                    m_fileExtIconSmall[docType] = ImageTools.CreateThumbnail(
	                        fullImage, 
	                        IconSize, 
	                        IconSize, 
	                        ImageTools.ColorDepth.Depth24bit
	                        );

	                    // The shell bitmap is disposed once the cached thumbnail has been built
	                    // from it.
	                    fullImage.Dispose();

	                    // Return the modified bitmap
	                    return m_fileExtIconSmall[docType];
	                }
				} 
				catch (Exception e) 
				{
                    m_log.Error(e.Message, e);
				}

				return m_thumbImageSmall;
			}
			// Assigned values are discarded; the image always comes from the extension cache.
			set
			{
			}
		}

		[XmlIgnore]
		public override Image ThumbImageLarge
		{
			get
			{
				try 
				{
					// Just use the extension
					if (m_thumbImageLarge == null)
					{
	                    // Same scheme as the small thumbnail, but scaled to the large thumbnail
	                    // size from AppState and kept in its own cache.
	                    string docType = Path.GetExtension(this.SrcFilePath).ToLowerInvariant();

	                    // If we have already captured the image of the
	                    // extension then we don't have to do it again...

	                    if (m_fileExtIconLarge.ContainsKey(docType))
	                        return m_fileExtIconLarge[docType];

	                    System.Drawing.Image fullImage =
	                        new ShellHelper().GetShellLargeBitmapForExtension(docType);
				
	                    m_fileExtIconLarge[docType] = ImageTools.ScaleToSize(
	                        fullImage, 
	                        AppState.State.ThumbnailWidthLarge, 
	                        AppState.State.ThumbnailHeightLarge,
	                        true,
	                        System.Drawing.Drawing2D.InterpolationMode.High
	                        );

	                    fullImage.Dispose();

	                    // Return the modified bitmap
	                    return m_fileExtIconLarge[docType];
	                }
				} 
				catch (Exception e) 
				{
                    m_log.Error(e.Message, e);
				}

				return m_thumbImageLarge;

			}
			set
			{
			}
		}
		
		public static string IndexFileName
		{
			get
			{
				// Used both as the index page's file name and in the bookmark URL sent to the
				// device.
				return "Media Manager Documents.htm";
			}
		}
		
		/// <summary>
		/// Generates a list of documents in the list view bar
		/// </summary>
		public static string[] GenerateIndexOfTextDocs(string folderPath, bool addToBookmarks)
		{
			// Any old index is deleted before the folder is listed, so the "*.htm*" search does
			// not pick up the index itself as a document.
			string indexFile = System.IO.Path.Combine(folderPath, IndexFileName);
            string headerSrc = System.IO.Path.Combine(Application.StartupPath, "documents_header.jpg");
			string headerDest = System.IO.Path.Combine(folderPath, "documents_header.jpg");

			if (!System.IO.Directory.Exists(folderPath))
			{	
				System.IO.Directory.CreateDirectory(folderPath);
			}

			if (System.IO.File.Exists(indexFile))
			{
				System.IO.File.Delete(indexFile);
			}

			// The header image is copied beside the index because the page refers to it by a
			// relative URL.
			ViewCtrl.CopyFileAndTimeStamps(headerSrc, headerDest, true);
			
			// "*.htm*" catches both .htm and .html; .mht archives need their own search.
			string[] files = System.IO.Directory.GetFiles(folderPath, "*.htm*");
			string[] archives = System.IO.Directory.GetFiles(folderPath, "*.mht");

			using (StreamWriter sw = new StreamWriter(indexFile, false, Encoding.UTF8))
			{
				sw.WriteLine("<HTML>");
				sw.WriteLine("<HEAD>");
				sw.WriteLine("<TITLE>{0}</TITLE>", ResourceMgr.Main.Localized("MediaManagerDocuments"));
				sw.WriteLine("<STYLE type=text/css>");
				
				sw.WriteLine(".right { text-align:right; POSITION: absolute; left: 386px; width: 82px; }");
				sw.WriteLine(".left { text-align:left; width: 380px; }");
				sw.WriteLine("a, a:visited {");
                sw.WriteLine("background: none;");
                sw.WriteLine("color: #ffffff;");
                sw.WriteLine("text-decoration: none;");
                sw.WriteLine("}");
                sw.WriteLine("a:hover, a:visited:hover, a:focus, a:active {");
                sw.WriteLine("text-decoration: none;");
				sw.WriteLine("background-color: #333333;");
                sw.WriteLine("}");
				sw.WriteLine(".head { font-size: small; color: #f5f5f5; padding: 14 0 0 40px;}");
				sw.WriteLine("Body {background-color: #000000; margin: 0px;}");
				sw.WriteLine("DIV.row {color: #f5f5f5; padding: 4 10px;}");
				
				sw.WriteLine("</STYLE>");
				sw.WriteLine("</HEAD>");
				sw.WriteLine("<BODY>");
				sw.WriteLine("<div style=\"background-image: url(documents_header.jpg); width: 480px; height: 40px;\"><div class=head>{0}</div></div>", ResourceMgr.Main.Localized("MediaManagerDocuments"));
				sw.WriteLine("<p></p>");

				// {0} is the file name relative to the index, {1} the display name, and {2} the
				// short date. Apostrophes in names are replaced with &#39; so the single-quoted
				// window.location script does not break.
				const string format = @"<div class=row onMouseover=""this.style.backgroundColor='#333333';"" onMouseout=""this.style.backgroundColor='#000000';"" onclick=""window.location='./{0}';""><span class=""left""><a href=""./{0}"">{1}</a></span><span class=""right"">{2}</span></div>";

				foreach (string file in files)
				{
					// Each file is imported only to get its display name for the link text.
					MediaItem item = MediaItem.Import(file);

					sw.WriteLine(format
						, Path.GetFileName(file).Replace("'", "&#39;")
						, item.Name
						, File.GetLastWriteTime(file).ToShortDateString()
						);
				}
				foreach (string file in archives)
				{
					MediaItem item = MediaItem.Import(file);

					sw.WriteLine(format
						, Path.GetFileName(file).Replace("'", "&#39;")
						, item.Name
						, File.GetLastWriteTime(file).ToShortDateString()
						);
				}

				// With no documents, one placeholder row is written with an empty link and the
				// localized "no documents" text.
				if (files.Length < 1 &&
					   archives.Length < 1)
				{
					sw.WriteLine(format
						, String.Empty
						, ResourceMgr.Main.Localized("NoDocuments")
						, String.Empty
						);
				}
				
				sw.WriteLine("</BODY>");
				sw.WriteLine("</HTML>");
			}
			
			if (addToBookmarks)
			{
				// With TextFolder "C:\Docs" this yields "file:/C:\Docs/Media Manager
				// Documents.htm".
				string doctext = "file:/"+AppState.State.TextFolder;
				string doctextindex = doctext + "/" + IndexFileName;
				MainForm.DeviceShadowCtrl.StartTransferOfFiles(new [] { doctextindex }, null, null, true);
			}

			// Both the index page and its header image are returned.
			return new string[] { indexFile, headerDest };
		}

		public override bool GetMetadataAndThumbImages()
		{
			// No files or no available media means failure; an unreadable default file is left
			// untouched but counts as success.
			if (MediaFiles.Count < 1 || !AnyMediaAvailable)
				return false;

			if (!MediaFiles.Default.Readable)
				return true;

			bool ok = false;
			
			string filePath = this.SrcFilePath;
			// The file list is rebuilt from disk: the document first, then any companion files.
			MediaFiles.Clear();
			SetMediaFile(new MediaFile(filePath));
			
			// See if we have an image folder with the same name
			string guess = Path.GetFileNameWithoutExtension(filePath) + "_files";
			// For "C:\d\report.htm" this looks for "C:\d\report_files".
			string dir = Path.Combine(Path.GetDirectoryName(filePath), guess);
            if (Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir);
				foreach (string file in files)
					MediaFiles.Add(new MediaFile(file));
			}

			ArePropertiesUpToDate = true;

			try
			{
               ok = true;
			} 
			catch (Exception e) 
			{
				m_log.Error(e.Message, e);
				throw new Exception(String.Format(
					ResourceMgr.Main.Localized("UnableToUpdateMetadata_0_1")
					, filePath
					, e.Message));
			} 
			finally 
			{
				try 
				{
					// A non-empty Title becomes the display name; otherwise the bare file name is
					// used, e.g. "report".
					if (ok)
					{
						// If we have a title then use it for the
						// name, otherwise we'll use the filename.
						
						if (!string.IsNullOrEmpty(Title))
						{
							this.Name = this.Title;
						}
						else
						{							
							this.Name = Path.GetFileNameWithoutExtension(filePath);
						}
					}

				} 
				catch (Exception e) 
				{
					m_log.Error(e.Message, e);
					throw new Exception(String.Format(
						ResourceMgr.Main.Localized("UnableToUpdateMetadata_0_1")
						, filePath
						, e.Message));
				} 

			}
			// Only items in a library whose path is neither a device path nor a shadow path are
			// added to the full-text index.
			if (Library != null && !MainForm.CurrentDevice.IsDevicePath(SrcFilePath) && !MainForm.CurrentDevice.IsShadowPath(SrcFilePath))
			{
				// Write out the full text search info...
				Library.AddToFullTextSearchIndex(this);
			}

			return ok;
		}

		public override bool ImportFile(string filePath)
		{
			// A missing file returns false without touching the item.
			bool ok = File.Exists(filePath);

			if (ok)
			{
				try 
				{
					MediaFile f = new MediaFile(filePath);
					SetMediaFile(f);

					ok = f.Available;
					ok = (this.ID != null);

					// See if we have an image folder with the same name
					string guess = Path.GetFileNameWithoutExtension(filePath) + "_files";
					string dir = Path.Combine(Path.GetDirectoryName(filePath), guess);
		            if (Directory.Exists(dir))
					{
						string[] files = Directory.GetFiles(dir);
						foreach (string file in files)
							MediaFiles.Add(new MediaFile(file));
					}

					// This early return of false still runs the finally block, which sets Name but
					// cannot change the result already chosen.
					if (f.Size == 0 || !f.Available)
						return false;
					
					// The file's write time in UTC is kept as the item's modify date.
					LastModifyDateUtc = File.GetLastWriteTimeUtc(filePath);

				} 
				catch (Exception e) 
				{
					m_log.Error(e.Message, e);
					throw new Exception(String.Format(
						ResourceMgr.Main.Localized("UnableToAdd_0_1")
						, filePath
						, e.Message));
				} 
				finally 
				{
					try 
					{
						// For a file that passes the checks, the result comes from whether the
						// item has an ID.
						ok = (this.ID != null);
	                    this.Name = Path.GetFileNameWithoutExtension(filePath);
					} 
					catch (Exception e) 
					{
						m_log.Error(e.Message, e);
                        throw new Exception(String.Format(
                            ResourceMgr.Main.Localized("UnableToAdd_0_1")
                            , filePath
                            , e.Message));
					} 
				}
			}

			return ok;
		
		}
	}


}
