namespace Gardalor.Config
{
    public interface IMultiServerConfigReader
    {
    }
}
