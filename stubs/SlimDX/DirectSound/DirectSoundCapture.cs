// Stand-in for SlimDX (no real sound or graphics device): the capture device. It lists one
// default device, and its buffers record silence.
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace SlimDX.DirectSound
{
    public class DirectSoundCapture : ComObject
    {
        public DirectSoundCapture()
            : this(Guid.Empty)
        {
        }

        public DirectSoundCapture(Guid device)
        {
            if (GetDevices().All(d => d.DriverGuid != device))
            {
                throw new DirectSoundException($"No capture device {device}.");
            }
        }

        public static ReadOnlyCollection<DeviceInformation> GetDevices()
        {
            return new ReadOnlyCollection<DeviceInformation>(new[]
            {
                new DeviceInformation("Primary Sound Capture Driver", Guid.Empty)
            });
        }
    }
}
