namespace Gardalor.GUI.Gis.ContentPermissionsProvider
{
    public interface IContentPermissionsProvider
    {
        bool IsConfigurationActionsEnabled { get; }

        bool IsClientActionsEnabled { get; }
    }
}
