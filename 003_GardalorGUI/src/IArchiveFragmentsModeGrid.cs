namespace Gardalor.GUI
{
    public interface IArchiveFragmentsModeGrid : ISurveillanceGrid
    {
    }
}
