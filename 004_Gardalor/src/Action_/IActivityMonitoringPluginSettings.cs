/*
 * Exposes activity monitoring settings as a list of monitoring zone GUIDs.
 */
using System.Collections.Generic;

namespace Gardalor.Action_
{
    public interface IActivityMonitoringPluginSettings
    {
        List<System.Guid> MonitoringZoneIds { get; }
    }
}
