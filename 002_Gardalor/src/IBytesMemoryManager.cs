namespace Gardalor
{
    public interface IBytesMemoryManager
    {
    }
}
