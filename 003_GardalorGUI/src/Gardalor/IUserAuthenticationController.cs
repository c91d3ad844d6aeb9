using System;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor
{
    public interface IUserAuthenticationController
    {
        User CurrentUser { get; }

        void SetAuthenticationModeAndReload(AuthenticationMode authenticationMode);

        void SaveUserPreferencesSettings(Credentials credentials);

        void RegisterViewerConnection(Guid userId, string clientIp, string hostName, string domainName, string clientType);

        EventInitiator GetInitiator();

        global::UserCredentials GetUserCredentials();

        void SaveCredentials(global::UserCredentials credentials);
    }
}
