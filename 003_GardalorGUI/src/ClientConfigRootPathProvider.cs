namespace Gardalor.GUI
{
    public class ClientConfigRootPathProvider : IClientConfigRootPathProvider
    {
        public ClientConfigRootPathProvider(string configPaths)
        {
            ConfigPaths = configPaths;
        }

        public string ConfigPaths { get; }
    }
}
