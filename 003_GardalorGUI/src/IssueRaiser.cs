/*
 * Reports an issue by raising the detected event with it. Handlers added to the interface's
 * resolved-itself event are ignored, so this class never raises that event.
 */
using System;

namespace Gardalor.GUI
{
    public class IssueRaiser : IIssueRaiser
    {
        private event Action<IIssue> IssueHasBeenDetected;
        event Action<IIssue> IIssueRaiser.IssueHasBeenDetected
        {
            add { IssueHasBeenDetected += value; }
            remove { IssueHasBeenDetected -= value; }
        }
        event Action<IIssue> IIssueRaiser.IssueHasBeenResolvedItself
        {
            add { }
            remove { }
        }

        public void RaiseIssue(IIssue issue) => IssueHasBeenDetected?.Invoke(issue);

    }
}
