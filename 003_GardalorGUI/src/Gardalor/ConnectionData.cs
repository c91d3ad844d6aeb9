using Gardalor.Config;

namespace Gardalor
{
    public class ConnectionData
    {
        public string ServerIp { get; set; }

        public int ServerPort { get; set; }

        public User User { get; set; }

        public string PassHash { get; set; }

        public string GetLoginName()
        {
            return User?.Name;
        }

        public User GetUser()
        {
            return User;
        }
    }
}
