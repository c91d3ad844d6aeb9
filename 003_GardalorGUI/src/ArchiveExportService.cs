using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.GUI.Security.DigitalSignature;
using GUISDK;
using GUISDK.GuiEngine;
using AviConverterStrings = Localization.Strings.GUI.AviConverter;

namespace Gardalor.GUI
{
    /// <summary>
    /// Открывает окно выгрузки архива (<see cref="ArchiveExport"/>) для выбранных камер и интервала.
    /// </summary>
    public class ArchiveExportService : IArchiveExportService
    {
        private static readonly TimeSpan DefaultExportInterval = TimeSpan.FromMinutes(1);

        private readonly IArchiveIntervalsProvider _archiveIntervalsProvider;

        private readonly IChannelsConfigReader _channelsConfigReader;

        private readonly IMultiServerConfigReader _multiServerConfigReader;

        private readonly IDigitalSignatureService _digitalSignatureService;

        private readonly IUserInteractiveService _userInteractiveService;

        private readonly TimeZoneSettingsProvider _timeZoneSettingsProvider;

        private readonly IArchiveFramesReceiverFabric _archiveFramesReceiverFabric;

        private readonly IFrameDecodingService _frameDecodingService;

        private readonly IWindowPresenter _windowPresenter;

        public ArchiveExportService(
            IArchiveIntervalsProvider archiveIntervalsProvider,
            IChannelsConfigReader channelsConfigReader,
            IMultiServerConfigReader multiServerConfigReader,
            IDigitalSignatureService digitalSignatureService,
            IUserInteractiveService userInteractiveService,
            TimeZoneSettingsProvider timeZoneSettingsProvider,
            IArchiveFramesReceiverFabric archiveFramesReceiverFabric,
            IFrameDecodingService frameDecodingService,
            IWindowPresenter windowPresenter)
        {
            _archiveIntervalsProvider = archiveIntervalsProvider;
            _channelsConfigReader = channelsConfigReader ?? throw new ArgumentNullException(nameof(channelsConfigReader));
            _multiServerConfigReader = multiServerConfigReader;
            _digitalSignatureService = digitalSignatureService;
            _userInteractiveService = userInteractiveService;
            _timeZoneSettingsProvider = timeZoneSettingsProvider;
            _archiveFramesReceiverFabric = archiveFramesReceiverFabric;
            _frameDecodingService = frameDecodingService;
            _windowPresenter = windowPresenter;
        }

        public void Export(DateTime exportUtcTime, Guid initiallySelectedCameraId, bool isDeviceArchive = false)
        {
            var exportParams = CreateExportParams(new List<Guid> { initiallySelectedCameraId }, true, true);
            if (isDeviceArchive)
            {
                exportParams.DvrChannels.Add(initiallySelectedCameraId);
            }

            Show(exportParams, exportUtcTime, exportUtcTime + DefaultExportInterval);
        }

        public void Export(
            DateTime fromUtcTime,
            DateTime toUtcTime,
            Guid initiallySelectedCameraId,
            bool canUserSelectOtherCameras = true,
            bool canUserChangeIntervalSettings = true)
        {
            var exportParams = CreateExportParams(new List<Guid> { initiallySelectedCameraId }, canUserSelectOtherCameras, canUserChangeIntervalSettings);
            Show(exportParams, fromUtcTime, toUtcTime);
        }

        public void Export(DateTime initialUtcTime, List<Guid> initiallySelectedCamerasIds)
        {
            var exportParams = CreateExportParams(initiallySelectedCamerasIds ?? new List<Guid>(), true, true);
            Show(exportParams, initialUtcTime, initialUtcTime + DefaultExportInterval);
        }

        private GridArchiveExportParams CreateExportParams(List<Guid> selectedChannels, bool canUserSelectOtherCameras, bool canUserChangeIntervalSettings)
        {
            var channels = _channelsConfigReader.GetAllConfigs().Select(config => config.ChDef.Id).ToList();
            return new GridArchiveExportParams
            {
                AllowedChannels = canUserSelectOtherCameras ? channels : channels.Intersect(selectedChannels).ToList(),
                InitialSelectedChannels = selectedChannels.Where(channels.Contains).ToList(),
                CanUserChangeIntervalSettings = canUserChangeIntervalSettings
            };
        }

        private void Show(GridArchiveExportParams exportParams, DateTime fromUtcTime, DateTime toUtcTime)
        {
            var initParams = new ArchiveViewerInitParams(_timeZoneSettingsProvider)
            {
                FrameDecodingService = _frameDecodingService,
                ArchiveExportService = this
            };

            var archiveExport = new ArchiveExport(
                _archiveIntervalsProvider,
                _channelsConfigReader,
                _multiServerConfigReader,
                _digitalSignatureService,
                _userInteractiveService,
                _timeZoneSettingsProvider,
                _archiveFramesReceiverFabric,
                _channelsConfigReader.RootSecObject,
                exportParams,
                fromUtcTime,
                toUtcTime,
                initParams,
                null);
            try
            {
                _windowPresenter.ShowCloseableContentDialog(archiveExport, AviConverterStrings.WindowTitle, ResizeMode.CanResize,
                    SizeToContent.Manual, 1000, 700, WindowState.Normal);
            }
            finally
            {
                archiveExport.Dispose();
            }
        }
    }
}
