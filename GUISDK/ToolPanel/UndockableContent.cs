using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GUISDK;

namespace Gardalor.GUI
{
    public class UndockableContent : UserControl, IUndockableContent
    {
        private static readonly Brush DarkHeaderBackground = new SolidColorBrush(Color.FromRgb(0x2D, 0x2D, 0x30));
        private static readonly Brush LightHeaderBackground = new SolidColorBrush(Color.FromRgb(0xEE, 0xEE, 0xF2));

        private readonly object _innerContent;
        private readonly bool _isCloseable;
        private readonly Border _header;
        private readonly TextBlock _titleBlock;
        private readonly ContentControl _contentHost;
        private Window _undockedWindow;
        private bool _isLightTheme = true;

        public UndockableContent(string title, bool isUndockable, bool isCloseable, object content)
        {
            Title = title;
            IsUndockable = isUndockable;
            _isCloseable = isCloseable;
            _innerContent = content;

            _titleBlock = new TextBlock { Text = title, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(8, 4, 8, 4) };
            var headerPanel = new DockPanel { LastChildFill = true };
            if (isCloseable)
            {
                var closeButton = new Button { Content = "\u2715", Width = 24, Margin = new Thickness(2) };
                closeButton.Click += (s, e) => CloseByUser();
                DockPanel.SetDock(closeButton, Dock.Right);
                headerPanel.Children.Add(closeButton);
            }
            if (isUndockable)
            {
                var undockButton = new Button { Content = "\u2750", Width = 24, Margin = new Thickness(2) };
                undockButton.Click += (s, e) => Undock(Window.GetWindow(this));
                DockPanel.SetDock(undockButton, Dock.Right);
                headerPanel.Children.Add(undockButton);
            }
            headerPanel.Children.Add(_titleBlock);
            _header = new Border { Child = headerPanel };
            DockPanel.SetDock(_header, Dock.Top);

            _contentHost = new ContentControl { Content = content };
            var root = new DockPanel();
            root.Children.Add(_header);
            root.Children.Add(_contentHost);
            Content = root;

            if (_innerContent is ICloseableContent closeable)
                closeable.Closed += RaiseClosed;

            ApplyTheme();
        }

        public event Action Closed;

        public event Action Undocked;

        public string Title { get; }

        public bool IsUndockable { get; }

        public bool IsLightTheme
        {
            get { return _isLightTheme; }
            set
            {
                _isLightTheme = value;
                ApplyTheme();
            }
        }

        public object InnerContent
        {
            get { return _innerContent; }
        }

        public bool TryClose()
        {
            if (_innerContent is ICloseableContent closeable)
                return closeable.TryClose();
            return true;
        }

        public void Undock(Window owner)
        {
            if (!IsUndockable)
                throw new NotSupportedException();
            if (_undockedWindow != null)
            {
                _undockedWindow.Activate();
                return;
            }

            _contentHost.Content = null;
            _undockedWindow = new Window
            {
                Title = Title,
                Content = _innerContent,
                Owner = owner,
                Width = 1024,
                Height = 768,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            _undockedWindow.Closing += (s, e) => e.Cancel = !TryClose();
            _undockedWindow.Closed += (s, e) => OnUndockedWindowClosed();
            Undocked?.Invoke();
            _undockedWindow.Show();
        }

        public void Dispose()
        {
            if (_innerContent is ICloseableContent closeable)
                closeable.Closed -= RaiseClosed;
            Closed = null;
            Undocked = null;
            if (_undockedWindow != null)
            {
                var window = _undockedWindow;
                _undockedWindow = null;
                window.Close();
            }
            (_innerContent as IDisposable)?.Dispose();
        }

        private void CloseByUser()
        {
            if (_isCloseable && TryClose())
                RaiseClosed();
        }

        private void OnUndockedWindowClosed()
        {
            if (_undockedWindow == null)
                return;
            _undockedWindow.Content = null;
            _undockedWindow = null;
            _contentHost.Content = _innerContent;
            RaiseClosed();
        }

        private void RaiseClosed()
        {
            Closed?.Invoke();
        }

        private void ApplyTheme()
        {
            _header.Background = _isLightTheme ? LightHeaderBackground : DarkHeaderBackground;
            _titleBlock.Foreground = _isLightTheme ? Brushes.Black : Brushes.White;
        }
    }
}
