namespace Gardalor.GUI
{
    public enum SearchType
    {
        Pallete,
        Photo
    }
}
