/*
 * Binds one renderable cell to the render statistic provider of the global render service, so
 * callers can read that cell's figures without passing the cell each time. The properties forward
 * provider-wide values that take no cell. The Get methods hand the stored cell to the provider's
 * matching method and return its result unchanged.
 */
using Gardalor.Util;

namespace Gardalor.GUI.Video
{
  internal class SingleRenderStatisctic
  {
    #region readonly fields

    private readonly IRenderableCell _statisticInstance;
    private readonly IRenderStatisticProvider _renderStatisticProvider;

    #endregion

    #region public properties

    /// <summary>
    /// None of these properties passes the cell, so every instance built over the same provider
    /// reports the same values.
    /// </summary>
    public DateTimeFlowStatistics RenderingInvokeStatistics
    {
      get { return _renderStatisticProvider.RenderingInvokeStatistics; }
    }

    public DoubleFlowStatistics RenderingDirectXStatistics
    {
      get { return _renderStatisticProvider.RenderingDirectXStatistics; }
    }

    public DoubleFlowStatistics InvokeStatistics
    {
      get { return _renderStatisticProvider.InvokeStatistics; }
    }

    public DateTimeFlowStatistics RenderingThreadStatistics
    {
      get { return _renderStatisticProvider.RenderingThreadStatistics; }      
    }

    #endregion

    public SingleRenderStatisctic(IRenderableCell statisticInstance,
                                  IGlobalRenderService globalRenderService)
    {
      _statisticInstance = statisticInstance;
      // The provider is read once and kept, so a later change of the service's provider is not
      // seen here.
      _renderStatisticProvider = globalRenderService.RenderStatisticProvider;
    }

    #region public methods

    public DateTimeFlowStatistics GetCurrentRenderingStatistics()
    {
      return _renderStatisticProvider.GetCurrentRenderingStatistics(_statisticInstance);
    }

    /// <summary>
    /// The three Exceed methods differ only in which provider method receives the cell.
    /// </summary>
    public DoubleFlowStatistics GetCurrentExceed60MsStatistic()
    {
      return _renderStatisticProvider.GetCurrentExceed60MsStatistic(_statisticInstance);
    }

    public DoubleFlowStatistics GetCurrentExceed70MsStatistic()
    {
      return _renderStatisticProvider.GetCurrentExceed70MsStatistic(_statisticInstance);
    }

    public DoubleFlowStatistics GetCurrentExceed80MsStatistic()
    {
      return _renderStatisticProvider.GetCurrentExceed80MsStatistic(_statisticInstance);
    }

    public DoubleFlowStatistics GetCurrentDelayStatistic()
    {
      return _renderStatisticProvider.GetCurrentDelayStatistic(_statisticInstance);
    }

    #endregion
  }
}
