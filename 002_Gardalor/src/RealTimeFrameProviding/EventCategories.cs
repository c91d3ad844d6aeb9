namespace Gardalor.RealTimeFrameProviding
{
    public enum EventCategories
    {
        None,
        Unknown,
        Base,
        Common,
        Info,
        AlarmingState,
        ApplicationUI,
        DataEvent
    }
}
