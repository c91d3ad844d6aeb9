using System.Collections.Generic;

namespace Gardalor.Gis
{
    public interface IPlanObjects
    {
        List<BaseObjectModel> ObjectsModels { get; }
    }
}
