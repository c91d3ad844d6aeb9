using Gardalor.Config;

namespace Gardalor.ClientServer.ClientLib
{
    public interface ISingleUserConfigProvider
    {
        CommonConfig GetSingleUserConfig(ClientsConfigPriority priority);
    }
}
