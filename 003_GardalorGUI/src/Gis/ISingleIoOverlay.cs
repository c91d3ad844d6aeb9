namespace Gardalor.Gis
{
    /// <summary>
    /// Датчик или реле, нанесенные на карту.
    /// </summary>
    public interface ISingleIoOverlay
    {
        GisObject SecObject();
    }
}
