/*
 * Holds the enumerations the media manager shares for encoding quality, explicit-content flags,
 * list glyphs, job and sync status, JPEG process types, media types, ratings, shuffle lengths and
 * licensing results. Several members carry XmlEnum names, so XmlSerializer writes the short name
 * instead of the member name, and those strings are the stored format. Some enums end in a Count
 * member whose value equals the number of members declared before it.
 */
using System.Xml.Serialization;

namespace MediaManager
{
    public enum EEncQuality
    {
        Fast,
        Medium,
        Highest
    }

    /// <summary>
    /// Without XmlEnum attributes these lower-case names are exactly what XmlSerializer writes, so
    /// renaming a member changes the serialized text.
    /// </summary>
    public enum EExplicit
    {
        clean,
        no,
        yes
    }

    public enum EGlyphIndex
    {
        ArrowUp,
        ArrowDown,
        Folder,
        CD,
        GameSave,
        Music,
        Photo,
        Video,
        RssFeed,
        FeedListLive,
        FeedListStatic,
        FeedUpdating,
        WebBookmark,
        TextDoc,
        Playlist,
        Camera,
        Game,
        /// <summary>
        /// Count is 17, one past Game, because the members run from 0 without gaps.
        /// </summary>
        Count
    }

    public enum EJobStatus
    {
        NotStarted,
        Inprogress,
        Paused,
        UserAbort,
        ErrorAbort,
        Completed
    }

    public enum EJpegProcessType
    {
        NotJpeg,
        Unknown,
        BaselineDCT,
        ExtendedSequentialDCT,
        ProgressiveDCT,
        LosslessSequential,
        DifferentialSequentialDCT,
        DifferentialProgressiveDCT,
        DifferentialLosslessSequential,
        ExtendedSequentialArithmetic,
        ProgressiveDCTArithmetic,
        LosslessSequentialArithmetic,
        DifferentialSequentialDCDArithmetic,
        DifferentialProgressiveDCTArithmetic,
        DifferentialLosslessSequentialArithmetic
    }

    public enum EMediaType
    {
        /// <summary>
        /// Renaming an EMediaType_ member leaves the XML unchanged, but editing a Name string stops
        /// earlier files from reading back.
        /// </summary>
        [XmlEnum(Name = "Unknown")]
        EMediaType_Unknown,
        [XmlEnum(Name = "Video")]
        EMediaType_Video,
        [XmlEnum(Name = "Music")]
        EMediaType_Music,
        [XmlEnum(Name = "Photo")]
        EMediaType_Photo,
        [XmlEnum(Name = "GameSave")]
        EMediaType_GameSave,
        [XmlEnum(Name = "Bookmark")]
        EMediaType_Bookmark,
        [XmlEnum(Name = "Text")]
        EMediaType_Text,
        [XmlEnum(Name = "Game")]
        EMediaType_Game,
        [XmlEnum(Name = "Playlist")]
        EMediaType_Playlist,
        [XmlEnum(Name = "Folder")]
        EMediaType_Folder,
        /// <summary>
        /// Count has no XmlEnum attribute, so XmlSerializer would write it under its member name;
        /// its value is 10.
        /// </summary>
        Count
    }

    public enum EPhotoSlideshowDelayValues
    {
        /// <summary>
        /// The explicit values make a cast to int give 2, 5 and 10 regardless of member order.
        /// </summary>
        EPhotoSlideshow_Fast = 2,
        EPhotoSlideshow_Normal = 5,
        EPhotoSlideshow_Slow = 10
    }

