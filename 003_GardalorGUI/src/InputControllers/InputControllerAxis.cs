namespace Gardalor.InputControllers
{
    public enum InputControllerAxis
    {
        XAxis,
        YAxis,
        ZAxis,
        RXAxis,
        RYAxis,
        RZAxis,

        X = XAxis,
        Y = YAxis,
        Z = ZAxis,
        RotationX = RXAxis,
        RotationY = RYAxis,
        RotationZ = RZAxis
    }
}
