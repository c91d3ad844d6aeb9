using System;
using Gardalor.GUI.Timeline;

namespace Gardalor.GUI
{
    /// <summary>
    /// Шаги по архиву вперёд и назад: на кадр, на десять секунд, на метку события всех камер или выбранной камеры.
    /// </summary>
    internal class ArchiveStepsVm
    {
        private static readonly TimeSpan TimeStep = TimeSpan.FromSeconds(10);

        private readonly TimelineSelectionVm _timelineSelection;

        public ArchiveStepsVm(TimelineSelectionVm timelineSelection)
        {
            _timelineSelection = timelineSelection;
        }

        public void ForwardStep(StepType stepType)
        {
            Step(stepType, false);
        }

        /// <summary>
        /// Назад на кадр шага нет.
        /// </summary>
        public void BackwardStep(StepType stepType)
        {
            Step(stepType, true);
        }

        private void Step(StepType stepType, bool isBackwardDirection)
        {
            switch (stepType)
            {
                case StepType.OneFrame:
                    if (!isBackwardDirection)
                    {
                        _timelineSelection.SelectNextFrame();
                    }
                    break;
                case StepType.TenSeconds:
                    _timelineSelection.ShiftSelectedTime(isBackwardDirection ? -TimeStep : TimeStep);
                    break;
                case StepType.AllCamerasEvents:
                    _timelineSelection.SelectNextEvent(isBackwardDirection, false);
                    break;
                case StepType.SingleCameraEvents:
                    _timelineSelection.SelectNextEvent(isBackwardDirection, true);
                    break;
            }
        }
    }
}
