/*
 * Shows the standard save dialog with the given title, name and filter. The dialog asks before
 * overwriting and requires an existing folder.
 */
using Microsoft.Win32;
using Gardalor.GUI.Archive.Report.Export.Interfaces;

namespace Gardalor.GUI.Archive.Report.Export.Services
{
    internal sealed class SaveToFileDialogService : ISaveToFileDialogService
    {
        public SaveFileDialogResult ShowDialog(DialogParams dialogParams)
        {
            var dialog = new SaveFileDialog
            {
                CheckPathExists = true,
                OverwritePrompt = true,
                Title = dialogParams.Title,
                FileName = dialogParams.FileName,
                Filter = dialogParams.Filter
            };
            
            var result = dialog.ShowDialog();
            
            // ShowDialog returns a nullable bool; null and false both mean no file was chosen.
            if (!(result.HasValue && result.Value))
            {
                return new SaveFileDialogResult(false, string.Empty);
            }

            return new SaveFileDialogResult(true, dialog.FileName);
        }
    }
}
