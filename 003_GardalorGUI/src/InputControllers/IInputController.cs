using System;

namespace Gardalor.InputControllers
{
    public interface IInputController
    {
        Guid Id { get; }

        string Name { get; }

        Guid ServiceId { get; }

        event EventHandler<AxisStateChangedEventArg> AxisStateChanged;

        event EventHandler<InputControllerButtonEventArg> ButtonDown;

        event EventHandler<InputControllerButtonEventArg> ButtonUp;
    }
}
