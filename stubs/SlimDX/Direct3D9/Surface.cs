// Stand-in for SlimDX (no real sound or graphics device): a texture level. Having no graphics
// memory, its pointer is null, which a D3DImage takes as "no back buffer".
namespace SlimDX.Direct3D9
{
    public class Surface : ComObject
    {
        internal Surface()
        {
        }
    }
}
