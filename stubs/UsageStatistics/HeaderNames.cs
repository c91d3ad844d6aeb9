// Stand-in for the request header names of the maker's shared library that carry the system info.
namespace Common
{
    public static class HeaderNames
    {
        public const string MachineId = "X-Machine-Id";
        public const string ProductVersion = "X-Product-Version";
        public const string OsVersion = "X-Os-Version";
    }
}
