namespace Gardalor.InputControllers
{
    public class HotInputCombination
    {
        public int? PrimaryButton { get; set; }

        public int? SecondaryButton { get; set; }

        public InputControllerAxis? Axis { get; set; }

        public AxisValueSign? AxisValueSign { get; set; }
    }
}
