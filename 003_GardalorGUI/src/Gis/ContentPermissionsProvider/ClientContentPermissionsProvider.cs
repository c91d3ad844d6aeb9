namespace Gardalor.GUI.Gis.ContentPermissionsProvider
{
    public sealed class ClientContentPermissionsProvider : IContentPermissionsProvider
    {
        public bool IsConfigurationActionsEnabled => false;

        public bool IsClientActionsEnabled => true;
    }
}
