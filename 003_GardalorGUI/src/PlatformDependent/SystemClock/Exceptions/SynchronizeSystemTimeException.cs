using System;

namespace Gardalor.PlatformDependent.SystemClock.Exceptions
{
    [Serializable]
    public class SynchronizeSystemTimeException : Exception
    {
        public SynchronizeSystemTimeException(string message)
            : base(message)
        {
        }
    }
}
