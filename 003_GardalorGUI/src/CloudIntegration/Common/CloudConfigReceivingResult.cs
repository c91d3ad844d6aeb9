using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.CloudIntegration.Common
{
    public class CloudConfigReceivingResult
    {
        public CloudConfigReceivingResult(CommonConfig commonConfig, CloudConfigReceivingWarnings warning, List<string> obsoletedSystems = null)
        {
            CommonConfig = commonConfig;
            Warning = warning;
            ObsoletedSystems = obsoletedSystems ?? new List<string>();
        }

        private CloudConfigReceivingResult()
        {
            IsNotNeedWork = true;
            ObsoletedSystems = new List<string>();
        }

        public static CloudConfigReceivingResult NotNeedWork { get; } = new CloudConfigReceivingResult();

        public bool IsNotNeedWork { get; }

        public CommonConfig CommonConfig { get; }

        public CloudConfigReceivingWarnings Warning { get; }

        public List<string> ObsoletedSystems { get; }

        public bool IsSuccessCloudCommonConfigСreation => !IsNotNeedWork && CommonConfig != null;

        public string GetObsoletedSystemsInfoText()
        {
            return string.Join(System.Environment.NewLine, ObsoletedSystems);
        }
    }
}
