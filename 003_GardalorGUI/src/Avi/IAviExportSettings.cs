namespace Gardalor.Avi
{
    /// <summary>
    /// Настройки выгрузки в AVI, которые читает выгрузка архива.
    /// </summary>
    public interface IAviExportSettings
    {
        double FpsVideoAvi { get; }
    }
}
