using System;
using Gardalor.ClientServer;
using Gardalor.Network;

namespace Gardalor
{
    public class Credentials : ClientConnectionCredentialsBase, IGardalorClientServerCredentials, ICredentials
    {
        private readonly AuthInfo _authInfo;
        private NetworkProtocol _connectionProtocol;

        public Credentials(string host, int port, NetworkProtocol connectionProtocol, string userName, string password,
            UserType userType, AuthenticationMode authenticationMode)
            : base(authenticationMode)
        {
            Host = host ?? string.Empty;
            Port = port;
            _connectionProtocol = connectionProtocol;
            _authInfo = new AuthInfo
            {
                UserName = userName ?? string.Empty,
                Password = password ?? string.Empty,
                UserType = userType
            };
        }

        public string Host { get; set; }

        public int Port { get; set; }

        string IGardalorClientServerCredentials.ServerHost
        {
            get => Host;
            set => Host = value;
        }

        int IGardalorClientServerCredentials.ServerPort
        {
            get => Port;
            set => Port = value;
        }

        public AuthInfo GetAuthInfo()
        {
            return _authInfo;
        }

        public NetworkProtocol GetConnectionProtocol()
        {
            return _connectionProtocol;
        }

        public void SetConnectionProtocol(NetworkProtocol connectionProtocol)
        {
            _connectionProtocol = connectionProtocol;
        }

        public AuthenticationMode GetAuthenticationMode()
        {
            return AuthenticationMode;
        }

        public string GetServerUrls()
        {
            return NetworkAddressHelper.GetServerAddress(Host, Port, _connectionProtocol);
        }

        public string GetServerUrl()
        {
            return GetServerUrls();
        }

        public string GetAuthenticationToken()
        {
            var token = _authInfo.UserName + ":" + _authInfo.Password;
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(token));
        }

        public AuthInfo User => _authInfo;

        public NetworkProtocol Connection => _connectionProtocol;

        public string GetUrl()
        {
            return GetServerUrls();
        }

        AuthInfo ICredentials.GetProfile()
        {
            return _authInfo;
        }

        string ICredentials.GetServerAddress()
        {
            return GetServerUrls();
        }

        IGardalorClientServerCredentials IGardalorClientServerCredentials.Clone()
        {
            return Clone();
        }

        public Credentials Clone()
        {
            return new Credentials(Host, Port, _connectionProtocol, _authInfo.UserName, _authInfo.Password, _authInfo.UserType,
                AuthenticationMode);
        }
    }
}
