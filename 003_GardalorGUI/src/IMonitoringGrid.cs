namespace Gardalor.GUI
{
    public interface IMonitoringGrid : ISurveillanceGridEx, IGuardianGrid
    {
        /// <summary>
        /// Обрабатывает известие о тревоге из "внешнего мира", аргумент - информация о том, какая тревога пришла.
        /// </summary>
        /// <param name="shouldAddToLostAlarmLog">Если вернулся false, то в аргумент ссылка на тру, что значит, что тревогу стоит добавить в лог потерянных</param>
        bool ProcessAlarmInfoForGuardian(AlarmInfo alarmInfo, ref bool shouldAddToLostAlarmLog);

        bool ProcessAlarmInfoForInterceptor(AlarmInfo alarmInfo);

        void ShowGuardIndicator(System.Guid channelId, bool isGuard);

        new void AcceptAlarmInfoForGuardian(AlarmInfo alarmInfo);

        bool IsViewerInAlarmMode(System.Guid channelId);
    }
}
