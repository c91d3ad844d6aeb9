using System;

namespace Gardalor.RealTimeFrameProviding
{

  /// <summary>
  /// Arguments of event about new frame received
  /// </summary>
  public class NewRawFrameEventArgs : EventArgs
  {
    private ChannelStreamTypes streamType;
    /// <summary>
    /// New frame data. It should be considered read only - you should not modify this object after you recieve it!
    /// </summary>
    private RawFrame frame;

    public ChannelStreamTypes StreamType
    {
      get { return streamType; }
      set { streamType = value; }
    }

    public RawFrame Frame
    {
      get { return frame; }
      set { frame = value; }
    }

    public NewRawFrameEventArgs(ChannelStreamTypes streamType, RawFrame frame)
      : base()
    {
      this.streamType = streamType;
      this.frame = frame;
    }
  }
}
