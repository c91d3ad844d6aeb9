using System.Net;
using System.Text;

namespace Gardalor.Util
{
    public static class HttpUtil
    {
        public static string PostRequest(string url, string request)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "text/xml; charset=utf-8";
                try
                {
                    return client.UploadString(url, request);
                }
                catch (WebException ex) when (ex.Response == null)
                {
                    Logger.Get("Http").LogWarning($"No answer from {url}: {ex.Message}");
                    return null;
                }
            }
        }
    }
}
