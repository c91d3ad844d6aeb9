/*
 * Sends an interprocess event between monitors.
 */
namespace Gardalor.GUI
{
    public interface IMonitorsEventSender
    {
        void SendEvent(InterprocessEventBase monitorEvent);
    }
}
