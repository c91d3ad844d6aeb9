using System;

namespace Gardalor.GUI
{
    public interface IGuardian : IDisposable
    {
        /// <summary>
        /// Событие входящей тревоги, которое поднимется, когда сработает любое из условий.
        /// В подписавшийся обработчик передается пришедшая тревога. 
        /// </summary>
        event EventHandler<AlarmInfo> IncomingAlarmEvent;

        void AcceptAlarm(AlarmInfo alarmInfo);
    }

    internal interface IGuardianAlarmAcceptor : IDisposable
    {
        void SetGrid(IGuardianGrid guardianGrid);

        void RemoveAlarmChannel(AlarmInfo alarmInfo);

        void AddAlarmChannel(AlarmInfo alarmInfo);
    }
}
