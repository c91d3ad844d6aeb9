/*
 * Declares a void delegate type taking one CrossCameraStartData argument.
 */
namespace Gardalor.GUI
{
    public delegate void CrossCameraTrackingStarted(CrossCameraStartData startData);
}
