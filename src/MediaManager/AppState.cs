/*
 * Holds the per-user application settings in one shared AppState object: device folder names,
 * file-extension lists, encoding choices, window and layout values, and feature switches. The
 * constructor picks one of three default profiles by testing Application.ProductName, then builds
 * lists of local library folders through shell and registry lookups. Load fetches the saved copy
 * through PersistentState, falls back to a fresh default object on any error, decrypts the
 * parental-lock values with a per-user key and installs the result behind State. Save re-encrypts
 * those values, which also writes them to the registry, before the base class saves.
 */
using System;
using System.Text;
using Sony.MediaSoftware.Kernel;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Globalization;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Xml.Serialization;
using MediaManager.Utils;
using MediaManager.GUI;
using static MediaManager.PmmkKernel;

namespace MediaManager
{
    /// <summary>
    /// Field initializers run before the constructor body, so every default written beside a field
    /// below is only the starting point; where a constructor branch assigns the matching property,
    /// the branch value wins. The saved form is keyed by CONFIG_DATA_KEY through the ConfigDataKey
    /// override and the Load call.
    /// </summary>
    [ Serializable ]
    public class AppState : PersistentState
    {
        #region Members
        // dynamic data
        private int m_version = AppState.CURRENT_VERSION;
        /// <summary>
        /// Stays all zero until something assigns SaveWindowRect; no code in this class fills it.
        /// </summary>
        private Rectangle m_saveWindowRect               = new Rectangle( 0, 0, 0, 0 );
        /// <summary>
        /// Starting values only: every constructor branch reassigns MusicEncodingFileExt and
        /// CDRipEncodingFileExt. The fallback branch sets both to whatever AACEncodingFileExt holds
        /// at that moment.
        /// </summary>
        private string m_musicEncodingFileExt            = ".mp3";
        private string m_AACEncodingFileExt              = ".mp4";
        private string m_cdRipEncodingFileExt            = ".mp3";
        /// <summary>
        /// No constructor branch touches this list, so every profile starts with these three
        /// extensions.
        /// </summary>
        private string[] m_textViewableExtensions        = new string[] { ".mht", ".htm", ".html" };
        private string m_videoEncodingFileExt            = ".mp4";
        /// <summary>
        /// Backs VideoViewableExtensions despite the field name. Each constructor branch replaces
        /// this array with a list of its own.
        /// </summary>
        private string[] m_videoPlayableExtensions       = new string[] { ".mp4", ".m4v" };
        /// <summary>
        /// Neither this value nor the audio value below is assigned by any constructor branch, so
        /// all three profiles start with 49152 and 8192. Both are exposed by the properties at the
        /// end of the class.
        /// </summary>
        private int m_deviceMaxVideoStreamByteRate       = 49152;
        private int m_deviceMaxAudioStreamByteRate       = 8192;
        private string m_photoEncodingFileExt            = ".jpg";
        /// <summary>
        /// Backs PhotoViewableExtensions despite the field name; each constructor branch replaces
        /// it with a list of its own.
        /// </summary>
        private string[] m_photoPlayableExtensions       = new string[] { ".jpg", ".jpeg" };
        /// <summary>
        /// Every constructor branch overrides this size: 480 by 272 in the first branch, 640 by 480
        /// in the second, and 320 by 240 in the fallback.
        /// </summary>
        private Size m_deviceDisplaySize                 = new Size( 320, 240 );
        private int m_deviceDisplayPixelDepth            = 32;
        /// <summary>
        /// Every branch overrides this: 4096 by 2400, 4000 by 4000, and 1280 by 960 in the
        /// fallback.
        /// </summary>
        private Size m_deviceMaxPhotoFrameSize           = new Size( 2048, 1536 );
        /// <summary>
        /// 6291456 is 6 × 1,048,576. The first branch sets the same value again; the second sets
        /// 10485760 and the fallback 524288.
        /// </summary>
        private long m_deviceMaxPhotoFileSize            = 6291456; // 6MB
        /// <summary>
        /// Only the second constructor branch changes this, to 1; the other two profiles keep 4.
        /// </summary>
        private long m_deviceMaxPhotoMultiplier          = 4;
        /// <summary>
        /// Neither path-length limit here is changed by any constructor branch, so all profiles
        /// share 230 for folders and 250 for files.
        /// </summary>
        private int m_deviceFolderPathMaxLength          = 230;
        private int m_deviceFilePathMaxLength            = 250;
        /// <summary>
        /// The second constructor branch writes 2 straight into this field; the other profiles keep
        /// 4.
        /// </summary>
        private int m_modeTabIndex                       = 4;
        private bool m_photoThumbGrid                    = true;
        private bool m_videoThumbGrid                    = true;
        private bool m_syncOnConnect                     = true;
        private bool m_enableCDDBLookup                  = true;
        private string m_CDDBVersion                     = string.Empty;
        private bool m_showNotEnoughSpaceWarning         = true;
        private bool m_networkDetected                   = true;
        /// <summary>
        /// Read together with ProxyServerPortOverride (default 0) and
        /// UseProxyServerHostAndPortOverride (default false); all three are plain stored values
        /// with no checks here.
        /// </summary>
        private string m_proxyServerHostOverride         = "";

        // configuration data

