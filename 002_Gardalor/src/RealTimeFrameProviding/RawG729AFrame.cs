using System;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Raw audio stream frame. Codec: G.729A
  /// </summary>
  [Serializable]
  public class RawG729AFrame : RawSoundFrame
  {
    #region Constructors

    public RawG729AFrame()
    {
    }

    public RawG729AFrame(byte[] data)
    {
      Data = data.AsReusableArray();

      samplesRate = 8000;
      bitsPerSample = 16;
      channels = 1;
      bitrate = 8000; // 8 kbps
    }

    public RawG729AFrame(IReferencedBytes refBytes)
    {
      Data = refBytes.CreateReusableArray();

      samplesRate = 8000;
      bitsPerSample = 16;
      channels = 1;
      bitrate = 8000; // 8 kbps
    }
    #endregion

    /// <summary>
    /// Количество сэмплов на блок данных
    /// </summary>
    public static int Granularity()
    {
      return 10;
    }
  }
}
