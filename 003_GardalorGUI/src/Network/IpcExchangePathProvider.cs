using System.IO;

namespace Gardalor.Network
{
    public class IpcExchangePathProvider
    {
        private readonly string _exchangeDirectory;

        public IpcExchangePathProvider(string exchangeDirectory)
        {
            _exchangeDirectory = exchangeDirectory;
        }

        public string GetExchangeFilePath(string fileName)
        {
            Directory.CreateDirectory(_exchangeDirectory);
            return Path.Combine(_exchangeDirectory, fileName);
        }
    }
}
