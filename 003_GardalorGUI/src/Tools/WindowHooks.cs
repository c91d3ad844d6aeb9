using System;

namespace Gardalor.Tools
{
    public static class WindowHooks
    {
        public static IntPtr GetD3DImageVisibilityChange(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }
    }
}
