namespace Gardalor.Network
{
    public enum InterprocessEventsListenOption
    {
        ReadLastEventAsync
    }
}
