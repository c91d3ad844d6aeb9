using System;
using System.Text;

namespace Gardalor.ActiveDirectory
{
    public static class ActiveDirectoryUser
    {
        public static readonly Version VersionWithBase64EncodedPassword = new Version(2, 3);

        public static readonly Version VersionWithEncryptedPassword = new Version(2, 5);

        public static string GetEncryptedPassword(string password)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(password ?? string.Empty));
        }

        public static string GetDecryptedPassword(string encryptedPassword)
        {
            if (string.IsNullOrEmpty(encryptedPassword))
                return string.Empty;

            return Encoding.UTF8.GetString(Convert.FromBase64String(encryptedPassword));
        }
    }
}
