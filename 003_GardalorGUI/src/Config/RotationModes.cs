namespace Gardalor.Config
{
    public enum RotationModes
    {
        Original,
        Mode90,
        Mode180,
        Mode270
    }
}
