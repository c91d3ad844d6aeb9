using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonTools.Indexing;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.Config;
using Gardalor.GUI.ArchiveSearch;
using Gardalor.GUI.FiltersConstructor;
using GUISDK;
using GUISDK.GuiEngine;

namespace Gardalor.GUI
{
    /// <summary>
    /// Поиск объектов по фильтру (класс объекта, область, линия) в архиве выбранных камер, постранично.
    /// Камеры, интервал и общие фильтры (область, линия) задаёт GeneralSettingsVm.
    /// </summary>
    internal partial class UnifiedSearch : IDisposable, ICloseableContent, IUnifiedSearchFiltersManager
    {
        private const int ObjectsPerPage = 50;

        private readonly ICommonConfigReader _commonConfigReader;
        private readonly IGridConfigsProvider _gridConfigsProvider;
        private readonly SearchResultVm _searchResultVm = new SearchResultVm();
        private readonly ArchiveGetFrameHelper _archiveGetFrameHelper;
        private readonly InteractiveSearchLogic _searchLogic;
        private readonly GeneralSettingsVm _generalSettingsVm;

        private int _pageNumber;
        private IInteractiveWindowsProvider _interactiveWindowsProvider;

        public UnifiedSearch(
            IFrameDecodingService frameDecodingService,
            IArchiveIntervalsProvider archiveIntervalsProvider,
            IArchiveFramesReceiverFabric archiveFramesReceiverFabric,
            IAviCreator aviCreator,
            IMjpegCreator mjpegCreator,
            ICommonConfigReader commonConfigReader,
            IMultiServerConfigReader multiServerConfigReader,
            IArchiveEventsReader archiveEventsReader,
            MotionObjectsSearchConfig interactiveSearchConfig,
            IGridConfigsProvider gridConfigsProvider,
            IUserInteractiveService userInteractiveService,
            IPluginClientToolSet pluginClientToolSet,
            IWindowPresenter windowPresenter,
            ITimeZoneSettingsProvider timeZoneSettingsProvider)
        {
            _commonConfigReader = commonConfigReader ?? throw new ArgumentNullException(nameof(commonConfigReader));
            _gridConfigsProvider = gridConfigsProvider;
            _archiveGetFrameHelper = new ArchiveGetFrameHelper(frameDecodingService, archiveFramesReceiverFabric);
            _searchLogic = new InteractiveSearchLogic(frameDecodingService, _archiveGetFrameHelper, new IndexVisualiser(),
                new VideoFrameExtractor(), _searchResultVm, archiveFramesReceiverFabric, commonConfigReader, pluginClientToolSet);
            _searchLogic.Init(_searchResultVm.RemoveElementWithMaxTime, new TimeSolver(), new SearchFilterSessionConfig(), null);
            _searchLogic.StopSearchHandler = SearchFinished;

            InitializeComponent();

            ResultsList.ItemsSource = _searchResultVm.SearchResults;
            FilterComboBox.ItemsSource = _searchLogic.GetFilterTypes().Select(_searchLogic.CreateFilter).Where(f => !(f is SharedSearchFilterBase)).ToList();
            FilterComboBox.SelectedIndex = 0;

            _generalSettingsVm = new GeneralSettingsVm(this, commonConfigReader, windowPresenter, ((SearchFilterBase)FilterComboBox.SelectedItem).GetFilterType());
            _generalSettingsVm.FilterChanged += OnFilterChanged;
            _generalSettingsVm.SetTime(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1));
            DataContext = _generalSettingsVm;
        }

        public event Action Closed;

        public IInteractiveSearchLogic InteractiveSearchLogic => _searchLogic;

        public Task InitializeAsync(IToolPanelExternalData externalData)
        {
            _interactiveWindowsProvider = externalData;
            return _generalSettingsVm.InitializeChannelsTreeAsync(GeneralSettingsView.ChannelsTree);
        }

        /// <summary>
        /// Искать можно по камерам, у которых включён индексатор и архив которых пользователю не запрещён.
        /// </summary>
        public Task<List<Guid>> GetAvailableChannelsAsync(SearchFilterType filterType)
        {
            return Task.FromResult(_commonConfigReader.ConfigExists
                ? _commonConfigReader.GetCommonConfig().ChannelsConfig.SecChannels
                    .Where(c => c.IsIndexatorEnabled && !_gridConfigsProvider.IsArchiveForbidden(c.Id)).Select(c => c.Id).ToList()
                : new List<Guid>());
        }

