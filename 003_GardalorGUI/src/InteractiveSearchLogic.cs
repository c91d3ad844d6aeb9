/*
 * Runs a paged interactive archive search for the GUI. It builds search filters by type, starts
 * and stops an InteractiveSearch, and turns each found frame part into a result item whose picture
 * loads in the background. Init must run before any search call, because it creates the
 * InteractiveSearch and the frame loader and reads the channel configuration. Found parts arrive
 * through VisualizeFramePart, and finished pages arrive through SearchFinished, which records the
 * last object per channel so that later pages can resume from it. The file also holds fixed layout
 * sizes for filter visualizers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

using Gardalor;
using Gardalor.Archiving;
using Gardalor.GUI;
using Gardalor.GUI.ArchiveSearch;
using Gardalor.GUI.Common;
using Gardalor.GUI.FiltersConstructor;

using Gardalor.Config;
using Gardalor.GUI.FiltersConstructor.SearchFilters;
using Gardalor.GUI.FrameExtensions;
using Gardalor.GUI.CrossCameraTracking;
using Gardalor.Plugins;
using Gardalor.Search;

using CommonTools.Indexing;
using GUISDK.Helpers;

using Macroscop;
using Gardalor.Util;

namespace Gardalor.GUI
{
    class InteractiveSearchLogic : IInteractiveSearchLogic
    {
        /// <summary>
        /// SearchFinished calls this with whether a next page exists and the page number; if it is
        /// unset, SearchFinished only records pages.
        /// </summary>
        public StopSearchHandler StopSearchHandler { get; set; }
        public SearchParams SearchParams { get; private set; }

        /// <summary>
        /// Filters from CreateFilter are split by whether they derive from SharedSearchFilterBase;
        /// each map keeps one filter per type, and a later CreateFilter for the same type
        /// overwrites the entry.
        /// </summary>
        private readonly Dictionary<SearchFilterType, SearchFilterBase> _filters;
        private readonly Dictionary<SearchFilterType, SearchFilterBase> _sharedFilters;

        private readonly IFrameDecodingService _frameDecodingService;
        private readonly IIndexVisualiser _indexVisualiser;
        private readonly VideoFrameExtractor _videoFrameExtractor;
        private readonly SearchResultVm _searchResultVm;
        /// <summary>
        /// Page history shared by SearchFinished, which appends to it, and StartSearch(int), which
        /// reads it.
        /// </summary>
        private readonly LastObjectsPerPage LastObjectsOfPage;
        private readonly ICommonConfigReader _commonConfigReader;
        private readonly IMultiServerConfigReader _multiServerConfigReader;
        private readonly ArchiveGetFrameHelper _archiveGetFrameHelper;
        private readonly IArchiveFramesReceiverFabric _archiveFramesReceiverFabric;
        private readonly IPluginClientToolSet _pluginClientToolSet;
        /// <summary>
        /// Both fields are set only in Init and are null until then.
        /// </summary>
        private ChannelsConfig _channelsConfig;
        private InteractiveSearch _interactiveSearch;
        private readonly AsyncExecutor _asyncExecutor;


        private IPatternFrameLoader FrameLoader { get; set; }


        public InteractiveSearchLogic(IFrameDecodingService frameDecodingService, ArchiveGetFrameHelper archiveGetFrameHelper,
            IIndexVisualiser indexVisualiser,
            VideoFrameExtractor videoFrameExtractor, SearchResultVm searchResultVm, IArchiveFramesReceiverFabric archiveFramesReceiverFabric,
             ICommonConfigReader commonConfigReader, 
            IPluginClientToolSet pluginClientToolSet)
        {
            // Null dependencies fail here, at construction, rather than on the first search.
            if (frameDecodingService == null) throw new ArgumentNullException("frameDecodingService");
            if (archiveGetFrameHelper == null) throw new ArgumentNullException("archiveGetFrameHelper");
            if (indexVisualiser == null) throw new ArgumentNullException("indexVisualiser");
            if (videoFrameExtractor == null) throw new ArgumentNullException("videoFrameExtractor");
            if (archiveFramesReceiverFabric == null) throw new ArgumentNullException("archiveFramesReceiverFabric");
            if (commonConfigReader == null) throw new ArgumentNullException("commonConfigReader");
            if (pluginClientToolSet == null) throw new ArgumentNullException("pluginClientToolSet");

            _archiveFramesReceiverFabric = archiveFramesReceiverFabric;
            _commonConfigReader = commonConfigReader;
            _frameDecodingService = frameDecodingService;
            _indexVisualiser = indexVisualiser;
            _videoFrameExtractor = videoFrameExtractor;
            _searchResultVm = searchResultVm;
            _commonConfigReader = commonConfigReader;
            _archiveGetFrameHelper = archiveGetFrameHelper;
            _pluginClientToolSet = pluginClientToolSet;

            _filters = new Dictionary<SearchFilterType, SearchFilterBase>();
            _sharedFilters = new Dictionary<SearchFilterType, SearchFilterBase>();
            LastObjectsOfPage = new LastObjectsPerPage();
            // Frame loads for result items run on this executor, which is sized by processor
            // count; its queue is cleared when a new page starts or the logic is reset, so loads
            // for stale items are dropped.
            _asyncExecutor = new AsyncExecutor("InteractiveSearchFrameLoader", Environment.ProcessorCount, 1000);

            // Built from the same common config reader, and handed to InteractiveSearch in Init.
            _multiServerConfigReader = new MultiServerConfigReader(commonConfigReader);
        }

        public void StartSearch(List<Guid> channels, SearchParams searchParams)
        {
            // Kept so that callers can read the parameters of the current search.
            SearchParams = searchParams;
            _interactiveSearch.BeginDownload(channels, searchParams);
        }

        /// <summary>
        /// Resumes the search from the last objects recorded for earlier pages. For example,
        /// pageNumber 2 passes the map stored second (index 1), while pageNumber 0 or less passes
        /// null; a pageNumber above PagesCount makes the list indexer throw.
        /// </summary>
        public void StartSearch(int pageNumber)
        {
            //последний пребывший объект на последней странице
            _asyncExecutor.ClearQueue();
            
            _interactiveSearch.BeginDownload(LastObjectsOfPage.GetLastObjects(pageNumber), pageNumber);
        }

        public void StopSearch()
        {
            _interactiveSearch.StopSearch();
        }

        public Action<Gardalor.Search.ISearchResult> SearchResultFound { get; set; }

        /// <summary>
        /// Stops the running search first, then releases the page history, the search engine, each
        /// created filter (null entries are skipped) and, last, the executor.
        /// </summary>
        public void Dispose()
        {
            StopSearch();
            LastObjectsOfPage.Clear();
            _interactiveSearch.Dispose();

            // удаляем фильтры из списка
            foreach (var filter in _filters.Values)
                filter?.Dispose();
            
            foreach (var filter in _sharedFilters.Values)
                filter?.Dispose();

            _filters.Clear();
            _sharedFilters.Clear();

            _asyncExecutor.Dispose();
        }

        /// <summary>
        /// Offers six fixed types; Motion is not offered here, although CreateFilter can build it.
        /// </summary>
        public IEnumerable<SearchFilterType> GetFilterTypes()
        {
            var filterType = new List<SearchFilterType>()
            {
                SearchFilterType.PositionFilter,
                SearchFilterType.FaceFilter,
                SearchFilterType.LineCross,
                SearchFilterType.Human,
                SearchFilterType.Vehicle,
                SearchFilterType.Other
            };

            return filterType;
        }

        /// <summary>
        /// Returns the filter that CreateFilter registered for this type, looking in the non-shared
        /// map before the shared one, or null if none was created.
        /// </summary>
        public Gardalor.Search.SearchFilterSdkBase GetSearchFilter(SearchFilterType filterType)
        {
            if (_filters.ContainsKey(filterType)) return _filters[filterType];
            if (_sharedFilters.ContainsKey(filterType)) return _sharedFilters[filterType];
            return null;
        }

        /// <summary>
        /// Resets paging between searches by forgetting recorded pages and dropping queued frame
        /// loads; it does not stop a running search.
        /// </summary>
        public void ClearLogic()
        {
            LastObjectsOfPage.Clear();
            _asyncExecutor.ClearQueue();
        }

        /// <summary>
        /// Builds a new filter for the type and registers it under that type.
        /// </summary>
        public Gardalor.Search.SearchFilterSdkBase CreateFilter(SearchFilterType filterType)
        {
            SearchFilterBase filter = null;

            switch (filterType)
            {
                case SearchFilterType.PositionFilter:
                    filter = new PositionSearchFilter(_archiveGetFrameHelper);
                    break;

                case SearchFilterType.FaceFilter:
                    filter = new FaceSearchFilterBase();
                    break;

                case SearchFilterType.LineCross:
                    filter = new LineCrossSearchFilter(_archiveGetFrameHelper);
                    break;

                case SearchFilterType.Human:
                    filter = new HumanSearchFilter(_videoFrameExtractor, _pluginClientToolSet);
                    break;

                case SearchFilterType.Vehicle:
                    filter = new VehicleSearchFilter(_videoFrameExtractor, _pluginClientToolSet);
                    break;

                case SearchFilterType.Other:
                    filter = new MiscSearchFilter();
                    break;

                // через фильтр для поиска движения мы не отправляем запрос на сервер,
                // вместо него делается детекция движения на разметке
                case SearchFilterType.Motion:
                    filter = new MotionSearchFilter();
                    break;
            }

            // Enum values without a case reach this line with null and are not registered.
            if (filter == null)
                return null;

            if (filter is SharedSearchFilterBase)
                _sharedFilters[filterType] = filter;
            else
                _filters[filterType] = filter;

    
            return filter;
        }


        /// <summary>
        /// Wires VisualizeFramePart and SearchFinished as callbacks into a new InteractiveSearch.
        /// If the configuration is missing or has no ChannelsConfig, it throws
        /// NullReferenceException after the engine and the frame loader are already created.
        /// </summary>
        public void Init(RemoveMaxTimeFramePartHandler removeFramePartWithMaxTime, ITimeSolver timeSolver, SearchFilterSessionConfig sessionConfig, Action<CrossCameraStartData> externalStarter )
        {
            //Функция вытаскивать с архива первый кадр с объектом

            FrameLoader = new FrameLoader(_frameDecodingService, _archiveFramesReceiverFabric, FrameLoadingMode.Default);

            _interactiveSearch = new InteractiveSearch(_frameDecodingService,
                VisualizeFramePart, SearchFinished,
                removeFramePartWithMaxTime, timeSolver, _commonConfigReader, _multiServerConfigReader);

            if (!_commonConfigReader.ConfigExists || _commonConfigReader.GetCommonConfig().ChannelsConfig == null)
                throw new NullReferenceException("Error starting an interactive search engine: the configuration is not found."
                    + "ChannelSconfig = NULL");

            _channelsConfig = _commonConfigReader.GetCommonConfig().ChannelsConfig;
        }

        /// <summary>
        /// Runs on an executor thread. It fetches the frame through FrameLoader, converts it to a
        /// BitmapSource, and assigns RepImage through Invoking.BeginInvokeIfRequired so that the
        /// view-model property is set on the UI thread; when no frame comes back, RepImage stays as
        /// it was.
        /// </summary>
        private void StartLoadFrame(FramePartWithReqIdVm framePartWithReqIdVm)
        {
            var framePartLinkWithReqId = framePartWithReqIdVm.FramePart;

            framePartLinkWithReqId.MotionObjectFrame = FrameLoader.GetFrame(framePartLinkWithReqId.Link);
            // Если кадра нет в кэше, то получаем его с сервера.
            if (framePartLinkWithReqId.MotionObjectFrame == null)
                framePartLinkWithReqId.MotionObjectFrame = FrameLoader.GetFrame(framePartLinkWithReqId.Link);

            if (framePartLinkWithReqId.MotionObjectFrame != null)
            {
                BitmapSource bitmapImage = framePartLinkWithReqId.MotionObjectFrame.GetBitmapSource();

                Invoking.BeginInvokeIfRequired(() => framePartWithReqIdVm.RepImage = bitmapImage);
            }
        }

        /// <summary>
        /// Called for each found frame part. It resolves the channel from the link's srcid, wraps
        /// the part in a view model, queues its image load and adds it to the results. It returns
        /// true on success; if any step throws, including the FrameLink cast, it logs the error and
        /// returns false.
        /// </summary>
        private bool VisualizeFramePart(FramePartWithReqId visualizeData)
        {
            try
            {
                SecChannel channel = _channelsConfig.GetChannel(((FrameLink)visualizeData.Link).srcid);

                try
                {
                    var framePartVm = new FramePartWithReqIdVm(visualizeData, channel, _indexVisualiser);
                    _asyncExecutor.ExecuteAsync(() => StartLoadFrame(framePartVm));
                    // The item is shown before its image arrives; StartLoadFrame fills RepImage
                    // later.
                    _searchResultVm.AddElement(framePartVm, false);
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, $"Error refunning interactive search indexes");
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, $"Error refunning interactive search indexes");
                return false;
            }

            return false;
        }

        
        /// <summary>
        /// Called when a page finishes. The per-channel last-object map is stored only for a search
        /// that was not canceled and only for a new page, meaning pageNumber -1 or a page at or
        /// beyond PagesCount.
        /// </summary>
        void SearchFinished(bool isCanceled, bool noMoreResults, Dictionary<Guid, FramePartLink> channelsLastMap, int pageNumber)
        {
            if (channelsLastMap != null && isCanceled  == false)
            {
                if (pageNumber == -1 || pageNumber >= LastObjectsOfPage.PagesCount)
                    LastObjectsOfPage.Add(channelsLastMap);
            }
            if (StopSearchHandler == null) return ;
            // PagesCount is read after the add. For example, a first search reports -1, so one
            // page is recorded and -1 < 1 holds; page 1 with PagesCount 1 adds a second entry and
            // 1 < 2 holds. Either way, a next page exists only if results remain and the search
            // was not canceled.
            bool nextPageAvilable = pageNumber < LastObjectsOfPage.PagesCount && noMoreResults == false && isCanceled == false;
            StopSearchHandler(nextPageAvilable, pageNumber);
        }
    }

    [GardalorSerializable, Serializable]
    class FilterVisualizerSettings
    {
        public const double DefaultFilterIconDpi = 96;
        public const Int32 DefaultFilterVisualizerContentHeight = 40;
        public const Int32 DefaultFilterExplanationWidth = 84;
        public const Int32 DefaultFilterIconWidth = 40;
        public const Int32 DefaultSpacing = 2;

        /// <summary>
        /// Both full sizes equal 40 + 2 = 42.
        /// </summary>
        public const Int32 DefaultFilterVisualizerFullWidth = DefaultFilterIconWidth + DefaultSpacing;
        public const Int32 DefaultFilterVisualizerFullHeight = DefaultFilterIconWidth + DefaultSpacing;
    }
}
