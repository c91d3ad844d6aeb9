/*
 * A tool-panel button that opens the unified event log. It keeps a set of search filters that
 * callers can replace through SetSearchFilters. The first time content is created, it sends an
 * application-UI system event to the server once per button instance. It then builds a UnifiedLog
 * from the injected services and the external data. On every content request it calls ShowEvents
 * with the current filters, unless the log is already open.
 */
using System;
using Gardalor.Archiving;
using Gardalor.Archiving.Sequences;
using Gardalor.Config;
using Gardalor.GUI.Security.DigitalSignature;
using Gardalor.RealTimeFrameProviding;
using Localization;

namespace Gardalor.GUI
{
    internal class UnifiedLogButton : ToolPanelButton
    {
        readonly IGridConfigsProvider _gridConfigsProvider;
        readonly IArchiveExportService _archiveExportService;
        readonly IArchiveFramesReceiverFabric _archiveFramesReceiverFabric;
        readonly IArchiveInfoService _archiveInfoService;
        readonly ICommonConfigReader _commonConfigReader;
        readonly IArchiveEventsReader _archiveEventsReader;
        readonly IRtChannelsProvider _rtChannelsProvider;
        readonly IDigitalSignatureService _digitalSignatureService;
        readonly TimeZoneSettingsProvider _timeZoneSettingsProvider;
        
        /// <summary>
        /// Set to null by Dispose. TryGetContentInternal reads its ChannelsConfig and providers
        /// when it builds content, so content must be built before Dispose.
        /// </summary>
        IToolPanelExternalData _externalData;
        /// <summary>
        /// Ensures the EnterUnifiedLogEvent is sent at most once, even if the content is rebuilt
        /// later.
        /// </summary>
        bool _firstStart;
        /// <summary>
        /// Kept between calls so that ShowEvents can reach the log when the base already holds
        /// content and no new log is built.
        /// </summary>
        UnifiedLog _unifiedLog;
        UnifiedLogSearchParams _unifiedLogSearchParams;

        /// <summary>
        /// Only archiveInfoService and rtChannelsProvider are checked for null. The other
        /// dependencies are stored as given.
        /// </summary>
        public UnifiedLogButton(IToolPanelExternalData externalData, IArchiveInfoService archiveInfoService, ICommonConfigReader commonConfigReader, IGridConfigsProvider gridConfigsProvider, IArchiveExportService archiveExportService, IArchiveFramesReceiverFabric archiveFramesReceiverFabric, IArchiveEventsReader archiveEventsReader, IRtChannelsProvider rtChannelsProvider, IDigitalSignatureService digitalSignatureService, TimeZoneSettingsProvider timeZoneSettingsProvider)
            : base(Strings.GUI.MainWindow.EventsLogButton, "Journal")
        {
            if (archiveInfoService == null)
                throw new ArgumentNullException("archiveInfoService");
            if (rtChannelsProvider == null)
                throw new ArgumentNullException("rtChannelsProvider");
            _firstStart = true;
            _externalData = externalData;
            _gridConfigsProvider = gridConfigsProvider;
            _archiveExportService = archiveExportService;
            _archiveFramesReceiverFabric = archiveFramesReceiverFabric;
            _unifiedLogSearchParams = new UnifiedLogSearchParams();
            _archiveInfoService = archiveInfoService;
            _commonConfigReader = commonConfigReader;
            _archiveEventsReader = archiveEventsReader;
            _rtChannelsProvider = rtChannelsProvider;
            _digitalSignatureService = digitalSignatureService;
            _timeZoneSettingsProvider = timeZoneSettingsProvider;
        }

        public override void Dispose() {
            _externalData = null;
            base.Dispose();
        }

        /// <summary>
        /// A null argument is ignored and the current filters stay. The new object is stored by
        /// reference and is applied on the next content request, but only while the log is not
        /// open.
        /// </summary>
        internal void SetSearchFilters(UnifiedLogSearchParams searchFilters) {
            if (searchFilters != null) {
                _unifiedLogSearchParams = searchFilters;
            }
        }

        /// <summary>
        /// The existing ContentInstance is returned when there is one. Otherwise a new UnifiedLog
        /// and its wrapper are built. Either way, the filters are applied afterwards.
        /// </summary>
        protected override IUndockableContent TryGetContentInternal() {
            base.TryGetContentInternal();

            var result = ContentInstance;

            if (ContentInstance == null) {
                if (_firstStart) {
                    _firstStart = false;
                    CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateSystemEvent(new EnterUnifiedLogEvent(), Support.InitiatorProvider.GetInitiator(), EventCategories.ApplicationUI));
                }

                var viewerPreviewEventHelper = new ViewerPreviewEventHelper(_archiveInfoService, _externalData.ChannelsConfig);
                _unifiedLog = new UnifiedLog(_commonConfigReader, _externalData.ArchiveIntervalsProvider, viewerPreviewEventHelper, _gridConfigsProvider, _archiveExportService, _archiveFramesReceiverFabric, _archiveEventsReader, _rtChannelsProvider, _externalData.CloudUserConnectionInformationProvider, _digitalSignatureService, _timeZoneSettingsProvider);
                result = new UndockableContent(Strings.GUI.MainWindow.EventsLogButton, true, true, _unifiedLog);
            }
            // Applying filters only to a closed log keeps an open log's current view. The filters
            // are applied on every request, not just when the log is first built.
            if(!_unifiedLog.IsOpen) _unifiedLog.ShowEvents(_unifiedLogSearchParams);
            return result;
        }
    }
}
