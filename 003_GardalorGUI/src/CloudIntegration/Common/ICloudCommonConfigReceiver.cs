using Gardalor.ClientServer;

namespace Gardalor.CloudIntegration.Common
{
    public interface ICloudCommonConfigReceiver
    {
        CloudConfigReceivingResult ReceiveCommonConfig(ClientConnectionCredentialsBase credentials);
    }
}
