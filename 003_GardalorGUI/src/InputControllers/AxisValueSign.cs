namespace Gardalor.InputControllers
{
    public enum AxisValueSign
    {
        PlusAxisSign,
        MinusAxisSign
    }
}
