using System;

namespace Gardalor.Archiving
{
    [Serializable]
    [GardalorSerializable]
    public class CubeSearchParams
    {
    }
}
