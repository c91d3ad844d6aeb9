// Stand-in for the logger of the user's actions in the client's screens: nothing is sent anywhere, each action goes to the client's log.
using System.Diagnostics;

public static class UserActionLogger
{
    public static void LogAction(string action, params string[] details)
    {
        Trace.WriteLine(details.Length == 0
            ? string.Format("User action: {0}", action)
            : string.Format("User action: {0} ({1})", action, string.Join(", ", details)), "Client");
    }
}
