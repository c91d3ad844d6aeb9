using Gardalor.CloudIntegration.Common;

namespace Gardalor.GUI.Common.ClientConfig
{
    public interface ICloudSingleUserCommonConfigProvider
    {
        CloudConfigReceivingResult GetSingleUserCommonConfig(ICredentials credentials);
    }
}
