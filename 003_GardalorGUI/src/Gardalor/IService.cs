namespace Gardalor
{
    public interface IService
    {
    }
}
