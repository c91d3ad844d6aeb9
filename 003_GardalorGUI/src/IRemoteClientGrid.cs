namespace Gardalor.GUI
{
    public interface IRemoteClientGrid : ISurveillanceGridEx
    {
    }
}
