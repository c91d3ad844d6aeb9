using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Gis;
using Gardalor.GUI.Gis.UIObjects;

namespace Gardalor.GUI.Gis.UIServices.Finder
{
    public sealed class ObjectsFinder
    {
        private readonly GisPart _gisPart;

        public ObjectsFinder(GisPart gisPart)
        {
            _gisPart = gisPart ?? throw new ArgumentNullException(nameof(gisPart));
        }

        public FindResult Find(Guid id)
        {
            var found = _gisPart.ObjectsModels.FirstOrDefault(m => m.EqualsId(id))
                        ?? _gisPart.ObjectsModels.FirstOrDefault(m => m.GisBaseObjectGuid == id);
            return new FindResult
            {
                IsFounded = found != null,
                BaseObjectModel = found
            };
        }

        public List<IoObjectModel> FindAllIos()
        {
            return _gisPart.ObjectsModels.OfType<IoObjectModel>().ToList();
        }
    }
}
