using System;
using Microsoft.Win32;

namespace Gardalor.Util
{
    public static class RegistryHelper
    {
        public static string GetRegistryValue(string keyPath, string valueName)
        {
            try
            {
                return Registry.GetValue(keyPath, valueName, null)?.ToString();
            }
            catch (Exception ex)
            {
                Logger.Get("Registry").LogWarning($"Failed to read {keyPath}\\{valueName}: {ex.Message}");
                return null;
            }
        }
    }
}
