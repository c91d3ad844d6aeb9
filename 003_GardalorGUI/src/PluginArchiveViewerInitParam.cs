namespace Gardalor.GUI
{
    /// <summary>
    /// Параметры инициализации просмотрщика архива, созданного для плагина.
    /// </summary>
    public class PluginArchiveViewerInitParam : ArchiveViewerInitParams
    {
        public PluginArchiveViewerInitParam(ITimeZoneSettingsProvider timeZoneSettingsProvider)
            : base(timeZoneSettingsProvider)
        {
        }
    }
}
