using System;
using System.Windows.Input;
using GUISDK.Helpers;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Окно хода выгрузки видео сопровождения: пользователь может прервать выгрузку.
    /// </summary>
    internal class CrossCameraTrackingVideoExportVm : BaseViewModel
    {
        public CrossCameraTrackingVideoExportVm()
        {
            InterruptCommand = new RelayCommand(o => UserInterrupted?.Invoke());
        }

        public event Action UserInterrupted;

        public ICommand InterruptCommand { get; }
    }
}
