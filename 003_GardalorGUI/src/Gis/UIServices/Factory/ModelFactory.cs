using Gardalor.Gis;
using Gardalor.GUI.Gis.UIObjects;

namespace Gardalor.GUI.Gis.UIServices.Factory
{
    public static class ModelFactory
    {
        public static CameraObjectModel CreateCameraObjectModel(CameraObject cameraObject)
        {
            return new CameraObjectModel(cameraObject);
        }

        public static IoObjectModel CreateIoObjectModel(IoObject ioObject)
        {
            return new IoObjectModel(ioObject);
        }
    }
}
