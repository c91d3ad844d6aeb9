using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Gardalor.GUI.SelfDiagnostics.Models
{
    public sealed class NotificationHelpfulNoteViewModel
    {
        public NotificationHelpfulNoteViewModel()
        {
            CloseCommand = new RelayCommand(o => NeedClose?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler NeedClose;

        public string Title { get; set; }

        public IReadOnlyCollection<HelpfulNoteStep> HelpfulNoteSteps { get; set; }

        public ICommand CloseCommand { get; }
    }
}
