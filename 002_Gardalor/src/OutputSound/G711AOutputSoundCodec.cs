// <summary>
//   Определяет класс G711AOutputSoundCodec.
// </summary>

namespace Gardalor.OutputSound
{
  /// <summary>
  /// Класс G711AOutputSoundCodec определяет кодек для передачи G.711A звука через протокол Brirarel
  /// </summary>
  public class G711AOutputSoundCodec : OutputSoundCodec
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public G711AOutputSoundCodec()
    {
      _samplesRate = 8000;
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="samplesRate">Частота дискретизации</param>
    /// <param name="desiredCompressedPortionSize">Сжимаемый объём данных</param>
    public G711AOutputSoundCodec(int samplesRate, int desiredCompressedPortionSize = 0)
    {
      _samplesRate = samplesRate;
      _desiredCompressedPortionSize = desiredCompressedPortionSize;
    }
  }
}
