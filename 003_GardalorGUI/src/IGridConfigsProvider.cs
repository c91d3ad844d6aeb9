using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public interface IGridConfigsProvider
    {
        ViewerTitleParameters ViewerTitleParameters { get; }

        ChannelDisplayModes DefaultChannelDisplayMode { get; }

        double ArchiveStartPlayOffsetSecs { get; }

        bool IsArchiveMarksDisabled { get; }

        bool IsArchiveSourcesSwitchDisabled { get; }

        bool IsRealtimeForbidden(Guid channelId);

        bool IsArchiveForbidden(Guid channelId);

        bool CanChangeChannelMode(Guid channelId);

        bool DeviceSupportsConcurrentAccess(Guid channelId);

        /// <summary>
        /// На данный момент может использоваться только для проверки на TollEventUserActions.ArchiveExportUserAction
        /// </summary>
        bool CanUseArchiveExport();

        /// <summary>
        /// На данный момент может использоваться только для проверки на TollEventUserActions.ForbidOpenInBrowserUserAction
        /// </summary>
        bool IsForbideOpenInBrowser();

        /// <summary>
        /// На данный момент может использоваться только для проверки на TollEventUserActions.MonitoringAlramCellUserAction в разделе для режима архив
        /// </summary>
        bool IsMonitoringAlarmCellEnabled();

        /// <summary>
        /// На данный момент может использоваться только для проверки на TollEventUserActions.EnableConfiguringUserAction
        /// </summary>
        bool CanConfigure();

        /// <summary>
        /// Флаг, необходимый для включения логики с фоновой загрузкой при переходе
        /// из экранного режим в полноэкранный (After: 22.11.2023)
        /// </summary>
        bool UseBackgroundDecodingInFullscreen { get; }

        /// <summary>
        /// Количество кадров, которые будут в буфере, если он меньше этого значения, он будет
        /// заполняться в самом начале поиска (только для быстрого)
        /// </summary>
        int MaxBufferedReadArchiveFrames { get; }

        /// <summary>
        /// Отрисовывать ли линии между ячейками
        /// </summary>
        bool IsGridLinesDisabled { get; }

        /// <summary>
        /// Можно ли взаимодействовать с ячейками
        /// </summary>
        bool CanWorkWithCell { get; }

        IChannelDescription TryGetChannelDescription(Guid channelId);

        ISecObjectDescription GetRootSecObjectDescription();

        bool IsGuardChannel(Guid channelId);

        void AddGuardChannel(Guid channelId);

        void RemoveGuardChannel(Guid channelId);

        List<GridViewerInfo> GetViewersInfo();

        bool IsSoundReceivingEnabled(Guid channelId);

        bool IsMonitoringAlarmCell(int placeIndex);

        bool IsUserAlarmChannelAllowed(Guid channelId);

        bool IsLocalChannelAlarmEnabled();

        bool IsAutoAcceptAlarmEnabled { get; }

        int AutoAcceptAlarmPeriod { get; }

        /// <summary>
        /// Включена ли у пользователя возможность запуска сервиса распознавания в интерфейсе СВН-клиента
        /// </summary>
        bool IsAnalyticsEnabled { get; }

        bool IsArchiveEpisodesServiceEnabled { get; }

        bool IsArchiveCacheEnabled { get; }
    }
}
