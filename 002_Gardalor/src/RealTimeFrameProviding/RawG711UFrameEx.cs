/*
 * G.711U audio frame built from either a byte array or referenced bytes, plus a sample rate and an
 * optional channel count.
 */
using System;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Raw audio stream frame. Codec: G.711U
  /// </summary>
  [Serializable]
  public class RawG711UFrameEx : RawSoundFrame
  {
    #region Constructors

    public RawG711UFrameEx()
    {
    }

    /// <summary>
    /// The two-argument forms set the channel count to one.
    /// </summary>
    public RawG711UFrameEx(IReferencedBytes refBytes, int samplesRate)
      : this(refBytes, samplesRate, 1)
    {
    }

    public RawG711UFrameEx(byte[] data, int samplesRate)
      : this(data, samplesRate, 1)
    {
    }

    public RawG711UFrameEx(byte[] data, int samplesRate, int channels)
    {
      Data = data.AsReusableArray();

      this.samplesRate = samplesRate;
      // Bits per sample is fixed at 16 and bitrate at 64000, regardless of samplesRate and
      // channels.
      bitsPerSample = 16;
      this.channels = channels;
      bitrate = 64000; // 64kbps
    }

    public RawG711UFrameEx(IReferencedBytes refBytes, int samplesRate, int channels)
    {
      // Data is built from the referenced bytes with CreateReusableArray.
      Data = refBytes.CreateReusableArray();

      this.samplesRate = samplesRate;
      bitsPerSample = 16;
      this.channels = channels;
      bitrate = 64000; // 64kbps
    }
    #endregion

    /// <summary>
    /// Количество сэмплов на блок данных
    /// </summary>
    public static int Granularity()
    {
      // Static, so it returns 80 for every instance whatever its sample rate.
      return 80;
    }
  }
}
