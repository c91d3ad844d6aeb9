using Gardalor.GUI.CrossCameraTracking;

namespace Gardalor.GUI
{
    public class CrossCameraStartData
    {
        /// <summary>
        /// Объект, выбранный в кадре для начала сопровождения.
        /// </summary>
        public Pattern StartPattern { get; set; }
    }
}
