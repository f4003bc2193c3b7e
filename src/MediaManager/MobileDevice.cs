/*
 * Represents a removable drive, or one storage on a portable device, that media is synced to, and
 * pairs it with a local shadow folder that mirrors its contents. Static helpers list candidate
 * drives and WPD storages and give each one a path, a friendly name, a unique ID and a capacity.
 * CreateMobileDevice turns an accepted path into an instance with RootPath and ShadowPath set. A
 * WPD storage path has the form hash\storage: CreateDevicePathList builds it, and the naming and
 * capacity helpers split it apart again. The instance file operations are virtual wrappers over
 * System.IO, and the state can be saved and reloaded as binary or XML.
 */
#region Using directives
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using log4net;
using MediaManager.GUI;
using MediaManager.WpdApi;
using Sony.MediaSoftware;
using Sony.MediaSoftware.Audio;
using Sony.MediaSoftware.Kernel;
using Perst;
#endregion

namespace MediaManager
{
    #region MobileDevice
    /// <summary>
    /// Marked serializable so SaveBinary and LoadBinary can write every field except those flagged
    /// NonSerialized. The connection flag and the event subscribers therefore start empty after a
    /// load.
    /// </summary>
    [Serializable]
    public class MobileDevice : IDisposable
    {
        #region Data members
        private static readonly ILog m_log = LogManager.GetLogger(typeof(MobileDevice));
        /// <summary>
        /// Name of the binary state file, taken from the resource table rather than fixed in code.
        /// </summary>
        public static readonly string SaveStateNameBinary = ResourceMgr.String("SyncState.bin");
        protected string m_deviceName;
        protected string m_rootPath = string.Empty;
        protected string m_lastRootPath = string.Empty;
        protected string m_volumeName = string.Empty;
        protected string m_ID = string.Empty;
        protected string m_shadowPath = string.Empty;
        /// <summary>
        /// Cluster size used when sizes are rounded to blocks. It stays 512 until the RootPath
        /// setter or FreeSpace reads the real value from the drive.
        /// </summary>
        protected long m_clusterSize = 512;
        /// <summary>
        /// Files waiting to be synced to this device. The collection is serialized with the device,
        /// so it survives a save and reload.
        /// </summary>
        protected MediaFileCollection m_mediaFileSyncQueue = new MediaFileCollection();
        #endregion

        #region Event handlers

        #region Compared event handling
        /// <summary>
        /// Cached connection state. It is not serialized, so a reloaded device recomputes it
        /// through IsConnected or the RootPath setter.
        /// </summary>
        [NonSerialized] protected bool m_deviceIsConnected;

        /// <summary>
        /// Backing delegate for MobileDeviceChanged. It is NonSerialized because subscribers must
        /// not be written out with the device state.
        /// </summary>
        [NonSerialized] private EventHandler m_mobileDeviceChanged;
        public event EventHandler MobileDeviceChanged
        {
            // The Synchronized attribute makes add and remove take a lock on the instance, so
            // concurrent subscribe and unsubscribe calls cannot lose a handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_mobileDeviceChanged += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_mobileDeviceChanged -= value; }
        }

