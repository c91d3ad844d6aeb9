// <summary>
//   Определяет класс IMAOutputSoundCodec.
// </summary>

namespace Gardalor.OutputSound
{
  /// <summary>
  /// Класс IMAOutputSoundCodec определяет кодек для передачи IMA ADPCM звука через протокол Brirarel
  /// </summary>
  public class IMAOutputSoundCodec : OutputSoundCodec
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public IMAOutputSoundCodec()
    {
      _samplesRate = 8000;
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="desiredCompressedPortionSize">Сжимаемый объём данных</param>
    public IMAOutputSoundCodec(int desiredCompressedPortionSize = 0)
    {
      _samplesRate = 8000;
      _desiredCompressedPortionSize = desiredCompressedPortionSize;
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="samplesRate">Частота дискретизации</param>
    /// <param name="desiredCompressedPortionSize">Сжимаемый объём данных</param>
    public IMAOutputSoundCodec(int samplesRate, int desiredCompressedPortionSize)
    {
      _samplesRate = samplesRate;
      _desiredCompressedPortionSize = desiredCompressedPortionSize;
    }
  }
}
