/*
 * Builds the doorphone call-log window around a view bound to the given view model, then
 * subscribes to the log model's events so that each incoming event updates the list and switches
 * between archive and live video. End-of-call events mark the channel's entries out of date and
 * stop live video. Call-processed events either flag the newest entry as taken by another client
 * or, when this client accepted, start live video with two-way sound. Any other event becomes a
 * new call entry. Video changes are posted through the view's dispatcher.
 */
using System;
using System.Linq;
using System.Windows;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.GUI.Doorphone.Models;
using Gardalor.GUI.Doorphone.ViewModels;
using Gardalor.GUI.Doorphone.Views;
using Gardalor.RealTimeFrameProviding;
using GUISDK;
using static Localization.Strings.GUI;

namespace Gardalor.GUI.Doorphone
{
	internal static class DoorphoneWindowFactory
	{

		public static DoorphoneWindow Create(DependencyObject owner, DoorphoneLogModel doorphoneLogModel,
			DoorphoneLogViewModel doorphoneLogViewModel, ChannelsConfig channelsConfig,
			IRtChannelsProvider rtChannelsProvider)
		{
			var doorphoneLogView = new DoorphoneLogView { DataContext = doorphoneLogViewModel };

			//Глупо, но если этого не сделать, архивное видео не откроется
			doorphoneLogView.ArcViewer.ApplySettings(doorphoneLogViewModel.ArchiveSetting);

			var result = new DoorphoneWindow
			{
				Title = DoorphoneLog.DoorphoneLogCaption,
				Owner = owner.FindAncestor<Window>(),

				ResizeMode = ResizeMode.CanResize,

				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				Content = doorphoneLogView,

				//Не забыть так же поставить в xaml!
				MinWidth = 320,
				MinHeight = 240
			};



			doorphoneLogModel.EventReceived += (s, a) =>
			{
				if (a.Value.RawEvent is DeviceDoorphoneEndOfCallEvent)
				{
					doorphoneLogViewModel.SetAllEventsOutOfDate(a.Value.ChannelId);
					doorphoneLogView.Dispatcher.BeginInvoke(new Action(() => StopCallLiveVideo(doorphoneLogView, a.Value.ChannelId)));
					return;
				}

				var callAcceptedEvent = a.Value.RawEvent as DoorphoneCallProcessedEvent;

				if (callAcceptedEvent != null)
				{
					var firstVm = doorphoneLogViewModel.Events.FirstOrDefault();


					if (firstVm == null)
						return;

					// Another client's acceptance wins unless we are also answering and ours came
					// first. For example, if ours was at t=5s and theirs at t=3s, the newest entry
					// is marked as taken elsewhere. If theirs was at t=7s, nothing changes.
					var areWeTryingToAnswer = firstVm.AreWeTryingToAnswer;

					//Если это не я ответил 
					if (callAcceptedEvent.AcceptorId != doorphoneLogModel.Id)
					{
						if (!areWeTryingToAnswer || callAcceptedEvent.EventTime < firstVm.CallAcceptedTimeUtc)

						{
							firstVm.IsCallReceivedByAnotherClient = true;
							doorphoneLogViewModel.SetAllEventsOutOfDate(a.Value.ChannelId);
							return;
						}

					}
					else
					{
						doorphoneLogView.Dispatcher.BeginInvoke(new Action(() =>
							StartCallLiveVideo(doorphoneLogView, a.Value.ChannelId, channelsConfig, rtChannelsProvider)));
					}
					return;
				}


				// Any other event is treated as a new call. The channel must exist in
				// channelsConfig for its name to be read here.
				var channelName = channelsConfig.GetChannel(a.Value.ChannelId).Name;
				var callViewModel = new DoorphoneCallViewModel(rtChannelsProvider, doorphoneLogModel.Id, a.Value, channelName);
				doorphoneLogViewModel.PushEvent(callViewModel);


				// Selection of the new top entry happens only while the window is shown, and it is
				// posted at the plugin dispatcher priority.
				if (result.IsVisible)
					Application.Current.Dispatcher.BeginInvoke(new Action(doorphoneLogViewModel.SelectFirstEvent),
						SDKCommon.DefaultPluginDispatcherPriority);
			};

			return result;
		}

		/// <summary>
		/// Живое видео отвеченного звонка с двусторонним звуком: звук микрофона уходит на домофон.
		/// </summary>
		private static void StartCallLiveVideo(DoorphoneLogView doorphoneLogView, Guid channelId, ChannelsConfig channelsConfig,
			IRtChannelsProvider rtChannelsProvider)
		{
			ServiceLocator serviceLocator = ServiceLocator.GetInstance();
			RealTimeCameraChannel channel = rtChannelsProvider.GetRealTimeCameraChannel(channelId);
			// The doorphone init params turn on sound in both directions, set volume to 100 and
			// set duplex mode.
			doorphoneLogView.RtViewer.Initialize(new DoorphoneRtViewerInitParams(serviceLocator.GetService<ITimeZoneSettingsProvider>())
			{
				ChannelId = channelId,
				ChannelName = channelsConfig.GetChannel(channelId).Name,
				RealTimeCameraChannel = channel,
				ServerForChannelResolver = serviceLocator.GetService<IServerForChannelResolver>(),
				RtChannelsProvider = rtChannelsProvider
			});
			// The archive viewer stays hidden while live video plays. StopCallLiveVideo makes it
			// visible again.
			doorphoneLogView.ArcViewer.Visibility = Visibility.Collapsed;
			doorphoneLogView.RtViewer.StartChannel(channel);
		}

		private static void StopCallLiveVideo(DoorphoneLogView doorphoneLogView, Guid channelId)
		{
			// An end of call on a channel other than the one playing live leaves the current
			// call's video running.
			if (doorphoneLogView.RtViewer.ChannelId != channelId)
				return;

			doorphoneLogView.RtViewer.StopChannel();
			doorphoneLogView.ArcViewer.Visibility = Visibility.Visible;
		}

	
	}
}
