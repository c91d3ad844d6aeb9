namespace Gardalor.GUI.AutoUpdate
{
    public enum AutoUpdateType
    {
        Update
    }
}
