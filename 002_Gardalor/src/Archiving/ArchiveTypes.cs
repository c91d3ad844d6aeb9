namespace Gardalor.Archiving
{
    public enum ArchiveTypes
    {
        Main = 1
    }
}
