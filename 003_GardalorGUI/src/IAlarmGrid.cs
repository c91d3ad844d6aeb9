/*
 * Grid that processes incoming alarm info, reporting through an out flag whether it was new, and
 * describes its view.
 */
using System;
using Gardalor.ClientServer.RemoteClientControl;

namespace Gardalor.GUI
{
    public interface IAlarmGrid : IDisposable, IGuardianGrid, IChannelsGrid
    {
        void ProcessAlarmInfo(AlarmInfo alarmInfo, out bool isNewAlarm, bool forceSetAlarm = false);

        ViewInfo GetViewInfo();
    }
}
