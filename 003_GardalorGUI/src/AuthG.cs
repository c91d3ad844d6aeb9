/*
 * Holds AuthG's serializable nested connection record: server IP and port, user name and an
 * external-user flag, all set once in the constructor and read-only afterwards.
 */
using System;
using System.Runtime.Serialization;
using Gardalor.Config;
using Gardalor.Support;
using Localization;

namespace Gardalor.GUI
{
    [Serializable]
    [GardalorSerializable]
    public class AuthG : AuthBase
    {
        [Serializable]
        [GardalorSerializable]
        public class ConnectionData
        {
            public readonly string ServerIp;
            public readonly int ServerPort;

            public readonly string UserName;

            /// <summary>
            /// OptionalField lets data serialized without this field still deserialize, leaving the
            /// flag false.
            /// </summary>
            [OptionalField]
            public readonly bool IsExternalUser;

            public ConnectionData(string serverIp, int serverPort, string userName, bool isExternalUser)
            {
                ServerIp = serverIp;
                ServerPort = serverPort;
                UserName = userName;
                IsExternalUser = isExternalUser;
            }
        }

    }
}
