using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    /// <summary>
    /// Workplace settings being edited: a copy of the local config's options that is written back
    /// and saved only when the user accepts.
    /// </summary>
    public class LocalConfigEditorVm : BaseViewModel
    {
        private readonly ClientConfigsProvider _localConfigStorage;

        public LocalConfigEditorVm(ClientConfigsProvider localConfigStorage)
        {
            _localConfigStorage = localConfigStorage ?? throw new ArgumentNullException(nameof(localConfigStorage));
            LocalConfig config = _localConfigStorage.LocalConfig;
            AlwaysUseClientTimeZone = config.AlwaysUseClientTimeZone;
            ShowSelfDiagnosticsNotifications = config.ShowSelfDiagnosticsNotifications;
            IsAlarmOnPlanEnabled = config.IsAlarmOnPlanEnabled;
            IsAutoAcceptAlarmEnabled = config.IsAutoAcceptAlarmEnabled;
            AutoAcceptAlarmPeriod = config.AutoAcceptAlarmPeriod;
            IsDigitalSignatureEnabled = config.IsDigitalSignatureEnabled;
            DigitalSignatureCertificateThumbprint = config.DigitalSignatureCertificateThumbprint;
            IsUseGuardSchedulerEnabled = config.IsUseGuardShedulerEnadle;
            GuardSchedules = _localConfigStorage.GetSecChannels()
                .Select(c => new GuardScheduleItemVm(c.Id, c.Name,
                    config.GuardSheduledChannels.TryGetValue(c.Id, out var intervals) ? intervals : null))
                .ToList();
        }

        public bool AlwaysUseClientTimeZone
        {
            get { return NotifyPropertyGet(() => AlwaysUseClientTimeZone); }
            set { NotifyPropertySet(() => AlwaysUseClientTimeZone, value); }
        }

        public bool ShowSelfDiagnosticsNotifications
        {
            get { return NotifyPropertyGet(() => ShowSelfDiagnosticsNotifications); }
            set { NotifyPropertySet(() => ShowSelfDiagnosticsNotifications, value); }
        }

        public bool IsAlarmOnPlanEnabled
        {
            get { return NotifyPropertyGet(() => IsAlarmOnPlanEnabled); }
            set { NotifyPropertySet(() => IsAlarmOnPlanEnabled, value); }
        }

        public bool IsAutoAcceptAlarmEnabled
        {
            get { return NotifyPropertyGet(() => IsAutoAcceptAlarmEnabled); }
            set { NotifyPropertySet(() => IsAutoAcceptAlarmEnabled, value); }
        }

        public int AutoAcceptAlarmPeriod
        {
            get { return NotifyPropertyGet(() => AutoAcceptAlarmPeriod); }
            set { NotifyPropertySet(() => AutoAcceptAlarmPeriod, value); }
        }

        public bool IsDigitalSignatureEnabled
        {
            get { return NotifyPropertyGet(() => IsDigitalSignatureEnabled); }
            set { NotifyPropertySet(() => IsDigitalSignatureEnabled, value); }
        }

        public string DigitalSignatureCertificateThumbprint
        {
            get { return NotifyPropertyGet(() => DigitalSignatureCertificateThumbprint); }
            set { NotifyPropertySet(() => DigitalSignatureCertificateThumbprint, value); }
        }

        public bool IsUseGuardSchedulerEnabled
        {
            get { return NotifyPropertyGet(() => IsUseGuardSchedulerEnabled); }
            set { NotifyPropertySet(() => IsUseGuardSchedulerEnabled, value); }
        }

        public IList<GuardScheduleItemVm> GuardSchedules { get; }

        /// <summary>
        /// Writes the edited options into the local config and saves it to the workplace's file.
        /// </summary>
        public void Save()
        {
            LocalConfig config = _localConfigStorage.LocalConfig;
            config.AlwaysUseClientTimeZone = AlwaysUseClientTimeZone;
            config.ShowSelfDiagnosticsNotifications = ShowSelfDiagnosticsNotifications;
            config.IsAlarmOnPlanEnabled = IsAlarmOnPlanEnabled;
            config.IsAutoAcceptAlarmEnabled = IsAutoAcceptAlarmEnabled;
            config.AutoAcceptAlarmPeriod = AutoAcceptAlarmPeriod;
            config.IsDigitalSignatureEnabled = IsDigitalSignatureEnabled;
            config.DigitalSignatureCertificateThumbprint = DigitalSignatureCertificateThumbprint;
            config.IsUseGuardShedulerEnadle = IsUseGuardSchedulerEnabled;
            foreach (var schedule in GuardSchedules)
                config.GuardSheduledChannels[schedule.ChannelId] = schedule.Intervals;
            _localConfigStorage.SaveLocalConfig();
        }
    }
}
