using Gardalor.Config;

namespace Gardalor
{
    public interface IClientSystemInfoController
    {
        void AddSystemInfo(string systemName, CommonConfig commonConfig);
    }
}
