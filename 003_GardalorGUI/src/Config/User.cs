using System;
using System.Collections.Generic;
using Gardalor.Scenario;
using Gardalor.Util;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class User
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string UserName => Name;

        public UserType UserType { get; set; }

        public UserGroup Group { get; set; }

        public bool IsUnionUser { get; set; }

        public bool IsBlocked { get; set; }

        public string DisplayName { get; set; }

        public string PasswordHash { get; set; }

        /// <summary>
        /// Сценарии, которые пользователь запускает из меню живого видео.
        /// </summary>
        public List<UserScenario> UserScenarios { get; set; } = new List<UserScenario>();

        public bool IsExternal => UserType == UserType.External
            || UserType == UserType.ActiveDirectoryUnencrypted
            || UserType == UserType.ActiveDirectoryEncrypted;

        public void ApplyPassword(string password)
        {
            PasswordHash = MD5Helper.MD5HashWithCheckEmpty(password);
        }
    }
}
