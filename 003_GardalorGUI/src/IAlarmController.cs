/*
 * Exposes whether alarms are available and active, signalling active-state changes.
 */
using System;

namespace Gardalor.GUI
{
    public interface IAlarmController : IInitializableExternalData
    {
        bool IsAlarmAvaliable { get; }

        bool IsAlarmActive { get; set; }

        event Action AlarmActiveStateChanged;
    }
}
