/*
 * A WPF view that searches an event archive by channel, event category, event and initiator
 * filters over a time range, lists the results and previews the selected event in an archive video
 * viewer. The first ShowEvents call creates the helper, fills the four filter trees, builds the
 * search options, subscribes to system and per-channel real-time events and starts a search; later
 * searches run through SearchCommand. A background thread started in the constructor drains a
 * bounded queue of real-time events, filters them against the current search options and pushes
 * batches into the list about every 500 ms. Selecting a row points the archive viewer at the
 * event's channel and time, and a double-click opens it full screen. Dispose stops the listener,
 * detaches the subscriptions and disposes the child controls.
 */
namespace Gardalor.GUI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Gardalor.Archiving;
    using Gardalor.Config;
    using Gardalor.GUI.Security.DigitalSignature;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.Util;
    using static GUIcommon;
    using GUISDK;
    using GUISDK.Controls;
    using GUISDK.Helpers;
    using static Localization.Strings.GUI;

    /// <summary>
    ///   Interaction logic for UnifiedLog.xaml.
    /// </summary>
    internal partial class UnifiedLog : IDisposable, ICloseableContent, IChannelsProvider
    {
        #region Fields

        /// <summary>
        /// Set in the constructor; supplies archive intervals for the date display and for the
        /// archive viewer settings built on each selection.
        /// </summary>
        public static readonly DependencyProperty ArchiveIntervalsProviderProperty =
            DependencyProperty.Register(
                "ArchiveIntervalsProvider",
                typeof(IArchiveIntervalsProvider),
                typeof(UnifiedLog),
                new PropertyMetadata(null));

        /// <summary>
        /// The default is computed once, when the type's static fields initialize, so every
        /// instance defaults to six hours before that moment rather than before its own creation.
        /// </summary>
        public static readonly DependencyProperty DateTimeLocalStartProperty =
            DependencyProperty.Register(
                "DateTimeLocalStart",
                typeof(DateTime),
                typeof(UnifiedLog),
                new PropertyMetadata(DateTime.Now.AddHours(-6)));

        /// <summary>
        /// Like the start default, this is the time of static initialization, not of instance
        /// creation.
        /// </summary>
        public static readonly DependencyProperty DateTimeLocalEndProperty =
            DependencyProperty.Register(
                "DateTimeLocalEnd",
                typeof(DateTime),
                typeof(UnifiedLog),
                new PropertyMetadata(DateTime.Now));

        /// <summary>
        /// When true, SetSearchOptions passes no start or end time, StartSearch forces the local
        /// time zone, and the list uses its cache with descending sort; the constructor sets it to
        /// true.
        /// </summary>
        public static readonly DependencyProperty IsFindLastEventsProperty =
            DependencyProperty.Register(
                "IsFindLastEvents",
                typeof(bool),
                typeof(UnifiedLog),
                new PropertyMetadata(false));

        /// <summary>
        /// Takes effect only when IsFindLastEvents is false: with last-events off and backward
        /// order on, the search params get true for backward order and SortDesc becomes false.
        /// </summary>
        public static readonly DependencyProperty IsUseBackwardOrderProperty = DependencyProperty.Register(
            "IsUseBackwardOrder",
            typeof(bool),
            typeof(UnifiedLog),
            new PropertyMetadata(false));
        /// <summary>
        /// Works as a toggle. StartSearch(bool) sets it to false when a search starts,
        /// EndingRequest sets it back to true, and while it is false the search command stops the
        /// running search instead of starting a new one.
        /// </summary>
        public static readonly DependencyProperty SearchEnabledProperty = DependencyProperty.Register(
            "SearchEnabled",
            typeof(bool),
            typeof(UnifiedLog),
            new PropertyMetadata(false));

        public static readonly DependencyProperty SearchCommandProperty = DependencyProperty.Register(
            "SearchCommand",
            typeof(ICommand),
            typeof(UnifiedLog),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ExportCommandProperty = DependencyProperty.Register(
            "ExportCommand",
            typeof(ICommand),
            typeof(UnifiedLog),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ExportVisibilityProperty = DependencyProperty.Register(
            "ExportVisibility",
            typeof(Visibility),
            typeof(UnifiedLog),
            new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Text shown in NoArchivePreviewBorder when no video preview is displayed.
        /// </summary>
        public static readonly DependencyProperty NoArchivePreviewProperty = DependencyProperty.Register(
            "NoArchivePreview",
            typeof(string),
            typeof(UnifiedLog),
            new PropertyMetadata(""));

        /// <summary>
        /// A WPF default value is one object shared by every instance; the code replaces this list
        /// rather than adding to it.
        /// </summary>
        public static readonly DependencyProperty ArchiveDateTimeIntervalsProperty = DependencyProperty.Register(
            "ArchiveDateTimeIntervals",
            typeof(List<ArchiveDateTimeInterval>),
            typeof(UnifiedLog),
            new PropertyMetadata(new List<ArchiveDateTimeInterval>()));

        public static readonly DependencyProperty DisplayDateChangedCommandProperty = DependencyProperty.Register(
            "DisplayDateChangedCommand",
            typeof(ICommand),
            typeof(UnifiedLog),
            new PropertyMetadata(null));

        /// <summary>
        /// Changes are mirrored into SelectedTimeZoneThreadSave by SelectedTimeZoneChanged, because
        /// dependency properties can only be read on the owning dispatcher thread.
        /// </summary>
        public static readonly DependencyProperty SelectedTimeZoneProperty = DependencyProperty.Register(
            "SelectedTimeZone",
            typeof(TimeZoneInfo),
            typeof(UnifiedLog),
            new PropertyMetadata(TimeZoneInfo.Local, SelectedTimeZoneChanged));

        /// <summary>
        /// Rebuilt by each search from the localized time column title, with the time zone
        /// abbreviation added on a second line when ShowTimeZoneFilter is true.
        /// </summary>
        public static readonly DependencyProperty EventDateTimeHeaderProperty = DependencyProperty.Register(
            "EventDateTimeHeader",
            typeof(string),
            typeof(UnifiedLog),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Assigned to ScrollableListView in the constructor; the listener thread hands it batches
        /// of real-time items to insert.
        /// </summary>
        private readonly ScrollableListViewRealTimeProvider _realTimeProvider =
            new ScrollableListViewRealTimeProvider();

        /// <summary>
        /// Filled by OnSystemEvent and by every real-time channel attached under _suscrId, and
        /// drained by EventListenerWorkFunc; the capacity of 200 also sets the warning level of
        /// 150.
        /// </summary>
        private readonly DataQueue<CoreEvent> _realTimeEvents = new DataQueue<CoreEvent>(200);

        /// <summary>
        /// One subscriber id for all real-time channels, so DetachRealTime can remove this view
        /// from each channel with the same id.
        /// </summary>
        private readonly Guid _suscrId = Guid.NewGuid();

        /// <summary>
        /// Subscriber id for the system event feed, used for both subscribe and unsubscribe.
        /// </summary>
        private readonly Guid _systemEventsSubscriberId = Guid.NewGuid();

        private readonly IGridConfigsProvider _gridConfigsProvider;

        private readonly IArchiveExportService _archiveExportService;

        private readonly IArchiveFramesReceiverFabric _archiveFramesReceiverFabric;

        private readonly IFullScreenController _fullScreenController;

        private readonly ICommonConfigReader _commonConfigReader;

        private readonly IArchiveEventsReader _archiveEventsReader;

        private readonly ViewerPreviewEventHelper _viewerPreviewEventHelper;

        private readonly IRtChannelsProvider _rtChannelsProvider;

        private readonly CloudUserConnectionInformationProvider _cloudUserConnectionInformationProvider;

        /// <summary>
        /// Starts as a fresh random Guid and holds the channel of the last selected row after
        /// SelectionChanged; StartExport passes it to the export service.
        /// </summary>
        private Guid _lastSelectedChannelId = Guid.NewGuid();

        /// <summary>
        /// Written by Dispose on the UI thread and polled by the listener thread, hence volatile.
        /// </summary>
        private volatile bool _disposed;

        /// <summary>
        /// Rebuilt by SetSearchOptions; the listener thread and OnSystemEvent read it to decide
        /// which real-time events match the current filters.
        /// </summary>
        private UnifiedLogEventsSearchParams _unifiedLogEventsSearchOptions;

        /// <summary>
        /// Created on the first ShowEvents call. StartSearch, SetSearchOptions and
        /// GetSelectedChannels use it without a null check, so they must not run before then.
        /// </summary>
        private UnifiedLogHelper _unifiedLogHelper;

        /// <summary>
        /// The first tab selection change is not logged; this flag makes every later one logged.
        /// </summary>
        private bool _isTabChanged;

        /// <summary>
        /// Given to ArchiveViewer.Initialize once; SelectionChanged updates its channel name before
        /// applying new viewer settings.
        /// </summary>
        private readonly UnifiedLogArchiveViewerInitParams _logParams;

        private readonly IUserTimeZoneSettingsProvider _timeZoneSettingsProvider;

        #endregion

        #region Events

        public event Action Closed;

        public event Action ChannelsConfigChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Plain CLR copy of SelectedTimeZone that other threads can read without dispatcher
        /// access.
        /// </summary>
        public TimeZoneInfo SelectedTimeZoneThreadSave { get; private set; }

        public IArchiveIntervalsProvider ArchiveIntervalsProvider
        {
            get { return (IArchiveIntervalsProvider)GetValue(ArchiveIntervalsProviderProperty); }
            set { SetValue(ArchiveIntervalsProviderProperty, value); }
        }

        public DateTime DateTimeLocalStart
        {
            get { return (DateTime)GetValue(DateTimeLocalStartProperty); }

            set { SetValue(DateTimeLocalStartProperty, value); }
        }

        public DateTime DateTimeLocalEnd
        {
            get { return (DateTime)GetValue(DateTimeLocalEndProperty); }

            set { SetValue(DateTimeLocalEndProperty, value); }
        }

        public bool IsFindLastEvents
        {
            get { return (bool)GetValue(IsFindLastEventsProperty); }

            set { SetValue(IsFindLastEventsProperty, value); }
        }

        public bool IsUseBackwardOrder
        {
            get { return (bool)GetValue(IsUseBackwardOrderProperty); }

            set { SetValue(IsUseBackwardOrderProperty, value); }
        }

        public bool SearchEnabled
        {
            get { return (bool)GetValue(SearchEnabledProperty); }

            set { SetValue(SearchEnabledProperty, value); }
        }

        public ICommand SearchCommand
        {
            get { return (ICommand)GetValue(SearchCommandProperty); }

            set { SetValue(SearchCommandProperty, value); }
        }

        public ICommand ExportCommand
        {
            get { return (ICommand)GetValue(ExportCommandProperty); }

            set { SetValue(ExportCommandProperty, value); }
        }

        public Visibility ExportVisibility
        {
            get { return (Visibility)GetValue(ExportVisibilityProperty); }

            set { SetValue(ExportVisibilityProperty, value); }
        }

        public string NoArchivePreview
        {
            get { return (string)GetValue(NoArchivePreviewProperty); }

            set { SetValue(NoArchivePreviewProperty, value); }
        }

        public List<ArchiveDateTimeInterval> ArchiveDateTimeIntervals
        {
            get { return (List<ArchiveDateTimeInterval>)GetValue(ArchiveDateTimeIntervalsProperty); }

            set { SetValue(ArchiveDateTimeIntervalsProperty, value); }
        }

        public ICommand DisplayDateChangedCommand
        {
            get { return (ICommand)GetValue(DisplayDateChangedCommandProperty); }

            set { SetValue(DisplayDateChangedCommandProperty, value); }
        }

        public IArchiveEventsReader ArchiveEventsReader
        {
            get { return _archiveEventsReader; }
        }

        public bool IsOpen { get; private set; }

        /// <summary>
        /// Taken once from the time zone settings provider in the constructor.
        /// </summary>
        public List<TimeZoneInfo> AllUsedTimeZones { get; }

        public TimeZoneInfo SelectedTimeZone
        {
            get { return (TimeZoneInfo)GetValue(SelectedTimeZoneProperty); }

            set { SetValue(SelectedTimeZoneProperty, value); }
        }

        public string EventDateTimeHeader
        {
            get { return (string)GetValue(EventDateTimeHeaderProperty); }

            set { SetValue(EventDateTimeHeaderProperty, value); }
        }

        /// <summary>
        /// Fixed at construction from the provider's ConsiderTimeZones flag; controls whether the
        /// time zone abbreviation appears in the date column header.
        /// </summary>
        public bool ShowTimeZoneFilter { get; }

        public UnifiedLogHelper UnifiedLogHelper
        {
            get { return _unifiedLogHelper; }
        }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Six dependencies are checked for null; the rest are stored or used as given. The control
        /// must be fully initialized before ShowEvents runs.
        /// </summary>
        public UnifiedLog(
            ICommonConfigReader commonConfigReader,
            IArchiveIntervalsProvider archiveIntervalsProvider,
            ViewerPreviewEventHelper viewerPreviewEventHelper,
            IGridConfigsProvider gridConfigsProvider,
            IArchiveExportService archiveExportService,
            IArchiveFramesReceiverFabric archiveFramesReceiverFabric,
            IArchiveEventsReader archiveEventsReader,
            IRtChannelsProvider rtChannelsProvider,
            CloudUserConnectionInformationProvider cloudUserConnectionInformationProvider,
            IDigitalSignatureService digitalSignatureService,
            TimeZoneSettingsProvider timeZoneSettingsProvider)
        {
            if (commonConfigReader == null)
            {
                throw new ArgumentNullException("commonConfigReader");
            }

            if (archiveIntervalsProvider == null)
            {
                throw new ArgumentNullException("archiveIntervalsProvider");
            }

            if (archiveEventsReader == null)
            {
                throw new ArgumentNullException("archiveEventsReader");
            }

            if (viewerPreviewEventHelper == null)
            {
                throw new ArgumentNullException("viewerPreviewEventHelper");
            }

            if (rtChannelsProvider == null)
            {
                throw new ArgumentNullException("rtChannelsProvider");
            }

            if (cloudUserConnectionInformationProvider == null)
            {
                throw new ArgumentNullException("cloudUserConnectionInformationProvider");
            }

            _archiveEventsReader = archiveEventsReader;

            _timeZoneSettingsProvider = timeZoneSettingsProvider;

            // Must precede the uses of named XAML elements below, such as FullScreenContainer and
            // ScrollableListView.
            InitializeComponent();

            _gridConfigsProvider = gridConfigsProvider;
            _archiveExportService = archiveExportService;

            _archiveFramesReceiverFabric = archiveFramesReceiverFabric;
            _fullScreenController = new FullScreenController(FullScreenContainer, true);

            ArchiveIntervalsProvider = archiveIntervalsProvider;
            _commonConfigReader = commonConfigReader;

            _viewerPreviewEventHelper = viewerPreviewEventHelper;

            _rtChannelsProvider = rtChannelsProvider;
            _cloudUserConnectionInformationProvider = cloudUserConnectionInformationProvider;

            // timeZoneSettingsProvider is used directly here, so it must be non-null.
            AllUsedTimeZones = timeZoneSettingsProvider.AllUsedTimeZones;

            ShowTimeZoneFilter = timeZoneSettingsProvider.ConsiderTimeZones;

            // Setting a dependency property to its default value does not raise the change
            // callback, so the thread-safe copy is assigned explicitly on the next line.
            SelectedTimeZone = TimeZoneInfo.Local;
            SelectedTimeZoneThreadSave = TimeZoneInfo.Local;

            // The listener thread starts before the helper exists; it only touches the helper once
            // an event is dequeued, and events only arrive after ShowEvents attaches real time.
            ThreadWrapper.Run(EventListenerWorkFunc, "UnifiedLogWindow->EventListener");

            IsOpen = false;

            // New views start in last-events mode: no time range and newest events first.
            IsFindLastEvents = true;

            ExportVisibility = Visibility.Collapsed;

            // Gives the list its real-time source and hooks selection and end-of-request handling
            // before any search can start.
            ScrollableListView.ScrollableListViewRealTimeProvider = _realTimeProvider;
            ScrollableListView.SelectionChanged += SelectionChanged;
            ScrollableListView.EndingRequest += EndingRequest;

            SearchCommand = new RelayCommand(StartSearch);
            ExportCommand = new RelayCommand(OpenExport);
            Export.Closed += CloseExport;

            NoArchivePreview = EventsWindow.NoSelect;

            DisplayDateChangedCommand = new RelayCommand(OnDisplayDateChangedCommand);

            CategoriesTree.Visibility = Visibility.Visible;
            EventsTree.Visibility = Visibility.Visible;
            InitiatorsTree.Visibility = Visibility.Visible;
            UserActionLogger.LogAction("OpenUnifiedLog");

            TabControl.SelectionChanged += MainTabControlOnSelectionChanged;

            // The same params object is kept in _logParams so SelectionChanged can later set the
            // channel name on it.
            _logParams = new UnifiedLogArchiveViewerInitParams(digitalSignatureService, timeZoneSettingsProvider);
            ArchiveViewer.Initialize(_logParams);
            ArchiveViewer.EnableDublicateFramesRendering = true;
            // Any visibility change, whether shown or hidden, closes an open full-screen view.
            IsVisibleChanged += OnIsVisibleChanged;
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            _fullScreenController.Hide();
        }

        /// <summary>
        ///   Local -> Archive
        /// </summary>
        private async void OnDisplayDateChangedCommand(object o)
        {
            // Called from the date picker command and from StartSearch with DateTimeLocalStart. It
            // loads the archive intervals for the selected channels in a window of one month
            // either side of the given date.
            try
            {
                // The argument is turned into text and parsed back, then treated as local time and
                // converted to UTC.
                var archiveDateTime = DateTime.Parse(o.ToString()).ToUniversalTime();
                var selectedChannels = GetSelectedChannels();

                // Example: a date of 15 March asks for intervals from 15 February to 15 April in
                // UTC.
                var archiveIntervals =
                    await
                        ArchiveIntervalsProvider.GetArchiveIntervalsAsync(
                            selectedChannels,
                            archiveDateTime.AddMonths(-1),
                            archiveDateTime.AddMonths(1));

                // The await resumes on the calling UI context, so the dependency property is set
                // on the dispatcher thread.
                ArchiveDateTimeIntervals = archiveIntervals;
            }
            catch (Exception e)
            {
                e.LogHandledException("Error occured while loading archive intervals in journal");
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Opens or reopens the log. Only the first call builds the helper, wires full-screen on
        /// double-click, fills the trees, builds search options and attaches real time. Given
        /// filters are applied to the trees before the search, and StartSearch(false) logs the
        /// action as an automatic open rather than a user filter.
        /// </summary>
        internal async void ShowEvents(UnifiedLogSearchParams selectedFilters = null)
        {
            try
            {
                NoArchivePreview = EventsWindow.NoSelect;
                NoArchivePreviewBorder.Visibility = Visibility.Visible;
                IsOpen = true;
                if (_unifiedLogHelper == null)
                {
                    // This view is passed in two argument positions.
                    _unifiedLogHelper = new UnifiedLogHelper(
                        OpenEventInFullScreen,
                        this,
                        _commonConfigReader,
                        _archiveEventsReader,
                        this,
                        _cloudUserConnectionInformationProvider,
                        _timeZoneSettingsProvider);
                    ScrollableListView.ItemDoubleClick += _unifiedLogHelper.OpenEventInFullScreen;

                    InitializeTrees();
                    // Building the options before attaching real time means the first real-time
                    // events are filtered against actual options.
                    SetSearchOptions();
                    await AttachRealTimeAsync();
                }

                // Null means keep the current tree selections.
                if (selectedFilters != null)
                {
                    SelectFilters(selectedFilters);
                    selectedFilters.Reset();
                }

                StartSearch(false);
            }
            catch (Exception e)
            {
                e.LogHandledException("Error occured while showing events in journal");
            }
        }

        /// <summary>
        /// Always reports success and only hides the full-screen view and marks the log closed;
        /// subscriptions and the listener thread stay active until Dispose.
        /// </summary>
        public bool TryClose()
        {
            UserActionLogger.LogAction("CloseUnifiedLog");
            _fullScreenController.Hide();
            IsOpen = false;
            NoArchivePreview = EventsWindow.NoSelect;
            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// _disposed is set before DetachRealTime so the listener thread stops at its next check.
        /// The empty using blocks dispose each object, and a using block on null does nothing, so a
        /// helper that was never created is skipped.
        /// </summary>
        public void Dispose()
        {
            TabControl.SelectionChanged -= MainTabControlOnSelectionChanged;

            if (ViewerContainer.Content == null)
            {
                _fullScreenController?.Hide();
            }

            IsOpen = false;
            _disposed = true;
            LoadingIndicator.Stop();
            DetachRealTime();
            ScrollableListView.Dispose();

            using (Export)
            {
            }

            using (_unifiedLogHelper)
            {
            }

            using (ArchiveViewer)
            {
            }
        }

        /// <summary>
        /// Each tree is rechecked only when the matching selection list is non-empty; otherwise
        /// that tree keeps its current checks.
        /// </summary>
        private void SelectFilters(UnifiedLogSearchParams filters)
        {
            if (filters.SelectedChannels.Count > 0)
            {
                ApplyChannelFilterForTree(ChannelsTree, filters.ChannelsFilter);
            }

            if (filters.SelectedEventCategories.Count > 0)
            {
                ApplyFilterForTree<EventCategoryTreeModelContent>(CategoriesTree, filters.EventsCategoryFilter);
            }

            if (filters.SelectedEvents.Count > 0)
            {
                ApplyFilterForTree<EventTreeModelContent>(EventsTree, filters.EventsFilter);
            }

            if (filters.SelectedInitiators.Count > 0)
            {
                ApplyFilterForTree<EventInitiatorTreeModelContent>(InitiatorsTree, filters.InitiatorsFilter);
            }
        }

        /// <summary>
        /// The first change of the tab selection only sets the flag; every later change is logged.
        /// </summary>
        private void MainTabControlOnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            if (_isTabChanged)
            {
                UserActionLogger.LogAction("UnifiedLogChangeTab");
            }

            _isTabChanged = true;
        }

        /// <summary>
        /// Clears every check in the channel tree, then checks exactly the nodes whose content is
        /// non-null and passes the filter, and brings that tree's tab forward.
        /// </summary>
        private static void ApplyChannelFilterForTree(
            ExtendedTabedTree tree,
            Func<CheckableChannelTreeViewModel, bool> filter)
        {
            var node = (CheckableChannelTreeViewModel)tree.Tree.TopVisibleNode;
            node.SetAllIsChecked(false);
            node.SetCheckedNodesStatesByPredicate(
                content => { return content != null && filter.Invoke(content); });

            tree.IsSelected = true;
        }

        /// <summary>
        /// Same as the channel version for the other trees: a node is checked only when its
        /// ModelContent is a TNode and passes the filter, so nodes with other content types stay
        /// unchecked.
        /// </summary>
        private static void ApplyFilterForTree<TNode>(
            ExtendedTabedTree tree,
            Func<TNode, bool> filter)
            where TNode : TreeViewModelContent
        {
            var node = (CheckableTreeViewModel)tree.Tree.TopVisibleNode;
            node.SetAllIsChecked(false);
            node.SetCheckedNodesStatesByPredicate(
                content =>
                {
                    var typedContent = content.ModelContent as TNode;
                    return typedContent != null && filter.Invoke(typedContent);
                });

            tree.IsSelected = true;
        }

        /// <summary>
        /// Handler for SearchCommand. It starts a user search when no search is running; otherwise
        /// it stops the running one and resets the button through EndingRequest.
        /// </summary>
        private void StartSearch(object sender)
        {
            UserActionLogger.LogAction("UnifiedLogApplyFilter");
            if (!SearchEnabled)
            {
                EndingRequest();
                ScrollableListView.StopSearch();
            }
            else
            {
                StartSearch(true);
            }
        }

        private void CloseExport()
        {
            ExportVisibility = Visibility.Collapsed;
            ShadeEffect.RemoveShade();
        }

        /// <summary>
        /// Rebuilds the search options first so the export panel gets the filters and time range
        /// now shown in the UI, with times converted in the selected zone.
        /// </summary>
        private void OpenExport(object sender)
        {
            UserActionLogger.LogAction("UnifiedLogOpenExport");

            ExportVisibility = Visibility.Visible;
            Export.InvalidateMeasure();
            Export.InvalidateArrange();
            Export.InvalidateVisual();

            SetSearchOptions();
            var converter = new ExportDtConverter(SelectedTimeZone);
            Export.SetOptions(_unifiedLogEventsSearchOptions, converter);

            // The shade stays until CloseExport runs from the panel's Closed event.
            ShadeEffect.ApplyShade(Export);
        }

        /// <summary>
        /// Runs when the list finishes a request and when the user cancels. An empty result shows
        /// an info box, and search is enabled again in both cases.
        /// </summary>
        private void EndingRequest()
        {
            if (!ScrollableListView.GetItems().Any())
            {
                McMessageBox.ShowInfo(AncestorHelper.FindActiveWindow(), ExpertGrid.SearchResultIsEmpty);
            }

            SearchEnabled = true;
        }

        /// <summary>
        /// Must run before SetSearchOptions or StartSearch, which read these trees through the
        /// helper.
        /// </summary>
        private void InitializeTrees()
        {
            _unifiedLogHelper.InitChannelsTree(ChannelsTree);
            _unifiedLogHelper.InitEventsTree(EventsTree);
            _unifiedLogHelper.InitInitiatorsTree(InitiatorsTree);
            _unifiedLogHelper.InitCategoriesTree(CategoriesTree);
        }

        /// <summary>
        /// Collects the checked items from all four trees and converts the UI start and end times
        /// to UTC in the selected zone. UpdateTime runs first so the two date properties reflect
        /// the selector. In last-events mode both times become null and backward order is forced to
        /// false.
        /// </summary>
        private void SetSearchOptions()
        {
            var channels = _unifiedLogHelper.GrubChannels();
            var eventCategories = _unifiedLogHelper.GrubEventCategories();
            var initiatorTypes = _unifiedLogHelper.GrubInitiatorTypes();
            var initiatorTypesIds = _unifiedLogHelper.GrubEventInitiatorIds();
            var events = _unifiedLogHelper.GrubEvents();

            DateTimeIntervalSelector.UpdateTime();

            var converter = new ExportDtConverter(SelectedTimeZone);
            var dtStart = converter.DtUiToUtc(DateTimeLocalStart);
            var dtEnd = converter.DtUiToUtc(DateTimeLocalEnd);

            _unifiedLogEventsSearchOptions = new UnifiedLogEventsSearchParams(
                channels,
                eventCategories,
                events,
                IsFindLastEvents ? (DateTime?)null : dtStart,
                IsFindLastEvents ? (DateTime?)null : dtEnd,
                initiatorTypes,
                initiatorTypesIds,
                !IsFindLastEvents && IsUseBackwardOrder);
        }

        /// <summary>
        /// Subscribes to the system event feed and then attaches the queue to every channel the
        /// archive reader reports.
        /// </summary>
        private async Task AttachRealTimeAsync()
        {
            EventProvider.SubscribeSystemEvent(
                _systemEventsSubscriberId,
                OnSystemEvent);

            var channelsInfo = _archiveEventsReader.GetChannels();
            await AttachEventQueueAsync(channelsInfo);
        }

        /// <summary>
        /// The per-channel attach loop runs on a thread-pool thread while the caller awaits it.
        /// </summary>
        private async Task AttachEventQueueAsync(List<RawChannelInfo> channelsInfo)
        {
            await Task.Run(() => AttachEventQueue(channelsInfo));
        }

        private void AttachEventQueue(List<RawChannelInfo> channelsInfo)
        {
            foreach (var channelInfo in channelsInfo)
            {
                // Channels with no real-time channel are skipped. Only new-event notifications are
                // routed into the shared queue.
                _rtChannelsProvider.GetRealTimeCameraChannel(channelInfo.Id)?.AttachEventQueue(
                    _suscrId,
                    _realTimeEvents,
                    null,
                    ChannelEventTypes.NewEvent);
            }
        }

        /// <summary>
        /// Removes the system subscription and detaches _suscrId from each channel currently
        /// reported by the archive reader.
        /// </summary>
        private void DetachRealTime()
        {
            EventProvider.UnsubscribeSystemEvent(_systemEventsSubscriberId);

            var channelsInfo = _archiveEventsReader.GetChannels();
            foreach (var channelInfo in channelsInfo)
            {
                _rtChannelsProvider.GetRealTimeCameraChannel(channelInfo.Id)?.DetachEventQueue(_suscrId);
            }
        }

        /// <summary>
        /// Starts a search after checking that all four trees are ready. If any tree is not ready,
        /// the collected messages are shown and the method returns without touching the running
        /// search or SearchEnabled. Otherwise it stops the previous search, rebuilds the options
        /// and header, and starts a new provider.
        /// </summary>
        private void StartSearch(bool isFilterActionPerformedByUser)
        {
            var errorStr = string.Empty;

            if (!_unifiedLogHelper.ChannelsTreeVm.IsReady)
            {
                errorStr += _unifiedLogHelper.ChannelsTreeVm.ErrorNotReadyStr + Environment.NewLine;
                // Without channels no intervals can be shown, so the calendar intervals are
                // cleared.
                ArchiveDateTimeIntervals = new List<ArchiveDateTimeInterval>();
            }

            if (!_unifiedLogHelper.EventsTreeVm.IsReady)
            {
                errorStr += _unifiedLogHelper.EventsTreeVm.ErrorNotReadyStr + Environment.NewLine;
            }

            if (!_unifiedLogHelper.InitiatorsTreeVm.IsReady)
            {
                errorStr += _unifiedLogHelper.InitiatorsTreeVm.ErrorNotReadyStr + Environment.NewLine;
            }

            if (!_unifiedLogHelper.CategoriesTreeVm.IsReady)
            {
                errorStr += _unifiedLogHelper.CategoriesTreeVm.ErrorNotReadyStr + Environment.NewLine;
            }

            if (!string.IsNullOrEmpty(errorStr))
            {
                // The message box is posted to the dispatcher instead of shown inline, so this
                // method returns first.
                Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal,
                    (ThreadStart) delegate
                    {
                        McMessageBox.ShowInfo(this, EventsWindow.ErrorSearch + Environment.NewLine + errorStr);
                    });
                return;
            }

            NoArchivePreview = EventsWindow.NoSelect;
            NoArchivePreviewBorder.Visibility = Visibility.Visible;

            ScrollableListView.StopSearch();

            // Last-events mode always works in local time, and this must happen before
            // SetSearchOptions so the conversion and header use the local zone.
            if (IsFindLastEvents)
            {
                SelectedTimeZone = TimeZoneInfo.Local;
            }

            SetSearchOptions();

            EventDateTimeHeader = ArchiveEventsWindow.GridTimeColumn;

            var tzAbrev = SelectedTimeZone.GetTimeZoneAbbreviation();
            if (ShowTimeZoneFilter)
            {
                EventDateTimeHeader += "\n" + tzAbrev;
            }

            // A fresh provider per search carries the new options and the helper.
            var provider = new UnifiedLogArchiveProvider(_archiveEventsReader);
            provider.SetParams(_unifiedLogEventsSearchOptions, _unifiedLogHelper);
            SearchEnabled = false;
            // Caching is used only in last-events mode. Sorting is descending unless a time-range
            // search asks for backward order.
            ScrollableListView.UseCache = IsFindLastEvents;
            ScrollableListView.SortDesc = IsFindLastEvents || !IsUseBackwardOrder;
            // Drops real-time events queued under the previous filters.
            _realTimeEvents.Clear();

            Logger.Get("UnifiedLog").LogDebug("Starting Search");

            ScrollableListView.StartSearch(provider);

            // Refreshes the archive intervals around the new start date; the call is not awaited.
            OnDisplayDateChangedCommand(DateTimeLocalStart);

            LogFilterAction(isFilterActionPerformedByUser);
        }

        /// <summary>
        /// Automatic searches are also logged as an open of the journal. The filter log lists the
        /// names of trees that report IsActive and may be empty.
        /// </summary>
        private void LogFilterAction(bool isFilterActionPerformedByUser)
        {
            if (!isFilterActionPerformedByUser)
            {
                UserActionLogger.LogAction("OpenEventsJournal");
            }

            var filters = new List<string>();
            if (ChannelsTree.IsActive)
            {
                filters.Add("Channels");
            }

            if (CategoriesTree.IsActive)
            {
                filters.Add("Categories");
            }

            if (EventsTree.IsActive)
            {
                filters.Add("Events");
            }

            if (InitiatorsTree.IsActive)
            {
                filters.Add("Initiators");
            }

            UserActionLogger.LogAction("FilterEventsJournal", filters.ToArray());
        }

        /// <summary>
        /// Listener thread body; it runs until the thread is canceled or the view is disposed.
        /// Dequeue is given 1000 and may return null, which counts as no event. Matching events
        /// build up in a local batch that is turned into list items and handed to the real-time
        /// provider when at least 500 ms have passed since the last flush.
        /// </summary>
        private void EventListenerWorkFunc(ThreadArgs threadArgs)
        {
            try
            {
                var tickCount = Environment.TickCount;
                var queueWarningTickCount = Environment.TickCount;
                // With the capacity of 200 this gives 150.
                var queueWarningLevel = _realTimeEvents.MaxSize * 3 / 4;
                var events = new List<CoreEvent>();

                while (threadArgs.IsNotCanceled && !_disposed)
                {
                    var chEvent = _realTimeEvents.Dequeue(1000);

                    if (_disposed)
                    {
                        return;
                    }

                    if (chEvent != null)
                    {
                        // Logged at most once every 120000 ms, that is every two minutes, while
                        // the queue stays above the warning level.
                        if ((_realTimeEvents.Count > queueWarningLevel)
                            && TickCountHelper.IsElapsedAndReset(ref queueWarningTickCount, 120000d))
                        {
                            Logger.Get("UnifiedLog").LogDebug($"_realTimeEventsQueue={_realTimeEvents.Count}");
                        }

                        try
                        {
                            if (_unifiedLogHelper.IsCorrectEventForRealTime(_unifiedLogEventsSearchOptions, chEvent))
                            {
                                events.Add(chEvent);
                                if (_disposed)
                                {
                                    return;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            e.LogHandledException(
                                "Error processing one frame from Realtime in the event log: "
                                + chEvent.RawEvent.GetType().Name);
                        }
                    }

                    // The timer is tested first and reset every 500 ms even when the batch is
                    // empty; the batch is flushed only if it has events.
                    if (TickCountHelper.IsElapsedAndReset(ref tickCount, 500d) && (events.Count > 0))
                    {
                        var items = new List<UnifiedLogListViewItem>();

                        foreach (var coreEvent in events)
                        {
                            try
                            {
                                // Checked again at flush time because a new search may have
                                // replaced the options since the event was queued.
                                if (_unifiedLogHelper.IsCorrectEventForRealTime(
                                    _unifiedLogEventsSearchOptions,
                                    coreEvent))
                                {
                                    var logItem = _unifiedLogHelper.GetUnifiedLogItem(coreEvent);

                                    items.Add(logItem);
                                }
                            }
                            catch (Exception e)
                            {
                                e.LogHandledException(
                                    "Error processing one event from Realtime in Event Log 1: "
                                    + coreEvent.RawEvent.GetType().Name);
                            }
                        }

                        if (items.Count > 0)
                        {
                            _realTimeProvider.GenerateEventsWindowItem(items, _unifiedLogHelper);
                        }

                        // Cleared whether or not any item survived the second check, so rejected
                        // events are not retried.
                        events.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                e.LogHandledException("Personnel handler from Realtime in the event log");
            }
        }

        /// <summary>
        /// Called by the system event subscription. Events that fail the current filter are never
        /// queued, and queued ones are filtered again by the listener.
        /// </summary>
        private void OnSystemEvent(object sender, NewChannelEventEventArgs args)
        {
            if (!_unifiedLogHelper.IsCorrectEventForRealTime(_unifiedLogEventsSearchOptions, args.ChEvent))
            {
                return;
            }

            _realTimeEvents.Enqueue(args.ChEvent);
        }

        /// <summary>
        /// Runs on each list selection. It rebuilds the archive viewer settings and shows either a
        /// text placeholder or the archive video at the event time. The double-click handler is
        /// removed first and added again only when the video is shown, so it never stacks up.
        /// </summary>
        private void SelectionChanged(IScrollableListViewItem item)
        {
            var eventsWindowListViewItem = item as UnifiedLogListViewItem;

            if (eventsWindowListViewItem == null)
            {
                return;
            }

            ArchiveViewer.MouseDoubleClick -= ArchiveViewerOnMouseDoubleClick;

            var listViewItem = eventsWindowListViewItem;
            var channelId = listViewItem.ChannelId;
            var dateTime = listViewItem.DateTime;

            // Archive marks use the time given by the item instead of the row's DateTime.
            if (listViewItem.EventTypeId == typeof(ArchiveMarkEvent).GUID)
            {
                dateTime = listViewItem.GetTimeForArchiveMark();
            }

            var channelDescriptionRepository =
                new ArchiveViewerPresentationFabric(
                    _archiveFramesReceiverFabric,
                    new ChannelsConfigReader(_commonConfigReader),
                    new MultiServerConfigReader(_commonConfigReader));

            var menuActions = new List<MenuAction>();
            // The export entry appears in the viewer menu only when archive export is allowed.
            if (_gridConfigsProvider.CanUseArchiveExport())
            {
                var exportMenuAction = new MenuAction(MenuActionGroup.Archive, MenuActionBehavior.OpenExportWindow, null)
                {
                    Header = ExpertGrid.ExportAviItem
                };
                exportMenuAction.Click += StartExport;
                menuActions.Add(exportMenuAction);
            }

            var setting = new ArchiveViewerSettings(
                channelDescriptionRepository,
                ArchiveIntervalsProvider)
            {
                ShowPlugins = true,
                DisableShowActionsPanelByDefault = false,
                HoverSelectionIsEnabled = true,
                IsActionsPanelVisible = true,
                UseContextMenu = _gridConfigsProvider.CanWorkWithCell,
                IsArchiveGridMode = false,
                ZoomEnabled = false,
                MenuActions = menuActions,
                DisplayMode = ChannelDisplayModes.Normal
            };
            var channelDescription = _gridConfigsProvider.TryGetChannelDescription(channelId);
            // With no channel description, the name set for the previous selection stays in
            // _logParams.
            if (channelDescription != null)
            {
                _logParams.SetChannelName(channelDescription.Name);
            }
            ArchiveViewer.ApplySettings(setting);

            _lastSelectedChannelId = channelId;

            // Three outcomes: an event with no archive, an event whose preview is missing (worded
            // differently for system events), or the video preview.
            if (eventsWindowListViewItem.IsEventWithoutArchive)
            {
                NoArchivePreview = EventsWindow.EventWithoutArchive;
                NoArchivePreviewBorder.Visibility = Visibility.Visible;
            }
            else if (!_viewerPreviewEventHelper.DoesPreviewExist(channelId, dateTime))
            {
                var isSystemEvent = channelId == CoreEvent.SystemEventId;
                NoArchivePreview = isSystemEvent ? EventsWindow.NoCameraImage : EventsWindow.NoArchiveImage;
                NoArchivePreviewBorder.Visibility = Visibility.Visible;
            }
            else
            {
                // The viewer is moved to the event's channel and time only when a preview exists,
                // and the overlay border is hidden afterward.
                ArchiveViewer.StopArchiveIfNeeded();
                ArchiveViewer.GoToChannel(channelId, dateTime);
                ArchiveViewer.MouseDoubleClick += ArchiveViewerOnMouseDoubleClick;
                ArchiveViewer.ShowSelectedElements(true);
                ArchiveViewer.VisualizeEventAfterFrameCame(listViewItem.EventTypeId, dateTime);
                NoArchivePreviewBorder.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Exports from the frame time last shown by the viewer on the channel last selected;
        /// nothing happens when no export service was supplied.
        /// </summary>
        private void StartExport(object sender, RoutedEventArgs routedEventArgs)
        {
            var archiveExportService = _archiveExportService;
            if (archiveExportService == null)
            {
                return;
            }

            UserActionLogger.LogAction("StartExportFromContextMenu");
            archiveExportService.Export(ArchiveViewer.LastVideoComingFrameTime, _lastSelectedChannelId, false);
        }

        /// <summary>
        /// Items that are null or have no preview are ignored. A different item is selected first
        /// so the viewer shows it. Double-click is detached while full screen and added back by
        /// FullScreenControllerOnClosed, which also removes its own subscription.
        /// </summary>
        private void OpenEventInFullScreen(UnifiedLogListViewItem eventItem)
        {
            if (eventItem == null)
            {
                return;
            }

            if (!_viewerPreviewEventHelper.DoesPreviewExist(eventItem.ChannelId, eventItem.DateTime))
            {
                return;
            }

            if (eventItem != ScrollableListView.SelectedItem)
            {
                SelectionChanged(eventItem);
            }

            ArchiveViewer.MouseDoubleClick -= ArchiveViewerOnMouseDoubleClick;

            _fullScreenController.Present(ArchiveViewer, true, autoHide: true);
            // NaN restores automatic sizing after the viewer moves into the full-screen container.
            ArchiveViewer.Height = double.NaN;
            ArchiveViewer.Width = double.NaN;

            _fullScreenController.FullScreenClosed += FullScreenControllerOnClosed;

            if (ArchiveViewer.IsNeedVisualizeEvent(eventItem.DateTime))
            {
                ArchiveViewer.VisualizeEventImmidiate(eventItem.EventTypeId, eventItem.DateTime);
            }
        }

        private void ArchiveViewerOnMouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            OpenEventInFullScreen(ScrollableListView.SelectedItem as UnifiedLogListViewItem);
        }

        /// <summary>
        /// On leaving full screen the visualizers are rebuilt and the event is redrawn if needed.
        /// The double-click handler is removed before it is added so it is attached exactly once.
        /// </summary>
        private void FullScreenControllerOnClosed()
        {
            var item = ScrollableListView.SelectedItem as UnifiedLogListViewItem;

            if (item != null && ArchiveViewer.IsNeedVisualizeEvent(item.DateTime))
            {
                ArchiveViewer.ReCreateVisualizers();
                ArchiveViewer.VisualizeEventImmidiate(item.EventTypeId, item.DateTime);
            }

            _fullScreenController.FullScreenClosed -= FullScreenControllerOnClosed;

            ArchiveViewer.MouseDoubleClick -= ArchiveViewerOnMouseDoubleClick;
            ArchiveViewer.MouseDoubleClick += ArchiveViewerOnMouseDoubleClick;
        }

        #endregion

        /// <summary>
        /// Returns a new empty list on every call.
        /// </summary>
        public List<Guid> GetAllowedChannels()
        {
            return new List<Guid>();
        }

        /// <summary>
        /// An empty list while the channel tree is not ready; otherwise the Guids of the checked
        /// channels.
        /// </summary>
        public List<Guid> GetSelectedChannels()
        {
            if (!_unifiedLogHelper.ChannelsTreeVm.IsReady)
            {
                return new List<Guid>();
            }

            return _unifiedLogHelper.ChannelsTreeBuilder.GetCheckedChannelsGuids();
        }

        /// <summary>
        /// Change callback for SelectedTimeZone; it runs on the thread that set the property and
        /// keeps the thread-safe copy in step.
        /// </summary>
        private static void SelectedTimeZoneChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UnifiedLog)d).SelectedTimeZoneThreadSave = (TimeZoneInfo)e.NewValue;
        }
    }
}
