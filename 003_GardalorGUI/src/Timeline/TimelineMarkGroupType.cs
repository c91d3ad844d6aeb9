/*
 * Timeline mark group kinds: event, alarm, or a mix of both.
 */
namespace Gardalor.GUI.Timeline
{
    public enum TimelineMarkGroupType
    {
        Event,
        Alarm,
        Mixed
    }
}
