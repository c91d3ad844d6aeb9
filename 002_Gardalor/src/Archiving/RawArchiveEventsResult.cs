/*
 * Serializable result that carries a nullable earliest archive time and an array of archived
 * channel events. The constructor stores both references as given.
 */
using System;

namespace Gardalor.Archiving
{
  [Serializable]
  public class RawArchiveEventsResult
  {
    public DateTime? minArchiveTime;

    public RawArchiveChannelEvent[] RawArchiveChEv_ExternalArray;

    public RawArchiveEventsResult(DateTime? minArchiveTime, RawArchiveChannelEvent[] RawArchiveChEv_ExternalArray)
    {
      this.minArchiveTime = minArchiveTime;
      this.RawArchiveChEv_ExternalArray = RawArchiveChEv_ExternalArray;
    }
  }
}
