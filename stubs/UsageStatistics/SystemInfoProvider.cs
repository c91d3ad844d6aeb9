// Stand-in for the system info reader of the maker's shared library: reads this machine's data.
namespace Common
{
    public static class SystemInfoProvider
    {
        public static SystemInfo GetSystemInfo()
        {
            return new SystemInfo();
        }
    }
}
