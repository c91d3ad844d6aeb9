using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;

namespace Gardalor.GUI
{
    /// <summary>
    /// Настройки сетки: права текущего пользователя на каналы, локальные настройки рабочего места,
    /// каналы на охране и ячейки текущего вида.
    /// </summary>
    internal class GridConfigsProvider : IGridConfigsProvider
    {
        private readonly GuardController _guardController;
        private readonly GridsController _gridsController;

        public GridConfigsProvider(GuardController guardController,
                                   GridsController gridsController,
                                   IFullScreenController fullScreenController,
                                   IViewerTitleParameters viewerTitleParameters)
        {
            _guardController = guardController ?? throw new ArgumentNullException(nameof(guardController));
            _gridsController = gridsController ?? throw new ArgumentNullException(nameof(gridsController));
            ViewerTitleParameters = viewerTitleParameters as ViewerTitleParameters;
        }

        private ClientConfigsProvider ClientConfigsProvider => _guardController.ClientConfigsProvider;

        private LocalConfig LocalConfig => ClientConfigsProvider.LocalConfig;

        private UserGroup CurrentGroup => Support.AuthBase.CurrentUser?.Group;

        public ViewerTitleParameters ViewerTitleParameters { get; }

        public ChannelDisplayModes DefaultChannelDisplayMode => LocalConfig.DefaultChannelDisplayMode;

        public double ArchiveStartPlayOffsetSecs => LocalConfig.ArchiveStartPlayOffsetSecs;

        public bool IsArchiveMarksDisabled => CurrentGroup == null || !CurrentGroup.CanAccessArchiveMarks;

        public bool IsArchiveSourcesSwitchDisabled => LocalConfig.IsArchiveSourcesSwitchDisabled;

        public bool UseBackgroundDecodingInFullscreen => LocalConfig.UseBackgroundDecodingInFullscreen;

        public int MaxBufferedReadArchiveFrames => LocalConfig.MaxBufferedReadArchiveFrames;

        public bool IsGridLinesDisabled => LocalConfig.IsGridLinesDisabled;

        public bool CanWorkWithCell => CurrentGroup != null;

        public bool IsAutoAcceptAlarmEnabled => LocalConfig.IsAutoAcceptAlarmEnabled;

        public int AutoAcceptAlarmPeriod => LocalConfig.AutoAcceptAlarmPeriod;

        public bool IsAnalyticsEnabled => CurrentGroup?.CanAccessEditingAnalystPluginsInClient ?? false;

        public bool IsArchiveEpisodesServiceEnabled => ClientConfigsProvider.IsArchiveEpisodesServiceEnabled;

        public bool IsArchiveCacheEnabled => LocalConfig.IsArchiveCacheEnabled;

        public bool IsRealtimeForbidden(Guid channelId)
        {
            return !ClientConfigsProvider.GetAllowedRealtimeChannels().Contains(channelId);
        }

        public bool IsArchiveForbidden(Guid channelId)
        {
            return !ClientConfigsProvider.GetAllowedArchiveChannels().Contains(channelId);
        }

        public bool CanChangeChannelMode(Guid channelId)
        {
            return !IsRealtimeForbidden(channelId) && !IsArchiveForbidden(channelId);
        }

        public bool DeviceSupportsConcurrentAccess(Guid channelId)
        {
            var channel = ClientConfigsProvider.ChannelsConfig.GetChannel(channelId);
            return channel != null && !channel.IsUseDeviceArchive;
        }

        public bool CanUseArchiveExport()
        {
            return ClientConfigsProvider.ArchiveExportAvailable;
        }

        public bool IsForbideOpenInBrowser()
        {
            return LocalConfig.IsOpenInBrowserForbidden;
        }

        public bool IsMonitoringAlarmCellEnabled()
        {
            return LocalConfig.IsMonitoringAlarmCellEnabled;
        }

        public bool CanConfigure()
        {
            return ClientConfigsProvider.ConfigureWorkplaceAvailable;
        }

        public IChannelDescription TryGetChannelDescription(Guid channelId)
        {
            return ClientConfigsProvider.ChannelsConfig.GetChannel(channelId);
        }

        public ISecObjectDescription GetRootSecObjectDescription()
        {
            return ClientConfigsProvider.ChannelsConfig.RootSecObject;
        }

        public bool IsGuardChannel(Guid channelId)
        {
            return _guardController.IsGuardChannel(channelId);
        }

        public void AddGuardChannel(Guid channelId)
        {
            _guardController.AddGuardChannel(channelId);
        }

        public void RemoveGuardChannel(Guid channelId)
        {
            _guardController.RemoveGuardChannel(channelId);
        }

        public List<GridViewerInfo> GetViewersInfo()
        {
            return _gridsController.GetAllGridViewers();
        }

        public bool IsSoundReceivingEnabled(Guid channelId)
        {
            var channel = ClientConfigsProvider.ChannelsConfig.GetChannel(channelId);
            return channel != null && channel.IsSoundOn && !IsRealtimeForbidden(channelId);
        }

        public bool IsMonitoringAlarmCell(int placeIndex)
        {
            return _gridsController.CurrentLocalViewVm?.IsAlarmCell(placeIndex) ?? false;
        }

        public bool IsUserAlarmChannelAllowed(Guid channelId)
        {
            return !IsRealtimeForbidden(channelId);
        }

        public bool IsLocalChannelAlarmEnabled()
        {
            return LocalConfig.IsLocalChannelAlarmEnabled;
        }
    }
}
