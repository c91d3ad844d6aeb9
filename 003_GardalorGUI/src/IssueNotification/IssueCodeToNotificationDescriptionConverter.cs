/*
 * Looks up the full and short localized texts for an issue code and can fill a caller's value into
 * the full text. Each instance builds its own table once and never changes it. The public Convert
 * first calls the private lookup, which throws for any code not in the table. It then returns the
 * stored description itself when no parameter is given. Otherwise it returns a new description
 * whose full text is formatted with the parameter and which carries that parameter.
 */
using System;
using System.Collections.Generic;
using Localization;
using Gardalor.GUI.SelfDiagnostics.Models;
using Gardalor.SelfDiagnostics.Issues;

namespace Gardalor.GUI.IssueNotification
{
    /// <summary>
    /// Converts <see cref="IssueCode"/> to <see cref="NotificationDescription"/>.
    /// </summary>
    internal class IssueCodeToNotificationDescriptionConverter
    {
        #region Fields

        /// <summary>
        /// Each value takes the full text first and the short text second. Entries whose full text
        /// is "{0}" take their whole full text from the conversion parameter. Entries with
        /// string.Empty show only a short text. A duplicate key here would make the collection
        /// initializer throw ArgumentException when the converter is constructed.
        /// </summary>
        private readonly Dictionary<IssueCode, NotificationDescription> _notificationDescriptions = 
            new Dictionary<IssueCode, NotificationDescription>
        {
            {
                IssueCode.RecordingServerProxyModeRequired,
                new NotificationDescription(Strings.GUI.SelfDiagnostics.PossibleProxyModeNotActivatedFull,
                    Strings.GUI.SelfDiagnostics.PossibleProxyModeNotActivatedShort)
            },
            {
                IssueCode.AbnormalCpuConsumption,
                new NotificationDescription(Strings.GUI.SelfDiagnostics.HighCpuConsumptionDetectedFull,
                    Strings.GUI.SelfDiagnostics.HighCpuConsumptionDetectedShort)
            },
            {
                IssueCode.AbnormalMemoryConsumption,
                new NotificationDescription(Strings.GUI.SelfDiagnostics.ClientMemoryOverloadRecomendation,
                    Strings.GUI.SelfDiagnostics.ClientMemoryOverloadShort)
            },
            {
                IssueCode.IncompatibilityDetected,
                new NotificationDescription(Strings.GUI.SelfDiagnostics.IncompatibilityDetectedFull,
                    Strings.GUI.SelfDiagnostics.IncompatibilityDetectedShort)
            },
            {
                IssueCode.HighInterseverReservingProblemDetected,
                new NotificationDescription(Strings.GUI.SelfDiagnostics.InterserverReservingProblemDetectedFull,
                    Strings.GUI.SelfDiagnostics.InterserverReservingProblemDetectedShort)
            },
            {
                IssueCode.HighMonthlyArchiveSaveFailed,
                new NotificationDescription(Strings.GUI.SelfDiagnostics.ArchiveSaveProblemFull,
                    Strings.GUI.SelfDiagnostics.ArchiveSaveProblemShort)
            },
            {
                IssueCode.SuspiciousRecordingServerConfigurationChange,
                new NotificationDescription(Strings.GUI.SelfDiagnostics.ConfigurationSettingsChangedFull,
                    Strings.GUI.SelfDiagnostics.ConfigurationSettingsChangedShort)
            },
            {
                IssueCode.SkippedAlarmsDetected,
                new NotificationDescription(Strings.GUI.SelfDiagnostics.SkippedAlarmFull,
                    Strings.GUI.SelfDiagnostics.SkippedAlarmShort)
            },
            {
                IssueCode.DeviceConnectionLossRate,
                new NotificationDescription(Strings.GUI.SelfDiagnostics.DeviceConnectionLostRecomendation,
                    Strings.GUI.SelfDiagnostics.DeviceConnectionLostShort)
            },
            {
                IssueCode.MissedDoorphoneCall,
                new NotificationDescription(string.Empty, Strings.GUI.SelfDiagnostics.MissedCallDoorphone)
            },
            {
                IssueCode.UntrustedSslCertificateDetected,
                new NotificationDescription(Strings.GUI.SslCertificate.NotificationFullText,
                    Strings.GUI.SslCertificate.NotificationShortText)
            },         
            {
                IssueCode.TrialLicenseExpiring,
                new NotificationDescription("{0}",
                    Strings.GUI.PluginLicensing.TrialLicenseExpiringNotificationShortText)
            },
            {
                IssueCode.VideoAnalyticsServerLostAnalyticsServicesConnection,
                new NotificationDescription("{0}",
                    Strings.GUI.SelfDiagnostics.HelpfulNotes.VideoAnalitycsServerLostConnection.Title)
            },
            {
                IssueCode.FaceRecognitionServerRequiresUpdate,
                new NotificationDescription(
                    Strings.GUI.SelfDiagnostics.HelpfulNotes.FaceDatabaseUpdate.Description,
                    Strings.GUI.SelfDiagnostics.HelpfulNotes.FaceDatabaseUpdate.Title)
            },
            {
                IssueCode.EpisodeSaveFailed,
                new NotificationDescription("{0}", Strings.UnifiedLog.EventDescriptions.EpisodeSaveFailed)
            },
            {
                IssueCode.VidolAlarmFilesRemovingError,
                new NotificationDescription("{0}", Strings.UnifiedLog.EventDescriptions.AlarmFilesRemovingError)
            },
            {
                IssueCode.ReloadApplicationRequired,
                new NotificationDescription(string.Empty, Strings.GUI.SelfDiagnostics.ReloadApplicationRequired)
            }
        };

        #endregion

        #region Methods

        /// <summary>
        /// Converts <paramref name="issueCode"/> to <see cref="NotificationDescription"/>.
        /// </summary>
        /// <param name="issueCode">Issue code.</param>
        /// <param name="convertationParameter">Optional parameter. Forwarded to results <see cref="NotificationDescription.Parameter"/>.</param>
        /// <returns><see cref="NotificationDescription"/> by provided <paramref name="issueCode"/>.</returns>
        public NotificationDescription Convert(IssueCode issueCode, string convertationParameter)
        {
            // The lookup runs before the parameter check, so an unknown code throws even when a
            // parameter is supplied.
            var description = Convert(issueCode);

            // For a null or empty parameter, callers get the shared instance held in the table,
            // with its full text as stored and no Parameter set. Repeated calls for the same code
            // return that same object.
            if (string.IsNullOrEmpty(convertationParameter))
                return description;

            // Only the full text is formatted; the short text is passed on as is. For example,
            // TrialLicenseExpiring with "abc" gives the full text "abc", the stored short text,
            // and Parameter "abc". A full text without a placeholder comes back unchanged. A full
            // text with a placeholder index above 0, or with unbalanced braces, makes
            // string.Format throw FormatException.
            return new NotificationDescription(string.Format(description.FullText, convertationParameter), description.ShortText)
            {
                Parameter = convertationParameter
            };
        }

        /// <summary>
        /// Returns the table's own instance, not a copy.
        /// </summary>
        private NotificationDescription Convert(IssueCode issueCode)
        {
            // TryGetValue keeps a missing code from surfacing as KeyNotFoundException. Any
            // IssueCode value not listed in the table, including an undefined numeric value, ends
            // in ArgumentOutOfRangeException naming "issueCode".
            if (!_notificationDescriptions.TryGetValue(issueCode, out var notificationDescription))
                throw new ArgumentOutOfRangeException("issueCode");

            return notificationDescription;
        }
        #endregion
    }
}
