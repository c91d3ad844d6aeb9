// Stand-in for SlimDX (no real sound or graphics device): extensible wave format.
namespace SlimDX.Multimedia
{
    public class WaveFormatExtensible : WaveFormat
    {
    }
}
