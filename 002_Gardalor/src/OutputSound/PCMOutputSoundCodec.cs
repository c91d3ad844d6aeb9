// <summary>
//   Определяет класс PCMOutputSoundCodec.
// </summary>
namespace Gardalor.OutputSound
{
  /// <summary>
  /// Класс PCMOutputSoundCodec определяет кодек для передачи PCM звука через протокол Brirarel
  /// </summary>
  public class PCMOutputSoundCodec : OutputSoundCodec
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="samplesRate">Частота дискретизации</param>
    /// <param name="bitsPerSample">Битность</param>
    /// <param name="channels">Количество каналов</param>
    /// <param name="desiredCompressedPortionSize">Сжимаемый объём данных</param>
    public PCMOutputSoundCodec(int samplesRate, int bitsPerSample, int channels, int desiredCompressedPortionSize = 0)
    {
      _samplesRate = samplesRate;
      _bitsPerSample = bitsPerSample;
      _channels = channels;
      _desiredCompressedPortionSize = desiredCompressedPortionSize;
    }
  }
}
