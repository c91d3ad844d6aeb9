using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Gardalor.RealTimeFrameProviding;
using Xunit;

namespace Gardalor.Tests
{
    public class McHttpWebRequestTests
    {
        private static async Task<string> ServeOnce(TcpListener listener, string response)
        {
            using (TcpClient client = await listener.AcceptTcpClientAsync())
            using (NetworkStream stream = client.GetStream())
            {
                var request = new StringBuilder();
                var buffer = new byte[1];
                while (!request.ToString().EndsWith("\r\n\r\n") && stream.Read(buffer, 0, 1) > 0)
                {
                    request.Append((char)buffer[0]);
                }
                byte[] bytes = Encoding.ASCII.GetBytes(response);
                stream.Write(bytes, 0, bytes.Length);
                stream.Flush();
                await Task.Delay(500);
                return request.ToString();
            }
        }

        private static string Get(string response, Func<int, McHttpWebRequest> createRequest, out string request, out string contentType)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                Task<string> server = ServeOnce(listener, response);
                McHttpWebRequest httpRequest = createRequest(port);
                try
                {
                    NetworkStream body = httpRequest.GetResponseStream();
                    contentType = httpRequest.ContentType;
                    var bytes = new byte[5];
                    int read = 0;
                    while (read < bytes.Length)
                    {
                        read += body.Read(bytes, read, bytes.Length - read);
                    }
                    return Encoding.ASCII.GetString(bytes);
                }
                finally
                {
                    request = server.Result;
                    httpRequest.DisconnectAndFreeResources();
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void ReturnsTheBodyOfASuccessfulResponseWithItsContentType()
        {
            string body = Get("HTTP/1.1 200 OK\r\nContent-Length: 5\r\nContent-Type: image/jpeg\r\n\r\nhello",
                port => new McHttpWebRequest($"http://127.0.0.1:{port}/snapshot", McHttpWebRequest.AuthorizationType.Basic, "admin", "secret"),
                out string request, out string contentType);

            Assert.Equal("hello", body);
            Assert.Equal("image/jpeg", contentType);
            Assert.StartsWith("GET /snapshot HTTP/1.1\r\n", request);
            Assert.Contains("Authorization: Basic YWRtaW46c2VjcmV0\r\n", request);
        }

        [Fact]
        public void RefusesAnUnauthorizedResponseWithItsStatusLine()
        {
            var error = Assert.Throws<Exception>(() => Get("HTTP/1.1 401 Unauthorized\r\nContent-Length: 0\r\n\r\n",
                port => new McHttpWebRequest($"http://127.0.0.1:{port}/"), out _, out _));

            Assert.Equal("HTTP/1.1 401 Unauthorized : in http response.", error.Message);
        }

        [Fact]
        public void RefusesAnAddressWithoutHttp()
        {
            var error = Assert.Throws<Exception>(() => new McHttpWebRequest("ftp://127.0.0.1/").GetResponseStream());

            Assert.Contains("doesn't contain http://", error.Message);
        }
    }
}
