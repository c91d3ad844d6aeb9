// Stand-in for SlimDX (no real sound or graphics device): what a capture buffer is made of.
using SlimDX.Multimedia;

namespace SlimDX.DirectSound
{
    public struct CaptureBufferDescription
    {
        public WaveFormat Format { get; set; }

        public int BufferBytes { get; set; }

        public bool WaveMapped { get; set; }

        public bool ControlEffects { get; set; }
    }
}
