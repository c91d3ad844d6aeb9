using System;

namespace Gardalor
{
  /// <summary>
  /// Информация о камере а списке регистрационной информации об обработчиках разных типов камер.
  /// </summary>
  public class RTFR_RegInfo
  {
    public Guid DeviceTypeGuid;
    public Gardalor.Config.VideoStreamFormats StreamFormat;
    public Gardalor.RealTimeFrameProviding.NetworkConnectionTypes ConnectionType;
    public Gardalor.RealTimeFrameProviding.RTFR_Capabilities Capabilities;
  }
}
