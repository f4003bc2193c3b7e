// Stands in for the program's shell32/user32/wininet declarations in MediaManager.Utils (Shell32, Win32,
// WinINet): special folders from the desktop's user folders, shell change notification (the folders that
// play removable and CD drives, HostDrives, are looked at each second: one that appears, goes or changes its
// volume label is sent to the registered window as WM_DEVICECHANGE), window message registration, and the
// network state from this machine's network interfaces.
namespace MediaManager.Utils
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Net.NetworkInformation;
    using System.Text;
    using System.Windows.Forms;
    using Sony.MediaSoftware.Kernel;

    public class Shell32
    {
        [Flags]
        public enum CSIDL
        {
            NONE = 0x0000,
            CSIDL_FAVORITES = 0x0006,
            CSIDL_MYMUSIC = 0x000d,
            CSIDL_MYVIDEO = 0x000e,
            CSIDL_MYPICTURES = 0x0027,
            CSIDL_COMMON_DOCUMENTS = 0x002e,
            CSIDL_COMMON_MUSIC = 0x0035,
            CSIDL_COMMON_PICTURES = 0x0036,
            CSIDL_COMMON_VIDEO = 0x0037,
            CSIDL_FLAG_CREATE = 0x8000,
        }

        [Flags]
        public enum SHCNE : uint
        {
            SHCNE_RENAMEFOLDER = 0x00020000,
            SHCNE_MEDIAINSERTED = 0x00000020,
            SHCNE_MEDIAREMOVED = 0x00000040,
            SHCNE_DRIVEREMOVED = 0x00000080,
            SHCNE_DRIVEADD = 0x00000100,
            SHCNE_INTERRUPT = 0x80000000,
        }

        private const int S_OK = 0, E_INVALIDARG = unchecked((int)0x80070057);

        public ArrayList NotificationsReceived = new ArrayList();
        private uint m_registration;
        private Timer m_pollTimer;
        private Dictionary<string, string> m_drives;
        private readonly Queue<NotifyInfos> m_pending = new Queue<NotifyInfos>();

        /// <summary>
        /// The user's folders are those of the desktop (XDG); the shared ones are the user's Public folder.
        /// </summary>
        public static int SHGetFolderPath(IntPtr hwndOwner, CSIDL nFolder, IntPtr hToken, uint dwFlags, StringBuilder pszPath)
        {
            // hwndOwner, hToken and dwFlags are never read in this stub. SHGetFolderPath in
            // shell32 uses the token to pick whose folder to give, and dwFlags to choose between
            // the current and the default path.
            string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string path;
            switch (nFolder & ~CSIDL.CSIDL_FLAG_CREATE)
            {
                case CSIDL.CSIDL_MYMUSIC: path = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic); break;
                case CSIDL.CSIDL_MYVIDEO: path = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos); break;
                case CSIDL.CSIDL_MYPICTURES: path = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures); break;
                case CSIDL.CSIDL_FAVORITES: path = Path.Combine(home, "Favorites"); break;
                case CSIDL.CSIDL_COMMON_MUSIC: path = Path.Combine(home, "Public/Music"); break;
                case CSIDL.CSIDL_COMMON_VIDEO: path = Path.Combine(home, "Public/Videos"); break;
                case CSIDL.CSIDL_COMMON_PICTURES: path = Path.Combine(home, "Public/Pictures"); break;
                case CSIDL.CSIDL_COMMON_DOCUMENTS: path = Path.Combine(home, "Public/Documents"); break;
                default: return E_INVALIDARG;
            }
            if ((nFolder & CSIDL.CSIDL_FLAG_CREATE) != 0) Directory.CreateDirectory(path);
            pszPath.Length = 0;
            pszPath.Append(path);
            return S_OK;
        }

        public uint RegisterChangeNotify(IntPtr hWnd, CSIDL folder, SHCNE events, bool recursive)
        {
            m_registration = (uint)(events != 0 ? 1 : 0);
            m_drives = Drives();
            if (m_pollTimer == null && m_registration != 0)
            {
                m_pollTimer = new Timer();
                m_pollTimer.Interval = 1000;
                m_pollTimer.Tick += delegate { Poll(hWnd, events); };
                m_pollTimer.Start();
            }
            return m_registration;
        }

        // drive root (as the drives are handed out, no trailing separator) -> volume label of each drive folder that exists
        private static Dictionary<string, string> Drives()
        {
            Dictionary<string, string> drives = new Dictionary<string, string>();
            List<string> roots = new List<string>(HostDrives.RemovableDrives);
            roots.AddRange(HostDrives.CDDrives);
            foreach (string root in HostDrives.Existing(roots.ToArray()))
            {
                string label = Path.Combine(root, ".volumelabel");
                drives[root.TrimEnd('/')] = File.Exists(label) ? File.ReadAllText(label) : string.Empty;
            }
            return drives;
        }

        private void Poll(IntPtr hWnd, SHCNE events)
        {
            if (m_registration == 0) return;
            Dictionary<string, string> now = Drives();
            foreach (KeyValuePair<string, string> d in now)
            {
                if (!m_drives.ContainsKey(d.Key)) Send(hWnd, events, SHCNE.SHCNE_DRIVEADD, d.Key);
                else if (m_drives[d.Key] != d.Value) Send(hWnd, events, SHCNE.SHCNE_RENAMEFOLDER, d.Key);
            }
            foreach (string root in m_drives.Keys)
                if (!now.ContainsKey(root)) Send(hWnd, events, SHCNE.SHCNE_DRIVEREMOVED, root);
            m_drives = now;
        }

        private void Send(IntPtr hWnd, SHCNE events, SHCNE notification, string root)
        {
            Control window = Control.FromHandle(hWnd);
            if ((events & notification) == 0 || window == null) return;
            NotifyInfos info = new NotifyInfos(notification);
            info.Item1 = root.TrimEnd('/');
            m_pending.Enqueue(info);
            Message m = Message.Create(hWnd, 0x0219, IntPtr.Zero, IntPtr.Zero); // WM_DEVICECHANGE
            typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(window, new object[] { m });
        }

        public bool UnregisterChangeNotify()
        {
            bool registered = m_registration != 0;
            m_registration = 0;
            if (m_pollTimer != null) { m_pollTimer.Dispose(); m_pollTimer = null; }
            return registered;
        }

        /// <summary>
        /// Reads a shell notification message into NotificationsReceived.
        /// </summary>
        public bool NotificationReceipt(IntPtr wParam, IntPtr lParam)
        {
            if (m_pending.Count == 0) return false;
            NotificationsReceived.Add(m_pending.Dequeue());
            return true;
        }
    }

    public static class Win32
    {
        private static readonly Dictionary<string, uint> s_messages = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The same message number for the same name, from the range Windows keeps for registered messages.
        /// </summary>
        public static uint RegisterWindowMessage(string lpString)
        {
            lock (s_messages)
            {
                uint id;
                if (!s_messages.TryGetValue(lpString, out id))
                    s_messages[lpString] = id = (uint)(0xC000 + s_messages.Count);
                return id;
            }
        }
    }

    public static class WinINet
    {
        [Flags]
        public enum ConnectionStates
        {
            Modem = 0x1,
            LAN = 0x2,
            Proxy = 0x4,
            Offline = 0x20,
            Configured = 0x40,
        }

        /// <summary>
        /// Connected when an interface other than loopback is up.
        /// </summary>
        public static bool InternetGetConnectedState(ref ConnectionStates lpdwFlags, int dwReserved)
        {
            lpdwFlags = 0;
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback || nic.OperationalStatus != OperationalStatus.Up) continue;
                // Proxy is never set in this stub, while wininet sets it when the connection goes
                // through a proxy.
                lpdwFlags |= ConnectionStates.Configured | (nic.NetworkInterfaceType == NetworkInterfaceType.Ppp ? ConnectionStates.Modem : ConnectionStates.LAN);
            }
            if (lpdwFlags == 0) lpdwFlags = ConnectionStates.Offline;
            return (lpdwFlags & (ConnectionStates.LAN | ConnectionStates.Modem)) != 0;
        }
    }
}
