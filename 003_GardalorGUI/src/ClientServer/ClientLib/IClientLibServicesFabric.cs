namespace Gardalor.ClientServer.ClientLib
{
    public interface IClientLibServicesFabric
    {
        ISingleUserConfigProvider CreateSingleUserConfigProvider(ServerUrls serverUrls, AuthInfo authInfo);
    }
}
