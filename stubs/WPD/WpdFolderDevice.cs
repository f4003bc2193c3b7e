// Stands in for a Windows Portable Devices (MTP) device: the folder that the setting MM_WPD_DEVICE names
// plays the device's one storage. Object "DEVICE" is the device (protocol "MTP"), "s10001" its storage, and
// each file or folder below gets an object id for the life of the process. Properties the device does not keep
// in its file system (media tags) are kept in memory; data moves through streams over the files.
namespace PortableDeviceApiLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using MediaManager.WpdApi;
    using PortableDeviceTypesLib;
    using Sony.MediaSoftware.Kernel;

    internal class WpdFolderDevice : IPortableDeviceContent, IPortableDeviceProperties, IPortableDeviceResources
    {
        internal const string DeviceObject = "DEVICE";
        internal const string StorageObject = "s10001";
        private const string NameFile = ".wpd-friendlyname";
        private const uint BufferSize = 64 * 1024;
        private const int E_NOTFOUND = unchecked((int)0x80070490), E_NOTIMPL = unchecked((int)0x80004001);

        // relative path <-> object id, and the properties set on objects, shared by every open of the folder
        private static readonly Dictionary<string, string> s_idOfPath = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> s_pathOfId = new Dictionary<string, string>();
        private static readonly Dictionary<string, PortableDeviceValuesClass> s_extraProps = new Dictionary<string, PortableDeviceValuesClass>();
        private static int s_nextId = 1;

        private readonly string m_folder;

        internal static string Folder { get { return HostDrives.PortableDeviceFolder; } }

        internal static string DeviceID
        {
            get { string f = Folder; return f != null && Directory.Exists(f) ? "wpd:" + f : null; }
        }

        internal static string FriendlyName
        {
            get
            {
                string nameFile = Path.Combine(Folder, NameFile);
                return File.Exists(nameFile) ? File.ReadAllText(nameFile).Trim() : Path.GetFileName(Folder.TrimEnd('/'));
            }
        }

        internal WpdFolderDevice(string folder)
        {
            m_folder = folder.TrimEnd('/');
        }

        #region ids and paths

        private string IdOf(string relPath)
        {
            lock (s_idOfPath)
            {
                string id;
                if (!s_idOfPath.TryGetValue(relPath, out id))
                {
                    id = "o" + (s_nextId++).ToString("X");
                    s_idOfPath[relPath] = id;
                    s_pathOfId[id] = relPath;
                }
                return id;
            }
        }

        private void Rename(string oldRel, string newRel)
        {
            lock (s_idOfPath)
            {
                foreach (string rel in new List<string>(s_idOfPath.Keys))
                {
                    if (rel == oldRel || rel.StartsWith(oldRel + "/", StringComparison.Ordinal))
                    {
                        string id = s_idOfPath[rel];
                        string moved = newRel + rel.Substring(oldRel.Length);
                        s_idOfPath.Remove(rel);
                        s_idOfPath[moved] = id;
                        s_pathOfId[id] = moved;
                    }
                }
            }
        }

        /// <summary>
        /// The relative path of a file or folder object ("" for the storage); null for the device.
        /// </summary>
        private string RelPathOf(string objectID)
        {
            if (objectID == StorageObject) return string.Empty;
            string rel;
            lock (s_idOfPath)
            {
                if (objectID != DeviceObject && objectID != null && s_pathOfId.TryGetValue(objectID, out rel)
                    && (File.Exists(Full(rel)) || Directory.Exists(Full(rel))))
                    return rel;
            }
            throw new COMException("No object " + objectID, E_NOTFOUND);
        }

        private string Full(string rel)
        {
            return rel.Length == 0 ? m_folder : m_folder + "/" + rel;
        }

        private string ParentOf(string objectID)
        {
            if (objectID == DeviceObject) return string.Empty;
            if (objectID == StorageObject) return DeviceObject;
            string rel = RelPathOf(objectID);
            int slash = rel.LastIndexOf('/');
            return slash < 0 ? StorageObject : IdOf(rel.Substring(0, slash));
        }

        private string ChildPath(string parentID, string name)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOf('/') >= 0 || name.StartsWith(".wpd"))
                throw new COMException("Invalid object name " + name, unchecked((int)0x80070057));
            string parent = RelPathOf(parentID);
            if (!Directory.Exists(Full(parent))) throw new COMException("Parent is not a folder", unchecked((int)0x80070057));
            return parent.Length == 0 ? name : parent + "/" + name;
        }

        #endregion

        #region properties

        private static _tagpropertykey K(ref _tagpropertykey key) { return key; }

        private static Guid ContentTypeOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".mp3": case ".wma": case ".m4a": case ".aac": case ".wav": case ".ogg": case ".flac": case ".aa3": case ".oma":
                    return PortableDeviceGuids.WPD_CONTENT_TYPE_AUDIO;
                case ".mp4": case ".m4v": case ".wmv": case ".avi": case ".mpg": case ".mpeg": case ".3gp": case ".asf":
                    return PortableDeviceGuids.WPD_CONTENT_TYPE_VIDEO;
                case ".jpg": case ".jpeg": case ".png": case ".bmp": case ".gif": case ".tif": case ".tiff":
                    return PortableDeviceGuids.WPD_CONTENT_TYPE_IMAGE;
                case ".m3u": case ".wpl": case ".pla": case ".pls": case ".asx": case ".mpl":
                    return PortableDeviceGuids.WPD_CONTENT_TYPE_PLAYLIST;
                case ".alb":
                    return PortableDeviceGuids.WPD_CONTENT_TYPE_AUDIO_ALBUM;
                default:
                    return PortableDeviceGuids.WPD_CONTENT_TYPE_UNSPECIFIED;
            }
        }

        private static Guid FormatOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".mp3": return PortableDeviceGuids.WPD_OBJECT_FORMAT_MP3;
                case ".wma": return PortableDeviceGuids.WPD_OBJECT_FORMAT_WMA;
                case ".ogg": return PortableDeviceGuids.WPD_OBJECT_FORMAT_OGG;
                case ".flac": return PortableDeviceGuids.WPD_OBJECT_FORMAT_FLAC;
                case ".mp4": case ".m4a": case ".m4v": return PortableDeviceGuids.WPD_OBJECT_FORMAT_MP4;
                case ".wmv": return PortableDeviceGuids.WPD_OBJECT_FORMAT_WMV;
                case ".asf": return PortableDeviceGuids.WPD_OBJECT_FORMAT_ASF;
                case ".avi": return PortableDeviceGuids.WPD_OBJECT_FORMAT_AVI;
                case ".mpg": case ".mpeg": return PortableDeviceGuids.WPD_OBJECT_FORMAT_MPEG;
                case ".3gp": return PortableDeviceGuids.WPD_OBJECT_FORMAT_3GP;
                case ".jpg": case ".jpeg": return PortableDeviceGuids.WPD_OBJECT_FORMAT_EXIF;
                case ".png": return PortableDeviceGuids.WPD_OBJECT_FORMAT_PNG;
                case ".bmp": return PortableDeviceGuids.WPD_OBJECT_FORMAT_BMP;
                case ".gif": return PortableDeviceGuids.WPD_OBJECT_FORMAT_GIF;
                case ".tif": case ".tiff": return PortableDeviceGuids.WPD_OBJECT_FORMAT_TIFF;
                case ".m3u": return PortableDeviceGuids.WPD_OBJECT_FORMAT_M3UPLAYLIST;
                case ".wpl": return PortableDeviceGuids.WPD_OBJECT_FORMAT_WPLPLAYLIST;
                case ".pla": return PortableDeviceGuids.WPD_OBJECT_FORMAT_PLAPLAYLIST;
                case ".pls": return PortableDeviceGuids.WPD_OBJECT_FORMAT_PLSPLAYLIST;
                case ".asx": return PortableDeviceGuids.WPD_OBJECT_FORMAT_ASXPLAYLIST;
                case ".mpl": return PortableDeviceGuids.WPD_OBJECT_FORMAT_MPLPLAYLIST;
                case ".alb": return PortableDeviceGuids.WPD_OBJECT_FORMAT_AUDIO_ALBUM;
                default: return PortableDeviceGuids.WPD_OBJECT_FORMAT_UNSPECIFIED;
            }
        }

        /// <summary>
        /// Every property of the object: those its file system gives, then those set on it.
        /// </summary>
        private PortableDeviceValuesClass AllValues(string objectID)
        {
            PortableDeviceValuesClass v = new PortableDeviceValuesClass();
            v.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_ID, objectID);
            v.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_PARENT_ID, ParentOf(objectID));
            if (objectID == DeviceObject)
            {
                v.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_NAME, DeviceObject);
                v.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE, ref PortableDeviceGuids.WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT);
                v.SetStringValue(ref PortableDevicePKeys.WPD_DEVICE_FRIENDLY_NAME, FriendlyName);
                v.SetStringValue(ref PortableDevicePKeys.WPD_DEVICE_PROTOCOL, "MTP: 1.00");
                v.SetStringValue(ref PortableDevicePKeys.WPD_DEVICE_MANUFACTURER, "Folder");
                v.SetStringValue(ref PortableDevicePKeys.WPD_DEVICE_MODEL, "Folder device");
                v.SetStringValue(ref PortableDevicePKeys.WPD_DEVICE_FIRMWARE_VERSION, "1.00");
                // Derives the serial from string.GetHashCode, which need not give the same value
                // across runs or runtimes, so unlike a real device's fixed serial it may change
                // between sessions.
                v.SetStringValue(ref PortableDevicePKeys.WPD_DEVICE_SERIAL_NUMBER, ((uint)m_folder.GetHashCode()).ToString("X8"));
                return v;
            }
            if (objectID == StorageObject)
            {
                ulong free, total, totalFree;
                FileSystemUtils.GetDiskFreeSpaceEx(m_folder, out free, out total, out totalFree);
                v.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_NAME, "Internal storage"); // not the device name, which a rename replaces in the path
                v.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE, ref PortableDeviceGuids.WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT);
                v.SetGuidValue(ref PortableDevicePKeys.WPD_FUNCTIONAL_OBJECT_CATEGORY, ref PortableDeviceGuids.WPD_FUNCTIONAL_CATEGORY_STORAGE);
                v.SetSignedIntegerValue(ref PortableDevicePKeys.WPD_STORAGE_ACCESS_CAPABILITY, 0);
                v.SetUnsignedLargeIntegerValue(ref PortableDevicePKeys.WPD_STORAGE_CAPACITY, total);
                v.SetUnsignedLargeIntegerValue(ref PortableDevicePKeys.WPD_STORAGE_FREE_SPACE_IN_BYTES, free);
                return v;
            }
            string full = Full(RelPathOf(objectID));
            bool isFolder = Directory.Exists(full);
            string name = Path.GetFileName(full);
            Guid contentType = isFolder ? PortableDeviceGuids.WPD_CONTENT_TYPE_FOLDER : ContentTypeOf(name);
            Guid format = isFolder ? PortableDeviceGuids.WPD_OBJECT_FORMAT_UNSPECIFIED : FormatOf(name);
            v.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_NAME, isFolder ? name : Path.GetFileNameWithoutExtension(name));
            v.SetStringValue(ref PortableDevicePKeys.WPD_OBJECT_ORIGINAL_FILE_NAME, name);
            v.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE, ref contentType);
            v.SetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_FORMAT, ref format);
            v.SetUnsignedLargeIntegerValue(ref PortableDevicePKeys.WPD_OBJECT_SIZE, isFolder ? 0UL : (ulong)new FileInfo(full).Length);
            tag_inner_PROPVARIANT modified = PortableDeviceValuesClass.FromDate(isFolder ? Directory.GetLastWriteTime(full) : File.GetLastWriteTime(full));
            tag_inner_PROPVARIANT created = PortableDeviceValuesClass.FromDate(isFolder ? Directory.GetCreationTime(full) : File.GetCreationTime(full));
            v.SetValue(ref PortableDevicePKeys.WPD_OBJECT_DATE_MODIFIED, ref modified);
            v.SetValue(ref PortableDevicePKeys.WPD_OBJECT_DATE_CREATED, ref created);
            PortableDeviceValuesClass extra;
            lock (s_extraProps)
            {
                if (s_extraProps.TryGetValue(objectID, out extra))
                    CopyValues(extra, v);
            }
            return v;
        }

        private static void CopyValues(IPortableDeviceValues from, IPortableDeviceValues to)
        {
            uint count = 0;
            from.GetCount(ref count);
            for (uint i = 0; i < count; i++)
            {
                _tagpropertykey key = new _tagpropertykey();
                tag_inner_PROPVARIANT value = new tag_inner_PROPVARIANT();
                from.GetAt(i, ref key, ref value);
                if (value.vt == PortableDeviceValuesClass.VT_UNKNOWN)
                {
                    IPortableDevicePropVariantCollection c;
                    from.GetIPortableDevicePropVariantCollectionValue(ref key, out c);
                    to.SetIPortableDevicePropVariantCollectionValue(ref key, c);
                }
                else
                    to.SetValue(ref key, ref value);
            }
        }

        private static bool IsFileSystemKey(_tagpropertykey key)
        {
            return key.Equals(PortableDevicePKeys.WPD_OBJECT_ID) || key.Equals(PortableDevicePKeys.WPD_OBJECT_PARENT_ID)
                || key.Equals(PortableDevicePKeys.WPD_OBJECT_SIZE) || key.Equals(PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE)
                || key.Equals(PortableDevicePKeys.WPD_OBJECT_FORMAT) || key.Equals(PortableDevicePKeys.WPD_OBJECT_DATE_CREATED)
                || key.Equals(PortableDevicePKeys.WPD_OBJECT_NAME) || key.Equals(PortableDevicePKeys.WPD_OBJECT_ORIGINAL_FILE_NAME)
                || key.Equals(PortableDevicePKeys.WPD_OBJECT_DATE_MODIFIED);
        }

        /// <summary>
        /// Lists only the keys the object carries a value for right now, including tags set
        /// earlier. A real driver reports every property it supports for the object's format,
        /// whether or not a value is present.
        /// </summary>
        public void GetSupportedProperties(string pszObjectID, out IPortableDeviceKeyCollection ppKeys)
        {
            PortableDeviceValuesClass all = AllValues(pszObjectID);
            PortableDeviceKeyCollectionClass keys = new PortableDeviceKeyCollectionClass();
            uint count = 0;
            all.GetCount(ref count);
            for (uint i = 0; i < count; i++)
            {
                _tagpropertykey key = new _tagpropertykey();
                tag_inner_PROPVARIANT value = new tag_inner_PROPVARIANT();
                all.GetAt(i, ref key, ref value);
                keys.Add(ref key);
            }
            ppKeys = keys;
        }

        /// <summary>
        /// The name, date and tags of files and folders can be written, and the device's friendly name.
        /// </summary>
        public void GetPropertyAttributes(string pszObjectID, ref _tagpropertykey key, out IPortableDeviceValues ppAttributes)
        {
            bool canWrite;
            if (pszObjectID == DeviceObject)
                canWrite = key.Equals(PortableDevicePKeys.WPD_DEVICE_FRIENDLY_NAME);
            else if (pszObjectID == StorageObject)
                canWrite = false;
            else
                canWrite = !IsFileSystemKey(key) || key.Equals(PortableDevicePKeys.WPD_OBJECT_NAME)
                    || key.Equals(PortableDevicePKeys.WPD_OBJECT_ORIGINAL_FILE_NAME) || key.Equals(PortableDevicePKeys.WPD_OBJECT_DATE_MODIFIED);
            // Only CAN_WRITE is filled. A real driver's attributes also carry CAN_READ, CAN_DELETE
            // and the property's form, so asking for those here fails with element not found.
            PortableDeviceValuesClass attributes = new PortableDeviceValuesClass();
            attributes.SetBoolValue(ref PortableDevicePKeys.WPD_PROPERTY_ATTRIBUTE_CAN_WRITE, canWrite ? 1 : 0);
            ppAttributes = attributes;
        }

        public void GetValues(string pszObjectID, IPortableDeviceKeyCollection pKeys, out IPortableDeviceValues ppValues)
        {
            PortableDeviceValuesClass all = AllValues(pszObjectID);
            if (pKeys == null)
            {
                ppValues = all;
                return;
            }
            PortableDeviceValuesClass values = new PortableDeviceValuesClass();
            uint count = 0;
            pKeys.GetCount(ref count);
            for (uint i = 0; i < count; i++)
            {
                _tagpropertykey key = new _tagpropertykey();
                pKeys.GetAt(i, ref key);
                tag_inner_PROPVARIANT value;
                // A requested key the object lacks is left out of the result. The real call keeps
                // such a key with a VT_ERROR value and returns S_FALSE.
                if (!all.TryGet(key, out value)) continue;
                if (value.vt == PortableDeviceValuesClass.VT_UNKNOWN)
                {
                    IPortableDevicePropVariantCollection c;
                    all.GetIPortableDevicePropVariantCollectionValue(ref key, out c);
                    values.SetIPortableDevicePropVariantCollectionValue(ref key, c);
                }
                else
                    values.SetValue(ref key, ref value);
            }
            ppValues = values;
        }

        public void SetValues(string pszObjectID, IPortableDeviceValues pValues, out IPortableDeviceValues ppResults)
        {
            PortableDeviceValuesClass results = new PortableDeviceValuesClass();
            uint count = 0;
            pValues.GetCount(ref count);
            for (uint i = 0; i < count; i++)
            {
                _tagpropertykey key = new _tagpropertykey();
                tag_inner_PROPVARIANT value = new tag_inner_PROPVARIANT();
                pValues.GetAt(i, ref key, ref value);
                int hr = 0;
                try
                {
                    SetValue(pszObjectID, key, value, pValues);
                }
                catch (Exception ex)
                {
                    hr = ex is COMException ? ((COMException)ex).ErrorCode : unchecked((int)0x80004005);
                }
                tag_inner_PROPVARIANT error = PortableDeviceValuesClass.Make(0x0A /* VT_ERROR */, (uint)hr);
                results.SetValue(ref key, ref error);
            }
            ppResults = results;
        }

        private void SetValue(string objectID, _tagpropertykey key, tag_inner_PROPVARIANT value, IPortableDeviceValues from)
        {
            if (objectID == DeviceObject && key.Equals(PortableDevicePKeys.WPD_DEVICE_FRIENDLY_NAME))
            {
                File.WriteAllText(Path.Combine(m_folder, NameFile), PortableDeviceValuesClass.ToStringValue(value));
                return;
            }
            string rel = RelPathOf(objectID);
            string full = Full(rel);
            if (key.Equals(PortableDevicePKeys.WPD_OBJECT_DATE_MODIFIED))
            {
                DateTime date = DateTime.FromOADate(BitConverter.Int64BitsToDouble(value.value));
                if (Directory.Exists(full)) Directory.SetLastWriteTime(full, date); else File.SetLastWriteTime(full, date);
                return;
            }
            if (key.Equals(PortableDevicePKeys.WPD_OBJECT_ORIGINAL_FILE_NAME) || key.Equals(PortableDevicePKeys.WPD_OBJECT_NAME))
            {
                string name = PortableDeviceValuesClass.ToStringValue(value);
                if (key.Equals(PortableDevicePKeys.WPD_OBJECT_NAME) && File.Exists(full)) name += Path.GetExtension(full);
                string newRel = ChildPath(ParentOf(objectID), name);
                if (newRel != rel)
                {
                    if (Directory.Exists(full)) Directory.Move(full, Full(newRel)); else File.Move(full, Full(newRel));
                    Rename(rel, newRel);
                }
                return;
            }
            if (IsFileSystemKey(key)) throw new COMException("Property is read-only", unchecked((int)0x80070005));
            lock (s_extraProps)
            {
                PortableDeviceValuesClass extra;
                if (!s_extraProps.TryGetValue(objectID, out extra)) s_extraProps[objectID] = extra = new PortableDeviceValuesClass();
                if (value.vt == PortableDeviceValuesClass.VT_UNKNOWN)
                {
                    IPortableDevicePropVariantCollection c;
                    from.GetIPortableDevicePropVariantCollectionValue(ref key, out c);
                    extra.SetIPortableDevicePropVariantCollectionValue(ref key, c);
                }
                else
                    extra.SetValue(ref key, ref value);
            }
        }

        #endregion

        #region content

        public void Properties(out IPortableDeviceProperties ppProperties) { ppProperties = this; }

        public void Transfer(out IPortableDeviceResources ppResources) { ppResources = this; }

        public void EnumObjects(uint dwFlags, string pszParentObjectID, IPortableDeviceValues pFilter, out IEnumPortableDeviceObjectIDs ppEnum)
        {
            List<string> ids = new List<string>();
            if (pszParentObjectID == DeviceObject)
                ids.Add(StorageObject);
            else
            {
                string rel = RelPathOf(pszParentObjectID);
                if (Directory.Exists(Full(rel)))
                {
                    List<string> names = new List<string>();
                    foreach (string entry in Directory.GetFileSystemEntries(Full(rel)))
                        if (!Path.GetFileName(entry).StartsWith(".wpd") && Path.GetFileName(entry) != ".volumelabel")
                            names.Add(Path.GetFileName(entry));
                    names.Sort(StringComparer.Ordinal);
                    foreach (string name in names)
                        ids.Add(IdOf(rel.Length == 0 ? name : rel + "/" + name));
                }
            }
            ppEnum = new ObjectIDs(ids);
        }

        private class ObjectIDs : IEnumPortableDeviceObjectIDs
        {
            private readonly List<string> m_ids;
            private int m_next;

            internal ObjectIDs(List<string> ids) { m_ids = ids; }

            public void Next(uint cObjects, out string pObjIDs, ref uint pcFetched)
            {
                pObjIDs = null;
                pcFetched = 0;
                // Gives at most one ID per call whatever cObjects asks for, where the real
                // enumerator fills up to cObjects IDs. A caller must loop until pcFetched comes
                // back 0.
                if (cObjects > 0 && m_next < m_ids.Count)
                {
                    pObjIDs = m_ids[m_next++];
                    pcFetched = 1;
                }
            }
        }

        private string NewObjectPath(IPortableDeviceValues values)
        {
            // Only a values object of this stub's own class is accepted; any other
            // IPortableDeviceValues fails the cast with InvalidCastException, while a real device
            // accepts any implementation.
            PortableDeviceValuesClass v = (PortableDeviceValuesClass)values;
            string parentID, name;
            v.GetStringValue(ref PortableDevicePKeys.WPD_OBJECT_PARENT_ID, out parentID);
            tag_inner_PROPVARIANT fileName;
            if (v.TryGet(PortableDevicePKeys.WPD_OBJECT_ORIGINAL_FILE_NAME, out fileName))
                name = PortableDeviceValuesClass.ToStringValue(fileName);
            else
                v.GetStringValue(ref PortableDevicePKeys.WPD_OBJECT_NAME, out name);
            return ChildPath(parentID, name);
        }

        /// <summary>
        /// Keeps the given properties that the file system does not hold, on the new object.
        /// </summary>
        private void KeepProperties(string objectID, IPortableDeviceValues values)
        {
            uint count = 0;
            values.GetCount(ref count);
            for (uint i = 0; i < count; i++)
            {
                _tagpropertykey key = new _tagpropertykey();
                tag_inner_PROPVARIANT value = new tag_inner_PROPVARIANT();
                values.GetAt(i, ref key, ref value);
                if (!IsFileSystemKey(key) || key.Equals(PortableDevicePKeys.WPD_OBJECT_DATE_MODIFIED))
                    SetValue(objectID, key, value, values);
            }
        }

        public void CreateObjectWithPropertiesOnly(IPortableDeviceValues pValues, ref string ppszObjectID)
        {
            string rel = NewObjectPath(pValues);
            Guid contentType;
            pValues.GetGuidValue(ref PortableDevicePKeys.WPD_OBJECT_CONTENT_TYPE, out contentType);
            if (contentType == PortableDeviceGuids.WPD_CONTENT_TYPE_FOLDER || contentType == PortableDeviceGuids.WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT)
                Directory.CreateDirectory(Full(rel));
            else
                File.WriteAllBytes(Full(rel), new byte[0]);
            ppszObjectID = IdOf(rel);
            KeepProperties(ppszObjectID, pValues);
        }

        public void CreateObjectWithPropertiesAndData(IPortableDeviceValues pValues, out IStream ppData, ref uint pdwOptimalWriteBufferSize, ref string ppszCookie)
        {
            string rel = NewObjectPath(pValues);
            if (File.Exists(Full(rel)) || Directory.Exists(Full(rel)))
                throw new COMException("Object exists " + rel, unchecked((int)0x800700B7));
            WpdStream stream = new WpdStream(this, Full(rel), FileMode.Create);
            stream.Created = delegate
            {
                string id = IdOf(rel);
                KeepProperties(id, pValues);
                return id;
            };
            ppData = stream;
            pdwOptimalWriteBufferSize = BufferSize;
        }

        /// <summary>
        /// ppResults is never filled here or in Move, and the first object that fails stops the
        /// loop with an exception. The real call goes on through the list and reports a result for
        /// each object in ppResults.
        /// </summary>
        public void Delete(uint dwOptions, IPortableDevicePropVariantCollection pObjectIDs, ref IPortableDevicePropVariantCollection ppResults)
        {
            uint count = 0;
            pObjectIDs.GetCount(ref count);
            for (uint i = 0; i < count; i++)
            {
                tag_inner_PROPVARIANT pv = new tag_inner_PROPVARIANT();
                pObjectIDs.GetAt(i, ref pv);
                string id = PortableDeviceValuesClass.ToStringValue(pv);
                string full = Full(RelPathOf(id));
                if (id == StorageObject) throw new COMException("The storage cannot be deleted", unchecked((int)0x80070005));
                if (Directory.Exists(full))
                    Directory.Delete(full, dwOptions == (uint)DELETE_OBJECT_OPTIONS.PORTABLE_DEVICE_DELETE_WITH_RECURSION);
                else
                    File.Delete(full);
                lock (s_extraProps) s_extraProps.Remove(id);
            }
        }

        public void Move(IPortableDevicePropVariantCollection pObjectIDs, string pszDestinationFolderObjectID, ref IPortableDevicePropVariantCollection ppResults)
        {
            uint count = 0;
            pObjectIDs.GetCount(ref count);
            for (uint i = 0; i < count; i++)
            {
                tag_inner_PROPVARIANT pv = new tag_inner_PROPVARIANT();
                pObjectIDs.GetAt(i, ref pv);
                string rel = RelPathOf(PortableDeviceValuesClass.ToStringValue(pv));
                string newRel = ChildPath(pszDestinationFolderObjectID, Path.GetFileName(rel));
                if (Directory.Exists(Full(rel))) Directory.Move(Full(rel), Full(newRel)); else File.Move(Full(rel), Full(newRel));
                Rename(rel, newRel);
            }
        }

        #endregion

        #region resources

        public void GetSupportedResources(string pszObjectID, out IPortableDeviceKeyCollection ppKeys)
        {
            PortableDeviceKeyCollectionClass keys = new PortableDeviceKeyCollectionClass();
            if (pszObjectID != DeviceObject && File.Exists(Full(RelPathOf(pszObjectID))))
                keys.Add(ref PortableDevicePKeys.WPD_RESOURCE_DEFAULT);
            ppKeys = keys;
        }

        /// <summary>
        /// The default resource of a file is its data: mode 0 reads it, other modes rewrite it.
        /// </summary>
        public void GetStream(string pszObjectID, ref _tagpropertykey key, uint dwMode, ref uint pdwOptimalBufferSize, out IStream ppStream)
        {
            string full = Full(RelPathOf(pszObjectID));
            if (!key.Equals(PortableDevicePKeys.WPD_RESOURCE_DEFAULT) || !File.Exists(full))
                throw new COMException("Resource not supported", E_NOTFOUND);
            // Every non-zero mode, read-write included, writes to a new empty side file. The
            // existing bytes cannot be read back through this stream, as they can from a real
            // read-write resource stream.
            WpdStream stream = new WpdStream(this, full, dwMode == 0 ? FileMode.Open : FileMode.Create);
            stream.Created = delegate { return pszObjectID; };
            ppStream = stream;
            pdwOptimalBufferSize = BufferSize;
        }

        public void CreateResource(IPortableDeviceValues pResourceAttributes, out IStream ppData, ref uint pdwOptimalWriteBufferSize, ref string ppszCookie)
        {
            throw new COMException("Resources cannot be created", E_NOTIMPL);
        }

        #endregion

        /// <summary>
        /// Data of an object: reads the file, or writes a side file that Commit puts in place.
        /// </summary>
        internal class WpdStream : IPortableDeviceDataStream
        {
            internal delegate string CreatedHandler();

            internal CreatedHandler Created;
            private readonly string m_path;
            private readonly string m_temp;
            private FileStream m_stream;
            private string m_objectID;

            internal WpdStream(WpdFolderDevice device, string path, FileMode mode)
            {
                m_path = path;
                if (mode == FileMode.Open)
                    m_stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                else
                {
                    m_temp = Path.Combine(Path.GetDirectoryName(path), ".wpd-" + Guid.NewGuid().ToString("N"));
                    m_stream = new FileStream(m_temp, FileMode.CreateNew, FileAccess.Write);
                }
            }

            public void RemoteRead(byte[] pv, uint cb, out uint pcbRead)
            {
                pcbRead = (uint)m_stream.Read(pv, 0, (int)Math.Min(cb, (uint)pv.Length));
            }

            public void RemoteWrite(byte[] pv, uint cb, ref uint pcbWritten)
            {
                m_stream.Write(pv, 0, (int)cb);
                pcbWritten = cb;
            }

            public void Commit(uint grfCommitFlags)
            {
                if (m_stream == null) return;
                m_stream.Close();
                m_stream = null;
                if (m_temp != null)
                {
                    if (File.Exists(m_path)) File.Delete(m_path);
                    File.Move(m_temp, m_path);
                }
                m_objectID = Created();
            }

            public void Revert()
            {
                if (m_stream == null) return;
                m_stream.Close();
                m_stream = null;
                if (m_temp != null) File.Delete(m_temp);
            }

            public int GetObjectID(out string szObjectID)
            {
                szObjectID = m_objectID;
                return m_objectID == null ? unchecked((int)0x8000FFFF) : 0;
            }

            public int Cancel()
            {
                Revert();
                return 0;
            }
        }
    }
}
