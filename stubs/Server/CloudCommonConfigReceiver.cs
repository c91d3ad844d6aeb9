// Stand-in for the cloud sign-in service: a user of the configuration who signs in through the
// cloud (-cloud) receives the configured systems as that user sees them; other credentials need no cloud.
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.CloudIntegration.Common;
using Localization;

namespace Server
{
    internal class CloudCommonConfigReceiver : ICloudCommonConfigReceiver
    {
        private readonly ServerConfiguration _configuration;

        public CloudCommonConfigReceiver(ServerConfiguration configuration)
        {
            _configuration = configuration;
        }

        public CloudConfigReceivingResult ReceiveCommonConfig(ClientConnectionCredentialsBase credentials)
        {
            if (credentials.AuthenticationMode != AuthenticationMode.Cloud || !(credentials is Credentials cloudCredentials))
                return CloudConfigReceivingResult.NotNeedWork;

            AuthInfo authInfo = cloudCredentials.GetAuthInfo();
            var user = _configuration.FindUser(authInfo.UserName, authInfo.Password)
                ?? throw new ServerNotAuthentificatedException(Strings.Common.MsgWrongAuthentificate);
            return new CloudConfigReceivingResult(_configuration.GetUserConfig(user), CloudConfigReceivingWarnings.None);
        }
    }
}
