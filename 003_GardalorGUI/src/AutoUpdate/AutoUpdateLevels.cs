namespace Gardalor.GUI.AutoUpdate
{
    public enum AutoUpdateLevels
    {
        Patch
    }
}
