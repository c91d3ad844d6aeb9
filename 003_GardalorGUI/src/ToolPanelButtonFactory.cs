using System;
using Localization;

namespace Gardalor.GUI
{
    internal class ToolPanelButtonFactory
    {
        private readonly IToolPanelExternalData _externalData;
        private readonly ITimeZoneSettingsProvider _timeZoneSettingsProvider;

        public ToolPanelButtonFactory(IToolPanelExternalData externalData, ITimeZoneSettingsProvider timeZoneSettingsProvider)
        {
            _externalData = externalData ?? throw new ArgumentNullException(nameof(externalData));
            _timeZoneSettingsProvider = timeZoneSettingsProvider ?? throw new ArgumentNullException(nameof(timeZoneSettingsProvider));
        }

        public ChannelsSelectorButton CreateChannelsSelectorButton()
        {
            return new ChannelsSelectorButton(_externalData, _timeZoneSettingsProvider);
        }

        public ExitPanelButton CreateExitPanelButton()
        {
            return new ExitPanelButton(_externalData);
        }

        public ToolPanelButton CreateCloudPersonalAreaButton()
        {
            return new ToolPanelButton(Strings.GUI.ToolPanel.CloudPersonalArea, "Cloud");
        }
    }
}
