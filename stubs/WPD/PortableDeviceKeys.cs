// Stands in for the Windows Portable Devices property keys and GUIDs (PortableDevicePKeys, PortableDeviceGuids)
// that the program names in MediaManager.WpdApi. The WPD stand-in (PortableDeviceApiLib) is the only device
// here, so each key and GUID only has to be distinct: keys share one format id with their own property id,
// GUIDs are numbered. They are fields, as the program passes them by ref and lists them by reflection.
namespace MediaManager.WpdApi
{
    using System;
    using PortableDeviceApiLib;

    public static class PortableDevicePKeys
    {
        /// <summary>
        /// These keys do not carry the real WPD format ids and property ids. A key saved here will
        /// not match one read from a real device or driver.
        /// </summary>
        private static readonly Guid Fmtid = new Guid("6d4b3d4e-0000-4d50-8000-000000000000");

        private static _tagpropertykey Key(uint pid)
        {
            _tagpropertykey key;
            key.fmtid = Fmtid;
            key.pid = pid;
            return key;
        }
        public static _tagpropertykey WPD_AUDIO_BITRATE = Key(2);
        public static _tagpropertykey WPD_CLIENT_MAJOR_VERSION = Key(3);
        public static _tagpropertykey WPD_CLIENT_MINOR_VERSION = Key(4);
        public static _tagpropertykey WPD_CLIENT_NAME = Key(5);
        public static _tagpropertykey WPD_CLIENT_REVISION = Key(6);
        public static _tagpropertykey WPD_DEVICE_FIRMWARE_VERSION = Key(7);
        public static _tagpropertykey WPD_DEVICE_FRIENDLY_NAME = Key(8);
        public static _tagpropertykey WPD_DEVICE_MANUFACTURER = Key(9);
        public static _tagpropertykey WPD_DEVICE_MODEL = Key(10);
        public static _tagpropertykey WPD_DEVICE_PROTOCOL = Key(11);
        public static _tagpropertykey WPD_DEVICE_SERIAL_NUMBER = Key(12);
        public static _tagpropertykey WPD_EVENT_PARAMETER_EVENT_ID = Key(13);
        public static _tagpropertykey WPD_FUNCTIONAL_OBJECT_CATEGORY = Key(14);
        public static _tagpropertykey WPD_MEDIA_ALBUM_ARTIST = Key(15);
        public static _tagpropertykey WPD_MEDIA_ARTIST = Key(16);
        public static _tagpropertykey WPD_MEDIA_DESCRIPTION = Key(17);
        public static _tagpropertykey WPD_MEDIA_DURATION = Key(18);
        public static _tagpropertykey WPD_MEDIA_GENRE = Key(19);
        public static _tagpropertykey WPD_MEDIA_HEIGHT = Key(20);
        public static _tagpropertykey WPD_MEDIA_RELEASE_DATE = Key(21);
        public static _tagpropertykey WPD_MEDIA_SUB_TITLE = Key(22);
        public static _tagpropertykey WPD_MEDIA_TITLE = Key(23);
        public static _tagpropertykey WPD_MEDIA_TOTAL_BITRATE = Key(24);
        public static _tagpropertykey WPD_MEDIA_WIDTH = Key(25);
        public static _tagpropertykey WPD_MUSIC_ALBUM = Key(26);
        public static _tagpropertykey WPD_MUSIC_TRACK = Key(27);
        public static _tagpropertykey WPD_OBJECT_CONTENT_TYPE = Key(28);
        public static _tagpropertykey WPD_OBJECT_DATE_CREATED = Key(29);
        public static _tagpropertykey WPD_OBJECT_DATE_MODIFIED = Key(30);
        public static _tagpropertykey WPD_OBJECT_FORMAT = Key(31);
        public static _tagpropertykey WPD_OBJECT_ID = Key(32);
        public static _tagpropertykey WPD_OBJECT_IS_DRM_PROTECTED = Key(33);
        public static _tagpropertykey WPD_OBJECT_NAME = Key(34);
        public static _tagpropertykey WPD_OBJECT_ORIGINAL_FILE_NAME = Key(35);
        public static _tagpropertykey WPD_OBJECT_PARENT_ID = Key(36);
        public static _tagpropertykey WPD_OBJECT_REFERENCES = Key(37);
        public static _tagpropertykey WPD_OBJECT_SIZE = Key(38);
        public static _tagpropertykey WPD_PROPERTY_ATTRIBUTE_CAN_WRITE = Key(39);
        public static _tagpropertykey WPD_RESOURCE_ALBUM_ART = Key(40);
        public static _tagpropertykey WPD_RESOURCE_ATTRIBUTE_FORMAT = Key(41);
        public static _tagpropertykey WPD_RESOURCE_ATTRIBUTE_RESOURCE_KEY = Key(42);
        public static _tagpropertykey WPD_RESOURCE_ATTRIBUTE_TOTAL_SIZE = Key(43);
        public static _tagpropertykey WPD_RESOURCE_DEFAULT = Key(44);
        public static _tagpropertykey WPD_RESOURCE_ICON = Key(45);
        public static _tagpropertykey WPD_RESOURCE_THUMBNAIL = Key(46);
        public static _tagpropertykey WPD_STILL_IMAGE_ARTIST = Key(47);
        public static _tagpropertykey WPD_STORAGE_ACCESS_CAPABILITY = Key(48);
        public static _tagpropertykey WPD_STORAGE_CAPACITY = Key(49);
        public static _tagpropertykey WPD_STORAGE_FREE_SPACE_IN_BYTES = Key(50);
        public static _tagpropertykey WPD_VIDEO_FRAMERATE = Key(51);
    }

