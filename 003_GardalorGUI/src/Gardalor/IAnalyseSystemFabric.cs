namespace Gardalor
{
    public interface IAnalyseSystemFabric
    {
    }
}
