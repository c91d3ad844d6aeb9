using System;
using System.Collections.Generic;
using Gardalor.Gis;

namespace Gardalor.GUI.Gis.StateManager
{
    public sealed class EventsManager : IDisposable
    {
        private readonly HashSet<ICamAndRecorderModel> _cameras = new HashSet<ICamAndRecorderModel>();
        private readonly HashSet<IIoDeviceModel> _ios = new HashSet<IIoDeviceModel>();

        public IReadOnlyCollection<ICamAndRecorderModel> SubscribedCameras => _cameras;

        public IReadOnlyCollection<IIoDeviceModel> SubscribedIos => _ios;

        public void Subscribe(ICamAndRecorderModel camera)
        {
            _cameras.Add(camera);
        }

        public void Subscribe(IIoDeviceModel ioModel)
        {
            _ios.Add(ioModel);
        }

        public void Dispose()
        {
            _cameras.Clear();
            _ios.Clear();
        }
    }
}
