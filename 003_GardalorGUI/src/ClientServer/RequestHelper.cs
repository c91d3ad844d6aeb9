using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Gardalor.ClientServer
{
    public static class RequestHelper
    {
        public static HttpMessageHandler MessageHandler { get; set; } = new HttpClientHandler();

        public static void AddAuthInfo(ServerRequest request, AuthInfo authInfo)
        {
            request.GetAdditionalData().Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo.UserName + ":" + authInfo.Password)));
        }

        /// <summary>
        /// Sends the request's data as headers to the local URL, and to the external one where the local one is not set or does not answer.
        /// </summary>
        public static async Task<HttpResponseMessage> SendAsync(ServerRequest request, ServerUrls destination, CancellationToken cancellationToken)
        {
            var urls = new[] { destination.LocalUrl, destination.ExternalUrl }.Where(url => !string.IsNullOrEmpty(url)).ToList();
            using (var client = new HttpClient(MessageHandler, false))
            {
                foreach (var url in urls)
                {
                    var message = new HttpRequestMessage(HttpMethod.Get, url);
                    foreach (var data in request.GetAdditionalData())
                        message.Headers.TryAddWithoutValidation(data.Key, data.Value);
                    try
                    {
                        return await client.SendAsync(message, cancellationToken);
                    }
                    catch (HttpRequestException) when (url != urls.Last())
                    {
                    }
                }
            }
            throw new ServerConnectionException($"No address of the server {destination} is set.");
        }
    }
}
