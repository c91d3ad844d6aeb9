using CommonTools.RegistryKey;

namespace Gardalor.Util
{
    public static class RegistryPaths
    {
        private const string SoftwareKey = @"SOFTWARE\SurveillanceClient\";

        public static string GetKeyPath(string keyName, RegistryKeyLocation location)
        {
            var root = location == RegistryKeyLocation.CurrentUser ? @"HKEY_CURRENT_USER\" : @"HKEY_LOCAL_MACHINE\";
            return root + SoftwareKey + keyName;
        }
    }
}
