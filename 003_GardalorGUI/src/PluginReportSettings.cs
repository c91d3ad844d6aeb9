namespace Gardalor.GUI
{
    internal class PluginReportSettings : IPluginReportSettings
    {
        IPluginToolSet IPluginReportSettings.GetPluginToolSet()
        {
            return PluginToolSet.Instance;
        }
    }
}
