using Gardalor.Archiving;

namespace Gardalor.GUI
{
    /// <summary>
    /// Настройки просмотрщика архива, которые применяет просмотрщик архива.
    /// </summary>
    public class ArchiveViewerSettings : VideoViewerSettings
    {
        public ArchiveViewerSettings(IArchiveProviderCreator archiveProviderCreator, IArchiveIntervalsProvider archiveIntervalsProvider = null)
        {
            ArchiveProviderCreator = archiveProviderCreator;
            ArchiveIntervalsProvider = archiveIntervalsProvider;
        }

        public IArchiveProviderCreator ArchiveProviderCreator { get; }

        public IArchiveIntervalsProvider ArchiveIntervalsProvider { get; }

        public bool IsDeviceArchive { get; set; }

        public bool DisplayIntervalSelectionControl { get; set; }

        public bool DisableShowActionsPanelByDefault { get; set; }

        public bool IsActionsPanelVisible { get; set; }

        public bool IsArchiveGridMode { get; set; }

        public bool NeedShowTimeline { get; set; } = true;

        public bool IsHideFragmentsBtnVisible { get; set; }

        public bool IsArchivePlaySpeedSliderVisible { get; set; } = true;

        public bool IsDateTimePickerVisible { get; set; } = true;

        public bool ShouldStartPlay { get; set; }

        public bool IsNeedRelocateButtons { get; set; }

        public bool IsPrintBtnVisible { get; set; }

        public bool IsSaveBtnVisible { get; set; }

        public bool LoadFragmentsAndShowFragmentsPanel { get; set; } = true;
    }
}
