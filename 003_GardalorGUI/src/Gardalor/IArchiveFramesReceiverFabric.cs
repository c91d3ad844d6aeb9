namespace Gardalor
{
    public interface IArchiveFramesReceiverFabric
    {
    }
}
