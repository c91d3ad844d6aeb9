namespace Gardalor.ClientServer
{
    public sealed class ClientServerAddress
    {
        public ClientServerAddress(string ip, int port)
        {
            Ip = ip;
            Port = port;
        }

        public string Ip { get; }

        public int Port { get; }

        public override string ToString()
        {
            return Ip + ":" + Port;
        }
    }
}
