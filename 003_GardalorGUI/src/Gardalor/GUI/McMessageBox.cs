using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Localization;

namespace Gardalor.GUI
{
    public static class McMessageBox
    {
        public static bool ConfirmDlg(DependencyObject owner, string text)
        {
            return Show(owner, text, string.Empty, McMessageBoxButton.YesNo, MessageBoxType.Question) == MessageBoxResult.Yes;
        }

        public static void ShowInfo(DependencyObject owner, string text)
        {
            Show(owner, text, string.Empty, McMessageBoxButton.OK, MessageBoxType.Info);
        }

        public static MessageBoxResult Show(DependencyObject owner, string text, string caption)
        {
            return Show(owner, text, caption, McMessageBoxButton.OK, MessageBoxType.Info);
        }

        public static MessageBoxResult Show(DependencyObject owner, string text, string caption, McMessageBoxButton buttons, MessageBoxType type)
        {
            var result = MessageBoxResult.None;
            var window = new Window
            {
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                MinWidth = 300,
                MaxWidth = 600
            };

            var ownerWindow = owner != null ? Window.GetWindow(owner) : null;
            window.Title = string.IsNullOrEmpty(caption) ? ownerWindow?.Title ?? string.Empty : caption;
            if (ownerWindow != null && ownerWindow.IsVisible)
            {
                window.Owner = ownerWindow;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            var buttonsPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 12, 0, 0)
            };

            void AddButton(MessageBoxButtonType buttonType, MessageBoxResult buttonResult, bool isDefault, bool isCancel)
            {
                var button = new Button
                {
                    Content = GetButtonText(buttonType),
                    MinWidth = 80,
                    Margin = new Thickness(8, 0, 0, 0),
                    IsDefault = isDefault,
                    IsCancel = isCancel
                };
                button.Click += (sender, args) =>
                {
                    result = buttonResult;
                    window.Close();
                };
                buttonsPanel.Children.Add(button);
            }

            switch (buttons)
            {
                case McMessageBoxButton.OkCancel:
                    AddButton(MessageBoxButtonType.OK, MessageBoxResult.OK, true, false);
                    AddButton(MessageBoxButtonType.Cancel, MessageBoxResult.Cancel, false, true);
                    break;
                case McMessageBoxButton.YesNo:
                    AddButton(MessageBoxButtonType.Yes, MessageBoxResult.Yes, true, false);
                    AddButton(MessageBoxButtonType.No, MessageBoxResult.No, false, true);
                    break;
                default:
                    AddButton(MessageBoxButtonType.OK, MessageBoxResult.OK, true, true);
                    break;
            }

            var content = new StackPanel { Margin = new Thickness(16) };
            content.Children.Add(new TextBlock
            {
                Text = text ?? string.Empty,
                TextWrapping = TextWrapping.Wrap,
                Foreground = type == MessageBoxType.Warning || type == MessageBoxType.Error ? Brushes.DarkRed : SystemColors.ControlTextBrush
            });
            content.Children.Add(buttonsPanel);
            window.Content = content;

            window.ShowDialog();

            if (result == MessageBoxResult.None)
            {
                result = buttons == McMessageBoxButton.YesNo ? MessageBoxResult.No
                    : buttons == McMessageBoxButton.OkCancel ? MessageBoxResult.Cancel
                    : MessageBoxResult.OK;
            }

            return result;
        }

        private static string GetButtonText(MessageBoxButtonType buttonType)
        {
            var field = typeof(MessageBoxButtonType).GetField(buttonType.ToString());
            var description = field?.GetCustomAttribute<DescriptionAttribute>();
            return description != null ? LocalizationManager.Instance.Translate(description.Description) : buttonType.ToString();
        }
    }
}
