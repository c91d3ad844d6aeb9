using Gardalor.GUI.Archive.Report.Export.Services;

namespace Gardalor.GUI.Archive.Report.Export.Interfaces
{
    internal interface ISaveToFileDialogService
    {
        SaveFileDialogResult ShowDialog(DialogParams dialogParams);
    }
}
