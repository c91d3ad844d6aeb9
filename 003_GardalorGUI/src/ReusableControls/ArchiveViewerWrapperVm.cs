using System;
using Gardalor.GUI.ArchiveEpisodes;
using GUISDK.Helpers;

namespace Gardalor.GUI.ReusableControls
{
    /// <summary>
    /// Просмотрщик архива, показывающий канал на время или эпизод архива с его интервалом.
    /// </summary>
    internal sealed class ArchiveViewerWrapperVm : BaseViewModel, IArchiveViewerWrapperVm
    {
        public ArchiveViewerWrapperVm(ArchiveViewer viewer)
        {
            Viewer = viewer ?? throw new ArgumentNullException(nameof(viewer));
        }

        public ArchiveViewer Viewer { get; }

        public IVisualTimeIntervalSelectorVm IntervalSelectorVm => Viewer.VisualTimeIntervalSelectorVm;

        public Guid CameraId => Viewer.ChannelId;

        public ArchiveEpisode ArchiveEpisode
        {
            get { return NotifyPropertyGet(() => ArchiveEpisode); }
            private set { NotifyPropertySet(() => ArchiveEpisode, value); }
        }

        public bool IsViewerEmpty => CameraId == Guid.Empty;

        public bool NeedIntervalSelector { get; set; }

        public bool NeedContextMenu
        {
            get { return Viewer.Settings.UseContextMenu; }
            set { Viewer.Settings.UseContextMenu = value; }
        }

        public bool IsFullScreen { get; set; }

        public bool IsFullscreenByDoubleClickEnabled { get; set; }

        public string Error => null;

        public string this[string columnName] => null;

        public void SetCamera(Guid cameraId)
        {
            SetCamera(cameraId, DateTime.UtcNow);
        }

        public void SetCamera(Guid cameraId, DateTime utcTime)
        {
            ArchiveEpisode = null;
            Viewer.GoToChannel(cameraId, utcTime);
            OnPropertyChanged(nameof(CameraId));
            OnPropertyChanged(nameof(IsViewerEmpty));
        }

        public void SetCamera(ArchiveEpisode archiveEpisode)
        {
            SetCamera(archiveEpisode.CameraId, archiveEpisode.StartTimeUtc);
            IntervalSelectorVm.IntervalStartLocalTime = archiveEpisode.StartTimeUtc.ToLocalTime();
            IntervalSelectorVm.IntervalEndLocalTime = archiveEpisode.EndTimeUtc.ToLocalTime();
            ArchiveEpisode = archiveEpisode;
        }

        public void ClearViewer()
        {
            ArchiveEpisode = null;
            Viewer.ClearViewer();
        }

        public void AddExtraContextMenuAction(string title, Action action)
        {
            Viewer.Settings.MenuActions.Add(new MenuAction { Header = title, Command = new RelayCommand(o => action()), AdditionalInfo = this });
        }

        public void ClearExtraContextMenuActions()
        {
            Viewer.Settings.MenuActions.RemoveAll(menuAction => menuAction.AdditionalInfo == this);
        }

        public DateTime GetCurrentPlayUtcTime()
        {
            return Viewer.PlayTime;
        }
    }
}
