namespace Gardalor.SelfDiagnostics.Issues
{
    public class IssueDescription
    {
    }
}
