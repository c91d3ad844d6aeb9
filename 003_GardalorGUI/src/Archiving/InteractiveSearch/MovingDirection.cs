namespace Gardalor.Archiving.InteractiveSearch
{
    public enum MovingDirection
    {
        None,
        Right,
        Left,
        LeftRight
    }
}
