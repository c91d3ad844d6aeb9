using System;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// Завершение звонка домофона клиентом.
    /// </summary>
    [Serializable]
    public class RawHangupDoorphoneCallCommand : RawCameraCommand
    {
    }
}
