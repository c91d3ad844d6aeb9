namespace Gardalor.GUI.HelpScreen
{
    public enum HelpToolTipType
    {
        Simple,
        Closeable
    }
}
