// Stand-in for the usage statistics reporter: nothing is sent anywhere, each event goes to the client's log.
using System.Diagnostics;

public static class UsageReporter
{
    public static void LogUsage(string action, string value)
    {
        Trace.WriteLine(string.Format("Usage: {0} {1}", action, value), "Client");
    }
}
