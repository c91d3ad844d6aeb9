using System;

namespace Gardalor
{
    public interface IIssueRaiser
    {
        event Action<IIssue> IssueHasBeenDetected;

        event Action<IIssue> IssueHasBeenResolvedItself;
    }
}
