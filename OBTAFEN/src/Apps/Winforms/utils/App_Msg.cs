using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OBTAFEN.Apps.Winforms.utils
{
    /// <summary>
    /// The data of a WM_COPYDATA message: dwData a value, lpData cbData bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct tagCOPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }

    /// <summary>
    /// Window messages to the windows of this process, delivered to the target window's WndProc
    /// on the thread that owns it: a post returns at once, a send waits for the window to handle
    /// it. A handle that is no window of this process (another program's) goes to user32 on
    /// Windows; elsewhere (Mono on Linux, whose libMonoSupportW only prints some of these calls)
    /// nothing is delivered and a post returns false, a send 0.
    /// </summary>
    public static class App_Msg
    {
        private static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        private const uint SWP_SHOWWINDOW = 0x40;
        private static readonly bool HasUser32 = Environment.OSVersion.Platform == PlatformID.Win32NT;

        private static class User32
        {
            [DllImport("user32.dll")]
            internal static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
            [DllImport("user32.dll")]
            internal static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
            [DllImport("user32.dll")]
            internal static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, ref tagCOPYDATASTRUCT lParam);
            [DllImport("user32.dll")]
            internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
        }

        public static bool PostMessage(IntPtr hWnd, uint msg, uint wParam, int lParam)
        {
            return PostMessage(hWnd, msg, wParam, new IntPtr(lParam));
        }

        /// <summary>
        /// A pointer (text in unmanaged memory) goes as IntPtr: an int would cut it in a 64-bit process.
        /// </summary>
        public static bool PostMessage(IntPtr hWnd, uint msg, uint wParam, IntPtr lParam)
        {
            Control target = Control.FromHandle(hWnd);
            if (target == null)
                return HasUser32 && User32.PostMessage(hWnd, msg, new IntPtr(wParam), lParam);
            Message m = Message.Create(hWnd, (int)msg, new IntPtr(wParam), lParam);
            target.BeginInvoke(new Action(() => target.WindowTarget.OnMessage(ref m)));
            return true;
        }

        public static int SendMessage(IntPtr hWnd, uint msg, uint wParam, int lParam)
        {
            Control target = Control.FromHandle(hWnd);
            if (target == null)
                return HasUser32 ? User32.SendMessage(hWnd, msg, new IntPtr(wParam), new IntPtr(lParam)).ToInt32() : 0;
            Message m = Message.Create(hWnd, (int)msg, new IntPtr(wParam), new IntPtr(lParam));
            target.Invoke(new Action(() => target.WindowTarget.OnMessage(ref m)));
            return m.Result.ToInt32();
        }

        /// <summary>
        /// WM_COPYDATA: the structure is handed to the window through lParam and is valid until
        /// the window has handled the message.
        /// </summary>
        public static int SendMessage(IntPtr hWnd, uint msg, int wParam, ref tagCOPYDATASTRUCT lParam)
        {
            Control target = Control.FromHandle(hWnd);
            if (target == null)
                return HasUser32 ? User32.SendMessage(hWnd, msg, new IntPtr(wParam), ref lParam).ToInt32() : 0;
            IntPtr data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(tagCOPYDATASTRUCT)));
            try
            {
                Marshal.StructureToPtr(lParam, data, false);
                Message m = Message.Create(hWnd, (int)msg, new IntPtr(wParam), data);
                target.Invoke(new Action(() => target.WindowTarget.OnMessage(ref m)));
                return m.Result.ToInt32();
            }
            finally
            {
                Marshal.FreeHGlobal(data);
            }
        }

        /// <summary>
        /// Moves and sizes the window; HWND_TOPMOST (-1) keeps a form above the others and
        /// SWP_SHOWWINDOW (0x40) shows it.
        /// </summary>
        public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags)
        {
            Control target = Control.FromHandle(hWnd);
            if (target == null)
                return HasUser32 && User32.SetWindowPos(hWnd, hWndInsertAfter, X, Y, cx, cy, uFlags);
            target.Invoke(new Action(() =>
            {
                target.Bounds = new Rectangle(X, Y, cx, cy);
                Form form = target as Form;
                if (form != null && hWndInsertAfter == HWND_TOPMOST)
                    form.TopMost = true;
                if ((uFlags & SWP_SHOWWINDOW) != 0)
                    target.Show();
            }));
            return true;
        }
    }
}