    public enum ERating
    {
        [XmlEnum(Name = "TV-Y")]
        ERating_TV_Y,
        [XmlEnum(Name = "TV-Y7")]
        ERating_TV_Y7,
        [XmlEnum(Name = "TV-G")]
        ERating_TV_G,
        [XmlEnum(Name = "Explicit-No")]
        ERating_Explicit_No,
        [XmlEnum(Name = "G")]
        ERating_G,
        [XmlEnum(Name = "TV-PG")]
        ERating_TV_PG,
        /// <summary>
        /// ERating_None serializes as "NR", so its XML name and member name differ.
        /// </summary>
        [XmlEnum(Name = "NR")]
        ERating_None,
        [XmlEnum(Name = "Clean")]
        ERating_Explicit_Clean,
        [XmlEnum(Name = "PG")]
        ERating_PG,
        [XmlEnum(Name = "TV-14")]
        ERating_TV_14,
        [XmlEnum(Name = "PG-13")]
        ERating_PG_13,
        [XmlEnum(Name = "TV-MA")]
        ERating_TV_MA,
        [XmlEnum(Name = "Explicit")]
        ERating_Explicit,
        [XmlEnum(Name = "R")]
        ERating_R,
        [XmlEnum(Name = "NC-17")]
        ERating_NC_17,
        /// <summary>
        /// Count is 15, and the ordinals follow declaration order, which mixes television, film and
        /// explicit-content ratings.
        /// </summary>
        Count
    }

    public enum EShuffleType
    {
        Fill,
        HalfFill,
        OneHour,
        TwoHours,
        FourHours,
        Count
    }

    public enum ESpikeProduct
    {
        MMM1 = 1300,
        PMM25 = 1310,
        WMM1 = 1325
    }

    public enum ESpikeRequest
    {
        Slow = 1,
        Fast = 2
    }

    public enum ESpikeResults
    {
        /// <summary>
        /// Members after an explicit value count up from it, so NOFORCEDREGOK is 319789 and
        /// UNLIMITED_CODE is 319790; inserting a member shifts every later value in the run.
        /// </summary>
        IRATEOK = 319788,
        NOFORCEDREGOK,
        UNLIMITED_CODE,
        TRIAL_CODE,
        UNBOUND_KEY,
        CD_VALIDATED,
        OEMNOREGREQUIRED,
        NO_ACTIVATION_REQUIRED,
        BOUND_MASTERKEY,
        NETSPIKE_KEY_NOTVALIDATED,
        NETSPIKE_KEY_PARASITE_OK,
        NETSPIKE_KEY_VALIDATED,
        TRIAL_SERIAL_TIMEREMAINS,
        TRIAL_SERIAL_REG_REQUIRED,
        UPGRADE_SERIAL_REQUIRED,
        /// <summary>
        /// FAILURE starts a second run, so NOLICENSE is FAILURE + 1; TRIAL_ACTIVATION_NOTMATCHED
        /// starts a third run, with TRIAL_SERIAL_EXPIRED one above it.
        /// </summary>
        FAILURE = -2147163860,
        NOLICENSE,
        NOINSTALLDATE,
        LASTUSEDFAILURE,
        LASTUSEDGREATER,
        BEFORELICENSEDATE,
        DAYSEXPIRED,
        WRONGPRODID,
        BOUND_DAYSEXPIRED,
        UNBOUND_DAYSEXPIRED,
        OEM_NOT_VALIDATED,
        TRIAL_ACTIVATION_NOTMATCHED = -2147163824,
        TRIAL_SERIAL_EXPIRED
    }

    public enum ESyncStatus
    {
        NoSync,
        Fresh,
        Transfer,
        Delete,
        Rename,
        Encode
    }

    public enum EUserRating
    {
        [XmlEnum(Name = "Unrated")]
        EUserRating_Unrated,
        [XmlEnum(Name = "OneStar")]
        EUserRating_OneStar,
        [XmlEnum(Name = "TwoStars")]
        EUserRating_TwoStars,
        [XmlEnum(Name = "ThreeStars")]
        EUserRating_ThreeStars,
        [XmlEnum(Name = "FourStars")]
        EUserRating_FourStars,
        [XmlEnum(Name = "FiveStars")]
        EUserRating_FiveStars,
        Count
    }
}
