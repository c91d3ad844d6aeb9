namespace Gardalor.Diagnostics
{
    public class SelfDiagnostics
    {
    }
}
