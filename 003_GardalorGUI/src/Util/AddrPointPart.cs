namespace Gardalor.Util
{
    public enum AddrPointPart
    {
        Host,
        Port
    }
}
