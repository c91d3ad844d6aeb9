namespace Gardalor.SelfDiagnostics.Issues
{
    public enum IssueCode
    {
        ConnectionToServerImpossible
    }
}
