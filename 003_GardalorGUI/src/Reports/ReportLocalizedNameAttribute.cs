using System;

namespace Gardalor.GUI.Reports
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ReportLocalizedNameAttribute : Attribute
    {
        public ReportLocalizedNameAttribute(string localizationKey)
        {
            LocalizationKey = localizationKey;
        }

        public string LocalizationKey { get; }
    }
}
