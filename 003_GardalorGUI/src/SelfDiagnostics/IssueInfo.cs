using System.Collections.Generic;
using Gardalor.SelfDiagnostics.Issues;

namespace Gardalor.GUI.SelfDiagnostics
{
    public class IssueInfo : IIssue
    {
        public IssueInfo(IssueCode code)
        {
            Code = code;
        }

        public IssueCode Code { get; }

        public string ObservedObject { get; private set; }

        public string Label { get; private set; }

        public IssueStatus Status { get; private set; }

        public IReadOnlyList<string> Parameters => Label == null ? new string[0] : new[] { Label };

        public IssueInfo WithObservedObject(string observedObject)
        {
            ObservedObject = observedObject;
            return this;
        }

        public IssueInfo WithLabel(string label)
        {
            Label = label;
            return this;
        }

        public IssueInfo WithStatus(IssueStatus status)
        {
            Status = status;
            return this;
        }
    }
}
