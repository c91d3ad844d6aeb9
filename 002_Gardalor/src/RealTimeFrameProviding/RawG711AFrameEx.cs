/*
 * G.711A audio frame whose sample rate and channel count are supplied by the caller.
 */
using System;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Raw audio stream frame. Codec: G.711A
  /// </summary>
  [Serializable]
  public class RawG711AFrameEx : RawSoundFrame
  {
    #region Constructors

    /// <summary>
    /// Assigns no data and no audio settings.
    /// </summary>
    public RawG711AFrameEx()
    {
    }

    /// <summary>
    /// Byte-array form that fixes the channel count at one.
    /// </summary>
    public RawG711AFrameEx(byte[] data, int samplesRate)
      : this(data, samplesRate, 1)
    {
    }

    /// <summary>
    /// Builds Data from referenced bytes with CreateReusableArray, where the byte-array form uses
    /// AsReusableArray.
    /// </summary>
    public RawG711AFrameEx(IReferencedBytes refBytes, int samplesRate, int channels)
    {
      Data = refBytes.CreateReusableArray();

      this.samplesRate = samplesRate;
      // bitsPerSample is always 16 and bitrate 64000, whatever samplesRate or channels are passed.
      bitsPerSample = 16;
      this.channels = channels;
      bitrate = 64000; // 64kbps
    }

    public RawG711AFrameEx(byte[] data, int samplesRate, int channels)
    {
      Data = data.AsReusableArray();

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
      return 80;
    }
  }
}
