namespace Gardalor.GUI
{
    public interface ILocalViewsGrid : ISurveillanceGrid
    {
    }
}
