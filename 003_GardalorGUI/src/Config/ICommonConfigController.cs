using System;

namespace Gardalor.Config
{
    public interface ICommonConfigController : ICommonConfigReader
    {
        event Action ConfigChangedCritical;

        void SetCommonConfig(CommonConfig commonConfig);

        void ResetChangedConfigState();

        void OnConfigChangedCritical();
    }
}
