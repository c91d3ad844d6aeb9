using System;
using Gardalor.Gis.Primitives.Models.Objects;
using Gardalor.GUI.Gis.OverlaysProvider;

namespace Gardalor.GUI.Gis.Controllers
{
    /// <summary>
    /// Переводит карту к слою или объекту, выбранному в дереве каналов или слоев.
    /// </summary>
    public sealed class OverlaysController : IOverlaysController
    {
        private readonly IOverlaysProvider _overlaysProvider;

        public OverlaysController(IOverlaysProvider overlaysProvider)
        {
            _overlaysProvider = overlaysProvider ?? throw new ArgumentNullException(nameof(overlaysProvider));
        }

        public event EventHandler<GisOverlayModel> OverlayStateChanged;

        public event EventHandler<Guid> NeedFocusObject;

        public void FocusObject(Guid objectId)
        {
            NeedFocusObject?.Invoke(this, objectId);
        }

        public void ShowCurrentOverlay()
        {
            GisOverlayModel overlay = _overlaysProvider.GetCurrentOverlayModel();
            if (overlay != null)
                OverlayStateChanged?.Invoke(this, overlay);
        }
    }
}
