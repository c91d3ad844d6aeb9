namespace Gardalor.SelfDiagnostics.Issues
{
    public enum IssueCode
    {
        ConnectionToServerImpossible,
        ConnectToServerLost,
        A_DEVICE_NO_CONNECTION,
        B_DEVICE_UNAUTHORIZED,
        D_NO_SERVER_CONNECTION,
        RecordingServerProxyModeRequired,
        AbnormalCpuConsumption,
        AbnormalMemoryConsumption,
        IncompatibilityDetected,
        HighInterseverReservingProblemDetected,
        HighMonthlyArchiveSaveFailed,
        SuspiciousRecordingServerConfigurationChange,
        SkippedAlarmsDetected,
        DeviceConnectionLossRate,
        MissedAlarmsInLastSession,
        MissedDoorphoneCall,
        UntrustedSslCertificateDetected,
        UntrustedSslCertificate = UntrustedSslCertificateDetected,
        TrialLicenseExpiring,
        VideoAnalyticsServerLostAnalyticsServicesConnection,
        FaceRecognitionServerRequiresUpdate,
        EpisodeSaveFailed,
        VidolAlarmFilesRemovingError,
        ReloadApplicationRequired
    }
}
