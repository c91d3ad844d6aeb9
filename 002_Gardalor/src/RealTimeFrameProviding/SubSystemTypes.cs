namespace Gardalor.RealTimeFrameProviding
{
    public enum SubSystemTypes
    {
        Archiving
    }
}
