namespace Gardalor.Network
{
    public enum NetworkProtocol
    {
        Tcp,
        Tls
    }
}
