namespace Gardalor.GUI
{
    /// <summary>
    /// Просмотрщики клиента для плагинов.
    /// </summary>
    public interface ISdkGuiFabric
    {
        IPluginArchiveViewer CreateArchiveViewer();

        IPluginRtViewer CreatePluginRtVideoViewer();

        IMcLogger GetAlrMgrLogger();
    }
}
