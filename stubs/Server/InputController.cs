// Stand-in for a joystick or another input controller that the input-controller service finds: the
// stand-in configuration lists it. There is no device behind it, so it raises none of the device's
// events or actions.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Gardalor;
using Gardalor.GUI.InputControllers;
using Gardalor.InputControllers;

namespace Server
{
    public class InputController : IInputController
    {
        internal InputController(XElement controller)
        {
            Id = (Guid)controller.Attribute("id");
            Name = (string)controller.Attribute("name");
            ServiceId = (Guid)controller.Attribute("service");
        }

        public Guid Id { get; }

        public string Name { get; }

        public Guid ServiceId { get; }

        public event EventHandler<AxisStateChangedEventArg> AxisStateChanged
        {
            add { }
            remove { }
        }

        public event EventHandler<InputControllerButtonEventArg> ButtonDown
        {
            add { }
            remove { }
        }

        public event EventHandler<InputControllerButtonEventArg> ButtonUp
        {
            add { }
            remove { }
        }

        public event EventHandler<EventArg<List<ActivatedAction>>> ActionsActivated
        {
            add { }
            remove { }
        }
    }
}
