/*
 * Archive viewer view-model contract with change notification and data-error info. A camera loads
 * by Guid, by Guid plus a UTC time, or from an archive episode, and ClearViewer empties the
 * viewer. Flags toggle the interval selector, the context menu and fullscreen, and extra context
 * menu actions can be added or cleared.
 */
using System;
using System.ComponentModel;
using Gardalor.GUI.ArchiveEpisodes;
using Gardalor.GUI.ReusableControls;

namespace Gardalor.GUI.ReusableControls
{
	public interface IArchiveViewerWrapperVm : INotifyPropertyChanged, IDataErrorInfo
	{
		IVisualTimeIntervalSelectorVm IntervalSelectorVm { get; }
		Guid CameraId { get; }
		ArchiveEpisode ArchiveEpisode { get; }
		bool IsViewerEmpty { get; }
		bool NeedIntervalSelector { get; set; }
		bool NeedContextMenu { get; set; }
        bool IsFullScreen { get; set; }
        bool IsFullscreenByDoubleClickEnabled { get; set; }
		void SetCamera(Guid cameraId);
		void SetCamera(Guid cameraId, DateTime utcTime);
        void SetCamera(ArchiveEpisode archiveEpisode);
		void ClearViewer();
	    void AddExtraContextMenuAction(string title, Action action);
	    void ClearExtraContextMenuActions();
	    DateTime GetCurrentPlayUtcTime();
	}
}
