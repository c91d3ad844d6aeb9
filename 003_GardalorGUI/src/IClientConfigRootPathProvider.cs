/*
 * Service exposing the root path string for client configuration files.
 */
using Gardalor.Config;

namespace Gardalor.GUI
{
    public interface IClientConfigRootPathProvider : IService
    {
        string ConfigPaths { get; }
    }
}
