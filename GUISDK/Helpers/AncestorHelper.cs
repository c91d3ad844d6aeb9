using System;
using System.Windows.Interop;

namespace GUISDK.Helpers
{
    public static class AncestorHelper
    {
        public static IntPtr FindActiveWindowHandle()
        {
            var window = ActiveWindow.Find();
            return window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
        }
    }
}
