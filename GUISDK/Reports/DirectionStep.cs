namespace GUISDK.Reports
{
    public enum DirectionStep
    {
        PreviousMonth = -1,
        NextMonth = 1
    }
}
