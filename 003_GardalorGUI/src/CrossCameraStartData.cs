namespace Gardalor.GUI
{
    public class CrossCameraStartData
    {
    }
}
