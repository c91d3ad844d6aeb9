using System;
using Gardalor.Gis;

namespace Gardalor.GUI.Gis.UIObjects
{
    public class CameraObjectModel : BaseObjectModel, ICamAndRecorderModel
    {
        public CameraObjectModel(CameraObject cameraObject)
            : base(cameraObject)
        {
            CameraObject = cameraObject;
        }

        public CameraObject CameraObject { get; }

        public override ObjectType ObjectType => ObjectType.Camera;

        public override Guid Id => ChannelId;

        public Guid ChannelId => CameraObject.ChannelId;

        public override BaseObjectModel GetSimilarBaseObjectModel(BaseObjectModel baseObjectModel)
        {
            return baseObjectModel is CameraObjectModel camera && camera.ChannelId == ChannelId ? this : null;
        }

        public override string GetObjectText()
        {
            return $"Camera {ChannelId} at {GetWorldPoint()}";
        }
    }
}
