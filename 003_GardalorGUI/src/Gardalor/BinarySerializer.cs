using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Gardalor
{
    public static class BinarySerializer
    {
        public static void Serialize(Stream stream, object value)
        {
            new BinaryFormatter().Serialize(stream, value);
        }

        public static T Deserialize<T>(Stream stream)
        {
            return (T)new BinaryFormatter().Deserialize(stream);
        }
    }
}
