/*
 * Gives view and monitor info for remote client control and adds or updates a view attached by a
 * named sender.
 */
using Gardalor.ClientServer.RemoteClientControl;

namespace Gardalor.GUI
{
    public interface IGridsMessengerController
    {
        ViewInfo GetViewInfo();

        MonitorInfo GetMonitorInfo();

        void AddOrModifyAttachedView(ViewInfo viewInfo, string senderUserName);
    }
}
