using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ClientServer;
using Gardalor.GUI.Gis.UIServices.Factory;

namespace Gardalor.Gis
{
    public class GisPart : IPlanObjects
    {
        private readonly GisPlan _gisPlan;

        public GisPart(GisPlan gisPlan)
        {
            _gisPlan = gisPlan ?? throw new ArgumentNullException(nameof(gisPlan));
        }

        public List<BaseObjectModel> ObjectsModels { get; } = new List<BaseObjectModel>();

        public void ConvertToNewConfig()
        {
            foreach (var gisObject in _gisPlan.Objects)
            {
                if (ObjectsModels.Any(m => m.GisBaseObjectGuid == gisObject.Id))
                    continue;

                switch (gisObject)
                {
                    case CameraObject camera:
                        var cameraModel = ModelFactory.CreateCameraObjectModel(camera);
                        cameraModel.SecChannel = ClientManager.Config?.ChannelsConfig.GetChannel(camera.ChannelId);
                        ObjectsModels.Add(cameraModel);
                        break;
                    case IoObject io:
                        ObjectsModels.Add(ModelFactory.CreateIoObjectModel(io));
                        break;
                }
            }
        }
    }
}
