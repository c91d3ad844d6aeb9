namespace Gardalor.GUI.Gis.MainView
{
    public class TargetAngleLineParameters
    {
    }
}
