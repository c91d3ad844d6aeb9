// The one line each usage-statistics stand-in writes to the client's log (the trace listeners the
// client's logger writes to) in place of sending an event to the maker.
using System;
using System.Diagnostics;

internal static class UsageLog
{
    public static void Write(string category, string text)
    {
        Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} Info [{category}] {text}");
    }
}
