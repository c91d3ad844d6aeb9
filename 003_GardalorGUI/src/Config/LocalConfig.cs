using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class LocalConfig
    {
        public bool IsAlarmMonitorEnabled;

        public int AlarmMonitorMonitorNum;

        public int OverviewMonitorNumber = -1;

        public Dictionary<int, Guid> StartingViewsForMonitors = new Dictionary<int, Guid>();

        [OptionalField]
        public List<int> UsedMonitors = new List<int>();

        [OptionalField]
        public bool IsProxyServers;

        [OptionalField]
        public bool IsShouldEnableProxyByDefault;

        [OptionalField]
        public bool IsAlarmOnPlanEnabled;

        [OptionalField]
        public bool IsAutoAcceptAlarmEnabled;

        [OptionalField]
        public bool IsDigitalSignatureEnabled;

        [OptionalField]
        public string DigitalSignatureCertificateThumbprint;

        [OptionalField]
        public bool AlwaysUseClientTimeZone;

        [OptionalField]
        public string AlarmSoundFilePath;

        [OptionalField]
        public bool ShowAlertsOnlyOnAlarmMonitor;

        [OptionalField]
        public ChannelDisplayModes DefaultChannelDisplayMode;

        [OptionalField]
        public double ArchiveStartPlayOffsetSecs;

        [OptionalField]
        public bool IsArchiveSourcesSwitchDisabled;

        [OptionalField]
        public bool UseBackgroundDecodingInFullscreen;

        [OptionalField]
        public int MaxBufferedReadArchiveFrames;

        [OptionalField]
        public bool IsGridLinesDisabled;

        [OptionalField]
        public int AutoAcceptAlarmPeriod;

        [OptionalField]
        public bool IsArchiveCacheEnabled;

        [OptionalField]
        public bool IsOpenInBrowserForbidden;

        [OptionalField]
        public bool IsMonitoringAlarmCellEnabled;

        [OptionalField]
        public bool IsLocalChannelAlarmEnabled;

        [OptionalField]
        public bool ShowSelfDiagnosticsNotifications;

        [OptionalField]
        public bool IsMaximumFpsActivated;

        [OptionalField]
        public int MaximumFps;

        [OptionalField]
        public bool? IsUseDXVA;

        [OptionalField]
        public PreferableStreamTypes PreferableStreamType;

        [OptionalField]
        public bool IsVisualizeHighQuality;

        [OptionalField]
        public SoundConfig SoundConfig = new SoundConfig();

        [OptionalField]
        public bool IsShowVideoInfo;

        [OptionalField]
        public bool IsShowDebugVideoInfo;

        [OptionalField]
        public ViewerCaptionParameters VideoViewerCaptionParameters = new ViewerCaptionParameters();

        [OptionalField]
        public bool IsUseGuardShedulerEnadle;

        [OptionalField]
        public Dictionary<Guid, DayIntervals> GuardSheduledChannels = new Dictionary<Guid, DayIntervals>();

        public void ValidateAndRepair()
        {
            if (StartingViewsForMonitors == null)
            {
                StartingViewsForMonitors = new Dictionary<int, Guid>();
            }
            if (UsedMonitors == null)
            {
                UsedMonitors = new List<int>();
            }
            if (SoundConfig == null)
            {
                SoundConfig = new SoundConfig();
            }
            if (GuardSheduledChannels == null)
            {
                GuardSheduledChannels = new Dictionary<Guid, DayIntervals>();
            }
        }

        public void Initialize(CommonConfig commonConfig)
        {
            ValidateAndRepair();

            var channelIds = new HashSet<Guid>(commonConfig.ChannelsConfig.SecChannels.Select(c => c.Id));
            foreach (var channelId in GuardSheduledChannels.Keys.Where(id => !channelIds.Contains(id)).ToList())
            {
                GuardSheduledChannels.Remove(channelId);
            }
        }

        public ChannelsConfig ConstructLocalChannelsConfig(ChannelsConfig channelsConfig, bool realtimeAllowed, bool archiveAllowed)
        {
            Func<SecChannel, bool> isAllowed = channel => realtimeAllowed || archiveAllowed && channel.ArchiveEnabled;
            return new ChannelsConfig
            {
                SecChannels = channelsConfig.SecChannels.Where(isAllowed).ToList(),
                RootSecObject = ConstructLocalSecObject(channelsConfig.RootSecObject, isAllowed)
            };
        }

        private static SecObject ConstructLocalSecObject(SecObject secObject, Func<SecChannel, bool> isAllowed)
        {
            return new SecObject
            {
                Id = secObject.Id,
                Name = secObject.Name,
                channels = secObject.channels.Where(isAllowed).ToList(),
                childObjects = secObject.childObjects.Select(child => ConstructLocalSecObject(child, isAllowed)).ToList()
            };
        }
    }
}