    public static class PortableDeviceGuids
    {
        private static Guid Id(uint n)
        {
            // These GUIDs are not the real WPD content-type, format, event or category GUIDs. They
            // only compare equal to themselves.
            return new Guid(n, 0x5750, 0x4447, 0x80, 0, 0, 0, 0, 0, 0, 0);
        }
        public static Guid WPD_CONTENT_TYPE_ALL = Id(1);
        public static Guid WPD_CONTENT_TYPE_AUDIO = Id(2);
        public static Guid WPD_CONTENT_TYPE_AUDIO_ALBUM = Id(3);
        public static Guid WPD_CONTENT_TYPE_FOLDER = Id(4);
        public static Guid WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT = Id(5);
        public static Guid WPD_CONTENT_TYPE_IMAGE = Id(6);
        public static Guid WPD_CONTENT_TYPE_PLAYLIST = Id(7);
        public static Guid WPD_CONTENT_TYPE_UNSPECIFIED = Id(8);
        public static Guid WPD_CONTENT_TYPE_VIDEO = Id(9);
        public static Guid WPD_EVENT_OBJECT_ADDED = Id(10);
        public static Guid WPD_EVENT_OBJECT_REMOVED = Id(11);
        public static Guid WPD_EVENT_OBJECT_UPDATED = Id(12);
        public static Guid WPD_FUNCTIONAL_CATEGORY_STORAGE = Id(13);
        public static Guid WPD_OBJECT_FORMAT_3GP = Id(14);
        public static Guid WPD_OBJECT_FORMAT_ASF = Id(15);
        public static Guid WPD_OBJECT_FORMAT_ASXPLAYLIST = Id(16);
        public static Guid WPD_OBJECT_FORMAT_AUDIO_ALBUM = Id(17);
        public static Guid WPD_OBJECT_FORMAT_AVI = Id(18);
        public static Guid WPD_OBJECT_FORMAT_BMP = Id(19);
        public static Guid WPD_OBJECT_FORMAT_EXIF = Id(20);
        public static Guid WPD_OBJECT_FORMAT_FLAC = Id(21);
        public static Guid WPD_OBJECT_FORMAT_GIF = Id(22);
        public static Guid WPD_OBJECT_FORMAT_JFIF = Id(23);
        public static Guid WPD_OBJECT_FORMAT_M3UPLAYLIST = Id(24);
        public static Guid WPD_OBJECT_FORMAT_MP3 = Id(25);
        public static Guid WPD_OBJECT_FORMAT_MP4 = Id(26);
        public static Guid WPD_OBJECT_FORMAT_MPEG = Id(27);
        public static Guid WPD_OBJECT_FORMAT_MPLPLAYLIST = Id(28);
        public static Guid WPD_OBJECT_FORMAT_OGG = Id(29);
        public static Guid WPD_OBJECT_FORMAT_PLAPLAYLIST = Id(30);
        public static Guid WPD_OBJECT_FORMAT_PLSPLAYLIST = Id(31);
        public static Guid WPD_OBJECT_FORMAT_PNG = Id(32);
        public static Guid WPD_OBJECT_FORMAT_TIFF = Id(33);
        public static Guid WPD_OBJECT_FORMAT_UNSPECIFIED = Id(34);
        public static Guid WPD_OBJECT_FORMAT_WMA = Id(35);
        public static Guid WPD_OBJECT_FORMAT_WMV = Id(36);
        public static Guid WPD_OBJECT_FORMAT_WPLPLAYLIST = Id(37);
    }
}
