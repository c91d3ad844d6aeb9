/*
 * Hosts an archive viewer set up as a plain image view with most controls turned off, and shows a
 * motion pattern in it. ShowPattern moves the viewer to the pattern's channel and time, waits, and
 * then draws the pattern's rectangle. The constructor shows the starting pattern right away, and
 * Dispose releases the viewer.
 */
using System;
using System.Threading.Tasks;
using GUISDK;

namespace Gardalor.GUI.CrossCameraTracking.TrackingView
{
	public partial class TrackingView: ICloseableContent, IDisposable
	{
		public event Action Closed;

		public TrackingView(IChannelNameProvider channelNameProvider, Pattern startPattern, IArchiveFramesReceiverFabric archiveFramesReceiverFabric, Config.IChannelsConfigReader channelsConfigReader, Config.IMultiServerConfigReader multiServerConfigReader)
		{
			if (channelNameProvider == null)
				throw new ArgumentNullException(nameof(channelNameProvider));
			if (archiveFramesReceiverFabric == null)
				throw new ArgumentNullException(nameof(archiveFramesReceiverFabric));
			if (channelsConfigReader == null)
				throw new ArgumentNullException(nameof(channelsConfigReader));
			if (multiServerConfigReader == null)
				throw new ArgumentNullException(nameof(multiServerConfigReader));

			InitializeComponent();
			// The viewer is initialized before its settings are applied, and both happen before
			// the first pattern is shown.
			var archViewerInitParams = new TrackingViewArchiveViewerInitParams();
			ArcViewer.Initialize(archViewerInitParams);
			var settings = new ArchiveViewerSettings(new ArchiveViewerPresentationFabric(archiveFramesReceiverFabric, channelsConfigReader, multiServerConfigReader))
			{
				DisplayMode = Config.ChannelDisplayModes.OnlyImage,
				IsHideFragmentsBtnVisible = true,
				IsArchivePlaySpeedSliderVisible = false,
				ShowPlugins = false,
				UseContextMenu = false,
				IsAdditionalContextMenuDisabled = true,
				IsDateTimePickerVisible = false,
				ShouldStartPlay = false,
				IsNeedRelocateButtons = false,
				ZoomEnabled = false,
				IsPrintBtnVisible = false,
				IsSaveBtnVisible = false,
				LoadFragmentsAndShowFragmentsPanel = false,
				DisableShowActionsPanelByDefault = true,
				HoverSelectionIsEnabled = true,
				IsArchiveGridMode = false
			};

			ArcViewer.ApplySettings(settings);
			ShowPattern(startPattern);
		}

		public void Dispose()
		{
			Closed = null;
			ArcViewer.Dispose();
		}

		/// <summary>
		/// The view never blocks closing.
		/// </summary>
		public bool TryClose()
		{
			return true;
		}
		
		/// <summary>
		/// Being async void, this returns to the caller at the await, and the rectangle is drawn
		/// one second later. Callers cannot await it, and exceptions after the await do not reach
		/// them.
		/// </summary>
		public async void ShowPattern(Pattern currentPattern)
		{
			FindNearestFrame(currentPattern);

			//ожидание начала проигрывания ролика в окне архива
			await Task.Delay(TimeSpan.FromSeconds(1));

			ArcViewer.DrawRect(currentPattern.MotionObjectRect);
		}

		private void FindNearestFrame(Pattern currentPattern)
		{
			// A different channel needs a channel switch to the pattern time; on the same channel,
			// the viewer only seeks to the nearest video frame.
			if (ArcViewer.ChannelId != currentPattern.ChannelId)
				ArcViewer.GoToChannel(currentPattern.ChannelId, currentPattern.CurrentPatternTime);
			else
				ArcViewer.MoveToNearestVideoFrame(currentPattern.CurrentPatternTime);
		}
	}
}
