namespace Gardalor.Archiving
{
    public interface IArchiveEventWithInitiator : IArchiveEvent
    {
    }
}
