// Stand-in for SlimDX (no real sound or graphics device): a playback buffer of a device.
namespace SlimDX.DirectSound
{
    public class SecondarySoundBuffer : SoundBuffer
    {
        public SecondarySoundBuffer(DirectSound device, SoundBufferDescription description)
            : base(device, description)
        {
        }
    }
}
