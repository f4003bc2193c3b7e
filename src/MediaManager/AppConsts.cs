using System;
using System.IO;
using System.Windows.Forms;

namespace MediaManager
{
	public class AppConsts
	{
		public AppConsts()
		{
		}

        /// <summary>
        /// Static fields initialise in textual order, so this must stay above the folder paths that
        /// append it; the leading separator lets them join by plain concatenation. The host's own
        /// separator keeps the paths whole for native code (GDI+), which no IO mapping reaches.
        /// </summary>
        public static readonly string AppPathPrefix = @"\Sony\".Replace('\\', Path.DirectorySeparatorChar) + Application.ProductName;
		public static readonly string RegistryCompanyName = "Sony Creative Software";
		public static readonly string RegistryCompanyNameInternal = "Sony Creative Software Internal";
		public static readonly string CacheFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + AppPathPrefix;
		public static readonly string ConfigDirAllUsers = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + AppPathPrefix;
		public static readonly string ConfigDirPerUser = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + AppPathPrefix;
        public static readonly string MyDocumentsRootPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		public static readonly string ConfigRepositoryID = Application.ProductName + "Config.1";
        public static string MemStickSignatureFile = MediaManager.GUI.ResourceMgr.String("MEMSTICK.IND");

		public static string FeedsStr =  "RSS Media";

        /// <summary>
        /// Keep the string and char forms identical, since either may be used to join or split the
        /// same paths.
        /// </summary>
        public static string ConcatPathSep = "|";
        public static char ConcatPathSepChar = '|';

        //license Feature constants
        public static int FullFeatureSet = (1 << 5);
        /// <summary>
        /// Feature values are single bits, so a set can be combined with flags and tested by
        /// masking.
        /// </summary>
        public static int LiteFeatureSet = (1 << 4);
        public static int NoMusicFeatureSetFlag = (1 << 0);
        public static int OneMeg = 1024 * 1024;
        public static string[] SensingMusicExtensions = new string[] { ".mp3",".mp4" };

        /// <summary>
        /// 72 by 54 keeps a 4:3 aspect ratio.
        /// </summary>
        public static int ThumbnailWidthSmall = 72;
        public static int ThumbnailHeightSmall = 54;

        /// <summary>
        /// Relies on CacheFolder being initialised earlier in this file; moving it above
        /// CacheFolder would combine with null.
        /// </summary>
        public static string ThumbnailImageCachePath = Path.Combine(CacheFolder, MediaManager.GUI.ResourceMgr.String("Thumbnail_Cache"));
    }
}
