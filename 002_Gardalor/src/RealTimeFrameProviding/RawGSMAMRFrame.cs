using System;

namespace Gardalor.RealTimeFrameProviding
{

  /// <summary>
  /// Raw audio stream frame. Codec: GSM AMR
  /// </summary>
  [Serializable]
  public class RawGSMAMRFrame : RawSoundFrame
  {
    #region Constructors

    public RawGSMAMRFrame()
    {
    }

    public RawGSMAMRFrame(IReferencedBytes refBytes)
    {
      Data = refBytes.CreateReusableArray();

      samplesRate = 8000;
      bitsPerSample = 16;
      channels = 1;
      bitrate = 0; // Not implemented
    }

    public RawGSMAMRFrame(byte[] data)
    {
      Data = data.AsReusableArray();

      samplesRate = 8000;
      bitsPerSample = 16;
      channels = 1;
      bitrate = 0; // Not implemented
    }
    #endregion

    /// <summary>
    /// Количество сэмплов на блок данных
    /// </summary>
    public static int Granularity()
    {
      return 33;
    }
  }
}
