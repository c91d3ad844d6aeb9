using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Gardalor.GUI
{
    public class SearchBox : TextBox
    {
        private static readonly TimeSpan Delay = TimeSpan.FromMilliseconds(400);
        private readonly DispatcherTimer _delayTimer;
        private readonly TextBlock _defaultTextBlock = new TextBlock { Foreground = Brushes.Gray, IsHitTestVisible = false };

        public SearchBox()
        {
            _delayTimer = new DispatcherTimer { Interval = Delay };
            _delayTimer.Tick += OnDelayTimerTick;
            Loaded += (sender, e) => UpdateDefaultText();
        }

        public string DefaultText
        {
            get { return _defaultTextBlock.Text; }
            set
            {
                _defaultTextBlock.Text = value;
                ToolTip = value;
                UpdateDefaultText();
            }
        }

        public event EventHandler TextChangedDelayed;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            UpdateDefaultText();
            _delayTimer.Stop();
            _delayTimer.Start();
        }

        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            UpdateDefaultText();
        }

        protected override void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            UpdateDefaultText();
        }

        private void OnDelayTimerTick(object sender, EventArgs e)
        {
            _delayTimer.Stop();
            TextChangedDelayed?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateDefaultText()
        {
            Background = string.IsNullOrEmpty(Text) && !IsKeyboardFocused && !string.IsNullOrEmpty(DefaultText)
                ? new VisualBrush(_defaultTextBlock) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left }
                : null;
        }
    }
}
