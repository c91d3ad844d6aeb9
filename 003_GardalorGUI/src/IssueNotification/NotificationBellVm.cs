using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Gardalor.GUI.SelfDiagnostics.Models;
using Gardalor.SelfDiagnostics.Issues;
using GUISDK.Helpers;

namespace Gardalor.GUI.IssueNotification
{
    internal class NotificationBellVm : BaseViewModel, IDisposable
    {
        // Issues the client finds itself are told by the notice of the issue they add up to.
        private static readonly Dictionary<IssueCode, IssueCode> NoticeCodes = new Dictionary<IssueCode, IssueCode>
        {
            { IssueCode.A_DEVICE_NO_CONNECTION, IssueCode.DeviceConnectionLossRate },
            { IssueCode.B_DEVICE_UNAUTHORIZED, IssueCode.DeviceConnectionLossRate },
            { IssueCode.D_NO_SERVER_CONNECTION, IssueCode.RecordingServerProxyModeRequired },
            { IssueCode.MissedAlarmsInLastSession, IssueCode.SkippedAlarmsDetected }
        };

        private readonly IssueCodeToNotificationDescriptionConverter _converter;
        private readonly INotificationHidingController _hidingController;
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        private readonly List<IIssueRaiser> _issueRaisers = new List<IIssueRaiser>();

        public NotificationBellVm(IssueCodeToNotificationDescriptionConverter converter, INotificationHidingController hidingController)
        {
            _converter = converter;
            _hidingController = hidingController;
            _hidingController.TimeToHideHasCome += OnTimeToHideHasCome;
            IsBellVisible = true;
        }

        public event Action<NotificationItemVm> NotificationOpened;

        public ObservableCollection<NotificationItemVm> Notifications { get; } = new ObservableCollection<NotificationItemVm>();

        public ObservableCollection<NotificationItemVm> ShownNotifications { get; } = new ObservableCollection<NotificationItemVm>();

        public bool IsListOpen
        {
            get { return NotifyPropertyGet(() => IsListOpen); }
            set
            {
                NotifyPropertySet(() => IsListOpen, value);
                if (!value)
                    return;
                _hidingController.StopHidingAllNotifications();
                ShownNotifications.Clear();
            }
        }

        public int VerticalOffset
        {
            get { return NotifyPropertyGet(() => VerticalOffset); }
            set { NotifyPropertySet(() => VerticalOffset, value); }
        }

        public bool IsBellVisible
        {
            get { return NotifyPropertyGet(() => IsBellVisible); }
            set { NotifyPropertySet(() => IsBellVisible, value); }
        }

        public void Listen(IIssueRaiser issueRaiser)
        {
            issueRaiser.IssueHasBeenDetected += OnIssueHasBeenDetected;
            issueRaiser.IssueHasBeenResolvedItself += OnIssueHasBeenResolvedItself;
            _issueRaisers.Add(issueRaiser);
        }

        public void Dispose()
        {
            foreach (var issueRaiser in _issueRaisers)
            {
                issueRaiser.IssueHasBeenDetected -= OnIssueHasBeenDetected;
                issueRaiser.IssueHasBeenResolvedItself -= OnIssueHasBeenResolvedItself;
            }
            _issueRaisers.Clear();
            _hidingController.TimeToHideHasCome -= OnTimeToHideHasCome;
            _hidingController.StopHidingAllNotifications();
            NotificationOpened = null;
        }

        private void OnIssueHasBeenDetected(IIssue issue)
        {
            Invoke(() => AddNotification(issue));
        }

        private void OnIssueHasBeenResolvedItself(IIssue issue)
        {
            Invoke(() =>
            {
                foreach (var item in Notifications.Where(n => n.Code == issue.Code).ToList())
                    CloseNotification(item);
            });
        }

        private void OnTimeToHideHasCome(object sender, TimeToHideHasComeEventArgs e)
        {
            Invoke(() =>
            {
                foreach (var item in ShownNotifications.Where(n => n.Id == e.NotificationId).ToList())
                    ShownNotifications.Remove(item);
            });
        }

        private void AddNotification(IIssue issue)
        {
            if (Notifications.Any(n => n.Code == issue.Code))
                return;

            NotificationDescription description;
            try
            {
                description = _converter.Convert(NoticeCodes.TryGetValue(issue.Code, out var noticeCode) ? noticeCode : issue.Code,
                    issue.Parameters.FirstOrDefault());
            }
            catch (ArgumentOutOfRangeException)
            {
                // Issues without a notice text are not shown in the bell.
                return;
            }

            var item = CreateNotification(issue.Code, description);
            if (item is ClosableNotificationItemVm closable)
                closable.NotificationClosed += CloseNotification;
            Notifications.Insert(0, item);
            if (IsListOpen)
                return;
            ShownNotifications.Insert(0, item);
            _hidingController.BeginHidingNotification(item.Id);
        }

        private NotificationItemVm CreateNotification(IssueCode code, NotificationDescription description)
        {
            switch (code)
            {
                case IssueCode.MissedDoorphoneCall:
                    var doorphoneCall = new MissedDoorphoneCallNotificationItemVm(description);
                    doorphoneCall.MissedDoorphoneCallLogOpened += OpenNotification;
                    return doorphoneCall;
                case IssueCode.MissedAlarmsInLastSession:
                    var alarms = new MissedAlarmNotificationItemVm(description);
                    alarms.MissedAlarmLogOpened += OpenNotification;
                    return alarms;
                case IssueCode.UntrustedSslCertificateDetected:
                    var certificate = new UntrustedSslCertificateNotificationItemVm(description);
                    certificate.UntrustedSslCertificateNotificationOpened += OpenNotification;
                    return certificate;
                case IssueCode.ReloadApplicationRequired:
                    return new ReloadApplicationNotificationItemVm(code, description);
                default:
                    var issue = new IssueNotificationItemVm(code, description);
                    issue.FullDescriptionOpened += OpenNotification;
                    return issue;
            }
        }

        private void OpenNotification(NotificationItemVm item)
        {
            IsListOpen = false;
            NotificationOpened?.Invoke(item);
        }

        private void CloseNotification(NotificationItemVm item)
        {
            Notifications.Remove(item);
            ShownNotifications.Remove(item);
            _hidingController.StopHidingNotification(item.Id);
        }

        private void Invoke(Action action)
        {
            if (_context == null || SynchronizationContext.Current == _context)
                action();
            else
                _context.Post(state => action(), null);
        }
    }
}
