// Stands in for the maker's shell helper in Sony.MediaSoftware.Tools (ShellHelper, ShellVerb, Recycle):
// ShellExecute over Process.Start (the desktop's opener, xdg-open), BrowseForFolder over FolderBrowserDialog, the file
// manager for SelectFileInExplorer, the user's freedesktop trash folder for the recycle bin, and shell icons
// drawn from the system icons.
namespace Sony.MediaSoftware.Tools
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class ShellHelper
    {
        /// <summary>
        /// Shell verbs; the program spells the open verb several ways.
        /// </summary>
        public enum ShellVerb
        {
            Open,
            OPEN = Open,
            open = Open,
            eOpen = Open,
            VERB_OPEN = Open,
        }

        public static bool ShellExecute(IntPtr hwnd, ShellVerb verb, string file, string parameters, string directory)
        {
            try
            {
                ProcessStartInfo si = new ProcessStartInfo(file, parameters ?? string.Empty);
                si.UseShellExecute = true;
                if (!string.IsNullOrEmpty(directory)) si.WorkingDirectory = directory;
                try
                {
                    using (Process.Start(si)) { }
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // Mono runs the file itself; a document or address goes to the desktop's opener.
                    using (Process.Start("xdg-open", "\"" + file.Replace("\"", "\\\"") + "\"")) { }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Opens the folder that holds the file in the file manager.
        /// </summary>
        public static bool SelectFileInExplorer(string filePath)
        {
            string folder = Directory.Exists(filePath) ? filePath : Path.GetDirectoryName(filePath);
            return ShellExecute(IntPtr.Zero, ShellVerb.Open, folder, string.Empty, string.Empty);
        }

        public DialogResult BrowseForFolder(IntPtr hwndOwner, string title, string startFolder, bool showNewFolderButton, out string folderPath)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.Description = title;
                dlg.SelectedPath = startFolder ?? string.Empty;
                dlg.ShowNewFolderButton = showNewFolderButton;
                Control owner = Control.FromHandle(hwndOwner);
                DialogResult result = owner != null ? dlg.ShowDialog(owner) : dlg.ShowDialog();
                folderPath = result == DialogResult.OK ? dlg.SelectedPath : string.Empty;
                return result;
            }
        }

        public Bitmap GetShellBitmapForExtension(string extension)
        {
            return new Bitmap(SystemIcons.WinLogo.ToBitmap(), 16, 16);
        }

        public Bitmap GetShellLargeBitmapForExtension(string extension)
        {
            return new Bitmap(SystemIcons.WinLogo.ToBitmap(), 32, 32);
        }

        /// <summary>
        /// The recycle bin: items move to the user's trash folder (~/.local/share/Trash) with their
        /// .trashinfo record, so the desktop can restore them.
        /// </summary>
        public static class Recycle
        {
            public static bool RecycleFile(string filePath)
            {
                return RecycleFile(filePath, IntPtr.Zero);
            }

            /// <summary>
            /// Recycles a file; a name holding wildcards recycles each matching file of its folder.
            /// </summary>
            public static bool RecycleFile(string filePath, IntPtr hwnd)
            {
                string name = Path.GetFileName(filePath.Replace('\\', '/'));
                if (name.IndexOfAny(new char[] { '*', '?' }) >= 0)
                {
                    string dir = Path.GetDirectoryName(filePath.Replace('\\', '/'));
                    bool all = true;
                    foreach (string file in Directory.GetFiles(dir, name))
                        all &= MoveToTrash(file);
                    return all;
                }
                return File.Exists(filePath) && MoveToTrash(filePath);
            }

            public static bool RecycleFolder(string folderPath, IntPtr hwnd)
            {
                return Directory.Exists(folderPath) && MoveToTrash(folderPath);
            }

            private static bool MoveToTrash(string path)
            {
                try
                {
                    string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                    if (string.IsNullOrEmpty(dataHome))
                        dataHome = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".local/share");
                    string files = Path.Combine(dataHome, "Trash/files");
                    string info = Path.Combine(dataHome, "Trash/info");
                    Directory.CreateDirectory(files);
                    Directory.CreateDirectory(info);

                    string full = Path.GetFullPath(path).TrimEnd('/');
                    string baseName = Path.GetFileName(full), name = baseName;
                    for (int i = 2; File.Exists(Path.Combine(files, name)) || Directory.Exists(Path.Combine(files, name)); i++)
                        name = baseName + "." + i;

                    File.WriteAllText(Path.Combine(info, name + ".trashinfo"),
                        "[Trash Info]\nPath=" + Uri.EscapeUriString(full) + "\nDeletionDate=" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "\n");
                    if (Directory.Exists(full))
                        Directory.Move(full, Path.Combine(files, name));
                    else
                        File.Move(full, Path.Combine(files, name));
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
