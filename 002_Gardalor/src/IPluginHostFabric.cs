/*
 * Factory for host services; by default the memory manager's pool is 16 MiB (16,777,216 bytes),
 * with buffers of up to 512 KiB.
 */
namespace Gardalor
{

    public interface IPluginHostFabric
    {
        IBytesMemoryManager CreateBytesMemoryManager(long maxBufferPoolSize = 16 * 1024 * 1024,
            int maxBufferSize = 512 * 1024);

        IFileTransactionManager CreateFileTransactionManager();
    }
}
