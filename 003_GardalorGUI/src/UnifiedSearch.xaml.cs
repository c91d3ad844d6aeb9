using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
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
    /// </summary>
    internal partial class UnifiedSearch : IDisposable, ICloseableContent
    {
        private const int ObjectsPerPage = 50;

        private readonly ICommonConfigReader _commonConfigReader;
        private readonly SearchResultVm _searchResultVm = new SearchResultVm();
        private readonly ArchiveGetFrameHelper _archiveGetFrameHelper;
        private readonly InteractiveSearchLogic _searchLogic;

        private int _pageNumber;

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
            _archiveGetFrameHelper = new ArchiveGetFrameHelper(frameDecodingService, archiveFramesReceiverFabric);
            _searchLogic = new InteractiveSearchLogic(frameDecodingService, _archiveGetFrameHelper, new IndexVisualiser(),
                new VideoFrameExtractor(), _searchResultVm, archiveFramesReceiverFabric, commonConfigReader, pluginClientToolSet);
            _searchLogic.Init(_searchResultVm.RemoveElementWithMaxTime, new TimeSolver(), new SearchFilterSessionConfig(), null);
            _searchLogic.StopSearchHandler = SearchFinished;

            InitializeComponent();

            ResultsList.ItemsSource = _searchResultVm.SearchResults;
            StartDatePicker.SelectedDate = DateTime.Today.AddDays(-1);
            EndDatePicker.SelectedDate = DateTime.Today.AddDays(1);
            FilterComboBox.ItemsSource = _searchLogic.GetFilterTypes().Select(_searchLogic.CreateFilter).ToList();
            FilterComboBox.SelectedIndex = 0;
        }

        public event Action Closed;

        /// <summary>
        /// Камеры для поиска - все камеры конфигурации; выбраны те, что показаны в раскладке (если ни одной - все).
        /// </summary>
        public Task InitializeAsync(IToolPanelExternalData externalData)
        {
            var channels = _commonConfigReader.ConfigExists
                ? _commonConfigReader.GetCommonConfig().ChannelsConfig.SecChannels.ToList()
                : new List<SecChannel>();
            var channelsInView = externalData?.GetSelectedChannels() ?? new List<Guid>();

            ChannelsList.ItemsSource = channels;
            foreach (var channel in channels.Where(c => channelsInView.Count == 0 || channelsInView.Contains(c.Id)))
            {
                ChannelsList.SelectedItems.Add(channel);
            }

            return Task.CompletedTask;
        }

        public bool TryClose()
        {
            _searchLogic.StopSearch();
            Closed?.Invoke();
            return true;
        }

        public void Dispose()
        {
            _searchLogic.Dispose();
            _searchResultVm.Clear();
        }

        /// <summary>
        /// Показывает настройки выбранного фильтра; область и линию рисуют на кадре первой выбранной камеры.
        /// </summary>
        private void FilterComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _archiveGetFrameHelper.ChannelId = ChannelsList.SelectedItems.Cast<SecChannel>().Select(c => c.Id).FirstOrDefault();
            _archiveGetFrameHelper.TimeUtc = (StartDatePicker.SelectedDate ?? DateTime.Today).ToUniversalTime();
            FilterSettings.Content = ((SearchFilterBase)FilterComboBox.SelectedItem).SettingsUc;
        }

        /// <summary>
        /// Ищет по выбранному фильтру и по настроенным общим фильтрам (область, линия).
        /// </summary>
        private async void SearchButton_OnClick(object sender, RoutedEventArgs e)
        {
            var channels = ChannelsList.SelectedItems.Cast<SecChannel>().Select(c => c.Id).ToList();
            if (channels.Count == 0 || StartDatePicker.SelectedDate == null || EndDatePicker.SelectedDate == null)
            {
                return;
            }

            _searchLogic.StopSearch();
            _searchLogic.ClearLogic();
            _searchResultVm.Clear();
            _pageNumber = 0;

            var searchParams = new InteractiveSearchParams
            {
                fromTime = StartDatePicker.SelectedDate.Value.ToUniversalTime(),
                toTime = EndDatePicker.SelectedDate.Value.ToUniversalTime(),
                objectsNum = ObjectsPerPage,
                IndexatorParams = new IndexatorSearchParams()
            };
            foreach (SearchFilterBase filter in FilterComboBox.Items)
            {
                filter.IsActive = filter == FilterComboBox.SelectedItem || (filter is SharedSearchFilterBase && filter.IsReady);
                await filter.ApplyFilterToSearchParamsAsync(searchParams);
            }

            SetSearching(true);
            _searchLogic.StartSearch(channels, searchParams);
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
