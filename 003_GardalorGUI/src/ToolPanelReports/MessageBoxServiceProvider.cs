/*
 * Adapts IMessageBoxServiceProvider to GUIcommon.ShowInfo, using the owner visual given at
 * construction for every message shown.
 */
using System.Windows.Media;
using Localization;


namespace Gardalor.GUI.ToolPanelReports
{
    internal class MessageBoxServiceProvider : IMessageBoxServiceProvider
    {
        private readonly Visual _owner;

        public MessageBoxServiceProvider(Visual owner)
        {
            _owner = owner;
        }

        void IMessageBoxServiceProvider.ShowInfo(string message)
        {
            GUIcommon.ShowInfo(_owner, message);
        }
    }
}
