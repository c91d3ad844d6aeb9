using System.IO;

namespace Gardalor.GUI
{
    internal static class SessionSerializer
    {
        public static void WriteToStream(Stream stream, Session session)
        {
            BinarySerializer.Serialize(stream, session);
        }

        public static T ReadFromStream<T>(Stream stream)
        {
            return BinarySerializer.Deserialize<T>(stream);
        }
    }
}
