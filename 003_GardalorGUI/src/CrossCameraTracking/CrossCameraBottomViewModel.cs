/*
 * Drives the bottom strip of cross-camera tracking: it asks the tracking model for motion objects
 * in a time step, receives them one by one through model events, drops duplicates, inserts each at
 * a computed position and loads its frame in the background. Checking or unchecking a pattern
 * updates the shared repository of selected patterns, and that selection is sent back to the model
 * with every request. A request cycle sets IsLoading and aborts any running request. The model
 * then raises RecievedNewPatternWithIndex once per object, and CrossCameraSearchFinished or
 * CrossCameraSearchNoArchive ends the cycle. Dispose unhooks the model events and disposes the
 * frame-loading executor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Gardalor.Archiving;
using Gardalor.GUI.ArchiveSearch;
using Gardalor.GUI.FrameExtensions;
using Gardalor.Util;
using GUISDK.Helpers;

namespace Gardalor.GUI.CrossCameraTracking
{
    internal class CrossCameraBottomViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Backing list behind the read-only PatternsList. Each view model put here gets
        /// PatternActivated and CheckedStateChanged handlers, which ClearPatterns and
        /// ClearVisiblePatterns detach again before removal.
        /// </summary>
        private readonly ObservableCollection<CrossCameraMotionObjectViewModel> _patternsListReal = new ObservableCollection<CrossCameraMotionObjectViewModel>();
        private readonly GroupTrackingStepProcessor _settings;
        private readonly ICrossCameraTrackingModel _trackingModel;
        private readonly IMotionObjectToolTipCreator _toolTipCreator;
        /// <summary>
        /// Holds the patterns the user has checked. Its elements survive ClearPatterns, are reused
        /// by FillPatterns when the same id arrives again, and are what GetSelectedPatterns sends
        /// with each request.
        /// </summary>
        private readonly IRepository<CrossCameraMotionObjectViewModel> _patternsRepository;
        private readonly IPreviewPresenter<CrossCameraMotionObjectViewModel> _previewPresenter;
        private readonly DispatcherTimer _flashingTimer;
        private readonly DispatcherTimer _refineButtonFlashingTimer;
        /// <summary>
        /// Runs StartLoadFrame off the UI thread, created with the processor count as its
        /// concurrency argument.
        /// </summary>
        private readonly AsyncExecutor _asyncExecutor;
        private readonly IPatternDrawer _patternDrawer;
        private readonly IPatternFrameLoader _frameLoader;
        /// <summary>
        /// Chooses the insert index for each arriving pattern relative to the patterns already
        /// shown.
        /// </summary>
        private readonly CrossCameraTrackingPositionFinderByDist _crossCameraTrackingPositionFinderByDist = new CrossCameraTrackingPositionFinderByDist();
        /// <summary>
        /// Ids that arrived during the current request. ClearVisiblePatterns keeps these, and an
        /// empty list when the search finishes means no new object was found.
        /// </summary>
        private readonly List<Guid> _newObjectIds = new List<Guid>();
        /// <summary>
        /// Group ids of patterns dropped by ClearVisiblePatterns. FillPatterns ignores later
        /// arrivals from any of these groups until ClearPatterns empties the list.
        /// </summary>
        private readonly List<Guid> _unconfirmedObjectIds = new List<Guid>();

        /// <summary>
        /// Bound to OnNextTwoMinutsCommand, which logs the move, raises TimeIntervalChanged and
        /// requests the next step forward.
        /// </summary>
        public ICommand NextTwoMinutsCommand
        {
            get { return NotifyPropertyGet(() => NextTwoMinutsCommand); }
            set { NotifyPropertySet(() => NextTwoMinutsCommand, value); }
        }

        public ICommand PrevTwoMinutsCommand
        {
            get { return NotifyPropertyGet(() => PrevTwoMinutsCommand); }
            set { NotifyPropertySet(() => PrevTwoMinutsCommand, value); }
        }

        public ICommand RefineCommand
        {
            get { return NotifyPropertyGet(() => RefineCommand); }
            set { NotifyPropertySet(() => RefineCommand, value); }
        }

        public ICommand MouseLeaveFromPatternCommand
        {
            get { return NotifyPropertyGet(() => MouseLeaveFromPatternCommand); }
            set { NotifyPropertySet(() => MouseLeaveFromPatternCommand, value); }
        }

        /// <summary>
        /// Mirrors _trackingModel.CanGoForward; refreshed after each GetPatterns call and whenever
        /// a search ends or reports no archive.
        /// </summary>
        public bool IsNextTwoMinutesAvaliable
        {
            get { return NotifyPropertyGet(() => IsNextTwoMinutesAvaliable); }
            set { NotifyPropertySet(() => IsNextTwoMinutesAvaliable, value); }
        }

        public bool IsPrevTwoMinutesAvaliable
        {
            get { return NotifyPropertyGet(() => IsPrevTwoMinutesAvaliable); }
            set { NotifyPropertySet(() => IsPrevTwoMinutesAvaliable, value); }
        }

        /// <summary>
        /// True only when GetMinutesFromFirstObject is positive, e.g. 2 gives true while 0 or -3
        /// give false.
        /// </summary>
        public bool IsForwardDirection
        {
            get { return NotifyPropertyGet(() => IsForwardDirection); }
            set { NotifyPropertySet(() => IsForwardDirection, value); }
        }

        /// <summary>
        /// Start of the model's current step in local time; set only in GetPatterns.
        /// </summary>
        public DateTime FromTime
        {
            get { return NotifyPropertyGet(() => FromTime); }
            set { NotifyPropertySet(() => FromTime, value); }
        }

        public DateTime UntilTime
        {
            get { return NotifyPropertyGet(() => UntilTime); }
            set { NotifyPropertySet(() => UntilTime, value); }
        }

        /// <summary>
        /// True from construction and from the start of each request until the model reports the
        /// search finished or no archive.
        /// </summary>
        public bool IsLoading
        {
            get { return NotifyPropertyGet(() => IsLoading); }
            set { NotifyPropertySet(() => IsLoading, value); }
        }

        /// <summary>
        /// Set when the model reports no archive, cleared when a search finishes normally.
        /// </summary>
        public bool IsArchiveEnd
        {
            get { return NotifyPropertyGet(() => IsArchiveEnd); }
            set { NotifyPropertySet(() => IsArchiveEnd, value); }
        }

        public bool IsFlashingNavigateButtons
        {
            get { return NotifyPropertyGet(() => IsFlashingNavigateButtons); }
            private set { NotifyPropertySet(() => IsFlashingNavigateButtons, value); }
        }

        public bool IsFlashingRefineButton
        {
            get { return NotifyPropertyGet(() => IsFlashingRefineButton); }
            private set { NotifyPropertySet(() => IsFlashingRefineButton, value); }
        }

        /// <summary>
        /// True while at least one shown pattern is checked. Every new request resets it to false.
        /// </summary>
        public bool IsNeedUpdatePatterns
        {
            get { return NotifyPropertyGet(() => IsNeedUpdatePatterns); }
            private set { NotifyPropertySet(() => IsNeedUpdatePatterns, value); }
        }

        public ReadOnlyObservableCollection<CrossCameraMotionObjectViewModel> PatternsList { get; private set; }

        /// <summary>
        /// Raised before next/previous navigation; Dispose drops all subscribers.
        /// </summary>
        internal event Action TimeIntervalChanged;

        /// <summary>
        /// Raised when a search finishes without any newly arrived pattern.
        /// </summary>
        internal event Action AllPatternsAreSelected;

        public CrossCameraBottomViewModel(GroupTrackingStepProcessor settings,
            ICrossCameraTrackingModel trackingModel,
            IRepository<CrossCameraMotionObjectViewModel> patternsRepository,
            IPreviewPresenter<CrossCameraMotionObjectViewModel> previewPresenter,
            IMotionObjectToolTipCreator toolTipCreator,
            IPatternDrawer patternDrawer,
            IPatternFrameLoader frameLoader)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            if (trackingModel == null)
            {
                throw new ArgumentNullException("trackingModel");
            }
            if (patternsRepository == null)
            {
                throw new ArgumentNullException("patternsRepository");
            }
            if (previewPresenter == null)
            {
                throw new ArgumentNullException("previewPresenter");
            }
            if (toolTipCreator == null)
            {
                throw new ArgumentNullException("toolTipCreator");
            }
            // Loading is reported before any request has been made.
            IsLoading = true;
            _settings = settings;
            _trackingModel = trackingModel;
            _toolTipCreator = toolTipCreator;
            _patternDrawer = patternDrawer;
            _frameLoader = frameLoader;
            _patternsRepository = patternsRepository;
            _previewPresenter = previewPresenter;
            PatternsList = new ReadOnlyObservableCollection<CrossCameraMotionObjectViewModel>(_patternsListReal);
            NextTwoMinutsCommand = new RelayCommand(OnNextTwoMinutsCommand);
            PrevTwoMinutsCommand = new RelayCommand(OnPrevTwoMinutsCommand);
            RefineCommand = new RelayCommand(OnRefineComand);
            MouseLeaveFromPatternCommand = new RelayCommand(OnMouseLeaveFromPatternCommand);
            // These three subscriptions are removed in Dispose.
            _trackingModel.RecievedNewPatternWithIndex += FillPatterns;
            _trackingModel.CrossCameraSearchFinished += OnCrossCameraSearchFinished;
            _trackingModel.CrossCameraSearchNoArchive += OnCrossCameraSearchNoArchive;
            // Each timer's tick handler stops it, so both act as one-shot, one-second resets of
            // their flashing flags, ticking on the dispatcher of the constructing thread.
            _flashingTimer = new DispatcherTimer(TimeSpan.FromSeconds(1), SDKCommon.DefaultPluginDispatcherPriority,
                OnFlashingTimerTick, Dispatcher.CurrentDispatcher);
            _refineButtonFlashingTimer = new DispatcherTimer(TimeSpan.FromSeconds(1), SDKCommon.DefaultPluginDispatcherPriority,
                OnRefineButtonFlashingTimerTick, Dispatcher.CurrentDispatcher);
            var maxCount = Environment.ProcessorCount;
            _asyncExecutor = new AsyncExecutor("CrossCameraTrackingFrameLoader", maxCount, 1000);
        }

        /// <summary>
        /// Model events are unhooked before AbortRequest, so anything the model raises while
        /// aborting no longer reaches this instance; ClearPatterns then detaches the per-item
        /// handlers.
        /// </summary>
        public void Dispose()
        {
            _trackingModel.RecievedNewPatternWithIndex -= FillPatterns;
            _trackingModel.CrossCameraSearchFinished -= OnCrossCameraSearchFinished;
            _trackingModel.CrossCameraSearchNoArchive -= OnCrossCameraSearchNoArchive;
            TimeIntervalChanged = null;
            AllPatternsAreSelected = null;
            _flashingTimer.Stop();
            _trackingModel.AbortRequest();
            _asyncExecutor.Dispose();
            ClearPatterns();
        }

        public void OnShow(bool forward)
        {
            GetPatterns(forward);
        }

        /// <summary>
        /// Starts a fresh request for the current step: all shown patterns are dropped, and only
        /// the selection from the repository carries over.
        /// </summary>
        public void UpdatePatternsForCurrentInterval()
        {
            IsLoading = true;
            IsNeedUpdatePatterns = false;
            _trackingModel.AbortRequest();
            ClearPatterns();
            _trackingModel.RequestPatternsInCurrentInterval(GetSelectedPatterns());
        }

        /// <summary>
        /// Unlike UpdatePatternsForCurrentInterval, keeps the shown list and only resets
        /// _newObjectIds. Arrivals are merged in, duplicates by id are skipped, and
        /// ClearVisiblePatterns later removes whatever is neither selected nor re-found.
        /// </summary>
        public void RefinePatternsForCurrentInterval()
        {
            IsLoading = true;
            IsNeedUpdatePatterns = false;
            _trackingModel.AbortRequest();
            _newObjectIds.Clear();
            _trackingModel.RequestPatternsInCurrentInterval(GetSelectedPatterns());
        }

        /// <summary>
        /// Sets the flag now; OnFlashingTimerTick clears it about one second later.
        /// </summary>
        public void StartFlashingNavigateButtons()
        {
            IsFlashingNavigateButtons = true;
            _flashingTimer.Start();
        }

        private void OnFlashingTimerTick(object sender, EventArgs e)
        {
            _flashingTimer.Stop();
            IsFlashingNavigateButtons = false;
        }

        /// <summary>
        /// Statistic is logged and listeners are told before the request, so they see the interval
        /// change before the patterns are cleared.
        /// </summary>
        private void OnNextTwoMinutsCommand(object o)
        {
            CrossCameraMotionSearchStatistics.Log(CrossCameraMotionSearchLogType.MoveNextTwoMinutes);
            RaiseTimeIntervalChanging();
            GetPatterns(true);
        }

        private void OnPrevTwoMinutsCommand(object o)
        {
            CrossCameraMotionSearchStatistics.Log(CrossCameraMotionSearchLogType.MovePrevTwoMinutes);
            RaiseTimeIntervalChanging();
            GetPatterns(false);
        }

        public void StartFlashingRefineButton()
        {
            IsFlashingRefineButton = true;
            _refineButtonFlashingTimer.Start();
        }

        private void OnRefineButtonFlashingTimerTick(object sender, EventArgs e)
        {
            _refineButtonFlashingTimer.Stop();
            IsFlashingRefineButton = false;
        }

        private void OnRefineComand(object o)
        {
            RefinePatternsForCurrentInterval();
        }

        /// <summary>
        /// Abort, clear, then request, in that order, so results of an older request are not mixed
        /// into the emptied list. Navigation flags and step times are read after
        /// RequestNewPatterns, so they reflect the model's state after that call.
        /// </summary>
        private void GetPatterns(bool forward)
        {
            IsLoading = true;
            IsNeedUpdatePatterns = false;
            _trackingModel.AbortRequest();
            ClearPatterns();
            _trackingModel.RequestNewPatterns(forward, GetSelectedPatterns());
            UpdateNavigationAvaliables();
            FromTime = _trackingModel.GetCurrentStepStartTime().ToLocalTime();
            UntilTime = _trackingModel.GetCurrentStepEndTime().ToLocalTime();
            var difference = _trackingModel.GetMinutesFromFirstObject();
            IsForwardDirection = difference > 0;
        }

        /// <summary>
        /// Snapshot of the models of all selected patterns, taken fresh for each request.
        /// </summary>
        private List<CrossCameraMotionObjectModel> GetSelectedPatterns()
        {
            return _patternsRepository.GetElements().Select(element => element.Model).ToList();
        }

        /// <summary>
        /// Handlers are detached before clearing because repository view models can be inserted
        /// again by FillPatterns. Without this they would be subscribed twice and report each
        /// change twice.
        /// </summary>
        private void ClearPatterns()
        {
            foreach (var patternsView in _patternsListReal)
            {
                patternsView.PatternActivated -= OnPatternActivated;
                patternsView.CheckedStateChanged -= OnPatternChackedStateChanged;
            }
            _patternsListReal.Clear();
            _unconfirmedObjectIds.Clear();
            _newObjectIds.Clear();
        }

        /// <summary>
        /// Arrivals are skipped if their id is already shown or their group was dropped by
        /// ClearVisiblePatterns. A repository view model with the same id is reused so its checked
        /// state carries over; otherwise a new one is built.
        /// </summary>
        private void FillPatterns(CrossCameraMotionObjectModel patternModel)
        {
            var id = patternModel.Id;
            if (_patternsListReal.Select(vm => vm.Model.Id).ToList().Contains(id))
            {
                return;
            }

            if (_unconfirmedObjectIds.Contains(patternModel.BaseMotionObject.VisualizeAsFramePartLink().GroupId))
            {
                return;
            }

            // The id is recorded before insertion, so every pattern inserted during a request
            // counts as new for ClearVisiblePatterns and OnCrossCameraSearchFinished.
            _newObjectIds.Add(id);
            var patternsList = _patternsRepository.GetElements();
            var ids = patternsList.Select(vm => vm.Model.Id).ToList();
            var newViewModel = ids.Contains(id) ? patternsList[ids.IndexOf(id)] : new CrossCameraMotionObjectViewModel(patternModel, _toolTipCreator, _settings, false);
            // Sets the drawn pattern image right away; StartLoadFrame may replace it later with
            // the decoded frame.
            CreatePatternImage(newViewModel);
            newViewModel.CheckedStateChanged += OnPatternChackedStateChanged;
            // The index is computed against the current list. For example, with three patterns
            // shown and a returned index of 1, the new one lands between the first and second.
            int index = _crossCameraTrackingPositionFinderByDist.FindPositionForPattern(newViewModel.Model.BaseMotionObject.VisualizeAsFramePartLink(),
                _patternsListReal.Select(model => model.Model.BaseMotionObject.VisualizeAsFramePartLink()).ToList());
            _patternsListReal.Insert(index, newViewModel);
            newViewModel.PatternActivated += OnPatternActivated;
            // Frame loading runs on the executor; StartLoadFrame marshals the result back to the
            // UI thread.
            _asyncExecutor.ExecuteAsync(() => StartLoadFrame(newViewModel));
        }

        /// <summary>
        /// Removes shown patterns that are neither selected nor arrived in this request. With A
        /// selected, B just arrived and C left from before, only C is removed and its group id is
        /// remembered. After GetPatterns or an update every shown pattern is in _newObjectIds, so
        /// removals come only after a refine.
        /// </summary>
        private void ClearVisiblePatterns()
        {
            var viewModelIds = _patternsListReal.Select(vm => vm.Model.Id).ToList();
            var selectedIds = _patternsRepository.GetElements().Select(vm => vm.Model.Id).ToList();
            foreach(var viewModelId in viewModelIds)
            {
                if(!selectedIds.Contains(viewModelId) && !_newObjectIds.Contains(viewModelId))
                {
                    CrossCameraMotionObjectViewModel viewModelToRemove = null;
                    foreach (var viewModel in _patternsListReal)
                    {
                        if(viewModel.Model.Id == viewModelId)
                        {
                            viewModelToRemove = viewModel;
                            break;
                        }
                    }

                    if(viewModelToRemove != null)
                    {
                        viewModelToRemove.PatternActivated -= OnPatternActivated;
                        viewModelToRemove.CheckedStateChanged -= OnPatternChackedStateChanged;
                        _patternsListReal.Remove(viewModelToRemove);
                        _unconfirmedObjectIds.Add(viewModelToRemove.Model.BaseMotionObject.VisualizeAsFramePartLink().GroupId);
                    }
                }
            }

        }

        /// <summary>
        /// Pruning runs before the new-object check. When nothing new arrived, listeners are told
        /// all patterns are selected and the navigation buttons flash.
        /// </summary>
        private void OnCrossCameraSearchFinished()
        {
            ClearVisiblePatterns();
            IsArchiveEnd = false;
            IsLoading = false;
            UpdateNavigationAvaliables();
            if (_newObjectIds.Count == 0)
            {
                IsNeedUpdatePatterns = false;
                RaiseAllPatternsAreSelected();
                StartFlashingNavigateButtons();
            }
        }

        /// <summary>
        /// Ends loading without pruning the shown list or raising AllPatternsAreSelected.
        /// </summary>
        private void OnCrossCameraSearchNoArchive()
        {
            IsArchiveEnd = true;
            IsLoading = false;
            UpdateNavigationAvaliables();
            IsNeedUpdatePatterns = false;
        }

        private void OnMouseLeaveFromPatternCommand(object o)
        {
            _previewPresenter.ClearPreviewElement();
        }

        private void OnPatternActivated(CrossCameraMotionObjectViewModel crossCameraMotionObjectViewModel)
        {
            _previewPresenter.SetPreviewElement(crossCameraMotionObjectViewModel);
        }

        /// <summary>
        /// Keeps the repository in step with the checkbox, then sets IsNeedUpdatePatterns from the
        /// shown list: true if any shown pattern is checked. The refine button flashes on every
        /// change.
        /// </summary>
        private void OnPatternChackedStateChanged(CrossCameraMotionObjectViewModel viewmodel)
        {
            if (viewmodel.IsChecked)
            {
                _patternsRepository.AddElement(viewmodel);
            }
            else
            {
                _patternsRepository.RemoveElement(viewmodel);
            }
            var allChecked = _patternsListReal.Where(model => model.IsChecked).ToList();
            IsNeedUpdatePatterns = allChecked.Count != 0;
            StartFlashingRefineButton();
        }

        private void UpdateNavigationAvaliables()
        {
            IsNextTwoMinutesAvaliable = _trackingModel.CanGoForward;
            IsPrevTwoMinutesAvaliable = _trackingModel.CanGoBackward;
        }

        /// <summary>
        /// Leaves the current image unchanged when the drawer returns null.
        /// </summary>
        private void CreatePatternImage(CrossCameraMotionObjectViewModel viewModel)
        {
            var patternImage = _patternDrawer.GetPatternImage(GetIndex(viewModel.Model.BaseMotionObject.VisualizeAsFramePartLink()));
            if (patternImage != null)
            {
                viewModel.Image = patternImage;
            }
        }

        /// <summary>
        /// Runs on an executor thread. The bitmap is built there, while the property updates are
        /// posted to the UI thread, and only when a frame was decoded.
        /// </summary>
        private void StartLoadFrame(CrossCameraMotionObjectViewModel viewModel)
        {
            var decodedFrame = _frameLoader.GetFrame(viewModel.Model.BaseMotionObject.VisualizeAsFramePartLink());
            if (decodedFrame != null)
            {
                var bitmap = decodedFrame.GetBitmapSource();
                GUIcommon.BeginInvokeIfRequired(() =>
                {
                    viewModel.Image = bitmap;
                    viewModel.IsFrameLoaded = true;
                });
            }
        }

        /// <summary>
        /// Returns null when the link carries no index; otherwise converts it through the shared
        /// TotalIndexConverter instance.
        /// </summary>
        private static TotalIndex GetIndex(FramePartLink visualizeData)
        {
            if (visualizeData.index == null)
            {
                return null;
            }
            return TotalIndexConverter.GetInstance().ToTotalIndex(visualizeData.index);
        }

        /// <summary>
        /// The handler is copied to a local so an unsubscription between the null check and the
        /// call cannot cause a null invocation.
        /// </summary>
        private void RaiseTimeIntervalChanging()
        {
            var handler = TimeIntervalChanged;
            if (handler != null)
            {
                handler();
            }
        }

        private void RaiseAllPatternsAreSelected()
        {
            var handler = AllPatternsAreSelected;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
