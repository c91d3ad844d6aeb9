/*
 * Turns PTZ user actions such as move, zoom, focus, presets, tours, area zoom and mouse-wheel zoom
 * into PtzCommand objects and raises them through CommandPrepared, after OnCommandPrepared stamps
 * each one with this instance's priority level, priority token and channel id. For move, zoom and
 * focus it reads the current capabilities to pick a mode: a repeater fed with a Start command when
 * the camera can act continuously, otherwise a DispatcherTimer that resends a step command every
 * 1000 ms. One flag per axis records which continuous operations are running, and the stop methods
 * send StopPtzCommand only once all of them are idle. Call SetCapabilities before the start
 * methods and SetFrameSize before MoveTo or AreaZoom, because those paths read the stored values.
 * All timers run on the dispatcher of the thread that created them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.IpDevices.Commands;
using Gardalor.IpDevices.PTZ;

namespace Gardalor.GUI
{
	public class PtzCommandPreparer
	{
		public static readonly Guid EmptyPriorityToken = Guid.Empty;
		public readonly PtzPriorityLevel PtzPriorityLevel;
		public readonly Guid PtzPriorityToken;
		public readonly Guid ChannelId;
		/// <summary>
		/// Holds default capabilities until SetCapabilities replaces them, and every start method
		/// chooses between continuous and stepped mode from whatever is stored here.
		/// </summary>
		private PtzCapabilities _caps = new PtzCapabilities();
		public event Action<PtzCapabilities> CapabilitiesChanged;
		public event Action<PtzCommand> CommandPrepared;

		/// <summary>
		/// Largest speed magnitude allowed: accelerating zoom and focus stop at ±100, and the
		/// stepped fallbacks run at ±50.
		/// </summary>
		private const int SpeedMax = 100;

		public PtzCapabilities Capabilities
		{
			get { return _caps; }
		}

		/// <summary>
		/// Current speed of an accelerating zoom or focus; each timer tick adds speedStep to it
		/// until the magnitude reaches SpeedMax.
		/// </summary>
		private int _curZoomSpeed;
		private int _curFocusSpeed;

		public PtzCommandPreparer(PtzPriorityLevel ptzPriorityLevel, Guid ptzPriorityToken, Guid channelId)
		{
			PtzPriorityLevel = ptzPriorityLevel;
			PtzPriorityToken = ptzPriorityToken;
			ChannelId = channelId;
			// All three repeaters report through OnCommandPrepared, so repeated commands get the
			// same priority and channel stamping as direct ones.
			_panTiltOperationRepeater = new GUI.PTZ.PtzCommandRepeater(OnCommandPrepared);
			_zoomOperationRepeater = new GUI.PTZ.PtzCommandRepeater(OnCommandPrepared);
			_focusOperationRepeater = new GUI.PTZ.PtzCommandRepeater(OnCommandPrepared);
			// Created disabled; StartZoomByMouseWheel starts it, and each 1000 ms tick turns the
			// wheel input gathered since the last tick into one zoom call.
			_wheelZoomTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(StepCommandRepeatTimeMs), SDKCommon.DefaultPluginDispatcherPriority, MouseWheelTimerTick,
				Dispatcher.CurrentDispatcher) { IsEnabled = false };
		}

		/// <summary>
		/// Created lazily and set to null on stop; in the stepped paths each timer's Tag holds the
		/// latest requested speed, which the tick handler resends.
		/// </summary>
		private DispatcherTimer
			_panTiltStepOperationTimer,
			_zoomOperationTimer,
			_focusOperationTimer;

		private readonly GUI.PTZ.PtzCommandRepeater _panTiltOperationRepeater;
		private readonly GUI.PTZ.PtzCommandRepeater _zoomOperationRepeater;
		private readonly GUI.PTZ.PtzCommandRepeater _focusOperationRepeater;
		/// <summary>
		/// Signed sum of speedStep per wheel notch since the last tick, for example +30 after three
		/// upward notches with a step of 10.
		/// </summary>
		private int _wheelCounter;
		private int _wheelZoomSpeedStep;
		private readonly DispatcherTimer _wheelZoomTimer;

		private const int StepCommandRepeatTimeMs = 1000;

		private bool _isContiniousPanTiltOperationActive;
		private bool _isContiniousZoomOperationActive;
		private bool _isContiniousFocusOperationActive;

		/// <summary>
		/// Stop and the StopCamera methods read this to decide whether any axis is still moving
		/// before they send StopPtzCommand.
		/// </summary>
		private bool IsContiniousCommandActive
		{
			get { return _isContiniousPanTiltOperationActive || _isContiniousZoomOperationActive || _isContiniousFocusOperationActive; }
		}

		/// <summary>
		/// _caps changes at once on the calling thread, but subscribers are invoked through
		/// BeginInvokeIfRequired and may run later on the UI thread; copying the handler to a local
		/// first keeps it from becoming null between the check and the call.
		/// </summary>
		public void SetCapabilities(PtzCapabilities caps)
		{
			_caps = caps;
			var handler = CapabilitiesChanged;
			if (handler != null)
			{
				GUISDK.Helpers.Invoking.BeginInvokeIfRequired(() => handler(caps));
			}
		}

		public void MoveToHome()
		{
			"PTZ GoHome".traceEntrance();
			OnCommandPrepared(new GoHomePtzCommand());
		}

		#region continuous move commands

		/// <summary>
		/// Decides whether the direction given by the signs of the speeds can be driven
		/// continuously (positive pan is right, positive tilt is up). A pure horizontal or vertical
		/// move needs its own flag. A diagonal move is allowed when its diagonal flag is set, and
		/// otherwise when either of its two axes is supported. Example: pan 30, tilt 20 with only
		/// Right supported gives UpRight missing, so the result is right || up, which is true.
		/// </summary>
		private bool CanMoveContinuously(int pan, int tilt, PanTiltDirection supportedContiniousDirections)
		{
			bool left = supportedContiniousDirections.HasFlag(PanTiltDirection.Left);
			bool right = supportedContiniousDirections.HasFlag(PanTiltDirection.Right);
			bool up = supportedContiniousDirections.HasFlag(PanTiltDirection.Up);
			bool down = supportedContiniousDirections.HasFlag(PanTiltDirection.Down);
			if (tilt == 0)
			{
				return (pan == 0) ||
				       (pan > 0 && right) ||
				       (pan < 0 && left);
			}

			// Reached only when tilt is nonzero, because tilt == 0 has already returned above.
			if (pan == 0)
			{
				return (tilt == 0) ||
				       (tilt > 0 && up) ||
				       (tilt < 0 && down);
			}

			if (tilt > 0 && pan > 0 && !supportedContiniousDirections.HasFlag(PanTiltDirection.UpRight))
				return (right || up);

			if (tilt > 0 && pan < 0 && !supportedContiniousDirections.HasFlag(PanTiltDirection.UpLeft))
				return (left || up);

			if (tilt < 0 && pan > 0 && !supportedContiniousDirections.HasFlag(PanTiltDirection.DownRight))
				return (right || down);

			if (tilt < 0 && pan < 0 && !supportedContiniousDirections.HasFlag(PanTiltDirection.DownLeft))
				return (left || down);

			// Reached when the diagonal flag for this quadrant is present.
			return true;
		}

		/// <summary>
		/// Falls back to a stepped MovePtzCommand every 1000 ms when the direction cannot be driven
		/// continuously. Otherwise the repeater sends StartMovePtzCommand.
		/// </summary>
		public void StartMove(int panSpeed, int tiltSpeed)
		{
			"PTZ Move".traceEntrance();
			_isContiniousPanTiltOperationActive = true;
			if (_caps.SupportedContiniousMoveDirections != PanTiltDirection.All &&
			    !CanMoveContinuously(panSpeed, tiltSpeed, _caps.SupportedContiniousMoveDirections))
			{
				if (_panTiltStepOperationTimer == null)
				{
					_panTiltStepOperationTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(StepCommandRepeatTimeMs),
						SDKCommon.DefaultPluginDispatcherPriority, (snd, args) =>
						{
							var tag = (Tuple<int, int>)((DispatcherTimer)snd).Tag;
							OnCommandPrepared(new MovePtzCommand(VideoStreamType, tag.Item1, tag.Item2));
						}, Dispatcher.CurrentDispatcher);
				}
				// Sends at once and restarts the interval only on the first call or when a
				// direction sign flips. Example: (20,0) followed by (40,0) sends nothing new, and
				// the next tick sends 40,0. (20,0) followed by (-20,0) sends -20,0 immediately.
				var cur = _panTiltStepOperationTimer.Tag as Tuple<int, int>;
				if (cur == null ||
				    Math.Sign(panSpeed) != Math.Sign(cur.Item1) ||
				    Math.Sign(tiltSpeed) != Math.Sign(cur.Item2))
				{
					_panTiltStepOperationTimer.Stop();
					OnCommandPrepared(new MovePtzCommand(VideoStreamType, panSpeed, tiltSpeed));
					_panTiltStepOperationTimer.Start();
				}
				// Always stored, so the next tick resends the latest speeds even when nothing was
				// sent immediately.
				_panTiltStepOperationTimer.Tag = new Tuple<int, int>(panSpeed, tiltSpeed);
				return;
			}

			var ptzCommand = new StartMovePtzCommand(VideoStreamType, panSpeed, tiltSpeed);
			_panTiltOperationRepeater.StartRepeatableCommand(ptzCommand);
		}

		/// <summary>
		/// Uses the repeater when continuous zoom is supported. Otherwise it sends ZoomPtzCommand
		/// steps with the same sign-change rule as StartMove, keeping the speed boxed as an int in
		/// Tag.
		/// </summary>
		public void StartZoom(int speed)
		{
			"PTZ Zoom".traceEntrance();
			_isContiniousZoomOperationActive = true;
			if (_caps.ContiniousZoomSupports)
			{
				var ptzCommand = new StartZoomPtzCommand(speed);
				_zoomOperationRepeater.StartRepeatableCommand(ptzCommand);
				return;
			}
			if (_zoomOperationTimer == null)
			{
				_zoomOperationTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(StepCommandRepeatTimeMs),
					SDKCommon.DefaultPluginDispatcherPriority,
					(snd, args) => { OnCommandPrepared(new ZoomPtzCommand((int)((DispatcherTimer)snd).Tag)); },
					Dispatcher.CurrentDispatcher);
			}
			var cur = _zoomOperationTimer.Tag;
			if (cur == null ||
			    Math.Sign((int)cur) != Math.Sign(speed))
			{
				_zoomOperationTimer.Stop();
				OnCommandPrepared(new ZoomPtzCommand(speed));
				_zoomOperationTimer.Start();
			}
			_zoomOperationTimer.Tag = speed;
		}

		/// <summary>
		/// Ramps zoom speed. It is ignored while a zoom is already active, sends initialSpeed, then
		/// adds speedStep every speedUpIntervalMs and stops the timer once the magnitude is clamped
		/// to 100. Example: initial 40 with step 30 sends 40, 70 and then 100 (130 clamped).
		/// Without continuous support it uses stepped zoom at ±50, and an initialSpeed of 0 maps to
		/// -50.
		/// </summary>
		public void StartZoom(int initialSpeed, int speedStep, int speedUpIntervalMs)
		{
			if (_isContiniousZoomOperationActive)
			{
				return;
			}

			"PTZ Zoom".traceEntrance();
			_isContiniousZoomOperationActive = true;
			if (_caps.ContiniousZoomSupports)
			{
				_curZoomSpeed = initialSpeed;
				OnCommandPrepared(new StartZoomPtzCommand(_curZoomSpeed));

				// Kept in the same field as the stepped timer so that StopZoom can halt the ramp.
				_zoomOperationTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(speedUpIntervalMs),
					SDKCommon.DefaultPluginDispatcherPriority,
					(snd, args) =>
					{
						_curZoomSpeed += speedStep;
						if (Math.Abs(_curZoomSpeed) > SpeedMax)
						{
							_curZoomSpeed = (_curZoomSpeed > 0) ? SpeedMax : -SpeedMax;

							// The timer stops once the limit is reached, but the clamped speed is
							// still sent on the line below.
							_zoomOperationTimer.Stop();
							_zoomOperationTimer = null;
						}

						OnCommandPrepared(new StartZoomPtzCommand(_curZoomSpeed));
					},
					Dispatcher.CurrentDispatcher);

				_zoomOperationTimer.Start();
			}
			else
			{
				StartZoom((initialSpeed > 0) ? SpeedMax / 2 : -SpeedMax / 2);
			}
		}

		/// <summary>
		/// The stepped branch sends immediately and starts the timer only when no timer exists.
		/// Later calls only replace Tag, even on a direction change, so a new speed takes effect at
		/// the next tick, up to 1000 ms later.
		/// </summary>
		public void StartFocus(int speed)
		{
			"PTZ Focus".traceEntrance();
			_isContiniousFocusOperationActive = true;
			if (_caps.ContiniousFocusSupports)
			{
				var ptzCommand = new StartChangeFocusPtzCommand(speed);
				_focusOperationRepeater.StartRepeatableCommand(ptzCommand);
				return;
			}
			if (_focusOperationTimer == null)
			{
				OnCommandPrepared(new ChangeFocusPtzCommand(speed));
				_focusOperationTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(StepCommandRepeatTimeMs),
					SDKCommon.DefaultPluginDispatcherPriority,
					(snd, args) => { OnCommandPrepared(new ChangeFocusPtzCommand((int)((DispatcherTimer)snd).Tag)); },
					Dispatcher.CurrentDispatcher);
				_focusOperationTimer.Start();
			}
			_focusOperationTimer.Tag = speed;
		}

		/// <summary>
		/// Ramps focus speed the same way as the zoom overload above, with clamping at ±100 and a
		/// ±50 stepped fallback.
		/// </summary>
		public void StartFocus(int initialSpeed, int speedStep, int speedUpIntervalMs)
		{
			if (_isContiniousFocusOperationActive)
			{
				return;
			}

			"PTZ Focus".traceEntrance();
			_isContiniousFocusOperationActive = true;
			if (_caps.ContiniousFocusSupports)
			{
				_curFocusSpeed = initialSpeed;
				OnCommandPrepared(new StartChangeFocusPtzCommand(_curFocusSpeed));

				_focusOperationTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(speedUpIntervalMs),
					SDKCommon.DefaultPluginDispatcherPriority,
					(snd, args) =>
					{
						_curFocusSpeed += speedStep;
						if (Math.Abs(_curFocusSpeed) > SpeedMax)
						{
							_curFocusSpeed = (_curFocusSpeed > 0) ? SpeedMax : -SpeedMax;

							_focusOperationTimer.Stop();
							_focusOperationTimer = null;
						}

						OnCommandPrepared(new StartChangeFocusPtzCommand(_curFocusSpeed));
					},
					Dispatcher.CurrentDispatcher);

				_focusOperationTimer.Start();
			}
			else
			{
				StartFocus((initialSpeed > 0) ? SpeedMax / 2 : -SpeedMax / 2);
			}
		}

		/// <summary>
		/// These three helpers only reset local state (repeater, flag and timer) and send no
		/// command; their callers decide what to send to the camera.
		/// </summary>
		private void StopZoom()
		{
			_zoomOperationRepeater.Stop();
			_isContiniousZoomOperationActive = false;
			if (_zoomOperationTimer != null)
			{
				_zoomOperationTimer.Stop();
				_zoomOperationTimer = null;
			}
		}

		private void StopPanTilt()
		{
			_panTiltOperationRepeater.Stop();
			_isContiniousPanTiltOperationActive = false;
			if (_panTiltStepOperationTimer != null)
			{
				_panTiltStepOperationTimer.Stop();
				_panTiltStepOperationTimer = null;
			}
		}

		private void StopFocus()
		{
			_focusOperationRepeater.Stop();
			_isContiniousFocusOperationActive = false;
			if (_focusOperationTimer != null)
			{
				_focusOperationTimer.Stop();
				_focusOperationTimer = null;
			}
		}

		/// <summary>
		/// Does nothing when no continuous operation is active; otherwise it halts all three axes
		/// and sends a single StopPtzCommand.
		/// </summary>
		public void Stop()
		{
			if (!IsContiniousCommandActive)
				return;
			StopZoom();
			StopFocus();
			StopPanTilt();

			OnCommandPrepared(new StopPtzCommand());
		}

		/// <summary>
		/// Sends a zero-speed zoom in continuous mode, and sends StopPtzCommand only when pan/tilt
		/// and focus are also idle, so ending a zoom does not cut off a move that is still running.
		/// </summary>
		public void StopCameraZoom()
		{
			if (!_isContiniousZoomOperationActive) return;
			StopZoom();
			if (_caps.ContiniousZoomSupports)
				OnCommandPrepared(new StartZoomPtzCommand(0));
			if (!IsContiniousCommandActive)
				OnCommandPrepared(new StopPtzCommand());
		}

		public void StopCameraMove()
		{
			if (!_isContiniousPanTiltOperationActive) return;
			StopPanTilt();
			// The zero-speed move is sent whenever any continuous direction is supported, even if
			// this move ran in stepped mode.
			if (_caps.SupportedContiniousMoveDirections != PanTiltDirection.None)
				OnCommandPrepared(new StartMovePtzCommand(VideoStreamType, 0, 0));
			if (!IsContiniousCommandActive)
				OnCommandPrepared(new StopPtzCommand());
		}

		public void StopCameraFocus()
		{
			if (!_isContiniousFocusOperationActive) return;
			StopFocus();
			if (_caps.ContiniousFocusSupports)
				OnCommandPrepared(new StartChangeFocusPtzCommand(0));
			if (!IsContiniousCommandActive)
				OnCommandPrepared(new StopPtzCommand());
		}

		#endregion

		/// <summary>
		/// Scales normalized 0..1 coordinates to frame pixels and truncates them. Example: 0.5,
		/// 0.25 on a 1920x1080 frame gives (960, 270). Before SetFrameSize the size is 0x0 and
		/// every position becomes (0, 0).
		/// </summary>
		public void MoveTo(double normalizedPosX, double normalizedPosY)
		{
			"PTZ MoveTo".traceEntrance();
			var pos = new Point((int)(normalizedPosX * _frameSize.Width), (int)(normalizedPosY * _frameSize.Height));
			var viewSize = new Size((int)_frameSize.Width, (int)_frameSize.Height);
			OnCommandPrepared(new MoveToPtzCommand(VideoStreamType, pos, viewSize));
		}

		/// <summary>
		/// A notch in the opposite direction first clears the sum, then each notch adds or
		/// subtracts speedStep; the timer starts only if it is idle.
		/// </summary>
		public void StartZoomByMouseWheel(int delta, int speedStep)
		{
			if (delta * _wheelCounter < 0) _wheelCounter = 0;
			_wheelZoomSpeedStep = speedStep;
			if (delta > 0)
			{
				_wheelCounter += _wheelZoomSpeedStep;
			}
			else
			{
				_wheelCounter -= _wheelZoomSpeedStep;
			}
			if (!_wheelZoomTimer.IsEnabled)
				_wheelZoomTimer.Start();
		}

		#region prepare operations as commands

		public void SetPreset(int index)
		{
			"PTZ GoToPreset".traceEntrance();

			OnCommandPrepared(new GoToPresetPtzCommand(index));
		}

		public void StartTour(Guid tourId)
		{
			OnCommandPrepared(new StartTourPtzCommand(tourId));
		}

		public void PauseTour()
		{
			OnCommandPrepared(new PauseTourPtzCommand());
		}

		public void StopTour()
		{
			OnCommandPrepared(new StopTourPtzCommand());
		}

		public void SetAutoFocus()
		{
			"PTZ AutoFocus".traceEntrance();
			OnCommandPrepared(new SetAutoFoucsPtzCommand());
		}

		#region export from GUI

		private Size _frameSize;

		public void SetFrameSize(Size frameSize)
		{
			_frameSize = frameSize;
		}

		/// <summary>
		/// X, Y, width and height are each scaled from normalized units to frame pixels and
		/// truncated. Example: (0.25, 0.25, 0.5, 0.5) on 800x600 gives (200, 150, 400, 300).
		/// </summary>
		public void AreaZoom(Rect rect)
		{
			"PTZ AreaZoom".traceEntrance();
			var viewSize = new Size((int)_frameSize.Width, (int)_frameSize.Height);
			OnCommandPrepared(new ShowRectPtzCommand(VideoStreamType,
				new Rect((int)(rect.X * _frameSize.Width), (int)(rect.Y * _frameSize.Height),
					(int)(rect.Width * _frameSize.Width), (int)(rect.Height * _frameSize.Height)), viewSize));
		}

		public void SwitchInfraredLight()
		{
			OnCommandPrepared(new SwitchInfraredLightPtzCommand());
		}

		public void SwitchWiper()
		{
			OnCommandPrepared(new SwitchWiperPtzCommand());
		}
		public void RunWasher()
		{
			OnCommandPrepared(new RunWasherPtzCommand());
		}

		public void BeginGetActiveTour()
		{
			OnCommandPrepared(new GetTourStatePtzCommand());
		}

		#endregion

		#endregion

		#region queries

		public void QueryPtzPresets()
		{
			OnCommandPrepared(new PresetsQueryPtzCommand());
		}

		public void QueryPtzCapabilities()
		{
			OnCommandPrepared(new GetCapabilitiesPtzCommand());
		}

		public void QueryPtzPriorityLevel()
		{
			OnCommandPrepared(new PriorityLevelQueryPtzCommand());
		}
		#endregion

		public StreamTypes VideoStreamType { get; set; }

		/// <summary>
		/// A zero counter means no wheel input during the last interval, so the zoom and this timer
		/// stop. Otherwise the sum becomes a zoom speed that jumps to 100 when it is more than two
		/// steps. Example with a step of 10: 30 &gt; 20 gives 100, while 20 stays 20. The counter
		/// is then cleared, so the next quiet tick stops the zoom.
		/// </summary>
		private void MouseWheelTimerTick(object snd, EventArgs args)
		{
			if (_wheelCounter == 0)
			{
				StopCameraZoom();
				((DispatcherTimer)snd).Stop();
				return;
			}
			var sign = 1;
			if (_wheelCounter < 0)
			{
				sign = -1;
			}
			_wheelCounter = Math.Abs(_wheelCounter);
			if (_wheelCounter > 2 * _wheelZoomSpeedStep) _wheelCounter = SpeedMax;
			StartZoom(sign * _wheelCounter);
			_wheelCounter = 0;
		}

		/// <summary>
		/// Mutates the passed command so that every outgoing command carries this preparer's
		/// priority and channel; when nothing is subscribed, the command goes nowhere.
		/// </summary>
		protected void OnCommandPrepared(PtzCommand ptzCommand)
		{
			ptzCommand.PtzPriorityLevel = PtzPriorityLevel;
			ptzCommand.PtzPriorityToken = PtzPriorityToken;
			ptzCommand.ChannelId = ChannelId;
			CommandPrepared?.Invoke(ptzCommand);
		}
	}
}
