using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Gis;
using Gardalor.Gis.Primitives.Models.Objects;
using Localization;

namespace Gardalor.GUI.Gis.OverlaysProvider
{
    /// <summary>
    /// Слои карты и объекты на ней. Конфигурация ГИС хранит один слой: всю карту, с центром
    /// посередине нанесенных объектов.
    /// </summary>
    public sealed class GisOverlaysProvider : IOverlaysProvider
    {
        private const double ObjectsZoom = 15;
        private const double WorldZoom = 3;

        private readonly List<GisOverlayModel> _overlays = new List<GisOverlayModel>();
        private Guid _selectedOverlayId;

        public GisOverlaysProvider(IEnumerable<GisObject> gisObjects)
        {
            if (gisObjects == null)
                throw new ArgumentNullException(nameof(gisObjects));

            List<GisObject> objects = gisObjects.ToList();
            GisPlanModel = new GisPart(new GisPlan { Objects = objects });
            GisPlanModel.ConvertToNewConfig();

            var rootOverlay = new GisOverlay { Name = Strings.GUI.GIS.GisFeatureHeader };
            GisOverlays = new[] { rootOverlay };
            _overlays.Add(new GisOverlayModel
            {
                Id = rootOverlay.Id,
                Name = rootOverlay.Name,
                ContentModel = new GisOverlayContentModel
                {
                    ScaleZoom = objects.Any() ? ObjectsZoom : WorldZoom,
                    WorldPosition = objects.Any()
                        ? new WorldPoint(objects.Average(o => o.WorldPosition.Latitude), objects.Average(o => o.WorldPosition.Longtitude))
                        : new WorldPoint()
                }
            });
            _selectedOverlayId = rootOverlay.Id;
        }

        public event EventHandler<Guid> OverlaySelectedChanged;

        public GisPart GisPlanModel { get; }

        IPlanObjects IOverlaysProvider.GisPlanModel => GisPlanModel;

        public IReadOnlyCollection<GisOverlay> GisOverlays { get; }

        public IReadOnlyCollection<GisOverlayModel> Overlays => _overlays;

        public GisOverlayModel GetCurrentOverlayModel()
        {
            return _overlays.FirstOrDefault(overlay => overlay.Id == _selectedOverlayId);
        }

        public void SelectOverlay(Guid overlayId)
        {
            if (overlayId == _selectedOverlayId || _overlays.All(overlay => overlay.Id != overlayId))
                return;

            _selectedOverlayId = overlayId;
            OverlaySelectedChanged?.Invoke(this, overlayId);
        }
    }
}
