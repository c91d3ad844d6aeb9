using System;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Участок траектории на одном плане.
    /// </summary>
    internal interface IDataLicensePlateSurrogate
    {
        Guid PlanId { get; }
    }
}
