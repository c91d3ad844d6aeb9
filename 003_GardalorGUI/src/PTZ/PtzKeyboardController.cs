/*
 * Drives a PTZ camera from the keyboard. Main-row digits select a preset, OemPlus sends the camera
 * home, and movement, zoom and focus keys trigger a fresh snapshot of the whole keyboard. The
 * snapshot is compared group by group with the previous one, and only a group whose keys changed
 * gets a start or stop command through the command preparer. The matching IsUsing flag on the
 * shared controller state records whether keyboard control of that group is active. Initialize
 * must run before any key is handled, since it supplies the preparer and the first snapshot.
 */
using System.Windows.Input;

namespace Gardalor.GUI.PTZ
{
    /// <summary>
    /// Immutable snapshot of which PTZ keys were down at one moment. The private constructor leaves
    /// the factory method as the only way to build one.
    /// </summary>
    internal sealed class PtzKeyboardControllerKeysState
    {
        public bool UpKeyIsPressed { get; private set; }
        public bool DownKeyIsPressed { get; private set; }
        public bool LeftKeyIsPressed { get; private set; }
        public bool RightKeyIsPressed { get; private set; }

        public bool ZoomOutKeyIsPressed { get; private set; }
        public bool ZoomInKeyIsPressed { get; private set; }

        public bool FocusFarKeyIsPressed { get; private set; }
        public bool FocusNearKeyIsPressed { get; private set; }

        private PtzKeyboardControllerKeysState()
        {

        }

        public static PtzKeyboardControllerKeysState GetCurrentPtzControllerKeysState()
        {
            // Arrow keys and W/A/S/D count as the same direction. A direction is down when at
            // least one of its two keys is.
            var upKeyIsPressed = (Keyboard.GetKeyStates(Key.Up) & KeyStates.Down) != 0
                || (Keyboard.GetKeyStates(Key.W) & KeyStates.Down) != 0;

            var downKeyIsPressed = (Keyboard.GetKeyStates(Key.Down) & KeyStates.Down) != 0
                || (Keyboard.GetKeyStates(Key.S) & KeyStates.Down) != 0;

            var leftKeyIsPressed = (Keyboard.GetKeyStates(Key.Left) & KeyStates.Down) != 0
                || (Keyboard.GetKeyStates(Key.A) & KeyStates.Down) != 0;

            var rightKeyIsPressed = (Keyboard.GetKeyStates(Key.Right) & KeyStates.Down) != 0
                || (Keyboard.GetKeyStates(Key.D) & KeyStates.Down) != 0;

            // Subtract and Add are the numeric keypad minus and plus keys, distinct from the
            // main-row OemPlus used for home.
            var zoomOutKeyIsPressed = (Keyboard.GetKeyStates(Key.Subtract) & KeyStates.Down) != 0;
            var zoomInKeyIsPressed = (Keyboard.GetKeyStates(Key.Add) & KeyStates.Down) != 0;

            var focusFarKeyIsPressed = (Keyboard.GetKeyStates(Key.F) & KeyStates.Down) != 0;
            var focusNearKeyIsPressed = (Keyboard.GetKeyStates(Key.N) & KeyStates.Down) != 0;

            return new PtzKeyboardControllerKeysState
            {
                UpKeyIsPressed = upKeyIsPressed,
                DownKeyIsPressed = downKeyIsPressed,
                LeftKeyIsPressed = leftKeyIsPressed,
                RightKeyIsPressed = rightKeyIsPressed,

                ZoomInKeyIsPressed = zoomInKeyIsPressed,
                ZoomOutKeyIsPressed = zoomOutKeyIsPressed,

                FocusFarKeyIsPressed = focusFarKeyIsPressed,
                FocusNearKeyIsPressed = focusNearKeyIsPressed
            };
        }

        /// <summary>
        /// Covers only the four direction flags, so a change in zoom or focus keys does not resend
        /// the move command.
        /// </summary>
        public bool AreMoveKeysStateEqual(PtzKeyboardControllerKeysState ptzControllerKeysState)
        {
            return ptzControllerKeysState.UpKeyIsPressed == UpKeyIsPressed
                && ptzControllerKeysState.DownKeyIsPressed == DownKeyIsPressed
                && ptzControllerKeysState.LeftKeyIsPressed == LeftKeyIsPressed
                && ptzControllerKeysState.RightKeyIsPressed == RightKeyIsPressed;
        }

