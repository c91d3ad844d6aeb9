using System;
using System.Text;

namespace GUISDK.Utils
{
    public static class StringExtensions
    {
        public static string ConvertToBase64(this string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
        }
    }
}
