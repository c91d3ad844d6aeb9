namespace Gardalor
{
    public interface IPluginClientRights
    {
        bool CanAccessEditingAnalystPluginsInClient { get; }

        bool CanUseDatabase { get; }

        bool CanUseReports { get; }

        bool CanEditParkingZoneCount { get; }
    }
}
