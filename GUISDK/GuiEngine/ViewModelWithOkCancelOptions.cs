using System;
using System.Threading.Tasks;
using GUISDK.Helpers;

namespace GUISDK.GuiEngine
{
    public abstract class ViewModelWithOkCancelOptions : BaseViewModel, IDisposable
    {
        protected ViewModelWithOkCancelOptions(string header, string okButtonText)
        {
            Header = header;
            DialogPresenter = new DialogPresenter(okButtonText, TryProcessOkAsync, TryProcessCancel);
        }

        public string Header { get; }

        public DialogPresenter DialogPresenter { get; }

        protected virtual Task<bool> TryProcessOkAsync()
        {
            return Task.FromResult(true);
        }

        protected virtual bool TryProcessCancel()
        {
            return true;
        }

        public virtual void Dispose()
        {
        }
    }
}
