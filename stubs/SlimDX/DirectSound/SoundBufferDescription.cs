// Stand-in for SlimDX (no real sound or graphics device): what a playback buffer is made of.
using SlimDX.Multimedia;

namespace SlimDX.DirectSound
{
    public struct SoundBufferDescription
    {
        public BufferFlags Flags { get; set; }

        public int SizeInBytes { get; set; }

        public WaveFormat Format { get; set; }
    }
}
