/*
 * Extension method whose McRead passes its arguments to Stream.Read and returns that result.
 */
using System.IO;

namespace Gardalor.RealTimeFrameProviding
{
  public static class McReader
  {
    public static int McRead(this Stream s, byte[] buffer, int offset, int count)
    {
      return s.Read(buffer, offset, count);
    }
  }
}
