namespace Gardalor.Archiving
{
    public delegate bool VisualizeFramePartHandler(FramePartWithReqId framePart);
}
