/*
 * Holds one channel's archive report row: the configured minimum and maximum depth in whole days,
 * the measured depth, and a per-day list of archive presence entries.
 */
using System.Collections.Generic;

namespace Gardalor.GUI.Archive.Report.ArchiveInfo
{
    internal sealed class DetailedArchiveChannelInfo
    {
        public DetailedArchiveChannelInfo()
        {
            ArchivedDays = new List<ArchivedDay>();
        }
        public string ChannelName { get; set; }
        public int MinArchiveDepthFromSettingsInDay { get; set; }
        public int MaxArchiveDepthFromSettingsInDay { get; set; }
        public int RealArchiveDepthInDays { get; set; }
        public List<ArchivedDay> ArchivedDays { get; set; }
    }
}