        /// <summary>
        /// Raises the <see cref="MobileDeviceChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        public virtual void OnMobileDeviceChanged(EventArgs e)
        {
            // With no subscribers the delegate is null, so the event is raised only when someone
            // is listening.
            if (m_mobileDeviceChanged != null)
            {
                m_mobileDeviceChanged(this, e);
            }
        }
        #endregion
        #endregion
        #region Static methods
        /// <summary>
        /// Looks up the USB vendor and product IDs behind a drive letter by walking three registry
        /// areas. The decoded MountedDevices entry is matched to a USBSTOR instance through its
        /// ParentIdPrefix. That instance, or the raw entry, is then matched to a USB instance whose
        /// first HardwareID holds the IDs. Returns true only when both IDs parse as hex; vid and
        /// pid are set only on success.
        /// </summary>
        public static bool FindDeviceUSB_VID_PID(string driveLetter, ref int vid, ref int pid)
        {
            string driveSerialNumber = null;
            string dosDevice = null;
            try
            {
                Microsoft.Win32.RegistryKey mounteddevices = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\MountedDevices");
                if (mounteddevices != null)
                {
                    UnicodeEncoding unicode = new UnicodeEncoding();
                    // Only the first two characters of the argument are used, so "E:\" becomes the
                    // value name \DosDevices\E:.
                    byte[] driveLetterData = (byte[])mounteddevices.GetValue("\\DosDevices\\" + driveLetter.Substring(0, 2));
                    if (driveLetterData != null)
                    {
                        dosDevice = unicode.GetString(driveLetterData);
                        // The value is decoded as UTF-16, and the third '#'-separated field is
                        // kept as the device instance text matched below.
                        dosDevice = dosDevice.Split(new char[] { '#' })[2];
                    }
                }
            }
            catch (Exception ex) { m_log.Warn(ex.Message); }
            // driveSerialNumber is still null here, so this test fails exactly when no
            // MountedDevices entry was decoded.
            if (driveSerialNumber == null && dosDevice == null)
                return false;


            string hardwareID = null;
            Microsoft.Win32.RegistryKey USBSTOR_VidPidPid = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USBSTOR");
            if (USBSTOR_VidPidPid != null)
            {
                foreach (string USB_VidPid_Pid in USBSTOR_VidPidPid.GetSubKeyNames())
                {
                    Microsoft.Win32.RegistryKey key1 = USBSTOR_VidPidPid.OpenSubKey(USB_VidPid_Pid);
                    foreach (string sub_USBSTOR_device in key1.GetSubKeyNames())
                    {
                        Microsoft.Win32.RegistryKey key2 = key1.OpenSubKey(sub_USBSTOR_device);
                        // The default "XXX" stands in when an instance has no ParentIdPrefix, so
                        // that instance is compared against a fixed text instead of null.
                        string parentIDPrefix = (string)key2.GetValue("ParentIdPrefix", "XXX");
                        if (dosDevice.StartsWith(parentIDPrefix))
                        {
                            driveSerialNumber = sub_USBSTOR_device;
                            break;
                        }
                    }
                    if (driveSerialNumber != null)
                        break;
                }
            }
            // When no USBSTOR instance matched, the decoded MountedDevices field itself is used as
            // the key for the USB search.
            if (driveSerialNumber == null)
                driveSerialNumber = dosDevice;
            {
                Microsoft.Win32.RegistryKey USB_VidPid = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB");
                if (USB_VidPid != null)
                {
                    foreach (string USB_VidPid_Pid in USB_VidPid.GetSubKeyNames())
                    {
                        Microsoft.Win32.RegistryKey key1 = USB_VidPid.OpenSubKey(USB_VidPid_Pid);
                        foreach (string sub_USB_device in key1.GetSubKeyNames())
                        {
                            Microsoft.Win32.RegistryKey key2 = key1.OpenSubKey(sub_USB_device);
                            // An instance matches if the serial starts with its key name, or if
                            // its ParentIdPrefix equals the serial. Either way the first
                            // HardwareID string is taken and both loops stop.
                            if (driveSerialNumber.StartsWith(sub_USB_device))
                            {
                                hardwareID = ((string[])key2.GetValue("HardwareID"))[0];
                                break;
                            }
                            string parentIDPrefix = (string)key2.GetValue("ParentIdPrefix", string.Empty);
                            if (parentIDPrefix.Equals(driveSerialNumber))
                            {
                                hardwareID = ((string[])key2.GetValue("HardwareID"))[0];
                                break;
                            }
                        }
                        if (hardwareID != null)
                            break;
                    }

                    try
                    {
                        if (hardwareID != null)
                        {
                            // Example: "USB\VID_1234&PID_5678" splits on backslash, underscore and
                            // ampersand into USB, VID, 1234, PID, 5678. Fields 2 and 4 then parse
                            // as hex to vid 4660 and pid 22136.
                            string[] usbInfo = hardwareID.Split(new char[] { '\\', '_', '&' });
                            string usbVID = usbInfo[2];
                            string usbPID = usbInfo[4];

                            if (int.TryParse(usbVID, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out vid))
                            {
                                if (int.TryParse(usbPID, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out pid))
                                    return true;
                            }
                        }
                    }
                    catch(Exception ex) { m_log.Warn(ex.Message); }
                }
                return false;
            }
        }
        /// <summary>
        /// Builds the display name for a path from CreateDevicePathList. On a removable drive it
        /// combines the volume label and the path. On a drive of another type it takes the last
        /// path element. For a WPD hash\storage path it uses the device name, with the storage name
        /// added when the device has more than one storage. An empty string means nothing matched.
        /// </summary>
        public static string GetFriendlyNameOfDevice(string deviceDrivePath)
        {
            if (string.IsNullOrEmpty(deviceDrivePath))
            {
                return string.Empty;
            }

            string rootPath = FileSystemUtils.GetVolumePathName(deviceDrivePath);
            string friendlyName = string.Empty;

            if (Directory.Exists(rootPath))
            {
                if (Win32CD.GetDriveType(rootPath) == Win32CD.DriveTypes.DRIVE_REMOVABLE)
                {
                    // Get drive's label etc
                    string deviceVolumeName = MobileDevice.GetVolumeNameOfDrive(deviceDrivePath);
                    // An unlabeled drive that has the signature folder gets the configured device
                    // friendly name instead of an empty label.
                    if (string.IsNullOrEmpty(deviceVolumeName) && Directory.Exists(Path.Combine(deviceDrivePath, AppState.State.SignatureFolder)))
                    {
                        deviceVolumeName = AppState.State.DeviceFriendlyName;
                    }

                    return CreateFriendlyNameFromVolumeAndPath(deviceVolumeName, deviceDrivePath);
                }
                else
                    return Path.GetFileName(deviceDrivePath);
            }
            else
            {
                // A path whose volume root does not exist is treated as a WPD hash\storage path,
                // and its first section is matched against the known device ID hashes.
                if (PortableDevice.DeviceCount > 0)
                {
                    string[] sections = deviceDrivePath.Split(new char[] { '\\', '/' });

                    for (int index = 0; index < PortableDevice.DeviceCount; index++)
                    {
                        if (sections[0].Equals(PortableDevice.DeviceIDHashs[index]))
                        {
                            PortableDevice wpDevice = new PortableDevice();
                            wpDevice.OpenPortableDevice(PortableDevice.DeviceIDs[index], false);

                            if (wpDevice.StorageCount == 1)
                            {
                                friendlyName = wpDevice.DeviceName;
                            }
                            else
                            {
                                // The suffix is the storage section of the path, which matches the
                                // "name-storage" form CreateDevicePathList produces.
                                friendlyName = wpDevice.DeviceName + "-" + sections[1];
                            }

                            wpDevice.ClosePortableDevice();
                            return friendlyName;
                        }
                    }
                }
            }

            return friendlyName;
        }
        /// <summary>
        /// Produces the key that names the device's shadow folder. For a removable drive it is the
        /// volume label, or the configured friendly name when the label is empty and the signature
        /// folder exists. For a WPD path it is hash-storage. An empty label with no signature
        /// folder yields an empty ID.
        /// </summary>
        public static string GetUniqueIDOfDevice(string deviceDrivePath)
        {
            if (string.IsNullOrEmpty(deviceDrivePath))
            {
                return string.Empty;
            }

            string rootPath = FileSystemUtils.GetVolumePathName(deviceDrivePath);

            if (Directory.Exists(rootPath))
            {
                if (Win32CD.GetDriveType(rootPath) == Win32CD.DriveTypes.DRIVE_REMOVABLE)
                {
                    // Get drive's label etc
                    string uniqueID = GetVolumeNameOfDrive(deviceDrivePath);
                    if (string.IsNullOrEmpty(uniqueID) && Directory.Exists(Path.Combine(deviceDrivePath, AppState.State.SignatureFolder)))
                    {
                        uniqueID = AppState.State.DeviceFriendlyName;
                    }

                    return uniqueID;
                }
                else
                    return Path.GetFileName(deviceDrivePath);
            }
            else
            {
                // convert to <device id hash>-<storage name>
                string[] sections = deviceDrivePath.Split(new char[] { '\\', '/' });

                // Example: "abc\Internal" splits on both kinds of separator and becomes
                // "abc-Internal".
                string uniqueID = sections[0] + "-" + sections[1];
                return uniqueID;
            }
        }
        /// <summary>
        /// Returns total bytes for the volume or WPD storage at the path, or 0 when the path is
        /// empty, the drive is not removable, no device matches, or the disk query throws.
        /// </summary>
        public static long GetStorageCapacityInBytes(string deviceDrivePath)
        {
            long totalBytes = 0;

            if (string.IsNullOrEmpty(deviceDrivePath))
            {
                return 0;
            }

            string rootPath = FileSystemUtils.GetVolumePathName(deviceDrivePath);
            if (Directory.Exists(rootPath))
            {
                if (Win32CD.GetDriveType(rootPath) == Win32CD.DriveTypes.DRIVE_REMOVABLE)
                {
                    ulong freeBytesAvailableToCaller;
                    ulong totalNumberOfBytes;
                    ulong totalNumberOfFreeBytes;

                    try
                    {
                        FileSystemUtils.GetDiskFreeSpaceEx(rootPath, out freeBytesAvailableToCaller, out totalNumberOfBytes, out totalNumberOfFreeBytes);
                        totalBytes = (long)totalNumberOfBytes;
                    }
                    catch (Exception ex) { m_log.Warn(ex.Message); }
                }
            }
            else if (PortableDevice.DeviceCount > 0)
            {
                string[] sections = deviceDrivePath.Split(new char[] { '\\', '/' });

                for (int deviceNum = 0; deviceNum < PortableDevice.DeviceCount; deviceNum++)
                {
                    if (sections[0].Equals(PortableDevice.DeviceIDHashs[deviceNum]))
                    {
                        PortableDevice wpDevice = new PortableDevice();
                        wpDevice.OpenPortableDevice(PortableDevice.DeviceIDs[deviceNum], false);

                        // open specific storage
                        for (int storageNum = 0; storageNum < wpDevice.StorageCount; storageNum++)
                        {
                            // A device with a single storage uses that storage whatever name the
                            // path carries. Otherwise the storage name must equal the second path
                            // section.
                            if (wpDevice.StorageCount == 1 || sections[1].Equals(wpDevice.StorageName[storageNum]))
                            {
                                totalBytes = (long)wpDevice.StorageCapacityInBytes[storageNum];
                                break;
                            }
                        }

                        wpDevice.ClosePortableDevice();
                    }
                }
            }
            return totalBytes;
        }
        /// <summary>
        /// Reads the label through the volume information call. The buffers hold 256 characters,
        /// but 255 is passed as their size. A path that does not exist gives an empty string, with
        /// no call made.
        /// </summary>
        public static string GetVolumeNameOfDrive(string drivePathRoot)
        {
            string volName = string.Empty;
            if (Directory.Exists(drivePathRoot))
            {
                StringBuilder volumeLabel = new StringBuilder(256);
                StringBuilder fileSystemNameBuffer = new StringBuilder(256);
                uint volumeSerialNumber, maximumComponentLength, fileSystemFlags;
                FileSystemUtils.GetVolumeInformation(drivePathRoot, volumeLabel, 255, out volumeSerialNumber,
                    out maximumComponentLength, out fileSystemFlags, fileSystemNameBuffer, 255);
                volName = volumeLabel.ToString();
            }
            return volName;
        }
        /// <summary>
        /// Recursively sums file sizes, each rounded up to whole blocks with one extra block added
        /// whenever the size is an exact multiple. With blocksize 512, a length of 1000 gives 1024,
        /// 1024 gives 1536, and 0 gives 512. A file that fails, including on a blocksize of 0, is
        /// logged and left out of the total.
        /// </summary>
        public static long TotalSizeOfAllFilesInFolder(string folderPath, long blocksize)
        {
            if (string.IsNullOrEmpty(folderPath) || !Directory.Exists(folderPath))
                return 0;

            string[] filesInFolder = Directory.GetFiles(folderPath);
            string[] dirsInFolder = Directory.GetDirectories(folderPath);

            long totalSize = 0;
            long okayLength;
            FileInfo fileInfo;
            foreach (string file in filesInFolder)
            {
                try
                {
                    fileInfo = new FileInfo(file);
                    okayLength = ((fileInfo.Length / blocksize) + 1) * blocksize;

                    totalSize += okayLength;
                }
                catch (Exception ex) { m_log.Error(ex.Message); }
            }
            foreach (string dir in dirsInFolder)
            {
                totalSize += TotalSizeOfAllFilesInFolder(dir, blocksize);
            }

            return totalSize;
        }
        /// <summary>
        /// Same rounding as TotalSizeOfAllFilesInFolder, but it goes through the virtual directory
        /// and length methods, so a subclass's own storage access is used.
        /// </summary>
        public long TotalSizeOfAllFilesInFolderOnDevice(string folderPath, long blocksize)
        {
            if (string.IsNullOrEmpty(folderPath) || !DirectoryExists(folderPath))
                return 0;

            string[] filesInFolder = DirectoryGetFiles(folderPath);
            string[] dirsInFolder = DirectoryGetDirectories(folderPath);

            long totalSize = 0;
            long okayLength;
            foreach (string file in filesInFolder)
            {
                try
                {
                    okayLength = (GetFileLength(file) / blocksize + 1) * blocksize;
                    totalSize += okayLength;

                }
                catch (Exception ex) { m_log.Error(ex.Message); }
            }
            foreach (string dir in dirsInFolder)
            {
                totalSize += TotalSizeOfAllFilesInFolderOnDevice(dir, blocksize);
            }

            return totalSize;
        }
        /// <summary>
        /// Accepts only removable drives. A drive with either signature folder is accepted unless
        /// the main form reports it as the wrong device type. The memory stick signature file alone
        /// is enough only when onlyDrivesWithSignatureFolder is false.
        /// </summary>
        public static bool IsCompatibleDevicePath(string drivePath, bool onlyDrivesWithSignatureFolder)
        {
            if (Win32CD.DriveTypes.DRIVE_REMOVABLE != Win32CD.GetDriveType(drivePath))
            {
                return false;
            }
            bool signatureFolder = Directory.Exists(Path.Combine(drivePath, AppState.State.SignatureFolder)) || Directory.Exists(Path.Combine(drivePath, AppState.State.SignatureFolderAlt));
            if (signatureFolder)
            {
                // With no main form yet, a drive with a signature folder is accepted without the
                // type check.
                return MainForm.Current == null || MainForm.Current.IsDriveCorrectTypeOfDevice(drivePath);
            }
            else
            {
                if (!onlyDrivesWithSignatureFolder && File.Exists(Path.Combine(drivePath, AppConsts.MemStickSignatureFile)))
                {
                    return true;
                }
                else
                    return false;
            }
        }
        /// <summary>
        /// Picks the class from the path: a MobileDevice for a removable drive with a signature
        /// folder, a MobilePortableDevice when that class accepts the path, and null otherwise.
        /// </summary>
        public static MobileDevice CreateMobileDevice(string drivePath)
        {
            MobileDevice newDevice = null;
            //  create correct subclass of mobiledevice 
            if (IsCompatibleDevicePath(drivePath, true))
            {
                newDevice = new MobileDevice();
            }
            else if (MobilePortableDevice.IsCompatibleDevicePath(drivePath))
            {
                newDevice = new MobilePortableDevice();
            }
            else
            {
                return null;
            }

            // Setting RootPath first gives UniqueID and the DirectoryExists override what they
            // need below. The setter also records the connection state and the cluster size.
            newDevice.RootPath = drivePath;

            // make sure secure folders are on mem stick
            string signatureFolder = newDevice.RootPath;
            // The check goes through the virtual DirectoryExists on the root itself. Base folders
            // are created only when the device reports its root as missing.
            if (!string.IsNullOrEmpty(signatureFolder) && !newDevice.DirectoryExists(signatureFolder)) // make sure the full folder and subfolders are there
            {
                newDevice.SetupBaseFolders(drivePath);
            }

            // make the corresponding folder in state folder to sync against
            newDevice.ShadowPath = FileSystemUtils.ValidateFilePath(Path.Combine(ShadowRoot, newDevice.UniqueID));
            // The shadow folder is ShadowRoot joined with UniqueID, so a device whose ID changes
            // gets a different folder. ChangeFriendlyName moves the contents when that happens.
            if (!Directory.Exists(newDevice.ShadowPath))
            {
                Directory.CreateDirectory(newDevice.ShadowPath);
            }

            return newDevice;
        }
        /// <summary>
        /// Fills two parallel lists: index i of friendlyNames names the path at index i of
        /// removableDrives. Both lists are always created, even when nothing is found.
        /// </summary>
        public static void CreateDevicePathList(bool onlyDrivesWithSignatureFolder, out List<string> removableDrives, out List<string> friendlyNames)
        {
            removableDrives = new List<string>();
            friendlyNames = new List<string>();

            // Enumerate the drives in our system, skipping the floppy drives A and B
            string[] drives = Win32CD.GetLogicalDrives();
            foreach (string drivePath in drives)
            {
                // Skips the A and B drive letters. A path starting with '/' is still considered.
                if (drivePath[0] > 'B' || drivePath[0] == '/')
                {
                    if (IsCompatibleDevicePath(drivePath, onlyDrivesWithSignatureFolder))
                    {
                        removableDrives.Add(drivePath);
                        friendlyNames.Add(GetFriendlyNameOfDevice(drivePath));
                    }
                }
            }

            // check for new portable devices and add a path for each storage
            if (AppState.State.EnableWPD_MTP)
            {
                // Rescans attached portable devices before reading DeviceCount and the ID tables,
                // so newly attached devices are listed.
                PortableDevice.RefreshPortableDeviceList(String.Empty);
                if (PortableDevice.DeviceCount > 0)
                {
                    // look for device using WPD 
                    PortableDevice wpDevice = new PortableDevice();
                    for (int index = 0; index < PortableDevice.DeviceCount; index++)
                    {
                        if (MainForm.Current != null &&
                            MainForm.Current.IsCorrectTypeOfWPDDevice(PortableDevice.DeviceIDs[index]) &&
                            wpDevice.OpenPortableDevice(PortableDevice.DeviceIDs[index], false))
                        {
                            // add all storages inside device
                            for (int storageNum = 0; storageNum < wpDevice.StorageCount; storageNum++)
                            {
                                // Each storage becomes hash\storage. The naming, ID and capacity
                                // helpers split it back on the separator.
                                string compatibleDevicePath = Path.Combine(PortableDevice.DeviceIDHashs[index], wpDevice.StorageName[storageNum]);
                                removableDrives.Add(compatibleDevicePath);
                                if (wpDevice.StorageCount > 1)
                                {
                                    friendlyNames.Add(string.Format("{0}-{1}", wpDevice.DeviceName, wpDevice.StorageName[storageNum]));
                                }
                                else
                                {
                                    friendlyNames.Add(wpDevice.DeviceName);
                                }
                            }
                        }
                    }
                    wpDevice.ClosePortableDevice();
                }
            }

            return;
        }
        #endregion

