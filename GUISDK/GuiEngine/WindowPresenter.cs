using System;
using System.Windows;
using GUISDK.Helpers;

namespace GUISDK.GuiEngine
{
    public class WindowPresenter
    {
        public bool ShowOkCancel(ViewModelWithOkCancelOptions viewModel)
        {
            if (viewModel == null)
                throw new ArgumentNullException(nameof(viewModel));

            var view = CreateView(viewModel);
            var owner = AncestorHelper.FindActiveWindow();
            var window = new Window
            {
                Title = viewModel.Header,
                Content = view,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Owner = owner,
                WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen
            };

            Action<bool> onCloseRequested = result => window.DialogResult = result;
            viewModel.DialogPresenter.CloseRequested += onCloseRequested;
            try
            {
                return window.ShowDialog() == true;
            }
            finally
            {
                viewModel.DialogPresenter.CloseRequested -= onCloseRequested;
            }
        }

        private static FrameworkElement CreateView(object viewModel)
        {
            var viewModelType = viewModel.GetType();
            var attribute = (ViewAttribute)Attribute.GetCustomAttribute(viewModelType, typeof(ViewAttribute));
            if (attribute == null)
                throw new InvalidOperationException($"{viewModelType.FullName} has no [View] attribute.");

            if (!(Activator.CreateInstance(attribute.ViewType, true) is FrameworkElement view))
                throw new InvalidOperationException($"{attribute.ViewType.FullName} is not a FrameworkElement.");

            view.DataContext = viewModel;
            return view;
        }
    }
}
