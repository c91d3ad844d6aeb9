/*
 * Describes one step of a help note with text and an optional hyperlink; when built with an
 * external command, its Command forwards the execution and its parameter to that command.
 */
using System.Windows.Input;

namespace Gardalor.GUI.SelfDiagnostics.Models
{
    public sealed class HelpfulNoteStep
    {
        readonly ICommand _externalCommand;
        public HelpfulNoteStep()
        {
        }

        public HelpfulNoteStep(ICommand externalCommand)
        {
            _externalCommand = externalCommand;
            Command = new RelayCommand(OnCommand);
        }

        public string Text { get; set; }
        public string HyperlinkText { get; set; }
        public string HyperlinkUrl { get; set; }
        public ICommand Command { get; set; }

        void OnCommand(object obj)
        {
            _externalCommand.Execute(obj);
        }
    }
}
