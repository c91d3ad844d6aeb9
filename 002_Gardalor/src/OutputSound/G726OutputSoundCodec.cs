// <summary>
//   Определяет класс G726OutputSoundCodec.
// </summary>

namespace Gardalor.OutputSound
{
  using Gardalor.RealTimeFrameProviding;

  /// <summary>
  /// Класс G726OutputSoundCodec определяет кодек для передачи G.726 звука через протокол Brirarel
  /// </summary>
  public class G726OutputSoundCodec : OutputSoundCodec
  {
    private readonly int _bitrate;
    private readonly GBitOrder _bitOrder;

    /// <summary>
    /// Битрейт
    /// </summary>
    public int Bitrate
    {
      get
      {
        return this._bitrate;
      }
    }

    /// <summary>
    /// Порядок бит
    /// </summary>
    public GBitOrder BitOrder
    {
      get
      {
        return this._bitOrder;
      }
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="bitrate">Битрейт</param>
    /// <param name="bitOrder">Порядок бит</param>
    public G726OutputSoundCodec(int bitrate, GBitOrder bitOrder)
    {
      this._bitrate = bitrate;
      this._bitOrder = bitOrder;
      _samplesRate = 8000;
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="bitrate">Битрейт</param>
    /// <param name="bitOrder">Порядок бит</param>
    /// <param name="samplesRate">Частота дискретизации</param>
    /// <param name="desiredCompressedPortionSize">Сжимаемый объём данных</param>
    public G726OutputSoundCodec(int bitrate, GBitOrder bitOrder, int samplesRate, int desiredCompressedPortionSize = 0)
    {
      this._bitrate = bitrate;
      this._bitOrder = bitOrder;
      _samplesRate = samplesRate;
      _desiredCompressedPortionSize = desiredCompressedPortionSize;
    }
  }
}
