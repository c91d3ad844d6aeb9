using System.Collections.Generic;
using Gardalor.SelfDiagnostics.Issues;

namespace Gardalor
{
    public interface IIssue
    {
        IssueCode Code { get; }

        IReadOnlyList<string> Parameters { get; }
    }
}