        public string FeedsRoot                       { get { return m_feedsRoot; } set { m_feedsRoot = value; } }
        /// <summary>
        /// Built fresh on each read from the State instance. With FeedsRoot null it is
        /// MyDocumentsRootPath, then the localized "DeviceGameSaves" name, then FeedsStr, the same
        /// base folder the constructor puts in GameSaveFolderPaths. With FeedsRoot set to D:\Media
        /// it becomes D:\Media, then the localized name, then FeedsStr.
        /// </summary>
        public static string FeedsGameSaveFolder      { get { return State.FeedsRoot == null ? Path.Combine(Path.Combine(AppConsts.MyDocumentsRootPath, ResourceMgr.Main.Localized("DeviceGameSaves")), AppConsts.FeedsStr) : Path.Combine(State.FeedsRoot, Path.Combine(ResourceMgr.Main.Localized("DeviceGameSaves"), AppConsts.FeedsStr)) ; } }
        /// <summary>
        /// Same pattern as the save-data folder above, but with the localized "DeviceGames" name,
        /// matching the single GameFolderPaths entry the constructor builds.
        /// </summary>
        public static string FeedsGameFolder          { get { return State.FeedsRoot == null ? Path.Combine(Path.Combine(AppConsts.MyDocumentsRootPath, ResourceMgr.Main.Localized("DeviceGames")), AppConsts.FeedsStr) : Path.Combine(State.FeedsRoot, Path.Combine(ResourceMgr.Main.Localized("DeviceGames"), AppConsts.FeedsStr)); } }
        /// <summary>
        /// With FeedsRoot null and a music list present, the feed folder goes under the first
        /// MusicFolderPaths entry, the user's music folder as the constructor lists it. Once
        /// FeedsRoot is set, the list is ignored and the path becomes FeedsRoot, then the localized
        /// "MyMusic" name, then FeedsStr.
        /// </summary>
        public static string FeedsMusicFolder         { get { return State.FeedsRoot == null && State.MusicFolderPaths != null ? Path.Combine(State.MusicFolderPaths[ 0 ], AppConsts.FeedsStr) : Path.Combine(State.FeedsRoot, Path.Combine(ResourceMgr.Main.Localized("MyMusic" ), AppConsts.FeedsStr)); } }
        /// <summary>
        /// Same choice as the music folder, using the first PhotoFolderPaths entry or FeedsRoot
        /// plus the localized "MyPhotos" name.
        /// </summary>
        public static string FeedsPhotoFolder         { get { return State.FeedsRoot == null && State.PhotoFolderPaths != null ? Path.Combine(State.PhotoFolderPaths[ 0 ], AppConsts.FeedsStr) : Path.Combine(State.FeedsRoot, Path.Combine(ResourceMgr.Main.Localized("MyPhotos" ), AppConsts.FeedsStr)); } }
        /// <summary>
        /// Same choice as the music folder, using the first VideoFolderPaths entry or FeedsRoot
        /// plus the localized "MyVideos" name.
        /// </summary>
        public static string FeedsVideoFolder         { get { return State.FeedsRoot == null && State.VideoFolderPaths != null ? Path.Combine(State.VideoFolderPaths[ 0 ], AppConsts.FeedsStr) : Path.Combine(State.FeedsRoot, Path.Combine(ResourceMgr.Main.Localized("MyVideos" ), AppConsts.FeedsStr)); } }
        /// <summary>
        /// Has no media-type subfolder: FeedsStr goes straight under MyDocumentsRootPath, or under
        /// FeedsRoot when it is set.
        /// </summary>
        public static string FeedsOtherFolder         { get { return State.FeedsRoot == null ? Path.Combine(AppConsts.MyDocumentsRootPath, AppConsts.FeedsStr) : Path.Combine(State.FeedsRoot, AppConsts.FeedsStr); } }
        public int Version                            { get { return m_version; }                      set { m_version                      = value; } }
        public Rectangle SaveWindowRect               { get { return m_saveWindowRect; }               set { m_saveWindowRect               = value; } }
        public FormWindowState SaveWindowState        { get { return m_saveWindowState; }              set { m_saveWindowState              = value; } }
        public string SignatureFolder                 { get { return m_signatureFolder; }              set { m_signatureFolder              = value; } }
        public string AppShortName                    { get { return m_appShortName; }                 set { m_appShortName                 = value; } }
        public string ShadowFolder                    { get { return m_shadowFolder; }                 set { m_shadowFolder                 = value; } }
        public Size DeviceDisplaySize                 { get { return m_deviceDisplaySize; }            set { m_deviceDisplaySize            = value; } }
        public string GameSaveFolder                  { get { return m_gameSaveFolder; }               set { m_gameSaveFolder               = value; } }
        public string GameFolder                      { get { return m_gameFolder; }                   set { m_gameFolder                   = value; } }
        public string MusicFolder                     { get { return m_musicFolder; }                  set { m_musicFolder                  = value; } }
        public string MusicFolderAlt                  { get { return m_musicFolderAlt; }               set { m_musicFolderAlt               = value; } }
        public string PhotoFolder                     { get { return m_photoFolder; }                  set { m_photoFolder                  = value; } }
        public string PhotoFolderAlt                  { get { return m_photoFolderAlt; }               set { m_photoFolderAlt               = value; } }
        public string PhotoFolderAlt2                 { get { return m_photoFolderAlt2; }              set { m_photoFolderAlt2              = value; } }
        public string CameraFolder                    { get { return m_cameraFolder; }                 set { m_cameraFolder                 = value; } }
        public bool CameraNodeUnderPhoto              { get { return m_cameraNodeUnderPhoto; }         set { m_cameraNodeUnderPhoto         = value; } }
        public string VideoFolder                     { get { return m_videoFolder; }                  set { m_videoFolder                  = value; } }
        public string VideoFolderAlt                  { get { return m_videoFolderAlt; }               set { m_videoFolderAlt               = value; } }
        public string BookmarkFolder                  { get { return m_bookmarkFolder; }               set { m_bookmarkFolder               = value; } }
        public string TextFolder                      { get { return m_textFolder; }                   set { m_textFolder                   = value; } }
        public string VideoFolderH263                 { get { return m_videoFolderH263; }              set { m_videoFolderH263              = value; } }
        public string VideoFolderH264                 { get { return m_videoFolderH264; }              set { m_videoFolderH264              = value; } }
        public string CDDBPathToDlls                  { get
            {
                // Resolved lazily and cached in the field, so the registry is read only while the
                // field is null or empty.
                if ( string.IsNullOrEmpty( m_CDDBPathToDlls ) )
                {
                    // Reads the "CommonPath" value from the machine-wide key named after
                    // AppConsts.RegistryCompanyName and the product name; if the key is missing
                    // the field stays as it was.
                    string regKey = @"SOFTWARE\" + AppConsts.RegistryCompanyName + @"\" + Application.ProductName;
                    RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( regKey );
                    if ( rk != null )
                    {
                        m_CDDBPathToDlls = ( string )rk.GetValue( "CommonPath", string.Empty );
                    }
                    // Directory.Exists returns false for null and for an empty string, so a
                    // missing key, a missing value or a stale path all fall back to the startup
                    // folder with a trailing backslash.
                    if ( !Directory.Exists( m_CDDBPathToDlls ) ) // safety net in case we didn't install via our setup .exe
                        m_CDDBPathToDlls = Application.StartupPath + @"\";
                }
                return m_CDDBPathToDlls;
            } set { m_CDDBPathToDlls = value; } }
        public string MusicEncodingFileExt            { get { return m_musicEncodingFileExt; }         set { m_musicEncodingFileExt         = value; } }
        public string MusicEncodingTemplateID         { get { return m_musicEncodingTemplateID; }      set { m_musicEncodingTemplateID      = value; } }
        public string[] MusicPlayableExtensions       { get { return m_musicPlayableExtensions; }      set { m_musicPlayableExtensions      = value; } }
        public string[] VideoViewableExtensions       { get { return m_videoPlayableExtensions; }      set { m_videoPlayableExtensions      = value; } }
        public string[] PhotoViewableExtensions       { get { return m_photoPlayableExtensions; }      set { m_photoPlayableExtensions      = value; } }
        public string CDRipEncodingFileExt            { get { return m_cdRipEncodingFileExt; }         set { m_cdRipEncodingFileExt         = value; } }
        public string CDRipEncodingTemplateID         { get { return m_cdRipEncodingTemplateID; }      set { m_cdRipEncodingTemplateID      = value; } }
        public string VideoEncodingTemplateID         { get { return m_videoEncodingTemplateID; }      set { m_videoEncodingTemplateID      = value; } }
        public string VideoEncodingFileExt            { get { return m_videoEncodingFileExt; }         set { m_videoEncodingFileExt         = value; } }
        public string PhotoEncodingFileExt            { get { return m_photoEncodingFileExt; }         set { m_photoEncodingFileExt         = value; } }
        public string PhotoEncodingTemplateID         { get { return m_photoEncodingTemplateID; }      set { m_photoEncodingTemplateID      = value; } }
        public string TextEncodingTemplateID          { get { return m_textEncodingTemplateID; }       set { m_textEncodingTemplateID       = value; } }
        public string[] TextViewableExtensions        { get { return m_textViewableExtensions; }       set { m_textViewableExtensions       = value; } }
        public string DeviceUniqueID                  { get { return m_deviceUniqueID; }               set { m_deviceUniqueID               = value; } }
        public string GuiSkinName                     { get { return m_guiSkinName; }                  set { m_guiSkinName                  = value; } }
        public string SkinNameRoot                    { get { return m_skinNameRoot; }                 set { m_skinNameRoot                 = value; } }
        public string AACEncodingFileExt              { get { return m_AACEncodingFileExt; }           set { m_AACEncodingFileExt           = value; } }
        public string CddbClientID                    { get { return m_cddbClientID; }                 set { m_cddbClientID                 = value; } }
        public string CddbClientTag                   { get { return m_cddbClientTag; }                set { m_cddbClientTag                = value; } }
        public DateTime LastSearchIndexRun            { get { return m_lastSearchIndexRun; }           set { m_lastSearchIndexRun           = value; } }
        public string ShadowPath                      { get { return m_shadowPath; }                   set { m_shadowPath                   = value; } }
        public string ShadowRoot                      { get { return m_shadowRoot; }                   set { m_shadowRoot                   = value; } }
        public int DeviceDisplayPixelDepth            { get { return m_deviceDisplayPixelDepth; }      set { m_deviceDisplayPixelDepth      = value; } }
        public int DeviceStorageUsePercentage         { get { return m_deviceStorageUsePercentage; }   set { m_deviceStorageUsePercentage   = value; } }
        public string DeviceFriendlyName              { get { return m_deviceFriendlyName; }           set { m_deviceFriendlyName           = value; } }
        public int DeviceFolderPathMaxLength          { get { return m_deviceFolderPathMaxLength; }    set { m_deviceFolderPathMaxLength    = value; } }
        public int DeviceFilePathMaxLength            { get { return m_deviceFilePathMaxLength; }      set { m_deviceFilePathMaxLength      = value; } }
        public string BackupFolder                    { get { return m_backupFolder; }                 set { m_backupFolder                 = value; } }
        public string BackupFolderDefault             { get { return m_backupFolderDefault; } }
        public Size DeviceMaxPhotoFrameSize           { get { return m_deviceMaxPhotoFrameSize; }      set { m_deviceMaxPhotoFrameSize      = value; } }
        public long DeviceMaxPhotoFileSize            { get { return m_deviceMaxPhotoFileSize; }       set { m_deviceMaxPhotoFileSize       = value; } }
        public long DeviceMaxPhotoMultiplier          { get { return m_deviceMaxPhotoMultiplier; }     set { m_deviceMaxPhotoMultiplier     = value; } }
        public string[] MusicFolderPaths              { get { return m_musicFolderPaths; }             set { m_musicFolderPaths             = value; } }
        public string[] VideoFolderPaths              { get { return m_videoFolderPaths; }             set { m_videoFolderPaths             = value; } }
        public string SignatureFolderAlt              { get { return m_signatureFolderAlt; }           set { m_signatureFolderAlt           = value; } }
        public EDeviceFileCompatibility DeviceFileCompatibilityFlags { get { return m_deviceFileCompatibilityFlags; } set { m_deviceFileCompatibilityFlags = value; } }
        public EDeviceFileCompatibility DeviceStrictFileCompatibilityFlags { get { return m_deviceStrictFileCompatibilityFlags; } set { m_deviceStrictFileCompatibilityFlags = value; } }
        public float PlayerVolume                     { get { return m_playerVolume; }                 set { m_playerVolume                 = value; } }
        public bool PlayerMute                        { get { return m_playerMute; }                   set { m_playerMute                   = value; } }
        public bool ShowFeedDirectory                 { get { return m_showFeedDirectory; }            set { m_showFeedDirectory            = value; } }
        public int SpikeFeatureSet                    { get { return m_spikeFeatureSet; }              set { m_spikeFeatureSet              = value; } }
        /// <summary>
        /// The exact negation of IsFullFeatureSet. A set counts as full only when every bit of
        /// AppConsts.FullFeatureSet is present in SpikeFeatureSet, so a set holding only some of
        /// those bits reads as lite.
        /// </summary>
        public bool IsLiteFeatureSet                  { get { return ! ( ( SpikeFeatureSet & AppConsts.FullFeatureSet ) == AppConsts.FullFeatureSet ); } }
        /// <summary>
        /// Music is refused only when every bit of AppConsts.NoMusicFeatureSetFlag is set in
        /// SpikeFeatureSet; a partial match still allows music.
        /// </summary>
        public bool IsMusicAllowed                    { get { return ! ( ( SpikeFeatureSet & AppConsts.NoMusicFeatureSetFlag ) == AppConsts.NoMusicFeatureSetFlag ); } }
        public bool VideoFeaturesEnabled              { get { return m_videoFeaturesEnabled; }         set { m_videoFeaturesEnabled         = value; } }
        public bool MusicFeaturesEnabled              { get { return m_musicFeaturesEnabled; }         set { m_musicFeaturesEnabled         = value; } }
        public bool PhotoFeaturesEnabled              { get { return m_photoFeaturesEnabled; }         set { m_photoFeaturesEnabled         = value; } }
        /// <summary>
        /// Tests the same bit mask as IsLiteFeatureSet and returns the opposite result, so exactly
        /// one of the two is true for any SpikeFeatureSet value.
        /// </summary>
        public bool IsFullFeatureSet                  { get { return ( ( SpikeFeatureSet & AppConsts.FullFeatureSet ) == AppConsts.FullFeatureSet ); } }
        public bool MusicAnalysisEnabled              { get { return m_musicAnalysisEnabled; }         set { m_musicAnalysisEnabled         = value; } }
        public bool MusicAlbumsEnabled                { get { return m_musicAlbumsEnabled; }           set { m_musicAlbumsEnabled           = value; } }
        public bool EnableWPD_MTP                     { get { return m_enableWPD_MTP; }                set { m_enableWPD_MTP                = value; } }
        public bool DeviceUpdateIsSlow                { get { return m_deviceUpdateIsSlow; }           set { m_deviceUpdateIsSlow           = value; } }
        public string StoreBannerUrl                  { get { return m_storeBannerUrl; }               set { m_storeBannerUrl               = value; } }
        public string StoreImageUrl                   { get { return m_storeImageUrl; }                set { m_storeImageUrl                = value; } }
        /// <summary>
        /// XmlIgnore keeps this property out of XmlSerializer output, so any value set here does
        /// not travel with the saved XML.
        /// </summary>
        [ XmlIgnore() ]
        public bool MusicAnalysisEnabledOnDevice      { get { return m_musicAnalysisEnabledOnDevice; } set { m_musicAnalysisEnabledOnDevice = value; } }
        public bool IsEnableSensMeMessagePrompted     { get { return m_isEnableSensMeMessagePrompted; } set { m_isEnableSensMeMessagePrompted = value; } }
        public string MusicPodcastFolder              { get { return m_musicPodcastFolder; }           set { m_musicPodcastFolder           = value; } }
        public string VideoPodcastFolder              { get { return m_videoPodcastFolder; }           set { m_videoPodcastFolder           = value; } }
        public string PhotoPodcastFolder              { get { return m_photoPodcastFolder; }           set { m_photoPodcastFolder           = value; } }
        public string[] PhotoFolderPaths              { get { return m_photoFolderPaths; }             set { m_photoFolderPaths             = value; } }
        public string[] GameSaveFolderPaths           { get { return m_gameSaveFolderPaths; }          set { m_gameSaveFolderPaths          = value; } }
        public string[] GameFolderPaths               { get { return m_gameFolderPaths; }              set { m_gameFolderPaths              = value; } }
        public int ModeTabIndex                       { get { return m_modeTabIndex; }                 set { m_modeTabIndex                 = value; } }
        public bool PhotoThumbGrid                    { get { return m_photoThumbGrid; }               set { m_photoThumbGrid = value; } }
        public bool SyncOnConnect                     { get { return m_syncOnConnect; }                set { m_syncOnConnect                = value; } }
        public bool AppHasRunOnce                     { get { return m_appHasRunOnce; }                set { m_appHasRunOnce                = value; } }
        public bool CDDBMusicIDSubmitActive           { get { return m_CDDBMusicIDSubmitActive; }      set { m_CDDBMusicIDSubmitActive      = value; } }
        public bool EnableCDDBLookup                  { get { return m_enableCDDBLookup; }             set { m_enableCDDBLookup             = value; } }
        public string CDDBVersion                     { get { return m_CDDBVersion; }                  set { m_CDDBVersion                  = value; } }
        public bool ShowNotEnoughSpaceWarning         { get { return m_showNotEnoughSpaceWarning; }    set { m_showNotEnoughSpaceWarning    = value; } }
        public bool NetworkDetected                   { get { return m_networkDetected; }              set { m_networkDetected              = value; } }
        public bool ShowNotUSBConnectModeWarning      { get { return m_showNotUSBConnectModeWarning; } set { m_showNotUSBConnectModeWarning = value; } }
        public bool UseProxyServerHostAndPortOverride { get { return m_useProxyServerHostAndPortOverride; }   set { m_useProxyServerHostAndPortOverride = value; } }
        public string ProxyServerHostOverride         { get { return m_proxyServerHostOverride; }        set { m_proxyServerHostOverride = value; } }
        public int ProxyServerPortOverride            { get { return m_proxyServerPortOverride; }        set { m_proxyServerPortOverride = value; } }
        public bool OptimizeVideoEncodingForDevice    { get { return m_optimizeVideoEncodingForDevice; } set { m_optimizeVideoEncodingForDevice = value; } }
        public int FeedAutoRefreshPeriod              { get { return m_feedAutoRefreshPeriod; }          set { m_feedAutoRefreshPeriod = value; } }
        public DateTime LastFeedAutoRefresh           { get { return m_lastFeedAutoRefresh; }            set { m_lastFeedAutoRefresh = value; } }
        public string RipMusicRoot                    { get { return m_ripMusicRoot; }                   set { m_ripMusicRoot = value; } }
        public string RipMusicRootDefault             { get { return m_ripMusicRootDefault; } }
        public bool UseMediaItemCache                 { get { return m_useMediaItemCache; }              set { m_useMediaItemCache = value; } }
        public bool CopyMusicFiles                    { get { return m_copyMusicFiles; }                 set { m_copyMusicFiles = value; } }
        public ERating FeedRatingThreshold            { get { return m_feedRatingThreshold; }            set { m_feedRatingThreshold = value; } }
        /// <summary>
        /// Registry-backed. While the field is null or empty, every read pulls the "FRT" value
        /// through m_registryAccess, and every write stores the new text both in the field and in
        /// the registry. Save assigns it on each call, so each save also writes the registry.
        /// </summary>
        public string FeedRatingThresholdCrypt        { get { if ( string.IsNullOrEmpty( m_feedRatingThresholdCrypt ) ) m_feedRatingThresholdCrypt = m_registryAccess.GetStringRegistryValue( "FRT", string.Empty );  return ( m_feedRatingThresholdCrypt ); } 
                                                        set { m_feedRatingThresholdCrypt = value; m_registryAccess.SetStringRegistryValue( "FRT", m_feedRatingThresholdCrypt ); } }
        /// <summary>
        /// Also carries XmlIgnore, so XmlSerializer does not write it. After Load, its value comes
        /// from decrypting ParentalLockCrypt; if that fails it keeps the value it already had.
        /// </summary>
        [ XmlIgnore() ]
        public bool ParentalLock                      { get { return m_parentalLock; }                   set { m_parentalLock = value; } }
        /// <summary>
        /// Works like FeedRatingThresholdCrypt but under the "PLCK" registry name. Load decrypts it
        /// first, because the threshold is only decoded when the lock turns out to be on.
        /// </summary>
        public string ParentalLockCrypt               { get { if ( string.IsNullOrEmpty( m_parentalLockCrypt ) ) m_parentalLockCrypt = m_registryAccess.GetStringRegistryValue( "PLCK", string.Empty ); return ( m_parentalLockCrypt ); } 
                                                        set { m_parentalLockCrypt = value; m_registryAccess.SetStringRegistryValue( "PLCK", m_parentalLockCrypt ); } }
        /// <summary>
        /// Registry-backed under "PHSH", read lazily while empty. Its text is appended to the
        /// per-user key in Load and Save, so a different hash at load time than at save time makes
        /// decryption fail, which Load only logs.
        /// </summary>
        public string PasswordHash                    { get { if ( string.IsNullOrEmpty( m_passwordHash ) ) m_passwordHash = m_registryAccess.GetStringRegistryValue( "PHSH", string.Empty ); return ( m_passwordHash ); } 
                                                        set { m_passwordHash = value; m_registryAccess.SetStringRegistryValue( "PHSH", m_passwordHash ); } }
        public int MaxDownloadJobs                    { get { return m_maxDownloadJobs; }                 set { m_maxDownloadJobs = value; } }
        public bool ShowFeedDirectoryWebPage          { get { return m_showFeedDirectoryWebPage; }        set { m_showFeedDirectoryWebPage = value; } }
        public bool PromptRssFileSubscribe            { get { return m_promptRssFileSubscribe; }          set { m_promptRssFileSubscribe = value; } }
        public string RssFileExt                      { get { return m_rssFileExt; }                      set { m_rssFileExt = value; } }
        public string RssFileType                     { get { return m_rssFileType; }                     set { m_rssFileType = value; } }
        public string RssMimeType                     { get { return m_rssMimeType; }                     set { m_rssMimeType = value; } }
        public bool CopyPhotoFiles                    { get { return m_copyPhotoFiles; }                  set { m_copyPhotoFiles = value; } }
        public bool CopyVideoFiles                    { get { return m_copyVideoFiles; }                  set { m_copyVideoFiles = value; } }
        public int DefaultTtlForOpmlInMinutes         { get { return m_defaultTtlForOpmlMinutes; }        set { m_defaultTtlForOpmlMinutes = value; } }
        public bool VideoThumbGrid                    { get { return m_videoThumbGrid; }                  set { m_videoThumbGrid = value; } }
        /// <summary>
        /// This property and FeedDirectoryUrl return their templates unformatted. Callers must
        /// supply placeholders {0} to {5} and {0} to {6} respectively; unlike SampleBookmarkUrl, no
        /// formatting is done here.
        /// </summary>
        public string FeedDirectoryOpmlUrl            { get { return m_feedDirectoryOpmlUrl; }            set { m_feedDirectoryOpmlUrl = value; } }
        public string FeedDirectoryUrl                { get { return m_feedDirectoryUrl; }                set { m_feedDirectoryUrl = value; } }
        public string SampleBookmarkUrl               { get { string[] ver = Application.ProductVersion.Split( '.' ); string version = ver[ 0 ] + '.' + ver[ 1 ]; return string.Format( m_sampleBookmarkUrl, AppShortName, version, Thread.CurrentThread.CurrentCulture.ToString() , Thread.CurrentThread.CurrentCulture.ThreeLetterWindowsLanguageName, 1 ); } }
        public string[] BookmarkPaths                 { get { return m_bookmarkPaths; }                   set { m_bookmarkPaths = value; } }
        public string[] TextPaths                     { get { return m_textPaths; }                       set { m_textPaths = value; } }
        public bool AllowTiVo                         { get { return m_allowTiVo; }                       set { m_allowTiVo = value; } }
        public string OldBackupFolder                 { get { return m_oldBackupFolder; }                 set { m_oldBackupFolder = value; } }
        public EPhotoSlideshowDelayValues PreviewPhotoDelayInSec { get { return m_previewPhotoDelayInSec; } set { m_previewPhotoDelayInSec = value; } }
        public string CultureOverride                 { get { return m_cultureOverride; }                 set { m_cultureOverride = value; } }
        public bool FirstRun                          { get { return m_firstRun; }                        set { m_firstRun = value; } }
        public bool SpikeRegistrationCompleted        { get { return m_spikeRegistrationCompleted; }      set { m_spikeRegistrationCompleted = value; } }
        /// <summary>
        /// The default array has 16 slots, all at (0, 0), until a caller stores real splitter
        /// positions.
        /// </summary>
        public Point[] SplitterPositions              { get { return m_splitterPositions; }              set { m_splitterPositions = value; } }
        public bool MediaLibraryDBFlag                { get { return m_mediaLibraryDBFlag; }                 set { m_mediaLibraryDBFlag = value; } }
        /// <summary>
        /// Read-only from outside; the constructor sets both thumbnail dimensions per profile: 160
        /// by 120 in the first two branches and 200 by 150 in the fallback.
        /// </summary>
        public int ThumbnailWidthLarge                { get { return m_thumbnailWidthLarge; } }
        public int ThumbnailHeightLarge               { get { return m_thumbnailHeightLarge; } }
        /// <summary>
        /// Null until the constructor runs; every branch then assigns a five-element array with all
        /// entries true.
        /// </summary>
        public bool[] PlayerEnabled                   {
            get { return m_playerEnabled; }     set { m_playerEnabled = value; }
        }
        public string StoreName                       { get { return m_storeName; } set { m_storeName = value; } }
        public string StoreUrl                        { get { return m_storeUrl; } set { m_storeUrl = value; } }
        public string StoreImageFilePath              { get { return m_storeFaviconImageFilePath; } set { m_storeFaviconImageFilePath = value; } }
        public bool StoreLaunchExternally             { get { return m_storeLaunchExternally; } set { m_storeLaunchExternally = value; } }
        public bool ShowDeviceNotIdentifiedWarning    { get { return m_showDeviceNotIdentifiedWarning; } set { m_showDeviceNotIdentifiedWarning = value; } }
        public bool AllowFakeDevices                  { get { return m_allowFakeDevices; } set { m_allowFakeDevices = value; } }
        public bool ShowOverwriteWarning              { get { return m_showOverwriteWarning; } set { m_showOverwriteWarning = value; } }
        public EPSPRegion PSPRegion                   { get { return m_pspRegion; } set { m_pspRegion = value; } }


