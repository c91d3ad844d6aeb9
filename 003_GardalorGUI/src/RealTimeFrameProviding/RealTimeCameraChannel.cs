using System;
using Gardalor.Config;

namespace Gardalor.RealTimeFrameProviding
{
    public class RealTimeCameraChannel
    {
        public RealTimeCameraChannel(ChannelDeviceDef chDef)
        {
            ChDef = chDef;
        }

        public ChannelDeviceDef ChDef { get; }

        public RealTimeChannelState State { get; } = new RealTimeChannelState();

        /// <summary>
        /// Источник кадров живого видео канала; null, если сервер видео канала не отдает.
        /// </summary>
        public IRawFramesProvider RawFramesProvider { get; set; }

        /// <summary>
        /// Приёмник команд устройству канала (например, переключения выходов); null, если сервер их не принимает.
        /// </summary>
        public Action<RawCameraCommand> CommandSink { get; set; }

        /// <summary>
        /// Приёмник звука, передаваемого на динамик устройства канала; null, если устройство звук не принимает.
        /// </summary>
        public Action<RawSoundFrame> SoundSink { get; set; }

        public event EventHandler<CoreEventModel> EventReceived;

        public bool SendCommand(RawCameraCommand command)
        {
            var commandSink = CommandSink;
            if (commandSink == null)
            {
                return false;
            }

            commandSink(command);
            return true;
        }

        public bool SendSound(RawSoundFrame soundFrame)
        {
            var soundSink = SoundSink;
            if (soundSink == null)
            {
                return false;
            }

            soundSink(soundFrame);
            return true;
        }

        public void OnEventReceived(CoreEventModel coreEventModel)
        {
            EventReceived?.Invoke(this, coreEventModel);
        }
    }
}
