using System;
using Gardalor.GUI.ToolPanelReports;
using GUISDK;
using Localization;

namespace Gardalor.GUI
{
    internal class ReportsButton : ToolPanelButton
    {
        private readonly IReportsGetter _reportsGetter;
        private readonly IPluginClientToolSet _pluginClientToolSet;
        private SidePanelPluginReports _reports;

        public ReportsButton(IReportsGetter reportsGetter, IPluginClientToolSet pluginClientToolSet)
            : base(Strings.GUI.ToolPanel.Reports, "Reports")
        {
            _reportsGetter = reportsGetter ?? throw new ArgumentNullException(nameof(reportsGetter));
            _pluginClientToolSet = pluginClientToolSet ?? throw new ArgumentNullException(nameof(pluginClientToolSet));
        }

        public void SetSelectedPlugin(Guid pluginId, IPluginReportSettings pluginReportSettings)
        {
            GetReports().SetSelectedPlugin(pluginId, pluginReportSettings);
        }

        protected override IUndockableContent TryGetContentInternal()
        {
            base.TryGetContentInternal();
            if (ContentInstance != null)
                return ContentInstance;

            return new UndockableContent(Text, false, true, GetReports());
        }

        private SidePanelPluginReports GetReports()
        {
            return _reports ?? (_reports = new SidePanelPluginReports(_reportsGetter, _pluginClientToolSet));
        }
    }
}
