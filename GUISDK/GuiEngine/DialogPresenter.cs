using System;
using System.Windows.Input;
using GUISDK.Helpers;

namespace GUISDK.GuiEngine
{
    public class DialogPresenter
    {
        public DialogPresenter(string okButtonText)
        {
            OkButtonText = string.IsNullOrEmpty(okButtonText) ? "OK" : okButtonText;
            OkCommand = new RelayCommand(o => CloseRequested?.Invoke(true));
            CancelCommand = new RelayCommand(o => CloseRequested?.Invoke(false));
        }

        public event Action<bool> CloseRequested;

        public string OkButtonText { get; }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }
    }
}
