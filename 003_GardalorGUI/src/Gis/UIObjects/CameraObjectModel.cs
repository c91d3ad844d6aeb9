using System;
using Gardalor.Gis;

namespace Gardalor.GUI.Gis.UIObjects
{
    public class CameraObjectModel : BaseObjectModel, ICamAndRecorderModel, IOverlay
    {
        public CameraObjectModel(CameraObject cameraObject)
            : base(cameraObject)
        {
            CameraObject = cameraObject;
        }

        private AlarmStateModel _alarmState;

        public CameraObject CameraObject { get; }

        public GisObject SecObject()
        {
            return CameraObject;
        }

        public AlarmStateModel AlarmState
        {
            get { return _alarmState; }
            set
            {
                _alarmState = value;
                OnPropertyChanged();
            }
        }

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
