using System;

namespace Gardalor.Config
{
    [Serializable]
    public enum GridModes
    {
        Surveillance,
        RealMode = Surveillance,
        UserMode,
        LocalViews,
        Archive,
        ArchiveFragments,
        ArchiveFragment = ArchiveFragments,
        Alarm,
        GridBookmarks,
        GridMessenger,
        Multiselect,
        RemoteClientMain,
        RemoteClientFull,
        ViewSwitcher,
        GridAlarms = Alarm,
        GridGrabber = Archive,
        GridOverview = ViewSwitcher
    }
}
