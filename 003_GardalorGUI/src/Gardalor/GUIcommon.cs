using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Gardalor.Config;
using Gardalor.GUI;
using Localization;

namespace Gardalor
{
    public static class GUIcommon
    {
        public static PreferableStreamTypes PreferableStreamType { get; set; }

        public static Brush McOrangeBrush => GUISDK.Themes.StyleDictionary.OrangeBrush;

        public static Brush McOrangeLightBrush => CreateFrozenBrush(Color.FromRgb(0xFB, 0xC9, 0x8E));

        public static Brush McGray => GUISDK.Themes.StyleDictionary.GrayBrush;

        public static bool IsVisualizeLowQuality { get; set; }

        public static Int32Size HdSize { get; } = new Int32Size(1280, 720);

        public static bool IsPlaySoundWhenActive { get; set; }

        public static OutputSoundButtonMode OutputSoundButtonMode { get; set; }

        public static Guid SoundCaptureDevicePreferredId { get; set; }

        public static T FindAncestor<T>(DependencyObject current) where T : DependencyObject
        {
            while (current != null)
            {
                if (current is T found)
                {
                    return found;
                }
                current = current is Visual || current is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(current)
                    : LogicalTreeHelper.GetParent(current);
            }
            return null;
        }

        public static void BeginInvokeIfRequired(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
                return;
            }
            dispatcher.BeginInvoke(action, DispatcherPriority.Normal);
        }

        public static void InvokeIfRequired(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
                return;
            }
            dispatcher.Invoke(action);
        }

        public static void ApplyActionToAllTreeHierarchy(TreeViewItem item, Action<TreeViewItem> action)
        {
            if (item == null)
            {
                return;
            }
            action(item);
            foreach (var child in item.Items)
            {
                ApplyActionToAllTreeHierarchy(child as TreeViewItem, action);
            }
        }

        public static T GetItemAtLocation<T>(Point location, UIElement reference) where T : DependencyObject
        {
            var hit = reference.InputHitTest(location) as DependencyObject;
            return FindAncestor<T>(hit);
        }

        public static object FindChild(DependencyObject parent, string childName, Type childType)
        {
            if (parent == null)
            {
                return null;
            }
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (childType.IsInstanceOfType(child)
                    && (string.IsNullOrEmpty(childName) || (child as FrameworkElement)?.Name == childName))
                {
                    return child;
                }
                var found = FindChild(child, childName, childType);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static void BringWindowToForeground(Window window)
        {
            if (window == null)
            {
                return;
            }
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window.Topmost = true;
            window.Topmost = false;
            window.Focus();
        }

        public static void ShowInfo(string message)
        {
            ShowInfo(message, Strings.GUI.GUIcommon.InformationTitle, McMessageBoxButton.OK, MessageBoxType.Info);
        }

        public static void ShowInfo(string message, string caption, McMessageBoxButton buttons, MessageBoxType type)
        {
            McMessageBox.Show(FindActiveWindow(), message, caption, buttons, type);
        }

        public static void ShowInfo(Visual owner, string message)
        {
            McMessageBox.Show(owner ?? FindActiveWindow(), message, Strings.GUI.GUIcommon.InformationTitle, McMessageBoxButton.OK, MessageBoxType.Info);
        }

        public static bool ConfirmDlg(string message)
        {
            return McMessageBox.Show(FindActiveWindow(), message, Strings.GUI.GUIcommon.InformationTitle, McMessageBoxButton.YesNo, MessageBoxType.Question) == MessageBoxResult.Yes;
        }

        public static bool ConfirmDlg(Visual owner, string message)
        {
            return McMessageBox.Show(owner ?? FindActiveWindow(), message, Strings.GUI.GUIcommon.InformationTitle, McMessageBoxButton.YesNo, MessageBoxType.Question) == MessageBoxResult.Yes;
        }

        public static Window FindActiveWindow()
        {
            return GUISDK.Helpers.AncestorHelper.FindActiveWindow();
        }

        private static Brush CreateFrozenBrush(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
    }
}
