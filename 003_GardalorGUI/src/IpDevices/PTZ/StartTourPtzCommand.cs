using System;
using Gardalor.IpDevices.Commands;

namespace Gardalor.IpDevices.PTZ
{
    [Serializable]
    public class StartTourPtzCommand : PtzCommand
    {
        public StartTourPtzCommand(Guid tourId)
        {
            TourId = tourId;
        }

        public Guid TourId { get; }
    }
}
