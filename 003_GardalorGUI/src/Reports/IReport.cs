using System;

namespace Gardalor.GUI.Reports
{
    public interface IReport : IDisposable
    {
        Guid PluginId { get; }

        string ButtonReportText { get; }

        bool IsAutoBuildReportAtStartup { get; }

        bool IsReportContentScrollDisabled { get; }

        event Action SuccesCompleted;

        event Action<string> ExeptionOccured;

        object GetSettingsControl();

        object GetPresentationControl();

        void BuildReport();

        void CancelReportBuilding();
    }
}
