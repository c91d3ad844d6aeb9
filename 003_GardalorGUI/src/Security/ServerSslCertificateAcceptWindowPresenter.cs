using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using Gardalor.Network;
using Gardalor.Security;
using Gardalor.Util;
using GUISDK;
using GUISDK.GuiEngine;
using Localization;

namespace Gardalor.GUI.Security
{
    public class ServerSslCertificateAcceptWindowPresenter : IServerSslCertificateAcceptWindowPresenter
    {
        private const int ConnectTimeoutMs = 10000;

        private readonly object _locker = new object();
        private readonly Dictionary<string, CertificateDecisionState> _decisions = new Dictionary<string, CertificateDecisionState>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, ServerSslCertificate> _certificates = new Dictionary<string, ServerSslCertificate>(StringComparer.OrdinalIgnoreCase);
        private readonly WindowPresenter _windowPresenter;
        private readonly IUserInteractiveService _userInteractiveService;

        public ServerSslCertificateAcceptWindowPresenter(WindowPresenter windowPresenter, IUserInteractiveService userInteractiveService)
        {
            _windowPresenter = windowPresenter ?? throw new ArgumentNullException(nameof(windowPresenter));
            _userInteractiveService = userInteractiveService ?? throw new ArgumentNullException(nameof(userInteractiveService));
            ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;
        }

        public event Action<InterClientEventAcceptedSslCertificatesChanged> AcceptedSslCertificatesChanged;

        public bool ShowServerSslCertificateAcceptDialog(string serverUrl)
        {
            var url = (serverUrl ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? string.Empty;

            ServerSslCertificate certificate;
            try
            {
                certificate = ReadServerCertificate(url);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Failed to get the SSL certificate of the server " + url);
                _userInteractiveService.ShowError(string.Format(Strings.GUI.SslCertificate.CertificateUnavailable, url));
                return false;
            }

            var accepted = _windowPresenter.ShowOkCancel(new AcceptSslCertificateVm(certificate));

            lock (_locker)
            {
                _certificates[certificate.Thumbprint] = certificate;
                _decisions[certificate.Thumbprint] = accepted ? CertificateDecisionState.Accepted : CertificateDecisionState.Rejected;
            }

            RaiseAcceptedSslCertificatesChanged();
            return accepted;
        }

        private static ServerSslCertificate ReadServerCertificate(string url)
        {
            var host = UrlHelper.GetHostFromUrl(url).Trim('[', ']');
            var port = UrlHelper.GetPortFromUrl(url, NetworkAddressHelper.DefaultSecurePort);

            using (var client = new TcpClient())
            {
                if (!client.ConnectAsync(host, port).Wait(ConnectTimeoutMs))
                    throw new TimeoutException($"No answer from {host}:{port}.");

                X509Certificate2 serverCertificate = null;
                using (var sslStream = new SslStream(client.GetStream(), false, (sender, certificate, chain, errors) =>
                {
                    serverCertificate = certificate != null ? new X509Certificate2(certificate) : null;
                    return true;
                }))
                {
                    sslStream.ReadTimeout = ConnectTimeoutMs;
                    sslStream.WriteTimeout = ConnectTimeoutMs;
                    sslStream.AuthenticateAsClient(host);
                }

                if (serverCertificate == null)
                    throw new InvalidOperationException($"The server {host}:{port} sent no certificate.");

                return new ServerSslCertificate
                {
                    ServerUrl = url,
                    Subject = serverCertificate.Subject,
                    Issuer = serverCertificate.Issuer,
                    Thumbprint = serverCertificate.Thumbprint,
                    ValidFrom = serverCertificate.NotBefore.ToUniversalTime(),
                    ValidTo = serverCertificate.NotAfter.ToUniversalTime()
                };
            }
        }

        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;

            if (certificate == null)
                return false;

            var thumbprint = new X509Certificate2(certificate).Thumbprint ?? string.Empty;
            lock (_locker)
            {
                return _decisions.TryGetValue(thumbprint, out var decision) && decision == CertificateDecisionState.Accepted;
            }
        }

        private void RaiseAcceptedSslCertificatesChanged()
        {
            List<ServerSslCertificate> accepted;
            List<ServerSslCertificate> rejected;
            lock (_locker)
            {
                accepted = _decisions.Where(pair => pair.Value == CertificateDecisionState.Accepted).Select(pair => _certificates[pair.Key]).ToList();
                rejected = _decisions.Where(pair => pair.Value == CertificateDecisionState.Rejected).Select(pair => _certificates[pair.Key]).ToList();
            }

            AcceptedSslCertificatesChanged?.Invoke(new InterClientEventAcceptedSslCertificatesChanged(rejected, accepted));
        }
    }
}
