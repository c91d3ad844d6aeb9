/*
 * Code-behind for the bottom strip of the cross-camera tracking view. It gives other code in the
 * assembly the previous, next and refine buttons as plain FrameworkElements. It stops the loading
 * indicator when the control unloads and sends the scroll button clicks to the named ScrollViewer.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;

namespace Gardalor.GUI.CrossCameraTracking
{
    public partial class CrossCameraTrackingBottom
    {
        internal FrameworkElement PrevButtonSearch { get { return PreviousButton; } }
        internal FrameworkElement NextButtonSearch { get { return NextButton; } }
        internal FrameworkElement RefineButtonSearch { get { return RefineButton; } }

        public CrossCameraTrackingBottom()
        {
            InitializeComponent();
            // The handler is attached once, here, so every unload of this control stops the
            // indicator.
            Unloaded += OnUnloaded;
        }
        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            LoadingIndicator.Stop();
        }

        [UsedImplicitly]
        private void ButtonScrollToLeft_OnClick(object sender, RoutedEventArgs e)
        {
            // The flag picks the direction: false here for the left button, true below for the
            // right.
            ScrollViewer.ScrollToHorizontal(false);
        }

        [UsedImplicitly]
        private void ButtonScrollToRight_OnClick(object sender, RoutedEventArgs e)
        {
            ScrollViewer.ScrollToHorizontal(true);
        }

        [UsedImplicitly]
        private void RefineButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Refining also brings the scroll position back to the left end.
            ScrollViewer.ScrollToLeftEnd();
        }
    }
}
