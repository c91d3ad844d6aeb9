using System;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.GUI.Archive.Report;
using Gardalor.GUI.Security.DigitalSignature;
using Gardalor.GUI.ToolPanelReports;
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

        public ToolPanelButtonFactory(IToolPanelExternalData externalData,
                                      TimeZoneSettingsProvider timeZoneSettingsProvider,
                                      IChannelsConfigReader channelsConfigReader,
                                      IMultiServerConfigReader multiServerConfigReader,
                                      IDigitalSignatureService digitalSignatureService,
                                      ICertificateGuiService certificateGuiService,
                                      IUserInteractiveService userInteractiveService,
                                      IWindowPresenter windowPresenter,
                                      ArchiveFramesReceiverFabric archiveFramesReceiverFabric)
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

        public ReportsButton CreateReportsButton()
        {
            var recordsReader = _externalData.SequencesArchiveDaysProvider;
            var reportsGetter = new ReportsGetter();
            reportsGetter.Add(() => new ArchiveReport(new ArchiveIntervalsProvider(recordsReader), _channelsConfigReader, new ArchiveInfoService(recordsReader)));
            return new ReportsButton(reportsGetter, PluginToolSet.Instance);
        }

        public ToolPanelButton CreateCloudPersonalAreaButton()
        {
            return new ToolPanelButton(Strings.GUI.ToolPanel.CloudPersonalArea, "Cloud");
        }
    }
}
