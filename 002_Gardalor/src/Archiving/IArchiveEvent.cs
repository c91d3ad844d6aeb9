using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Archiving
{
    public interface IArchiveEvent
    {
        RawEvent RawEvent { get; }
    }
}
