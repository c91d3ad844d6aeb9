using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GUISDK.SidePanel;

namespace Gardalor.GUI
{
    public class ToolPanel : UserControl
    {
        private const double ExpandedWidth = 220;
        private const double MinimizedWidth = 56;

        private readonly ContentControl _contentHost;
        private readonly StackPanel _bottomPanel;
        private readonly DockPanel _panel;
        private IUndockableContent _openedContent;
        private bool _isMinimized;

        public ToolPanel()
        {
            SidePanel = new SidePanel();
            SmallLogo = new ToolPanelLogo { IsSmallLogo = true, Visibility = Visibility.Collapsed };
            BigLogo = new ToolPanelLogo();
            _bottomPanel = new StackPanel { Orientation = Orientation.Vertical };
            _bottomPanel.Children.Add(new ViewsSelector());
            _bottomPanel.Children.Add(new GridTypeSelector());

            var minimizeButton = new Button { Content = "\u2261", Height = 24, HorizontalAlignment = HorizontalAlignment.Stretch };
            minimizeButton.Click += (s, e) => SetMinimized(!_isMinimized);

            _panel = new DockPanel { Width = ExpandedWidth, Background = new SolidColorBrush(Color.FromRgb(0x25, 0x25, 0x26)) };
            DockPanel.SetDock(minimizeButton, Dock.Top);
            DockPanel.SetDock(SmallLogo, Dock.Top);
            DockPanel.SetDock(BigLogo, Dock.Top);
            DockPanel.SetDock(_bottomPanel, Dock.Bottom);
            _panel.Children.Add(minimizeButton);
            _panel.Children.Add(SmallLogo);
            _panel.Children.Add(BigLogo);
            _panel.Children.Add(_bottomPanel);
            _panel.Children.Add(new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Content = SidePanel });

            _contentHost = new ContentControl { Visibility = Visibility.Collapsed };

            var root = new Grid();
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            Grid.SetColumn(_panel, 0);
            Grid.SetColumn(_contentHost, 1);
            root.Children.Add(_panel);
            root.Children.Add(_contentHost);
            Content = root;

            SidePanel.SelectedButtonChanged += SidePanelOnSelectedButtonChanged;
        }

        public event Action ContentWasOpen;

        public SidePanel SidePanel { get; }

        public ToolPanelLogo SmallLogo { get; }

        public ToolPanelLogo BigLogo { get; }

        public IEnumerable<UIElement> BottomControls
        {
            get { return _bottomPanel.Children.OfType<UIElement>(); }
        }

        public bool IsContentOpened
        {
            get { return _openedContent != null; }
        }

        public void Initialize(ISidePanelButton[] buttons)
        {
            if (buttons == null)
                throw new ArgumentNullException(nameof(buttons));

            foreach (var button in buttons.Where(b => b != null))
                SidePanel.AddButton(button, SidePanel);
            SetMinimized(_isMinimized);
        }

        public T GetChildControlFromBottom<T>() where T : UIElement
        {
            return BottomControls.OfType<T>().FirstOrDefault();
        }

        public void Close()
        {
            CloseContent();
            SidePanel.UnselectButton();
        }

        public void UpdateMenuItemsAvailability()
        {
            UpdateLayout();
            var available = ActualHeight - _bottomPanel.ActualHeight - BigLogo.ActualHeight;
            SidePanel.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            if (!_isMinimized && available > 0 && SidePanel.DesiredSize.Height > available)
                SetMinimized(true);
        }

        private void SetMinimized(bool isMinimized)
        {
            _isMinimized = isMinimized;
            _panel.Width = isMinimized ? MinimizedWidth : ExpandedWidth;
            SmallLogo.Visibility = isMinimized ? Visibility.Visible : Visibility.Collapsed;
            BigLogo.Visibility = isMinimized ? Visibility.Collapsed : Visibility.Visible;
            foreach (var button in SidePanel.Buttons)
            {
                if (button is ToolPanelButton toolPanelButton)
                    toolPanelButton.OnToolPanelSizeChanged(isMinimized);
                else
                    button.IsMinimized = isMinimized;
            }
        }

        private void SidePanelOnSelectedButtonChanged(ISidePanelButton button)
        {
            if (!(button is ToolPanelButton toolPanelButton))
            {
                CloseContent();
                return;
            }

            var content = toolPanelButton.TryGetContent();
            if (content == null)
            {
                CloseContent();
                if (SidePanel.SelectedButton == button)
                    SidePanel.UnselectButton();
                return;
            }

            ShowContent(toolPanelButton, content);
        }

        private void ShowContent(ToolPanelButton button, IUndockableContent content)
        {
            if (!ReferenceEquals(_openedContent, content))
            {
                CloseContent();
                _openedContent = content;
                _openedContent.Closed += OpenedContentOnClosed;
                _openedContent.Undocked += OpenedContentOnClosed;
            }

            _contentHost.Content = content;
            if (button.IsContentPlacedAboutButton)
            {
                _contentHost.VerticalAlignment = VerticalAlignment.Top;
                _contentHost.HorizontalAlignment = HorizontalAlignment.Left;
                var buttonTop = button.TranslatePoint(new Point(0, 0), this).Y;
                _contentHost.Margin = new Thickness(0, Math.Max(0, buttonTop), 0, 0);
            }
            else
            {
                _contentHost.VerticalAlignment = VerticalAlignment.Stretch;
                _contentHost.HorizontalAlignment = button.IsContentStretchedHorizontally ? HorizontalAlignment.Stretch : HorizontalAlignment.Left;
                _contentHost.Margin = new Thickness(0);
            }
            _contentHost.Visibility = Visibility.Visible;

            ContentWasOpen?.Invoke();
        }

        private void OpenedContentOnClosed()
        {
            CloseContent(false);
            SidePanel.UnselectButton();
        }

        private void CloseContent(bool tryClose = true)
        {
            if (_openedContent != null)
            {
                _openedContent.Closed -= OpenedContentOnClosed;
                _openedContent.Undocked -= OpenedContentOnClosed;
                if (tryClose)
                    _openedContent.TryClose();
            }
            _openedContent = null;
            _contentHost.Content = null;
            _contentHost.Visibility = Visibility.Collapsed;
        }
    }
}
