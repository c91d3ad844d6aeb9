/*
 * Disposable source of stream size statistics per stream type, with a change event.
 */
using System;
using Gardalor.RealTimeFrameProviding.Statistics;

namespace Gardalor.GUI
{
    internal interface ICameraStreamSizeProvider : IDisposable
    {
        event Action StreamSizeChange;

        StreamSizeStatistic GetActualStreamStatistic(StreamTypes streamType);
    }
}
