/*
 * Adds to the generic report base an Initialized flag and an abstract Initialize hook. The hook
 * receives the plugin tool set, the report settings and a full-screen controller.
 */
namespace Gardalor.GUI.Reports
{
    public abstract class BasePluginReport<TReportState> : BaseReport<TReportState>, IPluginReport
    {
        public bool Initialized { get; set; }

        public abstract void Initialize(IPluginClientToolSet pluginClientReportSettings,
            IPluginReportSettings pluginReportSettings,
            IFullScreenController fullScreenController);
    }
}
