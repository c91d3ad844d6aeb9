/*
 * Grid that accepts alarm info handed over for the guardian.
 */
namespace Gardalor.GUI
{
    public interface IGuardianGrid
    {
        void AcceptAlarmInfoForGuardian(AlarmInfo alarmInfo);
    }
}
