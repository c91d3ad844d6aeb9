using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Gardalor.GUI
{
    public class FullScreenController : IFullScreenController, IDisposable
    {
        private readonly ContentControl _container;
        private readonly bool _collapseContainerWhenEmpty;
        private bool _closeOnEscape;
        private bool _autoHide;
        private bool _disposeOnHide;
        private DependencyObject _originalParent;
        private int _originalIndex;

        public FullScreenController(ContentControl container, bool collapseContainerWhenEmpty)
        {
            _container = container ?? throw new ArgumentNullException(nameof(container));
            _collapseContainerWhenEmpty = collapseContainerWhenEmpty;
            if (_collapseContainerWhenEmpty)
                _container.Visibility = Visibility.Collapsed;
            _container.PreviewKeyDown += ContainerOnPreviewKeyDown;
            _container.IsVisibleChanged += ContainerOnIsVisibleChanged;
        }

        public event Action FullScreenClosed;

        public event EventHandler<VideoViewerPresentedEventArgs> VideoViewerPresented;

        public event Action PresentedElementHidden;

        public UIElement PresentedUiElement { get; private set; }

        public void Present(UIElement element, bool closeOnEscape, bool autoHide = false, bool disposeOnHide = false)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            if (PresentedUiElement != null)
                HideElement();

            _closeOnEscape = closeOnEscape;
            _autoHide = autoHide;
            _disposeOnHide = disposeOnHide;

            DetachFromParent(element);
            PresentedUiElement = element;
            _container.Content = element;
            _container.Visibility = Visibility.Visible;
            _container.Focus();

            VideoViewerPresented?.Invoke(this, new VideoViewerPresentedEventArgs(element));
        }

        /// <summary>
        /// Hides the presented element and closes the full screen as Escape does, whoever asks.
        /// </summary>
        public void Hide()
        {
            if (PresentedUiElement == null)
                return;
            HideElement();
            FullScreenClosed?.Invoke();
        }

        public void Dispose()
        {
            HideElement();
            _container.PreviewKeyDown -= ContainerOnPreviewKeyDown;
            _container.IsVisibleChanged -= ContainerOnIsVisibleChanged;
            FullScreenClosed = null;
            VideoViewerPresented = null;
            PresentedElementHidden = null;
        }

        private void HideElement()
        {
            var element = PresentedUiElement;
            if (element == null)
                return;

            PresentedUiElement = null;
            _container.Content = null;
            if (_collapseContainerWhenEmpty)
                _container.Visibility = Visibility.Collapsed;

            if (_disposeOnHide)
                (element as IDisposable)?.Dispose();
            else
                ReturnToParent(element);

            PresentedElementHidden?.Invoke();
        }

        private void DetachFromParent(UIElement element)
        {
            _originalParent = null;
            _originalIndex = -1;
            var parent = LogicalTreeHelperParent(element);
            switch (parent)
            {
                case Panel panel:
                    _originalIndex = panel.Children.IndexOf(element);
                    panel.Children.Remove(element);
                    _originalParent = panel;
                    break;
                case ContentControl contentControl:
                    contentControl.Content = null;
                    _originalParent = contentControl;
                    break;
                case Decorator decorator:
                    decorator.Child = null;
                    _originalParent = decorator;
                    break;
            }
        }

        private void ReturnToParent(UIElement element)
        {
            switch (_originalParent)
            {
                case Panel panel:
                    if (_originalIndex >= 0 && _originalIndex <= panel.Children.Count)
                        panel.Children.Insert(_originalIndex, element);
                    else
                        panel.Children.Add(element);
                    break;
                case ContentControl contentControl:
                    contentControl.Content = element;
                    break;
                case Decorator decorator:
                    decorator.Child = element;
                    break;
            }
            _originalParent = null;
        }

        private static DependencyObject LogicalTreeHelperParent(UIElement element)
        {
            return (element as FrameworkElement)?.Parent;
        }

        private void ContainerOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_closeOnEscape && e.Key == Key.Escape && PresentedUiElement != null)
            {
                e.Handled = true;
                Hide();
            }
        }

        private void ContainerOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_autoHide && !(bool)e.NewValue && PresentedUiElement != null && _container.Visibility == Visibility.Visible)
                Hide();
        }
    }
}
