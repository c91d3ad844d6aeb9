/*
 * AAC audio frame that carries its data, a bitrate and four integer parameters stored as passed.
 * It is not marked Serializable and has no parameterless constructor.
 */
namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Raw audio stream frame. Codec: AAC
  /// </summary>
  public class RawRTPAACFrame : RawSoundFrame
  {
    public int Config;
    public int IndexDeltaLength;
    public int IndexLength;
    public int SizeLength;

    /// <summary>
    /// Neither constructor assigns sample rate, bits per sample or channel count.
    /// </summary>
    public RawRTPAACFrame(IReferencedBytes refBytes, int config, int indexDeltaLength, int indexLength, int sizeLength, int bitrate)
    {
      Data = refBytes.CreateReusableArray();
      Config = config;
      IndexDeltaLength = indexDeltaLength;
      IndexLength = indexLength;
      SizeLength = sizeLength;
      this.bitrate = bitrate;
    }


    /// <summary>
    /// Same as the referenced-bytes form, except that the data comes from a byte array through
    /// AsReusableArray.
    /// </summary>
    public RawRTPAACFrame(byte[] data, int config, int indexDeltaLength, int indexLength, int sizeLength, int bitrate)
    {
      Data = data.AsReusableArray();
      this.Config = config;
      this.IndexDeltaLength = indexDeltaLength;
      this.IndexLength = indexLength;
      this.SizeLength = sizeLength;
      this.bitrate = bitrate;
    }    
  }
}
