/*
 * Declares a void delegate that takes one boolean argument, startData.
 */
namespace Gardalor.GUI
{
    public delegate void CrossCameraTrackingNextFrameRequested(bool startData);
}
