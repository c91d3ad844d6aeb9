using System;
using System.Text;
using System.Windows.Threading;

namespace Gardalor
{
    public static class SDKCommon
    {
        public static readonly DispatcherPriority DefaultPluginDispatcherPriority = DispatcherPriority.Normal;

        public static readonly string UserAgent = "ClientSDK/" + typeof(SDKCommon).Assembly.GetName().Version;

        public static string Base64EncodeString(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }
    }
}
