/*
 * Shows a cross-camera tracking clip as one continuous archive channel, made by joining an ordered
 * list of archive intervals from different cameras. The constructor checks its services and builds
 * a provider creator over the intervals. It then configures the archive viewer with a single
 * synthetic channel that spans the first interval's start to the last interval's end, and starts
 * playback at that start. As frames are shown, the viewer reports each frame time, and the view
 * looks up which interval holds that time so it can label the footage with that camera's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Gardalor.ClientServer.ClientLib;
using Gardalor.Config;
using GUISDK;

namespace Gardalor.GUI.CrossCameraTracking
{
	public partial class CrossCameraTrackingVideoView : ICloseableContent, IDisposable
	{
		public event Action Closed;

		/// <summary>
		/// The intervals are kept for the view's lifetime; `SetChannelNameByTime` searches them on
		/// every visualized frame.
		/// </summary>
		private readonly List<IOrderingInterval> _archiveOrderingIntervals;
		/// <summary>
		/// Kept after initialization because `SetChannelNameById` changes the displayed channel
		/// name through this object while playback runs.
		/// </summary>
		private readonly CrossCameraTrackingViewerInitParams _arcViewerInitParams;
		private readonly IChannelNameProvider _channelNameProvider;

	    public CrossCameraTrackingVideoView(
            IFrameDecodingService frameDecodingService, 
            IArchiveFramesReceiverFabric archiveFramesReceiverFabric,
            IClientLibServicesFabric clientLibServicesFabric,
            List<IOrderingInterval> archiveOrderingIntervals,
	        IChannelNameProvider channelNameProvider,
            IChannelsConfigReader channelsConfigReader,
            IMultiServerConfigReader multiServerConfigReader)
		{
            if (frameDecodingService == null)
                throw new ArgumentNullException("frameDecodingService");
            if (archiveFramesReceiverFabric == null)
                throw new ArgumentNullException("archiveFramesReceiverFabric");
            if (clientLibServicesFabric == null)
                throw new ArgumentNullException("clientLibServicesFabric");
            if (archiveOrderingIntervals == null)
                throw new ArgumentNullException("archiveOrderingIntervals");
			if (channelNameProvider == null)
				throw new ArgumentNullException("channelNameProvider");
			if(channelsConfigReader == null)
				throw new ArgumentNullException("channelsConfigReader");
            if (multiServerConfigReader == null)
                throw new ArgumentNullException("multiServerConfigReader");

			InitializeComponent();

			_channelNameProvider = channelNameProvider;

			_archiveOrderingIntervals = archiveOrderingIntervals;

		    // This id exists only inside this view: the exporting channel below and `GoToChannel`
		    // must use the same value, or the viewer would not find the channel.
		    var channelId = Guid.NewGuid();

            var providerCreator = new CrossCameraTrackingArchiveProviderCreator(
                archiveFramesReceiverFabric, clientLibServicesFabric, _archiveOrderingIntervals, channelsConfigReader, multiServerConfigReader);

            // The span uses index 0 for the start and `Last()` for the end, so the intervals must
            // be in time order, and an empty list throws here.
            _arcViewerInitParams = new CrossCameraTrackingViewerInitParams(new CrossCameraTrackingArchiveExportable(frameDecodingService)
            {
                DateTimeUtcStart = _archiveOrderingIntervals[0].DateTimeUtcStart,
                DateTimeUtcEnd = _archiveOrderingIntervals.Last().DateTimeUtcEnd,
                ProviderCreator = providerCreator,
                ExportingChannels = new List<ExportingChannelProperties>
                    {
                        new ExportingChannelProperties(channelId, Localization.Strings.GUI.CrossCameraTracking.CrossCameraTrackingText, false,
                            RotationModes.Original, Guid.NewGuid(), false)
                    }
            });

            ArcViewer.Initialize(_arcViewerInitParams);

            var selectArchiveViewerSettings = new ArchiveViewerSettings(providerCreator)
            {
                DisplayMode = ChannelDisplayModes.Single,
                IsHideFragmentsBtnVisible = false,
                IsArchivePlaySpeedSliderVisible = true,
                ShowPlugins = false,
                UseContextMenu = true,
                IsAdditionalContextMenuDisabled = true,
                IsDateTimePickerVisible = false,
                ShouldStartPlay = true,
                IsNeedRelocateButtons = true,
            };
            ArcViewer.ApplySettings(selectArchiveViewerSettings);

            ArcViewer.FrameVisualized += SetChannelNameByTime;

		    // The handler is attached before this call, so it is already in place when playback is
		    // sent to the first interval's start.
		    ArcViewer.GoToChannel(channelId, _archiveOrderingIntervals[0].DateTimeUtcStart);
		}

	    public void Dispose()
		{
			// Setting `Closed` to null drops all subscribers, so nothing is notified after
			// disposal.
			Closed = null;
			ArcViewer.Dispose();
		}

		/// <summary>
		/// Closing is never refused.
		/// </summary>
		public bool TryClose()
		{
			return true;
		}

		private void SetChannelNameByTime(DateTime dateTime)
		{
			// Each interval is half-open, so a time on a shared boundary goes to the later
			// interval. For example, with A on [10:00, 10:05) and B on [10:05, 10:10), a frame at
			// 10:05 is labelled B.
			var exportFragmentInterval = _archiveOrderingIntervals.FirstOrDefault(interval => interval.DateTimeUtcStart <= dateTime && dateTime < interval.DateTimeUtcEnd);
			// When a frame time falls in a gap between intervals, the previous name stays on
			// screen.
			if (exportFragmentInterval == null)
				return;

			SetChannelNameById(exportFragmentInterval.ChannelId);
		}

		private void SetChannelNameById(Guid channelId)
		{
			var channelName = _channelNameProvider.GetChannelNameById(channelId);
			_arcViewerInitParams.SetChannelName(channelName);
		}
	}
}
