using System;

namespace Gardalor.ClientServer
{
    [Serializable]
    [GardalorSerializable]
    public class AuthInfo
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public UserType UserType { get; set; }
    }
}
