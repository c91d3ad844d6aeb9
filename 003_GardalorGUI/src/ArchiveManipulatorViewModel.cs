/*
 * Drives an archive playback panel: commands from the view raise plain events (stop, save, print,
 * hide, forward, backward) for an outer controller, while speed, step and filter state is kept
 * here and pushed to the timeline. Two speed sources exist side by side: the slider maps an
 * integer index through SpeedSelector, and the Speeds collection holds the values that repeated
 * forward or backward presses cycle through. Speed and play state decide whether filters are
 * allowed, and the step type, speed and grid setup decide which step buttons are enabled. Filter
 * changes go to every registered timeline controller. InitializeFilters must run before analytics
 * filtering, because Filter reads AnalyticFiltersVm.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Gardalor.Config;
using Gardalor.GUI.Timeline;
using GUISDK.Helpers;
using Localization;

namespace Gardalor.GUI
{
    internal class ArchiveManipulatorViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Highest playback speed at which filters stay enabled while the archive is playing; see
        /// UpdateFiltersAvailability.
        /// </summary>
        private const int MaxAvailableSpeedByFilters = 2;

        private readonly SpeedSelector _speedSelector;
        /// <summary>
        /// Set only by InitializeFilters, and read by GetEnabledAnalytics.
        /// </summary>
        private IChannelsConfigReader _channelsConfigReader;
        private readonly IGridConfigsProvider _gridConfigsProvider;
        private readonly ArchiveStepsVm _archiveStepsVm;
        /// <summary>
        /// True after a forward or backward command and false after stop. It is not a bound
        /// property and is only read by UpdateFiltersAvailability.
        /// </summary>
        private bool _isArchivePlaying;
        /// <summary>
        /// Starts empty, so AreFilterEnabled and Filter reach no controller until
        /// SetTimelineRecieivingControllers supplies some.
        /// </summary>
        private List<ITimelineReceivingElementsController> _timelineReceivingControllers;
        /// <summary>
        /// Values for the Speeds collection that GetNextSpeed cycles through. These are separate
        /// from the list inside _speedSelector that the slider uses.
        /// </summary>
        private List<double> _speedValues = new List<double>{0.5, 1, 2, 5, 10, 20, 40, 60, 120};

        public ArchiveManipulatorViewModel(TimelineSelectionVm timelineSelection, IGridConfigsProvider gridConfigsProvider, bool isUsedInViewer)
        {
            UsesInViewer = isUsedInViewer;
            _gridConfigsProvider = gridConfigsProvider;
            TimelineSelection = timelineSelection;
            IsToggleButtonSliderEnable = true;

            // Must exist before SpeedSliderValue is assigned below, because that setter looks up
            // the speed text through _speedSelector.
            _speedSelector = new SpeedSelector(null);

            SpeedText = "1x";
            SpeedSliderToolTip = Strings.GUI.ArchiveManipulator.PlaySpeed;
            ContentPopupPlacementMode = PlacementMode.Top;
            // Slider index 3 is turned into tooltip and speed text by the setter;
            // UpdateSpeedSliderBorders below then replaces the maximum with the selector's count
            // minus one.
            SpeedSliderValue = 3;
            SpeedSliderMaximum = 9;
            SpeedSliderChangingEndCommand = new RelayCommand(OnSpeedSliderChangingEndCommand);

            SaveCommand = new RelayCommand(RaiseSave);
            PrintCommand = new RelayCommand(RaisePrint);
            BackwardCommand = new RelayCommand(RaiseBackward);
            ForwardCommand = new RelayCommand(RaiseForward);
            StopCommand = new RelayCommand(o =>
            {
                RaiseStoped();
            });
            BackwardStepCommand = new RelayCommand(RaiseBackwardStep);
            ForwardStepCommand = new RelayCommand(RaiseForwardStep);
            FilterCommand = new RelayCommand(FilterApply);

            UpdateSpeedSliderBorders(_speedSelector.GetSpeeds());

            HidePanelCommand = new RelayCommand(HidePanel);
            ExportStartTimeSetCommand = new RelayCommand(OnSetExportStartTime);
            ExportEndTimeSetCommand = new RelayCommand(OnSetExportEndTime);
            AnalyticsModulesShowCommand = new RelayCommand(ShowAnalyticsModules);

            // FiltersVm must exist before SelectedSpeed and SelectedStepType are set below. Both
            // setters call UpdateEventStepAvailability, which reads FiltersVm.AreEventsActive.
            FiltersVm = new FiltersVm();
            _archiveStepsVm = new ArchiveStepsVm(timelineSelection);
            _timelineReceivingControllers = new List<ITimelineReceivingElementsController>();

            Speeds = new ObservableCollection<double>();
            foreach (var speed in _speedValues)
            {
                Speeds.Add(speed);
            }

            // Picks the 1x entry from the list, so playback starts at normal speed. The setter
            // also recomputes filter and step availability and raises SpeedSliderChangingEnded.
            SelectedSpeed = Speeds.FirstOrDefault(speed => speed.Equals(1));
            IsVideoStopped = true;
            NeedShowFilters = true;
            IsBackwardStepEnabled = true;
            IsForwardStepEnabled = true;
            SelectedStepType = StepType.TenSeconds;
        }

        #region Commands

        public ICommand HidePanelCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand PrintCommand { get; }
        public ICommand BackwardCommand { get; }
        public ICommand ForwardStepCommand { get; }
        public ICommand BackwardStepCommand { get; }
        public ICommand ForwardCommand { get; }
        public ICommand StopCommand { get; }
        public ICommand SpeedSliderChangingEndCommand { get; }
        public ICommand ExportStartTimeSetCommand { get; }
        public ICommand ExportEndTimeSetCommand { get; }
        public ICommand AnalyticsModulesShowCommand { get; }
        public ICommand FilterCommand { get; }

        #endregion

        #region Properties

        public event Action HideExecuted;
        public event Action StopExecuted;
        public event Action SaveExecuted;
        public event Action PrintExecuted;
        public event Action BackwardExecuted;
        public event Action ForwardExecuted;
        public event Action<double> SpeedSliderChangingEnded;
        public event Action AllCamerasEventsSelected;

        public TimelineSelectionVm TimelineSelection { get; }

        public bool IsSingleCameraInTimeline
        {
            get { return NotifyPropertyGet(() => IsSingleCameraInTimeline); }
            set { NotifyPropertySet(() => IsSingleCameraInTimeline, value); }
        }

        public bool IsExportIntervalSelectionControlDisplay
        {
            get { return NotifyPropertyGet(() => IsExportIntervalSelectionControlDisplay); }
            set { NotifyPropertySet(() => IsExportIntervalSelectionControlDisplay, value); }
        }

        public bool IsSpeedSliderEnable
        {
            get { return NotifyPropertyGet(() => IsSpeedSliderEnable); }
            set { NotifyPropertySet(() => IsSpeedSliderEnable, value); }
        }

        public bool IsSaveButtonEnable
        {
            get { return NotifyPropertyGet(() => IsSaveButtonEnable); }
            set { NotifyPropertySet(() => IsSaveButtonEnable, value); }
        }

        public bool IsBackButtonEnable
        {
            get { return NotifyPropertyGet(() => IsBackButtonEnable); }
            set { NotifyPropertySet(() => IsBackButtonEnable, value); }
        }

        public bool IsAnalyticFilterEnabled
        {
            get { return NotifyPropertyGet(() => IsAnalyticFilterEnabled); }
            set { NotifyPropertySet(() => IsAnalyticFilterEnabled, value); }
        }

        public bool IsPrintButtonEnable
        {
            get { return NotifyPropertyGet(() => IsPrintButtonEnable); }
            set { NotifyPropertySet(() => IsPrintButtonEnable, value); }
        }

        public bool IsHideFragmentsButtonEnable
        {
            get { return NotifyPropertyGet(() => IsHideFragmentsButtonEnable); }
            set { NotifyPropertySet(() => IsHideFragmentsButtonEnable, value); }
        }

        public bool IsToggleButtonSliderEnable
        {
            get { return NotifyPropertyGet(() => IsToggleButtonSliderEnable); }
            set { NotifyPropertySet(() => IsToggleButtonSliderEnable, value); }
        }

        public bool IsToggleButtonSliderChecked
        {
            get { return NotifyPropertyGet(() => IsToggleButtonSliderChecked); }
            set { NotifyPropertySet(() => IsToggleButtonSliderChecked, value); }
        }

        public bool IsControlButtonsInCenter
        {
            get { return NotifyPropertyGet(() => IsControlButtonsInCenter); }
            set { NotifyPropertySet(() => IsControlButtonsInCenter, value); }
        }

        public bool IsBackwardStepEnabled
        {
            get { return NotifyPropertyGet(() => IsBackwardStepEnabled); }
            set { NotifyPropertySet(() => IsBackwardStepEnabled, value); }
        }

        public bool IsForwardStepEnabled
        {
            get { return NotifyPropertyGet(() => IsForwardStepEnabled); }
            set { NotifyPropertySet(() => IsForwardStepEnabled, value); }
        }

        public bool UsesInViewer
        {
            get { return NotifyPropertyGet(() => UsesInViewer); }
            set { NotifyPropertySet(() => UsesInViewer, value); }
        }

        public bool NeedShowFilters
        {
            get { return NotifyPropertyGet(() => NeedShowFilters); }
            set { NotifyPropertySet(() => NeedShowFilters, value); }
        }

        public string SpeedText
        {
            get { return NotifyPropertyGet(() => SpeedText); }
            private set { NotifyPropertySet(() => SpeedText, value); }
        }

        public string SpeedTextToolTip
        {
            get { return NotifyPropertyGet(() => SpeedTextToolTip); }
            private set { NotifyPropertySet(() => SpeedTextToolTip, value); }
        }

        public string SpeedSliderToolTip
        {
            get { return NotifyPropertyGet(() => SpeedSliderToolTip); }
            private set { NotifyPropertySet(() => SpeedSliderToolTip, value); }
        }

        public PlacementMode ContentPopupPlacementMode
        {
            get { return NotifyPropertyGet(() => ContentPopupPlacementMode); }
            private set { NotifyPropertySet(() => ContentPopupPlacementMode, value); }
        }

        public double SpeedSliderMinimum
        {
            get { return NotifyPropertyGet(() => SpeedSliderMinimum); }
            set { NotifyPropertySet(() => SpeedSliderMinimum, value); }
        }

        /// <summary>
        /// Slider position as an index into the SpeedSelector list, not a speed. The setter
        /// truncates to int, for example 3.7 becomes index 3, and rewrites the speed text and both
        /// tooltips from the speed at that index.
        /// </summary>
        public double SpeedSliderValue
        {
            get { return NotifyPropertyGet(() => SpeedSliderValue); }
            set
            {
                NotifyPropertySet(() => SpeedSliderValue, value);
                var currentSpeedIndex = (int)value;
                var speed = _speedSelector.GetSpeedByIndex(currentSpeedIndex);
                var toolTip = $"{Strings.GUI.ArchiveManipulator.PlaySpeed} {speed}X";
                SpeedSliderToolTip = toolTip;
                SpeedText = $"{speed}x";
                SpeedTextToolTip = toolTip;
            }
        }

        public double SpeedSliderMaximum
        {
            get { return NotifyPropertyGet(() => SpeedSliderMaximum); }
            private set { NotifyPropertySet(() => SpeedSliderMaximum, value); }
        }

        /// <summary>
        /// Playback speed chosen from Speeds. Assigning an equal value returns early, so nothing is
        /// recomputed and no event fires. Otherwise filter and step availability are updated before
        /// listeners get SpeedSliderChangingEnded, so they see the new enabled states.
        /// </summary>
        public double SelectedSpeed
        {
            get { return NotifyPropertyGet(() => SelectedSpeed); }
            set
            {
                if (SelectedSpeed == value)
                {
                    return;
                }
                NotifyPropertySet(() => SelectedSpeed, value);
                UpdateFiltersAvailability();
                UpdateEventStepAvailability(this, null);
                SpeedSliderChangingEnded?.Invoke(value);
            }
        }
        
        /// <summary>
        /// When the value really changes, it is forwarded to every timeline controller. An equal
        /// value is ignored and not forwarded again.
        /// </summary>
        public bool AreFilterEnabled
        {
            get { return NotifyPropertyGet(() => AreFilterEnabled); }
            set
            {
                if (AreFilterEnabled == value)
                {
                    return;
                }
                NotifyPropertySet(() => AreFilterEnabled, value);
                foreach (var controller in _timelineReceivingControllers)
                {
                    controller.UpdateFiltersAvaibility(value);
                }
            }
        }

        public ObservableCollection<double> Speeds
        {
            get { return NotifyPropertyGet(() => Speeds); }
            set { NotifyPropertySet(() => Speeds, value); }
        }

        /// <summary>
        /// Changing the step type recomputes which step buttons are enabled. For example, OneFrame
        /// disables backward stepping.
        /// </summary>
        public StepType SelectedStepType
        {
            get { return NotifyPropertyGet(() => SelectedStepType); }
            set { NotifyPropertySet(() => SelectedStepType, value);
                UpdateEventStepAvailability(this, null);}
        }

        public DateTime DateTimeLocal
        {
            get { return NotifyPropertyGet(() => DateTimeLocal); }
            private set { NotifyPropertySet(() => DateTimeLocal, value); }
        }

        public FrameworkElement HidingControl
        {
            get { return NotifyPropertyGet(() => HidingControl); }
            set { NotifyPropertySet(() => HidingControl, value); }
        }

        public AnalyticFiltersVm AnalyticFiltersVm
        {
            get { return NotifyPropertyGet(() => AnalyticFiltersVm); }
            private set { NotifyPropertySet(() => AnalyticFiltersVm, value); }
        }

        public bool AreAnalyticsOpened
        {
            get { return NotifyPropertyGet(() => AreAnalyticsOpened); }
            set { NotifyPropertySet(() => AreAnalyticsOpened, value); }
        }

        public FiltersVm FiltersVm
        {
            get { return NotifyPropertyGet(() => FiltersVm); }
            set { NotifyPropertySet(() => FiltersVm, value); }
        }

        public bool IsVideoPlayingForward
        {
            get { return NotifyPropertyGet(() => IsVideoPlayingForward); }
            set { NotifyPropertySet(() => IsVideoPlayingForward, value); }
        }

        public bool IsVideoPlayingBackward
        {
            get { return NotifyPropertyGet(() => IsVideoPlayingBackward); }
            set { NotifyPropertySet(() => IsVideoPlayingBackward, value); }
        }

        public bool IsVideoStopped
        {
            get { return NotifyPropertyGet(() => IsVideoStopped); }
            set { NotifyPropertySet(() => IsVideoStopped, value); }
        }
        #endregion

        /// <summary>
        /// Clears the listed event subscribers so this view model no longer calls into, or keeps
        /// references to, the handlers attached by its owner.
        /// </summary>
        public void Dispose()
        {
            SpeedSliderChangingEnded = null;
            HideExecuted = null;
            StopExecuted = null;
            SaveExecuted = null;
            PrintExecuted = null;
            BackwardExecuted = null;
            ForwardExecuted = null;
        }

        /// <summary>
        /// Stores a copy made by ToList, so later changes to the caller's list do not change which
        /// controllers receive filter updates.
        /// </summary>
        public void SetTimelineRecieivingControllers(List<ITimelineReceivingElementsController> receivingControllers)
        {
            _timelineReceivingControllers = receivingControllers.ToList();
        }

        /// <summary>
        /// Steps forward without calling EnableEventStep, unlike ForwardStepCommand, so an
        /// event-step button disabled earlier stays disabled.
        /// </summary>
        public void GoToNextStep()
        {
            _archiveStepsVm.ForwardStep(SelectedStepType);
        }

        public void GoToPreviewStep()
        {
            _archiveStepsVm.BackwardStep(SelectedStepType);
        }

        /// <summary>
        /// Handler for reaching the last event in one direction: only the button for that direction
        /// is disabled. EnableEventStep re-enables it once a step is taken the other way.
        /// </summary>
        public void DisableEventStep(object sender, LastEventTimeSelectedEventArgs lastEventTimeSelectedEventArgs)
        {
            if (lastEventTimeSelectedEventArgs.IsBackwardDirection)
            {
                IsBackwardStepEnabled = false;
            }
            else
            {
                IsForwardStepEnabled = false;
            }
        }

        /// <summary>
        /// Has an event-handler signature so it can be subscribed directly; sender and arguments
        /// are ignored. For OneFrame, backward is always off and forward depends on
        /// IsForwardFrameStepAvailable. Every other type enables both. With event filters active,
        /// event step types then ask the timeline whether the last event is reached, which may
        /// disable a button again through DisableEventStep, and NoEvents raises
        /// AllCamerasEventsSelected.
        /// </summary>
        public void UpdateEventStepAvailability(object sender, TimeSelectedEventArgs timeSelectedEventArgs)
        {
            IsForwardStepEnabled = SelectedStepType != StepType.OneFrame ||
                                      IsForwardFrameStepAvailable();
            IsBackwardStepEnabled = SelectedStepType != StepType.OneFrame;
            // Without active event filters there are no events to step through, so the last-event
            // check is skipped.
            if (!FiltersVm.AreEventsActive)
            {
                return;
            }
            var isSingleCameraTimeline = (SelectedStepType == StepType.SingleCameraEvents);
            if (SelectedStepType == StepType.AllCamerasEvents || isSingleCameraTimeline)
            {
                TimelineSelection.CheckIfLastEventTimeIsReached(isSingleCameraTimeline);
            }
            if (SelectedStepType == StepType.NoEvents)
            {
                AllCamerasEventsSelected?.Invoke();
            }
        }

        /// <summary>
        /// A null reader returns at once and keeps any earlier analytics setup. Handlers are
        /// removed from the old AnalyticFiltersVm before it is replaced, so an old instance can no
        /// longer trigger filtering or closing here.
        /// </summary>
        public void InitializeFilters(IChannelsConfigReader channelsConfigReader)
        {
            if (channelsConfigReader == null)
            {
                return;
            }
            _channelsConfigReader = channelsConfigReader;
            var analyticModules = GetEnabledAnalytics();
            IsAnalyticFilterEnabled = analyticModules.Any();
            if (AnalyticFiltersVm != null)
            {
                AnalyticFiltersVm.MarksShowing -= AnalyticFilterApply;
                AnalyticFiltersVm.AnalyticsClosing -= CloseAnalyticsFilter;
            }

            AnalyticFiltersVm = new AnalyticFiltersVm(analyticModules);
            AnalyticFiltersVm.MarksShowing += AnalyticFilterApply;
            AnalyticFiltersVm.AnalyticsClosing += CloseAnalyticsFilter;
            // This reaches the controllers only if filters were disabled before, because the
            // setter ignores an equal value.
            AreFilterEnabled = true;
        }

        /// <summary>
        /// Runs later on the UI dispatcher. Setting Relative and then Top makes the value change
        /// twice, so bindings are notified even if it was already Top and the popup position is
        /// re-evaluated.
        /// </summary>
        public void UpdateSliderPlacement()
        {
            Application.Current.Dispatcher.BeginInvoke(SDKCommon.DefaultPluginDispatcherPriority, new Action(() =>
            {
                ContentPopupPlacementMode = PlacementMode.Relative;
                ContentPopupPlacementMode = PlacementMode.Top;
            }));
        }

        /// <summary>
        /// After the selector gets a new list, the slider maximum becomes the new count minus one.
        /// The current SpeedSliderValue is not clamped here.
        /// </summary>
        public void SetSpeedList(List<double> speedList)
        {
            _speedSelector.SetSpeedList(speedList);
            UpdateSpeedSliderBorders(_speedSelector.GetSpeeds());
        }

        /// <summary>
        /// Moves the slider to the index of the given speed. If the lookup throws, the exception
        /// goes to the default processor and the slider keeps its old index.
        /// </summary>
        public void SetSpeed(double speed)
        {
            try
            {
                SpeedSliderValue = _speedSelector.GetIndexBySpeed(speed);
            }
            catch (Exception exception)
            {
                ExceptionHandler.HandleException(exception, "");
            }
        }

        /// <summary>
        /// The three playback setters always leave exactly one of the stopped, forward and backward
        /// flags true.
        /// </summary>
        public void SetVideoPlaybackStopped()
        {
            IsVideoPlayingBackward = false;
            IsVideoStopped = true;
            IsVideoPlayingForward = false;
        }

        public void SetVideoPlaybackForward()
        {
            IsVideoPlayingBackward = false;
            IsVideoStopped = false;
            IsVideoPlayingForward = true;
        }

        public void SetVideoPlaybackBackward()
        {
            IsVideoPlayingBackward = true;
            IsVideoStopped = false;
            IsVideoPlayingForward = false;
        }

        /// <summary>
        /// Does nothing if no Motion filter exists. Otherwise it activates that filter and sends
        /// the whole active filter set to the timeline, not only Motion.
        /// </summary>
        public void ShowMotionInTimeline()
        {
            var motionFilter = FiltersVm.Filters.FirstOrDefault(f => f.FilterType == FilterAction.Motion);
            if (motionFilter == null)
            {
                return;
            }
            motionFilter.IsActive = true;
            FilterApply(motionFilter.FilterType);
        }

        #region ChannelsSetting
        public void OnChannelsChanged()
        {
            UpdateEventStepAvailability(null, null);
        }

        public void OnArchiveGridCellModeChanged()
        {
            UpdateEventStepAvailability(null, null);
        }
        #endregion

        #region ModelMethods
        /// <summary>
        /// Applies only to event step types. A backward step re-enables forward stepping and a
        /// forward step re-enables backward stepping, which undoes DisableEventStep after moving
        /// away from the last event in that direction.
        /// </summary>
        private void EnableEventStep(bool isBackwardDirection)
        {
            var isSingleCameraTimeline = (SelectedStepType == StepType.SingleCameraEvents);
            if (!(SelectedStepType == StepType.AllCamerasEvents || isSingleCameraTimeline))
            {
                return;
            }
            if (!isBackwardDirection && !IsBackwardStepEnabled)
            {
                IsBackwardStepEnabled = true;
            }
            if (isBackwardDirection && !IsForwardStepEnabled)
            {
                IsForwardStepEnabled = true;
            }
        }

        /// <summary>
        /// Gathers, in order of first appearance, the analytics ids attached to any channel that
        /// the current server supports in archive. A channel with sound detection also contributes
        /// the fixed id below. Example: channel A has x and y, channel B has y and z, the server
        /// supports y and z; the result is y, z.
        /// </summary>
        private List<Guid> GetEnabledAnalytics()
        {
            var listOfSupportedEventsInArchive = MacroscopeManager.GetCurrentConnection().GetServerProperty().GetAnalyticsSupportedEventsInArchive();
            var enabledAnalytics = new List<Guid>();
            foreach (var channel in _channelsConfigReader.SecChannels)
            {
                var channelAnalytics = channel.AttachedAnalysts.ToList();
                if (channel.SoundDetectorEnable)
                {
                    channelAnalytics.Add(new Guid("07EA4B56-559B-4AB7-B8A7-80EB116BF56D".ToLowerInvariant()));
                }
                // Checking enabledAnalytics skips ids that earlier channels already added, so an
                // id shared by channels is listed once.
                var enabledAnalyticsFromChannel = channelAnalytics.FindAll(analytic => listOfSupportedEventsInArchive.Contains(analytic) && !enabledAnalytics.Contains(analytic)).ToList();
                enabledAnalytics.AddRange(enabledAnalyticsFromChannel);
            }
            return enabledAnalytics;
        }
        #endregion

        #region Commands Methods

        private void OnSetExportStartTime(object obj)
        {
            TimelineSelection.SetCurrentSelectedTimeAsExportStart();
        }

        private void OnSetExportEndTime(object obj)
        {
            TimelineSelection.SetCurrentSelectedTimeAsExportEnd();
        }

        private void HidePanel(object o)
        {
            RaiseHiden();
            UpdateSliderPlacement();
        }

        private void UpdateSpeedSliderBorders(List<double> speedList)
        {
            SpeedSliderMaximum = speedList.Count - 1;
        }

        /// <summary>
        /// Sends the speed at the slider's truncated index to listeners. SelectedSpeed is not
        /// changed, so filter and step availability stay as they were.
        /// </summary>
        private void OnSpeedSliderChangingEndCommand(object o)
        {
            var index = (int)SpeedSliderValue;
            var speed = _speedSelector.GetSpeedByIndex(index);
            RaiseSpeedSliderChangingEnded(speed);
        }

        /// <summary>
        /// The parameter must be a FilterAction or nothing happens. Its value is not used further,
        /// because Filter reads the active set from FiltersVm.
        /// </summary>
        private void FilterApply(object o)
        {
            if (!(o is FilterAction))
            {
                return;
            }

            Filter();
        }

        /// <summary>
        /// When analytics marks are applied, the analytics popup is closed and every Analyst filter
        /// is switched on before the filter set is sent, so the chosen modules take effect.
        /// </summary>
        private void AnalyticFilterApply()
        {
            AreAnalyticsOpened = false;
            foreach (var filter in FiltersVm.Filters)
            {
                if (filter.FilterType == FilterAction.Analyst)
                {
                    filter.IsActive = true;
                }
            }

            Filter();
        }

        /// <summary>
        /// Needs AnalyticFiltersVm from InitializeFilters. Only non-header entries whose IsActive
        /// is true count; null counts as off. AreEventsActive is true when any active filter other
        /// than Motion exists, so Motion alone gives false, and UpdateEventStepAvailability then
        /// skips its event checks.
        /// </summary>
        private void Filter()
        {
            var analyticModules = AnalyticFiltersVm.Filters.Where(f => f.IsActive.HasValue && f.IsActive.Value && !f.IsHeader).Select(f => f.Id).ToList();
            var filters = FiltersVm.ActiveFilters;
            FiltersVm.AreEventsActive = filters.Any(filter => filter != FilterAction.Motion);
            foreach (var controller in _timelineReceivingControllers)
            {
                controller.LoadNewFilters(filters, analyticModules);
            }
        }

        /// <summary>
        /// Filters are allowed while stopped at any speed, or while playing at 2x or slower. For
        /// example, playing at 5x disables them, and stopping re-enables them.
        /// </summary>
        private void UpdateFiltersAvailability()
        {
            AreFilterEnabled = !_isArchivePlaying || SelectedSpeed <= MaxAvailableSpeedByFilters;
        }

        private void ShowAnalyticsModules(object o)
        {
            AreAnalyticsOpened = true;
        }

        private void CloseAnalyticsFilter()
        {
            AreAnalyticsOpened = false;
        }

        private void RaiseSpeedSliderChangingEnded(double newSpeed)
        {
            SpeedSliderChangingEnded?.Invoke(newSpeed);
        }

        /// <summary>
        /// Clears the playing flag before the availability check, so filters become available again
        /// however fast the speed was.
        /// </summary>
        private void RaiseStoped()
        {
            _isArchivePlaying = false;
            UpdateFiltersAvailability();
            StopExecuted?.Invoke();
        }

        private void RaiseHiden()
        {
            HideExecuted?.Invoke();
        }

        private void RaiseSave(object o)
        {
            SaveExecuted?.Invoke();
        }

        private void RaisePrint(object o)
        {
            PrintExecuted?.Invoke();
        }

        /// <summary>
        /// Moves SelectedSpeed to the next entry and wraps around. 2 goes to 5, and 120 (last index
        /// 8) goes back to 0.5. A speed not in the list gives IndexOf -1, so the first entry is
        /// chosen.
        /// </summary>
        private void GetNextSpeed()
        {
            var currentSpeedIndex = Speeds.IndexOf(SelectedSpeed);
            SelectedSpeed = (currentSpeedIndex == Speeds.Count - 1) ? Speeds.First() : Speeds[currentSpeedIndex + 1];
        }

        /// <summary>
        /// Pressing backward while already playing backward cycles the speed; otherwise playback
        /// starts at the current speed. The playing flag is set first, so the availability check
        /// inside the SelectedSpeed setter already treats the archive as playing.
        /// </summary>
        private void RaiseBackward(object o)
        {
            _isArchivePlaying = true;
            if (IsVideoPlayingBackward)
            {
                GetNextSpeed();
            }
            UpdateFiltersAvailability();
            BackwardExecuted?.Invoke();
        }

        /// <summary>
        /// Same as RaiseBackward for forward playback. A speed change raises
        /// SpeedSliderChangingEnded before ForwardExecuted.
        /// </summary>
        private void RaiseForward(object o)
        {
            _isArchivePlaying = true;
            if (IsVideoPlayingForward)
            {
                GetNextSpeed();
            }
            UpdateFiltersAvailability();
            ForwardExecuted?.Invoke();
        }

        /// <summary>
        /// Re-enables the opposite direction first, then asks the steps view model to move back by
        /// the selected step type.
        /// </summary>
        private void RaiseBackwardStep(object o)
        {
            EnableEventStep(true);
            _archiveStepsVm.BackwardStep(SelectedStepType);
        }

        private void RaiseForwardStep(object o)
        {
            EnableEventStep(false);
            _archiveStepsVm.ForwardStep(SelectedStepType);
        }

        /// <summary>
        /// Frame stepping forward is allowed only outside the viewer, with no grid cell in
        /// DeviceArchive mode, with the archive cache on, at exactly 1x and while not playing
        /// backward. The epsilon test means 1.0 passes and 0.5 or 2 fail.
        /// </summary>
        private bool IsForwardFrameStepAvailable()
        {
            if (UsesInViewer)
            {
                return false;
            }
            if (_gridConfigsProvider.GetViewersInfo().Any(gridViewerInfo => gridViewerInfo.Mode == GridCellMode.DeviceArchive))
            {
                return false;
            }
            if (!_gridConfigsProvider.IsArchiveCacheEnabled)
            {
                return false;
            }
            if (Math.Abs(SelectedSpeed - 1d) > double.Epsilon)
            {
                return false;
            }
            if (IsVideoPlayingBackward)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
