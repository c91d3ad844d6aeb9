/*
 * Service listing camera ids with device archive and fish-eye cell configs keyed by camera id.
 */
using System;
using System.Collections.Generic;

namespace Gardalor.GUI
{
    public interface ICellConfigsProvider : IService
    {
        List<Guid> GetCamerasIdsWithDeviceArchive();

        Dictionary<Guid, GridCellConfig> GetCellConfigsWithFishEyeByCameraIds();
    }
}
