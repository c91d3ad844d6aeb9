using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    public interface ICameraStreamSettingsProvider
    {
        List<StreamTypes> GetEnabledStreamTypes(Guid channelId);

        StreamTypes GetAnyStreamTypeByRole(Guid channelId, CameraStreamRole role);

        List<StreamTypes> GetAllStreamTypesByRole(Guid channelId, CameraStreamRole role);

        CameraStreamSettings GetStreamSettings(Guid channelId, StreamTypes streamType);
    }
}
