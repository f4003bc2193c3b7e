// Stands in for the maker's file utilities in Sony.MediaSoftware.Kernel (FileSystemUtils): free space, volume
// label, cluster size, CD drives, path validation and directory trees, on System.IO and statvfs. The folders
// that play removable drives and CD drives come from the settings read by HostDrives.
namespace Sony.MediaSoftware.Kernel
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    public static class FileSystemUtils
    {
        private const string VolumeLabelFile = ".volumelabel";

        [DllImport("libc", EntryPoint = "statvfs", SetLastError = true)]
        private static extern int statvfs(string path, [Out] ulong[] buf);

        // statvfs on LP64: f_bsize, f_frsize, f_blocks, f_bfree, f_bavail, ...
        private static ulong[] StatVfs(string path)
        {
            ulong[] buf = new ulong[16];
            if (statvfs(path, buf) != 0)
                throw new IOException("Cannot read the free space of " + path);
            return buf;
        }

        public static bool GetDiskFreeSpaceEx(string directoryName, out ulong freeBytesAvailableToCaller, out ulong totalNumberOfBytes, out ulong totalNumberOfFreeBytes)
        {
            ulong[] s = StatVfs(HostDrives.ToLocal(directoryName));
            freeBytesAvailableToCaller = s[4] * s[1];
            totalNumberOfBytes = s[2] * s[1];
            totalNumberOfFreeBytes = s[3] * s[1];
            return true;
        }

        public static long DriveFreeSpace(string drivePath)
        {
            try
            {
                ulong free, total, totalFree;
                GetDiskFreeSpaceEx(drivePath, out free, out total, out totalFree);
                return (long)free;
            }
            catch (IOException)
            {
                return 0;
            }
        }

        public static long DriveClusterSize(string drivePath)
        {
            try
            {
                return (long)StatVfs(HostDrives.ToLocal(drivePath))[0];
            }
            catch (IOException)
            {
                return 4096;
            }
        }

        public static bool GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, int volumeNameSize, out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags, StringBuilder fileSystemNameBuffer, int fileSystemNameSize)
        {
            string root = HostDrives.ToLocal(rootPathName).TrimEnd('/');
            string labelFile = Path.Combine(root, VolumeLabelFile);
            string label = File.Exists(labelFile) ? File.ReadAllText(labelFile).Trim() : Path.GetFileName(root);
            volumeNameBuffer.Length = 0;
            volumeNameBuffer.Append(label.Length > volumeNameSize ? label.Substring(0, volumeNameSize) : label);
            volumeSerialNumber = (uint)root.GetHashCode();
            maximumComponentLength = 255;
            fileSystemFlags = 0;
            fileSystemNameBuffer.Length = 0;
            return Directory.Exists(root);
        }

        public static bool SetVolumeLabel(string rootPathName, string volumeName)
        {
            try
            {
                File.WriteAllText(Path.Combine(HostDrives.ToLocal(rootPathName), VolumeLabelFile), volumeName ?? string.Empty);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The root of the volume that holds the path: the drive folder named by the settings that holds
        /// it, else the path's own root.
        /// </summary>
        public static string GetVolumePathName(string path)
        {
            string drive = HostDrives.DriveOf(path, HostDrives.RemovableDrives);
            if (drive != null) return drive.TrimEnd('/'); // as Win32CD.GetLogicalDrives hands it out
            drive = HostDrives.DriveOf(path, HostDrives.CDDrives);
            return drive ?? Path.GetPathRoot(path);
        }

        /// <summary>
        /// The roots of the CD drives: the folders named by the CD drive setting that exist, each as
        /// Path.GetDirectoryName gives it for a file on the disc (no trailing separator).
        /// </summary>
        public static string[] FindCDDrives()
        {
            return Array.ConvertAll(HostDrives.Existing(HostDrives.CDDrives), d => d.TrimEnd('/'));
        }

        public static string FolderPathTail(string folderPath)
        {
            return Path.GetFileName(folderPath.TrimEnd('\\', '/'));
        }

        /// <summary>
        /// Replaces the characters a file or folder name may not hold; separators and a drive colon stay, a
        /// backslash as this system's separator, so a path matches the one the system lists for the same file.
        /// </summary>
        public static string ValidateFilePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) return filePath;
            StringBuilder sb = new StringBuilder(filePath.Length);
            for (int i = 0; i < filePath.Length; i++)
            {
                char c = filePath[i];
                bool driveColon = (c == ':' && i == 1 && char.IsLetter(filePath[0]));
                sb.Append((c < ' ' || "<>\"|?*".IndexOf(c) >= 0 || (c == ':' && !driveColon)) ? '_' : c == '\\' ? Path.DirectorySeparatorChar : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Removes every character a single file name may not hold.
        /// </summary>
        public static string StripIllegalChars(string name)
        {
            if (string.IsNullOrEmpty(name)) return name;
            StringBuilder sb = new StringBuilder(name.Length);
            foreach (char c in name)
                if (c >= ' ' && "<>\"|?*:\\/".IndexOf(c) < 0) sb.Append(c);
            return sb.ToString().Trim();
        }

        public static void CopyEntireDirectory(string sourcePath, string destinationPath, bool overwrite)
        {
            Directory.CreateDirectory(destinationPath);
            foreach (string file in Directory.GetFiles(sourcePath))
                File.Copy(file, Path.Combine(destinationPath, Path.GetFileName(file)), overwrite);
            foreach (string dir in Directory.GetDirectories(sourcePath))
                CopyEntireDirectory(dir, Path.Combine(destinationPath, Path.GetFileName(dir)), overwrite);
        }

        public static void DeleteDirectoryAndContents(string directoryPath)
        {
            if (!Directory.Exists(directoryPath)) return;
            try
            {
                foreach (string file in Directory.GetFiles(directoryPath, "*", SearchOption.AllDirectories))
                    File.SetAttributes(file, FileAttributes.Normal);
                Directory.Delete(directoryPath, true);
            }
            catch (IOException) when (Path.DirectorySeparatorChar == '/')
            {
                // Under MONO_IOMAP a name holding '\\' (a Windows subpath made on Unix) can't be reached by
                // managed calls, which map it to '/': the tree is removed as it is stored.
                using (System.Diagnostics.Process rm = System.Diagnostics.Process.Start("rm", "-rf -- \"" + directoryPath + "\""))
                    rm.WaitForExit(30000);
                if (Directory.Exists(directoryPath)) throw;
            }
        }
    }
}
