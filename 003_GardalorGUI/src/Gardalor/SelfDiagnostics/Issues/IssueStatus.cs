namespace Gardalor.SelfDiagnostics.Issues
{
    public enum IssueStatus
    {
        Regular,
        Rare
    }
}
