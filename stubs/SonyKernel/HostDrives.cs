// Stands in for the machine's drive letters: environment settings name the folders on this machine that play
// the removable drives (MM_REMOVABLE_DRIVES), the CD drives (MM_CD_DRIVES) and the portable (MTP) device's
// storage (MM_WPD_DEVICE); lists are separated by the path separator (':').
namespace Sony.MediaSoftware.Kernel
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    internal static class HostDrives
    {
        internal static string[] RemovableDrives { get { return Folders("MM_REMOVABLE_DRIVES"); } }
        internal static string[] CDDrives { get { return Folders("MM_CD_DRIVES"); } }
        internal static string PortableDeviceFolder
        {
            get { string[] f = Folders("MM_WPD_DEVICE"); return f.Length > 0 ? f[0] : null; }
        }

        private static string[] Folders(string setting)
        {
            List<string> folders = new List<string>();
            string value = Environment.GetEnvironmentVariable(setting);
            if (!string.IsNullOrEmpty(value))
                foreach (string f in value.Split(Path.PathSeparator))
                    if (f.Trim().Length > 0) folders.Add(Path.GetFullPath(f.Trim()).TrimEnd('/') + "/");
            return folders.ToArray();
        }

        internal static string[] Existing(string[] folders)
        {
            return Array.FindAll(folders, Directory.Exists);
        }

        /// <summary>
        /// The configured drive folder that holds the path, or null.
        /// </summary>
        internal static string DriveOf(string path, string[] drives)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string full = ToLocal(path).TrimEnd('/') + "/";
            foreach (string drive in drives)
                if (full.StartsWith(drive, StringComparison.Ordinal)) return drive;
            return null;
        }

        internal static string ToLocal(string path)
        {
            return path.Replace('\\', '/');
        }
    }
}
