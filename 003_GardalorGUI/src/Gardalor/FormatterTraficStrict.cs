using System.IO;

namespace Gardalor
{
    public static class FormatterTraficStrict
    {
        public static void Serialize(Stream stream, object value)
        {
            BinarySerializer.Serialize(stream, value);
        }
    }
}
