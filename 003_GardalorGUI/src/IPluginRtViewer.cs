namespace Gardalor.GUI
{
    public interface IPluginRtViewer
    {
    }
}
