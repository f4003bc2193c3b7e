/*
 * Adapts one storage of a Windows Portable Device to the MobileDevice file-system interface. The
 * root path names the device and its storage. IsConnected turns that path into an open
 * PortableDevice by matching the first segment against the static device ID hash list and the
 * second against the storage names, then rewrites the root path as device name plus storage name.
 * Each file and directory override sends a path to the PortableDevice when one is open and
 * IsDevicePath accepts it, and otherwise falls back to the base class or System.IO. Clearing
 * RootPath, Dispose and the finalizer each close the device and unhook its DeviceChanged event.
 */
using System;
using System.IO;
using Sony.MediaSoftware.Kernel;
using MediaManager.WpdApi;
using System.Globalization;
using System.Runtime.InteropServices;

namespace MediaManager
{
    [Serializable]
    public class MobilePortableDevice : MobileDevice
    {
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(MobilePortableDevice));

        private string m_currentDeviceID = string.Empty;
        private string m_currentStorageName = string.Empty;
        /// <summary>
        /// Index into the device's storage arrays, chosen by IsConnected; FreeSpace reads capacity
        /// and free bytes at this index.
        /// </summary>
        private int m_currentStorageIdx = 0;
        /// <summary>
        /// Number of storages on the open device. Below 2, names omit the storage; from 2 up, they
        /// append it.
        /// </summary>
        private int m_storageCount = 0;

        /// <summary>
        /// Not serialized, so a deserialized instance starts without a device and IsConnected opens
        /// a new one from the root path.
        /// </summary>
        [NonSerialized]
        private PortableDevice m_portableDevice = null;

