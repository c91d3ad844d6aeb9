/*
 * Resends one PTZ command at a fixed interval until it is stopped. A start sends the command at
 * once and then every two seconds from a dispatcher timer, and the constructor's callback does the
 * sending each time.
 */
using System;
using System.Windows.Threading;
using Gardalor.IpDevices.Commands;

namespace Gardalor.GUI.PTZ
{
    /// <summary>
    /// Обертка для повторяющихся команд.
    /// Исполняет переданную команду для PTZ-камеры с заданным таймаутом (констатнтный таймаут обусловлен требованием
    /// возможного длительного упрадления PTZ-камерами)
    /// Используется только для повторяющихся команд, одноразовые команды надо посылать напрямую
    /// </summary>
    internal class PtzCommandRepeater
    {
        private const int ContinuesCommandRepeatTimeMs = 2000;

        private readonly Action<PtzCommand> _onCommandPreparedAction;

        private DispatcherTimer _repeaterTimer;

        public PtzCommandRepeater(Action<PtzCommand> onCommandPreparedAction)
        {
            _onCommandPreparedAction = onCommandPreparedAction;
        }

        public void StartRepeatableCommand(PtzCommand ptzCommand)
        {
            // Stopping first means at most one command repeats at a time, and a new start replaces
            // the previous command.
            Stop();

            // The timer is bound to the calling thread's dispatcher, so ticks run there. The
            // lambda captures this ptzCommand, so the timer repeats only that command.
            _repeaterTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(ContinuesCommandRepeatTimeMs),
                SDKCommon.DefaultPluginDispatcherPriority, (snd, args) =>
                {
                    _onCommandPreparedAction(ptzCommand);
                }, Dispatcher.CurrentDispatcher);

            // Sent immediately so the camera reacts without waiting for the first interval.
            _onCommandPreparedAction(ptzCommand);

            _repeaterTimer.Start();
        }

        public void Stop()
        {
            // Does nothing if no command was ever started.
            if (_repeaterTimer != null) _repeaterTimer.Stop();
        }
    }
}
