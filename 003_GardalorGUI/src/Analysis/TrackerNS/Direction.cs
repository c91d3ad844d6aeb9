namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// Side of a line that an object crosses to. The names of the line editors (Right), of the
    /// arrows (Normal, Inverted) and of people counting (Entrance, Exit) name the same two sides.
    /// </summary>
    public enum Direction
    {
        Normal = 0,
        Inverted = 1,
        Right = Normal,
        Entrance = Normal,
        Exit = Inverted
    }
}
