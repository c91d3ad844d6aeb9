using Gardalor.Config;

namespace Gardalor.GUI.Common.ClientConfig
{
    public interface IClientConfigsProvider
    {
        CommonConfig CommonConfig { get; }

        bool IsProxyServers { get; }

        bool IsDigitalSignatureEnabled { get; }

        string DigitalSignatureCertificateThumbprint { get; }

        bool ShowSelfDiagnosticsNotifications { get; }
    }
}
