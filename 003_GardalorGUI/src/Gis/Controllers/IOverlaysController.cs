using System;
using Gardalor.Gis.Primitives.Models.Objects;

namespace Gardalor.GUI.Gis.Controllers
{
    public interface IOverlaysController
    {
        event EventHandler<GisOverlayModel> OverlayStateChanged;

        event EventHandler<Guid> NeedFocusObject;
    }
}
