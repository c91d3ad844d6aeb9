using Gardalor.ClientServer;

namespace Gardalor
{
    public interface ICredentials
    {
        AuthInfo GetProfile();

        string GetServerAddress();
    }
}
