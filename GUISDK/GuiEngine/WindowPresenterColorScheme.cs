namespace GUISDK.GuiEngine
{
    public enum WindowPresenterColorScheme
    {
        Light,
        LightBlueDarkBlue
    }
}
