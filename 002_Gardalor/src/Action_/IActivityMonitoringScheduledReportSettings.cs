/*
 * Scheduled report settings that add a list of zone identifiers.
 */
using System;
using System.Collections.Generic;
using Gardalor.ScheduledReports;

namespace Gardalor.Action_
{
    public interface IActivityMonitoringScheduledReportSettings : IScheduledReportSettings
    {
        /// <summary>
        /// Has a setter, so callers can replace the whole list.
        /// </summary>
        List<Guid> ZoneIds { get; set; }
    }
}
