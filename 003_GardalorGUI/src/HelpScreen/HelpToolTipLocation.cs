namespace Gardalor.GUI.HelpScreen
{
    public enum HelpToolTipLocation
    {
        Top,
        Bottom
    }
}
