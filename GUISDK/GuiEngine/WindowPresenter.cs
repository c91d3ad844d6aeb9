using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GUISDK.Helpers;

namespace GUISDK.GuiEngine
{
    public class WindowPresenter : IWindowPresenter
    {
        public double MinWidth
        {
            get { return 640; }
        }

        public double MinHeight
        {
            get { return 480; }
        }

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

        public bool ShowOkCancel(ViewModelWithOkCancelOptions viewModel, WindowPresenterOptions options)
        {
            if (viewModel == null)
                throw new ArgumentNullException(nameof(viewModel));
            if (options == null)
                return ShowOkCancel(viewModel);

            var view = CreateView(viewModel);
            var owner = AncestorHelper.FindActiveWindow();
            var window = new Window
            {
                Title = viewModel.Header,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = options.UseSizingGripperCursor ? ResizeMode.CanResizeWithGrip : ResizeMode.NoResize,
                ShowInTaskbar = false,
                Owner = owner,
                WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen
            };
            if (options.ColorScheme == WindowPresenterColorScheme.LightBlueDarkBlue)
                window.Background = new SolidColorBrush(Color.FromRgb(0xE8, 0xF0, 0xFA));

            var okButton = new Button { Content = viewModel.DialogPresenter.OkButtonText, MinWidth = 80, Margin = new Thickness(4), IsDefault = true, Command = viewModel.DialogPresenter.OkCommand };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            if (options.BottomButtons == WindowBottomButtons.OkCancel)
                buttons.Children.Add(new Button { Content = "Cancel", MinWidth = 80, Margin = new Thickness(4), IsCancel = true, Command = viewModel.DialogPresenter.CancelCommand });
            var root = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(view);
            window.Content = root;

            var result = false;
            Action<bool> onCloseRequested = r =>
            {
                result = r;
                if (options.IsModeless)
                    window.Close();
                else
                    window.DialogResult = r;
            };
            viewModel.DialogPresenter.CloseRequested += onCloseRequested;
            if (options.IsModeless)
            {
                window.Closed += (s, e) => viewModel.DialogPresenter.CloseRequested -= onCloseRequested;
                window.Show();
                return false;
            }
            try
            {
                return window.ShowDialog() == true && result;
            }
            finally
            {
                viewModel.DialogPresenter.CloseRequested -= onCloseRequested;
            }
        }

        public void ShowCloseableContentDialog(ICloseableContent content, string title)
        {
            ShowCloseableContentDialog(content, title, ResizeMode.NoResize, SizeToContent.WidthAndHeight, double.NaN, double.NaN, WindowState.Normal);
        }

        public void ShowCloseableContentDialog(ICloseableContent content, string title, ResizeMode resizeMode,
            SizeToContent sizeToContent, double width, double height, WindowState windowState)
        {
            if (content == null)
                throw new ArgumentNullException(nameof(content));

            var owner = AncestorHelper.FindActiveWindow();
            var window = new Window
            {
                Title = title,
                Content = content,
                ResizeMode = resizeMode,
                SizeToContent = sizeToContent,
                WindowState = windowState,
                ShowInTaskbar = false,
                Owner = owner,
                WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen
            };
            if (!double.IsNaN(width))
                window.Width = width;
            if (!double.IsNaN(height))
                window.Height = height;

            var closedByContent = false;
            Action onContentClosed = () =>
            {
                closedByContent = true;
                window.Close();
            };
            window.Closing += (s, e) =>
            {
                if (!closedByContent && !content.TryClose())
                    e.Cancel = true;
            };
            content.Closed += onContentClosed;
            try
            {
                window.ShowDialog();
            }
            finally
            {
                content.Closed -= onContentClosed;
                window.Content = null;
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
