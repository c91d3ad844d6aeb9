using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GUISDK.SidePanel;
using GUISDK.Themes;

namespace Gardalor.GUI
{
    public class ToolPanelButton : Button, ISidePanelButton
    {
        private static readonly Brush SelectedBackground = new SolidColorBrush(Color.FromArgb(0x40, 0xFF, 0xFF, 0xFF));

        private readonly TextBlock _textBlock;
        private bool _isMinimized;
        private bool _isSelected;

        public ToolPanelButton(string text)
            : this(text, (FrameworkElement)null)
        {
        }

        public ToolPanelButton(string text, string iconName)
            : this(text, PathIconDictionary.GetTemplateByName(iconName))
        {
        }

        public ToolPanelButton(string text, DataTemplate iconTemplate)
            : this(text, iconTemplate == null ? null : new ContentPresenter { ContentTemplate = iconTemplate })
        {
        }

        public ToolPanelButton(string text, Geometry icon)
            : this(text, icon == null ? null : new Path { Data = icon, Fill = Brushes.White, Stretch = Stretch.Uniform })
        {
        }

        private ToolPanelButton(string text, FrameworkElement icon)
        {
            Text = text;
            PlaceContentAboutButton = false;
            HorizontalContentAlignment = HorizontalAlignment.Left;
            Background = Brushes.Transparent;

            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            if (icon != null)
            {
                icon.Width = 32;
                icon.Height = 32;
                icon.Margin = new Thickness(4);
                panel.Children.Add(icon);
            }
            _textBlock = new TextBlock { Text = text, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4) };
            panel.Children.Add(_textBlock);
            Content = panel;
            ToolTip = text;
        }

        public event Action SelectedByUser;

        public event EventHandler<ToolPanelSizeChangedEventArgs> ToolPanelSizeChanged;

        public string Text { get; }

        public virtual bool CanUnselect
        {
            get { return false; }
        }

        public bool IsButtonVisible
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsMinimized
        {
            get { return _isMinimized; }
            set
            {
                _isMinimized = value;
                _textBlock.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                Background = value ? SelectedBackground : Brushes.Transparent;
            }
        }

        /// <summary>The content is shown above the button, not beside the tool panel.</summary>
        public bool IsContentPlacedAboutButton
        {
            get { return PlaceContentAboutButton; }
        }

        public bool IsContentStretchedHorizontally
        {
            get { return UseHorizontalAligmentStretch; }
        }

        public int SidePanelButtonsCount
        {
            get { return GetSidePanelButtonsCount(); }
        }

        protected IUndockableContent ContentInstance { get; private set; }

        protected virtual bool PlaceContentAboutButton { get; set; }

        protected virtual bool UseHorizontalAligmentStretch
        {
            get { return true; }
        }

        public IUndockableContent TryGetContent()
        {
            var content = TryGetContentInternal();
            if (content != null)
                ContentInstance = content;
            return content;
        }

        public void OnToolPanelSizeChanged(bool isMinimized)
        {
            IsMinimized = isMinimized;
            ToolPanelSizeChanged?.Invoke(this, new ToolPanelSizeChangedEventArgs(isMinimized));
        }

        public virtual void Dispose()
        {
            SelectedByUser = null;
            ToolPanelSizeChanged = null;
            ContentInstance?.Dispose();
            ContentInstance = null;
        }

        protected virtual IUndockableContent TryGetContentInternal()
        {
            return ContentInstance;
        }

        protected virtual int GetSidePanelButtonsCount()
        {
            return 0;
        }

        protected override void OnClick()
        {
            base.OnClick();
            SelectedByUser?.Invoke();
        }
    }
}
