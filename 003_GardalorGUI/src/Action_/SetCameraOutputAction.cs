namespace Gardalor.Action_
{
    public class SetCameraOutputAction : IAction
    {
        public int PortID { get; set; } = -1;

        public int Value { get; set; }
    }
}
