// Stand-in helper for the outside window utilities (removing title-bar buttons through the window style): used by the WpfUtil stand-ins.
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Renmerix
{
    internal static class WindowStyleUtil
    {
        public const int WS_MAXIMIZEBOX = 0x10000;
        public const int WS_MINIMIZEBOX = 0x20000;
        private const int GWL_STYLE = -16;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Clears the style bits of the window; before the window has a handle, waits for SourceInitialized.
        /// </summary>
        public static void RemoveStyle(Window window, int style)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            if (hwnd == IntPtr.Zero)
            {
                window.SourceInitialized += (s, e) => RemoveStyle(window, style);
                return;
            }
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~style);
        }
    }
}
