namespace Gardalor
{
  /// <summary>
  /// Перечисление поддерживаемых кодеков. UIID перечислений описаны в хедере "..\Framework\VCTypes\Gardalor.VCTypes\Utils.h"
  /// </summary>
  public enum FrameEncodingFormats
  {
    Undefined = 0,
    MJPEG = 1,
    MPEG4_I = 2,
    MPEG4_P = 3,
    AAC = 4,
    BMP = 5,
    H264_I = 6,
    H264_P = 7,
    PCM = 8,
    G711A = 9,
    G711U = 10,
    G72221 = 11,  // G.722.1 WB 24Kb
    G726 = 12,
    G729A = 13,
    GSMAMR = 14,
    IMA = 15,
    MSADPCM = 16,
    MPEGAudio = 17
  }
}
