namespace Gardalor.GUI
{
    public interface IPluginReportSettings
    {
        IPluginToolSet GetPluginToolSet();
    }
}
