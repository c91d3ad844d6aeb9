using System;
using System.Collections.Generic;
using Gardalor.GUI.SelfDiagnostics.Models;
using Gardalor.GUI.ServerStatusInfo;
using Xunit;

namespace Gardalor.Tests
{
    public class SelfDiagnosticsViewModelsTests
    {
        [Fact]
        public void ServerStatusTextsFollowTheStatusAndUnknownKeepsThem()
        {
            var vm = new ServerStatusInfoViewModel();

            vm.UpdateStatus(UiServerStatus.ActiveWithErrors, "3 channels");
            Assert.Equal(vm.ServerStatusText, Localization.Strings.GUI.ServerStatusInfo.ServerIsActive + ".");
            Assert.Equal(Localization.Strings.GUI.ServerStatusInfo.NonCriticalErrors, vm.ErrorInfoText);
            Assert.Equal("3 channels", vm.ServerInfoText);

            vm.UpdateStatus(UiServerStatus.Unknown, "no answer");
            Assert.Equal(UiServerStatus.Unknown, vm.ServerStatus);
            Assert.Equal(Localization.Strings.GUI.ServerStatusInfo.NonCriticalErrors, vm.ErrorInfoText);
            Assert.Equal("no answer", vm.ServerInfoText);

            vm.UpdateStatus(UiServerStatus.Stopped, "ignored");
            Assert.Equal(Localization.Strings.GUI.ServerStatusInfo.ServerStopped, vm.ServerStatusText);
            Assert.Equal(string.Empty, vm.ErrorInfoText);
            Assert.Equal(string.Empty, vm.ServerInfoText);
        }

        [Fact]
        public void IssueModelJoinsItsStepsAndReportsUserActions()
        {
            var steps = new List<HelpfulNoteStep> { new HelpfulNoteStep { Text = "Check the cable" }, new HelpfulNoteStep { Text = "Restart the camera" } };
            var issue = new IssueModel(steps, "Camera lost");
            var events = new List<string>();
            issue.IssueHasBeenExpandedByUser += (s, e) => events.Add("expanded");
            issue.IssueHasBeenRemovedByUser += (s, e) => events.Add(s == issue ? "removed" : "other");

            Assert.Equal("Check the cable\r\nRestart the camera", issue.Recomendations);
            issue.ChangeExpandedStateCommand.Execute(null);
            issue.ChangeExpandedStateCommand.Execute(null);
            issue.RemoveNotificationCommand.Execute(null);
            Assert.Equal(new[] { "expanded", "removed" }, events);
            Assert.False(issue.IsExpanded);

            issue.CheckNoteCommand.Execute(null);
            Assert.True(issue.IsNoteChecked);
            issue.NotificationHelpfulNoteViewModel.CloseCommand.Execute(null);
            Assert.False(issue.IsNoteChecked);

            issue.AddInitiator("Entrance");
            issue.AddInitiator("Entrance");
            Assert.Single(issue.InitiatorsNames);
            issue.RemoveInitiator("Entrance");
            Assert.False(issue.HasInitiators());
        }
    }
}
