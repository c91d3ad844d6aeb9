using System;
using Gardalor.ClientServer;
using Gardalor.GUI.Common.ClientConfig;

namespace Gardalor.CloudIntegration.Common
{
    public class CloudSingleUserCommonConfigProvider : ICloudSingleUserCommonConfigProvider
    {
        private readonly ICloudCommonConfigReceiver _cloudCommonConfigReceiver;

        public CloudSingleUserCommonConfigProvider(ICloudCommonConfigReceiver cloudCommonConfigReceiver)
        {
            _cloudCommonConfigReceiver = cloudCommonConfigReceiver;
        }

        public CloudConfigReceivingResult GetCommonConfig(ClientConnectionCredentialsBase credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (_cloudCommonConfigReceiver == null)
            {
                if (credentials.AuthenticationMode == AuthenticationMode.Cloud)
                    throw new ServerConnectionException("No cloud service is available.");

                return CloudConfigReceivingResult.NotNeedWork;
            }

            return _cloudCommonConfigReceiver.ReceiveCommonConfig(credentials) ?? CloudConfigReceivingResult.NotNeedWork;
        }

        public CloudConfigReceivingResult GetSingleUserCommonConfig(ICredentials credentials)
        {
            return GetCommonConfig(credentials as ClientConnectionCredentialsBase);
        }
    }
}
