using System;

namespace Gardalor.GUI
{
    internal interface IOptimalDecodedVideoCalculator : IDisposable
    {
        event Action CalculatorStateChanged;

        DecodedVideoParams GetOptimalDecodedVideoParams(RequestedVideoParams requestedVideoParams);
    }
}
