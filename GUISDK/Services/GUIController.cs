using System;

namespace GUISDK.Services
{
    public static class GUIController
    {
        private static int _maxCalendarsCount = 1;

        public static int MaxCalendarsCount => _maxCalendarsCount;

        public static void SetMaxCalendarsCount(int count)
        {
            if (count < 1)
                throw new ArgumentOutOfRangeException(nameof(count), count, "At least one calendar must be allowed.");

            _maxCalendarsCount = count;
        }
    }
}
