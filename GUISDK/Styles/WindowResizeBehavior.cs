using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Interop;

namespace GUISDK.Styles
{
    public class WindowResizeBehavior : Behavior<Window>
    {
        private const int WmEnterSizeMove = 0x0231;
        private const int WmExitSizeMove = 0x0232;

        private HwndSource _source;

        public event EventHandler Resizing;

        public event EventHandler Resized;

        protected override void OnAttached()
        {
            base.OnAttached();
            if (!TryHook())
            {
                AssociatedObject.SourceInitialized += OnSourceInitialized;
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SourceInitialized -= OnSourceInitialized;
            if (_source != null)
            {
                _source.RemoveHook(WndProc);
                _source = null;
            }

            base.OnDetaching();
        }

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            AssociatedObject.SourceInitialized -= OnSourceInitialized;
            TryHook();
        }

        private bool TryHook()
        {
            var handle = new WindowInteropHelper(AssociatedObject).Handle;
            if (handle == IntPtr.Zero)
            {
                return false;
            }

            _source = HwndSource.FromHwnd(handle);
            _source?.AddHook(WndProc);
            return _source != null;
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WmEnterSizeMove)
            {
                Resizing?.Invoke(this, EventArgs.Empty);
            }
            else if (msg == WmExitSizeMove)
            {
                Resized?.Invoke(this, EventArgs.Empty);
            }

            return IntPtr.Zero;
        }
    }
}
