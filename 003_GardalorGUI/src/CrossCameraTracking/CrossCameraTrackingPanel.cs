/*
 * Runs the cross-camera tracking panel. The constructor builds the shared model, the left and
 * bottom view models and views, and the main tracking view, and wires their events to handlers
 * here. Attach must run before any handler that shows help, because it creates the help provider
 * they use. Commands from the left view model swap the central area for a checked-pattern editor,
 * slide show, video or trajectory view, and closing that content brings back the main tracking
 * view. Help tooltips follow search results and selection counts, but only while the main view or
 * nothing occupies the central area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.ClientServer.ClientLib;
using Gardalor.Config;
using Gardalor.GUI.ArchiveSearch;
using Gardalor.GUI.CrossCameraTracking.TrackingView;
using Gardalor.GUI.FrameExtensions;
using Gardalor.GUI.HelpScreen;
using GUISDK;
using Localization;

namespace Gardalor.GUI.CrossCameraTracking
{
	internal partial class CrossCameraTrackingPanel : IDisposable, ILPanelContent
	{
		/// <summary>
		/// The content shown in the central area; null means nothing is shown. It is changed only
		/// through NullableCentralContent so that the attach and detach events fire.
		/// </summary>
		private ICloseableContent _currentNullableCentralContent;
		private CrossCameraTrackingHelpProvider _helpProvider;
		/// <summary>
		/// Replaced each time the checked patterns are presented, with the old one disposed first;
		/// it stays null until then, which the using block in Dispose accepts.
		/// </summary>
		private CheckedPatternsViewModel _checkedPatternsViewModel;
		private readonly GroupTrackingStepProcessor _groupTrackingStepProcessor;
		private readonly ITrajectoryBuilder _trajectoryBuilder;
		private readonly CrossCameraTrackingModel _crossCameraTrackingModel;
		private readonly IChannelNameProvider _channelNameProvider;
		private readonly IChannelsConfigReader _channelsConfigReader;
		private readonly IMultiServerConfigReader _multiServerConfigReader;
		private readonly CrossCameraTrackingBottom _bottomView;
		private readonly CrossCameraTrackingLeft _leftView;
		private readonly CrossCameraBottomViewModel _bottomViewModel;
		private readonly CrossCameraTrackingLeftViewModel _leftViewModel;
		private readonly ICrossCameraArchiveIntervalsComposer _archiveIntervalsComposer;
		private readonly HelpConstructor _helpConstructor;
		private readonly IControlVisualSelector _controlVisualSelector;
		private readonly IFrameDecodingService _frameDecodingService;
		private readonly IArchiveFramesReceiverFabric _archiveFramesReceiverFabric;
		private readonly IClientLibServicesFabric _clientLibServicesFabric;
		private readonly IArchiveEventsReader _archiveEventsReader;
		private readonly CrossCameraTrackingChannelsFilter _channelsFilter;
		/// <summary>
		/// Handed to the bottom view model on every Attach.
		/// </summary>
		private readonly bool _firstStepForward;
		private readonly CommonConfig _commonConfig;
		private readonly TrackingView.TrackingView _trackingView;
		/// <summary>
		/// Wraps the tracking view and becomes the central content on Attach and whenever secondary
		/// content closes.
		/// </summary>
		private readonly UndockableContent _mainContent;

		public event Action AttachedCentralContent;
		public event Action DetachedCentralContent;
		internal event Action<Pattern> PatternSelected;
		internal event Action<Pattern> PatternUnselected;

		public bool CanHide
		{
			get { return false; }
		}

		public string Name
		{
			get { return Strings.GUI.CrossCameraTracking.CrossCameraTrackingText; }
		}

		public System.Windows.IFrameworkInputElement LeftControl
		{
			get { return _leftView; }
		}

		public System.Windows.IFrameworkInputElement NullableBottomControl
		{
			get { return _bottomView; }
		}

		public ICloseableContent NullableCentralContent
		{
			get { return _currentNullableCentralContent; }
			// Setting the same reference does nothing. Setting null raises DetachedCentralContent,
			// and any other value raises AttachedCentralContent; switching goes through null so
			// listeners see a detach and then an attach.
			set
			{
				if (_currentNullableCentralContent == value)
					return;

				_currentNullableCentralContent = value;

				if (_currentNullableCentralContent == null)
					RaiseDetachedCentralContent();
				else
					RaiseAttachedCentralContent();
			}
		}

		internal GroupTrackingStepProcessor ActiveStepProcessor => _groupTrackingStepProcessor;

		/// <summary>
		/// The channels filter also serves as the panel's settings controller.
		/// </summary>
		ILPanelSettingsController ILPanelContent.NullableSettingsController => _channelsFilter;

		/// <summary>
		/// _lastCount is the left checked-list size minus one as of the last add or remove.
		/// _localCount is a running selection total that is reset when a search starts, raised by
		/// the checked patterns when a search finishes, and adjusted on each add or remove.
		/// </summary>
		private int _lastCount;
		private int _localCount;

		/// <summary>
		/// Every dependency except trajectoryBuilder, analyseSystemFabric and commonConfig is
		/// checked for null. The filter, model, view models and views are created in dependency
		/// order, and each one's events are hooked as soon as it exists.
		/// </summary>
		public CrossCameraTrackingPanel(ICrossCameraTrackingService crossCameraTrackingService, GroupTrackingStepProcessor groupTrackingStepProcessor, ITrajectoryBuilder trajectoryBuilder,
			IAnalyseSystemFabric analyseSystemFabric, IChannelNameProvider channelNameProvider, IChannelsConfigReader channelsConfigReader, IMultiServerConfigReader multiServerConfigReader, HelpConstructor helpConstructor
			, IControlVisualSelector controlVisualSelector,
			IFrameDecodingService frameDecodingService, IArchiveFramesReceiverFabric archiveFramesReceiverFabric, IClientLibServicesFabric clientLibServicesFabric, 
			IArchiveEventsReader archiveEventsReader, CommonConfig commonConfig, ISecObjectDescription rootSecObjectDescription, bool firstStepForward = true, bool isPlansAvaliable = true)
		{
			if (crossCameraTrackingService == null)
				throw new ArgumentNullException(nameof(crossCameraTrackingService));
			if (groupTrackingStepProcessor == null)
				throw new ArgumentNullException(nameof(groupTrackingStepProcessor));
			if (channelNameProvider == null)
				throw new ArgumentNullException(nameof(channelNameProvider));
			if (channelsConfigReader == null)
				throw new ArgumentNullException(nameof(channelsConfigReader));
			if (multiServerConfigReader == null)
				throw new ArgumentNullException(nameof(multiServerConfigReader));
			if (helpConstructor == null)
				throw new ArgumentNullException(nameof(helpConstructor));
			if (controlVisualSelector == null)
				throw new ArgumentNullException(nameof(controlVisualSelector));
			if (frameDecodingService == null)
				throw new ArgumentNullException(nameof(frameDecodingService));
			if (archiveFramesReceiverFabric == null)
				throw new ArgumentNullException(nameof(archiveFramesReceiverFabric));
			if (clientLibServicesFabric == null)
				throw new ArgumentNullException(nameof(clientLibServicesFabric));
			if (archiveEventsReader == null)
				throw new ArgumentNullException(nameof(archiveEventsReader));
			if (rootSecObjectDescription == null)
				throw new ArgumentNullException(nameof(rootSecObjectDescription));

			_channelNameProvider = channelNameProvider;
			_channelsConfigReader = channelsConfigReader;
			_multiServerConfigReader = multiServerConfigReader;
			_groupTrackingStepProcessor = groupTrackingStepProcessor;
			_trajectoryBuilder = trajectoryBuilder;
			_archiveIntervalsComposer = new CrossCameraArchiveIntervalsComposer(crossCameraTrackingService);
			// The filter needs the concrete FrameDecodingService, so any other
			// IFrameDecodingService implementation makes this cast throw.
			_channelsFilter = new CrossCameraTrackingChannelsFilter(rootSecObjectDescription, GetChannelsWithIndexator(commonConfig), (FrameDecodingService)frameDecodingService);
			_channelsFilter.ChannelsConfigChanged += ChannelsFilterOnChannelsConfigChanged;

			_firstStepForward = firstStepForward;
			_commonConfig = commonConfig;
			var analyseSystem = analyseSystemFabric.CreateAnalyseSystem();
			var mcIndexToolTipBuilder = new McIndexToolTipBuilder(analyseSystem);
			var motionObjectToolTipCreator = new MotionObjectToolTipCreator(_groupTrackingStepProcessor, mcIndexToolTipBuilder);
			_crossCameraTrackingModel = new CrossCameraTrackingModel(groupTrackingStepProcessor, _channelsFilter, channelNameProvider);
			_crossCameraTrackingModel.CrossCameraSearchFinished += CrossCameraTrackingModelOnCrossCameraSearchFinished;
			_crossCameraTrackingModel.CrossCameraSearchStarted += CrossCameraTrackingModelOnCrossCameraSearchStarted;
			_crossCameraTrackingModel.CrossCameraSearchNoArchive += CrossCameraTrackingModelOnCrossCameraSearchNoArchive;
			var patternDrawer = new PatternDrawer(analyseSystem);
			var frameLoader = new FrameLoader(frameDecodingService, archiveFramesReceiverFabric, FrameLoadingMode.Default);
			var crossCameraTrackingStepProcessor = groupTrackingStepProcessor;
			var firstPattern = new CrossCameraMotionObjectViewModel(_crossCameraTrackingModel.FirstPattern, motionObjectToolTipCreator, crossCameraTrackingStepProcessor, true);
			// The drawn pattern image is set first, and a decoded archive frame replaces it when
			// one loads, so the frame wins whenever both exist.
			var firstPatternImage = patternDrawer.GetPatternImage(GetIndex(firstPattern.Model.BaseMotionObject.VisualizeData));
			if (firstPatternImage != null)
				firstPattern.Image = firstPatternImage;
			var frame = frameLoader.GetFrame(firstPattern.Model.BaseMotionObject.VisualizeData);
			if (frame != null)
				firstPattern.Image = frame.GetBitmapSource();
			_leftViewModel = new CrossCameraTrackingLeftViewModel(_crossCameraTrackingModel, firstPattern, isPlansAvaliable);
			_leftViewModel.VideoTrajectoryCommandInvoked += LeftViewModelOnVideoTrajectoryStarted;
			_leftViewModel.VideoStarted += LeftViewModelOnVideoStarted;
			_leftViewModel.SlideShowStarted += LeftViewModelOnSlideShowStarted;
			_leftViewModel.CheckedPatternsPresented += LeftViewModelOnCheckedPatternsPresented;
			// ElementAdded and ElementRemoved each get two handlers, and the count handler is
			// subscribed first, so it runs before the pattern is raised as selected or unselected.
			_leftViewModel.ElementAdded += LeftViewModelOnElementsCountChanged;
			_leftViewModel.ElementAdded += LeftViewModelOnElementAdded;

			_leftViewModel.ElementRemoved += LeftViewModelOnElementsCountChanged;
			_leftViewModel.ElementRemoved += LeftViewModelOnElementRemoved;
			_leftViewModel.ShowHelpStateChanged += LeftViewModelOnShowHelpStateChanged;

			_bottomViewModel = new CrossCameraBottomViewModel(crossCameraTrackingStepProcessor, _crossCameraTrackingModel, _leftViewModel, _leftViewModel, motionObjectToolTipCreator,
				patternDrawer, frameLoader);
			_bottomViewModel.TimeIntervalChanged += BottomViewModelOnTimeIntervalChanged;
			_bottomViewModel.AllPatternsAreSelected += BottomViewModelOnAllPatternsAreSelected;
			_bottomView = new CrossCameraTrackingBottom {DataContext = _bottomViewModel};
			_leftView = new CrossCameraTrackingLeft {DataContext = _leftViewModel};

			_controlVisualSelector = controlVisualSelector;
			_frameDecodingService = frameDecodingService;
			_archiveFramesReceiverFabric = archiveFramesReceiverFabric;
			_clientLibServicesFabric = clientLibServicesFabric;
			_archiveEventsReader = archiveEventsReader;
			_helpConstructor = helpConstructor;
			// The tracking view opens on the step processor's starting motion object.
			_trackingView = new TrackingView.TrackingView(channelNameProvider, ActiveStepProcessor.StartCrossCameraMotionObjectModel, archiveFramesReceiverFabric, _channelsConfigReader, multiServerConfigReader);
			_mainContent = new UndockableContent(Strings.GUI.CrossCameraTracking.SelectedObject, false, false, _trackingView);
		}

		/// <summary>
		/// Clears all outside subscribers and unhooks the view-model handlers before disposing the
		/// owned objects.
		/// </summary>
		public void Dispose()
		{
			PatternSelected = null;
			PatternUnselected = null;
			AttachedCentralContent = null;
			DetachedCentralContent = null;
			_leftViewModel.VideoTrajectoryCommandInvoked -= LeftViewModelOnVideoTrajectoryStarted;
			_leftViewModel.VideoStarted -= LeftViewModelOnVideoStarted;
			_leftViewModel.SlideShowStarted -= LeftViewModelOnSlideShowStarted;
			_leftViewModel.CheckedPatternsPresented -= LeftViewModelOnCheckedPatternsPresented;

			_leftViewModel.ElementAdded -= LeftViewModelOnElementsCountChanged;
			_leftViewModel.ElementRemoved -= LeftViewModelOnElementsCountChanged;

			_leftViewModel.ElementAdded -= LeftViewModelOnElementAdded;

			_leftViewModel.ElementRemoved -= LeftViewModelOnElementRemoved;

			_bottomViewModel.TimeIntervalChanged -= BottomViewModelOnTimeIntervalChanged;
			_bottomViewModel.AllPatternsAreSelected -= BottomViewModelOnAllPatternsAreSelected;

			// Any exception is logged rather than rethrown, and disposals after the one that
			// failed are skipped.
			try
			{
				_channelsFilter.Dispose();
				_helpProvider.Dispose();
				_bottomViewModel.Dispose();
				_leftViewModel.Dispose();
				// A using block on a null reference disposes nothing, so this also covers the case
				// where the checked patterns were never presented.
				using (_checkedPatternsViewModel)
				{
				}
			}
			catch (Exception ex)
			{
				ex.LogException("Exception occurs while Disposing. Error C421");
			}
		}

		/// <summary>
		/// Creates a fresh help provider, lets both view models react to being shown, and then puts
		/// the main view in the central area, which raises AttachedCentralContent.
		/// </summary>
		public void Attach()
		{
			_helpProvider = new CrossCameraTrackingHelpProvider(_helpConstructor, _bottomView);
			_bottomViewModel.OnShow(_firstStepForward);
			_leftViewModel.OnShow();
			NullableCentralContent = _mainContent;
			UserActionRegister.RegisterActionFromCurrentUser(UserActionType.OpeningSearchCameraCross);
		}

		/// <summary>
		/// Logs the closing action and then disposes the whole panel.
		/// </summary>
		public void Detach()
		{
			UserActionRegister.RegisterActionFromCurrentUser(UserActionType.ClosingSearchCameraCross);
			Dispose();
		}

		/// <summary>
		/// Only hiding has an effect: all tooltips are removed, and nothing happens when the panel
		/// is shown again.
		/// </summary>
		public void OnHidenStateChanged(bool isHiden)
		{
			if (isHiden)
				_helpProvider.HideAllToolTips();
		}

		private void BottomViewModelOnTimeIntervalChanged()
		{
			// Passes null instead of a specific pattern, so PatternUnselected handlers must accept
			// null.
			RaisePatternUnselected(null);
		}

		private void BottomViewModelOnAllPatternsAreSelected()
		{
			// An empty pattern list shows the not-found help; otherwise the user is prompted to
			// keep selecting.
			if (_bottomViewModel.PatternsList.Count == 0)
				ShowHelpPatternsNotFound();
			else
				ShowHelpContinueSelectPatterns();
		}

		/// <summary>
		/// Adds the checked patterns in the bottom list to the total that was reset at search
		/// start. When the list is empty, it also shows the not-found help and flashes the
		/// navigation buttons.
		/// </summary>
		private void CrossCameraTrackingModelOnCrossCameraSearchFinished()
		{
			foreach (var model in _bottomViewModel.PatternsList)
			{
				if (model.IsChecked)
					_localCount++;
			}
			if (_bottomViewModel.PatternsList.Count != 0)
				return;
			ShowHelpPatternsNotFound();
			_bottomViewModel.StartFlashingNavigateButtons();
		}

		private void CrossCameraTrackingModelOnCrossCameraSearchNoArchive()
		{
			// The help receives whether the archive start has been reached, and the navigation
			// buttons flash as with an empty result.
			ShowHelpArchiveEndReached(_groupTrackingStepProcessor.IsArchiveStartReached);
			_bottomViewModel.StartFlashingNavigateButtons();
		}

		/// <summary>
		/// Resets the selection total, clears tooltips and hooks a one-shot handler for the first
		/// pattern that arrives.
		/// </summary>
		private void CrossCameraTrackingModelOnCrossCameraSearchStarted()
		{
			_localCount = 0;
			_helpProvider.HideAllToolTips();
			_crossCameraTrackingModel.RecievedNewPatternWithIndex += TrackingModelOnRecievedFirstPattern;
		}

		private void LeftViewModelOnElementAdded(CrossCameraMotionObjectViewModel crossCameraMotionObjectViewModel)
		{
			RaisePatternSelected(crossCameraMotionObjectViewModel.Model.BaseMotionObject);
		}

		/// <summary>
		/// Turns the list-size change into a delta. Example: with _lastCount 0, an add that makes
		/// the list hold 2 gives 2 - 0 - 1 = 1, so _localCount goes up by 1 and refine help shows
		/// if the total is positive; a later remove back to 1 gives 1 - 1 - 1 = -1. A total of zero
		/// shows select-patterns help, and a negative total shows nothing.
		/// </summary>
		private void LeftViewModelOnElementsCountChanged(CrossCameraMotionObjectViewModel crossCameraMotionObjectViewModel)
		{
			var nowCount = _leftViewModel.CheckedList.Count - _lastCount - 1;
			_localCount += nowCount;
			if (_localCount > 0)
				ShowRefineHelp();
			else if (_localCount == 0)
				ShowHelpSelectPatterns();
			_lastCount = _leftViewModel.CheckedList.Count - 1;
		}

		private void TrackingModelOnRecievedFirstPattern(CrossCameraMotionObjectModel newPattern)
		{
			// Unhooks itself first, so only the first pattern after a search start shows
			// select-patterns help.
			_crossCameraTrackingModel.RecievedNewPatternWithIndex -= TrackingModelOnRecievedFirstPattern;
			ShowHelpSelectPatterns();
		}

		private void LeftViewModelOnElementRemoved(CrossCameraMotionObjectViewModel crossCameraMotionObjectViewModel)
		{
			RaisePatternUnselected(crossCameraMotionObjectViewModel.Model.BaseMotionObject);
		}

		/// <summary>
		/// Stores the flag for later help calls, and when help is switched off it also clears the
		/// tooltips already shown.
		/// </summary>
		private void LeftViewModelOnShowHelpStateChanged(bool isShowHelp)
		{
			_helpProvider.IsShowHelp = isShowHelp;
			if (!isShowHelp)
				_helpProvider.HideAllToolTips();
		}

		private void ShowHelpPatternsNotFound()
		{
			// Help is shown only while the central area is empty or shows the main view, never
			// over a slide show, video or editor. The same guard opens each ShowHelp method below.
			if (NullableCentralContent != null && NullableCentralContent != _mainContent)
				return;
			_helpProvider.HideAllToolTips();
			_helpProvider.ShowHelpPatternsNotFounded();
		}

		private void ShowHelpArchiveEndReached(bool canGoForward)
		{
			if (NullableCentralContent != null && NullableCentralContent != _mainContent)
				return;
			_helpProvider.HideAllToolTips();
			_helpProvider.ShowHelpArchiveEndReached(canGoForward);
		}

		private void ShowHelpSelectPatterns()
		{
			if (NullableCentralContent != null && NullableCentralContent != _mainContent)
				return;
			_helpProvider.HideAllToolTips();
			_helpProvider.ShowHelpSelectPatterns();
		}

		private void ShowHelpContinueSelectPatterns()
		{
			if (NullableCentralContent != null && NullableCentralContent != _mainContent)
				return;
			_helpProvider.HideAllToolTips();
			_helpProvider.ShowHelpContinueSelectPatterns();
		}

		private void ShowRefineHelp()
		{
			if (NullableCentralContent != null && NullableCentralContent != _mainContent)
				return;
			_helpProvider.HideAllToolTips();
			_helpProvider.ShowRefineHelp();
		}

		private void LeftViewModelOnCheckedPatternsPresented()
		{
			// Like the slide show, video and trajectory handlers, this clears the visual selection
			// and tooltips and then swaps the central content. It also disables the bottom view
			// until ContentOnClosed enables it again.
			_controlVisualSelector.ResetVisualSelect();
			_bottomView.IsEnabled = false;
			_helpProvider.HideAllToolTips();

			_checkedPatternsViewModel?.Dispose();
			_checkedPatternsViewModel = new CheckedPatternsViewModel(_leftViewModel);
			var checkedPatternsPresenter = new CheckedPatternsPresenter
				{ DataContext = _checkedPatternsViewModel };
			// Clearing the content first raises the detach event before the new content raises
			// attach.
			NullableCentralContent = null;
			var content = new UndockableContent(Strings.GUI.CrossCameraTracking.EditChosen, false, true, checkedPatternsPresenter);
			NullableCentralContent = content;
			// Closed is hooked after the content is shown, and ContentOnClosed removes it again.
			content.Closed += ContentOnClosed;
			// Layout is updated before the content is visually selected and help tooltips are
			// anchored to its controls.
			content.UpdateLayout();
			_controlVisualSelector.VisualSelect(content);
			_helpProvider.ShowHelpBrowseChosen(checkedPatternsPresenter, content);
		}

		private void LeftViewModelOnSlideShowStarted()
		{
			_controlVisualSelector.ResetVisualSelect();
			_bottomView.IsEnabled = false;
			_helpProvider.HideAllToolTips();
			var archiveBitmapSourceService  = new ArchiveBitmapSourceService(_frameDecodingService, _archiveEventsReader);
			var slideShowViewModel =
				new SlideShowViewModel(new SlideShowService(_leftViewModel, archiveBitmapSourceService));

			var slideShowView = new SlideShowView
			{
				DataContext = slideShowViewModel
			};
			NullableCentralContent = null;
			var content = new UndockableContent(Strings.GUI.CrossCameraTracking.SlideShow, false, true, slideShowView);
			NullableCentralContent = content;
			content.Closed += ContentOnClosed;
			content.UpdateLayout();
			_controlVisualSelector.VisualSelect(content);
			_helpProvider.ShowHelpSlideShow(slideShowView, content);
		}

		private void LeftViewModelOnVideoStarted()
		{
			_controlVisualSelector.ResetVisualSelect();
			_bottomView.IsEnabled = false;
			_helpProvider.HideAllToolTips();
			// The video covers archive intervals composed from the base motion objects of every
			// checked entry.
			var objects = _leftViewModel.CheckedList.Select(o => o.Model.BaseMotionObject).ToList();
			var archiveIntervals = _archiveIntervalsComposer.ComposeArchiveIntervals(objects);
			NullableCentralContent = null;
			var content = new UndockableContent(Strings.GUI.CrossCameraTracking.Video, false, true, 
				new CrossCameraTrackingVideoView(_frameDecodingService, _archiveFramesReceiverFabric, 
				_clientLibServicesFabric, archiveIntervals, _channelNameProvider, _channelsConfigReader, _multiServerConfigReader));
			NullableCentralContent = content;
			content.Closed += ContentOnClosed;
			content.UpdateLayout();
			_controlVisualSelector.VisualSelect(content);
			_helpProvider.ShowHelpVideo(content);
		}

		/// <summary>
		/// Assumes the current central content is the one that raised Closed. It unhooks and
		/// disposes that content, re-enables the bottom view and restores the main view.
		/// </summary>
		private void ContentOnClosed()
		{
			_controlVisualSelector.ResetVisualSelect();
			_bottomView.IsEnabled = true;
			_helpProvider.HideAllToolTips();
			NullableCentralContent.Closed -= ContentOnClosed;
			((IDisposable)NullableCentralContent).Dispose();
			NullableCentralContent = _mainContent;
			_mainContent.UpdateLayout();
		}

		private void LeftViewModelOnVideoTrajectoryStarted()
		{
			_controlVisualSelector.ResetVisualSelect();
			_helpProvider.HideAllToolTips();

			// The builder is initiated with the same objects whose intervals the trajectory view
			// model receives.
			var objects = _leftViewModel.CheckedList.ToList().Select(x => x.Model.BaseMotionObject).ToList();
			var archiveIntervals = _archiveIntervalsComposer.ComposeArchiveIntervals(objects);
			_trajectoryBuilder.Initiate(objects);
			var trajectoryVm = new VideoTrajectoryVm(_commonConfig, archiveIntervals, _trajectoryBuilder);
			var videoTrajectory = new VideoTrajectory(_frameDecodingService, _archiveFramesReceiverFabric, _clientLibServicesFabric, _channelNameProvider, _channelsConfigReader, _multiServerConfigReader)
			{
				DataContext = trajectoryVm
			};

			NullableCentralContent = null;
			var content = new UndockableContent(Strings.GUI.CrossCameraTracking.VideoTrajectory, false, true, videoTrajectory);
			NullableCentralContent = content;
			content.Closed += ContentOnClosed;
			content.UpdateLayout();
			_controlVisualSelector.VisualSelect(content);
			_helpProvider.ShowHelpVideoTrajectory(content);
		}

		/// <summary>
		/// Returns null when the link carries no index; otherwise it converts the index through the
		/// shared converter instance.
		/// </summary>
		private static TotalIndex GetIndex(FramePartLink visualizeData)
		{
			if (visualizeData.index == null)
				return null;
			return TotalIndexConverter.GetInstance().ToTotalIndex(visualizeData.index);
		}

		private void RaiseAttachedCentralContent()
		{
			var handler = AttachedCentralContent;
			if (handler != null)
				handler();
		}

		private void RaiseDetachedCentralContent()
		{
			var handler = DetachedCentralContent;
			if (handler != null)
				handler();
		}

		/// <summary>
		/// Keeps the processor's indexed channels that have a binding in the config and whose
		/// archive is open to the current user's group. Example: of channels A, B and C, if C has
		/// no binding and B's archive is forbidden for that group, only A is kept.
		/// </summary>
		private List<Guid> GetChannelsWithIndexator(CommonConfig commonConfig)
		{
			return _groupTrackingStepProcessor.GetChannelsWithIndexator()
				.Where(channelId => commonConfig.ChannelsBindings.TryGetValue(channelId, out var binding) && !binding.IsArchiveForbidden(Support.AuthBase.CurrentUser?.Group))
				.ToList();
		}

		/// <summary>
		/// Moves the tracking view to the pattern before outside subscribers are told.
		/// </summary>
		private void RaisePatternSelected(Pattern pattern)
		{
			_trackingView.ShowPattern(pattern);
			var handler = PatternSelected;
			if (handler != null)
				handler(pattern);
		}

		private void RaisePatternUnselected(Pattern pattern)
		{
			var handler = PatternUnselected;
			if (handler != null)
				handler(pattern);
		}

		/// <summary>
		/// A changed channel filter reloads the bottom list for the interval already chosen.
		/// </summary>
		private void ChannelsFilterOnChannelsConfigChanged()
		{
			_bottomViewModel.UpdatePatternsForCurrentInterval();
		}
	}
}
