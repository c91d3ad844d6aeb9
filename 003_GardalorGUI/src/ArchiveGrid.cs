namespace Gardalor.GUI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Gardalor.Analysis;
    using Gardalor.Archiving;
    using Gardalor.Archiving.InteractiveSearch;
    using Gardalor.Archiving.New;
    using Gardalor.Common.Extensions;
    using Gardalor.Config;
    using Gardalor.Events;
    using Gardalor.GUI.Archive;
    using Gardalor.GUI.ArchiveEpisodes;
    using Gardalor.GUI.ArchiveMarks;
    using Gardalor.GUI.Common;
    using Gardalor.GUI.CrossCameraTracking;
    using Gardalor.GUI.Grids;
    using Gardalor.GUI.HelpScreen;
    using Gardalor.GUI.InputControllers;
    using Gardalor.GUI.Security.DigitalSignature;
    using Gardalor.GUI.Timeline;
    using Gardalor.InputControllers.Actions;
    using Gardalor.NewArchive;
    using Gardalor.RealTimeFrameProviding;

    using GUISDK;
    using GUISDK.Helpers;
    using GUISDK.Themes;

    using static Localization.Strings.GUI;

    /// <summary>
    /// The archive grid.
    /// </summary>
    public class ArchiveGrid : SurveillanceGrid, IArchiveTimeNavigator, IArchiveGrid, IArchivePlayPanel, ILoadingIndicator
    {
        /// <summary>
        /// OnFrameDistribute passes this interval to ArchiveTimeUtils.ShouldUpdate together with
        /// _initialTimeUtc. Every frame still updates _playTime, but PlayTimeChanged and the
        /// timeline selection move only when that helper allows it.
        /// </summary>
        private const int TimelineUpdateIntervalMs = 40;

        public static int MaxGridCells = 25;

        /// <summary>
        /// Takes fragment lists for the timeline and raises FragmentsRequested when the timeline
        /// needs fragments for a new interval. The constructor routes that event to
        /// LoadArchiveFragments, and Dispose disposes the adapter.
        /// </summary>
        private readonly TimelineReceivingFragmentsAdapter _timelineReceivingFragmentsAdapter;

        private readonly TimelinePanelVm _timelinePanelVm;

        private readonly TimelinePanel _timelinePanel;

        /// <summary>
        /// Plain delegate fields rather than events. Because they are readonly, handlers can be
        /// added to them only in the constructor, which adds the control panel view model's
        /// handlers. The public Raise methods below invoke them.
        /// </summary>
        private readonly Action _selectedChannelsChanged;

        private readonly Action _archiveGridCellModeChanged;

        private IPresenter<TimelinePanel> _timelinePanelPresenter;

        /// <summary>
        /// Passed by reference to ArchiveTimeUtils.ShouldUpdate in OnFrameDistribute. It holds the
        /// throttling state that helper reads and updates between frames.
        /// </summary>
        private DateTime _initialTimeUtc;

        private readonly ArchiveGridSyncManager _archiveGridSyncManager = new ArchiveGridSyncManager();

        private readonly IPluginClientToolSet _pluginClientToolSet;

        public event Action PlayTimeChanged;

        public event EventHandler<CameraSelectedEventArgs> CameraSelected;

        /// <summary>
        /// Lets a host window show the timeline panel somewhere other than the grid's own bottom
        /// container.
        /// </summary>
        public IPresenter<TimelinePanel> TimelinePanelPresenter
        {
            get
            {
                return this._timelinePanelPresenter;
            }

            set
            {
                // On the first assignment the panel still sits in the default container built by
                // the constructor. WPF lets an element have only one parent, so the panel is
                // removed from there before the new presenter shows it. On later assignments the
                // previous presenter is hidden instead. The value must not be null, because
                // Present is called on it.
                if (this._timelinePanelPresenter == null)
                {
                    this._fragmentsPanelDefaultContainer.Children.Remove(this._timelinePanel);
                }
                else
                {
                    this._timelinePanelPresenter.Hide();
                }

                this._timelinePanelPresenter = value;
                this._timelinePanelPresenter.Present(this._timelinePanel);
            }
        }

        private IPresenter<ArchiveManipulatorView> _archiveManipulatorPresenter;

        private FullScreenArchiveContainers _lastFullScreenArchiveContainers;

        /// <summary>
        /// Works like TimelinePanelPresenter, but it ignores a repeated assignment of the same
        /// instance and switches the control panel out of viewer styling.
        /// </summary>
        public IPresenter<ArchiveManipulatorView> ArchiveManipulatorPresenter
        {
            get
            {
                return this._archiveManipulatorPresenter;
            }

            set
            {
                // Returning early on the same instance skips the Hide and Present cycle entirely,
                // so re-assigning a presenter does not detach and re-attach the view.
                if (ReferenceEquals(this._archiveManipulatorPresenter, value))
                {
                    return;
                }

                // The first real presenter takes the control view out of its default Grid
                // container, which otherwise still owns it as a child.
                if (this._archiveManipulatorPresenter == null)
                {
                    this._archiveManipulatorDefaultContainer.Children.Remove(this._archiveManipulatorView);
                }
                else
                {
                    this._archiveManipulatorPresenter.Hide();
                }

                this._archiveManipulatorPresenter = value;
                this._archiveManipulatorViewModel.UsesInViewer = false;
                this._archiveManipulatorViewModel.IsHideFragmentsButtonEnable = value == null;
                this._archiveManipulatorPresenter.Present(this._archiveManipulatorView);
            }
        }

        /// <summary>
        /// Set to true by FindFrameAction and back to false by FindByTimeFinished. While it is
        /// true, ForwardAction, BackwardAction and StopAction return at once, and OnFrameDistribute
        /// leaves _playTime alone. Marked volatile because it is read inside dispatched callbacks.
        /// </summary>
        private volatile bool _finding;

        /// <summary>
        /// The current mode: Forward, Backwards, Stop or FindFrame. Each action compares against it
        /// so that a repeated request for the same mode is ignored instead of restarting playback.
        /// </summary>
        private Gardalor.Archiving.ArchiveAction _playerAction;

        /// <summary>
        /// The time of the shown frame. It starts at now plus the configured start offset and is
        /// then overwritten by find results, by arriving frame timestamps and by
        /// FindFramesAndFragments. PlayTimeUtc converts it with ToUniversalTime.
        /// </summary>
        private DateTime _playTime;

        /// <summary>
        /// Reads and writes the control panel view model's UsesInViewer flag directly. The
        /// ArchiveManipulatorPresenter setter also forces that flag to false.
        /// </summary>
        public bool IsBlackStyle
        {
            get
            {
                return this._archiveManipulatorViewModel.UsesInViewer;
            }

            set
            {
                this._archiveManipulatorViewModel.UsesInViewer = value;
            }
        }

        private readonly ArchiveManipulatorView _archiveManipulatorView;

        private readonly ArchiveManipulatorViewModel _archiveManipulatorViewModel;

        /// <summary>
        /// Holds the timeline element controllers for events, motion segments and episode segments.
        /// InitTimelineController replaces it. The constructor sets it to an empty list so the
        /// loops in Dispose, ReinitFramesAndFragmentsReceivers and SaveArchiveEpisode work before
        /// the first initialisation.
        /// </summary>
        private List<ITimelineReceivingElementsController> _timelineReceivingControllers;

        private readonly CalendarVm _calendarVm;

        /// <summary>
        /// Stays null unless the archive cache is enabled. ReleaseLoadingIndicatorController treats
        /// null as nothing to release.
        /// </summary>
        private LoadingIndicatorController _loadingIndicatorController;

        private readonly ArchiveGridReceiver _archiveGridReceiver;

        private readonly ICommonConfigReader _commonConfigReader;

        /// <summary>
        /// Идентификатор последнего запроса на поиск фрагментов и кадра.
        /// </summary>
        private Guid _currentRequestId;

        /// <summary>
        /// The last speed reported by an input-controller rewind action. OnInputControllerActions
        /// compares against it so that a repeated report of the same speed does not restart
        /// playback.
        /// </summary>
        private double _lastSpeed;

        /// <summary>
        /// A pending rectangle from ShowInteractiveSearchResult. OnFrameDistribute draws it once,
        /// when a frame arrives for its cell while its request id still equals _currentRequestId.
        /// </summary>
        private ArchiveGridInteractiveSearchResult _framePartToVisualize;

        private readonly System.Windows.Controls.Panel _fragmentsPanelDefaultContainer;

        private readonly System.Windows.Controls.Panel _archiveManipulatorDefaultContainer;

        /// <summary>
        /// Passed to ArchiveGridReceiver.Play and SetSpeed. The speed slider and the
        /// input-controller rewind actions change it. The control panel is set to the same value of
        /// 1 at the end of the constructor.
        /// </summary>
        private double _playSpeed = 1;

        private readonly IGridConfigsProvider _gridConfigsProvider;

        private readonly IArchiveProviderCreator _archiveProviderCreator;

        private readonly IArchiveWatermarkProvider _watermarkProvider;

        private readonly IArchiveDigitalSignatureProvider _archiveSignatureProvider;

        private readonly IDigitalSignatureViewer _digitalSignatureViewer;

        private readonly VideoFrameExtractor _videoFrameExtractor;

        private readonly IArchiveEventsReader _archiveEventsReader;

        private readonly IDigitalSignatureService _digitalSignatureService;

        private readonly ITimeZoneSettingsProvider _timeZoneSettingsProvider;

        private readonly IArchiveIntervalsProvider _archiveIntervalsProvider;

        /// <summary>
        /// Stored by PresentViewerInFullScreenMode. UpdateVideoViewersFrame uses it after full
        /// screen ends, to pick the cell whose fragments decide which frame to fetch.
        /// </summary>
        private int _fullScreenViewerPlaceIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArchiveGrid"/> class.
        /// </summary>
        public ArchiveGrid(
            IGridConfigsProvider gridConfigsProvider,
            IArchiveExportService archiveExportService,
            IArchiveIntervalsProvider archiveIntervalsProvider,
            IArchiveProviderCreator archiveProviderCreator,
            VideoFrameExtractor videoFrameExtractor,
            ICommonConfigReader commonConfigReader,
            IArchiveEventsReader archiveEventsReader,
            IDigitalSignatureService digitalSignatureService,
            IArchiveDigitalSignatureProvider archiveSignatureProvider,
            IPluginClientToolSet pluginClientToolSet,
            ITimeZoneSettingsProvider timeZoneSettingsProvider,
            IArchiveEpisodesGuiService archiveEpisodesGuiService,
            IUserAuthenticationService userAuthenticationService,
            bool enableArchiveCache = false,
            IArchiveWatermarkProvider watermarkProvider = null)
            : base(gridConfigsProvider, archiveExportService, archiveEpisodesGuiService)
        {
            // This dependency is checked up front; it is also handed to every
            // ArchiveViewerSettings built in CreateViewer and to the receiver.
            if (archiveProviderCreator == null)
            {
                throw new ArgumentNullException(nameof(archiveProviderCreator));
            }

            this._gridConfigsProvider = gridConfigsProvider;
            this._archiveIntervalsProvider = archiveIntervalsProvider;
            this._pluginClientToolSet = pluginClientToolSet;
            this._timeZoneSettingsProvider = timeZoneSettingsProvider;
            this._archiveProviderCreator = archiveProviderCreator;
            this._commonConfigReader = commonConfigReader;
            this._videoFrameExtractor = videoFrameExtractor;
            this._watermarkProvider = watermarkProvider;
            this._archiveSignatureProvider = archiveSignatureProvider;
            this._archiveEventsReader = archiveEventsReader;
            this._digitalSignatureService = digitalSignatureService;
            // The signature viewer is assembled here from locally created GUI services plus the
            // injected signature service. CreateViewer attaches it to each viewer that has a
            // signature.
            UserInteractiveService userInteractiveService = new UserInteractiveService();
            CertificateGuiService certificateGuiService = new CertificateGuiService(userInteractiveService);
            this._digitalSignatureViewer = new DigitalSignatureViewer(certificateGuiService, userInteractiveService, this._digitalSignatureService);

            // Создание контейнера со всеми панелями
            StackPanel fragmentsPanelDefaultContainer = new StackPanel
                                                                  {
                                                                      Orientation = Orientation.Vertical,
                                                                      VerticalAlignment = VerticalAlignment.Bottom
                                                                  };

            // Right- and bottom-aligned Grid that holds the control panel. A background border
            // sits behind the panel in the same cell.
            Grid archiveManipulatorDefaultContainer = new Grid
                                                                   {
                                                                       HorizontalAlignment = HorizontalAlignment.Right,
                                                                       VerticalAlignment = VerticalAlignment.Bottom
                                                                   };

            // Создание вьюмодели временной шкалы.
            this._playTime = DateTime.UtcNow.AddSeconds(gridConfigsProvider.ArchiveStartPlayOffsetSecs);
            // The calendar and _playTime start at the same moment. For example, with
            // ArchiveStartPlayOffsetSecs of -60 both start one minute before now.
            this._calendarVm = new CalendarVm(this._archiveGridSyncManager) { DateTimeUtcPickerValue = this._playTime };
            this._calendarVm.SetArchiveIntervalsProvider(this._archiveIntervalsProvider);

            CommonConfig commonConfig = this._commonConfigReader.GetCommonConfig();
            // When the common config lists no servers, the control panel is created with
            // NeedShowFilters set to false.
            bool shouldHideFiltersIfCannotGetServers = !commonConfig.Servers.Any();

            // The calendar is shared through SelectionVm. Its value is what
            // ArchiveManipulatorOnReturnOrEnterKeyDown searches for, and menu actions receive it
            // as the mark time provider.
            this._timelinePanelVm = new TimelinePanelVm(null) { SelectionVm = { CalendarVm = this._calendarVm } };
            this._timelinePanelVm.InitializeTimeZones(this._timeZoneSettingsProvider);
            this._timelinePanelVm.SelectionVm.EventVisualizing += this.VisualizeEvent;
            this._timelineReceivingFragmentsAdapter = new TimelineReceivingFragmentsAdapter(this._timelinePanelVm);
            // The adapter raises FragmentsRequested when the timeline needs fragments for a new
            // interval, and LoadArchiveFragments forwards that interval to the receiver.
            this._timelineReceivingFragmentsAdapter.FragmentsRequested += this.LoadArchiveFragments;
            this._timelinePanel = new TimelinePanel { DataContext = this._timelinePanelVm, HorizontalAlignment = HorizontalAlignment.Stretch, Visibility = Visibility.Visible };

            // Создание панели воспроизведения архива
            this._archiveManipulatorViewModel = new ArchiveManipulatorViewModel(
                this._timelinePanelVm.SelectionVm,
                this._gridConfigsProvider,
                false)
                                                        {
                                                        IsHideFragmentsButtonEnable = true,
                                                        NeedShowFilters = !shouldHideFiltersIfCannotGetServers
                                                        };

            var channelsConfigReader = new ChannelsConfigReader(commonConfigReader);
            this._archiveManipulatorViewModel.InitializeFilters(channelsConfigReader);
            // Print and save are switched off in this grid and the view starts visible. Both are
            // set after the view gets its DataContext.
            this._archiveManipulatorView = new ArchiveManipulatorView { DataContext = this._archiveManipulatorViewModel };
            this._archiveManipulatorViewModel.IsPrintButtonEnable = false;
            this._archiveManipulatorViewModel.IsSaveButtonEnable = false;
            this._archiveManipulatorView.Visibility = Visibility.Visible;

            // Из стандартного контейнера добавление внутрь него контейнера для панели просмотрщика, добавление
            // пользовательского контейнера в стандартный.
            var unpartialBackgroundPanel = new Border
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Opacity = StyleDictionary.ComponentOpacity,
                Background = StyleDictionary.AlmostBlackBrushClient
            };
            // In a Grid, later children are drawn on top, so the translucent border added first
            // ends up behind the control view.
            archiveManipulatorDefaultContainer.Children.Add(unpartialBackgroundPanel);
            archiveManipulatorDefaultContainer.Children.Add(this._archiveManipulatorView);
            this._archiveManipulatorDefaultContainer = archiveManipulatorDefaultContainer;

            // Подписка на события из панели управления.
            this._archiveManipulatorViewModel.BackwardExecuted += this.BackwardButtonClick;
            // Control panel commands are routed to the telemetry-tracking button handlers, which
            // then call the shared Forward, Stop and Backward actions.
            this._archiveManipulatorViewModel.StopExecuted += this.StopButtonClick;
            this._archiveManipulatorViewModel.ForwardExecuted += this.ForwardButtonClick;
            this._archiveManipulatorViewModel.HideExecuted += this.ChangeFragmentsPanelHiding;
            // Pressing Enter in the calendar triggers a frame search at the calendar's value.
            this._calendarVm.DateFindExecuted += this.ArchiveManipulatorOnReturnOrEnterKeyDown;
            // The speed reaches this grid only when the slider drag ends, not on every
            // intermediate slider value.
            this._archiveManipulatorViewModel.SpeedSliderChangingEnded += this.ArchiveManipulatorOnSpeedSliderLostMouseCapture;

            // Подоготовка к закрытию при полноэкранном просмотре.
            this._archiveManipulatorViewModel.HidingControl = this._timelinePanel;

            // Подписка на снятие выделения с камер.
            this._archiveManipulatorViewModel.AllCamerasEventsSelected += this.UnselectCameras;

            // Подписка на перезагрузку кнопок выбора камеры.
            this._selectedChannelsChanged += this._archiveManipulatorViewModel.OnChannelsChanged;

            // Подписка на смену режима ячеек архивной сетки.
            this._archiveGridCellModeChanged += this._archiveManipulatorViewModel.OnArchiveGridCellModeChanged;

            // Подписка на изменение времени в панели фрагментов.
            this._timelinePanelVm.SelectionVm.TimeSelected += this.FragmentsPanelOnSelectedTimeLocalChanged;

            // Подписка на событие снятия выделений с камер
            this._timelinePanelVm.SelectionVm.TimeSelected += this.ClearSelectedLayerAndShowMenu;

            // Подписка на обновление кнопок шага события
            this._timelinePanelVm.SelectionVm.TimeSelected += this._archiveManipulatorViewModel.UpdateEventStepAvailability;

            // Подписка на событие выбора меток шага кадра
            this._timelinePanelVm.SelectionVm.FrameStepModeSelected += this.OnFrameStepModeSelected;

            // Подписка на событие снятия выделений с камер
            this._timelinePanelVm.SelectionVm.FrameStepModeSelected += this.ClearSelectedLayerAndShowMenu;

            // Подписка на событие обновления кнопок шага события
            this._timelinePanelVm.SelectionVm.FrameStepModeSelected += this.UpdateEventStepAvailability;

            // Подписка на прокидывание события выбора камеры
            this._timelinePanelVm.CameraSelected += this.RaiseCameraSelectedChanged;

            // Подписка на обновления доступности кнопок шага события
            this._timelinePanelVm.SelectionVm.LastEventTimeSelected += this._archiveManipulatorViewModel.DisableEventStep;

            // Подписка на изменение размеров сетки
            MainGrid.SizeChanged += (sender, args) => this.UpdateSliderPlacement();

            // Подписки для сихронизации плиссе
            this.ViewerSelected += this.HighlightTrackInTimeline;
            // Selecting a viewer highlights its camera's track in the timeline, and unselecting
            // one removes the highlight.
            this.ViewerUnselected += this._timelinePanelVm.UnhighlightTrack;
            // Swapping two cells swaps their timeline tracks and then reloads frames and
            // fragments, because place indices and channels no longer match.
            this.ViewersExchanged += this.OnViewersExchanged;

            // Добавление плиссе и панели камер на архивную сетку 
            fragmentsPanelDefaultContainer.Children.Add(this._timelinePanel);
            // The control panel container is nested below the timeline inside the vertical
            // StackPanel. Both containers are kept in fields so the presenter setters can later
            // take their views out.
            fragmentsPanelDefaultContainer.Children.Add(archiveManipulatorDefaultContainer);
            this._fragmentsPanelDefaultContainer = fragmentsPanelDefaultContainer;
            this.MainGrid.Children.Add(fragmentsPanelDefaultContainer);

            // Создание модели представления доступа к архиву.
            this._archiveGridReceiver = new ArchiveGridReceiver(this._archiveProviderCreator, true, this.GridConfigsProvider.MaxBufferedReadArchiveFrames, 3000, enableArchiveCache);
            // The receiver's callbacks are attached before any request is sent. Frames and
            // fragments are attached per channel later, in ReinitFramesAndFragmentsReceivers.
            this._archiveGridReceiver.SubscribeFindByTimeFinished(this.FindByTimeFinished);
            this._archiveGridReceiver.SubscribeNoFrames(this.FrameNoFramesDistribute);
            this._archiveGridReceiver.SubscribePlaybackBackward(this._archiveManipulatorViewModel.SetVideoPlaybackBackward);
            this._archiveGridReceiver.SubscribePlaybackForward(this._archiveManipulatorViewModel.SetVideoPlaybackForward);
            this._archiveGridReceiver.SubscribePlaybackStopped(this._archiveManipulatorViewModel.SetVideoPlaybackStopped);
            // The loading indicator exists only in cache mode, where the receiver reports waiting
            // and cache-loading phases.
            if (enableArchiveCache)
            {
                this._loadingIndicatorController = this.CreateLoadingIndicatorController();
            }

            // This keeps the control panel display in line with the initial _playSpeed of 1.
            this._archiveManipulatorViewModel.SetSpeed(1);
            this.ArchiveControlPanel.DataContext = this._archiveManipulatorViewModel;

            // An empty list until InitTimelineController runs, so that code which loops over the
            // controllers has nothing to do in the meantime.
            this._timelineReceivingControllers = new List<ITimelineReceivingElementsController>();
        }

        /// <summary>
        /// Вызывает событие изменения выбранных каналов.
        /// </summary>
        public void RaiseOnSelectedChannelsChanged()
        {
            // Runs the control panel's OnChannelsChanged, which the constructor chained onto this
            // delegate.
            this._selectedChannelsChanged?.Invoke();
        }

        /// <summary>
        /// Вызывает событие изменения режима ячеек архивной сетки.
        /// </summary>
        public void RaiseOnArchiveGridCellModeChanged()
        {
            // Runs the control panel's OnArchiveGridCellModeChanged, chained on in the
            // constructor.
            this._archiveGridCellModeChanged?.Invoke();
        }

        /// <summary>
        /// Возвращяет или устанавливает часовой пояс
        /// </summary>
        public TimeZoneInfo TimeZone
        {
            get
            {
                // The time zone is held only by the timeline view model; this property just
                // forwards to it.
                return this._timelinePanelVm.SelectedTimeZone;
            }

            set
            {
                this._timelinePanelVm.SelectedTimeZone = value;
            }
        }

        /// <summary>
        /// Выделяем событие если нажали на слое событий
        /// </summary>
        /// <param name="timeLineMarkVm"></param>
        private void VisualizeEvent(TimelineMarkVm timeLineMarkVm)
        {
            // Timeline marks without a raw event, such as segments, are ignored.
            var rawEvent = timeLineMarkVm.RawEvent;
            if (rawEvent == null)
            {
                return;
            }

            // Every cell that shows the clicked mark's camera is asked to highlight the event,
            // because the same camera can occupy several cells.
            var viewers = this.ViewersGrid.GetViewers().Where(v => v.ChannelId == timeLineMarkVm.CameraId);
            var unifiedLogEvent = rawEvent as UnifiedLogEvent;
            // For a UnifiedLogEvent the event type id comes from its EventType. For any other
            // event it is the CLR Type.GUID of the event's runtime type.
            var eventType = unifiedLogEvent == null ? rawEvent.GetType().GUID : unifiedLogEvent.EventType;

            foreach (var viewer in viewers)
            {
                (viewer as ArchiveViewer)?.VisualizeEventAfterFrameCame(eventType, rawEvent.EventTime);
            }
        }

        /// <summary>
        /// Инициализирует Показываемые референтной линией контроллеры (маркеры событий, фрагменты и так далее).
        /// </summary>
        public void InitTimelineController(ICommonConfigReader commonConfigReader, IUserAuthenticationService userAuthenticationService)
        {
            // Выгружаем (останавливаем постоянное обновление со стороны) эелементы из предыдущих контроллеров
            foreach (var controller in this._timelineReceivingControllers)
            {
                // The old controllers are disposed before new ones are built, so they stop pushing
                // elements into the shared timeline view model.
                controller.Dispose();
            }

            // Получаем выделенные на плиссе камеры
            var selectedChannelIds = this._archiveGridSyncManager.GetSelectedChannels();

            // Создаем новые ридеры
            var unifiedEventsArchiveReader = new ArchiveUnifieldEventsReader(this._archiveEventsReader, this._commonConfigReader);
            // Unified and special events are read by two readers but feed one controller, so both
            // kinds appear on the same event layer.
            var specialEventsArchiveReader = new ArchiveSpecialEventsReader(this._archiveEventsReader, this._commonConfigReader);
            // Each controller is built for the channels currently selected in the sync manager and
            // for the timeline's visible UTC interval at the moment of this call.
            var eventsReaders = new List<IArchiveElementReader<TimelineEventMark>>
                {
                    unifiedEventsArchiveReader,
                    specialEventsArchiveReader
                };
            var motionDetectorReaders = new List<IArchiveElementReader<TimelineMotionDetectorSegment>>
                {
                    new ArchiveMotionDetectorEventsReader(this._commonConfigReader)
                };
            var episodeSegmentReaders = new List<IArchiveElementReader<TimelineArchiveEpisodeSegment>>
                {
                    new ArchiveEpisodeSegmentReader(this._commonConfigReader, userAuthenticationService, this._archiveEpisodesGuiService)
                };

            // Создаем новые контроллеры и начинаем пполучать новые data сущности.
            this._timelineReceivingControllers = new List<ITimelineReceivingElementsController>
            {
                new TimelineReceivingElementsController<TimelineEventMark>(
                    eventsReaders,
                    selectedChannelIds,
                    this._timelinePanelVm.StartUtcTime,
                    this._timelinePanelVm.EndUtcTime,
                    this._timelinePanelVm),
                new TimelineReceivingElementsController<TimelineMotionDetectorSegment>(
                    motionDetectorReaders,
                    selectedChannelIds,
                    this._timelinePanelVm.StartUtcTime,
                    this._timelinePanelVm.EndUtcTime,
                    this._timelinePanelVm),
                new TimelineReceivingElementsController<TimelineArchiveEpisodeSegment>(
                    episodeSegmentReaders,
                    selectedChannelIds,
                    this._timelinePanelVm.StartUtcTime,
                    this._timelinePanelVm.EndUtcTime,
                    this._timelinePanelVm)
            };

            // Предаем контроллеры в VM, чтобы в случае необходимости повторно получить элементы менять контроллеры.
            this._archiveManipulatorViewModel.SetTimelineRecieivingControllers(this._timelineReceivingControllers);
            // The controllers are handed over first, so that the motion layer is shown through the
            // new controllers.
            this._archiveManipulatorViewModel.ShowMotionInTimeline();
        }

        /// <summary>
        /// Очищает выделенный слой и показывает меню
        /// </summary>
        private void ClearSelectedLayerAndShowMenu() => this.ClearSelectedLayerAndShowMenu(null, null);

        /// <summary>
        /// Обновляет доступность кнопок шага события.
        /// </summary>
        private void UpdateEventStepAvailability() =>
            this._archiveManipulatorViewModel.UpdateEventStepAvailability(null, null);

        /// <summary>
        /// The on frame step mode selected.
        /// </summary>
        private void OnFrameStepModeSelected()
        {
            // A frame step interrupts forward playback first. Other modes go straight to the
            // search for the next frame.
            if (this._playerAction == Archiving.ArchiveAction.Forward)
            {
                this.StopAction();
            }

            // The new request id replaces _currentRequestId inside FindNextFrameAction. Any
            // rectangle still pending from an interactive search then no longer matches and is not
            // drawn.
            Guid requestId = Guid.NewGuid();
            this.FindNextFrameAction(requestId);
        }

        /// <summary>
        /// Очищает выделенный слой и показывает меню
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="timeSelectedEventArgs">Аргументы события</param>
        private void ClearSelectedLayerAndShowMenu(object sender, TimeSelectedEventArgs timeSelectedEventArgs)
        {
            // When no viewer is selected, nothing happens. Otherwise its selected elements are
            // shown again and its extra overlay layer is removed.
            VideoViewer selectedViewer = this.GetSelectedViewer();
            if (selectedViewer != null)
            {
                selectedViewer.ShowSelectedElements(true);
                selectedViewer.SetAdditionalLayer(null);
            }
        }

        private void RaiseCameraSelectedChanged(object sender, CameraSelectedEventArgs cameraSelectedEventArgs)
        {
            // Passes the timeline's camera selection on to this grid's own CameraSelected
            // subscribers, keeping the original sender.
            this.CameraSelected?.Invoke(sender, cameraSelectedEventArgs);
        }

        /// <summary>
        /// Очищает выбранные камеры, убирает выделение с селекторов, вызывает событие снятия выделения с камер archive grid
        /// </summary>
        private void UnselectCameras()
        {
            // Does nothing when no track is highlighted, so "select all cameras" raises
            // CameraSelected only when there is a selection to clear.
            if (this._timelinePanelVm.SelectedTrack == null)
            {
                return;
            }

            // Listeners receive Guid.Empty and -1 instead of a real camera, followed by a call
            // that removes the timeline highlight.
            this.CameraSelected?.Invoke(this, new CameraSelectedEventArgs(Guid.Empty, -1));
            this._timelinePanelVm.UnhighlightTrack(0);
        }

        /// <summary>
        /// Обновляет положение слайдра на сетке с архивом.
        /// </summary>
        public void UpdateSliderPlacement()
        {
            this._archiveManipulatorViewModel.UpdateSliderPlacement();
        }

        /// <summary>
        /// Заново получает фрагменты и кадры, берет время для начала поиска из
        /// <see cref="SurveillanceGrid.GridConfigsProvider"/> и параметра <paramref name="findTime"/>
        /// </summary>
        /// <param name="findTime">
        /// Желаемое время загруженного фрагмента, может быть изменено в зависимости от найденных фрагментов
        /// </param>
        public void FindFramesAndFragments(DateTime? findTime = null)
        {
            // Without an argument the current _playTime is reused, so a reload stays at the same
            // moment.
            if (findTime != null)
            {
                this._playTime = findTime.Value;
            }

            // The timeline selection is moved before the reload starts, so it shows the target
            // time while the frames are still loading.
            this._timelinePanelVm.SelectionVm.SelectTime(this._playTime, false);

            // Режим архива устройств не поддерживает вперед и назад, спид.
            bool shouldDisableControls = this.GetViewersInfo().Any(info => info.Mode == GridCellMode.DeviceArchive);
            // When any cell plays a device archive, backward playback and the speed slider are
            // switched off for the whole grid.
            this._archiveManipulatorViewModel.IsBackButtonEnable = !shouldDisableControls;
            this._archiveManipulatorViewModel.IsSpeedSliderEnable = !shouldDisableControls;
            // Re-registers the viewers and requests a frame and fragments at the chosen time.
            this.UpdateFramesAndFragments(this._playTime);
        }

        /// <summary>
        /// Обрабатывает действие с контроллера, клавиатуры или мышки.
        /// </summary>
        /// <param name="sender">Отправитель, тип sender - <see cref="System.Object" /></param>
        /// <param name="arg">Обработанное действие, тип arg - <see cref="EventArg" />Список активированных действий, тип
        /// arg.Value - <see cref="List{ActivatedAction}" /></param>
        public override void OnInputControllerActions(object sender, EventArg<List<ActivatedAction>> arg)
        {
            // The base class handles the generic grid actions first; this override then adds the
            // archive rewind and start/stop actions.
            base.OnInputControllerActions(sender, arg);
            foreach (ActivatedAction activatedAction in arg.Value)
            {
                ActionTypeBase actionType = activatedAction.ActionType;

                // Действие - перемотка архива
                if (actionType is PlayArchiveForwardActionType || actionType is PlayArchiveBackwardActionType)
                {
                    // The speed comes from the action's intensity. An intensity of zero means the
                    // control was released.
                    double speed = activatedAction.ArchiveSpeedFromIntensity;

                    // Остановка
                    if (activatedAction.Intensity == 0)
                    {
                        // Releasing the control stops playback and puts the panel's speed display
                        // back to 1. _lastSpeed is not updated on this path.
                        this.StopAction();
                        this._archiveManipulatorViewModel.SetSpeed(1d);
                        continue;
                    }

                    // Действие - перемотка архива вперед
                    if (actionType is PlayArchiveForwardActionType)
                    {
                        // Если скорость воспроизведения изменилась - изменяем ее
                        if (Math.Abs(this._lastSpeed - speed) > 0.000001)
                        {
                            // Forward playback restarts only when the speed differs from the last
                            // reported one by more than 0.000001. For example, after playing at 2,
                            // another report of 2 changes nothing, while a report of 4 sets the
                            // speed and calls ForwardAction again.
                            this._playSpeed = speed;
                            this._archiveGridReceiver.SetSpeed(this._playSpeed);
                            this._archiveManipulatorViewModel.SetSpeed(this._playSpeed);
                            this.ForwardAction();
                        }
                    }

                    // Действие - перемотка архива назад
                    else
                    {
                        // Если скорость воспроизведения изменилась - изменяем ее
                        if (Math.Abs(this._lastSpeed - speed) > 0.000001)
                        {
                            // The same change test as the forward branch, but it starts backward
                            // playback. BackwardAction itself does nothing when playback already
                            // runs backwards.
                            this._playSpeed = speed;
                            this._archiveGridReceiver.SetSpeed(this._playSpeed);
                            this._archiveManipulatorViewModel.SetSpeed(this._playSpeed);
                            this.BackwardAction();
                        }
                    }

                    // Stored for both directions, so the next report is compared against this one.
                    this._lastSpeed = speed;
                    continue;
                }

                // Действие - запустить/остановить проигрывание архива
                if (actionType is ArchiveStartStopActionType)
                {
                    // Запуск воспроизведения.
                    if (this._playerAction != Archiving.ArchiveAction.Forward)
                    {
                        // Any mode other than forward playback, including backwards, stopped or a
                        // finished search, starts forward playback.
                        this.ForwardAction();
                    }

                    // Кадры были на воспроизведении.
                    else
                    {
                        // Stopping from forward play also puts the speed display back to 1, as
                        // releasing the rewind control does.
                        this.StopAction();
                        this._archiveManipulatorViewModel.SetSpeed(1d);
                    }
                }
            }
        }

        /// <summary>
        /// Запрашивает кадр по указанному времени и запоминает прямоугольник, который необходимо показать после
        /// прихода кадра.
        /// </summary>
        /// <param name="placeIndex2">Индекс ячейки, в которой надо отобразить найденные объекты.</param>
        /// <param name="time">Время запроса кадра.</param>
        /// <param name="position">Размеры области, которую требуется выделить на экране.</param>
        public void ShowInteractiveSearchResult(int placeIndex2, DateTime time, Rect position)
        {
            // Nothing happens when no configured cell has this place index.
            if (this.GetViewersInfo().Find(info => info.PlaceIndex == placeIndex2) == null)
            {
                return;
            }

            // A fresh request id ties the rectangle to this search. Any later play or find gives
            // _currentRequestId a new value, and the rectangle is then dropped.
            this._currentRequestId = Guid.NewGuid();
            var framePartToVisualize = new ArchiveGridInteractiveSearchResult(this._currentRequestId, placeIndex2, time, position);
            this._framePartToVisualize = framePartToVisualize;
            // The id is passed through UpdateFramesAndFragments to FindFrameAction. The first
            // frame of this cell for that search then triggers drawing of the rectangle.
            this.UpdateFramesAndFragments(time, this._currentRequestId);
        }

        /// <summary>
        /// Заново получает данные для фреймов и фрагментов.
        /// </summary>
        private void ReinitFramesAndFragmentsReceivers()
        {
            // Every place index below the loop bound is first removed from both the sync manager
            // and the receiver. Only indices that still hold a viewer are added back, so stale
            // cells disappear.
            for (var i = 0; i < 262; i++)
            {
                this._archiveGridSyncManager.RemoveChannel(i);
                this._archiveGridReceiver.RemoveChannel(i);

                VideoViewer videoViewer = this.ViewersGrid.FindVideoViewer(i);
                if (videoViewer == null)
                {
                    continue;
                }

                // The cast relies on CreateViewer in this class creating ArchiveViewer instances
                // for the cells.
                this._archiveGridSyncManager.PutChannel(i, (ArchiveViewer)videoViewer);
                // The receiver calls OnFrameDistribute and FragmentsDistribute for this cell. The
                // last argument marks cells in device-archive mode.
                this._archiveGridReceiver.PutChannel(i, videoViewer.ChannelId, this.OnFrameDistribute, this.FragmentsDistribute, videoViewer.GridCellMode == GridCellMode.DeviceArchive);
            }

            // The channel list is read after re-registration, so the timeline flags and
            // controllers see the current cells.
            var selectedChannels = this._archiveGridSyncManager.GetSelectedChannels();
            this.CheckCamerasInTimeline();
            // Each timeline controller reloads its elements for the new camera set, within the
            // interval it already has.
            foreach (ITimelineReceivingElementsController timelineReceivingElementsController in this._timelineReceivingControllers)
            {
                timelineReceivingElementsController.LoadNewCameras(selectedChannels);
            }
        }

        /// <summary>
        /// Получает время отображенного в данный момент кадра в виде UTC.
        /// </summary>
        public DateTime PlayTimeUtc => this._playTime.ToUniversalTime();

        /// <inheritdoc />
        public void StopPlaying()
        {
            // Same effect as the Stop button, minus the telemetry. Like StopAction, it does
            // nothing while a frame search runs.
            this.StopAction();
        }

        /// <summary>
        /// Запускает поиск человека на свободной сетке.
        /// </summary>
        public async void StartHumanSearch(int placeIndex)
        {
            // An empty grid has nothing to search in.
            if (this.GetViewersInfo().Count == 0)
            {
                return;
            }

            // The method is async void, so this try/catch is the only place its exceptions are
            // handled; they are shown as an error dialog.
            try
            {
                // Overlays from earlier tools are removed before the pattern is taken from the
                // viewer.
                this.ClearAllAdditionalLayersInViewers();
                VideoViewer videoViewer = this.ViewersGrid.FindVideoViewer(placeIndex);
                if (videoViewer == null)
                {
                    return;
                }

                // открываем пользователю окно для выбора областей.
                Tuple<MotionObjectPattern, Guid> outparam = await this.GetInterseptPatternFromUser(PossibleClasses.HUMAN, videoViewer);
                // A null result means no pattern was obtained: the archive is forbidden, no
                // screenshot was available, pattern preparation returned nothing, or the channel
                // description is missing.
                if (outparam == null)
                {
                    return;
                }

                Guid objectInterceptionCameraId = outparam.Item2;
                List<Guid> selectChannelIds = new List<Guid>();

                // An empty camera id is not added, so FindObject then receives an empty list.
                if (objectInterceptionCameraId != Guid.Empty)
                {
                    selectChannelIds.Add(objectInterceptionCameraId);
                }

                this.FindObject(selectChannelIds);
                this.RaiseArchiveTimeChanged();
            }
            catch (Exception ex)
            {
                ex.ShowDialogError("");
            }
        }

        /// <summary>
        /// Освобождает ресурсы, занимаемые объектом.
        /// </summary>
        public override void Dispose()
        {
            // Cleared first, so a frame callback still queued after disposal has no rectangle to
            // draw.
            this._framePartToVisualize = null;
            base.Dispose();
            // Detaches the loading indicator from the receiver's events before the receiver itself
            // is disposed.
            this.ReleaseLoadingIndicatorController();

            this._archiveGridReceiver.Dispose();
            this._archiveManipulatorViewModel.Dispose();
            this._calendarVm.Dispose();

            // Stops the timeline element controllers, which otherwise keep updating the timeline
            // view model.
            foreach (ITimelineReceivingElementsController controller in this._timelineReceivingControllers)
            {
                controller.Dispose();
            }

            // Detaches the archive mark handler that SetGridContextMenuCreator attached.
            if (this.GridContextMenuCreator != null)
            {
                this.GridContextMenuCreator.ArchiveMarkCreated -= this.OnArchiveMarkCreated;
            }

            // Drops every external subscriber to CameraSelected.
            this.CameraSelected = null;
            this._timelineReceivingFragmentsAdapter.Dispose();
        }

        /// <inheritdoc />
        public void ShowLoadingIndicator()
        {
            // Called by the LoadingIndicatorController, which the grid creates with itself as the
            // indicator.
            this.SwitchLoadingIndication(true);
        }

        /// <inheritdoc />
        public void HideLoadingIndicator()
        {
            this.SwitchLoadingIndication(false);
        }

        ///<inheritdoc/>
        public void CollapsePlayPanel()
        {
            // The filters flag is set to true when the panel collapses and to false when it is
            // shown again; these are the only two places that set it after construction.
            this._archiveManipulatorViewModel.NeedShowFilters = true;
            this.ArchiveControlPanel.Visibility = Visibility.Collapsed;
        }

        ///<inheritdoc/>
        public void ShowPlayPanel()
        {
            this._archiveManipulatorViewModel.NeedShowFilters = false;
            this.ArchiveControlPanel.Visibility = Visibility.Visible;
        }

        public override void SaveArchiveEpisode(int placeIndex)
        {
            // Cells that do not hold an archive viewer cannot save an episode.
            var viewer = this.ViewersGrid.FindVideoViewer(placeIndex) as ArchiveViewer;
            if (viewer == null) return;

            // The episode is saved at the time of the last video frame that reached that viewer.
            // Nothing is refreshed when the service reports failure.
            if (!this._archiveEpisodesGuiService.SaveArchiveEpisode(viewer.ChannelId, viewer.LastVideoComingFrameTime))
                return;

            // Every timeline controller re-reads its elements, so the new episode segment appears
            // on the timeline.
            foreach (var timelineReceivingElementsController in _timelineReceivingControllers)
            {
                timelineReceivingElementsController.RefreshEvents();
            }
        }

        /// <inheritdoc />
        public override void SetGridContextMenuCreator(IGridContextMenuCreator gridContextMenuCreator)
        {
            // The handler is removed from the old creator before the base class replaces it, so
            // marks are not handled twice and the old creator keeps no reference to this grid.
            if (this.GridContextMenuCreator != null)
            {
                this.GridContextMenuCreator.ArchiveMarkCreated -= this.OnArchiveMarkCreated;
            }

            base.SetGridContextMenuCreator(gridContextMenuCreator);
            // The new creator must not be null, because the handler is attached to it right after
            // the base call.
            this.GridContextMenuCreator.ArchiveMarkCreated += this.OnArchiveMarkCreated;
        }

        /// <summary>
        /// Пункты меню, перестроенные сеткой, получают тот же календарь, что и при создании вьюера.
        /// </summary>
        protected override GridMenuActionsInitParams CreateMenuActionsInitParams()
        {
            // Menus rebuilt by the grid receive the same calendar as in CreateViewer, so archive
            // marks use the grid's selected time.
            return new GridMenuActionsInitParams { ArchiveMarkTimeProvider = this._calendarVm };
        }

        /// <summary>
        /// Создает экземпляр <see cref="VideoViewer"/>
        /// </summary>
        /// <param name="gridCellConfig">Параметры ячейки.</param>
        /// <param name="channelDescription">Информация об устройстве.</param>
        /// <returns>Созданный экземпляр.</returns>
        protected override VideoViewer CreateViewer(GridCellConfig gridCellConfig, IChannelDescription channelDescription)
        {
            // Every cell in this grid gets an ArchiveViewer; ReinitFramesAndFragmentsReceivers
            // casts to that type.
            ArchiveViewer archiveViewer = new ArchiveViewer();

            // Устанавливает фоновый цвет в светлый.
            archiveViewer.NeedBlackBackground = false;

            // The passed cell config is changed in place: a cell with no mode becomes an archive
            // cell.
            if (gridCellConfig.Mode == GridCellMode.None)
            {
                gridCellConfig.Mode = GridCellMode.Archive;
            }

            // A camera whose server archive is disabled but which uses its device archive is
            // switched to device-archive mode, whatever mode the config said.
            if (!channelDescription.ArchiveEnabled && channelDescription.IsUseDeviceArchive)
            {
                gridCellConfig.Mode = GridCellMode.DeviceArchive;
            }

            // The calendar is the time provider for archive marks created from this viewer's menu.
            GridMenuActionsInitParams initParams = new GridMenuActionsInitParams { ArchiveMarkTimeProvider = this._calendarVm };

            // Without a context menu creator the viewer gets an empty action list, not null.
            List<MenuAction> menuActions = this.GridContextMenuCreator != null
                ? this.GridContextMenuCreator.GetVideoViewerMenuActions(
                    initParams,
                    gridCellConfig.Mode,
                    gridCellConfig.ChannelGuid,
                    channelDescription,
                    channelDescription.IsUseDeviceArchive,
                    new ViewerPlaceFinder(archiveViewer, this.ViewersGrid))
                : new List<MenuAction>();

            // ContainsMoreThanOneViewer is passed as a method rather than a value, so the viewer
            // can check the cell count later.
            var initializeParams = new GridArchiveViewerInitParams(
                this.GridConfigsProvider.IsArchiveForbidden(gridCellConfig.ChannelGuid),
                this.GridConfigsProvider.CanUseArchiveExport(),
                this.GridConfigsProvider.IsArchiveEpisodesServiceEnabled,
                channelDescription.Name,
                channelDescription.GetArchiveRotationMode(),
                this.GridConfigsProvider.IsSoundReceivingEnabled(channelDescription.Id),
                this.ContainsMoreThanOneViewer,
                this.ArchiveExportService,
                this.IsCanChangeInClientVideoProportions,
                this.GridConfigsProvider.ViewerTitleParameters,
                this._digitalSignatureService,
                _timeZoneSettingsProvider);

            // Адаптируем отображение к изображению по умолчанию, если мы не используем клиентское масштабирование.
            ChannelDisplayModes channelDisplayModes = !initializeParams.IsChangingProportionEnabled || !gridCellConfig.ChannelConfig.displayModes.HasValue
                                   ? this.GridConfigsProvider.DefaultChannelDisplayMode
                                   : gridCellConfig.ChannelConfig.displayModes.Value;

            // The settings fix this viewer to grid mode: no own timeline, actions panel hidden,
            // zoom on, hover selection on. Its context menu follows CanWorkWithCell.
            var settings = new ArchiveViewerSettings(this._archiveProviderCreator, this._archiveIntervalsProvider)
                {
                    ShowPlugins = true,
                    DisableShowActionsPanelByDefault = true,
                    MenuActions = menuActions,
                    HoverSelectionIsEnabled = true,
                    NeedShowTimeline = false,
                    IsDeviceArchive = gridCellConfig.Mode == GridCellMode.DeviceArchive,
                    IsActionsPanelVisible = false,
                    UseContextMenu = this._gridConfigsProvider.CanWorkWithCell,
                    IsArchiveGridMode = true,
                    DisplayMode = channelDisplayModes,
                    ZoomEnabled = true
                };
            // The settings are applied before Initialize, and the state is applied after it.
            archiveViewer.ApplySettings(settings);

            archiveViewer.Initialize(initializeParams);
            // A watermark is set only when a watermark provider was passed in and it has one for
            // this channel.
            if (this._watermarkProvider != null && this._watermarkProvider.TryGetWatermarkForChannel(channelDescription.Id, out ImageSource channelWatermark))
            {
                archiveViewer.SetWatermark(channelWatermark);
            }

            // A signature panel is set up only for channels that have signature info.
            DigitalSignatureInfo digitalSignatureInfo = this._archiveSignatureProvider.FindSignatureForChannel(channelDescription.Id);
            if (digitalSignatureInfo != null)
            {
                archiveViewer.DigitalSignatureStatusPanelVm.Initialize(digitalSignatureInfo, this._digitalSignatureViewer);
            }

            VideoViewerState videoViewerState = new VideoViewerState { Config = gridCellConfig };
            archiveViewer.ApplyState(videoViewerState);

            // The viewer is bound to its channel at ArchiveTimeUtils.DefaultChannelTime. The
            // actual frames arrive later through the receiver's callbacks.
            archiveViewer.GoToChannel(gridCellConfig.ChannelGuid, ArchiveTimeUtils.DefaultChannelTime);
            return archiveViewer;
        }

        /// <summary>
        /// Презентует <paramref name="viewer"/> в полноэкранном режиме с помощью
        /// контроллера <paramref name="fullScreenPresenter"/>.
        /// </summary>
        /// <param name="fullScreenPresenter">Контроллер полноэкранного режима.</param>
        /// <param name="viewer">Видеовьюер для презентации.</param>
        /// <param name="placeIndex">Номер видеовьюера.</param>
        protected override void PresentViewerInFullScreenMode(IFullScreenController fullScreenPresenter, VideoViewer viewer, int placeIndex)
        {
            // Remembered so that UpdateVideoViewersFrame can pick this cell's fragments after full
            // screen ends.
            this._fullScreenViewerPlaceIndex = placeIndex;

            // Скрытие панелей и плиссе с меткаии
            this._archiveManipulatorPresenter.Hide();
            // Both presenters must already be set; their views are hidden so the full-screen
            // container can host the same control panel and timeline instances.
            this._timelinePanelPresenter.Hide();

            // Управление таймлайном при полноэкранном просмотре
            this._timelinePanelVm.DeactivateTrackFilter();
            // The filter is cleared first and then set to this viewer's channel, so the timeline
            // shows only that camera while in full screen.
            this._timelinePanelVm.ActivateTrackFilter(viewer.ChannelId);

            // Презентация панелей в полноэкранном режиме
            this._lastFullScreenArchiveContainers = new FullScreenArchiveContainers();
            // One container holds the viewer, the control view and the timeline panel.
            this._lastFullScreenArchiveContainers.SetElements(viewer, this._archiveManipulatorView, this._timelinePanel);
            fullScreenPresenter.Present(this._lastFullScreenArchiveContainers, true, false, false);
        }

        /// <summary>
        /// Скрывает <paramref name="viewer"/> из полноэкранного режима с помощью контроллера <paramref name="fullScreenPresenter"/>.
        /// </summary>
        /// <param name="fullScreenPresenter">Контроллер полноэкранного режима.</param>
        /// <param name="viewer">Видеовьюер для презентации.</param>
        protected override void HideViewerFromFullScreenMode(
            IFullScreenController fullScreenPresenter,
            VideoViewer viewer)
        {
            // The base class restores the viewer first. The shared views are then taken from the
            // container and given back to their presenters.
            base.HideViewerFromFullScreenMode(fullScreenPresenter, viewer);
            this._lastFullScreenArchiveContainers.Dispose();
            this._lastFullScreenArchiveContainers = null;
            // The timeline shows all cameras again.
            this._timelinePanelVm.DeactivateTrackFilter();
            this._archiveManipulatorPresenter.Present(this._archiveManipulatorView);
            this._timelinePanelPresenter.Present(this._timelinePanel);
            // When playback is stopped, the cells are refreshed with a frame chosen from this
            // cell's fragments.
            this.UpdateVideoViewersFrame();
        }

        /// <summary>
        /// Space toggles playback, except when a text box or the archive left panel has keyboard
        /// focus.
        /// </summary>
        protected override void WindowOnPreviewKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            // Пробел не сработает, если фокус ввода установлен в одно из полей ввода
            // или в левую панель архива.
            if (keyEventArgs.Key != Key.Space)
            {
                return;
            }

            // Finds the hosting window to check focus. A null window skips both focus checks.
            var window = AncestorHelper.FindAncestor<Window>(this);
            var textBoxes = window?.FindChildrenOfType<TextBox>();
            var archiveLeftPanel = window?.FindChild<ArchiveLeftPanel>();
            if (textBoxes?.Any(t => t.IsKeyboardFocusWithin) == true
                || archiveLeftPanel?.IsKeyboardFocusWithin == true)
            {
                return;
            }

            // Either playing direction stops. Any other mode, including FindFrame, starts forward
            // playback.
            if (this._playerAction == Archiving.ArchiveAction.Forward
                || this._playerAction == Archiving.ArchiveAction.Backwards)
            {
                this.StopAction();
            }
            else
            {
                this.ForwardAction();
            }
        }

        private void UpdateVideoViewersFrame()
        {
            // Only a stopped grid gets a new frame; a playing grid already receives frames.
            if (!this._archiveManipulatorViewModel.IsVideoStopped)
            {
                return;
            }

            // Every mode except Backwards counts as forward, so a stopped grid looks for the next
            // archived time at or after the current one.
            var forwardDirection = this._playerAction != Archiving.ArchiveAction.Backwards;
            var frameTime = this.GetNearestArchiveTimeUtcAsync(
                this._fullScreenViewerPlaceIndex,
                forwardDirection);
            // The chosen time goes through a normal frame search, which also sets _finding until
            // the result arrives.
            this.FindFrameAction(Guid.NewGuid(), frameTime);
        }

        /// <summary>
        /// Отработчик события создания новой архивной метки
        /// </summary>
        /// <param name="sender">Отправитель, тип sender - <see cref="T:System.Object" /></param>
        /// <param name="e">Аргументы события, тип e - <see cref="ArchiveMarkCreatedEventArgs" /></param>
        private void OnArchiveMarkCreated(object sender, ArchiveMarkCreatedEventArgs e)
        {
            // Если не выбран фильтр с показом архивных меток, то не добавляем метку на слой
            if (!this._archiveManipulatorViewModel.FiltersVm.ActiveFilters.Contains(FilterAction.Bookmarks))
            {
                return;
            }

            // Создание полноценного архивного события.
            var eventInitiator = new SystemEventInitiator(Guid.Empty, SubSystemTypes.Archiving, false, false);
            // The mark is wrapped as a channel event of unknown category, so the timeline can draw
            // it like events it reads from the archive.
            var coreEvent = CoreEvent.CreateChannelEvent(
                e.CameraId,
                e.ArchiveMarkEvent,
                eventInitiator,
                EventCategories.Unknown);
            // Drawn at once, without waiting for the event controllers to re-read the archive.
            var timelineEventMarkToAdd = new TimelineEventMark(coreEvent, this._commonConfigReader);

            // Отрисовка вновь созданного архивного события на слой событий.
            this._timelinePanelVm.AddArchiveEvents(new List<TimelineEventMark> { timelineEventMarkToAdd });
        }

        private LoadingIndicatorController CreateLoadingIndicatorController()
        {
            // Waiting phases show the indicator after a delay, while cache loading shows it at
            // once. Both kinds of "finished" events hide it.
            LoadingIndicatorController controller = new LoadingIndicatorController(this);
            this._archiveGridReceiver.SubscribeWaitingStarted(controller.ShowAfterDelay);
            this._archiveGridReceiver.SubscribeWaitingFinished(controller.Hide);
            this._archiveGridReceiver.SubscribeCacheLoadingStarted(controller.Show);
            this._archiveGridReceiver.SubscribeCacheLoadingFinished(controller.Hide);
            return controller;
        }

        private void ReleaseLoadingIndicatorController()
        {
            if (this._loadingIndicatorController == null)
            {
                return;
            }

            // Unsubscribes the same method groups on the same controller instance that
            // CreateLoadingIndicatorController subscribed; delegates built that way compare equal,
            // so removal matches.
            this._archiveGridReceiver.UnsubscribeWaitingStarted(this._loadingIndicatorController.ShowAfterDelay);
            this._archiveGridReceiver.UnsubscribeWaitingFinished(this._loadingIndicatorController.Hide);
            this._archiveGridReceiver.UnsubscribeCacheLoadingStarted(this._loadingIndicatorController.Show);
            this._archiveGridReceiver.UnsubscribeCacheLoadingFinished(this._loadingIndicatorController.Hide);
            this._loadingIndicatorController.Dispose();
            // Set to null so that a second release returns at its null check.
            this._loadingIndicatorController = null;
        }

        private void SwitchLoadingIndication(bool enableLoadingIndication)
        {
            // The change runs on the UI thread. Turning the indicator on or off also unselects the
            // current viewer.
            Invoking.BeginInvokeIfRequired(() =>
            {
                this.IsLoadingEnabled = enableLoadingIndication;
                this.UnselectViewer();
            });
        }

        private void OnViewersExchanged(int firstPlaceIndex, int secondPlaceIndex)
        {
            // Track order must follow the swapped cells before the full reload re-registers them.
            this._timelinePanelVm.SwapTracks(firstPlaceIndex, secondPlaceIndex);
            this.FindFramesAndFragments();
        }

        /// <summary>
        /// Обработчик события изменения выбора времени на панели фрагментов.
        /// </summary>
        private void FragmentsPanelOnSelectedTimeLocalChanged(object sender, TimeSelectedEventArgs timeSelectedEventArgs)
        {
            // Each time picked on the timeline starts a fresh frame search with its own request
            // id.
            Telemetry.TrackEvent("ArchiveFindFrameByFrPanel");
            Guid requestId = Guid.NewGuid();
            this.FindFrameAction(requestId, timeSelectedEventArgs.NewSelectedUtcTime);
        }

        /// <summary>
        /// Обработчик запроса фрагментов для нового интервала.
        /// </summary>
        private void LoadArchiveFragments(object sender, ChangedIntervalEventArgs e)
        {
            // Stored fragments are cleared first. ReservePlaceAndSetFragmentsForAllSyncChannels
            // then updates the timeline only after every channel has new fragments, so old and new
            // lists are never mixed.
            this._archiveGridSyncManager.ClearFragmensForAllChannels();
            this._archiveGridReceiver.RequestFragments(e.NewTimeInterval.TimeFrom, e.NewTimeInterval.TimeTo);
        }

        /// <summary>
        /// Обработчик отсутствия кадров в ячейке.
        /// </summary>
        /// <param name="placeIndex">Номер ячейки в которой нет кадров.</param>
        private void FrameNoFramesDistribute(int placeIndex)
        {
            Invoking.BeginInvokeIfRequired(
                () =>
                    {
                        // The cell may have been removed since the receiver sent the notice.
                        ArchiveGridSyncChannel syncChannel = this._archiveGridSyncManager.FindSyncChannel(placeIndex);
                        if (syncChannel == null)
                        {
                            return;
                        }

                        // In full screen the "no data" frame is not shown; in the grid the wait
                        // indicator is stopped and a "no data" frame is shown.
                        if (!this.IsFullScreenMode)
                        {
                            syncChannel.ArcViewer.DisableWaitFrameAfterDelay();
                            syncChannel.ArcViewer.SetNoDataFrame();
                        }
                    });
        }

        /// <summary>
        /// Обработчик завершения поиска кадра по времени.
        /// </summary>
        /// <param name="findTime">Время, которое было найдено.</param>
        private void FindByTimeFinished(DateTime? findTime)
        {
            Invoking.BeginInvokeIfRequired(
                () =>
                    {
                        // Clears the wait cursor set by FindFrameAction and re-enables the play
                        // and stop actions.
                        this.Cursor = null;
                        this._finding = false;

                        if (findTime.HasValue)
                        {
                            // The found time can differ from the requested one. It becomes the
                            // play time, and every cell caption shows it.
                            this._playTime = findTime.Value;
                            foreach (ArchiveGridSyncChannel syncChannel in this._archiveGridSyncManager.SyncChannels)
                            {
                                syncChannel.ArcViewer.ShowingTimeInCaption = true;
                                syncChannel.ArcViewer.UpdateCaption();
                            }

                            this.RaiseArchiveTimeChanged();
                            this._timelinePanelVm.SelectionVm.SelectTime(this._playTime, false);
                        }
                        else
                        {
                            // No time found means no archive there, so the timeline fragments are
                            // cleared.
                            this._timelinePanelVm.ClearFragments();
                        }

                        // Device-archive cells start forward playback right after a search.
                        // _finding is already false at this point, so ForwardAction is not
                        // blocked.
                        bool useDeviceArchive = this.GetViewersInfo().Any(involved => involved.Mode == GridCellMode.DeviceArchive);

                        if (useDeviceArchive)
                        {
                            this.ForwardAction();
                        }
                    });
        }

        /// <summary>
        /// Распределяет кадры по ячейкам архива.
        /// </summary>
        /// <param name="placeIndex">Идентификатор видеовьювера.</param>
        /// <param name="channelId">Идентификатор канала, с которым связана камера.</param>
        /// <param name="frameWithReqIdEx">Кадр с идентификатором его запроса.</param>
        private void OnFrameDistribute(int placeIndex, Guid channelId, IFrameWithRequestId frameWithReqIdEx)
        {
            // The frame is cloned before it is queued to the UI thread. The queued callback owns
            // the clone and disposes it through the using block.
            var loadedFrame = frameWithReqIdEx?.Clone();
            if (loadedFrame == null)
            {
                return;
            }

            Invoking.BeginInvokeIfRequired(() =>
            {
                using (loadedFrame)
                {
                    // The cell may have been unregistered by a reload since the frame was sent.
                    var archiveGridSyncChannel = this._archiveGridSyncManager.FindSyncChannel(placeIndex);
                    if (archiveGridSyncChannel == null)
                    {
                        return;
                    }

                    archiveGridSyncChannel.ArcViewer.FrameDistribute(new EventArg<IFrameWithRequestId>(loadedFrame));

                    // Copied to a local, because the field can be replaced or cleared while this
                    // callback runs.
                    var framePartToVisualize = this._framePartToVisualize;
                    if (framePartToVisualize != null
                        && framePartToVisualize.ReqId == this._currentRequestId
                        && framePartToVisualize.PlaceIndex == archiveGridSyncChannel.PlaceIndex)
                    {
                        // Cleared before drawing, so the rectangle is drawn only once even when
                        // more frames for this cell arrive.
                        this._framePartToVisualize = null;
                        // The rectangle is drawn 500 ms later, back on the UI thread, so it
                        // appears after the frame has been shown.
                        Task.Run(
                            async () =>
                                {
                                    await Task.Delay(500);
                                    Invoking.InvokeIfRequired(
                                        () =>
                                            {
                                                // показываем примитивы только после прихода кадра
                                                archiveGridSyncChannel.ArcViewer.DrawRect(framePartToVisualize.Position);
                                            });
                                });
                    }

                    // Frames with no payload, and frames that arrive during a search, leave
                    // _playTime unchanged; FindByTimeFinished sets it instead.
                    if (((FrameWithRequestId)loadedFrame).frame == null || this._finding)
                    {
                        return;
                    }

                    // The cast assumes the receiver sends FrameWithRequestId instances.
                    this._playTime = ((FrameWithRequestId)loadedFrame).frame.FrameWrapper.TimeStamp;
                    // Throttles the rest of the work: with the 40 ms interval, PlayTimeChanged and
                    // the timeline selection update only when ShouldUpdate allows it.
                    if (!ArchiveTimeUtils.ShouldUpdate(DateTime.UtcNow, ref this._initialTimeUtc, TimelineUpdateIntervalMs))
                    {
                        return;
                    }

                    this.RaiseArchiveTimeChanged();
                    this._timelinePanelVm.SelectionVm.SelectTime(this._playTime, false);
                }
            });
        }

        /// <summary>
        /// Распределяет фрагменты по ячейкам архива.
        /// </summary>
        private void FragmentsDistribute(int placeIndex, Guid channelId, DateTime startTime, DateTime endTime, List<VideoFragment> fragments)
        {
            Invoking.BeginInvokeIfRequired(() =>
                {
                    try
                    {
                        // The cell may have been removed before this queued call runs.
                        ArchiveGridSyncChannel archiveGridSyncChannel = this._archiveGridSyncManager.FindSyncChannel(placeIndex);
                        if (archiveGridSyncChannel == null)
                        {
                            return;
                        }

                        // A null list is shown as an error dialog and then handled as an empty
                        // one, so the channel still gets its timeline track.
                        if (fragments == null)
                        {
                            "Error requesting fragments from server.".ShowDialogError();
                            fragments = new List<VideoFragment>();
                        }

                        IChannelDescription channelDescription = this.GridConfigsProvider.TryGetChannelDescription(channelId);
                        var convertedFragments = new List<RecordFragment>();
                        // Null entries are skipped. Each remaining fragment becomes a
                        // RecordFragment built from its begin and end timestamps and its type.
                        foreach (VideoFragment fragment in fragments)
                        {
                            if (fragment != null)
                            {
                                convertedFragments.Add(new RecordFragment(fragment.begLink.timestmp, fragment.endLink.timestmp, fragment.FragmentType));
                            }
                        }

                        archiveGridSyncChannel.ArchiveGridChannelWithFragments = new ArchiveGridChannelWithFragments(
                            placeIndex,
                            channelId,
                            channelDescription.Name,
                            convertedFragments);
                        // Passing false means the timeline is updated only once every registered
                        // channel has stored fragments.
                        this.ReservePlaceAndSetFragmentsForAllSyncChannels(startTime, endTime, false);
                    }
                    catch (Exception ex)
                    {
                        ex.ShowDialogError("");
                    }
                });
        }

        private void ReservePlaceAndSetFragmentsForAllSyncChannels(DateTime startTimeUtc, DateTime endTimeUtc, bool shouldReservePlaceForAllChannels)
        {
            // True when every channel has stored fragments; All is true for an empty set, so with
            // no channels the timeline gets an empty list. For example, with three channels of
            // which two have fragments this is false, and only the reserve flag still pushes the
            // two lists plus one empty placeholder.
            var canRefreshForAllChannels = this._archiveGridSyncManager.SyncChannels.All(syncChannel => syncChannel.ArchiveGridChannelWithFragments != null);
            var archiveGridChannelsWithFragments = new List<ArchiveGridChannelWithFragments>();
            foreach (ArchiveGridSyncChannel syncChannel in this._archiveGridSyncManager.SyncChannels)
            {
                if (syncChannel.ArchiveGridChannelWithFragments == null)
                {
                    // Channels without stored fragments get an empty entry, so their track is
                    // still reserved on the timeline.
                    Guid channelId = syncChannel.ArcViewer.ChannelId;

                    IChannelDescription channelDescription = this.GridConfigsProvider.TryGetChannelDescription(channelId);
                    // A channel without a description is reported in an error dialog and left out
                    // of the list.
                    if (channelDescription == null)
                    {
                        "Unforeseen error in the processing of archival fragmen.".ShowDialogError();
                        continue;
                    }

                    ArchiveGridChannelWithFragments channelWithFragments = new ArchiveGridChannelWithFragments(syncChannel.PlaceIndex, channelId, channelDescription.Name, new List<RecordFragment>());
                    archiveGridChannelsWithFragments.Add(channelWithFragments);
                }
                else
                {
                    archiveGridChannelsWithFragments.Add(syncChannel.ArchiveGridChannelWithFragments);
                }
            }

            if (canRefreshForAllChannels || shouldReservePlaceForAllChannels)
            {
                // The receiver works in UTC, while the adapter is given local times.
                this._timelineReceivingFragmentsAdapter.SetFragments(archiveGridChannelsWithFragments, startTimeUtc.ToLocalTime(), endTimeUtc.ToLocalTime());
            }
        }

        /// <summary>
        /// Находит новые фреймы и фрагменты.
        /// </summary>
        /// <param name="startTime">Время начала поиска.</param>
        /// <param name="reqId">Идентификатор запроса.</param>
        private void UpdateFramesAndFragments(DateTime? startTime, Guid? reqId = null)
        {
            // Перечитывание кадров и фрагментов, выбор камер.
            this.ReinitFramesAndFragmentsReceivers();
            // A null start falls back to now plus the configured start offset, as in the
            // constructor.
            this._playTime = startTime ?? DateTime.UtcNow.AddSeconds(this.GridConfigsProvider.ArchiveStartPlayOffsetSecs);

            // Every track is reserved at once, with empty lists where needed, so the timeline
            // shows all cells before the fragment replies arrive.
            this.ReservePlaceAndSetFragmentsForAllSyncChannels(
                this._timelinePanelVm.StartUtcTime,
                this._timelinePanelVm.EndUtcTime,
                true);

            // The frame search comes after re-registration, so the receiver already knows every
            // cell. A passed request id is kept, so an interactive search rectangle can match it.
            this.FindFrameAction(reqId ?? Guid.NewGuid(), this._playTime);
            // Fragments are requested for the timeline's current visible interval.
            this._archiveGridReceiver.RequestFragments(this._timelinePanelVm.StartUtcTime, this._timelinePanelVm.EndUtcTime);
            this.RaiseArchiveTimeChanged();
        }

        /// <summary>
        /// Обрабатывает кнопку вперед
        /// </summary>
        private void ForwardButtonClick()
        {
            // The telemetry event carries the number of registered channels.
            Telemetry.TrackEvent("PlayArchive", this._archiveGridSyncManager.SyncChannels.Count.ToString());
            this.ForwardAction();
        }

        /// <summary>
        /// Обрабатывает кнопку назад
        /// </summary>
        private void BackwardButtonClick()
        {
            Telemetry.TrackEvent("PlayBackwardArchive", this._archiveGridSyncManager.SyncChannels.Count.ToString());
            this.BackwardAction();
        }

        /// <summary>
        /// Обрабатывает кнопку стоп
        /// </summary>
        private void StopButtonClick()
        {
            Telemetry.TrackEvent("StopArchive");
            this.StopAction();
        }

        /// <summary>
        /// Производит поиск кадра в предустановленное время, если одно из полей изменилось по клику на время, выбора
        /// диапазона
        /// </summary>
        private void FindFrameAction(Guid reqId, DateTime findTime)
        {
            // With no registered channels there is nothing to search; only the cursor is reset.
            if (!this._archiveGridSyncManager.SyncChannels.Any())
            {
                this.Cursor = null;
                return;
            }

            foreach (ArchiveGridSyncChannel syncChannel in this._archiveGridSyncManager.SyncChannels)
            {
                if (syncChannel == null || syncChannel.ArcViewer == null)
                {
                    continue;
                }

                // Each viewer is cleared and shows a delayed wait indicator, and its sound and
                // visualizers are rebuilt before the new frame arrives.
                syncChannel.ArcViewer.ResetViewer();
                syncChannel.ArcViewer.EnableWaitFrameAfterDelay();
                syncChannel.ArcViewer.ReInitializeSound();
                syncChannel.ArcViewer.ReCreateVisualizers();
            }

            // Blocks play and stop until FindByTimeFinished clears the flag.
            this._finding = true;
            this._currentRequestId = reqId;
            // Leaving the Forward or Backwards mode means a following play request is not dropped
            // by the same-mode check.
            this._playerAction = Archiving.ArchiveAction.FindFrame;
            this._archiveGridReceiver.FindByTime(findTime);
            this.Cursor = Cursors.Wait;
        }

        /// <summary>
        /// Производит поиск следующего кадра в предустановленное время, если одно из полей изменилось по клику на время,
        /// выбора диапазона
        /// </summary>
        private void FindNextFrameAction(Guid requestId)
        {
            // Unlike FindFrameAction, this step sets neither _finding nor the wait cursor and does
            // not rebuild sound.
            if (!this._archiveGridSyncManager.SyncChannels.Any())
            {
                return;
            }

            foreach (ArchiveGridSyncChannel syncChannel in this._archiveGridSyncManager.SyncChannels)
            {
                if (syncChannel == null || syncChannel.ArcViewer == null)
                {
                    continue;
                }

                // The caption shows the frame time again, since single frames are being stepped.
                syncChannel.ArcViewer.ShowingTimeInCaption = true;
                syncChannel.ArcViewer.ResetViewer();
                syncChannel.ArcViewer.EnableWaitFrameAfterDelay();
                syncChannel.ArcViewer.ReCreateVisualizers();
            }

            this._currentRequestId = requestId;
            this._playerAction = Archiving.ArchiveAction.FindFrame;
            // The receiver picks the next frame from its current position; no time is passed.
            this._archiveGridReceiver.FindNextFrame();
        }

        /// <summary>
        /// Производит основную логику действия "вперед"
        /// </summary>
        private void ForwardAction()
        {
            // Nothing starts when no channels are registered or a search is running.
            if (!this._archiveGridSyncManager.SyncChannels.Any() || this._finding)
            {
                return;
            }

            // Overlays are cleared even when playback already runs forward.
            this.ClearAllAdditionalLayersInViewers();
            // When already playing forward, the receiver is not restarted.
            if (this._playerAction != Archiving.ArchiveAction.Forward)
            {
                foreach (ArchiveGridSyncChannel syncChannel in this._archiveGridSyncManager.SyncChannels)
                {
                    if (syncChannel == null || syncChannel.ArcViewer == null)
                    {
                        continue;
                    }

                    syncChannel.ArcViewer.ResetViewer();
                    syncChannel.ArcViewer.ReInitializeSound();
                }

                // The new id makes any pending interactive-search rectangle stale.
                this._currentRequestId = Guid.NewGuid();
                this._playerAction = Archiving.ArchiveAction.Forward;
                foreach (ArchiveGridSyncChannel syncChannel in this._archiveGridSyncManager.SyncChannels)
                {
                    // Captions hide the frame time while video plays; StopAction shows it again.
                    syncChannel.ArcViewer.ShowingTimeInCaption = false;
                    syncChannel.ArcViewer.IsVideoPlaying = true;
                }

                // The receiver starts forward playback at the current speed.
                this._archiveGridReceiver.Play(true, this._playSpeed);
                this._archiveManipulatorViewModel.UpdateEventStepAvailability(null, null);
            }
        }

        /// <summary>
        /// Производит основную логику действия "остановить"
        /// </summary>
        private void StopAction()
        {
            // Stop is ignored during a search; the search result ends that state instead.
            if (!this._archiveGridSyncManager.SyncChannels.Any() || this._finding)
            {
                return;
            }

            if (this._playerAction != Archiving.ArchiveAction.Stop)
            {
                // Stops the receiver before any cell state is changed.
                this._archiveGridReceiver.Stop();

                // После воспроизведения назад запрашивается кадр на текущее время.
                if (this._playerAction == Archiving.ArchiveAction.Backwards)
                {
                    // After backward playback the cells are refilled by a frame search at the
                    // current play time. That sets _finding and the FindFrame mode, and the next
                    // line replaces the mode with Stop.
                    var reqId = Guid.NewGuid();
                    this.FindFrameAction(reqId, this._playTime);
                }

                this._playerAction = Archiving.ArchiveAction.Stop;

                // Every cell leaves playing state and shows the frame time again in its caption.
                foreach (ArchiveGridSyncChannel syncChannel in this._archiveGridSyncManager.SyncChannels)
                {
                    syncChannel.ArcViewer.IsVideoPlaying = false;
                    syncChannel.ArcViewer.ShowingTimeInCaption = true;
                    syncChannel.ArcViewer.UpdateCaption();
                }

                this._archiveManipulatorViewModel.UpdateEventStepAvailability(null, null);
            }
        }

        /// <summary>
        /// Производит основную логику действия "назад"
        /// </summary>
        private void BackwardAction()
        {
            // Mirrors ForwardAction, but the receiver plays backwards.
            if (!this._archiveGridSyncManager.SyncChannels.Any() || this._finding)
            {
                return;
            }

            this.ClearAllAdditionalLayersInViewers();
            if (this._playerAction != Archiving.ArchiveAction.Backwards)
            {
                foreach (ArchiveGridSyncChannel syncChannel in this._archiveGridSyncManager.SyncChannels)
                {
                    if (syncChannel == null || syncChannel.ArcViewer == null)
                    {
                        continue;
                    }

                    syncChannel.ArcViewer.ResetViewer();
                    syncChannel.ArcViewer.ReInitializeSound();
                }

                this._currentRequestId = Guid.NewGuid();
                // Set before the playing flags and the Play call, just as in ForwardAction.
                this._playerAction = Archiving.ArchiveAction.Backwards;
                foreach (ArchiveGridSyncChannel syncChannel in this._archiveGridSyncManager.SyncChannels)
                {
                    syncChannel.ArcViewer.IsVideoPlaying = true;
                    syncChannel.ArcViewer.ShowingTimeInCaption = false;
                }

                // False selects the backward direction in the receiver.
                this._archiveGridReceiver.Play(false, this._playSpeed);
                this._archiveManipulatorViewModel.UpdateEventStepAvailability(null, null);
            }
        }

        /// <summary>
        /// Обрабатывает слайдер, выбирающий скорость воспроизведения
        /// </summary>
        private void ArchiveManipulatorOnSpeedSliderLostMouseCapture(double newSpeed)
        {
            // Differences below 0.000001 count as no change. For example, a slider value of
            // 1.0000001 against a speed of 1 is ignored.
            if (Math.Abs(newSpeed - this._playSpeed) < 0.000001)
            {
                return;
            }

            Telemetry.TrackEvent("ArchiveChangeArchiveSpeed");
            this._playSpeed = newSpeed;
            // The new speed goes to the receiver and to each viewer. Playback is not restarted,
            // and _lastSpeed is not touched.
            this._archiveGridReceiver.SetSpeed(this._playSpeed);
            foreach (ArchiveGridSyncChannel syncChannel in this._archiveGridSyncManager.SyncChannels)
            {
                syncChannel.ArcViewer.SetSpeed(this._playSpeed);
            }
        }

        /// <summary>
        /// Производит поиск кадра, если нажал энтер в календаре
        /// </summary>
        private void ArchiveManipulatorOnReturnOrEnterKeyDown()
        {
            Telemetry.TrackEvent("ArchiveFindFrameByCalendar");
            Guid requestId = Guid.NewGuid();
            // Searches at the calendar's UTC value, which the calendar keeps in step with the
            // timeline selection.
            this.FindFrameAction(requestId, this._calendarVm.DateTimeUtcPickerValue);
        }

        /// <summary>
        /// Сворачивает-разворачивает панель фрагментов
        /// </summary>
        private void ChangeFragmentsPanelHiding()
        {
            // Any state other than Collapsed, including Hidden, becomes Collapsed; Collapsed
            // becomes Visible.
            this._timelinePanel.Visibility = this._timelinePanel.Visibility == Visibility.Collapsed
                                                 ? Visibility.Visible
                                                 : Visibility.Collapsed;
            Telemetry.TrackEvent("ArchiveChangeFragmentsPanelHiding");
        }

        private async Task<Tuple<MotionObjectPattern, Guid>> GetInterseptPatternFromUser(PossibleClasses objectType, VideoViewer viewer)
        {
            // These defaults remain when there is no viewer, and the null bitmap then ends the
            // method.
            Guid chid = Guid.Empty;
            DateTime time = DateTime.MinValue;
            BitmapSource bitmapSource = null;
            if (viewer != null)
            {
                chid = viewer.ChannelId;
                // No pattern is taken from a camera whose archive is forbidden.
                if (this.GridConfigsProvider.IsArchiveForbidden(chid))
                {
                    return null;
                }

                // A snapshot of the channels is taken, so the loop does not run over the live
                // collection while it awaits screenshots.
                List<ArchiveGridSyncChannel> synchs = this._archiveGridSyncManager.SyncChannels.ToList();
                foreach (ArchiveGridSyncChannel syncChannel in synchs)
                {
                    // Each cell showing this camera is captured in turn; the last one found
                    // supplies the bitmap and the frame time.
                    if (syncChannel.ArcViewer.ChannelId == chid)
                    {
                        ScreenshotSource screenshotSource = await syncChannel.ArcViewer.GetScreenshotSourceAsync();
                        bitmapSource = screenshotSource.BitmapSource;
                        time = screenshotSource.FrameTime;
                    }
                }
            }

            if (bitmapSource == null)
            {
                return null;
            }

            MotionObjectPatternHelper dragHelper = new MotionObjectPatternHelper(this._videoFrameExtractor, this, this._pluginClientToolSet);
            // The screenshot is prepared as a pattern with Rect.Empty as the area. A null result
            // ends the search with no pattern.
            bitmapSource = dragHelper.PreparePattern(bitmapSource, Rect.Empty);
            if (bitmapSource == null)
            {
                return null;
            }

            dragHelper.SetInterceptPatternFromBitmapSource(bitmapSource, objectType);

            // A missing channel description also ends the search, after the pattern has already
            // been prepared.
            IChannelDescription channelDescription = this.GridConfigsProvider.TryGetChannelDescription(chid);
            if (channelDescription == null)
            {
                return null;
            }

            Telemetry.TrackEvent("UnifiedSearchStartHumanSearch");
            string cameraName = channelDescription.Name;

            dragHelper.OutInterceptPattern.PatternSource = PatternSource.Other;
            // The pattern text holds the archive label, the camera name and the frame time in
            // local time, with milliseconds.
            dragHelper.OutInterceptPattern.AdditionalInfo = string.Format("{0} {1}, {2:dd.MM.yyyy HH:mm:ss.fff}", ArchiveSearchManyWindow.Archive, cameraName, time.ToLocalTime());
            // The camera id is returned with the pattern so that StartHumanSearch can limit the
            // search to that camera.
            return new Tuple<MotionObjectPattern, Guid>(dragHelper.OutInterceptPattern, chid);
        }

        /// <summary>
        /// Проверяет используются ли в данный момент более одной ячейки сетки.
        /// </summary>
        /// <returns> True, если используется более одной ячейки.</returns>
        private bool ContainsMoreThanOneViewer()
        {
            // Counted from the config provider's viewer info, not from the live viewers.
            // CreateViewer passes this method to every viewer.
            return this.GridConfigsProvider.GetViewersInfo().Count > 1;
        }

        public void ClearVisualizers()
        {
            // Removes the drawn rectangles and overlays from every viewer in the grid.
            foreach (var viewer in this.ViewersGrid.GetViewers())
            {
                viewer.ClearRects();
                viewer.SetAdditionalLayer(null);
            }
        }

        public void SetAdditionalLayerForViewer(FrameworkElement additionalLayerContent, int placeIndex)
        {
            // Throws a GardalorException when no viewer sits at that place index.
            VideoViewer viewer = this.ViewersGrid.FindVideoViewer(placeIndex) ??
                                 throw new GardalorException("The viewer in this position is not found: {9577832A-7D38-4977-B394-A83783BF4ED2}");
            viewer.SetAdditionalLayer(additionalLayerContent);
        }

        private void RaiseArchiveTimeChanged()
        {
            this.PlayTimeChanged?.Invoke();
        }

        private DateTime GetNearestArchiveTimeUtcAsync(int placeIndex, bool forwardDirection)
        {
            // The place index must be registered in the sync manager; syncChannel is not checked
            // for null.
            ArchiveGridSyncChannel syncChannel = this._archiveGridSyncManager.FindSyncChannel(placeIndex);
            if (syncChannel.ArchiveGridChannelWithFragments == null)
            {
                // Without a stored fragment list the current play time is returned.
                return this.PlayTimeUtc;
            }

            List<RecordFragment> fragments = syncChannel.ArchiveGridChannelWithFragments.Fragments;

            var currentTimeUtc = this.PlayTimeUtc;
            var minTotalDays = double.PositiveInfinity;
            // The fallback is the end of the last fragment, or the current play time when the list
            // is empty. It is used when every fragment is filtered out.
            DateTime foundArchiveTimeUtc = fragments.Any() ? fragments.Last().ToTimeUtc : this.PlayTimeUtc;
            foreach (RecordFragment fragment in fragments)
            {
                DateTime fromTimeUtc = fragment.FromTimeUtc;
                DateTime toTimeUtc = fragment.ToTimeUtc;

                // Fragments with reversed bounds are swapped, so the comparisons below hold.
                if (fromTimeUtc > toTimeUtc)
                {
                    var temp = fromTimeUtc;
                    fromTimeUtc = toTimeUtc;
                    toTimeUtc = temp;
                }

                // В случае воспроизведения вперед фрагменты с toTimeUtc меньше текущего времени не учитываются.
                if (forwardDirection && toTimeUtc < this.PlayTimeUtc)
                {
                    continue;
                }

                // В случае воспроизведения назад фрагменты с fromTimeUtc больше текущего времени не учитываются.
                if (!forwardDirection && fromTimeUtc > this.PlayTimeUtc)
                {
                    continue;
                }

                DateTime onFragmentTime;
                // The candidate is the nearest point of the fragment: its end if it lies before
                // the play time, its start if it lies after, or the play time itself when the
                // fragment covers it.
                if (toTimeUtc < currentTimeUtc)
                {
                    onFragmentTime = toTimeUtc;
                }
                else if (fromTimeUtc > currentTimeUtc)
                {
                    onFragmentTime = fromTimeUtc;
                }
                else
                {
                    onFragmentTime = this.PlayTimeUtc;
                }

                // Keeps the closest candidate. For example, at a play time of 12:00 going forward,
                // a fragment of 10:00 to 11:00 is skipped and one of 12:30 to 13:00 gives 12:30,
                // 30 minutes away, which is returned unless another fragment is closer.
                var totalDays = Math.Abs((onFragmentTime - this.PlayTimeUtc).TotalDays);
                if (minTotalDays > totalDays)
                {
                    minTotalDays = totalDays;
                    foundArchiveTimeUtc = onFragmentTime;
                }
            }

            return foundArchiveTimeUtc;
        }

        public void StartCrossCameraTracking(
            Guid channelId,
            DateTime? frameTime,
            int placeToInsert,
            HelpConstructor helpConstructor,
            CrossCameraTrackingInGridController crossCameraTrackingInGridController)
        {
            // Without a frame time the search starts at the current play time.
            var startTime = frameTime ?? this.PlayTimeUtc;
            var cameraTrackingViewModel = new CrossCameraTrackingCanvasViewModel(crossCameraTrackingInGridController, this);

            var crossCameraView = new CrossCameraTrackingCanvasView(cameraTrackingViewModel, helpConstructor)
                                      {
                                          DataContext = cameraTrackingViewModel
                                      };

            // The tracking view is placed on the target cell first, then frames and fragments are
            // reloaded at the start time, and then the search starts.
            this.SetAdditionalLayerForViewer(crossCameraView, placeToInsert);
            this.FindFramesAndFragments(startTime);
            cameraTrackingViewModel.StartSearch(placeToInsert, channelId, startTime);
        }

        private void HighlightTrackInTimeline(int placeIndex)
        {
            // Assumes a viewer exists at the given index, because its channel id is read without a
            // check.
            var videoViewer = this.ViewersGrid.FindVideoViewer(placeIndex);
            this._timelinePanelVm.HighlightTrack(videoViewer.ChannelId);
        }

        private void CheckCamerasInTimeline()
        {
            var camerasInGrid = this._archiveGridSyncManager.GetSelectedChannels();

            // Duplicates are removed first. For example, two cells showing the same camera count
            // as one camera, so the flag is true.
            this._archiveManipulatorViewModel.IsSingleCameraInTimeline =
                camerasInGrid.Distinct().ToList().Count == 1;
        }
    }
}
