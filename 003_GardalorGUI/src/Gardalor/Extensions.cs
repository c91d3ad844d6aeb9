using System.IO;

namespace Gardalor
{
    public static class Extensions
    {
        public static void SerializeToStream(this Stream stream, object value)
        {
            BinarySerializer.Serialize(stream, value);
        }

        public static T DeserializeFromStream<T>(Stream stream)
        {
            return BinarySerializer.Deserialize<T>(stream);
        }

        public static T ToRealCopy<T>(this T value) where T : class
        {
            using (var stream = new MemoryStream())
            {
                BinarySerializer.Serialize(stream, value);
                stream.Position = 0;
                return BinarySerializer.Deserialize<T>(stream);
            }
        }
    }
}
