using System.Drawing;
using System.Runtime.InteropServices;

namespace Gardalor.GUI.Videowall
{
    internal static class MouseActionsNativeMethods
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetCursorPos(out Point point);
    }
}
