namespace Gardalor.Config
{
    public interface ICommonConfigReader
    {
        bool ConfigExists { get; }

        CommonConfig GetCommonConfig();
    }
}
