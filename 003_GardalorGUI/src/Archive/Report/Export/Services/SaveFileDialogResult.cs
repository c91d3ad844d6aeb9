/*
 * Immutable outcome of the save dialog: a success flag and the chosen path, which is empty when no
 * file was chosen.
 */
namespace Gardalor.GUI.Archive.Report.Export.Services
{
    internal sealed class SaveFileDialogResult
    {
        public SaveFileDialogResult(bool isSuccessfully, string selectedFileName)
        {
            IsSuccessfully = isSuccessfully;
            SelectedFileName = selectedFileName;
        }

        public bool IsSuccessfully { get; }

        public string SelectedFileName { get; }
    }
}
