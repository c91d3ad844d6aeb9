using System;

namespace Gardalor.InputControllers
{
    public class InputControllerButtonEventArg : EventArgs
    {
        public InputControllerButtonEventArg(int code)
        {
            Code = code;
        }

        public int Code { get; }
    }
}
