using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using System.Web;

using log4net;
using MediaManager.Utils;
using MediaManager.GUI;

namespace MediaManager
{
    //
    // This class represents a bookmark (a url)
    //
    [XmlRootAttribute("MediaItemBookmark")]
    public class MediaItemBookmark: MediaItem
    {
        private static readonly ILog m_log = LogManager.GetLogger(
                                typeof(MediaItemBookmark));

        // size of returned images
        public static int FaviconSize
        {
            get { return 16; }
        }

        //
        // Constructor
        //
        public MediaItemBookmark()
        {
            m_mediaType = EMediaType.EMediaType_Bookmark;
        }
        // override base since souce  media file always exists
        public override EMediaType MediaType
        {
            get { return m_mediaType; }
            set {m_mediaType = value; }
        }

        // override base since souce and media file always exists
        [XmlIgnore]
        public override Int64 SrcFileSize
        {
            get 
            {
                Int64 size = 0;
                foreach (MediaFile media in m_mediaFiles)
                {
                     size += media.Size;
                }
                return size;
            }
        }

        //
        // Don't know how estimate, so just return what we have
        //
        public override Int64 EstimateEncodedSize(int targetBitRate)
        {
            return SrcFileSize;
        }

        //
        // return string representing running time of media
        //
        [XmlIgnore]
        public override string RuntimeString
        {
            get { return String.Empty; }
        }

        //
        // return string repesenting interesting aspects of media
        //
        public override string InfoString()
        {
            if (this.MediaFiles.Count < 1) return String.Empty;
            return string.Format(ResourceMgr.Main.Localized("URL_0"), MediaFiles.Default.URL);
        }

        [XmlIgnore]
        public override bool AnyMediaAvailable
        {
            get
            {
                if (m_mediaFiles.Count < 1) return false;

                return string.IsNullOrEmpty(this.MediaFiles.Default.URL) ? false : true;
            }
        }
        [XmlIgnore]
        public override bool AnyMediaComplete
        {
            get
            {
                if (m_mediaFiles.Count < 1) return false;

                return string.IsNullOrEmpty(this.MediaFiles.Default.URL) ? false : true;
            }
        }
        public override System.Drawing.Image ThumbImageSmall
        {
            get
            {
                try
                {
                    if (m_thumbImageSmall == null)
                    {
                        if (m_thumbImageLarge == null && m_thumbFile != null && File.Exists(m_thumbFile))
                        {
                            Image image = Image.FromFile(m_thumbFile);
                            m_thumbImageSmall = ImageTools.ScaleToSize(image,
                                                                       FaviconSize,
                                                                       FaviconSize,
                                                                       true,
                                                                       System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear);
                            image.Dispose();
                        }
                        else if (m_thumbImageLarge != null)
                        {
                            m_thumbImageSmall = ImageTools.ScaleToSize(m_thumbImageLarge,
                                                                       FaviconSize,
                                                                       FaviconSize,
                                                                       true,
                                                                       System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear);
                        }
                        this.Modify();
                    }
                }
                catch (Exception e)
                {
                    m_log.Error(e.Message, e);
                }
                return m_thumbImageSmall;
            }

            set
            {
                m_thumbImageSmall = value;
            }
        }

        public static string BookmarkFileName
        {
            get { return @"bookmarks.html"; }
        }

        public string URL
        {
            get { return this.MediaFiles.Default.URL; }
        }

