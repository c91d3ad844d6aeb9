namespace Gardalor.GUI
{
    public interface IDigitalZoomRect
    {
        double WidthNorm { get; }

        bool IsNormalRect();
    }
}
