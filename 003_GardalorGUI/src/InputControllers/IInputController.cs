using System;
using System.Collections.Generic;
using Gardalor.GUI.InputControllers;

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

        event EventHandler<EventArg<List<ActivatedAction>>> ActionsActivated;
    }
}
