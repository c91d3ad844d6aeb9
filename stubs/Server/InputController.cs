// Stand-in for a joystick or another input controller that the input-controller service finds: the
// stand-in configuration lists it with the actions its buttons and axis deflections are bound to. Told
// that a button is pressed or released or that the axes moved, it raises the device's events and the
// bound actions (an axis action's intensity follows the deflection, 0 at rest).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Gardalor;
using Gardalor.GUI.InputControllers;
using Gardalor.InputControllers;
using Gardalor.InputControllers.Actions;

namespace Server
{
    public class InputController : IInputController
    {
        private const int MaxIntensity = 127;

        private readonly Dictionary<int, ActionTypeBase> _buttonActions = new Dictionary<int, ActionTypeBase>();
        private readonly List<Tuple<InputControllerAxis, int, ActivatedAction>> _axisActions = new List<Tuple<InputControllerAxis, int, ActivatedAction>>();

        internal InputController(XElement controller)
        {
            Id = (Guid)controller.Attribute("id");
            Name = (string)controller.Attribute("name");
            ServiceId = (Guid)controller.Attribute("service");
            foreach (XElement button in controller.Elements("Button"))
                _buttonActions[(int)button.Attribute("code")] = CreateActionType(button);
            foreach (XElement axis in controller.Elements("Axis"))
                _axisActions.Add(Tuple.Create((InputControllerAxis)Enum.Parse(typeof(InputControllerAxis), (string)axis.Attribute("axis")),
                    (string)axis.Attribute("sign") == "-" ? -1 : 1, new ActivatedAction(CreateActionType(axis))));
        }

        public Guid Id { get; }

        public string Name { get; }

        public Guid ServiceId { get; }

        public event EventHandler<AxisStateChangedEventArg> AxisStateChanged;

        public event EventHandler<InputControllerButtonEventArg> ButtonDown;

        public event EventHandler<InputControllerButtonEventArg> ButtonUp;

        public event EventHandler<EventArg<List<ActivatedAction>>> ActionsActivated;

        public void PressButton(int code)
        {
            ButtonDown?.Invoke(this, new InputControllerButtonEventArg(code));
            if (_buttonActions.TryGetValue(code, out ActionTypeBase actionType))
                RaiseActions(new List<ActivatedAction> { new ActivatedAction(actionType, MaxIntensity) });
        }

        public void ReleaseButton(int code)
        {
            ButtonUp?.Invoke(this, new InputControllerButtonEventArg(code));
        }

        /// <summary>
        /// The axes moved to these values (-1..1); the actions whose intensity the move changed are raised.
        /// </summary>
        public void MoveAxes(Dictionary<InputControllerAxis, double> axisValues)
        {
            AxisStateChanged?.Invoke(this, new AxisStateChangedEventArg(axisValues));
            var changed = new List<ActivatedAction>();
            foreach (var axisAction in _axisActions.Where(a => axisValues.ContainsKey(a.Item1)))
            {
                double value = axisValues[axisAction.Item1] * axisAction.Item2;
                int intensity = value > 0 ? (int)Math.Round(Math.Min(value, 1) * MaxIntensity) : 0;
                ActivatedAction action = axisAction.Item3;
                if (action.Intensity == intensity)
                    continue;
                action.Intensity = intensity;
                action.LastTimeIntensityChanged = Environment.TickCount;
                changed.Add(action);
            }
            if (changed.Count > 0)
                RaiseActions(changed);
        }

        private void RaiseActions(List<ActivatedAction> actions)
        {
            ActionsActivated?.Invoke(this, new EventArg<List<ActivatedAction>>(actions));
        }

        private static ActionTypeBase CreateActionType(XElement binding)
        {
            Type type = typeof(ActionTypeBase).Assembly.GetType(typeof(ActionTypeBase).Namespace + "." + (string)binding.Attribute("action") + "ActionType", true);
            return (ActionTypeBase)Activator.CreateInstance(type);
        }
    }
}
