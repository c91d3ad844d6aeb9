namespace Gardalor.GUI
{
    public interface IPluginArchiveViewer
    {
    }
}
