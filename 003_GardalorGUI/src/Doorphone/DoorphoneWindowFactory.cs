using System;
using System.Linq;
using System.Windows;
using Gardalor.Config;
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
					return;
				}

				var callAcceptedEvent = a.Value.RawEvent as DoorphoneCallProcessedEvent;

				if (callAcceptedEvent != null)
				{
					var firstVm = doorphoneLogViewModel.Events.FirstOrDefault();


					if (firstVm == null)
						return;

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
					return;
				}


				var channelName = channelsConfig.GetChannel(a.Value.ChannelId).Name;
				var callViewModel = new DoorphoneCallViewModel(rtChannelsProvider, doorphoneLogModel.Id, a.Value, channelName);
				doorphoneLogViewModel.PushEvent(callViewModel);


				if (result.IsVisible)
					Application.Current.Dispatcher.BeginInvoke(new Action(doorphoneLogViewModel.SelectFirstEvent),
						SDKCommon.DefaultPluginDispatcherPriority);
			};

			return result;
		}

	
	}
}
