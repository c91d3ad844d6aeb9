using System;
using System.Collections.Generic;
using Gardalor.GUI;
using Gardalor.GUI.Timeline;
using Xunit;

namespace Gardalor.Tests
{
    public class ArchiveStepsTests
    {
        [Fact]
        public void StepsMoveTheTimelineSelectionByTenSecondsAskForTheNextFrameOnlyForwardAndReportTheLastEventWhenNoMarkIsLeft()
        {
            var panel = new TimelinePanelVm(null);
            var selection = panel.SelectionVm;
            var steps = new ArchiveStepsVm(selection);
            var selectedTimes = new List<DateTime>();
            var frameSteps = 0;
            var lastEventDirections = new List<bool>();
            selection.TimeSelected += (sender, e) => selectedTimes.Add(e.NewSelectedUtcTime);
            selection.FrameStepModeSelected += () => frameSteps++;
            selection.LastEventTimeSelected += (sender, e) => lastEventDirections.Add(e.IsBackwardDirection);

            var playTime = new DateTime(2026, 12, 10, 9, 30, 0, DateTimeKind.Utc);
            selection.SelectTime(playTime, false);
            Assert.Empty(selectedTimes);
            Assert.True(panel.StartUtcTime <= playTime && playTime <= panel.EndUtcTime);

            steps.ForwardStep(StepType.TenSeconds);
            steps.BackwardStep(StepType.TenSeconds);
            steps.BackwardStep(StepType.TenSeconds);
            Assert.Equal(new[] { playTime.AddSeconds(10), playTime, playTime.AddSeconds(-10) }, selectedTimes);

            steps.BackwardStep(StepType.OneFrame);
            steps.ForwardStep(StepType.OneFrame);
            Assert.Equal(1, frameSteps);

            steps.ForwardStep(StepType.AllCamerasEvents);
            steps.BackwardStep(StepType.SingleCameraEvents);
            Assert.Equal(new[] { false, true }, lastEventDirections);
            Assert.Equal(3, selectedTimes.Count);
        }
    }
}
