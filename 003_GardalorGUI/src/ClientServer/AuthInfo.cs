using System;
using Gardalor.Support;

namespace Gardalor.ClientServer
{
    [Serializable]
    [GardalorSerializable]
    public class AuthInfo
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public UserType UserType { get; set; }

        public static AuthInfo GetCurrent()
        {
            var connectionData = AuthBase.GetConnectionData();
            var user = connectionData?.GetUser();
            if (user == null)
                return null;

            // Клиент облачного входа остается облачным, иначе тип берется у пользователя конфигурации.
            return new AuthInfo { UserName = user.Name, Password = connectionData.PassHash, UserType = AuthBase.GetAuthenticationMode() == AuthenticationMode.Cloud ? UserType.Cloud : user.UserType };
        }
    }
}
