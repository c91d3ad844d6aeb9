using Gardalor.Config;

namespace Gardalor
{
    public class ConnectionData
    {
        public string ServerIp { get; set; }

        public int ServerPort { get; set; }

        public User User { get; set; }
    }
}
