using Gardalor.Action_;

namespace Gardalor.Trigger
{
    public class RunExternalApplicationAction : IAction
    {
        public string AppPath { get; set; }

        public string AppArguments { get; set; }
    }
}
