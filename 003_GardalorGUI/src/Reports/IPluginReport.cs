namespace Gardalor.GUI.Reports
{
    public interface IPluginReport : IReport
    {
        bool Initialized { get; set; }

        void Initialize(IPluginClientToolSet pluginClientReportSettings,
            IPluginReportSettings pluginReportSettings,
            IFullScreenController fullScreenController);
    }
}
