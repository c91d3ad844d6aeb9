/*
 * Service that keeps a set of renderable cells, added and removed by callers, with a sleep time in
 * milliseconds, a statistics provider and a debug-statistics switch.
 */
using Gardalor.Util;

namespace Gardalor.GUI
{
    public interface IGlobalRenderService : IService
    {
        int GlobalRenderSleepTimeMs { get; }

        IRenderStatisticProvider RenderStatisticProvider { get; }

        void AddToRendering(IRenderableCell renderableCell);

        void RemoveFromRendering(IRenderableCell renderableCell);

        void SetIsCalculateDebugStatistic(bool isCalculateDebugStatistics);
    }
}
