namespace Gardalor.Config
{
    public class AddressPoint
    {
        public AddressPoint(string host, int port)
        {
            Host = host;
            Port = port;
        }

        public string Host { get; }

        public int Port { get; }

        public string GetLocalizedAddressPoint()
        {
            return ToString();
        }

        public override string ToString()
        {
            return Host + ":" + Port;
        }
    }
}
