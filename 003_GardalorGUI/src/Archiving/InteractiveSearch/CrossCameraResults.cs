using System;

namespace Gardalor.Archiving.InteractiveSearch
{
    [Serializable]
    [GardalorSerializable]
    public class CrossCameraResults
    {
    }
}
