using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class UserGroup
    {
        public Guid Id { get; set; }

        public bool CanExportVideoToAvi { get; set; }

        public bool CanUseArchiveExport { get; set; }

        public bool CanConfigureWorkplace { get; set; }

        public bool CanAcceptAlarmWithoutConfirmation { get; set; }

        public bool CanShutdown { get; set; }

        public bool CanAccessExpertMode { get; set; }

        public bool? CanAccessEditingAnalystPluginsInClient { get; set; }

        public bool CanUseDatabase { get; set; }

        public bool CanAccessReports { get; set; }

        public bool CanEditParkingZoneCount { get; set; }

        public bool CanCreateViews { get; set; }

        public bool CanAccessArchiveMarks { get; set; }

        public bool CanAccessArchiveEpisodes { get; set; }

        public ArchiveEpisodesAccessLevel ArchiveEpisodesAccessLevel { get; set; }

        public bool CanAccessUnifiedLog { get; set; }

        public bool CanAccessSearch { get; set; }

        public bool CanAccessGis { get; set; }

        public bool CanChangeChannelMode { get; set; }

        public List<Guid> ForbiddenEventIds { get; set; } = new List<Guid>();
    }
}
