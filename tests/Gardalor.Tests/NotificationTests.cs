using System;
using System.Collections.Generic;
using System.Threading;
using Gardalor.GUI.IssueNotification;
using Gardalor.GUI.SelfDiagnostics.Models;
using Gardalor.SelfDiagnostics.Issues;
using Xunit;

namespace Gardalor.Tests
{
    public class NotificationTests
    {
        [Fact]
        public void IssueCodesTurnIntoTheirNoticeTexts()
        {
            var converter = new IssueCodeToNotificationDescriptionConverter();

            NotificationDescription cpu = converter.Convert(IssueCode.AbnormalCpuConsumption, null);
            Assert.Equal("High CPU load", cpu.ShortText);
            Assert.StartsWith("The processor of this computer is heavily loaded", cpu.FullText);
            Assert.Null(cpu.Parameter);

            Assert.Equal(converter.Convert(IssueCode.UntrustedSslCertificateDetected, ""),
                converter.Convert(IssueCode.UntrustedSslCertificate, null));
            Assert.Equal("Untrusted certificate", converter.Convert(IssueCode.UntrustedSslCertificate, null).ShortText);
            Assert.Equal("Missed intercom call", converter.Convert(IssueCode.MissedDoorphoneCall, null).ShortText);
            Assert.Equal("Could not remove the alarm files", converter.Convert(IssueCode.VidolAlarmFilesRemovingError, null).ShortText);

            NotificationDescription trial = converter.Convert(IssueCode.TrialLicenseExpiring, "Face search: 3 days");
            Assert.Equal("Face search: 3 days", trial.FullText);
            Assert.Equal("Trial license expires soon", trial.ShortText);
            Assert.Equal("Face search: 3 days", trial.Parameter);

            Assert.Throws<ArgumentOutOfRangeException>(() => converter.Convert(IssueCode.A_DEVICE_NO_CONNECTION, null));
        }

        [Fact]
        public void NoticesHideOnceAfterSevenSecondsUnlessStopped()
        {
            var controller = new NotificationHidingController();
            var stoppedAll = new NotificationHidingController();
            var hidden = new List<Guid>();
            var shownHidden = new ManualResetEventSlim();
            EventHandler<TimeToHideHasComeEventArgs> onHide = (sender, e) =>
            {
                lock (hidden)
                    hidden.Add(e.NotificationId);
                shownHidden.Set();
            };
            controller.TimeToHideHasCome += onHide;
            stoppedAll.TimeToHideHasCome += onHide;
            Guid kept = Guid.NewGuid(), shown = Guid.NewGuid();

            controller.BeginHidingNotification(kept);
            controller.BeginHidingNotification(shown);
            controller.StopHidingNotification(kept);
            controller.StopHidingNotification(Guid.NewGuid());
            stoppedAll.BeginHidingNotification(Guid.NewGuid());
            stoppedAll.BeginHidingNotification(Guid.NewGuid());
            stoppedAll.StopHidingAllNotifications();

            Thread.Sleep(5000);
            lock (hidden)
                Assert.Empty(hidden);
            Assert.True(shownHidden.Wait(TimeSpan.FromSeconds(5)));
            Thread.Sleep(7500);

            lock (hidden)
                Assert.Equal(new[] { shown }, hidden);
        }

        [Fact]
        public void BellItemsCarryTheirCodeAndReportTheirActions()
        {
            var converter = new IssueCodeToNotificationDescriptionConverter();
            var ssl = new UntrustedSslCertificateNotificationItemVm(converter.Convert(IssueCode.UntrustedSslCertificateDetected, null));
            var call = new MissedDoorphoneCallNotificationItemVm(converter.Convert(IssueCode.MissedDoorphoneCall, null));
            var issue = new IssueNotificationItemVm(IssueCode.AbnormalMemoryConsumption, converter.Convert(IssueCode.AbnormalMemoryConsumption, null));
            var events = new List<string>();
            ssl.UntrustedSslCertificateNotificationOpened += vm => events.Add("ssl");
            call.MissedDoorphoneCallLogOpened += vm => events.Add("call");
            issue.FullDescriptionOpened += vm => events.Add("full");
            issue.NotificationClosed += vm => events.Add(vm == issue ? "closed" : "other");

            ssl.OpenUntrustedSslCertificateNotificationCommand.Execute(null);
            call.OpenMissedDoorphoneLogCommand.Execute(null);
            issue.OpenFullDescriptionCommand.Execute(null);
            issue.CloseNotificationCommand.Execute(null);

            Assert.Equal(new[] { "ssl", "call", "full", "closed" }, events);
            Assert.Equal(IssueCode.UntrustedSslCertificateDetected, ssl.Code);
            Assert.Equal("Untrusted certificate", ssl.Description.ShortText);
            Assert.NotEqual(ssl.Id, call.Id);
        }
    }
}
