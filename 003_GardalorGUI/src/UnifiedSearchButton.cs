/*
 * A tool-panel button that opens the interactive search panel. On its first content request it
 * sends a single application-UI system event to the server. When no content exists yet, it builds
 * a UnifiedSearch from the injected services, from new AVI and MJPEG creators made by the
 * analyse-system factory, and from the external data. It wraps the search in undockable content
 * and then starts its initialization with the external data. If content already exists, that
 * content is returned as is.
 */
using System;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.GUI.Common;
using Gardalor.RealTimeFrameProviding;
using GUISDK.GuiEngine;
using Localization;

namespace Gardalor.GUI
{
    internal class UnifiedSearchButton : ToolPanelButton
    {
        readonly IArchiveFramesReceiverFabric _archiveFramesReceiverFabric;
        readonly IAnalyseSystemFabric _analyseSystemFabric;
        readonly ICommonConfigReader _commonConfigReader;
        readonly IMultiServerConfigReader _multiServerConfigReader;
        readonly IArchiveEventsReader _archiveEventsReader;
        readonly IGridConfigsProvider _gridConfigsProvider;
        readonly GUISDK.IUserInteractiveService _userInteractiveService;
        readonly IPluginClientToolSet _pluginClientToolSet;
        readonly IWindowPresenter _windowPresenter;
        readonly ITimeZoneSettingsProvider _timeZoneSettingsProvider;

        /// <summary>
        /// Set to null by Dispose. TryGetContentInternal reads it whenever it builds new content,
        /// so a new search cannot be built after Dispose.
        /// </summary>
        IToolPanelExternalData _externalData;
        /// <summary>
        /// Cleared by BeforeGetContent, so the InteractiveSearchEvent is sent once per button
        /// instance.
        /// </summary>
        bool _firstStart;
        UnifiedSearch _unifiedSearch;

        /// <summary>
        /// Only five dependencies are checked for null here. The grid configs provider, user
        /// interaction service, plugin tool set, window presenter, time-zone provider and external
        /// data are stored as given.
        /// </summary>
        public UnifiedSearchButton(IToolPanelExternalData externalData, IArchiveFramesReceiverFabric archiveFramesReceiverFabric, IAnalyseSystemFabric analyseSystemFabric, ICommonConfigReader commonConfigReader,
            IMultiServerConfigReader multiServerConfigReader, IArchiveEventsReader archiveEventsReader, IGridConfigsProvider gridConfigsProvider, GUISDK.IUserInteractiveService userInteractiveService, IPluginClientToolSet pluginClientToolSet, IWindowPresenter windowPresenter, ITimeZoneSettingsProvider timeZoneSettingsProvider)
            : base(Strings.GUI.MainWindow.SearchButton, "Search")
        {
            if (archiveFramesReceiverFabric == null)
                throw new ArgumentNullException("archiveFramesReceiverFabric");
            if (analyseSystemFabric == null)
                throw new ArgumentNullException("analyseSystemFabric");
            if (commonConfigReader == null)
                throw new ArgumentNullException("commonConfigReader");
            if (multiServerConfigReader == null)
                throw new ArgumentNullException("multiServerConfigReader");
            if (archiveEventsReader == null)
                throw new ArgumentNullException("archiveEventsReader");
            _firstStart = true;
            _archiveFramesReceiverFabric = archiveFramesReceiverFabric;
            _analyseSystemFabric = analyseSystemFabric;
            _commonConfigReader = commonConfigReader;
            _multiServerConfigReader = multiServerConfigReader;
            _archiveEventsReader = archiveEventsReader;
            _gridConfigsProvider = gridConfigsProvider;
            _pluginClientToolSet = pluginClientToolSet;
            _windowPresenter = windowPresenter;
            _timeZoneSettingsProvider = timeZoneSettingsProvider;

            _externalData = externalData;
            _userInteractiveService = userInteractiveService;
        }
        public override void Dispose() {
            _externalData = null;
            base.Dispose();
        }

        /// <summary>
        /// BeforeGetContent runs before the cache check, so the first request sends the server
        /// event even if the base already supplied content.
        /// </summary>
        protected override IUndockableContent TryGetContentInternal() {
            base.TryGetContentInternal();

            BeforeGetContent();

            if (ContentInstance != null) {
                return ContentInstance;
            }

            // Each new search gets its own AVI and MJPEG creators from the factory, and the
            // interactive search config is read from the external data at this point.
            _unifiedSearch = new UnifiedSearch(  
                _externalData.FrameDecodingService, 
                _externalData.ArchiveIntervalsProvider, 
                _archiveFramesReceiverFabric,
                _analyseSystemFabric.CreateAviCreator(), 
                _analyseSystemFabric.CreateMjpegCreator(),
                _commonConfigReader,
                _multiServerConfigReader,                    
                _archiveEventsReader,
                _externalData.GetInteractiveSearchConfig(),
                _gridConfigsProvider,
                _userInteractiveService,
                _pluginClientToolSet,
                _windowPresenter, 
                _timeZoneSettingsProvider);

            var result = new UndockableContent(Strings.GUI.MainWindow.SearchButton, true, true, _unifiedSearch);
            // Initialization is started only after the wrapper exists, and the method returns
            // right after this call.
            _unifiedSearch.InitializeAsync(_externalData);
            return result;
        }

        /// <summary>
        /// Sends the InteractiveSearchEvent on the first call only, with the current initiator and
        /// the ApplicationUI category. Later calls do nothing.
        /// </summary>
        void BeforeGetContent() {
            if (_firstStart) {
                _firstStart = false;
                CoreEventController.GenerateCoreEventOnServer(CoreEvent.CreateSystemEvent(new InteractiveSearchEvent(), Support.InitiatorProvider.GetInitiator(), EventCategories.ApplicationUI));
            }
        }
    }
}
