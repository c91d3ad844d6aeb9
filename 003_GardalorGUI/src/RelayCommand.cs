using System;

namespace Gardalor.GUI
{
    public class RelayCommand : GUISDK.Helpers.RelayCommand
    {
        public RelayCommand(Action<object> execute) : base(execute)
        {
        }

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute) : base(execute, canExecute)
        {
        }
    }
}
