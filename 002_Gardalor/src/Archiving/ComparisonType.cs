namespace Gardalor.Archiving
{
    public enum ComparisonType
    {
        And,
        Or
    }
}
