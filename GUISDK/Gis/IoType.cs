namespace Gardalor.Gis
{
    public enum IoType
    {
        Sensor,
        Relay
    }
}
