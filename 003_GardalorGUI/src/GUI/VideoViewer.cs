using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Gardalor.GUI
{
    public class VideoViewer : UserControl, IDisposable
    {
        private readonly Grid _root = new Grid();

        private readonly Image _frameImage = new Image { Stretch = Stretch.Uniform };

        private readonly TextBlock _statusText = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Foreground = Brushes.White,
            TextWrapping = TextWrapping.Wrap
        };

        private readonly Border _selectionBorder = new Border { BorderThickness = new Thickness(2) };

        private readonly ContentControl _additionalLayer = new ContentControl();

        private bool _isSelected;

        private bool _hasCellFrame;

        public event Action<bool> SelectionChanged;

        public VideoViewer()
        {
            Background = Brushes.Black;
            _root.Children.Add(_frameImage);
            _root.Children.Add(_additionalLayer);
            _root.Children.Add(_statusText);
            _root.Children.Add(_selectionBorder);
            Content = _root;
            ShowNoVideo();
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }
                _isSelected = value;
                _selectionBorder.BorderBrush = value ? Brushes.Orange : null;
                SelectionChanged?.Invoke(value);
            }
        }

        public Guid ChannelId { get; protected set; }

        /// <summary>
        /// Элементы корневой панели просмотрщика (для слоёв поверх кадра).
        /// </summary>
        protected UIElementCollection RootElements => _root.Children;

        public GridCellConfig Config { get; private set; }

        public GridCellMode GridCellMode => Config?.Mode ?? GridCellMode.Realtime;

        public VideoViewerSettings Settings { get; private set; } = new VideoViewerSettings();

        /// <summary>
        /// Время последнего пришедшего кадра видео (UTC).
        /// </summary>
        public DateTime LastVideoComingFrameTime { get; private set; }

        public bool HasFrame => _frameImage.Source != null || _hasCellFrame;

        /// <summary>
        /// Показанный сейчас кадр.
        /// </summary>
        protected ImageSource CurrentFrameImage => _frameImage.Source;

        public virtual void ApplySettings(VideoViewerSettings settings)
        {
            Settings = settings ?? new VideoViewerSettings();
            if (!Settings.UseContextMenu || Settings.MenuActions.Count == 0)
            {
                ContextMenu = null;
                return;
            }

            var contextMenu = new ContextMenu();
            foreach (MenuAction menuAction in Settings.MenuActions)
            {
                contextMenu.Items.Add(CreateMenuItem(menuAction));
            }
            ContextMenu = contextMenu;
        }

        private static MenuItem CreateMenuItem(MenuAction menuAction)
        {
            var menuItem = new MenuItem
            {
                Header = menuAction.Header,
                Command = menuAction.Items.Count == 0 ? menuAction.Command : null,
                CommandParameter = menuAction.CommandParameter ?? menuAction,
                IsCheckable = menuAction.IsCheckable,
                IsChecked = menuAction.IsChecked,
                Visibility = menuAction.Visibility
            };
            foreach (MenuAction subAction in menuAction.Items)
            {
                menuItem.Items.Add(CreateMenuItem(subAction));
            }
            return menuItem;
        }

        public virtual void ApplyState(VideoViewerState state)
        {
            Config = state.Config;
            if (Config != null && Config.ChannelGuid != Guid.Empty)
            {
                ChannelId = Config.ChannelGuid;
            }
        }

        /// <summary>
        /// Тревога канала — красная рамка, канал под охраной — желтая.
        /// </summary>
        public void ShowAlarmState(bool isAlarm, bool isGuard)
        {
            BorderThickness = new Thickness(isAlarm || isGuard ? 2 : 0);
            BorderBrush = isAlarm ? Brushes.Red : isGuard ? Brushes.Yellow : null;
        }

        public void ShowSelectedElements(bool show)
        {
            _selectionBorder.Visibility = show ? Visibility.Visible : Visibility.Hidden;
        }

        public void SetAdditionalLayer(FrameworkElement additionalLayerContent)
        {
            _additionalLayer.Content = additionalLayerContent;
        }

        public void ClearRects()
        {
            _additionalLayer.Content = null;
        }

        /// <summary>
        /// Показывает декодированный кадр и убирает текст состояния.
        /// </summary>
        protected void ShowFrame(ImageSource frame, DateTime frameTimeUtc)
        {
            _frameImage.Source = frame;
            LastVideoComingFrameTime = frameTimeUtc;
            _statusText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Ставит ячейку, которая сама рисует кадры, на место изображения кадра.
        /// </summary>
        protected void SetFrameCell(UIElement frameCell)
        {
            _root.Children.Insert(_root.Children.IndexOf(_frameImage) + 1, frameCell);
        }

        /// <summary>
        /// Ячейка нарисовала кадр: текст состояния убирается.
        /// </summary>
        protected void ShowCellFrame(DateTime frameTimeUtc)
        {
            _hasCellFrame = true;
            LastVideoComingFrameTime = frameTimeUtc;
            _statusText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Состояние "нет видео": кадра нет, показывается текст.
        /// </summary>
        protected void ShowNoVideo()
        {
            _frameImage.Source = null;
            _hasCellFrame = false;
            SetStatusText(Localization.Strings.GUI.VideoFrameViewer.NoConnection);
        }

        protected void SetStatusText(string text)
        {
            _statusText.Text = text;
            _statusText.Visibility = Visibility.Visible;
        }

        public virtual void Dispose()
        {
            SelectionChanged = null;
            _frameImage.Source = null;
        }
    }
}
