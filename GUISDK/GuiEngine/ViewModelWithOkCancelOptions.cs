using GUISDK.Helpers;

namespace GUISDK.GuiEngine
{
    public abstract class ViewModelWithOkCancelOptions : BaseViewModel
    {
        protected ViewModelWithOkCancelOptions(string header, string okButtonText)
        {
            Header = header;
            DialogPresenter = new DialogPresenter(okButtonText);
        }

        public string Header { get; }

        public DialogPresenter DialogPresenter { get; }
    }
}