        /// <summary>
        /// One logger shared by all instances. Load, Save and the constructor report caught
        /// exceptions here and then go on.
        /// </summary>
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger ( typeof ( AppState ) );
        /// <summary>
        /// The same key goes to PersistentState.Load and comes back through the ConfigDataKey
        /// override, so loading and saving address the same stored entry.
        /// </summary>
        private const string CONFIG_DATA_KEY       = "AppState";
        private const int CURRENT_VERSION          = 5;
        /// <summary>
        /// The backing instance for State, which creates a default AppState on first access if Load
        /// has not run yet. A later Load replaces it, so any reference taken before that still
        /// points to the old object.
        /// </summary>
        private static AppState m_state            = null;

        // The user's app state is a singleton - get it here
        public static AppState State { get { if ( null == m_state ) m_state = new AppState(); return ( m_state ); } }

        /// <summary>
        /// Assigned in the constructor body; the three Crypt and hash properties depend on it and
        /// cannot be used before construction finishes.
        /// </summary>
        private MediaManager.Utils.RegistryAccess m_registryAccess;
        private string m_appShortName                 = null;
        private string m_shadowFolder                 = null;
        private string m_deviceFriendlyName           = null;
        private FormWindowState m_saveWindowState     = FormWindowState.Normal; 
        /// <summary>
        /// Lets the base class save under the same key that Load reads from.
        /// </summary>
        protected override string ConfigDataKey       { get { return ( CONFIG_DATA_KEY ); } }
        private string[] m_musicPlayableExtensions    = null;
        private string m_musicEncodingTemplateID      = null;
        private string m_cdRipEncodingTemplateID      = null;
        private string m_ripMusicRoot                 = null;
        /// <summary>
        /// Snapshot of RipMusicRoot taken at the end of the music-folder step in the constructor
        /// and exposed read-only. It stays null whenever that step is skipped.
        /// </summary>
        private string m_ripMusicRootDefault          = null;
        private string m_textEncodingTemplateID       = null;
        /// <summary>
        /// FeedsRoot also decides whether the per-type Feeds*Folder properties use the first entry
        /// of a folder list or a localized folder name under this root.
        /// </summary>
        private string m_feedsRoot                    = null; // if this is set, then the feeds dir is appended to this path and the My Games, My Music, My Photos, and My Videos dirs are ignored
        private string[] m_musicFolderPaths           = null;
        private string m_videoEncodingTemplateID      = null;
        private string[] m_videoFolderPaths           = null;
        private EDeviceFileCompatibility m_deviceFileCompatibilityFlags = 0;
        private EDeviceFileCompatibility m_deviceStrictFileCompatibilityFlags = 0;
        private string m_photoEncodingTemplateID      = null;
        private string[] m_photoFolderPaths           = null;
        private string[] m_gameSaveFolderPaths        = null;
        private string[] m_gameFolderPaths            = null;
        private string m_deviceUniqueID               = null;
        private string m_shadowPath                   = null;
        private string m_shadowRoot                   = null;  // must be created
        private string[] m_bookmarkPaths              = null;  
        private string[] m_textPaths                  = null;
        private bool m_appHasRunOnce                  = false;
        private bool m_useProxyServerHostAndPortOverride = false;
        private int m_proxyServerPortOverride         = 0;
        private bool m_optimizeVideoEncodingForDevice = false;
        /// <summary>
        /// Null or empty means the registry has not been read yet, so the first get of
        /// FeedRatingThresholdCrypt pulls the stored value.
        /// </summary>
        private string m_feedRatingThresholdCrypt     = null;
        private bool m_parentalLock                   = false;
        private string m_parentalLockCrypt            = null;
        private bool m_copyMusicFiles                 = false;
        private bool m_copyPhotoFiles                 = false;
        private bool m_copyVideoFiles                 = false;
        private bool m_allowTiVo                      = false;
        private bool m_playerMute                     = false;
        private bool m_spikeRegistrationCompleted     = false;
        private string m_signatureFolder              = null;
        private string m_gameSaveFolder               = null;
        private string m_gameFolder                   = null;
        private string m_musicFolder                  = null;
        private string m_musicFolderAlt               = null;
        private string m_photoFolder                  = null;
        private string m_photoFolderAlt               = null;
        private string m_photoFolderAlt2              = null;
        private string m_cameraFolder                 = null;
        private string m_videoFolder                  = null;
        private string m_videoFolderAlt               = null;
        private string m_bookmarkFolder               = null;  
        private string m_textFolder                   = null;
        private string m_CDDBPathToDlls               = null;
        private string m_backupFolder                 = null;
        /// <summary>
        /// Set once in the constructor from the branch's BackupFolder before any user change, and
        /// exposed read-only through BackupFolderDefault.
        /// </summary>
        private string m_backupFolderDefault          = null;
        /// <summary>
        /// Zero until assigned, so IsLiteFeatureSet, IsMusicAllowed and IsFullFeatureSet all depend
        /// on what is stored later.
        /// </summary>
        private int m_spikeFeatureSet                 = 0;
        private bool m_musicAnalysisEnabled           = false;
        private bool m_musicAlbumsEnabled             = false;
        private bool m_mediaLibraryDBFlag            = false;
        /// <summary>
        /// Protected rather than private, so derived types can read and set it directly as well as
        /// through AllowFakeDevices.
        /// </summary>
        protected bool m_allowFakeDevices             = false;
        private bool[] m_playerEnabled                = null;
        private bool m_cameraNodeUnderPhoto           = false;
        private bool m_enableWPD_MTP                  = false;
        private bool m_deviceUpdateIsSlow             = false;
        private bool m_musicAnalysisEnabledOnDevice   = false;
        private string m_musicPodcastFolder           = null;
        private string m_videoPodcastFolder           = null;
        private string m_photoPodcastFolder           = null;
        private bool m_isEnableSensMeMessagePrompted  = false;
        #endregion

