namespace Gardalor.Archiving
{
    public enum ArchiveMarkPriority
    {
        Low,
        Normal,
        High
    }
}
