namespace Gardalor
{
    public interface IFileTransactionManager
    {
    }
}
