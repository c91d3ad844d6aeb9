namespace Gardalor.Config
{
    public enum CameraStreamRole
    {
        VideoStream,
        PositionTracking
    }
}
