/*
 * Immutable bundle of one channel's inputs: its name and id, the minimum and maximum archive depth
 * from settings, its archive intervals, its ArchiveChannelInfo, and a local time range. Every
 * property is get-only and is set once from the constructor argument of the same name.
 */
using System;
using System.Collections.Generic;
using Gardalor.Archiving;

namespace Gardalor.GUI.Archive.Report.ArchiveInfo
{
    internal sealed class ArchiveChannelInfoParameters
    {
        public ArchiveChannelInfoParameters(
            string channelName,
            Guid channelId,
            int minArchiveDepthFromSettings,
            int maxArchiveDepthFromSettings,
            IEnumerable<ArchiveDateTimeInterval> archiveDateTimeIntervals,
            ArchiveChannelInfo archiveChannelInfo,
            DateTime fromTimeLocal,
            DateTime toTimeLocal)
        {
            ChannelName = channelName;
            ChannelId = channelId;
            MinArchiveDepthFromSettings = minArchiveDepthFromSettings;
            MaxArchiveDepthFromSettings = maxArchiveDepthFromSettings;
            // The interval sequence is stored as the given reference, not copied, so a lazily
            // built sequence is evaluated again on each enumeration.
            ArchiveDateTimeIntervals = archiveDateTimeIntervals;
            ArchiveChannelInfo = archiveChannelInfo;
            FromTimeLocal = fromTimeLocal;
            ToTimeLocal = toTimeLocal;
        }
        
        public string ChannelName { get; }
        public Guid ChannelId { get; }
        public int MinArchiveDepthFromSettings { get; }
        public int MaxArchiveDepthFromSettings { get; }
        public IEnumerable<ArchiveDateTimeInterval> ArchiveDateTimeIntervals { get; }
        public ArchiveChannelInfo ArchiveChannelInfo { get; }
        public DateTime FromTimeLocal { get; }
        public DateTime ToTimeLocal { get; }
    }
}
