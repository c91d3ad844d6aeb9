namespace Gardalor.Archiving
{
    /// <summary>
    /// Действие проигрывателя архива.
    /// </summary>
    public enum ArchiveAction
    {
        Stop,
        Forward,
        Backwards,
        FindFrame,
        Play = Forward,
        Rewind = Backwards
    }
}
