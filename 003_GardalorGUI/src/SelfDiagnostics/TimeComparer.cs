using System;

namespace Gardalor.GUI.SelfDiagnostics
{
    public class TimeComparer : ITimeComparer
    {
        public bool IsMoreThenGivenTimeoutMs(DateTime now, DateTime previous, int timeoutMs)
        {
            return (now - previous).TotalMilliseconds > timeoutMs;
        }
    }
}
