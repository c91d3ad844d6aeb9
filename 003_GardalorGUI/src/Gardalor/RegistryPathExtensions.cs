namespace Gardalor
{
    public static class RegistryPathExtensions
    {
        public static string ToRegistryPath(this string path)
        {
            return @"Software\" + path.TrimStart('\\');
        }
    }
}
