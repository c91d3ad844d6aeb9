using System;

namespace Gardalor
{
    public interface IEncodedFrame
    {
        DateTime GetTimeStamp();

        int GetUndecodedLength();
    }
}
