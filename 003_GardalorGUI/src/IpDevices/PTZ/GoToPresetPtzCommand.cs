using System;
using Gardalor.IpDevices.Commands;

namespace Gardalor.IpDevices.PTZ
{
    [Serializable]
    public class GoToPresetPtzCommand : PtzCommand
    {
        public GoToPresetPtzCommand(int presetIndex)
        {
            PresetIndex = presetIndex;
        }

        public int PresetIndex { get; }
    }
}
