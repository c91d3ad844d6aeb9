/*
 * Declares what content hosted in an IClientWindowHost must offer. It exposes a ContentControl,
 * receives its host through SetClientWindowHost and has a ClientRun entry point. It also receives
 * host events for location, size, window state, key presses and lost keyboard focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Gardalor
{
    /// <summary>
    /// Интерфейс контента который будет размещен внутри окна <see cref="IClientWindowHost"/>.
    /// </summary>
    public interface IClientWindowContent
    {
        ContentControl Content { get; }
        void ClientRun();
        void SetClientWindowHost(IClientWindowHost clientWindow);
        void OnHostLocationChanged(Rect windowBounds, WindowState windowState);
        /// <summary>
        /// Unlike the location and state callbacks, which get one Rect, this one gets size and
        /// location as separate values.
        /// </summary>
        void OnHostSizeChanged(Size windowSize, Point windowLocation, WindowState windowState);
        void OnHostStateChanged(Rect windowBounds, WindowState windowState);
        void OnHostPreviewKeyDown(KeyEventArgs keyEventArgs);
        void OnHostPreviewKeyUp(KeyEventArgs keyEventArgs);
        void OnHostLostKeyboardFocus(KeyboardFocusChangedEventArgs keyboardFocusChangedEventArgs);
    }
}
