namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Тип конфигурации SD-карты
  /// </summary>
  public class SDCardParameters
  {
    public Config.VideoStreamFormats Format;
  }
}
