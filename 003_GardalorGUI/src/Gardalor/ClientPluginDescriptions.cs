using System;
using System.Collections.Generic;

namespace Gardalor
{
    public static class ClientPluginDescriptions
    {
        public sealed class MenuItemDescription
        {
            public MenuItemDescription(Type menuItemType, List<Guid> attachedPluginIds)
            {
                MenuItemType = menuItemType ?? throw new ArgumentNullException(nameof(menuItemType));
                AttachedPluginIds = attachedPluginIds;
            }

            public Type MenuItemType { get; }

            public List<Guid> AttachedPluginIds { get; }
        }
    }
}
