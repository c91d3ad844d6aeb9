/*
 * Opens the client's secondary windows: interactive search results, a channel in full screen at a
 * given time, the unified log with optional filters, untrusted certificates, doorphone log,
 * settings, unified search and cross-camera tracking, plus an episode-service error notice.
 */
using Gardalor.Archiving;
using Gardalor.GUI.CrossCameraTracking;

namespace Gardalor.GUI
{
    public interface IInteractiveWindowsProvider
    {
        void ShowInteractiveSearchResult(FramePartWithReqId frame);

        void OpenChannelInFullScreen(System.Guid channelId, System.DateTime timeStamp);

        void OpenUnifiedLog(UnifiedLogSearchParams filters = null);

        void OpenUntrustedSslCertificatesWindow();

        void OpenDoorphoneLog();

        void OpenSettings();

        void OpenUnifiedSearch();

        void ShowEpisodeServiceErrorNotification();

        void OpenCrossCameraTracking(GroupTrackingStepProcessor groupTrackingStepProcessor, TrajectoryBuilder trajBuilder);

        void StartCrossCameraTracking(CrossCameraStartData sample);
    }
}
