using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Gardalor
{
    public sealed class ClientRuntime
    {
        private static readonly ClientRuntime Instance = new ClientRuntime();
        private readonly ClientHost _host = new ClientHost();

        public static ClientRuntime GetInstance()
        {
            return Instance;
        }

        public ClientHost GetHost()
        {
            return _host;
        }

        public static object Deserialize(byte[] buffer)
        {
            using (var stream = new MemoryStream(buffer))
            {
                return new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
