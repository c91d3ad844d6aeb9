// Stand-in for SlimDX (no real sound or graphics device): cooperative levels of a sound device.
namespace SlimDX.DirectSound
{
    public enum CooperativeLevel
    {
        Normal = 1
    }
}