        #region New Members
        /// <summary>
        /// No constructor branch assigns these two folder names, so every profile starts with the
        /// same pair.
        /// </summary>
        private string m_videoFolderH263 = "100MNV01";
        private string m_videoFolderH264 = "200ANV01";
        private string m_skinNameRoot = string.Empty;
        private string m_guiSkinName = string.Empty;
        private string m_oldBackupFolder = string.Empty;
        private string m_cddbClientID = "CDDB_CLIENT_ID_1";
        private string m_cddbClientTag = "CDDB_CLIENT_TAG_1";
        /// <summary>
        /// Kept as is unless a constructor branch assigns SignatureFolderAlt; only the fallback
        /// branch does.
        /// </summary>
        private string m_signatureFolderAlt = "__NOFOLDER__";
        private bool m_CDDBMusicIDSubmitActive = true;
        /// <summary>
        /// DateTime.MinValue marks that no search-index run has been recorded yet.
        /// </summary>
        private DateTime m_lastSearchIndexRun = DateTime.MinValue;
        private int m_deviceStorageUsePercentage = 100;
        private int m_feedAutoRefreshPeriod = 1073741763;
        /// <summary>
        /// Used unchanged when Load finds no lock or cannot decrypt the threshold, because the
        /// threshold is only decoded while ParentalLock is true.
        /// </summary>
        private ERating m_feedRatingThreshold = ERating.ERating_PG;
        private string m_passwordHash = string.Empty;
        /// <summary>
        /// Evaluated at construction, so a freshly created state records its own creation time in
        /// UTC as the last refresh.
        /// </summary>
        private DateTime m_lastFeedAutoRefresh = DateTime.UtcNow;
        private int m_defaultTtlForOpmlMinutes = 30;
        private bool m_useMediaItemCache = true;
        private int m_maxDownloadJobs = 2;
        private bool m_showFeedDirectoryWebPage = true;
        /// <summary>
        /// Composite-format templates; the indexed placeholders are filled by callers, since the
        /// matching properties return the raw text.
        /// </summary>
        private string m_feedDirectoryOpmlUrl = "http://www.productinfo.example/productinfo.asp?product={0}&place=opml&version={1}&culture={2}&lang={3}&thm={4}&rating={5}";
        private string m_feedDirectoryUrl = "http://www.productinfo.example/productinfo.asp?product={0}&place=opmlext&version={1}&culture={2}&lang={3}&thm={4}&rating={5}&ac={6}";
        /// <summary>
        /// Filled in by the SampleBookmarkUrl getter, which supplies arguments {0} to {4}.
        /// </summary>
        private string m_sampleBookmarkUrl = "http://www.productinfo.example/productinfo.asp?product={0}&place=psphome&version={1}&culture={2}&lang={3}&thm={4}";
        private bool m_promptRssFileSubscribe = true;
        /// <summary>
        /// Every constructor branch reassigns the extension, file type and MIME type, so these
        /// three defaults are only seen before the constructor body runs.
        /// </summary>
        private string m_rssFileExt = ".sony_rss";
        private string m_rssFileType = "sony_rssfile";
        private string m_rssMimeType = "application/x-sony-rss";
        private bool m_videoFeaturesEnabled = true;
        private bool m_musicFeaturesEnabled = true;
        private bool m_photoFeaturesEnabled = true;
        private bool m_showDeviceNotIdentifiedWarning = true;
        private int m_thumbnailWidthLarge = 160;
        private int m_thumbnailHeightLarge = 120;
        private bool m_showFeedDirectory = true;
        /// <summary>
        /// Stored as a float with no range check in its setter.
        /// </summary>
        private float m_playerVolume = 100;
        private string m_storeName = string.Empty;
        private string m_storeUrl = string.Empty;
        private string m_storeFaviconImageFilePath = string.Empty;
        private bool m_storeLaunchExternally = true;
        private string m_cultureOverride = string.Empty;
        private Point[] m_splitterPositions = new Point[ 16 ];
        private bool m_firstRun = true;
        private bool m_showOverwriteWarning = true;
        private string m_storeBannerUrl = string.Empty;
        private string m_storeImageUrl = string.Empty;
        private bool m_showNotUSBConnectModeWarning = true;
        private EPSPRegion m_pspRegion = EPSPRegion.UNKNOWN;
        private EPhotoSlideshowDelayValues m_previewPhotoDelayInSec = EPhotoSlideshowDelayValues.EPhotoSlideshow_Normal;
        #endregion
        
