// Stand-in for SlimDX (no real sound or graphics device): description of a wave format.
namespace SlimDX.Multimedia
{
    public class WaveFormat
    {
        public WaveFormatTag FormatTag { get; set; }

        public short Channels { get; set; }

        public int SamplesPerSecond { get; set; }

        public int AverageBytesPerSecond { get; set; }

        public short BlockAlignment { get; set; }

        public short BitsPerSample { get; set; }

        internal bool IsValidPcm =>
            FormatTag == WaveFormatTag.Pcm
            && Channels > 0
            && (BitsPerSample == 8 || BitsPerSample == 16 || BitsPerSample == 24 || BitsPerSample == 32)
            && SamplesPerSecond > 0
            && BlockAlignment == Channels * BitsPerSample / 8
            && AverageBytesPerSecond == SamplesPerSecond * BlockAlignment;
    }
}
