/*
 * PCM audio frame whose sample rate, sample width and channel count are all supplied by the
 * caller.
 */
using System;

namespace Gardalor.RealTimeFrameProviding
{

  /// <summary>
  /// Raw audio stream frame. Codec: PCM
  /// </summary>
  [Serializable]
  public class RawPCMFrame : RawSoundFrame
  {
    #region Constructors

    /// <summary>
    /// Assigns no data and no audio settings.
    /// </summary>
    public RawPCMFrame()
    {
    }

    /// <summary>
    /// Unlike the coded frames, neither data constructor assigns bitrate.
    /// </summary>
    public RawPCMFrame(IReferencedBytes refBytes, int samplesrate, int bitspersample, int channels)
    {
      Data = refBytes.CreateReusableArray();

      samplesRate = samplesrate;
      bitsPerSample = bitspersample;
      this.channels = channels;
    }

    public RawPCMFrame(byte[] data, int samplesrate, int bitspersample, int channels)
    {
      Data = data.AsReusableArray();

      samplesRate = samplesrate;
      bitsPerSample = bitspersample;
      this.channels = channels;
    }
    #endregion
  }
}
