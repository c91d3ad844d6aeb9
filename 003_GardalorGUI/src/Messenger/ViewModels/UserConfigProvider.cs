/*
 * Answers user lookups by name by passing them to the tool panel's external data source.
 */
using System;
using Gardalor.Config;

namespace Gardalor.GUI.Messenger.ViewModels
{
    internal sealed class UserConfigProvider : IUserConfigProvider
    {
        private readonly IToolPanelExternalData _toolPanelExternalData;

        public UserConfigProvider(IToolPanelExternalData toolPanelExternalData)
        {
            // A null source is rejected at construction, so GetUserByName never has to check it.
            if (toolPanelExternalData == null)
                throw new ArgumentNullException(nameof(toolPanelExternalData));
            _toolPanelExternalData = toolPanelExternalData;
        }

        public User GetUserByName(string name)
        {
            return _toolPanelExternalData.GetUserByName(name);
        }
    }
}
