// Stands in for the kernel32/winmm drive calls in Sony.MediaSoftware.Audio (Win32CD): drive types come from
// the folders the settings name as removable or CD drives (HostDrives); MCI has no CD device here, so
// mciSendCommandW answers the MCI "device not open" error and callers take their own TOC path.
namespace Sony.MediaSoftware.Audio
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using Sony.MediaSoftware.Kernel;

    public static class Win32CD
    {
        public enum DriveTypes : uint
        {
            DRIVE_UNKNOWN = 0,
            DRIVE_NO_ROOT_DIR = 1,
            DRIVE_REMOVABLE = 2,
            DRIVE_FIXED = 3,
            DRIVE_REMOTE = 4,
            DRIVE_CDROM = 5,
            DRIVE_RAMDISK = 6,
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct MCI_OPEN_PARAMS
        {
            public IntPtr dwCallback;
            public uint wDeviceID;
            public IntPtr lpstrDeviceType;
            public string lpstrElementName;
            public string lpstrAlias;
        }

        private const int MCIERR_INVALID_DEVICE_NAME = 263;

        public static DriveTypes GetDriveType(string rootPathName)
        {
            string removable = HostDrives.DriveOf(rootPathName, HostDrives.RemovableDrives);
            if (removable != null) return Directory.Exists(removable) ? DriveTypes.DRIVE_REMOVABLE : DriveTypes.DRIVE_NO_ROOT_DIR; // unplugged
            if (HostDrives.DriveOf(rootPathName, HostDrives.CDDrives) != null) return DriveTypes.DRIVE_CDROM;
            return Directory.Exists(rootPathName ?? string.Empty) ? DriveTypes.DRIVE_FIXED : DriveTypes.DRIVE_NO_ROOT_DIR;
        }

        /// <summary>
        /// The machine's drive roots followed by the folders that play removable and CD drives.
        /// </summary>
        public static string[] GetLogicalDrives()
        {
            List<string> drives = new List<string>();
            foreach (string d in Directory.GetLogicalDrives())
                if (d.Length > 1 && d[1] == ':') drives.Add(d);
            // a removable drive's root has no trailing separator: the program takes any root longer than "E:\" for a folder
            foreach (string d in HostDrives.Existing(HostDrives.RemovableDrives)) drives.Add(d.TrimEnd('/'));
            drives.AddRange(HostDrives.Existing(HostDrives.CDDrives));
            return drives.ToArray();
        }

        public static int mciSendCommandW(IntPtr wDeviceID, IntPtr uMessage, uint dwParam1, ref MCI_OPEN_PARAMS dwParam2)
        {
            return MCIERR_INVALID_DEVICE_NAME;
        }
    }
}
