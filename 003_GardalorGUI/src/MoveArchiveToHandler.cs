/*
 * Declares a callback that takes one Archiving.FramePartWithReqId frame and returns nothing.
 */
namespace Gardalor.GUI
{
    public delegate void MoveArchiveToHandler(Archiving.FramePartWithReqId frame);
}
