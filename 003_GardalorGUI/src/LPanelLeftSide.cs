using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Gardalor.GUI
{
    internal class LPanelLeftSide : UserControl
    {
        private static readonly Brush LightBackground = new SolidColorBrush(Color.FromRgb(0xF2, 0xF2, 0xF2));
        private static readonly Brush DarkBackground = new SolidColorBrush(Color.FromRgb(0x2B, 0x2B, 0x2B));

        private readonly TextBlock _header;
        private readonly Button _hideButton;
        private readonly Button _settingsButton;
        private readonly ContentControl _contentHost;
        private readonly DockPanel _root;
        private bool _isLightTheme;
        private ILPanelSettingsController _settingsController;

        public LPanelLeftSide()
        {
            var backButton = new Button { Content = "\u2190", Width = 28, Margin = new Thickness(2) };
            backButton.Click += (s, e) => BackPressed?.Invoke(this, e);
            _hideButton = new Button { Content = "\u00AB", Width = 28, Margin = new Thickness(2) };
            _hideButton.Click += (s, e) => OnHideButtonClick?.Invoke();
            _settingsButton = new Button { Content = "\u2699", Width = 28, Margin = new Thickness(2), Visibility = Visibility.Collapsed };
            _settingsButton.Click += (s, e) => SettingsController?.ShowSettings();
            _header = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 0, 6, 0), TextTrimming = TextTrimming.CharacterEllipsis };

            var headerPanel = new DockPanel();
            DockPanel.SetDock(backButton, Dock.Left);
            DockPanel.SetDock(_hideButton, Dock.Right);
            headerPanel.Children.Add(backButton);
            headerPanel.Children.Add(_hideButton);
            DockPanel.SetDock(_settingsButton, Dock.Right);
            headerPanel.Children.Add(_settingsButton);
            headerPanel.Children.Add(_header);
            DockPanel.SetDock(headerPanel, Dock.Top);

            _contentHost = new ContentControl();
            _root = new DockPanel();
            _root.Children.Add(headerPanel);
            _root.Children.Add(_contentHost);
            Content = _root;
            IsLightTheme = false;
        }

        public event RoutedEventHandler BackPressed;

        public event Action OnHideButtonClick;

        public bool IsLightTheme
        {
            get { return _isLightTheme; }
            set
            {
                _isLightTheme = value;
                _root.Background = value ? LightBackground : DarkBackground;
                _header.Foreground = value ? Brushes.Black : Brushes.White;
            }
        }

        public string HeaderText
        {
            get { return _header.Text; }
            set { _header.Text = value; }
        }

        public bool CanHide
        {
            get { return _hideButton.Visibility == Visibility.Visible; }
            set { _hideButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public ILPanelSettingsController SettingsController
        {
            get { return _settingsController; }
            set
            {
                _settingsController = value;
                _settingsButton.Visibility = value == null ? Visibility.Collapsed : Visibility.Visible;
                _settingsButton.ToolTip = value?.SettingsDescription;
            }
        }

        public IFrameworkInputElement PanelContent
        {
            get { return _contentHost.Content as IFrameworkInputElement; }
            set { _contentHost.Content = value; }
        }

        public double PanelWidth
        {
            get { return Width; }
            set { Width = value; }
        }
    }
}
