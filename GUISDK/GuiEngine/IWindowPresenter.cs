using System.Windows;

namespace GUISDK.GuiEngine
{
    public interface IWindowPresenter
    {
        double MinWidth { get; }

        double MinHeight { get; }

        bool ShowOkCancel(ViewModelWithOkCancelOptions viewModel);

        bool ShowOkCancel(ViewModelWithOkCancelOptions viewModel, WindowPresenterOptions options);

        void ShowCloseableContentDialog(ICloseableContent content, string title);

        void ShowCloseableContentDialog(ICloseableContent content, string title, ResizeMode resizeMode,
            SizeToContent sizeToContent, double width, double height, WindowState windowState);
    }
}
