/*
 * Event arguments that hand a found device's DeviceInformation to DeviceFound subscribers of an
 * IDeviceFinder.
 */
using System;

namespace Gardalor.Discovery
{
    public class DeviceFoundArgs : EventArgs
    {
        public DeviceInformation DeviceInformation;

        public DeviceFoundArgs(DeviceInformation deviceInformation)
        {
            DeviceInformation = deviceInformation;
        }
    }
}
