namespace Gardalor.GUI
{
    internal interface IZoomStrategyParams
    {
    }
}