        /// <summary>
        /// Replaces the shared State instance. The saved copy is read with roaming affinity, its
        /// version number is raised, and the protected values are decrypted before the object is
        /// published, so State never exposes it half decoded.
        /// </summary>
        public static void Load( IConfigMgr configMgr )
        {
            // Holds either the deserialized object or a freshly built default; both paths go
            // through the same decoding below.
            AppState state;
            try
            {
                // deserialize
                AppState temp = ( AppState )PersistentState.Load( configMgr, Sony.MediaSoftware.Kernel.ConfigAffinity.Roaming, typeof( AppState ), CONFIG_DATA_KEY );
                state = temp;
            }
            catch ( Exception ex )
            {
                // Any failure, a missing file included, is logged and replaced by a default object
                // built by the constructor, so Load itself does not throw for a read failure.
                m_log.Error( ex.Message );
                // will get thrown if the file doesn't exist, etc.
                // create a new state
                state = new AppState();
            }
            // Only raises the number; no fields are converted between versions.
            if ( state.m_version < CURRENT_VERSION ) state.m_version = CURRENT_VERSION; // update to most recent

            // decode protected data
            if ( !string.IsNullOrEmpty( state.FeedRatingThresholdCrypt ) || !string.IsNullOrEmpty( state.ParentalLockCrypt ) || !string.IsNullOrEmpty( state.PasswordHash ) )
            {
                // Any decryption or parse failure is caught below, leaving ParentalLock and
                // FeedRatingThreshold at whatever they held before this step.
                try
                {
                    // The key must match the one Save built: AppConsts.ConfigDirPerUser, followed
                    // by the password hash when one exists.
                    string privatePerUserKey = AppConsts.ConfigDirPerUser;
                    if ( !string.IsNullOrEmpty( state.PasswordHash ) )
                        privatePerUserKey += state.PasswordHash;
                    // The lock is decoded first; Save wrote it with bool.ToString, so the text is
                    // expected to be "True" or "False" for bool.Parse.
                    string tempText = CryptoString.Decrypt( state.ParentalLockCrypt, privatePerUserKey );
                    state.ParentalLock = bool.Parse( tempText );
                    // The threshold is decoded only for a locked state; with the lock off,
                    // FeedRatingThreshold keeps its current value, ERating_PG for a fresh object.
                    if ( state.ParentalLock )
                    {
                        tempText = CryptoString.Decrypt( state.FeedRatingThresholdCrypt, privatePerUserKey );
                        // Save wrote the enum name with ToString, for example "ERating_PG", which
                        // Enum.Parse turns back into the value.
                        state.FeedRatingThreshold = ( ERating )Enum.Parse( typeof( ERating ), tempText );
                    }
                }
                catch ( Exception ex )
                {
                    m_log.Error( ex.Message );
                }
            }

            // Published last, after version and decryption steps, so other code only ever sees the
            // finished object.
            m_state = state;
        }

