// Stand-in for the system info of the maker's shared library: a hash of the machine name, the
// version of the running program and the OS version.
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    public class SystemInfo
    {
        public string GetMachineId()
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                return BitConverter.ToString(hash, 0, 16).Replace("-", string.Empty);
            }
        }

        public string GetProductVersion()
        {
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            return assembly.GetName().Version.ToString();
        }

        public string GetOsVersion()
        {
            return Environment.OSVersion.VersionString;
        }
    }
}
