/*
 * Watches doorphone events for the security channels whose devices support the doorphone
 * capability, and drives a doorphone log window, a topmost ringing popup and a looping call sound
 * from an embedded WAV resource. Every event from the log model goes through one handler: an
 * end-of-call event stops the sound and may raise DoorphoneCallMissed; a call-processed event
 * stops the sound and may close the popup; any other event starts the sound and shows the popup.
 * The handlers share the _isCallProcessedByUser flag. Accepting, closing, removing the selected
 * call or closing the window sets it, and a new call or a fresh popup clears it. At end of call
 * the flag decides whether the call counts as missed. Dispose releases the model, then the window,
 * then the sound player.
 */
using System;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Resources;
using Gardalor.Config;
using Gardalor.GUI.Doorphone;
using Gardalor.GUI.Doorphone.Models;
using Gardalor.GUI.Doorphone.ViewModels;
using Gardalor.GUI.Doorphone.Views;
using Gardalor.RealTimeFrameProviding;
using Gardalor.IpDevices.Registration;

namespace Gardalor.GUI
{
	internal class DoorphoneController : IDisposable
	{
		/// <summary>
		/// Kept so the log window factory receives the same provider that feeds the log model.
		/// </summary>
		private readonly IRtChannelsProvider _rtChannelsProvider;
		private readonly SoundPlayer _callSoundPlayer;

		/// <summary>
		/// Set to null by Dispose, so the window can be closed and disposed only once.
		/// </summary>
		private DoorphoneWindow _doorphoneWindow;
		private DoorphoneLogModel _doorphoneLogModel;

		private readonly DoorphoneLogViewModel _doorphoneLogViewModel;
		private readonly DoorphoneRingingVm _doorphoneRingingVm;
		private DoorphoneRingingView _doorphoneRingingView;

		/// <summary>
		/// Tracks whether PlayLooping is active, so repeated ring events do not restart the sound
		/// and Stop is called only while it plays.
		/// </summary>
		private bool _isCallSoundPlaying;
		/// <summary>
		/// Shared by every handler below. True means the current call has been answered, rejected
		/// or dismissed on this client. The end-of-call handler reads it to decide whether the call
		/// was missed.
		/// </summary>
		private bool _isCallProcessedByUser;

		internal DoorphoneController(IToolPanelExternalData externalData,
			global::ArchiveFramesReceiverFabric archiveFramesReceiverFabric,
			IChannelsConfigReader channelsConfigReader,
			IMultiServerConfigReader multiServerConfigReader,
			IRtChannelsProvider rtChannelsProvider)
		{
			_rtChannelsProvider = rtChannelsProvider;

            // A lazy filter: the log model gets only channels whose device reports the doorphone
            // capability.
            var doorphoneChannels = externalData.ChannelsConfig.SecChannels
                .Where(secChannel => secChannel
                    .DeviceSupportsCapability(DevType_Capabilities.Doorphone));

            _doorphoneLogModel = new DoorphoneLogModel(rtChannelsProvider, doorphoneChannels);

			_doorphoneLogViewModel = new DoorphoneLogViewModel(archiveFramesReceiverFabric, channelsConfigReader, multiServerConfigReader);
			_doorphoneLogViewModel.SelectedCallRemoved += OnSelectedCallRemoved;
			_doorphoneLogViewModel.NewCallCame += OnNewCallCame;
			_doorphoneLogViewModel.Closing += OnDoorphoneLogViewModelClosing;

			// The window is owned by the application's main window and gets the same log model and
			// view model, so both the window and this controller see the same events.
			_doorphoneWindow = DoorphoneWindowFactory.Create(Application.Current.MainWindow, _doorphoneLogModel, _doorphoneLogViewModel, externalData.ChannelsConfig, _rtChannelsProvider);
			_doorphoneWindow.Closing += OnDoorphoneWindowClosing;

            // Loads the ring sound from a pack URI into the application's resources. The stream is
            // handed to SoundPlayer, which plays it later.
            StreamResourceInfo callSoundStream = Application.GetResourceStream(
                new Uri("pack://application:,,,/GUI;component/Sounds/doorphone_call.wav"));
			_callSoundPlayer = new SoundPlayer(callSoundStream.Stream);

			// This handler is attached before the ringing view model is created further down, so
			// it checks that view model for null before each use.
			_doorphoneLogModel.EventReceived += (s, a) =>
			{
				// Every event first cancels any pending close request on the popup. The branches
				// below may then set it again.
				if (_doorphoneRingingVm != null)
					_doorphoneRingingVm.NeedClose = false;

				if (a.Value.RawEvent is DeviceDoorphoneEndOfCallEvent)
				{
					// Missed-call handling runs only when notification is enabled and every log
					// entry is out of date. An empty log also passes, because All returns true on
					// an empty sequence.
					if (externalData.DoorphoneShouldNotifyMissedCalls && _doorphoneLogViewModel.Events.All(x => x.IsOutOfDate))
					{
						ProcessDoorphoneEndOfCallEvent(externalData);
					}

					StopPlayingCallSoundIfIsPlaying();
				}
				else if (a.Value.RawEvent is DoorphoneCallProcessedEvent)
				{
                    // The popup is closed only when this client has not already handled the call.
                    // The check comes before the flag update below, so it sees the state from
                    // before this event.
                    if (!_isCallProcessedByUser && _doorphoneRingingVm != null)
                        _doorphoneRingingVm.NeedClose = true;
                    // The `|=` keeps a true flag unchanged. The flag also becomes true when the
                    // acceptor id equals this log model's Id. For example, flag false and matching
                    // id gives true; flag false and a foreign id stays false.
                    _isCallProcessedByUser |= ((DoorphoneCallProcessedEvent)a.Value.RawEvent).AcceptorId == _doorphoneLogModel.Id;
					StopPlayingCallSoundIfIsPlaying();
                }
                else
                {
                    // Any event that is neither an end of call nor a processed call is treated as
                    // ringing.
                    PlayLoopingCallSoundIfIsNotPlaying();
                    ShowDoorphoneRingingView();
                }
			};

			_doorphoneRingingVm = new DoorphoneRingingVm();
			_doorphoneRingingVm.CallAccepted += OnCallAccepted;
			_doorphoneRingingVm.Closed += OnCallClosed;
		}

