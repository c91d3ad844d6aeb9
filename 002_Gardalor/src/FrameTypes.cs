/*
 * Frame kinds; Undefined is the first member, so a default FrameTypes value is Undefined.
 */
namespace Gardalor
{
    public enum FrameTypes
    {
        Undefined,
        Picture,
        Sound
    }
}
