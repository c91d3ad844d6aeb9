using System;

namespace Gardalor.Gis.Primitives.Models.Objects
{
    public class GisOverlayModel
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public GisOverlayContentModel ContentModel { get; set; } = new GisOverlayContentModel();
    }
}