        public static void SaveBookmarksHTML(string               bookmarksFilePath,
                                             ref MediaItemCollection mediaItems)
        {
            mediaItems.Sort(new MediaItemDateCompare());
            mediaItems.Reverse();

            string dir = System.IO.Path.GetDirectoryName( bookmarksFilePath);
            if (!System.IO.Directory.Exists(dir)) { System.IO.Directory.CreateDirectory(dir); }
            
            // open file stream 
            using (StreamWriter file = new StreamWriter(bookmarksFilePath, false))
            {

                // output Mozilla bookmark header
                file.NewLine = "\n";
                file.WriteLine(@"<!--Ver.01-->");
                file.WriteLine(@"<!DOCTYPE Bookmark-file-1>");
                file.WriteLine(@"<!-- This is an automatically generated file.");
                file.WriteLine(@"    It will be read and overwritten.");
                file.WriteLine(@"    Do Not Edit! -->");
                file.WriteLine(@"<META HTTP-EQUIV=""Content-Type"" CONTENT=""text/html; charset=UTF-8"">");
                file.WriteLine(@"<TITLE>Bookmarks</TITLE>");
                file.WriteLine(@"<H1>Bookmarks</H1>");
                file.WriteLine(@"<DL><p>");

                // output bookmark lines
                foreach (MediaItem mediaItem in mediaItems)
                {
                    // make writable string, and display bookmark
                    string urlStr = mediaItem.MediaFiles.Default.URL;
                    urlStr = urlStr.Replace(" ", "%20");
                    string dateStr = MozillaBookmarkDateTimePrint(mediaItem.MediaFiles.Default.LastWriteDateTimeUtc);

                    file.WriteLine(string.Format(@"    <DT><A HREF=""{0}"" ADD_DATE=""{1}"" LAST_VISIT=""{1}"" LAST_MODIFIED=""{1}"" LAST_CHARSET=""UTF-8"">{2}</A>",
                                                 HttpUtility.HtmlEncode(urlStr),
                                                 dateStr,
                                                 HttpUtility.HtmlEncode(mediaItem.Name)));
		}

                file.WriteLine(@"</DL><p>");
                file.WriteLine(@"");
            }
        }
        private static DateTime MozillaBookmarkDateTimeParse(string timeInSec)
        {
            long secondsSince1970 = long.Parse(timeInSec);
            DateTime secondsTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            secondsTime = secondsTime.AddSeconds(secondsSince1970);
            if (secondsTime.IsDaylightSavingTime())
                secondsTime = secondsTime.AddHours(-1);
            return secondsTime;
        }
        private static string MozillaBookmarkDateTimePrint(DateTime dateTimeUtc)
        {
            if (dateTimeUtc.IsDaylightSavingTime())
                dateTimeUtc = dateTimeUtc.AddHours(1);
            DateTime secondsTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            long seconds = (long)((dateTimeUtc - secondsTime).TotalSeconds);
            return seconds.ToString();
        }
        public static void ParseBookmarksHTML(string      bookmarksFilePath,
                                              ref MediaItemCollection mediaItems)
        {
            if (!System.IO.File.Exists(bookmarksFilePath)) return ;
            string fileDir = System.IO.Path.GetDirectoryName(bookmarksFilePath).ToLower();
            // other devices will put their media files in their system bookmark directory
            string mediaFileDir = fileDir.Replace(@"\psp\system\browser", @"\psp\common");

            using (StreamReader file = new StreamReader(bookmarksFilePath, true))
            {
                ParseHTML html = new ParseHTML();
                html.SourceText = file.ReadToEnd();

                while (!html.Eof())
                {
                    char ch = html.Parse();
                    
                    if (ch == (char)0)
                    {
                        // get HTML tag
                        AttributeList tagAttributes = html.GetTag();
                        ParseAttribute aHref = tagAttributes["href"];
                        if (aHref != null)
                        {
                            DateTime lastModifyTimeUtc = DateTime.UtcNow;
                            ParseAttribute attrib = tagAttributes["last_modified"];
                            if (attrib != null)
                            {
                                lastModifyTimeUtc = MozillaBookmarkDateTimeParse(attrib.Value);
                            }
                            string urlstr = HttpUtility.HtmlDecode(aHref.Value);
                            string titlestr = HttpUtility.HtmlDecode(tagAttributes.Value);
                            if (string.IsNullOrEmpty(titlestr))
                            {
                                titlestr = ResourceMgr.Main.Localized("Untitled");
                            }

                            MediaItem newMediaItem = MediaItem.Library.ImportBookmark(urlstr,
                                                                          titlestr,
                                                                          lastModifyTimeUtc,
                                                                          mediaFileDir);
                            lock (mediaItems)
                            {
                                int findIndex = mediaItems.FindByID(urlstr);
                                if (newMediaItem != null && findIndex < 0)
                                {
                                    mediaItems.Add(newMediaItem);
                                }
                            }
                        }
                    }

                }
            }
        }
        public static void MergeBookmark(string  bookmarksFilePath,
                                         MediaItem mi)
        {
            MediaItemCollection mic = new MediaItemCollection();
            ParseBookmarksHTML(bookmarksFilePath, ref mic);

            int index = mic.FindByID(mi.ID);
            if (index < 0)
            {
                mic.Add(mi);
                SaveBookmarksHTML(bookmarksFilePath, 
                                  ref mic);
            }
        }
        public bool SaveAsFavorite(string folderPath)
        {
            bool rtn = false;
            string safeName = Name;
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                safeName = safeName.Replace(c, '_');
            }
            string filePath = System.IO.Path.Combine(folderPath, safeName);
            filePath = System.IO.Path.ChangeExtension(filePath, ".url");

            IniFile favoriteFile = new IniFile(filePath);

            try
            {
                favoriteFile.IniWriteValue(@"InternetShortcut",
                                           @"URL",
                                           MediaFiles.Default.URL);
                rtn = true;
            }
            catch (Exception e)
            {
                m_log.Warn("Could not write to Favorite file " + filePath, e);
            }
            return rtn;
        }
        private void FindUrl(string  filePath,
                             out string nameStr,
                             out string urlStr)
        {
            nameStr = String.Empty;
            urlStr = String.Empty;

            IniFile favoriteFile = new IniFile(filePath);
         
            try
            {
                urlStr = favoriteFile.IniReadValue(@"InternetShortcut",
                                                   @"URL");
                nameStr = System.IO.Path.GetFileNameWithoutExtension(filePath);
            }
            catch (Exception e)
            {
                m_log.Warn("Did not find url " + filePath, e);
            }
        }

        public override bool GetMetadataAndThumbImages()
        {
            if (MediaFiles.Count < 1 || !AnyMediaAvailable) return false;
            
            // say its up to date regardless of actual results, to prevent repeated tries
            this.ArePropertiesUpToDate = true;
            // create thumbnail
            DisposeOfThumbs();

            if (MediaItem.Library != null)
            {
                MediaItem.Library.AddToFullTextSearchIndex(this);
            }

            return true;
        }

        public override bool ImportFile(string  filePath)
        {
            // does url file exist
            bool ok = File.Exists(filePath);

            if (ok)
            {
                this.LastModifyDateUtc = File.GetLastWriteTimeUtc(filePath);

                string urlStr;
                string nameStr;
                FindUrl(filePath,
                        out nameStr,
                        out urlStr);

                MediaFile  mediaFile = new MediaFile(filePath);
                this.Title = nameStr; 
                this.Name = nameStr; 
                mediaFile.URL = urlStr;

                if (string.IsNullOrEmpty(nameStr))
                {
                    this.Name = ResourceMgr.Main.Localized("Untitled");
                }

                this.MediaFiles.Add(mediaFile);
                // consider successful if we have an ID;
                ok = this.ID != null;
            }

            return ok;
        }
    }
}
