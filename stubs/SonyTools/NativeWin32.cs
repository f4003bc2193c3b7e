// Stands in for the maker's user32 declarations in Sony.MediaSoftware.Tools (NativeWin32): the window
// message constants, and SendMessage/GetFocus/SetFocus/IsWindow over the Windows Forms controls of this
// process (a message is handed to the control's window procedure, on the control's own thread).
// FindWindow and SendMessage also reach the top-level forms of the user's other processes on this machine,
// as user32 does: from its first FindWindow on, a process answers them on a Unix domain socket named by its
// process id in the user's config folder (~/.config/NativeWin32). A window's class name is its form's type
// name (Windows Forms makes up its own class names on Windows). The receiving process hands each message to
// the window's procedure on its UI thread; WM_COPYDATA's data is copied over and its COPYDATASTRUCT built in
// the receiver's memory, as Windows does.
namespace Sony.MediaSoftware.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using Mono.Unix;

    public static class NativeWin32
    {
        /// <summary>Private message asking a running instance to quit (the main form's WM_CUSTOM_QUIT); the
        /// form answers it with Close(), which itself sends the system WM_CLOSE (0x0010).</summary>
        public const int WM_CLOSE = 0x040B;
        public const int WM_COPYDATA = 0x004A;
        public const int WM_HELP = 0x0053;
        public const int WM_POWERBROADCAST = 0x0218;
        public const int WM_DEVICECHANGE = 0x0219;
        /// <summary>Private message asking a running instance to show itself.</summary>
        public const int WM_SHOW = 0x8000 + 1;
        public const uint SMTO_NORMAL = 0x0000;
        public const int PBT_APMRESUMESUSPEND = 0x0007;

        public enum WindowsMessages : uint
        {
            SYSCOMMAND = 0x0112,
        }

        public enum SysCommands : int
        {
            SC_MAXIMIZE = 0xF030,
        }

        /// <summary>
        /// Bits answered in lParam to the AutoPlay query.
        /// </summary>
        public enum ReasonCode : int
        {
            NO_LOGO_HALT_CELA = 0x0001,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        private static readonly MethodInfo s_wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        private static readonly string s_folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NativeWin32");
        // window handles found in other processes -> the socket of their process
        private static readonly Dictionary<IntPtr, string> s_remote = new Dictionary<IntPtr, string>();
        private static Socket s_listener;
        private static string s_socket;

        /// <summary>
        /// The first top-level form of this process, then of the user's other processes, whose type name
        /// and caption match (null or empty matches any).
        /// </summary>
        public static IntPtr FindWindow(string lpClassName, string lpWindowName)
        {
            Listen();
            IntPtr hWnd = Find(lpClassName ?? string.Empty, lpWindowName ?? string.Empty);
            if (hWnd != IntPtr.Zero) return hWnd;
            foreach (string peer in Directory.GetFiles(s_folder))
            {
                if (peer == s_socket) continue;
                try
                {
                    hWnd = (IntPtr)Ask(peer, Timeout.Infinite, delegate(BinaryWriter writer)
                    {
                        writer.Write("find");
                        writer.Write(lpClassName ?? string.Empty);
                        writer.Write(lpWindowName ?? string.Empty);
                    });
                }
                catch (SocketException)
                {
                    File.Delete(peer); // left by a process that has ended
                    continue;
                }
                if (hWnd == IntPtr.Zero) continue;
                lock (s_remote) s_remote[hWnd] = peer;
                return hWnd;
            }
            return IntPtr.Zero;
        }

        private static IntPtr Find(string className, string windowName)
        {
            foreach (Form form in Application.OpenForms)
                if ((className.Length == 0 || form.GetType().FullName == className) && (windowName.Length == 0 || form.Text == windowName) && form.IsHandleCreated)
                    return form.Handle;
            return IntPtr.Zero;
        }

        private static long Ask(string peer, int timeout, Action<BinaryWriter> request)
        {
            using (Socket socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified))
            {
                socket.ReceiveTimeout = timeout;
                socket.Connect(new UnixEndPoint(peer));
                using (NetworkStream stream = new NetworkStream(socket))
                {
                    request(new BinaryWriter(stream));
                    return new BinaryReader(stream).ReadInt64();
                }
            }
        }

        private static void Listen()
        {
            lock (s_remote)
            {
                if (s_listener != null) return;
                Directory.CreateDirectory(s_folder);
                s_socket = Path.Combine(s_folder, Process.GetCurrentProcess().Id.ToString());
                File.Delete(s_socket); // left by an ended process of the same id
                s_listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
                s_listener.Bind(new UnixEndPoint(s_socket));
                s_listener.Listen(8);
                AppDomain.CurrentDomain.ProcessExit += delegate { File.Delete(s_socket); };
                new Thread(delegate() { while (true) ThreadPool.QueueUserWorkItem(Answer, s_listener.Accept()); }) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Answers one FindWindow or SendMessage of another process.
        /// </summary>
        private static void Answer(object state)
        {
            try
            {
                using (Socket socket = (Socket)state)
                using (NetworkStream stream = new NetworkStream(socket))
                {
                    BinaryReader reader = new BinaryReader(stream);
                    BinaryWriter writer = new BinaryWriter(stream);
                    if (reader.ReadString() == "find")
                    {
                        writer.Write((long)Find(reader.ReadString(), reader.ReadString()));
                        return;
                    }
                    IntPtr hWnd = (IntPtr)reader.ReadInt64();
                    uint msg = reader.ReadUInt32();
                    IntPtr wParam = (IntPtr)reader.ReadInt64();
                    IntPtr lParam = (IntPtr)reader.ReadInt64();
                    if (msg != WM_COPYDATA)
                    {
                        writer.Write((long)SendMessage(hWnd, msg, wParam, lParam));
                        return;
                    }
                    COPYDATASTRUCT cds = new COPYDATASTRUCT();
                    cds.dwData = lParam;
                    byte[] data = reader.ReadBytes(reader.ReadInt32());
                    cds.cbData = data.Length;
                    cds.lpData = Marshal.AllocHGlobal(data.Length);
                    IntPtr copy = Marshal.AllocHGlobal(Marshal.SizeOf(cds));
                    try
                    {
                        Marshal.Copy(data, 0, cds.lpData, data.Length);
                        Marshal.StructureToPtr(cds, copy, false);
                        writer.Write((long)SendMessage(hWnd, msg, wParam, copy));
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(copy);
                        Marshal.FreeHGlobal(cds.lpData);
                    }
                }
            }
            catch (IOException)
            {
                // the asking process went away
            }
            catch (InvalidOperationException)
            {
                // the window closed meanwhile
            }
        }

        public static IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            IntPtr result;
            Send(hWnd, msg, wParam, lParam, Timeout.Infinite, out result);
            return result;
        }

        /// <summary>
        /// SendMessage that waits at most uTimeout milliseconds for the window's answer: 0 when it did
        /// not come in time (the window still handles the message).
        /// </summary>
        public static IntPtr SendMessageTimeout(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam, uint fuFlags, uint uTimeout, out IntPtr lpdwResult)
        {
            return Send(hWnd, msg, wParam, lParam, (int)uTimeout, out lpdwResult) ? new IntPtr(1) : IntPtr.Zero;
        }

        private static bool Send(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam, int timeout, out IntPtr result)
        {
            result = IntPtr.Zero;
            string peer;
            lock (s_remote)
                s_remote.TryGetValue(hWnd, out peer);
            if (peer != null)
            {
                try
                {
                    result = (IntPtr)Ask(peer, timeout, delegate(BinaryWriter writer)
                    {
                        writer.Write("send");
                        writer.Write((long)hWnd);
                        writer.Write(msg);
                        writer.Write((long)wParam);
                        if (msg != WM_COPYDATA)
                        {
                            writer.Write((long)lParam);
                            return;
                        }
                        COPYDATASTRUCT cds = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
                        byte[] data = new byte[cds.cbData];
                        Marshal.Copy(cds.lpData, data, 0, data.Length);
                        writer.Write((long)cds.dwData);
                        writer.Write(data.Length);
                        writer.Write(data);
                    });
                    return true;
                }
                catch (IOException)
                {
                    return false; // no answer in time
                }
            }
            Control control = Control.FromHandle(hWnd);
            if (control == null) return false;
            if (control.InvokeRequired)
            {
                IAsyncResult call = control.BeginInvoke(new Func<IntPtr>(delegate { return SendMessage(hWnd, msg, wParam, lParam); }));
                if (!call.AsyncWaitHandle.WaitOne(timeout)) return false;
                result = (IntPtr)control.EndInvoke(call);
                return true;
            }
            Form form = control as Form;
            if (form != null && msg == (uint)WindowsMessages.SYSCOMMAND && wParam.ToInt32() == (int)SysCommands.SC_MAXIMIZE)
            {
                form.WindowState = FormWindowState.Maximized;
                return true;
            }
            object[] args = { Message.Create(hWnd, (int)msg, wParam, lParam) };
            s_wndProc.Invoke(control, args);
            result = ((Message)args[0]).Result;
            return true;
        }

        public static IntPtr GetFocus()
        {
            Control control = Form.ActiveForm;
            ContainerControl container;
            while ((container = control as ContainerControl) != null && container.ActiveControl != null)
                control = container.ActiveControl;
            return control != null && control.Focused ? control.Handle : IntPtr.Zero;
        }

        public static IntPtr SetFocus(IntPtr hWnd)
        {
            IntPtr previous = GetFocus();
            Control control = Control.FromHandle(hWnd);
            if (control != null) control.Focus();
            return previous;
        }

        public static bool IsWindow(IntPtr hWnd)
        {
            Control control = Control.FromHandle(hWnd);
            return control != null && !control.IsDisposed;
        }
    }
}
