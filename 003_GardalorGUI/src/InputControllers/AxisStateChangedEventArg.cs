using System;
using System.Collections.Generic;

namespace Gardalor.InputControllers
{
    public class AxisStateChangedEventArg : EventArgs
    {
        public AxisStateChangedEventArg(Dictionary<InputControllerAxis, double> axisValueMap)
        {
            AxisValueMap = axisValueMap;
        }

        public Dictionary<InputControllerAxis, double> AxisValueMap { get; }
    }
}
