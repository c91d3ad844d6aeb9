using System;

namespace Gardalor.GUI
{
    public interface IOptimalDecodedVideoCalculator : IDisposable
    {
        event Action CalculatorStateChanged;

        DecodedVideoParams GetOptimalDecodedVideoParams(RequestedVideoParams requestedVideoParams);
    }
}
