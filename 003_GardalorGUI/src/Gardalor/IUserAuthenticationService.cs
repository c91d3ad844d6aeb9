using Gardalor.Config;

namespace Gardalor
{
    public interface IUserAuthenticationService
    {
        User CurrentUser { get; }

        ConnectionData GetCurrentConnectionData();
    }
}
