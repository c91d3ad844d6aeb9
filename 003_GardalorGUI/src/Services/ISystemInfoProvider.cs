namespace Gardalor.Services
{
    public interface ISystemInfoProvider
    {
    }
}
