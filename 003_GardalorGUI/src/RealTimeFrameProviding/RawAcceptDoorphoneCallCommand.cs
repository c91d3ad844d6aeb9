using System;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// Ответ на звонок домофона клиентом <see cref="AcceptorId"/>.
    /// </summary>
    [Serializable]
    public class RawAcceptDoorphoneCallCommand : RawCameraCommand
    {
        public RawAcceptDoorphoneCallCommand(Guid acceptorId)
        {
            AcceptorId = acceptorId;
        }

        public Guid AcceptorId { get; }
    }
}
