/*
 * A hidden, borderless, content-sized window that registers a window-message hook from WindowHooks
 * once its native handle exists, logging any failure instead of throwing.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Gardalor.Tools;

namespace Gardalor.GUI
{
    public class DxHostWindow : Window
    {
        public DxHostWindow()
        {
            // An HwndSource only exists after SourceInitialized, so the hook is added here rather
            // than in the constructor.
            SourceInitialized += DxHostWindowSourceInitialized;

            WindowStartupLocation = WindowStartupLocation.Manual;
            WindowStyle = WindowStyle.None;
            BorderThickness = new Thickness(0);
            BorderBrush = global::System.Windows.Media.Brushes.Transparent;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            Visibility = Visibility.Hidden;
        }

        private void DxHostWindowSourceInitialized(object sender, EventArgs e)
        {
            try
            {
                // A non-HwndSource source makes this cast throw, which the catch logs; a null
                // source skips the hook.
                var source = (HwndSource)PresentationSource.FromVisual((DxHostWindow)sender);
                if (source != null)
                {
                    source.AddHook(WindowHooks.GetD3DImageVisibilityChange);
                }
            }
            catch (Exception ex)
            {
                Logger.GetLogger().LogExceptionAsError(ex, "Source Initialized fail.");
            }
        }
    }
}
