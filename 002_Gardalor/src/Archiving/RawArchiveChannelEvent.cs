/*
 * Archived channel event that adds a channel id and an alarm flag to a raw event, and can be
 * sorted by the wrapped event's time.
 */
using System;
using System.Collections;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Archiving
{
  [Serializable]
  public class RawArchiveChannelEvent : IComparer, IComparable
  {
    public Guid ChannelId;
    public int IsAlarm;
    public RawChannelEvent ExternalEvent;

    public RawArchiveChannelEvent(Guid channelId, int isAlarm, RawChannelEvent externalEvent)
    {
      this.ChannelId = channelId;
      this.IsAlarm = isAlarm;
      this.ExternalEvent = externalEvent;
    }

    /// <summary>
    /// Ignores the instance it is called on, so any instance can serve as the comparer for
    /// Array.Sort. An earlier EventTime sorts first.
    /// </summary>
    public int Compare(object x, object y)
    {
      RawArchiveChannelEvent x1 = (RawArchiveChannelEvent) x;
      RawArchiveChannelEvent y1 = (RawArchiveChannelEvent) y;

      // If either side has no ExternalEvent, the pair counts as equal. Arguments of any other type
      // make the cast throw InvalidCastException.
      if ((x1.ExternalEvent == null) || (y1.ExternalEvent == null))
        return 0;

      if (x1.ExternalEvent.EventTime > y1.ExternalEvent.EventTime)
        return 1;

      if (x1.ExternalEvent.EventTime < y1.ExternalEvent.EventTime)
        return -1;

      return 0;
    }

    /// <summary>
    /// Uses the same rule as Compare, with this as the left-hand side.
    /// </summary>
    public int CompareTo(object obj)
    {
      RawArchiveChannelEvent x1 = this;
      RawArchiveChannelEvent y1 = (RawArchiveChannelEvent) obj;

      if ((x1.ExternalEvent == null) || (y1.ExternalEvent == null))
        return 0;

      if (x1.ExternalEvent.EventTime > y1.ExternalEvent.EventTime)
        return 1;

      if (x1.ExternalEvent.EventTime < y1.ExternalEvent.EventTime)
        return -1;

      return 0;
    }
  }
}
