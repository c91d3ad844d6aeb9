/*
 * Enumerates three D3DStatus values with explicit numbers, and Unknown is the zero default.
 */
namespace Gardalor.GUI
{
    public enum D3DStatus
    {
        Unknown     = 0,
        
        Active      = 1,
        
        Disabled    = 2,
    }
}
