using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Gardalor.Analysis;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.Config;
using Gardalor.GUI.ArchiveSearch;
using GUISDK;
using GUISDK.GuiEngine;

namespace Gardalor.GUI
{
    /// <summary>
    /// Поиск объектов заданного класса в архиве выбранных камер, постранично.
    /// </summary>
    internal partial class UnifiedSearch : IDisposable, ICloseableContent
    {
        private const int ObjectsPerPage = 50;

        private readonly IFrameDecodingService _frameDecodingService;
        private readonly ICommonConfigReader _commonConfigReader;
        private readonly IMultiServerConfigReader _multiServerConfigReader;
        private readonly SearchResultVm _searchResultVm = new SearchResultVm();
        private readonly LastObjectsPerPage _lastObjectsOfPage = new LastObjectsPerPage();
        private readonly IndexVisualiser _indexVisualiser = new IndexVisualiser();

        private InteractiveSearch _interactiveSearch;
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
            _frameDecodingService = frameDecodingService;
            _commonConfigReader = commonConfigReader ?? throw new ArgumentNullException(nameof(commonConfigReader));
            _multiServerConfigReader = multiServerConfigReader ?? throw new ArgumentNullException(nameof(multiServerConfigReader));

            InitializeComponent();

            ResultsList.ItemsSource = _searchResultVm.SearchResults;
            ObjectClassComboBox.ItemsSource = new[] { PossibleClasses.Human, PossibleClasses.Vehicle, PossibleClasses.Motion };
            ObjectClassComboBox.SelectedIndex = 0;
            StartDatePicker.SelectedDate = DateTime.Today.AddDays(-1);
            EndDatePicker.SelectedDate = DateTime.Today.AddDays(1);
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
            _interactiveSearch?.StopSearch();
            Closed?.Invoke();
            return true;
        }

        public void Dispose()
        {
            _interactiveSearch?.StopSearch();
            _interactiveSearch?.Dispose();
            _searchResultVm.Clear();
        }

        private void SearchButton_OnClick(object sender, RoutedEventArgs e)
        {
            var channels = ChannelsList.SelectedItems.Cast<SecChannel>().Select(c => c.Id).ToList();
            if (channels.Count == 0 || StartDatePicker.SelectedDate == null || EndDatePicker.SelectedDate == null)
            {
                return;
            }

            _interactiveSearch?.StopSearch();
            _interactiveSearch?.Dispose();
            _searchResultVm.Clear();
            _lastObjectsOfPage.Clear();
            _pageNumber = 0;

            _interactiveSearch = new InteractiveSearch(_frameDecodingService, VisualizeFramePart, SearchFinished,
                _searchResultVm.RemoveElementWithMaxTime, new TimeSolver(), _commonConfigReader, _multiServerConfigReader);

            var searchParams = new InteractiveSearchParams
            {
                fromTime = StartDatePicker.SelectedDate.Value.ToUniversalTime(),
                toTime = EndDatePicker.SelectedDate.Value.ToUniversalTime(),
                objectsNum = ObjectsPerPage,
                IndexatorParams = new IndexatorSearchParams()
            };
            searchParams.IndexatorParams.TypeOfObjects.Add((PossibleClasses)ObjectClassComboBox.SelectedItem);

            SetSearching(true);
            _interactiveSearch.BeginDownload(channels, searchParams);
        }

        private void NextPageButton_OnClick(object sender, RoutedEventArgs e)
        {
            _pageNumber++;
            _searchResultVm.Clear();
            SetSearching(true);
            _interactiveSearch.BeginDownload(_lastObjectsOfPage.GetLastObjects(_pageNumber), _pageNumber);
        }

        private void StopButton_OnClick(object sender, RoutedEventArgs e)
        {
            _interactiveSearch?.StopSearch();
        }

        private bool VisualizeFramePart(FramePartWithReqId framePart)
        {
            var channel = _commonConfigReader.GetCommonConfig().ChannelsConfig.GetChannel(((FrameLink)framePart.Link).srcid);
            _searchResultVm.AddElement(new FramePartWithReqIdVm(framePart, channel, _indexVisualiser));
            return true;
        }

        private void SearchFinished(bool isCanceled, bool noMoreResults, Dictionary<Guid, FramePartLink> channelsLastMap, int pageNumber)
        {
            if (channelsLastMap != null && !isCanceled && (pageNumber == -1 || pageNumber >= _lastObjectsOfPage.PagesCount))
            {
                _lastObjectsOfPage.Add(channelsLastMap);
            }

            Dispatcher.BeginInvoke(new Action(() =>
            {
                SetSearching(false);
                NextPageButton.IsEnabled = !isCanceled && !noMoreResults && _pageNumber < _lastObjectsOfPage.PagesCount;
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
