namespace Gardalor.GUI
{
    public interface IRemoteClientGrid : ISurveillanceGrid
    {
    }
}
