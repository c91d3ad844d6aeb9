namespace Gardalor.Services
{
    public class SystemInfoProvider : ISystemInfoProvider
    {
    }
}