        public bool AreZoomKeysStateEqual(PtzKeyboardControllerKeysState ptzControllerKeysState)
        {
            return ptzControllerKeysState.ZoomInKeyIsPressed == ZoomInKeyIsPressed
                && ptzControllerKeysState.ZoomOutKeyIsPressed == ZoomOutKeyIsPressed;
        }

        public bool AreFocusKeysStateEqual(PtzKeyboardControllerKeysState ptzControllerKeysState)
        {
            return ptzControllerKeysState.FocusFarKeyIsPressed == FocusFarKeyIsPressed
                && ptzControllerKeysState.FocusNearKeyIsPressed == FocusNearKeyIsPressed;
        }
    }

    /// <summary>
    /// PTZ-контроллер, работающий от клавиатуры
    /// </summary>
    public sealed class PtzKeyboardController
    {
        /// <summary>
        /// Shared state object whose IsUsing flags this controller sets when it starts or stops a
        /// keyboard-driven move, zoom or focus.
        /// </summary>
        private readonly PtzControllerState _ptzKeyboardControllerState;

        private PtzCommandPreparer _ptzCommandPreparer;
        private PtzKeyboardControllerKeysState _lastPtzKeysState;

        /// <summary>
        /// Fixed speed for movement and zoom; focus uses a step of one instead.
        /// </summary>
        private const int PtzDefaultSpeed = 20;

        public PtzKeyboardController(PtzControllerState ptzKeyboardControllerState)
        {
            _ptzKeyboardControllerState = ptzKeyboardControllerState;
        }

        public void Initialize(PtzCommandPreparer ptzCommandPreparer)
        {
            _ptzCommandPreparer = ptzCommandPreparer;
            // Taking the current keys as the baseline means keys already held at this point are
            // not treated as newly pressed.
            _lastPtzKeysState = PtzKeyboardControllerKeysState.GetCurrentPtzControllerKeysState();
        }

        public void HandlePressedKey(Key key)
        {
            // Digits and home are one-shot actions, so they are checked first and answered only on
            // press; the release handler ignores them.
            if (IsPresetKeyNumber(key))
            {
                HandlePresetNumberPress(key);
                return;
            }

            if (IsMoveToHomeKey(key))
            {
                _ptzCommandPreparer.MoveToHome();
                return;
            }

            if (IsPtzControllKeys(key))
            {
                HandleChangedStatePtzControllKeys();
            }
        }

        public void HandleReleasedKey(Key key)
        {
            // Only control keys matter on release. A stop comes from the new snapshot showing that
            // group with no key down.
            if (IsPtzControllKeys(key))
            {
                HandleChangedStatePtzControllKeys();
            }
        }

        private void HandlePresetNumberPress(Key key)
        {
            // In the WPF Key enum D0 is 34 and D1 to D9 follow it, so D0 gives preset 0 and D7
            // gives 7.
            var presetNumberFromZero = (int)key - 34;
            _ptzCommandPreparer.SetPreset(presetNumberFromZero);
        }

        private void HandleChangedStatePtzControllKeys()
        {
            // Reads the whole keyboard instead of using the event's key, so combinations such as
            // Up with Left are handled together.
            var actualtPtzKeysState = PtzKeyboardControllerKeysState.GetCurrentPtzControllerKeysState();

            // Only changed groups are sent. Pressing F while Up is held starts focus but sends no
            // new move command, and the move keeps running.
            if (!actualtPtzKeysState.AreMoveKeysStateEqual(_lastPtzKeysState))
            {
                SendMoveCommand(actualtPtzKeysState);
            }

            if (!actualtPtzKeysState.AreZoomKeysStateEqual(_lastPtzKeysState))
            {
                SendZoomCommand(actualtPtzKeysState);
            }

            if (!actualtPtzKeysState.AreFocusKeysStateEqual(_lastPtzKeysState))
            {
                SendFocusCommand(actualtPtzKeysState);
            }

            // Stored after all three groups are compared, so each comparison uses the same
            // previous state.
            _lastPtzKeysState = actualtPtzKeysState;
        }

