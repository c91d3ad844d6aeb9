/*
 * Wraps each plan segment in a thumbnail view model, exposes them as a read-only list and tracks
 * which thumbnail is selected. Setting CurrentThumbVm switches IsActive from the previous
 * thumbnail to the new one and raises CurrentHistoryElementChanged. Clearing the selection to null
 * raises no event. With an empty segment list the constructor returns early and HistoryElements
 * stays null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Gardalor.Config;
using GUISDK.Helpers;

namespace Gardalor.GUI.CrossCameraTracking
{
    internal class VideoTrajectoryHistoryVm : BaseViewModel
    {
        public event Action<VideoTrajectoryThumbVm> CurrentHistoryElementChanged;
        public ReadOnlyObservableCollection<VideoTrajectoryThumbVm> HistoryElements { get; }

        public VideoTrajectoryThumbVm CurrentThumbVm
        {
            get { return NotifyPropertyGet(() => CurrentThumbVm); }
            set
            {
                // Re-selecting the same thumbnail is a no-op, so listeners are not notified twice.
                if (CurrentThumbVm == value)
                    return;

                if (CurrentThumbVm != null)
                    CurrentThumbVm.IsActive = false;

                // Null deselects the old thumbnail without notifying listeners.
                if (value == null)
                {
                    NotifyPropertySet(() => CurrentThumbVm, value);
                    return;
                }

                value.IsActive = true;
                NotifyPropertySet(() => CurrentThumbVm, value);
                RaiseSelectionChanged(value);
            }
        }

        public VideoTrajectoryHistoryVm(CommonConfig config,
                                        List<PlanSegment> planSegments)
        {
            if (!planSegments.Any())
                return;

            var historyElements = new ObservableCollection<VideoTrajectoryThumbVm>(
                planSegments.Select(segment => new VideoTrajectoryThumbVm(config, segment)));
            HistoryElements = new ReadOnlyObservableCollection<VideoTrajectoryThumbVm>(historyElements);

            // Flags only the newest, last thumbnail to show a right arrow.
            if (HistoryElements.Any())
                HistoryElements.Last().IsShowRightArrow = true;
        }

        private void RaiseSelectionChanged(VideoTrajectoryThumbVm thumb)
        {
            CurrentHistoryElementChanged?.Invoke(thumb);
        }
    }
}
