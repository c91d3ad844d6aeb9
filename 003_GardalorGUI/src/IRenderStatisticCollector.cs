/*
 * Records that a cell was rendered at a given timestamp.
 */
using System;

namespace Gardalor.GUI
{
    public interface IRenderStatisticCollector
    {
        void Collect(IRenderableCell renderableCell, DateTime timeStamp);
    }
}
