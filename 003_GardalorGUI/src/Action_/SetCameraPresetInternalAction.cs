namespace Gardalor.Action_
{
    public class SetCameraPresetInternalAction : IAction
    {
        public int PresetIndex { get; set; } = -1;
    }
}
