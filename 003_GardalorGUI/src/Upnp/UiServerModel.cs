namespace Gardalor.Upnp
{
    public class UiServerModel
    {
        private readonly string _serverUrl;
        private readonly string _productTypeVersion;
        private readonly string _osType;

        public UiServerModel(string serverUrl, string productTypeVersion, string osType)
        {
            _serverUrl = serverUrl;
            _productTypeVersion = productTypeVersion ?? string.Empty;
            _osType = osType ?? string.Empty;
        }

        public string GetServerUrl()
        {
            return _serverUrl;
        }

        public string GetProductTypeVersion()
        {
            return _productTypeVersion;
        }

        public string GetOsType()
        {
            return _osType;
        }
    }
}
