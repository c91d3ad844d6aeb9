/*
 * Exposes four grid sessions: current, monitoring, archive and remote client.
 */

namespace Gardalor.GUI
{
    public interface IGridSessionProvider
    {
        Session CurrentGridSession { get; }
        
        Session MonitoringGridSession { get; }

        Session ArchiveGridSession { get; }

        Session RemoteClientGridSession { get; }
    }
}
