namespace GUISDK.GuiEngine
{
    public enum WindowBottomButtons
    {
        Ok,
        OkCancel
    }
}
