using System;

namespace Gardalor.GUI.Common.ClientConfig
{
    public interface ICommonConfigChangesDetector
    {
        event Action ConfigurationChanged;
    }
}
