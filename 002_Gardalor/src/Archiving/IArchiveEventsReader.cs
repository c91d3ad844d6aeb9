namespace Gardalor.Archiving
{
    public interface IArchiveEventsReader
    {
    }
}
