/*
 * Represents a PSP game stored as a PBP file in the media library. GetMetadataAndThumbImages calls
 * ReadDataFromPBP, which parses the PBP header of section offsets, loads the param.sfo key/value
 * table, scales icon0 into the large thumbnail, makes a translucent background from pic1 and reads
 * a product id into m_productID. The param.sfo values then fill title, name, version, firmware,
 * description, parental level and rating. The file list is then rebuilt from the PBP, its sibling
 * files and any license files whose names match that product id, so the product id must be read
 * before the license lookup. Size properties sum every file in that list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using MediaManager.GUI;
using MediaManager.Utils;
using Sony.MediaSoftware.Kernel;
using log4net;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MediaManager
{
    /// <summary>
    /// Serialized under the element name MediaItemGame; properties marked XmlIgnore are computed or
    /// hold images and are not written.
    /// </summary>
    [XmlRoot(@"MediaItemGame")]
    public class MediaItemGame : MediaItem
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(MediaItemGame));

        /// <summary>
        /// Holds the PARENTAL_LEVEL number from param.sfo; GetMetadataAndThumbImages sets it
        /// together with Rating.
        /// </summary>
        public int              ParentalControl
        {
            get { return m_parentalControl; }
            set { m_parentalControl = value; }
        }
        [XmlIgnore]
        public string           ParentalControlString
        {
            // The parental level fills the {0} placeholder of the localized "Level_0" format
            // string.
            get { return String.Format(ResourceMgr.Main.Localized("Level_0"), ParentalControl); }
        }
        public string           Version
        {
            get { return m_version; }
            set { m_version = value; }
        }
        public string           PSPFirmwareVersion
        {
            get { return m_PSPFirmwareVersion; }
            set { m_PSPFirmwareVersion = value; }
        }

        /// <summary>
        /// GetMetadataAndThumbImages only ever sets this to true (CATEGORY "ME"), so a value from
        /// an earlier load is kept; SrcFileType uses it to choose between the media type string and
        /// the demo label.
        /// </summary>
        public bool             PurchasedGame
        {
            get { return m_purchasedGame; }
            set { m_purchasedGame = value; }
        }

        [XmlIgnore]
        public System.Drawing.Image BackgroundImage
        {
            get
            {
                // A null image triggers a full reread of the PBP, which also replaces the large
                // thumbnail and product id; if the PBP has no pic1, the image stays null and every
                // access rereads the file.
                if (m_backgroundImage == null)
                {
                    // retrieve
                    ReadDataFromPBP();
                }

                return m_backgroundImage;
            }
            set { m_backgroundImage = value; }
        }

        public MediaItemGame()
        {
            // The MediaType getter returns this field, so every new instance reports itself as a
            // game.
            m_mediaType = EMediaType.EMediaType_Game;
        }

        public override EMediaType MediaType
        {
            get { return m_mediaType; }
            set { m_mediaType = value; }
        }

        // override SrcFileSize for MediaItemGame
        // Returns the sum of all filesizes of files of the Program
        [XmlIgnore]
        public override long    SrcFileSize
        {
            get
            {
                // Sums every file added by GetMetadataAndThumbImages, so siblings and license
                // files count too, e.g. a 10 MB PBP plus a 2 MB data file gives about 12 MB.
                long totalSize = 0; ;
                foreach (MediaFile mediaFile in m_mediaFiles)
                {
                    totalSize += mediaFile.Size;
                }
                return totalSize;
            }
        }

        /// <summary>
        /// Games are copied rather than encoded, so the target bit rate is ignored and the estimate
        /// equals the same file-size sum as SrcFileSize.
        /// </summary>
        public override long EstimateEncodedSize(int targetBitRate)
        {
            long totalSize = 0; ;
            foreach (MediaFile mediaFile in MediaFiles)
            {
                totalSize += mediaFile.Size;
            }
            return totalSize;
        }

        [XmlIgnore]
        public override string  BitrateString
        {
            get { return String.Empty; }
        }

        [XmlIgnore]
        public override string  RuntimeString
        {
            get { return String.Empty; }
        }

        public override string InfoString()
        {
            // Empty when the item has no files; otherwise the Name taken from the param.sfo title
            // or the folder name.
            if (MediaFiles.Count < 1) { return String.Empty; }
            return Name;
        }

        [XmlIgnore]
        public override string  SrcFileName
        {
            get
            {
                if (MediaFiles.Count > 0)
                {
                    // Retrieves the last directory and the filename in the srcPath
                    string completePath = m_mediaFiles.Default.SrcFilePath;
                    return Path.Combine(FileSystemUtils.FolderPathTail(Path.GetDirectoryName(completePath)),
                                        Path.GetFileName(completePath));
                }
                else { return String.Empty; }
            }
        }

        [XmlIgnore]
        public override string  SrcFileType
        {
            get
            {
                // An item with no files, or whose path contains "UPDATE" (case-sensitive), is
                // labelled as a firmware update; otherwise it is shown as purchased or demo.
                if (MediaFiles.Count > 0 && SrcFilePath.IndexOf("UPDATE") < 0)
                {
                    if (PurchasedGame)
                        return MediaTypeString;
                    else
                        return ResourceMgr.Main.Localized("DemoGame");
                }
                else
                    return ResourceMgr.Main.Localized("DeviceFirmwareUpdate");
            }
        }

        /// <summary>
        /// Each section is read in its own try block so one bad section does not stop the others;
        /// the returned dictionary is empty when param.sfo cannot be read. Opening the FileStream
        /// sits outside any try, so a missing or locked file throws to the caller.
        /// </summary>
        private Dictionary<string, string> ReadDataFromPBP()
        {
            Dictionary<string, string> paramSfoDictionary = null;

            ScePSPBootPackageHeader header = new ScePSPBootPackageHeader();
            // FileShare.ReadWrite lets the file be read while another handle has it open for
            // writing.
            using (FileStream fs = new FileStream(SrcFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                BinaryReader reader = new BinaryReader(fs);

                // Get the game info
                try
                {
                    // load the header
                    reader.BaseStream.Position = 0;

                    // The header is ten consecutive little-endian 32-bit values read in order;
                    // section lengths are later derived from the gap to the next offset.
                    header.magic = reader.ReadUInt32();
                    header.version = reader.ReadUInt32();
                    header.param_sfo_offset = reader.ReadUInt32();
                    header.icon0_offset = reader.ReadUInt32();
                    header.icon1_offset = reader.ReadUInt32();
                    header.pic0_offset = reader.ReadUInt32();
                    header.pic1_offset = reader.ReadUInt32();
                    header.snd0_offset = reader.ReadUInt32();
                    header.boot_pg_offset = reader.ReadUInt32();
                    header.pg_data_offset = reader.ReadUInt32();

                    fs.Position = header.param_sfo_offset;

                    // The param.sfo table is parsed from the stream position set just above.
                    paramSfoDictionary = MediaItemGameSave.LoadProperties(fs);
                }
                catch (Exception ex)
                {
                    // An empty dictionary lets callers test keys with ContainsKey and simply find
                    // nothing.
                    paramSfoDictionary = new Dictionary<string, string>();
                    m_log.Error("Could not read param.sfo from PBP", ex);
                }

                // Get icon0 if it exists
                try
                {
                    // Example: icon0 at 40 and icon1 at 14888 gives 14848 bytes; a zero or
                    // negative result means there is no icon and only a warning is logged.
                    Int32 iconLength = (Int32)(header.icon1_offset - header.icon0_offset);
                    if (iconLength > 0)
                    {
                        Byte[] iconBuffer = new Byte[iconLength];
                        fs.Position = header.icon0_offset;
                        fs.Read(iconBuffer, 0, iconLength);
                        using (MemoryStream ms = new MemoryStream(iconBuffer))
                        {
                            Image iconImage = Image.FromStream(ms);
                            if (iconImage != null)
                            {
                                // The decoded icon is scaled to the large thumbnail size from
                                // AppState and then disposed, leaving only the scaled copy in
                                // m_thumbImageLarge.
                                m_thumbImageLarge = ImageTools.
                                    ScaleToSize(
                                    iconImage,
                                    AppState.State.ThumbnailWidthLarge,
                                    AppState.State.ThumbnailHeightLarge,
                                    true,
                                    InterpolationMode.HighQualityBilinear);
                                iconImage.Dispose();
                            }
                        }
                    }
                    else
                        m_log.Warn("No icon0.png in PBP");
                }
                catch (Exception ex)
                {
                    m_log.Error("Could not read icon0 from PBP", ex);
                }

                // Get pic1 if it exists
                try
                {
                    // pic1's length is the gap up to the snd0 offset, the section that follows it.
                    Int32 pic1Length = (Int32)(header.snd0_offset - header.pic1_offset);
                    if (pic1Length > 0)
                    {
                        Byte[] iconBuffer = new Byte[pic1Length];
                        fs.Position = header.pic1_offset;
                        fs.Read(iconBuffer, 0, pic1Length);
                        using (MemoryStream ms = new MemoryStream(iconBuffer))
                        {
                            Image iconImage = Image.FromStream(ms);
                            if (iconImage != null)
                            {
                                // Assigned through the property so m_backgroundImage gets a copy
                                // at 0.7 opacity at the picture's own size, unscaled.
                                BackgroundImage =
                                    ImageTools.CreateTranslucentImage(iconImage, iconImage.Width, iconImage.Height, 0.7f);
                                iconImage.Dispose();
                            }
                        }
                    }
                    else
                        m_log.Warn("No pic1.png in PBP");
                }
                catch (Exception ex)
                {
                    m_log.Error("Could not read pic1 from PBP", ex);
                }

                // Get product id if it exists
                try
                {
                    // Reads 36 UTF-8 characters from a fixed position 1376 bytes past the boot
                    // program offset; the text is compared with license file names later.
                    fs.Position = header.boot_pg_offset + 1376;
                    // Disposing this reader also closes fs, so this section has to stay last; any
                    // read of fs after it would fail.
                    using (BinaryReader br = new BinaryReader(fs, Encoding.UTF8))
                    {
                        char[] productCode = br.ReadChars(36);
                        m_productID = new string(productCode);
                    }
                }
                catch (Exception ex)
                {
                    m_log.Error("Could not read product id from PBP", ex);
                }

                // Closes the first reader; the enclosing using then disposes fs as well.
                reader.Close();
            }

            return paramSfoDictionary;
        }

        /// <summary>
        /// Returns false when there are no files or no media is available, and true early when the
        /// default file is unreadable, leaving the old metadata; after that it always returns true
        /// because success is never changed.
        /// </summary>
        public override bool    GetMetadataAndThumbImages()
        {
            if (MediaFiles.Count < 1 || !AnyMediaAvailable)
            {
                return false;
            }
            // Set before any reading, so even the unreadable early exit counts as up to date.
            ArePropertiesUpToDate = true;
            if (!MediaFiles.Default.Readable)
            {
                return true;
            }

            // Variables filled by this method
            bool success = true;        // whether method has succeeded => whether the metadata file exists or has been created
            // Old thumbnails are released first because ReadDataFromPBP assigns a new
            // m_thumbImageLarge.
            DisposeOfThumbs(); // Do this because we assign new values bellow

            // Take care of MediaFiles in directory first, because they are needed afterwards
            string srcPath = SrcFilePath;
            string srcDir = Path.GetDirectoryName(SrcFilePath);

            // Get the game info
            Dictionary<string, string> paramSfoDictionary = new Dictionary<string, string>();

            // Only a .pbp extension, in any case, is parsed; otherwise the dictionary stays empty
            // and the folder name is used as the title.
            if (Path.GetExtension(SrcFilePath).Equals(".pbp", StringComparison.OrdinalIgnoreCase))
            {
                paramSfoDictionary = ReadDataFromPBP();
            }
            else
            {
                m_log.ErrorFormat("No PBP file found! '{0}'", SrcFilePath);
            }

            if (paramSfoDictionary.ContainsKey("TITLE"))
            {
                Title = paramSfoDictionary["TITLE"];
                // Both branches give Name the title, so update packages are named the same way as
                // games.
                if (SrcFilePath.IndexOf("UPDATE") < 0)
                    Name = Title;
                else
                {
                    Name = Title;
                }
                // Titles may contain line breaks: "A\r\nB" becomes "A B" after newlines turn into
                // spaces and carriage returns are dropped.
                Name = Name.Replace("\n", " ");
                Name = Name.Replace("\r", "");

                if (paramSfoDictionary.ContainsKey("CATEGORY"))
                {
                    string category = paramSfoDictionary["CATEGORY"];
                    // The comparison is exact and case-sensitive, so "me" does not count as
                    // purchased.
                    if (category.Length > 0 && category.Equals("ME"))
                    {
                        PurchasedGame = true;
                    }
                }

                if (paramSfoDictionary.ContainsKey("DISC_VERSION"))
                {
                    string version = paramSfoDictionary["DISC_VERSION"];
                    if (version.Length > 0)
                        Version = version;
                }

                if (paramSfoDictionary.ContainsKey("PSP_SYSTEM_VER"))
                {
                    string pspFirmwareVersion = paramSfoDictionary["PSP_SYSTEM_VER"];
                    if (pspFirmwareVersion.Length > 0)
                        PSPFirmwareVersion = pspFirmwareVersion;
                }

                if (paramSfoDictionary.ContainsKey("LICENSE"))
                {
                    this.Description = paramSfoDictionary["LICENSE"];
                }

                if (paramSfoDictionary.ContainsKey("PARENTAL_LEVEL"))
                {
                    int pl;
                    // Example: 5 maps to PG-13, 7 to R, and 0 or 12 fall to the default G; text
                    // that is not a number leaves ParentalControl unchanged and sets the rating to
                    // none.
                    if (Int32.TryParse(paramSfoDictionary["PARENTAL_LEVEL"],out pl))
                    {
                        ParentalControl = pl;
                        // map from PP PARENTAL_LEVEL to MP rating
                        switch (pl)
                        {
                            case 1:
                            case 2:
                                Rating = ERating.ERating_TV_Y;
                                break;
                            case 3:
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
                        Rating = ERating.ERating_None;
                }
            }
            else
            {
                // Without a TITLE, the title comes from the folder that holds the source file.
                Title = FileSystemUtils.FolderPathTail(srcDir);
                Name = Title;
            }

            // The list is rebuilt from scratch: the source file, then every other file in its
            // folder except itself and thumbs.db, compared case-insensitively.
            MediaFiles.Clear();
            MediaFiles.Add(new MediaFile(srcPath));

            string[] otherFiles = Directory.GetFiles(srcDir);
            foreach (string otherFile in otherFiles)
            {
                if (!otherFile.Equals(srcPath, StringComparison.OrdinalIgnoreCase) && !otherFile.EndsWith("thumbs.db", StringComparison.OrdinalIgnoreCase))
                {
                    MediaFile mf = new MediaFile(otherFile);
                    MediaFiles.Add(mf);
                }
            }

            // Get license files
            try
            {
                DirectoryInfo sourceDir = new DirectoryInfo(srcDir);
                // The LICENSE folder is looked for beside the game folder, then one level higher;
                // a missing parent throws, and the empty catch makes license files optional.
                srcDir = Path.Combine(sourceDir.Parent.FullName, "LICENSE");
                if (!Directory.Exists(srcDir))
                    srcDir = Path.Combine(sourceDir.Parent.Parent.FullName, "LICENSE");
                if (Directory.Exists(srcDir))
                {
                    otherFiles = Directory.GetFiles(srcDir);
                    foreach (string otherFile in otherFiles)
                    {
                        // A license matches when its file name without extension equals the
                        // product id, ignoring case; for a non-PBP source, m_productID keeps
                        // whatever value it had before.
                        if (Path.GetFileNameWithoutExtension(otherFile).Equals(m_productID, StringComparison.OrdinalIgnoreCase))
                        {
                            MediaFile licenseMediaFile = new MediaFile(otherFile);
                            MediaFiles.Add(licenseMediaFile);
                        }
                    }
                }
            }
            catch { }

            // Items are added to the full-text index only when a library exists and the path is
            // neither a device path nor a shadow path.
            if (MediaItem.Library != null)
                if (!MainForm.CurrentDevice.IsDevicePath(SrcFilePath) && !MainForm.CurrentDevice.IsShadowPath(SrcFilePath))
                    MediaItem.Library.AddToFullTextSearchIndex(this);

            return success;
        }

        public override bool ImportFile(string filePath)
        {
            // A missing file gives false; otherwise the file's last write time is recorded, the
            // file is added, and the result depends on ID being set.
            bool fSuccess = File.Exists(filePath);

            if (fSuccess)
            {
                LastModifyDateUtc = File.GetLastWriteTimeUtc(filePath);
                MediaFile m = new MediaFile(filePath);
                MediaFiles.Add(m);
                fSuccess = (ID != null);
            }

            return fSuccess;
        }

        private bool            m_purchasedGame;

        private int             m_parentalControl;
        private string          m_version;
        private string          m_PSPFirmwareVersion;
        /// <summary>
        /// Filled by ReadDataFromPBP and used to pick matching license files.
        /// </summary>
        private string          m_productID;

        /// <summary>
        /// NonSerialized affects binary serialization only; the XmlIgnore on BackgroundImage is
        /// what keeps the image out of the XML.
        /// </summary>
        [NonSerialized]
        private System.Drawing.Image m_backgroundImage;
    }
}
