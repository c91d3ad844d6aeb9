using System.Security.Cryptography;
using System.Text;

namespace Gardalor.Util
{
    public static class MD5Helper
    {
        public static string MD5HashWithCheckEmpty(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(value));
                var builder = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    builder.Append(b.ToString("X2"));
                }
                return builder.ToString();
            }
        }
    }
}
