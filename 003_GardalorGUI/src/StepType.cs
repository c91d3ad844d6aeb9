namespace Gardalor.GUI
{
    public enum StepType
    {
        OneFrame,
        TenSeconds,
        AllCamerasEvents,
        SingleCameraEvents,
        NoEvents
    }
}
