// Stand-in for SlimDX (no real sound or graphics device): wave format tags.
namespace SlimDX.Multimedia
{
    public enum WaveFormatTag : short
    {
        Pcm = 1
    }
}
