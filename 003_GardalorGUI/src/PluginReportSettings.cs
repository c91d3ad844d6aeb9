/*
 * Stateless report settings whose only job is to hand out the shared plugin tool set.
 */
namespace Gardalor.GUI
{
    internal class PluginReportSettings : IPluginReportSettings
    {
        public static readonly PluginReportSettings Empty = new PluginReportSettings();

        IPluginToolSet IPluginReportSettings.GetPluginToolSet()
        {
            return PluginToolSet.Instance;
        }
    }
}
