using System;
using System.Collections.Generic;

namespace Gardalor.GUI
{
    public interface IArchiveViewerInitParams : IVideoViewerInitParams
    {
        bool CanUseDeviceArchive { get; }

        List<double> PlaybackSpeedsList { get; }

        /// <summary>
        /// Гуид типа устройства для перехода в основную программу из скрытого режима
        /// </summary>
        Guid DevTypeId { get; }

        bool ArchiveExportAvailable { get; }

        string UserName { get; }

        bool IsArchiveDisabled { get; }

        int MaxBufferedReadArchiveFramesForExport { get; }

        int MaxBufferedReadArchiveFrames { get; }

        IArchiveExportService ArchiveExportService { get; }

        /// <summary>
        /// Показывать кнопку снимка экрана?
        /// </summary>
        bool IsScreenshotEnable { get; }

        /// <summary>
        /// Показывать кнопку печати кадра?
        /// </summary>
        bool IsPrintEnable { get; }

        bool IsArchiveExportButtonAvailable { get; }

        bool ShowTimeZoneLabel { get; }

        bool IsArchiveEpisodesServiceEnabled { get; }

        ITimeZoneSettingsProvider TimeZoneSettingsProvider { get; }
    }
}
