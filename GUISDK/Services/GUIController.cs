namespace GUISDK.Services
{
    public static class GUIController
    {
        public static int MaxCalendarsCount { get; private set; } = 1;

        public static void SetMaxCalendarsCount(int count)
        {
            MaxCalendarsCount = count;
        }
    }
}
