using System;
using System.Threading.Tasks;
using System.Windows.Input;
using GUISDK.Helpers;

namespace GUISDK.GuiEngine
{
    public class DialogPresenter
    {
        public DialogPresenter(string okButtonText)
            : this(okButtonText, () => Task.FromResult(true), () => true)
        {
        }

        public DialogPresenter(string okButtonText, Func<Task<bool>> tryProcessOkAsync, Func<bool> tryProcessCancel)
        {
            OkButtonText = string.IsNullOrEmpty(okButtonText) ? "OK" : okButtonText;
            OkCommand = new RelayCommand(async o =>
            {
                if (await tryProcessOkAsync())
                    CloseRequested?.Invoke(true);
            });
            CancelCommand = new RelayCommand(o =>
            {
                if (tryProcessCancel())
                    CloseRequested?.Invoke(false);
            });
        }

        public event Action<bool> CloseRequested;

        public string OkButtonText { get; }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }
    }
}
