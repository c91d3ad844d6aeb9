namespace Gardalor.Gis
{
    /// <summary>
    /// Камера, нанесенная на карту.
    /// </summary>
    public interface IOverlay
    {
        GisObject SecObject();
    }
}
