using System;
using System.ComponentModel;
using System.Reflection;
using Localization;

namespace Gardalor.Common
{
    public static class EnumExtensions
    {
        public static string GetLocalizedDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = field?.GetCustomAttribute<DescriptionAttribute>();
            return description != null ? LocalizationManager.Instance.Translate(description.Description) : value.ToString();
        }
    }
}
