namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Параметры просмотрщика ролика сопровождения: имя канала в заголовке меняется с отрезком ролика.
    /// </summary>
    internal class CrossCameraTrackingViewerInitParams : ArchiveViewerInitParams
    {
        public CrossCameraTrackingViewerInitParams(CrossCameraTrackingArchiveExportable archiveExportable)
        {
            ArchiveExportable = archiveExportable;
        }

        public CrossCameraTrackingArchiveExportable ArchiveExportable { get; }

        public void SetChannelName(string channelName)
        {
            ChannelName = channelName;
        }
    }
}
