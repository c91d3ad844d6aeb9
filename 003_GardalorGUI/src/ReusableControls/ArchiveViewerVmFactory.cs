namespace Gardalor.GUI.ReusableControls
{
    /// <summary>
    /// Создает обертки просмотрщика архива над просмотрщиками, которые дает фабрика SDK.
    /// </summary>
    internal class ArchiveViewerVmFactory : IArchiveViewerVmFactory
    {
        private readonly ISdkGuiFabric _sdkGuiFabric;

        public ArchiveViewerVmFactory(ISdkGuiFabric sdkGuiFabric)
        {
            _sdkGuiFabric = sdkGuiFabric;
        }

        public IArchiveViewerWrapperVm Create()
        {
            return new ArchiveViewerWrapperVm((ArchiveViewer)_sdkGuiFabric.CreateArchiveViewer());
        }
    }
}
