/*
 * Turns keyboard presses into PTZ commands sent through a PtzCommandPreparer, while PtzState
 * records which kinds of keyboard and input-controller motion are active. HandlePtzKey maps digit
 * keys to presets and the main plus key to home, and passes other keys to CheckPtzf. That method
 * re-reads the live state of the whole key group for move, zoom or focus, not just the key that
 * arrived. A group with no net direction clears its flag and sends Stop only when no other
 * keyboard motion is still active. SetPtzPreparer must be called before any key is handled.
 */
namespace Gardalor.GUI
{
    #region Using directives

    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls;
    using System.Windows.Input;

    #endregion

    class PtzState
    {
        /// <summary>
        /// The keyboard flags are set and cleared by PtzLogic's key checks; the input controller
        /// flags are only read and reset in this code.
        /// </summary>
        public bool _isKeyboardPtzMove;

        public bool _isKeyboardPtzZoom;

        public bool _isKeyboardPtzFocus;

        public bool _isInputControllerPtzMove;

        public bool _isInputControllerPtzZoom;

        public bool _isInputControllerPtzFocus;

        /// <summary>
        /// The key checks use this so one group going idle does not send Stop while another
        /// keyboard group is still active.
        /// </summary>
        public bool IsKeyboardPtzActive
        {
            get
            {
                return _isKeyboardPtzMove || _isKeyboardPtzZoom || _isKeyboardPtzFocus;
            }
        }

        public bool IsInputControllerPtzActive
        {
            get
            {
                return _isInputControllerPtzMove || _isInputControllerPtzZoom || _isInputControllerPtzFocus;
            }
        }

        public void ResetPtzState()
        {
            _isKeyboardPtzMove = false;
            _isKeyboardPtzZoom = false;
            _isKeyboardPtzFocus = false;

            _isInputControllerPtzMove = false;
            _isInputControllerPtzZoom = false;
            _isInputControllerPtzFocus = false;
        }
    }

    class PtzLogic
    {
        /// <summary>
        /// Fixed magnitude for pan, tilt and zoom; focus uses a step of 1 instead.
        /// </summary>
        private const int PtzDefaultSpeed = 20;
        private readonly PtzState _state;
        private PtzCommandPreparer _ptzCommandPreparer;

        public PtzLogic(PtzState state)
        {
            _state = state;
        }

        public void SetPtzPreparer(PtzCommandPreparer ptzCommandPreparer)
        {
            _ptzCommandPreparer = ptzCommandPreparer;
        }

        internal void HandlePtzKey(Key key)
        {
            // Key.D0 to Key.D9 are consecutive enum values. Example: D3 gives preset 3, and D0
            // gives 0, which becomes preset 10, so the ten digit keys cover presets 1 to 10.
            int numKey = (int)key;
            if (numKey >= (int)Key.D0 && numKey <= (int)Key.D9)
            {
                int presetNum = numKey - (int)Key.D0;
                if (presetNum <= 0)
                {
                    presetNum = 10;
                }
                _ptzCommandPreparer.SetPreset(presetNum);
            }
            else if (key == Key.OemPlus)
            {
                _ptzCommandPreparer.MoveToHome();
            }
            else
            {
                CheckPtzf(key);
            }
        }

        internal void CheckPtzf(Key key)
        {
            // OemMinus is not listed, so pressing it alone starts nothing, though it counts as
            // minus once another zoom key triggers a check.
            switch(key)
            {
                case Key.Up:
                case Key.Down:
                case Key.Left:
                case Key.Right:
                case Key.W:
                case Key.A:
                case Key.S:
                case Key.D:
                    PtzMoveKeysCheck();
                    break;
                case Key.Add:
                case Key.Subtract:
                    PtzZoomKeysCheck();
                    break;
                case Key.F:
                case Key.N:
                    PtzFocusKeysCheck();
                    break;
                default: 
                    break;
            }
        }

