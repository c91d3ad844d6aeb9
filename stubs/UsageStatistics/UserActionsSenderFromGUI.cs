// Stand-in for the sender of user actions to the usage statistics: nothing is sent anywhere, each action goes to the client's log.
using System.Diagnostics;

public static class UserActionsSenderFromGUI
{
    public static void AddUserAction(string action, string value)
    {
        Trace.WriteLine(string.Format("User action: {0} {1}", action, value), "Client");
    }
}
