// Stands in for the maker's user32 declarations in Sony.MediaSoftware.Tools (NativeWin32): the window
// message constants, and SendMessage/GetFocus/SetFocus/IsWindow over the Windows Forms controls of this
// process (a message is handed to the control's window procedure).
namespace Sony.MediaSoftware.Tools
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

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

        public static IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            Control control = Control.FromHandle(hWnd);
            if (control == null) return IntPtr.Zero;
            Form form = control as Form;
            if (form != null && msg == (uint)WindowsMessages.SYSCOMMAND && wParam.ToInt32() == (int)SysCommands.SC_MAXIMIZE)
            {
                form.WindowState = FormWindowState.Maximized;
                return IntPtr.Zero;
            }
            object[] args = { Message.Create(hWnd, (int)msg, wParam, lParam) };
            s_wndProc.Invoke(control, args);
            return ((Message)args[0]).Result;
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
