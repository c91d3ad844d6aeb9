using System.Collections.Generic;

namespace Gardalor.SelfDiagnostics.Issues
{
    public class ClientIssue : IIssue
    {
        private readonly List<string> _parameters = new List<string>();

        public ClientIssue(IssueCode code)
        {
            Code = code;
        }

        public IssueCode Code { get; }

        public IReadOnlyList<string> Parameters => _parameters;

        public void AddParameter(string parameter)
        {
            _parameters.Add(parameter);
        }
    }
}
