/*
 * Starts archive exports from a single moment, over a UTC interval, or for several cameras,
 * through three overloads.
 */
using System;
using System.Collections.Generic;

namespace Gardalor.GUI
{
    public interface IArchiveExportService : IService
    {
        void Export(DateTime exportUtcTime, Guid initiallySelectedCameraId, bool isDeviceArchive = false);

        /// <summary>
        /// Both flags default to true, so the user may change cameras and interval unless a caller
        /// says otherwise.
        /// </summary>
        void Export(
            DateTime fromUtcTime,
            DateTime toUtcTime,
            Guid initiallySelectedCameraId,
            bool canUserSelectOtherCameras = true,
            bool canUserChangeIntervalSettings = true);

        void Export(DateTime initialUtcTime, List<Guid> initiallySelectedCamerasIds);
    }
}
