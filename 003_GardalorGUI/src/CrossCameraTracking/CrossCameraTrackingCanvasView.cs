using System;
using System.Windows.Controls;
using Gardalor.GUI.HelpScreen;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Слой выбора объекта для межкамерного сопровождения поверх ячейки сетки.
    /// </summary>
    public class CrossCameraTrackingCanvasView : UserControl
    {
        private readonly CrossCameraTrackingCanvasViewModel _viewModel;
        private readonly HelpConstructor _helpConstructor;

        public CrossCameraTrackingCanvasView(CrossCameraTrackingCanvasViewModel viewModel, HelpConstructor helpConstructor)
        {
            _viewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            _helpConstructor = helpConstructor;
            Content = new Canvas();
        }
    }
}