        /// <summary>
        /// Parses the hexadecimal USB vendor and product IDs out of a device interface path and
        /// returns true only when both parse. A null ID returns false without touching vid or pid.
        /// </summary>
        public static bool FindWPDDeviceUSB_VID_PID(string deviceID, ref int vid, ref int pid)
        {
            if (deviceID != null)
            {
                //\\?\USB#Vid_054c&Pid_02d9#0003#{6ac27878-a6fa-4155-ba85-f98f491d4f33}
                //\\?\USB#Vid_054c&Pid_02b2#0003#{6ac27878-a6fa-4155-ba85-f98f491d4f33}
                //\\?\USB#Vid_045e&Pid_0718#001C9762D5EA01#{
                string[] split = deviceID.Split(new char[] { '\\', '_', '&', '#' });
                // Splitting on backslash, underscore, ampersand and hash turns
                // \\?\USB#Vid_054c&Pid_02d9#... into "", "", "?", "USB", "Vid", "054c", "Pid",
                // "02d9", ..., so index 5 holds the vendor and index 7 the product. An ID with
                // fewer than eight parts makes this indexing throw.
                string vidStr = split[5];
                string pidStr = split[7];

                // For that example vid becomes 0x054c = 1356 and pid becomes 0x02d9 = 729.
                // TryParse writes 0 on failure, and the && skips the pid parse when the vid parse
                // fails.
                if (int.TryParse(vidStr, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out vid) &&
                    int.TryParse(pidStr, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out pid))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Returns true when the first segment of drivePath equals the ID hash of a listed device
        /// that passes the MainForm type check and opens. The probe device is closed afterwards
        /// whether or not a match was found.
        /// </summary>
        public static bool IsCompatibleDevicePath(string drivePath)
        {
            bool found = false;

            // Refreshing first keeps DeviceCount, DeviceIDs and DeviceIDHashs in step with what is
            // plugged in; the loop below indexes the three static arrays together.
            PortableDevice.RefreshPortableDeviceList(string.Empty);
            string[] drivePart = drivePath.Split(new char[] { '\\', '/' });

            PortableDevice pd = new PortableDevice();

            for (int i = 0; i < PortableDevice.DeviceCount; ++i)
            {
                string path = PortableDevice.DeviceIDs[i];
                if (MainForm.Current.IsCorrectTypeOfWPDDevice(path))
                {
                    //Compare the hash
                    if (PortableDevice.DeviceIDHashs[i].Equals(drivePart[0]) &&
                        pd.OpenPortableDevice(path, false))
                    {
                        found = true;
                        break;
                    }
                }
            }
            pd.ClosePortableDevice();

            return found;
        }

        public override string RootPath
        {
            get
            {
                return this.m_rootPath;
            }
            // m_rootPath is assigned before IsConnected is read, so a non-empty value makes
            // IsConnected try to open the device from it. An empty value closes the device only
            // while a ready device is open. Otherwise the else branch runs, which still raises the
            // change event but leaves m_lastRootPath alone.
            set
            {
                this.m_rootPath = value;

                if (this.IsConnected && string.IsNullOrEmpty(this.m_rootPath))
                {
                    //disconnected
                    this.m_deviceIsConnected = false;
                    if (this.m_portableDevice != null)
                    {
                        this.m_portableDevice.ClosePortableDevice();
                        this.m_portableDevice.DeviceChanged -= portableDevice_DeviceChanged;
                        this.m_portableDevice = null;
                    }
                }
                else
                {
                    // This setter copies only non-empty values into m_lastRootPath, so it keeps
                    // the last real root after a disconnect.
                    if (!string.IsNullOrEmpty(this.m_rootPath))
                    {
                        this.m_lastRootPath = this.m_rootPath;
                    }
                    //Device Layout and Cluster Size
                    m_clusterSize = 4096;
                    // Raised for every assignment that doesn't disconnect, including the reconnect
                    // in ChangeFriendlyName.
                    this.OnMobileDeviceChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Forwards the wrapper's DeviceChanged through this object's own change event. It is
        /// attached in IsConnected and detached wherever the device is closed.
        /// </summary>
        private void portableDevice_DeviceChanged(object sender, EventArgs e)
        {
            this.OnMobileDeviceChanged(e);
        }

        public PortableDevice WPDevice
        {
            get
            {
                return this.m_portableDevice;
            }
        }

        public override bool SupportsWMDRM()
        {
            // Dereferences the wrapper directly, so it needs an open device; while disconnected,
            // WPDevice is null.
            return this.WPDevice.WMDRMEnabled;
        }

        /// <summary>
        /// Only updated during IsConnected
        /// </summary>    
        public string CurrentDeviceID
        {
            get
            {
                return this.m_currentDeviceID;
            }
        }

        public override string FriendlyName
        {
            get
            {
                // A single-storage device shows just its name; with two or more storages, the
                // storage name goes on a second line.
                if (this.m_storageCount < 2)
                {
                    return this.m_deviceName;
                }
                return this.m_deviceName + Environment.NewLine + this.m_currentStorageName;
            }
        }

        public override string VolumeName
        {
            get
            {
                // Computed on first read and then cached, so a device "Player" with several
                // storages might give "Player-Internal". Later storage changes are not picked up
                // unless the setter clears the value.
                if (string.IsNullOrEmpty(this.m_volumeName))
                {
                    if (this.m_storageCount < 2)
                    {
                        this.m_volumeName = this.m_deviceName;
                    }
                    else
                    {
                        this.m_volumeName = this.m_deviceName + "-" + this.m_currentStorageName;
                    }
                }
                return this.m_volumeName;
            }
            set
            {
                this.m_volumeName = value;
            }
        }

        /// <summary>
        /// Renames the device and moves its shadow folder and root path to match. Returns an empty
        /// string on success or when nothing needs changing, a localized prompt when the device
        /// refuses the name, and the exception message for any other failure.
        /// </summary>
        public override string ChangeFriendlyName(string newName)
        {
            // Read before any check, so m_portableDevice must be non-null here. The untrimmed old
            // name is used later to rewrite the root path.
            string oldName = m_portableDevice.DeviceName;
            newName = newName.Trim();
            string err = string.Empty;

            // The rename runs only for a non-blank name on a connected device whose current name
            // differs ignoring case, so a change of letter case alone is skipped.
            try
            {
                //We can only rename the device itself not each partition
                if (!string.IsNullOrEmpty(newName) &&
                    !string.IsNullOrEmpty(this.RootPath) &&
                    this.IsConnected &&
                    !this.m_portableDevice.DeviceName.Equals(newName, StringComparison.OrdinalIgnoreCase))
                {
                    string oldShadowPath = this.ShadowPath;

                    try
                    {
                        this.m_portableDevice.DeviceName = newName;
                        // Re-reads the name from the device instead of keeping newName, so
                        // m_deviceName holds whatever the device reports back.
                        this.m_deviceName = this.m_portableDevice.DeviceName;
                        AppState.State.DeviceFriendlyName = this.m_deviceName;
                    }
                    catch
                    {
                        return GUI.ResourceMgr.Main.Localized("PleaseEnterAValidVolumeLabel");
                    }

                    //Make sure new shadow directory exists
                    this.ShadowPath = FileSystemUtils.ValidateFilePath(Path.Combine(ShadowRoot, this.UniqueID));

                    // ShadowPath has just been rebuilt from ShadowRoot and UniqueID, and it is
                    // created if absent before the old folder's contents are moved into it.
                    if (!Directory.Exists(this.ShadowPath))
                    {
                        Directory.CreateDirectory(this.ShadowPath);
                    }

                    // Copy-then-delete happens only when the old folder exists and the path
                    // actually changed. UniqueID is cached, so the two paths can be equal, and
                    // then the move is skipped.
                    if (Directory.Exists(oldShadowPath) &&
                        !oldShadowPath.Equals(this.ShadowPath, StringComparison.OrdinalIgnoreCase))
                    {
                        //Copy the old
                        FileSystemUtils.CopyEntireDirectory(oldShadowPath, this.ShadowPath, true);
                        FileSystemUtils.DeleteDirectoryAndContents(oldShadowPath);
                    }

                    string oldRoot = this.RootPath;

                    // Clearing first runs the setter's disconnect branch and drops the wrapper.
                    // The second assignment then reopens through IsConnected with the device name
                    // replaced, so Old\Storage becomes New\Storage.
                    this.RootPath = string.Empty; //force reset
                    this.RootPath = oldRoot.Replace(oldName, newName);
                }
            }
            catch (Exception exc)
            {
                m_log.Warn(exc.Message);
                err = exc.Message;
            }
            return err;
        }

        public override string UniqueID
        {
            get
            {
                // Cached in m_ID after the first successful lookup. The open device's ID is
                // searched for in the static DeviceIDs list, and the hash at the same index is
                // joined with the storage name, so hash H and storage S0 give H-S0. If no entry
                // matches, m_ID stays empty and the search repeats on the next read.
                if (string.IsNullOrEmpty(m_ID))
                {
                    for (int i = 0; i < PortableDevice.DeviceIDs.Length; ++i)
                    {
                        if (PortableDevice.DeviceIDs[i].Equals(this.m_portableDevice.DeviceID))
                        {
                            //Format: DeviceID-S0 Unique from other plugged in devices
                            m_ID = PortableDevice.DeviceIDHashs[i] + "-" + this.m_currentStorageName;
                            break;
                        }
                    }
                }
                return m_ID;
            }
        }

        public override long FreeSpace
        {
            get
            {
                // Reports zero when disconnected or when the device lists no storage.
                if (!this.IsConnected || this.m_portableDevice.StorageCount < 1)
                {
                    return 0;
                }

                this.m_totalSpace = this.m_portableDevice.StorageCapacityInBytes[this.m_currentStorageIdx];
                long free = this.m_portableDevice.GetStorageFreeInBytes(this.m_currentStorageIdx);

                long totReserved = 0;

                if (this.m_totalSpace > 0)
                {
                    // Space the device reports beyond TotalSpace counts as reserved and is taken
                    // off the free figure. For example, capacity 8000, TotalSpace 7500 and free
                    // 2000 give 2000 - 500 = 1500. A capacity of 0 reserves nothing.
                    totReserved = this.m_totalSpace - this.TotalSpace;
                }

                return free - totReserved;
            }
        }

        /// <summary>
        /// The current device/storage being used
        /// </summary>
        public override bool IsConnected
        {
            // Validates the connection and reconnects when needed, under a lock on this instance.
            // With no open device or a stale connection and a non-empty root path, it creates the
            // wrapper and asks RefreshPortableDeviceList for the current device ID's index. An
            // index of -1 means a full search by the root path's hash and storage name, while a
            // device that is found but not ready is simply reopened.
            get
            {
                lock (this)
                {
                    if (!this.m_deviceIsConnected || this.m_portableDevice == null)
                    {
                        //try and validate..
                        if (!string.IsNullOrEmpty(this.m_rootPath))
                        {
                            if (this.m_portableDevice == null)
                            {
                                this.m_portableDevice = new PortableDevice();
                                this.m_portableDevice.DeviceChanged += portableDevice_DeviceChanged;
                            }
                            // CurrentDeviceID is empty until a search below has matched a device.
                            int index = PortableDevice.RefreshPortableDeviceList(this.CurrentDeviceID);

                            if (index == -1)
                            {
                                string[] drivePart = this.m_rootPath.Split(new char[] { '\\', '/' });

                                // A device matches when its ID hash equals the first root-path
                                // segment and a probe open with false succeeds. It is then opened
                                // again with true, and that second result decides the connection.
                                for (int i = 0; i < PortableDevice.DeviceCount; ++i)
                                {
                                    //Compare the hash
                                    if (PortableDevice.DeviceIDHashs[i].Equals(drivePart[0]) &&
                                        this.m_portableDevice.OpenPortableDevice(PortableDevice.DeviceIDs[i], false))
                                    {
                                        this.m_currentDeviceID = PortableDevice.DeviceIDs[i];
                                        this.m_deviceIsConnected = this.m_portableDevice.OpenPortableDevice(this.CurrentDeviceID, true);
                                        this.m_deviceName = this.m_portableDevice.DeviceName;
                                        AppState.State.DeviceFriendlyName = this.m_deviceName;
                                        break;
                                    }
                                }

                                // No device matched or opened, so the wrapper is released and the
                                // caller gets false before any storage or path state changes.
                                if (!this.m_deviceIsConnected)
                                {
                                    //Restore to non-connected state
                                    if (this.m_portableDevice != null)
                                    {
                                        this.m_portableDevice.ClosePortableDevice();
                                        this.m_portableDevice.DeviceChanged -= portableDevice_DeviceChanged;
                                        this.m_portableDevice = null;
                                    }
                                    return false;
                                }

                                this.m_storageCount = this.m_portableDevice.StorageCount;

                                // With fewer than two storages index 0 is used, and a device with
                                // no storage gets an empty storage name.
                                if (this.m_storageCount < 2)
                                {
                                    this.m_currentStorageIdx = 0;
                                    this.m_currentStorageName = (this.m_storageCount > 0) ? this.m_portableDevice.StorageName[0] : string.Empty;
                                }
                                else
                                {
                                    // With several storages, the second root-path segment picks
                                    // one by exact, case-sensitive name. If none matches, the
                                    // previous index and name are kept.
                                    for (int i = 0; i < this.m_portableDevice.StorageCount; ++i)
                                    {
                                        if (this.m_portableDevice.StorageName[i].Equals(drivePart[1]))
                                        {
                                            this.m_currentStorageIdx = i;
                                            this.m_currentStorageName = drivePart[1];
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (!this.m_portableDevice.IsDeviceReady())
                            {
                                this.m_deviceIsConnected = this.m_portableDevice.OpenPortableDevice(this.CurrentDeviceID, true);
                                this.m_deviceName = this.m_portableDevice.DeviceName;
                                AppState.State.DeviceFriendlyName = this.m_deviceName;
                            }

                            //Updated the actual path
                            this.m_rootPath = Path.Combine(this.m_portableDevice.DeviceName, this.m_currentStorageName);
                        }
                    }

                    // Even a connection made above is rechecked here, so the flag always ends up
                    // equal to IsDeviceReady, or false when there is no wrapper.
                    if (this.m_portableDevice != null)
                    {
                        this.m_deviceIsConnected = this.m_portableDevice.IsDeviceReady();
                    }
                    else
                    {
                        this.m_deviceIsConnected = false;
                    }
                }
                return this.m_deviceIsConnected;
            }
        }

        public override bool FileExists(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }
            // Null or empty paths were already rejected. Device paths ask the wrapper, and
            // anything else goes to File.Exists rather than the base class.
            if (this.m_portableDevice != null && this.IsDevicePath(filePath))
            {
                return this.m_portableDevice.DoesFileExist(filePath);
            }
            return File.Exists(filePath);
        }

        /// <summary>
        /// Chooses a direction by which side is a device path, testing the source first. Device to
        /// local copies the object found at the source path; local to device copies into the folder
        /// object, creating the folder first; neither uses the base copy. Returns false when the
        /// source object or destination folder object can't be found.
        /// </summary>
        public override bool FileCopy(string srcFilePath, string dstFilePath)
        {
            bool rv = false;

            if (this.m_portableDevice != null && this.IsDevicePath(srcFilePath))
            {
                string srcFileId = this.m_portableDevice.FindObjectByPath(srcFilePath);

                if (!string.IsNullOrEmpty(srcFileId))
                {
                    rv = this.m_portableDevice.CopyDeviceContentToFile(srcFileId, dstFilePath);
                }
            }
            else if (this.m_portableDevice != null && this.IsDevicePath(dstFilePath))
            {
                string dstFolder = Path.GetDirectoryName(dstFilePath);

                // The folder is created first because the copy targets a folder object ID, which
                // FindObjectByPath can return only once the folder exists.
                if (!this.DirectoryExists(dstFolder))
                {
                    this.DirectoryCreateDirectory(dstFolder);
                }

                string dstFolderId = this.m_portableDevice.FindObjectByPath(dstFolder);
                if (!string.IsNullOrEmpty(dstFolderId))
                {
                    rv = this.m_portableDevice.CopyContentFileToDevice(dstFolderId, Guid.Empty, srcFilePath);
                }
            }
            else
            {
                rv = base.FileCopy(srcFilePath, dstFilePath);
            }
            return rv;
        }

        /// <summary>
        /// Device files are deleted by object ID without recursion, and other paths go straight to
        /// File.Delete.
        /// </summary>
        public override void FileDelete(string filePath)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(filePath))
            {
                string fileId = this.m_portableDevice.FindObjectByPath(filePath);

                this.m_portableDevice.DeleteObject(fileId, DELETE_OBJECT_OPTIONS.PORTABLE_DEVICE_DELETE_NO_RECURSION);
            }
            else
            {
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// Like the overrides that follow, this sends a device path to the wrapper only while one
        /// is open, so with no device even device paths reach the base implementation.
        /// </summary>
        public override long GetFileLength(string filePath)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(filePath))
            {
                return this.m_portableDevice.GetFileLength(filePath);
            }
            return base.GetFileLength(filePath);
        }

        public override DateTime GetFileCreationTime(string filePath)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(filePath))
            {
                return this.m_portableDevice.GetCreationTime(filePath);
            }
            return base.GetFileCreationTime(filePath);
        }

        public override DateTime GetFileLastWriteTime(string filePath)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(filePath))
            {
                return this.m_portableDevice.GetLastWriteTime(filePath);
            }
            return base.GetFileLastWriteTime(filePath);
        }

        public override DateTime GetDirectoryCreationTime(string folderPath)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(folderPath))
            {
                return this.m_portableDevice.GetCreationTime(folderPath);
            }
            return base.GetDirectoryCreationTime(folderPath);
        }

