using Gardalor;
using Gardalor.Network;

public class UserCredentials : Credentials
{
    public UserCredentials(string host, int port, NetworkProtocol connectionProtocol, string userName, string password,
        UserType userType, AuthenticationMode authenticationMode)
        : base(host, port, connectionProtocol, userName, password, userType, authenticationMode)
    {
    }
}
