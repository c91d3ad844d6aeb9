// Stand-in for the server's encrypted protocol: the server presents a certificate it makes itself
// (self-signed, so the client does not trust it at first) on its SSL port on this machine, and
// refuses an encrypted request until the client's certificate validation accepts that certificate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;

namespace Server
{
    internal static class SslCertificateServer
    {
        private static readonly object Locker = new object();
        private static readonly Dictionary<int, TcpListener> Listeners = new Dictionary<int, TcpListener>();
        private static readonly Lazy<X509Certificate2> Certificate = new Lazy<X509Certificate2>(MakeCertificate);

        public static void CheckAccepted(SecServer server, ServerUrls serverUrls, Func<string, Exception> refusal)
        {
            if (serverUrls.Urls.Select(ServerConfiguration.ParseUrl).All(uri => uri?.Scheme != Uri.UriSchemeHttps))
                return;

            Present(server.ServerNetworkInfo.SslPort);
            bool accepted = ServicePointManager.ServerCertificateValidationCallback?.GetInvocationList()
                .Any(validation => ((RemoteCertificateValidationCallback)validation)(server, Certificate.Value, null, SslPolicyErrors.RemoteCertificateChainErrors)) ?? false;
            if (!accepted)
                throw refusal($"The certificate of {serverUrls} is not trusted.");
        }

        private static X509Certificate2 MakeCertificate()
        {
            using (RSA rsa = RSA.Create(2048))
            {
                var request = new CertificateRequest("CN=Server stand-in", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
                return new X509Certificate2(certificate.Export(X509ContentType.Pfx));
            }
        }

        private static void Present(int port)
        {
            lock (Locker)
            {
                if (Listeners.ContainsKey(port))
                    return;
                var listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                Listeners[port] = listener;
                new Thread(() => Serve(listener)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpListener listener)
        {
            while (true)
            {
                try
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (var stream = new SslStream(client.GetStream()))
                    {
                        stream.AuthenticateAsServer(Certificate.Value);
                    }
                }
                catch (Exception ex) when (!(ex is ObjectDisposedException))
                {
                    Logger.Get("Server").LogInfo($"Certificate presented, connection ended: {ex.Message}");
                }
            }
        }
    }
}