        private void PtzMoveKeysCheck()
        {
            // Arrow keys and WASD are interchangeable; a direction counts as pressed if either of
            // its two keys is down.
            bool isUpPressed = (Keyboard.GetKeyStates(Key.Up) & KeyStates.Down) > 0
                || (Keyboard.GetKeyStates(Key.W) & KeyStates.Down) > 0;
            bool isDownPressed = (Keyboard.GetKeyStates(Key.Down) & KeyStates.Down) > 0
               || (Keyboard.GetKeyStates(Key.S) & KeyStates.Down) > 0;
            bool isLeftPressed = (Keyboard.GetKeyStates(Key.Left) & KeyStates.Down) > 0
                || (Keyboard.GetKeyStates(Key.A) & KeyStates.Down) > 0;
            bool isRightPressed = (Keyboard.GetKeyStates(Key.Right) & KeyStates.Down) > 0
                || (Keyboard.GetKeyStates(Key.D) & KeyStates.Down) > 0;

            int panSpeed = 0;
            int tiltSpeed = 0;
            // Opposite keys cancel each other. Example: Up and Left held give tilt 20 and pan -20,
            // while Up and Down held give tilt 0.
            if (isUpPressed && !isDownPressed)
            {
                tiltSpeed = PtzDefaultSpeed;
            }
            else if (isDownPressed && !isUpPressed)
            {
                tiltSpeed = -PtzDefaultSpeed;
            }

            if (isLeftPressed && !isRightPressed)
            {
                panSpeed = -PtzDefaultSpeed;
            }
            else if (isRightPressed && !isLeftPressed)
            {
                panSpeed = PtzDefaultSpeed;
            }

            // With no net direction, only the move flag is cleared, and Stop is sent only when the
            // zoom and focus flags are also clear.
            if (panSpeed == 0 && tiltSpeed == 0)
            {
                _state._isKeyboardPtzMove = false;
                if (!_state.IsKeyboardPtzActive)
                {
                    _ptzCommandPreparer.Stop();
                }
            }
            else
            {
                _state._isKeyboardPtzMove = true;
                _ptzCommandPreparer.StartMove(panSpeed, tiltSpeed);
            }
        }

        private void PtzZoomKeysCheck()
        {
            bool isMinusPressed = (Keyboard.GetKeyStates(Key.OemMinus) & KeyStates.Down) > 0
                || (Keyboard.GetKeyStates(Key.Subtract) & KeyStates.Down) > 0;
            bool isPlusPressed = (Keyboard.GetKeyStates(Key.OemPlus) & KeyStates.Down) > 0
               || (Keyboard.GetKeyStates(Key.Add) & KeyStates.Down) > 0;

            int value = 0;
            // Minus and plus held together cancel to 0 and take the idle path below.
            if (isMinusPressed && !isPlusPressed)
            {
                value = -PtzDefaultSpeed;
            }
            else if (isPlusPressed && !isMinusPressed)
            {
                value = PtzDefaultSpeed;
            }

            if (value == 0)
            {
                _state._isKeyboardPtzZoom = false;
                if (!_state.IsKeyboardPtzActive)
                {
                    _ptzCommandPreparer.Stop();
                }
            }
            else
            {
                _state._isKeyboardPtzZoom = true;
                _ptzCommandPreparer.StartZoom(value);
            }
        }

        private void PtzFocusKeysCheck()
        {
            // F alone gives +1, N alone gives -1, and both together give 0.
            bool isMinusPressed = (Keyboard.GetKeyStates(Key.F) & KeyStates.Down) > 0;
            bool isPlusPressed = (Keyboard.GetKeyStates(Key.N) & KeyStates.Down) > 0;

            int value = 0;
            if (isMinusPressed && !isPlusPressed)
            {
                value = 1;
            }
            else if (isPlusPressed && !isMinusPressed)
            {
                value = -1;
            }

            if (value == 0)
            {
                _state._isKeyboardPtzFocus = false;
                if (!_state.IsKeyboardPtzActive)
                {
                    _ptzCommandPreparer.Stop();
                }
            }
            else
            {
                _state._isKeyboardPtzFocus = true;
                _ptzCommandPreparer.StartFocus(value);
            }
        }
    }
}
