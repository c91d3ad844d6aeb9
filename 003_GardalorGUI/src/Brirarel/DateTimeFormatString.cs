namespace Brirarel.Extensions
{
    public static class DateTimeFormatString
    {
        public const string TimeMsToMs = "HH:mm";
    }
}