        /// <summary>
        /// Область и линию рисуют на кадре первой выбранной камеры.
        /// </summary>
        public Task UpdateSharedSearchFilterAsync(List<Guid> channels)
        {
            _archiveGetFrameHelper.ChannelId = channels.FirstOrDefault();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Параметры поиска по выбранному фильтру и по настроенным общим фильтрам (область, линия).
        /// </summary>
        public async Task<InteractiveSearchParams> GetCurrentInteractiveSearchParamsAsync(int totalWantVisualizePerPage, DateTime start, DateTime end, List<Guid> channels)
        {
            var searchParams = new InteractiveSearchParams
            {
                fromTime = start,
                toTime = end,
                objectsNum = totalWantVisualizePerPage,
                IndexatorParams = new IndexatorSearchParams()
            };
            var filter = (SearchFilterBase)FilterComboBox.SelectedItem;
            filter.IsActive = true;
            await filter.ApplyFilterToSearchParamsAsync(searchParams);
            foreach (var settings in _generalSettingsVm.SearchFiltersSettingsVm.SearchSettings)
            {
                var sharedFilter = (SearchFilterBase)_searchLogic.GetSearchFilter(settings.FilterType);
                sharedFilter.IsActive = settings.IsSearchAvailable && settings.AreSettingsApplied;
                await sharedFilter.ApplyFilterToSearchParamsAsync(searchParams);
            }

            return searchParams;
        }

        /// <summary>
        /// Линию, как и область, рисуют на кадре одной камеры.
        /// </summary>
        public async Task<bool> IsLineCrossSearchEnabled(List<Guid> channels, SearchFilterType filterType)
        {
            return channels.Count == 1 && (await GetAvailableChannelsAsync(filterType)).Contains(channels[0]);
        }

        public bool TryClose()
        {
            _searchLogic.StopSearch();
            Closed?.Invoke();
            return true;
        }

        public void Dispose()
        {
            _generalSettingsVm.FilterChanged -= OnFilterChanged;
            _generalSettingsVm.Dispose();
            _searchLogic.Dispose();
            _searchResultVm.Clear();
        }

        private void OnFilterChanged()
        {
            _archiveGetFrameHelper.TimeUtc = _generalSettingsVm.TimeSelectorVm.StartDateTimeLocal.ToUniversalTime();
        }

        private void FilterComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FilterSettings.Content = ((SearchFilterBase)FilterComboBox.SelectedItem).SettingsUc;
        }

        /// <summary>
        /// Ищет по выбранному фильтру и по настроенным общим фильтрам (область, линия).
        /// </summary>
        private async void SearchButton_OnClick(object sender, RoutedEventArgs e)
        {
            var channels = _generalSettingsVm.SelectedChannels;
            var filter = (SearchFilterBase)FilterComboBox.SelectedItem;
            if (channels.Count == 0 || !filter.IsReady)
            {
                StatusText.Text = channels.Count == 0
                    ? string.Format(Localization.Strings.GUI.EventsWindow.NothingSelectedInFilter, Localization.Strings.GUI.EventsWindow.ChannelsFilter)
                    : filter.NonReadyMessage;
                return;
            }

            _searchLogic.StopSearch();
            _searchLogic.ClearLogic();
            _searchResultVm.Clear();
            _pageNumber = 0;

            var searchParams = await _generalSettingsVm.GetCurrentInteractiveSearchParamsAsync(ObjectsPerPage);
            SetSearching(true);
            _searchLogic.StartSearch(channels, searchParams);
        }

        private void ResultsList_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ResultsList.SelectedItem is FramePartWithReqIdVm result)
            {
                _interactiveWindowsProvider?.ShowInteractiveSearchResult(result.FramePart);
            }
        }

        private void NextPageButton_OnClick(object sender, RoutedEventArgs e)
        {
            _pageNumber++;
            _searchResultVm.Clear();
            SetSearching(true);
            _searchLogic.StartSearch(_pageNumber);
        }

        private void StopButton_OnClick(object sender, RoutedEventArgs e)
        {
            _searchLogic.StopSearch();
        }

        private void SearchFinished(bool nextPageAvailable, int pageNumber)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                SetSearching(false);
                NextPageButton.IsEnabled = nextPageAvailable;
                StatusText.Text = _searchResultVm.SearchResults.Count.ToString();
            }));
        }

        private void SetSearching(bool isSearching)
        {
            SearchButton.IsEnabled = !isSearching;
            StopButton.IsEnabled = isSearching;
            NextPageButton.IsEnabled = false;
        }
    }
}
