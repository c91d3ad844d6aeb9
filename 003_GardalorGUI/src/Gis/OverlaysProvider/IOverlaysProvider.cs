using System;
using System.Collections.Generic;
using Gardalor.Gis;
using Gardalor.Gis.Primitives.Models.Objects;

namespace Gardalor.GUI.Gis.OverlaysProvider
{
    public interface IOverlaysProvider
    {
        event EventHandler<Guid> OverlaySelectedChanged;

        IPlanObjects GisPlanModel { get; }

        IReadOnlyCollection<GisOverlayModel> Overlays { get; }

        GisOverlayModel GetCurrentOverlayModel();
    }
}
