using Gardalor.ClientServer;

namespace Gardalor.GUI.Authentication.Cloud
{
    public interface IClientCloudAuthenticator
    {
        ClientCloudAuthenticationResult TryAuthorize(ClientConnectionCredentialsBase credentials);
    }
}