        private void SendMoveCommand(PtzKeyboardControllerKeysState actualtPtzKeysState)
        {
            var moveRigthLeftParameter = 0;
            var moveUpDownParameter = 0;

            // Up wins over Down and Right over Left when both are held. For example, W and A held
            // give StartMove(-20, 20), while Up and Down both held give StartMove(0, 20).
            if (actualtPtzKeysState.UpKeyIsPressed)
            {
                moveUpDownParameter = PtzDefaultSpeed;
            }
            else if (actualtPtzKeysState.DownKeyIsPressed)
            {
                moveUpDownParameter = -PtzDefaultSpeed;
            }

            if (actualtPtzKeysState.RightKeyIsPressed)
            {
                moveRigthLeftParameter = PtzDefaultSpeed;
            }
            else if (actualtPtzKeysState.LeftKeyIsPressed)
            {
                moveRigthLeftParameter = -PtzDefaultSpeed;
            }

            // When no direction key is down, the camera is stopped rather than sent StartMove(0,
            // 0).
            if (moveUpDownParameter == 0 && moveRigthLeftParameter == 0)
            {
                _ptzKeyboardControllerState.IsUsingMoveControl = false;
                _ptzCommandPreparer.StopCameraMove();
            }
            else
            {
                _ptzKeyboardControllerState.IsUsingMoveControl = true;
                _ptzCommandPreparer.StartMove(moveRigthLeftParameter, moveUpDownParameter);
            }
        }

        private void SendZoomCommand(PtzKeyboardControllerKeysState actualtPtzKeysState)
        {
            var zoomScale = 0;

            // Add wins over Subtract when both are held, giving +20; Subtract alone gives -20.
            if (actualtPtzKeysState.ZoomInKeyIsPressed)
            {
                zoomScale = PtzDefaultSpeed;
            }
            else if (actualtPtzKeysState.ZoomOutKeyIsPressed)
            {
                zoomScale = -PtzDefaultSpeed;
            }

            if (zoomScale == 0)
            {
                _ptzKeyboardControllerState.IsUsingZoomControl = false;
                _ptzCommandPreparer.StopCameraZoom();
            }
            else
            {
                _ptzKeyboardControllerState.IsUsingZoomControl = true;
                _ptzCommandPreparer.StartZoom(zoomScale);
            }
        }

        private void SendFocusCommand(PtzKeyboardControllerKeysState actualtPtzKeysState)
        {
            // Focus uses a unit step rather than PtzDefaultSpeed: F gives 1, N gives -1, and F
            // wins when both are down.
            int speed = 0;

            if (actualtPtzKeysState.FocusFarKeyIsPressed)
            {
                speed = 1;
            }
            else if (actualtPtzKeysState.FocusNearKeyIsPressed)
            {
                speed = -1;
            }

            if (speed == 0)
            {
                _ptzKeyboardControllerState.IsUsingFocusControl = false;
                _ptzCommandPreparer.StopCameraFocus();
            }
            else
            {
                _ptzKeyboardControllerState.IsUsingFocusControl = true;
                _ptzCommandPreparer.StartFocus(speed);
            }
        }

        private static bool IsPresetKeyNumber(Key key)
        {
            // Relies on D0 to D9 being consecutive in the Key enum. Numeric keypad digits fall
            // outside this range and are ignored.
            return (int)key >= (int)Key.D0 && (int)key <= (int)Key.D9;
        }

        private static bool IsMoveToHomeKey(Key key)
        {
            return key == Key.OemPlus;
        }

        /// <summary>
        /// Covers every key the snapshot reads, so pressing or releasing any of them triggers a
        /// comparison.
        /// </summary>
        private static bool IsPtzControllKeys(Key key)
        {
            return key == Key.Up
               || key == Key.Down
               || key == Key.Left
               || key == Key.Right

               || key == Key.W
               || key == Key.A
               || key == Key.S
               || key == Key.D

               || key == Key.Add
               || key == Key.Subtract

               || key == Key.F
               || key == Key.N;
        }
    }
}
