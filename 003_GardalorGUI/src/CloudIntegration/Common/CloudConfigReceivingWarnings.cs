using System;

namespace Gardalor.CloudIntegration.Common
{
    [Flags]
    public enum CloudConfigReceivingWarnings
    {
        None = 0,
        EmptyPeerSystems = 1,
        OnlyCloudCameras = 2,
        CantMergeFaceRecognitionSettigns = 4,
        CantMergePlateRecognitionSettigns = 8,
        CantMergeFaceAndPlateRecognitionSettigns = CantMergeFaceRecognitionSettigns | CantMergePlateRecognitionSettigns,
        ObsoletedSystemsFound = 16
    }
}
