namespace Gardalor.Network
{
    public enum NetworkProtocol
    {
        Tcp,
        Unencrypted = Tcp,
        HTTP = Tcp,
        Http = Tcp,
        Tls,
        Encrypted = Tls,
        SSH = Tls
    }
}
