namespace Gardalor.Gis
{
    public enum ObjectType
    {
        Camera,
        Sensor,
        Relay,
        GroupingObject
    }
}
