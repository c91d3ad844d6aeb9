/*
 * Builds GUISDK archive and real-time viewers from configuration services passed to the
 * constructor. Each create call returns a new viewer that is initialized first and then given its
 * settings. It also hands out a logger obtained by a fixed name.
 */
using Gardalor.Archiving;
using Gardalor.Config;
using GUISDK;
using System;

namespace Gardalor.GUI
{
	internal class SdkGuiFabric : IService, ISdkGuiFabric
	{
		private readonly IArchiveFramesReceiverFabric _archiveFramesReceiverFabric;
		private readonly IChannelsConfigReader _channelsConfigReader;
		private readonly IMultiServerConfigReader _multiServerConfigReader;
		private readonly ITimeZoneSettingsProvider _timeZoneSettingsProvider;
		private readonly IArchiveIntervalsProvider _archiveIntervalsProvider;

		public SdkGuiFabric(
			IArchiveFramesReceiverFabric archiveFramesReceiverFabric,
			IChannelsConfigReader channelsConfigReader,
			IMultiServerConfigReader multiServerConfigReader,
			ITimeZoneSettingsProvider timeZoneSettingsProvider,
			IArchiveIntervalsProvider archiveIntervalsProvider)
		{
			// Only these three dependencies are null-checked; the time zone and archive interval
			// providers are stored as given.
			if (archiveFramesReceiverFabric == null) throw new ArgumentNullException(nameof(archiveFramesReceiverFabric));
			if (channelsConfigReader == null) throw new ArgumentNullException(nameof(channelsConfigReader));
			if (multiServerConfigReader == null) throw new ArgumentNullException(nameof(multiServerConfigReader));

			_archiveFramesReceiverFabric = archiveFramesReceiverFabric;
			_channelsConfigReader = channelsConfigReader;
			_multiServerConfigReader = multiServerConfigReader;
			_timeZoneSettingsProvider = timeZoneSettingsProvider;
			_archiveIntervalsProvider = archiveIntervalsProvider;
		}


		public IPluginArchiveViewer CreateArchiveViewer()
		{
			var resultArchiveViewer = new ArchiveViewer();

			// Each archive viewer gets its own presentation fabric built from the three readers,
			// and uses freestyle layout with print, save, plugins and hover selection enabled.
			ArchiveViewerSettings settings = new ArchiveViewerSettings(new ArchiveViewerPresentationFabric(
				_archiveFramesReceiverFabric, _channelsConfigReader, _multiServerConfigReader),
				_archiveIntervalsProvider)
			{ DisplayMode = ChannelDisplayModes.Freestyle, IsPrintBtnVisible = true, IsSaveBtnVisible=true, ShowPlugins = true, HoverSelectionIsEnabled = true };

			// Both create methods call Initialize before ApplySettings.
			resultArchiveViewer.Initialize(new PluginArchiveViewerInitParam(_timeZoneSettingsProvider));
			resultArchiveViewer.ApplySettings(settings);

			return resultArchiveViewer;
		}

		public IPluginRtViewer CreatePluginRtVideoViewer()
		{
			var resultRtViewer = new RtViewer();

			// The live viewer only sets freestyle layout and keeps the other settings at their
			// defaults.
			var settings = new RtViewerSettings()
			{
				DisplayMode = ChannelDisplayModes.Freestyle,
			};

			var initParams = new PluginRtViewerInitParams(_channelsConfigReader, _timeZoneSettingsProvider);

			resultRtViewer.Initialize(initParams);
			resultRtViewer.ApplySettings(settings);
			return resultRtViewer;
		}

		/// <summary>
		/// Every call asks Logger.FromName for the logger under this fixed name.
		/// </summary>
		public IMcLogger GetAlrMgrLogger() => Logger.FromName("GuiSdkError");
	}
}
