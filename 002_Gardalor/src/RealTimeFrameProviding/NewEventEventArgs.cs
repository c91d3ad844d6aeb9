/*
 * Event arguments that carry one RawChannelEvent in a public field, stored as passed.
 */
using System;

namespace Gardalor.RealTimeFrameProviding
{
  public class NewEventEventArgs : EventArgs
  {
    public RawChannelEvent channelEvent;

    public NewEventEventArgs(RawChannelEvent channelEvent)
    {
      this.channelEvent = channelEvent;
    }
  }
}
