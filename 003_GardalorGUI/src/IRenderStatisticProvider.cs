/*
 * Exposes rendering statistics: global flows for rendering invoke, DirectX rendering, invoke and
 * rendering-thread timing, and per-cell flows for rendering times, delays, and frames exceeding
 * 60, 70 and 80 milliseconds. Each per-cell getter takes the cell whose statistics are wanted.
 */
using Gardalor.Util;

namespace Gardalor.GUI
{
    public interface IRenderStatisticProvider
    {
        DateTimeFlowStatistics RenderingInvokeStatistics { get; }

        DoubleFlowStatistics RenderingDirectXStatistics { get; }

        DoubleFlowStatistics InvokeStatistics { get; }

        DateTimeFlowStatistics RenderingThreadStatistics { get; }

        DateTimeFlowStatistics GetCurrentRenderingStatistics(IRenderableCell renderableCell);

        DoubleFlowStatistics GetCurrentExceed60MsStatistic(IRenderableCell renderableCell);

        DoubleFlowStatistics GetCurrentExceed70MsStatistic(IRenderableCell renderableCell);

        DoubleFlowStatistics GetCurrentExceed80MsStatistic(IRenderableCell renderableCell);

        DoubleFlowStatistics GetCurrentDelayStatistic(IRenderableCell renderableCell);
    }
}
