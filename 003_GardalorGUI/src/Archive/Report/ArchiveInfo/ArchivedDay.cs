/*
 * One day's archive status for a channel. ToString returns the status's localized description, so
 * text rendering shows that description.
 */
using System;
using Gardalor.Common;

namespace Gardalor.GUI.Archive.Report.ArchiveInfo
{
    internal sealed class ArchivedDay
    {
        public DateTime DateTime { get; set; }

        public string LocalizedArchiveDayStatus => this.ArchiveDayStatus.GetLocalizedDescription();

        public ArchiveDayStatus ArchiveDayStatus { get; set; }

        public override string ToString()
        {
            return LocalizedArchiveDayStatus;
        }
    }
}
