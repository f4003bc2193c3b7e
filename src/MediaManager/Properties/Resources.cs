/*
 * Serves the program's skin images and colours as static properties. Each property hands one key
 * string, together with the shared ResourceManager and Culture, to the SNPlaceholder helpers.
 * Nothing is cached here: every property read does a new lookup through whatever manager is
 * current at that moment. Assigning another manager or culture therefore changes what every later
 * read returns, while bitmaps and colours already handed out stay as they were. Property names and
 * key strings are kept identical, but the string, not the property name, decides which table entry
 * is read.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace MediaManager.Properties
{
    /// <summary>
    /// The skin: colours from Properties/Resources.resx, images from the same table. A skin DLL
    /// replaces ResourceManager (MainForm); an image that no table holds is a blank placeholder.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// The base name must equal the name under which the default table is embedded in this
        /// class's own assembly. Constructing the ResourceManager reads no resource data; resource
        /// sets are loaded on the first lookup.
        /// </summary>
        private static ResourceManager resourceMan = new ResourceManager("MediaManager.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// The setter takes whatever manager it is given and keeps no reference to the old one. A
        /// replacement is handed to SNPlaceholder from the very next property read on, by both the
        /// Image and the Color helper.
        /// </summary>
        public static ResourceManager ResourceManager { get { return resourceMan; } set { resourceMan = value; } }

        /// <summary>
        /// Null until something assigns it. The value, null or not, is passed unchanged with every
        /// lookup, so a change applies to all later reads.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Shares its name with System.Drawing.Image. In type positions the name still means that
        /// class, and only a call such as Image("...") reaches this method. The manager and culture
        /// are read at call time, not captured.
        /// </summary>
        private static Bitmap Image(string name) { return MediaManager.GUI.SNPlaceholder.Image(ResourceManager, Culture, name); }

        /// <summary>
        /// Same pattern as Image: as a return or property type, Color still names the
        /// System.Drawing.Color struct, while Color("...") calls this helper. Colours come back by
        /// value, so a caller cannot alter any table through the colour it receives.
        /// </summary>
        private static Color Color(string name) { return MediaManager.GUI.SNPlaceholder.Color(ResourceManager, Culture, name); }

        /// <summary>
        /// Each action-button getter passes a key equal to its own property name. Renaming a
        /// property does not move its lookup, but editing the string does, and a skin table must
        /// then hold an entry under the new string.
        /// </summary>
        public static Bitmap Action_Button_AddBkmrks { get { return Image("Action_Button_AddBkmrks"); } }
        public static Bitmap Action_Button_AddDocuments { get { return Image("Action_Button_AddDocuments"); } }
        public static Bitmap Action_Button_AddFeed { get { return Image("Action_Button_AddFeed"); } }
        public static Bitmap Action_Button_AddGame { get { return Image("Action_Button_AddGame"); } }
        public static Bitmap Action_Button_AddMusic { get { return Image("Action_Button_AddMusic"); } }
        public static Bitmap Action_Button_AddPhoto { get { return Image("Action_Button_AddPhoto"); } }
        public static Bitmap Action_Button_AddVideo { get { return Image("Action_Button_AddVideo"); } }
        public static Bitmap Action_Button_Back { get { return Image("Action_Button_Back"); } }
        public static Bitmap Action_Button_Backup { get { return Image("Action_Button_Backup"); } }
        public static Bitmap Action_Button_CDInfo { get { return Image("Action_Button_CDInfo"); } }
        public static Bitmap Action_Button_CDLookup { get { return Image("Action_Button_CDLookup"); } }
        public static Bitmap Action_Button_CreateFolder { get { return Image("Action_Button_CreateFolder"); } }
        public static Bitmap Action_Button_DeleteFile { get { return Image("Action_Button_DeleteFile"); } }
        public static Bitmap Action_Button_DeleteFolder { get { return Image("Action_Button_DeleteFolder"); } }
        public static Bitmap Action_Button_Export { get { return Image("Action_Button_Export"); } }
        public static Bitmap Action_Button_Extract { get { return Image("Action_Button_Extract"); } }
        public static Bitmap Action_Button_Fore { get { return Image("Action_Button_Fore"); } }
        public static Bitmap Action_Button_Import { get { return Image("Action_Button_Import"); } }
        public static Bitmap Action_Button_PhotoGrid { get { return Image("Action_Button_PhotoGrid"); } }
        public static Bitmap Action_Button_PhotoRow { get { return Image("Action_Button_PhotoRow"); } }
        public static Bitmap Action_Button_Preview { get { return Image("Action_Button_Preview"); } }
        public static Bitmap Action_Button_Refresh { get { return Image("Action_Button_Refresh"); } }
        public static Bitmap Action_Button_RemoveBkmrks { get { return Image("Action_Button_RemoveBkmrks"); } }
        public static Bitmap Action_Button_RemoveDocuments { get { return Image("Action_Button_RemoveDocuments"); } }
        public static Bitmap Action_Button_RemoveFeed { get { return Image("Action_Button_RemoveFeed"); } }
        public static Bitmap Action_Button_RemoveGame { get { return Image("Action_Button_RemoveGame"); } }
        public static Bitmap Action_Button_RemoveMusic { get { return Image("Action_Button_RemoveMusic"); } }
        public static Bitmap Action_Button_RemovePhoto { get { return Image("Action_Button_RemovePhoto"); } }
        public static Bitmap Action_Button_RemoveVideo { get { return Image("Action_Button_RemoveVideo"); } }
        public static Bitmap Action_Button_Restore { get { return Image("Action_Button_Restore"); } }
        public static Bitmap Action_Button_RotateL { get { return Image("Action_Button_RotateL"); } }
        public static Bitmap Action_Button_RotateR { get { return Image("Action_Button_RotateR"); } }
        public static Bitmap Action_Button_Shuffle { get { return Image("Action_Button_Shuffle"); } }
        public static Bitmap Action_Button_Subscribe { get { return Image("Action_Button_Subscribe"); } }
        /// <summary>
        /// Read through the same Image helper as the still images, and returned as a Bitmap like
        /// every other property here; this class gives it no special handling.
        /// </summary>
        public static Bitmap Action_Button_Sync02Anim { get { return Image("Action_Button_Sync02Anim"); } }
        /// <summary>
        /// The active and inactive frames are two keys looked up independently, so each state needs
        /// its own entry in a table to change.
        /// </summary>
        public static Bitmap App_WindowFrame { get { return Image("App_WindowFrame"); } }
        public static Bitmap App_WindowFrame_Inactive { get { return Image("App_WindowFrame_Inactive"); } }
        public static Bitmap Button_Backgrounds { get { return Image("Button_Backgrounds"); } }
        /// <summary>
        /// The _Dark variant is a key of its own; this class does not derive it from
        /// Button_Backgrounds or recolour anything.
        /// </summary>
        public static Bitmap Button_Backgrounds_Dark { get { return Image("Button_Backgrounds_Dark"); } }
        public static Bitmap CheckBoxBackground { get { return Image("CheckBoxBackground"); } }
        public static Bitmap CheckBoxChecks { get { return Image("CheckBoxChecks"); } }
        public static Bitmap ComboButton_Arrow { get { return Image("ComboButton_Arrow"); } }
        public static Bitmap ConnectDeviceImage { get { return Image("ConnectDeviceImage"); } }
        public static Bitmap Feeds_Link { get { return Image("Feeds_Link"); } }
        public static Bitmap Feeds_Settings { get { return Image("Feeds_Settings"); } }
        public static Bitmap Feeds_Subscribe { get { return Image("Feeds_Subscribe"); } }
        public static Bitmap FolderLarge { get { return Image("FolderLarge"); } }
        /// <summary>
        /// The LV getters and the TV getters further down form parallel sets with matching
        /// suffixes. Each is a separate key, so replacing an entry in one set leaves its partner in
        /// the other set unchanged.
        /// </summary>
        public static Bitmap LVBookmarks { get { return Image("LVBookmarks"); } }
        public static Bitmap LVCD { get { return Image("LVCD"); } }
        public static Bitmap LVCamera { get { return Image("LVCamera"); } }
        public static Bitmap LVDocuments { get { return Image("LVDocuments"); } }
        public static Bitmap LVFeedListLive { get { return Image("LVFeedListLive"); } }
        public static Bitmap LVFeedListStatic { get { return Image("LVFeedListStatic"); } }
        public static Bitmap LVFeedUpdate { get { return Image("LVFeedUpdate"); } }
        public static Bitmap LVFolder { get { return Image("LVFolder"); } }
        public static Bitmap LVGame { get { return Image("LVGame"); } }
        public static Bitmap LVGameSave { get { return Image("LVGameSave"); } }
        public static Bitmap LVMusic { get { return Image("LVMusic"); } }
        public static Bitmap LVPhoto { get { return Image("LVPhoto"); } }
        public static Bitmap LVPlaylist { get { return Image("LVPlaylist"); } }
        public static Bitmap LVRssFeed { get { return Image("LVRssFeed"); } }
        public static Bitmap LVVideo { get { return Image("LVVideo"); } }
        public static Bitmap Mute { get { return Image("Mute"); } }
        public static Bitmap PlayFullScreen { get { return Image("PlayFullScreen"); } }
        public static Bitmap SearchGlyph { get { return Image("SearchGlyph"); } }
        /// <summary>
        /// The two sort arrows are separate images; nothing here derives one from the other by
        /// flipping.
        /// </summary>
        public static Bitmap SortArrowDown { get { return Image("SortArrowDown"); } }
        public static Bitmap SortArrowUp { get { return Image("SortArrowUp"); } }
        public static Bitmap Splitter_Horiz { get { return Image("Splitter_Horiz"); } }
        public static Bitmap Splitter_Vert { get { return Image("Splitter_Vert"); } }
        /// <summary>
        /// Status images are looked up again on every read, like the rest. Code that draws them
        /// repeatedly repeats the lookup each time unless it keeps the returned bitmap.
        /// </summary>
        public static Bitmap Status_CannotXferToDevice { get { return Image("Status_CannotXferToDevice"); } }
        public static Bitmap Status_InSyncQueue { get { return Image("Status_InSyncQueue"); } }
        public static Bitmap Status_Offline { get { return Image("Status_Offline"); } }
        public static Bitmap Status_Online { get { return Image("Status_Online"); } }
        public static Bitmap Status_Opaque { get { return Image("Status_Opaque"); } }
        public static Bitmap Status_ProtectedAlert { get { return Image("Status_ProtectedAlert"); } }
        public static Bitmap Status_ProtectedOk { get { return Image("Status_ProtectedOk"); } }
        public static Bitmap TB_Device { get { return Image("TB_Device"); } }
        public static Bitmap TB_Device_NotConnected { get { return Image("TB_Device_NotConnected"); } }
        public static Bitmap TB_PC { get { return Image("TB_PC"); } }
        /// <summary>
        /// The TV set mirrors the LV set key for key, and adds TVMinus and TVPlus, which have no LV
        /// counterpart in this class.
        /// </summary>
        public static Bitmap TVBookmarks { get { return Image("TVBookmarks"); } }
        public static Bitmap TVCD { get { return Image("TVCD"); } }
        public static Bitmap TVCamera { get { return Image("TVCamera"); } }
        public static Bitmap TVDocuments { get { return Image("TVDocuments"); } }
        public static Bitmap TVFeedListLive { get { return Image("TVFeedListLive"); } }
        public static Bitmap TVFeedListStatic { get { return Image("TVFeedListStatic"); } }
        public static Bitmap TVFeedUpdate { get { return Image("TVFeedUpdate"); } }
        public static Bitmap TVFolder { get { return Image("TVFolder"); } }
        public static Bitmap TVGame { get { return Image("TVGame"); } }
        public static Bitmap TVGameSave { get { return Image("TVGameSave"); } }
        public static Bitmap TVMinus { get { return Image("TVMinus"); } }
        public static Bitmap TVMusic { get { return Image("TVMusic"); } }
        public static Bitmap TVPhoto { get { return Image("TVPhoto"); } }
        public static Bitmap TVPlaylist { get { return Image("TVPlaylist"); } }
        public static Bitmap TVPlus { get { return Image("TVPlus"); } }
        public static Bitmap TVRssFeed { get { return Image("TVRssFeed"); } }
        public static Bitmap TVVideo { get { return Image("TVVideo"); } }
        /// <summary>
        /// Each thumbnail placeholder comes as a full key and a small key. The casing of the small
        /// suffix is not uniform, and each string is passed exactly as written.
        /// </summary>
        public static Bitmap ThumbnailMusicPlaceholder { get { return Image("ThumbnailMusicPlaceholder"); } }
        public static Bitmap ThumbnailMusicPlaceholder_small { get { return Image("ThumbnailMusicPlaceholder_small"); } }
        public static Bitmap ThumbnailPhotoPlaceholder { get { return Image("ThumbnailPhotoPlaceholder"); } }
        public static Bitmap ThumbnailPhotoPlaceholder_small { get { return Image("ThumbnailPhotoPlaceholder_small"); } }
        public static Bitmap ThumbnailPlaceholder { get { return Image("ThumbnailPlaceholder"); } }
        public static Bitmap ThumbnailPlaceholder_small { get { return Image("ThumbnailPlaceholder_small"); } }
        public static Bitmap ThumbnailPlaylist { get { return Image("ThumbnailPlaylist"); } }
        /// <summary>
        /// Spelled _Small with a capital S, unlike the other small thumbnails. A ResourceManager
        /// that does not ignore case treats an entry under different casing as a different key.
        /// </summary>
        public static Bitmap ThumbnailPlaylist_Small { get { return Image("ThumbnailPlaylist_Small"); } }
        public static Bitmap ThumbnailVideoPlaceholder { get { return Image("ThumbnailVideoPlaceholder"); } }
        public static Bitmap ThumbnailVideoPlaceholder_small { get { return Image("ThumbnailVideoPlaceholder_small"); } }
        /// <summary>
        /// TitleBarGripper is written without the underscore that the other TitleBar_ keys carry; a
        /// table must use the form shown here.
        /// </summary>
        public static Bitmap TitleBarGripper { get { return Image("TitleBarGripper"); } }
        public static Bitmap TitleBar_Close { get { return Image("TitleBar_Close"); } }
        public static Bitmap TitleBar_Help { get { return Image("TitleBar_Help"); } }
        public static Bitmap TitleBar_Maximize { get { return Image("TitleBar_Maximize"); } }
        public static Bitmap TitleBar_Minimize { get { return Image("TitleBar_Minimize"); } }
        public static Bitmap TitleBar_Restore { get { return Image("TitleBar_Restore"); } }
        public static Bitmap Tool_Bar_Gradient_2 { get { return Image("Tool_Bar_Gradient_2"); } }
        public static Bitmap TrackEdge { get { return Image("TrackEdge"); } }
        public static Bitmap TrackThumb { get { return Image("TrackThumb"); } }
        /// <summary>
        /// The key starts its second word with a lower-case a, unlike TrackEdge and TrackThumb, and
        /// is passed to the lookup in exactly that form.
        /// </summary>
        public static Bitmap Trackactive { get { return Image("Trackactive"); } }
        public static Bitmap Transfer_Bar_Gradient_2 { get { return Image("Transfer_Bar_Gradient_2"); } }
        public static Bitmap Transfer_Bar_Gradient_Connected { get { return Image("Transfer_Bar_Gradient_Connected"); } }
        /// <summary>
        /// The key is passed spelled exactly as shown; an entry under any other spelling is not the
        /// one this property reads.
        /// </summary>
        public static Bitmap Transfer_Bar_Seperator { get { return Image("Transfer_Bar_Seperator"); } }
        public static Bitmap Transfer_Button_Down { get { return Image("Transfer_Button_Down"); } }
        public static Bitmap Transfer_Button_Up { get { return Image("Transfer_Button_Up"); } }
        public static Bitmap Transport_Next { get { return Image("Transport_Next"); } }
        public static Bitmap Transport_Pause { get { return Image("Transport_Pause"); } }
        public static Bitmap Transport_Play { get { return Image("Transport_Play"); } }
        public static Bitmap Transport_Previous { get { return Image("Transport_Previous"); } }
        public static Bitmap Transport_Stop { get { return Image("Transport_Stop"); } }
        /// <summary>
        /// The XMB_ keys mix names ending in _Glyph with bare names such as XMB_Help and XMB_Store;
        /// the helper treats them all alike.
        /// </summary>
        public static Bitmap XMB_Backup_Glyph { get { return Image("XMB_Backup_Glyph"); } }
        public static Bitmap XMB_Bookmarks_Glyph { get { return Image("XMB_Bookmarks_Glyph"); } }
        public static Bitmap XMB_CD_Glyph { get { return Image("XMB_CD_Glyph"); } }
        public static Bitmap XMB_Circular_Button { get { return Image("XMB_Circular_Button"); } }
        public static Bitmap XMB_Documents_Glyph { get { return Image("XMB_Documents_Glyph"); } }
        public static Bitmap XMB_Feeds_Glyph { get { return Image("XMB_Feeds_Glyph"); } }
        public static Bitmap XMB_GameSaves_Glyph { get { return Image("XMB_GameSaves_Glyph"); } }
        public static Bitmap XMB_Games_Glyph { get { return Image("XMB_Games_Glyph"); } }
        public static Bitmap XMB_GoPro_Glyph { get { return Image("XMB_GoPro_Glyph"); } }
        public static Bitmap XMB_Help { get { return Image("XMB_Help"); } }
        public static Bitmap XMB_Music_Glyph { get { return Image("XMB_Music_Glyph"); } }
        public static Bitmap XMB_Photo_Glyph { get { return Image("XMB_Photo_Glyph"); } }
        public static Bitmap XMB_ScrollButton_Left { get { return Image("XMB_ScrollButton_Left"); } }
        public static Bitmap XMB_ScrollButton_Right { get { return Image("XMB_ScrollButton_Right"); } }
        public static Bitmap XMB_Settings_Glyph { get { return Image("XMB_Settings_Glyph"); } }
        public static Bitmap XMB_Store { get { return Image("XMB_Store"); } }
        public static Bitmap XMB_Video_Glyph { get { return Image("XMB_Video_Glyph"); } }
        /// <summary>
        /// The only image key that starts with a lower-case letter; like every key here, it reaches
        /// the lookup unchanged.
        /// </summary>
        public static Bitmap xfer_anim { get { return Image("xfer_anim"); } }

        /// <summary>
        /// From here on every property returns a System.Drawing.Color through the Color helper. All
        /// colour keys carry the Skin_ prefix, which a skin table must repeat exactly.
        /// </summary>
        public static Color Skin_Actionbar_TextColor { get { return Color("Skin_Actionbar_TextColor"); } }
        /// <summary>
        /// The eight numbered button text colours are eight independent keys. Nothing in this class
        /// maps a control or a state to a number.
        /// </summary>
        public static Color Skin_Button_TextColor1 { get { return Color("Skin_Button_TextColor1"); } }
        public static Color Skin_Button_TextColor2 { get { return Color("Skin_Button_TextColor2"); } }
        public static Color Skin_Button_TextColor3 { get { return Color("Skin_Button_TextColor3"); } }
        public static Color Skin_Button_TextColor4 { get { return Color("Skin_Button_TextColor4"); } }
        public static Color Skin_Button_TextColor5 { get { return Color("Skin_Button_TextColor5"); } }
        public static Color Skin_Button_TextColor6 { get { return Color("Skin_Button_TextColor6"); } }
        public static Color Skin_Button_TextColor7 { get { return Color("Skin_Button_TextColor7"); } }
        public static Color Skin_Button_TextColor8 { get { return Color("Skin_Button_TextColor8"); } }
        public static Color Skin_Dialog_BackColor { get { return Color("Skin_Dialog_BackColor"); } }
        public static Color Skin_Dialog_TextColor { get { return Color("Skin_Dialog_TextColor"); } }
        public static Color Skin_Edit_BackColor { get { return Color("Skin_Edit_BackColor"); } }
        public static Color Skin_Edit_TextColor { get { return Color("Skin_Edit_TextColor"); } }
        public static Color Skin_InfoPanel_BackColor { get { return Color("Skin_InfoPanel_BackColor"); } }
        public static Color Skin_InfoPanel_TextColor { get { return Color("Skin_InfoPanel_TextColor"); } }
        public static Color Skin_ListView_BackColor { get { return Color("Skin_ListView_BackColor"); } }
        public static Color Skin_ListView_GridColor { get { return Color("Skin_ListView_GridColor"); } }
        /// <summary>
        /// HeaderColor1 and HeaderColor2 are fetched separately; this class neither blends nor
        /// pairs them.
        /// </summary>
        public static Color Skin_ListView_HeaderColor1 { get { return Color("Skin_ListView_HeaderColor1"); } }
        public static Color Skin_ListView_HeaderColor2 { get { return Color("Skin_ListView_HeaderColor2"); } }
        public static Color Skin_ListView_SelectionColor { get { return Color("Skin_ListView_SelectionColor"); } }
        public static Color Skin_ListView_TextColor { get { return Color("Skin_ListView_TextColor"); } }
        public static Color Skin_ModeTabHeader_BackColor { get { return Color("Skin_ModeTabHeader_BackColor"); } }
        public static Color Skin_ProgressBar_BackColor { get { return Color("Skin_ProgressBar_BackColor"); } }
        public static Color Skin_ProgressBar_EdgeColor { get { return Color("Skin_ProgressBar_EdgeColor"); } }
        /// <summary>
        /// ForeColor1 and ForeColor2 are likewise two separate lookups, with no relation between
        /// them computed here.
        /// </summary>
        public static Color Skin_ProgressBar_ForeColor1 { get { return Color("Skin_ProgressBar_ForeColor1"); } }
        public static Color Skin_ProgressBar_ForeColor2 { get { return Color("Skin_ProgressBar_ForeColor2"); } }
        public static Color Skin_ProgressBar_OverflowColor { get { return Color("Skin_ProgressBar_OverflowColor"); } }
        public static Color Skin_TitleBar_TextColor { get { return Color("Skin_TitleBar_TextColor"); } }
        /// <summary>
        /// Written Titlebar with a lower-case b, while the key above it uses TitleBar; each key is
        /// passed exactly as spelled.
        /// </summary>
        public static Color Skin_Titlebar_InactiveTextColor { get { return Color("Skin_Titlebar_InactiveTextColor"); } }
        /// <summary>
        /// The TreeView keys mirror the ListView ones only in part: they have a line colour and
        /// separate selected back and text colours, but no grid or header colour.
        /// </summary>
        public static Color Skin_TreeView_BackColor { get { return Color("Skin_TreeView_BackColor"); } }
        public static Color Skin_TreeView_LineColor { get { return Color("Skin_TreeView_LineColor"); } }
        public static Color Skin_TreeView_SelectedBackColor { get { return Color("Skin_TreeView_SelectedBackColor"); } }
        public static Color Skin_TreeView_SelectedTextColor { get { return Color("Skin_TreeView_SelectedTextColor"); } }
        public static Color Skin_TreeView_TextColor { get { return Color("Skin_TreeView_TextColor"); } }
    }
}
