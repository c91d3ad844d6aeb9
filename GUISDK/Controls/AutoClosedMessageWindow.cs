using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace GUISDK.Controls
{
    public class AutoClosedMessageWindow : Window
    {
        private readonly DispatcherTimer _timer;
        private readonly Button _defaultButton;
        private readonly string _defaultButtonText;
        private readonly bool _timeoutResult;
        private int _secondsLeft;

        public AutoClosedMessageWindow(string message, int timeoutSeconds, string yesText, string noText, bool timeoutResult)
        {
            _secondsLeft = Math.Max(1, timeoutSeconds);
            _timeoutResult = timeoutResult;
            Title = string.Empty;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            MaxWidth = 600;

            var yesButton = new Button { Content = yesText, MinWidth = 90 };
            yesButton.Click += (sender, args) => Close(true);
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            buttons.Children.Add(yesButton);

            Button noButton = null;
            if (!string.IsNullOrEmpty(noText))
            {
                noButton = new Button { Content = noText, MinWidth = 90, Margin = new Thickness(8, 0, 0, 0) };
                noButton.Click += (sender, args) => Close(false);
                buttons.Children.Add(noButton);
            }

            _defaultButton = timeoutResult || noButton == null ? yesButton : noButton;
            _defaultButton.IsDefault = true;
            _defaultButtonText = (string)_defaultButton.Content;

            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = message ?? string.Empty, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(buttons);
            Content = panel;

            _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _timer.Tick += OnTick;
            UpdateDefaultButtonText();

            var owner = Helpers.AncestorHelper.FindActiveWindow();
            if (owner != null)
            {
                Owner = owner;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            Loaded += (sender, args) => _timer.Start();
            Closed += (sender, args) => _timer.Stop();
        }

        public bool Result { get; private set; }

        public bool ShowAndWait()
        {
            Result = _timeoutResult;
            ShowDialog();
            return Result;
        }

        private void OnTick(object sender, EventArgs e)
        {
            _secondsLeft--;
            if (_secondsLeft <= 0)
            {
                Close(_timeoutResult);
                return;
            }
            UpdateDefaultButtonText();
        }

        private void UpdateDefaultButtonText()
        {
            _defaultButton.Content = $"{_defaultButtonText} ({_secondsLeft})";
        }

        private void Close(bool result)
        {
            _timer.Stop();
            Result = result;
            Close();
        }
    }
}