        public override DateTime GetDirectoryLastWriteTime(string folderPath)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(folderPath))
            {
                return this.m_portableDevice.GetLastWriteTime(folderPath);
            }
            return base.GetDirectoryLastWriteTime(folderPath);
        }

        public override void SetFileCreationTime(string filePath, DateTime dateTime)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(filePath))
            {
                this.m_portableDevice.SetCreationTime(filePath, dateTime);
            }
            else
            {
                base.SetFileCreationTime(filePath, dateTime);
            }
        }

        public override void SetFileLastWriteTime(string filePath, DateTime dateTime)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(filePath))
            {
                this.m_portableDevice.SetLastWriteTime(filePath, dateTime);
            }
            else
            {
                base.SetFileLastWriteTime(filePath, dateTime);
            }
        }

        public override void SetDirectoryLastWriteTime(string folderPath, DateTime dateTime)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(folderPath))
            {
                this.m_portableDevice.SetLastWriteTime(folderPath, dateTime);
            }
            else
            {
                base.SetDirectoryLastWriteTime(folderPath, dateTime);
            }
        }

        public override void SetDirectoryCreationTime(string folderPath, DateTime dateTime)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(folderPath))
            {
                m_portableDevice.SetCreationTime(folderPath, dateTime);
            }
            else
            {
                base.SetDirectoryCreationTime(folderPath, dateTime);
            }
        }

        public override string[] DirectoryGetFiles(string folderPath)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(folderPath))
            {
                return this.m_portableDevice.GetFiles(folderPath);
            }
            return base.DirectoryGetFiles(folderPath);
        }

        public override string[] DirectoryGetFiles(string folderPath, string searchPattern)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(folderPath))
            {
                return this.m_portableDevice.GetFiles(folderPath, searchPattern);
            }
            return base.DirectoryGetFiles(folderPath, searchPattern);
        }

        public override string[] DirectoryGetFiles(string folderPath, string searchPattern, SearchOption searchOption)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(folderPath))
            {
                // SearchOption is reduced to a recursion flag: AllDirectories gives true and
                // TopDirectoryOnly gives false.
                return this.m_portableDevice.GetFiles(folderPath, searchPattern, (searchOption == SearchOption.AllDirectories));
            }
            return base.DirectoryGetFiles(folderPath, searchPattern, searchOption);
        }

        public override string[] DirectoryGetDirectories(string folderPath)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(folderPath))
            {
                return this.m_portableDevice.GetFolders(folderPath);
            }
            return base.DirectoryGetDirectories(folderPath);
        }

        public override string[] DirectoryGetDirectories(string folderPath, string searchPattern)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(folderPath))
            {
                return this.m_portableDevice.GetFolders(folderPath, searchPattern);
            }
            return base.DirectoryGetDirectories(folderPath, searchPattern);
        }

        public override string[] DirectoryGetDirectories(string folderPath, string searchPattern, SearchOption searchOption)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(folderPath))
            {
                return this.m_portableDevice.GetFolders(folderPath, searchPattern, (searchOption == SearchOption.AllDirectories));
            }
            return base.DirectoryGetDirectories(folderPath, searchPattern, searchOption);
        }


        public override bool DirectoryExists(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                return false;
            }
            if (this.m_portableDevice != null && this.IsDevicePath(folderPath))
            {
                return this.m_portableDevice.DirectoryExists(folderPath);
            }
            return base.DirectoryExists(folderPath);
        }

        public override bool DirectoryCreateDirectory(string folderPath)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(folderPath))
            {
                // Success means the wrapper returned a non-empty object ID for the new folder.
                return !string.IsNullOrEmpty(this.m_portableDevice.CreateDirectory(folderPath));
            }
            return base.DirectoryCreateDirectory(folderPath);
        }

        public override void DirectoryDelete(string folderPath, bool recurse)
        {
            if (this.m_portableDevice != null && this.IsDevicePath(folderPath))
            {
                // The recurse flag chooses between the wrapper's recursive and non-recursive
                // delete options.
                this.m_portableDevice.DeleteObject(this.m_portableDevice.FindObjectByPath(folderPath), recurse ? DELETE_OBJECT_OPTIONS.PORTABLE_DEVICE_DELETE_WITH_RECURSION : DELETE_OBJECT_OPTIONS.PORTABLE_DEVICE_DELETE_NO_RECURSION);
            }
            else
            {
                base.DirectoryDelete(folderPath, recurse);
            }
        }

        /// <summary>
        /// Marks the instance disconnected, closes and unhooks the device, and suppresses the
        /// finalizer. Any exception is swallowed, so a failing close doesn't propagate, including
        /// when called from the finalizer.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.m_deviceIsConnected = false;
                if (this.m_portableDevice != null)
                {
                    this.m_portableDevice.ClosePortableDevice();
                    this.m_portableDevice.DeviceChanged -= portableDevice_DeviceChanged;
                    this.m_portableDevice = null;
                }
                GC.SuppressFinalize(this);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs only if Dispose was never called, since Dispose suppresses finalization.
        /// </summary>
        ~MobilePortableDevice()
        {
            Dispose();
        }
    }
}
