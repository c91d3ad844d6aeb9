namespace Gardalor.Config
{
    public class CameraStreamSettings
    {
        public RotationModes RotationMode { get; set; }
    }
}
