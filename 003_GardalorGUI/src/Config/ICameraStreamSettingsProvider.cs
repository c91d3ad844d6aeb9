using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    public interface ICameraStreamSettingsProvider
    {
        List<StreamTypes> GetAllStreamTypesByRole(Guid channelId, CameraStreamRole role);

        CameraStreamSettings GetStreamSettings(Guid channelId, StreamTypes streamType);
    }
}
