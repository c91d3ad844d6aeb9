namespace Gardalor.GUI.Common.ClientConfig
{
    public interface IClientConfigsController
    {
        bool ShowSelfDiagnosticsNotifications { set; }
    }
}
