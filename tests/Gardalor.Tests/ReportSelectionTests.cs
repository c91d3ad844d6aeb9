using System;
using System.Collections.Generic;
using Gardalor.GUI;
using Gardalor.GUI.Reports;
using Gardalor.GUI.ToolPanelReports;
using Xunit;

namespace Gardalor.Tests
{
    public class ReportSelectionTests
    {
        private abstract class TestReport : IPluginReport
        {
            public abstract Guid PluginId { get; }
            public string ButtonReportText => "Build";
            public bool IsAutoBuildReportAtStartup => false;
            public bool IsReportContentScrollDisabled => false;
            public bool Initialized { get; set; }
            public IPluginReportSettings Settings { get; private set; }
            public event Action SuccesCompleted { add { } remove { } }
            public event Action<string> ExeptionOccured { add { } remove { } }
            public object GetSettingsControl() => null;
            public object GetPresentationControl() => null;
            public void BuildReport() { }
            public void CancelReportBuilding() { }
            public void Dispose() { }

            public void Initialize(IPluginClientToolSet pluginClientReportSettings, IPluginReportSettings pluginReportSettings,
                IFullScreenController fullScreenController)
            {
                Settings = pluginReportSettings;
            }
        }

        private sealed class FirstReport : TestReport
        {
            public override Guid PluginId => Guid.Parse("11111111-0000-0000-0000-000000000001");
        }

        private sealed class SecondReport : TestReport
        {
            public override Guid PluginId => Guid.Parse("11111111-0000-0000-0000-000000000002");
        }

        private sealed class ToolSet : IPluginClientToolSet
        {
            public IPluginsConfigReader ConfigReader => null;

            public Dictionary<Guid, object> SendChannelsCommand(Guid pluginId, List<Guid> channelsIds, object cmdObj) => new Dictionary<Guid, object>();
        }

        private sealed class Settings : IPluginReportSettings
        {
            public IPluginToolSet GetPluginToolSet() => null;
        }

        [Fact]
        public void OffersRegisteredReportsAndOpensTheSelectedPluginsReport()
        {
            var getter = new ReportsGetter();
            getter.Add(() => new FirstReport());
            getter.Add(() => new SecondReport());
            var vm = new ReportSelectionViewModel(getter, new ToolSet(), null);

            Assert.Equal(new[] { typeof(FirstReport), typeof(SecondReport) }, vm.Reports.ConvertAll(r => r.ReportType));
            Assert.Equal(typeof(FirstReport), vm.CurrentReportModel.ReportType);

            var settings = new Settings();
            vm.SetSelectedPlugin(new SecondReport().PluginId, settings);

            var second = (SecondReport)getter.GetReport(typeof(SecondReport));
            Assert.Equal(typeof(SecondReport), vm.CurrentReportModel.ReportType);
            Assert.True(second.Initialized);
            Assert.Same(settings, second.Settings);
            Assert.False(((FirstReport)getter.GetReport(typeof(FirstReport))).Initialized);
        }
    }
}
