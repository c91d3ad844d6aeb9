namespace Gardalor.Archiving.ArchiveExport
{
    public enum ExportType
    {
        Avi,
        Mcm,
        Mp4,
        ZipArchive,
        Domination
    }
}
