using System;

namespace Gardalor.GUI.SelfDiagnostics
{
    public interface ITimeComparer
    {
        bool IsMoreThenGivenTimeoutMs(DateTime now, DateTime previous, int timeoutMs);
    }
}
