namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Связывает выбор объекта в ячейке сетки с запуском межкамерного сопровождения.
    /// </summary>
    public class CrossCameraTrackingInGridController
    {
        public event CrossCameraTrackingStarted CrossCameraTrackingStarted;

        public void StartTracking(CrossCameraStartData startData)
        {
            CrossCameraTrackingStarted?.Invoke(startData);
        }
    }
}
