using System;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Raw audio stream frame. Codec: G.711A
  /// </summary>
  [Serializable]
  public class RawG711AFrame : RawSoundFrame
  {
    #region Constructors

    public RawG711AFrame()
    {
    }

    public RawG711AFrame(byte[] data)
    {
      Data = data.AsReusableArray();

      samplesRate = 8000;
      bitsPerSample = 16;
      channels = 1;
      bitrate = 64000; // 64 kbps
    }
    #endregion

    /// <summary>
    /// Количество сэмплов на блок данных
    /// </summary>
    public static int Granularity()
    {
      return 80;
    }
  }
}
