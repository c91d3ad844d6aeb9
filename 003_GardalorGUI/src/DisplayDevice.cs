/*
 * Mirrors an unmanaged display-device record for interop, with each string marshaled inline as a
 * fixed buffer of 32 or 128 characters.
 */
using System.Runtime.InteropServices;

namespace Gardalor.GUI
{
    internal struct DisplayDevice
    {
        [MarshalAs(UnmanagedType.U4)]
        public int cb;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DeviceName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceString;

        /// <summary>
        /// Marshaled as a 4-byte unsigned value, so the flags enum takes an integer-sized slot.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public DisplayDeviceStateFlags StateFlags;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceID;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string DeviceKey;
    }
}