        #region Methods
        #region Dynamic properties
        /// <summary>
        /// The setter drives the connection state: an empty value marks the device disconnected,
        /// and otherwise connection means the root is a removable drive. LastRootPath and the
        /// cluster size are updated only when the root directory exists, so a missing drive keeps
        /// the last good root.
        /// </summary>
        public virtual string RootPath
        {
            get
            {
                return m_rootPath;
            }
            set
            {
                m_rootPath = value;
                if (string.IsNullOrEmpty(m_rootPath))
                {
                    m_deviceIsConnected = false;
                    return;
                }
                m_deviceIsConnected = Win32CD.GetDriveType(m_rootPath) == Win32CD.DriveTypes.DRIVE_REMOVABLE;
                if (DirectoryExists(m_rootPath))
                {
                    m_lastRootPath = m_rootPath;
                    m_clusterSize = FileSystemUtils.DriveClusterSize(m_rootPath);
                }
            }
        }
        /// <summary>
        /// Returns true when the device is not connected and false when it is.
        /// </summary>
        public virtual bool SupportsWMDRM()
        {
            if (IsConnected)
                return false;
            else
                return true;
        }
        /// <summary>
        /// A case-insensitive prefix test against RootPath. It is always false while RootPath is
        /// empty.
        /// </summary>
        public bool IsDevicePath(string path)
        {
            if (!string.IsNullOrEmpty(RootPath) && path.StartsWith(RootPath, StringComparison.OrdinalIgnoreCase))
                return true;
            else
                return false;
        }
        /// <summary>
        /// A case-insensitive prefix test against the shared ShadowRoot, so it matches any device's
        /// shadow, not just this one's.
        /// </summary>
        public bool IsShadowPath(string path)
        {
            if (!string.IsNullOrEmpty(ShadowRoot) && path.StartsWith(ShadowRoot, StringComparison.OrdinalIgnoreCase))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Gives the last root that existed when RootPath was set, falling back to the current root
        /// when none was recorded.
        /// </summary>
        public string LastRootPath
        {
            get
            {
                if (!string.IsNullOrEmpty(m_lastRootPath))
                    return m_lastRootPath;
                else
                    return m_rootPath;
            }
        }
        /// <summary>
        /// Example: label "MYSTICK" and path "E:\" give "MYSTICK - E:\". An empty path returns the
        /// label alone.
        /// </summary>
        public static string CreateFriendlyNameFromVolumeAndPath(string volName, string deviceDrivePath)
        {
            if (string.IsNullOrEmpty(deviceDrivePath))
                return volName;
            else
                return string.Format("{0} - {1}", volName, deviceDrivePath);
        }
        public virtual string FriendlyName
        {
            get
            {
                return VolumeName;
            }
        }
        /// <summary>
        /// Read once from the drive and cached. While the root is missing it returns empty without
        /// caching, so a later read can still pick up the label.
        /// </summary>
        public virtual string VolumeName
        {
            get
            {
                if (string.IsNullOrEmpty(m_volumeName))
                {
                    if (Directory.Exists(RootPath))
                    {
                        m_volumeName = GetVolumeNameOfDrive(RootPath);
                    }
                    else
                        return string.Empty;
                }
                return m_volumeName;
            }
            set
            {
                m_volumeName = value;
            }
        }

        /// <summary>
        /// Relabels the drive with the trimmed upper-case name and moves the shadow folder to match
        /// the new ID. Nothing happens when the name is empty, the drive is not a present removable
        /// root, or the label already matches, ignoring case. Returns empty on success or no
        /// change, a localized message when the label is rejected, and the exception text on
        /// failure.
        /// </summary>
        public virtual string ChangeFriendlyName(string newName)
        {
            newName = newName.ToUpperInvariant().Trim();
            string errorsSoFar = string.Empty;
            try
            {
                // Refreshes the cached label from the drive so the equality test below compares
                // against the real current label.
                m_volumeName = GetVolumeNameOfDrive(RootPath);
                if (!string.IsNullOrEmpty(newName) &&
                    !string.IsNullOrEmpty(RootPath) &&
                    Directory.Exists(RootPath) &&
                    Win32CD.GetDriveType(RootPath) == Win32CD.DriveTypes.DRIVE_REMOVABLE &&
                    !VolumeName.Equals(newName, StringComparison.OrdinalIgnoreCase))
                {
                    string oldShadowPath = ShadowPath;

                    if (!FileSystemUtils.SetVolumeLabel(RootPath, newName))
                        return ResourceMgr.Main.Localized("PleaseEnterAValidVolumeLabel");

                    m_volumeName = newName;
                    // Clearing the ID makes UniqueID recompute it from the new label, which gives
                    // the new shadow folder name.
                    m_ID = null;
                    ShadowPath = FileSystemUtils.ValidateFilePath(Path.Combine(ShadowRoot, UniqueID));
                    if (!Directory.Exists(ShadowPath))
                    {
                        Directory.CreateDirectory(ShadowPath);
                    }
                    if (Directory.Exists(oldShadowPath))
                    {
                        // The old shadow contents are copied into the new folder before the old
                        // one is deleted, so sync state follows the relabeled device.
                        FileSystemUtils.CopyEntireDirectory(oldShadowPath, ShadowPath, true);
                        FileSystemUtils.DeleteDirectoryAndContents(oldShadowPath);
                    }

                    OnMobileDeviceChanged(EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                m_log.Warn(ex.Message);
                errorsSoFar = ex.Message;
            }
            return errorsSoFar;
        }
        /// <summary>
        /// Computed from RootPath on first read and cached. An empty result is not cached, so each
        /// read retries.
        /// </summary>
        public virtual string UniqueID
        {
            get
            {
                if (string.IsNullOrEmpty(m_ID))
                {
                    m_ID = GetUniqueIDOfDevice(RootPath);
                }
                return m_ID;
            }
        }
        /// <summary>
        /// Raw total bytes last read from the disk. Zero means not yet read.
        /// </summary>
        protected long m_totalSpace = 0;

        /// <summary>
        /// total size of useable space on device, could be 75% of the physical storage;
        /// </summary>
        public long TotalSpace
        {
            get
            {
                // Reading FreeSpace refreshes m_totalSpace as a side effect. Only the usable share
                // is returned: 8,000,000,000 bytes at 75 percent gives 6,000,000,000.
                if (m_totalSpace == 0 && IsConnected)
                {
                    long unused = this.FreeSpace;
                }
                return (m_totalSpace * AppState.State.DeviceStorageUsePercentage / 100);
            }
            set
            {
                m_totalSpace = value;
            }
        }
        /// <summary>
        /// phyically available space
        /// </summary>
        public virtual long FreeSpace
        {
            get
            {
                if (!IsConnected)
                {
                    return 0;
                }
                // Reports free bytes minus the part of the disk held back by
                // DeviceStorageUsePercentage. With a total of 8,000,000,000, 75 percent and
                // 3,000,000,000 free, the reserve is 2,000,000,000, so 1,000,000,000 is returned.
                // The result can be negative.
                ulong freeBytesAvailableToCaller = 0;
                ulong totalNumberOfBytes = 0;
                ulong totalNumberOfFreeBytes = 0;

                try
                {
                    FileSystemUtils.GetDiskFreeSpaceEx(RootPath, out totalNumberOfFreeBytes, out totalNumberOfBytes, out freeBytesAvailableToCaller);
                    m_totalSpace = (long)totalNumberOfBytes;
                    m_clusterSize = FileSystemUtils.DriveClusterSize(RootPath);
                }
                catch (Exception ex) { m_log.Warn(ex.Message); }

                long virtualUsed = 0;
                // TotalSpace is read only once m_totalSpace is known. Reading it while it is zero
                // would call FreeSpace again through TotalSpace.
                if (m_totalSpace > 0)
                {
                    virtualUsed = m_totalSpace - TotalSpace;
                }

                return (long)totalNumberOfFreeBytes - virtualUsed;
            }
        }
        public MediaFileCollection MediaFileSyncQueue
        {
            get { return m_mediaFileSyncQueue; }
            set { m_mediaFileSyncQueue = value; }
        }

        /// <summary>
        /// Excluded from XML because the getter creates the folder as a side effect, and the path
        /// is rebuilt from ShadowRoot and UniqueID.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public string ShadowPath
        {
            get
            {
                // Built and created on first read when a unique ID exists, so merely reading this
                // property can create a directory.
                if (string.IsNullOrEmpty(m_shadowPath) && !string.IsNullOrEmpty(UniqueID))
                {
                    m_shadowPath = FileSystemUtils.ValidateFilePath(Path.Combine(ShadowRoot, UniqueID));
                    if (!Directory.Exists(m_shadowPath))
                    {
                        Directory.CreateDirectory(m_shadowPath);
                    }
                }
                return m_shadowPath;
            }
            set
            {
                m_shadowPath = value;
            }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public static string ShadowRoot
        {
            get
            {
                return AppState.State.ShadowRoot;
            }
        }
        /// <summary>
        /// get an path on the device that corresponds to one on the device's shadow
        /// </summary>
        /// <param name="shadowPath"></param>
        /// <returns></returns>
        public string ConvertShadowPathToDevicePath(string shadowPath)
        {
            // number of chars in left part of path to find and replace
            int itemsToRemove = (!string.IsNullOrEmpty(ShadowPath)) ? ShadowPath.Length : 0;
            // For a path longer than three characters, one more is skipped for the separator. A
            // root like "E:\" already ends with one. Example: shadow "C:\S\DEV" (8) skips 9, so
            // "C:\S\DEV\MUSIC\a.mp3" becomes RootPath joined with "MUSIC\a.mp3".
            itemsToRemove = (itemsToRemove > 3) ? itemsToRemove + 1 : itemsToRemove;

            if (itemsToRemove > shadowPath.Length)
                return string.Empty;
            else
                return Path.Combine(RootPath, shadowPath.Substring(itemsToRemove));
        }
        /// <summary>
        /// get an path for the shadow that corresponds to one on the device
        /// </summary>
        /// <param name="devicePath"></param>
        /// <returns></returns>
        public string ConvertDevicePathToShadowPath(string devicePath)
        {
            // number of chars in left part of path to find and replace
            int itemsToRemove = (!string.IsNullOrEmpty(RootPath)) ? RootPath.Length : 0;
            // The mirror of the shadow-to-device mapping. With RootPath "E:\" (3 characters)
            // nothing extra is skipped, so "E:\MUSIC\a.mp3" becomes ShadowPath joined with
            // "MUSIC\a.mp3". A path shorter than the prefix returns empty.
            itemsToRemove = (itemsToRemove > 3) ? itemsToRemove + 1 : itemsToRemove;

            if (itemsToRemove > devicePath.Length)
                return string.Empty;
            else
                return Path.Combine(ShadowPath, devicePath.Substring(itemsToRemove));
        }
        public virtual bool IsSetup
        {
            get
            {
                // True when either path has ever been assigned, whether or not the device is
                // connected now.
                return (!string.IsNullOrEmpty(m_shadowPath) || !string.IsNullOrEmpty(m_rootPath));
            }
        }
        public virtual bool IsConnected
        {
            get
            {
                // The drive type is queried only while the flag is false, so once true it stays
                // true until the RootPath setter recomputes it.
                if (!m_deviceIsConnected && !string.IsNullOrEmpty(m_rootPath))
                {
                    m_deviceIsConnected = Win32CD.GetDriveType(m_rootPath) == Win32CD.DriveTypes.DRIVE_REMOVABLE;
                }
                return m_deviceIsConnected;
            }
        }
        public long ClusterSize
        {
            get
            {
                return m_clusterSize;
            }
        }
        /// <summary>
        /// Each subfolder of ShadowRoot is one device's shadow. Any error reading it is swallowed
        /// and gives an empty array.
        /// </summary>
        public static string[] GetDeviceShadowPaths()
        {
            string[] deviceShadowPaths = new string[] { };
            try
            {
                if (AppState.State.ShadowRoot != null)
                {
                    deviceShadowPaths = Directory.GetDirectories(AppState.State.ShadowRoot);
                }
            }
            catch { }

            return deviceShadowPaths;
        }
        #endregion

        #region IMobileDevice

        /// <summary>
        /// Search for a file in the device.
        /// </summary>
        /// <param name="filePath">the full file path, which may or may not include the device root</param>
        /// <returns>True if file exists</returns>
        public virtual bool FileExists(string filePath)
        {
            // The base class checks the local file system. These members are virtual so a subclass
            // can resolve paths against other storage.
            if (string.IsNullOrEmpty(filePath))
                return false;
            else
                return File.Exists(filePath);
        }

        /// <summary>
        /// Copy a file, overwriting an existing destination file.
        /// </summary>
        /// <param name="srcFilePath">Path of the source file.</param>
        /// <param name="dstFilePath">Path of the destination file.</param>
        /// <returns>true if successful, false if unsuccessful</returns>
        public virtual bool FileCopy(string srcFilePath, string dstFilePath)
        {
            bool success = false;
            try
            {
                // Overwrites an existing destination. Every failure is swallowed and reported only
                // as false.
                File.Copy(srcFilePath, dstFilePath, true);
                success = true;
            }
            catch { }

            return success;
        }
        /// <summary>
        /// delete a file from the device
        /// </summary>
        /// <param name="filePath"></param>
        public virtual void FileDelete(string filePath)
        {
            File.Delete(filePath);
        }
        /// <summary>
        /// Removes empty folders bottom-up, so a folder holding only empty subfolders is removed
        /// too, and so is folderPath itself when it ends up empty. Returns the count removed. An
        /// error is logged and stops work at that level only, since each recursive call has its own
        /// catch.
        /// </summary>
        public int RemoveAllEmptyFolders(string folderPath)
        {
            int itemsRemoved = 0;

            try
            {
                if (string.IsNullOrEmpty(folderPath) || !DirectoryExists(folderPath))
                    return itemsRemoved;

                string[] dirsInFolder = DirectoryGetDirectories(folderPath);
                foreach (string dir in dirsInFolder)
                {
                    itemsRemoved += RemoveAllEmptyFolders(dir);
                }

                // recheck if folder in contains anything after deleting empty subfolders
                dirsInFolder = DirectoryGetDirectories(folderPath);
                string[] filesInFolder = DirectoryGetFiles(folderPath);
                if (filesInFolder.Length + dirsInFolder.Length < 1)
                {
                    DirectoryDelete(folderPath, false);
                    itemsRemoved += 1;
                }
            }
            catch (Exception ex) { m_log.Error(ex.Message); }

            return itemsRemoved;
        }
        /// <summary>
        /// A missing file reports length 0 rather than throwing.
        /// </summary>
        public virtual long GetFileLength(string filePath)
        {
            if (File.Exists(filePath))
            {
                FileInfo info = new FileInfo(filePath);

                return info.Length;
            }
            else
                return 0;
        }
        /// <summary>
        /// Works for both files and folders and returns DateTime.MinValue when the path is neither.
        /// </summary>
        public virtual DateTime GetFileCreationTime(string filePath)
        {
            if (File.Exists(filePath))
            {
                return File.GetCreationTime(filePath);
            }
            else if (Directory.Exists(filePath))
            {
                return Directory.GetCreationTime(filePath);
            }

            return DateTime.MinValue;
        }
        public virtual DateTime GetFileLastWriteTime(string filePath)
        {
            if (File.Exists(filePath))
            {
                return File.GetLastWriteTime(filePath);
            }
            else if (Directory.Exists(filePath))
            {
                return Directory.GetLastWriteTime(filePath);
            }

            return DateTime.MinValue;
        }
        public virtual DateTime GetDirectoryLastWriteTime(string folderPath)
        {
            return Directory.GetLastWriteTime(folderPath);
        }
        public virtual DateTime GetDirectoryCreationTime(string folderPath)
        {
            return Directory.GetCreationTime(folderPath);
        }

        public virtual void SetFileCreationTime(string filePath, DateTime dateTime)
        {
            File.SetCreationTime(filePath, dateTime);
        }
        public virtual void SetFileLastWriteTime(string filePath, DateTime dateTime)
        {
            File.SetLastWriteTime(filePath, dateTime);
        }
        public virtual void SetDirectoryLastWriteTime(string folderPath, DateTime dateTime)
        {
            Directory.SetLastWriteTime(folderPath, dateTime);
        }
        public virtual void SetDirectoryCreationTime(string folderPath, DateTime dateTime)
        {
            Directory.SetCreationTime(folderPath, dateTime);
        }
        /// <summary>
        /// An empty or null folder gives an empty array. Any other failure comes from Directory and
        /// reaches the caller.
        /// </summary>
        public virtual string[] DirectoryGetFiles(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
                return new string[] { };
            else
                return Directory.GetFiles(folderPath);
        }
        public virtual string[] DirectoryGetFiles(string folderPath, string searchPattern)
        {
            if (string.IsNullOrEmpty(folderPath))
                return new string[] { };
            else
                return Directory.GetFiles(folderPath, searchPattern);
        }
        public virtual string[] DirectoryGetFiles(string folderPath, string searchPattern, SearchOption searchOption)
        {
            if (string.IsNullOrEmpty(folderPath))
                return new string[] { };
            else
                return Directory.GetFiles(folderPath, searchPattern, searchOption);
        }
        public virtual string[] DirectoryGetDirectories(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
                return new string[] { };
            else
                return Directory.GetDirectories(folderPath);
        }
        public virtual string[] DirectoryGetDirectories(string folderPath, string searchPattern)
        {
            if (string.IsNullOrEmpty(folderPath))
                return new string[] { };
            else
                return Directory.GetDirectories(folderPath, searchPattern);
        }
        public virtual string[] DirectoryGetDirectories(string folderPath, string searchPattern, SearchOption searchOption)
        {
            if (string.IsNullOrEmpty(folderPath))
                return new string[] { };
            else
                return Directory.GetDirectories(folderPath, searchPattern, searchOption);
        }
        public virtual bool DirectoryExists(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return false;
            else
                return Directory.Exists(filePath);
        }
        /// <summary>
        /// Directory.CreateDirectory returns a DirectoryInfo or throws, so the result is false only
        /// for an empty path.
        /// </summary>
        public virtual bool DirectoryCreateDirectory(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
                return false;
            else
                return null != Directory.CreateDirectory(folderPath);
        }
        public virtual void DirectoryDelete(string filePath, bool recurse)
        {
            Directory.Delete(filePath, recurse);
        }
        /// <summary>
        /// create all the generic subdirectories on the device
        /// should only be created on a new empty device
        /// </summary>
        /// <param name="drivePath"></param>
        public void SetupBaseFolders(string drivePath)
        {
            // The signature folder is always ensured. Each other folder is skipped when its
            // setting is empty, since joining an empty name would just give drivePath back. The
            // virtual exists and create methods are used so this also works on a subclass's
            // storage.
            string secureFolder = Path.Combine(drivePath, AppState.State.SignatureFolder);
            if (!DirectoryExists(secureFolder))
            {
                DirectoryCreateDirectory(secureFolder);
            }
            secureFolder = Path.Combine(drivePath, AppState.State.BookmarkFolder);
            if (!string.IsNullOrEmpty(AppState.State.BookmarkFolder) && !DirectoryExists(secureFolder))
            {
                DirectoryCreateDirectory(secureFolder);
            }
            secureFolder = Path.Combine(drivePath, AppState.State.GameSaveFolder);
            if (!string.IsNullOrEmpty(AppState.State.GameSaveFolder) && !DirectoryExists(secureFolder))
            {
                DirectoryCreateDirectory(secureFolder);
            }
            secureFolder = Path.Combine(drivePath, AppState.State.GameFolder);
            if (!string.IsNullOrEmpty(AppState.State.GameFolder) && !DirectoryExists(secureFolder))
            {
                DirectoryCreateDirectory(secureFolder);
            }
            secureFolder = Path.Combine(drivePath, AppState.State.MusicFolder);
            if (!string.IsNullOrEmpty(AppState.State.MusicFolder) && !DirectoryExists(secureFolder))
            {
                DirectoryCreateDirectory(secureFolder);
            }
            secureFolder = Path.Combine(drivePath, AppState.State.VideoFolder);
            if (!string.IsNullOrEmpty(AppState.State.VideoFolder) && !DirectoryExists(secureFolder))
            {
                DirectoryCreateDirectory(secureFolder);
            }
            secureFolder = Path.Combine(drivePath, AppState.State.PhotoFolder);
            if (!string.IsNullOrEmpty(AppState.State.PhotoFolder) && !DirectoryExists(secureFolder))
            {
                DirectoryCreateDirectory(secureFolder);
            }
            secureFolder = Path.Combine(drivePath, AppState.State.CameraFolder);
            if (!string.IsNullOrEmpty(AppState.State.CameraFolder) && !DirectoryExists(secureFolder))
            {
                DirectoryCreateDirectory(secureFolder);
            }
        }
        #endregion

        #region Serialize objects
        /// <summary>
        /// BinaryFormatter writes every serializable field, including the sync queue, and skips the
        /// NonSerialized connection flag and event delegate.
        /// </summary>
        public static void SaveBinary(Stream s, MobileDevice it)
        {
            System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Serialize(s, it);
        }
        public static void LoadBinary(Stream s, ref MobileDevice it)
        {
            System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            it = (MobileDevice)formatter.Deserialize(s);
        }
        /// <summary>
        /// FileMode.Create truncates an existing file before the state is written.
        /// </summary>
        public static void SaveBinary(string fileName, MobileDevice it)
        {
            Stream OpenFileStream = new FileStream(fileName, FileMode.Create);
            SaveBinary(OpenFileStream, it);

            OpenFileStream.Close();
        }
        public static void LoadBinary(string fileName, ref MobileDevice it)
        {
            Stream OpenFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            LoadBinary(OpenFileStream, ref it);

            OpenFileStream.Close();
        }

        /// <summary>
        /// XmlSerializer is built for the runtime type, so a subclass instance is written with its
        /// own members. Only public read-write properties are included, and ShadowPath is excluded.
        /// </summary>
        public static void SaveXML(Stream s, MobileDevice it)
        {
            Type it_type = it.GetType();
            System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(it_type);
            x.Serialize(s, it);
        }
        public static void LoadXML(Stream s, ref MobileDevice it)
        {
            // The target type is read from the instance passed in, so it must be non-null. The
            // loaded object replaces it, and loading RootPath runs its setter, which queries the
            // drive.
            Type it_type = it.GetType();
            System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(it_type);
            it = (MobileDevice)x.Deserialize(s);
        }
        public static void SaveXML(string fileName, MobileDevice it)
        {
            Stream OpenFileStream = new FileStream(fileName, FileMode.Create);
            SaveXML(OpenFileStream, it);

            OpenFileStream.Close();
        }
        public static void LoadXML(string fileName, ref MobileDevice it)
        {
            Stream OpenFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            LoadXML(OpenFileStream, ref it);

            OpenFileStream.Close();
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Holds no resources of its own. It only stops the finalizer from running again.
        /// </summary>
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch { }
        }
        /// <summary>
        /// The finalizer just calls Dispose, which suppresses further finalization.
        /// </summary>
        ~MobileDevice()
        {
            Dispose();
        }
        #endregion
        #endregion Methods
    }
    #endregion
}
