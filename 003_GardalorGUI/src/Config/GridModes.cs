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
        GridAlarms,
        GridBookmarks,
        GridGrabber,
        GridMessenger,
        GridOverview,
        Multiselect,
        RemoteClientMain,
        RemoteClientFull,
        ViewSwitcher
    }
}
