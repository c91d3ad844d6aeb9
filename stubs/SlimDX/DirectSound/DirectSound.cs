// Stand-in for SlimDX (no real sound or graphics device): the playback device. It lists one
// default device, and its buffers play into a clock instead of a sound card.
using System;
using System.Collections.ObjectModel;

namespace SlimDX.DirectSound
{
    public class DirectSound : ComObject
    {
        public DirectSound()
        {
        }

        internal bool IsCooperativeLevelSet { get; private set; }

        public static ReadOnlyCollection<DeviceInformation> GetDevices()
        {
            return new ReadOnlyCollection<DeviceInformation>(new[]
            {
                new DeviceInformation("Primary Sound Driver", Guid.Empty)
            });
        }

        public void SetCooperativeLevel(IntPtr windowHandle, CooperativeLevel level)
        {
            ThrowIfDisposed();
            if (windowHandle == IntPtr.Zero)
            {
                throw new DirectSoundException("A window handle is needed for the cooperative level.");
            }

            IsCooperativeLevelSet = true;
        }
    }
}
