// Stand-in for SlimDX (no real sound or graphics device): one entry of a device list.
using System;

namespace SlimDX.DirectSound
{
    public class DeviceInformation
    {
        internal DeviceInformation(string description, Guid driverGuid)
        {
            Description = description;
            DriverGuid = driverGuid;
        }

        public string Description { get; }

        public Guid DriverGuid { get; }
    }
}
