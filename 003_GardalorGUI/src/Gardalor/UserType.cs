using System;

namespace Gardalor
{
    [Serializable]
    public enum UserType
    {
        Standard,
        Standart = Standard,
        StandardUser = Standard,
        ServerUser = Standard,
        External,
        ActiveDirectoryExternal = External,
        ActiveDirectoryUser = External,
        ActiveDirectoryUnencrypted,
        ActiveDirectoryUserWithClearPassword = ActiveDirectoryUnencrypted,
        ActiveDirectoryEncrypted,
        ActiveDirectoryUserWithBase64EncodedPassword = ActiveDirectoryEncrypted,
        Cloud,
        ClientCloudUser = Cloud,
        Sso,
        UserWithConfigurableChannelsOnly
    }
}