		public event Action DoorphoneCallMissed;

		public void Dispose()
		{
			if (_doorphoneLogModel != null)
			{
                _doorphoneLogModel.Dispose();
                _doorphoneLogModel = null;
			}

			if (_doorphoneWindow != null)
			{
				_doorphoneWindow.Close();
				_doorphoneWindow.Dispose();
				_doorphoneWindow = null;
			}

			// The sound player is created in the constructor and is never null, so it is disposed
			// without a check.
			_callSoundPlayer.Dispose();
		}

		internal void ShowWindow()
		{
			_doorphoneWindow.Show();
		}

		internal void HideWindow()
		{
			_doorphoneWindow.Hide();
		}

		private void PlayLoopingCallSoundIfIsNotPlaying()
		{
			if (_isCallSoundPlaying)
			{
				return;
			}

			_callSoundPlayer.PlayLooping();
			_isCallSoundPlaying = true;
		}

		private void StopPlayingCallSoundIfIsPlaying()
		{
			if (!_isCallSoundPlaying)
			{
				return;
			}

			_callSoundPlayer.Stop();
			_isCallSoundPlaying = false;
		}

		/// <summary>
		/// With a null channels config nothing happens, and the flag is not reset either. Otherwise
		/// an unhandled call closes the popup and raises DoorphoneCallMissed. A handled call just
		/// clears the flag for the next call.
		/// </summary>
		private void ProcessDoorphoneEndOfCallEvent(IToolPanelExternalData toolPanelExternalData)
		{
			if (toolPanelExternalData.ChannelsConfig == null)
				return;

			if (!_isCallProcessedByUser)
			{
				_doorphoneRingingVm.NeedClose = true;
				DoorphoneCallMissed?.Invoke();
			}
			else
			{
				_isCallProcessedByUser = false;
			}
		}

		private void OnCallAccepted()
		{
			_isCallProcessedByUser = true;

			ShowDoorphoneLog();
			StopPlayingCallSoundIfIsPlaying();
		}

		/// <summary>
		/// Dismissing the popup counts as handling the call. The log view model then hangs up the
		/// most recent call.
		/// </summary>
		private void OnCallClosed()
		{
			_isCallProcessedByUser = true;
			StopPlayingCallSoundIfIsPlaying();
			_doorphoneLogViewModel.HangupLastEvent();
		}

		private void OnDoorphoneLogViewModelClosing(object sender, EventArgs e)
		{
			_doorphoneWindow?.Close();
		}

		private void OnDoorphoneWindowClosing(object sender, EventArgs e)
		{
			_isCallProcessedByUser = true;
			// First would throw on an empty log, hence the early return after the flag is already
			// set.
			if (_doorphoneLogViewModel.Events.Count == 0)
				return;
			DoorphoneCallViewModel lastCallViewModel = _doorphoneLogViewModel.Events.First();
			// Hangs up only a call this client is in the middle of answering and that no other
			// client has taken, so closing the window does not drop a call answered elsewhere.
			if (lastCallViewModel.AreWeTryingToAnswer && !lastCallViewModel.IsCallReceivedByAnotherClient)
			{
				lastCallViewModel.HangupCommand.Execute(_doorphoneLogViewModel);
			}
		}

		private void OnSelectedCallRemoved()
		{
			_isCallProcessedByUser = true;
		}

		private void OnNewCallCame()
		{
			_isCallProcessedByUser = false;
		}

		/// <summary>
		/// A minimized window is only restored. Any other window is shown. Either way the first
		/// event in the log is then selected.
		/// </summary>
		private void ShowDoorphoneLog()
		{
			if (_doorphoneWindow.WindowState == WindowState.Minimized)
			{
				_doorphoneWindow.WindowState = WindowState.Normal;
			}
			else
			{
				_doorphoneWindow.Show();
			}

			_doorphoneLogViewModel.SelectFirstEvent();
		}

		private void ShowDoorphoneRingingView()
		{
			// While a popup is visible, further ring events reuse it. Otherwise a new view is
			// created each time, bound to the single shared ringing view model.
			if (_doorphoneRingingView != null && _doorphoneRingingView.IsVisible)
				return;

			// Opening a fresh popup starts a new call cycle, so the call is treated as unhandled
			// until the user acts.
			_isCallProcessedByUser = false;
			_doorphoneRingingView = new DoorphoneRingingView
			{
				DataContext = _doorphoneRingingVm,
				Topmost = true,
				WindowStartupLocation = WindowStartupLocation.CenterScreen
			};

			_doorphoneRingingView.Show();
		}
	}
}
