using System.Collections.Generic;

namespace Gardalor
{
    public interface IIssue
    {
        IReadOnlyList<string> Parameters { get; }
    }
}
