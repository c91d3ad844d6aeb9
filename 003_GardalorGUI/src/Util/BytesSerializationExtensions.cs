using System;
using System.IO;

namespace Gardalor.Util
{
    public static class BytesSerializationExtensions
    {
        public static byte[] TrySerialize(this object value)
        {
            try
            {
                using (var stream = new MemoryStream())
                {
                    BinarySerializer.Serialize(stream, value);
                    return stream.ToArray();
                }
            }
            catch (Exception ex)
            {
                ex.LogAsWarn("Failed to serialize " + value?.GetType().Name);
                return null;
            }
        }

        public static object TryDeserialize(this byte[] data)
        {
            try
            {
                using (var stream = new MemoryStream(data))
                {
                    return BinarySerializer.Deserialize<object>(stream);
                }
            }
            catch (Exception ex)
            {
                ex.LogAsWarn("Failed to deserialize data");
                return null;
            }
        }
    }
}
