using System.ComponentModel;

namespace Gardalor.GUI.Archive.Report.ArchiveInfo
{
    internal enum ArchiveDayStatus
    {
        [Description("GUI.Archive.Report.None")] None,
        [Description("GUI.Archive.Report.IsArchiveExists")] IsArchiveExists
    }
}
