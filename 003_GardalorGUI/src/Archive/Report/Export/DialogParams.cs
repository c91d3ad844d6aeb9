/*
 * Carries the title, suggested file name and filter for the save dialog.
 */
namespace Gardalor.GUI.Archive.Report.Export
{
    internal sealed class DialogParams
    {
        public string Title { get; set; }

        public string FileName { get; set; }

        public string Filter { get; set; }
    }
}
