namespace Gardalor.Config
{
    public interface ICommonConfigController : ICommonConfigReader
    {
        void SetCommonConfig(CommonConfig commonConfig);

        void ResetChangedConfigState();
    }
}
