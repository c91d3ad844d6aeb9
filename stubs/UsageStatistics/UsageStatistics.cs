// Stand-in for the usage statistics of the client's panels: nothing is sent anywhere, each action goes to the client's log.
using System.Diagnostics;

public static class UsageStatistics
{
    public static void TrackAction(string action)
    {
        Trace.WriteLine(string.Format("Usage: {0}", action), "Client");
    }

    public static void RegisterEvent(string eventName)
    {
        Trace.WriteLine(string.Format("Usage: {0}", eventName), "Client");
    }
}
