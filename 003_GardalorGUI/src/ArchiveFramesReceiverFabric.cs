using Gardalor;

public class ArchiveFramesReceiverFabric : IArchiveFramesReceiverFabric
{
}
