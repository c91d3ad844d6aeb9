/*
 * View model for the left pane of the cross-camera tracking window. It keeps a list of checked
 * motion objects that starts with a required first object, and it serves as a repository with add
 * and remove notifications and as a preview presenter. The tracking model picks where each added
 * object goes and decides which entry a removal matches. Each change makes the count indicator
 * flash for half a second through a dispatcher timer, then raises ElementAdded or ElementRemoved.
 * The button commands raise plain events for the owning window, and most of them first record a
 * tracking event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using JetBrains.Annotations;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Inner ViewModel of left part of CrossCameraTrackingWindow
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal class CrossCameraTrackingLeftViewModel :
        GUISDK.Helpers.BaseViewModel, IDisposable,
        IRepositoryWithNotify<CrossCameraMotionObjectViewModel>, IPreviewPresenter<CrossCameraMotionObjectViewModel>
    {

        //==========================================================================
        //fileds
        private readonly ICrossCameraTrackingPatternAdder _trackingModel;
        /// <summary>
        /// Writable backing store; only this class changes it, and outside code sees it through the
        /// read-only CheckedList wrapper. The order is set by the tracking model's insert index.
        /// </summary>
        private readonly ObservableCollection<CrossCameraMotionObjectViewModel> _checkedListRw = new ObservableCollection<CrossCameraMotionObjectViewModel>();
        /// <summary>
        /// Ticks run on the dispatcher of the thread that built this object, so that thread must be
        /// the one that owns the bound UI.
        /// </summary>
        private readonly DispatcherTimer _animationTimer;

        //==========================================================================
        //properties
        public ICommand SlideShowCommand
        {
            get { return NotifyPropertyGet(() => SlideShowCommand); }
            private set { NotifyPropertySet(() => SlideShowCommand, value); }
        }

        public ICommand VideoCommand
        {
            get { return NotifyPropertyGet(() => VideoCommand); }
            private set { NotifyPropertySet(() => VideoCommand, value); }
        }

        public ICommand TraectoryCommand
        {
            get { return NotifyPropertyGet(() => TraectoryCommand); }
            private set { NotifyPropertySet(() => TraectoryCommand, value); }
        }

        /// <summary>
        /// Unlike the other commands, this one has a public setter, so outside code can replace the
        /// command the constructor built.
        /// </summary>
        public ICommand VideoTrajectoryCommand
        {
            get { return NotifyPropertyGet(() => VideoTrajectoryCommand); }
            set { NotifyPropertySet(() => VideoTrajectoryCommand, value); }
        }

        [UsedImplicitly]
        public ICommand CheckedPatternsPresenterCommand
        {
            get { return NotifyPropertyGet(() => CheckedPatternsPresenterCommand); }
            private set { NotifyPropertySet(() => CheckedPatternsPresenterCommand, value); }
        }

        public ICommand ShowHelpCommand
        {
            get { return NotifyPropertyGet(() => ShowHelpCommand); }
            private set { NotifyPropertySet(() => ShowHelpCommand, value); }
        }

        public CrossCameraMotionObjectViewModel PreviewObject
        {
            get { return NotifyPropertyGet(() => PreviewObject); }
            private set { NotifyPropertySet(() => PreviewObject, value); }
        }

        /// <summary>
        /// first object of the checked list
        /// </summary>
        public CrossCameraMotionObjectViewModel FirstObject
        {
            get { return NotifyPropertyGet(() => FirstObject); }
            private set { NotifyPropertySet(() => FirstObject, value); }
        }

        public bool IsCountIndicatorFlashing
        {
            get { return NotifyPropertyGet(() => IsCountIndicatorFlashing); }
            private set { NotifyPropertySet(() => IsCountIndicatorFlashing, value); }
        }

        public bool IsShowHelp
        {
            get { return NotifyPropertyGet(() => IsShowHelp); }
            set { NotifyPropertySet(() => IsShowHelp, value); }
        }

        /// <summary>
        /// A plain auto-property with no change notification, set only in the constructor.
        /// </summary>
        public bool IsPlansAvaliable { get; private set; }

        /// <summary>
        /// Wraps _checkedListRw, so changes to the backing list show up here and raise
        /// collection-change notifications.
        /// </summary>
        public ReadOnlyObservableCollection<CrossCameraMotionObjectViewModel> CheckedList { get; private set; }

        //==========================================================================
        //events
        public event Action<CrossCameraMotionObjectViewModel> ElementAdded;
        public event Action<CrossCameraMotionObjectViewModel> ElementRemoved;
        public event Action TraectoryCommandInvoked;
        public event Action VideoStarted;
        public event Action SlideShowStarted;
        public event Action VideoTrajectoryCommandInvoked;
        public event Action CheckedPatternsPresented;
        public event Action<bool> ShowHelpStateChanged;

        //==========================================================================
        //methods
        public CrossCameraTrackingLeftViewModel(ICrossCameraTrackingPatternAdder trackingModel,
            CrossCameraMotionObjectViewModel firstObject, bool isPlansAvaliable = true)
        {
            IsPlansAvaliable = isPlansAvaliable;
            // Both arguments are required: firstObject becomes FirstObject and the list's only
            // element at index 0.
            if (trackingModel == null)
                throw new ArgumentNullException("trackingModel");
            if (firstObject == null)
                throw new ArgumentNullException("firstObject");

            _trackingModel = trackingModel;
            CheckedList = new ReadOnlyObservableCollection<CrossCameraMotionObjectViewModel>(_checkedListRw);

            FirstObject = firstObject;
            _checkedListRw.Add(FirstObject);

            CheckedPatternsPresenterCommand = new RelayCommand(OnCheckedPatternsPresenterCommand);
            TraectoryCommand = new RelayCommand(OnTraectoryCommand);
            VideoCommand = new RelayCommand(OnVideoCommand);
            SlideShowCommand = new RelayCommand(OnSlideShowCommand);
            VideoTrajectoryCommand = new RelayCommand(OnVideoTrajectoryCommand);
            ShowHelpCommand = new RelayCommand(OnShowHelpCommand);

            // This DispatcherTimer overload also starts the timer, so one tick comes half a second
            // after construction; that tick only sets the flag to false and stops the timer.
            _animationTimer = new DispatcherTimer(
                TimeSpan.FromSeconds(0.5),
                SDKCommon.DefaultPluginDispatcherPriority,
                OnAnimationTimerTick,
                Dispatcher.CurrentDispatcher);

            // The help command reports IsShowHelp as it is at that moment, and this class never
            // changes it after this line, so any toggling comes through the public setter.
            IsShowHelp = true;
        }

        /// <summary>
        /// from IDisposable
        /// </summary>
        public void Dispose()
        {
            // Setting the events to null drops the handlers of ElementAdded, ElementRemoved,
            // TraectoryCommandInvoked, VideoTrajectoryCommandInvoked, VideoStarted and
            // SlideShowStarted; CheckedPatternsPresented and ShowHelpStateChanged keep theirs.
            ElementAdded = null;
            ElementRemoved = null;
            _checkedListRw.Clear();
            TraectoryCommandInvoked = null;
            VideoTrajectoryCommandInvoked = null;
            VideoStarted = null;
            SlideShowStarted = null;
            _animationTimer.Stop();
        }
        /// <summary>
        /// Has no body; calling it changes nothing.
        /// </summary>
        public void OnShow()
        {
            //pass
        }

        private void RaiseTraectoryCommandInvoked()
        {
            // Each raise helper copies the delegate into a local first, so a handler removed
            // between the null check and the call cannot cause a null reference.
            var handler = TraectoryCommandInvoked;
            if (handler != null) handler();
        }
        private void RaiseVideoStarted()
        {
            var handler = VideoStarted;
            if (handler != null) handler();
        }
        private void RaiseSlideShowStarted()
        {
            var handler = SlideShowStarted;
            if (handler != null) handler();
        }
        private void RaiseVideoTrajectoryCommandInvoked()
        {
            var handler = VideoTrajectoryCommandInvoked;
            if (handler != null) handler();
        }
        private void RaiseCheckedPatternsPresented()
        {
            var handler = CheckedPatternsPresented;
            if (handler != null) handler();
        }
        private void RaiseShowHelpStateChanged(bool state)
        {
            var handler = ShowHelpStateChanged;
            if (handler != null) handler(state);
        }

        /// <summary>
        /// The trajectory and help commands raise their events without a TrackEvent call, unlike
        /// the other buttons.
        /// </summary>
        private void OnTraectoryCommand(object o)
        {
            RaiseTraectoryCommandInvoked();
        }
        private void OnVideoTrajectoryCommand(object obj)
        {
            this.TrackEvent("CrossCameraButtonVideoTrajectoryMapInvoked");
            RaiseVideoTrajectoryCommandInvoked();
        }
        private void OnCheckedPatternsPresenterCommand(object o)
        {
            this.TrackEvent("CrossCameraButtonCheckedPatternsPresenterInvoked");
            RaiseCheckedPatternsPresented();
        }
        private void OnVideoCommand(object o)
        {
            this.TrackEvent("CrossCameraButtonVideoViewerInvoked");
            RaiseVideoStarted();
        }
        private void OnSlideShowCommand(object o)
        {
            this.TrackEvent("CrossCameraButtonSlidingPreviewInvoked");
            RaiseSlideShowStarted();
        }

        private void OnShowHelpCommand(object obj)
        {
            RaiseShowHelpStateChanged(IsShowHelp);
        }

        private void RaiseElementAdded(CrossCameraMotionObjectViewModel element)
        {
            var handler = ElementAdded;
            if (handler != null) handler(element);
        }
        private void RaiseElementRemoved(CrossCameraMotionObjectViewModel element)
        {
            var handler = ElementRemoved;
            if (handler != null) handler(element);
        }

        /// <summary>
        /// A match is decided by the tracking model comparing the underlying Model objects, not by
        /// reference. So a different view model instance for the same pattern still finds the entry
        /// in the list, and the result is null if nothing matches.
        /// </summary>
        private CrossCameraMotionObjectViewModel FindEqualPatternInCheckedList(
            CrossCameraMotionObjectViewModel element)
        {
            return CheckedList.FirstOrDefault(pattern =>
                _trackingModel.IsPatternsEquals(pattern.Model, element.Model));
        }

        /// <summary>
        /// Stopping inside the tick makes each flash end after a single interval.
        /// </summary>
        private void OnAnimationTimerTick(object sender, EventArgs eventArgs)
        {
            IsCountIndicatorFlashing = false;
            _animationTimer.Stop();
        }
        /// <summary>
        /// Stop and then Start restart the half-second window, so quick changes keep the indicator
        /// lit. With adds at 0 s and 0.3 s, the flag turns false at 0.8 s.
        /// </summary>
        private void StartIndicatorAnimation()
        {
            _animationTimer.Stop();
            IsCountIndicatorFlashing = true;
            _animationTimer.Start();
        }

        #region Implement IRepository<CrossCameraMotionObjectViewModel>

        IList<CrossCameraMotionObjectViewModel> IRepository<CrossCameraMotionObjectViewModel>.GetElements()
        {
            // Callers get the read-only wrapper, so trying to change it through IList throws
            // NotSupportedException instead of bypassing the notifications.
            return CheckedList;
        }

        void IRepository<CrossCameraMotionObjectViewModel>.AddElement(CrossCameraMotionObjectViewModel element)
        {
            this.TrackEvent("CrossCameraElementAdded");
            // A snapshot of the models in their current order lets the tracking model choose the
            // position. In a three-item list, index 3 appends; an index outside 0..Count makes
            // Insert throw.
            var list = _checkedListRw.Select(objectViewModel => objectViewModel.Model).ToList();
            var insertIndex = _trackingModel.GetIndexForObjectInserting(list, element.Model);
            // The element is inserted before the animation and the event, so ElementAdded handlers
            // already see it in CheckedList.
            _checkedListRw.Insert(insertIndex, element);
            StartIndicatorAnimation();
            RaiseElementAdded(element);
        }
        void IRepository<CrossCameraMotionObjectViewModel>.RemoveElement(CrossCameraMotionObjectViewModel element)
        {
            // The removal is done by pattern equality, and the instance actually in the list is
            // removed and reported. If nothing matches, nothing happens: no animation and no
            // event.
            var foundedPattern = FindEqualPatternInCheckedList(element);
            if (foundedPattern != null)
            {
                _checkedListRw.Remove(foundedPattern);
                StartIndicatorAnimation();
                RaiseElementRemoved(foundedPattern);
            }
        }

        #endregion

        void IPreviewPresenter<CrossCameraMotionObjectViewModel>.SetPreviewElement(CrossCameraMotionObjectViewModel element)
        {
            // Setting the preview through the notifying setter updates bindings;
            // ClearPreviewElement sets null the same way.
            PreviewObject = element;
        }
        void IPreviewPresenter<CrossCameraMotionObjectViewModel>.ClearPreviewElement()
        {
            PreviewObject = null;
        }
    }
}
