/*
 * Enumerates eleven item kinds, from date and time fields to Character and ReadOnly.
 */
namespace Gardalor.GUI
{
    enum DateTimeItemType
    {
        Year,
        Month,
        Day,
        Minute,
        Second,
        Millisecond,
        Timehh,
        TimeHH,
        TimeAMPM,
        Character,
        ReadOnly,
    }
}