        // override save to reserialize any custom members
        public override void Save( IConfigMgr configMgr )
        {
            // encode protected data
            try
            {
                // Built the same way as in Load, so the two stay symmetric: ConfigDirPerUser, plus
                // PasswordHash when it is non-empty.
                string privatePerUserKey = AppConsts.ConfigDirPerUser;
                if ( !string.IsNullOrEmpty( PasswordHash ) )
                    privatePerUserKey += PasswordHash;
                // Assigning through the property also writes the registry "FRT" value, so each
                // save updates the registry as well as the serialized state.
                FeedRatingThresholdCrypt = CryptoString.Encrypt( FeedRatingThreshold.ToString(), privatePerUserKey );
                // Encrypts bool.ToString text, "True" or "False", which Load turns back with
                // bool.Parse; the property setter also writes "PLCK" to the registry.
                ParentalLockCrypt = CryptoString.Encrypt( ParentalLock.ToString(), privatePerUserKey );
            }
            catch ( Exception ex )
            {
                // An encryption failure is logged and the base save still runs, keeping whatever
                // Crypt text was stored before.
                m_log.Error( ex.Message );
            }

            // reserialize
            base.Save( configMgr );
        }

        // Initial CTOR for the AppState singleton
        public AppState()
        {
            // calculate numeric version
            string[] ver = Application.ProductVersion.Split( '.' );
            m_registryAccess = new RegistryAccess();
            m_registryAccess.CompanyName = AppConsts.RegistryCompanyName;
            m_registryAccess.ApplicationName = Application.ProductName;
            m_registryAccess.VersionNum = ver[ 0 ] + '.' + ver[ 1 ];

            // The product name picks the profile. The test is case-sensitive and the first branch
            // is checked first, so a name matching both markers gets the first profile; anything
            // else gets the fallback.
            if ( Application.ProductName.Contains( "PSP" ) )
            {
                m_thumbnailWidthLarge                     = 160;
                m_thumbnailHeightLarge                    = 120;
                AppShortName                              = "MM4PSP";
                ShadowFolder                              = "Sync";
                DeviceFriendlyName                        = ResourceMgr.Main.Localized( "DeviceLabel" );
                SignatureFolder                           = "";
                GameSaveFolder                            = @"PSP\SAVEDATA";
                GameFolder                                = @"PSP\GAME";
                MusicFolder                               = @"PSP\MUSIC";
                MusicFolderAlt                            = @"MUSIC";
                PhotoFolder                               = @"PSP\PHOTO";
                PhotoFolderAlt                            = "PICTURE";
                CameraFolder                              = @"DCIM";
                CameraNodeUnderPhoto                      = true;
                VideoFolder                               = @"MP_ROOT";
                VideoFolderAlt                            = "VIDEO";
                BookmarkFolder                            = @"PSP\SYSTEM\BROWSER";
                TextFolder                                = string.Empty;
                ShowFeedDirectory                         = true;
                BackupFolder                              = Path.Combine ( AppConsts.MyDocumentsRootPath , ResourceMgr.Main.Localized( "DeviceBackupFolder" ) );
                ShadowRoot                                = Path.Combine ( AppConsts.CacheFolder, ShadowFolder );
                MusicEncodingFileExt                      = ".mp3";
                AACEncodingFileExt                        = ".mp4";
                // Copies the current value rather than linking to it, so a later change to
                // MusicEncodingFileExt does not alter CDRipEncodingFileExt.
                CDRipEncodingFileExt                      = MusicEncodingFileExt;
                CopyMusicFiles                            = true;
                CopyPhotoFiles                            = true;
                CopyVideoFiles                            = true;
                OptimizeVideoEncodingForDevice            = true;
                DeviceDisplaySize                         = new Size( 480, 272 );
                DeviceMaxPhotoFrameSize                   = new Size( 4096, 2400 );
                DeviceMaxPhotoFileSize                    = 6291456; // 6 MB
                DeviceFileCompatibilityFlags              = EDeviceFileCompatibility.PSP;
                DeviceStrictFileCompatibilityFlags        = EDeviceFileCompatibility.PSP;
                MusicPlayableExtensions                   = new string[] {".mp3", ".m4a", ".m4b", ".aac", ".mp4", ".wma", ".aa3", ".3gp" };
                VideoViewableExtensions                   = new string[] { ".mp4", ".m4v", ".avi" };
                PhotoViewableExtensions                   = new string[] { ".jpg", ".jpeg", ".bmp", ".gif", ".png", ".tif", ".tiff" };
                SkinNameRoot                              = "SkinPSP";
                // Only the "en-US" culture gets a named skin: SkinNameRoot followed by "Dark".
                // Every other culture gets an empty skin name.
                GuiSkinName                               = ( CultureInfo.CurrentCulture.Name.Equals( "en-US" ) ) ? SkinNameRoot + "Dark" : string.Empty;
                MusicAnalysisEnabled                      = false;
                MusicAnalysisEnabledOnDevice              = false;
                CddbClientID                              = "CDDB_CLIENT_ID_1";
                CddbClientTag                             = "CDDB_CLIENT_TAG_1";
                PlayerEnabled                             = new bool[] { true, true, true, true, true };
                RssFileExt                                = ".sony_rss";
                RssFileType                               = "sony_rssfile";
                RssMimeType                               = "application/x-sony-rss";
            }
            else if ( Application.ProductName.Contains( "WALKMAN" ) )
            {
                // Written to the field directly; this is the only branch that moves the starting
                // tab away from the default of 4.
                m_modeTabIndex                            = 2;
                m_thumbnailWidthLarge                     = 160;
                m_thumbnailHeightLarge                    = 120;
                AppShortName                              = "MM4WM";
                ShadowFolder                              = "Sync";
                DeviceFriendlyName                        = ResourceMgr.Main.Localized( "DeviceLabel" );
                SignatureFolder                           = "";
                MusicFolder                               = "MUSIC";
                PhotoFolder                               = "DCIM";
                PhotoFolderAlt                            = "PICTURE";
                PhotoFolderAlt2                           = "PICTURES";
                VideoFolder                               = "MP_ROOT";
                VideoFolderAlt                            = "VIDEO";
                ShowFeedDirectory                         = true;
                BackupFolder                              = Path.Combine ( AppConsts.MyDocumentsRootPath , ResourceMgr.Main.Localized( "DeviceBackupFolder" ) );
                ShadowRoot                                = Path.Combine ( AppConsts.CacheFolder, ShadowFolder );
                MusicEncodingFileExt                      = ".mp3";
                AACEncodingFileExt                        = ".mp4";
                CDRipEncodingFileExt                      = MusicEncodingFileExt;
                CopyMusicFiles                            = true;
                CopyPhotoFiles                            = true;
                CopyVideoFiles                            = true;
                PhotoEncodingTemplateID                   = "PHOTO_JPEG_1X";
                OptimizeVideoEncodingForDevice            = true;
                DeviceDisplaySize                         = new Size( 640, 480 );
                DeviceMaxPhotoFrameSize                   = new Size( 4000, 4000 ); // 16MP = 4000x4000
                DeviceMaxPhotoFileSize                    = 10485760; // 10 MB
                // The only branch that lowers the multiplier from its default of 4.
                DeviceMaxPhotoMultiplier                  = 1;
                DeviceFileCompatibilityFlags              = EDeviceFileCompatibility.WALKMAN;
                // This profile uses different flag values for the normal and strict compatibility
                // sets, while the first branch uses one value for both.
                DeviceStrictFileCompatibilityFlags        = EDeviceFileCompatibility.WALKMAN_STRICT;
                MusicPlayableExtensions                   = new string[] { ".mp3", ".m4a", ".m4b", ".wma", ".mp4", ".3gp" };
                VideoViewableExtensions                   = new string[] { ".mp4", ".m4v" };
                PhotoViewableExtensions                   = new string[] { ".jpg", ".jpeg" };
                SkinNameRoot                              = "SkinWalkman";
                MusicAnalysisEnabled                      = false;
                MusicAnalysisEnabledOnDevice              = false;
                MusicAlbumsEnabled                        = true;
                EnableWPD_MTP                             = true;
                DeviceUpdateIsSlow                        = true;
                // Only this profile sets up a store entry; the other branches leave the store
                // name, URL and image path empty.
                StoreName                                 = ResourceMgr.Main.Localized( "Recommendations" );
                StoreUrl                                  = "http://www.recommendations.example/";
                StoreLaunchExternally                     = true;
                StoreImageFilePath                        = string.Empty;
                CddbClientID                              = "CDDB_CLIENT_ID_2";
                CddbClientTag                             = "CDDB_CLIENT_TAG_2";
                PlayerEnabled                             = new bool[] { true, true, true, true, true };
                RssFileExt                                = ".sonycreativesoftware_rss";
                RssFileType                               = "sonycreativesoftware_rssfile";
                RssMimeType                               = " application/x-sonycreativesoftware-rss";
            }
            else
            {
                m_thumbnailWidthLarge                     = 200;
                m_thumbnailHeightLarge                    = 150;
                AppShortName                              = "MMM";
                ShadowFolder                              = "Sync";
                DeviceFriendlyName                        = ResourceMgr.Main.Localized( "DeviceLabel" );
                SignatureFolder                           = "Other";
                // The only branch that replaces the SignatureFolderAlt default.
                SignatureFolderAlt                        = "MSSEMC";
                MusicFolder                               = "MUSIC";
                PhotoFolder                               = "PICTURE";
                CameraFolder                              = "DCIM";
                VideoFolder                               = "VIDEO";
                ShowFeedDirectory                         = true;
                BackupFolder                              = Path.Combine ( AppConsts.MyDocumentsRootPath , ResourceMgr.Main.Localized( "DeviceBackupFolder" ) );
                ShadowRoot                                = Path.Combine ( AppConsts.CacheFolder, ShadowFolder );
                CopyMusicFiles                            = true;
                CopyPhotoFiles                            = true;
                CopyVideoFiles                            = true;
                OptimizeVideoEncodingForDevice            = false;
                DeviceDisplaySize                         = new Size( 320, 240 );
                DeviceMaxPhotoFrameSize                   = new Size( 1280, 960 );
                DeviceMaxPhotoFileSize                    = 524288; // 512 kB
                AACEncodingFileExt                        = ".mp4";
                // The order matters: AACEncodingFileExt is set first, then copied into
                // MusicEncodingFileExt and on into CDRipEncodingFileExt, giving ".mp4" for all
                // three.
                MusicEncodingFileExt                      = AACEncodingFileExt;
                CDRipEncodingFileExt                      = MusicEncodingFileExt;
                // The normal set adds GARDETIX_EMP, and the strict set below leaves it out.
                DeviceFileCompatibilityFlags              = EDeviceFileCompatibility.GARDETIX_LEGACY | EDeviceFileCompatibility.GARDETIX | EDeviceFileCompatibility.GARDETIX_EMP;
                DeviceStrictFileCompatibilityFlags        = EDeviceFileCompatibility.GARDETIX_LEGACY | EDeviceFileCompatibility.GARDETIX;
                MusicPlayableExtensions                   = new string[] { ".mp3", ".m4a", ".m4b", ".aac", ".mp4", ".wma", ".3gp", ".rma" };
                VideoViewableExtensions                   = new string[] { ".mp4", ".3gp" };
                PhotoViewableExtensions                   = new string[] { ".jpg", ".jpeg", ".gif", ".png", ".svg" };
                SkinNameRoot                              = "SkinMobile";
                MusicAnalysisEnabled                      = false;
                MusicAnalysisEnabledOnDevice              = false;
                MusicAlbumsEnabled                        = false;
                EnableWPD_MTP                             = true;
                DeviceUpdateIsSlow                        = true;
                CddbClientID                              = "CDDB_CLIENT_ID_3";
                CddbClientTag                             = "CDDB_CLIENT_TAG_3";
                PlayerEnabled                             = new bool[] { true, true, true, true, true };
                RssFileExt                                = ".sonycalvalin_rss";
                RssFileType                               = "sonycalvalin_rssfile";
                RssMimeType                               = "application/x-sonycalvalin-rss";
            }
            // Failing to create the shadow cache folder is only logged as a warning, so
            // construction continues without it.
            try
            {
                if ( !Directory.Exists( ShadowRoot ) )
                    Directory.CreateDirectory( ShadowRoot );
            }
            catch ( Exception ex )
            {
                m_log.Warn( ex.Message );
            }

            // create folder paths if null
            m_backupFolderDefault = BackupFolder;

            // The three buffers are reused as output targets for several SHGetFolderPath calls, so
            // at any step their names do not describe what they hold; each call overwrites the
            // previous contents.
            StringBuilder myMusicPath = new StringBuilder( 256 );
            StringBuilder myMoviePath = new StringBuilder( 256 );
            StringBuilder myPicturePath = new StringBuilder( 256 );
            // Builds the music list only when this profile names a device music folder and no list
            // is set yet. CSIDL_FLAG_CREATE asks the shell to create the folder if it is missing.
            if ( !string.IsNullOrEmpty( MusicFolder ) && MusicFolderPaths == null )
            {
                Shell32.SHGetFolderPath( IntPtr.Zero, Shell32.CSIDL.CSIDL_FLAG_CREATE | Shell32.CSIDL.CSIDL_MYMUSIC, IntPtr.Zero, 0, myMusicPath );
                Shell32.SHGetFolderPath( IntPtr.Zero, Shell32.CSIDL.CSIDL_FLAG_CREATE | Shell32.CSIDL.CSIDL_COMMON_MUSIC, IntPtr.Zero, 0, myMoviePath );
                // Four entries: the user's music folder, the shared public music folder, and two
                // fixed subfolders under the user's Music folder.
                MusicFolderPaths = new string[] { myMusicPath.ToString(), myMoviePath.ToString(), Path.Combine ( Environment.GetFolderPath ( Environment.SpecialFolder.MyMusic ), @"iTunes\iTunes Music" ), Path.Combine ( Environment.GetFolderPath ( Environment.SpecialFolder.MyMusic ), @"PlayNow Music" ) };
                // The rip target starts at the user's own music folder, the first entry of the
                // list.
                RipMusicRoot = MusicFolderPaths[ 0 ];
            }
            // Taken outside the block, so it stays null when the music list was not built here.
            m_ripMusicRootDefault = RipMusicRoot;

            // The video list gets the same create-if-missing shell lookup, with extra steps to
            // find a recordings folder.
            if ( !string.IsNullOrEmpty( VideoFolder ) && VideoFolderPaths == null )
            {
                Shell32.SHGetFolderPath( IntPtr.Zero, Shell32.CSIDL.CSIDL_FLAG_CREATE | Shell32.CSIDL.CSIDL_MYVIDEO, IntPtr.Zero, 0, myMusicPath );
                string myVideosPath = myMusicPath.ToString();
                // If the shell returns nothing, it falls back to the localized "MyVideos" name
                // under the Personal folder.
                if ( myVideosPath == null || myVideosPath.Length < 1 )
                    myVideosPath = Path.Combine ( Environment.GetFolderPath ( Environment.SpecialFolder.Personal ) , ResourceMgr.Main.Localized( "MyVideos" ) );

                // The shared video folder and the shared documents folder are read into the other
                // two buffers for the recordings search.
                Shell32.SHGetFolderPath( IntPtr.Zero, Shell32.CSIDL.CSIDL_FLAG_CREATE | Shell32.CSIDL.CSIDL_COMMON_VIDEO, IntPtr.Zero, 0, myMoviePath );
                Shell32.SHGetFolderPath( IntPtr.Zero, Shell32.CSIDL.CSIDL_FLAG_CREATE | Shell32.CSIDL.CSIDL_COMMON_DOCUMENTS, IntPtr.Zero, 0, myPicturePath );
                // First choice is "Recorded TV" under the shared documents folder. If that is
                // absent, the name goes beside the shared video folder instead; for example
                // C:\Users\Public\Videos gives C:\Users\Public\Recorded TV.
                string recordedTvPath = Path.Combine ( myPicturePath.ToString() , "Recorded TV" );
                if ( !Directory.Exists( recordedTvPath ) )
                    recordedTvPath = Path.Combine ( Directory.GetParent ( myMoviePath.ToString() ).FullName , "Recorded TV" );
                // When the platform's recording-service key exists, its "RecordPath" value
                // overrides both guesses, with the computed path as the default if the value is
                // missing.
                RegistryKey wmcKey = Registry.LocalMachine.OpenSubKey( @"SOFTWARE\Microsoft\Windows\CurrentVersion\Media Center\Service\Recording" );
                if ( wmcKey != null )
                    recordedTvPath = ( string )wmcKey.GetValue( "RecordPath", recordedTvPath );
                // The list has five entries when AllowTiVo is set and four otherwise; a podcast
                // folder under the user's Music folder is always last.
                if ( AllowTiVo )
                {
                    string tiVoPath = Path.Combine ( Environment.GetFolderPath ( Environment.SpecialFolder.Personal ), ResourceMgr.Main.Localized( "MyTiVoRecordings" ) );
                    VideoFolderPaths = new string[] { myVideosPath, myMoviePath.ToString(), recordedTvPath, tiVoPath, Path.Combine ( Environment.GetFolderPath ( Environment.SpecialFolder.MyMusic ), @"iTunes\iTunes Music\Podcasts" ) };
                }
                else
                {
                    VideoFolderPaths = new string[] { myVideosPath, myMoviePath.ToString(), recordedTvPath, Path.Combine ( Environment.GetFolderPath ( Environment.SpecialFolder.MyMusic ), @"iTunes\iTunes Music\Podcasts" ) };
                }
            }
            // Two entries: the user's pictures folder and the shared public pictures folder.
            if ( !string.IsNullOrEmpty( PhotoFolder ) && PhotoFolderPaths == null )
            {
                Shell32.SHGetFolderPath( IntPtr.Zero, Shell32.CSIDL.CSIDL_FLAG_CREATE | Shell32.CSIDL.CSIDL_MYPICTURES, IntPtr.Zero, 0, myMusicPath );
                Shell32.SHGetFolderPath( IntPtr.Zero, Shell32.CSIDL.CSIDL_FLAG_CREATE | Shell32.CSIDL.CSIDL_COMMON_PICTURES, IntPtr.Zero, 0, myMoviePath );
                PhotoFolderPaths = new string[] { myMusicPath.ToString(), myMoviePath.ToString() };
            }

            // Only a profile that names a device game-save folder builds this single-entry list.
            // The folder is created on disk if missing; this step is not wrapped in a try, so an
            // I/O error here ends the constructor with an exception.
            if ( !string.IsNullOrEmpty( GameSaveFolder ) && GameSaveFolderPaths == null )
            {
                GameSaveFolderPaths = new string[ 1 ];
                GameSaveFolderPaths[ 0 ] = Path.Combine ( AppConsts.MyDocumentsRootPath , ResourceMgr.Main.Localized( "DeviceGameSaves" ) );
                foreach ( string str in GameSaveFolderPaths )
                {
                    if ( !Directory.Exists( str ) )
                        Directory.CreateDirectory( str );
                }
            }

            // Same single-entry pattern as the game-save list, with the localized "DeviceGames"
            // folder, which is also created if missing.
            if ( !string.IsNullOrEmpty( GameFolder ) && GameFolderPaths == null )
            {
                GameFolderPaths = new string[ 1 ];
                GameFolderPaths[ 0 ] = Path.Combine ( AppConsts.MyDocumentsRootPath , ResourceMgr.Main.Localized( "DeviceGames" ) );
                foreach ( string str in GameFolderPaths )
                {
                    if ( !Directory.Exists( str ) )
                        Directory.CreateDirectory( str );
                }
            }

            // The user's Favorites folder becomes the only bookmark source, fetched with the same
            // create-if-missing flag.
            if ( !string.IsNullOrEmpty( BookmarkFolder ) && BookmarkPaths == null )
            {
                Shell32.SHGetFolderPath( IntPtr.Zero, Shell32.CSIDL.CSIDL_FLAG_CREATE | Shell32.CSIDL.CSIDL_FAVORITES, IntPtr.Zero, 0, myMusicPath );
                BookmarkPaths = new string[] { myMusicPath.ToString() };
            }

            // Uses the Personal (Documents) folder as the only text source when a device text
            // folder name is non-empty.
            if ( !string.IsNullOrEmpty( TextFolder ) && TextPaths == null )
            {
                TextPaths = new string[] { Environment.GetFolderPath ( Environment.SpecialFolder.Personal ) };
            }
        }
        #region NEW FLAGS
        /// <summary>
        /// Plain stored limits with no checks. Their defaults, 49152 for video and 8192 for audio,
        /// come from the field initializers, since no constructor branch sets them.
        /// </summary>
        public int DeviceMaxVideoStreamByteRate
        {
            get { return m_deviceMaxVideoStreamByteRate; }
            set { m_deviceMaxVideoStreamByteRate = value; }
        }
        public int DeviceMaxAudioStreamByteRate
        {
            get { return m_deviceMaxAudioStreamByteRate; }
            set { m_deviceMaxAudioStreamByteRate = value; }
        }
        #endregion
    }
}
