namespace Gardalor.GUI.Images
{
    public enum GridTypeSelectorUsing
    {
        MainClientPanel
    }
}
