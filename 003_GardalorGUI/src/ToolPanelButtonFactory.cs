using System;
using Gardalor.Archiving;
using Gardalor.Archiving.Sequences;
using Gardalor.Config;
using Gardalor.GUI.Archive.Report;
using Gardalor.GUI.ReusableControls;
using Gardalor.GUI.Security.DigitalSignature;
using Gardalor.GUI.ToolPanelReports;
using Gardalor.RealTimeFrameProviding;
using GUISDK;
using GUISDK.GuiEngine;
using Localization;

namespace Gardalor.GUI
{
    internal class ToolPanelButtonFactory
    {
        private readonly IToolPanelExternalData _externalData;
        private readonly TimeZoneSettingsProvider _timeZoneSettingsProvider;
        private readonly IChannelsConfigReader _channelsConfigReader;
        private readonly IMultiServerConfigReader _multiServerConfigReader;
        private readonly IDigitalSignatureService _digitalSignatureService;
        private readonly ICertificateGuiService _certificateGuiService;
        private readonly IUserInteractiveService _userInteractiveService;
        private readonly IWindowPresenter _windowPresenter;
        private readonly ArchiveFramesReceiverFabric _archiveFramesReceiverFabric;
        private readonly GridsController _gridsController;
        private readonly IGridStateProvider _gridStateProvider;
        private readonly ICommonConfigReader _commonConfigReader;
        private readonly IRtChannelsProvider _rtChannelsProvider;
        private readonly IArchiveEventsReader _archiveEventsReader;
        private readonly IArchiveExportService _archiveExportService;
        private readonly IAnalyseSystemFabric _analyseSystemFabric;
        private readonly FrameDecodingService _frameDecodingService;

        public ToolPanelButtonFactory(IToolPanelExternalData externalData,
                                      TimeZoneSettingsProvider timeZoneSettingsProvider,
                                      IChannelsConfigReader channelsConfigReader,
                                      IMultiServerConfigReader multiServerConfigReader,
                                      IDigitalSignatureService digitalSignatureService,
                                      ICertificateGuiService certificateGuiService,
                                      IUserInteractiveService userInteractiveService,
                                      IWindowPresenter windowPresenter,
                                      ArchiveFramesReceiverFabric archiveFramesReceiverFabric,
                                      GridsController gridsController,
                                      IGridStateProvider gridStateProvider,
                                      ICommonConfigReader commonConfigReader,
                                      IRtChannelsProvider rtChannelsProvider,
                                      IArchiveEventsReader archiveEventsReader,
                                      IArchiveExportService archiveExportService,
                                      IAnalyseSystemFabric analyseSystemFabric,
                                      FrameDecodingService frameDecodingService)
        {
            _externalData = externalData ?? throw new ArgumentNullException(nameof(externalData));
            _timeZoneSettingsProvider = timeZoneSettingsProvider ?? throw new ArgumentNullException(nameof(timeZoneSettingsProvider));
            _channelsConfigReader = channelsConfigReader;
            _multiServerConfigReader = multiServerConfigReader;
            _digitalSignatureService = digitalSignatureService;
            _certificateGuiService = certificateGuiService;
            _userInteractiveService = userInteractiveService;
            _windowPresenter = windowPresenter;
            _archiveFramesReceiverFabric = archiveFramesReceiverFabric;
            _gridsController = gridsController ?? throw new ArgumentNullException(nameof(gridsController));
            _gridStateProvider = gridStateProvider;
            _commonConfigReader = commonConfigReader;
            _rtChannelsProvider = rtChannelsProvider;
            _archiveEventsReader = archiveEventsReader;
            _archiveExportService = archiveExportService;
            _analyseSystemFabric = analyseSystemFabric;
            _frameDecodingService = frameDecodingService;
        }

        public ChannelsSelectorButton CreateChannelsSelectorButton()
        {
            return new ChannelsSelectorButton(_externalData, _timeZoneSettingsProvider);
        }

        public SettingsPanelButton CreateSettingsPanelButton()
        {
            return new SettingsPanelButton(_externalData.GuardController.ClientConfigsProvider, _externalData, _archiveFramesReceiverFabric,
                _channelsConfigReader, _multiServerConfigReader, _digitalSignatureService, _certificateGuiService,
                _externalData.CanConfigure, _userInteractiveService, _timeZoneSettingsProvider, _windowPresenter);
        }

        public ExitPanelButton CreateExitPanelButton()
        {
            return new ExitPanelButton(_externalData);
        }

        public UnifiedLogButton CreateUnifiedLogButton()
        {
            return new UnifiedLogButton(_externalData, new ArchiveInfoService(_externalData.SequencesArchiveDaysProvider), _commonConfigReader,
                _gridsController.GridConfigsProvider, _archiveExportService, _archiveFramesReceiverFabric, _archiveEventsReader,
                _rtChannelsProvider, _digitalSignatureService, _timeZoneSettingsProvider);
        }

        public UnifiedSearchButton CreateUnifiedSearchButton()
        {
            return new UnifiedSearchButton(_externalData, _archiveFramesReceiverFabric, _analyseSystemFabric, _commonConfigReader,
                _multiServerConfigReader, _archiveEventsReader, _gridsController.GridConfigsProvider, _userInteractiveService,
                _externalData.PluginClientToolSet, _windowPresenter, _timeZoneSettingsProvider);
        }

        public PlansButton CreatePlansButton()
        {
            return new PlansButton(_externalData, _commonConfigReader, _externalData.PluginClientToolSet, _rtChannelsProvider,
                _externalData.GuardController.ClientConfigsProvider, _externalData.GuardController, _externalData);
        }

        public GisButton CreateGisButton()
        {
            return new GisButton(_externalData, _gridsController.Guardian, _gridsController.GridConfigsProvider, _archiveFramesReceiverFabric,
                _channelsConfigReader, _multiServerConfigReader, _rtChannelsProvider, _commonConfigReader, _digitalSignatureService,
                _timeZoneSettingsProvider, _externalData.ArchiveIntervalsProvider);
        }

        public AdditionalUtilsPanelButton CreateAdditionalUtilsPanelButton()
        {
            return new AdditionalUtilsPanelButton(_externalData, _archiveFramesReceiverFabric, _frameDecodingService, _channelsConfigReader,
                _multiServerConfigReader, _archiveEventsReader, _rtChannelsProvider, _externalData.PluginClientToolSet, _externalData.GuardController.ClientConfigsProvider.MonitorConfigProvider,
                true, _timeZoneSettingsProvider, _archiveExportService,
                _gridStateProvider, _gridsController, _windowPresenter,
                new ArchiveViewerVmFactory(ServiceLocator.GetInstance().GetService<ISdkGuiFabric>()), _externalData.ArchiveEpisodesGuiService);
        }

        public ReportsButton CreateReportsButton()
        {
            var recordsReader = _externalData.SequencesArchiveDaysProvider;
            var reportsGetter = new ReportsGetter();
            reportsGetter.Add(() => new ArchiveReport(new ArchiveIntervalsProvider(recordsReader), _channelsConfigReader, new ArchiveInfoService(recordsReader)));
            return new ReportsButton(reportsGetter, _externalData.PluginClientToolSet);
        }

        public ToolPanelButton CreateCloudPersonalAreaButton()
        {
            return new ToolPanelButton(Strings.GUI.ToolPanel.CloudPersonalArea, "Cloud");
        }
    }
}
