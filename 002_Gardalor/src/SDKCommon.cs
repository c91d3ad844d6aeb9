using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Threading;

namespace Gardalor
{
    public static class SDKCommon
    {
        public static readonly string UserAgent = "ClientSDK/" + typeof(SDKCommon).Assembly.GetName().Version;

        public static DispatcherPriority DefaultPluginDispatcherPriority => DispatcherPriority.Normal;

        public static string Base64EncodeString(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static void Profiler(string mark)
        {
            Trace.WriteLine(string.Format("{0:O} {1}", DateTime.Now, mark), "Profiler");
        }
    }
}
