using System;
using System.Runtime.InteropServices;

namespace Gardalor.GUI
{
    public static class NativeMethods
    {
        public static void TerminateProcess(uint exitCode)
        {
            TerminateProcess(GetCurrentProcess(), exitCode);
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool TerminateProcess(IntPtr processHandle, uint exitCode);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentProcess();
    }
}
