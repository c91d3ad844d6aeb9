using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GUISDK.Helpers;
using GUISDK.Themes;

namespace GUISDK.Controls.WaitDialog
{
    public class WaitInfoWindow : Window, IWaitDialogProgress
    {
        private const int ShowDelayMs = 100;

        private readonly ManualResetEvent _finished = new ManualResetEvent(false);
        private readonly LoadingIndicator _loadingIndicator;
        private bool _isClosed;

        public WaitInfoWindow(string text)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            Background = Brushes.White;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);

            _loadingIndicator = new LoadingIndicator
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 0, 0, 8)
            };
            var textBlock = new TextBlock
            {
                Text = text,
                Style = StyleDictionary.DarkMediumTextBlockStyle,
                HorizontalAlignment = HorizontalAlignment.Center,
                MaxWidth = 400
            };
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(_loadingIndicator);
            panel.Children.Add(textBlock);
            Content = panel;

            Owner = AncestorHelper.FindActiveWindow();
            WindowStartupLocation = Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;

            Loaded += OnLoaded;
            Closing += OnClosing;
            Closed += (sender, args) => _isClosed = true;
        }

        public bool TryRun(Func<IWaitDialogProgress, object> action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            Exception error = null;
            var worker = new Thread(() =>
            {
                try
                {
                    action(this);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    _finished.Set();
                    Dispatcher.BeginInvoke(new Action(CloseIfShown));
                }
            })
            {
                IsBackground = true,
                Name = "WaitInfoThread"
            };
            worker.Start();

            if (!_finished.WaitOne(ShowDelayMs))
            {
                ShowDialog();
            }

            worker.Join();
            _loadingIndicator.Stop();
            if (!_isClosed)
            {
                Close();
            }
            _finished.Dispose();

            if (error != null)
            {
                Trace.TraceError("TryShowWaitInfo: {0}", error);
                return false;
            }
            return true;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_finished.WaitOne(0))
            {
                Dispatcher.BeginInvoke(new Action(CloseIfShown));
            }
        }

        private void CloseIfShown()
        {
            if (IsLoaded && !_isClosed)
            {
                Close();
            }
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (!_finished.WaitOne(0))
            {
                e.Cancel = true;
            }
        }
    }
}
