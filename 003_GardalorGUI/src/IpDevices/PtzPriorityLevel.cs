namespace Gardalor.IpDevices
{
    public enum PtzPriorityLevel
    {
        Normal
    }
}
