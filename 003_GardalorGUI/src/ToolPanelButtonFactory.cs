using System;
using Localization;

namespace Gardalor.GUI
{
    internal class ToolPanelButtonFactory
    {
        private readonly IToolPanelExternalData _externalData;

        public ToolPanelButtonFactory(IToolPanelExternalData externalData)
        {
            _externalData = externalData ?? throw new ArgumentNullException(nameof(externalData));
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
